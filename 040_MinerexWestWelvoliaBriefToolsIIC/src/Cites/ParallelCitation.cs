/*
 * Copies one parallel entry, chosen by idx, of a cite finder citation into fields, of which only
 * the display name is exposed.
 */
using Minerex.West.Welvolia.Text.Recognizers.CitationRecognition.DesktopCiteFinder;
using System;

namespace Minerex.West.Welvolia.BriefToolsII.CiteRecognition.Cites
{
	[Serializable]
	public class ParallelCitation
	{
		string _display_name;
		string _extension_page;
		string _page;
		string _pub;
		string _volume;
		bool _userdef_pub;
		bool _westpub;

		public ParallelCitation(IWestGroupCitation2 cite,int idx)
		{
			cite.get_DisplayName(idx,out _display_name);
			cite.get_ExtensionPage(idx,out _extension_page);
			cite.get_Page(idx,out _page);
			cite.get_Publication(idx,out _pub);
			cite.get_Volume(idx,out _volume);
			int temp=0;
			cite.get_UserDefinedPub(idx,out temp);
			// The finder's integer flags count as true only when exactly 1.
			_userdef_pub=(temp==1)?true:false;
			cite.get_WestPublication(idx,out temp);
			_westpub=(temp==1)?true:false;
		}
		
		public string Name
		{
			get { return _display_name; }
		}
	}
}
