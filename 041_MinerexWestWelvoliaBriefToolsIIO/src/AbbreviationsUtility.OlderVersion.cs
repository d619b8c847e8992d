#region Using Directives

using System.Collections.Generic;
using Minerex.West.Welvolia.BriefToolsII.Utilities.Common;

#endregion

namespace Minerex.West.Welvolia.BriefToolsII.Options.PubUtils
{
    /// <summary>
    /// Provides access to the static and user abbreviation files.
    /// </summary>
    /// <remarks>This class will have to be modified a bit to allow multi-threaded use, by making the file stream a member variable
    /// and locking access to it in its methods or having those methods all use locals instead of member variables.  Right now is safe
    /// because this class is only used by one thread at a time since Brief Tools is single threaded and since options isn't, we follow
    /// sequences in the options form to make sure that only one thread calls our methods at a time.</remarks>
    public class AbbreviationsUtility
    {
        #region Class Members

        private const string STATIC_ABBRV_FILE = "staticabbrevs.dat";
        private const string USER_CASE_ABBRV_FILE = "case_upubabbrevs.dat";
        private const string USER_SSC_ABBRV_FILE = "ssc_upubabbrevs.dat";
        private const string USER_ADMIN_ABBRV_FILE = "admin_upubabbrevs.dat";
        private const string USER_REGULATION_ABBRV_FILE = "regulation_upubabbrevs.dat";

        private static AbbreviationsUtility _sPubAbbrevUtil = null;

        private StaticAbbreviationFile _staticAbbreviationFile = null;
        private UserAbbreviationFile _userCaseLawJurisdictionFile = null;
        private UserAbbreviationFile _userSSCJurisdictionFile = null;
        private UserAbbreviationFile _userAdminJurisdictionFile = null;
        private UserAbbreviationFile _userRegulationJurisdictionFile = null;

        static AbbreviationsUtility()
        {
        }

        #endregion // Class Members

        #region Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        private AbbreviationsUtility()
        {
            // All five files are opened once. User files are created if missing, but the static
            // file must exist.
            _staticAbbreviationFile = StaticAbbreviationFile.Open( STATIC_ABBRV_FILE );
            _userCaseLawJurisdictionFile = UserAbbreviationFile.Open( USER_CASE_ABBRV_FILE );
            _userSSCJurisdictionFile = UserAbbreviationFile.Open( USER_SSC_ABBRV_FILE );
            _userAdminJurisdictionFile = UserAbbreviationFile.Open( USER_ADMIN_ABBRV_FILE );
            _userRegulationJurisdictionFile = UserAbbreviationFile.Open( USER_REGULATION_ABBRV_FILE );
        }
        
        #endregion // Constructors

        #region Public Functionality

        /// <summary>
        /// Returns the singleton instance of this type.
        /// </summary>
        /// <returns></returns>
        public static AbbreviationsUtility Get()
        {
            if ( _sPubAbbrevUtil == null )
            {
                _sPubAbbrevUtil = new AbbreviationsUtility();
            }

            return _sPubAbbrevUtil;
        }

        /// <summary>
        /// Finds the publication associated with the given abbreviation.
        /// </summary>
        /// <param name="abbreviation"> The abbreviation of the publication to return. </param>
        /// <returns> The PubInfo object associated with the given abbreviation or null. </returns>
        public Publication FindAbbreviation( string abbreviation )
        {
            // Search order is case law, statutes/court rules, admin, regulation, then static. The
            // first hit wins, so a user abbreviation shadows a static one with the same text.
            Publication foundPub = null;

            foundPub = _userCaseLawJurisdictionFile.FindAbbreviation( abbreviation, PublicationsUtility.PubType.USER );

            if ( foundPub != null )
            {
                return foundPub;
            }

            foundPub = _userSSCJurisdictionFile.FindAbbreviation( abbreviation, PublicationsUtility.PubType.USER );

            if ( foundPub != null )
            {
                return foundPub;
            }

            foundPub = _userAdminJurisdictionFile.FindAbbreviation( abbreviation, PublicationsUtility.PubType.USER );

            if ( foundPub != null )
            {
                return foundPub;
            }

            foundPub = _userRegulationJurisdictionFile.FindAbbreviation( abbreviation, PublicationsUtility.PubType.USER );

            if ( foundPub != null )
            {
                return foundPub;
            }

            return _staticAbbreviationFile.FindAbbreviation( abbreviation, PublicationsUtility.PubType.STATIC );
        }

        public Publication FindAbbreviation( string abbreviation, PubCategory category, Jurisdiction jurisdiction )
        {
            // The switch ignores jurisdiction, so only the category chooses the file.
            UserAbbreviationFile abbrevFile = GetAbbreviationFile( category, jurisdiction );
            Publication pub = abbrevFile != null ? abbrevFile.FindAbbreviation( abbreviation, PublicationsUtility.PubType.USER ) : null;

            if ( pub != null )
            {
                return pub;
            }

            StaticAbbreviationFile staticAbbrevFile = GetAbbreviationFile();
            return staticAbbrevFile.FindAbbreviation( abbreviation, PublicationsUtility.PubType.STATIC );
        }
        
