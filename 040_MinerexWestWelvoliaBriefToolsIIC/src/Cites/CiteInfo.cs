/*
 * Wraps one citation found by a desktop cite finder in a serializable record. The constructor
 * copies the finder's fields, shifts its positions so they are relative to the supplied text
 * buffer, and cuts the full cite text out of that buffer. A later call to Update with the matching
 * server citation marks the record valid and stores the server id, type, KeyCite flag and database
 * id. FindUrl and KeyCiteUrl use that stored server data to build lookup URLs. Until Update has
 * matched, or when the server reports a normal cite, they fall back to URLs built from the raw
 * cite text.
 */
namespace Minerex.West.Welvolia.BriefToolsII.CiteRecognition.Cites
{
	using System;
	using Minerex.West.Welvolia.Text.Recognizers.CitationRecognition.DesktopCiteFinder;
	using Minerex.West.Welvolia.BriefToolsII.Utilities.Common;
	using Minerex.West.Welvolia.BriefToolsII.CiteRecognition.Requests;

	[Serializable]
	public class CiteInfo
	{
				private string _display_name;
		private string _extension_page;
		private string _page;
		private string _pub;
		private string _volume;
		private string _cite_text;
		private string _court;
		private string _date;
		private string _explanitory_phrase;
		private string _postpub_text;
		private string _prepub_text;
		private string _title;
		private string _full_cite_text;
		private CiteCategory _category;
		/// <summary>
		/// Key that Update compares against the server citation's Nounce; exposed as both MatchID
		/// and IndexNumber.
		/// </summary>
		private int _cite_number;
		private CiteForm _form;
		private string _hereinafter;
		private CiteJuris _juris;
		private string _link;
		private string _matchtext;
		private int _match_parallel_index;
		private int _parallel_index;
		private int _parallels;
		/// <summary>
		/// Stays null when the finder reports no parallel cites beyond the primary one.
		/// </summary>
		private ParallelCitation[] _parallel_cites;
		private int _start_char;
		private int _start_pos;
		private int _end_char_count;
		private int _end_position;
		/// <summary>
		/// Opaque location passed to the constructor and returned unchanged by LocationInfo.
		/// </summary>
		private object _loc_id;
		private bool _toa;
		private bool _userdef_pub;
		private bool _westpub;
		private bool _find;
		private bool _keycite;
		private bool _instacite;
		private bool _internetfind;
		private string _unique_cite_id;
		private bool _server_cite_normal;
		private string _database_id;
		private FlagInfo _kc_flag;
		private CiteCategory _server_type;
		private bool _validated;
		/// <summary>
		/// Finder positions are absolute; text_offset is subtracted so they index into buffer, and
		/// buffer must hold the whole cite span.
		/// </summary>
		public CiteInfo(IWestGroupCitation2 cite, object location, long text_offset, string buffer)
		{
			this._unique_cite_id = "";
			this._server_cite_normal = false;
			this._database_id = "";
			this._validated = false;
			this._kc_flag = new FlagInfo();

			_loc_id = location;

			// Each indexed getter is guarded on its own, so a failure leaves just that field null
			// and construction continues.
			try{cite.get_DisplayName(0, out _display_name);}catch(Exception){}
			try{cite.get_ExtensionPage(0, out _extension_page);}catch(Exception){}
			try{cite.get_Page(0, out _page);}catch(Exception){}
			try{cite.get_Publication(0, out _pub);}catch(Exception){}
			try{cite.get_Volume(0, out _volume);}catch(Exception){}

			_cite_text = cite.CiteText;
			_court = cite.Court;
			_date = cite.Date;
			_explanitory_phrase = cite.ExplanatoryPhrase;
			_postpub_text = cite.PostPublicationText;
			_prepub_text = cite.PrePublicationText;
			_title = cite.Title;

			_category = new CiteCategory(cite.Category);
			_cite_number = cite.CiteNumber;
			_form = new CiteForm(cite.Form);
			_hereinafter = cite.HereInAfter;
			_juris = new CiteJuris(cite.Jurisdiction);
			_link = cite.Link;
			_matchtext = cite.MatchText;
			_match_parallel_index = cite.MatchParallelIndex;
			_parallel_index = cite.ParallelIndex;
			// Parallels counts the primary cite too, so 3 reported parallels give 2 extra ones,
			// built below with finder indices 1 and 2.
			_parallels = cite.Parallels - 1;

			_start_char = (int)(cite.StartCharCount - text_offset);
			_start_pos = (int)(cite.StartPosition - text_offset);
			_end_char_count = (int)(cite.EndCharCount - text_offset);
			_end_position = (int)(cite.EndPosition - text_offset);

			// Only the start values are checked; a cite beginning before text_offset cannot be
			// located in buffer.
			if (_start_char < 0 || _start_pos < 0)
			{
				throw new Exception("Invalid Cite start characters.");
			}

			// Takes end minus start plus 2 characters. For example, start 10 and end 20 take 12
			// characters from index 10. Substring throws ArgumentOutOfRangeException if this runs
			// past the end of buffer.
			this._full_cite_text = buffer.Substring(this._start_pos, ((this._end_position - this._start_pos) + 1) + 1);

			// These flags are assigned only here, so DoTOA and DoFind always return false and
			// DoKeyCite always returns true.
			_toa = false;
			_find = false;
			_keycite = true;   // always try keycite first

			// The finder reports flags as integers; only 1 counts as true.
			_instacite = (cite.InstaCite == 1 ? true : false);
			_internetfind = (cite.InternetFind == 1 ? true : false);

			// temp_val is reused for both calls; a throwing getter sets its flag to false instead
			// of failing construction.
			int temp_val = 0;
			try
			{
				cite.get_UserDefinedPub(0, out temp_val);
				_userdef_pub = (temp_val == 1 ? true : false);
			}
			catch
			{
				_userdef_pub = false;
			}
			try
			{
				cite.get_WestPublication(0, out temp_val);
				_westpub = (temp_val == 1 ? true : false);
			}
			catch
			{
				_westpub = false;
			}

			if (_parallels > 0)
			{
				_parallel_cites = new ParallelCitation[_parallels];
				for (int i = 0; i < _parallels; i++)
				{
					_parallel_cites[i] = new ParallelCitation(cite, i+1);
				}
			}
		}

