using System;
using System.Drawing;
using Minerex.West.Ffc.FfcUtilities;


namespace Minerex.West.FileConverter.WordPerfectConverter
{
   /// <summary>
   /// class BKM_ACT
   /// </summary>
   public class BKM_ACT : DocCell
   {
      /// <summary>
      /// class member for holding Bookmark Prefix
      /// </summary>
      private string m_BkmPref;

      /// <summary>
      /// class member of type bool which holds whether we need to remove a function 
      /// </summary>
      private bool m_bRemove;

      /// <summary>
      /// bool variable to check whether we need to set color
      /// </summary>
      private bool m_bSetColor;

      /// <summary>
      /// class variable to hold color details
      /// </summary>
      private System.Drawing.Color m_Rgb;

      /// <summary>
      /// bool variable to check whether to set text
      /// </summary>
      private bool m_bSetText;

      /// <summary>
      /// class member to copy the new text
      /// </summary>
      private string m_NewText;

      /// <summary>
      /// Overwriting the base constructor 
      /// </summary>
      /// <param name="BkmPref"></param>
      /// <param name="bRemove"></param>
      /// <param name="bSetColor"></param>
      /// <param name="Rgb"></param>
      /// <param name="bSetText"></param>
      /// <param name="NewText"></param>
      public BKM_ACT( string BkmPref, bool bRemove, bool bSetColor, System.Drawing.Color Rgb, bool bSetText, string NewText )
      {
         m_NewText = NewText;
         m_BkmPref = BkmPref;
         m_bRemove = bRemove;
         m_bSetColor = bSetColor;
         m_Rgb = Rgb;
         m_bSetText = bSetText;
      }

      /// <summary>
      /// class memeber function to copy the other class member objects
      /// </summary>
      /// <param name="Other"></param>
      /// <returns></returns>
      public BKM_ACT CopyFrom( BKM_ACT Other )
      {
         m_NewText = null;
         m_BkmPref = Other.BookmarkPrefix;
         m_bRemove = Other.IsToBeRemoved;
         m_bSetColor = Other.IsColorToBeChanged;
         m_Rgb = Other.Color;
         m_bSetText = Other.IsTextToBeSet;
         m_NewText = Other.NewText;
         return this;
      }
      
      /// <summary>
      /// .net property behaviour for holding BookmarkPrefix
      /// </summary>
      public string BookmarkPrefix
      {
         get 
         {
            return m_BkmPref;
         }
         set 
         {
            m_BkmPref = value;
         }
      }

      /// <summary>
      /// .net property behaviour for holding IsToBeRemoved 
      /// </summary>
      public bool IsToBeRemoved
      {
         get 
         {
            return m_bRemove;
         }
         set 
         {
            m_bRemove = value;
         }
      }
      
      /// <summary>
      /// .net property behavour for IsColorToBeChanged
      /// </summary>
      public bool IsColorToBeChanged
      {
         get 
         {
            return m_bSetColor;
         }
         set 
         {
            m_bSetColor = value;
         }
      }
      
      /// <summary>
      /// .net property behoviour for holding Color
      /// </summary>
      public System.Drawing.Color Color
      {
         get 
         {
            return m_Rgb;
         }
         set 
         {
            m_Rgb = value;
         }
      }
      
      /// <summary>
      /// .net property behaviour for holding IsTextToBeSet
      /// </summary>
      public bool IsTextToBeSet
      {
         get 
         {
            return m_bSetText;
         }
         set 
         {
            m_bSetText = value;
         }
      }
      
      /// <summary>
      /// .net property behaviour for holding NewText
      /// </summary>
      public string NewText
      {
         get 
         {
            return m_NewText;
         }
         set 
         {
            m_NewText = value;
         }
      }

      /// <summary>
      /// .net property behaviour for holding IsActive.
      /// </summary>
      public bool IsActive
      {
         get 
         {
            // An action with none of remove, recolour or set-text does nothing, and ProcDpa skips
            // bookmark processing when no action is active.
            return m_bRemove || m_bSetColor || m_bSetText; 
         }
      }
   }

