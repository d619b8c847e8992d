using System;

namespace Minerex.West.FileConverter.WordPerfectConverter
{
    public abstract partial class GenericDocStream
    {

        #region Fields, Constructors

        /// <summary>
        /// Stream Name (32 symbols)
        /// </summary>
        private string streamName;
        /// <summary>
        /// Offset in Stream
        /// </summary>
        protected int currentOffset = 0;
        private bool bReadMode = true;
        private bool bChanged = false;
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="sName">Stream name</param>

        public GenericDocStream(string sName)
        {
            // Stores the display name only; the stream is not opened here.
            streamName = (string)sName;
        }

        /// <summary>
        /// Gets or sets the stream name
        /// </summary>
        public string StreamName
        {
            get
            {
                return streamName;
            }
            set
            {
                streamName = value;
            }
        }
        #endregion
       
        #region Reading/Writing file

        /// <summary>
        /// Wrapper to read bytes from the file.
        /// </summary>
        /// <param name="buf">Byte array to hold data</param>
        /// <param name="len">Number of bytes to read</param>
        /// <param name="bStrict">If True, raises excaption if cannot read len bytes</param>
        /// <returns></returns>
        protected abstract uint ReadBuf(byte[] buf, int len, bool bStrict);

        /// <summary>
        /// Shorthand for the strict read in subclasses.
        /// </summary>
        protected abstract uint ReadBuf(byte[] buf, int len);

        /// <summary>
        /// Wrapper to read and fill object's fields from the file 
        /// </summary>
        /// <param name="ob">Reference to the target object</param>
        /// <param name="len">No of bytes to fill up</param>
        /// <param name="strict">if True, raises excaption if cannot read len bytes</param>
        /// <returns></returns>
        protected abstract uint ReadBuf(ref object ob, int len, bool strict);

        protected abstract uint ReadBuf(ref object ob, int len);

        /// <summary>
        /// Wrapper to write bytes to the file.
        /// Invalid for the read-only file.
        /// </summary>
        /// <param name="buf">Byte array to be copied</param>
        /// <param name="len">Number of bytes to copy</param>
        /// <returns></returns>
        protected abstract uint WriteBuf(byte[] buf, uint len);

        /// <summary>
        /// Jumps to the end of the file to allow for appending data to the file.
        /// Sets  write mode.
        /// </summary>
        /// <returns>New position - position at the end of the file</returns>
        public abstract int JumpEndForWrite();
        
        #endregion Reading/Writing file      
       

        /// <summary>
        /// Closes the file and deletes all allocated memory
        /// </summary>
        public virtual void Close()
        {
        }
        /// <summary>
        /// Tests if the file was open
        /// </summary>
        public abstract bool IsOpen();

        /// <summary>
        /// Gets or sets the read mode
        /// </summary>
        public void SetReadMode()
        {
            // Mode flags are set by each read or write, so ReadOnly shows the last operation, not
            // how the file was opened.
            bReadMode = true;
        }

        /// <summary>
        /// Tests if the current mode is read mode
        /// </summary>
        public bool ReadOnly
        {
            get
            {
                return bReadMode;
            }
        }

        /// <summary>
        /// Sets the write mode
        /// </summary>
        public void SetWriteMode()
        {
            bReadMode = false;
        }

        /// <summary>
        /// Tests if the current mode is write mode
        /// </summary>
        public bool WriteMode
        {
            get
            {
                return !bReadMode;
            }
        }

        /// <summary>
        /// Gets or sets the changed flag
        /// </summary>
        public void SetChanged()
        {
            // There is no way back: once changed, the flag stays set for the life of the stream.
            bChanged = true;
        }

        /// <summary>
        /// Tests if the file contents has been changed
        /// </summary>
        public bool Changed
        {
            get
            {
                return bChanged;
            }
        }
        /// <summary>
        /// Sets the current pointer (offset) to a top position within the file
        /// </summary>
        /// <param name="Offst">The new position</param>
        protected abstract void StandAtOffset(int Offst);

        /// <summary>
        /// Gets the current pointer (offset) within the file
        /// </summary>
        /// <returns>The current position within the file</returns>
        public int GetCurrentOffset()
        {
            return currentOffset;
        }

        /// <summary>
        /// Moves the current pointer (offset) within the file
        /// </summary>
        /// <param name="bytesToSkip">Number of bytes to skip - can be negative</param>
        /// <returns>New position</returns>
        public virtual int Jump(int bytesToSkip)
        {
            // Returns the target position only; the base class does not move currentOffset.
            return currentOffset + bytesToSkip;
        }
    }
}
