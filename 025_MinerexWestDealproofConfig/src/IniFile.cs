/*
 * Binds one INI file path to reads and writes by section and key. Each call goes to the
 * private-profile functions with that stored path, and any exception is logged and rethrown.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using Minerex.West.Dealproof.Utilities;

namespace Minerex.West.Dealproof.Config
{
	/// <summary>
	/// Thin wrapper over the private-profile functions (managed, IniFileProfile.cs) for a single INI file path.
	/// </summary>
	public partial class IniFile
	{

		public IniFile( string sFullPath )
		{
			try
			{
				_sFullPath = sFullPath;
			}
			catch ( Exception ex )
			{
				DpUtil.LogException( ex );
				throw;
			}
		}
		public string GetValue( string section, string key )
		{
			// The value is read into a buffer of capacity 255, with an empty string passed as the
			// default. That default is what a missing section or key yields, never null.
			StringBuilder temp = new StringBuilder( 255 );
			try
			{
				GetPrivateProfileString( section, key, "", temp, 255, _sFullPath );
				return temp.ToString();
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
				WritePrivateProfileString( section, key, value, _sFullPath );
			}
			catch ( Exception ex )
			{
				DpUtil.LogException( ex );
				throw;
			}
		}
		private string _sFullPath;
	}
}
