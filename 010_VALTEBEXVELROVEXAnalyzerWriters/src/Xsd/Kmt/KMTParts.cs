// Written from the writers' use (no schema survives): the KMT result file, beside KMT.cs.
namespace VALTEBEX.VELROVEX.Analyzer.Writers.Xsd.Kmt
{
    using System;
    using System.Xml.Serialization;

    [Serializable, XmlType(AnonymousType = true)]
    public partial class FileDocumentGovLawListGovLaw
    {
        /// <summary>
        /// Unlike the GSI classes, most of these leaves carry one string Value as XmlText rather
        /// than a string array, so each element holds a single text run. A null Value gives an
        /// empty element.
        /// </summary>
        [XmlAttribute] public string bm { get; set; }
        /// <summary>
        /// preferred is a string attribute, left out when null. Among these classes it appears only
        /// here.
        /// </summary>
        [XmlAttribute] public string preferred { get; set; }
        [XmlText] public string Value { get; set; }
    }

    [Serializable, XmlType(AnonymousType = true)]
    public partial class FileDocumentParty
    {
        /// <summary>
        /// A party holds at most one partyName and one partyJurisdiction, each a single child
        /// element that is left out when null.
        /// </summary>
        public FileDocumentPartyListPartyPartyName partyName { get; set; }
        public FileDocumentPartyListPartyPartyJurisdiction partyJurisdiction { get; set; }
    }

    [Serializable, XmlType(AnonymousType = true)]
    public partial class FileDocumentPartyListPartyPartyName
    {
        [XmlAttribute] public string bm { get; set; }
        [XmlText] public string Value { get; set; }
    }

    [Serializable, XmlType(AnonymousType = true)]
    public partial class FileDocumentPartyListPartyPartyJurisdiction
    {
        [XmlAttribute] public string bm { get; set; }
        [XmlText] public string Value { get; set; }
    }

    [Serializable, XmlType(AnonymousType = true)]
    public partial class FileDocumentLawFirm
    {
        public FileDocumentLawFirmName name { get; set; }
        /// <summary>
        /// The firm name is one &lt;name&gt; element. lawyerList wraps its entries in
        /// &lt;lawyerList&gt;, also writes each of them as &lt;name&gt;, and skips null entries.
        /// </summary>
        [XmlArrayItem("name", IsNullable = false)] public FileDocumentLawyerName[] lawyerList { get; set; }
    }

    [Serializable, XmlType(AnonymousType = true)]
    public partial class FileDocumentLawFirmName
    {
        [XmlAttribute] public string bm { get; set; }
        [XmlText] public string Value { get; set; }
    }

    [Serializable, XmlType(AnonymousType = true)]
    public partial class FileDocumentLawyerName
    {
        [XmlAttribute] public string bm { get; set; }
        [XmlText] public string Value { get; set; }
    }

    [Serializable, XmlType(AnonymousType = true)]
    public partial class FileDocumentDocRef
    {
        [XmlAttribute] public string bm { get; set; }
        [XmlText] public string Value { get; set; }
    }

    [Serializable, XmlType(AnonymousType = true)]
    public partial class FileDocumentSubDocument
    {
        /// <summary>
        /// A subdocument has one title and a &lt;clauseList&gt; wrapper holding one &lt;clause&gt;
        /// per entry.
        /// </summary>
        public FileDocumentSubDocumentTitle title { get; set; }
        [XmlArrayItem("clause", IsNullable = false)] public FileDocumentSubDocumentClause[] clauseList { get; set; }
    }

    [Serializable, XmlType(AnonymousType = true)]
    public partial class FileDocumentSubDocumentTitle
    {
        [XmlAttribute] public string bm { get; set; }
        /// <summary>
        /// length is an int, so it has no null that would omit it. An unset value is written as
        /// length="0", whereas the clause title below keeps length as a string and drops it when
        /// null.
        /// </summary>
        [XmlAttribute] public int length { get; set; }
        [XmlText] public string Value { get; set; }
    }

