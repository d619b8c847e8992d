using System;
using System.IO;
using Minerex.West.FileConverter.DpChar;
using Minerex.West.Ffc.FfcUtilities;
using Minerex.West.FileConverter.Configuration;

namespace Minerex.West.FileConverter.GDFWriters
{
	/// <remarks>
	/// The GDF v2 Writer Implementation
	/// </remarks>
	public class GDFSGMv2Writer : GDFWriterSgmBase
	{
		/// <summary>
		/// Specific treatment of some character codes
		/// </summary>
		private const char EOLT_CODE = (char)5, TAB_PSEUDO_CODE = (char)6;

		#region Overriden methods
		public virtual void InitWriter(string theSgmFileName, SgmTag theSgmTag)
		{
			// Opens this writer's own stream and clears the map, so no positions are recorded
			// for this output.
			m_wrSgm = new StreamWriter(theSgmFileName);
			m_map = null;
			m_sgmTag = theSgmTag;
		}

		public virtual void InitWriter(string sSgmFileName, string sMapFileName, SgmTag sgmTag, bool bIsMapXY)
		{
			// The XY map is used instead of the plain map; m_map is not set on this path.
			if (bIsMapXY)
			{
				m_wrSgm = new StreamWriter(sSgmFileName);
				m_mapXY = new MapFileXY(sMapFileName, true);
				m_sgmTag = sgmTag;
			}
			else
				base.InitWriter(sSgmFileName, sMapFileName, sgmTag);
		}

		public override bool WriteTag(bool bIsOpen, string sTagName, string sValue)
		{
			if (bIsOpen)
			{
				if (sTagName.Equals("page"))	// No attribute: Closing tag implicit
					Writer.Write("<page></page>");
				else if (sValue == null)
					Writer.Write("<" + sTagName + ">");
				else if (sTagName.Equals("pg_num"))
				{
					Writer.Write("<" + sTagName + " attr=");

					// Assumption 1: attribute and extra information can happen to be swapped
					// => We need two index
					// Assumption 2: text and page attrs can both present:
					//	"pg_text header" option => <pg_num attr="11" header="100"><pg_num>
					// Assumption 3: header/footer information uniquely present with page type
					//	"pg header=" format used => <pg_num attr="pg" header="100"><pg_num>
					string sTest = sValue;
					// Trimmed first so leading blanks do not yield an empty first attribute.
					sTest = sTest.Trim();
					// The first word is the attribute value; without a space the whole string is
					// used, e.g. "pg header=100" gives "pg".
					int nIndexAttrContent = sTest.IndexOf(" ");
					if (nIndexAttrContent == -1)
						nIndexAttrContent = sTest.Length;
					string sAttrContent = sTest.Substring(0, nIndexAttrContent);
					Writer.Write("\"" + sAttrContent + "\"");	// Standard attribut value

					int nIndexHeader = sTest.IndexOf("header=");
					int nIndexFooter = sTest.IndexOf("footer=");
					// The header value ends just before "footer=" or at the end. For "11
					// header=100 footer=7" the header index is 3 and the footer index 14, giving
					// "100" and "7".
					nIndexAttrContent = (nIndexFooter>nIndexHeader) ? nIndexFooter-1 : sTest.Length;
					if (nIndexHeader > -1)
					{
						sAttrContent = sTest.Substring(nIndexHeader+7, nIndexAttrContent-(nIndexHeader+7));
						sAttrContent = sAttrContent.Trim();
						Writer.Write(" header=");
						Writer.Write("\"" + sAttrContent + "\"");
					}
					if (nIndexFooter > -1)
					{
						// A footer part before the header part ends just before "header=".
						nIndexAttrContent = (nIndexHeader>nIndexFooter) ? nIndexHeader-1 : sTest.Length;
						sAttrContent = sTest.Substring(nIndexFooter+7, nIndexAttrContent-(nIndexFooter+7));
						sAttrContent = sAttrContent.Trim();
						Writer.Write(" footer=");
						Writer.Write("\"" + sAttrContent + "\"");
					}

					Writer.Write(">");
					Writer.Write("</" + sTagName + ">");	// Mandatory closing tag with obsolete warnings
				}
				else
				{
					Writer.Write("<" + sTagName + " attr=");
					// The pg value is written unquoted; all other values are quoted.
					if (sTagName.Equals("pg"))
						Writer.Write(sValue + ">"); 
					else
						Writer.Write("\"" + sValue + "\">");

					// These tags enclose content and stay open; every other tag with a value is
					// closed at once.
					if ((!sTagName.Equals("anchn")) && (!sTagName.Equals("header")) && (!sTagName.Equals("footer")) &&
						(!sTagName.Equals("r")) && (!sTagName.Equals("fntext")) && (!sTagName.Equals("entext")) && (!sTagName.Equals("style")) &&
						(!sTagName.Equals("cell")))
						Writer.Write("</" + sTagName + ">");
				}
			}
			else
			{
				if (sTagName.Equals("page"))	// No attribute: closing tag implicit
					Writer.Write("<endpage></endpage>");	// Mandatory closing tag with obsolete warnings
				else if (sTagName.ToLower().Contains("nocount"))
					Writer.Write("</" + sTagName + "=" + sValue + ">");
				else
					Writer.Write("</" + sTagName + ">");
			}

			// Same line break rule as the base writer, so both formats break lines at identical
			// points.
			if (!bIsOpen && (sTagName.Equals("p") || sTagName.Equals("table"))
				|| sTagName.Equals("header") || sTagName.Equals("footer")
				|| sTagName.Equals("fntext") || sTagName.Equals("entext")
				|| (bIsOpen && sTagName.Equals("cell")))
				Writer.WriteLine();
			return true;
		}

