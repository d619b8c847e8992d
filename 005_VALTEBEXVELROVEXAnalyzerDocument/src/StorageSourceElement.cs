using System;
using System.Collections;
using System.Text;
using System.Collections.Generic;
using VALTEBEX.VELROVEX.Analyzer.Jargon;

namespace VALTEBEX.VELROVEX.Analyzer.Document 
{
	/// <summary>
	/// StorageSourceElement is the base class for all the source elements 
	/// that will be put in the Source storage tree.
	/// </summary>
	public class StorageSourceElement : NumerationContinuationNode 
	{

		///  This int indicates the maximum indent level.
		public const int MAX_INDENT_LEVEL    = 5;    
		#region protected variables

		///  <summary>then index of the current index list.</summary>
		protected int m_childListIndex;
		///  <summary>The index of the last child list.</summary>
		protected int m_lastChildListIndex;  
		///  <summary>The index of the first child.</summary>
		protected int m_firstChild;          
		
		///  <summary>The Enum that describes the type of this object.</summary>
		protected 
			SourceElementType  m_sourceElementType;
		/// <summary>
		/// The index of the current child. ( Only starting elements 
		/// are stored in the tree.) SSE containts child starts and nexts 
		/// that are part of the 'next' chain of current child.
		/// </summary>
		protected StorageSourceElement    m_currentChild;
		///  <summary>Main element to the instrument or provision.</summary>
		protected MainElement      m_title;          
		///  <summary>Label contains the number and jargon type.</summary>
		protected Label      m_label;
		/// <summary>This member is used in case of a UK multi-part schedule.</summary>
		protected bool m_bUKMultiPartScheduleStyle;
		/// <summary>Variable controls TOC depth. If a TOC element is at deeper levier 
		/// than the maximum allowed value, that TOC element is not displayed.
		/// Value of this variable is set in InitConfigurableVars().</summary>
		protected bool m_isTOCAllLevels;
		#endregion
		#region private vars

		private int         m_precedingCounter;
		private int         m_followingCounter;
		private int         m_contentBearingProvs;
		private int         m_preposProvCount;
		private int         m_partProvPos;
		private bool        m_concatenateSectionTitle;
		private bool        m_isAttachmentLabel;
		private bool        m_endsWithCharSeq;
		private int			m_titlePos;
		private int			m_firstTitleLinePos;
		private Provision   m_lastContentBearingProv;
		private Provision   m_partJargonProv;
		#endregion

		#region properties

		/// <summary>Property for source element type.</summary>
		public override SourceElementType SourceElementType
		{
			get { return m_sourceElementType;  }
			set { m_sourceElementType = value; }
		}

		/// <summary>Property for the main element.</summary>
		public virtual MainElement Title
		{
			get { return m_title;  }
			// Setting Title also copies the title provision's numeration, text and layout into
			// this node; SetTitle does the same without going through the property.
			set { m_title = value; UpdateNumerationInformation(); }
		}
		/// <summary>property for the label member.</summary>
		public Label Label
		{
			get { return m_label;  }
			set { m_label = value; }
		}

		/// <summary>This property provides location information.
		/// It is used for instruments and provisions. It is defined 
		/// per class derived.</summary>
		public virtual LocationType LocationType
		{
			get { return LocationType.NULL; }
		}

		/// <summary>Returns the provision list of the last sibling 
		/// of the first child list.</summary>
		public virtual ProvisionList ProvisionList
		{
			// The getter resets and advances the child-list index as a side effect, so reading it
			// during an iteration restarts that iteration.
			get
			{
				SetChildListHead();
				MoveNextChildList();
				return CurrentChildListLastSibling.ProvisionList;
			}
		}

		/// <summary>This is a  bookmark for a storage sources.</summary>
		public override string Bookmark
		{
			get
			{
				if (IsAlien)
				{
					return base.Bookmark;
				}
                else if (this.Label != null)
				{
					return Label.Bookmark;
				}

				return string.Empty;
			}

			set
			{
                this.Location.Bookmark = value;
			}
		}

		/// <summary>Returns the current child of the list at position 0.</summary>
		public StorageSourceElement CurrentChildListHead
		{
			get
			{
				return (StorageSourceElement)GetChild(0);
			}
		}

		/// <summary>returns the last child of the current child list. </summary>
		public StorageSourceElement CurrentChildListLastSibling
		{
			get
			{
				return (StorageSourceElement)Children[0].GetLastSibling();
			}
		}

		/// <summary>returns the element of the first child list at the start position. </summary>
		public StorageSourceElement LastStartSSE
		{
			get
			{
				return (StorageSourceElement)Children[0].GetSiblingAt(m_firstChild);
			}
		}

		/// <summary>Next member that is to be set at end of the fileter. </summary>
		public StorageSourceElement Next
		{
			get { return (StorageSourceElement)base.Next;  }
			set { base.Next = value; }
		}

		/// <summary> prev member performs same as the next member. this is type 
		/// cast convenience provided on top of base class</summary>
		public StorageSourceElement Prev
		{
			get { return (StorageSourceElement)base.Prev;  }
		}

		/// <summary>This member is used to check if the current element 
		/// is continuation or not. </summary>
		public bool IsContinuation
		{
			get
			{
				// Only elements at provision level or below that have no numeration are
				// continuations.
				return ( SourceElementType >= SourceElementType.PROVISION 
					&& HasNumeration == NumerationType.None );
			}
		}

        /// <summary>Property for the start structure element to 
		/// differentiate between the other elements.  
        /// For Proivsion it is start of provision.</summary>
		public int StartSSE
		{
			get { return m_firstChild;}
		}

		/// <summary>Readonly accessor to finding if the class
		/// is provision class</summary>
		public bool IsProvision
		{
			get
			{
				return SourceElementType == SourceElementType.PROVISION
					|| SourceElementType == SourceElementType.SUBPROVISION;
			}
		}

        /// <summary>
        /// Readonly accessor to get the mode.
        /// </summary>
        public bool IsRegularReportMode
        { get { return Configuration.Configuration.Instance.DocumentType == Shared.DocumentType.REGULAR; } }
        #endregion

        #region Constructor/destructor
        /// <summary>
		/// Creates the new storage source element object
		/// </summary>
		public StorageSourceElement()
			: this( (SectionNumberText) null,  0, false, false, false ) 
		{
			// member initialization  done later
		}

		/// <summary>
		/// Creates the new storage source element object
		/// </summary>
		public StorageSourceElement( SectionNumberText text )
			: this( text, 0, false, false, false  ) 
		{
			// member initialization  done later
		}

		/// <summary>
		/// Creates the new storage source element object
		/// </summary>
		public StorageSourceElement( SectionNumberText text,
			int currentProvDLM )
			: this( text, currentProvDLM, false, false, false ) 
		{
			// member initialization done later
		}

		/// <summary>
		/// Creates the new storage source element object
		/// </summary>
		public StorageSourceElement( SectionNumberText text,
			int currentProvDLM, 
			bool hasCapitalization )
			: this ( text, currentProvDLM, hasCapitalization, false, false  ) 
		{
			// member initialization done later
		}

		/// <summary>
		/// Creates the new storage source element object
		/// </summary>
		public StorageSourceElement( SectionNumberText text,
			int currentProvDLM, 
			bool hasCapitalization, 
			bool hasLeadingJargon )
			: this( text, currentProvDLM, hasCapitalization, 
			hasLeadingJargon, false )
		{
			// member initialization done later
		}

		/// Initial count of the lines in the multi line title
		protected int m_maxLinesInTitle = 4;
		///  <summary>Initializes the maximum number of lines in multi line title</summary> 
		protected int m_maxLinesInAEWTitle = 6;  
		/// <summary>Number of provisions searched around a special title.</summary>
		protected int m_litigationHeaders = 10;

		/// <summary>Flag to do definition section or not</summary>
		protected bool m_bNeedDefinitionSection = true;   
		/// <summary>
		/// Creates the new storage source element object
		/// </summary>
		public StorageSourceElement( SectionNumberText text,
			int currentProvDLM, 
			bool hasCapitalization, 
			bool hasLeadingJargon,
			bool hasLeadingText )
			: base(text, currentProvDLM, hasCapitalization, 
		hasLeadingJargon, hasLeadingText, NumerationType.None, true ) 
		{
			m_childListIndex = -1;
			m_lastChildListIndex = -1;
			m_firstChild = 0;
			m_currentChild = null;   
			m_sourceElementType  = SourceElementType.UNKNOWN;
			m_title = null;    
			m_label = null;

			InitConfigurableVars();
		}

		/// <summary>
		/// Copy constructor
		/// </summary>
		public StorageSourceElement( StorageSourceElement source )
		{
			CopyFrom( source );
		}   

		/// <summary>Copy helper for copy constructor. 
		/// however all springing constructors should use this member.</summary>
		public void CopyFrom( StorageSourceElement aSrc)
		{
		}
		#endregion

		/// <summary>This member is virtual member and it is used to identify and break off 
		/// table of contents provisions.</summary>
		public bool BreakOffTableOfContents( ProvisionList provList, ref int pos,
			JargonTypes jargonType )
		{
			bool bIsSubsequentPage = false;
			// Each TOC page advances pos; the loop stops when no further page exists, and the
			// result reports whether any page after the first was taken.
			while( provList.IsPagePartOfTOC( ref pos, bIsSubsequentPage, jargonType ) )
			{
				if( !provList.GotoNextOrPrevPage( ref pos, true ) )
				{
					break;
				}

				bIsSubsequentPage = true;
			}

			return bIsSubsequentPage;
		}  

		/// <summary>This method sets the member so that child list becomes index zero
		/// and sets last index to high value. This value is not used. SSE has reverse 
		/// link back to the last sibling, so it can be found even if this index is high value.
		/// </summary>
		public void SetChildListHead()
		{
			// -1 makes the first MoveNextChildList land on index 0.
			m_childListIndex = -1;
			m_lastChildListIndex = ChildCount - 1; 
		}

		/// <summary>Advances to next child list. Typically each child list is siblings 
		/// of the first element of the list. At index 0 there is a member. </summary>
		public bool MoveNextChildList()
		{
			return (++m_childListIndex <= m_lastChildListIndex);  
		}
		/// <summary>This method is used to get the label element on the provision.
		/// Label object holds information about start and end of the text which includes 
		/// number and jargon type element.</summary>
		public void MakeLabel()
		{
			if (m_sourceElementType <= SourceElementType.DOCUMENT)
			{
				return;
			}
			Provision aProv = (Provision)GetFirstDescendant(SourceElementType.PROVISION);
			if(aProv != null)
			{
				m_label = new Label();
				m_label.FillContents(this, aProv);
			}
			else
			{
				m_label = null;
			}
		}
		/// <summary>
		///  Goes up the tree until it finds an element of the given 
		/// type, returns the matching element.
		/// </summary>
		public StorageSourceElement GetAncestor(SourceElementType type)
		{
			// The search includes this element itself.
			StorageSourceElement sse = (StorageSourceElement)GetAt();
			// keep going up until we find how many levels up we were
			while (sse.SourceElementType != type)
			{
				sse = (StorageSourceElement)sse.Parent;
				// unknown parent or unknown doc => no parent of such type
				if (sse == null)
				{
					return null;
				}
			}
			return sse;
		}

