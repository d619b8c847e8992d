/*
 * Finds the product's install root once in the local-machine registry and builds the data, bin and
 * html folders beneath it. All of them return null when the root can't be found.
 */
using System;
using System.IO;
using Microsoft.Win32;

namespace Minerex.West.Dealproof.Config
{
	public class Dir
	{
	  public static string Data
		{
			get
			{
				return ( Root == null ) ? null : Path.Combine( Root, "data" );
			}
		}
		public static string Bin
		{
			get
			{
        return ( Root == null ) ? null : Path.Combine(Root, "bin");
			}
		}
		public static string Html
		{
			get
			{
				return ( Root == null ) ? null : Path.Combine( Root, "html" );
			}
		}

    public static string Root
    {
      get
      {
        if ( ourRootDir == null )
        {
          try
          {
            using ( RegistryKey rk = Registry.LocalMachine.OpenSubKey( "SOFTWARE\\Minerex West\\WELVOLIA\\dealproof" ) )
              if ( rk != null )
                ourRootDir = ( string ) rk.GetValue( "install location", "" );

            // The stored install location is cut back by two levels, so a value of X\Y\Z gives the
            // root X.
            if ( ourRootDir != null )
              ourRootDir = Path.GetDirectoryName( Path.GetDirectoryName( ourRootDir ) );
          }
          catch ( Exception )
          {
            // A failure leaves the cache null, as does a missing registry key, so the next access
            // to Root tries the registry again.
            ourRootDir = null;
            // Couldn't find the registry or the directory it references is invalid
          }
        }

        return ourRootDir;
      }
    }

    private static string ourRootDir;
	}

}
