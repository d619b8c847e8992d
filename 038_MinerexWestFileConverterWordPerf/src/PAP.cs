/*
 * Holds a paragraph's two indents, which Init zeroes and SetIndent fills from its arguments in
 * order. Both tab lookups ignore their arguments and return zero.
 */
using System;

namespace Minerex.West.FileConverter.WordPerfectConverter
{
	public class PAP
	{
		public Int32 dxaLeft;	//	左インデント．dxa 単位．PAPソートキー．
		public Int32 dxaLeft1;	//	初行インデント．dxa 単位．PAPソートキー．

		public void Init()
		{
			dxaLeft = dxaLeft1 = 0;
		}

		public void SetIndent(Int32 lm, Int32 dlm)
		{
			dxaLeft = lm;
			dxaLeft1 = dlm;
		}

		public Int32 GetTabPos(byte UnnamedParameter1, UInt16 UnnamedParameter2)
		{
			return 0;
		}
		public byte GetTabStopNo(System.Int32 UnnamedParameter1, UInt16 UnnamedParameter2)
		{
			return 0;
		}
	}
}
