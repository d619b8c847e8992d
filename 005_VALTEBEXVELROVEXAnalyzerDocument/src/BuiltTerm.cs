using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using VALTEBEX.VELROVEX.Analyzer.Common;
using VALTEBEX.VELROVEX.Analyzer.Configuration;
using VALTEBEX.VELROVEX.Analyzer.Jargon;
using VALTEBEX.VELROVEX.Analyzer.Logger;
using VALTEBEX.VELROVEX.Analyzer.Shared;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
    /// <summary>
    /// Location, Provision and the word-count and word-code helpers used throughout come from the
    /// base classes; this class adds the category, the type, the logging flag and the configured
    /// limits, plus the rules that set and use them.
    /// </summary>
    public class BuiltTerm : MainElement
    {
        /// <summary>
        /// 	BT category
        /// </summary>
        private BuiltTermCategory m_category;
        
        /// <summary>
        ///  BT type
        /// </summary>
        private BuiltTermType m_type;

        /// <summary>
        /// Set to true if the built term stagelog is turned on, 
        /// we'll do the check once, instead of calling the Logger every time
        /// </summary>
        private bool m_isStageLogged;

        /// <summary>
        ///    Generic party type (e.g. company, law firm, etc.).
        /// </summary>
        public static readonly BuiltTermType[] PartyBTType =
            {
                BuiltTermType.HumanName,
                BuiltTermType.Company,
                BuiltTermType.Partnership,
                BuiltTermType.ForeignCorporation,
                BuiltTermType.Faculty,
                BuiltTermType.GovernmentalBody,
                BuiltTermType.Institution,
                BuiltTermType.Museum,
                BuiltTermType.Hospital,
                BuiltTermType.University,
                BuiltTermType.JuniorCollege,
                BuiltTermType.TechnicalCollege,
                BuiltTermType.TitleOfPerson,
                BuiltTermType.MilitaryPersonnel,
                BuiltTermType.Diplomat,
                BuiltTermType.ProfessionalPerson,
                BuiltTermType.Official,
                BuiltTermType.LawFirm,
                BuiltTermType.InvestmentBank
            };

        /// <summary>
        ///  Form 10K BT types
        /// </summary>
        public static readonly BuiltTermType[] Form10KBTType =
            {
                BuiltTermType.Company,
                BuiltTermType.Partnership,
                BuiltTermType.ForeignCorporation,
                BuiltTermType.LawFirm
            };

        /// <summary>
        ///  BT Category
        /// </summary>
        public BuiltTermCategory Category
        {
            get { return m_category; }
            set { m_category = value; }
        }

        /// <summary>
        ///  BT Type
        /// </summary>
        public BuiltTermType Type
        {
            get { return m_type; }
            set { m_type = value; }
        }

        /// <summary>
        ///  Jargons is a singleton class available within the assembly
        /// </summary>
        public WordEncoder Encoder
        {
            // Resolved through the shared Jargons instance on every access rather than stored in a
            // field; some methods below decode through this property, others through
            // Provision.Encoder, and the split helpers read Jargons.Instance.WordEncoder directly.
            get { return Jargons.Instance.WordEncoder; }
        }

        /// <summary>
        /// The max/min limits set below are taken from earlier releases of 
        /// VELROVEXAnalyzer, to make sure time/resource management on monster
        /// documents..
        /// #define BT_MAX_WORDS_TO_ATTORNEY 3
        /// </summary>
        private int m_maxWordsToLawFirmJargon = 3;

        /// <summary>
        ///  #define BT_MAX_WORDS_TO_ATTORNEY 3
        /// </summary>
        private int m_maxWordsToAuthoringLawyer = 3;

        // #define MAX_PROVISIONS_BACKWARD 5
        private int m_maxProvisionsBackward = 5;

        // #define PARA_LIMIT_AUTHORING 30
        private int m_maxNoticeProvisionLength = 30;

        // #define PARA_LIMIT_IF_TO_AUTHOR 10
        private int m_minIfToProvisionLength = 10;

        /// <summary>
        ///  BuiltTerm overridden constructor
        /// </summary>
        public BuiltTerm()
        {
            // Init is the only place that sets Location.Type to BUILT_TERM; the two copying
            // constructors keep the location type of their source, and SplitNameAtStopWord sets
            // BUILT_TERM explicitly on its copies.
            Init();
        }

        /// <summary>
        /// BuiltTerm  constructor 
        /// </summary>
        /// <param name="aSrc"></param>
        public BuiltTerm(BuiltTerm aSrc)
        {
            // Category and type come from aSrc, but the logging flag and the limits are read again
            // from configuration instead of being copied, so a copy always reflects the settings
            // current at its own construction.
            CopyFrom(aSrc);
            m_isStageLogged = Logger.Logger.IsStageLogged(LogStage.BuiltTerm);
            InitConfigurableVars();
        }

        /// <summary>
        ///  BuiltTerm Constructor to be used 
        /// </summary>
        /// <param name="source"></param>
        public BuiltTerm(MainElement source)
        {
            // Since source is typed as MainElement, overload resolution picks the inherited
            // CopyFrom, not the BuiltTerm overload, even when the runtime object is a BuiltTerm;
            // category and type are therefore not copied and are reset to unknown on the next two
            // lines.
            CopyFrom(source);
            m_category = BuiltTermCategory.UNKNOWN;
            m_type = BuiltTermType.Unknown;
            m_isStageLogged = Logger.Logger.IsStageLogged(LogStage.BuiltTerm);
            InitConfigurableVars();
        }

        /// <summary>
        ///  Copy from source  built term
        /// </summary>
        /// <param name="source"></param>
        public void CopyFrom(BuiltTerm source)
        {
            // Copying an instance onto itself returns before touching anything, including the
            // base-class copy.
            if (source == this)
            {
                return;
            }
            m_category = source.Category;
            m_type = source.Type;
            // The two fields are taken first; everything held by the base classes is then copied
            // by the inherited CopyFrom.
            base.CopyFrom(source);
        }

        /// <summary>
        ///  Indicates built term type
        /// </summary>
        /// <param name="types"></param>
        /// <returns></returns>
        public bool HasAnyOfTypes(BuiltTermType[] types)
        {
            // A linear scan that stops at the first entry equal to Type; a null or empty array
            // yields false. Example: a term typed Company gives true for both Form10KBTType and
            // PartyBTType, while one typed Unknown gives false for both.
            var hasType = false;
            if (types != null)
            {
                foreach (BuiltTermType type in types)
                {
                    if (type == Type)
                    {
                        hasType = true;
                        break;
                    }
                }
            }
            return (hasType);
        }


        /// <summary>
        /// This function verifies that the current 'built term'
        /// is valid and actually belongs in the array of valid built terms
        /// These checks exist to make sure we don't create a phony built term
        /// from 2 closely proximated types of jargons (i.e. defined term, open quote...)
        /// Determines whether an element is a valid built term
        /// </summary>
        /// <returns></returns>
        public bool IsValidBuiltTerm()
        {
            // The || chain stops at the first category that matches, in A to F order, so later
            // predicates do not run once one succeeds. Each predicate reads Provision.JargonList,
            // so the answer depends on the jargons recorded before the call.
            return (IsBuiltTermCategoryA() || IsBuiltTermCategoryB() || IsBuiltTermCategoryC()
                    || IsBuiltTermCategoryD() || IsBuiltTermCategoryE() || IsBuiltTermCategoryF());
        }

        /// <summary>
        ///   Checks built term always occurs at a end part of a sentence.
        ///   Func<IsBuiltTermCategoryAOrB>
        ///   Determines whether this element is a built term of type A or B
        /// </summary>
        /// <returns></returns>
        public bool IsBuiltTermCategoryA()
        {
            // Passing false makes any CatAPreposition inside the term disqualify it; the overload
            // below shows the narrower handling of 'of' used when true is passed.
            return IsBuiltTermCategoryA(false);
        }

        /// <summary>
        ///  Checks built term always occurs  a end part of a sentence.
        ///  Func<IsBuiltTermCategoryA>
        /// </summary>
        /// <param name="bAllowPrepositionOf"></param>
        /// <returns></returns>
        public bool IsBuiltTermCategoryA(bool bAllowPrepositionOf)
        {
            // A one-word term takes a separate path: it is category A only when a CatAAState
            // jargon lies within its location, and none of the multi-word rules below are tried.
            if (1 == GetWordCount())
            {
                var stateJargon = Provision.JargonList.FindJargonTypeWithinLocation(Location, JargonTypes.CatAAState, out var _);
                if (stateJargon != null)
                {
                    return (true);
                }
                return (false);
            }

            JargonList jargList = Provision.JargonList;
            Jargon lastJargon = null;
            int index;
            // prepPlace holds the CatAPreposition found inside the term. It gates acceptance here
            // and is used again after the scan to cancel a match that lies one word from it.
            Jargon prepPlace = jargList.FindJargonTypeWithinLocation(Location, JargonTypes.CatAPreposition,
                                                                     out index);
            if (prepPlace != null)
            {
                // Without bAllowPrepositionOf any inner preposition rejects the term; with it,
                // only an 'of' that does not begin the term gets through. Example: 'X of Y' goes
                // on to the scan, while 'of X Y' or 'X in Y' returns false.
                if (!bAllowPrepositionOf)
                {
                    return (false);
                }
                // we found a preposition inside of the jargon, 
                // we should return false, unless its preposition 'of'
                if (prepPlace.Location.Start == Location.Start)
                {
                    return (false);
                }
                // Ordinal, case-insensitive comparison, so 'Of' and 'OF' count as 'of' too.
                if (String.Compare(prepPlace.GetElementText(), "of", StringComparison.OrdinalIgnoreCase) != 0)
                {
                    return (false);
                }
            }

            // Scans every jargon of the provision, not only those inside the term. For each
            // category A type a jargon carries, three placement tests are tried. Once one
            // succeeds, the next outer iteration breaks before reassigning lastJargon, so
            // lastJargon ends up as the matching jargon, or as the list's last jargon when nothing
            // matched.
            var bFoundCatAJargon = false;
            foreach (Jargon crtJargon in jargList)
            {
                if (bFoundCatAJargon)
                {
                    break;
                }
                lastJargon = crtJargon;
                foreach (var type in JargonType.BuiltTermCategoryAJargon)
                {
                    if (crtJargon.HasType(type))
                    {
                        // Test one: a category A jargon that starts inside the term and ends
                        // exactly where the term ends.
                        Point stopPt = Location.End;
                        Point startPt = Location.Start;
                        if (startPt <= crtJargon.Location.Start && stopPt == crtJargon.Location.End)
                        {
                            bFoundCatAJargon = true;
                            break;
                        }
                        // Test two: a BuiltTermCatAStopWord jargon inside the term with exactly
                        // one word after it, meaning the term's end offset is the jargon's end
                        // offset plus one. The term then qualifies if that final word is a stop
                        // word or a number. Example: a jargon ending at word 6 in a term ending at
                        // word 7 satisfies 7 == 6 + 1.
                        if (crtJargon.HasType(JargonTypes.BuiltTermCatAStopWord) && startPt <= crtJargon.Location.Start
                            && stopPt > crtJargon.Location.End
                            && stopPt.OffsetWord == crtJargon.Location.End.OffsetWord + 1)
                        {
                            UIntArray arrStemmed;
                            GetStemmedWordCodes(out arrStemmed);
                            // Reads the stemmed code at GetUpperBound(), the index the split
                            // helpers below also treat as the last valid one, so this is the
                            // term's final word.
                            uint auJargonCode = arrStemmed[arrStemmed.GetUpperBound()];
                            if (Encoder.IsStopWord((int) auJargonCode))
                            {
                                bFoundCatAJargon = true;
                                break;
                            }
                            if (Encoder.IsNumber((int) auJargonCode))
                            {
                                bFoundCatAJargon = true;
                                break;
                            }
                        }
                        // Test three: by operator precedence, any BuiltTermTrailingAddressWord
                        // jargon qualifies without a position check. A
                        // BuiltTermTrailingAddressPhrase jargon must start inside the term and be
                        // followed by exactly one more term word. Either way, a MonthName jargon
                        // must then be found from that jargon's end within the term.
                        if ((crtJargon.HasType(JargonTypes.BuiltTermTrailingAddressWord))
                            || ((crtJargon.HasType(JargonTypes.BuiltTermTrailingAddressPhrase))
                                && (startPt <= crtJargon.Location.Start)
                                && (stopPt > crtJargon.Location.End)
                                && (stopPt.OffsetWord == (crtJargon.Location.End.OffsetWord + 1))
                                )
                            )
                        {
                            // The MonthName match must end exactly at the term's end; one ending
                            // earlier leaves the flag unset.
                            Jargon countryJargon = jargList.FindJargonTypeFromWithin(
                                JargonTypes.MonthName, crtJargon.Location.End, Location);
                            if ((countryJargon != null) && (countryJargon.Location.End == Location.End))
                            {
                                bFoundCatAJargon = true;
                                break;
                            }
                        }
                    }
                }
            }

            // #7773
            // we probably should not do this blindly, but at the worst case, the original results would        
            // still contain the cateogry A jargon, whether found from this function or the other, after this
            // call.  
            if (bFoundCatAJargon && (null != prepPlace) && (null != lastJargon)
                && (1 == prepPlace.GetWordDistance(lastJargon)))
            {
                // The match is withdrawn when the inner preposition is at word distance 1 from the
                // matching jargon. prepPlace can be non-null here only when bAllowPrepositionOf
                // was true and the preposition was an 'of' not at the start, so this narrows the
                // 'X of Y' case.
                bFoundCatAJargon = false;
            }

            if (bFoundCatAJargon)
            {
                return (true);
            }
            return (false);
        }

        /// <summary>
        /// Checks built term does not occur at a end part of a sentence
        /// The function checks to see that the body/text of the BT matches that of a category B or C jargon
        /// AND also verifies that its either at the dtl. begining or the cb.
        /// ALSO verifies that the BT is not '.*defined terms.*'
        /// Func<IsBuiltTermCategoryBOrC>
        /// </summary>
        /// <returns></returns>
        public bool IsBuiltTermCategoryB()
        {
            // Category B needs two or more words and no CatAPreposition inside. It accepts either
            // a CatBTerm jargon whose location equals the term's exactly, or any category B jargon
            // that starts inside the term and ends before the term's end.
            if (1 == GetWordCount())
            {
                return false;
            }
            JargonList jargList = Provision.JargonList;

            if (jargList.ContainsJargonTypeWithinLocation(Location, JargonTypes.CatAPreposition))
            {
                return false;
            }
            var bFoundCatBJargon = false;
            foreach (Jargon crtJargon in jargList)
            {
                if (bFoundCatBJargon)
                {
                    break;
                }
                foreach (var type in JargonType.BuiltTermCategoryBJargon)
                {
                    if (crtJargon.HasType(type))
                    {
                        // The exact-location case lets a term made of nothing but one CatBTerm
                        // jargon pass, which the strict end test below would reject.
                        if ((crtJargon.HasType(JargonTypes.CatBTerm))
                            && (crtJargon.Location == Location))
                        {
                            bFoundCatBJargon = true;
                            break;
                        }
                        Point stopPt = Location.End;
                        // The jargon must end strictly before the term's end, so at least one more
                        // word follows it. A jargon ending at the term's end is accepted only
                        // through the exact CatBTerm case above.
                        if (Location.Start <= crtJargon.Location.Start && stopPt > crtJargon.Location.End)
                        {
                            bFoundCatBJargon = true;
                            break;
                        }
                    }
                }
            }

            if (bFoundCatBJargon)
            {
                return (true);
            }
            return (false);
        }

        /// <summary>
        ///  Checks built term always occurs at a end part of a sentence.
        ///  Func<IsBuiltTermCategoryBOrC>
        /// </summary>
        /// <returns></returns>
        public bool IsBuiltTermCategoryC()
        {
            // This gate counts content-bearing words, not words. A term with exactly one
            // content-bearing word is rejected even if it has several words, while a term with
            // zero content-bearing words passes this check.
            if (1 == GetContentBearingWordCount())
            {
                return false;
            }
            JargonList jargList = Provision.JargonList;

            if (jargList.ContainsJargonTypeWithinLocation(Location, JargonTypes.CatAPreposition))
            {
                return false;
            }

            // find the catBjargon types within
            var bFoundCatBJargon = false;
            foreach (Jargon crtJargon in jargList)
            {
                if (bFoundCatBJargon)
                {
                    break;
                }
                foreach (var type in JargonType.BuiltTermCategoryCJargon)
                {
                    if (crtJargon.HasType(type))
                    {
                        Point stopPt = Location.End;
                        // The end test here is the reverse of category B's: the category C jargon
                        // must start inside the term and end exactly at its end.
                        if (Location.Start <= crtJargon.Location.Start && stopPt == crtJargon.Location.End)
                        {
                            bFoundCatBJargon = true;
                            break;
                        }
                    }
                }
            }

            if (bFoundCatBJargon)
            {
                return (true);
            }

            return (false);
        }

        /// <summary>
        ///  Checks built term always occurs at a end part of a sentence.
        ///  Func<IsBuiltTermCategoryDOrE>
        /// </summary>
        /// <returns></returns>
        public bool IsBuiltTermCategoryD()
        {
            // It's built type D is one of the following two scenarios.
            // 1.	A CatZChar jargon at the beginning of a built term,
            //      followed by a multi-word built term followed by a CatA[InitialCap]Word
            // 2.	One of the following types:
            //            JtCatAInitialCapWord, JtCatAInitialCapPhrase, JtCatANoCapOnlyPhrase
            //      which is immediately preceded by JtCatZChar and
            //      contains a multi-word built term

            if (1 == GetWordCount())
            {
                // Single-word terms are never category D; both scenarios described above need more
                // than one word.
                return false;
            }
            JargonList jargList = Provision.JargonList;
            int index;
            // Scenario one: a CatZDash jargon that starts inside the term and ends before the
            // term's end decides category D by itself, without the anchor lookup below.
            Jargon catZJargon = jargList.FindJargonTypeWithinLocation(Location, JargonTypes.CatZDash, out index);
            if (catZJargon != null)
            {
                Point stopPt = Location.End;
                if (Location.Start <= catZJargon.Location.Start && stopPt > catZJargon.Location.End)
                {
                    return (true);
                }
            }

            // Scenario two needs an anchor: a CatAPreposition inside the term or, if there is
            // none, a CatAInitialCapPhrase. With neither, the term is not category D.
            Jargon catAJargon = jargList.FindJargonTypeWithinLocation(Location, JargonTypes.CatAPreposition, out index);

            if (catAJargon == null)
            {
                catAJargon = jargList.FindJargonTypeWithinLocation(
                    Location, JargonTypes.CatAInitialCapPhrase, out index);

                if (catAJargon == null)
                {
                    return false;
                }
            }

            var bFoundCatDJargon = false;
            foreach (Jargon crtJargon in jargList)
            {
                if (bFoundCatDJargon)
                {
                    break;
                }
                foreach (var type in JargonType.BuiltTermCategoryDJargon)
                {
                    if (crtJargon.HasType(type))
                    {
                        Point stopPt = Location.End;
                        if (Location.Start <= crtJargon.Location.Start && stopPt > crtJargon.Location.End)
                        {
                            // A category D jargon whose location comes before a preposition anchor
                            // qualifies. Both branches also require the D jargon to start inside
                            // the term and end before the term's end.
                            if (crtJargon.Location < catAJargon.Location && catAJargon.HasType(
                                JargonTypes.CatAPreposition))
                            {
                                bFoundCatDJargon = true;
                                break;
                            }
                            // With an initial-cap-phrase anchor, the D jargon must occupy exactly
                            // the anchor's location.
                            if ((crtJargon.Location == catAJargon.Location)
                                 && (catAJargon.HasType(JargonTypes.CatAInitialCapPhrase)))
                            {
                                bFoundCatDJargon = true;
                                break;
                            }
                        }
                    }
                }
            }

            if (bFoundCatDJargon)
            {
                return (true);
            }

            return (false);
        }

        /// <summary>
        ///  Checks built term always occurs at a end part of a sentence.
        ///  Func<IsBuiltTermCategoryDOrE>
        /// </summary>
        /// <returns></returns>
        public bool IsBuiltTermCategoryE()
        {
            // Category E needs a category E jargon strictly inside the term: it must start after
            // the term's start and end before its end, so a jargon touching either edge does not
            // count. Example: a term spanning points 3 to 8 accepts a jargon spanning 4 to 6 but
            // not one spanning 3 to 6.
            if (1 == GetWordCount())
            {
                return false;
            }
            JargonList jargList = Provision.JargonList;

            var bFoundCatEJargon = false;
            foreach (Jargon crtJargon in jargList)
            {
                if (bFoundCatEJargon)
                {
                    break;
                }
                foreach (var type in JargonType.BuiltTermCategoryEJargon)
                {
                    if (crtJargon.HasType(type))
                    {
                        Point startPt = Location.Start;
                        Point stopPt = Location.End;
                        if (startPt < crtJargon.Location.Start && stopPt > crtJargon.Location.End)
                        {
                            bFoundCatEJargon = true;
                            break;
                        }
                    }
                }
            }

            if (bFoundCatEJargon)
            {
                return (true);
            }

            return (false);
        }

        /// <summary>
        /// Func<IsBuiltTermCategoryF>
        /// </summary>
        /// <returns></returns>
        public bool IsBuiltTermCategoryF()
        {
            // Category F needs a category F jargon that is contained in the term and begins at the
            // term's very start. No such jargon may be followed by a dash code in its sentence.
            if (1 == GetWordCount())
            {
                return false;
            }
            JargonList jargList = Provision.JargonList;

            // Determine which members of catF list also occur in within the built term
            var idx = jargList.IndexOf(jargList[0]);
            var bFoundCatFJargon = false;
            var bDash = false;
            // The scan does not stop at the first match, so every qualifying jargon is checked,
            // and a dash after any one of them rejects the term.
            foreach (Jargon crtJargon in jargList)
            {
                foreach (var type in JargonType.BuiltTermCategoryFJargon)
                {
                    if (crtJargon.HasType(type)
                        && crtJargon.Location.ContainedIn(Location)
                        && Location.Start == crtJargon.Location.Start)
                    {
                        bFoundCatFJargon = true;
                        // Looks at the original code one past the jargon's end word offset, in the
                        // sentence where the jargon starts. Example: end offset 2 in a sentence of
                        // 5 codes reads index 3; with end offset 4, the limit 5 is not below 5 and
                        // nothing is read.
                        int origSentIndex = crtJargon.Location.Start.OffsetSentence;
                        int origWordIndex = crtJargon.Location.End.OffsetWord;
                        Sentence origSent = Provision.Sentences[origSentIndex];
                        UIntArray wordCodes = origSent.OriginalWordCodes;
                        int wordCount = wordCodes.Count;
                        int offsetWordLimit = origWordIndex + 1;
                        if (offsetWordLimit < wordCount)
                        {
                            var code = wordCodes[++origWordIndex];
                            if ((int)code == JargonConstants.DashCode)
                            {
                                bDash = true;
                            }
                        }
                    }
                }
            }

            // True only when a qualifying F jargon exists and none of them is followed by a dash.
            if (bFoundCatFJargon && !bDash)
            {
                return (true);
            }

            return (false);
        }

        /// <summary>
        ///  Check to see if a built term is A,B,C
        ///  If so, return the appropriate jargon
        ///  Func<FindBTCategory>
        /// </summary>
        /// <returns></returns>
        public Jargon FindBTCategory()
        {
            // Gathers the jargons inside the term, then returns null when there are none and the
            // jargon itself when there is exactly one. With more, it uses the same-category
            // selection and, if that yields nothing, the multi-category order.
            if (m_isStageLogged)
            {
                Logger.Logger.LogStageFormat(LogStage.BuiltTerm, "Categorizing BT '{0}'", GetElementText());
            }

            JargonList jargList = Provision.JargonList;

            // loop through to see which Jargons are within us
            // They MUST be one of types 
            // CategoryA, CatB, CatC...
            Jargon childJargon = null;
            var buildJargonList = new JargonList();
            var catAJargonList = new JargonList();
            // FindAllBTJargonsWithinLocation fills both fresh lists. catAJargonList is used only
            // on the multi-category path, and only when it holds more than one entry.
            jargList.FindAllBTJargonsWithinLocation(Location, buildJargonList, catAJargonList);

            if (!buildJargonList.IsEmpty)
            {
                // only one built company jargon found so categorize BT by that jargon
                if (1 == buildJargonList.Count)
                {
                    childJargon = buildJargonList.Head;
                    // The scratch lists are cleared once the single jargon is taken; childJargon
                    // keeps its own reference to it.
                    buildJargonList.Clear();
                    if (!catAJargonList.IsEmpty)
                    {
                        catAJargonList.Clear();
                    }
                    if (m_isStageLogged)
                    {
                        Logger.Logger.LogStageFormat(LogStage.BuiltTerm,
                                                     "Only 1 jargon found, categorizing BT by that jargon: '{0}'",
                                                     childJargon.GetElementText());
                    }
                }
                else
                {
                    // The same-category step sorts buildJargonList by location before choosing, so
                    // the multi-category fallback that follows sees the list in that order.
                    childJargon = SelectBTJargonFromTheSameCategory(buildJargonList);
                    if (childJargon == null)
                    {
                        childJargon = SelectBTJargonFromMultiCategories(buildJargonList, catAJargonList);
                    }
                }
            }
            return (childJargon);
        }

        /// <summary>
        /// sees if the element needs all caps
        /// </summary>
        /// <returns></returns>
        public bool DontBreakAtCapitalization()
        {
            // This function is used for checking to see if the jargon needs all caps.

            // The reason is mainly that the first element of the built term needs to have info. about 
            // a sentence's beginning word and cap of a built term, which is necessary for splitting the BT.
            // if the element exists in the Definition list, it requires more work to make sure the built term
            // starts with a sentence beginning.   And also, check if the element contains Company or above stuff.
            var bAllCaps = false;
            // True when the term is category E or F, or when its words contain the text of any
            // definition in its instrument. The E and F checks short-circuit the definition scan,
            // and the company-jargon check below runs only when all of these fail.
            JargonList jargList = Provision.JargonList;
            if (IsBuiltTermCategoryE() || IsBuiltTermCategoryF())
            {
                bAllCaps = true; // this because of any serial large companies
            }
            else if(ContainsDTLText())
            {
                bAllCaps = true;
            }

            // essentially this is to make sure BT, containing company jargon, is capitalized.
            if (!bAllCaps)
            {
                // Last resort: any BuildCompanyJargon type lying within the term also makes the
                // result true.
                bAllCaps = jargList.ContainsAnyJargonWithinLocation(Location, JargonType.BuildCompanyJargon);
            }

            return (bAllCaps);
        }

        public bool ContainsDTLText()
        {
            // Collects every DEFINITION subprovision of the enclosing instrument and returns true
            // at the first one whose original word codes occur as a run inside this term's codes.
            // The definition list is rebuilt on every call.
            UIntArray temp = new UIntArray();
            GetOriginalWordCodes(ref temp);
            Instrument instrument = (Instrument)Provision.GetAncestor(SourceElementType.INSTRUMENT);
            DefinitionList defs = new DefinitionList();
            instrument.AddToList(defs, SourceElementType.SUBPROVISION, LocationType.DEFINITION);
            foreach (Definition def in defs)
            {
                UIntArray defText = new UIntArray();
                def.GetOriginalWordCodes(ref defText);
                // A result of -1 means defText was not found in temp when searching from index 0;
                // any other value is a match.
                int match = temp.ContainsText(defText, 0);
                if (match != -1)
                {
                    return true;
                }

            }
            return false;
        }

        /// <summary>
        /// returns true if there is a locale in the element where
        /// we have to break it due to different caps
        /// </summary>
        /// <param name="breakIndex"></param>
        /// <returns></returns>
        public bool GetBreakAtCapitalizationIndex(out int breakIndex)
        {
            // Walks the term's words from left to right and reports the first index where
            // InitialCaps and NoCaps words switch between neighbours. prevCapitalized is set at
            // each NoCaps word of two or more characters, and prevNonCapitalized at each
            // InitialCaps word. Example: InitialCaps, NoCaps, InitialCaps words such as 'Alpha
            // beta Gamma' give breakIndex 1.
            breakIndex = -1;
            var bFound = false;

            UIntArray origCodeArray = new UIntArray();
            GetOriginalWordCodes(ref origCodeArray);
            // Both trackers start at 1000, so index minus tracker stays far below 1 until a word
            // has set them; the first word can therefore never produce a break.
            var prevCapitalized = 1000;
            var prevNonCapitalized = 1000;
            JargonList jargList = Provision.JargonList;
            int eleWordCount = GetWordCount();

            // breakIndex stays -1 and false is returned when no switch is found before the last
            // word or before a stopping slot.
            for (var index = 0; (index < eleWordCount) && !bFound; index++)
            {
                int origWordStart = Location.Start.OffsetWord + index;
                int origWordEnd = origWordStart + 1;
                int origSentIndex = Location.Start.OffsetSentence;
                Location temploc = new Location(LocationType.UNKNOWN_ELEMENT, true);
                Provision.InitLocation(ref temploc, origSentIndex, origWordStart, origSentIndex, origWordEnd);
                // Each word is checked as a one-word location. When
                // ContainsJargonTypeWithoutLocation reports a Dash or a ClosePunctuation for that
                // slot, the scan ends with no break.
                if (jargList.ContainsJargonTypeWithoutLocation(temploc, JargonTypes.Dash)
                    || jargList.ContainsJargonTypeWithoutLocation(temploc, JargonTypes.ClosePunctuation))
                {
                    break;
                }
                var auJargonCode = origCodeArray[index];
                var szWord = Encoder.Decode((int) auJargonCode);
                ElementCapsType eCapsType = ElementAttributes.GetWordCaps(szWord);
                if ((ElementCapsType.InitialCaps == eCapsType) && (index - prevCapitalized == 1))
                {
                    bFound = true;
                    breakIndex = index;
                    break;
                }
                // NoCaps words of a single character never trigger a break and never update a
                // tracker. Example: in 'X a Y' the 'a' is ignored, and 'Y' is not a break because
                // no multi-character NoCaps word came right before it.
                if ((ElementCapsType.NoCaps == eCapsType) && (index - prevNonCapitalized == 1) && (szWord.Length > 1))
                {
                    bFound = true;
                    breakIndex = index;
                    break;
                }
                if ((ElementCapsType.NoCaps == eCapsType) && (szWord.Length > 1))
                {
                    prevCapitalized = index;
                }
                else if (ElementCapsType.InitialCaps == eCapsType)
                {
                    prevNonCapitalized = index;
                }
            }

            return (bFound);
        }

        /// <summary>
        /// sees if you need to break up your element in 3 parts due to capitalization.
        /// </summary>
        /// <param name="firstBreak"></param>
        /// <param name="middleSize"></param>
        /// <param name="list"></param>
        public void SplitCodeArray(int firstBreak, int middleSize, BuiltTermList list)
        {
            // Cuts the term, at offsets relative to its start, into a first part of firstBreak
            // words, a middle of middleSize words that becomes this term's own Location, and any
            // remainder. Accepted outer parts go into list and into the provision's
            // CapitalizedTerms. Example: start 10, end offset 16, firstBreak 2 and middleSize 1
            // yield 10 to 12, a middle of 12 to 13, and a last part of 13 to 16.
            int origSentIndex = Location.Start.OffsetSentence;
            int origWordBegin = Location.Start.OffsetWord;
            int origWordEnd = Location.End.OffsetWord;
            // origPage stays -1 unless the provision is embedded after a page break; in that case
            // every new location keeps the start page.
            int origPage = -1;
            if (Provision.IsEmbeddedAfterPageBreak())
            {
                origPage = Location.Start.OffsetPage;
            }

            // The first part must be built before the middle replaces Location, because
            // SplitCodeArrayFirstPart reads its start from Location. A firstBreak of 0 means there
            // is no first part.
            if (0 != firstBreak)
            {
                SplitCodeArrayFirstPart(firstBreak, origPage, list);
            }

            if (middleSize > 0)
            {
                Location middleLoc = new Location(LocationType.CAPS);
                Provision.InitLocation(
                    ref middleLoc,
                    origSentIndex,
                    origWordBegin + firstBreak,
                    origSentIndex,
                    origWordBegin + firstBreak + middleSize,
                    origPage);
                // From here on this term covers only the middle slice, which is why the original
                // begin and end offsets are passed to the last-part helper explicitly.
                Location = middleLoc;
                SetAttribute(DocumentRoot.Document);
            }

            // There is no last part when the middle already reaches the original end. Example:
            // begin 10, end 13, firstBreak 2 and middleSize 1 give 13 == 13.
            if (origWordBegin + firstBreak + middleSize == origWordEnd)
            {
                return;
            }

            SplitCodeArrayLastPart(firstBreak, middleSize, origPage, origWordBegin, origWordEnd, list);
        }

        /// <summary>
        /// Return the pointer to the jargon used for splitting
        /// </summary>
        /// <param name="sourceList"></param>
        /// <returns></returns>
        public Element FindCompanyJargonForSplitting(SourceElementList sourceList)
        {
            //#1802 when the BT is contained in a quoted term it
            // cannot be splitted.
            if (Provision.QuotedTerms.ContainsElement(this))
            {
                return (null);
            }
            UIntArray elementCodes;
            GetStemmedWordCodes(out elementCodes);
            bool bFound = false;
            int index = 0;
            // Finds the first entry of sourceList whose word count does not exceed this term's.
            // Setting bFound and continuing ends the loop with index still pointing at that entry.
            while ((index < sourceList.Count) && !bFound)
            {
                SourceElement crtSE = sourceList[index];
                if (GetWordCount() >= crtSE.GetWordCount())
                {
                    bFound = true;
                    continue;
                }
                index++;
            }

            bool bIsTitleZoneJargon = false;
            if (bFound == true)
            {
                // From that entry onward, an element whose stemmed text equals this term's, or
                // whose codes occur inside this term's codes, cancels the split. The exception is
                // a provision in a regular report instrument whose sub-instrument type is
                // INTRODUCTION or TITLE_ZONE.
                while ((index >= 0) && (index < sourceList.Count) && (!bIsTitleZoneJargon))
                {
                    SourceElement crtSE = (SourceElement)sourceList.MoveToNext(ref index);
                    UIntArray titleZoneCodes;
                    crtSE.GetStemmedWordCodes(out titleZoneCodes);
                    if (crtSE.HasSameStemmedText(elementCodes) ||
                        (-1 != elementCodes.ContainsText(titleZoneCodes, 0)))
                    {
                        if (!(Provision.IsInRegularReportInstrument
                            && ((Provision.SubInstrumentType == SubInstrumentType.INTRODUCTION) || 
                                (Provision.SubInstrumentType == SubInstrumentType.TITLE_ZONE))))
                        {
                            return (null);
                        }
                    }
                }
            }

            var jargList = Provision.JargonList;
            int index2;

            // Candidate order: a further CatACorpAbbrev after the first one, then CatACompany,
            // CatACitySt, CatACity and CatANoCapOnlyPhrase. Each later lookup runs only while the
            // current candidate is missing or touches the term's start or end.
            Jargon jargon = jargList.FindJargonTypeWithinLocation(
                Location, JargonTypes.CatACorpAbbrev, out index2);

            if (jargon != null)
            {
                // Replaces the first CatACorpAbbrev with the result of a second lookup that starts
                // from its end and stays within the term.
                jargon = jargList.FindJargonTypeFromWithin(
                    JargonTypes.CatACorpAbbrev, jargon.Location.End, Location);
            }

            if ((jargon == null) || (jargon.Location.Start == Location.Start) || (jargon.Location.End == Location.End))
            {
                jargon = jargList.FindJargonTypeWithinLocation(
                    Location, JargonTypes.CatACompany, out index2);
            }

            // A CatACompany-stage candidate is also passed over when it is a CatAInitialCapPhrase,
            // or a CatABancor for which SplitCompanyAtBancorjargon returns false.
            if ((jargon == null) || (jargon.Location.Start == Location.Start) || (jargon.Location.End == Location.End)
                || ((jargon.HasType(JargonTypes.CatABancor)) && (!SplitCompanyAtBancorjargon(jargon))) ||
                (jargon.HasType(JargonTypes.CatAInitialCapPhrase)))
            {
                jargon = jargList.FindJargonTypeWithinLocation(
                    Location, JargonTypes.CatACitySt, out index2);
            }

            if ((jargon == null) || (jargon.Location.Start == Location.Start) || (jargon.Location.End == Location.End))
            {
                jargon = jargList.FindJargonTypeWithinLocation(
                    Location, JargonTypes.CatACity, out index2);
            }

            if ((jargon == null) || (jargon.Location.Start == Location.Start) || (jargon.Location.End == Location.End))
            {
                jargon = jargList.FindJargonTypeWithinLocation(
                    Location, JargonTypes.CatANoCapOnlyPhrase, out index2);
            }

            // The final candidate may start at the term's start but must not end at its end, so
            // the returned split point always lies before the term's end.
            if ((jargon == null) || (jargon.Location.End == Location.End))
            {
                return (null);
            }
            // #2431 we need to bail out if the jargon is immediately followed by a hyphen to
            // avoid wrong Law firm generated
            if ((jargon != null) && (jargon.IsImmediatelyFollowedByHyphen()))
            {
                // A candidate immediately followed by a hyphen is not used.
                return null;
            }
            // see if there are any followers
            Jargon jargFollower = jargList.FindJargonTypeFrom(JargonTypes.BuiltTermTrailingAddressPhrase, jargon.Location.End);
            // A follower of any of the five types checked here, found from the candidate's end at
            // zero content-bearing word distance, cancels the split, so the candidate and its
            // follower stay together.
            if (jargFollower != null)
            {
                if (jargon.ContentBearingWordDistanceBetween(jargFollower) == 0)
                {
                    return (null);
                }
            }

            jargFollower = jargList.FindJargonTypeFrom(JargonTypes.CatACorpAbbrev, jargon.Location.End);
            if (jargFollower != null)
            {
                if (jargon.ContentBearingWordDistanceBetween(jargFollower) == 0)
                {
                    return (null);
                }
            }

            jargFollower = jargList.FindJargonTypeFrom(JargonTypes.CatACompany, jargon.Location.End);
            if (jargFollower != null)
            {
                if (jargon.ContentBearingWordDistanceBetween(jargFollower) == 0)
                {
                    return (null);
                }
            }

            jargFollower = jargList.FindJargonTypeFrom(JargonTypes.CatACitySt, jargon.Location.End);
            if (jargFollower != null)
            {
                if (jargon.ContentBearingWordDistanceBetween(jargFollower) == 0)
                {
                    return (null);
                }
            }

            jargFollower = jargList.FindJargonTypeFrom(JargonTypes.CatACity, jargon.Location.End);
            if (jargFollower != null)
            {
                if (jargon.ContentBearingWordDistanceBetween(jargFollower) == 0)
                {
                    return (null);
                }
            }

            // The result is a new one-word Element at the candidate's end word offset, in that
            // sentence and sharing this term's Provision. It marks where to split rather than
            // being the jargon itself.
            Element element = new Element();
            Location eloc = new Location(LocationType.UNKNOWN_ELEMENT);

            Provision.InitLocation(
                ref eloc,
                jargon.Location.End.OffsetSentence,
                jargon.Location.End.OffsetWord,
                jargon.Location.End.OffsetSentence,
                jargon.Location.End.OffsetWord + 1);
            element.Location = eloc;
            element.Provision = Provision;
            return (element);
        }
        /// <summary>
        /// find the right jargon to step split BT cat C
        /// </summary>
        /// <returns></returns>
        public Element FindCCatJargonForSplitting()
        {
            // #1802 when the BT is contained in a quoted term it
            // cannot be splitted.
            if (Provision.QuotedTerms.ContainsElementWithin(this))
            {
                return (null);
            }
            JargonList jargList = Provision.JargonList;
            Jargon jargon = null;
            // Takes the first category C type, in array order, whose match inside the term ends
            // before the term's end. If none does, jargon holds the last type's lookup, and the
            // next check rejects it when it is missing or ends at the term's end.
            foreach (var type in JargonType.BuiltTermCategoryCJargon)
            {
                jargon = jargList.FindJargonTypeWithinLocation(Location, type, out var index2);
                if ((jargon != null) && (jargon.Location.End < Location.End))
                {
                    break;
                }
            }
            if ((jargon == null) || (jargon.Location.End == Location.End))
            {
                return (null);
            }

            // #2443
            if (jargon.HasType(JargonTypes.PowerWord) && jargList.ContainsJargonTypeWithinLocation(Location, JargonTypes.CatBTerm))
            {
                // With a PowerWord candidate and a CatBTerm inside the term, a CatANoCapOnlyPhrase
                // ending at the term's end blocks the split.
                var catAJargon = jargList.FindJargonTypeWithinLocation(Location, JargonTypes.CatANoCapOnlyPhrase, out var _);
                if ((catAJargon != null) && (catAJargon.Location.End == Location.End))
                {
                    return (null);
                }
            }

            // Legacy mode only: a NoCaps PowerWord that begins the term is not used as a split
            // point.
            if(Configuration.Configuration.Instance.Mode == AnalyzerMode.Legacy)
            {
                if(jargon.HasType(JargonTypes.PowerWord))
                {
                    if(((int)jargon.GetCaps() == (int)ElementCapsType.NoCaps) &&
                        (jargon.Location.Start == Location.Start) )
                    {
                        return( null );
                    }
                }
            }
            
            // The same one-word split marker as in FindCompanyJargonForSplitting, placed at the
            // chosen jargon's end.
            Element element = new Element();
            Location eloc = new Location( LocationType.UNKNOWN_ELEMENT );
            Provision.InitLocation( ref eloc, jargon.Location.End.OffsetSentence, jargon.Location.End.OffsetWord, jargon.Location.End.OffsetSentence, jargon.Location.End.OffsetWord + 1 );
            element.Location = eloc;
            element.Provision = Provision;
            return (element);

        }

        /// <summary>
        /// Checks that a built term is a trailing computation 
        /// (to split other party mentions off of line of house mentions, ie = )
        /// Func<IsTrailingComputation>
        /// </summary>
        /// <returns></returns>
        public bool IsStrandedCT()
        {
            // Returns true only after four exclusions fail: a CTExcusal jargon at exactly this
            // location, a built jargon at exactly this location, any valid category A to F, and a
            // text match with another definition or product name anywhere in the document.
            JargonList jargList = Provision.JargonList;

            // first see if any JtCTExcusal types are somehere within the body of the built term
            // exit without tag if so

            if (jargList.ContainsAnyTypeWithExactLocation(Location, JargonType.CTExcusalJargon))
            {
                return (false);
            }

            if (IsStrandedBT())
            {
                return (false);
            }

            // if the built term starts and ends with multiple words and doesn't 
            // occur within a category A, B or C 
            // jargon class then it must be a string of captialized words in the
            // parties list (we got there because we haven't found a category A, B or C
            // jargon) 
            if (IsValidBuiltTerm())
            {
                return (false);
            }

            // (1) now, strings of capitalized words added to the party list
            // because that string matched the description of the party in a foreign A,B,C
            // places in the document) should not be CT's.
            // (2) More Caseman specific: organization name in the contact table
            // should not be CT's
            //  see if we can find our text elsewhere in the parties list (its got to
            // be in there if it was found there in any other way
            var partyMatched = false;
            // Definitions, and then product names, are gathered from the whole document on every
            // call. The Equals test keeps an element equal to this term from matching itself.
            DefinitionList defList = new DefinitionList();
            DocumentRoot.Document.AddToList(defList, SourceElementType.SUBPROVISION, LocationType.DEFINITION);

            foreach (Definition definition in defList)
            {
                if (!definition.Equals(this) && definition.TextMatches(this))
                {
                    partyMatched = true;
                    break;
                }
            }

            if (!partyMatched)
            {
                // Product names are searched only when no definition matched.
                MainElementList productNameList = new MainElementList();
                DocumentRoot.Document.AddToList(productNameList, SourceElementType.SUBPROVISION, LocationType.PRODUCT_NAME);

                foreach (MainElement productName in productNameList)
                {
                    if (!productName.Equals(this) && productName.TextMatches(this))
                    {
                        partyMatched = true;
                        break;
                    }
                }
            }

            if (partyMatched)
            {
                return (false);
            }

            return (true);
        }

        /// <summary>
        /// Determine wheter a built term is stranded or being an 
        /// external part of a build term.
        /// </summary>
        /// <returns></returns>
        public bool IsStrandedBT()
        {
            // True when any BuiltJargons type sits at exactly this term's location.
            JargonList jargList = Provision.JargonList;
            return (jargList.ContainsAnyTypeWithExactLocation(
                Location, JargonType.BuiltJargons));
        }

        /// <summary>
        /// True when a BuiltTermCatAStopWord jargon begins exactly at the term's start and a
        /// CatAPreposition is found from that jargon's end. Both lookups pass a limit argument of
        /// 1.
        /// </summary>
        public bool IsCompanyPreposition()
        {
            // sees if the BT begins with a preposition and therefore it's a cat C one
            JargonList jargList = Provision.JargonList;
            Jargon prepJargon = null;

            // try to catch a preposition only non-compcony BT
            prepJargon = jargList.FindJargonTypeFrom(JargonTypes.BuiltTermCatAStopWord, Location.Start, 1);
            if ((prepJargon == null) || (prepJargon.Location.Start != Location.Start))
            {
                return false;
            }
            if (jargList.FindJargonTypeFrom(JargonTypes.CatAPreposition, prepJargon.Location.End, 1) != null)
            {
                return (true);
            }
            return (false);
        }

        /// <summary>
        /// Runs the full FindBTCategory selection, logging included, and checks the chosen jargon
        /// against HumanNameJargon. A term with no jargon inside is not a human name.
        /// </summary>
        public bool IsHumanName()
        {
            // sees if the built term is a human name
            Jargon jargon = FindBTCategory();
            var bIsHumanName = false;
            if ((jargon != null) && jargon.HasAnyOfTypes(JargonType.HumanNameJargon))
            {
                bIsHumanName = true;
            }
            return(bIsHumanName);
        }

        /// <summary>
        /// check to see if a jargon of type A precedes the built term
        /// </summary>
        /// <returns>true, if found the jargon</returns>
        public bool CheckPrecedingJargonCatA()
        {
            // True when a jargon carrying a category A type ends, in the term's start sentence, at
            // the word offset where the term starts. Example: a category A jargon ending at offset
            // 7 in the same sentence as a term starting at offset 7 gives true.
            JargonList jargList = Provision.JargonList;
            var bfound = false;
            foreach (Jargon tmpjargon in jargList)
            {
                if (bfound)
                {
                    break;
                }
                foreach (var type in JargonType.BuiltTermCategoryAJargon)
                {
                    if (bfound)
                    {
                        break;
                    }
                    var jargonEnd = tmpjargon.Location.End.OffsetWord;
                    var bTermStart = Location.Start.OffsetWord;
                    if (tmpjargon.HasType(type)
                        && (tmpjargon.Location.End.OffsetSentence == Location.Start.OffsetSentence)
                        && (bTermStart == jargonEnd))
                    {
                        if (m_isStageLogged)
                        {
                            Logger.Logger.LogStageFormat(LogStage.BuiltTerm,
                                                         "Discard catA or catD BT preceeded by catA jargon '{0}'",
                                                         tmpjargon.GetElementText());
                        }
                        bfound = true;
                    }
                }
            }
            return (bfound);
        }

        /// <summary>
        /// check to see if a jargon of type B precedes the built term
        /// </summary>
        /// <returns></returns>
        public bool CheckPrecedingJargonCatB()
        {
            // Two preceding-jargon rules apply: a DefiniteArticle ending where the term starts
            // counts only when the term is not category A, and any HumanNameJargon type ending
            // there counts on its own.
            JargonList jargList = Provision.JargonList;
            var bfound = false;
            foreach (Jargon tmpjargon in jargList)
            {
                if(bfound)
                {
                    break; 
                }
                var jargonEnd = tmpjargon.Location.End.OffsetWord;
                var bTermStart = Location.Start.OffsetWord;
                // IsBuiltTermCategoryA comes last in the && chain, so its full jargon scan runs
                // only for article jargons that already end at the term's start.
                if (tmpjargon.HasType(JargonTypes.DefiniteArticle)
                    && (tmpjargon.Location.End.OffsetSentence == Location.Start.OffsetSentence)
                    && (bTermStart == jargonEnd)
					&& !IsBuiltTermCategoryA() )
                {
                    bfound = true;
                    if (m_isStageLogged)
                    {
                        Logger.Logger.LogStage(LogStage.BuiltTerm,
                                               "Discard catB or catC BT preceeded by definite_article_jargon");
                    }
                }
                foreach (var type in JargonType.HumanNameJargon)
                {
                    if (bfound)
                    {
                        break;
                    }
                    if (tmpjargon.HasType(type)
                        && (tmpjargon.Location.End.OffsetSentence == Location.Start.OffsetSentence)
                        && (bTermStart == jargonEnd))
                    {
                        bfound = true;
                        if (m_isStageLogged)
                        {
                            Logger.Logger.LogStage(LogStage.BuiltTerm,
                                                   "Discard catB or catC BT preceeded by catE jargon");
                        }
                    }
                }
            }
            return (bfound);
        }

        /// <summary>
        /// For each line break whose word offset lies between the term's start and end offsets,
        /// moves the start to that offset when the original code there is a number. Because
        /// Location.Start moves during the loop, later breaks before the new start are skipped and
        /// the last qualifying break wins. Example: a term from 3 to 9 with numbers at line breaks
        /// 5 and 7 ends up starting at 7.
        /// </summary>
        public void RemoveFilingNumberFromCompany()
        {
            var sentIndex = Location.Start.OffsetSentence;
            Sentence crtSentence = Provision.Sentences[sentIndex];
            // Nothing changes when the term's start sentence has no line breaks.
            if (crtSentence.LineBreaks.IsEmpty())
            {
                return;
            }
            foreach (uint lineBreakOffset in crtSentence.LineBreaks)
            {
                var wordIndex = (int)lineBreakOffset;
                if (wordIndex < Location.Start.OffsetWord ||
                    wordIndex > Location.End.OffsetWord)
                {
                    continue;
                }
                var code = crtSentence.OriginalWordCodes[wordIndex];
                if (Provision.Encoder.IsNumber((int) code))
                {
                    Location.Start.OffsetWord = wordIndex;
                }
            }  
        }

        /// <summary>
        /// Check to see if a jargon of type E precedes the built term
        /// </summary>
        /// <returns></returns>
        public bool CheckPrecedingJargonCatE()
        {
            JargonList jargList = Provision.JargonList;
            var bfound = false;
            Jargon thisjargon = null;

            // The anchor is the start of the first category E jargon found inside the term, taking
            // the types in array order, rather than the term's own start.
            foreach (var type in JargonType.BuiltTermCategoryEJargon)
            {
                thisjargon = jargList.FindJargonTypeWithinLocation(Location, type, out var _);
                if (thisjargon != null)
                {
                    break;
                }
            }

            int bTermStart = thisjargon.Location.Start.OffsetWord;
            foreach (Jargon tmpjargon in jargList)
            {
                if (bfound)
                {
                    break;
                }
                var jargonEnd = tmpjargon.Location.End.OffsetWord;
                // A BrunoFirstWordHonorific or another category E jargon ending at the anchor, in
                // the anchor's sentence, makes the result true. The scan stops at the next jargon
                // after a hit.
                if (tmpjargon.HasType(JargonTypes.BrunoFirstWordHonorific)
                    && (tmpjargon.Location.End.OffsetSentence == thisjargon.Location.Start.OffsetSentence) &&
                    (bTermStart == jargonEnd))
                {
                    bfound = true;
                    if (m_isStageLogged)
                    {
                        Logger.Logger.LogStage(LogStage.BuiltTerm,
                                               "Discard catE BT preceeded by first_word_honorific jargon");
                    }
                }

                foreach (var type in JargonType.BuiltTermCategoryEJargon)
                {
                    if (tmpjargon.HasType(type)
                        && (tmpjargon.Location.End.OffsetSentence == thisjargon.Location.Start.OffsetSentence) &&
                        (bTermStart == jargonEnd))
                    {
                        bfound = true;
                        if (m_isStageLogged)
                        {
                            Logger.Logger.LogStage(LogStage.BuiltTerm, "Discard catE BT preceeded by catE jargon");
                        }
                    }
                }
            }

            return (bfound);
        }

        /// <summary>
        /// Check to see if a jargon of type F precedes the built term
        /// </summary>
        /// <returns></returns>
        public bool CheckPrecedingJargonCatF()
        {
            JargonList jargList = Provision.JargonList;
            bool bfound = false;
            Jargon thisJargon = null;

            // Same scheme as CheckPrecedingJargonCatE, anchored on the first category F jargon
            // inside the term; a preceding honorific or category F jargon ending at that anchor
            // gives true.
            foreach (var type in JargonType.BuiltTermCategoryFJargon)
            {
                thisJargon = jargList.FindJargonTypeWithinLocation(Location, type, out var _);
                if (thisJargon != null)
                {
                    break;
                }
            }

            int bTermStart = thisJargon.Location.Start.OffsetWord;
            foreach (Jargon tmpjargon in jargList)
            {
                if (bfound)
                {
                    break;
                }
                var jargonEnd = tmpjargon.Location.End.OffsetWord;
                if (tmpjargon.HasType(JargonTypes.BrunoFirstWordHonorific)
                    && (tmpjargon.Location.End.OffsetSentence == thisJargon.Location.Start.OffsetSentence) &&
                    (bTermStart == jargonEnd))
                {
                    bfound = true;
                    if (m_isStageLogged)
                    {
                        Logger.Logger.LogStage(LogStage.BuiltTerm,
                                               "Discard catF BT preceeded by first_word_honorific jargon");
                    }
                }

                foreach (var type in JargonType.BuiltTermCategoryFJargon)
                {
                    if (tmpjargon.HasType(type)
                        && (tmpjargon.Location.End.OffsetSentence == thisJargon.Location.Start.OffsetSentence)
                        && (bTermStart == jargonEnd))
                    {
                        bfound = true;
                        if (m_isStageLogged)
                        {
                            Logger.Logger.LogStage(LogStage.BuiltTerm, "Discard catF BT preceeded by catE jargon");
                        }
                    }
                }
            }

            return (bfound);
        }

        /// <summary>
        /// 
        /// </summary>
        public void ProcessCompanyBTInIntro()
        {
            // Dates are trimmed only from terms that hold a CompanyJargon type.
            JargonList jargList = Provision.JargonList;
            if (jargList.ContainsAnyJargonWithinLocation(Location, JargonType.CompanyJargon))
            {
                RemoveDateFromBT();
            }
        }

        /// <summary>
        /// 
        /// </summary>
        public void RemoveDateFromBT()
        {
            // At most one date is handled. The first date in Provision.Dates that starts at or
            // after the term's start and ends before its end, or that overlaps the term's left
            // side, moves the start to the date's end, and the method returns.
            foreach (Date date in Provision.Dates)
            {
                if (((date.Location.Start >= Location.Start) && (date.Location.End < Location.End))
                    || Location.OverlappedOnLeftSide(date.Location))
                {
                    Location.Start.CopyFrom(date.Location.End);
                    ShaveExtrasAtBeginning();
                    return;
                }
            }

            // Without such a date, a MonthName jargon inside the term is trimmed from whichever
            // edge it touches: at the start the term then begins after it, and at the end the term
            // then ends where it begins.
            JargonList jargList = Provision.JargonList;
            Jargon dateJargon = jargList.FindJargonTypeFromWithin(JargonTypes.MonthName, Location.Start, Location);
            if (dateJargon != null)
            {
                if ((dateJargon.Location.Start == Location.Start) && (dateJargon.Location.End < Location.End))
                {
                    Location.Start.CopyFrom(dateJargon.Location.End);
                    ShaveExtrasAtBeginning();
                }
                else if ((dateJargon.Location.End == Location.End) && (dateJargon.Location.Start > Location.Start))
                {
                    Location.End.CopyFrom(dateJargon.Location.Start);
                    ShaveExtrasAtEnd();
                }
                else
                {
                    // A month not touching either edge is trimmed only when a DayOfTheMonth jargon
                    // begins the term with zero content-bearing distance to the month; the start
                    // then moves past the month. Example: '5 March X Y' then starts after 'March'.
                    Jargon dayJargon = jargList.FindJargonTypeFromWithin(
                        JargonTypes.DayOfTheMonth, Location.Start, Location);
                    if ((dayJargon != null) && (dateJargon.Location.End < Location.End)
                        && (dayJargon.Location.Start == Location.Start)
                        && (dayJargon.ContentBearingWordDistanceBetween(dateJargon) == 0))
                    {
                        Location.Start.CopyFrom(dateJargon.Location.End);
                        ShaveExtrasAtBeginning();
                    }
                }
            }
        }

        public bool IsWrongHumanName()
        {
            // True when any decoded original word contains a digit; null or empty decodings are
            // skipped.
            UIntArray origCodeArray = new UIntArray();
            GetOriginalWordCodes(ref origCodeArray);
            foreach (uint code in origCodeArray)
            {
                var nextString = Provision.Encoder.Decode((int) code);
                if (!String.IsNullOrEmpty(nextString))
                {
                    if (nextString.Any(Char.IsDigit))
                    {
                        return true;
                    }
                }
            }
            return (false);

        }

        /// <summary>
        /// Method: SplitHumanNameAtComma
        /// </summary>
        public void SplitHumanNameAtComma()
        {
            UIntArray stemArray;
            GetStemmedWordCodes(out stemArray);
            // Only terms of three or more stemmed words whose second stemmed code is the comma
            // code are trimmed. ReduceWordsOfLocationLeft is then asked to remove two words from
            // the left. Example: 'X , Y Z' with start offset 0 and end offset 4 is trimmed since 0
            // + 2 < 4.
            if (stemArray.Count < 3)
            {
                return;
            }
            if (JargonConstants.CommaCode != stemArray[1])
            {
                return;
            }

            // A DateWord starting two words after the term's start, right after the comma, keeps
            // the term whole.
            Jargon dateJargon = Provision.JargonList.FindJargonTypeFromWithin(JargonTypes.DateWord,
                                                                               Location.Start, Location);
            if ((dateJargon != null) && (dateJargon.Location.Start.OffsetWord == Location.Start.OffsetWord + 2))
            {
                return;
            }

            if (Location.Start.OffsetWord + 2 < Location.End.OffsetWord)
            {
                Provision.ReduceWordsOfLocationLeft(Location, 2);
            }
        }

        /// <summary>
        /// Method: RemoveUnrelevantJargonFromName
        /// </summary>
        /// <param name="builtTermJargon"></param>
        public void RemoveUnrelevantJargonFromName(Jargon builtTermJargon)
        {
            // Acts only when builtTermJargon lies inside the term. The first ResistanceWord, else
            // State, else CatACityPhrase found inside the term is cut off together with everything
            // on its side of builtTermJargon.
            if (!builtTermJargon.Location.ContainedIn(Location))
            {
                return;
            }

            JargonList jargList = Provision.JargonList;

            Jargon foundJargon = jargList.FindJargonTypeFromWithin(JargonTypes.ResistanceWord,
                                                                   Location.Start, Location);
            if (foundJargon == null)
            {
                foundJargon = jargList.FindJargonTypeFromWithin(JargonTypes.State,
                                                                Location.Start, Location);
            }
            if (foundJargon == null)
            {
                foundJargon = jargList.FindJargonTypeFromWithin(JargonTypes.CatACityPhrase,
                                                                Location.Start, Location);
            }

            if (foundJargon != null)
            {
                // A found jargon ending at or before builtTermJargon's start moves the term's
                // start to its end. One starting after builtTermJargon's end moves the term's end
                // to its start. One that overlaps changes nothing.
                if (foundJargon.Location.End <= builtTermJargon.Location.Start)
                {
                    Location.Start.CopyFrom(foundJargon.Location.End);
                    ShaveExtrasAtBeginning();
                }
                else if (foundJargon.Location.Start > builtTermJargon.Location.End)
                {
                    Location.End.CopyFrom(foundJargon.Location.Start);
                    ShaveExtrasAtEnd();
                }
            }
        }
        
        /// <summary>
        /// Method: SplitNameAtStopWord
        /// </summary>
        public void SplitNameAtStopWord()
        {
            // Works on a detached copy so this term is untouched until the parts have been judged;
            // only an 'and' as the last stop word leads to a split.
            var detachedElement = new BuiltTerm(this);
            var splittedList = new BuiltTermList();
            UIntArray stemArray;
            detachedElement.GetStemmedWordCodes(out stemArray);
            var bStopword = false;
            var bFoundAnd = false;
            // Scans stemmed codes from the last word back to index 1; the first stop word found
            // ends the scan, and index 0 is never tested. The break skips the loop's decrement, so
            // i stays on that word. Example: 'X Y and Z' stops at i = 2.
            var i = detachedElement.GetWordCount() - 1;
            for (; (i > 0) && !bStopword; i--)
            {
                int intCode = (int) stemArray[i];
                var crtWord = Provision.Encoder.Decode(intCode);
                if(Provision.Encoder.IsStopWord(intCode))
                {
                    bStopword = true;
                    if (0 == String.CompareOrdinal(crtWord, "and"))
                    {
                        bFoundAnd = true;
                    }
                    break;
                }
            }
            // Any other last stop word, or none at all, leaves the term unchanged.
            if(!bFoundAnd)
            {
                return;
            }
            var noOfWords = 1;
            // Splitting the copy at i with a one-word middle isolates the 'and'. Accepted outer
            // parts are put into splittedList and also into the provision's CapitalizedTerms.
            detachedElement.SplitCodeArray(i, noOfWords, splittedList);
            // Both sides must survive trimming; clearing the list does not remove parts already
            // added to CapitalizedTerms.
            if(2 != splittedList.Count)
            {
                splittedList.Clear();
                return;
            }
            BuiltTerm firstBuiltTerm = splittedList.Head;
            BuiltTerm secondBuiltTerm = splittedList.Tail;
            var bFirstBuiltTermFixed = false;

            // When the first part is a human name, its chosen jargon's HumanNameJargon type is
            // mapped to a BuiltTermType through BuiltTermsFinder.JargonBuiltTermType. A known type
            // becomes this term's Type, and this term is cut to end where the end-shaved first
            // part ends.
            if (firstBuiltTerm.IsHumanName())
            {
                var smallerBT = new BuiltTerm(firstBuiltTerm);
                smallerBT.Location.Type = LocationType.BUILT_TERM;
                var jargon = smallerBT.FindBTCategory();
                smallerBT.ShaveExtrasAtEnd(jargon);
                var humanNameJargon = JargonTypes.Unknown;
                foreach (var type in JargonType.HumanNameJargon)
                {
                    if ((jargon != null) && jargon.HasType(type))
                    {
                        humanNameJargon = type;
                        bFirstBuiltTermFixed = true;
                        break;
                    }
                }

                if (bFirstBuiltTermFixed)
                {
                    var firstPartyType = BuiltTermType.Unknown;
                    if(BuiltTermsFinder.JargonBuiltTermType.ContainsKey(humanNameJargon))
                        firstPartyType = BuiltTermsFinder.JargonBuiltTermType[humanNameJargon];
                    if (BuiltTermType.Unknown != firstPartyType)
                    {
                        Type = firstPartyType;
                        Location.End.CopyFrom(smallerBT.Location.End);
                    }
                }
            }
            // A human-name second part whose type maps is added to the provision as a separate
            // built term when the first part was also fixed. Otherwise its start becomes this
            // term's start.
            if (secondBuiltTerm.IsHumanName())
            {
                var smallerBT = new BuiltTerm(secondBuiltTerm);
                smallerBT.Location.Type = LocationType.BUILT_TERM;
                smallerBT.ShaveExtrasAtBeginning();
                var jargon = smallerBT.FindBTCategory();
                var bSecondBuiltTermFixed = false;
                var secondPartyJargonType = JargonTypes.Unknown;
                foreach (var type in JargonType.HumanNameJargon)
                {
                    if ((jargon != null) && jargon.HasType(type))
                    {
                        secondPartyJargonType = type;
                        bSecondBuiltTermFixed = true;
                        break;
                    }
                }
                if(bSecondBuiltTermFixed)
                {
                    var secondPartyType = BuiltTermType.Unknown;
                    if(BuiltTermsFinder.JargonBuiltTermType.ContainsKey(secondPartyJargonType))
                        secondPartyType = BuiltTermsFinder.JargonBuiltTermType[secondPartyJargonType];
                    if (BuiltTermType.Unknown != secondPartyType)
                    {
                        smallerBT.Type = secondPartyType;
                        smallerBT.Location.Start.CopyFrom(smallerBT.Location.Start);
                        if (bFirstBuiltTermFixed)
                        {
                            Provision.BuiltTerms.Add(smallerBT);
                        }
                        else
                        {
                            Location.Start.CopyFrom(smallerBT.Location.Start);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Method: SplitStateAtComma
        /// 
        /// If completed BT contains the two jargon items comma and 
        /// state, split, and ignore the comma/state 
        /// 
        /// <para>
        /// We did not do this as we were building the completed BT because we did not
        /// want to (could not ???) modify the original BT suspect list.
        /// </para>
        /// </summary>
        public void SplitStateAtComma()
        {
            JargonList jargonList = Provision.JargonList;

            // Acts only when a State jargon found before the end within the term ends at the
            // term's end, does not begin the term, and has the comma code as the original word at
            // its start offset. Example: 'X Y , S', where the State jargon starts at the comma.
            Jargon foundJargon = jargonList.FindJargonTypeBeforeWithin(JargonTypes.State, Location.End, Location);
            if ((foundJargon == null) ||
                (foundJargon.Location.Start == Location.Start) || (foundJargon.Location.End != Location.End))
            {
                return;
            }

            UIntArray origWordCodes = Provision.Sentences[foundJargon.Location.Start.OffsetSentence].OriginalWordCodes;
            int jargonIndex = foundJargon.Location.Start.OffsetWord;
            if (jargonIndex < 0)
            {
                return;
            }
            if ((int) (origWordCodes[jargonIndex]) != JargonConstants.CommaCode)
            {
                return;
            }

            // The part before the state is tried as a separate name. A copy ending at the jargon's
            // start, shaved at its end, is added to the provision's BuiltTerms only when its
            // chosen jargon carries a BuiltJargons type that maps to a known BuiltTermType.
            BuiltTerm nameBuiltTerm = new BuiltTerm(this);
            if (nameBuiltTerm.Location.Start < foundJargon.Location.Start)
            {
                nameBuiltTerm.Location.End.CopyFrom(foundJargon.Location.Start);
                nameBuiltTerm.ShaveExtrasAtEnd();
                if (nameBuiltTerm.GetContentBearingWordCount() > 0)
                {
                    var humanNameJargon = JargonTypes.Unknown;
                    var jargon = nameBuiltTerm.FindBTCategory();
                    if (jargon != null)
                    {
                        foreach (var type in JargonType.BuiltJargons)
                        {
                            if (jargon.HasType(type))
                            {
                                humanNameJargon = type;
                                break;
                            }
                        }
                    }

                    var btType = BuiltTermType.Unknown;
                    if(BuiltTermsFinder.JargonBuiltTermType.ContainsKey(humanNameJargon))
                        btType = BuiltTermsFinder.JargonBuiltTermType[humanNameJargon];
                    if (humanNameJargon == JargonTypes.Unknown || BuiltTermType.Unknown == btType)
                    {
                        nameBuiltTerm = null;
                    }
                    else
                    {
                        nameBuiltTerm.Type = btType;
                        Provision.BuiltTerms.Add(nameBuiltTerm);
                    }
                }
            }
            // Once the checks above pass, this term always shrinks to start at the State jargon's
            // start, whatever happened to the name part.
            Location.Start.CopyFrom(foundJargon.Location.Start);
        }

        /// <summary>
        /// 
        /// </summary>
        public void SplitCompanyAtStopWord()
        {
            BuiltTermList splittedList = new BuiltTermList();
            UIntArray stemArray;
            bool bStopword = false;
            var strStop = string.Empty;
            if (m_isStageLogged)
            {
                Logger.Logger.LogStageFormat(
                    LogStage.BuiltTerm,
                    "splitCompanyAtStopWord() can we split company BT at stop word? '{0}'", GetElementText());
            }

            // Works on a detached copy. Only the last stop word, scanning from the final word back
            // to index 1, is considered, and it must pass IsValidCompanySplitStopword.
            var detachedElement = new BuiltTerm(this);
            detachedElement.GetStemmedWordCodes(out stemArray);
            var ctBTWords = detachedElement.GetWordCount();
            int intStemCode;
            var i = ctBTWords - 1;
            for (; (i > 0) && !bStopword; i--)
            {
                intStemCode = (int) stemArray[i];
                strStop = Provision.Encoder.Decode(intStemCode);
                if (Provision.Encoder.IsStopWord(intStemCode))
                {
                    // The loop breaks at the first stop word whether or not it is valid, so an
                    // invalid last stop word prevents any split even if an earlier one would
                    // qualify.
                    bStopword = detachedElement.IsValidCompanySplitStopword(strStop, i);
                    break;
                }
            }

            if (bStopword)
            {
                var noOfWords = 1;
                // The copy is split around the stop word, and MatchValidCompaniesInTerm then
                // decides which side, if any, this term is cut to.
                detachedElement.SplitCodeArray(i, noOfWords, splittedList);
                MatchValidCompaniesInTerm(splittedList);
                detachedElement = null;
            }
        }

        public bool IsCompanyName()
        {
            // A company name needs at least two content-bearing words and a chosen category jargon
            // that carries a CompanyJargon type.
            if (GetContentBearingWordCount() <= 1)
            {
                return (false);
            }
            var smallerBT = new BuiltTerm(this);
            var jargon = FindBTCategory();
            if ((jargon != null) && jargon.HasAnyOfTypes(
                JargonType.CompanyJargon))
            {
                return (true);
            }
            return (false);
        }

        /// <summary>
        /// function: isAuthoringLawFirm
        ///  Same access as all of its brethren: isAuthoringLawyer, paredAuthoringLFBT, preceededByAuthoringLFRealEstate
        /// 
        /// </summary>
        /// <returns></returns>
        public bool IsAuthoringLawFirm()
        {
            var bret = false;
            Point cPreceedingLocStart = new Point();
            Point cPreceedingLocEnd = new Point();
            if (m_isStageLogged)
            {
                Logger.Logger.LogStageFormat(LogStage.BuiltTerm, "isAuthoringLaw? element is: {0}", GetElementText());
            }
            // Only NOTICE provisions can hold an authoring law firm. The checks below return at
            // the first rule that fires, labelled Yes 1 to Yes 5 in the stage log.
            if (Provision.ProvisionType != ProvisionType.NOTICE)
            {
                if (m_isStageLogged)
                {
                    Logger.Logger.LogStage(LogStage.BuiltTerm, "isAuthoringLawFirm? No 1");
                }
                return (false);
            }

            JargonList jargList = Provision.JargonList;

            // #6746  we have to make sure the begin length is a match
            Jargon jargon;
            int index;
            // Yes 1: the previous provision is a NOTICE with a PartyIntro jargon that either sits
            // at a paragraph start after an underscore or starts where that provision starts, and
            // this term begins at its own provision's first word.
            Provision preceedingProvision = (Provision)Provision.Prev;
            if (preceedingProvision != null)
            {
                jargon = preceedingProvision.JargonList.FindJargonTypeWithinLocation(preceedingProvision.Location,
                                                                                      JargonTypes.PartyIntro, out index);
                if (jargon != null)
                {
                    cPreceedingLocStart = jargon.Location.Start;
                    cPreceedingLocEnd = preceedingProvision.Location.Start;
                }
                if ((preceedingProvision != null)
                    && (preceedingProvision.ProvisionType == ProvisionType.NOTICE)
                    && (jargon != null))
                {
                    if (jargon.IsAtParagraphStartAfterUnderscore() || (cPreceedingLocStart == cPreceedingLocEnd))
                    {
                        if (Location.Start.OffsetWord == Provision.Location.Start.OffsetWord)
                        {
                            if (m_isStageLogged)
                            {
                                Logger.Logger.LogStage(LogStage.BuiltTerm, "isAuthoringLawFirm? Yes 1");
                            }
                            return (true);
                        }
                    }
                }
            }
            // Yes 2: a BuildEstateAuthoringLawFirmJargon is found before the term's start, with a
            // limit argument of 3.
            var prevLawFirmJargon = jargList.FindJargonTypeBefore(JargonTypes.BuildEstateAuthoringLawFirmJargon,
                                                                   Location.Start, 3);
            if (prevLawFirmJargon != null)
            {
                if (m_isStageLogged)
                {
                    Logger.Logger.LogStage(LogStage.BuiltTerm, "isAuthoringLawFirm? Yes 2");
                }
                return (true);
            }

            // Yes 3: a PartyIntro, or next an AuthoringWord, jargon before the term within
            // m_maxWordsToLawFirmJargon content-bearing words; both rules log the same label.
            var awJargon = jargList.FindJargonTypeBefore(JargonTypes.PartyIntro, Location.Start);
            if ((awJargon != null) && (awJargon.ContentBearingWordDistanceBetween(this) <= m_maxWordsToLawFirmJargon))
            {
                if (m_isStageLogged)
                {
                    Logger.Logger.LogStage(LogStage.BuiltTerm, "isAuthoringLawFirm? Yes 3");
                }
                return (true);
            }

            var pwJargon = jargList.FindJargonTypeBefore(JargonTypes.AuthoringWord, Location.Start);
            if ((pwJargon != null) && (pwJargon.ContentBearingWordDistanceBetween(this) <= m_maxWordsToLawFirmJargon))
            {
                if (m_isStageLogged)
                {
                    Logger.Logger.LogStage(LogStage.BuiltTerm, "isAuthoringLawFirm? Yes 3");
                }
                return (true);
            }

            // Yes 4: a BuildEstateAuthoringLawFirmFollowingJargon is found from the term's end,
            // with a limit argument of 1.
            var nextLawFirmJargon =
                jargList.FindJargonTypeFrom(JargonTypes.BuildEstateAuthoringLawFirmFollowingJargon, Location.End, 1);
            if (nextLawFirmJargon != null)
            {
                if (m_isStageLogged)
                {
                    Logger.Logger.LogStage(LogStage.BuiltTerm, "isAuthoringLawFirm? Yes 4");
                }
                return (true);
            }

            // Walks back through earlier provisions with no count limit, unlike IsAuthoringLawyer,
            // and uses fixed bounds of 30 and 10 content-bearing words rather than the configured
            // fields. The first stop or success rule that matches ends the walk.
            Provision prevprov = (Provision)Provision.Prev;
            while (prevprov != null)
            {
                // A provision with non-null NodeText ends the walk with false.
                if (prevprov.NodeText != null)
                {
                    if (m_isStageLogged)
                    {
                        Logger.Logger.LogStage(LogStage.BuiltTerm, "isAuthoringLawFirm? No 2");
                    }
                    break;
                }

                var iContentBearingWordCount = prevprov.GetContentBearingWordCount();
                // A NOTICE provision of more than 30 content-bearing words ends the walk with
                // false.
                if (((prevprov.ProvisionType == ProvisionType.NOTICE)
                     && (iContentBearingWordCount > 30)))
                {
                    if (m_isStageLogged)
                    {
                        Logger.Logger.LogStage(LogStage.BuiltTerm, "isAuthoringLawFirm? No 3");
                    }
                    break;
                }

                jargon = prevprov.JargonList.FindJargonTypeWithinLocation(
                    prevprov.Location, JargonTypes.SignatureLine, out index);
                // A NOTICE provision of at most 10 content-bearing words that begins with a
                // SignatureLine jargon ends the walk with false.
                if ((prevprov.ProvisionType == ProvisionType.NOTICE)
                    && (iContentBearingWordCount <= 10)
                    && (jargon != null) && (prevprov.Location.Start.OffsetWord == jargon.Location.Start.OffsetWord))
                {
                    if (m_isStageLogged)
                    {
                        Logger.Logger.LogStage(LogStage.BuiltTerm, "isAuthoringLawFirm? No 4");
                    }
                    break;
                }

                jargon = prevprov.JargonList.FindJargonTypeWithinLocation(
                    prevprov.Location, JargonTypes.PartyIntro, out index);
                if (jargon != null)
                {
                    cPreceedingLocStart = jargon.Location.Start;
                    cPreceedingLocEnd = prevprov.Location.Start;
                }
                // Yes 5: a NOTICE provision whose PartyIntro jargon sits at a paragraph start
                // after an underscore.
                if ((prevprov.ProvisionType == ProvisionType.NOTICE) && (jargon != null) &&
                    (jargon.IsAtParagraphStartAfterUnderscore()))
                {
                    bret = true;
                    if (m_isStageLogged)
                    {
                        Logger.Logger.LogStage(LogStage.BuiltTerm, "isAuthoringLawFirm? Yes 5");
                    }
                    break;
                }
                prevprov = (Provision)prevprov.Prev;
            }
            return bret;
        }

        /// <summary>
        /// 
        /// function: isAuthoringLawFirm2
        ///      Are we a company preceeded by an Authoring Attorney?
        /// </summary>
        /// <returns></returns>
        public bool IsAuthoringLawFirm2()
        {
            var bret = false;
            if (m_isStageLogged)
            {
                Logger.Logger.LogStageFormat(LogStage.BuiltTerm, "isAuthoringLaw? element is: {0}", GetElementText());
            }

            InstrumentAttributeList instrumentList = Provision.InstrumentAttributes;
            // Sorting by location first lets the loop stop at the first attribute ending at or
            // after the term's start, since no later attribute can precede the term.
            instrumentList.SortByLocation();
            foreach (InstrumentAttribute instrumentAttr in instrumentList)
            {
                if (bret)
                {
                    break;
                }
                // our built term shows up after us, forget this, and all the following(alphabetical) flexels, 
                // as they won't do us any good either.
                if (instrumentAttr.Location.End.CompareTo(Location.Start) >= 0)
                {
                    break;
                }
                // True when an AuthoringLawyer attribute in the term's start sentence ends before
                // the term and lies within m_maxWordsToLawFirmJargon content-bearing words of it.
                if ((instrumentAttr.Location.Start.OffsetSentence == Location.Start.OffsetSentence)
                    && (instrumentAttr.Type == AttributeType.AuthoringLawyer)
                    && (instrumentAttr.ContentBearingWordDistanceBetween(this) <= m_maxWordsToLawFirmJargon))
                {
                    if (m_isStageLogged)
                    {
                        Logger.Logger.LogStageFormat(
                            LogStage.BuiltTerm,
                            "IsAuthoringLawFirm2? element: '{0}', YES.Found preceeding Authoring Lawyer: {1}",
                            GetElementText(), instrumentAttr.GetElementText());
                    }
                    bret = true;
                }
            }
            if (m_isStageLogged)
            {
                Logger.Logger.LogStageFormat(LogStage.BuiltTerm, "isAuthoringLawFirm2? element: '{0}' returns: {1}",
                                             GetElementText(), bret.ToString());
            }
            return (bret);

        }

        /// <summary>
        ///  Are we an author of a Notice document? Only checks if
        /// BT is author related, not the actual party itself.
        ///  
        /// </summary>
        /// <returns></returns>
        public bool IsAuthoringLawyer()
        {
            var bIsAuthor = false;
            Provision preceedingProvision;
            if (m_isStageLogged)
            {
                Logger.Logger.LogStageFormat(LogStage.BuiltTerm, "Checking to see isAuthoringLawyer?  element: '{0}'",
                                             GetElementText());
            }
            // verify this is a 'NOTICE' document
            if (Provision.ProvisionType != ProvisionType.NOTICE)
            {
                if (m_isStageLogged)
                {
                    Logger.Logger.LogStage(LogStage.BuiltTerm, "isAuthoringLawyer? NO 1");
                }
                return (false);
            }

            JargonList jargList = Provision.JargonList;

            // Yes 1 and Yes 2: an AuthoringWord or PartyIntro jargon before the term within
            // m_maxWordsToLawFirmJargon content-bearing words. This is the law-firm limit, not
            // m_maxWordsToAuthoringLawyer.
            Jargon astJargon = jargList.FindJargonTypeBefore(JargonTypes.AuthoringWord, Location.Start);
            if ((astJargon != null) && (astJargon.ContentBearingWordDistanceBetween(this) <= m_maxWordsToLawFirmJargon))
            {
                if (m_isStageLogged)
                {
                    Logger.Logger.LogStage(LogStage.BuiltTerm, "isAuthoringLawyer? YES 1");
                }
                return (true);
            }
            astJargon = jargList.FindJargonTypeBefore(JargonTypes.PartyIntro, Location.Start);
            if ((astJargon != null) && (astJargon.ContentBearingWordDistanceBetween(this) <= m_maxWordsToLawFirmJargon))
            {
                if (m_isStageLogged)
                {
                    Logger.Logger.LogStage(LogStage.BuiltTerm, "isAuthoringLawyer? YES 2");
                }
                return (true);
            }
            // Yes 2a: the INSTR_ATTRIBUTE element found before the term in the same sentence is an
            // AuthoringLawyer at zero content-bearing distance.
            InstrumentAttributeList instrumentAttr = Provision.InstrumentAttributes;
            InstrumentAttribute iaPrecedingAttr =
                (InstrumentAttribute)instrumentAttr.FindElementOfTypeBeforeInSameSent(
                    LocationType.INSTR_ATTRIBUTE, Location.Start);
            if ((iaPrecedingAttr != null) && (iaPrecedingAttr.Type == AttributeType.AuthoringLawyer)
                && (iaPrecedingAttr.ContentBearingWordDistanceBetween(this) == 0))
            {
                if (m_isStageLogged)
                {
                    Logger.Logger.LogStage(LogStage.BuiltTerm, "isAuthoringLawyer? YES 2a");
                }
                return (true);
            }

            // ** find preceeding attribute within instrument
            // #util/documents/msoffice97/inst_993.wlbdoc - doesn't have instrument attrs as a 'first page.
            // truly wanted to go for Proper prev/prior subclasses here
            if (!Provision.IsNumbered)
            {
                // Yes 3, for unnumbered provisions only: the previous provision holds any
                // AuthoringLawyer attribute.
                preceedingProvision = (Provision)Provision.Prev;
                if(( preceedingProvision != null ) &&
                    preceedingProvision.InstrumentAttributes.ContainsAttributeOfType(AttributeType.AuthoringLawyer))
                {
                    if (m_isStageLogged)
                    {
                        Logger.Logger.LogStage(LogStage.BuiltTerm, "isAuthoringLawyer? YES 3");
                    }
                    return (true);
                    
                }
            }
            // Walks back at most m_maxProvisionsBackward provisions; backCheck counts those fully
            // examined. Example: with a limit of 5, the sixth earlier provision is never read.
            var backCheck = 0;
            preceedingProvision = (Provision)Provision.Prev;
            while(( preceedingProvision != null ) && (backCheck < m_maxProvisionsBackward))
            {
                if (preceedingProvision.NodeText != null)
                {
                    if (m_isStageLogged)
                    {
                        Logger.Logger.LogStage(LogStage.BuiltTerm, "isAuthoringLawyer? NO 2");
                    }
                    break;
                }
                var iContentBearingWordCount = preceedingProvision.GetContentBearingWordCount();
                // The stop rules here use the configured limits: a NOTICE over
                // m_maxNoticeProvisionLength content-bearing words, or one of at most
                // m_minIfToProvisionLength words that begins with a SignatureLine jargon, ends the
                // walk with false.
                if (((preceedingProvision.ProvisionType == ProvisionType.NOTICE) &&
                     (iContentBearingWordCount > m_maxNoticeProvisionLength)))
                {
                    if (m_isStageLogged)
                    {
                        Logger.Logger.LogStage(LogStage.BuiltTerm, "isAuthoringLawyer? NO 3");
                    }
                    break;
                }

                int iWordOffset;
                Jargon plaintiffsJargon = preceedingProvision.JargonList.FindJargonTypeWithinLocation(
                        preceedingProvision.Location, JargonTypes.SignatureLine, out iWordOffset);
                if ((preceedingProvision.ProvisionType == ProvisionType.NOTICE)
                    && (iContentBearingWordCount <= m_minIfToProvisionLength) &&
                    (plaintiffsJargon != null) &&
                    (preceedingProvision.Location.Start.OffsetWord == plaintiffsJargon.Location.Start.OffsetWord))
                {
                    if (m_isStageLogged)
                    {
                        Logger.Logger.LogStage(LogStage.BuiltTerm, "isAuthoringLawyer? NO 4");
                    }
                    break;
                }
                //#1491 split the search by finding the party into and the signature line. 
                Jargon partyIntroJargon = preceedingProvision.JargonList.FindJargonTypeWithinLocation(
                    preceedingProvision.Location, JargonTypes.PartyIntro, out iWordOffset);
                // Yes 4: a NOTICE whose PartyIntro sits at a paragraph start after an underscore,
                // unless this term's provision or the provision after it contains a
                // LineContinuation jargon, which gives No 5.
                if ((preceedingProvision.ProvisionType == ProvisionType.NOTICE) && (partyIntroJargon != null) &&
                    (partyIntroJargon.IsAtParagraphStartAfterUnderscore()))
                {
                    // nextPreceedingProvision is the provision after the term's own provision, not
                    // after the provision being examined.
                    Provision nextPreceedingProvision = (Provision)Provision.Next;
                    if (Provision.JargonList.ContainsJargonType(JargonTypes.LineContinuation))
                    {
                        if (m_isStageLogged)
                        {
                            Logger.Logger.LogStage(LogStage.BuiltTerm, "isAuthoringLawyer? NO 5");
                        }
                        break;
                    }
                    if ((nextPreceedingProvision != null) &&
                        nextPreceedingProvision.JargonList.ContainsJargonType(JargonTypes.LineContinuation))
                    {
                        if (m_isStageLogged)
                        {
                            Logger.Logger.LogStage(LogStage.BuiltTerm, "isAuthoringLawyer? NO 5");
                        }
                        break;
                    }
                    bIsAuthor = true;
                    if (m_isStageLogged)
                    {
                        Logger.Logger.LogStage(LogStage.BuiltTerm, "isAuthoringLawyer? YES 4");
                    }
                    break;
                }
                preceedingProvision = (Provision)preceedingProvision.Prev;
                backCheck++;
            }
            return (bIsAuthor);
        }
         /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public bool IsAuthoringLawyer2()
        {
            var bIsAuthor = false;
            if (m_isStageLogged)
            {
                Logger.Logger.LogStageFormat(
                    LogStage.BuiltTerm,
                    "Checking to see isAuthoringLawyer2?  element: '{0}'", GetElementText());
            }
            // The counterpart of IsAuthoringLawFirm2 with the roles swapped: after sorting the
            // provision's attributes by location, it looks for a preceding AuthoringLawFirm
            // attribute in the same sentence within m_maxWordsToAuthoringLawyer content-bearing
            // words.
            InstrumentAttributeList instrumentList = Provision.InstrumentAttributes;
            instrumentList.SortByLocation();
            foreach (InstrumentAttribute instrumentAttr in instrumentList)
            {
                if (bIsAuthor)
                {
                    break;
                }
                // our BT is before the Authoring word.  :^( See the next iteration's comments
                if (instrumentAttr.Location.End.CompareTo(Location.Start) >= 0)
                {
                    if (m_isStageLogged)
                    {
                        Logger.Logger.LogStageFormat(
                            LogStage.BuiltTerm,
                            "IsAuthoringLawyer2?  element: '{0}', No AuthoringLawFirm flexElements which preceed element in question",
                            GetElementText());
                    }
                    break;
                }
                if ((instrumentAttr.Location.Start.OffsetSentence == Location.Start.OffsetSentence)
                    && (instrumentAttr.Type == AttributeType.AuthoringLawFirm)
                    && (instrumentAttr.ContentBearingWordDistanceBetween(this) <= m_maxWordsToAuthoringLawyer))
                {
                    if (m_isStageLogged)
                    {
                        Logger.Logger.LogStageFormat(
                            LogStage.BuiltTerm,
                            "IsAuthoringLawyer2?  element: '{0}', YES.Found preceeding 'Authoring Law Firm' Element: {1}",
                            GetElementText(), instrumentAttr.GetElementText());
                    }
                    bIsAuthor = true;
                }
            }
            if (m_isStageLogged)
            {
                Logger.Logger.LogStageFormat(LogStage.BuiltTerm, "isAuthoringLawyer2?  element: '{0}' returns: {1}",
                                             GetElementText(), bIsAuthor.ToString());
            }
            return (bIsAuthor);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public bool IsProfessionalPartnership()
        {
            // See if we are part of a law firm provision(partnership).
            // The best check is a catA '(avocats)' built term, if we don't find one
            //  look for the word "and" or "&" bettween 2 attorneys -- less sensitive
            if (Provision.JargonList.ContainsJargonTypeWithinLocation(Location,
                                                                       JargonTypes.CatBTerm))
            {
                return (true);
            }

            // see: isAuthoringLawFirm
            if (IsAuthoringLawFirm())
            {
                return (true);
            }

            // If the CatBTerm and IsAuthoringLawFirm checks both fail, the term must lie in one
            // sentence and contain 'and' or '&' after its first word and before its end offset.
            int startSent = Location.Start.OffsetSentence;
            int endSent = Location.End.OffsetSentence;
            if (startSent != endSent)
            {
                return (false);
            }

            UIntArray wordCodes = Provision.Sentences[startSent].OriginalWordCodes;
            var startOffset = Location.Start.OffsetWord + 1;
            var endOffset = Location.End.OffsetWord;
            // Offsets run from start + 1 to end - 1. Example: start offset 4 and end offset 8
            // check offsets 5, 6 and 7. 'and' is compared ordinally, so 'And' does not count.
            for (var index = startOffset; index < endOffset; index++)
            {
                var code = wordCodes[index];
                var word = Provision.Encoder.Decode((int) code);
                if ((String.CompareOrdinal(word, "and") == 0) || StringUtil.IsCharacter(word, '&'))
                {
                    return (true);
                }
            }
            return (false);
        }

        /// <summary>
        /// merge made for 2 special cases
        /// Type 2 Party merging
        /// </summary>
        /// <returns></returns>
        public BuiltTerm MergeLawAndCaseRefsRight()
        {
            // Extends the term to the right over citation material in its end sentence. crtBTLoc
            // is a scanning cursor that grows over every accepted token, while Location grows only
            // over numbers, section references, one parenthetical term, fully closed bracket
            // groups, and trailing-address or close-punctuation jargons.
            int sentIndex = Location.End.OffsetSentence;
            Sentence sentence = Provision.Sentences[sentIndex];
            int origPages = -1;
            if (Provision.IsEmbeddedAfterPageBreak())
            {
                origPages = Location.Start.OffsetPage;
            }

            UIntArray wordCodes = new UIntArray(sentence.OriginalWordCodes);
            var bMerged = true;
            MainElementList parentheticalTerms = Provision.ParentheticalTerms;
            // bContainedParent starts as ParentheticalTerms.ContainsWithinElement(this) and is set
            // after the first parenthetical is absorbed. While it is true, meeting a parenthetical
            // stops the merge, so at most one parenthetical is taken.
            var bContainedParent = parentheticalTerms.ContainsWithinElement(this);
            var nextOffset = Location.End.OffsetWord + 1;

            // Holds the open parentheses and brackets seen so far. Only the count matters, since a
            // close of either kind pops whatever is open.
            System.Collections.Stack stackOfCodes = new System.Collections.Stack();

            // The cursor starts one word wide and ends where the term ends, so the lookups from
            // crtBTLoc.End begin at the term's end.
            Location crtBTLoc = new Location( LocationType.CAPS );
            Provision.InitLocation( ref crtBTLoc, sentIndex, nextOffset - 2, sentIndex, nextOffset - 1,
                                    origPages );

            // The outer loop runs only once, because the line after the for loop clears bMerged.
            while (bMerged)
            {
                var wordCount = sentence.GetWordCount();
                for (; (nextOffset < wordCount) && bMerged; nextOffset++)
                {
                    var firstFoundItem = -1;
                    MainElement parentheticalTerm = parentheticalTerms.FindLocation(
                        true, crtBTLoc.End, ref firstFoundItem);
                    if (parentheticalTerm != null)
                    {
                        int parentheticalWordCount = parentheticalTerm.GetWordCount();
                        int parentheticalTermsCBCount = parentheticalTerm.GetContentBearingWordCount();
                        // A parenthetical is refused when it has over 20 content-bearing words, or
                        // over 13 when it also holds both a PunctuationInCaseRef and a
                        // BuiltTermTrailingAddressWord jargon.
                        if ((parentheticalTermsCBCount > 20) ||
                            ((parentheticalTermsCBCount > 13) &&
                             Provision.JargonList.ContainsJargonTypeWithinLocation(parentheticalTerm.Location,
                                                                                     JargonTypes.PunctuationInCaseRef)
                             &&
                             Provision.JargonList.ContainsJargonTypeWithinLocation(parentheticalTerm.Location,
                                                                                     JargonTypes.
                                                                                         BuiltTermTrailingAddressWord)))
                        {
                            bMerged = false;
                            break;
                        }
                        if (bContainedParent)
                        {
                            bMerged = false;
                            break;
                        }
                        // An accepted parenthetical moves both ends to its end and skips its
                        // words; the loop increment covers the last one, hence the - 1.
                        crtBTLoc.End.CopyFrom(parentheticalTerm.Location.End);
                        Location.End.CopyFrom(parentheticalTerm.Location.End);
                        nextOffset += parentheticalWordCount - 1;

                        bContainedParent = true;
                        continue;
                    }

                    // we should always reset the parentheticals or we run right on by them.
                    var code = (int) wordCodes[nextOffset];
                    // A number preceded by 5 or more spaces stops the merge. A section reference
                    // starting on the previous slot and running past the number is absorbed whole
                    // unless a SectionPuncLimit jargon follows it, in which case nothing is merged
                    // for this number. Without such a reference, the number alone is merged.
                    if (Provision.Encoder.IsNumber(code))
                    {
                        Location curLoc = new Location( LocationType.CAPS );
                        Provision.InitLocation( ref curLoc, sentIndex, nextOffset - 1, sentIndex, nextOffset,
                                                origPages );
                        if ((nextOffset != 0) && (5 <= sentence.GetSpacesCount(nextOffset - 1, nextOffset)))
                        {
                            bMerged = false;
                            break;
                        }
                        if (Provision.SectionReferences.Any(x => x.Location.Start.OffsetWord == curLoc.Start.OffsetWord && x.Location.End.OffsetWord > curLoc.End.OffsetWord)) //#5964, with #7988 exclusion
                        {
                            Element temlInstrunmentAttribute = Provision.SectionReferences.Find(x => x.Location.Start.OffsetWord == curLoc.Start.OffsetWord && x.Location.End.OffsetWord > curLoc.End.OffsetWord);
                            if (temlInstrunmentAttribute != null && Provision.JargonList.FindJargonTypeFrom(JargonTypes.SectionPuncLimit, temlInstrunmentAttribute.Location.End, 1) == null) //NOTA: the Section rule might have eaten you alive all the way to the end of the document.
                            {
                                Location.Expand(temlInstrunmentAttribute.Location);
                                crtBTLoc.Expand(temlInstrunmentAttribute.Location);
                                nextOffset += temlInstrunmentAttribute.GetWordCount();
                            }
                        }
                        else
                        {
                            Location.Expand(curLoc);
                            crtBTLoc.Expand(curLoc);
                        }
                        continue;
                    }
                    // Comma, period, semicolon, colon and dash grow only the cursor, and only when
                    // another word follows that is not an open parenthesis or bracket. Otherwise
                    // bMerged is cleared and the loop ends once this word's remaining checks
                    // finish.
                    if ((JargonConstants.CommaCode == code)
                        || (JargonConstants.PeriodCode == code)
                        || (JargonConstants.SemicolonCode == code)
                        || (JargonConstants.ColonCode == code)
                        || (JargonConstants.DashCode == code))
                    {
                        Location nextLoc = new Location( LocationType.CAPS );
                        Provision.InitLocation( ref nextLoc, sentIndex, nextOffset - 1, sentIndex, nextOffset,
                                                origPages );
                        var nextnextOffset = nextOffset + 1;
                        var codeAfter = -1;
                        if (nextnextOffset < wordCount)
                        {
                            codeAfter = (int) wordCodes[nextnextOffset];
                        }
                        if (-1 != codeAfter && JargonConstants.OpenParenCode != codeAfter &&
                            JargonConstants.OpenBracketCode != codeAfter)
                        {
                            crtBTLoc.Expand(nextLoc);
                            continue;
                        }
                        bMerged = false;
                    }
                    // An open parenthesis or bracket grows the cursor and is pushed; Location
                    // waits until the group closes.
                    if ((JargonConstants.OpenParenCode == code)
                        || (JargonConstants.OpenBracketCode == code))
                    {
                        Location curLoc = new Location(LocationType.CAPS);
                        Provision.InitLocation(ref curLoc, sentIndex, nextOffset - 1, sentIndex, nextOffset,
                                               origPages);
                        crtBTLoc.Expand(curLoc);
                        stackOfCodes.Push(code);
                        continue;
                    }

                    if ((JargonConstants.CloseParenCode == code)
                        || (JargonConstants.CloseBracketCode == code))
                    {
                        Location curLoc = new Location(LocationType.CAPS);
                        Provision.InitLocation(ref curLoc, sentIndex, nextOffset - 1, sentIndex, nextOffset,
                                               origPages);
                        // A close that matches an open pops it, and once nothing remains open
                        // Location grows to include the close. A close with nothing open stops the
                        // merge.
                        if (stackOfCodes.Count > 0)
                        {
                            crtBTLoc.Expand(curLoc);
                            stackOfCodes.Pop();
                            if (stackOfCodes.Count == 0)
                            {
                                Location.Expand(curLoc);
                            }
                            continue;
                        }
                        if (stackOfCodes.Count == 0)
                        {
                            bMerged = false;
                        }
                        continue;
                    }

                    // A SectionPuncLimit jargon found from the cursor's end grows only the cursor
                    // over its words.
                    Jargon jargon = Provision.JargonList.FindJargonTypeFrom(JargonTypes.SectionPuncLimit,
                                                    crtBTLoc.End, 1);
                    if (jargon != null)
                    {
                        var wordDistance = jargon.GetWordCount();
                        Location tempLoc = new Location( LocationType.CAPS );
                        Provision.InitLocation( ref tempLoc, sentIndex, nextOffset - 1, sentIndex,
                                                nextOffset + wordDistance - 1, origPages );
                        crtBTLoc.Expand(tempLoc);
                        nextOffset += wordDistance - 1;
                        continue;
                    }
                    // BuiltTermTrailingAddressWord and ClosePunctuation jargons found from the
                    // cursor's end grow both the cursor and the term over their word count.
                    jargon = Provision.JargonList.FindJargonTypeFrom(JargonTypes.BuiltTermTrailingAddressWord,
                                                    crtBTLoc.End, 1);
                    if (jargon != null)
                    {
                        var wordDistance = jargon.GetWordCount();
                        Location tempLoc = new Location( LocationType.CAPS );
                        Provision.InitLocation( ref tempLoc, sentIndex, nextOffset - 1, sentIndex,
                                                nextOffset + wordDistance - 1, origPages );
                        Location.Expand(tempLoc);
                        crtBTLoc.Expand(tempLoc);
                        nextOffset += wordDistance - 1;
                        continue;
                    }
                    jargon = Provision.JargonList.FindJargonTypeFrom(JargonTypes.ClosePunctuation,
                                                    crtBTLoc.End, 1);
                    if (jargon != null)
                    {
                        var wordDistance = jargon.GetWordCount();
                        Location tempLoc = new Location( LocationType.CAPS );
                        Provision.InitLocation( ref tempLoc, sentIndex, nextOffset - 1, sentIndex,
                                                nextOffset + wordDistance - 1, origPages );
                        Location.Expand(tempLoc);
                        crtBTLoc.Expand(tempLoc);
                        nextOffset += wordDistance - 1;
                        continue;
                    }
                    // Any word that none of the rules above accept ends the merge.
                    bMerged = false;
                }
                bMerged = false;
            }
            return (this);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public override bool GetCaseRefText(out String s)
        {
            // s stays empty unless the method returns true.
            s = string.Empty;

            // Terms whose location type is CITATION are never searched.
            if (Location.Type == LocationType.CITATION)
            {
                return( false );
            }

            int sentIndex = Location.Start.OffsetSentence;
            Sentence sentence = Provision.Sentences[sentIndex];
            int sentCount = sentence.GetWordCount();
            var rewindPtr = 0;
            var startOffset = Location.Start.OffsetWord;
            // For category E terms the scan starts at the end of the first category E jargon, by
            // type order, whose end lies past the term's start. rewindPtr is relative to the
            // term's start.
            if (Category == BuiltTermCategory.E)
            {
               foreach( var type in JargonType.BuiltTermCategoryEJargon )
               {
                   int wordOffset;
                   Jargon bunoJargon = Provision.JargonList.FindJargonTypeWithinLocation(Location, type, out wordOffset );
                    if((bunoJargon != null) && (bunoJargon.Location.End.OffsetWord > Location.Start.OffsetWord))
                    {
                        rewindPtr = bunoJargon.Location.End.OffsetWord - Location.Start.OffsetWord;
                        break;
                    }
                }
            }

            UIntArray innerCodeArray = new UIntArray();
            GetOriginalWordCodes(ref innerCodeArray);
            // lastComma and lastDigit start at -10 and firstNaM at 1000, values that no real
            // offset produces here. Because of firstNaM, a number can start the reference only
            // right after a comma.
            int lastComma = -10;
            int lastDigit = -10;
            int firstNaM = 1000;
            var wordCount = GetWordCount();
            bool bStarted = false;
            for (; rewindPtr < wordCount; ++rewindPtr)
            {
                // Before a start is found, reaching relative index sentCount - 1 returns false.
                if (!bStarted && (rewindPtr == (sentCount - 1)))
                {
                    return (false);
                }
                
                int code = (int) innerCodeArray[ rewindPtr ];
                // A comma before the start records firstNaM. A comma after the start ends the
                // reference at that comma.
                if (JargonConstants.CommaCode == code)
                {
                    if (!bStarted)
                    {
                        firstNaM = rewindPtr;
                    }
                    else
                    {
                        lastComma = rewindPtr + startOffset;
                        break;
                    }
                }

                // A number directly after that first comma starts the reference; lastDigit holds
                // its offset in the sentence.
                if (Provision.Encoder.IsNumber(code) && ((rewindPtr - firstNaM) == 1))
                {
                    lastDigit = rewindPtr + startOffset;
                    bStarted = true;
                    continue;
                }
                if (!bStarted)
                {
                    continue;
                }

                // The last-word check comes before the parenthesis check, so a term ending in '('
                // ends the reference one past it. Example: codes 'X , 12 Y (' with start offset 3
                // give lastDigit 5 and lastComma 4 + 3 + 1 = 8.
                if (rewindPtr == (wordCount - 1)) // we are the last one
                {
                    lastComma = rewindPtr + startOffset + 1;
                    break;
                }

                if ( JargonConstants.OpenParenCode == code)
                {
                    lastComma = rewindPtr + startOffset;
                    break;
                }
            }
            // Fails when no start or end was recorded, or when either lies past the sentence's
            // word count.
            if (-10 == lastDigit || -10 == lastComma || lastDigit > sentCount || lastComma > sentCount)
            {
                return (false);
            }

            Location temploc = new Location(LocationType.CAPS);
            // lastComma is clamped to the sentence's last word-code index before the text location
            // is built.
            if (lastComma > sentence.WordCodes.GetUpperBound())
            {
                lastComma = sentence.WordCodes.GetUpperBound();
            }

            // The reference text is read from a temporary MainElement spanning lastDigit to
            // lastComma in the term's sentence.
            Provision.InitLocation(ref temploc, sentIndex, lastDigit, sentIndex, lastComma);
            MainElement tempelement = new MainElement();
            tempelement.Location = temploc;
            tempelement.Provision = Provision;
            tempelement.SetAttribute(DocumentRoot.Document);
            s= tempelement.GetElementText();
            return (true);
        }
        /// <summary>
        /// merges to Law firm possibilities.
        /// </summary>
        /// <returns></returns>
        public BuiltTerm MergeLawsLeft()
        {
            // Extends the term to the left over numbers and over CatANumberWord, ResistanceWord,
            // State, MonthName or BuiltTermTrailingAddressWord jargons found before its start. It
            // stops at the first word that is none of these.
            int sentIndex = Location.Start.OffsetSentence;
            Sentence sentence = Provision.Sentences[sentIndex];
            int origPage = -1;
            if (Provision.IsEmbeddedAfterPageBreak())
            {
                origPage = Location.Start.OffsetPage;
            }
            UIntArray wordCodes = sentence.OriginalWordCodes;

            int i = Location.Start.OffsetWord;
            var bFound = true;
            for (; (i > -1) && bFound; i--)
            {
                var currCode = (int)wordCodes[i];
                Point BeforeWord = Location.Start;
                // The scan begins at the term's own start offset; a number at index i grows
                // Location by the slot from i - 1 to i.
                if(Provision.Encoder.IsNumber(currCode))
                {
                    Location temploc = new Location(LocationType.CAPS);
                    Provision.InitLocation(ref temploc, sentIndex, i - 1, sentIndex, i, origPage);
                    Location.Expand(temploc);
                    continue;
                }
                // Each lookup uses the current start, which moves as Location grows, and passes a
                // limit argument of 1. The first type found in this order is used.
                Jargon thisJargon = Provision.JargonList.FindJargonTypeBefore(JargonTypes.CatANumberWord, BeforeWord, 1);
                if(thisJargon == null)
                {
                    thisJargon = Provision.JargonList.FindJargonTypeBefore(JargonTypes.ResistanceWord, BeforeWord, 1);
                }
                if(thisJargon == null )
                {
                    thisJargon = Provision.JargonList.FindJargonTypeBefore(JargonTypes.State, BeforeWord, 1);
                }
                if(thisJargon == null)
                {
                    thisJargon = Provision.JargonList.FindJargonTypeBefore(JargonTypes.MonthName, BeforeWord, 1);
                }
                if(thisJargon == null)
                {
                    thisJargon = Provision.JargonList.FindJargonTypeBefore(JargonTypes.BuiltTermTrailingAddressWord, BeforeWord, 1);
                }
                if (thisJargon == null)
                {
                    break;
                }
                // A found jargon grows Location by its word count ending at i, and i steps back
                // over it; the loop's own decrement covers the last word, hence the - 1.
                var jargonWidth = thisJargon.GetWordCount();
                Location addToThis = new Location(LocationType.CAPS);
                Provision.InitLocation(ref addToThis, sentIndex, i - jargonWidth, sentIndex, i, origPage);
                Location.Expand(addToThis);
                i -= (jargonWidth - 1);
            }
            return(this);
        }

        /// <summary>
        /// Three steps can widen the term over section references and trailing-address text.
        /// bMergedLeft is only ever set to true, never reset, so the caller's initial value
        /// survives when nothing changes.
        /// </summary>
        public BuiltTerm FixLawReferencess(ref bool bMergedLeft)
        {
            CrossReferenceList WorkingRefs = Provision.SectionReferences;
            JargonList WorkingJargons = Provision.JargonList;
            MainElementList WorkingParens = Provision.ParentheticalTerms;

            // A section reference found from the term's end, in the same sentence and at word
            // distance 1, extends the end; this also sets bMergedLeft.
            Point EndPosition = Location.End;
            SectionReference WatchDog = (SectionReference)WorkingRefs.FindElementFrom(EndPosition);
            if(WatchDog != null)
            {
                if(EndPosition.OffsetSentence == WatchDog.Location.End.OffsetSentence)
                {
                    if( GetWordDistance(WatchDog.StartPoint) == 1)
                    {
                        Location.End.CopyFrom(WatchDog.Location.End);
                        bMergedLeft = true;
                    }
                }
            }
            // When a Section jargon lies at word distance 1 before the term, each section
            // reference that starts before the term and ends exactly at its end in the same
            // sentence moves the start to its own start.
            Jargon BackJargon = WorkingJargons.FindJargonTypeBefore(JargonTypes.Section, Location.Start);
            if(BackJargon != null )
            {
                if(1 == BackJargon.GetWordDistance(Location.Start))
                {
                    foreach( SectionReference WatchDog2 in WorkingRefs )
                    {
                        if(WatchDog2.StartPoint < Location.Start)
                        {
                            if (WatchDog2.Location.End == Location.End)
                            {
                                if (WatchDog2.StartPoint.OffsetSentence == Location.End.OffsetSentence)
                                {
                                    Location.Start.CopyFrom(WatchDog2.StartPoint);
                                    bMergedLeft = true;
                                }
                            }
                        }
                    }
                }
            }
            // For the first parenthetical term whose location reports
            // OverlappedOnLeftSide(Location), a copy of this term is started at the
            // parenthetical's start and trimmed by ReduceWordsOfLocationLeft. The copy's location
            // is adopted only if it holds a trailing-address word or phrase, and the method
            // returns after that first parenthetical either way.
            foreach( MainElement WatchDog3 in WorkingParens )
            {
                Location SchmucklabtoLetGoOf = WatchDog3.Location;
                if(SchmucklabtoLetGoOf.OverlappedOnLeftSide(Location))
                {
                    MainElement LabtoSell = new MainElement((MainElement)this);
                    LabtoSell.Location.Start.CopyFrom(SchmucklabtoLetGoOf.Start);
                    Provision.ReduceWordsOfLocationLeft(LabtoSell.Location);
                    bool VeryBadReview = WorkingJargons.ContainsJargonTypeWithinLocation
                        (LabtoSell.Location, JargonTypes.BuiltTermTrailingAddressWord);
                    if( !VeryBadReview)
                    {
                        VeryBadReview = WorkingJargons.ContainsJargonTypeWithinLocation
                            (LabtoSell.Location, JargonTypes.BuiltTermTrailingAddressPhrase);
                    }
                    if(VeryBadReview)
                    {
                        Location = LabtoSell.Location;
                    }
                    LabtoSell = null;
                    return this;
                }
            }
            return this;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public bool IsPartOfSubTitle()
        {
            // True when the provision is itself a header subtitle, or the term lies within the
            // provision's subtitle.
            if ((Provision.IsHeaderSubTitle)
                || ((Provision.SubTitle != null)
                    && Location.ContainedIn(Provision.SubTitle.Location)))
            {
                return (true);
            }
            return (false);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public bool IsPartOfInstrumentTitle()
        {
            // True only when an enclosing instrument has a title and the term lies within that
            // title's location.
            StorageSourceElement ancestor = Provision.GetAncestor(SourceElementType.INSTRUMENT);
            if ((ancestor != null) &&
                (ancestor.Title != null) &&
                (Location.ContainedIn(ancestor.Title.Location)))
            {
                return (true);
            }
            return (false);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="builtTermJargon"></param>
        /// <returns></returns>
        public bool IsJargonAndNonCBWOnly(Jargon builtTermJargon)
        {
            // True when the term has more words than the jargon but the same number of
            // content-bearing words, so every extra word is non-content-bearing. Example: a 4-word
            // term with 2 content-bearing words and a 2-word jargon with 2 gives true.
            if ((GetWordCount() > builtTermJargon.GetWordCount()) &&
                (GetContentBearingWordCount() == builtTermJargon.GetContentBearingWordCount()))
            {
                return (true);
            }
            return (false);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="bancorJargon"></param>
        /// <returns></returns>
        public bool SplitCompanyAtBancorjargon(Jargon bancorJargon)
        {
            JargonList jargonList = Provision.JargonList;
            Jargon jargon = null;
            var bSplitCompany = true;
            UIntArray originalCodeArray = new UIntArray();

            // Returns false at once unless bancorJargon is a CatABancor inside the term that
            // touches neither edge.
            if ((bancorJargon == null) || (!bancorJargon.Location.ContainedIn(Location)) || (bancorJargon.Location.Start == Location.Start) ||
                (bancorJargon.Location.End == Location.End) || (!bancorJargon.HasType(JargonTypes.CatABancor)))
            {
                return (false);
            }

            // #1236 trying to prevent the BT to be cut insinde the bank of (e.g: US Bank of Columbia) 

            jargon = jargonList.FindUpToWordDistance (bancorJargon, 1, JargonTypes.CatAPreposition);
            // An 'of' preposition found within word distance 1 of the jargon, compared ignoring
            // case, keeps the company whole.
            if ((jargon != null) && (StringUtil.IsSameIgnoreCase(jargon.GetElementText(), "of")))
            {
                return (false);
            }

            // index + 1 is the jargon's end offset relative to the term's start, and the loop runs
            // from there to the word before the term's last. Example: term start 10, jargon end 12
            // and six codes check relative offsets 2, 3 and 4.
            var index = bancorJargon.Location.End.OffsetWord - (Location.Start.OffsetWord + 1);
            GetOriginalWordCodes(ref originalCodeArray);
            for (var i = index + 1; i <= originalCodeArray.GetUpperBound() - 1; i++)
            {
                UInt32 code = originalCodeArray[i];
                var caps = ElementAttributes.GetWordCaps(Provision.Encoder.Decode((int) code));
                // The result is true only when one of those words is neither InitialCaps nor
                // NoCaps; if all are InitialCaps or NoCaps the result is false.
                if ((ElementCapsType.InitialCaps != caps) && (ElementCapsType.NoCaps != caps))
                {
                    bSplitCompany = false;
                    break;
                }
            }
            return (!bSplitCompany);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public int GetLawFirmLineBreak()
        {
            // Returns the word offset of the first line break, from start + 1 up to the end
            // offset, for which the span from the term's start to the break holds a CatBTerm and
            // is category B or a single word. Returns -1 when no break qualifies or the sentence
            // has none.
            var dwReturnValue = -1;
            var locBT = new BuiltTerm();
            var startWord = Location.Start.OffsetWord;
            var endWord = Location.End.OffsetWord;
            var startSent = Location.Start.OffsetSentence;

            Sentence sent = Provision.Sentences[startSent];
            JargonList jargList = Provision.JargonList;
            UIntArray lineBreaks = sent.LineBreaks;
            if (!lineBreaks.IsEmpty())
            {
                for (var index1 = startWord + 1; index1 <= endWord; index1++)
                {
                    if (lineBreaks.Contains((uint) index1))
                    {
                        var insideBreak = index1;
                        Location loc = new Location( LocationType.UNKNOWN_ELEMENT );
                        Provision.InitLocation( ref loc, startSent, startWord, startSent, insideBreak );
                        locBT = new BuiltTerm();
                        locBT.Location = loc;
                        locBT.Provision = Provision;
                        // Each candidate span is a temporary BuiltTerm sharing this Provision, so
                        // the category B test runs on the shorter span. Example: start 2, end 6
                        // and a break at 4 test the span from 2 to 4.
                        if(
                            jargList.ContainsJargonTypeWithinLocation(
                                loc, JargonTypes.CatBTerm))
                        {
                            if (locBT.IsBuiltTermCategoryB() || (1 == locBT.GetWordCount()))
                            {
                                dwReturnValue = index1;
                                break;
                            }
                        }
                    }
                }
            }
            locBT = null;
            return (dwReturnValue);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sText"></param>
        public void WriteToLog(string sText)
        {
            WriteToLog(sText, false);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sText"></param>
        /// <param name="bWriteType"></param>
        public void WriteToLog(string sText, bool bWriteType)
        {
            // All logging here is skipped when the stage log was off when this object was
            // constructed.
            if (!m_isStageLogged)
            {
                return;
            }

            Logger.Logger.LogStageFormat(LogStage.BuiltTerm, "{0}'{1}'", sText, GetElementText());
            if (bWriteType)
            {
                var typeString = string.Empty;

                // The second line carries m_type's name, or n/a when the type is Unknown.
                if (BuiltTermType.Unknown != m_type)
                    typeString = m_type.ToString();
                else
                    typeString = "n/a";
                Logger.Logger.LogStageFormat(LogStage.BuiltTerm, "BT category: {0}",
                                      typeString);
            }
            return;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public string BuiltTermCategoryToString()
        {
            string returnType;
            // UNKNOWN and any value outside A to F both give "Unknown Category".
            switch (Category)
            {
                case BuiltTermCategory.A:
                    returnType = "Category A";
                    break;
                case BuiltTermCategory.B:
                    returnType = "Category B";
                    break;
                case BuiltTermCategory.C:
                    returnType = "Category C";
                    break;
                case BuiltTermCategory.D:
                    returnType = "Category D";
                    break;
                case BuiltTermCategory.E:
                    returnType = "Category E";
                    break;
                case BuiltTermCategory.F:
                    returnType = "Category F";
                    break;
                default:
                    returnType = "Unknown Category";
                    break;
            }
            return (returnType);
        }

        /// <summary>
        ///  Implicit conversion operators
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return (base.ToString());
        }

        #region private

        /// <summary>
        /// 
        /// </summary>
        void Init()
        {
            // Defaults used by the parameterless constructor: the location is marked BUILT_TERM,
            // and category and type start as unknown.
            Location.Type = LocationType.BUILT_TERM;
            m_category = BuiltTermCategory.UNKNOWN;
            m_type = BuiltTermType.Unknown;
            m_isStageLogged = Logger.Logger.IsStageLogged(LogStage.BuiltTerm);
            InitConfigurableVars();
        }

        /// <summary>
        /// 
        /// </summary>
        void InitConfigurableVars()
        {
            // Overwrites the field initializers with configured values. Every constructor reaches
            // this, so the literal defaults never survive construction.
            Configuration.Configuration config = Configuration.Configuration.Instance;
            m_maxWordsToLawFirmJargon =
                config.DocumentAnalysis_MaxWordsToAuthoringLawFirmIdentifyingJargon;
            m_maxWordsToAuthoringLawyer = config.DocumentAnalysis_MaxWordsToAuthoringLawyerIdentifyingFlexEl;
            m_maxProvisionsBackward = config.DocumentAnalysis_MaxProvisionsBackward;
            m_maxNoticeProvisionLength = config.DocumentAnalysis_MaxNoticeProvisionLength;
            m_minIfToProvisionLength = config.DocumentAnalysis_MinIfToProvisionLength;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="firstBreak"></param>
        /// <param name="origPage"></param>
        /// <param name="list"></param>
        void SplitCodeArrayFirstPart(int firstBreak, int origPage, BuiltTermList list)
        {
            // Builds the first part from the term's start for firstBreak words, then trims
            // trailing punctuation and some stop words before accepting it.
            var origSentIndex = Location.Start.OffsetSentence;
            var origWordBegin = Location.Start.OffsetWord;

            var firstSplit = new BuiltTerm();
            Location loc = new Location(LocationType.CAPS);
            Provision.InitLocation(ref loc, origSentIndex, origWordBegin, origSentIndex,
                                   origWordBegin + firstBreak, origPage);
            firstSplit.Location = loc;
            firstSplit.Provision = Provision;

            UIntArray codeArray = new UIntArray();
            firstSplit.GetOriginalWordCodes(ref codeArray);

            var bracketOrParenCaps = ElementCapsType.UnknownCaps;
            // Walks back from index firstBreak - 1. Commas, semicolons, special mid characters and
            // special begin characters are skipped, as are stop words whose caps are neither
            // NoCaps nor InitialCaps; the first other word ends the walk.
            var nStopWordIndex = firstBreak;
            WordEncoder encoder = Jargons.Instance.WordEncoder;
            while (true)
            {
                --nStopWordIndex;
                // Caps are read only for indices above 0; at index 0 the value from the previous
                // step is reused.
                if (nStopWordIndex > 0)
                    bracketOrParenCaps =
                        ElementAttributes.GetWordCaps(encoder.Decode((int)codeArray[nStopWordIndex]));
                if (nStopWordIndex < 0)
                    break;
                if (encoder.IsStopWord((int) codeArray[nStopWordIndex])
                    && (ElementCapsType.NoCaps != bracketOrParenCaps))
                {
                    if (ElementCapsType.InitialCaps != bracketOrParenCaps)
                    {
                        continue;
                    }
                }

                if ((JargonConstants.CommaCode != codeArray[nStopWordIndex])
                    && (JargonConstants.SemicolonCode != codeArray[nStopWordIndex])
                    && !encoder.IsSpecialMidChar((int) codeArray[nStopWordIndex])
                    && !encoder.IsSpecialBeginChar((int) codeArray[nStopWordIndex]))
                {
                    break;
                }
            }
            // After the increment, nStopWordIndex is one past the last kept word, so firstBreak -
            // nStopWordIndex words come off the right. Example: codes 'X Y ,' with firstBreak 3
            // skip the comma at 2, stop at Y, and trim 1 word.
            nStopWordIndex++; // put back into place after our futile search for a stop word break

            if(nStopWordIndex >= 0)
            {
                // The part is kept only if ReduceWordsOfLocationRight accepts the trim; it is then
                // added to list, given its attributes and registered in CapitalizedTerms.
                if (Provision.ReduceWordsOfLocationRight(firstSplit.Location, firstBreak - nStopWordIndex))
                {
                    list.Add(firstSplit);
                    firstSplit.SetAttribute(DocumentRoot.Document);
                    Provision.CapitalizedTerms.Add(firstSplit);
                }
                else
                {
                    firstSplit = null;
                }
            }
            else
            {
                firstSplit = null;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="firstBreak"></param>
        /// <param name="middleSize"></param>
        /// <param name="origPage"></param>
        /// <param name="origWordBegin"></param>
        /// <param name="origWordEnd"></param>
        /// <param name="list"></param>
        void SplitCodeArrayLastPart(int firstBreak, int middleSize, int origPage, int origWordBegin,
                                     int origWordEnd, BuiltTermList list)
        {
            // Builds the last part from the end of the middle to the original end, then trims
            // leading punctuation and some stop words before accepting it.
            int origSentIndex = Location.Start.OffsetSentence;
            var lastSplit = new BuiltTerm();
            Location loc = new Location(LocationType.CAPS);
            Provision.InitLocation(ref loc, origSentIndex,
                                   origWordBegin + firstBreak + middleSize, origSentIndex,
                                   origWordEnd, origPage);
            lastSplit.Location = loc;
            lastSplit.Provision = Provision;

            UIntArray codeArray = new UIntArray();
            lastSplit.GetOriginalWordCodes(ref codeArray);

            var bracketOrParenCaps = ElementCapsType.UnknownCaps;
            // Walks forward from index 0. Commas, semicolons, periods, special mid characters and
            // special end characters are skipped, as are stop words whose caps are neither NoCaps
            // nor InitialCaps. nStopWordIndex ends as the count of leading words to drop. Example:
            // codes ', Z W' drop 1 word.
            var nStopWordIndex = -1;
            WordEncoder encoder = Jargons.Instance.WordEncoder;
            while (true)
            {
                ++nStopWordIndex;
                if (nStopWordIndex <= codeArray.GetUpperBound())
                    bracketOrParenCaps =
                        ElementAttributes.GetWordCaps(encoder.Decode((int)codeArray[nStopWordIndex]));
                if (nStopWordIndex > codeArray.GetUpperBound())
                    break;
                if (encoder.IsStopWord((int) codeArray[nStopWordIndex])
                    && (ElementCapsType.NoCaps != bracketOrParenCaps))
                {
                    if (ElementCapsType.InitialCaps != bracketOrParenCaps)
                    {
                        continue;
                    }
                }

                // comma and semicolon must not be trapped as stop word chars.
                if ((JargonConstants.CommaCode != codeArray[nStopWordIndex])
                    && (JargonConstants.SemicolonCode != codeArray[nStopWordIndex])
                    && (JargonConstants.PeriodCode != codeArray[nStopWordIndex])
                    &&
                    (!encoder.IsSpecialMidChar((int) codeArray[nStopWordIndex])
                     && !encoder.IsSpecialEndChar((int)codeArray[nStopWordIndex])))
                {
                    break;
                }
            }

            // If every word was skipped, nStopWordIndex equals Count and the whole part is offered
            // for removal.
            if(nStopWordIndex <= codeArray.Count)
            {
                // As with the first part, the part is kept, given its attributes and registered in
                // CapitalizedTerms only when the left trim succeeds.
                if (Provision.ReduceWordsOfLocationLeft(lastSplit.Location, nStopWordIndex))
                {
                    list.Add(lastSplit);
                    lastSplit.SetAttribute(DocumentRoot.Document);
                    Provision.CapitalizedTerms.Add(lastSplit);
                }
                else
                {
                    lastSplit = null;
                }
            }
            else
            {
                lastSplit = null;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="buildJargonList"></param>
        /// <returns></returns>
        Jargon SelectBTJargonFromTheSameCategory(JargonList buildJargonList)
        {
            JargonList jargList = Provision.JargonList;
            Jargon childJargon = null;
            // Sorts buildJargonList by location, then tries categories A to F; the first category
            // shared by all the jargons chooses the selector. Each selector returns a jargon from
            // a non-empty list, so null means no category was shared.
            buildJargonList.SortByLocation();
            if (buildJargonList.AllJargonsOfCategory(BuiltTermCategory.A))
            {
                //#11816 Part I
                childJargon = GetProperJargonOfACategory(buildJargonList);
            }
            if ((childJargon == null) && buildJargonList.AllJargonsOfCategory(BuiltTermCategory.B))
            {
                childJargon = GetProperJargonOfBCategory(buildJargonList);
            }
            if ((childJargon == null) && buildJargonList.AllJargonsOfCategory(BuiltTermCategory.C))
            {
                childJargon = GetProperJargonOfCCategory(buildJargonList);
            }
            if ((childJargon == null) && buildJargonList.AllJargonsOfCategory(BuiltTermCategory.D))
            {
                //#11816 Part 1
                childJargon = GetProperJargonOfDCategory(buildJargonList);
            }
            if ((childJargon == null) && buildJargonList.AllJargonsOfCategory(BuiltTermCategory.E))
            {
                childJargon = GetProperJargonOfECategory(buildJargonList);
            }
            if ((childJargon == null) && buildJargonList.AllJargonsOfCategory(BuiltTermCategory.F))
            {
                childJargon = GetProperJargonOfFCategory(buildJargonList);
            }
            return (childJargon);
        }

        /// <summary>
        /// #11816 Part 1 : This function shouldn't Switch the types of the built terms based upon their order found in the built terms, but ALWAYS choose the
        /// FIRST JARGON, UNLESS that first jargon is DETERMINED to be a human NAME, and not a phone number, date, or (address) [HumanName] jargons, and
        /// the last Jargon is a COMPANY [CatACorpAbbrev]!!!,  if so, we switch to choose the latest
        ///   we could need to use it to determine document type, at some future point
        /// <param name="buildJargonList">The jargonList built from searching a BTs Location</param>
        /// <returns></returns>
        Jargon GetProperJargonOfACategory(JargonList buildJargonList)
        {
            // Chooses between the first and last category A jargons by location. The checks below
            // return in a fixed order: company then state, first not ending before last,
            // preposition, contraction, and finally the last jargon.
            JargonList jargList = Provision.JargonList;
            Jargon firstTerm = buildJargonList.Head;
            Jargon lastTerm = buildJargonList.Tail;
            int nIndex;

            // #11046 
            if( buildJargonList.Count <= 3)
            {
                // With at most three jargons, a first jargon that is a CatACorpAbbrev or
                // CatACompany together with a last jargon that is a State chooses the first.
                var bSplitNonNameCatATypes = firstTerm.HasType( JargonTypes.CatACorpAbbrev );
                if (!bSplitNonNameCatATypes)
                {
                    bSplitNonNameCatATypes = firstTerm.HasType(JargonTypes.CatACompany);
                }
                if( bSplitNonNameCatATypes && lastTerm.HasType( JargonTypes.State ) )
                {
                    if (m_isStageLogged)
                    {
                        StringBuilder strStageLogging = new StringBuilder();
                        strStageLogging.Append("All category A jargon, at most 3 jargons, ");
                        strStageLogging.Append("1st jargon is company or corp, last jargon is state,");
                        Logger.Logger.LogStageFormat(LogStage.BuiltTerm,
                                                     "{0} '{1}'", strStageLogging.ToString(),
                                                     firstTerm.GetElementText());
                    }
                    return (firstTerm);
                }
            }
            // #1156 once overlaping character, we should return both first and last term.
            if (firstTerm.Location.End >= lastTerm.Location.Start)
            {
                // When the first jargon's end is not before the last one's start, the last jargon
                // decides.
                if (m_isStageLogged)
                {
                    StringBuilder strStageLogging = new StringBuilder();
                    strStageLogging.Append("All category A jargon, end of 1st jargon >= start of '");
                    strStageLogging.Append("last jargon, categorizing BT by last jargon:");
                    Logger.Logger.LogStageFormat(LogStage.BuiltTerm, "{0} '{1}'", strStageLogging.ToString(),
                                                 lastTerm.GetElementText());
                }
                return (lastTerm);
            }
            var testLoc = new Location(firstTerm.Location.End, lastTerm.Location.Start);
            // The preposition and contraction lookups cover the whole term's Location.
            Jargon prepJargon = jargList.FindJargonTypeWithinLocation(Location,
                                                                       JargonTypes.CatAPreposition, out nIndex);
            Jargon contractionJargon = jargList.FindJargonTypeWithinLocation(Location,
                                                                              JargonTypes.Contraction, out nIndex);
            // A preposition that starts where a CatABancor first jargon ends is ignored.
            if ((prepJargon != null) && firstTerm.HasType(JargonTypes.CatABancor)
                && (firstTerm.Location.End == prepJargon.Location.Start))
            {
                prepJargon = null;
            }

            // Place the state to the end, for those BTs which contains "and", so as to categorize it as company jargon.
            if ((prepJargon != null) && firstTerm.HasType(JargonTypes.CatAAddr) && (firstTerm.Location.End < prepJargon.Location.Start)
                && lastTerm.HasType(JargonTypes.BuiltTermTrailingAddressWord) && (lastTerm.Location.Start > prepJargon.Location.End)
                && Provision.ParentheticalTerms.ContainsElementWithin(prepJargon))
            {
                // Also ignored: a preposition inside a parenthetical term lying between a CatAAddr
                // first jargon and a trailing-address last jargon, so that the last jargon still
                // decides.
                int tIndex;
                var tTerm = Provision.ParentheticalTerms.FindLocationWithin(prepJargon.Location, out tIndex);
                if ((tTerm != null) && (firstTerm.Location.End <= tTerm.Location.Start)
                    && (lastTerm.Location.Start >= tTerm.Location.End))
                {
                    prepJargon = null;
                }
            }

            // Any remaining preposition makes the first jargon decide.
            if (prepJargon != null)
            {
                if (m_isStageLogged)
                {
                    StringBuilder strStageLogging = new StringBuilder();
                    strStageLogging.Append("All category A jargon, found preposition jargon, ");
                    strStageLogging.Append("categorizing BT by first jargon:");
                    Logger.Logger.LogStageFormat(LogStage.BuiltTerm, "{0} '{1}'", strStageLogging.ToString(),
                                                 firstTerm.GetElementText());
                }
                return (firstTerm);
            }
            // A CatACorporation and CatAThird first jargon joined through a contraction jargon to
            // a CatACorporation trailing-address last jargon, with both abutting the contraction
            // exactly, also chooses the first.
            if ((contractionJargon != null) && firstTerm.HasType(JargonTypes.CatACorporation)
                && firstTerm.HasType(JargonTypes.CatAThird) && lastTerm.HasType(JargonTypes.CatACorporation)
                && lastTerm.HasType(JargonTypes.BuiltTermTrailingAddressWord) && (firstTerm.Location.End == contractionJargon.Location.Start)
                && (lastTerm.Location.Start == contractionJargon.Location.End))
            {
                StringBuilder strStageLogging = new StringBuilder();
                strStageLogging.Append("All category A jargon");
                strStageLogging.Append("categorizing BT by first jargon:");
                if (m_isStageLogged)
                {
                    Logger.Logger.LogStageFormat(LogStage.BuiltTerm, "{0} '{1}'", strStageLogging.ToString(),
                                                 firstTerm.GetElementText());
                }
                return (firstTerm);
            }
            if (m_isStageLogged)
            {
                StringBuilder strStageLogging = new StringBuilder();
                strStageLogging.Append("All category A jargon, NO preposition jargon found, ");
                strStageLogging.Append("categorizing BT by last jargon:");
                Logger.Logger.LogStageFormat(LogStage.BuiltTerm, "{0} '{1}'", strStageLogging.ToString(),
                                             lastTerm.GetElementText());
            }
            // Default: the last category A jargon decides.
            return (lastTerm);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="buildJargonList"></param>
        /// <returns></returns>
        Jargon GetProperJargonOfBCategory(JargonList buildJargonList)
        {
            Jargon returnJargon = null;
            Jargon listJargon = null;
            Jargon powerJargon = null;
            // Compares each jargon's primary type through GetJargonType rather than HasType,
            // keeping the last CatBListTerm and the last CatBTerm in list order.
            foreach (Jargon jargon in buildJargonList)
            {
                if (jargon.GetJargonType() == JargonTypes.CatBListTerm)
                {
                    listJargon = jargon;
                }
                if (jargon.GetJargonType() == JargonTypes.CatBTerm)
                {
                    powerJargon = jargon;
                }
            }

            // The CatBTerm wins only when both jargons exist and either the list jargon's
            // ContainsWord test succeeds for ',', 'and' or '&' against it, or the term has over 3
            // content-bearing words. Otherwise the first jargon decides.
            if ((listJargon != null) && (powerJargon != null)
                &&
                (listJargon.ContainsWord(",", powerJargon) || listJargon.ContainsWord("and", powerJargon)
                 ||
                 (listJargon.ContainsWord("&", powerJargon) || (GetContentBearingWordCount() > 3))))
            {
                returnJargon = powerJargon;
            }
            else
            {
                returnJargon = buildJargonList.Head;
            }

            if (m_isStageLogged)
            {
                Logger.Logger.LogStageFormat(LogStage.BuiltTerm,
                                             "All category B jargon, categorizing BT by jargon: '{0}'",
                                             returnJargon.GetElementText());
            }
            return (returnJargon);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="buildJargonList"></param>
        /// <returns></returns>
        public Jargon GetProperJargonOfCCategory(JargonList buildJargonList)
        {
            // The last jargon decides for an all-category-C list. Since this method is public, it
            // uses whatever order the caller's list has.
            Jargon returnJargon = buildJargonList.Tail;
            if (m_isStageLogged)
            {
                Logger.Logger.LogStageFormat(LogStage.BuiltTerm,
                                             "All category C jargon, categorizing BT by last jargon: '{0}'",
                                             returnJargon.ToString());
            }
            return (returnJargon);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="buildJargonList"></param>
        /// <returns></returns>
        Jargon GetProperJargonOfDCategory(JargonList buildJargonList)
        {
            // The head is the leftmost jargon here, because SelectBTJargonFromTheSameCategory
            // sorted the list first; the same holds for categories E and F below.
            Jargon returnJargon = buildJargonList.Head;
            if (m_isStageLogged)
            {
                Logger.Logger.LogStageFormat(LogStage.BuiltTerm,
                                             "All category D jargon, categorizing BT by first jargon: '{0}'",
                                             returnJargon.ToString());
            }
            return (returnJargon);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="buildJargonList"></param>
        /// <returns></returns>
        Jargon GetProperJargonOfECategory(JargonList buildJargonList)
        {
            Jargon returnJargon = buildJargonList.Head;
            if (m_isStageLogged)
            {
                Logger.Logger.LogStageFormat(LogStage.BuiltTerm,
                                             "All category E jargon, categorizing BT by first jargon: '{0}'",
                                             returnJargon.ToString());
            }
            return (returnJargon);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="buildJargonList"></param>
        /// <returns></returns>
        Jargon GetProperJargonOfFCategory(JargonList buildJargonList)
        {
            Jargon returnJargon = buildJargonList.Head;
            if (m_isStageLogged)
            {
                Logger.Logger.LogStageFormat(LogStage.BuiltTerm,
                                             "All category F jargon, categorizing BT by first jargon: '{0}'",
                                             returnJargon.ToString());
            }
            return (returnJargon);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="buildJargonList"></param>
        /// <param name="catAJargonList"></param>
        /// <returns></returns>
        Jargon SelectBTJargonFromMultiCategories(JargonList buildJargonList, JargonList catAJargonList)
        {
            JargonList jargList = Provision.JargonList;
            Jargon childJargon = null;
            // Fallback order when categories mix: the first E jargon, the first F jargon, the
            // category A choice (only with more than one category A jargon), the first D, the
            // first C, and finally the list's head. The same-category step sorted the list, so
            // 'first' means leftmost.
            childJargon = GetJargonEFromMultiCategories(buildJargonList);
            if (childJargon == null)
            {
                childJargon = GetJargonFFromMultiCategories(buildJargonList);
            }
            if ((childJargon == null) && (1 < catAJargonList.Count))
            {
                childJargon = GetJargonAFromMultiCategories(jargList, catAJargonList);
            }
            if (childJargon == null)
            {
                childJargon = GetJargonDFromMultiCategories(buildJargonList);
            }
            if (childJargon == null)
            {
                childJargon = GetJargonCFromMultiCategories(buildJargonList);
            }
            if (childJargon == null)
            {
                if (m_isStageLogged)
                {
                    StringBuilder strStageLogging = new StringBuilder();
                    strStageLogging.Append("Multiple category jargons, no cat E, F, A, D, C jargons found, ");
                    strStageLogging.Append("categorizing BT by first cat B jargon:");
                    Logger.Logger.LogStageFormat(LogStage.BuiltTerm, "{0} '{1}'", strStageLogging.ToString(),
                                                 buildJargonList.Head.GetElementText());
                }
                // When no preferred category is found, the head of the list decides, whatever its
                // category.
                childJargon = buildJargonList.Head;
            }
            return (childJargon);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="buildJargonList"></param>
        /// <returns></returns>
        Jargon GetJargonEFromMultiCategories(JargonList buildJargonList)
        {
            Jargon tmpJargon = null;
            var bFound = false;
            foreach (Jargon jargon in buildJargonList)
            {
                if (bFound)
                {
                    break;
                }

                foreach (var type in JargonType.BuiltTermCategoryEJargon)
                {
                    // Any category E jargon qualifies except one whose text is exactly 'V.'; the
                    // ordinal comparison means 'v.' is not excluded. The method returns at the
                    // first match.
                    if (jargon.HasType(type) && (0 != String.CompareOrdinal(jargon.GetElementText(), "V.")))
                    {
                        tmpJargon = jargon;
                        if (m_isStageLogged)
                        {
                            StringBuilder strStageLogging = new StringBuilder();
                            strStageLogging
                                .Append("Multiple category jargons, categorizing BT by first ");
                            strStageLogging.Append("cat E jargon:");
                            Logger.Logger.LogStageFormat(LogStage.BuiltTerm,
                                                         "{0} '{1}'", strStageLogging.ToString(),
                                                         tmpJargon.GetElementText());
                        }
                        return( tmpJargon );
                    }
                }
            }
            return (tmpJargon);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="buildJargonList"></param>
        /// <returns></returns>
        Jargon GetJargonFFromMultiCategories(JargonList buildJargonList)
        {
            Jargon tmpJargon = null;
            var bFound = false;
            // Returns the first jargon that carries any category F type, or null when there is
            // none.
            foreach (Jargon jargon in buildJargonList)
            {
                if (bFound)
                {
                    break;
                }

                foreach (var type in JargonType.BuiltTermCategoryFJargon)
                {
                    if (jargon.HasType(type))
                    {
                        tmpJargon = jargon;
                        if (m_isStageLogged)
                        {
                            StringBuilder strStageLogging = new StringBuilder();
                            strStageLogging.Append("Multiple category jargons, no cat E jargons found, ");
                            strStageLogging.Append("categorizing BT by first cat F jargon:");
                            Logger.Logger.LogStageFormat(LogStage.BuiltTerm,
                                                         "{0} '{1}'", strStageLogging.ToString(),
                                                         tmpJargon.GetElementText());
                        }
                        bFound = true;
                        break;
                    }
                }
            }
            return (tmpJargon);
        }

        /// <summary>
        ///
        /// </summary>
        /// <param name="jargList"></param>
        /// <param name="catAJargonList"></param>
        /// <returns></returns>
        Jargon GetJargonAFromMultiCategories(JargonList jargList, JargonList catAJargonList)
        {
            Jargon tmpJargon = null;
            // Sorts the category A list, then applies the same overlap and preposition rules as
            // GetProperJargonOfACategory without its special cases. Its only caller passes a list
            // with more than one entry.
            catAJargonList.SortByLocation();
            int nIndex;
            Jargon firstTerm = catAJargonList.Head;
            Jargon lastTerm = catAJargonList.Tail;
            if (firstTerm.Location.End >= lastTerm.Location.Start)
            {
                if (m_isStageLogged)
                {
                    StringBuilder strStageLogging = new StringBuilder();
                    strStageLogging.Append(
                        "Multiple category jargons, no cat E, F jargons found, " +
                        "end of 1st cat A jargon >= start of last cat A, " +
                        "ategorizing BT by last cat A jargon:");
                    Logger.Logger.LogStageFormat(LogStage.BuiltTerm, "{0} '{1}'", strStageLogging.ToString(),
                                                 lastTerm.GetElementText());
                }
                tmpJargon = lastTerm;
            }
            else
            {
                var testLoc = new Location(firstTerm.Location.End, lastTerm.Location.Start);
                Jargon prepJargon = jargList.FindJargonTypeWithinLocation(Location,
                                                                           JargonTypes.CatAPreposition, out nIndex);
                if (prepJargon != null)
                {
                    if (m_isStageLogged)
                    {
                        StringBuilder strStageLogging = new StringBuilder();
                        strStageLogging.Append(
                            "Multiple category jargons, no cat E, F jargons found, " +
                            "BT contains preposition jargon, categorizing BT by first " +
                            "cat A jargon:");
                        Logger.Logger.LogStageFormat(LogStage.BuiltTerm, "{0} '{1}'", strStageLogging.ToString(),
                                                     firstTerm.GetElementText());
                    }
                    tmpJargon = firstTerm;
                }
                else
                {
                    if (m_isStageLogged)
                    {
                        StringBuilder strStageLogging = new StringBuilder();
                        strStageLogging.Append(
                            "Multiple category jargons, no cat E, F jargons found, " +
                            "BT contains NO preposition jargon, categorizing BT by last " +
                            "cat A jargon:");
                        Logger.Logger.LogStageFormat(LogStage.BuiltTerm, "{0} '{1}'", strStageLogging.ToString(),
                                                     lastTerm.GetElementText());
                    }
                    tmpJargon = lastTerm;
                }
            }
            return (tmpJargon);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="buildJargonList"></param>
        /// <returns></returns>
        Jargon GetJargonDFromMultiCategories(JargonList buildJargonList)
        {
            Jargon tmpJargon = null;
            var bFound = false;
            foreach (Jargon jargon in buildJargonList)
            {
                if (bFound)
                {
                    break;
                }
                // The D selection matches on the category D type set and takes the first such
                // jargon in the list.
                foreach (var type in JargonType.BuiltTermCategoryDJargon)
                {
                    if (jargon.HasType(type))
                    {
                        tmpJargon = jargon;
                        if (m_isStageLogged)
                        {
                            StringBuilder strStageLogging = new StringBuilder();
                            strStageLogging.Append(
                                "Multiple category jargons, no cat E, F, A jargons found, " +
                                "categorizing BT by first cat D jargon:");
                            Logger.Logger.LogStageFormat(LogStage.BuiltTerm,
                                                         "{0} '{1}'", strStageLogging.ToString(),
                                                         tmpJargon.GetElementText());
                        }
                        bFound = true;
                        break;
                    }
                }
            }
            return (tmpJargon);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="buildJargonList"></param>
        /// <returns></returns>
        Jargon GetJargonCFromMultiCategories(JargonList buildJargonList)
        {
            Jargon tmpJargon = null;
            var bFound = false;
            // Returns the first jargon that carries any category C type, or null when there is
            // none.
            foreach (Jargon jargon in buildJargonList)
            {
                if (bFound)
                {
                    break;
                }

                foreach (var type in JargonType.BuiltTermCategoryCJargon)
                {
                    if (jargon.HasType(type))
                    {
                        tmpJargon = jargon;
                        if (m_isStageLogged)
                        {
                            StringBuilder strStageLogging = new StringBuilder();
                            strStageLogging.Append(
                                "Multiple category jargons, no cat E, F, A, D jargons found, " +
                                "categorizing BT by last cat C jargon:");
                            Logger.Logger.LogStageFormat(LogStage.BuiltTerm,
                                                         "{0} '{1}'", strStageLogging.ToString(),
                                                         tmpJargon.GetElementText());
                        }
                        bFound = true;
                        break;
                    }
                }
            }
            return (tmpJargon);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="aStopWord"></param>
        /// <param name="nStopIndex"></param>
        /// <returns></returns>
        bool IsValidCompanySplitStopword(String aStopWord, int nStopIndex)
        {
            // A stop word is valid for splitting unless a ResistanceWord jargon is reported for
            // its one-word slot or, for 'of' only, a CatABancor jargon is found within word
            // distance -1 of it.
            var bStopword = false;
            var sentIndex = Location.Start.OffsetSentence;
            var sEndIndex = Location.End.OffsetSentence;
            var startWord = Location.Start.OffsetWord;
            Jargon idontknowCptal = null;
            int indexHmm;
            JargonList jargList = Provision.JargonList;
            // The slot runs from the stop word's offset to one past it, with the term's start and
            // end sentences as its sentence bounds.
            Location temploc = new Location(LocationType.UNKNOWN_ELEMENT);
            Provision.InitLocation(ref temploc, sentIndex, startWord + nStopIndex, sEndIndex,
                                   startWord + nStopIndex + 1);
            idontknowCptal = jargList.FindJargonTypeWithoutLocation(
                temploc, JargonTypes.ResistanceWord, out indexHmm);
            if(idontknowCptal == null && String.CompareOrdinal(aStopWord, "of") == 0)
            {
                Element stuff = new Element();
                stuff.Provision = Provision;
                stuff.Location.CopyFrom(temploc);
                idontknowCptal = jargList.FindUpToWordDistance(stuff, -1, JargonTypes.CatABancor);
                stuff = null;
            }
            if (idontknowCptal == null)
            {
                bStopword = true;
            }
            return (bStopword);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="tempList"></param>
        void MatchValidCompaniesInTerm(BuiltTermList tempList)
        {
            BuiltTerm FirstElement, lastElement;
            var bKeefirst = false;
            var bKeelast = false;
            
            // Only a split into exactly two parts is judged; otherwise this term is left as it is.
            if (tempList.Count == 2)
            {
                FirstElement = tempList.Head;
                lastElement = tempList.Tail;
                if (m_isStageLogged)
                {
                    Logger.Logger.LogStageFormat(LogStage.BuiltTerm,
                                                 "SplitCompanyAtStopWord() attempting split into '{0}' AND '{1}'",
                                                 FirstElement.GetElementText(), lastElement.GetElementText());
                }
                try
                {
                    // see if we split at 's', if so, this is bad, chuck that split
                    // as we have new attach 2 times of data with our member.
                    UIntArray tempArray;
                    // Looks at the first part's last stemmed word. A stop word there leads to an
                    // InitLocation call on the first part's location with an end one word earlier,
                    // and any exception in this block is caught and FirstElement is set to the
                    // list's head.
                    BuiltTerm tempTerm = new BuiltTerm(FirstElement);
                    tempTerm.GetStemmedWordCodes(out tempArray);
                    var last = (int)tempArray[tempArray.Count - 1];
                    String compString = Provision.Encoder.Decode(last);
                    bool hasSuffix = Provision.Encoder.IsStopWord(last);
                    if (hasSuffix)
                    {
                        Location tempOp = FirstElement.Location;
                        Logger.Logger.LogStageFormat(LogStage.BuiltTerm, "split first element if it has stopword at end");
                        Provision.InitLocation(ref tempOp, FirstElement.Location.Start.OffsetSentence, FirstElement.Location.Start.OffsetWord,
                                              FirstElement.Location.End.OffsetSentence, FirstElement.Location.End.OffsetWord - 1);
                    }
                }
                catch
                {
                    // set it to the original text of the company
                    FirstElement = tempList.Head;
                }
                // A part counts as a keeper when it is a company name but does not coincide
                // exactly with a company jargon.
                var firstKee = Provision.JargonList.ContainsAnyTypeWithExactLocation(FirstElement.Location, JargonType.CompanyJargon);
                var lastKee = Provision.JargonList.ContainsAnyTypeWithExactLocation(lastElement.Location, JargonType.CompanyJargon);
                if (FirstElement.IsCompanyName() && !firstKee)
                {
                    bKeefirst = true;
                }
                if(lastElement.IsCompanyName() && !lastKee)
                {
                    bKeelast = true;
                }
                if (m_isStageLogged)
                {
                    Logger.Logger.LogStageFormat(LogStage.BuiltTerm,
                                                 "SplitCompanyAtStopWord()  bKeefirst: '{0}', bKeelast: '{1}",
                                                 bKeefirst.ToString(), bKeelast.ToString());
                }
                // If both parts are keepers, or neither is, nothing changes. If only the first is,
                // this term ends where the first part ends; if only the last is, this term starts
                // where the last part starts.
                if (bKeefirst == false || bKeelast == false) // split it
                {
                    if (bKeefirst)
                    {
                        Location.End.CopyFrom(FirstElement.Location.End);
                    }
                    else if (bKeelast)
                    {
                        Location.Start.CopyFrom(lastElement.Location.Start);
                    }
                }
            }
        }
        #endregion private
    }
}
