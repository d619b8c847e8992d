using System;
using Minerex.West.Welvolia.BriefToolsII.Utilities.Common;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using Resources = Minerex.West.Welvolia.BriefToolsII.Options.PubUtils.PublicationResources;

namespace Minerex.West.Welvolia.BriefToolsII.Options.PubUtils
{
    /// <summary>
    /// A publication read from a publication data file.
    /// </summary>
    public abstract class Publication : IComparable
    {
        #region Nested Types

        /// <summary>
        /// Enumeration of the Boolean values of the Publication.
        /// </summary>
        public enum PUB_BOOL_FIELDS
        {
            KeyCite,
            InstaCite,
            Shepards,
            TOA,
            Find,
            InternetFind,
            Comma,
            Dash,
            ZeroVolume
        }
        
        #endregion // Nested Types

        #region Class Members

        /// <summary>
        /// Image for user publications.
        /// </summary>
        private static Bitmap userPubImage = Resources.pubabbr;

        /// <summary>
        /// Image for static publications.
        /// </summary>
        private static Bitmap staticPubImage = new Bitmap( 1, 1 );
        
        #endregion

        #region Private Members

        private int _displayNameSize;
        private int _courtNameSize;

        // about a publication
        private int _publicationNumber;
        private PubCategory _category;
        private Jurisdiction _jurisdiction;
        private List<bool> _boolFields;
        private string _displayName;
        private string _courtName;
        private int _firstAbbreviationIndex;
        private long _pubOffset;
        
        // eventual abbreviations for this publication
        private List<Abbreviation> _abbreviations;
        
        #endregion // Private Members

        #region Properties

        /// <summary>
        /// The unique numeric identifier for this publication.
        /// </summary>
        public int PublicationNumber
        {
            get
            {
                return _publicationNumber;
            }
        }
        
        /// <summary>
        /// Category of this publication (case, stat, etc.)
        /// </summary>
        public virtual PubCategory Category
        {
            get
            {
                return _category;
            }
            protected set
            {
                _category = value;
            }
        }
        
        /// <summary>
        /// Jurisdiction of this publication.
        /// </summary>
        public virtual Jurisdiction Jurisdiction
        {
            get
            {
                return _jurisdiction;
            }
            protected set
            {
                _jurisdiction = value;
            }
        }

        /// <summary>
        /// Indexer of the boolean fields.
        /// </summary>
        public Minerex.West.Welvolia.BriefToolsII.Utilities.Common.Indexer<PUB_BOOL_FIELDS, bool> BoolFields
        {
            get
            {
                return new Minerex.West.Welvolia.BriefToolsII.Utilities.Common.Indexer<PUB_BOOL_FIELDS, bool>( _boolFields );
            }
        }

        /// <summary>
        /// Display name of this publication.
        /// </summary>
        public virtual string DisplayName
        {
            get
            {
                return _displayName;
            }
            protected set
            {
                _displayName = value;
            }
        }
        
        /// <summary>
        /// Court name of this publication.
        /// </summary>
        public virtual string CourtName
        {
            get
            {
                return _courtName;
            } 
            protected set
            {
                _courtName = value;
            }
        }

        /// <summary>
        /// Offset of the first abbreviation for this publication.
        /// </summary>
        public int FirstAbbreviationIndex
        {
            get
            {
                return _firstAbbreviationIndex;
            }
        }

        /// <summary>
        /// Publication category description.
        /// </summary>
        public string CategoryDescription
        {
            get
            {
                // When Jurisdiction is None, the result starts with a space before the category
                // text.
                string jur = Jurisdiction == Jurisdiction.None ? "" : EnumDescription.GetDescription( Jurisdiction ).Description;

                return jur + " " + EnumDescription.GetDescription( Category ).Description;
            }
        }

        /// <summary>
        /// Abbreviations eventual abbreviations of this publication.
        /// </summary>
        public virtual List<Abbreviation> Abbreviations
        {
            get
            {
                // Abbreviations are loaded lazily and cached. CancelChanges resets the cache to
                // null so the next read reloads from the files.
                if ( _abbreviations == null )
                {
                    _abbreviations = GetAbbreviations();
                }

                // The cache is sorted in place and a copy is returned, so callers cannot change
                // the cache through the returned list.
                _abbreviations.Sort();

                return new List<Abbreviation>( _abbreviations );
            }
        }


        /// <summary>
        /// Offset of this publication in the publication datafile.
        /// </summary>
        public long PublicationOffset
        {
            get
            {
                return _pubOffset;
            }
            protected set
            {
                _pubOffset = value;
            }
        }

        /// <summary>
        /// The Image of the publication
        /// </summary>
        public Bitmap Image
        {
            get
            {
                if ( this is StaticPublication )
                {
                    return staticPubImage;
                }

                return userPubImage;
            }
        }
        
        #endregion // Properties

        #region Constructors

        /// <summary>
        /// Constructs an instance of this type using the given record.
        /// </summary>
        /// <param name="pubOffset">The offset of this publication in the data file.</param>
        /// <param name="record">Record to initialize this object with.</param>
        protected Publication( byte[] record, long pubOffset, int displayNameSize, int courtNameSize )
        {
            // The sizes must be set before Init, which uses them to step through the record.
            _pubOffset = pubOffset;
            _displayNameSize = displayNameSize;
            _courtNameSize = courtNameSize;
            
            Init( record );
        }

        /// <summary>
        /// Default constructor.
        /// </summary>
        protected Publication()
        {
        }
        
        #endregion // Constructors

        #region Private Functionality

