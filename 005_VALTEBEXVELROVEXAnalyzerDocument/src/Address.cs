/*
 * Builds an address attribute for a provision and, once its location is known, links it to nearby
 * elements: a parcel number, the company the address belongs to, that company's jurisdiction and a
 * definition between them. FinalizeAddress drives the work: it scans parcel-ID jargon through
 * FindParcelID, then looks for a party built term right after a state jargon before the address,
 * and falls back to FindAddresseCompany when none is found. Both paths take the nearest preceding
 * party built term as the addressee, call IdentifyCompanyJurisdiction on its location and keep the
 * first definition lying between that term and its anchor. All lookups read the Provision's
 * jargon, built term, definition and section number lists, so those must be filled first;
 * IdentifyCompanyJurisdiction can also re-sort and remove entries in the shared built term list.
 */
using System;

using VALTEBEX.VELROVEX.Analyzer.Jargon;
using VALTEBEX.VELROVEX.Analyzer.Common;
using VALTEBEX.VELROVEX.Analyzer.PhraseEngine;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
  /// <summary>
  /// Each linked part is its own MainElement with a location in the provision; the raw address text
  /// is kept apart and is what ToString returns.
  /// </summary>
  public class Address: InstrumentAttribute
  {
    public MainElement AddresseeCompany
    {
      get
      {
        return m_addresseeCompany;
      }

      set
      {
        m_addresseeCompany = value;
      }
    }

    public MainElement Jurisdiction
    {
      get
      {
        return m_Jurisdiction;
      }

      set
      {
        m_Jurisdiction = value;
      }
    }

    /// <summary>
    /// Set only by FinalizeAddress, to the party built term found right after a state jargon before
    /// the address; stays null when FinalizeAddress falls back to FindAddresseCompany.
    /// </summary>
    public MainElement CoName
    {
      get
      {
        return _mCoName;
      }

      set
      {
        _mCoName = value;
      }
    }

    /// <summary>
    /// The first definition found between the addressee company and its anchor, with its location
    /// type set to UNKNOWN_ELEMENT.
    /// </summary>
    public MainElement AssociatedDefinition
    {
      get
      {
        return m_associatedDefinition;
      }

      set
      {
        m_associatedDefinition = value;
      }
    }

    public MainElement StreetAddress
    {
      get
      {
        return m_streetAddress;
      }

      set
      {
        m_streetAddress = value;
      }
    }

    public MainElement AssociatedKeyWords
    {
      get
      {
        return m_associatedKeyWords;
      }

      set
      {
        m_associatedKeyWords = value;
      }
    }

    /// <summary>
    /// Filled only by FindParcelID, spanning from the end of the parcel-ID jargon, or one word
    /// later after a ":" or "#", to the end of the number.
    /// </summary>
    public MainElement SubjectPropertyID
    {
      get
      {
        return m_subjectPropertyID;
      }

      set
      {
        m_subjectPropertyID = value;
      }
    }

    public MainElement PropertyIDAssociatedKeyWords
    {
      get
      {
        return m_propertyIDAssociatedKeyWords;
      }

      set
      {
        m_propertyIDAssociatedKeyWords = value;
      }
    }

    /// <summary>
    /// Read-only; set by the three-argument constructor and by CopyFrom, and empty otherwise.
    /// </summary>
    public string AddressText
    {
      get
      {
        return m_addressText;
      }
    }

    /// <summary>
    /// When true, FinalizeAddress also accepts parcel-ID jargon placed shortly before
    /// AssociatedKeyWords instead of only right after the address.
    /// </summary>
    public bool IsSubjectPropertyAddress { get; set; } = false;
    public string CountryText { get; set; }
    public MainElement CompanyAliasName
    {
      get
      {
        return m_companyAliasName;
      }

      set
      {
        m_companyAliasName = value;
      }
    }

    /// <summary>
    /// Leaves every linked part null and the text empty; CopyFrom can fill it afterwards.
    /// </summary>
    public Address()
    {
    }
    public Address(MainElement source, MainElement addressee, string addressText) :
    base(source, AttributeType.Address)
    {
      m_addressText = addressText;

      // A null addressee is allowed and leaves AddresseeCompany null until FinalizeAddress sets
      // it.
      if(addressee != null)
      {
        m_addresseeCompany = new MainElement(addressee);
        // The copy is retyped as an instrument attribute; its text is read at once and the result
        // discarded.
        m_addresseeCompany.Location.Type = LocationType.INSTR_ATTRIBUTE;
        m_addresseeCompany.GetElementText();
      }
    }
    /// <summary>
    /// Must run after Provision and Location are set, because every lookup below is keyed to this
    /// address's sentence and word offsets.
    /// </summary>
    public void FinalizeAddress()
    {

      BuiltTerm partyB                                    = null,
      partyBJurisdiction                           = null;
      BuiltTermList builtTerms                            = Provision.BuiltTerms;
      DefinitionList definitions                          = Provision.Definitions;
      BuiltTermList jurisdictions                         = new BuiltTermList();
      string addressText                                  = GetElementText();
      // The sentence where the address ends, used to test whether the address runs to the last
      // word of that sentence.
      Sentence sent                                       = Provision.Sentences[Location.End.OffsetSentence];
      bool parcelIDFound                                  = false;

      foreach(Jargon jargon in Provision.JargonList)
      {
        if(jargon.HasType(JargonTypes.ParcelID))
        {
          // FindParcelID is evaluated last, so it only runs once the position tests pass; if it
          // then fails, the branches below are still tried and may call it again. The second
          // branch wants the jargon in the address's last sentence within one content-bearing
          // word; the third wants it at offset -1 of the next sentence with the address ending
          // within one word of its sentence end.
          if(
            this.IsSubjectPropertyAddress == true &&
            this.AssociatedKeyWords != null &&
            jargon.Location.End.OffsetSentence == AssociatedKeyWords.Location.Start.OffsetSentence &&
            jargon.Location.End.OffsetWord < AssociatedKeyWords.Location.Start.OffsetWord &&
            jargon.GetContentBearingWordDistance(this.AssociatedKeyWords) < 5 &&
            FindParcelID(jargon) == true
            )
          {
            // when dealing with a mortgage or roplicate mortgage
            // and there is text like "RE:", we guess that the following text is the 
            // subject real estate address and the parcel id. This part could be wrong
            // but it should mostly be correct
            break;
          }
          else
            if(jargon.Location.Start.OffsetSentence == this.Location.End.OffsetSentence &&
            this.GetContentBearingWordDistance(jargon) <= 1)
            parcelIDFound = FindParcelID(jargon);
          else
              if(jargon.Location.Start.OffsetSentence == this.Location.End.OffsetSentence + 1 &&
              jargon.Location.Start.OffsetWord == -1 &&
              sent.OriginalWordCodes.UpperBound - Location.End.OffsetWord <= 1)
            parcelIDFound = FindParcelID(jargon);
        }

        // Stops at the first parcel jargon that yields a number; in the subject-property branch
        // the break above ends the loop directly.
        if(parcelIDFound == true)
          break;
      }

      // Sorting first keeps the built terms in document order for the range searches below.
      builtTerms.SortByLocation();
      // Looks for a state jargon at most 20 back from the start of the address; the range from its
      // end to the address start is where a party term is searched.
      Jargon jurisdictionJargon = Provision.JargonList.FindJargonTypeBefore(JargonTypes.State,
                                                                             Location.Start,
                                                                             20);

      if(jurisdictionJargon != null)
      {
        Location jurisdictionLocation = new Location(jurisdictionJargon.Location.End,
                                                     Location.Start);

        if(builtTerms.FindAllWithinLocation(jurisdictionLocation, ref jurisdictions) == true)
        {
          foreach(BuiltTerm builtTerm in jurisdictions)
          {
            // Only a party built term directly after the state jargon, with no content-bearing
            // word between, counts; the first such term wins.
            if(builtTerm.HasAnyOfTypes(BuiltTerm.PartyBTType) == true &&
               Math.Abs(jurisdictionJargon.ContentBearingWordDistanceBetween(builtTerm)) == 0)
            {
              partyB = builtTerm;
              break;
            }
          }
        }
      }
      // With no such term, the addressee is sought from an "address" keyword instead.
      if(partyB == null)
        // cannot always find a matching jurisdiction
        FindAddresseCompany();

      else
      {
        CoName = partyB;
        // The list is reused to collect party built terms that lie earlier in partyB's sentence.
        jurisdictions = new BuiltTermList();

        // we need to find the providing party before the jurisdiction
        // this is because the associated definition appears before the jurisdiction in some cases
        foreach(BuiltTerm builtTerm in builtTerms)
        {
          if(builtTerm.Location.Start.OffsetSentence == partyB.Location.Start.OffsetSentence &&
             builtTerm.Location.Start.OffsetWord < partyB.Location.Start.OffsetWord &&
             builtTerm.HasAnyOfTypes(BuiltTerm.PartyBTType) == true)
            jurisdictions.Add(builtTerm);
        }

        // Without an earlier party term there is no addressee, so Jurisdiction and
        // AssociatedDefinition stay unset.
        if(jurisdictions.IsEmpty == true)
          return;

        // we need to find the providing party build term, because the jurisdictin build term
        // we are looking for should be before the provided party
        jurisdictions.SortByLocation();
        // After sorting, Tail is the party term closest before partyB; with candidates at words 2
        // and 9 and partyB at 15, the one at 9 is taken.
        partyBJurisdiction = jurisdictions.Tail;

        AddresseeCompany = new MainElement(partyBJurisdiction);
        AddresseeCompany.Location.Type = LocationType.INSTR_ATTRIBUTE;

        MainElement jurisdiction;
        IdentifyCompanyJurisdiction(partyBJurisdiction.Location,
                                    out jurisdiction);

        if(jurisdiction != null)
          Jurisdiction = jurisdiction;

        // A definition is looked for only in the gap between the addressee term and partyB.
        Location definitionLocation = new Location(partyBJurisdiction.Location.End,
                                                   partyB.Location.Start);
        SourceElementList foundDefinitions = new SourceElementList();

        if(definitions.FindAllWithinLocation(definitionLocation, ref foundDefinitions) == true)
        {
          AssociatedDefinition = new MainElement(foundDefinitions.Head);
          AssociatedDefinition.Location.Type = LocationType.UNKNOWN_ELEMENT;
        }
      }
    }

    /// <summary>
    /// Assigns references, so both addresses share the same MainElement objects afterwards rather
    /// than separate copies.
    /// </summary>
    public void CopyFrom(Address source)
    {
      base.CopyFrom(source);
      m_addresseeCompany = source.m_addresseeCompany;
      _mCoName = source._mCoName;
      m_Jurisdiction = source.m_Jurisdiction;
      m_associatedDefinition = source.m_associatedDefinition;
      m_streetAddress = source.m_streetAddress;
      m_associatedKeyWords = source.m_associatedKeyWords;
      m_subjectPropertyID = source.m_subjectPropertyID;
      m_propertyIDAssociatedKeyWords = source.m_propertyIDAssociatedKeyWords;
      m_addressText = source.m_addressText;
      m_companyAliasName = source.m_companyAliasName;
      IsSubjectPropertyAddress = source.IsSubjectPropertyAddress;
      CountryText = source.CountryText;
    }
    public override string ToString()
    {
      return m_addressText;
    }
    /// <summary>
    /// Fallback addressee search anchored on an "address" keyword earlier in the same sentence as
    /// the address; it returns early, leaving the fields unset, whenever a step finds nothing.
    /// </summary>
    private void FindAddresseCompany()
    {
      JargonList jargons                     = Provision.JargonList;
      BuiltTermList builtTerms               = Provision.BuiltTerms;
      DefinitionList definitions             = Provision.Definitions;
      MainElementList candidates             = Provision.CapitalizedTerms;
      JargonList addressJargons              = new JargonList();
      Jargon correctAddresseJargon           = null;
      BuiltTerm candidate                    = null;
      BuiltTermList candidates2              = null;
      MainElement foundJurisdiction          = null;
      Location definitionLocation;
      SourceElementList foundDefinitions;

      // first find the addresse company jargon
      foreach(Jargon candidateJargon in jargons)
      {
        // Only jargon whose text is exactly "address", ignoring case, and of type Address
        // qualifies.
        if(candidateJargon.Location.Start.OffsetSentence == this.Location.Start.OffsetSentence &&
           candidateJargon.Location.Start.OffsetWord < this.Location.Start.OffsetWord &&
           candidateJargon.HasType(JargonTypes.Address) &&
           candidateJargon.GetElementText().Equals("address", StringComparison.InvariantCultureIgnoreCase))
          addressJargons.Add(candidateJargon);
      }

      if(addressJargons.IsEmpty == true)
        return;

      addressJargons.SortByLocation();
      // Tail after sorting is the keyword nearest to the address.
      correctAddresseJargon = addressJargons.Tail;

      // When words separate the keyword from the address, the gap must be a single capitalized
      // term touching both sides and at most 5 content-bearing words long; otherwise no addressee
      // is set. The term is only checked, not stored.
      if(correctAddresseJargon.ContentBearingWordDistanceBetween(this) != 0)
      {
        // we have some text between the addressee jargon and the address 

        Location location = new Location(correctAddresseJargon.Location.End,
                                         Location.Start);
        int index;
        MainElement builtTerm = candidates.FindWithinLocation(location,
                                                              out index);

        if(builtTerm == null
           ||
           correctAddresseJargon.ContentBearingWordDistanceBetween(builtTerm) != 0 ||
           builtTerm.ContentBearingWordDistanceBetween(this) != 0 ||
           builtTerm.GetContentBearingWordCount() > 5)
          return;

      }

      // Party built terms before the keyword in its sentence are the addressee candidates; the
      // nearest one, the sorted Tail, is chosen.
      candidates2 = new BuiltTermList();

      foreach(BuiltTerm builtTerm in builtTerms)
      {
        if(builtTerm.Location.Start.OffsetSentence == correctAddresseJargon.Location.Start.OffsetSentence &&
           builtTerm.Location.Start.OffsetWord < correctAddresseJargon.Location.Start.OffsetWord &&
           builtTerm.HasAnyOfTypes(BuiltTerm.PartyBTType) == true)
          candidates2.Add(builtTerm);
      }

      if(candidates2.IsEmpty == true)
        return;

      candidates2.SortByLocation();
      candidate = candidates2.Tail;
      AddresseeCompany = new MainElement(candidate);
      AddresseeCompany.Location.Type = LocationType.INSTR_ATTRIBUTE;
      IdentifyCompanyJurisdiction(candidate.Location,
                                  out foundJurisdiction);

      if(foundJurisdiction != null)
        Jurisdiction = foundJurisdiction;

      // The associated definition must lie between the chosen party term and the keyword.
      definitionLocation = new Location(candidate.Location.End,
                                        correctAddresseJargon.Location.Start);
      foundDefinitions = new SourceElementList();

      if(definitions.FindAllWithinLocation(definitionLocation,
                                           ref foundDefinitions) == true)
      {
        AssociatedDefinition = new MainElement(foundDefinitions.Head);
        AssociatedDefinition.Location.Type = LocationType.UNKNOWN_ELEMENT;
      }
    }
    /// <summary>
    /// Sets companyJurisdiction to null first and returns as soon as a jurisdiction tied to
    /// companyLocation is found. Two patterns are tried in turn: a country jargon right after a
    /// party built term and followed by company jargon, then state, jurisdiction or country built
    /// terms linked back to a company built term.
    /// </summary>
    private void IdentifyCompanyJurisdiction(Location companyLocation, out MainElement companyJurisdiction)
    {
      companyJurisdiction = null;
      BuiltTerm builtTerm;
      BuiltTermList builtTerms = this.Provision.BuiltTerms;
      MainElementList capitalizedTerms = this.Provision.CapitalizedTerms;
      JargonList jargons = this.Provision.JargonList;
      MainElementList parentheticals = this.Provision.ParentheticalTerms;
      MainElementList definitions = this.Provision.Definitions;

      // Sorting keeps the built terms in document order for the before-in-sentence searches below.
      builtTerms.SortByLocation();

      int index = 0;
      // MoveToNext advances index, so the loop ends when index reaches UpperBound.
      while(index < jargons.UpperBound)
      {
        Jargon jargon = jargons.MoveToNext(ref index);

        if(jargon.HasAnyOfTypes(JargonType.CountryJargon) == false)
          continue;

        Point point = jargon.Location.Start;

        // The built term nearest before the country jargon in the same sentence; the jargon may
        // follow it directly or after a parenthetical that is a definition.
        builtTerm = (BuiltTerm) builtTerms.FindElementOfTypeBeforeInSameSent(LocationType.BUILT_TERM,
                                                                              point);

        if(builtTerm == null)
          continue;

        // now if we found a built term and it is not the required build term, but a parentheticals
        // which is a definition we should continue because we found a defined jurisdiction
        if(builtTerm.ContentBearingWordDistanceBetween(jargon) != 0)
        {
          Element parenthetical = parentheticals.FindElementOfTypeFromInSameSent(LocationType.PARENTHESIS,
                                                                                 builtTerm.Location.End);
          if(parenthetical == null ||
                builtTerm.ContentBearingWordDistanceBetween(parenthetical) != 0 ||
                parenthetical.ContentBearingWordDistanceBetween(jargon) != 0 ||
                definitions.ContainsWithinElement(parenthetical) == false)
            continue;
        }

        // Only a party built term can be the company whose jurisdiction this country jargon
        // describes.
        if(builtTerm.HasAnyOfTypes(BuiltTerm.PartyBTType))
        {
          // Read at index as left by MoveToNext.
          Jargon nextJargon = jargons[index];

          if(nextJargon != null &&
             ((nextJargon.HasAnyOfTypes(JargonType.CompanyJargon)) || nextJargon.HasType(JargonTypes.CompanyJargon)))
          {
            // if the corporate entity keywords follow the address desctiption
            // for example 'located in litle rock Arkansas, a Delaware company'
            if(jargon.GetWordDistance(nextJargon.Location.Start) <= 1)
            {
              //the bigger location should extend from the start of the location of the country
              // to the end of the corporate entity jargon
              Location bigger = new Location(nextJargon.Location);
              // The combined span starts at the country jargon and ends at the end of the company
              // jargon.
              bigger.Start = point;
              bigger.Type = LocationType.UNKNOWN_ELEMENT;
              int index1;
              BuiltTerm tmpBT = builtTerms.FindExactLocation(bigger,
                                                             out index1);
              if(tmpBT != null)   // the bigger location alread exists in the main elements list
              {
                // An existing built term with exactly this span is removed from the provision's
                // shared list even when it does not belong to companyLocation.
                builtTerms.RemoveAt(index1);

                // Only a match with the requested company returns; other matches let the scan go
                // on.
                if(companyLocation == builtTerm.Location)
                {
                  companyJurisdiction = new MainElement(tmpBT);
                  return;
                }
              }
              else
              {
                // When no built term covers the span, a bare element with that location is built
                // instead.
                MainElement me = new MainElement();
                me.Location = bigger;
                me.Provision = this.Provision;

                if(companyLocation == builtTerm.Location)
                {
                  companyJurisdiction = me;
                  return;
                }
              }
            }
          }
        }
      }

      // Second pattern: a jurisdiction-like built term within 2 content-bearing words after, or
      // overlapping, second-party jargon, with company jargon earlier in the sentence preceded by
      // a Company built term at companyLocation.
      foreach(BuiltTerm bt in builtTerms)
      {
        if(bt.Type == BuiltTermType.State
           || bt.Type == BuiltTermType.Jurisdiction
           || bt.Type == BuiltTermType.Country)
        {
          Jargon of = jargons.FindJargonTypeBefore(JargonTypes.SecondPartyJargon, bt.Location.End);
          if(of != null &&
             of.Location.Start.OffsetSentence == bt.Location.Start.OffsetSentence)
          {
            if(of.ContentBearingWordDistanceBetween(bt) <= 2 ||  // few words between the jurisdiciton and of
               bt.Location.OverlappedOnLeftSide(of.Location))   // overlap with the built term
            {
              Jargon jg = jargons.FindJargonTypeBefore(JargonTypes.CompanyJargon, of.Location.Start);
              if(jg != null && jg.Location.Start.OffsetSentence == of.Location.Start.OffsetSentence)
              {
                builtTerm = (BuiltTerm) builtTerms.FindElementOfTypeBeforeInSameSent(LocationType.BUILT_TERM,
                                                                                      jg.Location.Start);
                if(builtTerm != null && builtTerm.Type == BuiltTermType.Company && companyLocation == builtTerm.Location)
                {
                  companyJurisdiction = new MainElement(bt);
                  return;
                }
              }
            }
          }
        }
      }
    }
    /// <summary>
    /// Returns true and sets SubjectPropertyID and PropertyIDAssociatedKeyWords only for the first
    /// section number that fits; returns false and leaves both untouched otherwise.
    /// </summary>
    private bool FindParcelID(Jargon parcelJargon)
    {
      SectionNumberTextList sectionNumbers = this.Provision.SectionNumbers;
      Sentence sentence = Provision.Sentences[parcelJargon.Location.End.OffsetSentence];
      bool found = false;

      foreach(SectionNumberText sectionNumber in sectionNumbers)
      {
        // The number must start at or after the jargon's end in the same sentence, with at most
        // one content-bearing word between.
        if(sectionNumber.Location.Start.OffsetSentence == parcelJargon.Location.End.OffsetSentence &&
            sectionNumber.Location.Start.OffsetWord >= parcelJargon.Location.End.OffsetWord &&
            parcelJargon.GetContentBearingWordDistance(sectionNumber) <= 1)
        {
          Location location = new Location(parcelJargon.Location.End,
                                           sectionNumber.Location.End);
          location.Type = LocationType.UNKNOWN_ELEMENT;

          // A jargon ending on the last word has no following word to read, so that number is
          // skipped and the loop goes on.
          if(parcelJargon.Location.End.OffsetWord < sentence.OriginalWordCodes.UpperBound)
          {
            uint code = sentence.OriginalWordCodes[parcelJargon.Location.End.OffsetWord + 1];
            string decodedText = Provision.Encoder.Decode((int) code);

            // A separator right after the jargon is dropped from the span, so with "Parcel ID:
            // 12-345" the start moves from the jargon's last word onto the ":" position plus one.
            if(decodedText == ":" ||
               decodedText == "#")
              location.Start.OffsetWord++;

            // The element carries the jargon's other data but takes the computed span as its
            // location.
            MainElement me = new MainElement(parcelJargon);
            me.Location = location;
            found = true;
            SubjectPropertyID = me;
            SubjectPropertyID.Location.Type = LocationType.UNKNOWN_ELEMENT;
            PropertyIDAssociatedKeyWords = new MainElement(parcelJargon);
            PropertyIDAssociatedKeyWords.Location.Type = LocationType.UNKNOWN_ELEMENT;
            break;
          }
        }
      }

      return found;
    }
    #region Private Member Variables
    private MainElement m_addresseeCompany;
    private MainElement _mCoName;
    private MainElement m_Jurisdiction;
    private MainElement m_associatedDefinition;
    private MainElement m_streetAddress;
    /// <summary>
    /// Set from outside; FinalizeAddress only reads it when IsSubjectPropertyAddress is true.
    /// </summary>
    private MainElement m_associatedKeyWords;    // keywords like re: and Subject
    private MainElement m_subjectPropertyID;
    private MainElement m_propertyIDAssociatedKeyWords;
    /// <summary>
    /// Starts empty, so ToString returns an empty string for an address built with the
    /// parameterless constructor.
    /// </summary>
    private string m_addressText = String.Empty;
    /// <summary>
    /// Only reachable through CompanyAliasName and CopyFrom; nothing in this class fills it.
    /// </summary>
    private MainElement m_companyAliasName = null;
    #endregion
  }
}
