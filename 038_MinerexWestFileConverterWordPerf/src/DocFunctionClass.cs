using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Drawing;

namespace Minerex.West.FileConverter.WordPerfectConverter
{
	/// <summary>
	///  Represents any TWO document function: bounded inside File Stream or Genereric Document Stream.
	///  Note that first argument in any function constructor must be FncCode, under which the function will be owned by Word Perfect document.
	///  Second optional argument corresponds to function's False Stream Level. Lovel 0 is default.
	///  Note section explainig variable Function are placed after HP Word Perfect documentation.
	/// </summary>
	public class DocFunction
	{
		#region Private structures

		private class FIX_FNC
		{
			public byte			Code;
			public ushort		Len;
			public FIX_FNC(byte Code, ushort Len) { this.Code = Code; this.Len = Len; }
		};

		#endregion
		#region Private data members

		private FNC_FLAGS	m_fl = new FNC_FLAGS();
		private byte		m_Level;			//	Function level (0 or 1)
		private byte		m_FncCode;			//	Function code (from 128 to 255)
		private FunctionType	m_FncType;			//	Function type (0-undefined, 1-Fixed content length, 2-variable content length)
		private bool		m_bOnPlace;			//	True if the funstion is bounded to m_stmG (not copied into private space)
		private GenericDocStream	m_stmG;				//	Document stream (used)
		private int			m_FcInit;			//	File offset of packet begining

		private int			m_BeginFc;			//	File offset of function begin
		private ushort		m_FncLen;			//	Total function length
		private byte		m_SubFncCode;		//	Sub-function code (variable length function)
		private ushort		m_InfoLen;			//	Total content length
		private ushort		m_InfoLenNonDel;	//	Length excluding deleted (used only in variable length function)
		private byte[]		m_Content;			//	Content
		private byte		m_NoPrefIds;		//	Number of Prefix Ids
		private List<ushort>m_prefIds;			//	Array of prefix ids 

		private FIX_FNC[] FixLenFncLev0 =
		{	new FIX_FNC( 0xF0, 0x04 ),
			new FIX_FNC( 0xF1, 0x05 ),			
			new FIX_FNC( 0xF2, 0x03 ),
			new FIX_FNC( 0xF3, 0x03	),
			new FIX_FNC( 0xF4, 0x03	),
		    	new FIX_FNC( 0xF5, 0x03	),
			new FIX_FNC( 0xF6, 0x04	),
			new FIX_FNC( 0xF7, 0x04	),
			new FIX_FNC( 0xF8, 0x04	),
		    	new FIX_FNC( 0xF9, 0x05	),
			new FIX_FNC( 0xFA, 0x05	),
			new FIX_FNC( 0xFB, 0x06	),
			new FIX_FNC( 0xFC, 0x06	),
			new FIX_FNC( 0xFD, 0x08	),
			new FIX_FNC( 0xFE, 0x08	)		
		};

		private FIX_FNC[] FixLenFncLev1=
		{	new FIX_FNC( 0x80, 0x05 ),
			new FIX_FNC( 0x82, 0x04 ),
			new FIX_FNC( 0x83, 0x04 ),
			new FIX_FNC( 0x84, 0x09 ),
			new FIX_FNC( 0x85, 0x04	),
			new FIX_FNC( 0x86, 0x0A ),
			new FIX_FNC( 0x87, 0x06	),
			new FIX_FNC( 0x88, 0x05	),
			new FIX_FNC( 0x89, 0x0B ),
			new FIX_FNC( 0x8B, 0x03	),
			new FIX_FNC( 0x8C, 0x03	),
			new FIX_FNC( 0x8D, 0x01	),
			new FIX_FNC( 0x8E, 0x08 ),
			new FIX_FNC( 0x8F, 0x08 )
		};
		#endregion
		#region Properties

		public bool IsActive
		{
			get { return m_fl.fActive; }
			set { m_fl.fActive = value; }
		}
		

		/// <summary>
		/// Returns beginning file offset of function packet
		/// </summary>
		public int BeginFc
		{
			get { return m_BeginFc + m_FcInit; }
		}

		/// <summary>
		/// Returns real size of function (+2 for both length)
		/// </summary>
		public ushort Size
		{
			get { return (ushort)m_FncLen; }
		}


		/// <summary>
		/// Returns function code
		/// </summary>
		public byte FncCode
		{
			get { return m_FncCode; }
		}


		/// <summary>
		/// Returns sub function code
		/// </summary>
		public byte SubFncCode
		{
			get { return m_SubFncCode; }
		}

		/// <summary>
		/// Returns function type (fixed or variable lenght)
		/// </summary>
		public FunctionType FncType
		{
			get { return m_FncType; }
		}

		/// <summary>
		/// Returns variable function's flags (useless for fixed function)
		/// </summary>
		public FNC_FLAGS Flags
		{
			get { return m_fl; }
		}

		/// <summary>
		/// Returns var. length excluding deleted function (useless for fix function)
		/// </summary>
		public ushort InfoSize
		{
			get { return m_InfoLenNonDel; }
		}

		/// <summary>
		/// Returns total value length (for both Fixed and Variable Length functions)
		/// </summary>
		public ushort InfoSizeTotal
		{
			get { return m_InfoLen; }
		}

		/// <summary>
		/// Returns Number of Prefix Ids (useless for fix function)
		/// </summary>
		public byte NoPrefIds
		{
			get { return m_NoPrefIds; }
		}

		/// <summary>
		/// Returns wherever this function can be deleted whenever the current content is being detached from a publisher.
		/// Note that this informatin is provided f_Del flag, which is ommited in newer versions of HP Word Perfect.
		/// </summary>
		public bool DeletePermition
		{
			// For newer versions of Word Perfect this method is obsolete. It returns false.
			get	{ return false; }
		}