   /// <summary>
   /// class DocDpEdt
   /// </summary>
   public class DocDpEdt
   {
      /// <summary>
      /// position up to which the colors have been processed
      /// </summary>
      private int m_PrevFc;

      /// <summary>
      /// last color found while processing
      /// </summary>
      private System.Drawing.Color m_PrevRgb;

      /// <summary>
      /// docparser class object
      /// </summary>
      private DocParser m_Parser;

      /// <summary>
      /// docedit class object
      /// </summary>
      protected DocEdit m_Edit;

      /// <summary>
      /// .net property behaviour for holding m_parser 
      /// </summary>
      public DocParser Parser
      {
         get 
         {
            return m_Parser;
         }
         set 
         {
            m_Parser = value;
         }
      }

      /// <summary>
      /// An object for dochidetext class
      /// </summary>
      private DocTHide m_HideTextDetector = new DocTHide();

      /// <summary>
      /// Object for dochash
      /// </summary>
      protected DocHash m_BkmH = new DocHash();

      /// <summary>
      /// constructor to pass the edit object to produce parser object.
      /// </summary>
      /// <param name="edit"></param>
      public DocDpEdt( DocEdit edit )
      {
         m_Edit = edit;
         // The parser reads the same stream the editor changes, so offsets found by parsing can be
         // handed straight to the editor.
         m_Parser = new DocParser((GenericDocStream)edit.Stream);
         InitData();
      }

      /// <summary>
      /// clears the object.
      /// </summary>
      public void Dispose()
      {
         Clear();
      }

      /// <summary>
      /// this function read bookerms and construct hash. If hash does not need bookerms,
      /// it will construct just owner hash in that case.
      /// </summary>
      public void ReadBookmarks()
      {
         DocBookmark prevBkm = null;
         // Sizes the hash from the first header entry's use count before any bookmark is added.
         m_BkmH.SetExpectedElements( m_Parser.Header[0].UseCount );
      
         m_Parser.GoTextBegin();
         for ( ParseCode code = ParseCode.BEGIN; code != ParseCode.END; code = m_Parser.ReadNext() )
         {
            if( code == ParseCode.FNC )
            {
               DocFunction fnc = m_Parser.Fnc;
               string BkmName = null;
            
               if( fnc.IsActive && fnc.IsBookmark() )
               {
                  if( !string.IsNullOrEmpty( BkmName = MakeBkmName( fnc ) ) )
                  {
                     int Fc = m_Parser.BeginFc;
                     DocBookmark bkm = new DocBookmark( BkmName, Fc );
                     // If it is hash that can have bookmarks revertable, check it.
                     if( fnc.Flags.fRevertableEnd )
                     { 
                        // An end marker looks up the bookmark already stored under the same name
                        // and records its end offset there.
                        DocBookmark thisBkm = (DocBookmark)m_BkmH.Fetch( bkm );
                        if( thisBkm != prevBkm )
                           thisBkm.FcEnd = Fc;
                     }
                     // OK now add this bookmark.
                     if( bkm != prevBkm )
                        m_BkmH.AddTail( bkm);
                  }
               }
            }
         }
      }

      /// <summary>
      /// processes colors up to Fc.
      /// </summary>
      /// <param name="Fc"></param>
      /// <param name="bIgnoreBeginColor"></param>
      /// <param name="bRemove"></param>
      /// <param name="bRemoveNextColor"></param>
      /// <param name="rgbCountAllFnc"></param>
      /// <returns></returns>
      public System.Drawing.Color ProcessColor( int Fc, bool bIgnoreBeginColor, bool bRemove, bool bRemoveNextColor, ref System.Drawing.Color rgbCountAllFnc )
      {
         // With a non-empty rgbCountAllFnc the caller receives the last visible colour function
         // met, whether or not it was removed.
         System.Drawing.Color UnUsed = System.Drawing.Color.Empty;
         return ProcessColor( Fc, bIgnoreBeginColor, bRemove, bRemoveNextColor, ref rgbCountAllFnc, ref UnUsed );
      }
   
   
      /// <summary>
      /// processes colors up to Fc.
      /// </summary>
      /// <param name="Fc"></param>
      /// <param name="bIgnoreBeginColor"></param>
      /// <param name="bRemove"></param>
      /// <param name="bRemoveNextColor"></param>
      /// <returns></returns>
      public System.Drawing.Color ProcessColor( int Fc, bool bIgnoreBeginColor, bool bRemove, bool bRemoveNextColor )
      {
         System.Drawing.Color UnUsed = System.Drawing.Color.Empty;
         return ProcessColor( Fc, bIgnoreBeginColor, bRemove, bRemoveNextColor, ref UnUsed, ref UnUsed );
      }
   
