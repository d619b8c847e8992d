// Written from the writers' use (no schema survives): the GSI result file. GSIWriter.ElementToXML makes these by name in this namespace and sets bm, bm1, bm2, length and Text.
namespace VALTEBEX.VELROVEX.Analyzer.Writers.Xsd.Gsi
{
    using System;
    using System.Xml.Serialization;

    [Serializable, XmlType(AnonymousType = true), XmlRoot(Namespace = "", IsNullable = false)]
    public partial class file
    {
        [XmlElement("document", typeof(document))] public object[] Items { get; set; }
    }

    [Serializable, XmlType(AnonymousType = true)]
    public partial class document
    {
        [XmlAttribute] public string bm { get; set; }
        [XmlAttribute] public string bm1 { get; set; }
        [XmlAttribute] public string bm2 { get; set; }
        /// <summary>
        /// length is a string, not a number, so any text set here is written unchanged. Nothing in
        /// these classes checks that it parses as a number.
        /// </summary>
        [XmlAttribute] public string length { get; set; }
        [XmlAttribute] public string page { get; set; }
        [XmlAttribute] public string para { get; set; }
        [XmlAttribute] public string pageCount { get; set; }
        [XmlAttribute] public string rank { get; set; }
        [XmlAttribute] public string score { get; set; }
        /// <summary>
        /// This is a single title, written as one &lt;title&gt; child and left out when null.
        /// subDocument and clause instead take an array of titles and repeat the element.
        /// </summary>
        public title title { get; set; }
        [XmlElement("docDate")] public docDate[] docDate { get; set; }
        [XmlElement("governingLaw")] public governingLaw[] governingLaw { get; set; }
        /// <summary>
        /// XmlArrayItem wraps the entries, so the output is &lt;partyList&gt; holding one
        /// &lt;party&gt; per entry. A null array leaves out the wrapper, and an empty array writes
        /// an empty &lt;partyList/&gt;. IsNullable = false skips null entries instead of writing
        /// nil elements.
        /// </summary>
        [XmlArrayItem("party", IsNullable = false)] public party[] partyList { get; set; }
        /// <summary>
        /// lawFirmList is its own class rather than an XmlArrayItem array, yet it gives the same
        /// XML shape: one &lt;lawFirmList&gt; child with the lawFirm entries repeated inside it.
        /// </summary>
        public lawFirmList lawFirmList { get; set; }
        [XmlArrayItem("docRef", IsNullable = false)] public docRef[] docRefList { get; set; }
        /// <summary>
        /// docRefList and subDocumentList follow the partyList pattern: a wrapper named after the
        /// property, with one docRef or subDocument child per entry.
        /// </summary>
        [XmlArrayItem("subDocument", IsNullable = false)] public subDocument[] subDocumentList { get; set; }
    }

    [Serializable, XmlType(AnonymousType = true)]
    public partial class subDocument
    {
        [XmlElement("title")] public title[] title { get; set; }
        /// <summary>
        /// Clauses sit in a &lt;clauseList&gt; wrapper. Each clause can hold its own clauseList, so
        /// the tree can nest to any depth.
        /// </summary>
        [XmlArrayItem("clause", IsNullable = false)] public clause[] clauseList { get; set; }
    }

    [Serializable, XmlType(AnonymousType = true)]
    public partial class clause
    {
        /// <summary>
        /// bm, bm1, bm2, length and edg are each written only when non-null. edg appears on clause
        /// alone among these classes.
        /// </summary>
        [XmlAttribute] public string bm { get; set; }
        [XmlAttribute] public string bm1 { get; set; }
        [XmlAttribute] public string bm2 { get; set; }
        [XmlAttribute] public string length { get; set; }
        [XmlAttribute] public string edg { get; set; }
        [XmlElement("title")] public title[] title { get; set; }
        [XmlElement("body")] public body[] body { get; set; }
        /// <summary>
        /// definedTermList and dt_instanceList are wrappers with definedTerm and dt_instance
        /// children. title and body, by contrast, repeat bare under &lt;clause&gt;.
        /// </summary>
        [XmlArrayItem("definedTerm", IsNullable = false)] public definedTerm[] definedTermList { get; set; }
        [XmlArrayItem("dt_instance", IsNullable = false)] public dt_instance[] dt_instanceList { get; set; }
        /// <summary>
        /// Nested clauses are a List&lt;clause&gt; rather than an array, so a caller can append
        /// children one at a time. XmlSerializer writes it the same way as an array: a
        /// &lt;clauseList&gt; wrapper with one &lt;clause&gt; per entry.
        /// </summary>
        [XmlArrayItem("clause", IsNullable = false)] public System.Collections.Generic.List<clause> clauseList { get; set; }
    }

    [Serializable, XmlType(AnonymousType = true)]
    public partial class definedTerm
    {
        [XmlAttribute] public string bm { get; set; }
        [XmlAttribute] public string bm1 { get; set; }
        [XmlAttribute] public string bm2 { get; set; }
        /// <summary>
        /// A definedTerm carries bm, bm1 and bm2 but no length, and its titles and bodies repeat
        /// bare inside it.
        /// </summary>
        [XmlElement("title")] public title[] title { get; set; }
        [XmlElement("body")] public body[] body { get; set; }
    }

