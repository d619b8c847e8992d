using System.IO;

namespace VALTEBEX.VELROVEX.EncryptDecrypt.Assembly
{
    /// <summary>
    /// Error handling class. Has methods that validate the input and output files which are also used
    /// to return appropriate error codes to the calling module.
    /// </summary>
    class ErrorHandlerClass
    {
        /// <summary>
        /// This method checks if the input file is valid. If the input file path is not valid then
        /// an error (defined constant value) is returned.
        /// </summary>
        /// <param name="sFilename">The input file.</param>
        /// <returns>Returns success if the file name is valid.</returns>
        public int ValidateInputFileName(string sFilename)
        {
            int iStatus = ConstantsClass.STATUS_SUCCESS;
            // File.Exists returns false instead of throwing for null, empty or inaccessible paths.
            // The caller maps STATUS_FAIL to FILE_NOT_FOUND_ERROR.
            if (!File.Exists(sFilename))
            {
                iStatus = ConstantsClass.STATUS_FAIL;
            }
            return iStatus;
        }

        /// <summary>
        /// This method is used in the Decrypt function that takes in an output file as input. The method,
        /// checks if the output file exists and if it exists then tries to see if its writable.
        /// </summary>
        /// <param name="sFilename">The input file.</param>
        /// <returns>Returns success if the file name is valid.</returns>
        public int ValidateOutputFile(string sFilename)
        {
            int iStatus = ConstantsClass.STATUS_SUCCESS;
            FileInfo outputFile;
            // A file that does not exist yet passes, because it will be created. Only an existing
            // read-only file fails, which the caller maps to FILE_READONLY_ERROR.
            if (File.Exists(sFilename))
            {
                outputFile = new FileInfo(sFilename);
                if (outputFile.IsReadOnly == true)
                {
                    iStatus = ConstantsClass.STATUS_FAIL;
                }
            }
            return iStatus;
        }

        /// <summary>
        /// Method closes the opened streams.
        /// </summary>
        /// <param name="inFS">The input FileStream that needs to be closed.</param>
        public void CloseStream(Stream inFS)
        {
            // The null check lets the finally block pass streams that were never opened.
            if (inFS != null)
            {
                inFS.Close();
            }
        }
    }
}
