#region Using Directives

using System;
using System.IO;
using System.Collections.Generic;
using Minerex.West.Welvolia.BriefToolsII.Utilities.Common;
using Minerex.West.Welvolia.BriefToolsII.CiteRecognition;

#endregion

namespace Minerex.West.Welvolia.BriefToolsII.Options.PubUtils
{
	/// <summary>
	/// Read-only data file containing the static abbreviations.
	/// </summary>
	public class StaticAbbreviationFile : AbbreviationFile
	{
        #region Class Members
		
        // size in bytes of every abbreviation index record
        private const int ABBREVIATION_RECORD_SIZE = 89;

        // maximum allowable length for an abbreviation
        private const int ABBREVIATION_LENGTH = 80;

        // offset values to first abbreviation matching first letter of abbreviation.
        private int[] _lettersIndex;
        /// <summary>
        /// Each slot holds the byte offset of the first abbreviation record that starts with a
        /// given character; the values are read from the end of the file.
        /// </summary>
        private int[] _numbersIndex;
        
        #endregion // Class Members

        #region Constructors

        /// <summary>
        /// Private constructor because this object is meant to be a singleton.
        /// </summary>
        /// <param name="fsAbbreviations"></param>
        private StaticAbbreviationFile( FileStream fsAbbreviations ) : base( fsAbbreviations, ABBREVIATION_LENGTH, ABBREVIATION_RECORD_SIZE )
        {
            // These sizes must match LoadFileIndex: 27 ints take 108 bytes and 10 ints take 40
            // bytes.
            _lettersIndex = new int[27];
            _numbersIndex = new int[10];

            LoadFileIndex( FileStream );
        }

        #endregion // Constructors

        #region Public Functionality

