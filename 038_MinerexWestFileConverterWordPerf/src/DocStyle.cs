/*
 * Reads a style definition, either a paragraph or character style or an outline style, from the
 * packets that a document function refers to. It then exposes the style's name, type, system index
 * and outline number. Set scans the function's prefix ids, takes the first packet of the wanted
 * kind, and copies its first non-empty data block. It takes the name from a fixed table of system
 * styles or from UTF-16 text in the packet. For outline styles it also draws a number from the
 * shared SgmWriter counter and records child style ids, which GetChildStyleLevel later maps to
 * levels 1 to 9.
 */
using System;
using System.Collections.Generic;
using Minerex.West.Ffc.FfcUtilities;

namespace Minerex.West.FileConverter.WordPerfectConverter 
{
	public class DocStyle : DocCell
	{
		private DocHeader m_PrefixO;

		private string m_Name;
		private bool m_bNeedReleaseName;
		private bool m_bSystem;
		private bool m_bSystemUnknown;
		private bool m_bCaption;

		private byte m_SysIndex;			// system style read from prefix
		private  StyleType m_Type;
		private int m_OutlineUniqNo;
		private ushort m_PrefId;
		private MemoryDocStream m_Data = new MemoryDocStream();

		/// <summary>
		/// Nine slots, one per level; slot i holds the prefix id of the explicit child style for
		/// level i+1, or 0.
		/// </summary>
		private List<ushort> m_ChildStylePrefIds = new List<ushort>(9);
		/// <summary>
		/// Default system indexes per level for the current outline style; null for non-outline
		/// styles and for system styles whose table entry has no list.
		/// </summary>
		private	List<byte> m_ChildDfltSysIds;
		/// <summary>
		/// Last level found by GetChildStyleLevel, returned again when a later child cannot be
		/// matched.
		/// </summary>
		private byte m_LastChildLevel;
		private const int MAX_CHILDSTYLES = 9;

		private SgmWriter m_sgm;

		/// <summary>
		/// Both constructors assign these before InitLists runs, so the sysNames entries built from
		/// UNKNOWN hold "System Unknown".
		/// </summary>
		private string UNKNOWN = string.Empty;
		private string CAPTION = string.Empty;

		private List<byte> Levels;
		private List<byte> Legals;
		private List<byte> Headers;
		private List<byte> Quotations;
		private List<byte> Definitions;
		private List<byte> LegalTabs;

		public class SysName
		{
			public readonly string Name;
			public List<byte> ChildDfltSysIds;
			public SysName(string name, List<byte> childDfltSysIds)
			{
				this.Name = name;
				this.ChildDfltSysIds = childDfltSysIds;
			}
		}

		/// <summary>
		/// Outline style names without the system flag that get a specific level list instead of
		/// Levels.
		/// </summary>
		private SysName[] nonSysOutlieNames;
		/// <summary>
		/// Indexed by system index minus 144; its 112 entries cover every index from 144 through
		/// 255.
		/// </summary>
		private SysName[] sysNames;



		public string Name
		{ get {return m_Name; } }
		public ushort PrefId
		{ get { return m_PrefId; } }
		public bool IsSystem
		{ get {return m_bSystem; } }
		public bool IsSystemUnknown
		{ get {return m_bSystemUnknown; } }
		public bool IsCaption
		{ get {return m_bCaption; } }
		public byte SysIndex
		{ get {return m_SysIndex; } }
		public StyleType Type
		{ get {return m_Type; } }
		public int OutlineUniqNo
		{ get {return m_OutlineUniqNo; } }
		public MemoryDocStream StyleData
		{ get { return m_Data; } }
		public bool IsSet
		{ get { return (m_Type != StyleType.NoStyle);} }
		public SgmWriter SgmWriter
		{
			get { return m_sgm; }
			set { m_sgm = value; }
		}
		/// <summary>
		/// The count lives in the SgmWriter, so all styles sharing one writer draw from one
		/// sequence.
		/// </summary>
		public int Counter
		{
			get { return this.SgmWriter.Counter; }
			set { this.SgmWriter.Counter = value; }
		}