		public override bool WriteChar(char c, int nPos)
		{
			// Pseudo code 5 becomes an eolt tag, or a space when that tag is off.
			if (c == EOLT_CODE)	//(Char)5
			{
				if (!m_sgmTag["eolt"])
					return IncCounter(WriteDpChar(' '), nPos);
				Writer.Write("<eolt></eolt>");	// Mandatory closing tag with obsolete warnings
				// The tag stands for exactly one source character, so it is counted once to keep
				// the map in step.
				return IncCounter(true, nPos);	// Special treatment, actually the <eolt/> tag is INSTEAD of the DP-ENL char
			}
			if (c == TAB_PSEUDO_CODE)	//(Char)6
			{
				if (!m_sgmTag["tab"])
					return IncCounter(WriteDpChar(' '), nPos);
				Writer.Write("<tab attr=\"0\"></tab>");	// Mandatory closing tag with obsolete warnings
				// Counted as a single character for the same reason as the eolt tag.
				return IncCounter(true, nPos);	// Special treatment, actually the TAB tag is INSTEAD of the DP-TAB char
			}
			return base.WriteChar(c, nPos);
		}

		protected override bool WriteDpChar(char theC)
		{
			// The sgml,xml v2 only allow printable ascii chars and white-space so many characters will be rejected from the file. Hence, this writing class is supposed to remove all the ordinal that are part of the DP but impossible to use inside v2 and thus avoiding navigation issues due to the generation of a file not valid from their begining.

			if ((theC == (char)(13)) ||
				(theC == (char)(31)) ||
				(theC == (char)(12)) ||
				(theC == (char)(14)))
			{
				return false;
			}
			else if (theC == (char)(30)) // Short hyphen used in cases
			{
				// Code 30 is written as an ordinary hyphen.
				theC = '-';
			}
			else if (theC < '\t')
			{
				// Codes below tab use the v2 chr element instead of the base "<chr=0>" form.
				Writer.Write("<chr attr=\"0\">");
				Writer.Write("</chr>");	// Mandatory closing tag with obsolete warnings
				return true;
			}
			return base.WriteDpChar(theC);
		}
		#endregion Overriden methods
	}
}