        /// <summary>
        /// Initializes this object's fields from the given record.
        /// </summary>
        /// <param name="record">Record to initialize.</param>
        private void Init( byte[] record )
        {
            int index = 0;
            
            // publication number
            _publicationNumber = BitConverter.ToInt32( record, index );
            index += 4;

            try
            {
                _category = (PubCategory) record[ index ];
            }
            catch
            {
                _category = PubCategory.None;
            }
            index++;

            // Law reviews have no jurisdiction. Their jurisdiction byte is ignored but still
            // skipped.
            if ( _category == PubCategory.LawReviewAndJournal )
            {
                _jurisdiction = Jurisdiction.None;
            }
            else
            {
                try
                {
                    _jurisdiction = (Jurisdiction) record[ index ];
                }
                catch
                {
                    _jurisdiction = Jurisdiction.None;
                }
            }
            index++;

            _boolFields = new List<bool>();

            // One byte per flag, and any nonzero byte is true: 9 bytes in total.
            for( int i = 0; i < Enum.GetValues( typeof( PUB_BOOL_FIELDS ) ).Length; i++ )
            {
                _boolFields.Add( record[ index ] == 0 ? false : true );
                index++;
            }
            
            // PUBLICATION NAME
            _displayName = System.Text.Encoding.ASCII.GetString( record, index, _displayNameSize );
            // NUL padding is trimmed. The +1 skips the terminator byte, so a static record is 4 +
            // 1 + 1 + 9 + 81 + 101 + 4 = 201 bytes.
            _displayName = _displayName.Trim( '\0' );
            index += _displayNameSize + 1;

			// COURT NAME
			_courtName = System.Text.Encoding.ASCII.GetString( record, index, _courtNameSize );
		    _courtName = _courtName.Trim( '\0' );
            index += _courtNameSize + 1;

            // This is -1 when the publication has no static abbreviations; StaticAbbreviationFile
            // checks for that value.
            _firstAbbreviationIndex = BitConverter.ToInt32( record, index );
            index += 4;
        }

        #endregion // Private Methods

        #region Abstract Methods

        /// <summary>
        /// Returns a list of all of the current abbreviations this publication may have.
        /// </summary>
        /// <returns>List of abbreviations of the current publication.</returns>
        protected virtual List<Abbreviation> GetAbbreviations()
        {
            AbbreviationsUtility util = AbbreviationsUtility.Get();
            return util.GetAbbreviations( this );
        }

        /// <summary>
        /// Functionality that commits any changes made to the user publications file.
        /// </summary>
        public abstract void CommitChanges();
        #endregion


        /// <summary>
        /// Adds a new user abbreviation to the list of our eventual abbreviations.
        /// </summary>
        /// <remarks>If an exception is thrown the location of where it was thrown will not contain an abbreviation object.</remarks>
        /// <param name="abbrev">Abbreviation to add.</param>
        public void AddUserAbbreviation( string abbrev )
        {
            // The search covers every user abbreviation file and the static file, so a text used
            // by any other publication is refused.
            Publication pub = AbbreviationsUtility.Get().FindAbbreviation( abbrev );
            
            // if we found an abbreviation and were not it, or
            // found it in us and theres more than one.
            if ( pub != null && pub != this || GetAbbreviationWithText( abbrev ) != null )
            {
                throw new DuplicateAbbreviationException();
            }

            _abbreviations.Add( new UserAbbreviation( abbrev ) );
        }

        /// <summary>
        /// Modifies the given user abbreviation.
        /// </summary>
        /// <remarks>If an exception is thrown the location of where it was thrown will not 
        /// contain an abbreviation object as it would if the abbreviation were valid.</remarks>
        /// <param name="oldAbbrev">Old abbreviation string.</param>
        /// <param name="newAbbrev">New abbreviation string.</param>
        public void ModifyUserAbbreviation( string oldAbbrev, string newAbbrev )
        {
            // On a duplicate, the old text is added back. Any other exception leaves the old
            // abbreviation already removed.
            DeleteUserAbbreviation( oldAbbrev );
            try
            {
                AddUserAbbreviation( newAbbrev );
            }
            catch ( DuplicateAbbreviationException )
            {
                AddUserAbbreviation( oldAbbrev );
            }
        }

        /// <summary>
        /// Deletes the given user abbreviation from the publication.
        /// </summary>
        /// <param name="abbrev">Abbreviation to delete.</param>
        public void DeleteUserAbbreviation( string abbrev )
        {
            // If no abbreviation has the text, Remove receives null and the list is left
            // unchanged.
            Abbreviation existing = GetAbbreviationWithText( abbrev );
            _abbreviations.Remove( existing );
        }

        /// <summary>
        /// Returns the <see cref="Abbreviation"/> object who's text is given, null if none were found.
        /// </summary>
        /// <param name="abbrvText">Text of the eventual abbreviation to return.</param>
        /// <returns>The abbreviation whose text matches the one given.</returns>
        private Abbreviation GetAbbreviationWithText( string abbrvText )
        {
            foreach ( Abbreviation abbrev in Abbreviations )
            {
                if ( abbrev.Text == abbrvText )
                {
                    return abbrev;
                }
            }

            return null;
        }

        /// <summary>
        /// Cancels any changes that were made to this publication.
        /// </summary>
        public void CancelChanges()
        {
            // Nothing is written here; pending edits live only in the cache.
            _abbreviations = null;
        }

        #region IComparable Members

        /// <summary>
        /// Returns less than 0 if this publication comes before the given publication, greater than zero if it comes after and 0 if they are equal.
        /// </summary>
        /// <param name="obj">Pub object to compare this one to.</param>
        /// <returns>See method description.</returns>
        public int CompareTo(object obj)
        {
            if ( ! (obj is Publication) )
            {
                throw new ArgumentException();
            }

            Publication pub = obj as Publication;

            // Publications are ordered by court name using culture-sensitive string comparison.
            return _courtName.CompareTo( pub._courtName );
        }

        #endregion
    }
}
