using Minerex.West.Ffc.FfcUtilities;

namespace Minerex.West.FileConverter.WordPerfectConverter
{
    public class XCHAR
    {
        public ushort   xchar;
        /// <summary>
        /// Code of ordinary single-byte symbol in the range to copy.
        /// </summary>
        public byte     ASCII       { get { return (byte)(xchar & 0x00FF); } }

        /// <summary>
        /// For double-byte code it is non-zero high byte.
        /// </summary>
        public byte     HighByte    { get { return (byte)(xchar >> 8);  } }

        public XCHAR()
        {
            xchar = 0;
        }

        public XCHAR(ref XCHAR val)
        {
            xchar = val.xchar;
        }

        public XCHAR(ushort val)
        {
            xchar = val;
        }

        /// <summary>
        /// Is used like a cast wwLetter.chLead to XCHAR.
        /// </summary>
        public XCHAR(byte val)
        {
        }

        /// <summary>
        /// Reads at the given offset and then restores the stream's previous read position.
        /// </summary>
        public void     FillUp(ref GenericDocStream DocStm, int Offset, ushort Len)
        {
            Logger.Write(LogLevel.TooVerbose, "offs: {0}. Len: {1}", Offset, Len);

            int CurrentOffset = DocStm.CurrentOffset;
            DocStm.SetReadOffset(Offset);
            FillUp(DocStm, Len);
            DocStm.SetReadOffset(CurrentOffset);
        }

        public void     FillUp(GenericDocStream DocStm, ushort Len)
        {
            // Reads exactly two bytes, whatever Len is.
            DocStm.Read(out this.xchar);
        }

        public string   MakeString(ushort Len)
        {
            return string.Empty ;
        }
    }//XCHAR
}//Namespace
