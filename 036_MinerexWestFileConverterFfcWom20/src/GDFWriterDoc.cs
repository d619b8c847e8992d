/*
 * Defines the document and SGM writers for this converter; the SGM writer filters characters
 * before they reach its base writer.
 */
using Minerex.West.Ffc.FfcUtilities;
using Minerex.West.FileConverter.GDFWriters;

namespace Minerex.West.FileConverter.FfcWom2003 {
	public class GDFWriterDoc : GDFWriterDocBase {}

	/// <summary>
	/// GDF writer realizztion for SGM writting
	/// </summary>
	public class GDFWriterSgm : GDFWriterSgmBase
	{
		/// <summary>
		/// Creates a StreamWriter on the path, which overwrites an existing file, then clears the
		/// map and stores the tag.
		/// </summary>
		public virtual void InitWriter( string theSgmFileName, Minerex.West.FileConverter.Configuration.SgmTag theSgmTag ) {
			m_wrSgm = new System.IO.StreamWriter( theSgmFileName );
			m_map = null;
			m_sgmTag = theSgmTag;
		}

		/// <summary>
		/// Carriage returns and three control characters return false and are not written; 0x1E is
		/// written as a hyphen.
		/// </summary>
		protected override bool WriteDpChar( char theC ) {
			switch ( theC ) {
				case '\r': case '\x001F': case '\x0C': case '\x0E':
					return false;
				case '\x1E':
					theC = '-'; break;
			}
			return base.WriteDpChar( theC );
		}
	}
}
