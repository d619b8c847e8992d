// Written from the writers' use (no schema survives): the result file /file/document of the DealProof mode.
namespace VALTEBEX.VELROVEX.Analyzer.Writers.Xsd.DealProof
{
    using System;
    using System.Xml.Serialization;

    [Serializable, XmlType(AnonymousType = true), XmlRoot(Namespace = "", IsNullable = false)]
    public partial class file
    {
        public document document { get; set; }
    }

    [Serializable, XmlType(AnonymousType = true), XmlRoot(Namespace = "", IsNullable = false)]
    public partial class document
    {
        [XmlAttribute] public string type { get; set; }
        /// <summary>
        /// The document's own &lt;title&gt; element, in the shared shape of bookmark attributes
        /// plus text runs.
        /// </summary>
        public title title { get; set; }
        /// <summary>
        /// Serialized as an &lt;outline&gt; wrapper whose &lt;item&gt; children fill this array.
        /// The builder turns each top-level item into a drop-down node and follows the nested
        /// itemList elements from there.
        /// </summary>
        [XmlArrayItem("item", IsNullable = false)] public item[] outline { get; set; }
        /// <summary>
        /// Same wrapper layout as outline, under a &lt;toc&gt; element.
        /// </summary>
        [XmlArrayItem("item", IsNullable = false)] public item[] toc { get; set; }
        public documentProfile documentProfile { get; set; }
        /// <summary>
        /// The builder maps each docRef entry to a document reference. A missing element leaves
        /// this null, which the builder reads as an empty list.
        /// </summary>
        public docRefList docRefList { get; set; }
        public secRefList secRefList { get; set; }
        /// <summary>
        /// Holds secRef-shaped entries under &lt;crossSecFlag&gt; names. The builder files these
        /// entries, not the secRefList ones, in the flag tree under crossReferencedSection.
        /// </summary>
        public crossSecFlagList crossSecFlagList { get; set; }
        public refLawList refLawList { get; set; }
        [XmlArrayItem("case", IsNullable = false)] public @case[] refCaseList { get; set; }
        /// <summary>
        /// Wrapper &lt;openIssueList&gt; with &lt;issue&gt; children; the builder adds each one to
        /// the openIssues category with no type.
        /// </summary>
        [XmlArrayItem("issue", IsNullable = false)] public issue[] openIssueList { get; set; }
        [XmlArrayItem("builtTerm", IsNullable = false)] public builtTerm[] builtTermList { get; set; }
        [XmlArrayItem("source", IsNullable = false)] public source[] secondarySourceList { get; set; }
        [XmlElement("phraseList")] public phraseList[] phraseList { get; set; }
        /// <summary>
        /// Holds the mixed, ordered flag categories that BuildFlagTree walks entry by entry.
        /// </summary>
        public flagList flagList { get; set; }
        [XmlArrayItem("instrumentTitle", IsNullable = false)] public instrumentTitle[] instrumentList { get; set; }
        /// <summary>
        /// Source of the builder's IncludeTemplates list.
        /// </summary>
        public IncludeTemplateList IncludeTemplateList { get; set; }
        /// <summary>
        /// Source of the builder's AttachTemplates list.
        /// </summary>
        public attachTemplateRefList attachTemplateRefList { get; set; }
        public definedTermList definedTermList { get; set; }
        [XmlArrayItem("phrase", IsNullable = false)] public phrase[] localPhraseList { get; set; }
        /// <summary>
        /// Wrapper &lt;localDontCatchList&gt; whose &lt;dontCatch&gt; children are read as plain
        /// strings.
        /// </summary>
        [XmlArrayItem("dontCatch", IsNullable = false)] public string[] localDontCatchList { get; set; }
        public DatesList DatesList { get; set; }
        /// <summary>
        /// Source of the Contract Key Terms tree; when it is null, the builder returns that root
        /// with no children.
        /// </summary>
        public contractKeyTerms contractKeyTerms { get; set; }
        public SignatureBlockList SignatureBlockList { get; set; }
    }

    [Serializable, XmlType(AnonymousType = true), XmlRoot(Namespace = "", IsNullable = false)]
    public partial class title
    {
        /// <summary>
        /// The bm1 of a flag instance's title becomes that instance node's bookmark, and the bm1 of
        /// the key-terms docName becomes the Document Name node's bookmark.
        /// </summary>
        [XmlAttribute] public string bm1 { get; set; }
        [XmlAttribute] public string bm2 { get; set; }
        [XmlAttribute] public string bm1OffsetStart { get; set; }
        [XmlAttribute] public string bm1OffsetEnd { get; set; }
        [XmlAttribute] public string refDocName { get; set; }
        [XmlAttribute] public string ParaNum { get; set; }
        [XmlAttribute] public string TextInstanceCount { get; set; }
        [XmlAttribute] public string Type { get; set; }
        /// <summary>
        /// Text runs in order; the builder joins them with single spaces, so ["Article", "5"] reads
        /// as "Article 5".
        /// </summary>
        [XmlText] public string[] Text { get; set; }
    }

