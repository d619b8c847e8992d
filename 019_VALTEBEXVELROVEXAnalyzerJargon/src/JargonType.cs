/*
 * Keeps an ordered chain of jargon entries, each holding a JargonTypes value, an info string and a
 * category string, linked through Next so that one head object stands for the whole list. Add
 * fills the head in place while its type is still UnknownJargon and otherwise walks to the tail
 * and appends. The first Add on an empty head also builds a dictionary from type to node, and
 * later type lookups consult it before any scan. Lookups by index, type or info all go through the
 * private GetNext overloads; the public Get, Has and TryHas methods turn a null result into
 * UnknownJargon, an empty string or false. CopyFrom deep-copies the chain but drops the
 * dictionary, and the remaining static arrays group JargonTypes values into named families,
 * several of them subsets or unions of one another.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace VALTEBEX.VELROVEX.Analyzer.Jargon
{
  /// <summary>
  /// A head node and its followers form one list. An empty list is a single node whose type is
  /// UnknownJargon, so GetCount never returns 0.
  /// </summary>
  public class JargonType : AnalyzerObject
  {
    /// <summary>
    /// UnknownJargon here marks the node as empty for IsEmpty, and it makes the next Add overwrite
    /// this node instead of appending.
    /// </summary>
    private JargonTypes m_type;
    /// <summary>
    /// Init sets it to an empty string. GetNext(string) treats empty and null as the same value
    /// when matching.
    /// </summary>
    private string m_info;
    /// <summary>
    /// Carried alongside the type and returned by GetCategory; no lookup matches on it.
    /// </summary>
    private string m_category;
    /// <summary>
    /// Link to the following entry; null ends the chain. CopyFrom replaces it with a fresh copy
    /// rather than sharing the source's nodes.
    /// </summary>
    private JargonType m_next;
    /// <summary>
    /// Index from each type to the first node holding it, present only on a head that received Add
    /// while empty. When it exists, GetNext(JargonTypes) answers from it alone, so a node linked in
    /// by setting Next directly is not found by type through this head. Nodes appended later are
    /// mapped only if their type is not already a key, so the first occurrence wins.
    /// </summary>
    private Dictionary<JargonTypes, JargonType> _typesDictionary;

    public JargonTypes Type { get { return m_type; } set { m_type = value; } }
    public string Info { get { return m_info; } set { m_info = value; } }
    public string Category { get { return m_category; } set { m_category = value; } }
    public JargonType Next { get { return m_next; } set { m_next = value; } }

    public JargonType(JargonTypes aType, string aInfo)
      : this(aType, aInfo, string.Empty) {}
    public JargonType(JargonTypes aType)
      : this(aType, string.Empty, string.Empty) {}
    /// <summary>
    /// Produces an empty node: UnknownJargon with empty info and category. IsEmpty reports it as
    /// empty, and the next Add fills it in place.
    /// </summary>
    public JargonType()
      : this(JargonTypes.UnknownJargon, string.Empty, string.Empty) {}
    /// <summary>
    /// Init runs first to set defaults and clear Next, and the properties then overwrite type, info
    /// and category. No dictionary is built here. A list started this way with a real type
    /// therefore keeps linear type lookups even after later Adds, because Add creates the
    /// dictionary only when the head is UnknownJargon.
    /// </summary>
    public JargonType(JargonTypes aType, string aInfo, string aCategory)
    {
      Init();
      Type = aType;
      Info = aInfo;
      Category = aCategory;
    }
    /// <summary>
    /// Deep-copies aSrc and its whole chain. Each following node is copied by this same
    /// constructor, so the recursion is as deep as the chain is long. A null aSrc throws
    /// NullReferenceException when CopyFrom reads its fields.
    /// </summary>
    public JargonType(JargonType aSrc)
    {
      Init();
      CopyFrom(aSrc);
    }
    /// <summary>
    /// Overwrites this node's fields from aSrc and replaces the rest of the chain with new copies,
    /// so later edits to either chain leave the other alone. The dictionary is cleared because its
    /// entries point at this object's old nodes, and the copy falls back to linear type lookups.
    /// Copying a node onto itself does nothing, and the method returns this.
    /// </summary>
    public JargonType CopyFrom(JargonType aSrc)
    {
      if (aSrc != this)
      {
        m_type = aSrc.Type;
        m_info = aSrc.Info;
        m_category = aSrc.Category;
        _typesDictionary = null;
        if (aSrc.Next == null)
          Next = null;
        else
          Next = new JargonType(aSrc.Next);
      }
      return this;
    }

    /// <summary>
    /// Counts the head plus every following node. The head always counts: an empty UnknownJargon
    /// node gives 1, and a head with two followers gives 3.
    /// </summary>
    public uint GetCount()
    {
      uint i = 1;
      for (JargonType ptr = Next; ptr != null; ptr = ptr.Next)
        ++i;
      return i;
    }

    /// <summary>
    /// Checks only the head's type, so a chain whose head is UnknownJargon reports empty even if
    /// Next holds entries.
    /// </summary>
    public bool IsEmpty() { return JargonTypes.UnknownJargon == m_type; }
    /// <summary>
    /// Index 0 is the head. The result is UnknownJargon both when aIndex is past the end and when
    /// the node at that index holds UnknownJargon, and callers cannot tell these cases apart.
    /// </summary>
    public JargonTypes GetType(uint aIndex)
    {
      JargonType jargonType = GetNext(aIndex);
      if (jargonType == null)
        return JargonTypes.UnknownJargon;
      return jargonType.Type;
    }
    /// <summary>
    /// Returns the type of the first node whose Info matches under GetNext(string)'s rules, where
    /// null and empty match each other. Returns UnknownJargon when nothing matches.
    /// </summary>
    public JargonTypes GetType(string aInfo)
    {
      JargonType jargonType = GetNext(aInfo);
      if (jargonType == null)
        return JargonTypes.UnknownJargon;
      return jargonType.Type;
    }
    /// <summary>
    /// Gives an empty string for an out-of-range index, the same result as for a node whose Info is
    /// empty.
    /// </summary>
    public string GetInfo(uint aIndex) { return GetInfoText(GetNext(aIndex)); }

    /// <summary>
    /// The type lookup uses the dictionary when this head has one, so the result is the info of the
    /// first node added with aType.
    /// </summary>
    public string GetInfo(JargonTypes aType) { return GetInfoText(GetNext(aType)); }

    /// <summary>
    /// Null-safe accessor shared by both GetInfo overloads: a missing node yields an empty string
    /// rather than an exception.
    /// </summary>
    public static string GetInfoText(JargonType jargonType)
    {
      if (jargonType != null)
        return jargonType.Info;
      return string.Empty;
    }
    /// <summary>
    /// Index 0 is the head; past the end the result is an empty string.
    /// </summary>
    public string GetCategory(uint aIndex) { return GetCategoryText(GetNext(aIndex)); }

    public string GetCategory(JargonTypes aType) { return GetCategoryText(GetNext(aType)); }

    /// <summary>
    /// Same pattern as GetInfoText, applied to Category.
    /// </summary>
    public static string GetCategoryText(JargonType jargonType)
    {
      if (jargonType != null)
        return jargonType.Category;
      return string.Empty;
    }

    /// <summary>
    /// Each append walks the whole chain to find the tail, so its cost grows with the list length.
    /// Example: on a fresh node, Add(A,...) stores A in the head and maps A to it. Add(B,...) then
    /// appends B and maps B. A second Add(A,...) appends another A node but leaves the map pointing
    /// at the head, so lookups by A still return the first entry.
    /// </summary>
    public void Add(JargonTypes aType, string aInfo, string aCategory)
    {
      if (JargonTypes.UnknownJargon == Type)
      {
        Type = aType;
        Info = aInfo;
        Category = aCategory;
        // A dictionary can already exist here only if the head is UnknownJargon again after an
        // earlier Add, for example one that stored UnknownJargon itself or one followed by Type
        // being set back to it. In that case this throws rather than rebuilding the index.
        if (_typesDictionary != null)
          throw new Exception("_typesDictionary should be null");
        // The index is created only here, so dictionary lookups happen only on a list whose first
        // entry arrived through Add on an empty head.
        _typesDictionary = new Dictionary<JargonTypes, JargonType>();
        _typesDictionary[Type] = this;
      }
      else
      {
        JargonType jargonType;
        // The loop body is empty: the loop only advances to the last node.
        for (jargonType = this; jargonType.Next != null; jargonType = jargonType.Next) {}
        jargonType.Next = new JargonType(aType, aInfo, aCategory);
        // Only the head that owns the dictionary updates it, and a key that already exists keeps
        // its earlier node.
        if (_typesDictionary != null && !_typesDictionary.ContainsKey(aType))
          _typesDictionary[aType] = jargonType.Next;
      }
    }

    /// <summary>
    /// foundItemOrDefault is null when no node has aType. The lookup uses this head's dictionary if
    /// present, otherwise a scan.
    /// </summary>
    public bool TryHasType(JargonTypes aType, out JargonType foundItemOrDefault)
    {
      foundItemOrDefault = GetNext(aType);
      return (foundItemOrDefault != null);
    }

    /// <summary>
    /// On an empty node HasType(UnknownJargon) is true, because the head itself carries that type.
    /// </summary>
    public bool HasType(JargonTypes aType)
    {
      JargonType found;
      if (TryHasType(aType, out found))
        return true;
      return false;
    }
    /// <summary>
    /// Matching follows GetNext(string): null and empty are equal, and any other strings compare
    /// ordinally and case-sensitively.
    /// </summary>
    public bool TryHasInfo(string aInfo, out JargonType foundItemOrDefault)
    {
      foundItemOrDefault = GetNext(aInfo);
      return (foundItemOrDefault != null);
    }

    /// <summary>
    /// A fresh node has empty Info, so HasInfo(null) and HasInfo("") are both true on it.
    /// </summary>
    public bool HasInfo(string aInfo)
    {
      JargonType found;
      if (TryHasInfo(aInfo, out found))
        return true;
      return false;
    }

    /// <summary>
    /// Returns true when any type in this chain occurs anywhere in aOther's chain. Each check uses
    /// aOther's dictionary if it has one and a scan otherwise, so the worst case costs the product
    /// of the two lengths. Two empty nodes count as similar because both hold UnknownJargon. A null
    /// aOther throws NullReferenceException on the first check.
    /// </summary>
    public bool IsSimilarType(JargonType aOther)
    {
      for (JargonType ptr = this; ptr != null; ptr = ptr.Next)
      {
        if (aOther.HasType(ptr.Type))
          return true;
      }
      return false;
    }

    /// <summary>
    /// Names only the head's type, not the rest of the chain. Enum.GetName returns null for a value
    /// that is not a defined JargonTypes member.
    /// </summary>
    public override string ToString()
    {
      return Enum.GetName(typeof(JargonTypes), Type);
    }
    /// <summary>
    /// Resets the node's fields to the empty state. It leaves _typesDictionary alone; that field is
    /// null on a newly built object until Add sets it.
    /// </summary>
    private void Init()
    {
      m_type = JargonTypes.UnknownJargon;
      m_info = "";
      m_category = "";
      m_next = null;
    }

    /// <summary>
    /// Walks from the head counting positions, stopping either at the node whose position equals
    /// aIndex or at null past the tail. Example: for A-&gt;B, index 1 returns B and index 2 returns
    /// null.
    /// </summary>
    private JargonType GetNext(uint aIndex)
    {
      uint i = 0;
      JargonType jargonType;
      for (jargonType = this; jargonType != null; jargonType = jargonType.Next)
      {
        if (i == aIndex)
          break;
        ++i;
      }
      return jargonType;
    }

    /// <summary>
    /// Returns the first node holding aType, or null. When a dictionary exists its answer is final:
    /// a miss returns null without falling back to the scan below.
    /// </summary>
    private JargonType GetNext(JargonTypes aType)
    {
      //  By Dictionary first.
      if (_typesDictionary != null)
      {
        JargonType jargonType;
        if (!_typesDictionary.TryGetValue(aType, out jargonType))
        {
          return null;
        }
        return jargonType;
      }

      //  No Dictionary.
      JargonType ptr;
      // Stops at the first match; ptr ends up null if the loop ran past the tail.
      for (ptr = this; ptr != null; ptr = ptr.Next)
      {
        if (ptr.Type == aType)
          break;
      }
      return ptr;
    }

    /// <summary>
    /// Returns the first node whose Info matches, or null. An empty or null aInfo matches only
    /// nodes with empty or null Info. A non-empty aInfo matches only an identical string under ==,
    /// which compares ordinally and case-sensitively.
    /// </summary>
    private JargonType GetNext(string aInfo)
    {
      JargonType ptr;
      for (ptr = this; ptr != null; ptr = ptr.Next)
      {
        // The empty-Info case needs its own test so that null and empty on either side count as
        // equal; plain == would treat them as different.
        if (string.IsNullOrEmpty(ptr.Info))
        {
          if (string.IsNullOrEmpty(aInfo))
            break;
        }
        else if (!string.IsNullOrEmpty(aInfo))
        {
          if (ptr.Info == aInfo)
            break;
        }
      }
      return ptr;
    }

    //store the element Information information
    #region Element Jargon Information


    public static readonly JargonTypes[] ExhibitJargon
      = new JargonTypes[]{
      JargonTypes.aew_jargon,
      JargonTypes.resolutions_jargon,
      JargonTypes.term_sheet_jargon,
      JargonTypes.contract_jargon,
      JargonTypes.section_jargon,
      JargonTypes.legal_filing_jargon,
      JargonTypes.lit_party_jargon,
      JargonTypes.litigation_start_build_jargon,
      };

    /// <summary>
    /// Seventeen build types, including the three name_build forms and
    /// professional_partnership_jargon. numeric_company_jargon appears in no other array here. As
    /// with every array in this region, readonly fixes only the reference: elements can still be
    /// assigned, and any such change is seen by all users of the shared array.
    /// </summary>
    public static readonly JargonTypes[] BuiltTermJargon
      = new JargonTypes[]{
      JargonTypes.regulation_build_jargon,
      JargonTypes.statute_build_jargon,
      JargonTypes.document_build_jargon,
      JargonTypes.company_build_jargon,
      JargonTypes.jurisdiction_build_jargon,
      JargonTypes.address_build_jargon,
      JargonTypes.agency_build_jargon,
      JargonTypes.court_build_jargon,
      JargonTypes.department_build_jargon,
      JargonTypes.officer_build_jargon,
      JargonTypes.currency_build_jargon,
      JargonTypes.state_build_jargon,
      JargonTypes.name_build_jargon,
      JargonTypes.name_build_preceding_jargon,
      JargonTypes.name_build_following_jargon,
      JargonTypes.professional_partnership_jargon,
      JargonTypes.numeric_company_jargon,
      };

    //These jargons are used in the identification of captional instruments
    //This is not suppose to include agreements like EMPLOYMENT AGREEMENTS
    //Must include AEW_JARGON
    public static readonly JargonTypes[] InstrumentJargon
      = new JargonTypes[]{
      JargonTypes.aew_jargon,
      JargonTypes.resolutions_jargon,
      JargonTypes.term_sheet_jargon,
      JargonTypes.contract_jargon,
      JargonTypes.deed_jargon,
      JargonTypes.certificate_jargon,
      JargonTypes.list_of_subsidiaries_jargon,
      JargonTypes.accounting_notes_jargon,
      JargonTypes.auditors_report_jargon,
      JargonTypes.plan_jargon,
      JargonTypes.summaries_and_background_title_jargon,
      JargonTypes.ordinance_title_jargon,
      JargonTypes.lit_title_jargon,
      JargonTypes.family_law_title_jargon,
      JargonTypes.prospectus_title_jargon,
      JargonTypes.financials_title_jargon,
      JargonTypes.trust_title_jargon,
      JargonTypes.proxy_statement_title_jargon,
      JargonTypes.regular_report_title_jargon,
      JargonTypes.press_release_jargon,
      JargonTypes.other_securities_filing_title_jargon,
      };

    //These jargons are used for instrument categorization
    public static readonly JargonTypes[] InstrumentCategorizationJargon
      = new JargonTypes[]{
      JargonTypes.lit_title_jargon,
      JargonTypes.family_law_title_jargon,
      JargonTypes.ordinance_title_jargon,
      JargonTypes.prospectus_title_jargon,
      JargonTypes.financials_title_jargon,
      JargonTypes.trust_title_jargon,
      JargonTypes.tax_title_jargon,
      JargonTypes.proxy_statement_title_jargon,
      JargonTypes.regular_report_title_jargon,
      JargonTypes.press_release_jargon,
      JargonTypes.other_securities_filing_title_jargon,
      JargonTypes.certificate_jargon,
      JargonTypes.list_of_subsidiaries_jargon,
      JargonTypes.term_sheet_jargon,
      JargonTypes.contract_jargon,
      JargonTypes.deed_jargon,
      JargonTypes.accounting_notes_jargon,
      JargonTypes.plan_jargon,
      JargonTypes.auditors_report_jargon,
      JargonTypes.aew_jargon,
      JargonTypes.resolutions_jargon,
      };


    /// <summary>
    /// Holds the members of InstrumentJargon except aew_jargon,
    /// summaries_and_background_title_jargon and ordinance_title_jargon, with plan_jargon and
    /// auditors_report_jargon in swapped order.
    /// </summary>
    public static readonly JargonTypes[] HeaderDescriptionInstrumentJargon
      = new JargonTypes[]{
      JargonTypes.resolutions_jargon,
      JargonTypes.term_sheet_jargon,
      JargonTypes.contract_jargon,
      JargonTypes.deed_jargon,
      JargonTypes.certificate_jargon,
      JargonTypes.list_of_subsidiaries_jargon,
      JargonTypes.accounting_notes_jargon,
      JargonTypes.plan_jargon,
      JargonTypes.auditors_report_jargon,
      JargonTypes.lit_title_jargon,
      JargonTypes.family_law_title_jargon,
      JargonTypes.prospectus_title_jargon,
      JargonTypes.financials_title_jargon,
      JargonTypes.trust_title_jargon,
      JargonTypes.proxy_statement_title_jargon,
      JargonTypes.regular_report_title_jargon,
      JargonTypes.press_release_jargon,
      JargonTypes.other_securities_filing_title_jargon,
      };

    /// <summary>
    /// Shares no member with SpecialCaseInstrumentJargon. Beside the general instrument types it
    /// adds table_of_contents_jargon, office_memo_jargon and prospectus_header_jargon.
    /// InstrumentTitleJargon is a subset of it.
    /// </summary>
    public static readonly JargonTypes[] NormalCaseInstrumentJargon
      = new JargonTypes[]{
      JargonTypes.aew_jargon,
      JargonTypes.resolutions_jargon,
      JargonTypes.term_sheet_jargon,
      JargonTypes.contract_jargon,
      JargonTypes.deed_jargon,
      JargonTypes.accounting_notes_jargon,
      JargonTypes.plan_jargon,
      JargonTypes.auditors_report_jargon,
      JargonTypes.certificate_jargon,
      JargonTypes.list_of_subsidiaries_jargon,
      JargonTypes.summaries_and_background_title_jargon,
      JargonTypes.ordinance_title_jargon,
      JargonTypes.table_of_contents_jargon,
      JargonTypes.office_memo_jargon,
      JargonTypes.prospectus_header_jargon,
      };

    /// <summary>
    /// Two title types, neither of which occurs in any other array here.
    /// </summary>
    public static readonly JargonTypes[] NonAgreementInstrumentTitleJargon
      = new JargonTypes[]{
      JargonTypes.nonagreement_title_jargon,
      JargonTypes.financial_statements_title_jargon,
      };

    //These jargons are used in the identification of special case instruments
    public static readonly JargonTypes[] SpecialCaseInstrumentJargon
      = new JargonTypes[]{
      JargonTypes.lit_title_jargon,
      JargonTypes.family_law_title_jargon,
      JargonTypes.prospectus_title_jargon,
      JargonTypes.financials_title_jargon,
      JargonTypes.trust_title_jargon,
      JargonTypes.proxy_statement_title_jargon,
      JargonTypes.regular_report_title_jargon,
      JargonTypes.press_release_jargon,
      JargonTypes.other_securities_filing_title_jargon,
      };

    //for using SpecialCaseInstrumentJargon without Prospectus in the
    //                          UndesirableInstrumentJargon
    public static readonly JargonTypes[] SpecialCaseInstrumentJargonShort
      = new JargonTypes[]{
      JargonTypes.lit_title_jargon,
      JargonTypes.family_law_title_jargon,
      JargonTypes.financials_title_jargon,
      JargonTypes.trust_title_jargon,
      JargonTypes.press_release_jargon,
      };

    /// <summary>
    /// These four are exactly the members that SpecialCaseInstrumentJargonShort drops from
    /// SpecialCaseInstrumentJargon.
    /// </summary>
    public static readonly JargonTypes[] ProspectusInstrumentJargon
      = new JargonTypes[]{
      JargonTypes.prospectus_title_jargon,
      JargonTypes.proxy_statement_title_jargon,
      JargonTypes.regular_report_title_jargon,
      JargonTypes.other_securities_filing_title_jargon,
      };

    /// <summary>
    /// ProspectusInstrumentJargon plus press_release_jargon. Adding the lit, family law, financials
    /// and trust title types gives exactly SpecialCaseInstrumentJargon.
    /// </summary>
    public static readonly JargonTypes[] EdgarInstrumentJargon
      = new JargonTypes[]{
      JargonTypes.prospectus_title_jargon,
      JargonTypes.proxy_statement_title_jargon,
      JargonTypes.regular_report_title_jargon,
      JargonTypes.press_release_jargon,
      JargonTypes.other_securities_filing_title_jargon,
      };

    /// <summary>
    /// Three types, all of which are also in InstrumentJargon.
    /// </summary>
    public static readonly JargonTypes[] PseudoInstrumentJargon
      = new JargonTypes[]{
      JargonTypes.contract_jargon,
      JargonTypes.certificate_jargon,
      JargonTypes.aew_jargon,
      };

    /// <summary>
    /// Subset of NormalCaseInstrumentJargon: it leaves out aew_jargon, certificate_jargon,
    /// list_of_subsidiaries_jargon, table_of_contents_jargon, office_memo_jargon and
    /// prospectus_header_jargon.
    /// </summary>
    public static readonly JargonTypes[] InstrumentTitleJargon
      = new JargonTypes[]{
      JargonTypes.resolutions_jargon,
      JargonTypes.term_sheet_jargon,
      JargonTypes.contract_jargon,
      JargonTypes.deed_jargon,
      JargonTypes.accounting_notes_jargon,
      JargonTypes.plan_jargon,
      JargonTypes.auditors_report_jargon,
      JargonTypes.summaries_and_background_title_jargon,
      JargonTypes.ordinance_title_jargon,
      };

    /// <summary>
    /// Pairs the plain and supplementary definition title types. ShortFollowingDefinitionJargon and
    /// PrecedingDefinitionJargon use the same plain-plus-supplementary pairing.
    /// </summary>
    public static readonly JargonTypes[] DefinitionSectionJargon
      = new JargonTypes[]{
      JargonTypes.supplementary_definition_title_jargon,
      JargonTypes.definition_title_jargon,
      };

    /// <summary>
    /// Every member except government_official_build_jargon is also in HumanNameJargon. The law
    /// firm and last-word types of that set are not included here.
    /// </summary>
    public static readonly JargonTypes[] SignatureSectionJargon
      = new JargonTypes[]{
      JargonTypes.officer_build_jargon,
      JargonTypes.name_build_jargon,
      JargonTypes.name_build_preceding_jargon,
      //for person name recognition
      JargonTypes.first_name_build_jargon,
      JargonTypes.diplomat_build_jargon,
      JargonTypes.government_official_build_jargon,
      JargonTypes.first_word_certification_build_jargon,
      JargonTypes.first_word_honorific_jargon,
      JargonTypes.military_rank_jargon,
      };

    /// <summary>
    /// Four signature markers. aliased_name_jargon and signature_break_jargon also appear in
    /// SignatureJargon.
    /// </summary>
    public static readonly JargonTypes[] SignatureStartJargon
      = new JargonTypes[]{
      JargonTypes.aliased_name_jargon,
      JargonTypes.signature_head_jargon,
      JargonTypes.signature_break_jargon,
      JargonTypes.signature_section_jargon,
      };

    /// <summary>
    /// Nineteen types: those of InstrumentJargon except the proxy statement, regular report, press
    /// release and other securities filing types, plus table_of_contents_jargon and
    /// office_memo_jargon.
    /// </summary>
    public static readonly JargonTypes[] PageHeaderJargon
      = new JargonTypes[]{
      JargonTypes.aew_jargon,
      JargonTypes.resolutions_jargon,
      JargonTypes.term_sheet_jargon,
      JargonTypes.contract_jargon,
      JargonTypes.deed_jargon,
      JargonTypes.certificate_jargon,
      JargonTypes.list_of_subsidiaries_jargon,
      JargonTypes.table_of_contents_jargon,
      JargonTypes.office_memo_jargon,
      JargonTypes.lit_title_jargon,
      JargonTypes.family_law_title_jargon,
      JargonTypes.prospectus_title_jargon,
      JargonTypes.financials_title_jargon,
      JargonTypes.accounting_notes_jargon,
      JargonTypes.plan_jargon,
      JargonTypes.auditors_report_jargon,
      JargonTypes.summaries_and_background_title_jargon,
      JargonTypes.ordinance_title_jargon,
      JargonTypes.trust_title_jargon,
      };

    /// <summary>
    /// Header forms that parallel the four title types of ProspectusInstrumentJargon. Press release
    /// has no header entry here.
    /// </summary>
    public static readonly JargonTypes[] EdgarHeaderJargon
      = new JargonTypes[]{
      JargonTypes.prospectus_header_jargon,
      JargonTypes.proxy_statement_header_jargon,
      JargonTypes.regular_report_header_jargon,
      JargonTypes.other_securities_filing_header_jargon,
      };

    // These Jargons are used in excusal as
    // any text within a recital should be excused.
    // except against RECITALS_JARGON which should
    // be isolated.
    public static readonly JargonTypes[] RecitalsJargon
      = new JargonTypes[]{
      JargonTypes.recitals_jargon,
      JargonTypes.recitals_title_jargon,
      JargonTypes.resolutions_title_jargon,
      JargonTypes.orders_title_jargon,
      };

    /// <summary>
    /// Four year and date types; tail_incomplete_date_jargon occurs in no other array here.
    /// </summary>
    public static readonly JargonTypes[] YearJargon
      = new JargonTypes[]{
      JargonTypes.year_jargon,
      JargonTypes.incomplete_year_jargon,
      JargonTypes.year_special_jargon,
      JargonTypes.tail_incomplete_date_jargon
      };

    /// <summary>
    /// From compsci_jargon onward the list repeats BuiltJargons in the same order, except that it
    /// ends with attachment_numeration_jargon and numer_excusal_jargon where BuiltJargons ends with
    /// agency_jargon. Several types occur twice, among them aew_jargon, regulation_build_jargon and
    /// the name_build types: once in block 3 and again in that tail. A membership test gives the
    /// same answer either way, but anything that walks by position meets them twice. Blocks 1 and 2
    /// reappear unchanged in CTExcusalJargon.
    /// </summary>
    public static readonly JargonTypes[] ExcusalJargon
      = new JargonTypes[]{ // Rearranging the following blocks of
      // jargon will alter the performance of the
      // markup machine.

      // Block 1
      //                                           // Block for Precedent in
      JargonTypes.dear_jargon,                     //      dear
      JargonTypes.country_jargon,                  //      yugoslavia
      JargonTypes.month_jargon,                    //      july
      JargonTypes.day_jargon,                      //      thursday
      JargonTypes.recitals_jargon,                 //      whereas
      JargonTypes.recitals_title_jargon,           //      recitals
      JargonTypes.resolutions_numeration_jargon,   //      resolutions
      JargonTypes.following_avoid_jargon,          //      notwithstanding
      JargonTypes.preceding_avoid_jargon,          //      pursuant
      JargonTypes.filing_jargon,                   //      filing
      JargonTypes.city_jargon,                     //      kuwait
      JargonTypes.final_recitals_jargon,           //      now, therefore
      //used by markup, but not by excusal
      JargonTypes.incompletion_jargon,             //      standardization
      JargonTypes.abbreviated_day_jargon,          //      mon./fri.
      JargonTypes.abbreviated_month_jargon,        //      dec./feb.
      JargonTypes.country_possessive_jargon,       //      yugoslavia's
      JargonTypes.re_line_jargon,                  //      re:

      // Block 2
      JargonTypes.misc_avoid_jargon,               //      therefore
      JargonTypes.misc_avoid_title_jargon,         //      amendments
      JargonTypes.incompletion_avoid_jargon,       //      to

      // Block 3
      //                                           // PRIMARY_WORTHLESS_JARGON
      JargonTypes.agency_jargon,                   //      agency
      JargonTypes.court_jargon,                    //      court
      JargonTypes.department_jargon,               //      administration
      JargonTypes.statute_jargon,                  //      051.
      JargonTypes.paragraph_jargon,                //      3(b)
      JargonTypes.section_jargon,                  //      section
      JargonTypes.aew_jargon,                      //      any
      JargonTypes.regulation_build_jargon,         //      IAS 45
      JargonTypes.jurisdiction_build_jargon,       //      Brazil
      JargonTypes.address_build_jargon,            //      New York
      JargonTypes.officer_build_jargon,            //      President
      JargonTypes.currency_build_jargon,           //      USD 75,000,000
      JargonTypes.state_build_jargon,              //      U.S.A
      JargonTypes.name_build_jargon,
      JargonTypes.name_build_preceding_jargon,
      JargonTypes.name_build_following_jargon,
      JargonTypes.jurisdiction_title_jargon,       //      JURISDICTION TITLE
      JargonTypes.situs_title_jargon,              //      SITUS TITLE
      JargonTypes.term_title_jargon,               //      TERM TITLE
      JargonTypes.family_law_title_jargon,         //      FAMILY LAW TITLE
      JargonTypes.trust_title_jargon,              //      TRUST TITLE
      JargonTypes.prospectus_title_jargon,         //      PROSPECTUS TITLE
      JargonTypes.tax_title_jargon,                //      TAX TITLE

      JargonTypes.compsci_jargon,
      JargonTypes.faculty_build_jargon,
      JargonTypes.regulation_build_jargon,
      JargonTypes.statute_build_jargon,
      JargonTypes.document_build_jargon,
      JargonTypes.company_build_jargon,
      JargonTypes.jurisdiction_build_jargon,
      JargonTypes.address_build_jargon,
      JargonTypes.agency_build_jargon,
      JargonTypes.court_build_jargon,
      JargonTypes.department_build_jargon,
      JargonTypes.currency_build_jargon,
      JargonTypes.state_build_jargon,
      JargonTypes.statute_build_new_jargon,
      JargonTypes.xdoc_build_jargon,
      JargonTypes.xlaw_build_jargon,
      JargonTypes.government_official_build_jargon,
      JargonTypes.museum_jargon,
      JargonTypes.hospital_jargon,
      JargonTypes.university_jargon,
      JargonTypes.junior_college_jargon,
      JargonTypes.technical_college_jargon,
      JargonTypes.book_jargon,
      JargonTypes.accounting_body_jargon,
      JargonTypes.legal_body_jargon,
      JargonTypes.consulting_body_jargon,
      JargonTypes.banking_body_jargon,
      JargonTypes.ibanking_body_jargon,
      JargonTypes.vc_body_jargon,
      JargonTypes.medicine_body_jargon,
      JargonTypes.hospitals_body_jargon,
      JargonTypes.nursing_body_jargon,
      JargonTypes.dentist_body_jargon,
      JargonTypes.internet_body_jargon,
      JargonTypes.educational_body_jargon,
      JargonTypes.consumer_body_jargon,
      JargonTypes.energy_body_jargon,
      JargonTypes.entertainment_body_jargon,
      JargonTypes.sports_body_jargon,
      JargonTypes.insurance_body_jargon,
      JargonTypes.agriculture_body_jargon,
      JargonTypes.journalism_body_jargon,
      JargonTypes.holiday_build_jargon,
      JargonTypes.corporation_jargon,
      JargonTypes.partnership_jargon,
      JargonTypes.foreign_corporation_jargon,

      JargonTypes.accounting_firm_build_jargon,
      JargonTypes.investment_bank_jargon,
      JargonTypes.professional_partnership_jargon,
      JargonTypes.bank_jargon,
      JargonTypes.bancorp_jargon,

      JargonTypes.legislature_jargon,
      JargonTypes.continent_jargon,
      JargonTypes.journal_jargon,
      JargonTypes.aew_jargon,
      JargonTypes.aew_plural_jargon,
      JargonTypes.river_jargon,
      
      JargonTypes.first_word_certification_build_jargon,
      JargonTypes.name_build_preceding_jargon,
      JargonTypes.name_build_jargon,
      JargonTypes.first_name_build_jargon,
      JargonTypes.first_word_honorific_jargon,

      JargonTypes.law_firms_jargon,
      JargonTypes.law_firms_singleword_jargon,

      JargonTypes.military_rank_jargon,
      JargonTypes.diplomat_build_jargon,

      JargonTypes.last_word_certification_build_jargon,
      JargonTypes.name_build_following_jargon,
      JargonTypes.last_name_build_jargon,
      JargonTypes.officer_build_jargon,
      JargonTypes.last_word_honorifics_jargon,

      JargonTypes.lit_party_jargon,
      JargonTypes.versus_jargon,
      JargonTypes.litigation_start_build_jargon,
      JargonTypes.attachment_numeration_jargon,
      JargonTypes.numer_excusal_jargon,
      };

    /// <summary>
    /// The union of BuiltTermCategoryA, B, C, E and F, each in that group's order, with no type in
    /// two groups. agency_jargon, last in category A, is moved to the end here.
    /// </summary>
    public static readonly JargonTypes[] BuiltJargons = new JargonTypes[]{

      JargonTypes.faculty_build_jargon,
      JargonTypes.regulation_build_jargon,
      JargonTypes.statute_build_jargon,
      JargonTypes.document_build_jargon,
      JargonTypes.company_build_jargon,
      JargonTypes.jurisdiction_build_jargon,
      JargonTypes.address_build_jargon,
      JargonTypes.agency_build_jargon,
      JargonTypes.court_build_jargon,
      JargonTypes.department_build_jargon,
      JargonTypes.currency_build_jargon,
      JargonTypes.state_build_jargon,
      JargonTypes.statute_build_new_jargon,
      JargonTypes.xdoc_build_jargon,
      JargonTypes.xlaw_build_jargon,
      JargonTypes.government_official_build_jargon,
      JargonTypes.museum_jargon,
      JargonTypes.hospital_jargon,
      JargonTypes.university_jargon,
      JargonTypes.junior_college_jargon,
      JargonTypes.technical_college_jargon,
      JargonTypes.book_jargon,
      JargonTypes.accounting_body_jargon,
      JargonTypes.legal_body_jargon,
      JargonTypes.consulting_body_jargon,
      JargonTypes.banking_body_jargon,
      JargonTypes.ibanking_body_jargon,
      JargonTypes.vc_body_jargon,
      JargonTypes.medicine_body_jargon,
      JargonTypes.hospitals_body_jargon,
      JargonTypes.nursing_body_jargon,
      JargonTypes.dentist_body_jargon,
      JargonTypes.internet_body_jargon,
      JargonTypes.educational_body_jargon,
      JargonTypes.consumer_body_jargon,
      JargonTypes.energy_body_jargon,
      JargonTypes.entertainment_body_jargon,
      JargonTypes.sports_body_jargon,
      JargonTypes.insurance_body_jargon,
      JargonTypes.agriculture_body_jargon,
      JargonTypes.journalism_body_jargon,
      JargonTypes.holiday_build_jargon,
      JargonTypes.corporation_jargon,
      JargonTypes.partnership_jargon,
      JargonTypes.foreign_corporation_jargon,

      JargonTypes.accounting_firm_build_jargon,
      JargonTypes.investment_bank_jargon,
      JargonTypes.professional_partnership_jargon,
      JargonTypes.bank_jargon,
      JargonTypes.bancorp_jargon,

      JargonTypes.legislature_jargon,
      JargonTypes.continent_jargon,
      JargonTypes.journal_jargon,
      JargonTypes.aew_jargon,
      JargonTypes.aew_plural_jargon,
      JargonTypes.river_jargon,
      
      JargonTypes.first_word_certification_build_jargon,
      JargonTypes.name_build_preceding_jargon,
      JargonTypes.name_build_jargon,
      JargonTypes.first_name_build_jargon,
      JargonTypes.first_word_honorific_jargon,

      JargonTypes.law_firms_jargon,
      JargonTypes.law_firms_singleword_jargon,

      JargonTypes.military_rank_jargon,
      JargonTypes.diplomat_build_jargon,

      JargonTypes.last_word_certification_build_jargon,
      JargonTypes.name_build_following_jargon,
      JargonTypes.last_name_build_jargon,
      JargonTypes.officer_build_jargon,
      JargonTypes.last_word_honorifics_jargon,

      JargonTypes.lit_party_jargon,
      JargonTypes.versus_jargon,
      JargonTypes.litigation_start_build_jargon,
      JargonTypes.agency_jargon,
      };

    /// <summary>
    /// Organisation, place, document and body types. BuiltTermCategoryDJargon is a subset of this
    /// group.
    /// </summary>
    public static readonly JargonTypes[] BuiltTermCategoryAJargon
      = new JargonTypes[]{
      JargonTypes.faculty_build_jargon,
      JargonTypes.regulation_build_jargon,
      JargonTypes.statute_build_jargon,
      JargonTypes.document_build_jargon,
      JargonTypes.company_build_jargon,
      JargonTypes.jurisdiction_build_jargon,
      JargonTypes.address_build_jargon,
      JargonTypes.agency_build_jargon,
      JargonTypes.court_build_jargon,
      JargonTypes.department_build_jargon,
      JargonTypes.currency_build_jargon,
      JargonTypes.state_build_jargon,
      JargonTypes.statute_build_new_jargon,
      JargonTypes.xdoc_build_jargon,
      JargonTypes.xlaw_build_jargon,
      JargonTypes.government_official_build_jargon,
      JargonTypes.museum_jargon,
      JargonTypes.hospital_jargon,
      JargonTypes.university_jargon,
      JargonTypes.junior_college_jargon,
      JargonTypes.technical_college_jargon,
      JargonTypes.book_jargon,
      JargonTypes.accounting_body_jargon,
      JargonTypes.legal_body_jargon,
      JargonTypes.consulting_body_jargon,
      JargonTypes.banking_body_jargon,
      JargonTypes.ibanking_body_jargon,
      JargonTypes.vc_body_jargon,
      JargonTypes.medicine_body_jargon,
      JargonTypes.hospitals_body_jargon,
      JargonTypes.nursing_body_jargon,
      JargonTypes.dentist_body_jargon,
      JargonTypes.internet_body_jargon,
      JargonTypes.educational_body_jargon,
      JargonTypes.consumer_body_jargon,
      JargonTypes.energy_body_jargon,
      JargonTypes.entertainment_body_jargon,
      JargonTypes.sports_body_jargon,
      JargonTypes.insurance_body_jargon,
      JargonTypes.agriculture_body_jargon,
      JargonTypes.journalism_body_jargon,
      JargonTypes.holiday_build_jargon,
      JargonTypes.corporation_jargon,
      JargonTypes.partnership_jargon,
      JargonTypes.foreign_corporation_jargon,

      JargonTypes.accounting_firm_build_jargon,
      JargonTypes.investment_bank_jargon,
      JargonTypes.professional_partnership_jargon,
      JargonTypes.bank_jargon,
      JargonTypes.bancorp_jargon,

      JargonTypes.legislature_jargon,
      JargonTypes.continent_jargon,
      JargonTypes.journal_jargon,
      JargonTypes.aew_jargon,
      JargonTypes.aew_plural_jargon,
      JargonTypes.river_jargon,
      JargonTypes.agency_jargon,
      };

    /// <summary>
    /// Category B followed by category C gives HumanNameJargon, with the same members in the same
    /// order.
    /// </summary>
    public static readonly JargonTypes[] BuiltTermCategoryBJargon
      = new JargonTypes[]{
      JargonTypes.first_word_certification_build_jargon,
      JargonTypes.name_build_preceding_jargon,
      JargonTypes.name_build_jargon,
      JargonTypes.first_name_build_jargon,
      JargonTypes.first_word_honorific_jargon,
      JargonTypes.law_firms_jargon,
      JargonTypes.law_firms_singleword_jargon,
      JargonTypes.military_rank_jargon,
      JargonTypes.diplomat_build_jargon,
      };

    /// <summary>
    /// Last-word and following-name types. HumanNameJargon lists them after category B.
    /// </summary>
    public static readonly JargonTypes[] BuiltTermCategoryCJargon
      = new JargonTypes[]{
      JargonTypes.last_word_certification_build_jargon,
      JargonTypes.name_build_following_jargon,
      JargonTypes.last_name_build_jargon,
      JargonTypes.officer_build_jargon,
      JargonTypes.last_word_honorifics_jargon,
      };

    /// <summary>
    /// Category A without address_build, currency_build, state_build, consulting_body,
    /// banking_body, ibanking_body, vc_body, corporation, partnership, foreign_corporation,
    /// professional_partnership and agency_jargon.
    /// </summary>
    public static readonly JargonTypes[] BuiltTermCategoryDJargon
      = new JargonTypes[]{
      JargonTypes.faculty_build_jargon,
      JargonTypes.regulation_build_jargon,
      JargonTypes.statute_build_jargon,
      JargonTypes.document_build_jargon,
      JargonTypes.company_build_jargon,
      JargonTypes.jurisdiction_build_jargon,
      JargonTypes.agency_build_jargon,
      JargonTypes.court_build_jargon,
      JargonTypes.department_build_jargon,
      JargonTypes.statute_build_new_jargon,
      JargonTypes.xdoc_build_jargon,
      JargonTypes.xlaw_build_jargon,
      JargonTypes.government_official_build_jargon,
      JargonTypes.museum_jargon,
      JargonTypes.hospital_jargon,
      JargonTypes.university_jargon,
      JargonTypes.junior_college_jargon,
      JargonTypes.technical_college_jargon,
      JargonTypes.book_jargon,
      JargonTypes.accounting_body_jargon,
      JargonTypes.legal_body_jargon,
      JargonTypes.medicine_body_jargon,
      JargonTypes.hospitals_body_jargon,
      JargonTypes.nursing_body_jargon,
      JargonTypes.dentist_body_jargon,
      JargonTypes.internet_body_jargon,
      JargonTypes.educational_body_jargon,
      JargonTypes.consumer_body_jargon,
      JargonTypes.energy_body_jargon,
      JargonTypes.entertainment_body_jargon,
      JargonTypes.sports_body_jargon,
      JargonTypes.insurance_body_jargon,
      JargonTypes.agriculture_body_jargon,
      JargonTypes.journalism_body_jargon,
      JargonTypes.holiday_build_jargon,
      JargonTypes.accounting_firm_build_jargon,
      JargonTypes.investment_bank_jargon,
      JargonTypes.bank_jargon,
      JargonTypes.bancorp_jargon,
      JargonTypes.legislature_jargon,
      JargonTypes.continent_jargon,
      JargonTypes.journal_jargon,
      JargonTypes.aew_jargon,
      JargonTypes.aew_plural_jargon,
      JargonTypes.river_jargon,
      };

    /// <summary>
    /// Categories E and F hold the litigation types that complete BuiltJargons.
    /// </summary>
    public static readonly JargonTypes[] BuiltTermCategoryEJargon
      = new JargonTypes[]{
      JargonTypes.lit_party_jargon,
      JargonTypes.versus_jargon,
      };

    public static readonly JargonTypes[] BuiltTermCategoryFJargon
      = new JargonTypes[]{
      JargonTypes.litigation_start_build_jargon,
      };

    /// <summary>
    /// A subset of CompanyJargon, which also holds foreign_corporation_jargon and
    /// partnership_jargon.
    /// </summary>
    public static readonly JargonTypes[] BuildCompanyJargon
      = new JargonTypes[]{
      JargonTypes.company_build_jargon,
      JargonTypes.corporation_jargon,
      JargonTypes.professional_partnership_jargon,
      };

    /// <summary>
    /// ShortFollowingDefinitionJargon plus copula_verb_jargon and formula_jargon.
    /// </summary>
    public static readonly JargonTypes[] FollowingDefinitionJargon
      = new JargonTypes[]{
      JargonTypes.following_definition_jargon,
      JargonTypes.supplementary_following_definition_jargon,
      JargonTypes.copula_verb_jargon,
      JargonTypes.formula_jargon,
      };

    public static readonly JargonTypes[] ShortFollowingDefinitionJargon
      = new JargonTypes[]{
      JargonTypes.following_definition_jargon,
      JargonTypes.supplementary_following_definition_jargon,
      };

    /// <summary>
    /// The preceding-side counterpart of ShortFollowingDefinitionJargon: one plain type and one
    /// supplementary type.
    /// </summary>
    public static readonly JargonTypes[] PrecedingDefinitionJargon
      = new JargonTypes[]{
      JargonTypes.preceding_definition_jargon,
      JargonTypes.supplementary_preceding_definition_jargon,
      };

    /// <summary>
    /// Three breakapart types, used by no other array here.
    /// </summary>
    public static readonly JargonTypes[] BuiltTermsBreakJargon
      = new JargonTypes[]{
      JargonTypes.breakapart_one_jargon,
      JargonTypes.breakapart_two_jargon,
      JargonTypes.breakapart_three_jargon,
      };

    //Checking Abbreviation and Incompletion Jargon
    public static readonly JargonTypes[] CTExcusalJargon
      = new JargonTypes[]{
      JargonTypes.dear_jargon,                     //      dear
      JargonTypes.country_jargon,                  //      yugoslavia
      JargonTypes.month_jargon,                    //      july
      JargonTypes.day_jargon,                      //      thursday
      JargonTypes.recitals_jargon,                 //      whereas
      JargonTypes.recitals_title_jargon,           //      recitals
      JargonTypes.resolutions_numeration_jargon,   //      resolutions
      JargonTypes.following_avoid_jargon,          //      notwithstanding
      JargonTypes.preceding_avoid_jargon,          //      pursuant
      JargonTypes.filing_jargon,                   //      filing
      JargonTypes.city_jargon,                     //      kuwait
      JargonTypes.final_recitals_jargon,           //      now therefore
      //used by markup, but not by excusal
      JargonTypes.incompletion_jargon,             //      standardization
      JargonTypes.abbreviated_day_jargon,          //      mon./fri.
      JargonTypes.abbreviated_month_jargon,        //      dec./feb.
      JargonTypes.country_possessive_jargon,       //      yugoslavia's
      JargonTypes.re_line_jargon,                  //      re:

      JargonTypes.misc_avoid_jargon,               //      therefore
      JargonTypes.misc_avoid_title_jargon,         //      amendments
      JargonTypes.incompletion_avoid_jargon,       //      to

      JargonTypes.agency_jargon,                   //      agency
      JargonTypes.court_jargon,                    //      court
      JargonTypes.department_jargon,               //      administration
      JargonTypes.statute_jargon,                  //      051.
      JargonTypes.paragraph_jargon,                //      3(b)
      JargonTypes.section_jargon,                  //      section
      JargonTypes.aew_jargon,                      //      any

      JargonTypes.jurisdiction_title_jargon,       //      JURISDICTION TITLE
      JargonTypes.situs_title_jargon,              //      SITUS TITLE
      JargonTypes.term_title_jargon,               //      TERM TITLE
      JargonTypes.trust_title_jargon,              //      TRUST TITLE
      JargonTypes.prospectus_title_jargon,         //      PROSPECTUS TITLE
      JargonTypes.tax_title_jargon,                //      TAX TITLE
      JargonTypes.family_law_title_jargon,         //      FAMILY LAW TITLE
      };

    //categories defined for grouping jargons into different sets
    //these category sets are change for commited build's non-breakable requirements
    //after breakable building stage
    public static readonly JargonTypes[] MergingLeftWithCatAJargon
      = new JargonTypes[]{
      JargonTypes.regulation_build_jargon,
      JargonTypes.statute_build_jargon,
      JargonTypes.company_build_jargon,
      JargonTypes.address_build_jargon,
      JargonTypes.agency_build_jargon,
      JargonTypes.court_build_jargon,
      JargonTypes.department_build_jargon,
      JargonTypes.state_build_jargon,
      JargonTypes.statute_build_new_jargon,
      JargonTypes.TM_jargon,
      JargonTypes.SM_jargon, JargonTypes.journal_jargon,
      JargonTypes.xlaw_build_jargon,
      };

    /// <summary>
    /// Four types. MergingLeftWithCatAJargon, just above, is the only array here that holds
    /// TM_jargon and SM_jargon.
    /// </summary>
    public static readonly JargonTypes[] MergingLeftWithCatBJargon
      = new JargonTypes[]{
      JargonTypes.officer_build_jargon,
      JargonTypes.name_build_following_jargon,
      JargonTypes.last_word_certification_build_jargon,
      JargonTypes.professional_partnership_jargon,
      };

    /// <summary>
    /// Equal to BuiltTermCategoryBJargon followed by BuiltTermCategoryCJargon.
    /// </summary>
    public static readonly JargonTypes[] HumanNameJargon
      = new JargonTypes[]{
      JargonTypes.first_word_certification_build_jargon,
      JargonTypes.name_build_preceding_jargon,
      JargonTypes.name_build_jargon,
      JargonTypes.first_name_build_jargon,
      JargonTypes.first_word_honorific_jargon,
      JargonTypes.law_firms_jargon,
      JargonTypes.law_firms_singleword_jargon,
      JargonTypes.military_rank_jargon,
      JargonTypes.diplomat_build_jargon,
      JargonTypes.last_word_certification_build_jargon,
      JargonTypes.name_build_following_jargon,
      JargonTypes.last_name_build_jargon,
      JargonTypes.officer_build_jargon,
      JargonTypes.last_word_honorifics_jargon,
      };

    /// <summary>
    /// BuildCompanyJargon plus foreign_corporation_jargon and partnership_jargon.
    /// </summary>
    public static readonly JargonTypes[] CompanyJargon
      = new JargonTypes[]{
      JargonTypes.company_build_jargon,
      JargonTypes.corporation_jargon,
      JargonTypes.professional_partnership_jargon,
      JargonTypes.foreign_corporation_jargon,
      JargonTypes.partnership_jargon,
      };

    /// <summary>
    /// state_build_jargon also sits in the build sets; the other two are the country types from the
    /// first excusal block.
    /// </summary>
    public static readonly JargonTypes[] CountryJargon
      = new JargonTypes[]{
      JargonTypes.state_build_jargon,
      JargonTypes.country_jargon,
      JargonTypes.country_possessive_jargon,
      };

    /// <summary>
    /// Combines partnership_jargon and by_jargon with the two signature markers it shares with
    /// SignatureStartJargon.
    /// </summary>
    public static readonly JargonTypes[] SignatureJargon
      = new JargonTypes[]{
      JargonTypes.partnership_jargon,          //PARTNERSHIP_JARGON
      JargonTypes.signature_break_jargon,      //SIGNATURE_BREAK_JARGON
      JargonTypes.aliased_name_jargon,         //ALIASED_NAME_JARGON
      JargonTypes.by_jargon,    //BY_JARGON
      };

    /// <summary>
    /// currency_symbol_jargon appears only here; currency_build_jargon also belongs to the build
    /// sets.
    /// </summary>
    public static readonly JargonTypes[] MonetaryValues
      = new JargonTypes[]{
      JargonTypes.currency_build_jargon,//CURRENCY_BUILD_JARGON
      JargonTypes.currency_symbol_jargon//CURRENCY_SYMBOL_JARGON
      };

#endregion

  }
}