    [Serializable, XmlType(AnonymousType = true)]
    public partial class FileDocumentSubDocumentClause
    {
        /// <summary>
        /// Clauses carry only bm1 and bm2, with no bm or length, and hold a single title and a
        /// single body rather than arrays.
        /// </summary>
        [XmlAttribute] public string bm1 { get; set; }
        [XmlAttribute] public string bm2 { get; set; }
        public FileDocumentSubDocumentClauseTitle title { get; set; }
        public FileDocumentSubDocumentClauseBody body { get; set; }
        [XmlArrayItem("definedTerm", IsNullable = false)] public FileDocumentSubDocumentClauseDefinedTerm[] definedTermList { get; set; }
        [XmlArrayItem("dt_instance", IsNullable = false)] public FileDocumentSubDocumentClauseDt_instance[] dt_instanceList { get; set; }
        /// <summary>
        /// The item type is this same class, so clauses nest inside &lt;clauseList&gt; to any
        /// depth. An empty array writes an empty &lt;clauseList/&gt;.
        /// </summary>
        [XmlArrayItem("clause", IsNullable = false)] public FileDocumentSubDocumentClause[] clauseList { get; set; }
    }

    [Serializable, XmlType(AnonymousType = true)]
    public partial class FileDocumentSubDocumentClauseTitle
    {
        [XmlAttribute] public string bm { get; set; }
        [XmlAttribute] public string bm1 { get; set; }
        [XmlAttribute] public string bm2 { get; set; }
        [XmlAttribute] public string length { get; set; }
        [XmlText] public string Value { get; set; }
    }

    [Serializable, XmlType(AnonymousType = true)]
    public partial class FileDocumentSubDocumentClauseBody
    {
        [XmlAttribute] public string bm1 { get; set; }
        [XmlAttribute] public string bm2 { get; set; }
        /// <summary>
        /// A clause body keeps a string array as its text, so the strings are joined with no
        /// separator: {"A ", "B"} becomes &lt;body&gt;A B&lt;/body&gt;.
        /// </summary>
        [XmlText] public string[] Text { get; set; }
    }

    [Serializable, XmlType(AnonymousType = true)]
    public partial class FileDocumentSubDocumentClauseDefinedTerm
    {
        [XmlAttribute] public string bm1 { get; set; }
        [XmlAttribute] public string bm2 { get; set; }
        public FileDocumentSubDocumentClauseDefinedTermTitle title { get; set; }
        public FileDocumentSubDocumentClauseDefinedTermBody body { get; set; }
    }

    [Serializable, XmlType(AnonymousType = true)]
    public partial class FileDocumentSubDocumentClauseDefinedTermTitle
    {
        [XmlAttribute] public string bm { get; set; }
        /// <summary>
        /// As with the subdocument title, an int length is written even at 0.
        /// </summary>
        [XmlAttribute] public int length { get; set; }
        [XmlText] public string Value { get; set; }
    }

    [Serializable, XmlType(AnonymousType = true)]
    public partial class FileDocumentSubDocumentClauseDefinedTermBody
    {
        [XmlAttribute] public string bm { get; set; }
        /// <summary>
        /// A defined-term body combines the int length with string-array text, so a body with no
        /// length set still writes length="0" and its strings join into one run.
        /// </summary>
        [XmlAttribute] public int length { get; set; }
        [XmlText] public string[] Text { get; set; }
    }

    [Serializable, XmlType(AnonymousType = true)]
    public partial class FileDocumentSubDocumentClauseDt_instance
    {
        /// <summary>
        /// dt_instance entries are written inside the clause's &lt;dt_instanceList&gt; wrapper,
        /// each with a bm attribute and one text value.
        /// </summary>
        [XmlAttribute] public string bm { get; set; }
        [XmlText] public string Value { get; set; }
    }

}