      /// <summary>
      /// 
      /// </summary>
      /// <param name="Fc"></param>
      /// <param name="bIgnoreBeginColor"></param>
      /// <param name="bRemove"></param>
      /// <returns></returns>
      public System.Drawing.Color ProcessColor( int Fc, bool bIgnoreBeginColor, bool bRemove )
      {
         System.Drawing.Color UnUsed = System.Drawing.Color.Empty;
         return ProcessColor( Fc, bIgnoreBeginColor, bRemove, false, ref UnUsed, ref UnUsed);
      }
      
      /// <summary>
      /// 
      /// </summary>
      /// <param name="Fc"></param>
      /// <param name="bIgnoreBeginColor"></param>
      /// <returns></returns>
      public System.Drawing.Color ProcessColor( int Fc, bool bIgnoreBeginColor )
      {
         System.Drawing.Color UnUsed = System.Drawing.Color.Empty;
         return ProcessColor(Fc, bIgnoreBeginColor, false, false, ref UnUsed, ref UnUsed);
      }
   
      /// <summary>
      /// bool bIgnoreBeginColor = false;
      /// bool bRemove = false;
      /// bool bRemoveNextColor = false;
      /// </summary>
      /// <param name="Fc"></param>
      /// <returns></returns>
      public System.Drawing.Color ProcessColor( int Fc )
      {
         System.Drawing.Color UnUsed = System.Drawing.Color.Empty;
         return ProcessColor( Fc, false, false, false, ref UnUsed, ref UnUsed);
      }
   
