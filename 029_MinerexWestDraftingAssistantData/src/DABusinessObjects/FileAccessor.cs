using System.IO;

namespace Minerex.West.DraftingAssistant.DataAccess.DABusinessObjects
{
    /// <summary>
    /// This class created to abstract underlying file reading operation for sake of unit testing.
    /// </summary>
    public class FileAccessor: Interfaces.IFileAccessor
    {
        /// <summary>
        /// Reads the whole file into memory. A missing or unreadable file throws to the caller,
        /// which decides on any fallback.
        /// </summary>
        public string ReadTextFromFile(string pathFileName)
        {
            using(StreamReader sr = File.OpenText(pathFileName))
            {
                return sr.ReadToEnd();                
            }
        }
    }
}
