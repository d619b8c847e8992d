/*
 * Holds static helpers that log exceptions to the Windows event log, copy a folder tree, and turn
 * strings into and out of Base64 ciphertext. The public EncryptString and DecryptString derive a
 * key and IV from the same constant password and salt. They then pass the bytes to private
 * overloads that run a Rijndael CryptoStream, so text encrypted by one is read back by the other.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Diagnostics;

namespace Minerex.West.Common.Utilities
{
	public class Utility
	{
		#region Fields

        //Don't change or lose this...
	    private const String _password = "<password-placeholder>";

		#endregion // Fields

		#region Constructor

		public Utility()
		{
		}
		#endregion // Constructor

		#region Public Methods

	    /// <summary>
	    /// Writes the message and stack trace as an Error entry under the given source. Any
	    /// exception raised while logging is swallowed, so this method does not throw to its
	    /// caller.
	    /// </summary>
	    public static void LogException(Exception ex, String sSourceName)
        {
            try
            {
                EventLog appLog = new EventLog();
                appLog.Source = sSourceName;
                appLog.WriteEntry(ex.Message + "\n\n" + ex.StackTrace, EventLogEntryType.Error);
            }
	        catch (Exception)
            {
                //Don't know what'll happen if we can't log the event...
            }
        }

        public static void CopyFolder(String folderPathSrc, String folderPathDest)
        {
            // An existing destination stops the whole copy, so nothing is merged into it. Below
            // this point the destination is always newly created, so File.Copy without overwrite
            // finds no file already in place.
            if(Directory.Exists(folderPathDest)) return;

            DirectoryInfo dir = new DirectoryInfo(folderPathSrc);
            
            Directory.CreateDirectory(folderPathDest);

            FileInfo[] files = dir.GetFiles();
            foreach (FileInfo file in files)
            {
                File.Copy(file.FullName, folderPathDest + "\\" + file.Name);
            }

            // Subfolders are copied by recursion after the files, walking the tree depth first
            // with paths joined by a backslash.
            DirectoryInfo[] dirs = dir.GetDirectories();
            foreach (DirectoryInfo directory in dirs)
            {
                CopyFolder(directory.FullName, folderPathDest + "\\" + directory.Name);
            }            
        }
        
        public static String DecryptString(String cipherText)
        {
            byte[] cipherBytes = Convert.FromBase64String(cipherText);
            byte[] initVectorBytes = Encoding.ASCII.GetBytes("<salt-placeholder>");
            // Both public methods build the deriver from the same password and salt and take 32
            // bytes, then 16, giving a 256-bit key and a 128-bit IV. Changing that order or those
            // counts leaves earlier ciphertext unreadable.
            PasswordDeriveBytes pass = new PasswordDeriveBytes(_password, initVectorBytes);
            byte[] bytes = DecryptString(cipherBytes, pass.GetBytes(32), pass.GetBytes(16));
            // Bytes are decoded as UTF-16, matching the Encoding.Unicode used in EncryptString.
            return Encoding.Unicode.GetString(bytes);
        }

        public static String EncryptString(String clearText)
        {
            byte[] clearBytes = Encoding.Unicode.GetBytes(clearText);
            byte[] initVectorBytes = Encoding.ASCII.GetBytes("<salt-placeholder>");
            PasswordDeriveBytes pass = new PasswordDeriveBytes(_password, initVectorBytes);
            byte[] bytes = EncryptString(clearBytes, pass.GetBytes(32), pass.GetBytes(16));
            return Convert.ToBase64String(bytes);
        }

        private static byte[] DecryptString(byte[] cipherData, byte[] Key, byte[] IV)
        {
            MemoryStream ms = new MemoryStream();
            RijndaelManaged alg = new RijndaelManaged();
            alg.Key = Key;
            alg.IV = IV;
            CryptoStream cs = new CryptoStream(ms, alg.CreateDecryptor(), CryptoStreamMode.Write);
            cs.Write(cipherData, 0, cipherData.Length);
            // Closing the CryptoStream processes the final block and removes its padding into ms.
            // ToArray is called afterwards and still works on a closed MemoryStream.
            cs.Close();
            byte[] decryptedData = ms.ToArray();
            return decryptedData;
        }

        private static byte[] EncryptString(byte[] clearData, byte[] Key, byte[] IV)
        {
            MemoryStream ms = new MemoryStream();
            RijndaelManaged alg = new RijndaelManaged();
            alg.Key = Key;
            alg.IV = IV;
            CryptoStream cs = new CryptoStream(ms, alg.CreateEncryptor(), CryptoStreamMode.Write);
            cs.Write(clearData, 0, clearData.Length);
            // Closing writes the padded final block, so the output must be read only after this
            // call.
            cs.Close();
            byte[] encryptedData = ms.ToArray();
            return encryptedData;
        }

		#endregion
	}
}
