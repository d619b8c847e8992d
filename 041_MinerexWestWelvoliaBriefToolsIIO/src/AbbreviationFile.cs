/*
 * Reads fixed-size abbreviation records by index from an open file stream. Each record holds an
 * ASCII abbreviation field of fixed length, then a 32-bit publication offset that starts one byte
 * after that field. Every read seeks from the start of the stream before reading, so it does not
 * depend on where the last read left the position. Subclasses supply lookup and listing on top of
 * these helpers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;

using Minerex.West.Welvolia.BriefToolsII.Utilities.Common;


namespace Minerex.West.Welvolia.BriefToolsII.Options.PubUtils
{
	public class DuplicateAbbreviationException : Exception
	{
		public DuplicateAbbreviationException()
			: base()
		{
		}
	}

	/// <summary>
	/// General abbreviation file.
	/// </summary>
	public abstract class AbbreviationFile
	{
		int _abbreviationLength;
		int _abbreviationRecordSize;

		FileStream _fsAbbreviations;
		protected FileStream FileStream
		{
			get { return _fsAbbreviations; }
			private set { _fsAbbreviations = value; }
		}

		protected int RecordCount
		{
			get
			{
				// Integer division drops a trailing partial record; for example, 250 bytes with
				// 24-byte records gives 10 records.
				return (int)(this._fsAbbreviations.Length / _abbreviationRecordSize);
			}
		}

		protected byte[] this[int index]
		{
			get
			{
				return GetRecordAtIndex(index);
			}
		}

		protected AbbreviationFile(FileStream fsAbbreviations,
			int abbreviationLength, int abbreviationRecordSize)
		{
			_fsAbbreviations = fsAbbreviations;
			_abbreviationLength = abbreviationLength;
			_abbreviationRecordSize = abbreviationRecordSize;
		}

		/// <summary>
		/// Gets abbreviation text from record.
		/// </summary>
		protected string GetAbbreviationFromRecord(byte[] record)
		{
			string abbreviation = Encoding.ASCII.GetString(record, 0, _abbreviationLength);
			// Strips NUL padding from both ends, so a 3-letter abbreviation stored in an 8-byte
			// field comes back as 3 characters.
			return abbreviation.Trim(new char[] {'\0'});
		}
		/// <summary>
		/// Gets an offset of a publication from record.
		/// </summary>
		protected long GetPublicationOffsetFromRecord(byte[] record)
		{
			// With a field length of 8, bytes 9 to 12 are read. The record size must be at least
			// the length plus 5, or BitConverter throws. Only four bytes are used, so the value
			// fits in an int even though a long is returned.
			long publicationOffset = BitConverter.ToInt32(record, this._abbreviationLength + 1);
			return publicationOffset;
		}

		/// <summary>
		/// Retrieves a record at a specific row in the abbreviation file.
		/// </summary>
		protected byte[] GetRecordAtIndex(int index)
		{
			byte[] record = new byte[_abbreviationRecordSize];

			int offset = IndexToOffset(index);
			_fsAbbreviations.Seek(offset, SeekOrigin.Begin);
			// The index should lie below RecordCount; any bytes not filled by the read stay zero
			// in the new array.
			_fsAbbreviations.Read(record, 0, _abbreviationRecordSize);

			return record;
		}

		protected int OffsetToIndex(int offset)
		{
			// Integer division maps any offset inside a record to that record's index.
			return offset / _abbreviationRecordSize;
		}

		protected int IndexToOffset(int index)
		{
			return index * _abbreviationRecordSize;
		}

		public abstract Publication FindAbbreviation(string abbrv, PublicationsUtility.PubType pubType);
		public abstract List<Abbreviation> GetAbbreviations(Publication pubInfo);

		/// <summary>
		/// Closes the underlying stream, after which no record can be read.
		/// </summary>
		public virtual void Close()
		{
			_fsAbbreviations.Close();
		}
	}
}// end: Minerex.West.Welvolia.BriefToolsII.Options.PubUtils namespace
