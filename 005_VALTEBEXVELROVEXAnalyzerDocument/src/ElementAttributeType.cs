namespace VALTEBEX.VELROVEX.Analyzer.Document
{
	/// <summary>
	/// used for the attributesArray in the BiudCapsAttributesRevision class
	///
	///</summary>
	public enum ElementAttributeType
	{
		defined_terms,
	    cross_refference,
		para,
	    att_end
    }
}
