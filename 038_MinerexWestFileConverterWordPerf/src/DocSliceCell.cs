namespace Minerex.West.FileConverter.WordPerfectConverter
{
    #region Namespaces

    using System;

    #endregion //Namespaces
    #region DOC SliceCell Class
    /// <summary>
    /// This is one cell of 6554 bytes read from the input 
    /// document which is appended to create a slice linked 
    /// list to form the input document. Each cell is double
    /// linked to its previous and next cell. This class is
    /// written keeping into considaration to be used with
    /// Doc type files. A cell in the linked list will contain
    /// a slice of 6554 bytes of the document. This will also
    /// contain properties that will dictate of a slice cell 
    /// is dirty and the size of only the part of the slice that
    /// is a part of the actual document.
    /// </summary>
    public class DocSliceCell : DocCell
    {
        #region Data Members
        public const ushort RawDataMaxLength = 6554;
        /// <summary>
        /// Holds 6554 bytes from construction, but the Buffer setter can swap in an array of any
        /// size.
        /// </summary>
        private byte[] buffer;
        #endregion //Data Members
        #region Public Methods
        /// <summary>
        /// Length of the actual data in Buffer field
        /// </summary>
        public UInt16 Length
        {
            get; set;
        }
        /// <summary>
        /// The serial number of the slice in the linked
        /// list.
        /// </summary>
        public Int32 SliceNumber
        {
            get; set;
        }
        /// <summary>
        /// Denotes if a Slice is Dirty
        /// </summary>
        public bool IsDirty
        {
            get; set;
        }
        #region Public Properties
        /// <summary>
        /// This is the actual characters read from
        /// the input document.
        /// </summary>
        public byte[] Buffer
        {
            get
            {
                return buffer;
            }
            set
            {
                buffer = value;
            }
        }//End-of Buffer
        #endregion //Public Properties
        #region Constructors
        /// <summary>
        /// SliceNumber and Length start at 0 and IsDirty at false, the same as new DocSliceCell(0).
        /// </summary>
        public DocSliceCell()
        {
            buffer = new byte[6554];
        }
        public DocSliceCell(Int32 sliceNo)
        {
            SliceNumber = sliceNo;
            Length = 0;
            IsDirty = false;
            buffer = new byte[6554];
        }
        /// <summary>
        /// Public method which is used to retrieve the buffer
        /// </summary>
        /// <returns></returns>
        public byte[] GetBuffer()
        {
            // Returns the same array as Buffer, so writes through it change this cell's data.
            return buffer;
        }
        #endregion //Constructors
        #region Comparison Operator
        /// <summary>
        /// To check if the slice cell is greater to other cell
        /// </summary>
        /// <param name="thisSlice"></param>
        /// <param name="otherSlice"></param>
        /// <returns></returns>
        public static bool operator >(DocSliceCell thisSlice,
                DocSliceCell otherSlice)
        {
            // Slices are ordered by SliceNumber alone, so slice 3 > slice 2 regardless of
            // contents. Neither operand may be null.
            return (thisSlice.SliceNumber > otherSlice.SliceNumber);
        }//End of operator G
        /// <summary>
        /// To check if the slice cell is less than the other cell
        /// </summary>
        /// <param name="thisSlice"></param>
        /// <param name="otherSlice"></param>
        /// <returns></returns>
        public static bool operator <(DocSliceCell thisSlice,
                DocSliceCell otherSlice)
        {
            return (thisSlice.SliceNumber < otherSlice.SliceNumber);
        }//End of operator L
        /// <summary>
        /// To check if the SliceCell number is same as the maintained number
        /// </summary>
        /// <param name="thisSlice"></param>
        /// <param name="sliceNumber"></param>
        /// <returns></returns>
        public static bool operator ==(DocSliceCell thisSlice,
                Int32 sliceNumber)
        {
            // This compares a cell with a number, not with another cell, so == between two
            // DocSliceCell values still compares references. thisSlice must not be null, or
            // reading SliceNumber throws NullReferenceException.
            return (thisSlice.SliceNumber == sliceNumber);
        }//End of operator SliceNumber
        /// <summary>
        /// To check if the SliceCell number is same as the maintained number
        /// </summary>
        /// <param name="thisSlice"></param>
        /// <param name="sliceNumber"></param>
        /// <returns></returns>
        public static bool operator !=(DocSliceCell thisSlice,
                Int32 sliceNumber)
        {
            return !(thisSlice == sliceNumber);
        }//End of operator SliceNumber
         #endregion //Comparison Operators
        /// <summary>
        /// Two cells are equal when their SliceNumber values match; Buffer, Length and IsDirty are
        /// ignored. Null, a boxed Int32 or any other type gives false, even though == accepts an
        /// Int32.
        /// </summary>
        public override bool Equals(object otherSliceNumber)
        {
            bool returnValue = true;
            //Hack: for checking against the obj value
            if (otherSliceNumber is DocSliceCell)
            {
                DocSliceCell dSlice = (DocSliceCell)otherSliceNumber;
                returnValue = (this.SliceNumber == dSlice.SliceNumber);
            }
            else
            {
                returnValue = false;
            }
            return returnValue;
        }

        #region Public Methods
        /// <summary>
        /// Mark this SliceCell as Dirty
        /// </summary>
        public void SetDirty()
        {
            IsDirty = true;
        }//End of SetDirty
        /// <summary>
        /// Clear the isDirty flag
        /// </summary>
        public void ClearDirty()
        {
            IsDirty = false;
        }//End of ClearDirty(
        /// <summary>
        /// Function to set the Length property 
        /// </summary>
        /// <param name="len"></param>
        public void SetBufferLength(UInt16 len)
        {
            // The value is stored as given. Because Length is UInt16, values up to 65535 are
            // accepted, above the 6554-byte default buffer.
            Length = len;
        }
        #endregion //Public Methods
        #endregion //Public Methods
    }
    #endregion //DOC SliceCell Class
}
