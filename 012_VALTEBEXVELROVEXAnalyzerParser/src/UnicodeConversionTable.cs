/*
 * Builds a read-only lookup from integer character codes to replacement strings, filled once in
 * the static constructor and published through Table. Most entries reduce a code to one letter or
 * symbol, while others expand to several characters or to markup text, so a replacement can
 * lengthen the text. Codes not added, such as 247 or 275, have no entry.
 */
using System.Collections.Generic;
using VALTEBEX.VELROVEX.Analyzer.Jargon;
using VALTEBEX.VELROVEX.Analyzer.Shared;

namespace VALTEBEX.VELROVEX.Analyzer.Parser
{
	public static class UnicodeConversionTable
	{  
        /// <summary>
        /// Static readonly, so it can be assigned only inside the static constructor; callers see
        /// it only through the read-only interface type.
        /// </summary>
        public static readonly IAEReadOnlyDictionary<int, string> Table;

        static UnicodeConversionTable()
        {
            AEReadOnlyDictionary<int, string> aReadOnlyTable = new AEReadOnlyDictionary<int, string>();
            Dictionary<int, string> aTable = aReadOnlyTable;
        
            {
                // Dictionary.Add throws ArgumentException on a repeated key, and an exception here
                // fails the static constructor, so every later access to the type throws
                // TypeInitializationException; each key below must be new.
                aTable.Add(45, "-");
                aTable.Add(62, ">");
                aTable.Add(92, @"\");
                aTable.Add(128, "€");
                aTable.Add(132, "\"");
                aTable.Add(145, "'");
                aTable.Add(146, "'");
                aTable.Add(147, "\"");
                aTable.Add(150, "-");
                aTable.Add(151, "-");
                // Codes 153 and 174 both map to the three-character " tm", leading space included,
                // so the result is longer than the single code it replaces.
                aTable.Add(153, " tm");
                aTable.Add(161, "i");
                aTable.Add(163, "£");
                aTable.Add(167, "|");
                aTable.Add(173, "-");
                aTable.Add(182, "¶");
                aTable.Add(192, "A");
                aTable.Add(193, "A");
                aTable.Add(194, "A");
                aTable.Add(195, "A");
                aTable.Add(196, "A");
                aTable.Add(197, "A");
                aTable.Add(198, "A");
                aTable.Add(199, "C");
                aTable.Add(200, "E");
                aTable.Add(201, "E");
                aTable.Add(202, "E");
                aTable.Add(203, "E");
                aTable.Add(204, "I");
                aTable.Add(205, "I");
                aTable.Add(206, "I");
                aTable.Add(207, "I");
                aTable.Add(208, "D");
                aTable.Add(209, "N");
                aTable.Add(210, "O");
                aTable.Add(211, "O");
                aTable.Add(212, "O");
                aTable.Add(213, "O");
                aTable.Add(214, "O");
                aTable.Add(215, "x");
                aTable.Add(216, "O");
                aTable.Add(217, "U");
                aTable.Add(218, "U");
                aTable.Add(219, "U");
                aTable.Add(220, "U");
                aTable.Add(221, "Y");
                aTable.Add(222, "b");
                aTable.Add(223, "ß");
                aTable.Add(224, "a");
                aTable.Add(225, "a");
                aTable.Add(226, "a");
                aTable.Add(227, "a");
                aTable.Add(228, "a");
                aTable.Add(229, "a");
                aTable.Add(230, "a");
                aTable.Add(231, "c");
                aTable.Add(232, "e");
                aTable.Add(233, "e");
                aTable.Add(234, "e");
                aTable.Add(235, "e");
                aTable.Add(236, "i");
                aTable.Add(237, "i");
                aTable.Add(238, "i");
                aTable.Add(239, "i");
                aTable.Add(240, "d");
                aTable.Add(241, "n");
                aTable.Add(242, "o");
                aTable.Add(243, "o");
                aTable.Add(244, "o");
                aTable.Add(245, "o");
                aTable.Add(246, "o");
                aTable.Add(248, "o");
                aTable.Add(249, "u");
                aTable.Add(250, "u");
                aTable.Add(251, "u");
                aTable.Add(252, "u");
                aTable.Add(253, "v");
                aTable.Add(254, "p");
                aTable.Add(255, "v");
                aTable.Add(309, "\u0006");
                aTable.Add(310, ">"); // Added for NoCount1 Trie chars.
                aTable.Add(174, " tm");
                // 149 and every code from 256 to 271 map to the identical nocount markup string,
                // so all of them yield the same replacement.
                aTable.Add(149, "[<nocount attr=\"1\">]</nocount>");

                //U+0100 - U+01FF
                aTable.Add(256, "[<nocount attr=\"1\">]</nocount>");
                aTable.Add(257, "[<nocount attr=\"1\">]</nocount>");
                aTable.Add(258, "[<nocount attr=\"1\">]</nocount>");
                aTable.Add(259, "[<nocount attr=\"1\">]</nocount>");
                aTable.Add(260, "[<nocount attr=\"1\">]</nocount>");
                aTable.Add(261, "[<nocount attr=\"1\">]</nocount>");
                aTable.Add(262, "[<nocount attr=\"1\">]</nocount>");
                aTable.Add(263, "[<nocount attr=\"1\">]</nocount>");
                aTable.Add(264, "[<nocount attr=\"1\">]</nocount>");
                aTable.Add(265, "[<nocount attr=\"1\">]</nocount>");
                aTable.Add(266, "[<nocount attr=\"1\">]</nocount>");
                aTable.Add(267, "[<nocount attr=\"1\">]</nocount>");
                aTable.Add(268, "[<nocount attr=\"1\">]</nocount>");
                aTable.Add(269, "[<nocount attr=\"1\">]</nocount>");
                aTable.Add(270, "[<nocount attr=\"1\">]</nocount>");
                aTable.Add(271, "[<nocount attr=\"1\">]</nocount>");

                // 272 and 273 map to chr elements carrying a numeric attr, and 273's value also
                // ends with a space.
                aTable.Add(272, "<chr attr=\"272\"/>");

                //single quote
                aTable.Add(273, "<chr attr=\"149\"/> ");

                // These four codes map to curly quotation marks, unlike 145 to 147, which map to
                // straight quotes.
                aTable.Add(8220, "“");
                aTable.Add(8221, "”");
                aTable.Add(8216, "‘");
                aTable.Add(8217, "’");
            }

            // The static constructor runs once before Table is first used, and Table is set only
            // after all entries are added, so no reader sees a partly filled table.
            Table = aReadOnlyTable;                     // Donating Ownership.
        }

    }
	
}