        /// <summary>
        /// Returns an instance of this type of object.
        /// </summary>
        /// <param name="fileName">Name of the data-file of which to read.</param>
        /// <returns>Instance of this object that is initialized with data loaded from the given data file.</returns>
        public static StaticAbbreviationFile Open( string fileName )
        {
            Config config = new Config();

            FileStream fs = File.Open( config.DataFilePath + @"\" + fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite );

            return new StaticAbbreviationFile( fs );
        }

        
        /// <summary>
        /// Returns the PubInfo object associated with the given abbreviation.
        /// </summary>
        /// <param name="abbrv">Abbreviation of the PubInfo to return.</param>
        /// <returns>PubInfo object associated with the given <paramref name="abbrv"/>.</returns>
        public override Publication FindAbbreviation( string abbrv, PublicationsUtility.PubType pubType )
        {
            // make sure our input string is formatted
            abbrv = Abbreviation.Format( abbrv );

            // grab the first char in the string
            char first = abbrv[ 0 ];

            // The offset for the next character gives the exclusive end of the search range. For
            // example, abbreviations starting with 'B' run from the 'B' offset up to the 'C'
            // offset.
            int initialOffset = GetOffsetOfChar( first );
            int nextOffset = GetOffsetOfChar( (char) (first + 1 ) );

            byte[] record = SearchForAbbreviationInRange( abbrv, OffsetToIndex( initialOffset ), OffsetToIndex( nextOffset ) );

            if ( record == null )
            {
                return null;
            }

            long pubInfoOffset = GetPublicationOffsetFromRecord( record );
            
            return PublicationsUtility.Get().GetPublicationAtOffset( pubInfoOffset, pubType );
        }


        #endregion

        #region Private Functionality

        /// <summary>
        /// Reads the letter and number indexes stored at the end of the abbreviations file.
        /// </summary>
        /// <param name="fileStream">Abbreviations file stream.</param>
        private void LoadFileIndex( FileStream fileStream )
        {
            // The letter index is 108 bytes that end 40 bytes before the end of the file (-148 +
            // 108 = -40). The number index is the last 40 bytes.
            byte[] indexBytes = new byte[108];
            fileStream.Seek( -148, SeekOrigin.End );
            fileStream.Read( indexBytes, 0, 108 );
            ByteArrayToIndexArray( indexBytes, _lettersIndex );

            indexBytes = new byte[40];
            fileStream.Seek( -40, SeekOrigin.End );
            fileStream.Read( indexBytes, 0, 40 );
            ByteArrayToIndexArray( indexBytes, _numbersIndex );
        }

        /// <summary>
        /// Converts the given bytes into 32-bit offsets and stores them in the given index.
        /// </summary>
        /// <param name="indexBytes">Bytes read from the file.</param>
        /// <param name="index">Index array to fill.</param>
        private static void ByteArrayToIndexArray( byte[] indexBytes, int[] index )
        {
            // Each entry is 4 bytes in the machine's byte order, so the entry count is the byte
            // count divided by 4; 108 bytes give 27 entries.
            int byteIndex = 0;
            int entry = 0;
            while ( byteIndex < indexBytes.Length )
            {
                index[ entry ] = BitConverter.ToInt32( indexBytes, byteIndex );
                byteIndex += 4;
                entry++;
            }
        }

        /// <summary>
        /// Returns the offset of the first abbreviation starting with the given character.
        /// </summary>
        /// <param name="letter">First character of the abbreviation.</param>
        /// <returns>Offset of the first abbreviation for the character, 0 if the character is not indexed.</returns>
        private int GetOffsetOfChar( char letter )
        {
            // '1' to ':' is 10 characters mapping to slots 0-9. 'A' to '[' is 27 characters
            // mapping to slots 0-26, so the character after 'Z' has a slot that closes the 'Z'
            // range. Any other character gives 0.
            int offset = 0;

            if ( letter >= '1' && letter <= ':' )
            {
                offset = _numbersIndex[ letter - '1' ];
            }
            else if ( letter >= 'A' && letter <= '[' )
            {
                offset = _lettersIndex[ letter - 'A' ];
            }

            return offset;
        }

        #endregion // Private Functionality

		/// <summary>
		/// Performs a binary search for the abbreviation.
		/// </summary>
		/// <param name="firstIndex">Inclusive index to start the search at.</param>
        /// <param name="nextIndex">Exclusive index used as the end point for the search.</param>
		/// <param name="abbrv">Abbreviation to search for.</param>
		/// <returns>The record that matched the abbreviation, and null if the given abbreviation didn't exist.</returns>
		private byte[] SearchForAbbreviationInRange( string abbrv, int firstIndex, int nextIndex )
		{
            // This is a binary search over [firstIndex, nextIndex). It relies on the records in
            // that range being sorted in the order string.CompareTo uses.
            string compareStr = null;

            // if the firstIndex is -1 return null because the letter was not found in the file.
            if ( firstIndex == -1 )
            {
                return null;
            }

            // if the range is empty the abbreviation doesn't exist
            if ( firstIndex == nextIndex )
            {
                return null;
            }

            // if our first element is it
            if ( abbrv == GetAbbreviationFromRecord( this[ firstIndex ] ) )
            {
                return this[ firstIndex ];
            }

            // find the middle and make sure its not the first index, that would
            // indicate that we are at the last element and the element doesn't exist.
            int mid = ( ( nextIndex - firstIndex ) / 2 ) + firstIndex;
            // When one element is left (nextIndex = firstIndex + 1), mid equals firstIndex, and
            // that element was already checked above. Example: first 10, next 14 gives mid 12;
            // first 10, next 11 gives mid 10.
            if ( mid == firstIndex )
            {
                return null;
            }

            compareStr = GetAbbreviationFromRecord( this[ mid ] );

            // if our abbrv is before the middle, recursively search
            // the range from first to mid.
            if ( abbrv.CompareTo( compareStr ) < 0 )
            {
                return SearchForAbbreviationInRange( abbrv, firstIndex, mid );
            }

            // otherwise recursively search from mid to end.
            else
            {
                // mid stays in the upper range because the first-element check at the top of the
                // next call tests it.
                return SearchForAbbreviationInRange( abbrv, mid, nextIndex );
            }
		}

        /// <summary>
        /// Follows the chain of records through each record's next-offset field until the field
        /// holds -1.
        /// </summary>
        public override List<Abbreviation> GetAbbreviations( Publication pubInfo )
        {
            List<Abbreviation> abbreviations = new List<Abbreviation>();

            // if we have no abbreviations then just return the empty list
            if ( pubInfo.FirstAbbreviationIndex == -1 )
            {
                return abbreviations;
            }

            // go through each abbreviation and build a list of all eventual abbreviations
            long nextAbbreviationOffset = pubInfo.FirstAbbreviationIndex;
            while ( nextAbbreviationOffset != -1 )
            {
                byte[] record = this[OffsetToIndex( (int) nextAbbreviationOffset )];
                abbreviations.Add( new Abbreviation( GetAbbreviationFromRecord( record ) ) );

                nextAbbreviationOffset = GetNextOffsetFromRecord( record );
            }

            return abbreviations;
        }

        /// <summary>
        /// Helper function to read in and convert the offset to the next abbreviation in a chained list of abbreviations for a given publication.
        /// </summary>
        /// <param name="record">Abbreviation record to read NEXT_PUBLICATION_INDEX from.</param>
        /// <returns>64-bit byte offset from the beginning of the Abbreviations Index data file.</returns>
        private long GetNextOffsetFromRecord(byte[] record)
        {
            // The next offset is the 32-bit value in bytes 85-88, the last four of the 89-byte
            // record. It is sign-extended into the long, so -1 stays -1 and ends the chain.
            long offset = BitConverter.ToInt32( record, 85 );

            return offset;
        }
    }
}
