using System;
using System.Linq;
using System.Text;

namespace Minerex.West.FileConverter.WordPerfectConverter
{
    /// <summary>
    /// This class represents a Word Perfect
    /// 32/37-byte file header
    /// </summary>
    public class DocHeader : DocObject
    {
        #region Properties

        /// <summary>
        /// offset from the beginning of the file where the document begins
        /// must point to its posion when 0x5E command is encountered
        /// </summary>
        [Read(FieldOrder = 1, FieldLength = 0x04)]
        public Int32 FCDoc { get; set; }

        /// <summary>
        /// product type id. Must be set to one
        /// </summary>
        [Read(FieldOrder = 2, FieldLength = 0x01)]
        public Byte ProductType { get; set; }

        /// <summary>
        /// file type id. Must be set to 0x0a to indicate that it is a .wpd document
        /// </summary>
        [Read(FieldOrder = 3, FieldLength = 0x01)]
        public Byte FileType { get; set; }

        /// <summary>
        /// gets the version id number. License Model Version in Corel Help
        /// this number has major and minor version matched into one integer
        /// use VersionMajor & VersionMinor to get Major and Minor version
        /// respectively
        /// </summary>
        [Read(FieldOrder = 4, FieldLength = 0x02)]
        public UInt16 Version { get; set; }

        /// <summary>
        /// indicates whether the document is encrypted or not
        /// </summary>
        [Read(FieldOrder = 5, FieldLength = 0x02)]
        public UInt16 Encryption { get; set; }

        /// <summary>
        /// offset of the index, for this program always 24
        /// </summary>
        [Read(FieldOrder = 6, FieldLength = 0x02)]
        public UInt16 FcIndex { get; set; }

        //reserved bytes, they are unknown anyway
        [Read(FieldOrder = 7, FieldLength = 0x04)]
        public UInt32 Reserved { get; set; }

        /// <summary>
        /// total file size in bytes. This is FileSizeInBytes - 32
        /// </summary>
        [Read(FieldOrder = 8, FieldLength = 0x04)]
        public UInt32 FileSize { get; set; }

        /// <summary>
        /// get major version number
        /// </summary>
        public byte VersionMajor
        {
            get
            {
                // The low byte holds the major version and the high byte the minor version.
                return (byte)(Version & 0x00FF);
            }
        }

        /// <summary>
        /// gets minor version number
        /// </summary>
        public byte VersionMinor
        {
            get
            {
                return (byte)((Version & 0xFF00) >> 8);
            }
        }

        /// <summary>
        /// gets whether the document is a WP document
        /// </summary>
        public bool IsWpDoc
        {
            get
            {
                return (ProductType == 0x01 && FileType == 0x0A);
            }
        }

        /// <summary>
        /// gets whether the document is encrypted
        /// </summary>
        public bool IsEncrypted
        {
            get
            {
                return (Encryption != 0x00);
            }
        }

        /// <summary>
        /// gets whether the program can process the document
        /// </summary>
        public bool IsSupportedVersion
        {
            get
            {
                return (VersionMajor >= 0x02);
            }
        }

        /// <summary>
        /// return index based on the index number. Works only if its used number 0
        /// or you already have the length of the index
        /// </summary>
        public DocIndex this[UInt16 IndNo]
        {
            get { return GetInd(IndNo); }
        }

        /// <summary>
        /// length of a DocIndex
        /// </summary>
        public UInt16 IndSize
        {
            get { return tmpIndex.Length; }
        }
        #endregion
        #region Protected data members

        /// <summary>
        /// temporary storage to store indexes
        /// </summary>
        protected DocIndex tmpIndex = new DocIndex();
        #endregion
        #region Constructors

        /// <summary>
        /// constructor sets the length of DocHeader's content depending
        /// on where the index begins. Call this only if we know the length
        /// of the index and index begins at another offset
        /// </summary>
        public DocHeader()
        {
            // The header length comes from the sum of its Read field lengths.
            SetObjLen((ushort)Util.GetReadablePropertiesLength(this));
        }
        #endregion
        #region Methods

        /// <summary>
        /// gets a DocIndex with a specific index number
        /// </summary>
        /// <param name="IndNo">index number to be read</param>
        /// <returns></returns>
        public DocIndex GetInd(UInt16 IndNo)
        {
            // Reading the index moves the stream, so the caller's position is put back afterwards.
            int tmpOffset = BoundStream.CurrentOffset;
            GenericDocStream tmpStr = BoundStream;
            tmpIndex.FillUp(tmpStr, GetFcInd(IndNo), DataObjectLength.VALID);
            BoundStream.SetReadOffset(tmpOffset);
            // The same shared instance is returned on every call, so the next lookup overwrites
            // it.
            return tmpIndex;
        }
        /// <summary>
        /// gets the offset of DocIndex when it is a specified position
        /// </summary>
        /// <param name="IndNo">position of index with its order</param>
        /// <returns>the offset of DocIndex when it is at that position</returns>
        public int GetFcInd(UInt16 IndNo)
        {
            // Index entries have a fixed size and are laid out one after another from FcIndex.
            // Example: FcIndex 24 and size 14 put entry 2 at 52.
            return (int)(FcIndex + IndNo * tmpIndex.Length);
        }