      /// <summary>
      /// 
      /// </summary>
      /// <param name="Fc"></param>
      /// <param name="bIgnoreBeginColor"></param>
      /// <param name="bRemove"></param>
      /// <param name="bRemoveNextColor"></param>
      /// <param name="rgbCountAllFnc"></param>
      /// <param name="nextColor"></param>
      /// <returns></returns>
      public System.Drawing.Color ProcessColor( int Fc, bool bIgnoreBeginColor, bool bRemove, bool bRemoveNextColor, ref System.Drawing.Color rgbCountAllFnc, ref System.Drawing.Color nextColor )
      {
         GenericDocStream Stream = m_Parser.Stream;
      
         // The read position is saved and restored at the end, so callers keep their place in the
         // stream.
         int CurPos = Stream.CurrentOffset;
      
         // Scanning resumes from m_PrevFc, so successive calls must use rising Fc values; a lower
         // Fc only repositions the stream and returns the last colour.
         Stream.SetReadOffset( m_PrevFc );
      
         int beginFc = m_PrevFc;
      
         // A non-empty rgbCountAllFnc asks for counting; it starts from the last known colour so a
         // region with no colour codes still reports one.
         if( !rgbCountAllFnc.IsEmpty )
            rgbCountAllFnc = m_PrevRgb;
      
         ParseCode code = ParseCode.BEGIN;
         for( ; code != ParseCode.END && m_PrevFc < Fc; code = m_Parser.ReadNext( false, true ), m_PrevFc = m_Parser.BeginFc )
         {
            if( code == ParseCode.FNC )
            {
               DocFunction fnc = m_Parser.Fnc;
               bool hide = m_HideTextDetector.IsHidden( fnc );
               if( !hide && fnc.IsColor() )  
               { 
                  bool bIgnored = false;
                  bool bRemoved = false;
                  // When asked to ignore the begin colour, only a colour code sitting exactly at
                  // the start is skipped; beginFc moves past it so a following code at the new
                  // start is also skipped.
                  if( bIgnoreBeginColor && beginFc == m_PrevFc )
                  {
                     bIgnored = true;
                     beginFc += fnc.Size;
                  }
                  if( !bIgnored)
                  {
                     m_PrevRgb = fnc.GetRgbColor();
                     if( bRemove )
                     {
                        m_Edit.DeleteFunction( fnc );
                        bRemoved = true;
                     }
                  }

                  // count start (record what was last if exist)
                  if( !rgbCountAllFnc.IsEmpty )
                  {
                     rgbCountAllFnc = fnc.GetRgbColor();
                  }
               }
               else if( hide && m_PrevFc == beginFc )
               {
                  // we did not priint, but know that this function should be ignored.
                  beginFc += fnc.Size;
               }
            }
         } 
      
         // Looking ahead is only possible when Fc was reached before the end of the text.
         if( code != ParseCode.END )
         {
            // calculate the color for the next region and delete the functions.
            if(	bRemoveNextColor || !nextColor.IsEmpty )
            {
               // The look-ahead parses past Fc and changes the hide level; it is saved so the next
               // call starts from the state at Fc.
               ushort tmpHideLevel = m_HideTextDetector.HideLevel; // save hide level.
               System.Drawing.Color NextRgb = System.Drawing.Color.Empty;
               for(	; code != ParseCode.END; code = m_Parser.ReadNext( false, true ) )
               {
                  if( code == ParseCode.FNC )
                  {
                     DocFunction fnc = m_Parser.Fnc;
                     if( !m_HideTextDetector.IsHidden( fnc ) )
                     {
                        // The look-ahead stops at the first visible non-colour function or visible
                        // character, so only colour codes directly after Fc count as the next
                        // colour.
                        if( !fnc.IsColor() )
                           break;
                        NextRgb = fnc.GetRgbColor();
                        if( bRemoveNextColor )
                        {
                           m_Edit.DeleteFunction( fnc );
                        }
                     }
                  }
                  else if( code == ParseCode.CHAR )
                  {
                     if( !m_HideTextDetector.IsHidden() )
                        break;
                  }
               }
               // nextColor is only filled in when the caller passed a non-empty value, the same
               // request convention as rgbCountAllFnc.
               if( !nextColor.IsEmpty )
                  nextColor = NextRgb;
               m_HideTextDetector.HideLevel =  tmpHideLevel; // restore hide level.
            }
         }

         Stream.SetReadOffset( CurPos );
         
         return m_PrevRgb;
      }

      /// <summary>
      /// 
      /// </summary>
      /// <param name="Fc"></param>
      public void DeleteBookmark( int Fc )
      {
         GenericDocStream Stream = m_Parser.Stream;

         Stream.SetReadOffset( Fc );

         // Only an active bookmark function exactly at Fc is deleted; any other code at that
         // offset is left alone.
         if( m_Parser.ReadNext() == ParseCode.FNC )
         {
            DocFunction fnc = m_Parser.Fnc;
            if( fnc.IsActive && fnc.IsBookmark() )
            {
               m_Edit.DeleteFunction( fnc );
            }
         }
      }


      /// <summary>
      /// 
      /// </summary>
      /// <param name="bkmInfo"></param>
      /// <returns></returns>
      public string MakeBkmName( DocPacket bkmInfo)
      {
         byte[] abPacket = bkmInfo.GetContent();

         // Skips the first 4 bytes of the packet and reads the rest as UTF-16 text.
         string String = System.Text.Encoding.Unicode.GetString( abPacket, 4, abPacket.Length - 4 );

         // The name ends at the first null character; anything after it is dropped.
         int ind = String.IndexOf( '\0' );
         if( ind != -1)
            String = String.Substring( 0, ind );
      
         return String;
      }
   
      /// <summary>
      /// 
      /// </summary>
      /// <param name="Fnc"></param>
      /// <returns></returns>
      public string MakeBkmName( DocFunction Fnc )
      {
         // Starts non-zero so a call that leaves the count unchanged still counts as having
         // packets; zero or a null list means no name.
         byte cPkt = 0xFF;
         System.Collections.Generic.List<ushort> strIds = Fnc.GetPrefIds( ref cPkt );
         if( cPkt != 0 && strIds != null )
         {
            // we will take just the first one.
            ushort strId = strIds[0];
            // The packet is located through the header entry for the first prefix id.
            DocPacket packet = new DocPacket( m_Parser.Stream, m_Parser.Header[strId]);
            return MakeBkmName( packet );
         }
         return null;
      }
   
