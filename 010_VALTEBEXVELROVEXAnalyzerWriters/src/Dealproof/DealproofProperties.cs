/*
 * Holds a fixed two-level catalog of flag categories and their types, keyed by short codes, and
 * serves it to the Dealproof writer. Each category key maps to a pair of a display title and a
 * dictionary from type code to type title. ConstructBaseFlagTree turns the catalog into an empty
 * DealProofDTO tree. GetItems pulls the item array from a deserialized category object chosen by
 * the same keys. The two title lookups read the catalog by category key alone or by category and
 * type key.
 */
using System;
using System.Collections.Generic;
using VALTEBEX.VELROVEX.Analyzer.Shared;
using VALTEBEX.VELROVEX.Analyzer.Configuration;
using VALTEBEX.VELROVEX.Analyzer.Writers.Dealproof.Domain;
using VALTEBEX.VELROVEX.Analyzer.Writers.Xsd.DealProof;

namespace VALTEBEX.VELROVEX.Analyzer.Writers.Dealproof
{
    public static class DealproofProperties
    {
        /// <summary>
        /// The pair's Key is the category title and its Value maps type codes to type titles. An
        /// empty title marks a code that gets no node in the tree. The "dbnc" spelling is picked
        /// once, when this static field is initialized, so later changes to the configuration flag
        /// are not reflected here.
        /// </summary>
        private static readonly AEReadOnlyDictionary<string, KeyValuePair<string, AEReadOnlyDictionary<string, string>>> _issues = new AEReadOnlyDictionary<string, KeyValuePair<string, AEReadOnlyDictionary<string, string>>> {
				{
					"customFlags",
					new KeyValuePair<string, AEReadOnlyDictionary<string, string>>
					(
						"Custom Flags",
						new AEReadOnlyDictionary<string, string> {
							{ "cust", string.Empty }
						}
					)
				},
				{
					"definedTerm",
					new KeyValuePair<string, AEReadOnlyDictionary<string, string>>
					(
						"Defined Term Discrepancies",
						new AEReadOnlyDictionary<string, string> {
							{ "dbnu", "Defined But Not Used" },
							{ "dmto", "Defined More Than Once" },
							{ "dtlm", "Defined Term Location Misstated" },
                            { "ooao", "Out Of Alphabetical Order In Definitions" },
							{ "unrd", "Undefined In External Document" },
							{ "undf", "Undefined" },
                            { "dbnc", Configuration.Configuration.Instance.UKMultyPartScheduleStyle ? "Defined But Not Capitalised" : "Defined But Not Capitalized" }
						}
					)
				},
				{
					"numeration",
					new KeyValuePair<string, AEReadOnlyDictionary<string, string>>
					(
						"Numeration",
						new AEReadOnlyDictionary<string, string> {
							{ "txtn", "Text/Number Mismatches" },
							{ "secn", "Document Numbering" },
							{ "incu", "Currency Text/Symbol Mismatches" }
						}
					)
				},
				{
					"punctuation",
					new KeyValuePair<string, AEReadOnlyDictionary<string, string>>
					(
						"Punctuation",
						new AEReadOnlyDictionary<string, string> {
							{ "puqm", "Unpaired Quotation Mark" },
							{ "puop", "Unpaired Open Parenthesis" },
							{ "puob", "Unpaired Open Bracket" },
							{ "pucp", "Unpaired Closing Parenthesis" },
							{ "pucb", "Unpaired Closing Bracket" }
						}
					)
				},
				{
					"phraseConformance",
					new KeyValuePair<string, AEReadOnlyDictionary<string, string>>
					(
						"Non-Conforming Phrases",
						new AEReadOnlyDictionary<string, string> {
							{ "phrs", string.Empty }
						}
					)
				},
				{
					"dateFlag",
					new KeyValuePair<string, AEReadOnlyDictionary<string, string>>
					(
						"Date Errors",
						new AEReadOnlyDictionary<string, string> {
							{ "id", "Invalid Dates" },
							{ "iw", "Incorrect Weekdays" },
							{ "ad", "Ambiguous Dates" }
						}
					)
				},
				{
					"crossReferencedSection",
					new KeyValuePair<string, AEReadOnlyDictionary<string, string>>
					(
						"Cross-Referenced Section Issues",
						new AEReadOnlyDictionary<string, string> {
							{ "icr", "Invalid Cross-References" },
							{ "ptcr", "Plain Text Cross-References" },
							{ "stm", "Section Title Mismatches" }
						}
					)
				},
				{
					"openIssues",
					new KeyValuePair<string, AEReadOnlyDictionary<string, string>>
					(
						"Open Issues",
						new AEReadOnlyDictionary<string, string>()
					)
				},
				{
					"signatureFlag",
					new KeyValuePair<string, AEReadOnlyDictionary<string, string>>
					(
						"Signature Block Inconsistencies",
						new AEReadOnlyDictionary<string, string>
						{
							{ "ukp", "Unidentified Key Parties" },
							{ "up", "Unrepresented Parties" }
						}
					)
				}
			};

