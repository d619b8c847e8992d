using System;
using Minerex.West.FileConverter.Configuration;

namespace Minerex.West.FileConverter.DpChar
{
	/// <summary>
	/// Character converter of one conversion: turns WordPerfect (set, code) pairs or Unicode text
	/// chars of the current font into DpChars, and DpChars into SGM.
	/// </summary>
	public class DpFontWrapper : IDisposable
	{
		private readonly PAP		m_pap		= new PAP ();
		private readonly SgmTag		m_tagAllowed;
		private readonly bool		m_bConvert;
		private readonly bool		m_bWP;
		private string				m_sFontName	= "";

		public DpFontWrapper (bool bConvert, SgmTag tagAllowed) : this (bConvert, tagAllowed, false)
		{
		}

		/// <param name="bConvert">false: chars pass unconverted.</param>
		/// <param name="bWP">true: chars come already converted by ConvertWPToDpChar.</param>
		public DpFontWrapper (bool bConvert, SgmTag tagAllowed, bool bWP)
		{
			m_bConvert		= bConvert;
			m_tagAllowed	= tagAllowed;
			m_bWP			= bWP;
			m_pap.SetAsciiFont (0);
		}

		public string FontName
		{
			get { return m_sFontName; }
			set
			{
				m_sFontName	= value ?? "";
				if (m_sFontName == "")
					m_pap.SetAsciiFont (0);
				else
					m_pap.SetFontName (0, m_sFontName);
			}
		}

		/// <summary>The WP character set of the char being converted.</summary>
		public byte CurrentCharSet { get; set; }

		public char ConvertToDpChar (char c)
		{
			return m_bConvert && !m_bWP ? m_pap.ChSet.ConvertUnicode (c) : c;
		}

		/// <summary>Set 12 is the current font's own set; 0 is ASCII.</summary>
		public char ConvertWPToDpChar (char c, byte bcSet)
		{
			return m_bConvert ? m_pap.ChSet.ConvertSymbol ((byte)c, bcSet) : c;
		}

		public string DpCharToSgm (char c)
		{
			if (c >= DpChSetSupport.CHR_MULTIPLE_BASE)
				return DpChSetSupport.TranslateCodeIntoMult (c);
			switch (c)
			{
			case '\v':		return Tag ("eol", null);
			case '\t':		return Tag ("tab", "0");
			case '\x00a0':	return Tag ("hrdspace", null);
			}
			return Tag ("chr", ((int)c).ToString ());
		}

		// <name=value> for the plain SGM writer, <name attr="value"></name> for SGM v2.
		private string Tag (string sName, string sValue)
		{
			if (m_tagAllowed != null && m_tagAllowed.outFileType == Ffc.FfcUtilities.OutputFormatType.GdfCompliance)
				return "<" + sName + (sValue == null ? "" : "=" + sValue) + ">";
			return "<" + sName + (sValue == null ? "" : " attr=\"" + sValue + "\"") + "></" + sName + ">";
		}

		public virtual void Dispose ()
		{
		}
	}
}
