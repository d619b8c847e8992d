using System;
using System.CodeDom.Compiler;
using System.Xml.Serialization;

namespace VALTEBEX.VELROVEX.Analyzer.Writers.Xsd.DealProof
{
    /// <summary>
    /// ChoiceCollection.ItemsChoiceType defines possible Type(s) for Item.
    /// </summary>
    [GeneratedCode("xsd", "2.0.50727.1432"), Serializable, XmlType(IncludeInSchema = false)]
    public enum ItemsChoiceType
    {
        definedTerm,
        numeration,
        phraseConformance,
        punctuation,
        dateFlag,
        signatureFlag,
    }
}