		/// <summary>
		/// A server citation whose Nounce differs from this cite's number is ignored, leaving the
		/// record unvalidated and its URLs on the raw-text fallback.
		/// </summary>
		public void Update(ServerCitation scite)
		{
			if (scite.Nounce == _cite_number)
			{
				_validated	= true;
				_unique_cite_id = scite.Id;
				_server_type= CiteCategory.FromInt(scite.Type);
				// The KeyCite flag is parsed against the category the finder reported, not the
				// server type set just above.
				_kc_flag	= FlagInfo.Parse(scite.KCFlag, _category);
				_server_cite_normal = scite.NormalCite;
				_database_id = scite.DatabaseID;
			}
		}

		public object LocationInfo
		{
			get{return this._loc_id;}
		}

		public int MatchID
		{
			get{return this._cite_number;}
		}

		public CiteCategory CiteCategory
		{
			get{return this._category;}
		}

		/// <summary>
		/// Returns empty when the server marked the cite normal, even though an id may be stored.
		/// </summary>
		public string UniqueID
		{
			get
			{
				if(this._server_cite_normal)
				{
					return "";
				}

				return this._unique_cite_id;
			}
		}

		public CiteForm Form
		{
			get{return this._form;}
		}

		public CiteJuris Jurisdiction
		{
			get{return this._juris;}
		}

		public bool Valid
		{
			get{return this._validated;}
		}

		public int Start
		{
			get{return this._start_pos;}
		}

		/// <summary>
		/// Same formula as the substring taken in the constructor, so it equals FullCiteText's
		/// length.
		/// </summary>
		public int Length
		{
			get{return ((this._end_position - this._start_pos) + 1) + 1;}
		}

		public string CiteText
		{
			get{return _cite_text;}
		}

		public string FullCiteText
		{
			get{return _full_cite_text;}
		}

		public string NormalizedCiteText
		{
			get{return _link;}
		}