		#endregion
		#region Constructors & destructors

		/// <summary>
		/// Default constructor. Reads the next function from given stream
		/// </summary>
		public DocFunction() 
		{
			m_Level = 0;
			m_FncCode = 0;
			m_Content = null;
			m_prefIds = null;
			m_FcInit = 0;
		} 
		

		/// <summary>
		/// Constructor with function's code.
		/// </summary>
		/// <param name="FncCode"><> Function code </param>
		public DocFunction(byte FncCode)
			: this(FncCode, 0)
		{
		}
		

		/// <summary>
		/// Constructor with function's code and level
		/// </summary>
		/// <param name="FncCode"> <> Function code </param>
		/// <param name="Level"> <> Execution level </param>
		public DocFunction(byte FncCode, byte Level) 
		{ 
			m_Level = Level;
			m_FncCode = FncCode;
			m_Content = null;
			m_prefIds = null;
			m_FcInit = 0;

			Init();
		} 

		/// <summary>
		/// Copy constructor.
		/// </summary>
		/// <param name="other"> <> Other function to get copied </param>
		public DocFunction(DocFunction other) 
		{
			CopyFrom(other);
		}


		/// <summary>
		/// Resets all instance (copy) variables and inherits gived one
		/// </summary>
		/// <param name="other"> <> Other function to get copied </param>
		public DocFunction CopyFrom(DocFunction other)
		{
            m_Level = other.m_Level;
            m_FncCode = other.m_FncCode;
            m_FncLen = other.m_FncLen;
            m_bOnPlace = other.m_bOnPlace;
            m_stmG = other.m_stmG;
            m_BeginFc = other.m_BeginFc;
            m_FcInit = other.m_FcInit;
            m_SubFncCode = other.m_SubFncCode;
            m_InfoLen = other.m_InfoLen;
            m_InfoLenNonDel = other.m_InfoLenNonDel;
			m_FncType = other.m_FncType;
            m_NoPrefIds = other.m_NoPrefIds;
            // The flags are cloned, so changing the copy's leaves the source's as they are.
            m_fl = other.m_fl.Clone();
            			
			//	Copy Contents...
			m_Content = null; m_prefIds = null;
			// Packets bound on place keep no private copy, so only detached ones get their content
			// and prefix ids cloned.
			if ( !(m_bOnPlace) ) 
			{
				if ( m_InfoLen != 0 ) 					
				{
					m_Content = new byte[m_InfoLen];
					Array.Copy(other.m_Content, 0, m_Content, 0, m_InfoLen);
				}

				if ( m_fl.fPrefixIdExist ) 
				{
					m_prefIds = new List<ushort>(other.m_prefIds);
				}
			}

			return this;			
		}
		

		/// <summary>
		/// Returns exact copy of DocFunction object.
		/// </summary>
		/// <returns> <> New copy of DocFunction </returns>
        public DocFunction MakeCopy()
		{
			DocFunction fnc = new DocFunction(this);
			return fnc;
		}


		/// <summary>
		/// Reinitializes with given function code. Keeps inner function representation level.
		/// </summary>
		/// <param name="FncCode"> <> New function code </param>
		public void Init(byte FncCode)
		{ 
			Init(FncCode, 0xFF);
		} 
        
        
		/// <summary>
		/// Default reinitialization. No function code defined.
		/// </summary>
		public void Init()
		{ 
			Init(0, 0xFF);
		} 
        

		/// <summary>
		/// Reinitialization with new function code and level.
		/// </summary>
		/// <param name="FncCode"> <> New function code </param>
		/// <param name="Level"> <> New function inner representation level </param>
		public void Init(byte FncCode, byte Level)
		{
			if ( Level != 0xFF ) 
			{
				m_Level = Level;
			}

			if ( FncCode != 0 ) 
			{
				m_FncCode = FncCode;
			}						

			//	Delete last object content if exists
			m_Content = null; m_prefIds = null;

			m_fl.Init();
			m_NoPrefIds = 0;
			m_FncLen = m_InfoLen = m_InfoLenNonDel = 0;
			m_FncType = FunctionType.UNK;
			m_SubFncCode = 0;
			m_stmG = null;
			m_BeginFc = 0;			
			m_bOnPlace	= false;

			ushort FncArrayLen0 = (ushort) FixLenFncLev0.Length;
			ushort FncArrayLen1 = (ushort) FixLenFncLev1.Length;
			

			//	For functions without content
			if ( m_Level == 0 && m_FncCode >= 0x80 && m_FncCode < 0xD0 ) 
			{
				m_FncType = FunctionType.FIX;
				m_SubFncCode = 0;
				m_FncLen = 1;
				return;
			}

			//	For functions with variable content
			else if ( (m_Level == 0 && m_FncCode >= 0xD0 && m_FncCode < 0xF0) 
				|| (m_Level > 0 && m_FncCode == 0x81) ) 
			{
				m_FncType = FunctionType.VAR;
				return;
			}

			//	For functions with fix contents
			ushort arrayLimit = (m_Level == 0 ? FncArrayLen0 : FncArrayLen1);
			FIX_FNC[] fncArray = (m_Level == 0 ? FixLenFncLev0 : FixLenFncLev1);

			// A code found in neither range nor table stays UNK, and Validate rejects it.
			for ( ushort i = 0; i < arrayLimit ; i++ ) 
			{
				if ( fncArray[i].Code == m_FncCode ) 
				{
					m_FncType = FunctionType.FIX;
					m_FncLen = fncArray[i].Len;
					return ;
				}
			}									
			
		} // end Init(FncCode)

