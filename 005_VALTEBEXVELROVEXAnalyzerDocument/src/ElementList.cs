/*
 * Keeps an ordered list of document elements and offers lookups, searches, sorts, removals and
 * splits based on where each element sits, plus the grouping of provisions into signature blocks.
 * Most lookups scan the list in its current order and stop at the first match. They report that
 * match's index, or -1 and null when nothing matches, so what "first" or "before" returns depends
 * on whether the list was sorted beforehand, for example by SortByLocation. The SearchForward and
 * SearchBackward families share a cursor passed by ref: -1 means start from an end, and a failed
 * search resets it to -1. BreakPossibleSignatureBlock sets SignatureBlockType through
 * IdentifyHeadAliasElementType and then uses it to decide where blocks split. The comparer classes
 * at the end supply the orderings used by the Sort methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using VALTEBEX.VELROVEX.Analyzer.Common;
using VALTEBEX.VELROVEX.Analyzer.Jargon;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
  /// <summary>
  /// Besides the elements themselves, an instance can carry signature-block data: the parties, a
  /// head provision, alias names and the block type chosen by BreakPossibleSignatureBlock.
  /// </summary>
  public class ElementList : LazyLoadList<Element>
  {
    public ElementList m_partiesListForSignature;
    public Provision m_headSignatureBlock;
    private ElementList m_aliasName;

    public ElementList PartiesListForSignature
    {
      get { return m_partiesListForSignature; }

      set { m_partiesListForSignature = value; }
    }
    public Provision HeadSignatureBlock
    {
      get { return m_headSignatureBlock; }

      set { m_headSignatureBlock = value; }
    }
    /// <summary>
    /// Created on first read, so callers such as BreakPossibleSignatureBlock can add to it without
    /// a null check. Assigning null makes the next read create a fresh empty list.
    /// </summary>
    public ElementList AliasName
    {
      get { return m_aliasName ?? ( m_aliasName = new ElementList() ); }

      set { m_aliasName = value; }
    }

    public SignatureBlockType SignatureBlockType { get; set; }

    /// <summary>
    /// A direct cast, so an element of another type throws InvalidCastException rather than
    /// returning null. The same holds for HeadAs, TailAs and MoveToNextAs.
    /// </summary>
    public TLocal ItemAs<TLocal>(int index) where TLocal : Element
    {
      return ((TLocal)this[index]);
    }

    public TLocal HeadAs<TLocal>() where TLocal : Element
    {
      return ((TLocal)this.Head);
    }

    public TLocal TailAs<TLocal>() where TLocal : Element
    {
      return ((TLocal)this.Tail);
    }

    public TLocal MoveToNextAs<TLocal>(ref int index) where TLocal : Element
    {
      return ((TLocal)base.MoveToNext(ref index));
    }

    /// <summary>
    /// Writes one line per element, using each element's own ToString.
    /// </summary>
    public override string ToString()
    {
      var sb = new StringBuilder();
      foreach (var item in this)
      {
        sb.AppendLine(item.ToString());
      }
      return sb.ToString();
    }

    /// <summary>
    /// Joins the elements' XML in list order with no wrapper element or separators.
    /// </summary>
    public virtual string ToXml()
    {
      var sb = new StringBuilder();
      foreach (var item in this)
      {
        sb.Append(item.ToXml());
      }
      return sb.ToString();
    }

    /// <summary>
    /// True when some element lies inside srcLocation. This is the opposite direction from
    /// ContainsLocationWithin, which asks whether srcLocation lies inside an element.
    /// </summary>
    public bool ContainsWithinLocation(Location srcLocations)
    {
      int pos;
      return (FindWithinLocation(srcLocations, out pos) != null);
    }

    public bool ContainsWithinElement(Element element)
    {
      return ContainsWithinLocation(element.Location);
    }

    /// <summary>
    /// Looks for an element whose location is contained in srcLocation. FindLocationWithin below
    /// tests the reverse containment.
    /// </summary>
    public virtual Element FindWithinLocation(Location srcLocation, out int pos)
    {
      int nLen = this.Count;
      pos = 0;
      while (pos < nLen)
      {
        Element element = this[pos];
        if (element.Location.ContainedIn(srcLocation))
        {
          return element;
        }
        pos++;
      }
      pos = -1;
      return null;
    }

    /// <summary>
    /// Looks for an element whose location contains srcLocation, which includes an element at
    /// exactly the same location.
    /// </summary>
    public virtual Element FindLocationWithin(Location srcLocation, out int pos)
    {
      int nLen = this.Count;
      pos = 0;
      while (pos < nLen)
      {
        var element = this[pos];
        var location = element.Location;
        if (srcLocation.ContainedIn(location))
        {
          return (element);
        }
        pos++;
      }
      pos = -1;
      return (null);
    }

    /// <summary>
    /// Same test as FindLocationWithin, but an element whose location equals srcLocation is
    /// skipped, so only strictly enclosing elements match.
    /// </summary>
    public Element FindLocationInButNotEqual(Location srcLocation, out int pos)
    {
      int nLen = this.Count;
      pos = 0;
      while (pos < nLen)
      {
        var element = this[pos];
        Location location = element.Location;
        if ((srcLocation.ContainedIn(location)) && (srcLocation != location))
        {
          return (element);
        }
        pos++;
      }
      pos = -1;
      return (null);
    }

    /// <summary>
    /// Uses the strict test, so an element at exactly srcLocation alone does not make this true.
    /// </summary>
    public bool ContainedWithinLocation(Location srcLocation)
    {
      int pos;
      return (FindLocationInButNotEqual(srcLocation, out pos) != null);
    }

    public bool ContainsElementWithin(Element element)
    {
      return (ContainsLocationWithin(element.Location));
    }

    public bool ContainsLocationWithin(Location location)
    {
      int pos;
      return (FindLocationWithin(location, out pos) != null);
    }

    /// <summary>
    /// Compares either the start or the end point of each element with srcLocPoint, chosen by
    /// bFindStart. The incoming value of pos is ignored and overwritten.
    /// </summary>
    public virtual Element FindLocation(bool bFindStart, Point srcLocPoint, ref int pos)
    {
      int nLen = this.Count;
      pos = 0;
      while (pos < nLen)
      {
        var element = this[pos];
        var location = bFindStart ? element.Location.Start : element.Location.End;

        if (location == srcLocPoint)
        {
          return element;
        }
        pos++;
      }
      pos = -1;
      return null;
    }

    /// <summary>
    /// Matches on location equality, not object identity, so a different element at the same
    /// location counts as found.
    /// </summary>
    public virtual Element FindExactLocation(Location srcLocation, out int pos)
    {
      int nLen = this.Count;
      pos = 0;
      while (pos < nLen)
      {
        Element element = this[pos];
        if (element.Location == srcLocation)
        {
          return element;
        }

        pos++;
      }

      pos = -1;
      return null;
    }

    public bool ContainsElement(Element element)
    {
      return ContainsLocation(element.Location);
    }

    public bool ContainsLocation(Location location)
    {
      int pos;
      return (FindExactLocation(location, out pos) != null);
    }

    /// <summary>
    /// Returns the first element in list order that starts strictly after locPoint. On a
    /// location-sorted list, that is the nearest following element.
    /// </summary>
    public Element FindElementFrom(Point locPoint)
    {
      return this.FirstOrDefault(item => item.Location.Start > locPoint);
    }

    /// <summary>
    /// Matches elements of the given type that start at or after locPoint within the same paragraph
    /// and sentence offsets as locPoint.
    /// </summary>
    public Element FindElementOfTypeAfterInSameSentence(LocationType locationType, Point locPoint)
    {
      return (this.FirstOrDefault(item => item.Location.Type == locationType && item.Location.Start >= locPoint &&
                         item.Location.Start.OffsetParagraph == locPoint.OffsetParagraph &&
                         item.Location.Start.OffsetSentence == locPoint.OffsetSentence));
    }

    public bool ContainsElementOfTypeAfterInSameSentence(LocationType locType, Point locPoint)
    {
      return (FindElementOfTypeAfterInSameSentence(locType, locPoint) != null);
    }

    /// <summary>
    /// Returns the first element in list order that starts before locPoint. On a location-sorted
    /// list, that is the earliest such element, not the nearest one.
    /// </summary>
    public Element FindElementBefore(Point locPoint)
    {
      return this.FirstOrDefault(item => item.Location.Start < locPoint);
    }

    /// <summary>
    /// Returns the index of the first element whose text matches ignoring case, or -1 when element
    /// is null, the list is empty or nothing matches.
    /// </summary>
    public int FindByText(Element element)
    {
      int ret = -1;
      if (element != null && this.Count > 0)
      {
        Element item = FindElementByText(element);
        if (item != null)
        {
          ret = this.IndexOf(item);
        }
      }
      return ret;
    }

    /// <summary>
    /// Scans from the end, so on a location-sorted list it finds the nearest matching element that
    /// ends at or before locPoint in the same sentence.
    /// </summary>
    public Element FindElementOfTypeBeforeInSameSentence(LocationType locType, Point locPoint)
    {
      for (int i = UpperBound; i >= 0; i--)
      {
        var item = this[i];
        if (item.Location.Type == locType && item.Location.End <= locPoint &&
           item.Location.End.OffsetParagraph == locPoint.OffsetParagraph &&
           item.Location.End.OffsetSentence == locPoint.OffsetSentence)
        {
          return (item);
        }
      }
      return (null);
    }

    /// <summary>
    /// Every element is cast to MainElement, so the list must hold only MainElement instances.
    /// Matches are appended to meList, which may already hold items. The result is true only if at
    /// least one element was added.
    /// </summary>
    public bool FindAllWithinLocation(Location srcLocation, MainElementList meList)
    {
      int nLen = meList.Count;
      // Only strict containment is accepted: an element at exactly srcLocation is skipped.
      foreach (MainElement mainElement in this)
      {
        Location location = mainElement.Location;
        if (location.ContainedIn(srcLocation) && location != srcLocation)
        {
          meList.Add(mainElement);
        }
      }

      return (meList.Count > nLen);
    }

    /// <summary>
    /// Returns the first element contained in srcLocation, including one equal to it.
    /// </summary>
    public MainElement SearchAllWithinLocation(Location srcLocation, MainElementList meList)
    {
      MainElement mainElement = null;
      foreach (var item in this)
      {
        var candidate = (MainElement)item;
        if (candidate.Location.ContainedIn(srcLocation))
        {
          mainElement = candidate;
          break;
        }
      }

      return (mainElement);
    }

    public bool ContainsElementOfTypeBeforeInSameSentence(LocationType locType,
        Point locPoint)
    {
      return (FindElementOfTypeBeforeInSameSentence(locType, locPoint) != null);
    }

    /// <summary>
    /// Removes only the first element at exactly this location. It returns false for a null
    /// location or when no element matches.
    /// </summary>
    public bool RemoveLocation(Location location)
    {
      int pos;
      if ((location != null) && (FindExactLocation(location, out pos) != null))
      {
        this.RemoveAt(pos);
        return (true);
      }
      return (false);
    }

    /// <summary>
    /// Each entry removes at most one element, so two elements sharing a location need that
    /// location listed twice.
    /// </summary>
    public void RemoveLocations(Location[] locations)
    {
      if (locations != null && locations.Length > 0)
      {
        foreach (Location t in locations)
                {
                    RemoveLocation(t);
                }
      }
    }

    /// <summary>
    /// The array has the same order and length as the list, so index i in the array belongs to
    /// element i.
    /// </summary>
    public Location[] GetLocations()
    {
      int nLen = this.Count;
      var locations = new Location[nLen];
      for (int i = 0; i < nLen; i++)
      {
        locations[i] = this[i].Location;
      }
      return (locations);
    }

    /// <summary>
    /// Returns the index of the first element whose word distance from aElement equals aDistance,
    /// as computed by aElement.GetWordDistance.
    /// </summary>
    public virtual int FindPositionAtWordDistance(Element aElement, int aDistance)
    {
      return (this.FindIndex(
         item => (aElement.GetWordDistance(item) == aDistance)));
    }

    public virtual Element FindAtWordDistance(Element aElement, int aDistance)
    {
      int pos = FindPositionAtWordDistance(aElement, aDistance);
      return ((pos >= 0) ? this[pos] : null);
    }

    /// <summary>
    /// The sign of the element's distance to the point is flipped before comparing, so this matches
    /// when GetWordDistance gives -aDistance.
    /// </summary>
    public Element FindAtWordDistance(Point aLocPoint, int aDistance)
    {
      foreach (Element elem in this)
      {
        if (-elem.GetWordDistance(aLocPoint) == aDistance)
        {
          return elem;
        }
      }
      return (null);
    }

    /// <summary>
    /// An element qualifies if its end lies in sentence nSentence while its start word is after
    /// nWord, or if its end lies in a later sentence. Paragraph offsets are not compared.
    /// </summary>
    public Element FindNextElement(int nSentence, int nWord, out int outPos)
    {
      int len = this.Count;
      outPos = -1;
      for (int index = 0; index < len; index++)
      {
        Element element = this[index];
        if (((element.Location.End.OffsetSentence == nSentence) &&
             (element.Location.Start.OffsetWord > nWord)) ||
            (element.Location.End.OffsetSentence > nSentence))
        {
          outPos = index;
          return (element);
        }
      }
      return (null);
    }

    /// <summary>
    /// The first element that starts at or after aLoc.End decides the outcome. It is returned if it
    /// is within nSentences and nWords, and otherwise the search stops with pos -1 instead of
    /// trying later elements. When aLoc is null, the next element is returned with no distance
    /// test.
    /// </summary>
    public Element SearchForward(ref int pos, Location aLoc, int nWords,
      int nSentences, bool bExactDistance)
    {
      int iWordDistance = 0;

      if (pos == -1)
      {
        pos = 0;
      }

      // The loop continues only while pos stays in range, so it relies on MoveToNext moving pos
      // past each element it returns.
      while (pos < this.Count && pos >= 0)
      {
        var newElement = MoveToNext(ref pos);

        if (aLoc == null)
        {
          return (newElement);
        }

        int locEndSentence = aLoc.End.OffsetSentence;
        int locEndWord = aLoc.End.OffsetWord;
        int locStartSentence = newElement.Location.Start.OffsetSentence;
        int locStartWord = newElement.Location.Start.OffsetWord;
        // Makes the distance count the candidate's start word itself. Example: aLoc ends at word 5
        // and the candidate starts at word 8 of the same sentence; this gives 9 - 5 = 4.
        locStartWord += 1;

        if (newElement.Location.Start >= aLoc.End)
        {
          // A sentence limit of -1 with a word limit of 0 turns off both distance checks.
          if (nSentences == -1 && nWords == 0)
          {
            // return new element if it has been set to ignore all distance
            return (newElement);
          }

          // With nSentences at 0, only a candidate in the same sentence passes. With
          // bExactDistance, the sentence gap must equal nSentences exactly.
          var sentenceDistance = locStartSentence - locEndSentence;
          if (sentenceDistance > nSentences
            || (bExactDistance == true && sentenceDistance != nSentences))
          {
            pos = -1;
            return (null);
          }

          if (nWords == 0)
          {
            return (newElement);
          }

          if (locStartSentence == locEndSentence)
          {
            iWordDistance = (locStartWord - locEndWord);
          }
          else
          {
            // Adds the words left in aLoc's last sentence, every word of the sentences in between,
            // and the words up to the candidate's start. Example: aLoc ends at word 7 of sentence
            // 1, which has 10 words, and the candidate starts at word 2 of sentence 2. That gives
            // 3 + 3 = 6.
            for (int i = locEndSentence; i <= locStartSentence; i++)
            {
              // Word counts come from the candidate's own provision, indexed by sentence offset,
              // so both locations must belong to that provision's sentences.
              var numOfWords = newElement.Provision.Sentences[i]
                .WordCodes.Count;

              if (i == locStartSentence)
              {
                iWordDistance += locStartWord;
              }
              else if (i == locEndSentence)
              {
                iWordDistance += (numOfWords - locEndWord);
              }
              else
              {
                iWordDistance += numOfWords;
              }
            }
          }

          if (iWordDistance > nWords
            || (bExactDistance == true && iWordDistance != nWords))
          {
            pos = -1;
            return (null);
          }

          return (newElement);
        }
        else
        {
          continue;
        }
      }

      pos = -1;
      return (null);
    }

    public Element SearchForward(ref int pos, Location aLoc, int nWords
      , int nSentences)
    {
      return SearchForward(ref pos, aLoc, nWords, nSentences, false);
    }

    public Element SearchForward(ref int pos, Location aLoc, int nWords)
    {
      return SearchForward(ref pos, aLoc, nWords, 0, false);
    }

    public Element SearchForward(ref int pos, Location aLoc)
    {
      return SearchForward(ref pos, aLoc, 0, 0, false);
    }

    public Element SearchForward(ref int pos)
    {
      return SearchForward(ref pos, null, 0, 0, false);
    }

    /// <summary>
    /// Mirrors SearchForward, starting from the last element. It tests candidates that end at or
    /// before aLoc.Start, and the first such candidate decides between a result and failure.
    /// </summary>
    public Element SearchBackward(ref int pos, Location aLoc, int nWords,
      int nSentences, bool bExactDistance)
    {
      int iWordDistance = 0;
      if (pos == -1)
      {
        pos = UpperBound;
      }
      while (pos >= 0)
      {
        var newElement = MoveToPrev(ref pos);
        if (aLoc == null)
        {
          return (newElement);
        }
        int locBeginSentence = aLoc.Start.OffsetSentence;
        int locBeginWord = aLoc.Start.OffsetWord;

        // Counts aLoc's first word into the distance. Example: the candidate ends at word 3 and
        // aLoc starts at word 6 of the same sentence; this gives 7 - 3 = 4.
        locBeginWord += 1;

        int locEndSentence = newElement.Location.End.OffsetSentence;
        int locEndWord = newElement.Location.End.OffsetWord;

        if (newElement.Location.End <= aLoc.Start)
        {
          if (nSentences == -1 && nWords == 0)
          {
            // return new element if it has been set to ignore all distance
            return (newElement);
          }

          var sentenceDistance = locBeginSentence - locEndSentence;
          if (sentenceDistance > nSentences ||
              (bExactDistance == true && sentenceDistance != nSentences))
          {
            pos = -1;
            return null;
          }

          if (nWords == 0)
          {
            return newElement;
          }

          if (locEndSentence == locBeginSentence)
          {
            iWordDistance = (locBeginWord - locEndWord);
          }
          else
          {
            // Adds the words after the candidate's end in its sentence, every word of the
            // sentences in between, and the words up to aLoc's start.
            for (int i = locEndSentence; i <= locBeginSentence; i++)
            {
              var numOfWords = newElement.Provision.Sentences[i].WordCodes
                  .Count;
              if (i == locBeginSentence)
              {
                iWordDistance += locBeginWord;
              }
              else if (i == locEndSentence)
              {
                iWordDistance += (numOfWords - locEndWord);
              }
              else
              {
                iWordDistance += numOfWords;
              }
            }
          }

          if (iWordDistance > nWords ||
              (bExactDistance == true && iWordDistance != nWords))
          {
            pos = -1;
            return null;
          }

          return (newElement);
        }
        else
        {
          continue;
        }
      }

      pos = -1;
      return null;
    }

    public Element SearchBackward(ref int pos, Location aLoc, int nWords,
      int nSentences)
    {
      return SearchBackward(ref pos, aLoc, nWords, nSentences, false);
    }

    public Element SearchBackward(ref int pos, Location aLoc, int nWords)
    {
      return SearchBackward(ref pos, aLoc, nWords, 0, false);
    }

    public Element SearchBackward(ref int pos, Location aLoc)
    {
      return SearchBackward(ref pos, aLoc, 0, 0, false);
    }

    public Element SearchBackward(ref int pos)
    {
      return SearchBackward(ref pos, null, 0, 0, false);
    }

    /// <summary>
    /// Calls the distance search repeatedly, skipping results of another type, until one matches.
    /// The loop ends once the inner search fails and sets pos to -1.
    /// </summary>
    public Element SearchForward(ref int pos, LocationType eLocType,
      Location aLoc, int nWords, int nSentences, bool bExactDistance)
    {
      if (pos == -1)
      {
        pos = 0;
      }
      while (pos >= 0)
      {
        Element owner = SearchForward(ref pos, aLoc, nWords, nSentences,
          bExactDistance);
        if (owner != null && owner.Location.Type == eLocType)
        {
          return owner;
        }
      }

      pos = -1;
      return null;
    }

    /// <summary>
    /// Backward counterpart of the typed forward search. It repeats until an element of eLocType is
    /// found or the cursor drops to -1.
    /// </summary>
    public Element SearchBackward(ref int pos, LocationType eLocType,
      Location aLoc, int nWords, int nSentences, bool bExactDistance)
    {
      if (pos == -1)
      {
        pos = UpperBound;
      }
      while (pos >= 0)
      {
        Element owner = SearchBackward(ref pos, aLoc, nWords, nSentences,
          bExactDistance);
        if (owner != null && owner.Location.Type == eLocType)
        {
          return owner;
        }
      }

      pos = -1;
      return null;
    }

    /// <summary>
    /// Runs a single search from the first element and does not return the cursor.
    /// </summary>
    public Element SearchForward(Location aLoc, int nWords, int nSentences,
      bool bExactDistance)
    {
      int pos = -1;
      return SearchForward(ref pos, aLoc, nWords, nSentences, bExactDistance);
    }

    public Element SearchBackward(Location aLoc, int nWords, int nSentences,
      bool bExactDistance)
    {
      int pos = -1;
      return SearchBackward(ref pos, aLoc, nWords, nSentences, bExactDistance);
    }

    public Element SearchForward(LocationType eLocType, Location aLoc,
      int nWords, int nSentences, bool bExactDistance)
    {
      int pos = -1;
      return SearchForward(ref pos, eLocType, aLoc, nWords, nSentences,
        bExactDistance);
    }

    public Element SearchBackward(LocationType eLocType, Location aLoc,
      int nWords, int nSentences, bool bExactDistance)
    {
      int pos = -1;
      return SearchBackward(ref pos, eLocType, aLoc, nWords, nSentences,
        bExactDistance);
    }

    /// <summary>
    /// Orders by CompareByLocation. Most location-based lookups here return the nearest match only
    /// after this sort.
    /// </summary>
    public void SortByLocation()
    {
      if (this.Count > 0)
      {
        this.Sort(new CompareByLocation());
      }
    }

    /// <summary>
    /// Orders by CompareByWordCount, which puts elements with more words first.
    /// </summary>
    public void SortByWordCount()
    {
      if (this.Count > 0)
      {
        this.Sort(new CompareByWordCount());
      }
    }

    /// <summary>
    /// Orders by comparing element texts with StringUtil.CompareCharByChar.
    /// </summary>
    public void SortAlphabetically()
    {
      if (this.Count > 0)
      {
        this.Sort(new CompareAlphabetically());
      }
    }

    /// <summary>
    /// Orders by text, and places elements with equal text in location order.
    /// </summary>
    public void SortAlphabeticallyByLocation()
    {
      if (this.Count > 0)
      {
        this.Sort(new CompareAlphabeticallyByLocation());
      }
    }

    /// <summary>
    /// Lowercases both texts and requires an exact match after that.
    /// </summary>
    public bool ContainsText(Element val)
    {
      string searchValue = val.GetElementText().ToLower();
      return this.Exists(el => el.GetElementText().ToLower().CompareTo(searchValue) == 0);
    }

    /// <summary>
    /// Compares texts with StringUtil.IsSameIgnoreCase and returns the first element that matches.
    /// </summary>
    public Element FindElementByText(Element val)
    {
      string searchValue;
      val.GetElementText(out searchValue);
      return this.Find(el =>
      {
        string valueOfElement;
        el.GetElementText(out valueOfElement);
        return StringUtil.IsSameIgnoreCase(valueOfElement, searchValue);
      });
    }

    /// <summary>
    /// Creates the parties list on first use and does not check for duplicates.
    /// </summary>
    public void AddPartyElementsOfSignature(MainElement partyElement)
    {
      if (PartiesListForSignature == null)
      {
        PartiesListForSignature = new ElementList();
      }
      PartiesListForSignature.Add(partyElement);
    }

    public bool HasLocationType(LocationType eType)
    {
      return this.Any(element => element.Location.Type == eType);
    }

    /// <summary>
    /// Moves matching elements from this list into list, and reassigns their provision when prov is
    /// given. An element qualifies if it starts in locPoint's sentence at or after locPoint's word,
    /// or in a later sentence when bSubsequentSentences is set. Only sentence offsets are compared,
    /// not paragraphs.
    /// </summary>
    public void SplitAtLocationPoint(ElementList list, Provision prov,
      Point locPoint, bool bSubsequentSentences)
    {
      ElementList ownedList = new ElementList();
      int locSentence = locPoint.OffsetSentence;
      int locWord = locPoint.OffsetWord;

      if (this.IsEmpty)
      {
        return;
      }

      int pos = 0;
      // pos advances before the test, and nothing is removed during the scan. Removal waits until
      // after the loop so the indices stay valid while iterating.
      while (pos >= 0 && pos < this.Count)
      {
        var element = this[pos];
        pos++;
        
          var elemLocPoint = element.Location.Start;
          var sentence = elemLocPoint.OffsetSentence;
        if ((sentence == locSentence && elemLocPoint.OffsetWord >= locWord)
          || (sentence > locSentence && bSubsequentSentences))
        {
          if (prov != null)
          {
            element.Provision = prov;
          }
          list.Add(element);
          ownedList.Add(element);
        }
      }

      // Removes the collected elements from this list, so after the call each moved element
      // belongs only to list.
      Remove(ownedList);
    }

    public virtual void InsertBookmarks()
    {
      foreach (var item in this)
      {
        item.InsertBookmarks();
      }
    }

    /// <summary>
    /// For each pair of elements that AlmostMatchesElement accepts, removes the one with the longer
    /// text. For example, of "Agreement" and "Agreements" the second goes. Texts of equal length
    /// keep both elements.
    /// </summary>
    public void RemovePluralsFromDocRefList()
    {
      // Works on a copy so this list is not changed while it is being iterated. This list is
      // replaced only if something was removed.
      ElementList elements = new ElementList();
      elements.CopyFrom(this);
      bool bIsCopyFromRequired = false;
      foreach (Element element in this)
      {
        for (int i = 0; i < this.Count; i++)
        {
          Element otherElement = this[i];

          // we dont need self comparison. That's why we added check for not checking same objects by ==
          if (ReferenceEquals(element, otherElement) ||
              !element.AlmostMatchesElement(otherElement, true)) continue;

          // Remove the longer element
          // If the length is the same, no change.
          string eText, oText;
          Element elementToRemove = null;
          element.GetElementText(out eText);
          otherElement.GetElementText(out oText);
          if (eText.Length > oText.Length)
          {
            elementToRemove = element;
          }
          else if (eText.Length < oText.Length)
          {
            elementToRemove = otherElement;
          }

          if (elementToRemove != null)
          {
            // Each pair is visited twice, once in each order. The second visit finds the element
            // already gone, and the -1 index skips it.
            int index = elements.IndexOf(elementToRemove);
            if (-1 != index)
            {
              elements.RemoveAt(index);
              bIsCopyFromRequired = true;
            }
          }
        }
      }

      if (bIsCopyFromRequired)
      {
        this.Clear();
        this.CopyFrom(elements);
      }
      elements.Clear();
    }

    /// <summary>
    /// Sorts first so that the earliest of several equal-location elements is kept. Duplicates are
    /// found by exact location, not by identity. The check scans the kept list each time, so the
    /// cost grows with the square of the count.
    /// </summary>
    public void SortByLocationAndRemoveDuplicates()
    {
      ElementList elements = new ElementList();
      bool bIsCopyFromRequired = false;
      SortByLocation();
      foreach (Element element in this)
      {
        if (elements.ContainsElement(element) == false)
        {
          elements.Add(element);
        }
        else
        {
          // Indicates that the document contains one or more duplicate element(s)
          bIsCopyFromRequired = true;
        }
      }

      if (bIsCopyFromRequired == true)
      {
        this.Clear();
        this.CopyFrom(elements);
      }
      elements.Clear();
    }

    /// <summary>
    /// Treats every element as a Provision and splits the list into groups. A provision that
    /// triggers a split closes the current group and starts the next one. The rule for splitting
    /// depends on SignatureBlockType, which is chosen from the first provision.
    /// </summary>
    public List<ElementList> BreakPossibleSignatureBlock(ElementList mainPartyList)
    {
      var signatureBlockList = new List<ElementList>();

      var sblock = new ElementList();
      // ElementAt(0) is read before the Count check below, so an empty list throws here.
      var firstProv = (Provision)ElementAt(0);
      // IdentifyHeadAliasElementType leaves this value in place when none of its rules match. With
      // this value no branch below splits, so all provisions form one group.
      SignatureBlockType = SignatureBlockType.D;
      Jargon textJargonRef = IdentifyHeadAliasElementType(mainPartyList, firstProv);

      int cellNumber = -1; 
      if (Count > 0)
      {
        cellNumber = ((Provision)this.FirstOrDefault()).CellNumber;
      }

      foreach (Provision prov in this)
      {
        //Add first provision to sblock by default
        if (IndexOf(prov) == 0)
        {
          sblock.Add(prov);
          if (textJargonRef != null)
          {
            sblock.AliasName.Add(textJargonRef);
          }
          continue;
        }

        // Entering a new non-zero cell re-runs the type detection on that provision.
        // SignatureBlockType can therefore change partway through the list, and later provisions
        // use the new rule.
        if (prov.CellNumber != 0 && cellNumber != prov.CellNumber)
        {
          textJargonRef = IdentifyHeadAliasElementType(mainPartyList, prov);
          cellNumber = prov.CellNumber;
        }

        var jl = prov.JargonList;
        if (SignatureBlockType == SignatureBlockType.A)
        {
          if (jl.FindJargonType(JargonTypes.SignatureBlockHeading) != null)
          {
            signatureBlockList.Add(sblock);
            sblock = new ElementList();
          }
        }
        else if (SignatureBlockType == SignatureBlockType.B)
        {
          // Both the wider and the narrower PersonAlias lookups must succeed. The alias must also
          // not sit inside one of the provision's bracketed terms before it starts a new group.
          if (prov.JargonList.FindJargonTypeFrom(JargonTypes.PersonAlias,
              prov.Location.Start, 2) != null)
          {
            if (prov.JargonList.FindJargonTypeFrom(JargonTypes.PersonAlias,
              prov.Location.Start, 1) != null)
            {
              Jargon jg = jl.FindJargonType(JargonTypes.PersonAlias);
              if(jg != null && (prov.BracketedTerms.Any()==false || prov.BracketedTerms.ContainedWithinLocation(jg.Location) == false))
              { 
                signatureBlockList.Add(sblock);
                sblock = new ElementList();
                // The new group records the alias found by the wider lookup as its alias name.
                sblock.AliasName.Add(prov.JargonList
                         .FindJargonTypeFrom(JargonTypes.PersonAlias, 
                                             prov.Location.Start, 2));
              }
            }
          }
        }
        else if (SignatureBlockType == SignatureBlockType.C)
        {
          // Any one of three signals starts a new group: a nearby PartyCommon jargon, a non-empty
          // BiudList, or text that matches an entry of mainPartyList.
          if ( (jl.FindJargonTypeFrom(JargonTypes.PartyCommon, 
                                       prov.Location.Start, 3) != null) ||
                (prov.BiudList.Count > 0) ||
                (prov.TextMatchesInElementList(mainPartyList)))
          {
            signatureBlockList.Add(sblock);
            sblock = new ElementList();
          }
        }
        sblock.Add(prov);
      }

      // Adds the last group, which never gets closed by a split.
      if (sblock.Count > 0)
      {
        signatureBlockList.Add(sblock);
      }

      return signatureBlockList;
    }

    /// <summary>
    /// Sets SignatureBlockType from the first rule that matches, in this order: heading jargon,
    /// then a party-text or PersonAlias match, then PartyCommon jargon. It returns the PersonAlias
    /// jargon only for the second rule, which can be null when that rule matched on party text
    /// alone.
    /// </summary>
    private Jargon IdentifyHeadAliasElementType(ElementList mainPartyList, Provision firstProv)
    {
      Jargon textJargonRef = null;

      if (firstProv.JargonList.FindJargonType(JargonTypes.SignatureBlockHeading) != null)
      {
        SignatureBlockType = SignatureBlockType.A;
      }
      else if ((firstProv.TextMatchesInElementList(mainPartyList) ||
                        firstProv.JargonList.FindJargonType(JargonTypes.PersonAlias) != null))
      {
        SignatureBlockType = SignatureBlockType.B;
        textJargonRef = firstProv.JargonList.FindJargonType(JargonTypes.PersonAlias);
      }
      else if (firstProv.JargonList.FindJargonType(JargonTypes.PartyCommon) != null)
      {
        SignatureBlockType = SignatureBlockType.C;
      }

      return textJargonRef;
    }

    /// <summary>
    /// Flattens the AliasedNames of every MainElement into one new list, in order. Each element
    /// must be a MainElement.
    /// </summary>
    public ElementList GetAliasPartyList()
    {
      var elementList = new ElementList();

      foreach (MainElement mel in this)
      {
        var aliasList = mel.AliasedNames;

        foreach (MainElement el in aliasList)
        {
          if (el.Location.Type == LocationType.DEFINITION)
          {
            elementList.Add(el);
          }
          else
          {
            elementList.Add(el);
          }
        }
      }

      return elementList;
    }
  }

  /// <summary>
  /// Orders by the Location comparison operators. Elements that share a start are put in order of
  /// their end, so the shorter span comes first. Any other unequal pair returns 1.
  /// </summary>
  public sealed class CompareByLocation : IComparer<Element>
  {
    public int Compare(Element x, Element y)
    {
      Location locX = x.Location;
      Location locY = y.Location;

      if (locX < locY || (locX.Start == locY.Start && locX.End < locY.End))
      {
        return (-1);
      }
      else if (locX != locY)
      {
        return (1);
      }

      return (0);
    }
  }

  /// <summary>
  /// Compares only as many characters as the shorter text has, so "ab" and "abc" compare as equal.
  /// </summary>
  public sealed class CompareByText : IComparer<Element>
  {
    public int Compare(Element x, Element y)
    {
      string sx = x.GetElementText();
      string sy = y.GetElementText();
      int nMaxChars = (sx.Length < sy.Length) ? sx.Length : sy.Length;
      return string.CompareOrdinal(sx, 0, sy, 0, nMaxChars);
    }
  }

  /// <summary>
  /// Puts elements with more words first: 5 words against 3 gives 3 - 5 = -2 in the 5-word
  /// element's favour. At the same location, Definition elements are placed after other elements.
  /// Failing that, DefinedTerm elements are placed after the rest. When neither rule applies, word
  /// count decides.
  /// </summary>
  public sealed class CompareByWordCount : IComparer<Element>
  {
    public int Compare(Element x, Element y)
    {
      if (x.Location == y.Location)
      {
        if ((x is Definition) && (!(y is Definition)))
        {
          return (1);
        }
        else if ((y is Definition) && (!(x is Definition)))
        {
          return (-1);
        }
        else if (x is DefinedTerm && (!(y is DefinedTerm)))
        {
          return (1);
        }
        else if (y is DefinedTerm && (!(x is DefinedTerm)))
        {
          return (-1);
        }
      }

      int nWordCountX = x.GetWordCount();
      return (y.GetWordCount() - nWordCountX);
    }
  }

  /// <summary>
  /// Puts elements with more words first. Equal counts with ordinally equal text fall back to
  /// location order, while equal counts with different text compare as equal.
  /// </summary>
  public sealed class CompareByWordCountAndLocation : IComparer<Element>
  {
    public int Compare(Element x, Element y)
    {
      int wordCountX = x.GetWordCount();
      int wordCountY = y.GetWordCount();
      if (wordCountX == wordCountY)
      {
        string s1Text, s2Text;
        x.GetElementText(out s1Text);
        y.GetElementText(out s2Text);
        int nCompareResult = string.CompareOrdinal(s1Text, s2Text);
        if (nCompareResult == 0)
        {
          return (CompareLocations(x, y));
        }
      }
      return wordCountY - wordCountX;
    }

    public int CompareLocations(Element x, Element y)
    {
      Location locX = x.Location;
      Location locY = y.Location;

      if (locX < locY)
      {
        return (-1);
      }
      else if (locX != locY)
      {
        return (1);
      }

      return (0);
    }
  }

  public sealed class CompareAlphabetically : IComparer<Element>
  {
    public int Compare(Element x, Element y)
    {
      string strX = x.GetElementText();
      string strY = y.GetElementText();

      return StringUtil.CompareCharByChar(strX, strY);
    }
  }

  /// <summary>
  /// Breaks ties between equal texts with CompareByLocation, so the sort is by text and then by
  /// position.
  /// </summary>
  public sealed class CompareAlphabeticallyByLocation : IComparer<Element>
  {
    public int Compare(Element x, Element y)
    {
      string s1Text, s2Text;

      x.GetElementText(out s1Text);
      y.GetElementText(out s2Text);

      int nResult = StringUtil.CompareCharByChar(s1Text, s2Text);
      if (nResult == 0)
      {
        var cmpr = new CompareByLocation();
        nResult = cmpr.Compare(x, y);
      }

      return nResult;
    }
  }

  /// <summary>
  /// Elements must be CrossReference instances. Shorter chains, as measured by CountChainLength,
  /// sort first.
  /// </summary>
  public sealed class CompareSecRefParts : IComparer<Element>
  {
    public int Compare(Element x, Element y)
    {
      var secRefX = (CrossReference)x;
      var secRefY = (CrossReference)y;

      int nPartLengthX, nPartLengthY;
      nPartLengthX = secRefX.CountChainLength();
      nPartLengthY = secRefY.CountChainLength();

      if (nPartLengthX < nPartLengthY)
      {
        return (-1);
      }
      else if (nPartLengthX != nPartLengthY)
      {
        return (1);
      }

      return (0);
    }
  }

  /// <summary>
  /// Elements must be SectionReference instances. They are compared by their part text using
  /// string.Compare with the current culture.
  /// </summary>
  public sealed class CompareSecRefsByText : IComparer<Element>
  {
    public int Compare(Element x, Element y)
    {
      var secRefX = (SectionReference)x;
      var secRefY = (SectionReference)y;

      string strX, strY;
      strX = secRefX.GetPartText();
      strY = secRefY.GetPartText();

      return (string.Compare(strX, strY));
    }
  }

  /// <summary>
  /// Elements must be CrossDocumentReference instances. A higher NumberReferred sorts first.
  /// </summary>
  public sealed class CompareCountedCrossDocRefs : IComparer<Element>
  {
    public int Compare(Element x, Element y)
    {
      var countedX = (CrossDocumentReference)x;
      var countedY = (CrossDocumentReference)y;
      var countX = countedX.NumberReferred;
      var countY = countedY.NumberReferred;

      if (countX == countY)
      {
        var textX = countedX.GetElementText();
        var textY = countedY.GetElementText();

        if (StringUtil.IsSameIgnoreCase(textX, textY) == false)
        {
          return (0);
        }

        return (1);
      }
      else if (countX > countY)
      {
        return (-1);
      }
      return (1);
    }
  }

  /// <summary>
  /// Elements must be MasterPhrase instances. They are compared by element text using
  /// string.Compare with the current culture.
  /// </summary>
  public sealed class CompareMasterPhrasesByText : IComparer<Element>
  {
    public int Compare(Element x, Element y)
    {
      var masterPhraseX = (MasterPhrase)x;
      var masterPhraseY = (MasterPhrase)y;

      string textX, textY;
      masterPhraseX.GetElementText(out textX);
      masterPhraseY.GetElementText(out textY);

      return string.Compare(textX, textY);
    }
  }
}
