/*
 * Turns analyzer flags into DealProof item records and writes a per-instrument address XML file.
 * AddFlagItem fetches a flag's instances and may drop date-calculation flags that sit near
 * negating or "may" wording. It then builds one item whose flag instances each carry a title,
 * page, section, bookmark and outline path. GetElementOutlinePath finds that path by searching the
 * OutlineNode tree in m_outlineTree, a tree of the kind BuildOutlineTree builds from the table of
 * contents. Whether a title gets a bookmark depends on the two switches InitConfigurableVars
 * reads. GenerateAddressXml runs on its own: it walks the top-level instruments, gathers their
 * addresses and saves the XML only when at least one address exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using VALTEBEX.VELROVEX.Analyzer.Document;
using VALTEBEX.VELROVEX.Analyzer.Configuration;
using VALTEBEX.VELROVEX.Analyzer.Logger;
using VALTEBEX.VELROVEX.Analyzer.Shared;
using VALTEBEX.VELROVEX.Analyzer.Jargon;

using VALTEBEX.VELROVEX.Analyzer.Writers.Xsd.DealProof;

namespace VALTEBEX.VELROVEX.Analyzer.Writers.Dealproof
{
  /// <summary>
  /// This class is responsible for writing the DP JSON files
  /// </summary>
  public partial class DealProofWriter : IAnalysisFileWriter
  {
    /// <summary>
    /// Create a DealProof item from the FlagElement and add it to the CurrentItemsList
    /// </summary>
    private bool AddFlagItem( Document.Flag flagItem , ref List<item> currentItemsList
                            , string text, string nodeType, int iNodeId, ErrorCategory errorCategory)
    {
      // nSectionStart and nSectionEnd are never changed in this method, so every title gets "0"
      // for both bookmark offsets.
      long             nSectionStart = 0;
      long             nSectionEnd = 0;
      int              instanceCount = 0;
      // The attribute text becomes the item's flagType.
      string           attribute    = flagItem.GetErrorAttribute( text );
      StringList       instanceName = new StringList();
      ElementList      instances    = new ElementList();

      // The data access fills the instance names, the instance elements and their count; only the
      // elements and the count are used below.
      m_dataAccess.GetFlagInstances( flagItem, ref instanceName, ref instances, ref instanceCount );

      // With no instances there is nothing to point at, so no item is added and false tells the
      // caller the flag was skipped; past this check head is non-null.
      if ( instances.IsEmpty || instances.Head == null )
        return false;


      //This is temporary fix to inculde JargonList searching after the Date Element
      if ( flagItem != null && flagItem.ErrorType == ErrorType.DateCalculation )
      {
        // get head instance.location
        if ( instances.Head.Provision != null && instances.Head.Provision.JargonList.Count > 0 )
        {
          // For a date-calculation flag whose head sits in a provision with jargon, a negative
          // jargon found by searching back from the head (search argument 1) suppresses the flag
          // entirely.
          if ( instances.Head.Provision.JargonList.SearchBackward( JargonTypes.Negative , instances.Head.Location , 1 ) != null )
          {
            return false;
          }
          else
          {
            // Check if there is MAY Jargon item
            if ( !instances.Head.Provision.JargonList.ContainsJargonTypeWithinLocation( instances.Head.Location , JargonTypes.Leading_And_Trailing_Alternative_Value ) )
            {
              // The flag survives only when jargon of the Leading_And_Trailing_Alternative_Value
              // type lies within the head's location; otherwise it is dropped.
              return false;
            }
            // Any exception from the lookups below is swallowed, and the flag is then kept as if
            // no negation had been found.
            try
            {
              int           _jargonLocation = -1;
              VALTEBEX.VELROVEX.Analyzer.Document.Jargon _jargon  = instances.Head.Provision.JargonList.FindJargonTypeWithinLocation( instances.Head.Location , JargonTypes.Leading_And_Trailing_Alternative_Value , out _jargonLocation );

              // The backward word walk runs only when that jargon reads exactly "may"
              // (case-sensitive); any other alternative word keeps the flag.
              if ( null != _jargon && _jargon.GetElementText() == "may" )
              {
                // The walk starts at the word just before the head, word distance -1.
                VALTEBEX.VELROVEX.Analyzer.Document.Jargon negativeJargon          = instances.Head.Provision.JargonList.FindAtWordDistance( instances.Head , -1 );
                int             searchBackwardsFromWordDistanceByIndexBy1 = -1;

                // The word at -1 is always tested for Not. From -2 backwards, a word is tested for
                // Not only if it also carries the TimeFrameDependent or SayOrDo type. The walk
                // ends at the first word that has neither type, or where no jargon is found.
                do
                {
                  if ( negativeJargon != null && negativeJargon.HasType( JargonTypes.Not ) )
                  {
                    return false;
                  }
                  negativeJargon = instances.Head.Provision.JargonList.FindAtWordDistance( instances.Head , --searchBackwardsFromWordDistanceByIndexBy1 );
                }
                while ( negativeJargon != null && ( negativeJargon.HasType( JargonTypes.TimeFrameDependent ) || negativeJargon.HasType( JargonTypes.SayOrDo ) ) );
              }
            }
            catch ( Exception )
            {}
          }
        }
      }
      // head supplies the item-level paragraph number and text instance index.
      Element head = instances.Head;


      // The item's type and id come straight from the caller's node type and node id.
      item thisItem = new item();
      thisItem.type      = nodeType;
      thisItem.id        = iNodeId.ToString();
      thisItem.flagType  = attribute;
      thisItem.refDocName = m_originalDocName;
      thisItem.ParaNum   = head.Location.Start.OffsetParagraph.ToString();
      // A -1 from FindHighlightingTextInstanceIndex is written as "0", so the output never carries
      // a negative index.
      int textSubPart      = FindHighlightingTextInstanceIndex( head );
      thisItem.TextInstanceCount = textSubPart > -1 ? textSubPart.ToString() : "0";

      // For a head inside an included template provision, the reference document becomes that
      // template's name from IncludedTemplateDetailList. It becomes an empty string when no entry
      // has the matching id.
      if(head != null && head.Provision != null && head.Provision.isIncludeTemplateProvision)
      {
        var templateModel = IncludedTemplateDetailList.Where(a => a.IncludedTemplateId == head.Provision.IncludedTemplateId).FirstOrDefault();

        thisItem.refDocName = templateModel != null ? templateModel.IncludedTemplateName : string.Empty;
      }

      // Count and description are wrapped in one-element arrays to fit the array-typed item
      // fields.
      thisItem.instanceCount = new string[] { instanceCount.ToString() };
      thisItem.description = new string[] { text };

      // inst collects one flagInstance per element, in instance order, and becomes the single
      // flagInstanceList below.
      List<flagInstance> inst = new List<flagInstance>();
      flagInstanceList instanceItemList = new flagInstanceList();

      // Title / FlagInstance
      foreach ( Element e in instances )
      {
        flagInstance finst = new flagInstance();

        // if it has an element then output the ELement content, Page, Section, and path 
        title theTitle = new title();

        // These three start empty. They stay empty for an alias error that has neither a party
        // element nor, for the discrepant kind, a first instance.
        String flagInstanceName = ""; //the name of the flag to show; could be a full sentence
        String flagInstanceSection = ""; //the section that the flag is in; there may only be a page
        String flagInstancePage = "";

        //based on flagitem type, pick element, page etc
        if ( flagItem.ErrorType == ErrorType.DiscrepantAliasError || flagItem.ErrorType == ErrorType.UndefinedAliasError )
        {
          // For alias errors the name, section and page come from the flag's party element, not
          // from e. Every instance of such a flag therefore repeats the same name, section and
          // page, while path, bookmark and paragraph still follow e.
          Element e1 = flagItem.PartyElement;

          if ( e1 != null )
          {
            // Here the section field carries the party element's own text rather than a section
            // heading.
            e1.GetElementText( out flagInstanceSection );
            flagInstancePage = e1.Page.ToString();

            // The shown name is the first aliased name when the party element is a MainElement
            // with aliases.
            MainElement mainInst = e1 as MainElement;
            if ( mainInst != null && mainInst.AliasedNames.Count > 0 )
            {
              mainInst.AliasedNames.FirstOrDefault().GetElementText( out flagInstanceName );
            }
            else
            {
              // This branch is also reached when e1 is not a MainElement; mainInst is then null
              // here and the alias is unspecified.
              if ( mainInst != null && ( mainInst.Location.Type == LocationType.In || mainInst.Location.Type == LocationType.As ) )
              {
                // An In or As location with Linking_DefinedTerm jargon names the alias by the
                // element's own text; every other case writes "[Unspecified Alias]".
                if ( mainInst.ContainsJargon( JargonTypes.Linking_DefinedTerm ) )
                {
                  mainInst.GetElementText( out flagInstanceName );
                }
                else
                  flagInstanceName = "[Unspecified Alias]";
              }
              else
                flagInstanceName = "[Unspecified Alias]";
            }
          }
          else if ( flagItem.ErrorType == ErrorType.DiscrepantAliasError && flagItem.FirstInstance != null )
          {
            // Fallback for a discrepant alias without a party element: the flag's first instance
            // supplies section text, page and first alias, with "[Unspecified Alias]" when it has
            // no aliases.
            MainElement firstInstance = flagItem.FirstInstance as MainElement;
            firstInstance.GetElementText( out flagInstanceSection );
            flagInstancePage = firstInstance.Page.ToString();
            if ( firstInstance.AliasedNames != null && firstInstance.AliasedNames.Count > 0 )
            {
              firstInstance.AliasedNames.FirstOrDefault().GetElementText( out flagInstanceName );
            }
            else
            {
              flagInstanceName = "[Unspecified Alias]";
            }
          }
        }
        else
        {
          // All other error types use the instance element's own text, section and page.
          e.GetElementText( out flagInstanceName );
          // For dead-reference, date-calculation and exception flags, a date with superscript text
          // gets <sup> tags inserted into its name. When e is not a Date the as-cast yields null,
          // and the exception that follows is absorbed by the empty catch, leaving the plain text.
          try
          {
            if ( flagItem.ErrorType == ErrorType.DefinedDeadReference || flagItem.ErrorType == ErrorType.DateCalculation || flagItem.ErrorType == ErrorType.Exception )
            {
              if ( ( e as Date ).SuperScriptText != null )
              {
                AddSuperScriptTag( e , ref flagInstanceName );
              }
            }
          }
          catch
          { }
          
          // Set after the try, so a failure in superscript tagging never leaves section or page
          // empty.
          flagInstanceSection = e.GetSectionText();
          flagInstancePage = e.Page.ToString();
        }

        // An undefined defined term with no text falls back to the label of e, when e is a
        // provision in a definition section that has a label.
        if ( string.IsNullOrEmpty( flagInstanceName ) && flagItem.ErrorType == ErrorType.UndefinedDefinedTerm )
        {
          if ( e is Provision isDefinition && isDefinition.IsInDefinitionSection && isDefinition.Label != null )
          {
            isDefinition.Label.GetElementText( out flagInstanceName );
          }
        }

        // The path is empty when there is no outline tree, no outline provision or no matching
        // node.
        string path = GetElementOutlinePath( e );

        string linkBookmark;
        // Titles of term errors lose their bookmark when m_hyperlinkFlagDefinedTerm is off, and
        // titles of numbering errors when m_hyperlinkFlagNumeration is off; every other category
        // links to the element's bookmark.
        if ((errorCategory == ErrorCategory.TermError && !m_hyperlinkFlagDefinedTerm) || 
            (errorCategory == ErrorCategory.NumberingError && !m_hyperlinkFlagNumeration))
        {
          linkBookmark = string.Empty;
        }
        else
        {
          linkBookmark = e.Bookmark;
        }

        theTitle.Text = new string[] { flagInstanceName };
        theTitle.bm1 = linkBookmark;
        // A title carries only its first bookmark; bm2 is always empty here.
        theTitle.bm2 = string.Empty;

        theTitle.bm1OffsetEnd   = nSectionEnd.ToString();
        theTitle.bm1OffsetStart = nSectionStart.ToString();
        // Starts as the analysed document name and is swapped for an included template's name
        // below, the same way as at the item level.
        theTitle.refDocName     = m_originalDocName;

        theTitle.ParaNum = e.Location.Start.OffsetParagraph.ToString();

        // The same -1 to "0" mapping as the item-level count, here per instance.
        int n = FindHighlightingTextInstanceIndex( e );
        theTitle.TextInstanceCount = n > -1 ? n.ToString() : "0";
        if ( e != null && e.Provision != null && e.Provision.isIncludeTemplateProvision )
        {
          var templateModel = IncludedTemplateDetailList.Where( a => a.IncludedTemplateId == e.Provision.IncludedTemplateId ).FirstOrDefault();

          theTitle.refDocName = templateModel != null ? templateModel.IncludedTemplateName : string.Empty;
        }

        finst.title   = theTitle;
        finst.page    = flagInstancePage;
        finst.section = flagInstanceSection;
        finst.path    = path;
        inst.Add( finst );
      }
      // All instances go into one flagInstanceList, wrapped in a one-element array. The item is
      // appended to the caller's list, and true reports that it was added.
      instanceItemList.Items = inst.ToArray();
      thisItem.flagInstanceList = new flagInstanceList[] { instanceItemList };
      currentItemsList.Add( thisItem );
      return true;
    }

    /// <summary>
    /// Wraps the date's superscript in &lt;sup&gt;...&lt;/sup&gt; inside flagText. flagText must
    /// hold the date's text from its first character, because the insert position is the jargon's
    /// character offset minus the date's start offset. Example: a date starting at character 100
    /// reads "June 21st" and has SUX jargon at 107. The index is 7, giving "June 21&lt;sup&gt;st";
    /// "&lt;/sup&gt;" then goes in at 7+7=14, giving "June 21&lt;sup&gt;st&lt;/sup&gt;". The +7 is
    /// the 5 characters of "&lt;sup&gt;" plus two superscript characters.
    /// </summary>
    private void AddSuperScriptTag( Element flag, ref string flagText)
    {
      string      superScriptText = ( flag as Date ).SuperScriptText;
      Document.Date  date = flag as Date;

      // Searches forward from the date's start for SUX jargon.
      Document.Jargon  superJargon = date.Provision.JargonList.FindJargonTypeFrom(JargonTypes.SUX, date.Location.Start);

      // A Capitalized SUX hit whose text differs from the superscript text is skipped, and the
      // search resumes once from its end; no further retry happens.
      if( superJargon != null && superJargon.HasType(JargonTypes.Capitalized) && superJargon.GetElementText() != superScriptText ) 
      {
        superJargon = date.Provision.JargonList.FindJargonTypeFrom(JargonTypes.SUX, superJargon.Location.End);
      }
      
      // Tags are added only when the hit lies inside the date, so a superscript in later text
      // never alters this date's name.
      if ( superJargon != null &&  superJargon.Location.ContainedIn( date.Location ) )
      {
        int offset = date.Location.Start.OffsetCharacter;
        int startSuperScriptIndex = superJargon.Location.Start.OffsetCharacter - offset;

        flagText = flagText.Insert(startSuperScriptIndex, "<sup>");
        flagText = flagText.Insert(startSuperScriptIndex + 7, "</sup>");
      }
    }

    /// <summary>
    /// Builds a tree from the table of contents in which each entry's parent is the most recent
    /// entry one level up. An entry with level L sits in slot GetTOCLevel(L)/10 + 1 and hangs under
    /// the slot just before it.
    /// </summary>
    private OutlineNode BuildOutlineTree()
    {
      string[]                                            levels     = new string[0];
      System.Collections.Generic.List<SourceElement>      instruments = new System.Collections.Generic.List<SourceElement>();

      // levels and instruments are read as parallel lists: the i-th level string belongs to the
      // i-th element.
      m_dataAccess.GetTOCDetailedNoPage( ref levels, ref instruments, true );

      int tocCount = instruments.Count();

      OutlineNode result = new OutlineNode();
      
      // One slot per TOC level (level 30 is slot 4) plus the root at slot 0.
      OutlineNode[] levelNodes = new OutlineNode[ levels.Select( GetTOCLevel ).DefaultIfEmpty( 0 ).Max() / 10 + 2 ];
      // levelNodes[k] holds the latest node seen at slot k. DefaultIfEmpty(0) gives an empty TOC
      // two slots (0/10+2). Example: a highest level of 20 gives 20/10+2 = 4 slots, enough for an
      // entry in slot 3 and its parent in slot 2.
      levelNodes[ 0 ] = result;

      Element current = null;

      if ( tocCount > 0 )
      {
        string thisLevel;

        for ( int tocIndex = 0; tocIndex < tocCount; ++tocIndex )
        {
          current       = instruments.ElementAt( tocIndex );
          thisLevel     = levels.ElementAt( tocIndex );

          if ( current != null )
          {
            // Example: an entry whose GetTOCLevel is 10 gets arrayIndex 1. It is stored in slot 2
            // and parented to slot 1, the last level-0 entry. Deeper slots are not cleared, so a
            // later deeper entry without a new parent attaches to an older node.
            int    arrayIndex    = this.GetTOCLevel( thisLevel ) / 10;
            OutlineNode currentNode   = levelNodes[ arrayIndex + 1 ] 
                      = new OutlineNode( current , thisLevel.Trim() );

            // If no entry has filled the parent slot yet, an empty OutlineNode is created there,
            // for example when the first entry is at level 10. That node is not added to any
            // parent's Children.
            if ( levelNodes[ arrayIndex ] == null )
              levelNodes[ arrayIndex ] = new OutlineNode();

            currentNode.SetParent( levelNodes[ arrayIndex ] );
            levelNodes[ arrayIndex ].Children.Add( currentNode );
          }
        }
      }

      return result;
    }

    /// <summary>
    /// Returns the pipe-joined names from the outermost outline node down to the node matching el's
    /// outline provision, e.g. "Article I|Section 1.2".
    /// </summary>
    private string GetElementOutlinePath(Element el)
    {
      if ( m_outlineTree == null )
      {
        return string.Empty;
      }

      Provision elementOutlineProvision = el.GetOutlineProvision();

      if ( elementOutlineProvision == null )
      {
        return string.Empty;
      }

      // Collects every node of the tree that IsMatch accepts for the provision; when several
      // match, the last one in traversal order is used.
      List<OutlineNode> foundNodes = FindMatchingNode.GetTreeNodes( m_outlineTree )
                                                     .Where( x => x.IsMatch( elementOutlineProvision ) )
                                                     .ToList();

      if ( foundNodes == null || foundNodes.Count == 0 )
      {
        return string.Empty;
      }

      StringBuilder sb = new StringBuilder();

      // Walks up through the parents, prepending each name and then a '|'. The walk stops at a
      // null parent or a node with an empty name, so a nameless root is left out. Example:
      // "Section 1.2" then "Article I" builds "|Article I|Section 1.2".
      for ( OutlineNode currentNode = foundNodes[foundNodes.Count - 1]; currentNode != null && !string.IsNullOrEmpty( currentNode.Name ); currentNode = currentNode.Parent )
      {
        // A node named "Untitled" shows its provision's label instead, when it has a provision.
        if ( currentNode.Name.Equals( "Untitled" ) && currentNode.OutlineProvision != null )
        {
          sb.Insert( 0 , currentNode.OutlineProvision.Label.ToString() );
        }
        else
        {
          sb.Insert( 0 , currentNode.Name );
        }

        sb.Insert( 0 , '|' );
      }

      // Only the leading pipe is removed, giving "Article I|Section 1.2".
      return sb.ToString().TrimStart( '|' );
    }

    /// <summary>
    /// Reads the two switches that AddFlagItem uses to decide whether term and numbering error
    /// titles get bookmarks; true is passed alongside each key.
    /// </summary>
    private void InitConfigurableVars()
    {
      m_hyperlinkFlagDefinedTerm = AnalyzerParameter.GetValue("Insert Flags:1", true);
      m_hyperlinkFlagNumeration = AnalyzerParameter.GetValue("Insert Flags:2", true);
    }


    /// <summary>
    /// Writes resultsFile as XML. A document root holds one instrument element per top-level
    /// instrument. Each instrument holds its name, its start page, a companiesList of ordinary
    /// addresses, and then one subjectPropertyAddressesList per subject property address.
    /// </summary>
    private void GenerateAddressXml( String resultsFile )
    {
      // This local data access is used only to format each instrument's section name.
      VALTEBEX.VELROVEX.Analyzer.Writers.DataAccess DataAccess = new VALTEBEX.VELROVEX.Analyzer.Writers.DataAccess();
      XmlDocument xmlDoc = new XmlDocument();
      XmlNode docNode = xmlDoc.CreateXmlDeclaration( "1.0" , "UTF-8" , null );
      xmlDoc.AppendChild( docNode );
      bool hasAddress = false;

      //Add the root element; this is like files node in the xml doc
      XmlNode filesNode = xmlDoc.CreateElement( "document" );
      xmlDoc.AppendChild( filesNode );

      // Instruments are visited as siblings, from the working document's first child through Next
      // until null.
      for ( Instrument curInstOnLvl = ( Instrument ) m_workingDocument.GetChild( 0 );
          curInstOnLvl != null; curInstOnLvl = ( Instrument ) curInstOnLvl.Next )
      {
        XmlElement instrumentXMLElement = xmlDoc.CreateElement( "instrument" );
        String sectionText = DataAccess.FormatStorselSection( curInstOnLvl );
        XmlElement instrumentNameXMLElement = xmlDoc.CreateElement( "instrumentName" );
        instrumentNameXMLElement.AppendChild( xmlDoc.CreateTextNode( sectionText ) );
        instrumentXMLElement.AppendChild( instrumentNameXMLElement );

        XmlElement instrumentStartPageXMLElement = xmlDoc.CreateElement( "instrumentStartPage" );
        instrumentStartPageXMLElement.AppendChild( xmlDoc.CreateTextNode( curInstOnLvl.Provision.PageFromDocStart.ToString() ) );
        instrumentXMLElement.AppendChild( instrumentStartPageXMLElement );

        filesNode.AppendChild( instrumentXMLElement );

        // companiesList is appended even when the instrument has no ordinary addresses, so it can
        // be empty.
        XmlElement companiesListXMLElement = xmlDoc.CreateElement( "companiesList" );
        instrumentXMLElement.AppendChild( companiesListXMLElement );

        MainElementList addresses = new MainElementList();
        //addresses list is sorted by page number and character offset
        curInstOnLvl.AddToList(
          addresses
          , SourceElementType.Address);
          
        // Sorting by location puts the company entries in document order.
        addresses.SortByLocation();

        List<Address> subjectPropertyAddress = new List<Address>();

        foreach ( Document.InstrumentAttribute instAttr in addresses )
        {
          if ( instAttr != null )
          {
            if ( instAttr.Type == AttributeType.Address )
            {
              Address curAddress = instAttr as Address;
              if ( null != curAddress )
              {
                // hasAddress turns true for any address, subject property ones included, and alone
                // decides whether the file is saved.
                hasAddress = true;
                // Subject property addresses are held back and written after all of the
                // instrument's companies.
                if ( curAddress.IsSubjectPropertyAddress )
                  subjectPropertyAddress.Add( curAddress );
                else
                {
                  String addressText = curAddress.AddressText;
                  // "N/A" stays when the address names no addressee company.
                  String companyName = "N/A";
                  String page = instAttr.Page.ToString();
                  String section = GetSectionText( instAttr );
                  String associatedTermLabel;

                  if ( curAddress.AddresseeCompany != null )
                  {
                    companyName = curAddress.AddresseeCompany.GetElementText();
                  }

                  XmlElement companyXMLElement = xmlDoc.CreateElement( "company" );
                  companiesListXMLElement.AppendChild( companyXMLElement );

                  XmlElement companyNameXMLElement = xmlDoc.CreateElement( "companyName" );
                  companyNameXMLElement.AppendChild( xmlDoc.CreateTextNode( companyName ) );
                  companyXMLElement.AppendChild( companyNameXMLElement );

                  // Jurisdiction, associated term, company bookmark and co-name are written only
                  // when present; page, section, coAddress and the address bookmark are always
                  // written.
                  if ((curAddress as Address).Jurisdiction != null)
                  {
                    String jurisdiction = curAddress.Jurisdiction.GetElementText();

                    XmlElement companyJurisdictionAndNameXMLElement = xmlDoc.CreateElement("companyJurisdictionAndName");
                    companyJurisdictionAndNameXMLElement.AppendChild(xmlDoc.CreateTextNode(jurisdiction));
                    companyXMLElement.AppendChild(companyJurisdictionAndNameXMLElement);
                  }

                  XmlElement pageXMLElement = xmlDoc.CreateElement( "page" );
                  pageXMLElement.AppendChild( xmlDoc.CreateTextNode( page ) );
                  companyXMLElement.AppendChild( pageXMLElement );

                  XmlElement sectionXMLElement = xmlDoc.CreateElement( "section" );
                  sectionXMLElement.AppendChild( xmlDoc.CreateTextNode( section ) );
                  companyXMLElement.AppendChild( sectionXMLElement );

                  if ( curAddress.AssociatedDefinition != null )
                  {
                    associatedTermLabel = curAddress.AssociatedDefinition.GetElementText();
                    XmlElement associatedTermLabelXMLElement = xmlDoc.CreateElement( "associatedDefinedTermLabel" );
                    associatedTermLabelXMLElement.AppendChild( xmlDoc.CreateTextNode( associatedTermLabel ) );
                    companyXMLElement.AppendChild( associatedTermLabelXMLElement );
                  }

                  // A company can carry two bookmarkLink elements: this one points to the
                  // addressee company, and the one inside coAddressNode points to the address
                  // itself.
                  if ( curAddress.AddresseeCompany != null && !String.IsNullOrEmpty( curAddress.AddresseeCompany.Location.Bookmark ) )
                  {
                    String bookmarkLink = curAddress.AddresseeCompany.Location.Bookmark;
                    XmlElement associatedBookmarkLnkXMLElement = xmlDoc.CreateElement( "bookmarkLink" );
                    associatedBookmarkLnkXMLElement.AppendChild( xmlDoc.CreateTextNode( bookmarkLink ) );
                    companyXMLElement.AppendChild( associatedBookmarkLnkXMLElement );
                  }

                  XmlElement coAddressNodeXMLElement = xmlDoc.CreateElement( "coAddressNode" );
                  if ( curAddress.CoName != null )
                  {
                    String coName = curAddress.CoName.GetElementText();
                    XmlElement coNameXMLElement = xmlDoc.CreateElement( "coName" );
                    coNameXMLElement.AppendChild( xmlDoc.CreateTextNode( coName ) );
                    coAddressNodeXMLElement.AppendChild( coNameXMLElement );
                  }

                  XmlElement coAddressXMLElement = xmlDoc.CreateElement( "coAddress" );
                  coAddressXMLElement.AppendChild( xmlDoc.CreateTextNode( addressText ) );
                  coAddressNodeXMLElement.AppendChild( coAddressXMLElement );

                  String bookLink = instAttr.Location.Bookmark;
                  XmlElement bookmarkLinkXMLElement = xmlDoc.CreateElement( "bookmarkLink" );
                  bookmarkLinkXMLElement.AppendChild( xmlDoc.CreateTextNode( bookLink ) );

                  coAddressNodeXMLElement.AppendChild( bookmarkLinkXMLElement );

                  companyXMLElement.AppendChild( coAddressNodeXMLElement );
                }
              }
            }
          }
        }

        if ( subjectPropertyAddress.Count > 0 )
        {
          // Each subject property address gets its own subjectPropertyAddressesList wrapper
          // holding a single subjectPropertyAddress.
          foreach ( Address subjectPropertyAddrs in subjectPropertyAddress )
          {
            XmlElement subjectPropertyAddresses = xmlDoc.CreateElement( "subjectPropertyAddressesList" );
            instrumentXMLElement.AppendChild( subjectPropertyAddresses );

            // The full address text is written as cityCountyStateCommonwealth, and the street part
            // is added separately when present.
            String cityCountyStateCommonwealth = subjectPropertyAddrs.AddressText;
            String pageSubjectPropertyAddrs = subjectPropertyAddrs.Page.ToString();
            String sectionSubjectPropertyAddrs = GetSectionText( subjectPropertyAddrs );

            XmlElement subjectPropertyAddressXMLElement = xmlDoc.CreateElement( "subjectPropertyAddress" );
            subjectPropertyAddresses.AppendChild( subjectPropertyAddressXMLElement );

            XmlElement cityCountyStateCommonwealthXMLElement = xmlDoc.CreateElement( "cityCountyStateCommonwealth" );
            cityCountyStateCommonwealthXMLElement.AppendChild( xmlDoc.CreateTextNode( cityCountyStateCommonwealth ) );
            subjectPropertyAddressXMLElement.AppendChild( cityCountyStateCommonwealthXMLElement );

            if ( subjectPropertyAddrs.StreetAddress != null )
            {
              XmlElement streetAddressXMLElement = xmlDoc.CreateElement( "streetAddress" );
              streetAddressXMLElement.AppendChild( xmlDoc.CreateTextNode( subjectPropertyAddrs.StreetAddress.GetElementText() ) );
              subjectPropertyAddressXMLElement.AppendChild( streetAddressXMLElement );
            }

            XmlElement subPropertyAddressPageXMLElement = xmlDoc.CreateElement( "page" );
            subPropertyAddressPageXMLElement.AppendChild( xmlDoc.CreateTextNode( pageSubjectPropertyAddrs ) );
            subjectPropertyAddressXMLElement.AppendChild( subPropertyAddressPageXMLElement );

            XmlElement subPropertyAddressSectionXMLElement = xmlDoc.CreateElement( "section" );
            subPropertyAddressSectionXMLElement.AppendChild( xmlDoc.CreateTextNode( sectionSubjectPropertyAddrs ) );
            subjectPropertyAddressXMLElement.AppendChild( subPropertyAddressSectionXMLElement );

            if ( subjectPropertyAddrs.AssociatedKeyWords != null )
            {
              XmlElement associatedKeyWordsXMLElement = xmlDoc.CreateElement( "associatedKeyWords" );
              associatedKeyWordsXMLElement.AppendChild( xmlDoc.CreateTextNode( subjectPropertyAddrs.AssociatedKeyWords.ToString() ) );
              subjectPropertyAddressXMLElement.AppendChild( associatedKeyWordsXMLElement );
            }

            String subjectPropAddrsBookmarkLink = subjectPropertyAddrs.Location.Bookmark;
            XmlElement propertyBookmarkLinkXMLElement = xmlDoc.CreateElement( "bookmarkLink" );
            propertyBookmarkLinkXMLElement.AppendChild( xmlDoc.CreateTextNode( subjectPropAddrsBookmarkLink ) );

            subjectPropertyAddressXMLElement.AppendChild( propertyBookmarkLinkXMLElement );

            // The property id, when present, carries its associated keywords as a child element
            // inside subjectPropertyID.
            if ( subjectPropertyAddrs.SubjectPropertyID != null )
            {
              XmlElement subjectPropertyId = xmlDoc.CreateElement( "subjectPropertyID" );
              subjectPropertyId.AppendChild( xmlDoc.CreateTextNode( subjectPropertyAddrs.SubjectPropertyID.ToString() ) );

              if ( subjectPropertyAddrs.PropertyIDAssociatedKeyWords != null )
              {
                XmlElement propertyIdAssociatedKeyWordsXMLElement = xmlDoc.CreateElement( "propertyIDAssociatedKeyWords" );
                propertyIdAssociatedKeyWordsXMLElement.AppendChild( xmlDoc.CreateTextNode( subjectPropertyAddrs.PropertyIDAssociatedKeyWords.ToString() ) );
                subjectPropertyId.AppendChild( propertyIdAssociatedKeyWordsXMLElement );
              }

              subjectPropertyAddressXMLElement.AppendChild( subjectPropertyId );
            }
          }
        }
      }
      // Save overwrites resultsFile; with no address the call is skipped and any existing file is
      // left as it was.
      if ( hasAddress )
        xmlDoc.Save( resultsFile );
    }

  }
}