    [Serializable, XmlType(AnonymousType = true), XmlRoot(Namespace = "", IsNullable = false)]
    public partial class item
    {
        /// <summary>
        /// Separate from flagType; flag placement in the builder reads only flagType.
        /// </summary>
        [XmlAttribute] public string type { get; set; }
        [XmlAttribute] public string id { get; set; }
        /// <summary>
        /// Names the type under the flag's category. If GetTitleForIssueType gives nothing for it,
        /// or no child node has that title, the flag sits directly under its category.
        /// </summary>
        [XmlAttribute] public string flagType { get; set; }
        /// <summary>
        /// Copied as text into an outline node's NumerationLevel.
        /// </summary>
        [XmlAttribute] public string level { get; set; }
        /// <summary>
        /// For an outline item, this one bookmark is both the source and the target of the
        /// drop-down node.
        /// </summary>
        [XmlAttribute] public string bm1 { get; set; }
        [XmlAttribute] public string bm2 { get; set; }
        /// <summary>
        /// Offsets stay text; the builder copies them unchanged into outline nodes.
        /// </summary>
        [XmlAttribute] public string bm1OffsetStart { get; set; }
        [XmlAttribute] public string bm1OffsetEnd { get; set; }
        /// <summary>
        /// refDocName, ParaNum and TextInstanceCount are copied onto a flag node, the last one as
        /// TextInstanceIndex.
        /// </summary>
        [XmlAttribute] public string refDocName { get; set; }
        [XmlAttribute] public string ParaNum { get; set; }
        [XmlAttribute] public string TextInstanceCount { get; set; }
        /// <summary>
        /// Copied unchanged onto the flag node.
        /// </summary>
        [XmlAttribute] public string ConformingPhraseBookmarks { get; set; }
        [XmlAttribute] public string secRefSourceText { get; set; }
        [XmlAttribute] public string numerationOutlineText { get; set; }
        [XmlAttribute] public string outlineTitleToNavigate { get; set; }
        /// <summary>
        /// Repeated &lt;title&gt; children with no wrapper; an outline node takes its text from the
        /// first one only.
        /// </summary>
        [XmlElement("title")] public title[] title { get; set; }
        /// <summary>
        /// Repeated &lt;page&gt; elements are joined with spaces before parsing, so a single "8"
        /// gives page 8, while "8" and "9" give "8 9" and no page.
        /// </summary>
        [XmlElement("page")] public string[] page { get; set; }
        /// <summary>
        /// Joined and parsed into the flag node's Count: "12" gives 12, while a missing element
        /// gives null.
        /// </summary>
        [XmlElement("instanceCount")] public string[] instanceCount { get; set; }
        /// <summary>
        /// Joined into the flag node's display text.
        /// </summary>
        [XmlElement("description")] public string[] description { get; set; }
        [XmlElement("link")] public link[] link { get; set; }
        /// <summary>
        /// Every flagInstanceList adds its flagInstance entries, so several lists under one item
        /// merge into one child list on the flag node.
        /// </summary>
        [XmlElement("flagInstanceList")] public flagInstanceList[] flagInstanceList { get; set; }
        /// <summary>
        /// Nested outline levels, in the pattern item, itemList, item. The builder flattens all
        /// itemList elements of one item into that item's children.
        /// </summary>
        [XmlElement("itemList")] public itemList[] itemList { get; set; }
        /// <summary>
        /// Loose text directly inside &lt;item&gt;, apart from its title and description children.
        /// </summary>
        [XmlText] public string[] Text { get; set; }
    }

    [Serializable, XmlType(AnonymousType = true), XmlRoot(Namespace = "", IsNullable = false)]
    public partial class itemList
    {
        /// <summary>
        /// The nesting level as text; the builder takes level from each item instead.
        /// </summary>
        [XmlAttribute] public string level { get; set; }
        /// <summary>
        /// The items of one nested level, in document order.
        /// </summary>
        [XmlElement("item")] public item[] item { get; set; }
    }

    [Serializable, XmlType(AnonymousType = true), XmlRoot(Namespace = "", IsNullable = false)]
    public partial class flagList
    {
        /// <summary>
        /// Accepts any mix and order of six element names. Each element is read into the class its
        /// name maps to and appended to Items, and its name goes into ItemsElementName at the same
        /// index.
        /// </summary>
        [XmlElement("definedTerm", typeof(definedTerm)), XmlElement("numeration", typeof(numeration)), XmlElement("phraseConformance", typeof(phraseConformance)), XmlElement("punctuation", typeof(punctuation)), XmlElement("dateFlag", typeof(dateFlag)), XmlElement("signatureFlag", typeof(signatureFlag)), XmlChoiceIdentifier("ItemsElementName")] public object[] Items { get; set; }
        /// <summary>
        /// Not itself an XML node. The serializer fills it while reading and uses it to choose
        /// element names while writing, so it needs one entry per Items entry at the same index;
        /// BuildFlagTree also reads the two arrays side by side.
        /// </summary>
        [XmlElement("ItemsElementName"), XmlIgnore] public ItemsChoiceType[] ItemsElementName { get; set; }
    }

    [Serializable, XmlType(AnonymousType = true), XmlRoot(Namespace = "", IsNullable = false)]
    public partial class flagInstanceList
    {
        /// <summary>
        /// Typed as object[] with flagInstance as the only element it maps; the builder still
        /// filters with OfType, which also drops null entries.
        /// </summary>
        [XmlElement("flagInstance", typeof(flagInstance))] public object[] Items { get; set; }
    }

