/*
 * Reads every fixed-size publication record from a file stream when the object is built. Each
 * record goes, with its byte offset, to the subclass, which turns it into a Publication. After
 * that, lookups by index, offset and court name, and enumeration, all use the in-memory list and
 * not the file.
 */
using System.Collections.Generic;
using System.Collections;
using System.IO;

using Minerex.West.Welvolia.BriefToolsII.Utilities.Common;

namespace Minerex.West.Welvolia.BriefToolsII.Options.PubUtils
{
	/// <summary>
	/// General Publication File
	/// </summary>
	public abstract class PubFile : IEnumerable<Publication>
	{
		long _pubRecSize;
		Config _config;

		long _numRecords;
		List<Publication> _lPublications;
		public long Count
		{
			get { return _numRecords; }
		}

		public virtual Publication this[int i]
		{
			get
			{
				return this._lPublications[i];
			}
		}

		protected List<Publication> PublicationsList
		{
			get { return _lPublications; }
		}

		protected PubFile(FileStream pubFile, long pubRecSize)
		{
			_pubRecSize = pubRecSize;
			Init(pubFile);
		}

		private void Init(FileStream pubFile)
		{
			_config = new Config();

			// Counts whole records only, so a trailing partial record is ignored. Count is set
			// here and nowhere else.
			_numRecords = pubFile.Length / (long)_pubRecSize;
			_lPublications = new List<Publication>();

			LoadPublicationFileData(pubFile);
		}

		#region PubFile-specific methods

		private void LoadPublicationFileData(FileStream pubFile)
		{
			// One buffer is reused for every record, so its bytes are overwritten on the next
			// read.
			byte[] record = new byte[_pubRecSize];
			for (int i = 0; i < this.Count; i++)
			{
				// Reading starts at the stream's current position. The offset passed on is the
				// position before the read; with 100-byte records and a stream at 0, the third
				// record gets offset 200.
				long pubFilePosition = pubFile.Position;
				pubFile.Read(record, 0, (int)_pubRecSize);

				AddPublicationToPubList(record, pubFilePosition);
			}
		}
		protected abstract void AddPublicationToPubList(byte[] record, long offset);

		protected long IndexToOffset(int index)
		{
			return index * _pubRecSize;
		}
		#endregion

		/// <summary>
		/// With 100-byte records, offset 250 maps to index 2. This relies on one list entry per
		/// record, in file order.
		/// </summary>
		public Publication GetPublicationInfoAtOffset(long offset)
		{
			int i = (int)(offset / _pubRecSize);
			return this[i];
		}

		public bool PublicationWithNameExists(string name)
		{
			foreach (Publication p in this)
			{
				// Exact, case-sensitive match on CourtName.
				if (p.CourtName == name)
				{
					return true;
				}
			}

			return false;
		}

		#region IEnumerable Members

		public IEnumerator<Publication> GetEnumerator()
		{
			return _lPublications.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return _lPublications.GetEnumerator();
		}

		#endregion

	}

}// end: Minerex.West.Welvolia.BriefToolsII.Options.PubUtils namespace
