namespace VALTEBEX.VELROVEX.Analyzer.Document
{
    /// <summary>
    /// Home of the extension methods on provisions (the parser imports it under this name).
    /// </summary>
    public static class ProvisionExtensionMethods
    {
    }
}
