/*
 * Collects pending edits to a document stream in ordered revision lists and bitmaps: text
 * replacements, packet deletions and insertions, and use-count changes. Nothing is written to the
 * source stream while edits are collected. CommitChanges then rebuilds the whole file into a
 * second stream in a fixed order: prefix copy, SeePackShifts, resize, CopyIndexes, CopyPacks,
 * CopyText, and finally FixChildPrefIds. Deleted packets leave the index, so every surviving
 * packet ID above a deleted one drops, and references in functions and child packets are
 * renumbered through GetNoDelPacksBefore. Packet ID 0 means no packet and is ignored throughout.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace Minerex.West.FileConverter.WordPerfectConverter
{
	public class DocEdit
	{
		public WPFileStream Stream
		{
			get { return m_Stm; }
		}
		public DocHeader Header
		{
			get { return m_PrefixO; }
		}
		/// <summary>
		/// DocEdit constructor.
		/// </summary>
		/// <param name="stream">An instance of WPFileStream, containing the document file.</param>
		public DocEdit( WPFileStream stream )
		{
			m_Stm = stream;
			m_parser = null;
			// Init must run before any edit: it loads the header and sets the old packet count and
			// the offset where new packets start.
			Init();
		}
		public void DeleteFunction( DocFunction Fnc )
		{
			// Each referenced packet loses one use, and those reaching zero are deleted along with
			// their children; after that the function's bytes are marked removed.
			for ( byte noPrefIds = Fnc.NoPrefIds, i = 0; i < noPrefIds; i++ )
				DeletePacket( Fnc.GetPrefId( i ) );

			DelText( Fnc.BeginFc, Fnc.Size );
		}
		public void DeletePacket( ushort prefId )
		{
			if ( prefId == 0 )
				return;

			// IDs at or above the old count name packets added in this session. PACK_INFO is a
			// class, so decrementing through the list element persists. Such packets are never
			// removed, and their count stops at zero.
			if ( prefId >= m_NoOldPacks )
			{
				PACK_INFO newInfo = m_NewPackInfo[prefId - m_NoOldPacks];
				if ( newInfo.UseCount > 0 )
					newInfo.UseCount --;
				return;
			}

			DocIndex aInd = m_PrefixO[prefId];

			DelPack( prefId, aInd.FcPack, aInd.PackSize );
		}
		public ushort InsertPacket( DocPacket Pack )
		{
			// The packet is serialized into a memory stream, and its bytes are queued as a new
			// packet; the returned value is the new packet's ID.
			MemoryDocStream stmPack = new MemoryDocStream( "Insert Pack", 100 );
				
			Pack.Save( stmPack );

			return AddPack( Pack.PacketSize, Pack.Flag, Pack.PackType, Pack.UseCount, stmPack.Buffer );
		}
		public void InsertFunction( int Fc, DocFunction Fnc )
		{
			// The function is inserted as a text revision of Fnc.Size bytes at Fc, in
			// original-file offsets.
			MemoryDocStream stmPack = new MemoryDocStream( "Insert Fnc", 100 );
				
			Fnc.Save( stmPack );

			AddText( Fc, Fnc.Size, stmPack.Buffer );
		}
		/// <summary>
		/// Text edits are revisions in original-file offsets: AddText replaces 0 bytes with Len,
		/// UpdText replaces PrevLen with Len, and DelText replaces Len with nothing.
		/// </summary>
		public void AddText( int Offset, uint Len, byte[] Text )
		{
			AddRev( m_RevTextList, Offset, 0, Len, Text );
		}
		public void UpdText( int Offset, uint PrevLen, uint Len, byte[] Text )
		{
			AddRev( m_RevTextList, Offset, PrevLen, Len, Text );
		}
		public void DelText( int Offset, uint Len )
		{
			AddRev( m_RevTextList, Offset, Len, 0 );
		}
		public ushort AddPack( uint Len, byte Flag, byte PackType, ushort UseCount, byte[] PackData )
		{
			// The first new packet anchors the buffer at m_OffsetForNextPack (initially FCDoc, the
			// end of the packet area); later packets are appended after it.
			if ( m_NoNewPacks == 0 )
				m_NewPacks.SetData( m_OffsetForNextPack, 0, Len, PackData );
			else
				m_NewPacks.AppendData( 0, Len, PackData );

			PACK_INFO PackInfo = new PACK_INFO();

			PackInfo.Offset    = m_OffsetForNextPack;
			PackInfo.Flag      = Flag;
			PackInfo.PackType  = PackType;
			PackInfo.UseCount  = UseCount;

			// After each AddPack, m_NewPackInfo holds one entry more than there are new packets: a
			// sentinel whose Offset marks the end of the last packet. Example: with FCDoc 1000,
			// adding 20 bytes gives 1000 plus sentinel 1020; adding 30 more overwrites the
			// sentinel with 1020 and adds sentinel 1050.
			if ( m_NewPackInfo.Count > m_NoNewPacks )
				m_NewPackInfo[m_NoNewPacks] = PackInfo;
			else
				m_NewPackInfo.Insert( m_NoNewPacks, PackInfo );
				
			PACK_INFO LastPackInfo = new PACK_INFO( PackInfo );
			LastPackInfo.Offset = m_OffsetForNextPack += (int)Len;
			
			if ( m_NewPackInfo.Count > m_NoNewPacks + 1 )
				m_NewPackInfo[m_NoNewPacks + 1] = LastPackInfo;
			else
				m_NewPackInfo.Insert( m_NoNewPacks + 1, LastPackInfo );
				
			// New IDs follow the old ones: with 50 old packets the first call returns 50 and the
			// next returns 51.
			return (ushort)(m_NoOldPacks + m_NoNewPacks++);
		}
		public void DelPack( ushort prefId, int offset, uint Len )
		{
			if ( prefId == 0 )
				return;

			// A pending PACK_USE entry for this ID overrides the count in the original index;
			// Unlink decrements it and reports deletion when it reaches zero.
			bool fWasUsed = false;
			bool fDelete  = false;
			
			for ( PACK_USE pu = (PACK_USE)m_UseCountList.Head; pu != null; pu = (PACK_USE)pu.GetNext() )
				if ( pu.PrefId == prefId )
				{
					fWasUsed = true;
					fDelete  = pu.Unlink( m_UseCountList );
					break;
				}

			DocIndex aInd = m_PrefixO[prefId];
			
			// Without a pending entry the original count decides: 0 or 1 deletes now, and
			// otherwise the decremented count is recorded for commit.
			if ( !fWasUsed )
			{
				ushort useCount = aInd.UseCount;
				
				fDelete = (useCount <= 1);
				
				if ( !fDelete )
				{
					PACK_USE newPu = new PACK_USE( prefId, (ushort)(useCount-1) );
					m_UseCountList.AddTail( newPu );
				}
			}

			// Deletion cascades: the byte range and bitmap bit are marked, and then children and
			// packets referenced from its blocks each lose a use.
			if ( fDelete )
			{
				SetPackDeleted( prefId, offset, Len );
				DeleteChildPacks( prefId );
			}
		}
		public void UsePack( ushort prefId )
		{
			UsePack( prefId, 0 );
		}
		/// <summary>
		/// useCount 0 adds one use, while a nonzero value sets the count outright.
		/// </summary>
		public void UsePack( ushort prefId, ushort useCount )
		{
			if ( prefId == 0 )
				return;

			bool fWasUsed = false;
			
			// Only old packets keep pending counts in m_UseCountList; new packets store their
			// count in their PACK_INFO.
			if ( prefId < m_NoOldPacks )
				for ( PACK_USE s = (PACK_USE)m_UseCountList.Head; s != null; s = (PACK_USE)s.GetNext() )
					if ( s.PrefId == prefId )
					{
						s.SetUseCount( useCount );
						fWasUsed = true;
						break;
					}

			if ( !fWasUsed )
			{
				if ( prefId < m_NoOldPacks )
				{
					// The first change for an old packet starts from its count in the original
					// index.
					PACK_USE newPu = new PACK_USE( prefId, useCount != 0 ? useCount : (ushort)(m_PrefixO[prefId].UseCount + 1) );
					m_UseCountList.AddTail( newPu );
				}
				else
				{
					PACK_INFO packInfo = m_NewPackInfo[prefId - m_NoOldPacks];
					if ( useCount != 0 )
						packInfo.UseCount = useCount;
					else
						packInfo.UseCount ++;
				}
			}
		}
		/// <summary>
		/// Commits all changes done previously in the stream.
		/// </summary>
		public void CommitChanges( WPFileStream streamTmp )
		{
			// The net packet count must still fit in ushort IDs. Example: 65000 old, 600 new and
			// 50 deleted give 550 extra, which is more than the 535 left, so the commit fails.
			if ( m_NoNewPacks > m_NoDelPacks && m_NoNewPacks - m_NoDelPacks > 65535 - m_NoOldPacks )
				throw new Exception( "Too many packets. Probably too many bookmarks for insetion." );

			// Copies the prefix bytes up to the index area unchanged, then parses the copy so its
			// header values can be adjusted.
			CopyToStream( m_HEADLEN, m_PrefixO.FcIndex, streamTmp, 0 );

			m_parser = new DocParser( streamTmp );

			DocHeader Prefix = m_parser.Header;

			int NextChange = 0;

			{//-----------1-----------
				// SeePackShifts fills m_ShiftList and returns how far the text start moves. The
				// new file size is the original size plus this shift plus the net text change.
				int diffFc = SeePackShifts();
				
				if ( diffFc != 0 )
					Prefix.SetFcDoc( Prefix.FCDoc + diffFc );

				//Changes in length
				streamTmp.SetSize( (int)( (uint)m_PrefixO.FileSize + diffFc + GetChangeTextLen() ) );

				int prev = 0;
			
				// The order matters. CopyIndexes returns the index area's net byte change, which
				// seeds CopyPacks; CopyPacks returns the shift at the text start, which seeds
				// CopyText; CopyText returns the total length change.
				prev = CopyPacks( CopyIndexes( streamTmp, Prefix ), streamTmp );

			
				prev = CopyText( prev, streamTmp );

				// Child references are fixed last because they are read from, and rewritten into,
				// the packets already copied to streamTmp.
				FixChildPrefIds( streamTmp, Prefix );



				NextChange = prev;
			}//-----------1-----------

			Prefix.SetFileSize( (uint)( Prefix.FileSize + NextChange ) );

			streamTmp.Close();
			
			// RemoveFile on the source runs before File.Move gives the temporary file the original
			// name; a failed move is rethrown as a plain exception.
			m_Stm.RemoveFile();

			string tmpFileName = streamTmp.WpFile.WPFileName ;
			string fileName	= m_Stm.WpFile.WPFileName ;

			try 
			{
				File.Move( tmpFileName, fileName );
			}
			catch(Exception )
			{
				throw new Exception( string.Format( "You document has been possibly lost because error in file renaming", tmpFileName ));
			}
			
		}//proc CommitChanges  
		/// <summary>
		/// Clear all changes without writing.
		/// </summary>
		public void Clear()
		{
			// Also resets the deleted-packet bitmaps and counters.
			m_ShiftList.Clear();
			m_RevTextList.Clear();
			m_RevDelPackList.Clear();
			m_UseCountList.Clear();
			m_NewPacks.Clear();
			m_NewPackInfo.Clear();
			Array.Clear( m_DelPack, 0, m_DelPack.Length );
			Array.Clear( m_DelNoInSeg, 0, m_DelNoInSeg.Length );
			m_NoDelPacks = m_NoNewPacks = 0;
			// The next new packet again starts at the original document start.
			m_OffsetForNextPack = m_PrefixO.FCDoc;
		}//proc Clear

		//======================================= Private ========================
		//=========================================================================
		private const int m_MAXSEG   = 128;
		/// <summary>
		/// Packet IDs per bitmap segment: ID 300 lies in segment 2 at position 44.
		/// </summary>
		private const int m_HPAKSEG  = 128;
		private const int m_HEADLEN  = 4;

		private WPFileStream m_Stm;
		private DocParser	m_parser;

		private DocHeader m_PrefixO       = new DocHeader(); 
		private DocShift  m_ShiftList     = new DocShift();
		private DocList   m_RevTextList   = new DocList();
		private DocList   m_RevDelPackList= new DocList();
		private DocList   m_UseCountList  = new DocList();
		
		// deleted packets
		private byte[,] m_DelPack = new byte[m_MAXSEG, 64];
		/// <summary>
		/// m_DelNoInSeg counts the deleted packets in each m_DelPack row, so GetNoDelPacksBefore
		/// can add up whole segments without scanning bits.
		/// </summary>
		private UInt16[] m_DelNoInSeg = new UInt16[m_MAXSEG];
		private ushort m_NoDelPacks;
		/// <summary>
		/// m_NoOldPacks counts the original index entries including entry 0, and IDs below it are
		/// old packets.
		/// </summary>
		private ushort m_NoOldPacks;
		private ushort m_NoNewPacks;
		/// <summary>
		/// Bit-count table: entry 11 (binary 1011) holds 3.
		/// </summary>
		private byte[] m_NoBitsOn = new byte[256];
		private DocRevise m_NewPacks = new DocRevise();
		private int m_OffsetForNextPack;

		/// <summary>
		/// Entry k keeps the low k+1 bits, so bits can be counted up to and including a position.
		/// </summary>
		private static byte[] m_BitMask = new byte[8] { (byte)1, (byte)3, (byte)7, (byte)0xF, (byte)0x1F, (byte)0x3F, (byte)0x7F, (byte)0xFF };

		/// <summary>
		/// Holds a pending use count for an old packet; it overrides the original index count until
		/// commit writes it.
		/// </summary>
		private class PACK_USE : DocCell
		{
			public PACK_USE( ushort prefId, ushort useCount )
			{
				m_PrefId   = prefId;
				m_UseCount = useCount;
			}
			
			public ushort PrefId
			{
				get { return m_PrefId; }
			}
		
			public ushort UseCount
			{
				get { return m_UseCount; }
			}
			
			/// <summary>
			/// When the count reaches zero the entry removes itself and returns true, so the caller
			/// deletes the packet.
			/// </summary>
			public bool Unlink( DocList packUseList )
			{
				if ( (--m_UseCount ) == 0 )
				{
					packUseList.Remove( this );
					return true;
				}
				
				return false;
			}
			
			public void SetUseCount()
			{
				SetUseCount( 0 );
			}
			
			public void SetUseCount( ushort useCount )
			{
				if ( useCount != 0 )
					m_UseCount = useCount;
				else
					m_UseCount ++;
			}
			
			private ushort m_PrefId;
			private ushort m_UseCount;
		}
		
		/// <summary>
		/// A reference type, so edits through a list element persist without writing it back.
		/// </summary>
		private class PACK_INFO
		{
			public PACK_INFO()
			{
			}

			public PACK_INFO( PACK_INFO other )
			{
				Offset    = other.Offset;
				Flag      = other.Flag;
				PackType  = other.PackType;
				UseCount  = other.UseCount;
			}

			public int   Offset;
			public byte  Flag;
			public byte  PackType;
			public ushort UseCount;
		}
		
		private List<PACK_INFO> m_NewPackInfo = new List<PACK_INFO>();

		private void Init()
		{
			for ( int i = 0; i < m_DelPack.GetLength(0); i ++ )
				for ( int j = 0; j < m_DelPack.GetLength(1); j ++ )
					m_DelPack[i, j] = 0;

			for ( int i = 0; i < m_DelNoInSeg.Length; i ++ )
				m_DelNoInSeg[i] = 0;

			m_PrefixO.FillUp( m_Stm, 4, (DataObjectLength)0xffff );
			
			m_NoDelPacks = m_NoNewPacks = 0;
			// The old packet count comes from entry 0's index count; new packets go where the text
			// starts, after all old packets.
			m_NoOldPacks = m_PrefixO[0].NoIndexes;
			m_OffsetForNextPack = m_PrefixO.FCDoc;

			for ( int i = 0; i <= 255; i ++ )
			{
				m_NoBitsOn[i] = 0;
				byte v = (byte)i;
				
				for ( int k = 0; k < 8; k ++ )
				{
					m_NoBitsOn[i] += (byte)(v & 1);
					v >>= 1;
				}
			}
		}
		
		private void AddRev( DocList docReviseList, int offset, uint len, uint lenRev )
		{
			AddRev( docReviseList, offset, len, lenRev, null );
		}

		/// <summary>
		/// Keeps the list sorted by original offset. An edit at the end of a revision extends it,
		/// and one inside a revision merges into it; otherwise a new revision goes before the first
		/// one that starts after offset. len is the number of original bytes replaced, and lenRev
		/// is the new byte count.
		/// </summary>
		private void AddRev( DocList docReviseList, int offset, uint len, uint lenRev, byte[] newVal )
		{
			bool fAdd = true;
			DocRevise previousDocRevise = (DocRevise)docReviseList.Tail;
			DocRevise docRevise = null;


			// Searches back from the tail for the last revision ending at or before offset; if
			// there is none, the forward scan starts at the head.
			for ( ; previousDocRevise != null; previousDocRevise = (DocRevise)previousDocRevise.GetPrev() )
			{
				if ( previousDocRevise.Offset + previousDocRevise.LengthOld <= offset )
					break;
			}
			
			docRevise = previousDocRevise == null ? (DocRevise)docReviseList.Head : previousDocRevise;		

			for ( ; docRevise != null; docRevise = (DocRevise)docRevise.GetNext() )
			{
				// Example: for a revision at 100 spanning 10 original bytes, an edit at 110
				// extends it and one at 105 merges inside it.
				if ( offset == docRevise.Offset + docRevise.LengthOld )
				{//----------1----------
					docRevise.AppendData( len, lenRev, newVal );
					fAdd = false;
					break;
				}//----------1----------
				
				if ( offset >= docRevise.Offset && offset < docRevise.Offset + docRevise.LengthOld )
				{//----------2----------
					docRevise.AddData( len, lenRev, newVal );
					fAdd = false;
					break;
				}//----------2----------
				
				if ( docRevise.Offset > offset )
					break;
			}

			if ( fAdd )
			{//----------1----------
				DocRevise newDocRevise = new DocRevise( offset, len, lenRev, newVal );
				
				docReviseList.AddBefore( docRevise, newDocRevise );
				
				docRevise = newDocRevise;
			}//----------1----------
			

			// Following revisions that now start right where this one ends are folded into it.
			for ( DocRevise nextDocRevise; ( nextDocRevise = (DocRevise)docRevise.GetNext() ) != null && nextDocRevise.JustFollows( docRevise ); )
			{
				docRevise.Append( ref nextDocRevise );
				docReviseList.Remove( nextDocRevise );
			}
		}
		
		/// <summary>
		/// Marks the original byte range removed for CopyPacks and sets the ID's bit. Example: ID
		/// 300 is segment 2, position 44, so bit 4 of byte 5.
		/// </summary>
		private void SetPackDeleted( ushort PrefId, int Offset, uint Len )
		{
			AddRev( m_RevDelPackList, Offset, Len, 0 );
			
			ushort Seg = (ushort)( PrefId / m_HPAKSEG );
			ushort Pack= (ushort)( PrefId % m_HPAKSEG );

			m_DelPack[Seg, Pack / 8] |= (byte)(1 << (Pack % 8));
			m_DelNoInSeg[Seg]++;
			m_NoDelPacks ++;
		}
		
		private bool IsPackDeleted( ushort PrefId )
		{
			ushort Seg = (ushort)( PrefId / m_HPAKSEG );
			ushort Pack= (ushort)( PrefId % m_HPAKSEG );
		
			return ( m_DelPack[Seg, Pack / 8] & ( 1 << (Pack % 8) ) ) != 0;
		}
		
		/// <summary>
		/// Counts deleted IDs below PrefId; callers pass only nonzero IDs. Example: PrefId 10 with
		/// IDs 3 and 9 deleted gives segment 0, position 9. Byte 0 yields ID 3 and byte 1 masked by
		/// 3 yields ID 9, so the result is 2 and ID 10 becomes 8.
		/// </summary>
		private ushort GetNoDelPacksBefore( ushort PrefId )
		{
			ushort No = 0;
			
			PrefId -= 1; // we do not count PrefId = 0 (the packet number 0)
			ushort nSeg = (ushort)( PrefId / m_HPAKSEG );

			for ( ushort i = 0; i < nSeg; ++ i )
				No += m_DelNoInSeg[i];
				
			ushort nPack   = (ushort)( PrefId % m_HPAKSEG );
			ushort nPackV1 = (ushort)( nPack / 8 );
			
			for ( ushort k = 0; k < nPackV1; ++ k )
				No += m_NoBitsOn[ m_DelPack[nSeg, k] ];
				
			return (ushort)( No + m_NoBitsOn[ m_DelPack[nSeg, nPackV1] & m_BitMask[nPack % 8] ] );
		}

		private int SeePackShifts()
		{
			// The index area changes by one entry per net new packet. Example with 10-byte
			// entries: 2 new and 1 deleted give +10, so a span before a deleted 40-byte packet
			// moves by +10 and spans after it by -30.
			int difFnds = ( m_NoNewPacks - m_NoDelPacks ) * m_PrefixO.IndSize;
			// The scan starts where the slot after the last old index would be, which is the start
			// of the packet area.
			int Offset  = m_PrefixO.GetFcInd( m_NoOldPacks );
			int OffsMax = m_PrefixO.FCDoc;

			for ( DocRevise revisePack = (DocRevise)m_RevDelPackList.Head; revisePack != null; revisePack = (DocRevise)revisePack.GetNext() )
			{
				DocRevise rvs = revisePack;
				int offset = rvs.Offset;
				
				if ( offset > Offset )
					m_ShiftList.Add( Offset, (uint)( offset - Offset ), difFnds );
				
				difFnds -= (int)rvs.GetBytesDel();
				Offset = (int)(offset + rvs.LengthOld);
			}
			
			// Recorded even when zero: the new packets after the packet area take the last range's shift.
			m_ShiftList.Add( Offset, (uint)( OffsMax - Offset ), difFnds );
				
			// The text moves by the final packet shift plus the bytes of all new packets.
			return ( difFnds + (int)m_NewPacks.GetBytesIns() );
		}
		
		/// <summary>
		/// The result sums new minus old lengths over all text revisions.
		/// </summary>
		private int GetChangeTextLen()
		{
			int ret = 0;

			for ( DocRevise rt = (DocRevise)m_RevTextList.Head; rt != null; rt = (DocRevise)rt.GetNext() )
			{
				ret += (int)rt.LengthNew;
				ret -= (int)rt.LengthOld;
			}
			
			return ret;
		}

		/// <summary>
		/// Entry 0 gets the new count. Surviving old entries move back one slot per earlier
		/// deletion, and their packet offsets are remapped through m_ShiftList. After them come
		/// entries for the new packets, then the pending use counts.
		/// </summary>
		private int CopyIndexes( WPFileStream streamTmp, DocHeader prefixTmp )
		{
			ushort indSz = m_PrefixO.IndSize;
			ushort no = (ushort)( m_NoOldPacks - m_NoDelPacks );
			no += m_NoNewPacks;

			int len = 0;
			
			{//-----------1-----------
				DocIndex indOld = m_PrefixO[0];
				indOld.Bind( streamTmp, indOld.Offset, indSz );
				indOld.Save();
				prefixTmp[0].SetNoIndexes( (ushort)no );
			}//-----------1-----------
			
			for ( ushort p = 1; p < m_NoOldPacks; ++ p )
			{//-----------1-----------
				// len accumulates the backward move for the entries after each deleted one.
				if ( IsPackDeleted( p ) )
				{
					len -= indSz;
					continue;
				}

				DocIndex indOld = m_PrefixO[p];
				indOld.Bind( streamTmp, indOld.Offset + len, indSz );
				indOld.Save();

				int orgFc = indOld.FcPack;
				indOld.SetFcPack( orgFc + m_ShiftList.GetShift( orgFc ) );
			}//-----------1-----------
			

			ushort nextPackNo = (ushort)( m_NoOldPacks - m_NoDelPacks );

			for ( int i = 0; i < m_NoNewPacks; ++ i )
			{//-----------1-----------
				PACK_INFO packInfo = m_NewPackInfo[i];
				PACK_INFO packInfoNext = m_NewPackInfo[i+1];

				// Each new packet's size is the next PACK_INFO offset (the sentinel, for the last
				// one) minus its own.
				prefixTmp.CreateNewIndex( (ushort)(nextPackNo + i), packInfo.Flag, packInfo.PackType, (uint)(packInfoNext.Offset - packInfo.Offset), packInfo.Offset + m_ShiftList.GetShift(packInfo.Offset), packInfo.UseCount );
			}//-----------1-----------


			for ( PACK_USE pu = (PACK_USE)m_UseCountList.Head; pu != null; pu = (PACK_USE)pu.GetNext() )
			{//-----------1-----------
				ushort prefId = pu.PrefId;
				// Pending counts are keyed by old IDs, so they are renumbered to match the
				// rewritten index.
				prefId -= GetNoDelPacksBefore( prefId );

				prefixTmp[prefId].SetUseCount( pu.UseCount );
			}//-----------1-----------
			
			// Net index byte change. Example: 3 deleted and 2 new 10-byte entries give -30 + 20 =
			// -10.
			return len + indSz * m_NoNewPacks;
		}
		
		/// <summary>
		/// Follows the same steps as SeePackShifts: kept spans are copied at the running shift,
		/// deleted ranges are skipped, and each revision is removed as it is consumed, leaving
		/// m_RevDelPackList empty.
		/// </summary>
		private int CopyPacks( int shift, WPFileStream streamTmp )
		{
			int fcPacksO = m_PrefixO.GetFcInd( m_NoOldPacks );
			int fcEndPcO = m_PrefixO.FCDoc;

			{//-----------1-----------

			//Copy deleted pack
			for ( DocRevise docRevise, rev = (DocRevise)m_RevDelPackList.Head; rev != null; rev = docRevise )
			{
				DocRevise tRev = rev;
				docRevise = (DocRevise)tRev.GetNext();
				int offset = tRev.Offset;

				if ( offset > fcPacksO )
					CopyToStream( fcPacksO, offset, streamTmp, shift );

				shift -= (int)tRev.GetBytesDel();
				fcPacksO = (int)( offset + tRev.LengthOld );
				
				m_RevDelPackList.Remove( rev );
			}
			
			}//-----------1-----------

			if ( fcPacksO < fcEndPcO )
				CopyToStream( fcPacksO, fcEndPcO, streamTmp, shift );
				
			//Copy new Pack
			m_NewPacks.Offset += shift;
			shift += (int)m_NewPacks.GetBytesIns();

			m_NewPacks.Apply( streamTmp );
			m_NewPacks.Clear();

			return shift;
		}
		
		/// <summary>
		/// Unchanged spans are copied and revisions are written at shifted offsets. Each written
		/// range in the copy is parsed to renumber packet IDs. The result is the total file length
		/// change.
		/// </summary>
		private int CopyText( int shift, WPFileStream streamTmp )
		{
			int fcTextO = m_PrefixO.FCDoc;
			int fcEndO  = (int)m_PrefixO.FileSize;

			{//-----------1-----------
			//Copy modified text
			for ( DocRevise docRevise, rev = (DocRevise)m_RevTextList.Head; rev != null; rev = docRevise )
			{//-----------2-----------
				DocRevise tRev = rev;
				docRevise = (DocRevise)tRev.GetNext();
				
				int offset = tRev.Offset;

				if ( offset > fcTextO )
				{
					CopyToStream( fcTextO, offset, streamTmp, shift );

					FixPrefIds( m_parser, fcTextO + shift, (uint)( offset + shift ) );
				}

				//Write new text
				tRev.Offset += shift;
				tRev.Apply( streamTmp );
				FixPrefIds( m_parser, tRev.Offset, (uint)( tRev.Offset + tRev.LengthNew ) );
				
				shift += (int)tRev.LengthNew;
				shift -= (int)tRev.LengthOld;

				fcTextO = (int)(offset + tRev.LengthOld);
				
				m_RevTextList.Remove( rev );
			}//-----------2-----------

			}//-----------1-----------

			if ( fcTextO < fcEndO )
			{
				CopyToStream( fcTextO, fcEndO, streamTmp, shift );
				FixPrefIds( m_parser, fcTextO + shift, (uint)( fcEndO + shift ) );
			}
			
			return shift;
		}

		private bool FixPrefIds( DocParser Parser, int OffsetBegin )
		{
			return FixPrefIds( Parser, OffsetBegin, 0x7fffffff );
		}
		
		private bool FixPrefIds( DocParser Parser )
		{
			return FixPrefIds( Parser, 0, 0x7fffffff );
		}

		private bool FixPrefIds( DocParser parser, int offsetBegin, uint offsetEnd )
		{
			bool isFix = false;

			// With no deletions the numbering is unchanged, so nothing is parsed.
			if ( m_NoDelPacks == 0 )
				return false;

			// Parsing is limited to the given range of the parser's stream; the short overloads
			// pass 0x7fffffff as the end.
			parser.MaxFc = (uint)offsetEnd;
			parser.Stream.SetReadOffset( offsetBegin );

			// Each function's nonzero IDs drop by the number of deleted IDs below them; the method
			// returns whether any ID changed.
			for ( ParseCode code = ParseCode.BEGIN; code != ParseCode.END; code = parser.ReadNext( false, true ) )
			{//-----------1-----------
				if ( code == ParseCode.FNC )
				{//-----------2-----------
					DocFunction aFn = parser.Fnc;
					for ( byte noPrefIds = aFn.NoPrefIds, i = 0; i < noPrefIds; ++ i )
					{
						ushort prefId = aFn.GetPrefId( i );

						if ( prefId != 0 )
						{
							ushort dc = GetNoDelPacksBefore( prefId );

							if ( dc != 0 )
							{
								aFn.SetPrefId( i, (ushort)( prefId - dc ) );
								isFix = true;
							}
						}
					}//End of inner for
				}//-----------2-----------
			}//-----------1-----------
			

			return isFix;
		}

		private void FixChildPrefIds( WPFileStream streamTmp, DocHeader prefixTmp )
		{
			if ( m_NoDelPacks == 0 )
				return;

			// Child IDs in copied packets are still in old numbering: deleted children become 0,
			// the others are renumbered, and block text is parsed the same way.
			ushort no = prefixTmp[0].NoIndexes;

			for ( ushort i = 1; i < no; ++ i )
			{//-----------1-----------

				DocIndex ind = prefixTmp[i];
				bool hasBlocks = ind.HasBlocks;
				bool hasChildPacks = ind.HasChildPacks;

				if ( hasBlocks || hasChildPacks )
				{//-----------2-----------
					bool isFix = false;
					DocPacket pack = prefixTmp.MakePack( i, !hasBlocks );
					ushort noChilPacks = 0xffff;
					List<ushort> childPrefIds = pack.GetChildPrefIds( ref noChilPacks );
					
					for ( ushort n = 0; n < noChilPacks; ++ n )
					{
						ushort childPrefId = childPrefIds[n];
						
						if ( childPrefId == 0 )
							continue;

						if ( IsPackDeleted( childPrefId ) )
						{
							childPrefIds[n] = 0;
							isFix = true;
							continue;
						}

						ushort dc = GetNoDelPacksBefore( childPrefId );
						
						if ( dc != 0 )
						{
							childPrefIds[n] = (ushort)( childPrefId - dc );
							isFix = true;
						}
					}//End of inner for
					
					for ( ushort n = 0; n < pack.NoBlocks; ++ n )
					{
						if ( pack.GetBlockLengs()[n] == 0 )
							continue;

						DocParser parser = new DocParser( pack.GetBlock(n), 0, false );
						if ( FixPrefIds( parser ) )
							isFix = true;
					}//End of inner for

					// Only changed packets are saved back, at their offset in streamTmp.
					if ( isFix )
					{
						streamTmp.SetWriteOffset( pack.FcPack );
						pack.Save( streamTmp );
					}
											
				}//-----------2-----------
			}//-----------1-----------
		}

		/// <summary>
		/// Copies original bytes from offsetBegin up to offsetEnd to offsetBegin + shift in
		/// streamTmp; an empty or reversed range writes nothing.
		/// </summary>
		private void CopyToStream( int offsetBegin, int offsetEnd, WPFileStream streamTmp, int shift )
		{
			const int cBufLen = 350 * 2;
			byte[] buf = new byte[cBufLen];
			
			int length;
			
			m_Stm.SetReadOffset( offsetBegin );
			streamTmp.SetWriteOffset( offsetBegin + shift );

			for ( int offs = offsetBegin; offs < offsetEnd; )
			{//-----------1-----------
				// The last piece takes the remainder: 1500 bytes copy as 700, 700 and 100.
				length = ( offsetEnd - offs ) > cBufLen ? cBufLen : ( offsetEnd - offs );
				m_Stm.Read( buf, (ushort)length );
				streamTmp.Write( buf, (UInt16)length );
				offs += length;
			}//-----------1-----------
		}

		/// <summary>
		/// Reads the packet from the original file and releases one use of each child ID and of
		/// each ID in functions inside its blocks. DeletePacket can recurse back here when those
		/// reach zero.
		/// </summary>
		private void DeleteChildPacks( ushort prefId )
		{
			if ( prefId == 0 )
				return;

			DocIndex ind = m_PrefixO[prefId];
			bool hasBlocks = ind.HasBlocks;
			bool hasChildPacks = ind.HasChildPacks;

			if ( hasBlocks || hasChildPacks )
			{//-----------2-----------
				DocPacket pack = m_PrefixO.MakePack( prefId, !hasBlocks );
				ushort noChilPacks = 0xffff;
				
				List<ushort> childPrefIds = pack.GetChildPrefIds( ref noChilPacks );

				for ( ushort n = 0; n < noChilPacks; ++ n )
					DeletePacket( childPrefIds[n] );

				for ( ushort n = 0; n < pack.NoBlocks; ++ n )
				{//-----------3-----------
					if ( pack.GetBlockLengs()[n] == 0 )
						continue;

					DocParser parser = new DocParser( pack.GetBlock(n), 0, false );
					// Parsing starts at the block's text, and because code starts as BEGIN, the
					// first ReadNext runs before any check.
					parser.GoTextBegin();
					
					ParseCode code = ParseCode.BEGIN;
					while ( code != ParseCode.END )
					{//-----------4-----------

						if ( code == ParseCode.FNC )
						{//-----------5-----------
							DocFunction aFn = parser.Fnc;
							for ( byte i = 0; i < aFn.NoPrefIds; i ++ )
								DeletePacket( aFn.GetPrefId( i ) );
						}//-----------5-----------
							
						code = parser.ReadNext( false, true );
					}//-----------4-----------

				}//-----------3-----------
			}//-----------2-----------
		}//proc DeleteChildPacks

	}
}
