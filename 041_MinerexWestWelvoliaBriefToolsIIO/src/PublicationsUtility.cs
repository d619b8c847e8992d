#region Using Directives

using System;
using Minerex.West.Welvolia.BriefToolsII.Utilities.Common;
using System.Collections.Generic;

#endregion

namespace Minerex.West.Welvolia.BriefToolsII.Options.PubUtils
{
    /// <summary>
    /// Utility class that is used by the Brief Tools to handle all requests for fetching and updating publication info.
    /// </summary>
    /// <remarks>This class manages both the static pub file 'pubs.dat' and the user pub file 'upubs.dat'.
    /// Since Brief Tools is not meant to be multi-threaded this class has no concept of thread safety so 
    /// it is extremely important that the PubUtility 'dispose' method is called at the end of options
    /// interaction.</remarks>
    public class PublicationsUtility : IEnumerable<Publication>, IDisposable
    {
        #region Nested Types

        /// <summary>
        /// Enumeration of possible types of publications that can be returned.
        /// </summary>
        public enum PubType
        {
            USER,
            STATIC
        }

        #endregion // Nested Types

        #region Class Members

        // filenames for pub/upub data-files 
        private const string STATIC_PUBS_FILE = "pubs.dat";
        private const string USER_PUBS_FILE = "upubs.dat";

        // file wrapper for static publications datafile
        private StaticPubFile _staticPubFile = null;
        
        // file wrapper for user publications datafile
        private UserPubFile _userPubFile = null;

        // singleton
        private static PublicationsUtility _sPubUtility = null;

        #endregion // Class Members

        #region Constructors

        /// <summary>
        /// This class is meant to be a singleton.  Please fetch an instance
        /// using <see cref="Get"/>.  This constructor is private so that 
        /// no-one can instantiate an instance of this class.
        /// </summary>
        private PublicationsUtility()
        {
            // The static file is read fully into memory and closed by its constructor, while the
            // user file stays open so that Commit can rewrite it later.
            _staticPubFile = StaticPubFile.Open(STATIC_PUBS_FILE);
            _userPubFile = UserPubFile.Open(USER_PUBS_FILE);
        }

        #endregion // Constructors

        #region Public Functionality

        /// <summary>
        /// Returns the singleton instance of the Pub Utility class.  Please make
        /// sure to call Dispose after you do not need to use it anymore.
        /// </summary>
        /// <returns>Pub Utility object.</returns>
        public static PublicationsUtility Get()
        {
            // The instance is created lazily on first use. Dispose clears it, so the next Get
            // opens both files again and rebuilds the publication lists.
            if ( _sPubUtility == null )
            {
                _sPubUtility = new PublicationsUtility();
            }

            return _sPubUtility;
        }

        /// <summary>
        /// Returns the PubInfo object located at the given offset and reads from the Pub type file given.
        /// </summary>
        /// <param name="offset">Offset of the publication to hit on the Pub datafile.</param>
        /// <param name="pubType">Type of pub file to read from.</param>
        /// <returns>PubInfo object from the Data file with the given offset.</returns>
        public Publication GetPublicationAtOffset( long offset, PubType pubType )
        {
            // Any value other than STATIC reads from the user file.
            if ( pubType == PubType.STATIC )
            {
                return _staticPubFile.GetPublicationInfoAtOffset( offset );
            }
            else
            {
                return _userPubFile.GetPublicationInfoAtOffset( offset );
            }
        }

        /// <summary>
        /// Returns whether or not a publication with the given name exists.
        /// </summary>
        /// <param name="name">Publication name in question.</param>
        /// <returns>True if a publication with the given display name exists, false otherwise.</returns>
        public bool PublicationWithNameExists( string name )
        {
            // User publications are checked before static ones. A display name match in either set
            // counts, and the comparison is exact and case-sensitive.
            if ( _userPubFile.PublicationWithNameExists( name ) || _staticPubFile.PublicationWithNameExists( name ) )
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Adds a new user publication to the User publication datafile.
        /// </summary>
        /// <param name="userPub">User publication object to add.</param>
        public void AddUserPublication( UserPublication userPub )
        {
            _userPubFile.AddUserPublication( userPub );
        }

        /// <summary>
        /// Deletes the given user publication from the User publication datafile and updates it accordingly.
        /// </summary>
        /// <param name="userPub">User publication to delete.</param>
        public void DeleteUserPublication( UserPublication userPub )
        {
            _userPubFile.DeleteUserPublication( userPub );
        }

        /// <summary>
        /// Commits any changes that were made to publications (in the user publications file).
        /// </summary>
        public void CommitChanges()
        {
            // Only the user file is ever written, because the static set is read-only.
            _userPubFile.Commit();
        }

        public IEnumerator<Publication> GetEnumerator()
        {
            // User publications are enumerated first, then static ones.
            return new ChainedEnumerator<Publication>(
                _userPubFile.GetEnumerator(),
                _staticPubFile.GetEnumerator() );
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return new ChainedEnumerator<Publication>(
                _userPubFile.GetEnumerator(),
                _staticPubFile.GetEnumerator() );
        }

        /// <summary>
        /// The singleton is cleared before the stream is closed, so a later Get builds a fresh
        /// instance with a newly opened user file instead of reusing a closed stream.
        /// </summary>
        public void Dispose()
        {
            _sPubUtility = null;
            _userPubFile.Close();
        }

        #endregion // Public Functionality
    }
}
