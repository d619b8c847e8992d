using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Security.Cryptography;

namespace VALTEBEX.VELROVEX.EncryptDecrypt.Assembly
{
    /// <summary>
    /// This class implements the ICryptoProcessor interface to provide implementation of the Rijndael Algorithm
    /// to encrypt and decrypt a file. The class supports two types of Decrypt operation one that returns a file
    /// and the other that returns lines of the decrypted data.
    /// </summary>
    class RijndaelAlgoImplement : ICryptoProcessor
    {
        ErrorHandlerClass errHandler=new ErrorHandlerClass();
        /// <summary>
        /// Only the in-memory decrypt path assigns this, and it is not cleared at the start of a
        /// call. After a failure it still holds the previous call's lines, or null if there was
        /// none.
        /// </summary>
        List<string> sFileListArray;
        /// <summary>
        /// Method used to Encrypts an input file and saves it as an output file location
        /// </summary>
        /// <param name="sInputFileName">Full path of the file to be encrpyted</param>
        /// <param name="sOutputFileName">Full path of the file where the encrypted data needs to be saved.</param>
        /// <param name="sKey">Optional Key that the caller can pass.</param>
        /// <returns>The method will return a 1 on success or an error value on failure.</returns>
        public int Encrypt(string sInputFileName, string sOutputFileName, string sKey)
        {
            return ProcessRijndaelAlgo(sInputFileName, sOutputFileName, sKey, ConstantsClass.ENCRYPT_OP);
        }

        /// <summary>
        /// Method used to Decrypts an input encrypted file and saves it as an output file location
        /// </summary>
        /// <param name="sInputFileName">Full path of the file to be decrpyted</param>
        /// <param name="sOutputFileName">Full path of the file where the decrypted data needs to be saved.</param>
        /// <param name="sKey">Key that was used to encrypt the data.</param>
        /// <returns>The method will return a 1 on success or an error value on failure.</returns>
        public int Decrypt(string sInputFileName, string sOutputFileName, string sKey)
        {
            return ProcessRijndaelAlgo(sInputFileName, sOutputFileName, sKey, ConstantsClass.DECRYPT_OP);
        }

        /// <summary>
        /// Method used to Decrypts an input encrypted file and returns the lines as a list
        /// </summary>
        /// <param name="sFileName">Full path of the file to be decrpyted</param>
        /// <param name="sDecryptLines">File contents are returned in a List object.
        /// Caller needs to use this object to iterate the list for the contents. This is an output attribute.</param>
        /// <param name="sKey">Key that was used to encrypt the data.</param>
        /// <returns>The method will return a 1 on success or an error value on failure.</returns>
        public int Decrypt(string sFileName, out List<string> sDecryptLines, string sKey)
        {
            // A null output file name selects the in-memory path, which fills sFileListArray.
            int result= ProcessRijndaelAlgo(sFileName, null, sKey, ConstantsClass.DECRYPT_OP);
            sDecryptLines = new List<string>();
            sDecryptLines = sFileListArray;
            return result;
        }

