// Stand-in for the shared framework's Word interop names (Minerex.West.Welvolia.Interop.Word), members 023 calls.
// The objects behind them are the Word stand-in's (stubs/Word, namespace Word), which implements these interfaces.
// They sit here, not in stubs/Word, because 023's alias "using Word = ...Interop.Word" clashes (CS0576) with a
// global namespace Word in any assembly it references.
namespace Minerex.West.Welvolia.Interop.Word
{
    public interface Application { Documents Documents { get; } }

    public interface Documents
    {
        int Count { get; }
        Document Item(ref object Index);
    }

    public interface Document { string FullName { get; } }

    // Values as Word.WdColor's (RGB as 0xBBGGRR); 023 makes them by cast.
    public enum WdColor { }
}
