/*
 * Property bag for one included template: its name, numeric id, three file paths, title and an
 * Analyzed flag.
 */
namespace VALTEBEX.VELROVEX.Analyzer.Shared
{
    public class IncludedTemplateDetails
    {
        public string IncludedTemplateName { get; set; }
        public string SgmfilePath { get; set; }
        public string BmfilePath { get; set; }
        public int IncludedTemplateId { get; set; }
        public bool Analyzed { get; set; }
        public string FilePath { get; set; }
        public string Title { get; set; }
   }
}
