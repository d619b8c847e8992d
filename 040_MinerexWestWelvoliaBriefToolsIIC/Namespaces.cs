// Namespaces named only by using lines in src/ (no type of theirs is used).
namespace CitationRecognizer { }
namespace Text.Recognizers.CitationRecognition.CiteFinder { }
namespace Minerex.West.Welvolia.Connectors { }
namespace Minerex.West.Welvolia.Utilities { }
namespace Minerex.West.Welvolia.TextRecognizers { }
namespace Minerex.West.Welvolia.Text.Recognizers.CitationRecognition.CiteFinder { }
namespace Minerex.West.Welvolia.BriefToolsII.ServiceIntegration { }
namespace Minerex.West.Welvolia.BriefToolsII.Utilities.Log { }
namespace Minerex.West.Welvolia.BriefToolsII.CiteRecognition.Citations { }
namespace Minerex.West.Welvolia.BriefToolsII.CiteRecognition.Utils { }
namespace Minerex.West.Welvolia.BriefToolsII.CiteRecognition.Indexing.CitationIndexer { }
