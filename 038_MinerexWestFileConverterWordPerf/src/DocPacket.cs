using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;


namespace Minerex.West.FileConverter.WordPerfectConverter
{
    //////////////////////////////////////////////////////////////////////////////
    // INDEX PACKET
    //
    
    /// <summary>
    /// Provides a class for manipulating a WPD document index packet.
    /// </summary>
    public class DocPacket
    {
		MemoryDocStream m_content;		// the raw packet, as read from file
		uint m_InfoLen;					// the length of the content stream

		ushort m_NoBlocks;				// the number of blocks/text chunks within this packet
		List<MemoryDocStream> m_blocks;		// the blocks/text chunks
		List<uint> m_blockLengs;			// the array of lengths for all the blocks/text chunks

		ushort m_NoChildPacks;			// number of child packets
		List<ushort> m_childPrefIds;		// array of child packets prefix IDs

		uint m_PackSize;				// packet size

		private DocIndex m_IndO = new DocIndex();		// packet index object

        /// <summary>
        /// Initializes a new instance of the DocPacket
        /// with a never used WPD packet.
        /// </summary>
        public DocPacket()
		{
			m_PackSize = 0;
			m_blocks = null;
			m_content = null;
			m_blockLengs = null;
			m_NoChildPacks = 0;
			m_childPrefIds = null;
		}

        /// <summary>
        /// Initializes a new instance of the DocPacket using the
        /// provided GenericDocStream and DocIndex.
        /// </summary>
        /// <param name="StmG">The GenericDocStream to use.</param>
        /// <param name="Ind">The DocIndex to use.</param>
        public DocPacket(GenericDocStream StmG, DocIndex Ind) : this(StmG,Ind,false)
		{

		}

        /// <summary>
        /// Initializes a new instance of the DocPacket using the
        /// provided GenericDocStream and DocIndex.  Optionally, only
        /// the child preference ids will be read from the packet is the
        /// bChildRefOnly parameter is set to true.
        /// </summary>
        /// <param name="StmG">The GenericDocStream to use.</param>
        /// <param name="Ind">The DocIndex to use.</param>
        /// <param name="bChildRefOnly">If true, only read the child preference ids.</param>
        public DocPacket(GenericDocStream StmG, DocIndex Ind, bool bChildRefOnly)
		{
			m_IndO = Ind;
			m_PackSize = m_IndO.PackSize;
			m_blocks = null;
			m_content = null;
			m_blockLengs = null;
			m_NoChildPacks = 0;
			m_childPrefIds = null;

			FillUp(ref StmG,bChildRefOnly);
		}

        /// <summary>
        /// Saves the packet to the given GenericDocStream.
        /// </summary>
        /// <param name="StmG">The GenericDocStream in which to save this DocPacket.</param>
        public void Save(GenericDocStream StmG)
		{
			// In child-ref-only mode only the child ids are written, so the size taken from the
			// index is kept; otherwise the size is rebuilt from zero as each part is written.
			if (!m_bChildRefOnly)
			{
				m_PackSize = 0;
			}

			int nChildPacksSize = 0;

			// save child packs info
			if (HasChildPacks)
			{
				StmG.Write(m_NoChildPacks);
				if (m_NoChildPacks != 0)
				{
					StmG.Write(Util.ToByteArray(m_childPrefIds),(uint)sizeof(ushort) * m_NoChildPacks);
				}
				// Child info is the ushort count plus one ushort per id, e.g. 3 children take 8
				// bytes.
				if (!m_bChildRefOnly) m_PackSize += (uint)(nChildPacksSize = sizeof(ushort) * (m_NoChildPacks + 1));
			}

			if (m_bChildRefOnly) return;

			// save blocks info
			if (HasBlocks)
			{
				StmG.Write(m_NoBlocks);
				if (m_NoBlocks != 0)
				{
					// Offset from the packet start to the first block's data, which FillUp seeks
					// to: count (2) + offset and lengths (4 each) + content + child info. E.g. 2
					// blocks, 10 content bytes, 1 child: 2 + 12 + 10 + 4 = 28.
					StmG.Write((int)(2 + 4 * (m_NoBlocks + 1) + m_InfoLen + nChildPacksSize));	// we need to store the total size for future packets if any
					StmG.Write(Util.ToByteArray(m_blockLengs), (uint)sizeof(uint) * m_NoBlocks);
				}
				m_PackSize += (uint)sizeof(ushort) + (m_NoBlocks != 0 ? (uint)sizeof(uint) * (m_NoBlocks + 1u) : 0u);
			}

			// save content
			if (m_InfoLen != 0)
			{
				StmG.Write(m_content.Buffer,m_InfoLen);
				m_PackSize += m_InfoLen;
			}

			// save blocks contents
			if (HasBlocks)
			{
				for (ushort i = 0; i < m_NoBlocks; i++)
				{
					uint len = (uint)m_blockLengs[i];
					if (len != 0)
					{
						// Only len bytes are written, and zero-length blocks are skipped because
						// GetBlockText returns null for them.
						StmG.Write(GetBlockText(i),len);
						m_PackSize += len;
					}
				}
			}
		}