		/// <summary>
		/// Leaves m_PrefixO and the writer unset and the child slot list empty until Clear fills
		/// it.
		/// </summary>
		public DocStyle() 
		{
			UNKNOWN = "System Unknown";
			CAPTION = "Caption";
			InitLists();
		}


		public DocStyle (DocHeader PrefixO, SgmWriter sgm) 
		{
			m_PrefixO = PrefixO;
			m_sgm = sgm;
			m_Name = null;
			m_bNeedReleaseName = false;
			m_bSystem = false;
			m_bSystemUnknown = false;
			m_bCaption = false;
			m_SysIndex = 0;
			m_Type = StyleType.NoStyle;
			m_OutlineUniqNo = 0;
			m_PrefId = 0;
			m_LastChildLevel = 0;
			m_Data = new MemoryDocStream("style data", 100);

			UNKNOWN = "System Unknown";
			CAPTION = "Caption";
			InitLists();

			ClearChildInfo();
		}

		/// <summary>
		/// Resets what Set assigns so the object can be reused; StyleData is not reset here.
		/// </summary>
		public void Clear()
		{
			if (m_bNeedReleaseName)
				m_Name = string.Empty;
			else
				m_Name = null;

			m_bCaption = m_bSystem = m_bSystemUnknown = m_bNeedReleaseName = false;
			m_SysIndex = 0;
			m_Type = StyleType.NoStyle;
			m_OutlineUniqNo = 0;
			m_PrefId = 0;
			m_LastChildLevel = 0;
			ClearChildInfo();
		}


