#region Using Directives

using System;
using System.Collections.Generic;
using System.IO;
using Minerex.West.Welvolia.BriefToolsII.Utilities.Common;
using System.Collections;

#endregion

namespace Minerex.West.Welvolia.BriefToolsII.Options.PubUtils
{
    /// <summary>
    /// Base class for publication data files.
    /// </summary>
    public abstract class PubFile : Indexer
    {
        #region Class Members
        
        // array containing the publications in this file
        private List<Publication> _pubList = null;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor.  Creates a <see cref="PubFile"/> object with the given file and RecordSize
        /// and loads the publications it contains.
        /// </summary>
        /// <param name="pubFile">File to parse.</param>
        /// <param name="recordSize">Record size of records in the file.</param>
        protected PubFile( FileStream pubFile, long recordSize ) :base( pubFile, recordSize )
        {
            // This runs inside the base constructor, so the subclass's AddPublicationToPubList
            // executes before the subclass constructor body has set its own fields.
            LoadFileIndex();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Returns the publication list.
        /// </summary>
        protected List<Publication> PublicationsList
        {
            get
            {
                return _pubList;
            }
        }

        #endregion

        #region Abstract Methods

        /// <summary>
        /// Returns a publication info object with the given record information.
        /// </summary>
        /// <param name="record">Record for which a <see cref="PublicationInfo"/> object will be made from.</param>
        /// <returns><see cref="PublicationInfo"/> object.</returns>
        protected abstract void AddPublicationToPubList( byte[] record, long offset );
        
        #endregion

        #region Private Functionality

        /// <summary>
        /// Initializes the new file with its file length and the publication offset map.
        /// </summary>
        private void LoadFileIndex()
        {
            _pubList = new List<Publication>();

            // for every record in the pub data file, convert the record to a
            // publication info and save both the publication info and the offset
            // of the publication data record in the new data file.
            for ( int i = 0; i < RecordCount; i ++ )
            {
                // Record i sits at IndexToOffset(i), and that value becomes the publication's
                // offset.
                AddPublicationToPubList( this[ i ], IndexToOffset( i ) );
            }
        }

        #endregion // Private Methods

        #region Public Functionality

        /// <summary>
        /// Returns the <see cref="PublicationInfo"/> object  at the given offset.
        /// </summary>
        /// <param name="offset">Offset of the publication info object to return.</param>
        /// <returns><see cref="PublicationInfo"/> at the given offset, null if <paramref name="offset"/> was -1.</returns>
        public Publication GetPublicationInfoAtOffset( long offset )
        {
            // if the offset is -1 then return null
            if ( offset == -1 )
            {
                return null;
            }

            // The offset must be one produced by IndexToOffset for this file. Other values map to
            // the wrong record or out of range.
            return PublicationsList[ OffsetToIndex( offset ) ];
        }

        /// <summary>
        /// Returns whether or not a publication exists with the given name.
        /// </summary>
        /// <param name="name">Pub name.</param>
        /// <returns>True if a pub with the given name exists, false otherwise.</returns>
        public bool PublicationWithNameExists( string name )
        {
            foreach ( Publication pub in PublicationsList )
            {
                // Names are matched exactly and case-sensitively.
                if ( name == pub.DisplayName )
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns an enumerator for PublicationInfo objects.
        /// </summary>
		[Obsolete]
        public IEnumerator Enumerator
        {
            get
            {
                return _pubList.GetEnumerator(); 
            }
        }

		public IEnumerator<Publication> GetEnumerator()
		{
			// This returns the live list, so adding or removing publications while enumerating
			// throws InvalidOperationException.
			return _pubList.GetEnumerator(); 
		} 

        #endregion // Public Methods
    }
}
