/*
 * Fixed file-name strings gathered as public constants for any code that reads or writes these
 * files.
 */
using VALTEBEX.VELROVEX.Analyzer.Common;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
    public static class PhraseEngineFiles
    {
        /// <summary>
        /// Being const, each string is copied into every assembly that uses it at compile time, so
        /// changing a name means rebuilding those assemblies too.
        /// </summary>
        public const string INPUT_TEXT_PHRASE_FILE = "inphrtxt.txt";
        public const string INPUT_TEXT_ORIGINAL_PHRASE_FILE = "originalinphrtxt.txt";
        public const string PHRASES_FILE = "mphrase.txt";
        public const string USER_PHRASES_FILE = "usermphrase.txt";
        public const string CONFORMING_PHRASES_FILE = "mconform.txt";
        
    }
}
