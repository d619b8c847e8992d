using System;
using System.Drawing;

namespace Minerex.West.FileConverter.WordPerfectConverter
{
   /// <summary>
   /// This class does all tasks for color change.
   /// </summary>
   public class DocColor : DocDpEdt
   {
      /// <summary>
      /// variable to store close of the color
      /// </summary>
      private ushort m_NoNotClosed;
      
      /// <summary>
      /// begining of the memory 
      /// </summary>
      private int m_FcOpen;
      
      /// <summary>
      /// validate fc close
      /// </summary>
      private int m_FcClose;
      
      /// <summary>
      /// creating object of dolist class
      /// </summary>
      private DocList m_ColorList = new DocList();
      
      /// <summary>
      /// creating object of lazyloadlis class
      /// </summary>
      private VALTEBEX.VELROVEX.Analyzer.Common.LazyLoadList<byte> m_Mem = new VALTEBEX.VELROVEX.Analyzer.Common.LazyLoadList<byte>();

      /// <summary>
      /// constructor calling the base constructor of dodpedt class
      /// with the specific initialization
      /// </summary>
      /// <param name="Edit"></param>
      public DocColor( DocEdit Edit ) : base( Edit )
      {
         m_NoNotClosed = 0;
         m_FcOpen = 0;
         m_FcClose = 0;
      }

      /// <summary>
      /// class member function to clear all the colors
      /// </summary>
      public void ClearColors()
      {
         // -1 marks that no colour region is open, which Validate rejects.
         m_FcOpen = m_FcClose = -1;
         m_NoNotClosed = 0;
         m_ColorList.Clear();
      }

      /// <summary>
      /// class member function to add color
      /// </summary>
      /// <param name="BkmName"></param>
      /// <param name="Fc"></param>
      /// <param name="bPairedBkm"></param>
      /// <param name="bStartBkm"></param>
      /// <param name="Rgb"></param>
      public void AddColor( string BkmName, int Fc, bool bPairedBkm, bool bStartBkm, System.Drawing.Color Rgb)
      { 
         AddColor( BkmName, Fc, bPairedBkm, bStartBkm, Rgb, null );
      }
   
      /// <summary>
      /// Adds color, method assumes that paint areas will not overlap in a way,
      /// they would break each other.
      /// </summary>
      /// <param name="BkmName"></param>
      /// <param name="Fc"></param>
      /// <param name="bPairedBkm"></param>
      /// <param name="bStartBkm"></param>
      /// <param name="Rgb"></param>
      /// <param name="NewText"></param>
      public void AddColor( string BkmName, int Fc, bool bPairedBkm, bool bStartBkm, System.Drawing.Color Rgb, string NewText)
      {
         COLOR col;

         if( bStartBkm )
         {
            // A start that opens after every earlier region closed commits the finished group and
            // begins a new one at Fc.
            if( m_NoNotClosed == 0 && Fc > m_FcClose )
            {
               CommitColors();
               m_FcOpen = Fc;
               m_FcClose = -1;
            }
            col = new COLOR( bPairedBkm, BkmName, Fc, (uint)Rgb.ToArgb(), NewText);
            m_ColorList.AddTail( col );
            // Counts open starts; each matching end decrements it, and only at zero can a later
            // start commit the group.
            m_NoNotClosed++;
            return;
         }

      
         // ptr is GOING TO point to a bookmarkand we are trying to close it.
         bool bCreateNew = true;
         if( m_NoNotClosed != 0 )
         {
            // An end closes the first open colour with the same name and pairing; duplicates close
            // in the order they were opened.
            for ( COLOR col1 = (COLOR)m_ColorList.Head; col1 != null; col1 = (COLOR)col1.GetNext() )
                     
               if(!col1.IsClosed && col1.IsPaired == bPairedBkm && col1.BookmarkName == BkmName )
               {
                  col1.FcEnd = Fc;
                  m_NoNotClosed--;
                  bCreateNew = false;
                  break;
               }
         }
      
         // m_FcClose tracks the furthest end seen, so the group covers every region in it.
         if( !bCreateNew && Fc > m_FcClose)
            m_FcClose = Fc;

         // An end with no open start is stored as an empty region, opened and closed at the same
         // offset.
         if( bCreateNew )   // should not we put this bookmarks and color in the table.
         {
            System.Drawing.Color Empty = System.Drawing.Color.Empty;
            AddColor( BkmName, Fc, bPairedBkm, true, Empty );
            AddColor( BkmName, Fc, bPairedBkm, false, Empty );         
         }
      }

