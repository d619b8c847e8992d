using System;
using System.Collections.Generic;
using Minerex.West.Ffc.FfcUtilities;

namespace Minerex.West.FileConverter.WordPerfectConverter
{
   /// <summary>
   /// class to perform bookmarkactions on a doccells/ dochashes
   /// </summary>
   public class DocBookmarkAction : DocColor
   {
      /// <summary>
      /// variable to know if we have any bookmak action
      /// </summary>
      private bool m_bActive; // if we have any bookmak action.

      /// <summary>
      /// variable for bool to delete the Dpa
      /// </summary>
      private static bool s_bDeleteWatermark = false;
      
      /// <summary>
      /// the ending fc of watermark
      /// </summary>
      private static int s_WatermarkEndFc = 0;
      
      /// <summary>
      /// begining fc of the watermark
      /// </summary>
      private static int s_WatermarkBeginFc = 0;
         
      /// <summary>
      /// member to store the file name
      /// </summary>
      private string m_FileName = string.Empty ;

      /// <summary>
      /// instatntiating the dpalist class for storing the entries of the DPA
      /// </summary>
      private List<string> dpaList = new List<string>();
      
      /// <summary>
      /// To store the string to perform Bookmark operations
      /// </summary>
      private string m_String = string.Empty;
      
     
      /// <summary>
      /// Variable to store watermark enabled
      /// </summary>
      private static bool m_bWatermarkEnabled;

      /// <summary>
      /// Variable to store the DocList type
      /// </summary>
      private DocList m_BkmActList = new DocList();
     
      /// <summary>
      /// Instantiating the DocThide object
      /// </summary>
      private DocTHide m_HideTextDetector = new DocTHide();

 
      /// <summary>
      /// this function constructs bookmark action, accepts the set of strings.
      /// </summary>
      /// 
      /// /// <param name="Edit"></param>
#region <constructor>
      public DocBookmarkAction( DocEdit Edit ) : base( Edit )
      {
         m_bActive = false;
         InitData();
         InitDpaList();
      }
#endregion

      
      /// <summary>
      /// this function processes strings and execute them
      /// one by one, performing bookmark operations.
      /// </summary>
      public void ProcDpa()
      {
         // The watermark flag is read once here and then cleared, so a later run deletes it only
         // when it is enabled again.
         s_bDeleteWatermark = m_bWatermarkEnabled;
         s_WatermarkBeginFc = s_WatermarkEndFc = 0;
         m_bWatermarkEnabled = false;

         m_bActive = false;

         foreach( string str in this.dpaList )
         {
            m_String = str;
            ProcString() ;
         }

         Parser.GoTextBegin();
      
         // Bookmarks are only scanned when an action is active or the watermark is to be deleted.
         if( m_bActive || s_bDeleteWatermark )
         {
           
            ProcessBookmarks();
         }

         // If we should delete it, we did not know
         if( s_WatermarkBeginFc != 0 && s_WatermarkEndFc != 0)
            DeleteText( s_WatermarkBeginFc, s_WatermarkEndFc );
      }


      /// <summary>
      /// this method initializes the bookmark related data.
      /// </summary>
      private void InitData()
      {
         m_BkmActList.Clear();
      }

      /// <summary>
      /// this function nitializes the dpalist which contains 
      /// strings ale/lde
      /// </summary>
     private void InitDpaList()
      {
          if ( this.dpaList == null )
          {
              this.dpaList = new List<string>();
          }
          this.dpaList.Add( "El b c(-2,0,0)");
          this.dpaList.Add("Ee b t\"\"\n");
      }

      /// <summary>
      /// function to parse the current string into a bookmark action
      /// </summary>
      private void ProcString()
      {
         char[] Delm = new char[]{ '\t', ' ', ',', ')', '(', '"' };
         bool bRemove = false;
         bool bSetColor = false;
         bool bSetText = false;
         System.Drawing.Color Rgb = System.Drawing.Color.Empty;
         string newText = string.Empty ;

         // let's do simple thing and call split function.
         string[] Parsed = Minerex.West.Ffc.FfcUtilities.Str.GetWords( m_String, Delm );

         // first word its a name of the bookmark.
         string BkmPref = Parsed[0];
         // then you have stuff to do ...
         bool bFound_t = false;
         // Stops at "t"; words after it are not read as actions.
         for( int i = 1; i < Parsed.Length && ! bFound_t; i++ )
         {
            switch( Parsed[i] )
            {
            case "b":
            case "B":
               bRemove = true;
               break;
            case "c":
            case "C":
               bSetColor = true;
               // The words after "c" are read as red, green and blue.
               string[] rgbAct = Util.SubArray( Parsed, i+1, Parsed.Length - i - 1);
               Rgb = GetRgb( rgbAct );
               break;
            case "t":
            case "T":
               bSetText = true;
               newText = string.Empty;
               bFound_t = true;
               break;
            default:break;
            }
         }

         // we are done here.
         // let's construct BKMACTION.
         BKM_ACT bAct = new BKM_ACT( BkmPref, bRemove, bSetColor, Rgb, bSetText, newText );
         // One active action is enough to make ProcDpa scan the bookmarks.
         m_bActive |= bAct.IsActive ;
         m_BkmActList.AddTail( bAct );
      }