		/// <summary>
		/// Sets document package offset
		/// Use this method if function was bounded into document file stream
		/// </summary>
		/// <param name="Fc">file offset</param>
		public void SetFcInit ( int Fc )
		{
			m_FcInit = Fc;
		}

		#endregion
		#region Methods

		/// <summary>
		///  Reads contents of the gived document stream
		/// </summary>
		/// <param name="stmG"> Document stream </param>
		public void FillUp ( ref GenericDocStream stmG )
		{
			FillUp (ref stmG, false );
		}

		/// <summary>
		/// Reads contents of the gived document stream. Allow to specify whether the function represented on the stream 
		/// should remain on the same place or not.
		/// </summary>
		/// <param name="stmG"> Document stream </param>
		/// <param name="onPlace"> Determinates whether the funcition content should be copied into object. </param>
		public void FillUp ( ref GenericDocStream stmG, bool onPlace )
		{
			Init();

			m_stmG = stmG;
			Validate();

			m_bOnPlace = onPlace;
			// The code byte has already been read, so the packet starts one byte back.
			m_BeginFc = m_stmG.CurrentOffset - 1;
			
			//	Exit immediately for no-content functions
			if ( m_FncType == FunctionType.FIX && m_FncLen == 1 )
				return;

			//	For fixed lenth contents read its length
			if ( m_FncType == FunctionType.FIX ) 
			{
				// Fixed packets hold a code byte at each end, so the content is the table length
				// minus 2.
				m_InfoLen = m_InfoLenNonDel = (ushort)( m_FncLen - 2 );
			}

			//	For variable lenth contents read...
			else if ( m_FncType == FunctionType.VAR) {

				//	Top level only: read Subfunction code...
				if ( m_Level == 0 ) 
					m_stmG.Read(out m_SubFncCode);

				//	Read length and flags. Deduct size
				m_InfoLen = ReadFncLen();
				if ( m_Level == 0 ) 
				{
					ReadFncFlags();
				}

				//	si tienes Prefix Id.s fricken' read 'em too
				if ( m_fl.fPrefixIdExist ) 
				{
					m_stmG.Read(out m_NoPrefIds);
					// The prefix id count byte is part of the content length read earlier, so it
					// is taken off here.
					m_InfoLen--;

					m_InfoLen -= (ushort)ReadPrefixIds();						
				}

				//	Check for 'deleted' content
				m_stmG.Read(out m_InfoLenNonDel);
				// The two-byte non-deleted length just read also counts against the content
				// length.
				m_InfoLen -= 2;
			}
			
			//	Read core contents...
			ReadContent();

			//	some peculiar situations force us to fix
			//	function length. This is a gritty bit.
			if ( m_FncType == FunctionType.VAR )  
				CheckFncLen();

			//	Make sure length is corret
			if (m_FncLen > 1)
				CheckFncCode();
		}

		/// <summary>
		/// Returns function's content.
		/// </summary>
		/// <returns></returns>
		public byte[] GetContent() { ushort x = 0; return GetContent(ref x); }


		/// <summary>
		/// Returns function's content
		/// </summary>
		/// <param name="infoSize"> Size of the content </param>
		/// <returns> pointer to function's content </returns>
		public byte[] GetContent(ref ushort infoSize) 
		{
			// The size is filled in only when the caller passes a nonzero value.
			if ( infoSize != 0 ) 
			{
				infoSize = m_InfoLenNonDel;
			}
			return m_Content;
		}


		/// <summary>
		/// Returns function's Prefix Ids array.
		/// </summary>
		/// <returns></returns>
		public List<ushort> GetPrefIds() { byte x = 0; return GetPrefIds(ref x); }


		/// <summary>
		/// Returns function's Prefix Ids array.
		/// </summary>
		/// <param name="noPrefIds"></param>
		/// <returns></returns>
		public List<ushort> GetPrefIds(ref byte noPrefIds) 
		{
			// The count is filled in only when the caller passes a nonzero value.
			if ( noPrefIds != 0 ) 
			{
				noPrefIds = m_NoPrefIds;
			}

			return m_prefIds;
		}

		/// <summary>
		/// gets function's Prefix Id
		/// </summary>
		/// <param name="i">id of requested Prefix Id</param>
		/// <returns>Prefix Id</returns>
		public ushort GetPrefId(byte i)
		{
			ushort id;

			if (i >= m_NoPrefIds)
				return 0;

			if (m_bOnPlace)
			{
				//	remember current position
				int cu = m_stmG.CurrentOffset;

				// Skips the code, the sub-code at level 0, the length, the flags and the count
				// byte to reach prefix id number i.
				m_stmG.SetReadOffset(m_BeginFc + 4 + 2 * LevelMultiplier() + 2 * i);
				m_stmG.Read(out id);

				m_stmG.SetReadOffset(cu);
			}
			else
			{
				id = m_prefIds[i];
			}

			return id;
		}

		/// <summary>
		/// sets function's Prefix Id
		/// </summary>
		/// <param name="i">id of Prefix Id to be set</param>
		/// <param name="prefId">new Prefix Id</param>
		public void SetPrefId(byte i, ushort prefId)
		{

			if (i >= m_NoPrefIds)
				return;

			if (m_bOnPlace)
			{
				m_stmG.SetWriteOffset(m_BeginFc + 4 + 2 * LevelMultiplier() + 2 * i);
				m_stmG.Write(prefId);
			}
			else
			{
				m_prefIds[i] = prefId;
			}
		}