      /// <summary>
      /// 
      /// </summary>
      /// <param name="Fc"></param>
      /// <param name="BkmName"></param>
      /// <param name="bPaired"></param>
      /// <returns></returns>
      public ushort InsertBookmark( int Fc, string BkmName, bool bPaired )
      {
         return InsertBookmark( Fc, BkmName, bPaired, true );
      }
   
      /// <summary>
      /// 
      /// </summary>
      /// <param name="Fc"></param>
      /// <param name="BkmName"></param>
      /// <returns></returns>
      public ushort InsertBookmark( int Fc, string BkmName )
      {
         return InsertBookmark( Fc, BkmName, false, true );
      }
   
      /// <summary>
      /// 
      /// </summary>
      /// <param name="Fc"></param>
      /// <param name="PrefId"></param>
      /// <param name="bPaired"></param>
      public void InsertBookmark( int Fc, ushort PrefId, bool bPaired )
      {
         InsertBookmark( Fc, PrefId, bPaired, false );
      }
   
      /// <summary>
      /// 
      /// </summary>
      /// <param name="Fc"></param>
      /// <param name="PrefId"></param>
      public void InsertBookmark( int Fc, ushort PrefId )
      {
         InsertBookmark( Fc, PrefId, true, false );
      }
   
      /// <summary>
      /// 
      /// </summary>
      /// <param name="Fc"></param>
      /// <param name="BkmName"></param>
      /// <param name="bPaired"></param>
      /// <param name="bStart"></param>
      /// <returns></returns>
      public ushort InsertBookmark( int Fc, string BkmName, bool bPaired, bool bStart )
      {
         // delete old bookmark. at least we should try that.
         DocBookmark CurBkm = FetchBkm( BkmName );
         DocBookmark NilBkm = null;
         int fc1, fc2;
         if( CurBkm != NilBkm )
         {
            fc1 = CurBkm.FcBegin;
            fc2 = CurBkm.FcEnd;
            // The old bookmark's begin and end are both removed; a single-point bookmark has fc1
            // equal to fc2 and is deleted once.
            DeleteBookmark( fc1 );
            if( fc1 != fc2 )
               DeleteBookmark( fc2 );
         }
         DocPacket packet = new DocPacket();
         packet.SetBkm( BkmName, bPaired );
         // The name packet is stored first because the bookmark function refers to it by the
         // returned id.
         ushort PrefId = m_Edit.InsertPacket( packet );
         InsertBookmark( Fc, PrefId, bPaired, bStart);
         return PrefId;
      }
   
      /// <summary>
      /// 
      /// </summary>
      /// <param name="Fc"></param>
      /// <param name="PrefId"></param>
      /// <param name="bPaired"></param>
      /// <param name="bStart"></param>
      public void InsertBookmark( int Fc, ushort PrefId, bool bPaired, bool bStart)
      {
         DocFunction fnc = new DocFunction( 0xD4 );
         fnc.SetBkm( PrefId, bPaired, bStart );
         m_Edit.InsertFunction( Fc, fnc );
      }
   
      /// <summary>
      /// 
      /// </summary>
      /// <param name="bkmName"></param>
      /// <returns></returns>
      public DocBookmark FetchBkm( string bkmName )
      {
         string Str = bkmName;
         // A temporary bookmark with offset 0 serves only as a lookup key by name.
         DocBookmark bkm = new DocBookmark( Str, 0);
         return (DocBookmark)m_BkmH.Fetch( bkm );
      }
   