        /// <summary>
        /// Returns a list of eventual abbreviations for the given publication.
        /// </summary>
        /// <param name="pubInfo"> The PubInfo object containing the publication of which to get the abbreviations for. </param>
        /// <returns> An array of Strings of the eventual abbreviations of the given publication. </returns>
        public List<Abbreviation> GetAbbreviations( Publication pub )
        {
            // This is null for static publications and for categories with no user file. Both
            // cases fall through to the static file.
            UserAbbreviationFile abbrevFile = GetAbbreviationFile( pub );

            if ( abbrevFile != null )
            {
                return abbrevFile.GetAbbreviations( pub );
            }
            else
            {
                StaticAbbreviationFile staticAbbrevFile = GetAbbreviationFile();
                return staticAbbrevFile.GetAbbreviations( pub );
            }
        }

        public void UpdateUserPublicationOffset( PubCategory category, long oldOffset, long newOffset )
        {
            // The file is chosen by category alone, matching the two-argument lookup.
            UserAbbreviationFile abbrevFile = GetAbbreviationFile( category );
            abbrevFile.UpdatePublicationOffset( oldOffset, newOffset );
        }
        
        /// <summary>
        /// Updates the abbreviations for the given publication.
        /// </summary>
        /// <param name="pub">Publication to update the abbreviations of.</param>
        public void UpdateAbbreviationsFor( Publication pub )
        {
            UserAbbreviationFile abbrevFile = GetAbbreviationFile( pub );

            // The change is written to disk at once.
            abbrevFile.UpdateAbbreviationsFor( pub );
            abbrevFile.Commit();
        }
        
        /// <summary>
        /// Removes abbreviations for the user publication at the the given category and offset.
        /// </summary>
        /// <param name="category">Pub category.</param>
        /// <param name="offset">Pub offset.</param>
        public void RemoveUserPubAbbreviationsForOffset( PubCategory category, long offset )
        {
            UserAbbreviationFile abbrevFile = GetAbbreviationFile( category );
            abbrevFile.RemoveAbbreviationsForOffset( offset );
        }

        /// <summary>
        /// Commits any changes made to user abbreviations.
        /// </summary>
        public void CommitChanges()
        {
            _userCaseLawJurisdictionFile.Commit();
            _userSSCJurisdictionFile.Commit();
            _userAdminJurisdictionFile.Commit();
            _userRegulationJurisdictionFile.Commit();
        }

        #endregion // Public Functionality

        #region Private Functionality

        /// <summary>
        /// Returns the User Abbreviation file associated with the given publications category and jurisdiction.
        /// </summary>
        /// <param name="pub">Publication </param>
        /// <returns></returns>
        private UserAbbreviationFile GetAbbreviationFile( Publication pub )
        {
            if ( pub is StaticPublication )
            {
                return null;
            }

            return GetAbbreviationFile( pub.Category, pub.Jurisdiction );
        }

        /// <summary>
        /// Returns the user abbreviations file associated with the given category and jurisdiction.
        /// </summary>
        /// <param name="category">Publication category.</param>
        /// <param name="jurisdiction">Publication jurisdiction.</param>
        /// <returns>UserAbbreviationFile associated with the given arguments.</returns>
        private UserAbbreviationFile GetAbbreviationFile( PubCategory category, Jurisdiction jurisdiction )
        {
            // Statutes and court rules share one file.
            switch ( category )
            {
                case PubCategory.Caselaw:
                    return _userCaseLawJurisdictionFile;
                case PubCategory.Statutes:
                    return _userSSCJurisdictionFile;
                case PubCategory.CourtRule:
                    return _userSSCJurisdictionFile;
                case PubCategory.Regulation:
                    return _userRegulationJurisdictionFile;
                case PubCategory.Admin:
                    return _userAdminJurisdictionFile;
                // Categories without a user abbreviation file return null.
                case PubCategory.LawReviewAndJournal:
                default:
                    return null;
            }
        }

        /// <summary>
        /// Similar to <see cref="GetAbbreviationFile( Publication )"/>
        /// </summary>
        /// <param name="category">Category of pub to return user abbreviation files for.</param>
        /// <returns>User Abbreviation file containing abbreviations for the given pub category.</returns>
        private UserAbbreviationFile GetAbbreviationFile( PubCategory category )
        {
            return GetAbbreviationFile( category, Jurisdiction.None );
        }

        /// <summary>
        /// Returns the static abbreviations file.  Just here so that we only have to create one instance of the <see cref="StaticAbbreviationFile"/>.
        /// </summary>
        /// <returns>The static abbreviations file.</returns>
        private StaticAbbreviationFile GetAbbreviationFile()
        {
            return _staticAbbreviationFile;
        }
        #endregion
    }
}
