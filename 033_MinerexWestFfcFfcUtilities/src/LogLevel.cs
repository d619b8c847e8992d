namespace Minerex.West.Ffc.FfcUtilities
{
    /// <summary>
    /// Ordered from least to most detailed; new levels should keep this order.
    /// </summary>
    public enum LogLevel
    {
        Always,
        Verbose,
        Debug,
        Unsecure
    }
}