		public void Set (StyleType typeRequired, DocFunction fnc)
		{
			Clear();

			byte noPrefIds = fnc.NoPrefIds;
			// Outline styles come from packets of type 49, other styles from type 48. The name
			// starts at byte 29 or 6, and the flags byte sits at 0 or 1. Content shorter than 8
			// bytes past the name start (37 or 14 bytes) is skipped.
			byte fncCode = (typeRequired == StyleType.Out) ? (byte)49 : (byte)48;
			uint position = (typeRequired == StyleType.Out) ? (uint)29 : (uint)6;
			uint  positionPackFlags = (typeRequired == StyleType.Out) ? (uint)0 : (uint)1;
			uint LengthContent = position + 8;

			// Stops after the first packet that sets the style, since assigning m_Type makes IsSet
			// true.
			for (byte i = 0; i < noPrefIds && !IsSet; i++)
			{
				ushort PrefId = fnc.GetPrefId (i);
				
				if (PrefId == 0 || m_PrefixO[PrefId].PackType != fncCode)
					continue;

				DocPacket Pack = m_PrefixO.MakePack (PrefId);
				
				uint originalLen = 1;

				byte[] Content = Pack.GetContent (ref originalLen);
			
				if (originalLen < LengthContent) 
 					continue;
			
				StyleType styleType;
			
				// Non-outline packets carry their style type in the first content byte, so a
				// paragraph request passes over character styles and the reverse.
				if (typeRequired != StyleType.Out)
					styleType = (StyleType)Content[0];
				else
					styleType = StyleType.Out;

				if (styleType != typeRequired)
					continue;

				m_PrefId = PrefId;
				m_Type = styleType;

				ushort nBlocks;
				List<uint> arrLengBlocks = Pack.GetBlockLengs (out nBlocks);
				ushort i1;

				// Only the first non-empty block is copied into StyleData.
				for (i1 = 0; i1 < nBlocks; i1++)
				if (arrLengBlocks[i1] != 0) 
				{ 
					m_Data.CopyFrom (Pack.GetBlock(i1), (uint)int.MaxValue, false);
					break;
				}

				ushort ASCII = (ushort)BitConverter.ToInt16(Util.SubArray<byte>(Content, (int)position, 2), 0);
				XCHAR XC = new XCHAR(ASCII);

				byte flags = Content[positionPackFlags];

				// Flag bit 2 marks a system style.
				m_bSystem = ((flags & 2) != 0);

				// A system style whose code has a zero high byte and a value of 144 or more takes
				// its name and level list from sysNames. Example: code 173 gives index 29,
				// "Paragraph", with Levels.
				if (m_bSystem && XC.HighByte == 0 && XC.ASCII >= 144)
				{
					m_SysIndex = XC.ASCII;
					byte index = (byte)(m_SysIndex - 144);
					m_Name = sysNames[index].Name;
					m_bNeedReleaseName = false;
					m_bSystemUnknown = (string.Compare (m_Name, UNKNOWN) == 0);					
					m_ChildDfltSysIds = sysNames[index].ChildDfltSysIds;
				}
				else
				{
					// Other names are decoded as UTF-16 from the name offset to the end of the
					// content, then cut at the first null character.
					string quoted = System.Text.Encoding.Unicode.GetString(Content, (int)position, (int)(Content.Length-position)); 
					int nullIndex = quoted.IndexOf('\0');
					if(nullIndex != -1)
						quoted = quoted.Substring(0, nullIndex); //Cut off the stuff after the null terminator
					m_Name = quoted;
					m_bNeedReleaseName = true;
					// Outline styles default to Levels unless the name matches one in
					// nonSysOutlieNames; "Legal 3", for example, uses LegalTabs.
					if (typeRequired == StyleType.Out)
					{
						m_ChildDfltSysIds = this.Levels;
						foreach(SysName sn in this.nonSysOutlieNames)
						{
							if(string.Compare(sn.Name, m_Name) == 0)
							{
								m_ChildDfltSysIds = sn.ChildDfltSysIds;
								break;
							}
						}
					}
					else
					{
						m_ChildDfltSysIds = null;
					}
				}
				// Only non-outline styles named exactly "Caption" are captions.
				m_bCaption = ((typeRequired != StyleType.Out) && 
								(string.Compare (m_Name, CAPTION) == 0));

				Pack = null;
			}
			{     // <ID attribute for outline header

				// This block runs even when no packet matched, so every outline request advances
				// the counter.
				if (typeRequired == StyleType.Out) 	// <display or sumbit outline id>
				{
					// The shared counter goes up by one and the new value becomes this outline's
					// number; a counter of 4 gives 5.
					m_OutlineUniqNo = Counter = ++Counter;
					byte noChildren = 0;

					
					// Fills the child slots, in function order, with the first nine prefix ids
					// whose packets are style packets (type 48).
					for (byte i = 0; i < noPrefIds; i++)
					{
						ushort PrefId = fnc.GetPrefId (i);
						if (noChildren < MAX_CHILDSTYLES && m_PrefixO[PrefId].PackType == 48)
							m_ChildStylePrefIds[noChildren++] = PrefId;
					}
				}
			}
		}

		/// <summary>
		/// Explicit child slots are checked first. Failing that, a system child is matched against
		/// the default level list, but only at a level whose explicit slot is empty. Example: an
		/// outline using Levels with slot 3 empty maps a system child with index 182 to level 3.
		/// The level found is remembered; an unset or unmatched child gets the last remembered
		/// level, 0 after Clear.
		/// </summary>
		public byte GetChildStyleLevel (DocStyle child)
		{
			if (child.IsSet)
			{
				for (byte i = 0; i < MAX_CHILDSTYLES; i++)
					if (m_ChildStylePrefIds[i] == child.PrefId)
						return (m_LastChildLevel = (byte)(i + 1));

				if (m_ChildDfltSysIds != null && m_ChildDfltSysIds.Count > 0 && child.IsSystem)		
					for (byte i = 0; i < MAX_CHILDSTYLES; i++)
						if (m_ChildDfltSysIds[i] == child.SysIndex && 
							m_ChildStylePrefIds[i] == 0)
							return (m_LastChildLevel = (byte)(i + 1));
			}
			return m_LastChildLevel;
		}