    [Serializable, XmlType(AnonymousType = true), XmlRoot(Namespace = "", IsNullable = false)]
    public partial class flagInstance
    {
        /// <summary>
        /// Its joined text names the instance node, and its bm1 supplies the node's bookmark.
        /// </summary>
        public title title { get; set; }
        /// <summary>
        /// A single &lt;page&gt; element here, parsed directly; a non-numeric value leaves the node
        /// without a page.
        /// </summary>
        public string page { get; set; }
        public string section { get; set; }
        /// <summary>
        /// Copied to the instance node's OutlinePath.
        /// </summary>
        public string path { get; set; }
        /// <summary>
        /// Read from an attribute spelled Location; XML names are case-sensitive, so a lower-case
        /// location attribute would not fill it.
        /// </summary>
        [XmlAttribute] public string Location { get; set; }
    }

    [Serializable, XmlType(AnonymousType = true), XmlRoot(Namespace = "", IsNullable = false)]
    public partial class definedTerm
    {
        /// <summary>
        /// The same shape serves as one of the six flagList choices and as the entry type of
        /// definedTermList.
        /// </summary>
        [XmlAttribute] public string refId { get; set; }
        [XmlAttribute] public string analyzed { get; set; }
        [XmlAttribute] public string isDefSec { get; set; }
        [XmlAttribute] public string isIncludeTemplate { get; set; }
        [XmlAttribute] public string refLawId { get; set; }
        [XmlAttribute] public string refLawName { get; set; }
        [XmlAttribute] public string instrumentId { get; set; }
        [XmlAttribute] public string instrumentTitle { get; set; }
        [XmlAttribute] public string refDocName { get; set; }
        [XmlAttribute] public string ParaNum { get; set; }
        [XmlAttribute] public string TextInstanceCount { get; set; }
        [XmlElement("title")] public title[] title { get; set; }
        /// <summary>
        /// Unlike most types here, page and section are repeated elements, so one term can carry
        /// several of each.
        /// </summary>
        [XmlElement("page")] public string[] page { get; set; }
        [XmlElement("section")] public string[] section { get; set; }
        /// <summary>
        /// Definition bodies, each with bookmark attributes and text runs.
        /// </summary>
        [XmlElement("body")] public body[] body { get; set; }
        /// <summary>
        /// Each dt_instanceList holds dt_instance entries.
        /// </summary>
        [XmlElement("dt_instanceList")] public dt_instanceList[] dt_instanceList { get; set; }
        /// <summary>
        /// Nested elements in the shared item shape.
        /// </summary>
        [XmlElement("item")] public item[] item { get; set; }
    }

    [Serializable, XmlType(AnonymousType = true), XmlRoot(Namespace = "", IsNullable = false)]
    public partial class definedTermList
    {
        /// <summary>
        /// Repeated &lt;definedTerm&gt; children with no further wrapper.
        /// </summary>
        [XmlElement("definedTerm")] public definedTerm[] definedTerm { get; set; }
    }

    [Serializable, XmlType(AnonymousType = true), XmlRoot(Namespace = "", IsNullable = false)]
    public partial class dt_instanceList
    {
        /// <summary>
        /// Typed as object[] but mapped only to dt_instance elements.
        /// </summary>
        [XmlElement("dt_instance", typeof(dt_instance))] public object[] Items { get; set; }
    }

    [Serializable, XmlType(AnonymousType = true), XmlRoot(Namespace = "", IsNullable = false)]
    public partial class dt_instance
    {
        [XmlAttribute] public string bm1 { get; set; }
        [XmlAttribute] public string bm2 { get; set; }
        [XmlAttribute] public string bm1OffsetStart { get; set; }
        [XmlAttribute] public string bm1OffsetEnd { get; set; }
        /// <summary>
        /// Maps the attribute dt_refId onto a property with different casing; renaming the property
        /// keeps the XML name.
        /// </summary>
        [XmlAttribute("dt_refId")] public string dt_RefId { get; set; }
        [XmlAttribute] public string refDocName { get; set; }
        [XmlAttribute] public string ParaNum { get; set; }
        [XmlAttribute] public string TextInstanceCount { get; set; }
        /// <summary>
        /// A plain string element here, not the shared title type, so it carries no bookmark
        /// attributes.
        /// </summary>
        public string title { get; set; }
        public string doc { get; set; }
        public string page { get; set; }
        public string section { get; set; }
    }

    [Serializable, XmlType(AnonymousType = true), XmlRoot(Namespace = "", IsNullable = false)]
    public partial class body
    {
        [XmlAttribute] public string bm1 { get; set; }
        [XmlAttribute] public string bm2 { get; set; }
        [XmlAttribute] public string bm1OffsetStart { get; set; }
        [XmlAttribute] public string bm1OffsetEnd { get; set; }
        /// <summary>
        /// Text runs of the body, in order.
        /// </summary>
        [XmlText] public string[] Text { get; set; }
    }

    [Serializable, XmlType(AnonymousType = true), XmlRoot(Namespace = "", IsNullable = false)]
    public partial class secRefList
    {
        /// <summary>
        /// Repeated &lt;secRef&gt; elements.
        /// </summary>
        [XmlElement("secRef")] public secRef[] secRef { get; set; }
    }

    [Serializable, XmlType(AnonymousType = true), XmlRoot(Namespace = "", IsNullable = false)]
    public partial class crossSecFlagList
    {
        /// <summary>
        /// Element name crossSecFlag, class secRef; each entry is one cross-reference flag for the
        /// tree.
        /// </summary>
        [XmlElement("crossSecFlag")] public secRef[] crossSecFlag { get; set; }
    }

