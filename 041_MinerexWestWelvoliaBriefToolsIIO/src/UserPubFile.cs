using System;
using System.IO;
using Minerex.West.Welvolia.BriefToolsII.Utilities.Common;

namespace Minerex.West.Welvolia.BriefToolsII.Options.PubUtils
{
    /// <summary>
    /// Data file containing the user publications.
    /// </summary>
    public class UserPubFile : PubFile
    {
        #region Class Members

        // size in bytes of every publication record
        private const long PUB_REC_SIZE = 146;

        private FileStream _pubFileStream;

        #endregion // Class Members

        #region Constructors

        /// <summary>
        /// Private constructor.  Creates an instance of this type using the given file.
        /// </summary>
        /// <remarks>This method is private because this object is acting as the singleton instance.</remarks>
        /// <param name="pubFile">File containing the publications list.</param>
        private UserPubFile( FileStream pubFile ) : base( pubFile, PUB_REC_SIZE )
        {
            // The stream is kept open because Commit truncates and rewrites it.
            _pubFileStream = pubFile;
        }
        
        #endregion // Constructors

        #region Creation and Initialization
        
        /// <summary>
        /// Returns an instance for this type.
        /// </summary>
        /// <param name="fileName">Name of the file containing pub data (not path).</param>
        /// <returns>Returns an instance of this type.</returns>
        public static UserPubFile Open( string fileName )
        {
            Config config = new Config();

            // OpenOrCreate means a missing file starts out with no publications.
            FileStream pubFile = File.Open( config.DataFilePath + @"\" + fileName, System.IO.FileMode.OpenOrCreate );
            
            return new UserPubFile( pubFile );
        }

        #endregion

        public void AddUserPublication( UserPublication userPub )
        {
            // A new publication goes after the last one, so its offset is count × 146. It reaches
            // disk only on Commit.
            userPub.PublicationOffset = IndexToOffset( PublicationsList.Count );
            PublicationsList.Add( userPub );
        }

        /// <summary>
        /// Deletes the given user publication from the user pub data file and updates all other values.
        /// </summary>
        /// <param name="userPub">User publication to delete.</param>
        public void DeleteUserPublication( UserPublication userPub )
        {
            // This is a list index, not a byte offset.
            int offset = PublicationsList.IndexOf( userPub );
            PublicationsList.RemoveAt( offset );

            bool hasMoreThanOne = false;

            // all publications following this one in this file are now out of sync
            // so update all the offsets and reassign the publication abbreviation
            // mapping for those abbreviations to the new offsets.
            for ( ; offset < PublicationsList.Count; offset++ )
            {
                hasMoreThanOne = true;
                AbbreviationsUtility.Get().UpdateUserPublicationOffset( PublicationsList[ offset ].Category, PublicationsList[ offset ].PublicationOffset, IndexToOffset( offset ) );
                ((UserPublication) PublicationsList[ offset ]).PublicationOffset = IndexToOffset( offset );
            }

            // if the deleted publication was the last one in the file
            if ( !hasMoreThanOne )
            {
                AbbreviationsUtility.Get().RemoveUserPubAbbreviationsForOffset( userPub.Category, IndexToOffset( offset ) );
            }
        }

        /// <summary>
        /// Helper function for <see cref="PubFile.LoadFileIndex"/>.  Creates a new <see cref="PublicationInfo"/> object
        /// with the given record and record offset and adds it to the <see cref="PublicationsList"/> array.
        /// </summary>
        /// <param name="record">Record to create a new object from.</param>
        /// <param name="offset">Offset of the given record.</param>
        protected override void AddPublicationToPubList( byte[] record, long offset )
        {
            PublicationsList.Add( new UserPublication( record, offset ) );
        }

        /// <summary>
        /// Writes the publication list to disk as per the current properties of the publications.
        /// </summary>
        public void Commit()
        {
            // The file is truncated, then each publication is written in list order, so each
            // record's position matches the offset assigned to it.
            _pubFileStream.SetLength( 0 );

            foreach ( UserPublication pub in this )
            {
                byte[] record = new byte[ PUB_REC_SIZE ];

                // GenerateRecord fills all 146 bytes.
                pub.GenerateRecord( record );

                _pubFileStream.Write( record, 0, (int) PUB_REC_SIZE );
            }

            _pubFileStream.Flush();
        }

        public void Close()
        {
            _pubFileStream.Close();
        }
    }
}