		/// <summary>
		/// returns function's content byte
		/// </summary>
		/// <param name="i">id of the byte in content</param>
		/// <returns>byte requested</returns>
		public byte GetContentByte(byte i)
		{
			byte content;

			if (i >= m_InfoLen)
				return 0;

			if (m_bOnPlace)
			{
				//	remember current position
				int cu = m_stmG.CurrentOffset;

				// Offset inside the packet: fixed packets keep content right after the code byte;
				// variable ones skip code, sub-code, length, flags, prefix ids and the non-deleted
				// length first.
				m_stmG.SetReadOffset(m_BeginFc + 
					(m_FncType == FunctionType.FIX 
						? 1 + i
						: 3 + 2 * LevelMultiplier() + i 
							+ ( m_fl.fPrefixIdExist 
								? (3 + 2 * m_NoPrefIds)
								: 2 ) ));
				m_stmG.Read(out content);
				m_stmG.SetReadOffset(cu);

			}
			else
			{
				content = m_Content[i];
			}

			return content;

		}

		/// <summary>
		/// sets function's byte in content
		/// </summary>
		/// <param name="i">id of byte to be set</param>
		/// <param name="bt">new byte's value</param>
		public void SetContentByte(byte i, byte bt)
		{
			if (m_bOnPlace)
			{
				m_stmG.SetWriteOffset(m_BeginFc +
					(m_FncType == FunctionType.FIX 
						? 1 + i
						: 3 + 2 * LevelMultiplier() + i 
							+ ( m_fl.fPrefixIdExist 
								? (3 + 2 * m_NoPrefIds)
								: 2 ) ));
				m_stmG.Write(bt);

			}
			else
			{
				m_Content[i] = bt;
			}
		}


		/// <summary>
		/// initializes DocFunction with gived contents
		/// </summary>
		/// <param name="content">function's content</param>
		/// <param name="infoLen">size of content</param>
		/// <param name="infoLenNonDel">size of non-deleted part of content</param>
		/// <param name="subFncCode">sub-function code</param>
		/// <param name="flags">function flags</param>
		/// <param name="prefIds">Prefix ids of function</param>
		public void Set(byte[] content, ushort infoLen, ushort infoLenNonDel, byte subFncCode, FNC_FLAGS flags, ushort prefIds)
		{
			Set(content, infoLen, infoLenNonDel, subFncCode, flags, prefIds, (ushort)0);
		}

		/// <summary>
		/// initializes DocFunction with gived contents
		/// </summary>
		/// <param name="content">function's content</param>
		/// <param name="infoLen">size of content</param>
		/// <param name="infoLenNonDel">size of non-deleted part of content</param>
		/// <param name="subFncCode">sub-function code</param>
		/// <param name="flags">function flags</param>
		public void Set(byte[] content, ushort infoLen, ushort infoLenNonDel, byte subFncCode, FNC_FLAGS flags)
		{
			Set(content, infoLen, infoLenNonDel, subFncCode, flags, (ushort)0);
		}

		/// <summary>
		/// initializes DocFunction with gived contents
		/// </summary>
		/// <param name="content">function's content</param>
		/// <param name="infoLen">size of content</param>
		/// <param name="infoLenNonDel">size of non-deleted part of content</param>
		/// <param name="subFncCode">sub-function code</param>
		public void Set(byte[] content, ushort infoLen, ushort infoLenNonDel, byte subFncCode)
		{
			Set(content, infoLen, infoLenNonDel, subFncCode, null);
		}

		/// <summary>
		/// initializes DocFunction with gived contents
		/// </summary>
		/// <param name="content">function's content</param>
		/// <param name="infoLen">size of content</param>
		/// <param name="infoLenNonDel">size of non-deleted part of content</param>
		public void Set(byte[] content, ushort infoLen, ushort infoLenNonDel)
		{
			Set(content, infoLen, infoLenNonDel, (byte)0);
		}

		/// <summary>
		/// initializes DocFunction with gived contents
		/// </summary>
		/// <param name="content">function's content</param>
		/// <param name="infoLen">size of content</param>
		public void Set(byte[] content, ushort infoLen)
		{
			Set(content, infoLen, (ushort)0);
		}

		/// <summary>
		/// initializes DocFunction with gived contents
		/// </summary>
		/// <param name="content">function's content</param>
		/// <param name="infoLen">size of content</param>
		/// <param name="infoLenNonDel">size of non-deleted part of content</param>
		/// <param name="subFncCode">sub-function code</param>
		/// <param name="flags">function flags</param>
		/// <param name="prefIds">function's prefix ids</param>
		/// <param name="noPrefIds">number of prefix ids</param>
		public void Set(byte[] content, ushort infoLen, ushort infoLenNonDel, byte subFncCode, FNC_FLAGS flags, ushort prefIds, ushort noPrefIds) 
		{
			// Init clears the earlier content and works out FIX or VAR from the current code,
			// which decides the branch below.
			Init();

			if (infoLen != 0)
			{
				m_Content = new byte[m_InfoLen = infoLen];
				Array.Copy(content, m_Content, m_InfoLen);
			}

			if (m_FncType == FunctionType.VAR)
			{
				//	only for variable length functions
				m_InfoLenNonDel = infoLenNonDel;
				m_SubFncCode = subFncCode;
			
				if (flags != null)
					m_fl = flags;

				if (noPrefIds != 0)
				{
					// Only one prefix id is stored, whatever noPrefIds says.
					m_prefIds = new List<ushort>((int)noPrefIds);
					m_prefIds.Add(prefIds);
					m_NoPrefIds = (byte)noPrefIds;
					m_fl.fPrefixIdExist = true;
				}
			}
			else
			{
				m_InfoLenNonDel = infoLen;
			}



		}

