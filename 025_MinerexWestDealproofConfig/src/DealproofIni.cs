/*
 * Writes hyperlink and flag settings into dealprf.ini in the folder given by
 * ConfigParams.FolderPathData, and also offers plain string reads and writes on that file. Each
 * boolean property can only be set: its setter turns the value into "yes" or "no" and stores it
 * under a key that is an enum member's integer, in the "insert bookmarks" or "insert flags"
 * section. Every setter and accessor goes through the one IniFile that the constructor builds.
 * Marked ComVisible and derived from MarshalByRefObject, an instance can be driven through COM or
 * across application domains.
 */
using Minerex.West.Common.Utilities;
using Minerex.West.Dealproof.Utilities;
using System;
using System.Runtime.InteropServices;

namespace Minerex.West.Dealproof.Config
{
	#region ENUMS
	/// <summary>
	/// SetHyperlinkFlag writes member numbers as INI key names, so DefinedTerm is stored under key
	/// "1". Renumbering a member makes keys already in a file refer to a different flag.
	/// </summary>
	public enum EnumHyperlinkFlags
	{
		None = 0,
		DefinedTerm = 1,
		Numeration = 2,
		SecRef = 3,
		Punctuation = 4,
		Phrase = 5,
		AllOthers = 6
	}
	#endregion
	[ComVisible( true )]
	public class DealproofIni : MarshalByRefObject
	{
		#region HYPERLINKS
		public bool HyperlinkConformingPhrase
		{
			set
			{
				SetHyperlink( value, EnumLocationType.PHRASE );
			}
		}
		/// <summary>
		/// Flag that determines whether defined terms are to have a hyperlink generated
		/// </summary>
		public bool HyperlinkDefinedTerm
		{
			set
			{
				SetHyperlink( value, EnumLocationType.DEFTERM );
			}
		}
		/// <summary>
		/// Flag that determines whether definitions will have hyperlinks generated.
		/// </summary>
		public bool HyperlinkDefinition
		{
			set
			{
				SetHyperlink( value, EnumLocationType.DEFINITION );
			}
		}
		public bool HyperlinkOpenIssue
		{
			set
			{
				SetHyperlink( value, EnumLocationType.OPENISSUE );
			}
		}
		public bool HyperlinkRefCase
		{
			set
			{
				SetHyperlink( value, EnumLocationType.REFCASE );
			}
		}
		public bool HyperlinkRefDoc
		{
			set
			{
				SetHyperlink( value, EnumLocationType.REFDOC );
			}
		}
		public bool HyperlinkRefLaw
		{
			set
			{
				SetHyperlink( value, EnumLocationType.REFLAW );
			}
		}
		public bool HyperlinkRefSecondary
		{
			set
			{
				SetHyperlink( value, EnumLocationType.REFSECONDARY );
			}
		}
		public bool HyperlinkRefSection
		{
			set
			{
				SetHyperlink( value, EnumLocationType.REFSECTION );
			}
		}
		/// <summary>
		/// Flag that determines whether sections will have a hyperlink generated.
		/// </summary>
		public bool HyperlinkSection
		{
			set
			{
				SetHyperlink( value, EnumLocationType.SECTION );
			}
		}
		public bool HyperlinkUseHyperlinks
		{
			set
			{
				SetHyperlinkUseHyperlinks( value );
			}
		}
		#endregion
		#region HYPERLINK FLAGS
		public bool HyperlinkFlagDefinedTerm
		{
			set
			{
				SetHyperlinkFlag( value, EnumHyperlinkFlags.DefinedTerm );
			}
		}
		public bool HyperlinkFlagNumeration
		{
			set
			{
				// Numeration is recorded twice: under its flag number in "insert flags" and under
				// its location type in "insert bookmarks". Both entries get the same yes or no.
				SetHyperlinkFlag( value, EnumHyperlinkFlags.Numeration );
				SetHyperlink( value, EnumLocationType.NUMERATION );
			}
		}
		public bool HyperlinkFlagPhrase
		{
			set
			{
				SetHyperlink( value, EnumLocationType.NONCONFORMINGPHRASE);
			}
		}
		public bool HyperlinkFlagPunctuation
		{
			set
			{
				SetHyperlink( value, EnumLocationType.PUNCTUATION );
			}
		}
		#endregion

		#region CONSTRUCTOR
		public DealproofIni()
		{
			try
			{
				ConfigParams configParams = new ConfigParams();
				// The path is the data folder, a backslash and the file name. The IniFile
				// constructor only stores it, so a missing folder or file shows up only on the
				// first read or write.
				string iniFile = string.Concat( configParams.FolderPathData, @"\", "dealprf.ini" );
				_iniFile = new IniFile( iniFile );
			}
			catch ( Exception ex )
			{
				// The failure is logged and then rethrown unchanged, so callers still get the
				// original exception. GetValue and SetValue below handle errors the same way.
				DpUtil.LogException( ex );
				throw;
			}
		}
		#endregion

		#region PUBLIC FUNCTIONS

		public string GetValue( string section, string key )
		{
			try
			{
				return _iniFile.GetValue( section, key );
			}
			catch ( Exception ex )
			{
				DpUtil.LogException( ex );
				throw;
			}
		}
		public void SetValue( string section, string key, string value )
		{
			try
			{
				_iniFile.SetValue( section, key, value );
			}
			catch ( Exception ex )
			{
				DpUtil.LogException( ex );
				throw;
			}
		}
		#endregion

		#region PRIVATE FUNCTIONS
		/// <summary>
		/// Keys in "insert bookmarks" are the location type's integer written as text. Setting
		/// HyperlinkDefinedTerm to false writes that number's key with the value "no", overwriting
		/// any earlier entry.
		/// </summary>
		private void SetHyperlink( bool boolVal, EnumLocationType locationType )
		{
			int myType = (int)locationType;
			string value;

			if ( boolVal )
			{
				value = "yes";
			}
			else
			{
				value = "no";
			}

			_iniFile.SetValue( "insert bookmarks",
				myType.ToString(),
				value );
		}
		private void SetHyperlinkUseHyperlinks( bool boolVal )
		{
			string value;

			if ( boolVal )
			{
				value = "yes";
			}
			else
			{
				value = "no";
			}

			// Unlike the other bookmark entries, this master switch uses the fixed key name
			// "UseHyperlinks" rather than a number.
			_iniFile.SetValue( "insert bookmarks",
				"UseHyperlinks",
				value );
		}
		private void SetHyperlinkFlag( bool boolVal, EnumHyperlinkFlags flagType )
		{
			int myType = (int)flagType;
			string value;

			if ( boolVal )
			{
				value = "yes";
			}
			else
			{
				value = "no";
			}

			_iniFile.SetValue( "insert flags",
				myType.ToString(),
				value );
		}
		#endregion
		private IniFile _iniFile;
	}
}