    [Serializable, XmlType(AnonymousType = true), XmlRoot(Namespace = "", IsNullable = false)]
    public partial class secRef
    {
        /// <summary>
        /// When empty or missing, the builder files the flag under type "ptcr" if a link is marked
        /// plain text, and skips it otherwise. A non-empty value is used as the type as it stands.
        /// </summary>
        [XmlAttribute] public string refType { get; set; }
        [XmlAttribute] public string refId { get; set; }
        [XmlAttribute] public string instrumentId { get; set; }
        [XmlAttribute] public string instrumentTitle { get; set; }
        /// <summary>
        /// bm1 becomes the cross-reference flag node's bookmark.
        /// </summary>
        [XmlAttribute] public string bm1 { get; set; }
        [XmlAttribute] public string bm2 { get; set; }
        [XmlAttribute] public string bm1OffsetStart { get; set; }
        [XmlAttribute] public string bm1OffsetEnd { get; set; }
        [XmlAttribute] public string refDocName { get; set; }
        [XmlAttribute] public string ParaNum { get; set; }
        [XmlAttribute] public string TextInstanceCount { get; set; }
        /// <summary>
        /// Its joined text names the flag node.
        /// </summary>
        public title title { get; set; }
        /// <summary>
        /// Parsed by the builder into a page number; section is copied as text.
        /// </summary>
        public string page { get; set; }
        public string section { get; set; }
        public string srcPage { get; set; }
        public string srcSection { get; set; }
        public string refTitle { get; set; }
        public string path { get; set; }
        /// <summary>
        /// Repeated &lt;doc&gt; elements, read as strings.
        /// </summary>
        [XmlElement("doc")] public string[] doc { get; set; }
        /// <summary>
        /// Repeated &lt;link&gt; children; the builder compares each one's isPlainText with the
        /// exact string "y".
        /// </summary>
        [XmlElement("link")] public link[] link { get; set; }
    }

    [Serializable, XmlType(AnonymousType = true), XmlRoot(Namespace = "", IsNullable = false)]
    public partial class refLawList
    {
        /// <summary>
        /// Repeated &lt;law&gt; elements.
        /// </summary>
        [XmlElement("law")] public law[] law { get; set; }
    }

    [Serializable, XmlType(AnonymousType = true), XmlRoot(Namespace = "", IsNullable = false)]
    public partial class law
    {
        /// <summary>
        /// Law entries carry the same bookmark attributes and title, page and section elements as
        /// the other reference types.
        /// </summary>
        [XmlAttribute] public string refLawId { get; set; }
        [XmlAttribute] public string bm1 { get; set; }
        [XmlAttribute] public string bm2 { get; set; }
        [XmlAttribute] public string bm1OffsetStart { get; set; }
        [XmlAttribute] public string bm1OffsetEnd { get; set; }
        [XmlAttribute] public string refDocName { get; set; }
        [XmlAttribute] public string ParaNum { get; set; }
        [XmlAttribute] public string TextInstanceCount { get; set; }
        public title title { get; set; }
        public string page { get; set; }
        public string section { get; set; }
    }

    [Serializable, XmlType(AnonymousType = true), XmlRoot(Namespace = "", IsNullable = false)]
    public partial class @case
    {
        [XmlAttribute] public string bm1 { get; set; }
        [XmlAttribute] public string bm2 { get; set; }
        [XmlAttribute] public string bm1OffsetStart { get; set; }
        [XmlAttribute] public string bm1OffsetEnd { get; set; }
        [XmlAttribute] public string refDocName { get; set; }
        [XmlAttribute] public string ParaNum { get; set; }
        [XmlAttribute] public string TextInstanceCount { get; set; }
        public title title { get; set; }
        public string page { get; set; }
        public string section { get; set; }
        /// <summary>
        /// Read as a plain string element.
        /// </summary>
        public string refText { get; set; }
    }

    [Serializable, XmlType(AnonymousType = true), XmlRoot(Namespace = "", IsNullable = false)]
    public partial class source
    {
        /// <summary>
        /// Same bookmark and location layout as law and case.
        /// </summary>
        [XmlAttribute] public string bm1 { get; set; }
        [XmlAttribute] public string bm2 { get; set; }
        [XmlAttribute] public string bm1OffsetStart { get; set; }
        [XmlAttribute] public string bm1OffsetEnd { get; set; }
        [XmlAttribute] public string refDocName { get; set; }
        [XmlAttribute] public string ParaNum { get; set; }
        [XmlAttribute] public string TextInstanceCount { get; set; }
        public title title { get; set; }
        public string page { get; set; }
        public string section { get; set; }
    }

    [Serializable, XmlType(AnonymousType = true), XmlRoot(Namespace = "", IsNullable = false)]
    public partial class issue
    {
        /// <summary>
        /// refId and the instrument attributes are held as text; the builder does not copy them
        /// into open-issue nodes.
        /// </summary>
        [XmlAttribute] public string refId { get; set; }
        [XmlAttribute] public string instrumentId { get; set; }
        [XmlAttribute] public string instrumentTitle { get; set; }
        [XmlAttribute] public string bm1 { get; set; }
        [XmlAttribute] public string bm2 { get; set; }
        [XmlAttribute] public string bm1OffsetStart { get; set; }
        [XmlAttribute] public string bm1OffsetEnd { get; set; }
        [XmlAttribute] public string refDocName { get; set; }
        [XmlAttribute] public string ParaNum { get; set; }
        [XmlAttribute] public string TextInstanceCount { get; set; }
        /// <summary>
        /// Its joined text names the open-issue node; Openissuetitle is a separate element and is
        /// not used for the name.
        /// </summary>
        public title title { get; set; }
        public string Openissuetitle { get; set; }
        /// <summary>
        /// A single element, parsed into a page number.
        /// </summary>
        public string page { get; set; }
        public string path { get; set; }
        /// <summary>
        /// One nested &lt;item&gt; in the shared item shape.
        /// </summary>
        public item item { get; set; }
    }