		/// <summary>Returns true if the given element is this element or one of its 
		/// ancestors; continuations are followed back to their previous element.</summary>
		public bool HasAncestor(StorageSourceElement other)
		{
			// Continuations step back to their previous element, since only starting elements hang
			// from a parent.
			for (StorageSourceElement ancestor = this; ancestor != null ; 
				ancestor = ancestor.IsContinuation? ancestor.Prev : (StorageSourceElement)ancestor.Parent)
			{
				if (ancestor == other)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Returns the first sub-child source element found after the current
		/// source element; otherwise returns null.
		/// </summary>
		public StorageSourceElement GetFirstDescendant(SourceElementType type)
		{
			StorageSourceElement sse = (StorageSourceElement)GetAt();
			// keep going down until we find how many levels down we were
			while(sse != null && type != sse.SourceElementType)
			{
				// for provision we examine all attributes that could be a provision
				if (type == SourceElementType.PROVISION)
				{
					// In a provision search, a title that is itself a provision is entered in
					// place of child 0.
					MainElement titleOrContinuation = sse.Title;
					if (titleOrContinuation != null && LocationType.PROVISION == titleOrContinuation.Location.Type)
					{
						sse = (StorageSourceElement)titleOrContinuation;
						continue;
					}
				}
				sse = (StorageSourceElement)sse.GetChild(0);
			}
			return sse;
		}

		/// <summary>
		/// This methods returns levels down from first ancestor having a number.
		/// If a provision does not have a number, it  will use the prior provision
		/// </summary>
		public int GetLevelsDown()
		{
			int levelsDown = 0;
			// count levels above elements having number and start
			for (StorageSourceElement ancestor = (StorageSourceElement)Parent;
				ancestor != null ; ancestor = (StorageSourceElement)ancestor.Parent)
			{
				// Unnumbered provision ancestors are not counted; every non-provision ancestor is
				// counted.
				if (SourceElementType.PROVISION != ancestor.SourceElementType
					|| ancestor.GetContinuationRoot(true).HasNumeration != NumerationType.None )
				{
					levelsDown ++;
				}
			}
			return levelsDown;
		}

		/// <summary>
		/// Reduce the SourceElementType to an level from 0 to...
		/// </summary>
		public int GetLevel(SourceElementType type)
		{
			// traditional we have INSTRUMENTS and TOP_PROVISIONS at 0 level
			// and SUB_PROVISIONS at 1
			return (int)type - 1;
		}
		#region tree constructs

		/// <summary>
		/// This method does recursion on the source element tree
		/// using DoOnChildrenRecurs(). Also includes the continuation of 
		/// the elements by default.
		/// </summary>
		public  void DoOnChildren(SourceElementFunction nFunction, 
			params object[] parameters)
		{
			DoOnChildrenRecurs(true, false, nFunction, parameters );
		}
		#endregion
		#region Virtual members (Process members)

		/// <summary>
		/// This method does pre processing operation on document.
		/// </summary>
		public virtual void PreProcess()
		{

		}

		/// <summary>
		/// This method does main processing operation on
		/// document.
		/// </summary>
		public virtual void Process()
		{
		}

		/// <summary>
		/// This method performs second pre processing on document.
		/// </summary>
		public virtual void SecondPreProcess( SectionNumberTextList knownSecNums )
		{
		}

		/// <summary>
		/// This method does further processing on the document.
		/// </summary>
		public virtual void FurtherProcess()
		{
		}

		/// <summary> accessor for updating the instruments start.</summary>
		public virtual void UpdateInstrumentStart()
		{
		}

		/// <summary> This method checks for pseudo instrument titles.</summary>
		public virtual void CheckForPseudoInstrumentTitle()
		{
		}

		///  <summary> This method breaks provision into instruments based on criteria.</summary>
		public virtual void BreakOffChildren( ref bool bResult )
		{
			ProvisionList provList = ProvisionList;

			// perform beginning of break off children.
			// It is overriden by the derived classes to have their own initialization.
			InitialProcessing( provList );  

			// structural variables
			bool bTitles = false;
			MainElement aElTitle = null;
			int nPage = 0;
			int pos = 0;

			bool currentParseDocAsPseudoInstr = false;

			if( VALTEBEX.VELROVEX.Analyzer.Document.SourceElementType.DOCUMENT == m_sourceElementType )
			{
				CheckForPseudoInstrumentTitle();
			}

			// Each found child start splits the remaining list at pos. The child takes the tail,
			// provList then points at that tail, and the search goes on from the provision after
			// the start.
			while( FindNextChildStart( provList, ref pos, ref bTitles, out aElTitle, ref nPage ) )
			{
				// For a document, a title that belongs to a list of titles is skipped without
				// breaking off a child.
				if( VALTEBEX.VELROVEX.Analyzer.Document.SourceElementType.DOCUMENT == m_sourceElementType
					&& IsTitlePartOfListOfTitles( provList, ref pos, ref nPage ) )
					continue;  

				if( VALTEBEX.VELROVEX.Analyzer.Document.SourceElementType.DOCUMENT == m_sourceElementType )
				{
					//  A PSEUDO-TITLE is a title which the analyzer has flagged as an instrument 
					//  title, even though it may not start a true instrument.
					if( IsPseudoTitle( provList, ref pos, ref nPage ) )
					{
						continue;
					}

					//  We want to skip all pseudo-titles if the current instrument is classified
					//  as a Pseudo-instrument.
					if (IsRegularReportMode)
					{
						// Once a pseudo-instrument or document-header title is seen in regular
						// report mode, every later child start is skipped, unless it is another
						// such title.
						Provision currentProvision = provList[pos];

						if (currentProvision.IsInstrumentTitle(JargonTypes.PseudoInstrumentTitle)
							|| currentProvision.IsInstrumentTitle(JargonTypes.DocumentHeaderTitle))
							currentParseDocAsPseudoInstr = true;
						else if (currentParseDocAsPseudoInstr)
						{
							++pos;
							continue;
						}
					}
				}

                Provision aProv =  provList[pos];

				int aPosition = pos;

				ProvisionList childProvList;
				StorageSourceElement child;
				
				// if there is a break off in the middle of the provision list
				// create a new provision list and put the remaining provisions into it.
				if (aPosition != 0)
				{
					childProvList = new ProvisionList();

					provList.Split(childProvList, aPosition);

					child = MakeNewChild( childProvList, false );
				}  
				else
				{
					child = this.CurrentChildListLastSibling;
					childProvList = provList;

					if (VALTEBEX.VELROVEX.Analyzer.Document.SourceElementType.SUBINSTRUMENT == child.SourceElementType)
					{
						((SubInstrument)child).SubInstrumentType = SubInstrumentType.ARTICLES;
					}				
				}

				// insert the text earlier collected for this child
				if ( bTitles )
				{
					child.SetTitle( aProv );
				}
				else
				{
					// if the title was found before child start, use it for the child
					child.SetTitle( aElTitle );     

					if (VALTEBEX.VELROVEX.Analyzer.Document.SourceElementType.DOCUMENT == m_sourceElementType && aElTitle != null)
					{
						((Instrument)child).UseHeaderDescription = aElTitle.IsEdgarDescrTitle;
					}
				}

				// The start provision's index is looked up again because, after a split, pos
				// refers to the old list.
				pos = childProvList.IndexOf(aProv);
				bTitles = false;

				Location titleLocation = aProv.Location;
				// The bookmark is cleared before the location is copied, so the child takes only
				// the position and never the provision's bookmark.
				titleLocation.Bookmark = string.Empty;
				child.SetSSElLocation( titleLocation );
				child.Provision = aProv;

				provList = childProvList;
				++pos;
			}

            // finally construct the titles after all the children were broken off.
			StorageSourceElement sse = this.LastStartSSE;
			while (sse != null)
			{
				MainElement title = sse.Title;
				if (title != null && LocationType.PROVISION == title.Location.Type)
				{
					sse.ConcatenateTitles();					
					if (VALTEBEX.VELROVEX.Analyzer.Document.SourceElementType.INSTRUMENT == sse.SourceElementType )
					{
						((Instrument)sse).UpdateInstrumentType();
					}
					sse = sse.Next;
				}
				else
				{
					if (VALTEBEX.VELROVEX.Analyzer.Document.SourceElementType.INSTRUMENT == sse.SourceElementType )
					{
						((Instrument)sse).UpdateInstrumentType();
					}
					sse = sse.Next;
				}
			}
		}

		/// <summary>Clears all the titles by orphanizing them and adding
		/// them to the  deleted provisions list in the document.</summary>
		public void AddTitleToDeletedProvisions( ref ProvisionList delProvs )
		{
			if( ( null != Title )
				&& ( LocationType.PROVISION == this.Title.Location.Type ) )
			{
				Provision aNextProv = (Provision)((Provision)Title).GetFirstSibling();
				Provision aDelProv = (Provision)aNextProv.Next;

				while (aNextProv != null)
				{
					aNextProv.Orphanize();
					delProvs.Add( aNextProv );
					aNextProv = aDelProv;
					if (aNextProv != null)
					{
						aDelProv = (Provision)aNextProv.Next;
					}
					// The cover-page step receives the provision after the one just removed, and
					// it runs after moving on; it skips null.
					if (Configuration.Configuration.Instance.Mode == Shared.AnalyzerMode.PART1_P2_PART_II)
					{
						//will move to other provisions list

						AddCoverPageProvision (aNextProv);

					}
				}
				// change this into Provision Object manually as next step is to set title to null.
				SetTitle( null );
			}
		}

		/// <summary>Clears all the titles by orphanizing them and adding
		/// them to the analysis ignored provisions list in the document.</summary>
		public void AddTitleToAnalysisIgnoredProv()
		{
			if( null != Title && ( LocationType.PROVISION == this.Title.Location.Type ) )
			{
				Provision aNextProv = (Provision)((Provision)Title).GetFirstSibling();
				Provision aDelProv = (Provision)aNextProv.Next;

				while (aNextProv != null)
				{
					aNextProv.Orphanize();
					// Each title provision is added before moving on to the next one.
					Document.AnalysisIgnoredProvs.Add( aNextProv );
					aNextProv = aDelProv;
					if (aNextProv != null)
					{
						aDelProv = (Provision)aNextProv.Next;
					}
				}
				// change this into Provision Object manually as next step is to set title to null.
				SetTitle( null );
			}
		}

		/// <summary> Methods adds provision to cover page provision vector</summary>
		public void AddCoverPageProvision( Provision provision )
		{
			if ( null != provision )
			{
				Document.CoverPageProvisions.Add( provision );
			}
		}

		/// <summary> resets the first child to null.</summary>
		public void ResetFirstChild()
		{
			m_firstChild = 0;
		}

		/// <summary> overriden setTitle method.. </summary>
		public virtual void SetTitle( MainElement aTitle )
		{
			m_title = aTitle;
			if ( null != aTitle && LocationType.PROVISION == aTitle.Location.Type )
			{
				HasNumeration       = ((Provision)aTitle).HasNumeration;
				NodeText            = ((Provision)aTitle).NodeText;
				HasCaps             = ((Provision)aTitle).HasCaps;
				HasLeadingJargon    = ((Provision)aTitle).HasLeadingJargon;
				DistanceLeftMargin  = ((Provision)aTitle).DistanceLeftMargin;
				HasLeadingText      = ((Provision)aTitle).HasLeadingText;
			}
			else
			{
				HasNumeration = NumerationType.None;
				NodeText	  = null;
				HasCaps       = false;
				HasLeadingJargon = false;
				DistanceLeftMargin = 0;
				HasLeadingText     = false;
			}
		}

		/// <summary> This method must be overriden if the child class does not get a title </summary>
		public virtual void RepairStructure( ref bool bResult )
		{
			// all classes should override this member.
		}

		/// <summary> This is the virtual member that gets overridden by the base class.
		/// The base class has no location specific to initialize.</summary>
		public virtual void  FlagIncompletions()
		{
		}

		/// <summary> This member is virtual member to verify the defined terms.  The capitalized definited
		/// terms will be verified using this method.</summary>
		public virtual void LookForDTInstance( SourceElement source, 
			DefinedTermList dtList, Instrument sourceInstr  )
		{
			// do nothing .. let derived should nothg
		}
		/// <summary> This methods will find a lowercase defined term, 
		/// this is useful for instruments that don't capitalize the defined terms
		/// within the initial quotation marks. Therefore, that defined term will not
		/// be put in as  a defined term. This method will look for those members and put them into the
		/// defined term vector.  Each element in the list will be instrument.  The sources
		/// will be updated accordingly based on the element in the list.
		/// </summary>
		public virtual void MatchNonCappedDTs(ref ElementList list,
			SourceElementList sourceList )
		{
			// do nothing .. let derived should nothg
		}
		/// <summary>  This methods bunch the sources in internet filings in their equivalent instruments, it does the following : 
		/// Looks for the appropriate defined terms, see member LookForDTInstance () for details
		///  Splits the source element based on the elements found.  See member SplitSSE ()</summary>
		public virtual void SplitSource( SourceElement aSource, 
			DefinedTermList aDTlist )
		{
			// do nothing .. let derived should nothg
		}

		/// <summary> overriden member of SSE to find the global deifinition
		/// reference. </summary>
		public  virtual  bool FindGDR(Instrument aInstrum)
		{
			return false;
		}

		/// <summary> This methods constructs new child based on 
		/// the new pro list parameter being passed..</summary>
		public virtual StorageSourceElement MakeNewChild(ProvisionList provList, bool bSetFirst)
		{
			StorageSourceElement sse = ConstructNewChild(provList);

			// The first child is added to the tree as child 0; later children are only linked by
			// Next from the current child, so one child list holds them all.
			if( 0 > m_childListIndex )
			{
				AddChild(sse);
				++m_childListIndex;
				++m_lastChildListIndex;
			}
			else
			{
				m_currentChild.SetNext( sse );
			}
			if (bSetFirst)
			{
				// GetPosition is taken as the sibling index that LastStartSSE and
				// DoOnChildrenRecurs later read through m_firstChild.
				m_firstChild = sse.GetPosition();
			}
			m_currentChild = sse;
			return sse;
		}

		/// <summary>
		///  constructor of each derived  class  should overide this member
		/// and provide their constructors
		/// </summary>
		public virtual StorageSourceElement ConstructNewChild(ProvisionList provList )
		{
			return null;
		}

		/// <summary>
		/// Method checks if the current position is the first child of the instrument.
		/// The member can be overriden by the base class.
		/// </summary>
		public virtual bool FindNextChildStart( ProvisionList provList, 
			ref int pos, ref bool bIsTitle,  out MainElement aElTitle, ref int nPage)
		{
			aElTitle = null;
			while( pos < provList.Count )  
			{
				Provision aProv = provList [pos];

				if( IsNewChild( aProv, ref bIsTitle ) )
				{
					// If we find a table provision, advance to next prov.
					if (aProv.IsTableProvision)
					{
						pos++;
						continue;
					}
					else if (aProv.IsMainNumeration && aProv.NodeText.RationalValue <= 1.0)
					{
						// We have a unique form with a subinstrument title with a subinstrument starting hierarchy
						// paradigm starting with a 1.  The subinstrument title starts first.
						//
						// If we encounter a situation where we find a 1 preceded by a subinstrument
						// what we need to do is throw away both the title and the 1.
						if (System.Math.Abs(aProv.NodeText.RationalValue) > 1)
        				{
            				while (aProv.IsMainNumeration)
							{
								++pos;
								if (pos >= provList.Count)
								// we broke off some numerals but they are, by definition, all bogus
								// we need to help our caller recognize that there are no more provisions
								{
									return false;
								}
								aProv = provList[pos];
							}
							return true;
        				}
        				else // Absolute value of NodeText.RationalValue <= 1 
        				{
							// At pos 0 the index becomes -1; this depends on how the ProvisionList
							// indexer handles -1.
							int prevPos = pos - 1;
							aProv = provList[prevPos];
							if (aProv == null)
							{
								return true;
							}
							// if the previous one is not a leading member type - keep on to start subinstrument
							if (aProv.GetWordCount() <= 2
    							&& aProv.JargonList.FindJargonType(JargonTypes.LeadingText) != null)
							// clean up garbage the the numerals and LeadingText that precedes them
							{
								aProv = provList[pos];
								// The walk skips numerals and short lines of up to two words with
								// leading text. It stops at the end of provList.
								while (aProv.IsMainNumeration
    								|| (aProv.JargonList.FindJargonType(JargonTypes.LeadingText) != null
    									&& aProv.GetWordCount() <= 2))
								// for definition of two words and consider unlimitted number of spaces
								// between them
								// if the first condition is ok, than the second one will be checked
								{
									++pos;
									if (pos >= provList.Count)
									{
										return false;
									}
									aProv = provList[pos];
								}
								return true;
							}
        				}
						return true;
					}
					else  // we have a non-table non-leading-member title (an SSE)
					{
						return true;
					}
				}
				else // only common code is else increment prov
				{
					++pos;
					continue;
				}
			}
			// The article fallbacks are tried only for instruments, and only after the scan
			// reached the end without finding a start.
			if( SourceElementType.INSTRUMENT == m_sourceElementType && 
				StartsArticlesAfterLastRecital( provList, ref pos )  )
			{
				return true;
			}
			else if( SourceElementType.INSTRUMENT == m_sourceElementType && 
				StartsArticlesLastResort( provList, ref pos )  )
			{
				return true;
			}
			// search failed
			return false;
		}

		/// <summary>  This method is used to flag new child provisions.
		/// Child can be instrument or provisions based on what is the type of source element.</summary>
		public virtual bool IsNewChild(Provision prov, ref bool bIsTitle)
		{
			return false;
		}

		/// <summary> This member gets called before processing starts on break off.</summary>
		public virtual void InitialProcessing( ProvisionList provList )
		{
		}
		#endregion
		#region list stuff, member  that adds sources of type to list

		/// <summary>Adds all source of a specific type to a source source list</summary>
		public virtual void AddToList(ElementList list, SourceElementType type, LocationType locType)
		{
			AddToList(list, type, locType, false);
		}

		/// <summary>Adds all source of a specific type to a source source list</summary>
		public virtual void AddToList(ElementList list, SourceElementType type)
		{
			AddToList(list, type, LocationType.NULL, false);
		}

		/// <summary>Adds all source of a specific type to a source source list</summary>
		public virtual void AddToList(ElementList list, SourceElementType type, LocationType locType, bool bShowAncestors)
		{
			DoOnChildren (SourceElementFunction.ADD_TO_LIST, list, type, locType, bShowAncestors );
		}

		/// <summary>This method is used for finding provisions used to calculate definition 
		/// referenced. It does a recursive search for the 
		/// definitions section and stops on the first definition 
		/// section encountered.</summary>
		public virtual StorageSourceElement FindDefinitionSection( bool bCheckPostSiblings )
		{
			for( int i = 0; i < ChildCount; ++i )
			{
				StorageSourceElement defSec = ((StorageSourceElement)GetChild(i)).FindDefinitionSection( true );
				if (defSec != null)
				{
					return defSec;
				}
			}
			// Siblings are searched only from the first call level and never for instruments; the
			// recursive calls pass false, so siblings of siblings are not searched again.
			if (bCheckPostSiblings && ( !( this is Instrument ) ))
			{
				for ( StorageSourceElement sibling = Next; sibling != null; sibling = sibling.Next)
				{
					StorageSourceElement defSec = sibling.FindDefinitionSection( false );
					if (defSec != null)
					{
						return defSec;
					}
				}
			}
			return null;
		}

		/// <summary>AddElementToList implementaion is provided by the base SSE 
		/// If more functionality is needed from base class it should be overriden 
		/// in the derived classes.
		/// </summary>
		public virtual void AddElementsToList(ElementList list, SourceElementType type, LocationType locType, bool bShowAncestors)
		{
			if( type >= m_sourceElementType )
			{
				// second condition handles the case for bIncludeAncestor
				if( ( type != SourceElementType.PROVISION
					&& type != SourceElementType.SUBPROVISION )
					|| ( (LocationType.NULL == locType) && bShowAncestors ) )
				{
					list.Add(this);
				}
			}
		}

		/// <summary> This member is used to set the definition section.
		/// For instuments it is definition section and for provisions it 
		/// is the provision which holds the quoted term. </summary>
		public StorageSourceElement SetDefinitionSection()
		{
			if( !m_bNeedDefinitionSection )
			{
				return null;
			}
			StorageSourceElement defSec = FindDefinitionSection(true);
			if (defSec != null)
			{
				defSec.DoOnChildren(SourceElementFunction.SET_DEF_SEC);
				// since entire provision is in definition section, all the siblings 
				// are also in the def section.
				if (defSec.SourceElementType == SourceElementType.PROVISION
					&& defSec.SourceElementType == SourceElementType.DOCUMENT )
				{
					for (StorageSourceElement aSibling = defSec.Next; aSibling != null; aSibling = aSibling.Next)
					{
						((Provision)aSibling).IsInDefinitionSection = true;
					}
				}
				// provision does not have body element concept. So everything is set as part of definition section.
				if (defSec.SourceElementType >= SourceElementType.PROVISION)
				{
					((Provision)defSec).IsParentDefSection = true;
					((Provision)defSec).IsInDefinitionSection = false;
				}
			}
			return defSec	;
		}

		/// <summary>This member concatenates the titles in the
		///  specific instrument and makes them part of the instrument.</summary>
		public virtual void ConcatenateTitles()
		{
			
			ProvisionList aProvList = ProvisionList;

            bool concatenateTitles = true;

            if (SourceElementType.INSTRUMENT == m_sourceElementType)
            {
                if (((Instrument)this).InstrumentType == InstrumentType.LETTER
                        || ((Instrument)this).InstrumentType == InstrumentType.MEMO)
                {
                    concatenateTitles = false;
                }
            }
            if (concatenateTitles)
            {
                ResetTitleConcatenationVars();

                Provision title = aProvList.Head;
                Provision theTitle = (Provision)Title;
                if (theTitle != null)
                {
                    m_isAttachmentLabel = theTitle.IsAttachmentLabel; // Attachment label
                }
                // An index of -1 for a title outside this list would make the backward and forward
                // passes start from the list boundary.
                m_titlePos = aProvList.IndexOf(theTitle);
                m_firstTitleLinePos = m_titlePos;
                ConcatenateTitleBackward();
                m_lastContentBearingProv = aProvList[m_titlePos];

                ConcatenateTitleForward();

				// An attachment label may span up to m_maxLinesInAEWTitle content-bearing lines
				// before the m_maxLinesInTitle limit applies; for example, with limits 4 and 6, an
				// attachment label with 5 content lines is kept whole, while one with 7 falls
				// under the normal restriction.
				bool isAttachmentLabelCond1 =  m_isAttachmentLabel && !(m_contentBearingProvs > m_maxLinesInAEWTitle);

                // Restrict concatenation

				if ((m_contentBearingProvs > m_maxLinesInTitle) && !isAttachmentLabelCond1)
                {
                    // If the title start moved backward and the limit is exceeded, the element
                    // drops its title entirely rather than keeping a partial one.
                    if (m_firstTitleLinePos != m_titlePos) // Max exceeded in Backward
                    {
                        Title = null;
                        return;
                    }
                    else if (m_concatenateSectionTitle) // Multipart Schedule
                    {
                        m_followingCounter = m_partProvPos;
                        m_lastContentBearingProv = m_partJargonProv;
                    }
                    else if (m_precedingCounter == 0 && title != null
                        && title.PrecedInstrumentTitle && m_followingCounter > m_maxLinesInTitle)
                    {
                        // When nothing preceded the title and the head provision precedes an
                        // instrument title, only the single following line is kept.
                        m_followingCounter = m_contentBearingProvs = 1;
                    }
                    else // Max exceeded in Forward
                    {
                        // Zeroing both counters makes ConcatenateTitle join no further lines, so
                        // the title stays a single provision.
                        m_precedingCounter = 0;
                        m_followingCounter = 0;
                    }
                }

                // Finaly concatenate lines

                ConcatenateTitle(theTitle);

                // Check for complex securities

                if (SourceElementType.INSTRUMENT == m_sourceElementType)
                {
                    ((Instrument)this).TitleContainsAewJargon = false;
                    // The walk follows the continuation chain from the concatenated title, so
                    // every joined line is searched for the jargon, not only the first.
                    for (Provision prov = (Provision)Title; prov != null; prov = (Provision)prov.GetNextContinuation())
                    {
                        if (prov.JargonList.ContainsJargonType(JargonTypes.AewTtlJrgn))
                        {
                            ((Instrument)this).TitleContainsAewJargon = true;
                            break;
                        }
                    }
                }
			}
		}
		#endregion
			
	#region bookmark methods

		/// <summary>Function to insert bookmarks</summary>
		public override void InsertBookmarks()
		{
			// for all types of nodes if the node has label. we need to
			// suppress attributes for the nodes.
			if (Label != null)
			{
				Label.InsertBookmarks();
			}
			// for provisions we only need to suppress continuation element
			// not the title for others we have to make sure that we don't
			// suppress whole subtree but just the StorageSourceElementTitle
			// element to skip adding contents to table of contents

            bool containsCaps = false;
            Element title = Title; // member-local title is swapped with the provision sub-title in this SSE
			if(SourceElementType < SourceElementType.PROVISION)
			{
				if ( title != null )
				{
					Provision aProv = title.Provision;
					if (aProv != null)
					{
						Element aProvisionWordElement = aProv.LastProvisionWord;
						if(aProvisionWordElement == null)
						{
							// aProv has not been lazy loaded yet, but we want our last provision word element
							aProv.CreateLastProvisionWordElement();
							aProvisionWordElement = aProv.LastProvisionWord;
							if(aProvisionWordElement != null)
							{
								aProvisionWordElement.InsertBookmarks ();
							}
						}

						// A lone attachment label, with no continuation and no next sibling,
						// bookmarks the last word of the first subinstrument's head provision
						// instead.
						if (aProv.IsAttachmentLabel && (aProv.GetNextContinuation() == null) && (aProv.Next == null))
						{
							InsertLastProvsionWordForAttachedTitleLable (aProv);
						}
					}
				}
			}
			else
			{
                containsCaps = true;
                title = ((Provision)this).SubTitle;

				if (title != null)
				{
					Provision aProv = title.Provision;
					if (aProv != null)
					{
						Element aProvisionWordElement = aProv.LastProvisionWord;
						if(aProvisionWordElement == null)
						{
							// aProv has not been lazy loaded yet, but we want our last provision word element
							aProv.CreateLastProvisionWordElement();
							aProvisionWordElement = aProv.LastProvisionWord;
							if(aProvisionWordElement != null)
							{
								aProvisionWordElement.InsertBookmarks();
							}
						}

					}
				}
			}
			if (title != null)
			{

				// CAPS titles are hidden only at provision level, and JARGON titles only above it.
				// That stops them being listed twice in the table of contents.
				if ((title.Location.Type == LocationType.CAPS)
					&& containsCaps)
				{		
					title.Location.Type = LocationType.UNKNOWN_ELEMENT;
				}
				else if ((title.Location.Type == LocationType.JARGON)
					&& !containsCaps)
				{
					title.Location.Type = LocationType.UNKNOWN_ELEMENT;
				}
                else if (title.Location.Type == LocationType.PROVISION && !containsCaps)
                {
                    // For a provision title above provision level, the bookmark goes on the last
                    // word of the title's last sibling, created if needed. title is then replaced
                    // by that element, which can be null.
                    Provision firstProvision = (Provision)((Provision)title).GetLastSibling();
                    
					// If the analyzer was unable to find a last provision word during document processesing
					// at this point, when we need the last word element in the last sibling or attached title
					// to insert bookmarks, we now need to signal the last provision word element to to sniff
					// and locate the end of the last word whch is in a sibling provision.
					
					 firstProvision.CreateLastProvisionWordElement();
                    title = firstProvision.LastProvisionWord;
                }  

				if (title != null)
				{
					title.InsertBookmarks ();
				}

			}

		}

		/// <summary>Inserts provision bookmarks in the last sibling</summary>
		private void InsertLastProvsionWordForAttachedTitleLable( 
			Provision titleProv )
		{
			SubInstrument aSubInstr = (SubInstrument)GetChild( 0 );
			if(aSubInstr == null)
			{
				return;
			}
			ProvisionList aProvList = aSubInstr.ProvisionList;
			if(aProvList.Count > 0 )
			{
				Provision aProv = aProvList.Head;
				if(aProv != null)
				{
					aProv.CreateLastProvisionWordElement();
					Element aProvElement = aProv.LastProvisionWord;
					if(aProvElement != null)
					{
						aProvElement.InsertBookmarks();
					}
				}
			}

		}
			#endregion

		/// <summary>As the all the SSE are derived from elements, hence they 
		/// have flags, so this method allows member to set the flags.
		/// The derived classes should call this member to set the error flags
		/// in their vectors. String error is not implemented for this member
		/// </summary>
		public override void SetErrorFlag(Flag flag)
		{
			Location.ErrorFlag = flag;
			if (m_label != null)
			{
				m_label.SetErrorFlag( flag );
			}
		}

		/// <summary>This method clears the errors member.</summary>
        public override void ClearErrorFlag()
		{
			if (m_label != null)
			{
				m_label.ClearErrorFlag();
			}
			base.ClearErrorFlag();
		}

		/// <summary> This methods performs clean up for all the 
		/// structure initializations performed in the application.
		/// This method does the clean up empty sections.
		/// </summary>
		public virtual void  PostProcessing(){}

		/// <summary>This method does Create member for all the provisions.
		/// Some provisions by default don't have instrument cover. This member
		/// creates appropriate documentAttributes for the provision and the
		/// instrument.</summary>
		public virtual void MakeDocumentAttributes( MainElementList mainAttList ){}

		/// <summary>This method returns whether each storage source elemnet contains 
		/// the jargon type specfied or not.</summary>
        public override bool ContainsWordCode(uint code)
		{
			UIntArray OriginalDisplayJargons = new UIntArray();

			// @ Fix .. as label is never a child..
			if (m_label != null)
			{
				m_label.GetOriginalWordCodes(ref OriginalDisplayJargons);
			}
			else
			{
				GetOriginalWordCodes(ref OriginalDisplayJargons);
			}

			if ( OriginalDisplayJargons.Contains( code ))
			{
				return true;
			}

			return false;
		}

#region member data.

		/// <summary>Checks for pseuo title string.</summary>
		public virtual bool IsPseudoTitle(ProvisionList provList, ref int pos, ref int nPage )
		{
			return false;
		}
#endregion
		#region provision element specific method (specific to provisions)

		/// <summary> Gets the element text specific to storage source element.
		/// this serves a purpose in Storage source element member.
		/// </summary>
		public override void GetElementText( out string s )
		{
			s = string.Empty;

			if (IsAlien)
			{
				base.GetElementText (out  s);
			}
			else if(m_label == null)
			{
				s = GetElementText();
			}
			else
			{
				switch ( SourceElementType )
				{
					case SourceElementType.SUBINSTRUMENT: // subinstrument provided with test 2f_positivetest
						s = ToString();
						break;
					case SourceElementType.INSTRUMENT:
						Format( out s );
						break;
					case SourceElementType.PROVISION :
					case SourceElementType.SUBPROVISION :
					{
						Provision thisProvision = (Provision)this;
						// fill the definition section in the element list
						if( ((Provision)this).IsParentDefSection )
						{
							StorageSourceElement ssesParent = this;
							// cast seems to be safe as next member will be provision
							// and if this is true provisions next element must be 
							// a provision.
							if( null != ssesParent )
							{
								for (StorageSourceElement child = ssesParent.CurrentChildListHead;
									child != null; child = child.Next)
								{
									bool bIsChildNotCoverpage = true;
                                    if (Configuration.Configuration.Instance.Mode == Shared.AnalyzerMode.PART1_P2_PART_II 
										|| Configuration.Configuration.Instance.Mode == Shared.AnalyzerMode.Part2_ADKG_Nonverified)
									{
										bIsChildNotCoverpage = child.Provision.CanBeChildOf( thisProvision );
									}
									if( ((Provision)child).IsMainNumeration 
										&& bIsChildNotCoverpage
										&& child.SourceElementType >= SourceElementType.PROVISION )
									{
										((Provision)child).IsInDefinitionSection = false;
									}
                                    try
                                    {
                                        bool bAlreadySetDefProvFlag = false;
                                        if (bIsChildNotCoverpage)
                                        {
                                            if (child.Provision.IsNumbered && thisProvision.IsNumbered)
                                            {
                                                if (thisProvision.JargonList.ContainsJargonType(JargonTypes.ClauseBase))
                                                {
                                                    if (((Provision)child).Definitions.Count > 0 || ((Provision)child).JargonList.ContainsJargonType(JargonTypes.DefinitionCode) ||
                                                            ((Provision)child).JargonList.ContainsJargonType(JargonTypes.DefinitionSectionCode))
                                                        bAlreadySetDefProvFlag = true;
                                                }
                                                if (((Provision)child).IsMainNumeration && bAlreadySetDefProvFlag
                                                        && child.SourceElementType >= SourceElementType.PROVISION)
                                                {
                                                    ((Provision)child).IsInDefinitionSection = true;
                                                }
                                            }
                                        }
                                    }
                                    catch
                                    {

                                    }
								}
							}
						}
						// definition section are handled in the document XML

                        if (!thisProvision.IsInDefinitionSection)
                        {
                            if (thisProvision.ProvisionType != ProvisionType.NOTICE
                                || thisProvision.IsValidNoticesSubClause())
                            {
                                if (m_isTOCAllLevels )
                                {
                                    s = ((Provision)this).Format(true, true);
                                }
                                else
                                {
                                    s = ((Provision)this).Format(true, false);
                                }
                            }
                        }
					}
						break;
				}
			}
		}

		/// <summary> Assigns the format member </summary>
		public void Format( out string text )
		{
			Format(true, out text);
		}

		/// <summary>Format member formats the provision and instruments based on the
		/// sectionno and the titles. Format is used for storing titles in database and 
		/// not based on </summary>
		public void Format( bool getLabelText, out string text )
		{
			text = string.Empty;
			// Elements nested more than MAX_INDENT_LEVEL (5) levels below the numbered ancestors
			// get an empty string and no header lookup.
			if ( GetLevelsDown() > MAX_INDENT_LEVEL )
			{
				// don't Format string beyond max indent level in any case
				return;
			}
			bool gotEntireProvisionText = false;

			MainElement title;

			if ( (int)SourceElementType < (int)SourceElementType.PROVISION )
			{
				title = Title;
			}
			else
			{
                title = this; // Storage source Element can be it's own title
			}

			if ( null != title )
			{
				text = GetTitleText(title, ref gotEntireProvisionText);
			}
			else if (getLabelText)
			{
				// typically the sections which takes the label text instead of provision texts
				// use this member. eg: 'Article VII means..' etc. In any case 'text' is overwritten
				// with 'labelText' if there is a label jargon.
				Jargon labelJargon = Label.Jargon;
				if ( null != labelJargon )
				{
					labelJargon.GetElementText( out text );
				}
				text +=  GetWholeSecNumText();
			}

			if (string.IsNullOrEmpty( text ))
			{
				EdgarDocumentHeaderList lst = DocumentRoot.Document.EdgarDocHeaderList;
				int paragraph = Location.Start.OffsetParagraph;
				// look one paragraph before and after the element.
				int minParagraph = paragraph - 1;
				int maxParagraph = paragraph + 1; 
				foreach (EdgarDocumentHeader edh in lst)
				{
					int edhParagraph = edh.Paragraph;
					if (edhParagraph >= minParagraph && edhParagraph <= maxParagraph)
					{
						text = edh.Description;
						if (!string.IsNullOrEmpty( text ))
						{
							// take the first type and exit
							break;
						}
						// else get type now
						text = edh.Type;
						break;
					}
				}
			}

			// COVER Page unstructured title
            if (SourceElementType.INSTRUMENT == this.SourceElementType 
				&& gotEntireProvisionText 
				&& title != null
				&& title.Location.Type == LocationType.PROVISION
				)
			{
				Provision currProvision = (Provision)title;
				if ( currProvision.IsAttachmentLabel && ( currProvision.GetNextContinuation() == null) 
					&& (currProvision.Next == null) )
				{
					((Instrument)this).AddTextToAttachmentLabel( ref   text ) ;
				}
			}
           
            // A cover page title text, when set, overrides everything built above.
            if (SourceElementType.INSTRUMENT == this.SourceElementType 
				&& !string.IsNullOrEmpty (((Instrument)this).CoverPageTitleText) )
            {
                text = ((Instrument)this).CoverPageTitleText;
            }
            if (SourceElementType.INSTRUMENT == this.SourceElementType )
            {
                // For some cases, header title starts with '-' and we need to cut it off     
                text = text.TrimStart( new char[] { '-' } );				
            }
            StringBuilder aTempTextBuilder = new StringBuilder(text);
			// Every '|' in the result is replaced by '§'.
			aTempTextBuilder.Replace('|', '§' );
            text = aTempTextBuilder.ToString();
		}
		#endregion
		#region protected members
		/// <summary> This virtual member is overriden
		/// in the base class to handle clearing of their 
		/// own local vectors/structures.
		/// </summary>
		protected virtual void ClearIntermediateLists()
		{
			return;
		}

		/// <summary>This method does recursion on the source element tree
		/// typically implemented in the instrument and provision.</summary>
		protected virtual bool FindElementAtLocationString(string locString,
			LocationType LocType,
			ref Element aElement)
		{
			return true;
		}

		/// <summary> This method finds a string identifier in the tree.
		/// string is an encapsulated text.</summary>
		protected virtual bool FindDTWithTextRecurs( string sText, 
			ref Element aElement )
		{
			// default behavior to have terms ONLY in the provision and CapTerms
			return false;
		}
		#endregion

		/// <summary> This is a virtual function which has different 
		/// implementation based on the level of structure of the 
		/// instrument. </summary>
		protected virtual bool IsTitlePartOfListOfTitles( ProvisionList provList, 
			ref int pos, ref int nPage )
		{
			return false;
		}
		/// <summary>This method is used for identifying the articles within a structure.</summary>
		protected virtual bool StartsArticlesAfterLastRecital( 
			ProvisionList provList, ref int pos)
		{
			return false;
		}
		/// <summary>This is the last chance method for the articles.</summary>
		protected virtual bool StartsArticlesLastResort( 
			ProvisionList provList, ref int pos)
		{
			return false;
		}
		#region private methods

		/// <summary>This string initializes the configurable vars.</summary>
		private void  InitConfigurableVars()
		{   
			Configuration.Configuration config = Configuration.Configuration.Instance;

			m_maxLinesInTitle			= config.TitleConcatenation_MaxConcatProvTitles;
			m_maxLinesInAEWTitle		= config.TitleConcatenation_MaxConcatProvAEWTitles;
			m_bUKMultiPartScheduleStyle = config.TitleConcatenation_UKMultyPartScheduleStyle;		
			m_bNeedDefinitionSection	= config.DefinitionIdentification_DefinitionSection;									
			m_isTOCAllLevels			= config.DataAccess_TOCShowAllLevels; 
			m_litigationHeaders			= config.UnpairedPunctuation_LitHeaders;
		}

		/// <summary> This method updates the numeration information.</summary> 
		private void UpdateNumerationInformation()
		{
			if( null != m_title && LocationType.PROVISION == m_title.Location.Type )
			{
				HasNumeration       = ((Provision)m_title).HasNumeration;
				NodeText            = ((Provision)m_title).NodeText;
				HasCaps             = ((Provision)m_title).HasCaps;
				HasLeadingJargon    = ((Provision)m_title).HasLeadingJargon;
				DistanceLeftMargin  = ((Provision)m_title).DistanceLeftMargin;
				HasLeadingText      = ((Provision)m_title).HasLeadingText;
			}
			else
			{
				HasNumeration = NumerationType.None;
				NodeText	  = null;
				HasCaps       = false;
				HasLeadingJargon = false;
				DistanceLeftMargin = 0;
				HasLeadingText     = false;
			}
		}

		/// <summary>This member is used to position the instruments
		/// locations as collected.</summary>
		private void SetSSElLocation(Location srcLocation)
		{
			Location.CopyFrom(srcLocation);
			Location.Type = LocationType;
		}

		/// <summary>For performing the labelling. first level
		/// would be 0 and second level would be 1 and so on.</summary>
		private void CollectLabels( System.Collections.ArrayList aDifLevels )
		{
		}

		/// <summary> This method does recursion on the source element tree
		/// using DoOnChildrenRecurs(). 
		/// Actual recursion is performed using DoOnChildrenRecurs().
		/// </summary>
		private bool DoOnChildrenRecurs(
			bool bDoContinuation,
			bool bDoSiblings,
			SourceElementFunction nFunction, 
			params object[] parameters)
		{
			// A true result from DoFunction stops the walk; the search cases use this to return
			// the first match.
			if (DoFunction(nFunction, parameters))
			{
				return true;
			}

			int count = ChildCount - 1;
			int firstChild = 0;

			// First bool is for searching the continuing chain. This is used if you
			// want to use "Do on Children" for putting continuation items in a file
			// or for any other purpose.

			if (bDoContinuation == true)
			{
				firstChild = m_firstChild;
			}

			// Second bool is for searching siblings. An instrument has a next sibling
			// which is an instrument also. But we do not want to call the function
			// when looping through all an instrument's children. 

			for (int i = 0; i <= count; i++)
			{
				StorageSourceElement child;

				// A nonzero m_firstChild makes each child list start at that sibling index instead
				// of its head.
				if(firstChild != 0)
				{
					child = (StorageSourceElement)Children[i];
					child = (StorageSourceElement)child.GetSiblingAt(firstChild);
				}
				else
				{
					child = (StorageSourceElement)GetChild(i);
				}

				// A missing sibling at that index ends the whole walk, reported the same way as a
				// found result.
				if(child == null)
					return true;

				if (child.DoOnChildrenRecurs(false, true, nFunction, parameters))
				{
					return true;
				}
			}

			// With continuation only, just the following continuation siblings are visited; the
			// first numbered sibling ends the loop.
			if (bDoSiblings | bDoContinuation)
			{
				// do this element's next sibling
				for (StorageSourceElement sibling = Next; sibling != null; sibling = sibling.Next)
				{
					if(bDoSiblings == false && sibling.IsContinuation == false)
					{
						break;
					}

					if (sibling.DoOnChildrenRecurs(false, false, nFunction, parameters))
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary> This is the implementation of source element function 
		/// called by the DoOnChildrenRecurs(...). </summary>
		private bool DoFunction(SourceElementFunction nFunction, params object[] parameters)
		{
			bool bResult = false;
			switch (nFunction)
			{
				case SourceElementFunction.ADD_TO_LIST:
					ElementList aListL = (ElementList)parameters[0];
					SourceElementType aTypeL = (SourceElementType)parameters[1];
					LocationType nLocTypeL = (LocationType)parameters[2];
					bool bShowAncestorsL = (bool)parameters[3];

					AddElementsToList(aListL, aTypeL, nLocTypeL, bShowAncestorsL);                
					break;

				case SourceElementFunction.BOOKMARK:
					InsertBookmarks();

					// for provisions the dates also need bookmarks on the last provision word.

					if (VALTEBEX.VELROVEX.Analyzer.Document.SourceElementType.PROVISION == m_sourceElementType)
					{
						((Provision)this).InsertProvisionBookmarks();

						if (((Provision)this).Dates.Count > 0 )
						{
							Element lastWordElement = ((Provision)this).LastProvisionWord;

							if(lastWordElement == null)
							{
								// aProv has not been lazy loaded yet, but we want our last provision word element
								((Provision)this).CreateLastProvisionWordElement();
								lastWordElement = ((Provision)this).LastProvisionWord;

								if(lastWordElement != null)
								{
									lastWordElement.InsertBookmarks ();
								}
							}
						}

					}
					else if (VALTEBEX.VELROVEX.Analyzer.Document.SourceElementType.INSTRUMENT == m_sourceElementType)
					{
						((Instrument)this).InsertTableProvisionBookMark ();

						((Instrument)this).PartyInstrumentAttributesInCurrentInstr.InsertBookmarks ();

						foreach( Element ele in ((Instrument)this).PartyInstrumentAttributesInCurrentInstr )
						{
							((MainElement)ele).AliasedNames.InsertBookmarks ();
						}
						if(((Instrument)this).TitleDate != null)
						{
							((Instrument)this).InsertTableProvisionBookMark ();
						}
						
						if (((Instrument)this).TitleDate != null)
						{
							((Instrument)this).TitleDate.InsertBookmarks ();
						}

						if (((Instrument)this).SignatureBlockList.Count > 0)
						{
                            new BookmarkParagraph();
							foreach (ElementList aPartyNameList in ((Instrument)this).SignatureBlockList)
							{
								if (aPartyNameList != null)
								{
									if (aPartyNameList.PartiesListForSignature != null)
										aPartyNameList.PartiesListForSignature.InsertBookmarks();
									else
										aPartyNameList.PartiesListForSignature = new ElementList ();
								}
							}
						}
					}

					break;

				case SourceElementFunction.BREAK_OFF_CHILDREN:
					if (m_sourceElementType <= SourceElementType.INSTRUMENT )
					{
						// The result flag is passed in a one-element array, because a params
						// object array cannot carry a ref bool back to the caller.
						bool[] array = (bool[])parameters[0];
						bool b = array[0];
						BreakOffChildren( ref b );
						array[0] = b;
					}
					break;

				case SourceElementFunction.CLEAR_INTERMEDIATE_LISTS:
					if ( VALTEBEX.VELROVEX.Analyzer.Document.SourceElementType.PROVISION == m_sourceElementType 
						|| VALTEBEX.VELROVEX.Analyzer.Document.SourceElementType.DOCUMENT == m_sourceElementType  )
					{
						ClearIntermediateLists();
					}
					break;

				case SourceElementFunction.COLLECT_LABELS_BY_LEVEL:
				{
					var labelsByLevel = (System.Collections.ArrayList)parameters[0];
					CollectLabels( labelsByLevel );
                }
                    break;

				case SourceElementFunction.FIND_AT_LOC_STRING:
				{
                    LocationType aLocType = (LocationType)parameters[0];
					Element aE = (Element)parameters[1];
					string s2 = (string)parameters[2];
					bResult = FindElementAtLocationString( s2, aLocType, ref aE );
					parameters[1] = aE;
				}
                    break;

				case SourceElementFunction.FIND_DT_WITH_TEXT:
				{
					string sT = (string)parameters[0];
					Element aElement = (Element)parameters[1];
					bResult = FindDTWithTextRecurs( sT, ref aElement);
					parameters[1] = aElement;
				}
                    break;

                case SourceElementFunction.FIND_GDR:
				{
					Instrument aInstr = (Instrument)parameters[0];
					bResult = FindGDR( aInstr );
				}
                    break;

				case SourceElementFunction.FLAG_INCOMPLETIONS:
					FlagIncompletions();
					break;

				case SourceElementFunction.GET_DEF_SEC:
					if ( VALTEBEX.VELROVEX.Analyzer.Document.SourceElementType.PROVISION == m_sourceElementType 
						&& ((Provision)this).IsInDefinitionSection )
					{
						var list = (List<StorageSourceElement>)parameters[0];
						list.Add((StorageSourceElement)this );
						bResult = true;
					}
					break;

				case SourceElementFunction.LOOK_FOR:
                {
                    var source = (SourceElement)parameters[0];
                    var dtList = (DefinedTermList)parameters[1];
                    var sourceInstr = (Instrument)parameters[2];

					LookForDTInstance(source, dtList, sourceInstr);
					// The source is split only when no defined term refers to it after the lookup.
					if (!source.IsReferredTo())
					{
						SplitSource(source, dtList);
					}
				}
					break;

				case SourceElementFunction.NONCAP_DT:
                {
                    var dtList = (ElementList)parameters[0];
                    var sourceList = (SourceElementList)parameters[1];
					MatchNonCappedDTs(ref dtList, sourceList);
				}
                    break;

				case SourceElementFunction.MAKE_ATTS:
                {
                    var attributeList = (MainElementList)parameters[0];
					MakeDocumentAttributes(attributeList);
				}
                    break;

				case SourceElementFunction.MAKE_LABEL:
					MakeLabel();
					break;

				case SourceElementFunction.POST_PROCESS:
					PostProcessing();
					break;

				case SourceElementFunction.PRE_PROCESS:
					PreProcess();
					break;

				case SourceElementFunction.PROCESS:
					Process();
					break;

				case SourceElementFunction.SECOND_PRE_PROCESS:
                {
                    var knownSecNums = (SectionNumberTextList)parameters[0];
					SecondPreProcess( knownSecNums );
                }
					break;

				case SourceElementFunction.SET_DEF_SEC:
					if ( (VALTEBEX.VELROVEX.Analyzer.Document.SourceElementType.PROVISION == m_sourceElementType )
						&& ( ((Provision)this).ProvisionType != ProvisionType.SIGNATURE )
						&& ( ((Provision)this).Location.Type != LocationType.SIGNATURE ) )
					{
						((Provision)this).IsInDefinitionSection = true;
					}
					break;

				case SourceElementFunction.REPAIR_STRUCTURE:
					if ( m_sourceElementType <= SourceElementType.INSTRUMENT )
					{
						bool[] vector = (bool[])parameters[0];
						bool b = vector[0];
						RepairStructure( ref b);
						vector[0] = b;
					}
					break;

				case SourceElementFunction.GET_DEF_SEC_DEFS:
                {
                    var defList = (MainElementList)parameters[0];
					if ( ( (int)m_sourceElementType >= (int)SourceElementType.PROVISION )
						&& ( ((Provision)this).IsInDefinitionSection) )
					{
						MainElementList defs = new MainElementList();
						defs.CopyFrom( ((Provision)this).Definitions );
						foreach (DefinedTerm dt in ((Provision)this).DefinedTerms)
						{
							if (dt.IsPivot)
							{
								defs.Add( dt ) ;
							}
						}
						defs.SortByLocation();
						// This is very impotant as only the first definition in the provision is shown.
						if( !defs.IsEmpty )
						{
							MainElement aE = defs.Head;
							if( aE.IsFirstProvisionWord( ) )
							{
								defList.Add( aE );
							}
						}
					}
				}
					break;

				case SourceElementFunction.COUNT_PROVS:
					if ( m_sourceElementType ==  SourceElementType.PROVISION )
					{
						// The count travels in a one-element int array so that the total builds up
						// across the whole recursive walk.
						int[] vector = (int[])parameters[0];
						int n = vector[0];
						((Provision)this).CountProvisions( ref n );
						vector[0] = n;
					}
					break;

				case SourceElementFunction.GET_NOTICE_END:
					break;

				case SourceElementFunction.COLLECT_EXTERN:
				{
					ElementList extrns = (ElementList)parameters[0];
					if ( m_sourceElementType >= SourceElementType.PROVISION )
					{
						((Provision)this).AddExternals( ref extrns );
					}
                }
					break;

				case SourceElementFunction.BUILD_LAW_ARRAY:
				{
					ElementList lawRefs = (ElementList)parameters[0];
					if ( m_sourceElementType >= SourceElementType.PROVISION )
					{
						((Provision)this).AddLawRefs( ref lawRefs );
					}
				}
					break;

				case SourceElementFunction.FURTHER_PROCESS:
					FurtherProcess();
					break;

				case SourceElementFunction.UPDATE_INSTR_START:
					UpdateInstrumentStart();
					break;

				case SourceElementFunction.MATCH_CLAUSE_LIMITS:
					if (m_sourceElementType == SourceElementType.PROVISION)
					{
						Provision aP = (Provision)this;

						if (aP.IsNumbered && !aP.IsHeaderSubTitle && aP.SubTitle != null)
						{
							aP.CreateLastProvisionWordElement();
						}

						ClauseFinder aCF= new ClauseFinder(aP);
			
						aCF.MatchClauseBodyStart();

						if (aP.IsEndOfClause())
						{
							aP.CreateLastProvisionWordElement();
						}
					}
					else if (m_sourceElementType == SourceElementType.SUBINSTRUMENT)
					{
						((SubInstrument)this).MatchClauseSubInstrumentEnd();
					}
					break;


				case SourceElementFunction.MATCH_EXCERPT_SECTION:
					break;

                case SourceElementFunction.ABSTRACT:
                    break;

				case SourceElementFunction.SET_RISK_INDENT:
					if ( VALTEBEX.VELROVEX.Analyzer.Document.SourceElementType.PROVISION == m_sourceElementType )
					{
						Provision curProv = (Provision)this;
						if( curProv.IsRiskCategory || curProv.IsRiskFactor )
						{
							curProv.EdgarLevel = curProv.GetLevelsDown( );
						}
					}
					break;

				
				case SourceElementFunction.SET_FINANCIAL_INDENT:
					if ( VALTEBEX.VELROVEX.Analyzer.Document.SourceElementType.PROVISION == m_sourceElementType )
					{
						Provision curProv = (Provision)this;

                        if (curProv.IsFinancialClause)
                        {
                            curProv.EdgarLevel = curProv.GetLevelsDown();
                            if (curProv.IsNotesClauseStart)
                                curProv.SetAccountingNotesIndentation();
                        }
					}
					break;

				case SourceElementFunction.SET_UNNUMBERED_TITLE_INDENT:
					if ( VALTEBEX.VELROVEX.Analyzer.Document.SourceElementType.PROVISION == m_sourceElementType )
					{
						Provision lastUnnumberedEdgarHeader = (Provision)parameters[0];
						Provision aProv = (Provision)this;

                        // Equals is used here so that the header passed in is never given a new
                        // level.
                        if(!aProv.Equals( lastUnnumberedEdgarHeader )
                                && aProv.IsHeaderSubTitle 
                                && ! aProv.ExcludeFromEdgarStyleHierarchy() 
                                && ! aProv.ExcludeFromPseudoHierarchy)
                        {
                            int nLevel = (int)parameters[1];
                            // Unnumbered header subtitles are placed one level below the given
                            // level; the header passed in keeps its own level.
                            aProv.EdgarLevel = nLevel + 1;
                        }
                        
					}
					break;

				case SourceElementFunction.SET_NOTES_INDENT:
					if ( VALTEBEX.VELROVEX.Analyzer.Document.SourceElementType.PROVISION == m_sourceElementType )
					{
						Provision aProv = (Provision)this;

                        int nLevel = (int)parameters[0];
						Provision lastUnnumberedEdgarHeader = (Provision)parameters[1];
                        if (!aProv.IsNotesClauseStart)
                        {

                            if (aProv.IsMainNumeration && aProv.SubTitle != null)
                            {
                                aProv.EdgarLevel = nLevel + 1;
                            }
                            else if (!aProv.IsNumbered && aProv.IsHeaderSubTitle 
                                    && !aProv.ExcludeFromEdgarStyleHierarchy() 
                                    && !aProv.ExcludeFrom10KEdgarStyleHierarchy(lastUnnumberedEdgarHeader))
                                {  //ITEM 1 header  in Part I of 10K  
                                        // Unnumbered header subtitles that are not excluded go two
                                        // levels below, while main numerations that have a
                                        // subtitle go one level below.
                                        aProv.EdgarLevel = nLevel + 2;
                                }
                        }
				}

					break;
			}

			return bResult;
		}

		/// <summary> This method resets the variables for the title.</summary>
		private void ResetTitleConcatenationVars()
		{
			m_precedingCounter = m_followingCounter = m_contentBearingProvs = m_preposProvCount 
				= m_partProvPos = 0;
			m_concatenateSectionTitle = m_isAttachmentLabel = m_endsWithCharSeq = false;
		}

		/// <summary>concatenate title backward. </summary>
		private void ConcatenateTitleBackward()
		{
			ProvisionList aProvList = this.ProvisionList;
			int nPos = m_titlePos;

			// MoveToPrev sets nPos to -1 when it steps past the head, which ends the loop; the
			// only other way out is a break.
			while ( -1 != nPos ) 
			{
                Provision currentProvision = aProvList.MoveToPrev(ref nPos);
                Provision lastProvision = null;
                
                if (nPos >= 0)
					lastProvision = aProvList[nPos];

				if( null != lastProvision )
				{
					// if the distance between the  provision and last provision is greater
					// greater than 2 and the current provision is not header sub title
					// then break.
					//  when the following conditions are met the header concatenation goes backward .
					if ( !lastProvision.IsHeaderSubTitle
						|| lastProvision.IsDelimiterSequence()
						|| ((currentProvision.ParagraphNumber - lastProvision.ParagraphNumber) > 2)  )
					{
						break;
					}
                    else if (!lastProvision.IsEmbedded)
                    {
                        // A non-embedded preceding line that has text, or that starts with
                        // instrument or document-header title jargon, ends the backward walk.
                        if (!string.IsNullOrEmpty(lastProvision.GetText()))
                            break;
                        JargonList jList = lastProvision.JargonList;
                        Point Pos = lastProvision.Location.Start;

                        if (jList.FindJargonTypeAt(JargonTypes.InstrumentTitleJargon, Pos) != null 
                                || jList.FindJargonTypeAt(JargonTypes.DocumentHeaderTitleJargon, Pos) != null)
                            break;
                    }
					++m_precedingCounter;
					if (lastProvision.IsContentBearing())
					{
                        ++m_contentBearingProvs;
					}
					// update the last position of the provision
					m_firstTitleLinePos = nPos;
				}
			}
		}

		/// <summary> This methods concatenates the title in forward direction.</summary>
		private void ConcatenateTitleForward()
		{
			ProvisionList aProvList = ProvisionList;

			int nPos = m_titlePos;
			while( -1 !=  nPos ) 
			{
                Provision currentProvision = aProvList.MoveToNext(ref nPos);
                Provision nextProvision = aProvList.ElementAt(nPos);

				// The check uses the flag set while handling the previous line, so the line that
				// ends with the character sequence is still counted, and the walk stops on the
				// step after it.
				if( m_endsWithCharSeq )
					break;
				// ticket [0416278]

				if( null != nextProvision )
				{
                    // A delimiter line ends the title unless the current line carries AEW title
                    // jargon.
                    if (nextProvision.IsDelimiterSequence() && !currentProvision.IsInstrumentTitle(JargonTypes.AewTtlJrgn))
							// improve check for being AEW title -- adding not null for next brace
							// issues with the separator in CTFSGML file FORMSER-S-2_(B).SGM
                        break;


					if( nextProvision.EndsWithCharSequence( ) )
					{
						m_endsWithCharSeq = true;
					}

					JargonList jargonList = nextProvision.JargonList;

                    if (jargonList.ContainsJargonTypeWithExactLocation(nextProvision.Location, JargonTypes.HeaderPrepos))
					{
						++m_preposProvCount;
					}

                    // Lines that bear no content are counted into the span without raising the
                    // content-bearing count, so they never push the title over the line limit.
                    if (!nextProvision.IsContentBearing() && 
                          !jargonList.ContainsJargonTypeWithExactLocation(nextProvision.Location, JargonTypes.PotentialInstrumentTitle))
					{
						++m_followingCounter;
					}
					else
					{
						if (nextProvision.IsLegend)
						{
							++m_followingCounter;
						}
						else
						{
							//if the current provision does not start with capital word.
							// then don't add it to the title
                            if (StopTitleConcatenationForward(currentProvision, nextProvision))
							{
								break;
							}
							++m_followingCounter;

							// Here lies a tricky and tough to understand Multipart Schedule algorithm
							// Close or span coffin-cover titles with two lines starting with
							// SCHEDULE and shorter then 55 characters
							// Constants and functions are implemented above as inline
							// One more warning: Keep in mind, that this is ENGLISH ONLY code
							// If you'll change something in this algorithm, change test cases also
							if (m_concatenateSectionTitle == true)
							{
								// Only the first schedule line's position and provision are kept;
								// later lines do not overwrite them.
								if (m_partProvPos == 0)
								{
									m_partProvPos = m_followingCounter;
								}
								if (m_partJargonProv == null)
								{
									m_partJargonProv = nextProvision;
								}
							}

							m_lastContentBearingProv = nextProvision;
						}
					}
				}
			}
		}

		/// <summary> This method is used to breakoff the concatenation of providsions 
		/// of titles in forward direction. </summary>
		private bool StopTitleConcatenationForward(Provision currProv, Provision nextProv)
		{
			bool bResult = false;
			JargonList jargonList = nextProv.JargonList;

			// if two lower case provisions concatenate the titles.

			if (m_bUKMultiPartScheduleStyle && m_contentBearingProvs == 0
				&& m_lastContentBearingProv.IsScheduleTitleForConcatenation())
			{					
				Point pos = nextProv.Location.Start;
				//if the next prov starts with a schedule title jargon then presume it 
				//to be a schedule and perform the concatenation.
                if (nextProv.JargonList.FindJargonTypeAt(JargonTypes.SchedTitle2, pos) != null)
				{
					m_concatenateSectionTitle = true;
				}
			}

			// if either provision contains a potential instrument title do not
			// concatenate.

			if( jargonList.ContainsJargonTypeWithExactLocation
				( nextProv.Location, JargonTypes.PotentialInstrumentTitle ) 
				|| currProv.JargonList.ContainsJargonTypeWithinLocation
				( currProv.Location, JargonTypes.PotentialInstrumentTitle ) )
			{
				bResult = true;
			}

            // This is an if and not an else-if, so an identifier match and the chain of checks
            // below it are tested independently of the potential-instrument-title check.
            if (jargonList.ContainsJargonTypeWithExactLocation(nextProv.Location, JargonTypes.Identifier))
            {
                bResult = true;
            }
			// if the line does not start with a member at the beginning 
			// then it should not be part of title.

			else if( !nextProv.IsHeaderSubTitle )
			{
				bResult = true;
			}

			// if the provision contains a date
			else if( nextProv.StopTitleConcatenationAtDate() )
			{
				bResult = true;
			}
			// breakoff if the distance between the 2 provsion is greater than 2
			else if( (nextProv.ParagraphNumber - currProv.ParagraphNumber ) > 2  )
			{
				bResult = true;
			}
			
			// stop the concatenation at the start of a section.
			else if( (!nextProv.IsEmbedded) 
				&& this.StopConcatenationAtSectionStart( nextProv ) )
			{
				bResult = true;
			}
            //AEW This added test is for forms that are SECHeader FORM 8 blocks with the word <Re> as their 1st, and possibly only characters in their 
            //<Re> provision, because that <Re> is the first provision of the 8 document and the document is also an instrument title, we need to 
            // stop title concatenation when we see it.
            else if(!nextProv.IsEmbedded &&(nextProv.IsReLine || nextProv.IsDearLine()))
            {
                bResult = true;
            }
			// check if the provision contains stop title
			// concat at the form jargon type.
			else if( !nextProv.IsEmbedded 
				&& this.StopConcatenationAtSecFormTitleJargon( nextProv ) )
			{
				bResult = true;
			}

			// content bearing provision is part of title..
			if( !bResult && nextProv.IsContentBearing() )
			{

				++m_contentBearingProvs;
                // With exactly one header preposition seen, this content line is taken as the last
                // title line and the forward walk is stopped.
                if (m_preposProvCount == 1)
                {
                    ++m_followingCounter;
                    m_lastContentBearingProv = nextProv;
                    bResult = true;
                }
			}

			return bResult;
		}

		/// <summary>This method is used to stop concatenation at the beginning 
		/// of the section.</summary>
		private bool StopConcatenationAtSectionStart(Provision prov)
		{
			bool bResult = false;
			bool bIsAppAnnex = false;  // Appendix section lookup
			JargonList jargonList = prov.JargonList;
			Point pos = prov.Location.Start;  // first char of provision

            // Any text in the provision stops concatenation, unless a multi-part schedule title is
            // being built.
            if (!string.IsNullOrEmpty(prov.GetText()) // !empty 
                && !m_concatenateSectionTitle)
			{
				bResult = true;
			}

			if (!bResult)  //   We did not find any text in the provision
			{
				Jargon aJargon = jargonList.FindJargonTypeAt( JargonTypes.InstrumentTitleJargon, pos );
				if( null == aJargon )
				{
                    aJargon = jargonList.FindJargonTypeAt(JargonTypes.DocumentHeaderTitleJargon, pos);
				}

				if ( null != aJargon )
				{
					// This if body is entered only in case of legal agreements
					// separated on two or more isolated sub-documents
					if( !prov.IsMainNumeration
						&& aJargon.HasType( JargonTypes.DocumentHeaderTitleJargon )
                        && aJargon.HasType(JargonTypes.AppendixCode)
						&& aJargon.HasType(JargonTypes.DateCode))
					{
						bIsAppAnnex = true;  // ( found UK scheduled document)
					}
					if ( m_concatenateSectionTitle != true && !bIsAppAnnex )
					{
						bResult = true;   // to make it clear..
					}
				}
			}
			return bResult;
		}

		/// <summary>This method is used to stop concatenation on line breaks 
		/// caused by using specific form types.</summary>
		private bool StopConcatenationAtSecFormTitleJargon(
			Provision prov)
		{
			bool bResult = false;

			JargonList jargonList = prov.JargonList;
			MainElementList aPerenthTerms = prov.ParentheticalTerms;

            if (!jargonList.IsEmpty)
			{
				int nJargonPos = 0;
				while (-1 !=  nJargonPos) 
				{
					Jargon aJargon = jargonList.MoveToNext( ref nJargonPos );
                    if (aJargon.HasType(JargonTypes.PseudoTitle))
					{
						// a form name may be written within parentheses on the 
						// previous line, so we have to discard this case
						int nParentPos = -1;
						// A pseudo-title jargon stops concatenation only when it lies inside a
						// parenthetical term of the same provision.
						if( aPerenthTerms.FindLocationWithin( 
							aJargon.Location, out nParentPos ) != null )
						{
							bResult = true;
							break;
						}
					}
				}
			}
			return bResult;
		}

		/// <summary>This method is used to concatenate titles. The title concatenation 
		/// can take place  because instrument titles are usually splitup in multiple 
		/// lines.</summary>
		private void ConcatenateTitle( Provision aTitle )
		{
			ProvisionList aProvList = ProvisionList;

			int nCount = 0;
			Provision firstTitleProvision = aProvList[m_firstTitleLinePos];
			if( m_firstTitleLinePos != m_titlePos )
			{
				Title = firstTitleProvision;
			}
			// The loop runs at most m_precedingCounter + m_followingCounter times; for example, 1
			// preceding and 2 following lines link up to three more provisions after the first
			// title line. It stops early at m_lastContentBearingProv or at a line ending with a
			// colon.
			for( int iElementIterator = m_firstTitleLinePos; 
				iElementIterator < aProvList.Count 
				&& nCount < ( m_precedingCounter + m_followingCounter  ) ;  
				++nCount )
			{
				Provision aProv = aProvList[iElementIterator];
				// The comparison is made before advancing, so the last content-bearing provision
				// is itself linked by the previous step and nothing after it is joined.
				if( aProv.Equals( m_lastContentBearingProv ) )
				{
					break;
				}
				++iElementIterator;

				aProv = aProvList[iElementIterator];


				// stop when the next line ends with a colon
				if( Common.StringUtil.EndsWith( aProv.GetElementText(), ':' ) )
				{
					break;
				}

				// Each line is appended after the current last sibling, so the title provisions
				// form one Next chain in document order.
				firstTitleProvision.GetLastSibling().SetNext( aProv);
			}
			// by default only one sibling is set for the title

            if (Configuration.Configuration.Instance.Mode == Shared.AnalyzerMode.PART1_P2_PART_II)
			{
				UndoFlagInTitle( firstTitleProvision, aProvList );
			}

			// convert all the provisions into a vector of provisosns for processing
            ProvisionList tempTitleProvList = new ProvisionList();

            // This collects the whole Next chain from the first title line, so that every
            // concatenated line is removed from the provision list together.
            for (Provision aNextProv = firstTitleProvision; null != aNextProv; aNextProv = (Provision)aNextProv.Next)
            {
                tempTitleProvList.Add(aNextProv);
            }

            // In PART1_P2_PART_II mode, the title lines stay in the list when the head has
            // bracketed terms or a potential instrument title jargon.
            if (Configuration.Configuration.Instance.Mode == Shared.AnalyzerMode.PART1_P2_PART_II)
			{
                if(tempTitleProvList.Head.BracketedTerms.Count < 1 
					&& !tempTitleProvList.Head.JargonList.ContainsJargonType( JargonTypes.PotentialInstrumentTitle))
					aProvList.Remove(tempTitleProvList);
			}
			else
			{
				aProvList.Remove(tempTitleProvList);
			}

		}

		/// <summary>This member returns the title text.</summary>
		private string GetTitleText
			(MainElement title, 
			ref bool gotEntireProvisionText)
		{
			string text = string.Empty;

			if( LocationType.PROVISION == title.Location.Type )
			{
				((Provision)title).GetEntireProvisionText( out text );
				gotEntireProvisionText = true;
                // Letters and memos use their own title text.
                if (SourceElementType.INSTRUMENT == this.SourceElementType)
                {
                    if (((Instrument)this).InstrumentType == InstrumentType.MEMO)
                        text = GetElementText();
                    else if (((Instrument)this).InstrumentType == InstrumentType.LETTER)
                        text = "Letter";
                }
			}
			else
			{
				title.GetElementText( out text );
			}

            if (SourceElementType.INSTRUMENT == this.SourceElementType && ((Instrument)this).UseHeaderDescription)
            {
                EdgarDocumentHeaderList aList = DocumentRoot.Document.EdgarDocHeaderList;
                // Headers are looked up one or two paragraphs before the element. The loop does
                // not break, so the last matching header wins; for example, at paragraph 20 it
                // checks headers at 19 and 18.
                int paragraph = Location.Start.OffsetParagraph - 1;

                foreach (EdgarDocumentHeader aHeader in aList)
                {
                    int p = aHeader.Paragraph;
                    if (p == paragraph || p == paragraph - 1)
                    {
                        text = aHeader.Description;
                    }
                }
            }
            // Get text from Document Header (see Ticket 0418156)
            else if (SourceElementType.INSTRUMENT == this.SourceElementType && ((Instrument)this).UseFirstPageHeaderTitle)
            {
                Provision firstPageHeaderProv = DocumentRoot.Document.FirstPageHeaderProvision;

                if (firstPageHeaderProv != null)
                {
                    Element instrTitle = new Element();
                    instrTitle.Provision = firstPageHeaderProv;
                    instrTitle.Location.CopyFrom(firstPageHeaderProv.Location);
                    instrTitle.Location.Type = LocationType.UNKNOWN_ELEMENT;// to its original type

                    instrTitle.GetElementText(out text);
                }
            }
            else if (SourceElementType.INSTRUMENT == this.SourceElementType && ((Instrument)this).IsRegularReportInstrument)
            {
                bool isForm10Q = ((Instrument)this).IsForm10Q;
                string instrDate = string.Empty;
                BuiltTerm registrant = null;

                if (((Instrument)this).TitleDate != null)
                    instrDate = ((Instrument)this).TitleDate.GetElementText().ToUpper();

                if (((Instrument)this).ReportingCompany != null)
                    registrant = ((Instrument)this).ReportingCompany;

                StringBuilder textBuilder = new StringBuilder();

                if (registrant != null)
                {
                    textBuilder.Append(registrant.GetElementText().ToUpper());
                    textBuilder.Append("  ");
                }
                // A regular report title reads as registrant, form phrase, then period and date,
                // each joined by two spaces; for example, "ACME  ANNUAL REPORT ON FORM 10-K  FOR
                // THE YEAR ENDED DECEMBER 31".
                if (isForm10Q)
                    textBuilder.Append("QUARTERLY REPORT ON FORM 10-Q");
                else
                    textBuilder.Append("ANNUAL REPORT ON FORM 10-K");

                if (!String.IsNullOrEmpty(instrDate))
                {
                    textBuilder.Append("  ");
                    if (isForm10Q)
                        textBuilder.Append("FOR THE QUARTER ENDED");
                    else
                        textBuilder.Append("FOR THE YEAR ENDED");

                    textBuilder.Append(' ');
                    textBuilder.Append(instrDate);
                }
                text = textBuilder.ToString();
            }

			return text;
		}

		///<summary>This method removes the flag that is found at the end of 
		/// provisions and can cause a problem if they are in the title. </summary>
		private void UndoFlagInTitle(Provision firstTitleProvision, ProvisionList provisionList)
		{
			// Go through concatenated title, search through
			//  for special titles ("SUBJECT: POWER OF ATTORNEY")
			bool bIsSpecial = false;
			Document aDoc = DocumentRoot.Document;

			Provision provision = firstTitleProvision;
			for (; provision != null;  provision = (Provision)provision.Next)
			{
				if (!bIsSpecial)
				{
					// Once bIsSpecial becomes true it is not reset, so the remaining provisions
					// are not checked again.
					bIsSpecial = aDoc.IsSpecialInstrumentTitle(provision, ref bIsSpecial);
				}
			}
			if (!bIsSpecial)
			{
				return;  // **** EXIT here if not special case _FLAG *****
			}
			// Clear flag for title continuation provisions
			for (provision = firstTitleProvision; provision != null; provision = (Provision) provision.Next)
			{
				provision.RemoveFlagFromTheEnd();
			}
			// Back up to the beginning of the list and clear the flag there too.
			int pos = provisionList.IndexOf(firstTitleProvision);
			int nPage = 0;
			// Flags are cleared on up to m_litigationHeaders provisions before the title.
			// MoveToPrev returning -1 at the head ends the loop.
			for (int i = pos; i >= 0 && nPage < m_litigationHeaders;  nPage++)
			{
				provisionList.MoveToPrev(ref i);
				provision = provisionList.ElementAt(i);
				if (provision != null)
				{
					provision.RemoveFlagFromTheEnd();
				}
			}
			// Go to end of title list
			provision = (Provision) firstTitleProvision.GetLastSibling();
			// Now go beyond end
			int posn = provisionList.IndexOf(provision);
			nPage = 0;
			// The same limit applies after the last title line; the loop stops at the list end or
			// when MoveToNext returns -1.
			for (int i = posn; (i < provisionList.Count) && (i >= 0 && nPage < m_litigationHeaders) ; )
			{
				provisionList.MoveToNext(ref i);
				provision = provisionList.ElementAt(i);
				if (provision != null)
				{
					provision.RemoveFlagFromTheEnd();
				}
				nPage++;
			}
		}
		#endregion
	}
}