		/// <summary>
		/// The branch is chosen by server state first, then by category: statute and court rule
		/// cites use the id with the database id, regulations use composed text, and all others use
		/// the id as a serial number.
		/// </summary>
		public Uri FindUrl
		{
			get
			{
				string FindURL;
				// A new Config is read on every call; its RSValForURL fills the rs parameter in
				// every branch.
				Config config = new Config();

				// With no usable server id, lookup falls back to the raw cite text. This text is
				// escaped here, like the other branches.
				if(this._server_cite_normal || this._unique_cite_id == "")
				{
					FindURL = String.Format("http://www.westlaw.com/Find/default.wl?rs={1}&vr=2.0&cite={0}", Uri.EscapeDataString(this._cite_text), config.RSValForURL);
				}
				else if (this._category.Category == Minerex.West.Welvolia.BriefToolsII.CiteRecognition.Cites.CiteCategory.CategoryType.Statute || _category.Category == Minerex.West.Welvolia.BriefToolsII.CiteRecognition.Cites.CiteCategory.CategoryType.CourtRule)
				{
					FindURL = String.Format("http://www.westlaw.com/Find/default.wl?rs={2}&vr=2.0&FindType=L&DocName={0}&DB={1}&wbtoolsId={0}",
						Uri.EscapeDataString(this._unique_cite_id), Uri.EscapeDataString(this._database_id), config.RSValForURL);
				}
				else if (this._category.Category == Minerex.West.Welvolia.BriefToolsII.CiteRecognition.Cites.CiteCategory.CategoryType.Regulation)
				{
					// Joins the non-empty pre-publication, publication and post-publication parts
					// with spaces. For example, "40", "C.F.R." and "670.22" give "40 C.F.R.
					// 670.22".
					string REGULATION_TEXT = string.Empty;
					if (this._prepub_text != string.Empty) { REGULATION_TEXT = this._prepub_text + " "; }
					if (this._pub != string.Empty) { REGULATION_TEXT = REGULATION_TEXT + this._pub + " "; }
					if (this._postpub_text != string.Empty) { REGULATION_TEXT += this._postpub_text; }

					if (REGULATION_TEXT == this._link)
					{
						FindURL = String.Format("http://www.westlaw.com/Find/default.wl?rs={2}&vr=2.0&FindType=Y&cite={0}&wbtoolsId={1}",Uri.EscapeDataString(REGULATION_TEXT), Uri.EscapeDataString(this._unique_cite_id), config.RSValForURL);
					}
					else
					{
						// need to handle case of links like "LA ST T. 51s: 3107" match against "La.Admin.Code tit. 51s, § 3107"
						string t = REGULATION_TEXT;
						string l = this._link;
						// Strips periods and spaces from both sides before comparing, so "40
						// C.F.R. 670.22" becomes "40CFR67022".
						t = t.Replace(".", "");t = t.Replace(" ","");
						l = l.Replace(".", "");l = l.Replace(" ","");
						if (t == l)
						{
							FindURL = String.Format("http://www.westlaw.com/Find/default.wl?rs={2}&vr=2.0&FindType=Y&cite={0}&wbtoolsId={1}", Uri.EscapeDataString(this._unique_cite_id), Uri.EscapeDataString(this._unique_cite_id), config.RSValForURL);
						}
						else
						{
							// The server id replaces the composed text only when that text ends in
							// a parenthesised part, the post-publication text is absent from the
							// id or sits at its very start, and the id differs from the text.
							if (REGULATION_TEXT.IndexOf("(") > 0 && REGULATION_TEXT.IndexOf(")") > 0 && REGULATION_TEXT.EndsWith(")")
								&& this._unique_cite_id.IndexOf(this._postpub_text) <= 0 && this._unique_cite_id != REGULATION_TEXT)
							{
								REGULATION_TEXT = this._unique_cite_id;
							}

							FindURL = String.Format("http://www.westlaw.com/Find/default.wl?rs={2}&vr=2.0&FindType=Y&cite={0}&wbtoolsId={1}", Uri.EscapeDataString(REGULATION_TEXT), Uri.EscapeDataString(this._unique_cite_id), config.RSValForURL);
						}
					}
				}
				else
				{
					// Remaining categories are found by the server id passed as a serial number.
					FindURL = String.Format("http://www.westlaw.com/Find/default.wl?rs={1}&vr=2.0&FindType=Y&serialnum={0}&wbtoolsId={0}",
						Uri.EscapeDataString(this._unique_cite_id), config.RSValForURL);
				}

				string authtype = string.Empty;
				string clientid = string.Empty;
				
				authtype = config.AuthType;
				// The comparison is exact and case-sensitive; any other auth type adds no sponsor
				// id.
				if (authtype == "POOLED")
				{
					FindURL = FindURL + "&SP=" + config.SponsorID;
				}

				clientid = config.ClientID;
				// The client id is appended as it is read from config, without escaping.
				if (clientid != string.Empty)
				{
					FindURL = FindURL + "&ClientID=" + config.ClientID;
				}

				return new Uri(FindURL);
			}
		}

