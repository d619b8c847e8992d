using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Minerex.West.Dealproof.Config
{
	// Managed replacement of kernel32's GetPrivateProfileString/WritePrivateProfileString (absent here), same
	// signatures: sections and keys match case-insensitively, "key=value" lines, a missing file reads as empty,
	// written with CRLF line ends; a write that fails (e.g. a missing folder) returns 0.
	public partial class IniFile
	{
		private static int GetPrivateProfileString( string section, string key, string def, StringBuilder retVal, int size, string filePath )
		{
			var lines = File.Exists( filePath ) ? new List<string>( File.ReadAllLines( filePath ) ) : new List<string>();
			int i = FindKey( lines, section, key, out _ );
			string value = i < 0 ? def : lines[i].Substring( lines[i].IndexOf( '=' ) + 1 ).Trim();
			if ( value.Length > size - 1 )
				value = value.Substring( 0, size - 1 );
			retVal.Append( value );
			return value.Length;
		}

		private static int WritePrivateProfileString( string section, string key, string value, string filePath )
		{
			var lines = File.Exists( filePath ) ? new List<string>( File.ReadAllLines( filePath ) ) : new List<string>();
			int i = FindKey( lines, section, key, out int sectionEnd );
			if ( i >= 0 )
				lines[i] = key + "=" + value;
			else if ( sectionEnd >= 0 )
				lines.Insert( sectionEnd, key + "=" + value );
			else
				lines.AddRange( new[] { "[" + section + "]", key + "=" + value } );
			try { File.WriteAllText( filePath, string.Join( "\r\n", lines ) + "\r\n" ); }
			catch ( Exception e ) when ( e is IOException || e is UnauthorizedAccessException ) { return 0; }
			return 1;
		}

		// Line of the key in the section (-1 if none); sectionEnd: where a new key of the section goes (-1: no section).
		private static int FindKey( List<string> lines, string section, string key, out int sectionEnd )
		{
			sectionEnd = -1;
			bool inSection = false;
			for ( int i = 0; i < lines.Count; i++ )
			{
				string line = lines[i].Trim();
				if ( line.StartsWith( "[" ) && line.EndsWith( "]" ) )
				{
					inSection = string.Equals( line.Substring( 1, line.Length - 2 ).Trim(), section, StringComparison.OrdinalIgnoreCase );
					if ( inSection )
						sectionEnd = i + 1;
					continue;
				}
				if ( !inSection || line.Length == 0 || line[0] == ';' )
					continue;
				sectionEnd = i + 1;
				int eq = line.IndexOf( '=' );
				if ( eq > 0 && string.Equals( line.Substring( 0, eq ).Trim(), key, StringComparison.OrdinalIgnoreCase ) )
					return i;
			}
			return -1;
		}
	}
}