		/// <summary>
		/// Sets a paticular font's character.
		/// </summary>
		/// <param name="charSet"> <> Character set </param>
		/// <param name="c"> <> Char (character code, in current font) </param>
		public void SetChar ( sbyte charSet, byte c )
		{
			// Character code in the low byte and the character set in the high byte, so a
			// little-endian write puts the character first.
			ushort tmp = (ushort)((ushort)c | ((ushort)charSet << 8));
			this.Set(BitConverter.GetBytes(tmp), sizeof(UInt16));		
		}

		
		/// <summary>
		/// Sets a paticular RGB color
		/// </summary>
		/// <param name="Rgb"> <> New color </param>
		public void SetColor (uint Rgb)
		{
			this.Init();
			FNC_FLAGS fl = new FNC_FLAGS();
			if ( Rgb == Color.FromArgb(0, 0, 0).ToArgb() )
			{
				fl.fRevertableStart = true;	
			}

			fl.fRevertableStart = true;	
			
			// Writes the first three bytes of Rgb as the colour under sub-function 24, which
			// IsColor checks for.
			this.Set( BitConverter.GetBytes(Rgb), 3, 3, (byte) 24, fl );
		}


		/// <summary>
		/// Sets a Bookmark.
		/// </summary>
		/// <param name="prefId"> <> Prefix id </param>
		/// <param name="paired"> <> True if the bookmark will be paired </param>
		/// <param name="open"> <> True if it will be the opening bookmark </param>
		public void SetBkm ( ushort prefId, bool paired, bool open)
		{
			FNC_FLAGS fl = new FNC_FLAGS();
			if (paired)
			{
				fl.fRevertableStart = open;
				fl.fRevertableEnd = !open;
			}
			// Sub-function 37 is what IsBookmark looks for; a bookmark carries one prefix id and
			// no content.
			this.Set(null, 0, 0, (byte)37, fl, prefId, 1);
		}


		/// <summary>
		/// Saves the contents of the function content into some stream.
		/// 
		/// Function will be saved begining from the current offset of the document stream opened for writting, and therefore it will be saved as it existed
		/// at that place in time, no matter what it contained at the time it was read.
		/// </summary>
		/// <param name="stmG"> <> Stream to save to (only on the same place as original) </param>
		public void Save ( GenericDocStream stmG )
		{
			//	fix specific data lenths
			this.SetFldLen();
			this.Validate();

			//	somewhere was an error made.
			//	not integral to sucessful operation but a bug is a bug.
			if ( m_bOnPlace && ! object.ReferenceEquals( stmG, m_stmG ) ) 
			{
				return;
			}

			//	move 
			if (m_bOnPlace)
				m_stmG.SetWriteOffset(m_BeginFc);

			//	write out header information
			stmG.Write( m_FncCode );

			//	write out eventual variable 
			//	length information
			if ( m_FncType == FunctionType.VAR ) 
			{
				if ( m_Level == 0)
					stmG.Write( m_SubFncCode );

				stmG.Write( m_FncLen );

				if ( m_Level == 0 ) 
				{
					this.WriteFncFlags( stmG );
				}

				if ( m_fl.fPrefixIdExist ) 
				{
					this.WritePrefIds( stmG );
				}

				stmG.Write( m_InfoLenNonDel );
			}

			//	write out content
			if ( ! m_bOnPlace )
				stmG.Write( m_Content, m_InfoLen );
			else
				stmG.Jump( m_InfoLen );

			//	write closing length (only for VAR functions)
			if ( m_FncType == FunctionType.VAR ) 
				stmG.Write( m_FncLen );

			//	closing code
			stmG.Write( m_FncCode );

		} // end Save()

		#endregion
		#region Semantic methods
		
		/// <summary>
		/// Wherever is this a Color function.
		/// </summary>
		/// <returns> <> True if this function is a VAR_TYPE color</returns>
		public bool IsColor()
		{
			return ((this.m_FncCode == 0xD4) 
				&& (this.m_SubFncCode == 24));
		}


		/// <summary>
		/// Returns RGB value of color
		/// </summary>
		/// <returns> <> RGB value of the color </returns>
		public int GetRgb()
		{
			if (m_InfoLenNonDel >= 3)
                return ColorTranslator.ToWin32(Color.FromArgb((int)this.GetContentByte(0), (int)this.GetContentByte(1), (int)this.GetContentByte(2)));

			return ColorTranslator.ToWin32(Color.FromArgb(0, 0, 0)); // empty value
		}

		/// <summary>
		/// returns Color struct representing function's RGB value
		/// </summary>
		public Color GetRgbColor()
		{
			if (m_InfoLenNonDel >= 3)
			{
				int r = GetContentByte(0);
				int g = GetContentByte(1);
				int b = GetContentByte(2);
				// Black comes back as a zero ARGB value, the same as the empty result, so the two
				// cannot be told apart.
				if (r == 0 && r == g && g == b)
					return Color.FromArgb(0);

				return Color.FromArgb(r, g, b);
			}

			return Color.FromArgb(0); // empty value
		}


		/// <summary>
		/// Whether this function is a special character.
		/// </summary>
		/// <param name="chSet"> <> Character set for which the result will be tested </param>
		/// <returns> <> True if this is a special character </returns>
		public bool IsSpecCharacter(sbyte chSet)
		{
			return this.IsSpecCharacter ( chSet, 0 );
		}


		/// <summary>
		/// Whether this function is a special character for some character set.
		/// Does not check particulat character. 
		/// </summary>
		/// <returns> <> True if this is a character </returns>
		public bool IsSpecCharacter()
		{
			return this.IsSpecCharacter ( -1, 0 );
		}


		/// <summary>
		/// Whether this function is a special character for some character set and particular character. 
		/// </summary>
		/// <param name="chSet"> <> Character set </param>
		/// <param name="c"> <> Char code </param>
		/// <returns> True if this is a special character </returns>
		public bool IsSpecCharacter ( sbyte chSet, byte c )
		{
			// Passing c = 0 accepts any character; chSet = -1 accepts any character set.
			if ((m_FncCode == 0xF0) && (c == 0 || c == GetContentByte(0)))
				return (chSet == -1 || chSet == GetContentByte(1));

			return false;
		}