    [Serializable, XmlType(AnonymousType = true), XmlRoot(Namespace = "", IsNullable = false)]
    public partial class builtTerm
    {
        [XmlAttribute] public string bm1 { get; set; }
        [XmlAttribute] public string bm2 { get; set; }
        [XmlAttribute] public string bm1OffsetStart { get; set; }
        [XmlAttribute] public string bm1OffsetEnd { get; set; }
        /// <summary>
        /// Shared title shape; page and section follow as single elements.
        /// </summary>
        public title title { get; set; }
        public string page { get; set; }
        public string section { get; set; }
    }

    [Serializable, XmlType(AnonymousType = true), XmlRoot(Namespace = "", IsNullable = false)]
    public partial class phraseList
    {
        public main main { get; set; }
        public conforming conforming { get; set; }
        /// <summary>
        /// Declared with the conforming type, so &lt;customFlags&gt; carries the same repeated
        /// &lt;phrase&gt; children as &lt;conforming&gt;.
        /// </summary>
        public conforming customFlags { get; set; }
    }

    [Serializable, XmlType(AnonymousType = true), XmlRoot(Namespace = "", IsNullable = false)]
    public partial class main
    {
        /// <summary>
        /// Repeated &lt;phrase&gt; elements.
        /// </summary>
        [XmlElement("phrase")] public phrase[] phrase { get; set; }
    }

    [Serializable, XmlType(AnonymousType = true), XmlRoot(Namespace = "", IsNullable = false)]
    public partial class conforming
    {
        [XmlElement("phrase")] public phrase[] phrase { get; set; }
    }

    [Serializable, XmlType(AnonymousType = true), XmlRoot(Namespace = "", IsNullable = false)]
    public partial class phrase
    {
        /// <summary>
        /// All phrase attributes stay raw strings, including mp and location.
        /// </summary>
        [XmlAttribute] public string id { get; set; }
        [XmlAttribute] public string type { get; set; }
        [XmlAttribute] public string mp { get; set; }
        [XmlAttribute] public string location { get; set; }
        [XmlAttribute] public string bm1 { get; set; }
        [XmlAttribute] public string bm2 { get; set; }
        [XmlAttribute] public string bm1OffsetStart { get; set; }
        [XmlAttribute] public string bm1OffsetEnd { get; set; }
        [XmlAttribute] public string refDocName { get; set; }
        [XmlAttribute] public string ParaNum { get; set; }
        [XmlAttribute] public string TextInstanceCount { get; set; }
        /// <summary>
        /// A phrase has both a title element and loose text of its own.
        /// </summary>
        public title title { get; set; }
        public string page { get; set; }
        public string section { get; set; }
        public string path { get; set; }
        /// <summary>
        /// Text runs directly inside &lt;phrase&gt;, separate from the title child.
        /// </summary>
        [XmlText] public string[] Text { get; set; }
    }

    [Serializable, XmlType(AnonymousType = true), XmlRoot(Namespace = "", IsNullable = false)]
    public partial class numeration
    {
        /// <summary>
        /// One of the flagList choices; its content is repeated &lt;item&gt; elements, and the
        /// builder passes the whole object to GetItems with its category name.
        /// </summary>
        [XmlElement("item")] public item[] item { get; set; }
    }

    [Serializable, XmlType(AnonymousType = true), XmlRoot(Namespace = "", IsNullable = false)]
    public partial class phraseConformance
    {
        /// <summary>
        /// Same layout as numeration, under &lt;phraseConformance&gt;.
        /// </summary>
        [XmlElement("item")] public item[] item { get; set; }
    }

    [Serializable, XmlType(AnonymousType = true), XmlRoot(Namespace = "", IsNullable = false)]
    public partial class punctuation
    {
        /// <summary>
        /// Same layout as numeration, under &lt;punctuation&gt;.
        /// </summary>
        [XmlElement("item")] public item[] item { get; set; }
    }

    [Serializable, XmlType(AnonymousType = true), XmlRoot(Namespace = "", IsNullable = false)]
    public partial class dateFlag
    {
        /// <summary>
        /// Same layout as numeration, under &lt;dateFlag&gt;.
        /// </summary>
        [XmlElement("item")] public item[] item { get; set; }
    }

    [Serializable, XmlType(AnonymousType = true), XmlRoot(Namespace = "", IsNullable = false)]
    public partial class signatureFlag
    {
        /// <summary>
        /// Same layout as numeration, under &lt;signatureFlag&gt;.
        /// </summary>
        [XmlElement("item")] public item[] item { get; set; }
    }

    [Serializable, XmlType(AnonymousType = true), XmlRoot(Namespace = "", IsNullable = false)]
    public partial class outline
    {
        /// <summary>
        /// Same item layout as the document's outline wrapper, usable as its own root.
        /// </summary>
        [XmlElement("item")] public item[] item { get; set; }
    }