        /// <summary>
        /// creates a DocIndex with given parameters
        /// </summary>
        /// <param name="IndNo">position of the new index with its order</param>
        /// <param name="Flag">flags of the index</param>
        /// <param name="PackType">prefix id</param>
        /// <param name="PackSize">length of the content</param>
        /// <param name="FcPack">offset of the content</param>
        /// <param name="UseCount">count that content is used</param>
        public void CreateNewIndex(UInt16 IndNo, Byte Flag, Byte PackType, UInt32 PackSize, Int32 FcPack, UInt16 UseCount)
        {
            CreateNewIndex(IndNo, Flag, PackType, PackSize, FcPack, UseCount, 0);
        }

        /// <summary>
        /// creates a DocIndex with given parameters
        /// </summary>
        /// <param name="IndNo">position of the new index with its order</param>
        /// <param name="Flag">flags of the index</param>
        /// <param name="PackType">prefix id</param>
        /// <param name="PackSize">length of the content</param>
        /// <param name="FcPack">offset of the content</param>
        public void CreateNewIndex(UInt16 IndNo, Byte Flag, Byte PackType, UInt32 PackSize, Int32 FcPack)
        {
            CreateNewIndex(IndNo, Flag, PackType, PackSize, FcPack, 1, 0);
        }

        /// <summary>
        /// creates a DocIndex with given parameters
        /// </summary>
        /// <param name="IndNo">position of the new index with its order</param>
        /// <param name="Flag">flags of the index</param>
        /// <param name="PackType">prefix id</param>
        /// <param name="PackSize">length of the content</param>
        /// <param name="FcPack">offset of the content</param>
        /// <param name="UseCount">count that content is used</param>
        /// <param name="HidCount">hide count of the content</param>
        public void CreateNewIndex(UInt16 IndNo, Byte Flag, Byte PackType, UInt32 PackSize, Int32 FcPack, UInt16 UseCount, UInt16 HidCount)
        {
            tmpIndex.Set(Flag, PackType, PackSize, FcPack, UseCount, HidCount);
            GenericDocStream tmpStr = BoundStream;
            tmpIndex.Bind(tmpStr, GetFcInd(IndNo), tmpIndex.Length);
            tmpIndex.Put(tmpIndex);
        }

        /// <summary>
        /// gets prefix id of a content in document.
        /// If it doesn't exists in index 0, it returns error value of prefix id
        /// </summary>
        /// <param name="packType">prefix id; the value to be queried if it exists in document or not</param>
        /// <returns>index of prefix id that is queried</returns>
        public UInt16 GetPrefixId(Byte packType)
        {
            // Entry 0 holds the entry count; the search starts at 1 and returns 0xFFFF when
            // nothing is found.
            for (UInt16 noIndexes = GetInd(0).NoIndexes, i = 1; i < noIndexes; i++)
            {
                if (GetInd(i).PackType == packType)
                {
                    return i;
                }
            }
            return 0xFFff; //error value
        }

        /// <summary>
        /// a wrapper for MakePack( UInt16 PrefixId, bool childRefOnly)
        /// </summary>
        /// <param name="PrefixId">prefix id to be read</param>
        /// <returns>a DocPacket for overlook the content</returns>
        public DocPacket MakePack(UInt16 PrefixId) { return MakePack(PrefixId, false); }

        /// <summary>
        /// returns a DocPacket that acts like a proxy to query content from the index
        /// </summary>
        /// <param name="prefixId">prefix id to be read</param>
        /// <param name="childRefOnly">if it is true, the content of index is DocObject, otherwise it is DocFunction</param>
        /// <returns></returns>
        public DocPacket MakePack(UInt16 prefixId, bool childRefOnly)
        {
            int tmpOffset = BoundStream.CurrentOffset;
            DocPacket tmpPack = new DocPacket(BoundStream, this.GetInd(prefixId), childRefOnly);
            BoundStream.SetReadOffset(tmpOffset);
            return tmpPack;
        }

        /// <summary>
        /// Sets FileSize with file length. Uses for copying stream into file.
        /// </summary>
        /// <param name="NewSize">new file size</param>
        public void SetFileSize(UInt32 NewSize)
        {
            FileSize = NewSize;
            // Only the FileSize field is written, at its offset inside the header.
            int tmpOffset = Util.GetReadablePropertyOffset(this, "FileSize");
            Put(BitConverter.GetBytes(FileSize), sizeof(UInt32), tmpOffset);
        }

        /// <summary>
        /// sets FcIndex, and writes it to associated stream
        /// </summary>
        /// <param name="FcInd">new FcIndex</param>
        public void SetFcInd(int FcInd)
        {
            FcIndex = (UInt16)FcInd;
            // Only the FcIndex field is written, at its offset inside the header.
            int tmpOffset = Util.GetReadablePropertyOffset(this, "FcIndex");
            Put(BitConverter.GetBytes(FcIndex), sizeof(UInt16), tmpOffset);
        }

        /// <summary>
        /// sets FCDoc, and writes it to associated stream
        /// </summary>
        /// <param name="FcDoc">new FCDoc</param>
        public void SetFcDoc(int FcDoc)
        {
            FCDoc = FcDoc;
            // FCDoc is the first field, so writing from offset 0 puts it in place.
            Put(FCDoc);
        }
        #endregion
    }
}
