/*
 * Implements the file-existence check by passing the path straight to File.Exists on the real file
 * system.
 */
using System.Diagnostics;
using System.IO;

namespace Minerex.West.DraftingAssistant.ConfigurationManager.Abstractions
{
    [DebuggerNonUserCode]
    public class SystemFileWrapper : IFileSystem
    {
        #region IFileSystem Members

        /// <summary>
        /// Returns false rather than throwing for a null, empty or malformed path, as File.Exists
        /// does.
        /// </summary>
        public bool Exists(string filePath)
        {
            return File.Exists(filePath);
        }

        #endregion
    }
}
