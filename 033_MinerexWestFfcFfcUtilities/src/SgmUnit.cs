#region Using Directives

using System;
using System.Text;

#endregion

namespace Minerex.West.Ffc.FfcUtilities
{
    #region Using Directives

    #endregion

    /// <summary>
    ///     Summary description for SgmUnit, representing a unit of a SGML
    ///     document viewed from a word processing application;
    ///     An SGM unit is either a character (might be unicode) or
    ///     an SGML tag (or whole-document instruction)
    /// </summary>
    public class SgmUnit
    {
        private string myTag;
        private char myChar;
        /// <summary>
        /// Type decides which field is valid: Char for eChar units, Tag for eTag units.
        /// </summary>
        private ESgmUnitType myUnitType = ESgmUnitType.eChar;

        public SgmUnit(char theChar)
        {
            myUnitType = ESgmUnitType.eChar;
            myChar = theChar;
        }

        public SgmUnit(string theTag)
        {
            myUnitType = ESgmUnitType.eTag;
            myTag = theTag;
        }

        public ESgmUnitType Type
        {
            get { return myUnitType; }
        }

        public char Char
        {
            get { return myChar; }
        }

        public string Tag
        {
            get { return myTag; }
        }

        /// <summary>
        ///     Tells whether this sgm unit's notation should
        ///     allow extension of the field by shift-right arrow.
        ///     Used only for assessing, not revision!
        /// </summary>
        public bool IsThickTag
        {
            // Needs a tag unit; for a character unit myTag is null and this throws.
            get { return IsSpaceTag || myTag.StartsWith("chr ") || myTag.StartsWith("chr="); }
        }

        public void ParseTag(out string sTagName, out string sTagValue)
        {
            // Only the text between the first and second '=' is taken as the value; anything after
            // a second '=' is dropped.
            var strs = Tag.Split('=');
            sTagName = strs[0].Trim();
            if (strs.Length > 1)
            {
                sTagValue = strs[1].Trim();
            }
            else
            {
                sTagValue = "";
            }
        }

        /// <summary>
        /// Convert sgm unit to text for clean-text xml doc
        /// </summary>
        /// <param name="buffer">Buffer to append the text to.</param>
        public void Tag2Txt(StringBuilder buffer)
        {
            string sTagName;
            string sTagValue;
            ParseTag(out sTagName, out sTagValue);
            Tag2Txt(buffer, sTagName, sTagValue);
        }

        public void Tag2Txt(StringBuilder buffer, bool bStrict)
        {
            string sTagName;
            string sTagValue;
            ParseTag(out sTagName, out sTagValue);
            Tag2Txt(buffer, sTagName, sTagValue, bStrict);
        }

        public static void Tag2Txt(StringBuilder buffer, string sTagName, string sTagValue)
        {
            Tag2Txt(buffer, sTagName, sTagValue, false);
        }

        /// <summary>
        ///     Convert sgm unit to text for clean-text xml doc,
        ///     possibly strict, i.e. writing a hard space as a non-breaking space.
        /// </summary>
        public static void Tag2Txt(StringBuilder buffer, string sTagName, string sTagValue, bool bStrict)
        {
            switch (sTagName)
            {
                case "hrdspace":
                case "hrdspace /":
                    if (bStrict == false)
                    {
                        buffer.Append(' ');
                        break;
                    }
                    // The strict form writes U+00A0, a non-breaking space; the default writes an
                    // ordinary space.
                    buffer.Append('\x00a0');
                    break;
                case "chr":
                    // The value is a decimal character code; anything that does not parse as an
                    // int throws.
                    buffer.Append((char) int.Parse(sTagValue));
                    break;
                case "eol":
                case "eol /":
                case "eolt":
                case "eolt /":
                    // Line ends become a vertical tab rather than a newline.
                    buffer.Append('\v');
                    break;
                // Only the bare "tab" name matches here; ParseTag trims the name, so "tab=..."
                // also lands here, but "tab x" does not.
                case "tab":
                    buffer.Append('\t');
                    break;
            }
        }

        /// <summary>
        ///     Is this the start nocount tag, saying that I shouldn't count
        ///     the following text?  Say whether.
        /// </summary>
        public bool IsNocountStartTag
        {
            get { return myTag == "nocount"; }
        }

        /// <summary>
        ///     Is this the end nocount tag, saying that I should start counting
        ///     the following text?  Say whether, and if so, by how much to adjust.
        /// </summary>
        public bool IsNocountEndTag(out int theDelta)
        {
            var b = myTag.StartsWith("/nocount");
            if (b == false)
            {
                theDelta = 0;
            }
            else
            {
                // The value follows "/nocount", after an optional '='; for example "/nocount=3"
                // gives 3, and a missing number throws.
                var s = myTag.Substring(8);
                var iEqSign = s.IndexOf('=');
                if (iEqSign >= 0)
                {
                    s = s.Substring(iEqSign + 1);
                }
                theDelta = int.Parse(s);
            }
            return b;
        }

        /// <summary>
        ///     in the nature of IsNocountStartTag, let us mark the start of
        ///     a few additional sub-doc like "footnote", "header", etc, for
        ///     which we may want to do different comparison, e.g. ignore
        ///     original markup locations ("table of contents"), but track
        ///     character changes, or do nothing. Start tags for such subdocs
        ///     should be of the sort: <fntext sgmlpos="" startpos="">
        /// </summary>
        public bool IsSubdocStartTag
        {
            get
            {
                return myTag.StartsWith("fntext") || myTag.StartsWith("entext")
                       || myTag.StartsWith("header") || myTag.StartsWith("footer")
                       || myTag.StartsWith("annot");
            }
        }

        public bool IsSubdocEndTag
        {
            get
            {
                return myTag == ("/fntext") || myTag == ("/entext") || myTag == ("/header")
                       || myTag == ("/footer") || myTag == ("/annot");
            }
        }

        /// <summary>
        ///     Say whether this is a tag whose length is the text, and only
        ///     of that, which it represents.  This would be one of the
        ///     tab, eol, eolt and hrdspace tags.
        /// </summary>
        public bool IsSpaceTag
        {
            get
            {
                // Tags starting with "tab " or "tab=" count as space tags, while the other names
                // must match exactly.
                return myTag.StartsWith("tab ") || myTag.StartsWith("tab=") || myTag == "eol" || myTag == "eol /"
                       || myTag == "hrdspace" || myTag == "hrdspace /" || myTag == "eolt /" || myTag == "eolt";
            }
        }

        public override string  ToString()
        {
            var strBld = new StringBuilder();
            strBld.AppendFormat("{0}: ", myUnitType);
            if (myUnitType == ESgmUnitType.eChar)
            {
                strBld.Append(myChar);
            }
            else
            {
                strBld.Append(myTag);
            }
            return strBld.ToString();
        }
    }
}