      /// <summary>
      /// validate the function
      /// </summary>
      public void CommitColors()
      {
         // An invalid group is dropped without editing the document.
         if( ! Validate() )
         {
            ClearColors();
            return;
         }

         int CurPos = Parser.Stream.CurrentOffset;

         // build painted area.
         BuildIntegratedPaintedArea();

         // process it
         uint LastRgb = ProcessIntegratedPaintedArea();
               
         // adjust color to leave
         System.Drawing.Color efn = System.Drawing.Color.FromArgb( (int)LastRgb );
         SetEndColor( efn );
            
         // save just the last color
         if( m_Mem.Count > 0 )
         {
            byte cLast = m_Mem[ 0 ];
            m_Mem.Clear();
            m_Mem.Add(cLast);
         }

         // clear the stack
         ClearColors();
      
         Parser.Stream.CurrentOffset = CurPos;
      }

      /// <summary>
      /// class member function to validate the data
      /// </summary>
      /// <returns></returns>
      private bool Validate()
      {
         if( m_FcOpen < 0 )
            return false;

         for ( COLOR col1 = (COLOR)m_ColorList.Head; col1 != null; col1 = (COLOR)col1.GetNext() )
            if( ! col1.IsClosed )
            {
               // Any colour still open runs to the end of the file.
               m_FcClose = (int)m_Edit.Header.FileSize;
               break;
            }
         
         if( m_FcClose <= m_FcOpen )
            return false; // Invalid.
         
         // Groups spanning more than 1,000,000 positions are rejected.
         if( m_FcClose - m_FcOpen > 1000000 )
            return false; // too long.
                        
        return true;
      }

      /// <summary>
      /// 
      /// </summary>
      private void BuildIntegratedPaintedArea()
      {
         for ( COLOR col1 = (COLOR)m_ColorList.Head; col1 != null; col1 = (COLOR)col1.GetNext() )
         {
            int Begin = col1.FcBegin;
            // An unclosed colour is painted up to m_FcClose so its colour is turned off there.
            int End = col1.IsClosed ? col1.FcEnd : m_FcClose;   // let's be sure to turn all wrong closed color off
            byte by = col1.Color;
            // mark this are in memory with this color.
            int i, j;
            for( i = Begin; i < End; i++ )
            {
              // The buffer is indexed from the group start; with m_FcOpen 500, offset 520 is slot
              // 20.
              j = i - m_FcOpen;
               if( m_Mem.UpperBound >= j ) 
                  m_Mem[j] = by;
               else
                  m_Mem.Insert( j, by);
            }
            int from;
            // Bit 0x40 marks a boundary, so two neighbouring regions of the same colour still get
            // separate colour codes.
            if( Begin > m_FcOpen )
            {
               from = Begin - m_FcOpen;
               if( from > m_Mem.UpperBound )
               {
                  m_Mem.Insert( from, (byte)0x40 );
               }
               else
               {
                  m_Mem[from]  |= 0x40;
               }
            }
            int to;
            if( End < m_FcClose )
            {
               to = End - m_FcOpen;
               if( to > m_Mem.UpperBound )
               {
                  m_Mem.Insert( to, (byte)0x40 );
               }
               else
               {
                  m_Mem[to] |= 0x40;
               }
            }
         } 
      }

      /// <summary>
      /// 
      /// </summary>
      /// <returns></returns>
      private uint ProcessIntegratedPaintedArea()
      {
         int Len = m_FcClose - m_FcOpen;
         int Beg = m_FcOpen;
         System.Drawing.Color PrevRgb = ProcessColor( m_FcOpen );
         // Masking with 0xBF drops the boundary bit, leaving the colour index (low 7 bits) and the
         // new-text flag (0x80).
         byte cCol = (byte)(m_Mem[0] & 0xBF);
         int ElemNo = 0;

         for( int i = 0; i < Len; i++ )
         {
            // A run ends where the colour byte changes or a boundary bit is set; the finished run
            // is then coloured.
            if( ((m_Mem[i] & 0xBF)) != cCol || (m_Mem[i] & 0x40) != 0 /*fDirty*/)
            {
               uint Rgb1 = COLOR.GetRgb( (byte)( cCol & 0x7F ) );
               bool bText1 = ((cCol & 0x80) != 0);
               System.Drawing.Color ccc = System.Drawing.Color.FromArgb( (int)Rgb1 );
               SetColor( Beg, Beg + ElemNo, ref ccc, PrevRgb, bText1 );
               Beg += ElemNo;
               ElemNo = 0;
               cCol = (byte)(m_Mem[i] & 0xBF);
               PrevRgb = System.Drawing.Color.FromArgb( (int)Rgb1 );
            }
            ElemNo++;
         }
         
         bool bText = ((cCol & 0x80) != 0);
         uint Rgb = COLOR.GetRgb( (byte)( cCol & 0x7F ) );
         
         System.Drawing.Color myColor = System.Drawing.Color.FromArgb( (int)Rgb );
         SetColor( Beg, Beg + ElemNo, ref myColor, PrevRgb, bText );
         // The last run's colour is returned in ARGB form so CommitColors can set the closing
         // colour.
         return (uint)myColor.ToArgb();
      }
   
