/*
 * Runs the COM cite finder over text buffers and collects the citations it reports back through
 * its event interface. The constructor opens a session and registers this object as the event
 * sink. FindCites cleans each buffer and passes it to the finder, whose FoundCite callbacks turn
 * kept cites into CiteInfo entries using the location id, buffer and running length held in
 * fields. GetCitations filters that list, Init clears it, and Dispose detaches and releases the
 * finder.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Text;
using System.Windows.Forms;
using System.Xml.Xsl;
using Minerex.West.Welvolia.BriefToolsII.ServiceIntegration;
using Minerex.West.Welvolia.BriefToolsII.Utilities.Log;
using Minerex.West.Welvolia.Text.Recognizers.CitationRecognition.DesktopCiteFinder;
using Minerex.West.Welvolia.BriefToolsII.Utilities.Common;
namespace Minerex.West.Welvolia.BriefToolsII.CiteRecognition.Cites
{
	public class CiteIdentifier: IDisposable, IWestGroupCiteFinderEvent
	{
		private IWestGroupCiteFinder _cf;
		/// <summary>
		/// Cookie returned by Advise; Unadvise needs it to detach the sink.
		/// </summary>
		private int _cookie;
		private ArrayList _citations;
		private object _loc_id;
		/// <summary>
		/// Total length of the buffers passed since the last Init, used as the current buffer's
		/// offset.
		/// </summary>
		private long _total_text_len;
		private bool _find_pro_forma;
		private bool _cites_in_parens;
		private string _current_buffer;
		public CiteIdentifier(bool validate,bool pro_forma,bool parens)
		{
			_cf = new WestGroupCiteFinderClass();
			// The flags are stored before Init because Init reads them into the session options;
			// changing them later takes effect only at the next Init.
			_find_pro_forma = pro_forma;
			_cites_in_parens = parens;
			Init();
			_loc_id = null;
			Advise(_cf,out _cookie);
		}

		public void Init()
		{
			_cf.EndSession();
			IWestGroupCiteFinderOptions2 op = new WestGroupCiteFinderOptionsClass();
			op.FindCitesInParens = _cites_in_parens?1:0;
			IWestGroupCiteFinderOptions3 op3 = (IWestGroupCiteFinderOptions3)op;
			op3.FindProformaCites = _find_pro_forma?1:0;
			_cf.InitSession(op, null);
			_citations = new ArrayList();
			_total_text_len = 0;
		}

		public bool FindProFormaCites
		{
			get { return _find_pro_forma; }
			set { _find_pro_forma = value; }
		}

		public bool FindCitesInParens
		{
			get { return _cites_in_parens; }
			set { _cites_in_parens = value; }
		}

		public ArrayList GetCitations()
		{
			return GetCitations(false,false,false);
		}

		public ArrayList GetCitations(bool duplicates,bool ids,bool onlyvalid)
		{
			ArrayList ret = new ArrayList();
			foreach(CiteInfo cite in _citations)
			{
				// With onlyvalid set, invalid cites are skipped first. Duplicate then needs
				// duplicates, Id, Infra and Supra need ids, and other forms are always returned.
				if (!onlyvalid || cite.Valid)
				switch(cite.Form.Form)
				{
					case CiteForm.FormType.Duplicate:
						if (duplicates)
							ret.Add(cite);
						break;
					case CiteForm.FormType.Id:
						if(ids)
							ret.Add(cite);
						break;
					case CiteForm.FormType.Infra:
						if(ids)
							ret.Add(cite);
						break;
					case CiteForm.FormType.Supra:
						if(ids)
							ret.Add(cite);
						break;
					default:
						ret.Add(cite);
						break;
				}
			}
			return ret;
		}
		public static string Transform(string data)
		{
			Byte[] bytea=Encoding.UTF8.GetBytes(data);
			char[] chara=Encoding.UTF8.GetChars(bytea);
			//remove screwed up formatting spaces
			int i;
			for(i=0;i<chara.Length;i++)
			{
				if(chara[i]==(char)7 || chara[i]=='\n' || chara[i]==(char)0)
					chara[i]=' ';
				else if(chara[i]==(char)1 || chara[i]==(char)0x15 ||
					chara[i]==(char)0x02 || chara[i]==(char)0x0c ||
					chara[i]==(char)0x0e || chara[i]==(char)0x2003 ||
					chara[i]==(char)0x2002 || chara[i]==(char)0x0b ||
					chara[i]==(char)0xa0)
					chara[i]=' ';
				else if(chara[i]==(char)0x1e || chara[i]==(char)0x2014
					|| chara[i]==(char)0x2013
					|| chara[i]==(char)0x1f)
					chara[i]='-';
				else if(chara[i]==(char)0x2018 || chara[i]==(char)0x2019)
					chara[i]='\'';
				else if(chara[i]==(char)0x201c ||  chara[i]==(char)0x201d)
					chara[i]='"';
			}
			string newstr=Encoding.UTF8.GetString(Encoding.UTF8.GetBytes(chara));
			int pos=0;
			pos=newstr.IndexOf((char)0x7,pos,newstr.Length-pos);
			while(pos!=-1)
			{
				newstr=newstr.Remove(pos,1);
				pos=newstr.IndexOf((char)0x7,pos,newstr.Length-pos);
			}
			return newstr;
		}
		public void FindCites(string data,object location_id)
		{
			_loc_id = location_id;
			try
			{
				_current_buffer=Transform(data)+"\n";
				if ( _current_buffer.IndexOf(",") >= 0 )
                {
                    _current_buffer = RemoveCommainCaliforniaCitetext(_current_buffer);
                }
				// FoundCite callbacks from this call read _loc_id, _current_buffer and
				// _total_text_len, so the length is added only afterwards; cites found here get
				// the earlier buffers' total as their offset.
				_cf.FindCites(_current_buffer);
				_total_text_len+=_current_buffer.Length;
			}
			catch(Exception ex)
			{
				throw ex;
			}
			_loc_id = null;
		}
        private string RemoveCommainCaliforniaCitetext(string _current_buffer)
        {
            Utilities.Common.Config conf = new Utilities.Common.Config();
            try
            {
                // Commas become spaces only for a california jurisdiction, and only when the
                // uppercased, space-free text has "CODE,§" past its first character. For example,
                // "Penal Code, § 187" becomes "Penal Code  § 187", with the same length. Any
                // exception leaves the text unchanged.
                if (conf.LocalJurisdiction.ToLower() == "california")
                {
                    string _current_buffer_checking = _current_buffer.ToUpper();
                    _current_buffer_checking = _current_buffer_checking.Replace(" ", "");
                    if(_current_buffer_checking.IndexOf("CODE,§") > 0)
                    _current_buffer = _current_buffer.Replace(",", " ");
                }
            }
            catch
            {

            }
            return _current_buffer;
        }
		//IDisposable implementation
		public void Dispose()
		{
			// Detaches the sink before ending the session.
			Unadvise(_cf,_cookie);
			_cf.EndSession();
			if (Marshal.IsComObject(_cf)) // the cite finder stand-in is a managed object
				Marshal.ReleaseComObject(_cf);
			_cf = null;
		}

		//IWestGroupCiteFinderEvent
		public void FoundCite(object pIUnk)
		{
			IWestGroupCitation2 cite=(IWestGroupCitation2)pIUnk;
			// Only Main, Short and Duplicate cites are kept; a cite whose CiteInfo cannot be built
			// is skipped without stopping the scan.
			if(cite.Form == wgCiteFormEnum.wgCiteFormMain ||
				cite.Form == wgCiteFormEnum.wgCiteFormShort ||
				cite.Form == wgCiteFormEnum.wgCiteFormDuplicate)
			{
				try
				{
					CiteInfo ret=new CiteInfo(cite,_loc_id,_total_text_len,_current_buffer);
					_citations.Add(ret);
				}
				catch
				{
				}
			}
		}

		private void Advise(object o,out int con_id)
		{
			IConnectionPointContainer oCPC;
			IConnectionPoint cp;
			Guid con_guid=new Guid("{b914480a-9850-11dc-8df5-0019b928b201}");
			
			// Registers this object on the connection point for the event interface with the fixed
			// GUID; con_id receives the cookie.
			oCPC=(IConnectionPointContainer)o;
			oCPC.FindConnectionPoint(ref con_guid,out cp);
			cp.Advise(this,out con_id);
		}

		private void Unadvise(object o, int con_id)
		{	
			IConnectionPointContainer oCPC;
			IConnectionPoint cp;
			Guid con_guid=new Guid("{b914480a-9850-11dc-8df5-0019b928b201}");
			
			oCPC=(IConnectionPointContainer)o;
			oCPC.FindConnectionPoint(ref con_guid,out cp);
			cp.Unadvise(con_id);
		}
	}
}
