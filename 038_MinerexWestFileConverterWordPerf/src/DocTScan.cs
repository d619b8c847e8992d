/*
 * Converts a parsed WordPerfect document into tagged output by walking the parser's stream of
 * characters and function codes and passing the results to an SgmWriter. DoScan() makes one pass
 * over the main text: characters go to ProcChar and function codes go to ProcFnc. ProcFnc
 * dispatches by code to handlers that update the shared DocTAttr state, the DocPage counters and
 * the per-page header and footer arrays. References to footnotes, endnotes, comments, headers and
 * footers met along the way are queued as SubdRef cells in seven DocList slots and numbered, and a
 * reference tag is written in place when allowed. After the main text, each queued subdocument is
 * converted by building its packet from the document header and scanning every block through the
 * same DoScan, so subdocument numbers follow reference numbers; comments are drained in further
 * rounds and the writer is disposed last.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Minerex.West.Ffc.FfcUtilities;


namespace Minerex.West.FileConverter.WordPerfectConverter
{
    /// <summary>
    /// Holds all conversion state for one document. The parser and writer given to the constructor
    /// are shared by the main pass and by every subdocument pass, so attribute, page and queue
    /// state carries from one pass to the next unless it is reset explicitly.
    /// </summary>
    public class DocTScan
    {
        /// <summary>
        /// Wraps the one-byte tab definition that ProcFnc takes from the sub code of function 0xE0
        /// and reads single bits or groups of bits out of it; the byte is stored unchanged.
        /// </summary>
        private class TAB_DEF
        {
            /// <summary>
            /// Tab tdef
            /// </summary>
            private byte m_tabDef;

            /// <summary>
            /// Tab Def
            /// </summary>
            public byte TabDef 
            {
                get
                {
                    return m_tabDef;
                }
                set
                {
                    m_tabDef = value;
                }
            }

            /// <summary>
            /// soft tab?
            /// </summary>
            public byte fSoftType
            {
                get
                {
                    // Each flag property tests one bit and turns the result into 0 or 1. For
                    // example, a definition byte of 0x23 gives fSoftType 1, fDotLeader 1 and
                    // fIndent 1, and all other flags 0.
                    return (byte)(((m_tabDef & 1) == 0) ? 0 : 1);
                }
            }

            /// <summary>
            /// use dot leaders?
            /// </summary>
            public byte fDotLeader
            {
                get
                {
                    return (byte)(((m_tabDef & 2) == 0) ? 0 : 1);
                }
            }

            /// <summary>
            /// stop at first instance of char
            /// </summary>
            public byte fGenericSearch
            {
                get
                {
                    return (byte)(((m_tabDef & 4) == 0) ? 0 : 1);
                }
            }

            /// <summary>
            /// set if modifier present
            /// </summary>
            public byte Modifier
            {
                get
                {
                    return (byte)(((m_tabDef & 8) == 0) ? 0 : 1);
                }
            }

            /// <summary>
            /// move to next tab stop
            /// </summary>
            public byte fNextTab
            {
                get
                {
                    return (byte)(((m_tabDef & 16) == 0) ? 0 : 1);
                }
            }

            /// <summary>
            /// is indent
            /// </summary>
            public byte fIndent
            {
                get
                {
                    return (byte)(((m_tabDef & 32) == 0) ? 0 : 1);
                }
            }

            /// <summary>
            /// alignment:
            /// 0 left, 1 center, 2 right, 3 decimal
            /// </summary>
            public byte Alignment
            {
                get
                {
                    // The top two bits give a value from 0 to 3; a byte of 0x80 gives 2 and a byte
                    // of 0x40 gives 1. ProcTab handles value 0 separately from all other values.
                    return (byte)(this.m_tabDef >> 6);
                }
            }

            /// <summary>
            /// tab type:
            /// open, vert line, hspace fill, etc.
            /// </summary>
            public byte TabType
            {
                get
                {
                    // Shifting by three keeps bits 3 to 7, so the alignment bits stay part of this
                    // value. ProcTab compares it with 0, which holds only for bytes below 8, and
                    // with 8, which holds for bytes 0x40 to 0x47, where Alignment is 1.
                    return (byte)(this.m_tabDef >> 3);
                }
            }

            /// <summary>
            /// Constructor. Initializes the TabDef data.
            /// </summary>
            /// <param name="tabDef"> type of tab.</param>
            public TAB_DEF(byte tabDef)
            {
                this.TabDef = tabDef;
            }
        }

        /// <summary>
        /// Wraps the 16-bit cell information word that ProcEmbeddedFnc reads from an embedded
        /// function with code 132; only fUseCellJust and Alighment are read there.
        /// </summary>
        private class CELL_INFO
        {
            /// <summary>
            /// information about cell
            /// </summary>
            private UInt16 m_flag;

            /// <summary>
            /// alignment
            /// </summary>
            private UInt16 m_alighment;

            /// <summary>
            /// information about cell
            /// </summary>
            public UInt16 Flag
            {
                get
                {
                    return m_flag;
                }
                set
                {
                    m_flag = value;
                }
            }

            /// <summary>
            /// use cell attributes?
            /// </summary>
            public byte fUseCellAttr
            {
                get
                {
                    // Bit 0 of the word, giving 0 or 1.
                    return (byte)(this.m_flag & 1);
                }
            }

            /// <summary>
            /// use cell justification?
            /// </summary>
            public byte fUseCellJust
            {
                get
                {
                    // Shifting by one and casting to byte keeps bits 1 to 8 of the word, so
                    // ProcEmbeddedFnc treats it as set whenever any of those bits is set. A word
                    // of 0x0302 gives 0x81.
                    return (byte)(this.m_flag >> 1);
                }
            }

            /// <summary>
            /// spare
            /// </summary>
            public UInt16 Spare
            {
                get
                {
                    // Shifts by two and casts to byte, so the result holds bits 2 to 9 of the
                    // word, widened back to 16 bits.
                    return (byte)(this.m_flag >> 2);
                }
            }

            /// <summary>
            /// cell justification
            /// </summary>
            public UInt16 Alighment
            {
                get
                {
                    // The high byte of the word; a word of 0x0302 gives 3, which ProcEmbeddedFnc
                    // casts to ParagraphAlignment.
                    return (byte)(this.m_flag >> 8);
                }
            }

            /// <summary>
            /// Constructor. Initializes the cell info.
            /// </summary>
            /// <param name="info">information about cell.</param>
            public CELL_INFO(UInt16 info)
            {
                this.m_flag = info;
            }
        }

        /// <summary>
        /// List of cell content
        /// </summary>
        private class SubdRef : DocCell
        {
            /// <summary>
            /// subdocument's references
            /// </summary>
            private List<UInt16> m_PrefId = new List<UInt16>(10);

            /// <summary>
            /// Constructor. Creates a new cell containing a subdocument's reference.
            /// </summary>
            /// <param name="PrefId"> reference to subdocument.</param>
            public SubdRef(UInt16 PrefId)
            {
                // Each cell starts with one id. AddSubdPrefId appends further ids to the tail cell
                // until it holds ten, then opens a new cell.
                this.m_PrefId.Add(PrefId);
            }

            /// <summary>
            /// number of subdocument's references in this cell
            /// </summary>
            public byte Count
            {
                get
                {
                    // The cast to byte is enough because AddSubdPrefId never lets a cell grow past
                    // ten ids.
                    return (byte)this.m_PrefId.Count;
                }
            }

            /// <summary>
            /// adds reference to subdocument to this cell.
            /// </summary>
            /// <param name="PrefId"> reference to subdocument.</param>
            public void AddPrefId(UInt16 PrefId)
            {
                this.m_PrefId.Add(PrefId);
            }

            /// <summary>
            /// returns nth reference to subdocument.
            /// </summary>
            /// <param name="n"> index.</param>
            /// <returns>n-th reference to subdocument.</returns>
            public UInt16 GetPrefId(byte n)
            {
                // Indexes the list directly, so an index at or beyond Count throws
                // ArgumentOutOfRangeException. The callers loop only up to the Count of the cell
                // they index.
                return m_PrefId[n];
            }
        }

        // private data members
        private string m_ErrorMessage = string.Empty;
        private Int16 m_Errno;
        /// <summary>
        /// The constructor replaces this default instance with one built from the writer and
        /// parser. It carries paragraph, style, font, table and hidden-text state across all scans,
        /// and ProcSubd calls Init on it before each subdocument block.
        /// </summary>
        private DocTAttr m_TAttr = new DocTAttr();
        private DocParser m_Parser = null;
        private SgmWriter m_Writer = null;
        /// <summary>
        /// Page counters, numbering methods and the page number format. PageBreak advances it,
        /// functions 0xD8 to 0xDC set or change it, and WritePageNumber reads it.
        /// </summary>
        private DocPage m_Page = new DocPage();
        /// <summary>
        /// Set once by SetDefaultFont and reapplied by SetFont at the start of every scanned part.
        /// The value 0xFFFF means no font, and SetFont then clears the font name.
        /// </summary>
        private UInt16 m_DefFontPrefId;
        /// <summary>
        /// Position at which the off function of a style pair is expected: the on function's fc
        /// plus its size. The off function replays the style data only when its fc equals this
        /// value, and then resets it to 0.
        /// </summary>
        private int m_ExpectedStyleOffFc = 0;
        /// <summary>
        /// True only during the main pass. It lets WritePageNumber write anything and makes DoScan
        /// close the part at the file size instead of at 0.
        /// </summary>
        private bool m_bInMainDocument = false;
        /// <summary>
        /// Indexed by the SubDocument value cast to Int16. The order matches m_Subd, where
        /// ProcSubd() reads slots 0 and 1 as header pairs, 2 and 3 as footer pairs, 4 as footnotes,
        /// 5 as endnotes and 6 as comments.
        /// </summary>
        private List<TagType> m_SubTag = new List<TagType>() { TagType.header, TagType.header, TagType.footer, TagType.footer, TagType.fntext, TagType.entext, TagType.annot };
        /// <summary>
        /// Reference tags that AddSubdPrefId writes inline, in the same slot order. The header and
        /// footer slots hold unknown, so the one-reference ProcSubd never marks those types for
        /// merging.
        /// </summary>
        private List<TagType> m_SubRefTag = new List<TagType>() { TagType.unknown, TagType.unknown, TagType.unknown, TagType.unknown, TagType.fnref, TagType.enref, TagType.anref };
        /// <summary>
        /// One queue of SubdRef cells per slot. The constructor fills all seven, and AddSubdPrefId
        /// appends to them during scanning.
        /// </summary>
        private List<DocList> m_Subd = new List<DocList>(7);
        /// <summary>
        /// Queue that AddSubdPrefId uses for comment references. It starts as m_Subd[6], and
        /// DoScan() swaps it for new lists while it drains comments in rounds.
        /// </summary>
        private DocList m_comments;
        /// <summary>
        /// Prefix id taken from the last footnote or endnote reference function (0xD7 with sub code
        /// 0 or 2) and cleared by sub code 1 or 3. While it is nonzero, function 0xDA queues it as
        /// footnote or endnote text.
        /// </summary>
        private UInt16 m_RefPrefId = 0;
        /// <summary>
        /// Last header or footer prefix id defined in each of the four slots during the current
        /// part. WritePageNumber falls back to it for any page that defines none.
        /// </summary>
        private UInt16[] m_HeadFootLastPrefIds = new UInt16[4];
        /// <summary>
        /// Odd and even bits belonging to the last definition in each slot. WritePageNumber reads
        /// bit 0 as valid on odd pages and bit 1 as valid on even pages.
        /// </summary>
        private byte[] m_fHeadFootOddEvenLast = new byte[4];
        /// <summary>
        /// Header or footer chosen for the page being built. WritePageNumber fills empty slots from
        /// the last-seen arrays and clears all four after writing the page number.
        /// </summary>
        private UInt16[] m_HeadFootPagePrefIds = new UInt16[4];
        /// <summary>
        /// Per-slot suppression that form function 0xD1 sets with sub code 2. It lasts until the
        /// next page number is written.
        /// </summary>
        private bool[] m_bHeadFootPageSuppres = new bool[4];
        private byte[] m_fHeadFootOddEvenPage = new byte[4];
        /// <summary>
        /// Number of references queued per slot. This value becomes the number in each reference
        /// tag and in the header= and footer= attributes of page numbers.
        /// </summary>
        private int[] m_SubdRefCount = new int[7];
        /// <summary>
        /// Number of subdocuments processed per slot. It numbers the subdocument tags, and because
        /// ids are processed in queue order, the Nth subdocument matches the Nth reference.
        /// </summary>
        private int[] m_SubdCount = new int[7];
        private DocMerger m_Merger = new DocMerger();
        private int m_NoSubdocToMerge = 0;

        static SubddocumentCode[] m_SubdCode = new SubddocumentCode[7];

        /// <summary>
        /// Constructor. Initializes the WordPerfect file document converter.
        /// </summary>
        /// <param name="Parser">info about WP file.</param>
        /// <param name="Writer">converted doc output writer object.</param>
        public DocTScan(DocParser Parser, SgmWriter Writer)
        {
            // The two-argument DocTAttr replaces the default instance, so attribute output goes to
            // this writer and reads this parser.
            m_Parser = Parser;
            m_Writer = Writer;
            m_TAttr = new DocTAttr(Writer, Parser);
            m_RefPrefId = 0;
            m_NoSubdocToMerge = 0;
            m_ExpectedStyleOffFc = 0;
            // Creates one empty queue per subdocument slot. The count of seven must match
            // m_SubTag, m_SubRefTag and the counter arrays, which are all indexed by the same
            // SubDocument value.
            for (int n = 0; n < 7; ++n)
            {
                this.m_Subd.Add(new DocList());
            }
            // Comments queued during the main pass go straight into slot 6, so ProcSubd() finds
            // them there.
            this.m_comments = this.m_Subd[6];
        }

        /// <summary>
        /// Does the actual work of converting the WordPerfect doc.
        /// </summary>
        public void DoScan()
        {
            // Every count is reset so numbering of subdocuments and references starts again at 1
            // for each slot.
            m_ErrorMessage = string.Empty;
            Int16 i;

            for (i = 0; i < 7; ++i)
            {
                m_SubdCount[i] = m_SubdRefCount[i] = 0;
            }

            // Set before the main scan so that PageBreak and the end of DoScan write page numbers.
            m_bInMainDocument = true;

            // set default font
            SetDefaultFont();
            // The SGM wrapper is written only for SGML output, and the closing wrapper below is
            // written under the same test, so the two always match.
            if (m_Writer.TagAllowed.outFileType == OutputFormatType.SGML)
            {
                m_Writer.WriteTag(true, "SGM");
            }

            // do the actual work
            DoScan(this.m_Parser);
            // The main document is ended before any subdocument is written, so all subdocument
            // elements follow the main text in the output.
            m_Writer.EndDoc();
            Logger.Write(LogLevel.CONVERTER_INFO, "{0} subdocs to merge", m_NoSubdocToMerge);

            // Cleared before subdocuments so that their scans write no page numbers and close
            // their last paragraph at position 0.
            m_bInMainDocument = false;

            //process doc's subdocuments
            bool bCommTagsAllowed =
                this.m_Writer.IsTagAllowed(this.m_SubTag[(Int16)SubDocument.COMM])
                || this.m_Writer.IsTagAllowed(this.m_SubRefTag[(Int16)SubDocument.COMM]);
            // When comment tags are on, main-pass comments stay in m_Subd[6] for ProcSubd(), and a
            // new list collects comments referenced from inside subdocuments. When both comment
            // tags are off, AddSubdPrefId queues no comments at all.
            if (bCommTagsAllowed) // comment tags allowed
            {
                Logger.Write(LogLevel.CONVERTER_INFO, "comments allowed");
                this.m_comments = new DocList();
            }
            ProcSubd();
            if (bCommTagsAllowed) // comment tags allowed
            {
                // Each round swaps in an empty list before converting the current one, so comments
                // referenced from a comment land in the next round. The loop ends once a round
                // queues nothing.
                while (this.m_comments.Length != 0) // more comments to process
                {
                    DocList commentList = this.m_comments;
                    this.m_comments = new DocList();
                    ProcSubd(SubDocument.COMM, commentList);
                }
            }


            if (m_Writer.TagAllowed.outFileType == OutputFormatType.SGML)
            {
                m_Writer.WriteTag(false, "SGM");
            }
            // The writer is disposed as the last step, after the closing SGM tag.
            m_Writer.Dispose();
        }
        /// <summary>
        /// Processes the sudocuments
        /// </summary>
        private void ProcSubd()
        {
            // The order of these calls fixes the output order: footnotes, endnotes, main-pass
            // comments, headers, then footers. Headers and footers are paired lists that are read
            // in step.
            ProcSubd(SubDocument.FTN, this.m_Subd[4]);
            ProcSubd(SubDocument.END, this.m_Subd[5]);
            ProcSubd(SubDocument.COMM, this.m_Subd[6]);
            ProcSubd(SubDocument.HEAD, this.m_Subd[0], this.m_Subd[1]);
            ProcSubd(SubDocument.FOOT, this.m_Subd[2], this.m_Subd[3]);
        }

        /// <summary>
        /// Processes the subdocument list containing one reference.
        /// </summary>
        /// <param name="subdType"> type of subdocument.</param>
        /// <param name="subdList"> list subdocument's reference.</param>
        private void ProcSubd(SubDocument subdType, DocList subdList)
        {
            Logger.Write(LogLevel.CONVERTER_INFO, "type: {0}", subdType);
            // A missing or empty queue writes nothing, not even a subdocument tag.
            if (subdList == null || subdList.IsEmpty())
            {
                Logger.Write(LogLevel.CONVERTER_INFO, "empty subdocument list");
                return;
            }
            // Walks cells in queue order and every id inside each cell, which is the order in
            // which AddSubdPrefId numbered the references.
            for (SubdRef pCell = (SubdRef)subdList.Head; pCell != null; pCell = (SubdRef)pCell.GetNext())
            {
                byte Count = pCell.Count;
                for (byte i = 0; i < Count; i++)
                {
                    ProcSubd(subdType, pCell.GetPrefId(i));
                }
            }
        }

        /// <summary>
        /// Processes the subdocument list containing two references.
        /// </summary>
        /// <param name="subdType"> type of subdocument.</param>
        /// <param name="subdList1"> list of subdocuments' first references.</param>
        /// <param name="subdList2"> list of subdocuments' second references.</param>
        private void ProcSubd(SubDocument subdType, DocList subdList1, DocList subdList2)
        {
            Logger.Write(LogLevel.CONVERTER_INFO, "type: {0}", subdType);
            // Both lists must be non-empty. WritePageNumber adds header and footer ids only in
            // pairs, so cell i and id i of one list match cell i and id i of the other.
            if (subdList1 == null || subdList1.IsEmpty()
                || subdList2 == null || subdList2.IsEmpty())
            {
                Logger.Write(LogLevel.CONVERTER_INFO, "empty subdocument list");
                return;
            }
            for (SubdRef pCell1 = (SubdRef)subdList1.Head, pCell2 = (SubdRef)subdList2.Head;
                pCell1 != null && pCell2 != null;
                pCell1 = (SubdRef)pCell1.GetNext(), pCell2 = (SubdRef)pCell2.GetNext())
            {
                // Count is taken from the first list's cell, and the same index is read from the
                // matching cell of the second list.
                byte Count = pCell1.Count;
                for (byte i = 0; i < Count; i++)
                {
                    ProcSubd(subdType, pCell1.GetPrefId(i), pCell2.GetPrefId(i));
                }
            }
        }

        /// <summary>
        /// Processes the subdocument containing one reference.
        /// </summary>
        /// <param name="subdType"> type of subdocument.</param>
        /// <param name="prefId"> subdocument's reference.</param>
        private void ProcSubd(SubDocument subdType, UInt16 prefId)
        {
            Logger.Write(LogLevel.CONVERTER_INFO, "subdoc. Type: {0}, PrefId: {1}", subdType, prefId);
            // A subdocument whose tag the writer disallows is skipped before counting, so it takes
            // no number.
            if (!m_Writer.IsTagAllowed(this.m_SubTag[(Int16)subdType]))
            {
                // check if this kind of subdocument is allowed
                Logger.Write(LogLevel.CONVERTER_INFO, "not allowed");
                return;
            }
            // The count grows before the zero check, so an empty reference still takes a number
            // and later subdocuments keep the number given to their references.
            Int32 sudbDocCount = ++m_SubdCount[(Int16)subdType];

            // intentionally placed here to let downstream apps count subdocuments
            if (prefId == 0)
            {
                return;
            }

            bool bMerge = (m_SubRefTag[(Int16)subdType] != TagType.unknown
                            && m_NoSubdocToMerge != 0)
                            ? true : false;
            if (bMerge)
            {
                Logger.Write(LogLevel.CONVERTER_INFO, "merge");
            }
            DocHeader Header = m_Parser.Header;
            // The opening tag carries the subdocument number. The closing tag below is written
            // even when the packet has no blocks, which gives an empty element.
            m_Writer.WriteTag(m_SubTag[(Int16)subdType], sudbDocCount.ToString());

            // Each block of the packet is parsed on its own. Attributes and font are reset before
            // each block so that nothing carries over from the previous block or the main text.
            // The first and last flags make only the first block open a page tag and only the last
            // block close it.
            if (Header[prefId].HasBlocks)
            {
                DocPacket Pack = Header.MakePack(prefId);
                UInt16 childrenCount = Pack.NoBlocks;
                for (UInt16 ichild = 0; ichild < childrenCount; ++ichild)
                {
                    Logger.Write(LogLevel.CONVERTER_INFO, "chunk#: {0}", ichild);
                    this.m_TAttr.Init();
                    SetFont(this.m_DefFontPrefId);
                    DocParser parser = new DocParser(Pack.GetBlock(ichild), 0, false);
                    DoScan(parser, ichild == 0, ichild == (childrenCount - 1));
                }
            }
            m_Writer.WriteTag(false, m_SubTag[(Int16)subdType]);

        }

        /// <summary>
        /// Processes the subdocument containing two references.
        /// </summary>
        /// <param name="subdType"> type of subdocument.</param>
        /// <param name="prefId1"> subdocument's first reference.</param>
        /// <param name="prefId2"> subdocument's second reference.</param>
        private void ProcSubd(SubDocument subdType, UInt16 prefId1, UInt16 prefId2)
        {
            Logger.Write(LogLevel.CONVERTER_INFO, "subdoc. Type: {0}, PrefId1: {1}, PrefId2: {2}", (int)subdType, prefId1, prefId2);
            // Every pair is counted here, including pairs where both ids are 0, so header and
            // footer numbers stay aligned with the positions that WritePageNumber uses in header=
            // and footer=.
            m_SubdCount[(Int16)subdType]++;
            Logger.Write(LogLevel.CONVERTER_INFO, "sbudoc#: {0}", m_SubdCount[(Int16)subdType]);

            // intentionally placed here to let downstream apps count subdocuments
            if (prefId1 == 0 && prefId2 == 0)
            {
                return;
            }

            // Opening tag numbered by pair. The closing tag at the end is always written, so a
            // pair with no blocks gives an empty element.
            m_Writer.WriteTag(m_SubTag[(Int16)subdType], m_SubdCount[(Int16)subdType].ToString());

            DocHeader Header = m_Parser.Header;
            DocPacket Pack1 = null;
            DocPacket Pack2 = null;
            UInt16 childrenCount1 = 0;
            UInt16 childrenCount2 = 0;
            UInt16 totalChildrenCount = 0;
            UInt16 childIndex = 0;
            // Either id may be 0 or may name an index without blocks; that half then adds no
            // blocks and its packet stays null.
            if (prefId1 != 0)
            {
                if (Header[prefId1].HasBlocks) // empty packs are skipped
                {
                    Pack1 = Header.MakePack(prefId1);
                    childrenCount1 = Pack1.NoBlocks;
                }
            }
            if (prefId2 != 0)
            {
                if (Header[prefId2].HasBlocks) // empty packs are skipped
                {
                    Pack2 = Header.MakePack(prefId2);
                    childrenCount2 = Pack2.NoBlocks;
                }
            }
            // Blocks from both packets are numbered as one sequence. For example, 2 blocks plus 3
            // blocks give a total of 5, so first is true only at childIndex 0 and last only at 4,
            // and the page tag spans both halves. With a total of 0 no scan runs.
            totalChildrenCount = (UInt16)(childrenCount1 + childrenCount2);
            Logger.Write(LogLevel.CONVERTER_INFO, "# chunks1: {0}, # chunks2: {1}", childrenCount1, childrenCount2);

            // convert first list
            UInt16 Index;
            for (Index = 0; Index < childrenCount1; Index++)
            {
                this.m_TAttr.Init();
                SetFont(m_DefFontPrefId);
                DocParser parser = new DocParser(Pack1.GetBlock(Index), 0, false);
                DoScan(parser, childIndex == 0, childIndex == totalChildrenCount - 1);
                childIndex++;
            }

            // convert second list
            for (Index = 0; Index < childrenCount2; Index++)
            {
                this.m_TAttr.Init();
                SetFont(m_DefFontPrefId);
                DocParser parser = new DocParser(Pack2.GetBlock(Index), 0, false);
                this.DoScan(parser, childIndex == 0, childIndex == totalChildrenCount - 1);
                childIndex++;
            }

            this.m_Writer.WriteTag(false, this.m_SubTag[(Int16)subdType]);
        }

        /// <summary>
        /// Converts doc part to output file.
        /// </summary>
        /// <param name="Parser"> WP parser object.</param>
        /// <param name="bFirstChunk"> first chunk?</param>
        private void DoScan(DocParser Parser, bool bFirstChunk)
        {
            // The given part is treated as the last chunk.
            DoScan(Parser, bFirstChunk, true);
        }

        /// <summary>
        /// Converts doc part to output file.
        /// </summary>
        /// <param name="Parser"> WP parser object.</param>
        private void DoScan(DocParser Parser)
        {
            // The given part is scanned as a single chunk that both opens and closes its page tag.
            DoScan(Parser, true, true);
        }

        /// <summary>
        /// Converts doc part to output file.
        /// </summary>
        /// <param name="Parser"> WP parser object.</param>
        /// <param name="bFirstChunk"> first chunk?</param>
        /// <param name="bLastchunk"> last chunk?</param>
        private void DoScan(DocParser Parser, bool bFirstChunk, bool bLastchunk)
        {
            Logger.Write(LogLevel.CONVERTER_INFO, "{0}first chunk, {1}last chunk. {2} main document",
                bFirstChunk ? "" : "not ",
                bLastchunk ? "" : "not ",
                m_bInMainDocument ? "" : "not");
            // pepare space for head/foot explicit reference
            for (int n = 0; n < 4; ++n)
            {
                // Header and footer choices left from a previous part are cleared, so each part
                // starts with no header or footer selected.
                this.m_HeadFootLastPrefIds[n] = this.m_HeadFootPagePrefIds[n] = 0;
                this.m_fHeadFootOddEvenLast[n] = this.m_fHeadFootOddEvenPage[n] = 0;
                this.m_bHeadFootPageSuppres[n] = false;
            }

            // set default font for document; must be called also in subdocuments
            // due to text encoding issues
            SetFont(m_DefFontPrefId);

            // The parser is positioned at the start of text before the first code is read.
            Parser.GoTextBegin();

            // Paragraph handling starts at the part's start position; the matching
            // Paragraph(false, ...) call comes at the end of this method.
            this.m_TAttr.Paragraph(true, Parser.BeginFc);
            
            // Only the first chunk of a part opens a page tag. Later chunks continue the page
            // element opened by the first.
            if (bFirstChunk)
            {
                m_Writer.WriteTag(true, TagType.page);
            }

            // BEGIN is only a starting value: the switch does nothing for it, so the first real
            // code is the one returned by the first ReadNext, and reading stops at END.
            for (ParseCode parseCode = ParseCode.BEGIN; parseCode != ParseCode.END; parseCode = Parser.ReadNext())
            {
                switch (parseCode)
                {
                case ParseCode.CHAR:
                    // Characters inside hidden text are dropped.
                    if (this.m_TAttr.IsHidden())
                    {
                        break;
                    }
                    // The two-argument ProcChar supplies the default character set for plain text.
                    ProcChar((char)Parser.Char, Parser.BeginFc);
                    break;
                case ParseCode.FNC:
                    ProcFnc(Parser.Fnc);
                    break;
                }
            }

            // A paragraph is ensured at the final position before any page number or closing
            // paragraph is written.
            this.m_TAttr.EnsureParagraph(Parser.BeginFc);

            int fileSize;
            // The main text writes the number of its last page here, because PageBreak writes it
            // only for pages that end at a break. The closing position is the file size for the
            // main text and 0 for subdocuments.
            if (this.m_bInMainDocument)
            {
                WritePageNumber();
                fileSize = (int)Parser.Header.FileSize;
            }
            else
            {
                fileSize = 0;
            }

            // Only the last chunk closes the page tag, so the blocks of a subdocument share one
            // page element.
            if (bLastchunk)
            {
                m_Writer.WriteTag(false, TagType.page);
            }

            this.m_TAttr.Paragraph(false, fileSize);
        }

        /// <summary>
        /// Processes the doc part's WP functions.
        /// </summary>
        /// <param name="Fnc"> WP function.</param>
        private void ProcFnc(DocFunction Fnc)
        {
            // Inactive functions and functions that fall in hidden text are ignored before any
            // dispatch.
            bool isHidden = this.m_TAttr.IsHidden(Fnc);
            Logger.Write(LogLevel.CONVERTER_INFO, "{0}active, {1}hidden", Fnc.IsActive ? "" : "not ",isHidden? "": "not ");
            if (!Fnc.IsActive || isHidden)
            {
                return;
            }
            byte FncCode = Fnc.FncCode;
            byte SubFncCode = Fnc.SubFncCode;
            int Fc = Fnc.BeginFc;
            Logger.Write(LogLevel.CONVERTER_INFO, "Fnc Code: {0}, Sub Fnc Code: {1}, Fc: {2}", FncCode, SubFncCode, Fc);
            // Codes 0xB4 to 0xCF, which are 180 to 207 in decimal, go to ProcFncEOL, whose cases
            // are written in decimal.
            if (FncCode >= 0xB4 && FncCode <= 0xCF)
            {
                // new line
                ProcFncEOL(FncCode, Fc);
                return;
            }
            // For 0xD0 with a sub code up to 40, the code passed on is 0xD0 minus the sub code.
            // Sub code 4 becomes 204, 0x0B becomes 197 and 0x10 becomes 192; sub code 0 gives 208,
            // which matches no case but still sets NewLine.
            if (FncCode == 0xD0 && SubFncCode <= 40)
            {
                // new line
                ProcFncEOL((byte)(0xD0 - SubFncCode), Fc);
                // Sub codes 0x0B to 0x10, which map to 197 down to 192, also carry embedded
                // functions that hold table row and cell data.
                if (SubFncCode >= 0x0B && SubFncCode <= 0x10)
                {
                    // embedded function
                    ProcEmbeddedFnc(Fnc);
                }
                return;
            }
            // Codes 0x87 to 0xB3 go to ProcFncChar, which handles only a few of them.
            if (FncCode >= 0x87 && FncCode <= 0xb3)
            {
                // char attribute
                ProcFncChar(FncCode, Fc);
                return;
            }

            // Size and NoPrefIds are passed by reference into the two calls below, and the code
            // that follows uses them as the content length and the prefix id count.
            UInt16 Size = 0xFFFF;
            byte NoPrefIds = 0xFF;
            byte[] pContent = Fnc.GetContent(ref Size);
            List<UInt16> PrefIds = Fnc.GetPrefIds(ref NoPrefIds);
            switch (FncCode)
            {
            // 0x84 writes a hyphen in character set 0 and then falls through to the soft-break
            // handling.
            case 0x84:
                this.ProcChar('-', Fc, 0);
                goto case 0x82;
            case 0x82:
            case 0x83:
            case 0x85:
            case 0x86:
                // ProcFncEOL checks this flag and writes no forced line break while it is set.
                this.m_Writer.IsWordBreakAllowed = true; // so line break will be autonomous
                break;
            case 0xF0://(240)
                // The first content byte is the character and the second is its character set.
                this.ProcChar((char)pContent[0], Fc, pContent[1]);
                break;
            case 0xF2://(242)   Attribute ON
            case 0xF3://(243)   Attribute OFF
                // Only a nonzero attribute byte is passed on. FncCode 0xF2 turns the attribute on
                // and 0xF3 turns it off.
                if ((pContent[0] & 0xFF) != 0)
                {
                    ProcessCharAttribute(FncCode, pContent[0]);
                }
                break;
            case 0xD1://(209)   Forms
                ProcessForm(SubFncCode, pContent, Size, NoPrefIds, PrefIds);
                break;
            case 0xD2://(210)   Margine
                // The margin is the first Int16 of the content, so two bytes are needed. Sub code
                // 0 sets the left margin and sub code 1 the right margin.
                if (SubFncCode == 0 && Size >= 2)
                {
                    List<Int16> nMargines = pContent.ToListOf<Int16>(BitConverter.ToInt16);
                    this.m_TAttr.SetLeftMargine(nMargines[0]);
                    break;
                }
                if (SubFncCode == 1 && Size >= 2)
                {
                    List<Int16> nMargines = pContent.ToListOf<Int16>(BitConverter.ToInt16);
                    this.m_TAttr.SetRightMargine(nMargines[0]);
                }
                break;
            case 0xD3://(211)   Tabs
                this.ProcessTabs(SubFncCode, pContent, Size, Fnc);
                break;
            case 0xD4://(212)   Underline
                ProcessUnderline(SubFncCode, pContent, Size, NoPrefIds, PrefIds, Fc);
                break;
            case 0xD6://(214)
                // Sub codes 0 to 3 pick a header or footer slot. Each slot records its latest id
                // and the two low odd/even bits. For slots 0 and 1 the page keeps the first
                // definition made on it, while slots 2 and 3 take the latest one.
                if ((NoPrefIds != 0)
                    && PrefIds != null
                    && (Size != 0)
                    && (SubFncCode < 4))
                {
                    m_HeadFootLastPrefIds[SubFncCode] = PrefIds[0];
                    byte HeadFootOddEvenLast = (byte)(pContent[0] & 3);
                    m_fHeadFootOddEvenLast[SubFncCode] = HeadFootOddEvenLast;
                    if (SubFncCode == 0 || SubFncCode == 1)
                    {
                        if (m_HeadFootPagePrefIds[SubFncCode] == 0)
                        {
                            m_HeadFootPagePrefIds[SubFncCode] = PrefIds[0];
                            m_fHeadFootOddEvenPage[SubFncCode] = HeadFootOddEvenLast;
                        }
                    }
                    else
                    {
                        m_HeadFootPagePrefIds[SubFncCode] = PrefIds[0];
                        m_fHeadFootOddEvenPage[SubFncCode] = HeadFootOddEvenLast;
                    }
                }
                break;
            case 0xD7:// (215)  File /Endnote Reference
                // Only opens or closes m_RefPrefId; the text is queued later by function 0xDA.
                ProcessFootEndNote(SubFncCode, NoPrefIds, PrefIds);
                break;
            case 0xD8://  (216)   Page Number: Method & Position
                // Byte 0 is how many numbers follow, byte 1 is the first number type, and the rest
                // are Int16 values. Number i is stored for type plus i. For example, count 2, type
                // 1 and values 5 and 7 store 5 for type 1 and 7 for type 2. Sub codes 2 to 5 map
                // to PageNoType 0 to 3.
                if (SubFncCode >= 2 && SubFncCode <= 5 && Size >= 4)
                {
                    byte count = pContent[0];
                    byte type = pContent[1];
                    byte[] pdata = pContent.SubArray(2,pContent.Length-2);
                    List<Int16> nos = pdata.ToListOf<Int16>(BitConverter.ToInt16);
                    for (Int32 i = 0; i < count && i < nos.Count; ++i)
                    {
                        m_Page.SetNo((PageNoType)(SubFncCode - 2), (byte)(type + i), nos[i]);
                    }
                    // When the function names a packet, that packet is built and read. Methods for
                    // types 0 up to count are then taken from this function's content, starting at
                    // byte 1.
                    if (NoPrefIds != 0 && PrefIds != null)
                    {
                        DocPacket p = this.m_Parser.Header.MakePack(PrefIds[0]);
                        p.GetContent();
                        for (byte i = 0; i < count && 1 + i < pContent.Length; ++i)
                        {
                            this.m_Page.SetMethod((PageNoType)i, pContent[1 + i]);
                        }

                    }
                }
                break;
            case 0xD9://  (217)
                // Sub codes 2 to 5 set the method of PageNoType 0 to 3 from two content bytes, and
                // sub code 10 sets the method for the total page count.
                if (SubFncCode >= 2 && SubFncCode <= 5 && Size >= 2)
                {
                    m_Page.SetMethod((PageNoType)(SubFncCode - 2), pContent[0], pContent[1]);
                }
                else
                    if (SubFncCode == 10 && Size >= 2)
                {
                    m_Page.SetMethodTotalPage(pContent[0], pContent[1]);
                }
                break;
            case 0xda://218    Filename, Comment, Endnote ref
                // Footnote and endnote text is queued only inside a reference opened by 0xD7. Sub
                // code 0x0E queues the id as a footnote and 0x10 as an endnote. Fc is passed so
                // the reference tag lands in an open paragraph.
                if (this.m_RefPrefId != 0)
                {
                    switch (SubFncCode)
                    {
                    case 0x0E:
                        AddSubdPrefId(SubDocument.FTN, m_RefPrefId, Fc);
                        break;
                    case 0x10:
                        AddSubdPrefId(SubDocument.END, m_RefPrefId, Fc);
                        break;
                    default:
                        break;

                    }
                }
                break;
            case 0xdb: //219 increment page number
                // Sub codes 2 to 5 become counter indexes 0 to 3, and the first content byte is
                // passed along as the amount. Function 0xDC below follows the same rule.
                if (SubFncCode >= 2 && SubFncCode <= 5 && Size >= 1)
                {
                    m_Page.Inc((byte)(SubFncCode - 2), pContent[0]);
                }
                break;
            case 0xdc: //220 decrement page number
                if (SubFncCode >= 2 && SubFncCode <= 5 && Size >= 1)
                {
                    m_Page.Dec((byte)(SubFncCode - 2), (byte)pContent[0]);
                }
                break;
            case 0xDD://221   Dual zone
                ProcessDeadZone(SubFncCode, Fnc, Fc);
                break;
            case 0xdf://223
                ProcessGraphic(SubFncCode, NoPrefIds, PrefIds, Fnc);
                break;
            case 0xe0:
                // The tab position is the first Int16 of the function's info when at least two
                // bytes exist; otherwise 1200 is used. The sub code serves as the tab definition
                // byte.
                if (Fnc.InfoSizeTotal >= 2)
                {
                    List<Int16> Pos = pContent.ToListOf<Int16>(BitConverter.ToInt16);
                    ProcTab(new TAB_DEF(SubFncCode), (UInt16)Pos[0], Fc);
                }
                else
                {
                    ProcTab(new TAB_DEF(SubFncCode), 1200, Fc);
                }
                break;
            }
        }

        /// <summary>
        /// Processes the character change attribute functions.
        /// </summary>
        /// <param name="Code"> WP function code.</param>
        /// <param name="Fc"> simulated character address in document.</param>
        private void ProcFncChar(byte Code, Int32 Fc)
        {
            Logger.Write(LogLevel.CONVERTER_INFO, "Code: {0}, Fc: {1}", Code, Fc);
            switch (Code)
            {
            // 151 writes a hyphen in character set 0.
            case 151://(151)   Hyphen
                this.ProcChar('-', Fc, 0);
                break;
            case 135://(135)   Superscript ON
            case 137://(137)   Subscript     ON
                // Superscript and subscript on call Paragraph(false, Fc); the off codes and
                // italics off need no action here.
                this.m_TAttr.Paragraph(false, Fc);
                break;
            case 136://(136)   Superscript OFF
            case 138://(138)   Subscript OFF
            case 139://(139)   Italics     OFF
                break;
            }
        }

        /// <summary>
        /// Processes the new-line WP functions.
        /// </summary>
        /// <param name="Code"> WP function code.</param>
        /// <param name="Fc"> simulated character address in document.</param>
        private void ProcFncEOL(byte Code, Int32 Fc)
        {
            Logger.Write(LogLevel.CONVERTER_INFO, "Code: {0}, Fc: {1}", Code, Fc);
            // Several cases fall through after an extra step. 205 breaks the page before writing a
            // space, 189 before SetTable(false), 192 and 193 add a hard page break before starting
            // a table row, 195 breaks the page before the row handling of 196 and 197, and 180,
            // 181, 183 and 186 break the page before the optional line break.
            switch (Code)
            {
            case 202://(202)   Paragraph Ind Begin
                PageBreak(Fc);
                this.m_TAttr.Paragraph(false, Fc);
                break;
            case 203://(203)   Line Ind Begin
            case 204://(204)   Line Ind End
                this.m_TAttr.Paragraph(false, Fc);
                break;
            case (byte)205://      (205)
                PageBreak(Fc);
                goto case (byte)182;
            case (byte)182://      (182)   Unprotected Space
            case (byte)201://      (201)   Center Text Begin
            case (byte)206://      (206)   Center and Flush Right ON
            case (byte)207://      (207)   Center and FLush Right OFF
                this.ProcChar(' ', Fc, 0);//write unprotected Space
                break;
            case 189://(189)   Table of Contents End
                PageBreak(Fc);
                goto case 191;
            case 191://(191)   Footnote End
            case 190://(190)   Table of Contents Begin
                this.m_TAttr.SetTable(false, Fc);
                break;
            case 192://(192)   Footnote Begin
            case 193://(193)   Endnote Begin
                HardPageBreak(Fc);
                goto case 194;
            case 194://(194)   Table Box Column
                this.m_TAttr.SetTableRow(true, Fc);
                this.m_TAttr.Paragraph(true, Fc, true);
                break;
            case 195://(195)   Table Box Cell
                PageBreak(Fc);
                goto case 196;
            case 196://(196)   Table Box Column (Must Be First on Line)
            case 197://(197)   Table Box Cell (Must Be First on Line)
                this.m_TAttr.SetTableRow(true, Fc);
                this.m_TAttr.Paragraph(true, Fc, true);
                break;
            case 198://(198)   Center Page Top to Bottom
                this.m_TAttr.Paragraph(true, Fc, true);
                break;
            case 199://(199)   Hard Page
            case 200://(200)   Center Page (top to bottom)
                HardPageBreak(Fc);
                this.m_TAttr.Paragraph(false, Fc);
                break;
            case 180://(180)   New Line
            case 181://(181)   Indent
            case 183://(183)   Tab
            case 186://      (186)   Block Protect Begin
                PageBreak(Fc);
                goto case 184;
            case 184://(184)   Suspend Word Breaking
            case 185://(185)   Unsuspend Word Breaking
            case 187://      (187)   Block Protect End
            case 188://      (188)   Protect Region Begin
                // A forced line break is written only while IsWordBreakAllowed is false; functions
                // 0x82 to 0x86 set it to true.
                if (!this.m_Writer.IsWordBreakAllowed)
                {
                    this.m_TAttr.LineBreak(Fc);
                }
                break;
            }
            // line break is not required on the end of paragraph
            m_TAttr.NewLine = true; // suppress line break at the end of par
        }

        /// <summary>
        /// Processes the WP character.
        /// </summary>
        /// <param name="c"> WP character.</param>
        /// <param name="Fc"> simulated character address in document.</param>
        private void ProcChar(Char c, Int32 Fc)
        {
            // Plain text characters are written in character set 12.
            this.ProcChar(c, Fc, 12);
        }

        /// <summary>
        /// Processes the WP character.
        /// </summary>
        /// <param name="c"> WP character.</param>
        /// <param name="Fc"> simulated character address in document.</param>
        /// <param name="ChSet"> character set.</param>
        private void ProcChar(Char c, Int32 Fc, byte ChSet)
        {
            // While output is not allowed nothing is written, including any pending tab.
            if (!this.m_TAttr.IsOutputAllowed())
            {
                return;
            }
            // A tab left pending by ProcTab is written before the character, so it appears ahead
            // of the character in the output.
            this.m_TAttr.WriteSuspendedTab();
            int fixedFc = this.m_TAttr.GetFixedFc(Fc);
            // The character set is stored on the font handler before conversion, so the character
            // and any font output use the same set.
            this.m_TAttr.FontHandler.CurrentCharSet = ChSet;
            var ch = this.m_TAttr.ConvertWPToDpChar(c, ChSet);
            this.m_TAttr.WriteChar(ch, fixedFc);           
        }

        /// <summary>
        /// Processes the page br_count.
        /// </summary>
        /// <param name="Fc"> simulated character address in document.</param>
        private void PageBreak(Int32 Fc)
        {
            Logger.Write(LogLevel.CONVERTER_INFO, "fc: {0}", Fc);
            // The steps run in order: ensure a paragraph, write the number of the page just ended,
            // close and reopen the page tag, then advance the counters. The number written
            // therefore belongs to the page that ended.
            this.m_TAttr.EnsureParagraph(Fc);
            WritePageNumber();
            m_Writer.WriteTag(false, TagType.page);
            m_Writer.WriteTag(true, TagType.page);
            this.m_Page.Inc();
            this.m_Page.Inc(1);
        }

        /// <summary>
        /// writes current page number.
        /// </summary>
        private void WritePageNumber()
        {
            // Subdocuments never write page numbers or choose headers and footers.
            if (!m_bInMainDocument)
            {
                return;
            }
            int PageNo = this.m_Page.GetNo();
            // Page parity comes from the current number; page 4 counts as even and page 5 as odd.
            bool bEvenPage = (PageNo % 2 == 0);
            Logger.Write(LogLevel.CONVERTER_INFO, "Page#: {0}, {1} page", PageNo,bEvenPage? "even":"odd");
            for (Int16 i = 0; i < 4; i++)
            {
                // A slot with no definition on this page inherits the last one seen, so a header
                // stays in force until it is replaced.
                if (this.m_HeadFootPagePrefIds[i] == 0)
                {
                    this.m_HeadFootPagePrefIds[i] = this.m_HeadFootLastPrefIds[i];
                    this.m_fHeadFootOddEvenPage[i] = this.m_fHeadFootOddEvenLast[i];
                }
                // A slot is dropped when it is suppressed, or when its bits exclude this page: bit
                // 1 must be set on even pages and bit 0 on odd pages. Flags of 1 drop it on page
                // 4, and flags of 3 keep it on every page.
                if (this.m_bHeadFootPageSuppres[i] ||
                    ((bEvenPage && (this.m_fHeadFootOddEvenPage[i] & 2) == 0) ||
                    (!bEvenPage && (this.m_fHeadFootOddEvenPage[i] & 1) == 0)))
                {
                    this.m_HeadFootPagePrefIds[i] = 0;
                }
            }
            Int32 HeadRef = 0;
            // The header pair is searched for among the pairs already queued. HeadRef counts the
            // ids visited, so a match on the third queued pair leaves it at 3, which is the number
            // ProcSubd gives that header subdocument.
            if (this.m_HeadFootPagePrefIds[0] != 0 || this.m_HeadFootPagePrefIds[1] != 0)
            {
                SubdRef HeadPref1 = null;
                if (this.m_Subd[0] != null && !this.m_Subd[0].IsEmpty())
                {
                    HeadPref1 = (SubdRef)this.m_Subd[0].Head;
                }
                SubdRef HeadPref2 = null;
                if (this.m_Subd[1] != null && !this.m_Subd[1].IsEmpty())
                {
                    HeadPref2 = (SubdRef)this.m_Subd[1].Head;
                }
                bool found = false;
                while (!found && HeadPref1 != null && HeadPref2 != null)
                {
                    Byte Count = HeadPref1.Count;
                    for (Byte i = 0; !found && i < Count; i++)
                    {
                        HeadRef++;
                        if (HeadPref1.GetPrefId(i) == this.m_HeadFootPagePrefIds[0] &&
                            HeadPref2.GetPrefId(i) == this.m_HeadFootPagePrefIds[1])
                        {
                            found = true;
                        }
                    }
                    HeadPref1 = (SubdRef)HeadPref1.GetNext();
                    HeadPref2 = (SubdRef)HeadPref2.GetNext();
                }
                // A new pair is queued, and HeadRef becomes the reference count after adding,
                // which is the position of the new pair.
                if (!found)
                {
                    AddSubdPrefId(SubDocument.HEAD, this.m_HeadFootPagePrefIds[0]);
                    AddSubdPrefId(SubDocument.HEAD1, this.m_HeadFootPagePrefIds[1]);
                    HeadRef = (Int32)this.m_SubdRefCount[0];
                }
            }
            Int32 FootRef = 0;
            // Footers follow the same search and queueing as headers, using slots 2 and 3.
            if (this.m_HeadFootPagePrefIds[2] != 0 || this.m_HeadFootPagePrefIds[3] != 0)
            {
                bool found = false;
                SubdRef FootPref1 = null;
                if (this.m_Subd[2] != null && !this.m_Subd[2].IsEmpty())
                {
                    FootPref1 = (SubdRef)this.m_Subd[2].Head;
                }
                SubdRef FootPref2 = null;
                if (this.m_Subd[3] != null && !this.m_Subd[3].IsEmpty())
                {
                    FootPref2 = (SubdRef)this.m_Subd[3].Head;
                }
                while (!found && FootPref1 != null && FootPref2 != null)
                {
                    Byte Count = FootPref1.Count;
                    for (Byte i = 0; !found && i < Count; i++)
                    {
                        FootRef++;
                        if (FootPref1.GetPrefId(i) == this.m_HeadFootPagePrefIds[2] &&
                            FootPref2.GetPrefId(i) == this.m_HeadFootPagePrefIds[3])
                        {
                            found = true;
                        }
                    }
                    FootPref1 = (SubdRef)FootPref1.GetNext();
                    FootPref2 = (SubdRef)FootPref2.GetNext();
                }
                if (!found)
                {
                    AddSubdPrefId(SubDocument.FOOT, this.m_HeadFootPagePrefIds[2]);
                    AddSubdPrefId(SubDocument.FOOT1, this.m_HeadFootPagePrefIds[3]);
                    FootRef = (Int32)this.m_SubdRefCount[2];
                }
            }
            // The text is the page number, then header= when a header is referenced, then footer=
            // whenever either reference is nonzero. Page 3 with header 2 and no footer gives "3
            // header=2 footer=0".
            if (m_Writer.IsTagAllowed(TagType.pg_num))
            {
                string pagenumber = string.Format("{0:D}",
                    this.m_Page.GetNo());
                if (this.m_Writer.IsTagAllowed(TagType.header) && HeadRef != 0)
                {
                    pagenumber += string.Format(" header={0:D}", (Int32)HeadRef);
                }
                if (this.m_Writer.IsTagAllowed(TagType.footer)
                    && (FootRef != 0 || HeadRef != 0))
                {
                    pagenumber += string.Format(" footer={0:D}", (Int32)FootRef);
                }
                m_Writer.WriteTag(TagType.pg_num, pagenumber);
                Logger.Write(LogLevel.CONVERTER_INFO, "page: {0}", pagenumber);
            }
            // The formatted number uses the format string set by form function 0xD1 with sub code
            // 24.
            if (m_Writer.IsTagAllowed(TagType.pg))
            {
                string pg = this.m_Page.MakeFormattedPageNo(this.m_Parser);
                m_Writer.WriteTag(TagType.pg, pg);
                Logger.Write(LogLevel.CONVERTER_INFO, "formatted page: {0}", pg);
            }
            // Only the per-page choices are cleared; the last-seen values stay and carry into the
            // next page.
            for (int i = 0; i < 4; ++i)
            {
                this.m_HeadFootPagePrefIds[i] = 0;
                this.m_bHeadFootPageSuppres[i] = false;
                this.m_fHeadFootOddEvenPage[i] = 0;
            }
        }

        /// <summary>
        /// Processes the WP functions embedded in another WP function.
        /// </summary>
        /// <param name="Fnc"> WP function.</param>
        private void ProcEmbeddedFnc(DocFunction Fnc)
        {
            UInt16 Len = 0xFFFF;
            byte[] pContent = Fnc.GetContent(ref Len);
            // The first Int16 of the content is a length, and that many bytes plus the two length
            // bytes are skipped. For example, Len 20 with a leading value of 6 skips 8 bytes and
            // parses the last 12 as embedded functions.
            UInt16 SizeToSkip = (UInt16)(2 + (UInt16)pContent.ToListOf<Int16>(BitConverter.ToInt16)[0]);
            Logger.Write(LogLevel.CONVERTER_INFO, "size: {0}, Bytes to skip: {1}", Len, SizeToSkip);
            // Nothing is parsed when no bytes remain after the skipped part.
            if (SizeToSkip >= Len)
            {
                return;
            }
            // The remaining bytes are copied into a memory stream so a separate parser can read
            // them without moving the main parser.
            MemoryDocStream DataEmbeddedFncCell = new MemoryDocStream("Embed Fnc", (UInt32)Len - (UInt32)SizeToSkip);
            DataEmbeddedFncCell.Write(pContent.SubArray(SizeToSkip, Len - SizeToSkip), (UInt32)Len - (UInt32)SizeToSkip);
            DocParser subFncPrsr = new DocParser(DataEmbeddedFncCell, 1, false);
            // Only function codes are acted on; any characters inside the embedded data are
            // ignored.
            for (ParseCode DpParseCode2 = ParseCode.BEGIN; DpParseCode2 != ParseCode.END; DpParseCode2 = subFncPrsr.ReadNext())
            {
                if (DpParseCode2 == ParseCode.FNC)
                {
                    DocFunction EmbFnc = subFncPrsr.Fnc;
                    UInt16 EmbLen = 0xFFFF;
                    var embContent = EmbFnc.GetContent(ref EmbLen);
                    Logger.Write(LogLevel.CONVERTER_INFO, "em fnc code: {0}", (int)EmbFnc.FncCode);
                    switch (EmbFnc.FncCode)
                    {
                    case 128:
                        // Code 128 marks the row as a header row when bit 2 of its first byte is
                        // set; empty content is ignored.
                        if (EmbLen == 0 || (embContent[0] & 4) == 0)
                        {
                            break;
                        }
                        this.m_TAttr.SetRowHeader(true);
                        break;
                    case 132:
                        // Code 132 carries the cell word, and its high byte becomes the paragraph
                        // alignment when fUseCellJust is nonzero.
                        if (EmbLen >= 2)
                        {
                            List<Int16> info = embContent.ToListOf<Int16>(BitConverter.ToInt16);
                            CELL_INFO cellInfo = new CELL_INFO((UInt16)info[0]);
                            if (cellInfo.fUseCellJust != 0)
                            {
                                this.m_TAttr.SetParagAlign((ParagraphAlignment)cellInfo.Alighment);
                            }
                        }
                        break;
                    }

                }
            }
        }

        /// <summary>
        /// Processes hard page set, hard page or center page functions.
        /// </summary>
        /// <param name="Fc"> simulated character address in document.</param>
        private void HardPageBreak(Int32 Fc)
        {
            Logger.Write(LogLevel.CONVERTER_INFO, "fc: {0}", Fc);
            // An hpg element is closed and reopened before the normal page break, so a hard break
            // writes both an hpg boundary and a page boundary.
            this.m_TAttr.EnsureParagraph(Fc);
            m_Writer.WriteTag(false, TagType.hpg);
            m_Writer.WriteTag(true, TagType.hpg);
            this.PageBreak(Fc);
        }

        /// <summary>
        /// determines how to set the document's default font.
        /// </summary>
        private void SetDefaultFont()
        {
            DocHeader Header = this.m_Parser.Header;
            // Prefix 37 is looked up first; 0xFFFF means no entry exists.
            this.m_DefFontPrefId = Header.GetPrefixId(37);//(0x25)"Initial Font");
            Logger.Write(LogLevel.CONVERTER_INFO, "dflt font pref id: {0}", m_DefFontPrefId);
            // When prefix 37 is absent, the id for prefix 0x55 is used as it is, without the child
            // lookup. It may itself be 0xFFFF, which SetFont treats as no font.
            if (this.m_DefFontPrefId == 0xffff)
            {
                this.m_DefFontPrefId = Header.GetPrefixId(0x55);//"Desired Font");
                Logger.Write(LogLevel.CONVERTER_INFO, "desired font pref id: {0}", m_DefFontPrefId);
                return;
            }
            // Otherwise the font is the first child id of the initial font packet; a packet with
            // no children gives 0xFFFF.
            DocPacket Font = Header.MakePack(m_DefFontPrefId);
            UInt16 n = 0xFFFF;
            List<UInt16> children = Font.GetChildPrefIds(ref n);
            if (n != 0 && children != null && children.Count > 0)
            {
                m_DefFontPrefId = children[0];
            }
            else
            {
                m_DefFontPrefId = 0xffff;
            }
            Logger.Write(LogLevel.CONVERTER_INFO, "initial font pref id: {0}", m_DefFontPrefId);
        }

        /// <summary>
        /// Sets the current font.
        /// </summary>
        /// <param name="prefixId"> WP font reference.</param>
        private void SetFont(UInt16 prefixId)
        {
            Logger.Write(LogLevel.CONVERTER_INFO, "pref id: {0}", prefixId);
            // 0xFFFF clears the font name, so text is converted without a named font.
            if (prefixId == 0xffff)
            {
                m_TAttr.FontHandler.FontName = string.Empty;
                return;
            }
            DocPacket Pack = this.m_Parser.Header.MakePack(prefixId);
            byte[] pContent = Pack.GetContent();
            // Byte 22 gives the length in bytes of the name, which is read as UTF-16 from byte 24
            // and cut at the first NUL. A length of 10 gives at most 5 characters.
            int PostScript = pContent[22];
            var fontName = Encoding.Unicode.GetString(pContent, 24, PostScript);
            int fontNameEnd=fontName.IndexOf('\0');
            if(fontNameEnd!=-1)
            {
                fontName=fontName.Substring(0,fontNameEnd);
            }
            m_TAttr.FontHandler.FontName = fontName;
            UInt16 FontID = (UInt16)BitConverter.ToInt16(pContent.SubArray(24, 2), 0);
            XCHAR FontChar = new XCHAR(FontID);
            Logger.Write(LogLevel.CONVERTER_INFO, fontName);
        }

        /// <summary>
        /// adds subdocument's reference to subdocument list.
        /// </summary>
        /// <param name="SubdType"> type of subdocument.</param>
        /// <param name="PrefId"> subdocument's reference.</param>
        private void AddSubdPrefId(SubDocument SubdType, UInt16 PrefId)
        {
            // Fc of -1 means no paragraph is ensured before the reference tag, which suits the
            // header and footer pairs queued by WritePageNumber.
            this.AddSubdPrefId(SubdType, PrefId, -1);
        }

        /// <summary>
        /// adds subdocument's reference to subdocument list.
        /// </summary>
        /// <param name="SubdType"> type of subdocument.</param>
        /// <param name="PrefId"> subdocument's reference.</param>
        /// <param name="Fc"> character address in document.</param>
        private void AddSubdPrefId(SubDocument SubdType, UInt16 PrefId, Int32 Fc)
        {
            Logger.Write(LogLevel.CONVERTER_INFO, "Subd Type: {0}, Pref Id: {1}, Fc: {2}",
                SubdType, PrefId, Fc);
            // Nothing is queued or counted when both the subdocument tag and the reference tag are
            // off.
            bool bIsSubdOn = this.m_Writer.IsTagAllowed(this.m_SubTag[(Int16)SubdType]);
            bool bIsRefOn = this.m_Writer.IsTagAllowed(this.m_SubRefTag[(Int16)SubdType]);
            if (!bIsSubdOn && !bIsRefOn)
            {
                return;
            }

            // Comments go to m_comments, which may be a round list created by DoScan(); the other
            // types go to their fixed slot.
            DocList subd = SubdType == SubDocument.COMM ? this.m_comments : this.m_Subd[(Int16)SubdType];
            SubdRef subdRef = null;
            if(subd != null && subd.Tail != null)
            {
                subdRef = (SubdRef)subd.Tail;
            }
            // Ids are appended to the tail cell until it holds ten, and then a new cell is
            // started; the eleventh reference opens the second cell.
            if (subdRef != null && subdRef.Count < 10)
            {
                subdRef.AddPrefId(PrefId);
            }
            else
            {
                subdRef = new SubdRef(PrefId);
                subd.AddTail(subdRef);
            }
            // The count always grows here, even when only one of the two tags is on, so reference
            // numbers stay in step with the numbers ProcSubd gives subdocuments.
            int RefCount = ++this.m_SubdRefCount[(Int16)SubdType];
            // The reference tag is written only when its tag is allowed, after any pending tab,
            // and inside a paragraph when Fc is given.
            if (bIsRefOn)
            {
                m_TAttr.WriteSuspendedTab();
                if (Fc >= 0)
                {
                    this.m_TAttr.EnsureParagraph(Fc);
                }
                m_Writer.WriteTag(m_SubRefTag[(Int16)SubdType], RefCount.ToString());
            }
        }

        /// <summary>
        /// Applies style to paragraph or character.
        /// </summary>
        /// <param name="type"> style type.</param>
        /// <param name="offStyleFc"> offset to style data.</param>
        private void ProcStyleData(StyleType type, int offStyleFc)
        {
            Logger.Write(LogLevel.CONVERTER_INFO, "Style Type: {0}, OffStyleFc: {1}",type, offStyleFc);

            // StyleType.Par picks the paragraph style; Chr and Doc both pick the character style.
            DocStyle Style = StyleType.Par == type ? m_TAttr.ParagStyle : m_TAttr.CharStyle;

            // Style data is replayed only when a style has been stored; its bytes are parsed by a
            // new parser created with offStyleFc.
            if (Style != null && Style.IsSet)
            {
                DocParser parser = new DocParser(Style.StyleData, 0, false, offStyleFc);
                ProcBlockText(parser);
            }
        }

        /// <summary>
        /// Replays the functions stored in a style. Codes 211 and 210 (0xD3 tabs and 0xD2 margins)
        /// run through ProcFnc; every other active function is passed to m_TAttr.IsHidden and the
        /// result is ignored. Characters in the style data are skipped.
        /// </summary>
        private void ProcBlockText(DocParser parser)
        {
            parser.GoTextBegin();
            for (ParseCode parseCode = ParseCode.BEGIN; parseCode != ParseCode.END; parseCode = parser.ReadNext())
            {
                if (parseCode != ParseCode.FNC)
                {
                    continue;
                }
                UInt16 code=parser.Fnc.FncCode;
                Logger.Write(LogLevel.CONVERTER_INFO, "fnc code: {0}", code);
                if (code == 211 || code == 210)
                {
                    ProcFnc(parser.Fnc);
                    continue;
                }
                if (parser.Fnc.IsActive)
                {
                    this.m_TAttr.IsHidden(parser.Fnc);
                }
            }
        }

        /// <summary>
        /// Applies tab settings.
        /// </summary>
        /// <param name="TabDef"> tab kind.</param>
        /// <param name="TabPos"> support text position.</param>
        /// <param name="Fc"> simulated character address in document.</param>
        private void ProcTab(TAB_DEF TabDef, UInt16 TabPos, Int32 Fc)        
        {
            Logger.Write(LogLevel.CONVERTER_INFO, "tab pos: {0}, Fc: {1}", TabPos, Fc);

            // A paragraph is ensured at the tab's position before the alignment check.
            this.m_TAttr.EnsureParagraph(Fc);
            ParagraphAlignment ALIGN = m_TAttr.ParagAlign;
            // Tabs are handled only under NONE, FULL or FULL_ALL alignment; under any other
            // paragraph alignment the tab is dropped.
            if (ParagraphAlignment.NONE != ALIGN
                && ParagraphAlignment.FULL != ALIGN
                && ParagraphAlignment.FULL_ALL != ALIGN)
            {             
                return;
            }
            bool ts = false;
            bool ss=false;
            bool Suspend=false;
            // For a left-aligned tab, ts is true and ss is true only when TabType is 0, which
            // means a byte below 8. An indent tab overrides the left margin, and a tab at the
            // start of a paragraph also overrides the indent.
            if (0 == TabDef.Alignment)
            {
                ts = true;
                ss = 0 == TabDef.TabType;
                if (0 != TabDef.fIndent)
                {
                    this.m_TAttr.SetOverrideLeftMargine(TabPos);
                }
                if (this.m_TAttr.ParagraphBegin)
                {
                    this.m_TAttr.SetOverrideIndent(TabPos);
                }
            }
            else
            {
                // TabType 8, which covers bytes 0x40 to 0x47, resets the left margin to the
                // paragraph's own. At the start of a line it centres the line and suspends no tab,
                // and it clears NewLine so that only the first such tab on a line centres it.
                if (8 == TabDef.TabType)
                {
                    this.m_TAttr.SetOverrideLeftMargine((ushort)this.m_TAttr.GetParagLeftMargine());
                    if (m_TAttr.NewLine)
                    {
                        m_TAttr.SetLineAlign(ParagraphAlignment.CENTER);
                        Suspend=true;
                        m_TAttr.NewLine = false;
                    }
                }
            }
            // Otherwise the tab is held as pending, and ProcChar or AddSubdPrefId writes it before
            // the next output.
            if(!Suspend)
            {
                m_TAttr.SuspendTab(TabPos, ts, ss, Fc);
            }
        }

        /// <summary>
        /// writes OLE object.
        /// </summary>
        /// <param name="content"> function's content.</param>
        /// <param name="Len"> content length.</param>
        /// <param name="Fnc"> function.</param>
        private void WriteOleObject(byte[] content, UInt32 Len, DocFunction Fnc)
        {
        }

        /// <summary>
        /// processes character attribute.
        /// </summary>
        /// <param name="FncCode"> function's code.</param>
        /// <param name="content"> function's content first byte.</param>
        private void ProcessCharAttribute(byte FncCode, byte content)
        {
            // FncCode 242 (0xF2) turns the attribute on and 0xF3 turns it off. The content byte
            // picks the attribute: 5 superscript, 6 subscript, 8 italic, 14 underline, 11 double
            // underline, 12 bold; any other value is ignored.
            switch (content)
            {
            case 5:
                m_TAttr.SetSup(FncCode == 242);
                break;
            case 6:
                m_TAttr.SetSub(FncCode == 242);
                break;
            case 8:
                m_TAttr.SetItalic(FncCode == 242);
                break;
            case 14:
                m_TAttr.SetUnderlined(FncCode == 242);
                break;
            case 11:
                m_TAttr.SetDblUnderlined(FncCode == 242);
                break;
            case 12:
                m_TAttr.SetBold(FncCode == 242);
                break;
            }
        }

        /// <summary>
        /// processes form of forms fnc.
        /// </summary>
        /// <param name="SubFncCode"> function's sub code.</param>
        /// <param name="Content"> function's content.</param>
        /// <param name="Size"> content size.</param>
        /// <param name="NoPrefIds"> number of prefix ids.</param>
        /// <param name="PrefIds"> a list of prefix ids.</param>
        private void ProcessForm(byte SubFncCode, byte[] Content, UInt16 Size, byte NoPrefIds, List<UInt16> PrefIds)
        {
            // Sub code 2 maps bits 0x04, 0x08, 0x10 and 0x20 of the first byte to suppression of
            // slots 0 to 3. A byte of 0x14 suppresses slots 0 and 2 until the next page number is
            // written.
            switch (SubFncCode)
            {
            case 2:
                if (Size == 0)
                {
                    break;
                }
                if ((Content[0] & 4) != 0)
                {
                    this.m_bHeadFootPageSuppres[0] = true;
                }
                if ((Content[0] & 8) != 0)
                {
                    this.m_bHeadFootPageSuppres[1] = true;
                }
                if ((Content[0] & 0x10) != 0)
                {
                    this.m_bHeadFootPageSuppres[2] = true;
                }
                if ((Content[0] & 0x20) != 0)
                {
                    this.m_bHeadFootPageSuppres[3] = true;
                }
                break;
            // Sub code 24 reads a UTF-16 format string from the referenced packet, cuts it at the
            // first NUL and stores it for MakeFormattedPageNo.
            case 24:
            {
                if (NoPrefIds == 0 || PrefIds == null)
                {
                    break;
                }
                DocPacket Pack = this.m_Parser.Header.MakePack(PrefIds[0]);
                byte[] pContent = Pack.GetContent();
                string format=Encoding.Unicode.GetString(pContent, 0, pContent.Length);
                int formatEnd=format.IndexOf('\0');
                if(formatEnd != -1)
                {
                    format=format.Substring(0,formatEnd);
                }
                m_Page.Format = format;
            }
                break;
            // Sub code 17 reads the page width from bytes 5 and 6, so at least seven bytes are
            // required.
            case 17:
            {
                if (Size < 7)
                {
                    break;
                }
                UInt16 PageWidth = (UInt16)BitConverter.ToInt16(Content.SubArray(5, 2), 0);
                this.m_TAttr.SetPageWidth(PageWidth);
            }
                break;
            // Sub code 15 reads the binding width from bytes 1 and 2, but only when the two low
            // bits of byte 0 hold 0 or 1.
            case 15:
            {
                if (Size < 3 || (Content[0] & 3) > 1)
                {
                    break;
                }
                UInt16 BindingWidth = (UInt16)BitConverter.ToInt16(Content.SubArray(1, 2), 0);
                this.m_TAttr.SetBindingWidth(BindingWidth);
            }
                break;
            }
        }

        /// <summary>
        /// processes form of tabs fnc.
        /// </summary>
        /// <param name="SubFncCode"> function's sub code.</param>
        /// <param name="Content"> function's content.</param>
        /// <param name="Size"> content size.</param>
        private void ProcessTabs(byte SubFncCode, byte[] Content, UInt16 Size, DocFunction Fnc)
        {
            // Sub code 5 sets the paragraph alignment from one byte. Sub codes 11, 12 and 13 set
            // the indent and the left and right margin adjustments from the first Int16 of the
            // content.
            switch (((Int32)SubFncCode))
            {
            case 5:
                if (Size != 0)
                {
                    this.m_TAttr.SetParagAlign((ParagraphAlignment)Content[0]);
                }
                break;
            case 11:
                if (Size >= 2)
                {
                    this.m_TAttr.SetParagIndent((Int16)Content.ToListOf<Int16>(BitConverter.ToInt16)[0]);
                }
                break;
            case 12:
                if (Size >= 2)
                {
                    this.m_TAttr.SetLeftMargineAdjust((Int16)Content.ToListOf<Int16>(BitConverter.ToInt16)[0]);
                }
                break;
            case 13:
                if (Size >= 2)
                {
                    this.m_TAttr.SetRightMargineAdjust((Int16)Content.ToListOf<Int16>(BitConverter.ToInt16)[0]);
                }
                break;
            case 14:
                // Without the revertable start flag the stored Out style is cleared first, and
                // without the revertable end flag it is then set from this function. A function
                // with neither flag both clears and sets.
                if (!Fnc.Flags.fRevertableStart)
                {
                    this.m_TAttr.ClearStyle(StyleType.Out);
                }
                if (!Fnc.Flags.fRevertableEnd)
                {
                    this.m_TAttr.SetStyle(StyleType.Out, Fnc);
                }
                break;
            }
        }

        /// <summary>
        /// processes form of underline fnc.
        /// </summary>
        /// <param name="SubFncCode"> function's sub code.</param>
        /// <param name="Content"> function's content.</param>
        /// <param name="Size"> content size.</param>
        /// <param name="NoPrefIds"> number of prefix ids.</param>
        /// <param name="PrefIds"> a list of prefix ids.</param>
        /// <param name="Fc"> simulated character address in document.</param>
        private void ProcessUnderline(byte SubFncCode, byte[] Content, UInt16 Size, byte NoPrefIds, List<UInt16> PrefIds, Int32 Fc)
        {
            // Sub codes 2 and 3 read bit 0 of the first byte to turn space and tab underlining on
            // or off.
            switch (SubFncCode)
            {
            case 2:
                if (Size == 0)
                {
                    break;
                }
                this.m_TAttr.SetSpaceUnderlined((1 & Content[0]) != 0);
                break;
            case 3:
                if (Size == 0)
                {
                    break;
                }
                this.m_TAttr.SetTabUnderlined((1 & Content[0]) != 0);
                break;
            case 26:
                if (NoPrefIds == 0 || PrefIds == null || PrefIds.Count <= 0)
                {
                    break;
                }
                // Sub code 26 switches to the font named by the first prefix id.
                this.SetFont(PrefIds[0]);
                break;
            case 27:
                if (Size < 8)
                {
                    break;
                }
                // Sub code 27 takes the font size from the fourth Int16 (bytes 6 and 7), which is
                // why eight bytes are required.
                List<Int16> Values = Content.ToListOf<Int16>(BitConverter.ToInt16);
                this.m_TAttr.SetFontSize((UInt16)Values[3]);
                break;
            case 29:
            {
                if (NoPrefIds == 0 || PrefIds == null)
                {
                    break;
                }
                // Sub code 29 queues a comment: index 0 must have child packs, and the first child
                // id of the referenced packet is queued with Fc so the reference tag is placed in
                // the text.
                DocHeader Header = this.m_Parser.Header;
                DocIndex Index = Header[0];
                if (!Index.HasChildPacks)
                {
                    break;
                }
                DocPacket Pack = Header.MakePack(PrefIds[0], true);
                UInt16 noPackChildren = 0xFFFF;
                List<ushort> children = Pack.GetChildPrefIds(ref noPackChildren);
                if (noPackChildren == 0 || children == null || children.Count <= 0)
                {
                    break;
                }
                AddSubdPrefId(SubDocument.COMM, children[0], Fc);
            }
                break;
            case 42:
                m_TAttr.SetTable(true, Fc);
                break;
            case 50:
            {
                
                this.m_TAttr.EnsureParagraph(Fc);
                this.m_TAttr.WriteAttributes();
                // Sub code 50 opens a numbered list. Its type is content byte 2 plus 1, and 1 when
                // fewer than three bytes exist. Attributes are written before the list, then an a
                // tag is opened and a dead zone begins.
                Byte type = 1;
                if (Size >= 3)
                {
                    type = (Byte)(Content[2] + 1);
                }
                this.m_TAttr.WriteNumListBegin(type);
                m_Writer.WriteTag(true, TagType.a);
                this.m_TAttr.DeadZoneBegin(Fc);
            }
                break;
            case 51:
                // Sub code 51 closes in the reverse order: the a tag, the list, then the dead
                // zone.
                this.m_TAttr.EnsureParagraph(Fc);
                this.m_Writer.WriteTag(false, TagType.a);
                this.m_TAttr.WriteNumListEnd();
                this.m_TAttr.DeadZoneEnd();
                break;
            case 98:
                if (Size == 0)
                    return;
                m_TAttr.SetUndelineStyle(Content[0]);
                break;
            }
        }

        /// <summary>
        /// processes footnote/endnote reference functions.
        /// </summary>
        /// <param name="SubFncCode"> function's sub code.</param>
        /// <param name="NoPrefIds"> number of prefix ids.</param>
        /// <param name="PrefIds"> a list of prefix ids.</param>
        private void ProcessFootEndNote(byte SubFncCode, byte NoPrefIds, List<ushort> PrefIds)
        {
            // Sub codes 0 and 2 open a footnote or endnote reference with its first prefix id, and
            // 1 and 3 close it. While the reference is open, function 0xDA can queue the id.
            switch (SubFncCode)
            {
            case 0:
            case 2:
                if (NoPrefIds != 0 && PrefIds != null && PrefIds.Count > 0)
                {
                    this.m_RefPrefId = PrefIds[0];
                }
                break;
            case 1:
            case 3:
                this.m_RefPrefId = 0;
                break;
            }
        }

        /// <summary>
        /// process dual zone fnc.
        /// </summary>
        /// <param name="subFncCode"> function's sub code.</param>
        /// <param name="docFunction"> wp function.</param>
        /// <param name="fc"> simulated character address in document.</param>
        void ProcessDeadZone(byte subFncCode, DocFunction docFunction, Int32 fc)
        {
            // Style functions come in on/off pairs: 4/5 for paragraph, 0/1 for character and 10/11
            // for document. The on function starts a dead zone, stores the style and expects the
            // off function at its fc plus its size, for example 130 for an on at fc 100 with size
            // 30. The off function replays the style only when it sits exactly there, then resets
            // the expected position.
            switch (subFncCode)
            {
            case 4:
                m_TAttr.DeadZoneBegin(fc);
                m_ExpectedStyleOffFc = fc + (int)docFunction.Size;
                m_TAttr.SetStyle(StyleType.Par, docFunction);
                break;
            case 5:
                if (fc == m_ExpectedStyleOffFc)
                {
                    ProcStyleData(StyleType.Par, (int)fc);
                }
                m_ExpectedStyleOffFc = 0;
                break;
            case 0:
                m_TAttr.DeadZoneBegin(fc);
                m_ExpectedStyleOffFc = (int)(fc + docFunction.Size);
                m_TAttr.SetStyle(StyleType.Chr, docFunction);
                break;
            case 1:
                if (fc == m_ExpectedStyleOffFc)
                {
                    ProcStyleData(StyleType.Chr, (int)fc);
                }
                m_ExpectedStyleOffFc = 0;
                m_TAttr.DeadZoneEnd();
                break;
            case 10:
                m_TAttr.DeadZoneBegin(fc);
                m_ExpectedStyleOffFc = fc + (int)docFunction.Size;
                m_TAttr.SetStyle(StyleType.Doc, docFunction);
                break;
            case 11:
                if (fc == m_ExpectedStyleOffFc)
                {
                    ProcStyleData(StyleType.Doc, (int)fc);
                }
                m_ExpectedStyleOffFc = 0;
                m_TAttr.DeadZoneEnd();
                break;
            // Sub code 7 only ends the dead zone; the paragraph off function 5 does not end one
            // itself.
            case 7:
                m_TAttr.DeadZoneEnd();
                break;
            // Sub code 6 stores a paragraph style only when none is set yet.
            case 6:
                if (!m_TAttr.ParagStyle.IsSet)
                {
                    m_TAttr.SetStyle(StyleType.Par, docFunction);
                }
                break;
            case 3:
                m_TAttr.ClearStyle(StyleType.Chr);
                break;
            case 8:
                m_TAttr.ClearStyle(StyleType.Par);
                break;
            }
        }

        /// <summary>
        /// process figure fnc.
        /// </summary>
        /// <param name="subFncCode"> function's sub code.</param>
        /// <param name="noPrefIds"> number of prefix ids.</param>
        /// <param name="prefixIds"> a list of prefix ids.</param>
        /// <param name="docFunction"> wp function.</param>
        void ProcessGraphic(byte subFncCode, byte noPrefIds, List<UInt16> prefixIds, DocFunction docFunction)
        {
            // Only sub codes 0 to 2 are examined, and only nonzero prefix ids whose index has pack
            // type 0x40 are opened to read their child ids.
            if (subFncCode <= 2)
            {
                for (Byte i = 0; i < noPrefIds; i++)
                {
                    UInt16 prefixId = prefixIds[i];
                    if (prefixId != 0)
                    {
                        DocHeader header = this.m_Parser.Header;
                        DocIndex index = header[prefixId];
                        if (index.PackType == 0x40)
                        {

                            DocPacket pakcet = header.MakePack(prefixId, true);

                            UInt16 noIds = 0xFFFF;
                            List<UInt16> subPrefIds = pakcet.GetChildPrefIds(ref noIds);
                            for (Byte j = 0; j < noIds; ++j)
                            {
                                UInt16 pack = subPrefIds[j];
                                if (prefixId != 0)
                                {
                                    DocIndex index2 = header[prefixId];
                                    if (index2.PackType == 0x70)
                                    {
                                        DocPacket pack2 = header.MakePack(subPrefIds[i]);
                                        UInt32 Len = 0xffffffff;
                                        byte[] pContent = pakcet.GetContent(ref Len);
                                        if (Len > 64)
                                        {
                                            WriteOleObject(pContent, Len, docFunction);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

    }
}
