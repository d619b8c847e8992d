#region Using Directives

using System;
using System.Collections.Generic;
using System.IO;
using Minerex.West.Welvolia.BriefToolsII.Utilities.Common;
using Minerex.West.Welvolia.BriefToolsII.CiteRecognition;
using System.Text;

#endregion

namespace Minerex.West.Welvolia.BriefToolsII.Options.PubUtils
{
    /// <summary>
    /// Data file containing the user abbreviations.
    /// </summary>
    public class UserAbbreviationFile : AbbreviationFile
    {
        #region Class Members

        /// <summary>
        /// Length in bytes of an abbreviation index record.
        /// </summary>
        private const int ABBREVIATION_RECORD_SIZE = 55;

        /// <summary>
        /// Length in bytes of the Abbreviation String portion of an abbreviation index record.
        /// </summary>
        public const int ABBREVIATION_LENGTH = 50;

        // Dictionary mapping publication offsets to publication abbreviations 
        private Dictionary<long, List<string>> _dictAbbrevs = null;

        #endregion // Class Members

        #region Constructors

        /// <summary>
        /// Private constructor (this object is meant to be a singleton one instance at a time)
        /// </summary>
        /// <remarks>Loads abbreviations from the given file.</remarks>
        /// <param name="fsAbbreviations">File stream to use as the data source for abbreviations.</param>
        private UserAbbreviationFile( FileStream fsAbbreviations ) : base( fsAbbreviations, ABBREVIATION_LENGTH, ABBREVIATION_RECORD_SIZE )
        {
            // The map must exist before LoadAbbreviations fills it.
            _dictAbbrevs = new Dictionary<long,List<string>>();

            LoadAbbreviations();
        }

        #endregion // Constructors

        #region Creation and Initialization