		/// <summary>
		/// Builds the KeyCite URL with the same branch order as FindUrl and adds a history type
		/// derived from the KeyCite flag stored by Update.
		/// </summary>
		public Uri KeyCiteUrl
		{
			get
			{
				Config config = new Config();

				string FLAG;
				FlagInfo kcflag = this._kc_flag;
				// Red and yellow flags map to "N", green and red KC to "C", and every other color
				// to "F". Only the statute, court rule and default branches use this value.
				switch (kcflag.Color)
				{
					case FlagColor.RedFlag:
					case FlagColor.YellowFlag:
						FLAG = "N";
						break;
					case FlagColor.GreenC:
					case FlagColor.RedKC:
						FLAG = "C";
						break;
					default:
						FLAG = "F";
						break;
				}


				string KeyCiteURL;
				if(this._server_cite_normal || this._unique_cite_id == "")
				{
					KeyCiteURL = String.Format("http://www.westlaw.com/KeyCite/default.wl?rs={1}&vr=2.0&cite={0}", 
						Uri.EscapeDataString(this._cite_text), config.RSValForURL);
				}
				else if (this._category.Category == Minerex.West.Welvolia.BriefToolsII.CiteRecognition.Cites.CiteCategory.CategoryType.Statute
					|| this._category.Category == Minerex.West.Welvolia.BriefToolsII.CiteRecognition.Cites.CiteCategory.CategoryType.CourtRule)
				{
					KeyCiteURL = String.Format("http://www.westlaw.com/KeyCite/default.wl?rs={3}&vr=2.0&HistoryType={2}&cite={0}&wbtoolsId={1}&FindType=Y",
						Uri.EscapeDataString(this._link), 
						Uri.EscapeDataString(this._unique_cite_id), 
						FLAG, 
						config.RSValForURL
						);

					// The replacement runs over the whole built URL, so it affects any § that
					// remains there.
					string s = "§";

					string nkc = KeyCiteURL.Replace(s, "s");

					KeyCiteURL = nkc;

				}
				else if (this._category.Category == Minerex.West.Welvolia.BriefToolsII.CiteRecognition.Cites.CiteCategory.CategoryType.Regulation)
				{
					string REGULATION_TEXT = string.Empty;
					if (this._prepub_text != string.Empty) { REGULATION_TEXT = this._prepub_text + " "; }
					if (this._pub != string.Empty) { REGULATION_TEXT = REGULATION_TEXT + this._pub + " "; }
					if (this._postpub_text != string.Empty) { REGULATION_TEXT += this._postpub_text; }

					if (REGULATION_TEXT == this._link)
					{
						KeyCiteURL = String.Format("http://www.westlaw.com/KeyCite/default.wl?rs={2}&vr=2.0&FindType=Y&cite={0}&wbtoolsId={1}", 
							Uri.EscapeDataString(REGULATION_TEXT), 
							Uri.EscapeDataString(this._unique_cite_id),
							config.RSValForURL);
					}
					else
					{
						// need to handle case of links like "LA ST T. 51s: 3107" match against "La.Admin.Code tit. 51s, § 3107"
						// need to handle case of links like "cfr32 670.22" match against "C.F.R. 40, section 670.22"
						string t = REGULATION_TEXT;
						string l = this._link;
						t = t.Replace(".", "");t = t.Replace(" ","");
						l = l.Replace(".", "");l = l.Replace(" ","");

						// A match after stripping sends the server id as the cite; otherwise the
						// composed regulation text is sent.
						if (t == l)
						{
							KeyCiteURL = String.Format("http://www.westlaw.com/KeyCite/default.wl?rs={2}&vr=2.0&FindType=Y&cite={0}&wbtoolsId={1}", 
								Uri.EscapeDataString(this._unique_cite_id), 
								Uri.EscapeDataString(this._unique_cite_id), config.RSValForURL);
						}
						else
						{
							KeyCiteURL = String.Format("http://www.westlaw.com/KeyCite/default.wl?rs={2}&vr=2.0&FindType=Y&cite={0}&wbtoolsId={1}", 
								Uri.EscapeDataString(REGULATION_TEXT), 
								Uri.EscapeDataString(this._unique_cite_id), config.RSValForURL);
						}
					}

				}
				else
				{
					KeyCiteURL = String.Format("http://www.westlaw.com/KeyCite/default.wl?rs={2}&vr=2.0&HistoryType={1}&serialnum={0}&wbtoolsId={0}",
						Uri.EscapeDataString(this._unique_cite_id), 
						FLAG,config.RSValForURL);
				}

				return new Uri(KeyCiteURL);
			}
		}

		public FlagInfo Flag
		{
			get{return _kc_flag;}
		}

		/// <summary>
		/// Converts the stored category back into the finder's string form.
		/// </summary>
		public string Category
		{
			get{return _category.ToCiteFinderCategoryString();}
		}

		/// <summary>
		/// A null title from the finder is returned as an empty string; Court, Date and
		/// HistoryPhrase do the same.
		/// </summary>
		public string Title     
		{
			get
			{
				if( _title != null)
					return _title;
				else
					return "";
			}
		}

		public string Court     
		{
			get
			{
				if( _court != null)
					return _court;
				else
					return "";
			}
		}

		public string Date      
		{
			get
			{
				if( _date != null)
					return _date;
				else
					return "";
			}
		}

		public string HistoryPhrase
		{
			get
			{
				if( _explanitory_phrase != null)
					return _explanitory_phrase;
				else
					return "";
			}
		}

		/// <summary>
		/// Returns the same number as MatchID.
		/// </summary>
		public int IndexNumber  
		{
			get{return this._cite_number;}

		}
		
		public bool DoKeyCite   
		{
			get{return _keycite;}
		}

		public bool DoFind      
		{
			get{return _find;}

		}

		public bool DoTOA       
		{
			get{return _toa;}
		}

		public string ParallelCite(int x)
		{
			return "";
		}
	}
}