		/// <summary>
		/// Whether this function is a bookmark.
		/// </summary>
		/// <returns> <></returns>
		public bool IsBookmark() 
		{
			return ((m_FncCode == 0xD4) && (m_SubFncCode == 37));
		}
		#endregion
		#region Private methods
		
		private void Validate ()
		{
			// A fixed length of 2 would mean two code bytes with no content, which no table entry
			// has.
			if ( m_FncType == FunctionType.UNK 
				|| ( m_FncType == FunctionType.FIX && m_FncLen == 2 ) )
				throw new Exception(String.Format("Corrupted Word Perfect document {0} ({1} is not a valid {2} function).", 
					m_stmG.StreamName, (ushort)m_FncCode, m_Level > 0 ? "embedded " : ""));
		}

		private void ReadFncFlags () 
		{
			byte fncFlags ;
			
			m_stmG.Read(out fncFlags);

			m_fl.fPrefixIdExist = (fncFlags & 0x80) != 0;
			m_fl.fActive = (fncFlags & 0x40) == 0;

			// The low three bits pick a flag scheme, and for schemes 1 to 3 the parity or the
			// remainder mod 4 of the sub-code gives start/end and on/off.
			switch ( fncFlags & 0x07 )
			{
				case 1:
					switch ( m_SubFncCode % 2 )
					{
						case 0:
							m_fl.fSetStart = true;
							break;
						case 1:
							m_fl.fSetEnd = true;
							break;
					}
					break;

				case 2:
					switch ( m_SubFncCode % 4 )
					{
						case 0:
							m_fl.fSetStart = m_fl.fSetOn = true;
							break;
						case 1:
							m_fl.fSetStart = m_fl.fSetOff = true;
							break;
						case 2:
							m_fl.fSetEnd = m_fl.fSetOn = true;
							break;
						case 3:
							m_fl.fSetEnd = m_fl.fSetOff = true;
							break;
					}
					break;

				case 3:
					switch ( m_SubFncCode % 2 )
					{
						case 0:
							m_fl.fSetOn = true;
							break;
						case 1:
							m_fl.fSetOff = true;
							break;
					}
					break;

				case 4:
				case 5:
					break;
				
				case 6:
					m_fl.fRevertableEnd = true;
					break;
				
				case 7:
					m_fl.fRevertableStart = true;
					break;

				default:
					break;
			}

		}

		private short ReadPrefixIds () 
		{
			// Returns total read lenth (used to deduct InfoLen)...
			if ( m_NoPrefIds == 0 ) 
				return 0;

			short PrefixLen = (short)(2 * m_NoPrefIds);

			//	make sure data is more or less corret
			if ( m_InfoLen < ( PrefixLen + 2 ) ) 
				throw new Exception(String.Format("Corrupted Word Perfect document {0} ({1} variable length {2} function is too short ({3} bytes) to contain {4} Prefix Ids).", 
											m_stmG.StreamName, (m_Level > 0) ? ((m_SubFncCode | m_FncCode) << 8) : m_FncCode,
											m_Level > 0 ? "embedded " : "", m_FncLen, m_NoPrefIds));

			if ( m_bOnPlace ) 
			{
				m_stmG.Jump( PrefixLen );
			} 
			else
			{
				byte[] buf = new byte[ m_NoPrefIds * 2 ];
				m_stmG.Read( buf, PrefixLen );
				ushort[] ids = new ushort[buf.Length / 2];
				for(int i = 0; i < ids.Length; i++)
					ids[i] = BitConverter.ToUInt16(buf, 2 * i);
				m_prefIds = new List<ushort>(ids);
			}
				
			return PrefixLen;
		}

		private ushort ReadFncLen () 
		{
			m_stmG.Read(out m_FncLen);

			ushort minimumLen = 6;
			if ( m_Level == 0 ) 
				minimumLen = 8; 
		
			// The raw length counts the whole packet, so subtracting 2 leaves room for the
			// trailing copy; below the minimum there is no room for the fixed header fields.
			if ( m_FncLen - 2 < minimumLen ) 
				throw new Exception(String.Format("Corrupted Word Perfect document {0} ({1} variable length {2} function is {3} must be at least {4}).",
							m_stmG.StreamName, (m_Level > 0) ? ((m_SubFncCode | m_FncCode) << 8) : m_FncCode,
							m_Level > 0 ? "embedded " : "", m_FncLen, ( minimumLen + 2)));
		
			// Returns the content length still to be read. Example: a top-level packet with length
			// 20 yields 20 - 8 = 12, from which prefix ids and the non-deleted length are then
			// deducted.
			return (ushort)( m_FncLen- minimumLen );
		}

		private void ReadContent () 
		{
			if ( m_InfoLen == 0 )
				return;

			if ( m_bOnPlace ) 
			{
				m_stmG.Jump( m_InfoLen );
			} 
			else 
			{
				m_Content = new byte[m_InfoLen];
				m_stmG.Read( m_Content, m_InfoLen );
			}
		}

		/// <summary>
		/// Reads the trailing length of the function.
		/// Under some vaguely understand circumstances the length specified
		/// in the par function does not match the actual length of the trailing
		/// end of the par function.
		/// 
		/// At present we do nothing about this situation.
		/// </summary>
		private void CheckFncLen() 
		{
			ushort len;
			m_stmG.Read(out len);
		}
		private void CheckFncCode() 
		{

			byte code;

			m_stmG.Read(out code);
		}