        /// <summary>
        /// Gets the block text from a given block no.
        /// </summary>
        /// <param name="BlockNo">The block no from which to retrieve text.</param>
        /// <returns>The block text (as an array of Bytes)</returns>
        public byte[] GetBlockText(ushort BlockNo)
		{
			if (m_blockLengs[BlockNo] != 0)
			{
				return m_blocks[BlockNo].Buffer;
			}

			return null;
		}

        /// <summary>
        /// Gets the block from a given block no.
        /// </summary>
        /// <param name="BlockNo">The block no from which to retrieve the block.</param>
        /// <returns>A MemoryDocStream containing the block.</returns>
        public MemoryDocStream GetBlock(ushort BlockNo)
		{
			return m_blocks[BlockNo];
		}

        /// <summary>
        /// Gets the content.
        /// </summary>
        /// <returns>The content as an array of Bytes.</returns>
        public byte[] GetContent()
		{
			uint i = 0;
			return GetContent(ref i);
		}

        /// <summary>
        /// Gets the content along with it's length.
        /// </summary>
        /// <param name="infoLen">The length of the content</param>
        /// <returns>The content as an array of Bytes.</returns>
        public byte[] GetContent(ref uint infoLen)
		{
			// The length is only reported when the caller passes a nonzero value; GetContent()
			// passes 0 and so gets none.
			if (infoLen != 0)
			{
				infoLen = m_InfoLen;
			}
			// Null rather than an empty array when there is no content.
			if (m_InfoLen == 0) return null;

			return m_content.Buffer;
		}

        /// <summary>
        /// Gets the block lengths.
        /// </summary>
        /// <returns>A List of UInt32 containing all the block lengths.</returns>
        public List<uint> GetBlockLengs()
		{
			ushort i;
			return GetBlockLengs(out i);
		}

        /// <summary>
        /// Gets the block lengths.
        /// </summary>
        /// <param name="noBlocks">Receives the number of blocks.</param>
        /// <returns>A List of UInt32 containing all the block lengths.</returns>
        public List<uint> GetBlockLengs(out ushort noBlocks)
		{
			noBlocks = m_NoBlocks;
			return m_blockLengs;
		}

        /// <summary>
        /// Sets the bkm value.
        /// </summary>
        /// <param name="Name">The name of the bkm.</param>
        /// <param name="bPaired">True of the Bkm is of type paired.</param>
        public void SetBkm(string Name, bool bPaired)
		{
			// Disposes any previous content and clears blocks and child ids before the bookmark
			// content is built.
			Init();

			ushort len = (ushort)Name.Length;

			// Content is a 4-byte header, one ushort per character and a ushort terminator, e.g.
			// "ab" gives 2 * 3 + 4 = 10 bytes. Name must not be null.
			m_InfoLen = (uint)sizeof(ushort) * (uint)(len + 1) + 4;
			m_content = new MemoryDocStream("pack",(int)m_InfoLen);

			m_content.Write((short)0);
			// 16 marks a paired bookmark, 0 an unpaired one.
			m_content.Write((sbyte)(bPaired?16:0));
			m_content.Write((sbyte)0);
			for (ushort i = 0; i < len; i++)
			{
				m_content.Write((ushort)Name[i]);
			}
			m_content.Write((ushort)0);

			ushort nChildren = 1;
			if (bPaired)
			{
				nChildren++;
			}

			m_IndO.Set((byte)0,(byte)9,0,-1,nChildren);
		}
		
        /// <summary>
        /// Determines if the packet has child packets.
        /// </summary>
        public bool HasChildPacks
        {
            get
            {
                return m_IndO.HasChildPacks;
            }
        }

        /// <summary>
        /// Determines if the packet has blocks.
        /// </summary>
        public bool HasBlocks
        {
            get
            {
                return m_IndO.HasBlocks;
            }
        }