    [Serializable, XmlType(AnonymousType = true), XmlRoot(Namespace = "", IsNullable = false)]
    public partial class toc
    {
        /// <summary>
        /// Same item layout as the document's toc wrapper.
        /// </summary>
        [XmlElement("item")] public item[] item { get; set; }
    }

    [Serializable, XmlType(AnonymousType = true), XmlRoot(Namespace = "", IsNullable = false)]
    public partial class page
    {
        /// <summary>
        /// Text runs only, with no attributes.
        /// </summary>
        [XmlText] public string[] Text { get; set; }
    }

    [Serializable, XmlType(AnonymousType = true), XmlRoot(Namespace = "", IsNullable = false)]
    public partial class instrumentList
    {
        /// <summary>
        /// Repeated &lt;instrumentTitle&gt; elements.
        /// </summary>
        [XmlElement("instrumentTitle")] public instrumentTitle[] instrumentTitle { get; set; }
    }

    [Serializable, XmlType(AnonymousType = true), XmlRoot(Namespace = "", IsNullable = false)]
    public partial class instrumentTitle
    {
        /// <summary>
        /// instrumentId is held as text.
        /// </summary>
        [XmlAttribute] public string instrumentId { get; set; }
        [XmlAttribute] public string bm1OffsetStart { get; set; }
        [XmlAttribute] public string bm1OffsetEnd { get; set; }
        /// <summary>
        /// The instrument title's text runs.
        /// </summary>
        [XmlText] public string[] Text { get; set; }
    }

    [Serializable, XmlType(AnonymousType = true), XmlRoot(Namespace = "", IsNullable = false)]
    public partial class docRefList
    {
        /// <summary>
        /// Repeated &lt;docRef&gt; elements; the builder maps each one to a document reference
        /// record.
        /// </summary>
        [XmlElement("docRef")] public docRef[] docRef { get; set; }
    }

    [Serializable, XmlType(AnonymousType = true), XmlRoot(Namespace = "", IsNullable = false)]
    public partial class attachTemplateRefList
    {
        /// <summary>
        /// Element name attachTemplate, class attachTemplateRef.
        /// </summary>
        [XmlElement("attachTemplate")] public attachTemplateRef[] attachTemplate { get; set; }
    }

    [Serializable, XmlType(AnonymousType = true), XmlRoot(Namespace = "", IsNullable = false)]
    public partial class attachTemplateRef
    {
        /// <summary>
        /// refId, location and analyzed are copied unchanged into the attach-template record; page
        /// is parsed to a number.
        /// </summary>
        [XmlAttribute] public string refId { get; set; }
        [XmlAttribute] public string location { get; set; }
        [XmlAttribute] public string analyzed { get; set; }
        [XmlAttribute] public string bm1 { get; set; }
        [XmlAttribute] public string bm2 { get; set; }
        [XmlAttribute] public string bm1OffsetStart { get; set; }
        [XmlAttribute] public string bm1OffsetEnd { get; set; }
        [XmlAttribute] public string refDocName { get; set; }
        [XmlAttribute] public string ParaNum { get; set; }
        [XmlAttribute] public string TextInstanceCount { get; set; }
        public title title { get; set; }
        public string page { get; set; }
        public string section { get; set; }
    }

    [Serializable, XmlType(AnonymousType = true), XmlRoot(Namespace = "", IsNullable = false)]
    public partial class IncludeTemplateList
    {
        /// <summary>
        /// Filled from &lt;IncludeTemplate&gt; elements; the builder reads this property for
        /// IncludeTemplates.
        /// </summary>
        [XmlElement("IncludeTemplate")] public IncludeTemplate[] InlcudeTemplate { get; set; }
    }

    [Serializable, XmlType(AnonymousType = true), XmlRoot(Namespace = "", IsNullable = false)]
    public partial class IncludeTemplate
    {
        /// <summary>
        /// refId, analyzed and location are copied unchanged into the include-template record.
        /// </summary>
        [XmlAttribute] public string refId { get; set; }
        [XmlAttribute] public string analyzed { get; set; }
        [XmlAttribute] public string location { get; set; }
        [XmlAttribute] public string instrumentId { get; set; }
        [XmlAttribute] public string instrumentTitle { get; set; }
        [XmlAttribute] public string refDocName { get; set; }
        [XmlAttribute] public string bm1 { get; set; }
        [XmlAttribute] public string bm2 { get; set; }
        [XmlAttribute] public string bm1OffsetStart { get; set; }
        [XmlAttribute] public string bm1OffsetEnd { get; set; }
        [XmlAttribute] public string ParaNum { get; set; }
        [XmlAttribute] public string TextInstanceCount { get; set; }
        public title title { get; set; }
        public string page { get; set; }
        public string section { get; set; }
        public string path { get; set; }
    }

    [Serializable, XmlType(AnonymousType = true), XmlRoot(Namespace = "", IsNullable = false)]
    public partial class SignatureBlockList
    {
        /// <summary>
        /// Instrument attributes held once for the whole list.
        /// </summary>
        [XmlAttribute] public string instrumentId { get; set; }
        [XmlAttribute] public string instrumentTitle { get; set; }
        /// <summary>
        /// Element name SignatureBlock, class SignatureBlockReference.
        /// </summary>
        [XmlElement("SignatureBlock")] public SignatureBlockReference[] SignatureBlock { get; set; }
    }

