/*
 * Five distinct values, 0 to 4 from Always to None; all other names are aliases, e.g. Warning
 * equals Always and eExtremeDebug equals Unsecure.
 */
namespace Minerex.West.Ffc.FfcUtilities
{
    public enum LogLevel
    {
        Always,
        Verbose,
        Debug,
        Unsecure,
        None,
        ERROR = Always,
        Error = Always,
        Warning = Always,
        Info = Verbose,
        CONVERTER_INFO = Verbose,
        VERBOSE = Verbose,
        Middle = Debug,
        Long = Debug,
        Debug1 = Debug,
        Debug2 = Debug,
        eDebug = Debug,
        OwnDocumentStructureWriter = Unsecure,
        TooVerbose = Unsecure,
        eExtremeDebug = Unsecure
    }
}
