/*
 * Wraps one web request and its response. MakeRequest creates the request, GetResponseStream sends
 * it and copies the whole body into a rewound in-memory stream, and Close releases the response.
 * The calls must go in that order, because calling GetResponseStream before MakeRequest
 * dereferences a null request.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;

namespace Minerex.West.DraftingUpdater.DataAccess.DUBusinessObjects
{
    internal class ServiceConnection
    {
        private WebRequest _request;
        private WebResponse _response;

        public void MakeRequest(string url)
        {
            _request = WebRequest.Create(url);
        }

        public Stream GetResponseStream()
        {
            _response = _request.GetResponse();

            // Because the body is fully buffered, callers can seek and read it after the network
            // stream has been disposed.
            MemoryStream ms = new MemoryStream(GetByteArray());
            ms.Position = 0;

            return ms;
        }

        public void Close()
        {
            if (_response != null)
            {
                _response.Close();
            }
        }

        private byte[] GetByteArray()
        {
            if (_response == null)
            {
                throw new Exception("Response object is null.  Cannot convert response to byte array.");
            }

            // use a list to populate straight through
            List<byte> listArray = new List<byte>();

            // get the response stream
            using (Stream stream = _response.GetResponseStream())
            {
                // read the stream into the list
                try
                {
                    using (BinaryReader reader = new BinaryReader(stream))
                    {
                        // The loop has no exit test. Reading past the last byte throws
                        // EndOfStreamException, which is caught below and ends the copy with the
                        // bytes read so far.
                        while (true)
                        {
                            listArray.Add(reader.ReadByte());
                        }
                    }
                }
                catch (EndOfStreamException) { }
            }

            // return the array
            return listArray.ToArray();
        }
    }
}
