using System.Text;
using System.Collections.Generic;
using System;

namespace Minerex.West.Welvolia.BriefToolsII.Options.PubUtils
{
    public class UserPublication : Publication
    {
        // size of the display name portion of the record
        public const int DISPLAY_NAME_SIZE = 25;

        // size of the court name portion of the record
        public const int COURT_NAME_SIZE = 100;

        /// <summary>
        /// True only for instances built with the default constructor, until CommitChanges runs.
        /// </summary>
        private bool _isNew;

        public bool IsNew
        {
            get
            {
                return _isNew;
            }
        }

        public new PubCategory Category
        {
            get
            {
                return base.Category;
            }
            set
            {
                base.Category = value;
            }
        }
		public new string CourtName
		{
			get 
			{
				return base.CourtName;
			}
			set
			{
				base.CourtName = value;
			}
		}

        public new string DisplayName
        {
            get
            {
                return base.DisplayName;
            }
            set
            {
                base.DisplayName = value;
            }
        }

        public new Jurisdiction Jurisdiction
        {
            get
            {
                return base.Jurisdiction;
            }
            set
            {
                base.Jurisdiction = value;
            }
        }

        public new long PublicationOffset
        {
            get
            {
                return base.PublicationOffset;
            }
            set
            {
                base.PublicationOffset = value;
            }
        }

        /// <summary>
        /// Creates an instance of this class.
        /// </summary>
        /// <param name="record">Record to create this class from.</param>
        /// <param name="pubOffset">Offset of the publication object.</param>
        public UserPublication( byte[] record, long pubOffset ) : base( record, pubOffset, DISPLAY_NAME_SIZE, COURT_NAME_SIZE )
        {
            _isNew = false;
        }

        /// <summary>
        /// Creates an instance of this type.
        /// </summary>
        public UserPublication() : base()
        {
            _isNew = true;
        }

        /// <summary>
        /// Commits any changes made to this object.
        /// </summary>
        public override void CommitChanges()
        {
            // A new publication is added first so it gets an offset, because user abbreviations
            // are keyed by publication offset.
            if ( IsNew )
            {
                PublicationsUtility.Get().AddUserPublication( this );
            }

            AbbreviationsUtility.Get().UpdateAbbreviationsFor( this );
            _isNew = false;
        }

        /// <summary>
        /// Returns a list of this objects current abbreviations.  This is empty for a new publication.
        /// </summary>
        /// <returns>List of the abbreviation and eventual abbreviations for this object.</returns>
        protected override List<Abbreviation> GetAbbreviations()
        {
            // A new publication has no offset yet, so there is nothing to look up.
            if ( _isNew )
            {
                return new List<Abbreviation>();
            }

            return AbbreviationsUtility.Get().GetAbbreviations( this );
        }

        /// <summary>
        /// Makes an array of bytes representing the given <see cref="PublicationInfo"/> index "record"
        /// </summary>
        /// <param name="record">Record to write this objects data to.  This variable IS MODIFIED AS A RESULT OF THE METHOD.</param>
        public void GenerateRecord( byte[] record )
        {
            byte[] bytes;

            int index = 0;

            // first write our pub offset.
            bytes = BitConverter.GetBytes( PublicationOffset );
            // Only the first 4 of the long's 8 bytes are copied, which is the low half in the
            // machine's byte order.
            Array.Copy( bytes, 0, record, index, 4 );
            index += 4;

            // Enum values are character codes, so each fits in one byte.
            record[ index++ ] = (byte) Category;
            record[ index++ ] = (byte) Jurisdiction;

            // write place-holders bool values for shepardized, keycited
            for ( int place = 0; place < Enum.GetValues( typeof( PUB_BOOL_FIELDS ) ).Length; place++ )
            {
                record[ index++ ] = 0;
            }

            // Layout: 4 + 1 + 1 + 9 = 15 header bytes, then a 26-byte display name (25 +
            // terminator), a 101-byte court name (100 + terminator) and 4 final bytes, for 146 in
            // total.
            bytes = Encoding.ASCII.GetBytes( DisplayName );
            int displayNameLength = Math.Min( bytes.Length, DISPLAY_NAME_SIZE );
            Array.Copy( bytes, 0, record, index, displayNameLength );
            index += displayNameLength;

            // zero out the rest of the display name
            int displayNamePointer = displayNameLength;
            while ( displayNamePointer < DISPLAY_NAME_SIZE + 1 )
            {
                record[ index ] = 0;
                displayNamePointer++;
                index++;
            }

            bytes = Encoding.ASCII.GetBytes( CourtName );
            int courtNameLength = Math.Min( bytes.Length, COURT_NAME_SIZE );
            Array.Copy( bytes, 0, record, index, courtNameLength );
            index += courtNameLength;

            // zero out the rest of the court name
            int courtNamePointer = courtNameLength;
            while ( courtNamePointer < COURT_NAME_SIZE + 1 )
            {
                record[ index ] = 0;
                courtNamePointer++;
                index++;
            }

            // The final 4 bytes, which Init reads as the first-abbreviation index, are written as
            // zero.
            bytes = BitConverter.GetBytes(0);
            Array.Copy( bytes, 0, record, index, 4 );
            index += 4;
        }
	}
}