		/// <summary>
		/// Paragraph styles get the "par" prefix and every other type gets "chr". GenericTagged
		/// output yields "par#Name" or "chr#Name"; other formats go through SgmWriter.MakeQuoted.
		/// </summary>
		public string MakeNameQuoted()
		{
			OutputFormatType outFileType = this.SgmWriter.TagAllowed.outFileType;

			string sTruncated = string.Empty;
			if (m_Type  == StyleType.Par)
				sTruncated = "par ";	
			else
				sTruncated = "chr ";

			if (this.SgmWriter.TagAllowed.outFileType == OutputFormatType.GenericTagged)
			{ 
				//Since indexing doesn't know about GenericTagged, convert
				//to some non-generic variant so the indexer doesn't puke.
				System.Text.StringBuilder outStr = new System.Text.StringBuilder();
				outStr.Append(sTruncated.TrimEnd());
				outStr.Append("#");
				outStr.Append(m_Name);
				return outStr.ToString();
			}
			else
			{
				return SgmWriter.MakeQuoted (m_Name, sTruncated);
			}
		}


		/// <summary>
		/// Always leaves exactly nine zero slots, which Set and GetChildStyleLevel index directly.
		/// </summary>
		private void ClearChildInfo()
		{
			if (m_ChildStylePrefIds.Count > 0)
				m_ChildStylePrefIds.Clear();

			for (byte i = 0; i < MAX_CHILDSTYLES; i++) 
				m_ChildStylePrefIds.Add(0);

			m_ChildDfltSysIds = null;
		}

