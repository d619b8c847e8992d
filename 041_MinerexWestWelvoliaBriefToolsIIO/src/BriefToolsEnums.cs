/*
 * Each enum value is a single ASCII character, so Publication.Init casts one record byte straight
 * to these types and UserPublication.GenerateRecord writes each back as one byte; the
 * EnumDescription text feeds CategoryDescription.
 */
using Minerex.West.Welvolia.BriefToolsII.Utilities.Common;

namespace Minerex.West.Welvolia.BriefToolsII.Options.PubUtils
{
    /// <summary>
    /// Enumeration of possible jurisdictions.
    /// </summary>
    public enum Jurisdiction
    {
        [EnumDescription( "State" )]
        State = 'S',
        [EnumDescription( "Federal" )]
        Federal = 'F',
        [EnumDescription( "Canada" )]
        Canada = 'C',
        /// <summary>
        /// This value has no description, so CategoryDescription leaves out the jurisdiction text
        /// for it.
        /// </summary>
        None = 'D'
    }

    /// <summary>
    /// Enumeration of possible publication categories.
    /// </summary>
    public enum PubCategory
    {
        [EnumDescription( "Cases" )]
        Caselaw = 'C',
        [EnumDescription( "Statutes" )]
        Statutes = 'S',
        [EnumDescription( "Law Reviews and Bar Journals" )]
        LawReviewAndJournal = 'J',
        [EnumDescription( "Court Rules and Orders" )]
        CourtRule = 'R',
        [EnumDescription( "Administrative Reports and Decisions" )]
        Admin = 'D',
        [EnumDescription( "Regulations" )]
        Regulation = 'A',
        /// <summary>
        /// Init assigns this value if reading the category byte throws.
        /// </summary>
        None = 'B'
    }
}