		private void WriteFncFlags ( GenericDocStream stmG ) 
		{
			byte fncFlags = 0;

			// The reverse of ReadFncFlags: the set start/end and on/off flags come first, so
			// revertable flags are only written when none of them is set.
			if ( ( m_fl.fSetStart || m_fl.fSetEnd )
			  && !( m_fl.fSetOn || m_fl.fSetOff ) ) 
			{
				fncFlags = (byte)( 1 );
			}
			else
			if ( ( m_fl.fSetStart || m_fl.fSetEnd )
				&& ( m_fl.fSetOn || m_fl.fSetOff ) ) 
			{
				fncFlags = (byte)( 2 );
			}	
			else
			if ( ( m_fl.fSetOn || m_fl.fSetOff )
				&& !( m_fl.fSetStart || m_fl.fSetEnd ) ) 
			{
				fncFlags = (byte)( 3 );
			}	
			else
			if ( m_fl.fRevertableEnd ) 
			{
				fncFlags = (byte)( 6 );
			}
			else
			if ( m_fl.fRevertableStart ) 
			{
				fncFlags = (byte)( 7 );
			}

			if ( m_fl.fPrefixIdExist ) 
				fncFlags |= 0x80;

			// Bit 0x40 set on disk means inactive, the opposite of fActive.
			if ( !m_fl.fActive ) 
				fncFlags |= 0x40;


			stmG.Write( fncFlags );
		}

		private void WritePrefIds ( GenericDocStream stmG ) 
		{
			ushort PrefIdBytes = (ushort)(m_NoPrefIds * 2);

			// The count byte and ids are already on place; skip them, count byte included.
			if ( m_bOnPlace ) 
				stmG.Jump((ushort)( PrefIdBytes + 1 ));
			else
			{
				stmG.Write(m_NoPrefIds);
				stmG.Write( Util.ToByteArray<ushort>(m_prefIds), (uint)(2 * m_NoPrefIds));
			}


		}

		/// <summary>
		/// WordPerfect doesn't do well when function length
		/// data is out of sync with the actual length specified.
		/// Therefore we make sure it's correct.
		/// </summary>
		private void SetFldLen() 
		{
			if ( m_FncType == FunctionType.FIX ) 
			{
				m_FncLen = (ushort)( 2 + m_InfoLen );
			}
			else
			if ( m_FncType == FunctionType.VAR ) 
			{
				byte prefIdLen;
				if ( m_fl.fPrefixIdExist ) 
				{
					// One count byte plus two bytes per prefix id plus the two-byte non-deleted
					// length.
					prefIdLen = (byte)( (m_NoPrefIds * 2) + 3 );
				} 
				else 
					prefIdLen = 2;

				// Rebuilds the total from its parts: code, sub-code, two lengths and flags at
				// level 0. Example: level 0, no prefix ids, 3 content bytes gives 3 + 6 + 2 + 2 =
				// 13.
				m_FncLen = (ushort)( m_InfoLen + 6 + 2 * LevelMultiplier() + prefIdLen );
			}
		}

		// Calculates level adjust value
		private byte LevelMultiplier() { if ( m_Level == 0 ) return 1; return 0; }

		#endregion
	}

	/// <summary>
	/// this class represents a HP Word Perfect Document
	/// that can be bound to an stream
	/// </summary>
	public class DocObject
	{
		#region private members
		private ushort m_DataOffset;
		private ushort m_ObjLen;
		private int m_FileOffset;
		private GenericDocStream m_DocStream;
		#endregion
		#region Properties

		/// <summary>
		/// gets and sets bounded stream
		/// </summary>
		public GenericDocStream BoundStream
		{
			get { return m_DocStream; }
			set { m_DocStream = value; }
		}

		/// <summary>
		/// offset of the object within its stream
		/// </summary>
		public int Offset
		{
			get { return m_FileOffset; }
		}

		/// <summary>
		/// length of the object's content
		/// </summary>
		public ushort Length
		{
			get { return(m_ObjLen); }
		}
		#endregion
		#region Methods

		/// <summary>
		/// gets the object's content
		/// </summary>
		/// <returns>object's content</returns>
		public int GetData() 
		{
			return 0;
		}

		/// <summary>
		/// fills up all the public properties of DocObject
		/// from a stream, with current offset
		/// </summary>
		/// <param name="DocStm">stream that will be used to get values of DocObject properties</param>
		public virtual void FillUp(GenericDocStream DocStm) 
		{
			FillUp(DocStm, DataObjectLength.UNKNOWN);
		}

		/// <summary>
		/// fills up all the public properties of DocObject
		/// from a stream, with current offset
		/// </summary>
		/// <param name="DocStm">stream that will be used to get values of DocObject properties</param>
		/// <param name="Len">length of the object to be read</param>
		public virtual void FillUp(GenericDocStream DocStm, DataObjectLength Len)
		{
			m_DocStream = DocStm;
			ushort doLen = 0;

			// get length of this data object
			switch (Len)
			{
				case DataObjectLength.FROM_STREAM_MULT8:
				case DataObjectLength.FROM_STREAM_MULT4:
				case DataObjectLength.FROM_STREAM_MULT2:
				case DataObjectLength.FROM_STREAM:
					DocStm.Read(out doLen);
					switch (Len)
					{
						case DataObjectLength.FROM_STREAM_MULT2:
							doLen *= 2;
							break;
						case DataObjectLength.FROM_STREAM_MULT4:
							doLen *= 4;
							break;
						case DataObjectLength.FROM_STREAM_MULT8:
							doLen *= 8;
							break;
					}
					break;
				case DataObjectLength.UNKNOWN:
					doLen = m_ObjLen;
					break;
				default:
					// Other enum values are taken as a literal byte length.
					doLen = (ushort)Len;
					break;
			}

			//get file offset of this data object
			m_FileOffset = DocStm.CurrentOffset;

			//read this data object
			ushort ioLen = Math.Min(doLen, m_ObjLen);

			object obj = this;
			DocStm.Read(ref obj, ioLen);

			//jump to the beginning of the next data object
			if (doLen < m_ObjLen)
			{
				m_ObjLen = doLen;
			}
			else
				if (m_ObjLen < doLen)
				{
					// Skips the bytes the stream gives beyond what the object holds, so reading
					// goes on at the next object.
					DocStm.Jump(doLen - m_ObjLen);
				}
		}