        /// <summary>
        /// Common method for both Encrypt or Decrypt that uses the Rijndael Algorithm
        /// to encrypt or decrypt an input file.
        /// </summary>
        /// <param name="sInputFileName">Full path of the file to be decrpyted</param>
        /// <param name="sOutputFileName">Full path of the file where the decrypted data needs to be saved.</param>
        /// <param name="sKey">Key that was used to encrypt the data.</param>
        /// <param name="sCryptoMode">String denoting if the operation to be performed is Encrypt or Decrypt.</param>
        /// <returns>The method will return a 1 on success or an error value on failure.</returns>
        public int ProcessRijndaelAlgo(string sInputFileName, string sOutputFileName, string sKey, string sCryptoMode)
        {
            Stream outStream = null;
            MemoryStream inMemory = null;
            FileStream outFile = null;
            FileStream inFile = null;
            byte[] outArrayBytes = null;
            CryptoStream cryptostream = null;

            try
            {

                if (errHandler.ValidateInputFileName(sInputFileName) != ConstantsClass.STATUS_SUCCESS)
                {
                    return ConstantsClass.FILE_NOT_FOUND_ERROR;
                }
                inFile = new FileStream(sInputFileName, FileMode.Open, FileAccess.Read);
                /**
                 * If sOutputFileName is not supplied then process the input file and store the data in a stream
                 * which can then be returned to the user by the overload method.
                 */
                if (sOutputFileName != null)
                {
                    if (errHandler.ValidateOutputFile(sOutputFileName) != ConstantsClass.STATUS_SUCCESS)
                    {
                        // inFile is already open here; the finally block closes it even on this
                        // early return.
                        return ConstantsClass.FILE_READONLY_ERROR;
                    }
                    // FileMode.Create truncates an existing output file.
                    outFile = new FileStream(sOutputFileName, FileMode.Create, FileAccess.Write);
                    outStream = outFile;
                }
                else
                {
                    // This MemoryStream wraps a fixed array and cannot grow. That works because
                    // decrypted output is never longer than its ciphertext once padding is
                    // removed.
                    outArrayBytes = new byte[inFile.Length];
                    inMemory = new MemoryStream(outArrayBytes);
                    inMemory.Position = 0;
                    outStream = inMemory;
                }
                if (sKey == null)
                {
                    Console.WriteLine("\t\nKey not supplied. Using default key.....\n");
                    sKey = ConstantsClass.DEFAULT_KEY;
                }
                // The salt is fixed, so the same password always derives the same key and IV. This
                // is what lets Decrypt reproduce what Encrypt used.
                PasswordDeriveBytes key = new PasswordDeriveBytes(sKey, new byte[ConstantsClass.PWD_BYTE_SIZE]);

                Rijndael RijndaelAlgo = Rijndael.Create();
                RijndaelAlgo.Key = key.GetBytes(RijndaelAlgo.KeySize / 8);
                // Key and IV come from one derived byte sequence, key first. With the default
                // 256-bit key and 128-bit block, that is 32 bytes then 16. Swapping the order
                // makes existing files undecryptable.
                RijndaelAlgo.IV = key.GetBytes(RijndaelAlgo.BlockSize / 8);

                ICryptoTransform cryptTrans=null;
                // Any mode other than ENCRYPT_OP decrypts.
                if (sCryptoMode.Equals(ConstantsClass.ENCRYPT_OP))
                {
                    cryptTrans = RijndaelAlgo.CreateEncryptor();
                }
                else
                {
                    cryptTrans = RijndaelAlgo.CreateDecryptor();
                }
                cryptostream = new CryptoStream(outStream, cryptTrans, CryptoStreamMode.Write);

                //Create read buffer that is equal to the size of the input file length.
                byte[] rdBuffer = new byte[inFile.Length];
                int readBytes;
                // The loop ends when Read returns 0. A 10000-byte file reads 4096, 4096, 1808,
                // then 0. An empty file ends on the first pass.
                do
                {
                    /* Read the input file only if its length is more than the buffer size else we would go
                     * beyond the bounds of the strem. */
                    if (inFile.Length < ConstantsClass.BUFFER_LENGTH)
                    {
                        readBytes = inFile.Read(rdBuffer, 0, (int)inFile.Length);
                    }
                    else
                    {
                        readBytes = inFile.Read(rdBuffer, 0, ConstantsClass.BUFFER_LENGTH);
                    }
                    // Only the bytes actually read are written, since Read may return fewer than
                    // requested.
                    cryptostream.Write(rdBuffer, 0, readBytes);

                }
                while (readBytes != 0);

                //Make sure everything in the buffer is written out to the stream.
                cryptostream.FlushFinalBlock();

                /**
                 * Decrypting funtion that does not take in an output file as input only returns a list of lines. 
                 */
                if (sOutputFileName == null)
                {
                    // Length of a stream over a fixed array is the full array length, so the
                    // trailing unused bytes are included. Position limits decoding to the bytes
                    // written: 32 bytes of ciphertext holding 20 of plaintext decode only 20.
                    outArrayBytes = inMemory.ToArray();
                    // The text is re-encoded as UTF-8 because the StreamReader below reads with
                    // its default UTF-8 encoding.
                    byte[] byteBOM = Encoding.UTF8.GetBytes(Encoding.Default.GetString(outArrayBytes, 0, (int)inMemory.Position));
                    // The old stream is closed before the variable is reassigned, so the finally
                    // block closes the new one.
                    inMemory.Close();
                    inMemory = new MemoryStream(byteBOM);

                    sFileListArray = new List<string>();

                    using (StreamReader streamReader = new StreamReader(inMemory))
                    {
                        string sFileLines;
                        while ((sFileLines = streamReader.ReadLine()) != null)
                        {
                            /* This condition is to not add empty string lines to the list.
                             * The encrypted file may contain empty string lines and we dont want to list them.
                             *  */
                            if (sFileLines.Length > 0)
                            {
                                sFileListArray.Add(sFileLines);
                            }
                        }
                    }
                }
                return ConstantsClass.STATUS_SUCCESS;
            }
            catch (Exception)
            {
                cryptostream = null; // closing it would transform the failed final block again and throw past the code below
                // The code is chosen by mode, not by cause. An I/O error opening the output file
                // during encryption also returns ENCRYPTION_FAIL.
                if (sCryptoMode.Equals(ConstantsClass.ENCRYPT_OP))
                {
                    return ConstantsClass.ENCRYPTION_FAIL;
                }
                else
                {
                    return ConstantsClass.DECRYPTION_FAIL;
                }
            }

            finally
            {
                //Close all open streams.
                errHandler.CloseStream(cryptostream);
                // Closing cryptostream also closes outStream. These later closes cover paths where
                // cryptostream was never created or was set to null.
                errHandler.CloseStream(inFile);
                errHandler.CloseStream(outFile);
                errHandler.CloseStream(inMemory);
            }
        }
    }
}
