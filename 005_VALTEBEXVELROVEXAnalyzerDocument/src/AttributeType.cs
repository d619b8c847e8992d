namespace VALTEBEX.VELROVEX.Analyzer.Document
{
	public enum AttributeType
	{
		Unknown,
		Party,
		AuthoringLawFirm,
		AuthoringLawyer,
		GoverningLaw,
		Address
    }
}
