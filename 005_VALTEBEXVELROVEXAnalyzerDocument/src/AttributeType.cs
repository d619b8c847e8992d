/*
 * Names the kinds of attribute that can be recorded; the later names are aliases for three earlier
 * members.
 */
namespace VALTEBEX.VELROVEX.Analyzer.Document
{
	public enum AttributeType
	{
		Unknown,
		Party,
		AuthoringLawFirm,
		AuthoringLawyer,
		GoverningLaw,
		Address,
		Date, PartyAlias, PurchaserAttribute,
		/// <summary>
		/// Each alias has the same value as its target, so `LawFirm == AuthoringLawFirm`.
		/// </summary>
		GoverningLawAttribute = GoverningLaw, Governing_Law = GoverningLaw, LawFirm = AuthoringLawFirm, LawFirmAttribute = AuthoringLawFirm, Law_Firm = AuthoringLawFirm, Lawyer = AuthoringLawyer
    }
}