        /// <summary>
        /// Builds a root named "Flags by Type" with one child per category and one grandchild per
        /// titled type, visited in the order the catalog enumerates. Categories without titled
        /// types, such as openIssues, still appear as childless nodes.
        /// </summary>
        public static DealProofDTO ConstructBaseFlagTree()
        {
            DealProofDTO baseTree = new DealProofDTO("Flags by Type");
            foreach (KeyValuePair<string, AEReadOnlyDictionary<string, string>> flagCategorySource in _issues.Values)
            {
                DealProofDTO flagCategory = new DealProofDTO(flagCategorySource.Key);
                foreach (KeyValuePair<string, string> flagTypeSource in flagCategorySource.Value)
                {
                    // "cust" and "phrs" have empty titles, so customFlags and phraseConformance
                    // end up as category nodes with no type children.
                    if (string.IsNullOrEmpty(flagTypeSource.Value))
                        continue;
                    DealProofDTO flagType = new DealProofDTO(flagTypeSource.Value);
                    flagCategory.Items.Add(flagType);
                }
                baseTree.Items.Add(flagCategory);
            }
            return baseTree;
        }

        /// <summary>
        /// The object must be the generated type that matches the key, or the cast throws
        /// InvalidCastException. Keys without a case return null, for example customFlags,
        /// crossReferencedSection, openIssues or an unknown key. A caller therefore has to handle a
        /// null result as well as a possibly null item array.
        /// </summary>
        public static item[] GetItems(string typeOfFlag, object flagCategory)
        {
            item[] itemList = null;
            switch (typeOfFlag)
            {
                case "definedTerm":
                    itemList = ((definedTerm)flagCategory).item;
                    break;
                case "numeration":
                    itemList = ((numeration)flagCategory).item;
                    break;
                case "punctuation":
                    itemList = ((punctuation)flagCategory).item;
                    break;
                case "phraseConformance":
                    itemList = ((phraseConformance)flagCategory).item;
                    break;
                case "dateFlag":
                    itemList = ((dateFlag)flagCategory).item;
                    break;
                case "signatureFlag":
                    itemList = ((signatureFlag)flagCategory).item;
                    break;
                default:
                    break;
            }
            return itemList;
        }

        /// <summary>
        /// Returns the category title, for example "dateFlag" gives "Date Errors", or null when the
        /// key is not in the catalog.
        /// </summary>
        public static string GetTitleForIssue(string issue)
        {
            if (!_issues.TryGetValue(issue, out var issueData))
                return null;
            return issueData.Key;
        }

        /// <summary>
        /// Needs both keys: ("dateFlag", "iw") gives "Incorrect Weekdays". An unknown type code
        /// leaves typeTitle at its default of null, and so does an unknown category.
        /// ("customFlags", "cust") returns an empty string rather than null, so callers that test
        /// only for null will see a blank title.
        /// </summary>
        public static string GetTitleForIssueType(string issueLevelOne, string issueLevelTwo)
        {
            if (_issues.TryGetValue(issueLevelOne, out var levelOne))
            {
                levelOne.Value.TryGetValue(issueLevelTwo, out var typeTitle);
                return typeTitle;
            }
            return null;
        }
    }
}