      /// <summary>
      /// 
      /// </summary>
      private void ProcessBookmarks()
      {
         for( ParseCode code = ParseCode.BEGIN; code != ParseCode.END; code = Parser.ReadNext() )
         {
            if( code == ParseCode.FNC )
            {
               DocFunction fnc = Parser.Fnc;
               string BkmName = null;

               // just read name for now.
               if( fnc.IsActive && ! m_HideTextDetector.IsHidden( fnc ) && fnc.IsBookmark() )
               {
                  if( ( BkmName = MakeBkmName( fnc ) ) != null )
                  {
                     if( s_bDeleteWatermark && BkmName == "sys_watermark" )
                     {
                        if( fnc.Flags.fRevertableStart )
                           s_WatermarkBeginFc = fnc.BeginFc;
                        else if( fnc.Flags.fRevertableEnd )
                           s_WatermarkEndFc = fnc.BeginFc + fnc.Size;
                     }
                     else if( m_bActive )
                     {
                        int Fc = fnc.BeginFc;
                        // A copy is passed so later parsing does not change the function being
                        // processed.
                        DocFunction xxx = new DocFunction( fnc );
                        ProcBookmark( BkmName, xxx);
                     }
                  }
               }
            } // if fnc
         }
         CommitColors();
      }
      
      
      /// <summary>
      /// 
      /// </summary>
      /// <param name="BkmName"></param>
      /// <param name="Fnc"></param>
      private void ProcBookmark( string BkmName, DocFunction Fnc )
      {
         Fnc.GetPrefIds();
         BKM_ACT Action = GetAction( BkmName );
         if( Action == null )
            return;
      
         // new 7th bit is enabled?
         bool twoBits = Fnc.Flags.fRevertableStart;
         bool rvrtEnd = Fnc.Flags.fRevertableEnd;
         // With neither revertable flag the bookmark is read by its last letter: "O" starts and
         // "C" ends, and that letter is cut from the name.
         bool newVersion = twoBits || rvrtEnd;
         bool bStart, bEnd;
         int Fc = Parser.BeginFc;
         if( newVersion )
         {
            bStart = twoBits;
            bEnd = rvrtEnd;
         }
         else
         {
            string Postfix = BkmName.Substring( BkmName.Length - 1, 1 );
            bStart = ( Postfix == "O" );
            bEnd	= ( Postfix == "C" );
            BkmName = BkmName.Substring( 0, BkmName.Length - 1 );
         }
         if( !bStart && !bEnd )
            return;
      
         AddColor( BkmName, Fc, newVersion, bStart, Action.Color, bStart ? Action.NewText : null );

         if( Action.IsToBeRemoved )
            m_Edit.DeleteFunction( Fnc );
      }

      
      /// <summary>
      /// 
      /// </summary>
      /// <param name="aParsed"></param>
      /// <returns></returns>
      private System.Drawing.Color GetRgb( string[] aParsed )
      {
         int r;
         // Values that do not parse become 0; fewer than three words past "c" causes an index
         // error.
         if( !Int32.TryParse( aParsed[0], out r ) )
            r = 0;
         int g;
         if( !Int32.TryParse( aParsed[1], out g ) )
            g = 0;
         int b;
         if( !Int32.TryParse( aParsed[2], out b ) )
            b = 0;

         // A red value of -2 returns the all-ones marker that keeps the existing colour.
         if( r == -2 )
            return System.Drawing.Color.FromArgb( unchecked((int) 0xFFFFFFFF )); // multiple colors
         
         return System.Drawing.Color.FromArgb( r, g, b );
      }
      
      /// <summary>
      /// 
      /// </summary>
      /// <param name="Str"></param>
      /// <returns></returns>
      private string MakeActionText( string Str)
      {
         MemoryDocStream memStream = new MemoryDocStream( "make str", Str.Length);
      
         bool bSlash = false;
         
         char c;
         foreach( char ch in Str )
         {
            c = ch;
            if ( ( c != '"' && c != '\\' ) || bSlash )
               memStream.Write( (ushort)c );
            // A backslash makes the next character literal; quotes and unescaped backslashes are
            // dropped.
            bSlash = (!bSlash && c == '\\');
         }
      
         return memStream.MakeResultString();
      }
      
      /// <summary>
      /// 
      /// </summary>
      /// <param name="BkmName"></param>
      /// <returns></returns>
      private BKM_ACT GetAction( string BkmName )
      {
         for( BKM_ACT act = (BKM_ACT)m_BkmActList.Head; act != null; act = (BKM_ACT) act.GetNext() )
            if( BkmName.StartsWith( act.BookmarkPrefix ) )
               return act;
         return null;
      }
   }
}