        /// <summary>
        /// Returns the instance of this file.
        /// </summary>
        /// <param name="fileName">Name (not path) of the file with user abbreviations.</param>
        /// <returns>Instance of this type of object.</returns>
        public static UserAbbreviationFile Open( string fileName )
        {
            Config config = new Config();

            // OpenOrCreate means a missing file starts out empty, with zero records and no
            // abbreviations.
            FileStream fs = File.Open( config.DataFilePath + @"\" + fileName, FileMode.OpenOrCreate );
            
            return new UserAbbreviationFile( fs );
        }
        
        #endregion // Creation and Initialization

        #region Private Functionality

        /// <summary>
        /// This method initializes the member variables of this object with the data from the file.
        /// </summary>
        private void LoadAbbreviations()
        {
            // go through each record and add it to the pub info object map.
            for ( int i = 0; i < RecordCount; i++ )
            {
                // Each 55-byte record holds a 51-byte NUL-padded abbreviation followed by a 4-byte
                // publication offset.
                byte[] record = this[i];

                long offset = GetPublicationOffsetFromRecord( record );

                AddAbbreviation( offset, GetAbbreviationFromRecord( record ) );
            }
        }

        #endregion // Private Functionality   

        /// <summary>
        /// Returns a list of abbreviations and eventual abbreviations that match publication given publication.
        /// </summary>
        /// <param name="pubInfo">PubInfo object to find the abbreviation and eventual abbreviation(s) for.</param>
        /// <returns>List of abbreviations the given publication.</returns>
        public override List<Abbreviation> GetAbbreviations( Publication pubInfo )
        {
            List<string> abbrevStrings = null;
            
            // get them abbreviations :)
            _dictAbbrevs.TryGetValue( pubInfo.PublicationOffset, out abbrevStrings );

            if ( abbrevStrings != null )
            {
                List<Abbreviation> abbreviations = abbrevStrings.ConvertAll<Abbreviation>( 
                    delegate( string abbrev )
                    {
                        return new UserAbbreviation( abbrev );
                    } );
                
                return abbreviations; 
            }

            return new List<Abbreviation>();
        }

        /// <summary>
        /// Returns a <see cref="Publication"/> object that matches the given abbreviation.
        /// </summary>
        /// <param name="abbrv">Abbreviation to search for.</param>
        /// <returns>Publication that has an eventual abbreviation or abbreviation that matches the given abbreviation.</returns>
        public override Publication FindAbbreviation( string abbrv, PublicationsUtility.PubType pubType )
        {
            // Stored strings are compared only after Format, so they match only if they were saved
            // in formatted form.
            abbrv = Abbreviation.Format( abbrv );
            
            // search thru all our abbreviations until we found it.
            foreach ( long pubInfoOffset in _dictAbbrevs.Keys )
            {
                foreach ( string currAbbrv in _dictAbbrevs[ pubInfoOffset ] )
                {
                    if ( currAbbrv == abbrv )
                    {
                        return PublicationsUtility.Get().GetPublicationAtOffset( pubInfoOffset, pubType );
                    }
                }
            }

            return null;
        }
        
        /// <summary>
        /// Adds a new (eventual) abbreviation for the given publication.
        /// </summary>
        /// <param name="pubOffset">Offset of the publication to add the given abbreviation for.</param>
        /// <param name="abbrev">Abbreviation to add for the given publication.</param>
        private void AddAbbreviation( long pubOffset, string abbrev )
        {
            List<string> abbrevs = null;
            // Abbreviations are grouped by publication offset. A publication's first abbreviation
            // creates its list.
            _dictAbbrevs.TryGetValue( pubOffset, out abbrevs );

            // no abbreviations yet
            if ( abbrevs == null )
            {
                List<string> abbreviations = new List<string>();
                abbreviations.Add( abbrev );

                _dictAbbrevs.Add( pubOffset, abbreviations );
            }
            // add to the existing abbreviations
            else
            {
                abbrevs.Add( abbrev );
            }
        }

        /// <summary>
        /// Synchs the abbreviations for the publication to what they are after the changes.
        /// </summary>
        /// <param name="pub">Publication to update the abbreviations for.</param>
        public void UpdateAbbreviationsFor( Publication pub )
        {
            // Only user abbreviations are kept, so static abbreviations are never written into a
            // user file.
            List<Abbreviation> userAbbrevs = pub.Abbreviations.FindAll( 
                delegate ( Abbreviation abbrev )
                {
                    if ( abbrev is UserAbbreviation )
                    {
                        return true;
                    }
                    
                    return false;
                } );

            List<string> userAbbrevStrings = userAbbrevs.ConvertAll<string>( 
                delegate ( Abbreviation abbreviation )
                {
                    return abbreviation.Text;
                } );

            // The whole list for the offset is replaced. An empty list keeps the key, but writes
            // no records.
            _dictAbbrevs[ pub.PublicationOffset ] = userAbbrevStrings;
        }

        /// <summary>
        /// Removes all abbreviations that point to the given publication offset.
        /// </summary>
        /// <param name="offset">Offset of a publication to search for and remove any abbreviations for.</param>
        public void RemoveAbbreviationsForOffset( long offset )
        {
            _dictAbbrevs.Remove( offset );
        }

        /// <summary>
        /// Updates the publication offsets contained in this UserAbbreviationFile.
        /// </summary>
        /// <param name="oldOffset">Old publication offset.</param>
        /// <param name="newOffset">New publication offset.</param>
        public void UpdatePublicationOffset( long oldOffset, long newOffset )
        {
            // Nothing is moved if oldOffset has no entry. Any
            // existing entry for newOffset is overwritten.
            List<string> abbrevs = null;
            if ( !_dictAbbrevs.TryGetValue( oldOffset, out abbrevs ) )
            {
                return;
            }

            _dictAbbrevs[ newOffset ] = abbrevs;
            _dictAbbrevs.Remove( oldOffset );
        }

        /// <summary>
        /// Writes the abbreviation <see cref="Dictionary"/> to file.
        /// </summary>
        private void WriteAbbreviationMap()
        {
            // The file is truncated and then the whole map is rewritten, one record per
            // abbreviation, in dictionary order.
            FileStream.SetLength( 0 );

            foreach ( long pubOffset in _dictAbbrevs.Keys )
            {
                List<string> abbrevs = _dictAbbrevs[ pubOffset ];

                foreach ( string abbrev in abbrevs )
                {
                    byte[] record = GenerateRecord( pubOffset, abbrev );

                    FileStream.Write( record, 0, ABBREVIATION_RECORD_SIZE );
                }
            }

            FileStream.Flush();
        }

        /// <summary>
        /// Makes an array of bytes representing the given abbreviation index "record"<para/>
        /// </summary>
        /// <param name="offset">Offset to the publication info object in the data file for this abbreviation index.</param>
        /// <param name="abbrev">Abbreviation</param>
        /// <returns>A byte array to identify this abbreviation index "record"</returns>
        private byte[] GenerateRecord( long offset, string abbrev )
        {
            StringBuilder sb = new StringBuilder();
            int i = 0;
            // This builds 51 characters (indexes 0-50): the abbreviation padded with NULs,
            // truncated to 51 if longer. For example, "ABC" becomes "ABC" followed by 48 NULs.
            for (i = 0; i <= 50; i++)
            {
                if ( i < abbrev.Length )
                {
                    sb.Append( abbrev[i] );
                }
                else
                {
                    sb.Append( '\0' );
                }
            }

            abbrev = sb.ToString();

            byte[] record = new byte[ ABBREVIATION_RECORD_SIZE ];

            // copy the abbreviation name into the record
            Encoding.ASCII.GetBytes(abbrev, 0, ABBREVIATION_LENGTH + 1, record, 0);

            // copy the offset of the Publication Info record this abbreviation refers to
            byte[] bytes = BitConverter.GetBytes ( (Int32) offset );
            // The offset goes into bytes 51-54 as a 32-bit value, filling the 55-byte record. The
            // cast keeps only the low 32 bits of the long.
            Array.Copy( bytes, 0, record, ABBREVIATION_LENGTH + 1, 4);

            return record;
        }

        /// <summary>
        /// Commits any changes made to this object.
        /// </summary>
        public void Commit()
        {
            // This rewrites the entire file from the in-memory map.
            WriteAbbreviationMap();
        }
    }
}
