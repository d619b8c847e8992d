using System;

namespace Minerex.West.FileConverter.WordPerfectConverter
{
	public class ArchiveCell : DocCell
	{
		/// <summary>
		/// Allocates a buffer of the given size for the cell.
		/// </summary>
		public ArchiveCell( ushort Size )
		{
			Alloc( Size );
		}
		
		/// <summary>
		/// Leaves the buffer null until Alloc is called.
		/// </summary>
		public ArchiveCell()
		{
			m_Buffer = null;
		}

		public void Alloc( ushort Size )
		{
			m_Buffer = new Byte[Size];
		}

		public byte[] Buffer 
		{
			get { return m_Buffer; }
		}
		private Byte[] m_Buffer;
	}
}
