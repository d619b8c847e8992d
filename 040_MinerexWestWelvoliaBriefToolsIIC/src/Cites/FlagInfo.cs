/*
 * Turns a one-letter flag code into a FlagColor and an image file name. Parse matches the code
 * case-insensitively. A null code, W or any unlisted code yields Unknown with no image, and Url
 * joins the image name, or nothing, onto a fixed base address.
 */
using System;

namespace Minerex.West.Welvolia.BriefToolsII.CiteRecognition.Cites
{
	[Serializable]
	public class FlagInfo
	{
		const string GreenCImg = "gflag.bmp";
		const string RedFlagImg = "rflag.bmp";
		const string YellowFlagImg = "yflag.bmp";
		const string BlueHImg = "cflag.bmp";
		const string RedKCImg = "uflag.bmp";
		const string RedKC = "U";
		const string RedFlag = "R";
		const string YellowFlag="Y";
		const string GreenC="G";
		const string BlueH="C";
		const string NThing="N";
		const string FThing="F";
		const string White="W";
		string _img;
		FlagColor _type;
	
		/// <summary>
		/// Gives the same Unknown, imageless state as a null code.
		/// </summary>
		public FlagInfo()
		{
			_img=null;
			_type=FlagColor.Unknown;
		}
		FlagInfo(string img,FlagColor color)
		{
			_img=img;
			_type=color;
		}
		public static FlagInfo Parse(string input, CiteCategory category)
		{
			string img = null;
			FlagColor color = FlagColor.Unknown;
			//if the field is missing, the text will be null
			if ( input == null ) return new FlagInfo(img, color);
			// Upper-casing lets "r" match RedFlag the same way "R" does; e.g. "y" gives YellowFlag
			// with yflag.bmp.
			switch(input.ToUpper())
			{
				case RedKC:
					color=FlagColor.RedKC;
					img=RedKCImg;
					break;
				case RedFlag:
					color=FlagColor.RedFlag;
					img=RedFlagImg;
					break;
				case YellowFlag:
					color=FlagColor.YellowFlag;
					img=YellowFlagImg;
					break;
				case GreenC:
					color=FlagColor.GreenC;
					img=GreenCImg;
					break;
				case BlueH:
					color=FlagColor.BlueH;
					img=BlueHImg;
					break;
				case White:
						break;
				default:
					break;
			}
			return new FlagInfo(img,color);
		}
		public Uri Url
		{
			get{ return new Uri(string.Format("http://www.legalresearch.example/images/{0}",(_img==null?"":_img)));}
		}
		public FlagColor Color
		{
			get { return _type; }
		}
	}
}
