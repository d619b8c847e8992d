using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

namespace Minerex.West.DraftingAssistant.DataAccess.DADataObjects
{
    /// <summary>
    /// Stream Wrapper to hold stream data.
    /// </summary>
    [Serializable()]
    [ComVisible(true)]
    public class StreamWrapper
    {
        private Stream _stream = null;

        /// <summary>
        /// Creates an instance of the StreamWrapper class.
        /// </summary>
        /// <param name="stream">The stream.</param>
        public StreamWrapper(Stream stream)
        {
            _stream = stream;
        }

        /// <summary>
        /// Gets the stream.
        /// </summary>
        /// <returns>The stream.</returns>
        public Stream GetStream()
        {
            return _stream;
        }

        /// <summary>
        /// Gets a memory stream from the Stream.
        /// </summary>
        /// <returns>A memory stream.</returns>
        public Stream GetMemoryStream()
        {
            // The copy starts from the wrapped stream's current position. GetByteArray disposes
            // the wrapped stream, so this can be called only once.
            return new MemoryStream(GetByteArray(_stream)) { Position = 0 };
        }

        /// <summary>
        /// Returns the byte array.
        /// </summary>
        /// <param name="stream">The stream.</param>
        /// <returns>A byte array.</returns>
        public byte[] GetByteArray(Stream stream)
        {
            List<byte> byteList = new List<byte>();

            try
            {  
                // Disposing the reader also closes the wrapped stream.
                using (BinaryReader reader = new BinaryReader(stream))
                {
                    while (true)
                    {
                        // Reads one byte at a time until EndOfStreamException ends the loop. The
                        // exception is the only way out, and the bytes read so far are kept.
                        byteList.Add(reader.ReadByte());
                    }
                }
            }
            catch (EndOfStreamException) { }

            return byteList.ToArray();
        }
    }
}
