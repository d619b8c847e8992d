using System;
using System.Text;

namespace Minerex.West.FileConverter.WordPerfectConverter
{
    /// <summary>
    /// DocIndex
    /// </summary>
    public class DocIndex : DocObject
    {
        /// <summary>
        /// Io flag
        /// </summary>
        /// <value>
        [Read(FieldOrder = 1, FieldLength = 1)]
        public byte Flag { get; set; } /*ioF*/
        /// <summary>
        /// Gets or sets the type of the pack.
        /// </summary>
        /// <value>
        /// The type of the pack.
        /// </value>
        [Read(FieldOrder = 2, FieldLength = 1)]
        public byte PackType { get; set; } /*ioPackTyp*/
        /// <summary>
        /// Gets or sets the use count.
        /// </summary>
        /// <value>
        /// The use count.
        /// </value>
        [Read(FieldOrder = 3, FieldLength = 2)]
        public ushort UseCount { get; set; } /*cUse*/

        /// <summary>
        /// Hid count
        /// </summary>
        /// <value>
        [Read(FieldOrder = 4, FieldLength = 2)]
        public ushort HidCount { get; set; } /*cUseHid*/
        /// <summary>
        /// Gets or sets the size of the pack.
        /// </summary>
        /// <value>
        /// The size of the pack.
        /// </value>
        [Read(FieldOrder = 5, FieldLength = 4)]
        public uint PackSize { get; set; } /*lcbPack*/
        /// <summary>
        /// Fc pack
        /// </summary>
        /// <value>
        [Read(FieldOrder = 6, FieldLength = 4)]
        public Int32 FcPack { get; set; } /* FcPack*/

        /// <summary>
        /// Gets or sets the no indexes.
        /// </summary>
        /// <value>
        /// The no indexes.
        /// </value>
        public ushort NoIndexes { get; set; }
        /// <summary>
        /// Has child packs
        /// </summary>
        /// <value>
        public bool HasChildPacks { get { return (Flag & 1) != 0; } }
        /// <summary>
        /// Has blocks
        /// </summary>
        /// <value>
        public bool HasBlocks { get { return (Flag & 2) != 0; } }
        /// <summary>
        /// Gets a value indicating whether deletion is allowed.
        /// </summary>
        public bool IsDeleteAllowed { get { return (Flag & 0x80) == 0; } }

        /// <summary>
        /// Initializes a new instance of the <see cref="DocIndex"/> class.
        /// </summary>
        public DocIndex()
            : base()
        {
            // The object length is the sum of the Read field lengths, 1+1+2+2+4+4 = 14 bytes;
            // NoIndexes carries no Read attribute and is not counted.
            SetObjLen((ushort)(Util.GetReadablePropertiesLength(this)));
        }

        /// <summary>
        /// Sets the specified io flag.
        /// </summary>
        /// <param name="Flag">The io flag.</param>
        /// <param name="PackType">Type of the pack.</param>
        /// <param name="PackSiz">The pack siz.</param>
        public void Set(byte Flag, byte PackType, ulong PackSiz)
        {
            // PackSiz is cut to 32 bits, so only the low four bytes of a larger size are kept;
            // FcPack is set to -1 and the use count to 1 by the next overload.
            Set(Flag, PackType, (uint)PackSiz, -1);
        }

        /// <summary>
        /// Sets the specified io flag.
        /// </summary>
        /// <param name="Flag">The io flag.</param>
        /// <param name="PackType">Type of the pack.</param>
        /// <param name="PackSize">Size of the pack.</param>
        public void Set(byte Flag, byte PackType, uint PackSize, int FcPack)
        {
            // This overload sets a use count of 1 and, through the next one, a hid count of 0.
            Set(Flag, PackType, PackSize, FcPack, (ushort)1);
        }

