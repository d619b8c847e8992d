/*
 * Names the kinds of built term, such as companies, courts, places, people, dates and document
 * references. Every member has an explicit number from 0 to 47, so a cast from an int maps to the
 * listed name. Any number outside that range has no name. `Unknown` is 0, which is the enum's
 * default value.
 */
namespace VALTEBEX.VELROVEX.Analyzer.Document
{
	public enum BuiltTermType : int
	{
            Unknown = 0,
            Faculty = 1,
            LawReference = 2,
            Company = 3,
            Jurisdiction = 4,
            Address = 5,
            GovernmentalBody = 6,
            Court = 7,
            Institution = 8,
            Currency = 9,
            State = 10,
            DocumentReference = 11,
            GovernmentOfficial = 12,
            Museum = 13,
            Hospital = 14,
            University = 15,
            JuniorCollege = 16,
            TechnicalCollege = 17,
            AccountingBody = 18,
            LegalBody = 19,
            Holiday = 20,
            Partnership = 21,
            ForeignCorporation = 22,
            AccountingFirm = 23,
            InvestmentBank = 24,
            LawFirm = 25,
            Continent = 26,
            SecondarySource = 27,
            Attachment = 28,
            River = 29,
            TitleOfPerson = 30,
            HumanName = 31,
            MilitaryPersonnel = 32,
            Diplomat = 33,
            Profession = 34,
            Official = 35,
            ProfessionalPerson = 36,
            CaseReference = 37,
            Day = 38,
            Month = 39,
            City = 40,
            Country = 41,
            FinancialDocument = 42,
            LitigationDocument = 43,
            OfficeMemo = 44,
            SecFiling = 45,
            LegalFiling = 46,
            Prospectus = 47
	}
}