		/// <summary>
		/// fills up all the public properties of DocObject
		/// from a stream, with specified offset
		/// </summary>
		/// <param name="DocStm">stream that will be used to get values of DocObject properties</param>
		/// <param name="Offset">stream offset where to read from</param>
		public void FillUp(GenericDocStream DocStm, int Offset)
		{
			FillUp(DocStm, Offset, DataObjectLength.UNKNOWN);
		}

		/// <summary>
		/// fills up all the public properties of DocObject
		/// from a stream, with specified offset
		/// </summary>
		/// <param name="DocStm">stream that will be used to get values of DocObject properties</param>
		/// <param name="Offset">stream offset where to read from</param>
		/// <param name="Len">length of the object to be read</param>
		public void FillUp(GenericDocStream DocStm, int Offset, DataObjectLength Len)
		{
			m_DocStream = DocStm;
			m_DocStream.SetReadOffset(Offset);
			FillUp(DocStm, Len);
		}

		/// <summary>
		/// binds this DocObject to a given stream from given offset
		/// </summary>
		/// <param name="DocStm">target stream</param>
		/// <param name="Offset">start of binding on target stream</param>
		/// <param name="Len">max content length of the object</param>
		public void Bind(GenericDocStream DocStm, int Offset, ushort Len)
		{
			m_DocStream = DocStm;
			m_FileOffset = Offset;

			if (Len < m_ObjLen)
				m_ObjLen = Len;
		}

		/// <summary>
		/// puts the given buffer overwriting this DocObject content from the beginning
		/// </summary>
		/// <param name="data">byte buffer</param>
		/// <param name="Len">length of the buffer</param>
		public void Put(byte[] data, ushort Len)
		{
			Put(data, Len, 0);
		}

		/// <summary>
		/// puts the given buffer into this DocObject overwriting it from given offset
		/// </summary>
		/// <param name="data">byte buffer</param>
		/// <param name="Len">length of the buffer</param>
		/// <param name="DataOffset">offset of buffer where to start filling DocObject's content</param>
		public void Put(byte[] data, ushort Len, int DataOffset)
		{
			// Negative offsets would write in front of the bound object.
			if (DataOffset < 0) 
				throw new Exception(string.Format("Attempt to write into Stream {0} beyond current bound object.", m_DocStream.StreamName));

			m_DocStream.SetWriteOffset(m_FileOffset + DataOffset);
			m_DocStream.Write(data, Len);
		}

		/// <summary>
		/// puts an object into this DocObject
		/// </summary>
		/// <param name="data">integer object to be put</param>
		public void Put(int data)
		{
			Put(BitConverter.GetBytes(data), sizeof(Int32));
		}

		/// <summary>
		/// puts an object into this DocObject
		/// </summary>
		/// <param name="data">unsigned integer object to be put</param>
		public void Put(UInt32 data)
		{
			Put(BitConverter.GetBytes(data), sizeof(UInt32));
		}

		/// <summary>
		/// puts an object into this DocObject
		/// </summary>
		/// <param name="data">short (16b) object to be put</param>
		public void Put(short data)
		{
			Put(BitConverter.GetBytes(data), sizeof(Int16));
		}

		/// <summary>
		/// puts an object into this DocObject
		/// </summary>
		/// <param name="data">unsigned short (16b) object to be put</param>
		public void Put(ushort data)
		{
			Put(BitConverter.GetBytes(data), sizeof(UInt16));
		}

		/// <summary>
		/// puts an object into this DocObject
		/// </summary>
		/// <param name="data">sign char (8b) object to be put</param>
		public void Put(sbyte data)
		{
			// Writes only the low byte of the widened value.
			Put(BitConverter.GetBytes((Int16)data), sizeof(Byte));
		}

		/// <summary>
		/// puts an object into this DocObject
		/// </summary>
		/// <param name="data">string object to be put</param>
		public void Put(string data)
		{
			byte[] bf = System.Text.Encoding.ASCII.GetBytes(data);
			Put(bf, (ushort)bf.Length);
		}

		/// <summary>
		/// puts an object into this DocObject
		/// </summary>
		/// <param name="ob">object to be put</param>
		public void Put(object ob)
		{
			byte[] bf = Util.WriteObjectToBuf(ob);
			
			Put(bf, (ushort)bf.Length);
		}
		#endregion
		#region Constructors

		/// <summary>
		/// constructor not dealing with length of the DocObject
		/// </summary>
		protected DocObject() 
		{
			m_DocStream = null;
			m_FileOffset = 0;
		}
		#endregion
		#region Protected Methods

		/// <summary>
		/// sets the length of the data and data offset
		/// </summary>
		/// <param name="DataOffset">offset of data</param>
		/// <param name="Len">length of the content</param>
		protected void SetObjLen(ushort DataOffset, ushort Len)
		{
			m_DataOffset = DataOffset;
			// The object length leaves out the data offset: Len 37 with offset 5 gives 32.
			m_ObjLen = (ushort)(Len - m_DataOffset);
		}

		/// <summary>
		/// sets the length of the object
		/// </summary>
		/// <param name="Len">length of the object</param>
		protected void SetObjLen(ushort Len)
		{
			m_DataOffset = 0;
			m_ObjLen = Len;
		}
		#endregion
	}
}