      /// <summary>
      /// smart text delete functionality.
      /// remove only colors and legel bookmarks contained by it.
      /// </summary>
      /// <param name="FcBegin"></param>
      /// <param name="FcEnd"></param>
      public void SmartDeleteText( int FcBegin, int FcEnd )
      {
         GenericDocStream Stream = m_Parser.Stream;

         int CurPos = Stream.CurrentOffset;

         Stream.SetReadOffset( FcBegin );

         // parse region 
         DocFunction fnc;
         for( ParseCode code = m_Parser.ReadNext() ; code != ParseCode.END && m_Parser.BeginFc < FcEnd; code = m_Parser.ReadNext() )
         {
            if( code == ParseCode.FNC  )
            {
               fnc = m_Parser.Fnc;
               if(	GetDeletePermition( fnc ) )
               {
                  m_Edit.DeleteFunction( fnc );
               }
            }
         }

         m_Parser.Stream.SetReadOffset( CurPos );
      }

      /// <summary>
      /// deletes text in the region
      /// we got to seperate the hide text and shown one.
      /// </summary>
      /// <param name="fcBegin"></param>
      /// <param name="fcEnd"></param>
      public void DeleteText( int fcBegin, int fcEnd )
      {
         GenericDocStream Stream = m_Parser.Stream;

         int CurPos = Stream.CurrentOffset;
      
         Stream.SetReadOffset( fcBegin );
      
         DocTHide hide = new DocTHide();
         DocFunction fnc;
         for( ParseCode code = m_Parser.ReadNext(); code != ParseCode.END && m_Parser.BeginFc < fcEnd; code = m_Parser.ReadNext() )
         {
            if( code == ParseCode.FNC  )
            {
               fnc = m_Parser.Fnc;
               // if it is hide functions like color revert and so, delete them
               if( ! hide.IsHidden( fnc ) )
                  m_Edit.DeleteFunction( fnc );
               else // we have to delete text itself.
                  m_Edit.DelText( fnc.BeginFc, (uint)fnc.Size );
            }
            else if( code == ParseCode.CHAR )
               m_Edit.DelText( m_Parser.BeginFc, 1 );
         }
         
         m_Parser.Stream.SetReadOffset( CurPos );

      }

      /// <summary>
      /// Can we delete this function?
      /// </summary>
      /// <param name="Fnc"></param>
      /// <returns></returns>
      public bool GetDeletePermition( DocFunction Fnc )
      {
         return Fnc.DeletePermition;
      }
   
      /// <summary>
      /// 
      /// </summary>
      /// <param name="Fc"></param>
      /// <param name="Rgb"></param>
      public void InsertColor( int Fc, System.Drawing.Color Rgb )
      {
         DocFunction fnc = new DocFunction( 0xD4 );
         // The colour is stored in Win32 form, which drops the alpha channel.
         fnc.SetColor( (uint)System.Drawing.ColorTranslator.ToWin32( Rgb ) );
         m_Edit.InsertFunction( Fc,fnc );
      }
      
      /// <summary>
      /// 
      /// </summary>
      /// <param name="Fc"></param>
      /// <param name="rgb"></param>
      /// <param name="prevRgb"></param>
      public void InsertColorChange( int Fc, System.Drawing.Color rgb, System.Drawing.Color prevRgb )
      {
         // Nothing is inserted when the colour does not change.
         if( rgb != prevRgb )
         {
         // This printer limitiation whheere you can not change color from 1 to 2 without 0.
            if( rgb != System.Drawing.Color.FromArgb( 0,0,0) && prevRgb != System.Drawing.Color.FromArgb( 0,0,0 ) )
               InsertColor( Fc, System.Drawing.Color.FromArgb( 0,0,0 ) );
         
            InsertColor( Fc, rgb);
         }
      }
      
      /// <summary>
      /// 
      /// </summary>
      /// <param name="Fc"></param>
      public void InsertFlagChar( int Fc )
      {
         DocFunction fnc = new DocFunction( 0xF0 ); // FLAG char
         m_Edit.InsertFunction( Fc, fnc );
      }
   
      /// <summary>
      /// clear memory
      /// </summary>
      public void Clear()
      {
         m_Edit.Clear();
         m_BkmH.Clear();
         InitData();
      }
      
      /// <summary>
      /// 
      /// </summary>
      private void InitData()
      {
         // Colour scanning restarts from the document text start with black as the current colour.
         m_PrevFc = m_Parser.Header.FCDoc;
         m_PrevRgb = System.Drawing.Color.FromArgb( 0 );
         m_HideTextDetector.HideLevel = 0;
      }
    } // class DocDpEdit
}