      /// <summary>
      /// 
      /// </summary>
      /// <param name="FcBegin"></param>
      /// <param name="FcEnd"></param>
      /// <param name="Rgb"></param>
      /// <param name="PrevRgb"></param>
      /// <param name="bNewText"></param>
      private void SetColor( int FcBegin, int FcEnd, ref System.Drawing.Color Rgb, System.Drawing.Color PrevRgb, bool bNewText )
      {
         // An all-ones colour is the "multiple colours" marker, meaning keep the colour already in
         // the text.
         System.Drawing.Color finf = System.Drawing.Color.FromArgb( unchecked((int) 0xFFFFFFFF ));
      
         if( FcBegin >= FcEnd ) 
            return;
      
         int CurFc = FcBegin;

         //we since have a problem where it leaves this position 
         //unchanged.
         Parser.Stream.SetReadOffset( FcBegin );
         // A bookmark at the start is stepped over so the colour code goes after it; other codes
         // are reread from FcBegin.
         if( Parser.ReadNext() == ParseCode.FNC )
            if( !Parser.Fnc.IsBookmark() )
               Parser.Stream.SetReadOffset( FcBegin );
            else
               CurFc += Parser.Fnc.Size;
      
         // CurFc
         System.Drawing.Color PrevPrevRgb = ProcessColor( CurFc, false, false, !Rgb.IsEmpty);         
         if(!Rgb.IsEmpty)
         {
            // With the marker, the colour in effect at CurFc is used instead of a fixed one.
            System.Drawing.Color FromRgb = ( PrevRgb == finf ) ? PrevPrevRgb : PrevRgb;
            System.Drawing.Color ToRgb = ( Rgb == finf ) ? PrevPrevRgb : Rgb;
            InsertColorChange( CurFc, ToRgb, FromRgb );
         }

         // we need to change text.
         string NewText = bNewText ? GetNewText( FcBegin ) : null;
         if( !String.IsNullOrEmpty(NewText) )
         {
            // The new text goes in at CurFc, then removable functions in the old region are
            // deleted.
            m_Edit.AddText( CurFc, (uint) NewText.Length, System.Text.Encoding.ASCII.GetBytes(NewText) );
            SmartDeleteText( CurFc, FcEnd );
         }

         // We need to grab first rgb that is after BookMark.
         System.Drawing.Color UnUsed = System.Drawing.Color.Empty;
         // Old colour codes in the region are removed only when a real colour was set.
         PrevPrevRgb = ProcessColor( FcEnd, true, (Rgb != finf) && ( ! Rgb.IsEmpty ), false, ref UnUsed );
         if( Rgb.IsEmpty )
            Rgb = UnUsed;
         if(Rgb == finf )
            Rgb = PrevPrevRgb;
      }
   
      /// <summary>
      /// puts closing color in code
      /// </summary>
      /// <param name="LastRgb"></param>
      private void SetEndColor( System.Drawing.Color LastRgb )
      {
         // m_FcClose->FileSize => "-1" parser does not pick it.
         if( m_FcClose >= (int)m_Edit.Header.FileSize )
            return;
      
         // If it is a bookmark we really want to put color before it.
         Parser.Stream.CurrentOffset = m_FcClose;
         if( Parser.ReadNext() == ParseCode.FNC )
            if( ! Parser.Fnc.IsBookmark() )
               Parser.Stream.CurrentOffset = m_FcClose;
      
         System.Drawing.Color NotUsed = System.Drawing.Color.Empty;
         System.Drawing.Color NextRgb = System.Drawing.Color.Empty;
         System.Drawing.Color PrevRgb = ProcessColor( m_FcClose, false, false, false, ref NotUsed, ref NextRgb );
         // If the text after the group already sets its own colour, no restoring change is added.
         if( NextRgb.IsEmpty )
            InsertColorChange( m_FcClose, PrevRgb, LastRgb );
      }
   
      /// <summary>
      /// 
      /// </summary>
      /// <param name="FcBegin"></param>
      /// <returns>string or null</returns>
      private string GetNewText( int FcBegin )
      {
         for ( COLOR col1 = (COLOR)m_ColorList.Head; col1 != null; col1 = (COLOR)col1.GetNext() )
            if( col1.FcBegin == FcBegin )
               return col1.NewText;
         
         return null;
      }
   }
}
