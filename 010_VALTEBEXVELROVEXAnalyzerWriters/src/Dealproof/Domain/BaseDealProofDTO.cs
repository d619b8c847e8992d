/*
 * Holds the name, instance name, optional page and section shared by every result type.
 */
namespace VALTEBEX.VELROVEX.Analyzer.Writers.Dealproof.Domain
{
    public class BaseDealProofDTO
    {
        public string Name { get; set; }
        public string InstanceName { get; set; }
        public int? Page { get; set; }
        public string Section { get; set; }
    }
}
