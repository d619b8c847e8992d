/*
 * Declares a disposable font used for character conversion, with font and size selection calls and
 * a group of SpEst calls that take tabs, indents, spaces and line breaks before SpEstGetDlmValue
 * returns an int.
 */
using System;

using Minerex.West.FileConverter.Configuration;

namespace Minerex.West.FileConverter.DpChar
{
	/// <summary>
	/// Font for character conversion.
	/// </summary>
	public interface IFont : System.IDisposable
	{
		char	ConvertToDpChar (char c, bool bWP);
		void	GetWpEquiv (byte bc, out byte bcWp, out byte bcSet);
		char	ConvertWPToDpChar (byte bc, byte bcSet);
		string	DpCharToSgm (SgmTag tagAllowed, char cDpChar);
		void	SetFont (int nCodePage, string sName);
		void	SetFontAscii (int nCodePage);
		void	SetFontSizeHps (int nSize);
		void	SetFontSizeTw (int nSize);
		void	SetFontWinCharSet (byte bcSetWin);
		void	SpEstInit (uint nTabWidth);
		void	SpEstNewPar ();
		void	SpEstSetLeftIndent (int nLeft, int nIndent);
		void	SpEstSetNoTabs (int nNoTabs);
		void	SpEstSetTab (int nTabStopNo, int nPos);
		void	SpEstAddSpace (bool bBold, bool bItalic);
		void	SpEstAddTab ();
		void	SpEstLineBreak ();
		int		SpEstGetDlmValue ();
	}
}