    [Serializable, XmlType(AnonymousType = true), XmlRoot(Namespace = "", IsNullable = false)]
    public partial class SignatureBlockReference
    {
        [XmlAttribute] public string refId { get; set; }
        [XmlAttribute] public string analyzed { get; set; }
        [XmlAttribute] public string location { get; set; }
        [XmlAttribute] public string instrumentId { get; set; }
        [XmlAttribute] public string instrumentTitle { get; set; }
        [XmlAttribute] public string refDocName { get; set; }
        [XmlAttribute] public string bm1 { get; set; }
        [XmlAttribute] public string bm2 { get; set; }
        [XmlAttribute] public string bm1OffsetStart { get; set; }
        [XmlAttribute] public string bm1OffsetEnd { get; set; }
        public title title { get; set; }
        public string page { get; set; }
        public string section { get; set; }
        public string path { get; set; }
        /// <summary>
        /// Each &lt;SignaturePartyList&gt; element is one party entry, repeated without a wrapper.
        /// </summary>
        [XmlElement("SignaturePartyList")] public SignaturePartyReference[] SignaturePartyList { get; set; }
    }

    [Serializable, XmlType(AnonymousType = true), XmlRoot(Namespace = "", IsNullable = false)]
    public partial class SignaturePartyReference
    {
        /// <summary>
        /// Party entries carry instrument and location attributes plus bookmarks.
        /// </summary>
        [XmlAttribute] public string instrumentId { get; set; }
        [XmlAttribute] public string instrumentTitle { get; set; }
        [XmlAttribute] public string refDocName { get; set; }
        [XmlAttribute] public string location { get; set; }
        [XmlAttribute] public string bm1 { get; set; }
        [XmlAttribute] public string bm2 { get; set; }
        [XmlAttribute] public string bm1OffsetStart { get; set; }
        [XmlAttribute] public string bm1OffsetEnd { get; set; }
        public title title { get; set; }
        public string page { get; set; }
        public string path { get; set; }
    }

    [Serializable, XmlType(AnonymousType = true), XmlRoot(Namespace = "", IsNullable = false)]
    public partial class DatesList
    {
        /// <summary>
        /// The element names dateReferencesList and uniqueDatesList come from the property names,
        /// not the class names.
        /// </summary>
        public DateReferencesList dateReferencesList { get; set; }
        public uniqueDates uniqueDatesList { get; set; }
    }

    [Serializable, XmlType(AnonymousType = true), XmlRoot(Namespace = "", IsNullable = false)]
    public partial class DateReferencesList
    {
        /// <summary>
        /// Repeated &lt;DateReference&gt; elements.
        /// </summary>
        [XmlElement("DateReference")] public DateReference[] DateReference { get; set; }
    }

    [Serializable, XmlType(AnonymousType = true), XmlRoot(Namespace = "", IsNullable = false)]
    public partial class uniqueDates
    {
        /// <summary>
        /// &lt;dates&gt; elements in the same DateReference shape.
        /// </summary>
        [XmlElement("dates")] public DateReference[] dates { get; set; }
    }

    [Serializable, XmlType(AnonymousType = true), XmlRoot(Namespace = "", IsNullable = false)]
    public partial class DateReference
    {
        [XmlAttribute] public string refId { get; set; }
        [XmlAttribute] public string analyzed { get; set; }
        [XmlAttribute] public string location { get; set; }
        [XmlAttribute] public string instrumentId { get; set; }
        [XmlAttribute] public string instrumentTitle { get; set; }
        [XmlAttribute] public string refDocName { get; set; }
        /// <summary>
        /// dateUniqueId is held as text.
        /// </summary>
        [XmlAttribute] public string dateUniqueId { get; set; }
        [XmlAttribute] public string bm1 { get; set; }
        [XmlAttribute] public string bm2 { get; set; }
        [XmlAttribute] public string bm1OffsetStart { get; set; }
        [XmlAttribute] public string bm1OffsetEnd { get; set; }
        public title title { get; set; }
        public string page { get; set; }
        public string section { get; set; }
        public string path { get; set; }
    }

    [Serializable, XmlType(AnonymousType = true), XmlRoot(Namespace = "", IsNullable = false)]
    public partial class contractKeyTerms
    {
        /// <summary>
        /// Shared title shape: its joined text becomes the Document Name value, and its bm1 that
        /// node's bookmark.
        /// </summary>
        public title docName { get; set; }
        /// <summary>
        /// Becomes the Governing Law node when present.
        /// </summary>
        public contractGoverningLaw contractGoverningLaw { get; set; }
        /// <summary>
        /// Each report entry becomes one labelled node of dates.
        /// </summary>
        public ContractKeyDates contractKeyDates { get; set; }
        /// <summary>
        /// Address lists for the key terms.
        /// </summary>
        public ContractKeyAddress contractKeyAddress { get; set; }
        /// <summary>
        /// Read from the &lt;contractMonetoryValues&gt; element.
        /// </summary>
        public MonetaryValue contractMonetoryValues { get; set; }
    }

    [Serializable, XmlType(AnonymousType = true), XmlRoot(Namespace = "", IsNullable = false)]
    public partial class contractGoverningLaw
    {
        /// <summary>
        /// Element text becomes the Governing Law node's InstanceName; page is parsed, and section
        /// is copied.
        /// </summary>
        public string Governinglaw { get; set; }
        public string page { get; set; }
        public string section { get; set; }
    }

