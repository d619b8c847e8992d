/*
 * Tracks how deeply text is nested in hidden sections. Code 0x8D, or 0xF1 with first content byte
 * 0, opens a level. While the depth is above zero, code 0x8E, or 0xF1 with byte 1, closes one.
 */
using Minerex.West.Ffc.FfcUtilities;

namespace Minerex.West.FileConverter.WordPerfectConverter 
{
	public class DocTHide
	{
		private ushort m_HidLevel;

		public ushort HideLevel	
		{
			set { m_HidLevel = value; }
			get { return m_HidLevel; }
		}

		public DocTHide() 
		{
			m_HidLevel = 0;
		}

		public bool IsHidden (DocFunction fnc)
		{
			ushort oldHideLevel = m_HidLevel;

			byte fncCode = fnc.FncCode;
			byte fncAttrs = fnc.SubFncCode;
			ushort size = fnc.InfoSize;

			if (((fncCode == 0xF1) && (size != 0 &&
				 fnc.GetContentByte(0) == 0x00)) || fncCode == 0x8D)   // start hiding
			{
				m_HidLevel++;
			}
			else if (m_HidLevel != 0) 
			{
				if (((fncCode == 0xF1) && (size != 0 && fnc.GetContentByte(0) == 0x01)) || fncCode == 0x8E)
				// stop hiding 
				{
					m_HidLevel--;	
				}
			}

			Logger.Write(LogLevel.Debug1,"hide level: {0}",m_HidLevel);
			// Also true when this call closed the last level, so the closing code itself counts as
			// hidden.
			return (m_HidLevel != 0 || oldHideLevel != 0); 
		}

		public bool IsHidden ()
		{ return (m_HidLevel != 0); }
	}
}
