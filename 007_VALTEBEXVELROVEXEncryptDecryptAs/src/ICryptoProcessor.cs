using System.Collections.Generic;

namespace VALTEBEX.VELROVEX.EncryptDecrypt.Assembly
{
    /// <summary>
    /// Interface defining methods that will be later implemented by the RijndaelAlgoImplement class.
    /// This class implements the ICryptoProcessor to provide the encrypt and decrypt method for a given
    /// algorithm.
    /// </summary>
    public interface ICryptoProcessor
    {
        /// <summary>
        /// Method declaration for the Encrypt method that will use the Rijndael Algorithm or any other algorithm later.
        /// </summary>
        /// <param name="sInputFileName">Full path of the file to be encrpyted</param>
        /// <param name="sOutputFileName">Full path of the file where the encrypted data needs to be saved.</param>
        /// <param name="sKey">Optional Key that the caller can pass.</param>
        /// <returns>The Encrypt method will return a 1 on success or an error value on failure.</returns>
        int Encrypt(string sInputFileName, string sOutputFileName, string sKey);

        /// <summary>
        /// Method declaration for the Decrypt method that will use the Rijndael Algorithm or any other algorithm later.
        /// </summary>
        /// <param name="sInputFileName">Full path of the file to be decrpyted</param>
        /// <param name="sOutputFileName">Full path of the file where the decrypted data needs to be saved.</param>
        /// <param name="sKey">Key that was used to encrypt the data.</param>
        /// <returns>The Decrypt method will return a 1 on success or an error value on failure.</returns>
        int Decrypt(string sInputFileName, string sOutputFileName, string sKey);


        /// <summary>
        /// Method declaration for the Decrypt method that returns lines as a List â€“ to be used when the caller
        /// is only interested to view the decrypted content.
        /// </summary>
        /// <param name="sFileName">Full path of the file to be decrpyted</param>
        /// <param name="sDecryptLines">File contents are returned in a List object.
        /// Caller needs to use this object to iterate the list for the contents. This is an output attribute.</param>
        /// <param name="sKey">Key that was used to encrypt the data.</param>
        /// <returns>The Decrypt method will return a 1 on success or an error value on failure.</returns>
        int Decrypt(string sFileName, out List<string> sDecryptLines, string sKey);
    }
}
