using System.IO;
using Minerex.West.Welvolia.BriefToolsII.Utilities.Common;

namespace Minerex.West.Welvolia.BriefToolsII.Options.PubUtils
{
    /// <summary>
    /// Read-only data file containing the static publications.
    /// </summary>
    public class StaticPubFile : PubFile
    {
        #region Class Members

        // size in bytes of every publication record
        private const long PUB_REC_SIZE = 201;

        #endregion // Class Members

        #region Constructors

        /// <summary>
        /// Private constructor.  Creates an instance of this type using the given file.
        /// </summary>
        /// <remarks>This method is private because this object is acting as the singleton instance.</remarks>
        /// <param name="pubFile">File containing the publications list.</param>
        private StaticPubFile( FileStream pubFile ) : base( pubFile, PUB_REC_SIZE )
        {
            // The base constructor has already read every record into the publications list, so
            // the stream is closed here and nothing reads the file through it afterwards.
            pubFile.Close();
        }
        
        #endregion // Constructors

        #region Creation and Initialization
        
        /// <summary>
        /// Returns an instance for this type.
        /// </summary>
        /// <param name="fileName">Name of the file containing pub data (not path).</param>
        /// <returns>Returns an instance of this type which is read-only.</returns>
        public static StaticPubFile Open( string fileName )
        {
            Config config = new Config();

            // The file is opened read-only. Every record is 201 bytes.
            FileStream pubFile = File.Open( config.DataFilePath + @"\" + fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite );
            
            return new StaticPubFile( pubFile );
        }

        #endregion

        /// <summary>
        /// Helper function for <see cref="PubFile.LoadFileIndex"/>.  Creates a new <see cref="PublicationInfo"/> object
        /// with the given record and record offset and adds it to the <see cref="PublicationsList"/> array.
        /// </summary>
        /// <param name="record">Record to create a new object from.</param>
        /// <param name="offset">Offset of the given record.</param>
        protected override void AddPublicationToPubList( byte[] record, long offset )
        {
            // The record's offset is kept with the publication so that abbreviation records, which
            // store publication offsets, can be resolved back to it.
            PublicationsList.Add( new StaticPublication( record, offset ) );
        }
    }
}
