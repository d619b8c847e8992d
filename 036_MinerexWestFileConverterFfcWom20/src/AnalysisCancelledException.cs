// Namespaces and the exception the converter's files name and no part holds (036 is their only user).
namespace Minerex.West.Ffc.Exception { }
namespace Minerex.West.FileConverter.DpFont { }

namespace Minerex.West.Common.Exceptions
{
    /// <summary>Thrown when the caller cancelled the analysis (DocumentHandle.AnalysisCancelled) during a conversion.</summary>
    public class AnalysisCancelledException : System.Exception
    {
        public AnalysisCancelledException() : base("Analysis cancelled.") { }
    }
}
