/*
 * Default phrase limits and buffer sizes; PhraseFile's token buffer and line array are sized by
 * MAXBUFSIZE and MAXLINESIZE.
 */
namespace VALTEBEX.VELROVEX.Analyzer.PhraseEngine
{
    internal sealed class PhraseEngineConstants
    {
        public const int DEFAULTPHRASEMINLENGTH = 3;
        public const int DEFAULTPHRASEMINREPEAT = 3;
        public const int DEFAULTPHRASEINDREPEAT = 2;
        public const int MAXTAGSIZE = 80;
        public const int MAXBUFSIZE = 40;
        public const int MAXLINESIZE = 256;

        public const int DEFAULTNUMGROUPS = 10;

        public const double PHRASEWINDOWLENGTHMULTIPLIER = 2.00F;
    }
}