        /// <summary>
        /// Sets the specified io flag.
        /// </summary>
        /// <param name="Flag">The io flag.</param>
        /// <param name="PackType">Type of the pack.</param>
        /// <param name="PackSize">Size of the pack.</param>
        public void Set(byte Flag, byte PackType, uint PackSize, int FcPack, ushort UseCount)
        {
            Set(Flag, PackType, PackSize, FcPack, UseCount, (ushort)0);
        }

        /// <summary>
        /// Sets the specified flag.
        /// </summary>
        /// <param name="flag">The flag.</param>
        /// <param name="packType">Type of the pack.</param>
        /// <param name="packSize">Size of the pack.</param>
        /// <param name="fcPack">The fc pack.</param>
        /// <param name="useCount">The use count.</param>
        /// <param name="hidCount">The hid count.</param>
        public void Set(byte flag, byte packType, uint packSize, int fcPack, ushort useCount, ushort hidCount)
        {
            // This only sets the properties; nothing reaches the buffer until Save or one of the
            // Set* writers is called.
            Flag = flag;
            PackType = packType;
            PackSize = packSize;
            FcPack = fcPack;
            UseCount = useCount;
            HidCount = hidCount;
        }

        #region ============================== IParserIndex ==============================

        /// <summary>
        /// Saves this instance.
        /// </summary>
        public void Save()
        {
            // Writes every Read field of this object into its buffer, in FieldOrder.
            Put((object)this);
        }

        /// <summary>
        /// Sets the no indexes.
        /// </summary>
        /// <param name="NoIndexes">The no indexes.</param>
        public void SetNoIndexes(ushort noIndexes)
        {
            // NoIndexes has no field of its own in the record; it is stored in the two bytes of
            // UseCount, so this overwrites the stored use count while UseCount in memory keeps its
            // old value.
            NoIndexes = noIndexes;
            // The offset is looked up by property name, so renaming UseCount or reordering the
            // Read fields changes where this writes.
            int offset = Util.GetReadablePropertyOffset(this, "UseCount");
            // BitConverter gives machine byte order, which is little-endian on the usual .NET
            // platforms.
            Put(BitConverter.GetBytes(NoIndexes), 2, offset);
        }

        /// <summary>
        /// Sets the use count.
        /// </summary>
        public void SetUseCount()
        {
            // With no argument the use count is reset to zero.
            SetUseCount((UInt16)0);
        }

        /// <summary>
        /// Sets the use count.
        /// </summary>
        public void SetUseCount(UInt16 useCount)
        {
            UseCount = useCount;
            // Only the two UseCount bytes are rewritten, so the other stored fields are left as
            // they are.
            int offset = Util.GetReadablePropertyOffset(this, "UseCount");
            Put(BitConverter.GetBytes(UseCount), 2, offset);
        }

        /// <summary>
        /// Sets the fc pack.
        /// </summary>
        /// <param name="FcPack">The fc pack.</param>
        public void SetFcPack(int fcPack)
        {
            FcPack = fcPack;
            // FcPack is four bytes at the offset of the field with FieldOrder 6.
            int offset = Util.GetReadablePropertyOffset(this, "FcPack");
            Put(BitConverter.GetBytes(FcPack), 4, offset);
        }


        #endregion

        #region ============================== IParserIndex Implementation ==============================
        /// <summary>
        /// Read fields in derived classes
        /// </summary>
        /// <param name="DocStm"></param>
        public override void FillUp(GenericDocStream DocStm)
        {
            base.FillUp(DocStm);
            // After reading, NoIndexes mirrors the stored use count, matching SetNoIndexes, which
            // writes to the same slot.
            NoIndexes = (ushort)UseCount;
        }

        /// <summary>
        /// Read fields in derived classes
        /// </summary>
        /// <param name="DocStm"></param>
        /// <param name="Len"></param>
        public override void FillUp(GenericDocStream DocStm, Minerex.West.FileConverter.WordPerfectConverter.DataObjectLength Len)
        {
            base.FillUp(DocStm, Len);
            // Same as the other overload: NoIndexes is taken from the UseCount just read.
            NoIndexes = (ushort)UseCount;
        }
        #endregion
    }
}