		/// <summary>
		/// Each level list holds nine system indexes, entry i being the default style for level
		/// i+1. Levels, for instance, runs 180 to 187 (sysNames "Level 1" to "Level 8") and ends
		/// with 239 ("Level 9").
		/// </summary>
		private void InitLists()
		{
			byte[] tempArray;
			tempArray = new byte[]{180, 181, 182, 183, 184, 185,
									  186, 187, 239};
			Levels = new List<byte>(tempArray);

			tempArray = new byte[]{188, 189, 190, 191, 192, 193,
									  194, 195, 240};
			Legals = new List<byte>(tempArray);

			tempArray = new byte[]{196, 197, 198, 199, 200, 201,
									  202, 203, 241};
			Headers = new List<byte>(tempArray);

			tempArray = new byte[]{210, 211, 212, 213, 214, 215,
									  216, 217, 242};
			Quotations = new List<byte>(tempArray);

			tempArray = new byte[]{218, 219, 220, 221, 222, 223,
									  224, 225, 243};
			Definitions = new List<byte>(tempArray);

			tempArray = new byte[]{246, 247, 248, 249, 250, 251,
									  252, 253, 254};
			LegalTabs = new List<byte>(tempArray);

			//WordPad Outlines with Numbers 2 or Roman Style
			this.nonSysOutlieNames = new SysName[]{
				new SysName("Numbers 2", Levels),
				new SysName("Roman", Levels),
				new SysName("Legal 3", LegalTabs),
				new SysName("Legal 4", LegalTabs)
			};

			sysNames = new SysName[] {
				new SysName("Ftn#inDoc", null),
				new SysName("Endn#inDoc", null),
				new SysName("FigureNum", null),
				new SysName("TblBoxNum", null),
				new SysName("TextBoxNum", null),
				new SysName("UserBoxNum", null),
				new SysName("EquationNum", null),
				new SysName("Hypertext", null),
				new SysName("TableofCont1", null),
				new SysName("TableofCont2", null),
				new SysName("TableofCont3", null),
				new SysName("TableofCont4", null),
				new SysName("TableofCont5", null),
				new SysName("Index1", null),
				new SysName("Index2", null),
				new SysName("List", null),
				new SysName("TableofAuth", null),
				new SysName("DocumentStyle", null),
				new SysName("BoxText", null),
				new SysName("Caption", null),
				new SysName("Footnote", null),
				new SysName("Endnote", null),
				new SysName("Comment", null),
				new SysName("HeaderA", null),
				new SysName("HeaderB", null),
				new SysName("FooterA", null),
				new SysName("FooterB", null),
				new SysName("WaterMarkA", null),
				new SysName("WaterMarkB", null),
				new SysName("Paragraph", Levels),
				new SysName("Outline", Levels),
				new SysName("Legal", Legals),
				new SysName("Bullets", Levels),
				new SysName("Headings", Headers),
				new SysName("Legal 2", Legals),
				new SysName("Numbers", null),
				new SysName("Level 1", null),
				new SysName("Level 2", null),
				new SysName("Level 3", null),
				new SysName("Level 4", null),
				new SysName("Level 5", null),
				new SysName("Level 6", null),
				new SysName("Level 7", null),
				new SysName("Level 8", null),
				new SysName("Legal 1", null),
				new SysName("Legal 2", null),
				new SysName("Legal 3", null),
				new SysName("Legal 4", null),
				new SysName("Legal 5", null),
				new SysName("Legal 6", null),
				new SysName("Legal 7", null),
				new SysName("Legal 8", null),
				new SysName("Heading 1", null),
				new SysName("Heading 2", null),
				new SysName("Heading 3", null),
				new SysName("Heading 4", null),
				new SysName("Heading 5", null),
				new SysName("Heading 6", null),
				new SysName("Heading 7", null),
				new SysName("Heading 8", null),
				new SysName("Monospaced", null),
				new SysName("Custom HTML", null),
				new SysName("Preformatted", null),
				new SysName("Address", null),
				new SysName("Quotations", Quotations),
				new SysName("Definitions", Definitions),
				new SysName("Quotation 1", null),
				new SysName("Quotation 2", null),
				new SysName("Quotation 3", null),
				new SysName("Quotation 4", null),
				new SysName("Quotation 5", null),
				new SysName("Quotation 6", null),
				new SysName("Quotation 7", null),
				new SysName("Quotation 8", null),
				new SysName("Definition 1", null),
				new SysName("Definition 2", null),
				new SysName("Definition 3", null),
				new SysName("Definition 4", null),
				new SysName("Definition 5", null),
				new SysName("Definition 6", null),
				new SysName("Definition 7", null),
				new SysName("Definition 8", null),
				new SysName(UNKNOWN, null),
				new SysName(UNKNOWN, null),
				new SysName(UNKNOWN, null),
				new SysName(UNKNOWN, null),
				new SysName(UNKNOWN, null),
				new SysName(UNKNOWN, null),
				new SysName(UNKNOWN, null),
				new SysName(UNKNOWN, null),
				new SysName(UNKNOWN, null),
				new SysName(UNKNOWN, null),
				new SysName(UNKNOWN, null),
				new SysName(UNKNOWN, null),
				new SysName(UNKNOWN, null),
				new SysName("Level 9", null),
				new SysName("Legal 9", null),
				new SysName("Heading 9", null),
				new SysName("Quotation 9", null),
				new SysName("Definition 9", null),
				new SysName(UNKNOWN, null),
				new SysName(UNKNOWN, null),
				new SysName("Legal(tab) 1", null),
				new SysName("Legal(tab) 2", null),
				new SysName("Legal(tab) 3", null),
				new SysName("Legal(tab) 4", null),
				new SysName("Legal(tab) 5", null),
				new SysName("Legal(tab) 6", null),
				new SysName("Legal(tab) 7", null),
				new SysName("Legal(tab) 8", null),
				new SysName("Legal(tab) 9", null),
				new SysName(UNKNOWN, null)
			};
		}
	}
}
