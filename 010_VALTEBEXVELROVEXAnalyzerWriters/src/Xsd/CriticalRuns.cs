// Written from CriticalItemsWriter's use (no schema survives): <criticalRuns><page>3 7</page><page cit="0"/>...</criticalRuns>.
namespace VALTEBEX.VELROVEX.Analyzer
{
    using System;
    using System.Xml.Serialization;

    [Serializable, XmlType(AnonymousType = true), XmlRoot(Namespace = "", IsNullable = false)]
    public partial class criticalRuns
    {
        /// <summary>
        /// Each &lt;page&gt; child becomes one entry, in document order, with no wrapper element.
        /// </summary>
        [XmlElement("page")] public page[] page { get; set; }
    }

    [Serializable, XmlType(AnonymousType = true)]
    public partial class page
    {
        /// <summary>
        /// Null when the attribute is absent.
        /// </summary>
        [XmlAttribute] public string cit { get; set; }
        /// <summary>
        /// The element's text runs, kept as raw strings with no parsing.
        /// </summary>
        [XmlText] public string[] Text { get; set; }
    }
}
