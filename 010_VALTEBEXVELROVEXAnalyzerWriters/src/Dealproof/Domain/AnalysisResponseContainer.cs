/*
 * Bundles one analysis response: the document references, the include and attach template lists,
 * the cross-reference list, and two result trees, one for results and one for contract key terms.
 */
using System.Collections.Generic;

namespace VALTEBEX.VELROVEX.Analyzer.Writers.Dealproof.Domain
{
    public class AnalysisResponseContainer
    {
        public List<DocumentReferenceDTO> DocumentReferences { get; set; }
        public List<IncludeTemplatesDTO> IncludeTemplates { get; set; }
        public List<AttachTemplatesDTO> AttachTemplates { get; set; }
        public DealProofDTO Results { get; set; }
        public DealProofDTO ContractKeyTerms { get; set; }
        public List<CrossReferenceDropDown> CrossReferenceDropDownList { get; set; }
    }
}
