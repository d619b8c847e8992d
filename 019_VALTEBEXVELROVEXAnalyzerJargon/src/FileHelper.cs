using System;
using System.Collections.Generic;
using System.IO;
using System.Configuration;
using VALTEBEX.VELROVEX.Analyzer.Logger;
using VALTEBEX.VELROVEX.EncryptDecrypt.Assembly;
using VALTEBEX.VELROVEX.Analyzer.Common;

namespace VALTEBEX.VELROVEX.Analyzer.Jargon
{
    /// <summary>
    /// Both readers log a failure and report it through the return value and message instead of
    /// throwing. ReadFileLines keeps in the out list any lines read before the error.
    /// </summary>
    public class FileHelper
    {
        /// <summary>
        /// reads the given file and returns the lines read in the output parameter.
        /// It returns the status code as boolean. True is OK and false is Error.
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="lines"></param>
        /// <param name="message"></param>
        /// <returns>bool:  True if OK, false if Error</returns>
        public static bool ReadFileLines(string filename, out List<string> lines, out string message)
        {
            // Empty lines are kept.
            return ReadFileLines(filename, true, out lines, out message);
        }

        /// <summary>
        /// Reads an *unencrypted* file
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="includeEmptyLines"></param>
        /// <param name="fileLines"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        public static bool ReadFileLines(string filename,
           bool includeEmptyLines, out List<string> fileLines, out string message)
        {
            fileLines = new List<string>();
            message = string.Empty;
            string stringFile;
            try
            {
                using (StreamReader sr = new StreamReader(filename))
                {
                    while ((stringFile = sr.ReadLine()) != null)
                    {
                        // With includeEmptyLines false, only zero-length lines are skipped; a line
                        // of spaces is kept.
                        if (includeEmptyLines
                            || stringFile.Length > 0)
                        {
                            fileLines.Add(stringFile);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                message = @"Error reading file " + filename + @". Status: " + e.Message;
                Logger.Logger.Error(message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Reads an *encrypted* file decrypting into memory
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="decryptedLines"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        public static bool ReadEncryptedFileLines(string fileName,
           out List<string> decryptedLines, out string message)
        {
            decryptedLines = new List<string>();
            message = string.Empty;

            string key = null;

            try
            {
                // The key comes from the "EncryptDecrypKey" app setting, and a missing setting is
                // passed to Decrypt as null.
                key = ConfigurationSettings.AppSettings["EncryptDecrypKey"];

                ICryptoProcessor crypt = EncryptionFactory.getCryptoAlgorithmObj(null);

                int res = crypt.Decrypt(fileName, out decryptedLines, key);
           
                if (res != ConstantsClass.STATUS_SUCCESS)
                {
                    message = "ReadEncryptedFile error. Status = " + res;
                    Logger.Logger.Error(message);
                }
                // Success only when Decrypt returns STATUS_SUCCESS; any other status is logged and
                // returned as false.
                return res == ConstantsClass.STATUS_SUCCESS;
            }
            catch (Exception exc)
            {
                message = "ReadEncryptedFile exception. Status = " + exc.ToString();
                Logger.Logger.Error(message);                
                return false;
            }
        }
    }
}