    [Serializable, XmlType(AnonymousType = true), XmlRoot(Namespace = "", IsNullable = false)]
    public partial class ContractKeyDates
    {
        /// <summary>
        /// Repeated &lt;keyDatesforReport&gt; elements, each one labelled group of dates.
        /// </summary>
        [XmlElement("keyDatesforReport")] public KeyDatesList[] keyDatesforReport { get; set; }
    }

    [Serializable, XmlType(AnonymousType = true), XmlRoot(Namespace = "", IsNullable = false)]
    public partial class KeyDatesList
    {
        /// <summary>
        /// Names the group node that the dates hang under.
        /// </summary>
        [XmlAttribute] public string DateLabel { get; set; }
        /// <summary>
        /// Dates of this label, in document order.
        /// </summary>
        [XmlElement("reportDate")] public ReportDate[] reportDate { get; set; }
    }

    [Serializable, XmlType(AnonymousType = true), XmlRoot(Namespace = "", IsNullable = false)]
    public partial class ReportDate
    {
        /// <summary>
        /// The Date text names a child node under its label; page and section give its location.
        /// </summary>
        public string Date { get; set; }
        public string page { get; set; }
        public string section { get; set; }
    }

    [Serializable, XmlType(AnonymousType = true), XmlRoot(Namespace = "", IsNullable = false)]
    public partial class ContractKeyAddress
    {
        /// <summary>
        /// Repeated &lt;keyAddressforReport&gt; elements.
        /// </summary>
        [XmlElement("keyAddressforReport")] public KeyaddressList[] keyAddressforReport { get; set; }
    }

    [Serializable, XmlType(AnonymousType = true), XmlRoot(Namespace = "", IsNullable = false)]
    public partial class KeyaddressList
    {
        /// <summary>
        /// Repeated &lt;address&gt; elements.
        /// </summary>
        [XmlElement("address")] public address[] address { get; set; }
    }

    [Serializable, XmlType(AnonymousType = true), XmlRoot(Namespace = "", IsNullable = false)]
    public partial class MonetaryValue
    {
        /// <summary>
        /// refDocName is held once for all values.
        /// </summary>
        [XmlAttribute] public string refDocName { get; set; }
        /// <summary>
        /// Each entry becomes one key-terms node named by CurrencyName.
        /// </summary>
        [XmlElement("MonetaryValuesList")] public MonetaryValuesList[] MonetaryValuesList { get; set; }
        /// <summary>
        /// Repeated &lt;UndefinedMonetaryValuesList&gt; elements.
        /// </summary>
        [XmlElement("UndefinedMonetaryValuesList")] public UndefinedMonetaryValuesList[] UndefinedMonetaryValuesList { get; set; }
    }

    [Serializable, XmlType(AnonymousType = true), XmlRoot(Namespace = "", IsNullable = false)]
    public partial class MonetaryValuesList
    {
        /// <summary>
        /// Names the monetary node.
        /// </summary>
        [XmlAttribute] public string CurrencyName { get; set; }
        [XmlAttribute] public string bm1 { get; set; }
        [XmlAttribute] public string refDocName { get; set; }
        [XmlAttribute] public string ParaNum { get; set; }
        [XmlAttribute] public string TextInstanceCount { get; set; }
        /// <summary>
        /// Its joined text becomes the node's InstanceName.
        /// </summary>
        public title title { get; set; }
        /// <summary>
        /// Parsed into the node's page number.
        /// </summary>
        public string page { get; set; }
    }

    [Serializable, XmlType(AnonymousType = true), XmlRoot(Namespace = "", IsNullable = false)]
    public partial class UndefinedMonetaryValuesList
    {
        /// <summary>
        /// Attributes held as raw text, like those of MonetaryValuesList.
        /// </summary>
        [XmlAttribute] public string UndefinedCurrencyName { get; set; }
        [XmlAttribute] public string bm1 { get; set; }
        [XmlAttribute] public string refDocName { get; set; }
        [XmlAttribute] public string ParaNum { get; set; }
        [XmlAttribute] public string TextInstanceCount { get; set; }
        public title title { get; set; }
        public string page { get; set; }
    }

    [Serializable, XmlType(AnonymousType = true), XmlRoot(Namespace = "", IsNullable = false)]
    public partial class partyAliasedList
    {
        /// <summary>
        /// Attributes only; with no text or element members, content inside the element is not kept
        /// on reading.
        /// </summary>
        [XmlAttribute] public string AliasedName { get; set; }
        [XmlAttribute] public string bm1 { get; set; }
        [XmlAttribute] public string refDocName { get; set; }
        [XmlAttribute] public string ParaNum { get; set; }
        [XmlAttribute] public string TextInstanceCount { get; set; }
    }

    [Serializable, XmlType(AnonymousType = true), XmlRoot(Namespace = "", IsNullable = false)]
    public partial class UnrepresentedPartyAliasedList
    {
        /// <summary>
        /// Attributes only, like partyAliasedList.
        /// </summary>
        [XmlAttribute] public string partyName { get; set; }
        [XmlAttribute] public string bm1 { get; set; }
        [XmlAttribute] public string refDocName { get; set; }
        [XmlAttribute] public string ParaNum { get; set; }
        [XmlAttribute] public string TextInstanceCount { get; set; }
    }

    [Serializable, XmlType(AnonymousType = true), XmlRoot(Namespace = "", IsNullable = false)]
    public partial class partyList
    {
        /// <summary>
        /// Repeated &lt;party&gt; elements.
        /// </summary>
        [XmlElement("party")] public party[] party { get; set; }
    }

}
