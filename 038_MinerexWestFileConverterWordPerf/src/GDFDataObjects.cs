using System;

namespace Minerex.West.FileConverter.WordPerfectConverter
{
    /// <summary>
    /// Filled from a document stream after being read.
    /// </summary>
    public interface IReadable
    {
        //GDFDataObjects could contain thousands of these things, but is only used on the object recently read, which is why
        //this command is here instead of in each data object.
        //on reflection (pun) this doesn't need to be in the same assembly.
        void FillUp(GenericDocStream DocStm);
    }

    /// <summary>
    /// Record type codes; values start at 1.
    /// </summary>
    enum GDFRecordTypes : byte
    {
        Text = 1,
        FormatFተ = 2,
        FormatChanges = 3,
        FormatCleanup = 4,
        DataDump = 5
    }

    enum ConstantsUsedInWPConverter
    {
        NULL = 0x00,
        RECORD_TYPE_TYPE = 0x02,
        RECORD_TYPE_TYPE_SIZE = 0x02,
        /// <summary>
        /// Sizes in bytes.
        /// </summary>
        GDF_MIN_FRAME_SIZE = 0x0a,
        MIN_HEADER_SIZE = 0x08,
        GDF_REC_HDR_SIZE = 0x02
    }

    /// <summary>
    /// Created to hold info that has a FlippableBufferHolder attribute attached to its member variable or property
    /// so it can be flipped if need be.
    /// 
    /// </summary>
    public interface IFlippableBufferHolder
    {
        Boolean IsByteFlipped
        {
            get;
            set;
        }
    }
}