        /// <summary>
        /// Allows indexing into the blocks in this object.
        /// </summary>
        /// <param name="BlockNo">The buffer containing only the block.</param>
        public byte[] this[ushort BlockNo]
        {
            get
            {
                return (GetBlockText(BlockNo));
            }

        }

        /// <summary>
        /// Gets the number of child packets.
        /// </summary>
        public ushort NoChildPacks
		{
			get
			{
				return m_NoChildPacks;
			}
		}

        /// <summary>
        /// Gets the number of blocks.
        /// </summary>
        public ushort NoBlocks
		{
			get
			{
				return m_NoBlocks;
			}
		}

        /// <summary>
        /// Gets the file offset of this packet.
        /// </summary>
        public int FcPack
        {
            get
            {
                return m_IndO.FcPack;
            }
        }

        /// <summary>
        /// Gets the packet flag.
        /// </summary>
        public byte Flag
        {
            get
            {
                return m_IndO.Flag;
            }
        }

        /// <summary>
        /// Gets the type of this packet.
        /// </summary>
        public byte PackType
        {
            get
            {
                return m_IndO.PackType;
            }
        }

        /// <summary>
        /// Gets the usage of this packet.
        /// </summary>
        public ushort UseCount
        {
            get
            {
                return m_IndO.UseCount;
            }
        }

        /// <summary>
        /// Gets the packet size.
        /// </summary>
        public uint PacketSize {
            get {
                return m_PackSize;
            }
        }

        bool m_bChildRefOnly;		// true if the instance has only been used to get child packet ids

        /// <summary>
        /// Resets everything except m_IndO and m_PackSize.
        /// </summary>
        void Init()
		{
			if (m_content != null)
			{
				m_content.Dispose();
			}
			m_blocks = null;
			m_blockLengs = null;
			m_InfoLen = m_NoBlocks = m_NoChildPacks = 0;
			m_childPrefIds = null;

			m_bChildRefOnly = false;
		}

		
		void FillUp(ref GenericDocStream StmG)
		{
			FillUp(ref StmG, false);
		}
		
		void FillUp(ref GenericDocStream StmG,bool childRefOnly)
		{
			int nFilePos = StmG.CurrentOffset;
			// Init clears m_bChildRefOnly, so the flag must be set after this call.
			Init();

			m_bChildRefOnly = childRefOnly;

			// Reading starts at the packet's own offset; the caller's position is restored at the
			// end.
			StmG.SetReadOffset(m_IndO.FcPack);
			
			
			// get child packs info
			if (HasChildPacks)
			{
				StmG.Read(out m_NoChildPacks);

				if (m_NoChildPacks != 0)
				{
					byte[] childPackPrefIds = new byte[sizeof(ushort) * m_NoChildPacks];
					StmG.Read(childPackPrefIds, sizeof(ushort) * m_NoChildPacks);

					// Ids are read as Int16 and cast to ushort, which keeps the same 16 bits.
					List<short> childPackPrefIds_list = Util.ToListOf<short>(childPackPrefIds, BitConverter.ToInt16);
					m_childPrefIds = new List<ushort>(childPackPrefIds_list.Count);
					foreach (var val in childPackPrefIds_list)
					{
						m_childPrefIds.Add((ushort)val);
					}
				}
			}
			

			// Child-ref-only reads stop here, leaving blocks and content empty and the size as
			// given by the index.
			if (childRefOnly) return;

			int iBlocksInfo = 0;

			// get blocks info
			if (HasBlocks)
			{
				StmG.Read(out m_NoBlocks);
				if (m_NoBlocks != 0)
				{
					m_blockLengs = new List<uint>(m_NoBlocks);
					m_blocks = new List<MemoryDocStream>(m_NoBlocks);
					for (int i = 0; i < m_NoBlocks; i++)
					{
						m_blocks.Add(new MemoryDocStream());
					}

					// Offset from the packet start to the block data, matching what Save writes.
					StmG.Read(out iBlocksInfo);

					byte[] blockLengs = new byte[sizeof(uint) * m_NoBlocks];
					StmG.Read(blockLengs, sizeof(uint) * m_NoBlocks);

					List<Int32> blockLengs_list = Util.ToListOf<Int32>(blockLengs, BitConverter.ToInt32);
					// Summed as long so up to 65535 non-negative Int32 lengths cannot overflow.
					long blocksTotal = 0;
					foreach (var val in blockLengs_list)
					{
						if (val < 0)
						{
							throw new InvalidDataException("Invalid block length in packet.");
						}
						m_blockLengs.Add((uint)val);
						blocksTotal += val;
					}

					// packet's content length
					long infoLen = (long)m_IndO.FcPack + iBlocksInfo - StmG.CurrentOffset;
					// Block data must fit inside the packet size taken from the index.
					if (iBlocksInfo < 0 || infoLen < 0 || (long)iBlocksInfo + blocksTotal > (long)m_PackSize)
					{
						throw new InvalidDataException("Invalid packet layout.");
					}
					m_InfoLen = (uint)infoLen;
				}
			}

			// With no blocks the content runs to the end of the packet, e.g. FcPack 1000, size 40,
			// position 1002 gives 38 bytes.
			if (m_NoBlocks == 0)
			{
				// packet's content length
				long infoLen = (long)m_IndO.FcPack + (long)m_PackSize - StmG.CurrentOffset;
				// The length is later passed as int to MemoryDocStream.
				if (infoLen < 0 || infoLen > int.MaxValue)
				{
					throw new InvalidDataException("Invalid packet size.");
				}
				m_InfoLen = (uint)infoLen;
			}


			if (m_InfoLen != 0)
			{
				m_content = new MemoryDocStream("pack",(int)m_InfoLen);
				m_content.CopyFrom(StmG,m_InfoLen);
			}

			
			if (m_NoBlocks != 0)
			{
				// Seeks explicitly to the block data instead of relying on the position after the
				// content.
				StmG.SetReadOffset(m_IndO.FcPack + iBlocksInfo);
				for (ushort i = 0; i < m_NoBlocks; i++)
				{
					uint blockLeng = m_blockLengs[i];

					// A zero-length block keeps its unopened MemoryDocStream.
					if (blockLeng == 0) continue;

					m_blocks[i].Open((int)blockLeng);
					m_blocks[i].CopyFrom(StmG,m_blockLengs[i]);
				}
			}

			StmG.SetReadOffset(nFilePos);
		}

