/*
 * Wraps a MainElementList as a list of cross-references and adds the searches and clean-up passes
 * that run over them. The indexer and the Find methods hide the base versions only to cast their
 * results to CrossReference. Each search family (self references or cross-document references,
 * forward or backward) sends its many default-filling overloads into two cores. One is a loop that
 * repeats SearchForward or SearchBackward for a single LocationType until a matching element turns
 * up or the position falls to -1. The other runs that loop for ATTACHMENT_REF and for CROSSDOC_REF
 * from the same start and keeps the nearer hit. The remaining methods fix up each reference,
 * record orphans and section-title references in collections on Document, prune entries, insert
 * bookmarks and report errors through a given Document.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using VALTEBEX.VELROVEX.Analyzer.Common;
using VALTEBEX.VELROVEX.Analyzer.Logger;
using VALTEBEX.VELROVEX.Analyzer.Jargon;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
  /// <summary>
  /// Entries are treated as CrossReference or SectionReference by explicit cast throughout, so the
  /// list must hold only those types or the casts throw InvalidCastException.
  /// </summary>
  public class CrossReferenceList : MainElementList
  {
    public CrossReferenceList()
    {
    }

    /// <summary>
    /// Starts with the entries of aMainList, taken in through the base CopyFrom, so an untyped list
    /// can be searched with the methods below.
    /// </summary>
    public CrossReferenceList(MainElementList aMainList)
    {
      CopyFrom(aMainList);
    }

    /// <summary>
    /// Hides the base indexer so callers get a CrossReference without casting; the conversion is
    /// done by the base ItemAs.
    /// </summary>
    public new CrossReference this[int index]
    {
      get
      {
        return ItemAs<CrossReference>(index);
      }
    }

    /// <summary>
    /// Each Find method passes straight to the base search and casts what it returns. A null result
    /// stays null, and pos holds whatever the base search leaves in it.
    /// </summary>
    public new CrossReference FindWithinLocation(Location srcLocation, out int pos)
    {
      return (CrossReference)base.FindWithinLocation(srcLocation, out pos);
    }

    public new CrossReference FindLocationWithin(Location srcLocation, out int pos)
    {
      return (CrossReference)base.FindLocationWithin(srcLocation, out pos);
    }

    public new CrossReference FindLastLocationWithin(Location srcLocation, ref int pos)
    {
      return (CrossReference)base.FindLastLocationWithin(srcLocation, ref pos);
    }

    public new CrossReference FindLocation(bool bFindStart, Point srcLocPoint, ref int pos)
    {
      return (CrossReference)base.FindLocation(bFindStart, srcLocPoint, ref pos);
    }

    public new CrossReference FindExactLocation(Location srcLocation, out int pos)
    {
      return (CrossReference)base.FindExactLocation(srcLocation, out pos);
    }

    /// <summary>
    /// Overloads without the bool fill in the defaults of the full form: no location (null), 0
    /// words, 0 sentences and exactDistance false. They return what that form returns and leave pos
    /// as it sets it.
    /// </summary>
    public SectionReference SearchForSelfRefBackward(ref int pos,
                                            LocationType locType,
                                            Location loc,
                                            int words,
                                            int sentences)
    {
      return SearchForSelfRefBackward(ref pos, locType, loc, words, sentences, false);
    }
    public SectionReference SearchForSelfRefBackward(ref int pos,
                                            LocationType locType,
                                            Location loc,
                                            int words)
    {
      return SearchForSelfRefBackward(ref pos, locType, loc, words, 0, false);
    }
    public SectionReference SearchForSelfRefBackward(ref int pos,
                                                     LocationType locType,
                                                     Location loc)
    {
      return SearchForSelfRefBackward(ref pos, locType, loc, 0, 0, false);
    }
    public SectionReference SearchForSelfRefBackward(ref int pos,
                                            LocationType locType)
    {
      return SearchForSelfRefBackward(ref pos, locType, null, 0, 0, false);
    }

    /// <summary>
    /// Walks backward with SearchBackward, which moves pos on each call, and returns the first
    /// element found whose IsSelfReference is true. Elements that are found but are not self
    /// references are skipped by calling again. When pos reaches -1 without a match, pos is left at
    /// -1 and null is returned, so both values signal "none". The cast assumes every self-reference
    /// element here is a SectionReference.
    /// </summary>
    public SectionReference SearchForSelfRefBackward(ref int pos,
                                                     LocationType locType,
                                            Location loc,
                                            int words,
                                            int sentences,
                                            bool exactDistance)
    {
      do
      {
        Element element = SearchBackward(ref pos,
                                              locType,
                                              loc,
                                              words,
                                              sentences,
                                              exactDistance);
        if (element != null && element.IsSelfReference())
        {
          return (SectionReference)element;
        }
      } while (pos != -1);

      pos = -1;
      return null;
    }

    public SectionReference SearchForSelfRefBackward(Location loc,
                                            int words,
                                            int sentences)
    {
      return SearchForSelfRefBackward(loc, words, sentences, false);
    }
    public SectionReference SearchForSelfRefBackward(Location loc,
                                            int words)
    {
      return SearchForSelfRefBackward(loc, words, 0, false);
    }
    public SectionReference SearchForSelfRefBackward(Location loc)
    {
      return SearchForSelfRefBackward(loc, 0, 0, false);
    }
    public SectionReference SearchForSelfRefBackward()
    {
      return SearchForSelfRefBackward(null, 0, 0, false);
    }

    /// <summary>
    /// Starts a fresh search from pos -1 and discards the final position, returning only the
    /// reference; the ref pos overloads are needed to continue from where a search stopped.
    /// </summary>
    public SectionReference SearchForSelfRefBackward(Location loc,
                                            int words,
                                            int sentences,
                                            bool exactDistance)
    {
      int pos = -1;
      return SearchForSelfRefBackward(ref pos, loc, words, sentences, exactDistance);
    }
    public SectionReference SearchForSelfRefBackward(ref int pos,
                                            Location loc,
                                            int words,
                                            int sentences)
    {
      return SearchForSelfRefBackward(ref pos, loc, words, sentences, false);
    }
    public SectionReference SearchForSelfRefBackward(ref int pos,
                                            Location loc,
                                            int words)
    {
      return SearchForSelfRefBackward(ref pos, loc, words, 0, false);
    }
    public SectionReference SearchForSelfRefBackward(ref int pos,
                                            Location loc)
    {
      return SearchForSelfRefBackward(ref pos, loc, 0, 0, false);
    }
    public SectionReference SearchForSelfRefBackward(ref int pos)
    {
      return SearchForSelfRefBackward(ref pos, null, 0, 0, false);
    }

    /// <summary>
    /// Combines attachment and cross-document self references. Both searches start from the
    /// caller's pos, and the one chosen decides where pos ends up. If neither finds anything, both
    /// loops left their copies at -1, so pos becomes -1 and null is returned.
    /// </summary>
    public SectionReference SearchForSelfRefBackward(ref int pos,
                                                     Location loc,
                                            int words,
                                            int sentences,
                                            bool exactDistance)
    {
      // Separate copies are needed because each search moves its own position; reusing pos would
      // start the cross-document search where the attachment search stopped.
      int attachBackupPos = pos;
      int crossDocBackupPos = pos;

      SectionReference attachCrossRef = SearchForSelfRefBackward(
        ref attachBackupPos,
        LocationType.ATTACHMENT_REF,
        loc,
        words,
        sentences,
        exactDistance);

      SectionReference crossDocCrossRef = SearchForSelfRefBackward(
        ref crossDocBackupPos,
        LocationType.CROSSDOC_REF,
        loc,
        words,
        sentences,
        exactDistance);

      SectionReference retVal;
      // When only one kind is found, that one wins together with the position its own search
      // reached.
      if (attachCrossRef == null)
      {
        pos = crossDocBackupPos;
        retVal = crossDocCrossRef;
      }
      else if (crossDocCrossRef == null)
      {
        pos = attachBackupPos;
        retVal = attachCrossRef;
      }
      else
      {
        // Take whichever is closer (more specific)
        if (attachCrossRef.Location.End > crossDocCrossRef.Location.End)
        {
          pos = attachBackupPos;
          retVal = attachCrossRef;
        }
        else
        {
          // Scanning backward, the nearer hit is the one ending later: an attachment reference
          // ending at 120 beats a cross-document one ending at 95. Equal ends fall to this branch
          // and pick the cross-document reference.
          pos = crossDocBackupPos;
          retVal = crossDocCrossRef;
        }
      }

      return retVal;
    }

    public SectionReference SearchForSelfRefForward(ref int pos,
                                            LocationType locType,
                                            Location loc,
                                            int words,
                                            int sentences)
    {
      return SearchForSelfRefForward(ref pos, locType, loc, words, sentences, false);
    }
    public SectionReference SearchForSelfRefForward(ref int pos,
                                            LocationType locType,
                                            Location loc,
                                            int words)
    {
      return SearchForSelfRefForward(ref pos, locType, loc, words, 0, false);
    }
    public SectionReference SearchForSelfRefForward(ref int pos,
                                                     LocationType locType,
                                            Location loc)
    {
      return SearchForSelfRefForward(ref pos, locType, loc, 0, 0, false);
    }
    public SectionReference SearchForSelfRefForward(ref int pos,
                                            LocationType locType)
    {
      return SearchForSelfRefForward(ref pos, locType, null, 0, 0, false);
    }

    /// <summary>
    /// Forward form of the self-reference loop: SearchForward is called until it yields a self
    /// reference or sets pos to -1, in which case null is returned with pos at -1.
    /// </summary>
    public SectionReference SearchForSelfRefForward(ref int pos,
                                             LocationType locType,
                                    Location loc,
                                    int words,
                                    int sentences,
                                    bool exactDistance)
    {
      do
      {
        Element element = SearchForward(
          ref pos,
          locType,
          loc,
          words,
          sentences,
          exactDistance);

        if (element != null && element.IsSelfReference())
        {
          return (SectionReference)element;
        }
      } while (pos != -1);

      pos = -1;
      return null;
    }

    public SectionReference SearchForSelfRefForward(ref int pos,
                                            Location loc,
                                            int words,
                                            int sentences)
    {
      return SearchForSelfRefForward(ref pos, loc, words, sentences, false);
    }
    public SectionReference SearchForSelfRefForward(ref int pos,
                                                    Location loc,
                                            int words)
    {
      return SearchForSelfRefForward(ref pos, loc, words, 0, false);
    }
    public SectionReference SearchForSelfRefForward(ref int pos,
                                            Location loc)
    {
      return SearchForSelfRefForward(ref pos, loc, 0, 0, false);
    }
    public SectionReference SearchForSelfRefForward(ref int pos)
    {
      return SearchForSelfRefForward(ref pos, null, 0, 0, false);
    }
    
    /// <summary>
    /// Forward counterpart of the combiner above; the same backup positions and null handling
    /// apply, and only the choice between two hits differs.
    /// </summary>
    public SectionReference SearchForSelfRefForward(ref int pos,
                                                    Location loc,
                                            int words,
                                            int sentences,
                                            bool exactDistance)
    {
      int attachBackupPos = pos;
      int crossDocBackupPos = pos;

      SectionReference attachCrossRef = SearchForSelfRefForward(
        ref attachBackupPos,
        LocationType.ATTACHMENT_REF,
        loc,
        words,
        sentences,
        exactDistance);

      SectionReference crossDocCrossRef = SearchForSelfRefForward(
        ref crossDocBackupPos,
        LocationType.CROSSDOC_REF,
        loc,
        words,
        sentences,
        exactDistance);

      SectionReference retVal;
      if (attachCrossRef == null)
      {
        pos = crossDocBackupPos;
        retVal = crossDocCrossRef;
      }
      else if (crossDocCrossRef == null)
      {
        pos = attachBackupPos;
        retVal = attachCrossRef;
      }
      else
      {
        // Take whichever is closer (more specific)
        if (attachCrossRef.Location.Start < crossDocCrossRef.Location.Start)
        {
          pos = attachBackupPos;
          retVal = attachCrossRef;
        }
        else
        {
          // Scanning forward, the nearer hit starts earlier: an attachment reference starting at
          // 40 beats a cross-document one starting at 55. Equal starts come here and take the
          // cross-document reference.
          pos = crossDocBackupPos;
          retVal = crossDocCrossRef;
        }
      }

      return retVal;
    }

    public SectionReference SearchForSelfRefForward(Location loc,
                                            int words,
                                            int sentences)
    {
      return SearchForSelfRefForward(loc, words, sentences, false);
    }
    public SectionReference SearchForSelfRefForward(Location loc,
                                            int words)
    {
      return SearchForSelfRefForward(loc, words, 0, false);
    }
    public SectionReference SearchForSelfRefForward(Location loc)
    {
      return SearchForSelfRefForward(loc, 0, 0, false);
    }
    public SectionReference SearchForSelfRefForward()
    {
      return SearchForSelfRefForward(null, 0, 0, false);
    }

    public SectionReference SearchForSelfRefForward(Location loc,
                                            int words,
                                            int sentences,
                                            bool exactDistance)
    {
      int pos = -1;
      return SearchForSelfRefForward(ref pos, loc, words, sentences, exactDistance);
    }

    public SectionReference SearchForCrossDocForward(ref int pos,
                                                     LocationType locType,
                                                     Location loc,
                                                     int words,
                                                     int sentences)
    {
      return SearchForCrossDocForward(ref pos, locType, loc, words, sentences, false);
    }
    public SectionReference SearchForCrossDocForward(ref int pos,
                                                     LocationType locType,
                                                     Location loc,
                                                     int words)
    {
      return SearchForCrossDocForward(ref pos, locType, loc, words, 0, false);
    }
    public SectionReference SearchForCrossDocForward(ref int pos,
                                                     LocationType locType,
                                                     Location loc)
    {
      return SearchForCrossDocForward(ref pos, locType, loc, 0, 0, false);
    }
    public SectionReference SearchForCrossDocForward(ref int pos,
                                                     LocationType locType)
    {
      return SearchForCrossDocForward(ref pos, locType, null, 0, 0, false);
    }

    /// <summary>
    /// Same loop as the forward self-reference search, but it keeps only elements for which
    /// IsSelfReference is false.
    /// </summary>
    public SectionReference SearchForCrossDocForward(ref int pos,
                                                     LocationType locType,
                                                     Location loc,
                                                     int words,
                                                     int sentences,
                                                     bool exactDistance)
    {
      // The list is sorted by location on every call before searching, so pos indexes the sorted
      // order and a position saved before the sort may point at another entry afterwards. The
      // self-reference searches do not sort and work on the current order.
      SortByLocation();

      do
      {
        Element element = SearchForward(ref pos,
                                              locType,
                                              loc,
                                              words,
                                              sentences,
                                              exactDistance);
        if (element != null && !element.IsSelfReference())
        {
          return (SectionReference)element;
        }
      } while (pos != -1);

      pos = -1;
      return null;
    }

    public SectionReference SearchForCrossDocForward(ref int pos,
                                                     Location loc,
                                                     int words,
                                                     int sentences)
    {
      return SearchForCrossDocForward(ref pos, loc, words, sentences, false);
    }
    public SectionReference SearchForCrossDocForward(ref int pos,
                                                     Location loc,
                                                     int words)
    {
      return SearchForCrossDocForward(ref pos, loc, words, 0, false);
    }
    public SectionReference SearchForCrossDocForward(ref int pos,
                                                     Location loc)
    {
      return SearchForCrossDocForward(ref pos, loc, 0, 0, false);
    }
    public SectionReference SearchForCrossDocForward(ref int pos)
    {
      return SearchForCrossDocForward(ref pos, null, 0, 0, false);
    }

    /// <summary>
    /// Combiner for cross-document references: each kind is searched from the caller's pos. When
    /// both are found the one starting earlier wins, with ties going to CROSSDOC_REF; when neither
    /// is found, pos ends at -1 and null comes back.
    /// </summary>
    public SectionReference SearchForCrossDocForward(ref int pos,
                                                     Location loc,
                                                     int words,
                                                     int sentences,
                                                     bool exactDistance)
    {
      int attachBackupPos = pos;
      int crossDocBackupPos = pos;

      SectionReference attachCrossRef = SearchForCrossDocForward(
        ref attachBackupPos,
        LocationType.ATTACHMENT_REF,
        loc,
        words,
        sentences,
        exactDistance);

      SectionReference crossDocCrossRef = SearchForCrossDocForward(
        ref crossDocBackupPos,
        LocationType.CROSSDOC_REF,
        loc,
        words,
        sentences,
        exactDistance);

      SectionReference retVal;
      if (attachCrossRef == null)
      {
        pos = crossDocBackupPos;
        retVal = crossDocCrossRef;
      }
      else if (crossDocCrossRef == null)
      {
        pos = attachBackupPos;
        retVal = attachCrossRef;
      }
      else
      {
        // Take whichever is closer (more specific)
        if (attachCrossRef.Location.Start < crossDocCrossRef.Location.Start)
        {
          pos = attachBackupPos;
          retVal = attachCrossRef;
        }
        else
        {
          pos = crossDocBackupPos;
          retVal = crossDocCrossRef;
        }
      }

      return retVal;
    }

    public SectionReference SearchForCrossDocForward(Location loc,
                                                     int words,
                                                     int sentences)
    {
      return SearchForCrossDocForward(loc, words, sentences, false);
    }
    public SectionReference SearchForCrossDocForward(Location loc,
                                                     int words)
    {
      return SearchForCrossDocForward(loc, words, 0, false);
    }
    public SectionReference SearchForCrossDocForward(Location loc)
    {
      return SearchForCrossDocForward(loc, 0, 0, false);
    }
    public SectionReference SearchForCrossDocForward()
    {
      return SearchForCrossDocForward(null, 0, 0, false);
    }

    public SectionReference SearchForCrossDocForward(Location loc,
                                                     int words,
                                                     int sentences,
                                                     bool exactDistance)
    {
      int pos = -1;
      return SearchForCrossDocForward(ref pos, loc, words, sentences, exactDistance);
    }

    public SectionReference SearchForCrossDocBackward(ref int pos,
                                                     LocationType locType,
                                                      Location loc,
                                                     int words,
                                                     int sentences)
    {
      return SearchForCrossDocBackward(ref pos, locType, loc, words, sentences, false);
    }
    public SectionReference SearchForCrossDocBackward(ref int pos,
                                                     LocationType locType,
                                                      Location loc,
                                                     int words)
    {
      return SearchForCrossDocBackward(ref pos, locType, loc, words, 0, false);
    }
    public SectionReference SearchForCrossDocBackward(ref int pos,
                                                     LocationType locType,
                                                      Location loc)
    {
      return SearchForCrossDocBackward(ref pos, locType, loc, 0, 0, false);
    }
    public SectionReference SearchForCrossDocBackward(ref int pos,
                                                     LocationType locType)
    {
      return SearchForCrossDocBackward(ref pos, locType, null, 0, 0, false);
    }

    /// <summary>
    /// Backward counterpart of the cross-document loop. It also sorts first, so SearchBackward
    /// walks entries in location order.
    /// </summary>
    public SectionReference SearchForCrossDocBackward(ref int pos,
                                                     LocationType locType,
                                                      Location loc,
                                                     int words,
                                                     int sentences,
                                                     bool exactDistance)
    {
      SortByLocation();

      do
      {
        Element element = SearchBackward(ref pos,
                                              locType,
                                              loc,
                                              words,
                                              sentences,
                                              exactDistance);

        if (element != null && !element.IsSelfReference())
        {
          return (SectionReference)element;
        }
      } while (pos != -1);

      pos = -1;
      return null;
    }

    public SectionReference SearchForCrossDocBackward(ref int pos,
                                                      Location loc,
                                                      int words,
                                                      int sentences)
    {
      return SearchForCrossDocBackward(ref pos, loc, words, sentences, false);
    }
    public SectionReference SearchForCrossDocBackward(ref int pos,
                                                      Location loc,
                                                      int words)
    {
      return SearchForCrossDocBackward(ref pos, loc, words, 0, false);
    }
    public SectionReference SearchForCrossDocBackward(ref int pos,
                                                      Location loc)
    {
      return SearchForCrossDocBackward(ref pos, loc, 0, 0, false);
    }
    public SectionReference SearchForCrossDocBackward(ref int pos)
    {
      return SearchForCrossDocBackward(ref pos, null, 0, 0, false);
    }

    /// <summary>
    /// Backward combiner for cross-document references: when both kinds are found, the one whose
    /// location ends later is kept, with ties giving the cross-document one. pos is set to the
    /// position reached by the chosen search.
    /// </summary>
    public SectionReference SearchForCrossDocBackward(ref int pos,
                                                      Location loc,
                                                      int words,
                                                      int sentences,
                                                      bool exactDistance)
    {
      int attachBackupPos = pos;
      int crossDocBackupPos = pos;

      SectionReference attachCrossRef = SearchForCrossDocBackward(
        ref attachBackupPos,
        LocationType.ATTACHMENT_REF,
        loc,
        words,
        sentences,
        exactDistance);

      SectionReference crossDocCrossRef = SearchForCrossDocBackward(
        ref crossDocBackupPos,
        LocationType.CROSSDOC_REF,
        loc,
        words,
        sentences,
        exactDistance);

      SectionReference retVal;
      if (attachCrossRef == null)
      {
        pos = crossDocBackupPos;
        retVal = crossDocCrossRef;
      }
      else if (crossDocCrossRef == null)
      {
        pos = attachBackupPos;
        retVal = attachCrossRef;
      }
      else
      {
        // Take whichever is closer (more specific)
        if (attachCrossRef.Location.End > crossDocCrossRef.Location.End)
        {
          pos = attachBackupPos;
          retVal = attachCrossRef;
        }
        else
        {
          pos = crossDocBackupPos;
          retVal = crossDocCrossRef;
        }
      }

      return retVal;
    }

    public SectionReference SearchForCrossDocBackward(Location loc,
                                                      int words,
                                                      int sentences)
    {
      return SearchForCrossDocBackward(loc, words, sentences, false);
    }
    public SectionReference SearchForCrossDocBackward(Location loc,
                                                      int words)
    {
      return SearchForCrossDocBackward(loc, words, 0, false);
    }
    public SectionReference SearchForCrossDocBackward(Location loc)
    {
      return SearchForCrossDocBackward(loc, 0, 0, false);
    }
    public SectionReference SearchForCrossDocBackward()
    {
      return SearchForCrossDocBackward(null, 0, 0, false);
    }

    public SectionReference SearchForCrossDocBackward(Location loc,
                                                      int words,
                                                      int sentences,
                                                      bool exactDistance)
    {
      int pos = -1;
      return SearchForCrossDocBackward(ref pos, loc, words, sentences, exactDistance);
    }

    /// <summary>
    /// Runs Fixup on every reference, then handles unresolved ones: a provision reference with no
    /// Source whose text is not a stop word is either accepted as a plain provision reference or
    /// added to Document's orphanedCrossReferences. Cross-document and provision references touched
    /// by a parenthetical term are then filed in Document's section-title collections. Each entry
    /// is cast to SectionReference.
    /// </summary>
    public void FixupReferences()
    {
      int i;

      for (i = 0; i < Count; i++)
      {
        var cr = (SectionReference)this[i];

        // Fixup runs before the Source test below, so the orphan check sees each reference in the
        // state Fixup leaves it.
        cr.Fixup();

        // Only provision-type references without a source that carry real text (not a stop word
        // per the provision's encoder) are examined as possible orphans; all others go straight to
        // the parenthetical check.
        if (cr.Source == null && cr.Location.Type == LocationType.PROVISION_REF &&
            !cr.Provision.Encoder.IsStopWord(cr.GetElementText()))
        {
          // Because && binds tighter than ||, this reads as (a next reference exists and is
          // cross-document or a law reference) or the first part of the section number has Alpha
          // or TextCardinal style. The cast to AbsoluteSectionReference requires references
          // reaching here to be of that type.
          bool treatAsProvisionRef = cr.Next != null && (cr.Next.IsCrossDocument || cr.Next.IsLawReference) ||
              ((AbsoluteSectionReference)cr).SectionNumber.FirstPart.Style == SectionNumberStyle.Alpha ||
              ((AbsoluteSectionReference)cr).SectionNumber.FirstPart.Style == SectionNumberStyle.TextCardinal;

          // Fallback for a last reference with nothing after it: a Money jargon entry found by
          // FindJargonTypeBefore from this reference's start, with a distance of 2, also keeps it
          // as a provision reference.
          if (!treatAsProvisionRef
              && cr.Next == null 
              // because of how we divide jurisdiction, money tends to be associated with the next jurisdiction, not the one it belongs to
              // often we'll find a jurisdiction after next, but not always
              // so we are setting the search distance at 2
              // find money refs within a reasonable distance of this ref, and if present, treat as provision ref
              && cr.Provision.JargonList.FindJargonTypeBefore(JargonTypes.Money, cr.Location.Start, 2) != null)
          {
            treatAsProvisionRef = true;
          }

          // Accepted provision references leave the loop body here, so they also skip the
          // section-title handling below.
          if (treatAsProvisionRef)
            continue;

          // A provision reference that fails both tests is recorded as an orphan and still goes on
          // to the parenthetical check.
          Document.orphanedCrossReferences.Add(cr);
        }

        // handle scenario where SECTION number is a parenthetical
        if (cr.Location.Type == LocationType.CROSSDOC_REF || cr.Location.Type == LocationType.PROVISION_REF)
        {
          // A section number given in parentheses shows up as a parenthetical term either inside
          // the reference's span or starting exactly where the reference ends, e.g. a term
          // starting at offset 57 for a reference ending at offset 57.
          if (cr.Provision.ParentheticalTerms.Count > 0 && cr.Provision.ParentheticalTerms.Any(a => a.Location.ContainedIn(cr.Location) || a.Location.Start.OffsetCharacter == cr.Location.End.OffsetCharacter))
          {
            Element bookmarkWord = null;
            // The bookmark lookup only runs when the reference's own provision has word bookmarks.
            if (cr.Provision.WordBookmarkList.Count > 0)
            {
              // For an embedded provision the word bookmarks are taken from its parent provision
              // instead, and the first one lying inside the reference's span is used.
              var allowNestedProvision = cr.Provision?.IsEmbedded == true ? cr.Provision.ParentProvision : cr.Provision;

              var wordbookmarksWithinBounds = allowNestedProvision.WordBookmarkList.Where(a => a.Location.ContainedIn(cr.Location));

              bookmarkWord = wordbookmarksWithinBounds.FirstOrDefault();
            }

            if (bookmarkWord != null)
            {
              try
              {
                // The first reference seen for a bookmark id is kept; later references with the
                // same WordbookmarkRefId do not replace it.
                if (!Document.crossRefsWithSecTitles.ContainsKey(bookmarkWord.WordbookmarkRefId))
                  Document.crossRefsWithSecTitles.Add(bookmarkWord.WordbookmarkRefId, cr);
              }
              catch
              {}
            }
            else
            {
              // With no word bookmark inside the reference, it goes on a separate list of
              // section-title references without bookmarks.
              Document.nonBookmarkedCrossRefsWithSecTitles.Add(cr);
            }
          }
        }
      }
    }

    /// <summary>
    /// Removes every reference whose Type is not AttachAbsolute. Matches are gathered first and
    /// removed in one call after the scan, so the indexes used by the loop stay valid while it
    /// runs.
    /// </summary>
    public void LeaveOnlyAbsolute()
    {
      var shortList = new CrossReferenceList();

      for (int i = 0; i < Count; i++)
      {
        var cr = (SectionReference)this[i];
        if (cr.Type != SectionReferenceType.AttachAbsolute)
          shortList.Add(cr);
      }

      Remove(shortList);
    }

    /// <summary>
    /// Removes every reference without a Source, gathering them first and removing them after the
    /// scan in the same way as LeaveOnlyAbsolute.
    /// </summary>
    public void EliminateOrphans()
    {
      var shortList = new CrossReferenceList();

      for (int i = 0; i < Count; i++)
      {
        var cr = (SectionReference)this[i];

        if (cr.Source == null)
            shortList.Add(cr);
      }

      Remove(shortList);
    }

    /// <summary>
    /// Removes orphans that CanExcuse accepts from this list and also from aList and bList. In
    /// those two lists only the first occurrence found by IndexOf is removed, and a reference
    /// absent from them is skipped. Both lists are changed in place.
    /// </summary>
    public void RemoveExcusedOrphans(ref CrossReferenceList aList,
                                     ref CrossReferenceList bList)
    {
      var shortList = new CrossReferenceList();

      for (int i = 0; i < Count; i++)
      {
        var cr = (SectionReference)this[i];

        if (cr.Source == null && cr.CanExcuse())
        {
          shortList.Add(cr);

          int j = aList.IndexOf(cr);
          if (j != -1)
            aList.RemoveAt(j);

          int k = bList.IndexOf(cr);
          if (k != -1)
            bList.RemoveAt(k);
        }
      }

      Remove(shortList);
    }



    /// <summary>
    /// A reference that IsReference and IsCrossDocument but still has UNKNOWN_ELEMENT type is first
    /// retyped as CROSSDOC_REF, or LAW_REF for a law reference, so its type is settled before its
    /// bookmarks are made. Bookmarks then go in for every reference and for its Source when one
    /// exists.
    /// </summary>
    public override void InsertBookmarks()
    {
      foreach (Element element in this)
      {
        var cr = (CrossReference)element;
        if (cr.IsReference)
        {
          if (cr.IsCrossDocument && cr.Location.Type == LocationType.UNKNOWN_ELEMENT)
          {
            cr.Location.Type = LocationType.CROSSDOC_REF;
            if (cr.IsLawReference)
              cr.Location.Type = LocationType.LAW_REF;
          }
        }

        cr.InsertBookmarks();

        SourceElement se = cr.Source;
        if (se != null)
          se.InsertBookmarks();
      }
    }

    /// <summary>
    /// Groups the references that have no Source by text and raises at most one error per group
    /// through document.MakeError, so repeated orphans such as "Section 5" and "section 5" produce
    /// a single report. A list with no orphans reports nothing.
    /// </summary>
    public void FlagOrphans(ErrorType errType,
                            Document document)
    {
      var listOfLists = new List<CrossReferenceList>();

      if (Count > 0)
      {
        foreach (Element element in this)
        {
          var cr = (SectionReference)element;
          bool bAdded = false;
          string s;
          if (cr.Source == null)
          {
            cr.GetElementText(out s);

            foreach (var aList in listOfLists)
            {
              if (bAdded == true)
                break;

              // A group is matched by comparing its head's text with this reference's text,
              // ignoring case. The first matching group takes the reference; otherwise a new group
              // is opened.
              var pRef = (SectionReference)aList.Head;
              if (string.Compare(pRef.GetText(), s, StringComparison.OrdinalIgnoreCase) == 0)
              {
                aList.Add(cr);
                bAdded = true;
              }
            }

            if (bAdded == false)
            {
              var newList = new CrossReferenceList();
              listOfLists.Add(newList);
              newList.Add(cr);
            }
          }
        }

        foreach (var aList in listOfLists)
        {
          // For NO_SOURCE a group is reported only if none of its members is an external or law
          // reference. NO_XDOC_SOURCE reports every group, and any other errType reports nothing.
          if (errType == ErrorType.NO_SOURCE)
          {
            // if any SectionReference is an external reference or law reference, don't give warning
            bool bFound = false;
            foreach (SectionReference pRef in aList)
            {
              if (bFound == true)
                break;

              if ((pRef.IsExternalReference || pRef.IsLawReference))
                bFound = true;
            }

            if (bFound == false)
              document.MakeError(ErrorType.NO_SOURCE, aList);
          }
          else if (errType == ErrorType.NO_XDOC_SOURCE)
            document.MakeError(ErrorType.NO_XDOC_SOURCE, aList);
        }

        listOfLists.Clear();
      }
    }

    /// <summary>
    /// Checks references that have a Source and raises ErrorType.THIS where needed. When the source
    /// has no duplicates, the error is raised if HasThisBefore is true and IsSourceAncestor is
    /// false. When the source has duplicates, no error is raised if HasThisBefore is false or the
    /// reference's provision has any duplicate as an ancestor.
    /// </summary>
    public void FlagNotThisError(Document document)
    {
      foreach (Element element in this)
      {
        var cr = (SectionReference)element;
        var aSource = cr.Source;
        if (aSource != null)
        {
          var aDuplicatesList = aSource.DuplicatesList;
          if (aDuplicatesList == null)
          {
            // no duplicates
            if (cr.HasThisBefore() && !cr.IsSourceAncestor())
              document.MakeError(ErrorType.THIS, cr);
          }
          else
          {
            bool bFound = false;
            foreach (StorageSourceElement element1 in aDuplicatesList)
            {
              if (bFound == true)
                break;

              var provision = cr.Provision;

              if (!cr.HasThisBefore() ||
                  provision.HasAncestor(element1))
                bFound = true;
            }

            if (bFound == false)
              document.MakeError(ErrorType.THIS, cr);
          }
        }
      }
    }
  }
}