    [Serializable, XmlType(AnonymousType = true)]
    public partial class party
    {
        /// <summary>
        /// partyName and partyJurisdiction repeat bare inside &lt;party&gt;, so one party can carry
        /// several names and jurisdictions.
        /// </summary>
        [XmlElement("partyName")] public partyName[] partyName { get; set; }
        [XmlElement("partyJurisdiction")] public partyJurisdiction[] partyJurisdiction { get; set; }
    }

    [Serializable, XmlType(AnonymousType = true)]
    public partial class lawFirmList
    {
        [XmlElement("lawFirm")] public lawFirm[] lawFirm { get; set; }
    }

    [Serializable, XmlType(AnonymousType = true)]
    public partial class lawFirm
    {
        /// <summary>
        /// The same name class serves both the firm's own &lt;name&gt; elements, repeated bare, and
        /// the lawyers' names inside a &lt;lawyerList&gt; wrapper. Both render as &lt;name&gt; with
        /// the same attributes.
        /// </summary>
        [XmlElement("name")] public name[] name { get; set; }
        [XmlArrayItem("name", IsNullable = false)] public name[] lawyerList { get; set; }
    }

    [Serializable, XmlType(AnonymousType = true)]
    public partial class dt_instanceList
    {
    }

    [Serializable, XmlType(AnonymousType = true)]
    public partial class title
    {
        [XmlAttribute] public string bm { get; set; }
        [XmlAttribute] public string bm1 { get; set; }
        [XmlAttribute] public string bm2 { get; set; }
        [XmlAttribute] public string length { get; set; }
        /// <summary>
        /// XmlText writes the strings in order as the element's text, with no separator between
        /// them, so {"Ab", "c"} gives &lt;title&gt;Abc&lt;/title&gt;. A null array leaves the
        /// element empty. The text-bearing classes below share this shape.
        /// </summary>
        [XmlText] public string[] Text { get; set; }
    }

    [Serializable, XmlType(AnonymousType = true)]
    public partial class docDate
    {
        [XmlAttribute] public string bm { get; set; }
        [XmlAttribute] public string bm1 { get; set; }
        [XmlAttribute] public string bm2 { get; set; }
        [XmlAttribute] public string length { get; set; }
        [XmlText] public string[] Text { get; set; }
    }

    [Serializable, XmlType(AnonymousType = true)]
    public partial class governingLaw
    {
        [XmlAttribute] public string bm { get; set; }
        [XmlAttribute] public string bm1 { get; set; }
        [XmlAttribute] public string bm2 { get; set; }
        [XmlAttribute] public string length { get; set; }
        [XmlText] public string[] Text { get; set; }
    }

    [Serializable, XmlType(AnonymousType = true)]
    public partial class partyName
    {
        [XmlAttribute] public string bm { get; set; }
        [XmlAttribute] public string bm1 { get; set; }
        [XmlAttribute] public string bm2 { get; set; }
        [XmlAttribute] public string length { get; set; }
        [XmlText] public string[] Text { get; set; }
    }

    [Serializable, XmlType(AnonymousType = true)]
    public partial class partyJurisdiction
    {
        [XmlAttribute] public string bm { get; set; }
        [XmlAttribute] public string bm1 { get; set; }
        [XmlAttribute] public string bm2 { get; set; }
        [XmlAttribute] public string length { get; set; }
        /// <summary>
        /// Under a party, each partyJurisdiction can hold its own bm, bm1, bm2 and length, apart
        /// from the partyName beside it.
        /// </summary>
        [XmlText] public string[] Text { get; set; }
    }

    [Serializable, XmlType(AnonymousType = true)]
    public partial class name
    {
        [XmlAttribute] public string bm { get; set; }
        [XmlAttribute] public string bm1 { get; set; }
        [XmlAttribute] public string bm2 { get; set; }
        [XmlAttribute] public string length { get; set; }
        [XmlText] public string[] Text { get; set; }
    }

    [Serializable, XmlType(AnonymousType = true)]
    public partial class docRef
    {
        [XmlAttribute] public string bm { get; set; }
        [XmlAttribute] public string bm1 { get; set; }
        [XmlAttribute] public string bm2 { get; set; }
        [XmlAttribute] public string length { get; set; }
        /// <summary>
        /// docRef entries appear inside the &lt;docRefList&gt; wrapper of a document, one per array
        /// entry.
        /// </summary>
        [XmlText] public string[] Text { get; set; }
    }

    [Serializable, XmlType(AnonymousType = true)]
    public partial class body
    {
        [XmlAttribute] public string bm { get; set; }
        [XmlAttribute] public string bm1 { get; set; }
        [XmlAttribute] public string bm2 { get; set; }
        [XmlAttribute] public string length { get; set; }
        /// <summary>
        /// body repeats bare under clause and definedTerm. Several strings in Text join into one
        /// text run.
        /// </summary>
        [XmlText] public string[] Text { get; set; }
    }

    [Serializable, XmlType(AnonymousType = true)]
    public partial class dt_instance
    {
        [XmlAttribute] public string bm { get; set; }
        [XmlAttribute] public string bm1 { get; set; }
        [XmlAttribute] public string bm2 { get; set; }
        [XmlAttribute] public string length { get; set; }
        /// <summary>
        /// dt_instance entries go inside a clause's &lt;dt_instanceList&gt; wrapper, each with the
        /// same attributes and joined text as title.
        /// </summary>
        [XmlText] public string[] Text { get; set; }
    }

}