		void Copy(DocPacket pack)
		{
			m_IndO = pack.m_IndO;
			// Init leaves m_IndO and m_PackSize untouched, so the index taken from the source
			// survives.
			Init();
			m_InfoLen = pack.m_InfoLen;
			m_NoBlocks = pack.m_NoBlocks;
			m_NoChildPacks = pack.m_NoChildPacks;
			m_PackSize = pack.m_PackSize;
			// Set after Init, which would otherwise reset it.
			m_bChildRefOnly = pack.m_bChildRefOnly;

			//get content copied
			if (m_InfoLen != 0)
			{
				m_content = new MemoryDocStream("pack",(int)m_InfoLen);
				byte[] buf = pack.m_content.Buffer;
				m_content.Write(buf,m_InfoLen);				
			}

			//get blocks copied
			if (m_NoBlocks != 0)
			{
				m_blockLengs = new List<uint>(m_NoBlocks);
				MemoryDocStream[] foo = new MemoryDocStream[m_NoBlocks];
				m_blocks = new List<MemoryDocStream>(foo);
			
				for (ushort i = 0; i < m_NoBlocks; i++)
				{
					m_blockLengs.Add(pack.m_blockLengs[i]);
					m_blocks[i] = new MemoryDocStream();
					m_blocks[i].Open((int)m_blockLengs[i]);
					m_blocks[i].Write(pack.m_blocks[i].Buffer,m_blockLengs[i]);
				}
			}

			if (m_NoChildPacks != 0)
			{
				m_childPrefIds = new List<ushort>();
				m_childPrefIds.AddRange(pack.m_childPrefIds);
			}
		}
		
        /// <summary>
        /// Gets the child preference ids as a List of UInt16.
        /// </summary>
        /// <returns>All the child preference ids (as a List of UInt16).</returns>
        public List<ushort> GetChildPrefIds()
		{
			ushort i = 0;
			return GetChildPrefIds(ref i);
		}

        /// <summary>
        /// Gets the child preference ids as a List of UInt16.
        /// </summary>
        /// <param name="noPrefIds">If nonzero, receives the number of child preference ids.</param>
        /// <returns>All the child preference ids (as a List of UInt16).</returns>
        public List<ushort> GetChildPrefIds(ref ushort noPrefIds) {
            // The count is only reported when the caller passes a nonzero value.
            if (noPrefIds != 0) {
                noPrefIds = m_NoChildPacks;
            }
            return m_childPrefIds;
        }
    }
}
