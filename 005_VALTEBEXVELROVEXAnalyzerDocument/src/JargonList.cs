/*
 * Holds Jargon elements in a typed list over ElementList and offers type-filtered searches over
 * them: by list index, by a point in the text (paragraph, sentence and word offsets), and by an
 * enclosing Location. Most methods come in layers: a Contains method calls the matching Find
 * method and tests for null, and an Any method loops over an array of types and stops at the first
 * type that gives a hit, so the order of that array sets the priority. Resumable scans share a ref
 * position: the caller passes -1 to start, gets back the index of the hit, and passes it again to
 * continue, with -1 returned once nothing is left. Collector methods append into a list the caller
 * supplies, skip elements it already holds, and sort it by location. The file also picks the
 * jargon at which a built term candidate breaks, and writes the list as XML.
 */
using System;
using System.Collections.Generic;
using System.Text;

using VALTEBEX.VELROVEX.Analyzer.Common;
using VALTEBEX.VELROVEX.Analyzer.Jargon;
using VALTEBEX.VELROVEX.Analyzer.Logger;
using VALTEBEX.VELROVEX.Analyzer.Shared;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
    /// <summary>
    /// Represents a list of jargons, which aid in analysis tasks.
    /// </summary>
    public class JargonList : ElementList
    {
        /// <summary>
        /// Read-only typed indexer over ItemAs&lt;Jargon&gt;; the list offers no setter here, so
        /// elements are added through Add or AddJargon.
        /// </summary>
        public Jargon this[int index]
        {
            get { return ItemAs<Jargon>(index); }
        }

        /// <summary>
        /// Declared with new, so the Jargon-typed version runs only through a JargonList reference;
        /// through an ElementList reference the base Head runs.
        /// </summary>
        public new Jargon Head
        {
            get
            {
                return HeadAs<Jargon>();
            }
        }

        public new Jargon Tail
        {
            get
            {
                return TailAs<Jargon>();
            }
        }

        /// <summary>
        /// Typed wrapper; how the ref index moves is decided by MoveToNextAs, not here.
        /// </summary>
        public new Jargon MoveToNext(ref int index)
        {
            return MoveToNextAs<Jargon>(ref index);
        }

        /// <summary>
        /// Casts the base result directly instead of using a generic helper; a null result passes
        /// through the cast unchanged.
        /// </summary>
        public new Jargon MoveToPrev(ref int index)
        {
            return (Jargon)base.MoveToPrev(ref index);
        }

        /// <summary>
        /// True only when every requested type occurs on some jargon in the list. Example: the list
        /// holds a PERIOD and a COMMA jargon; [PERIOD, COMMA] yields 2 matches for 2 inputs, so
        /// true. A null array gives false, but an empty array gives 0 == 0 and so true. A repeated
        /// type is counted once per occurrence, so [PERIOD, PERIOD] is also true.
        /// </summary>
        public bool MatchAllJargonTypes(JargonTypes[] jargons)
        {
            bool rtnFlag = false;
            if (jargons != null)
            {
                rtnFlag = (MatchJargonTypes(jargons).Length == jargons.Length);
            }
            return rtnFlag;
        }

        /// <summary>
        /// Returns the subset of the input types that occur in the list, in input order and with
        /// duplicates kept. A null input yields an empty array, never null.
        /// </summary>
        public JargonTypes[] MatchJargonTypes(JargonTypes[] jargons)
        {
            List<JargonTypes> rtnArray = new List<JargonTypes>();
            if (jargons != null)
            {
                rtnArray = new List<JargonTypes>();
                foreach (JargonTypes jType in jargons)
                {
                    if (FindJargonType(jType) != null)
                    {
                        rtnArray.Add(jType);
                    }
                }
}

            return rtnArray.ToArray();
        }
        
        /// <summary>
        /// Stops at the first present type; a null or empty array gives false.
        /// </summary>
        public bool MatchAnyJargonTypes(JargonTypes[] jargons)
        {
            bool rtnFlag = false;
            if (jargons != null)
            {
                foreach (JargonTypes jType in jargons)
                {
                    if (ContainsJargonType(jType))
                    {
                        rtnFlag = true;
                        break;
                    }
                }
}
            return rtnFlag;
        }

        /// <summary>
        /// The found position is discarded; only the null test matters.
        /// </summary>
        public bool ContainsAnyJargonWithinLocation(Location srcLocation, JargonTypes[] jargons)
        {
            int foundPos = 0;
            return FindAnyJargonWithinLocation(srcLocation, jargons, out foundPos) != null;
        }

        /// <summary>
        /// The priority here comes from the order of types, not from list position: if the first
        /// type matches at index 7 and the second at index 2, index 7 is returned. pos is
        /// overwritten by each per-type search, so on a hit it is that jargon's index, and on no
        /// hit it is -1.
        /// </summary>
        public Jargon FindAnyJargonWithinLocation(Location srcLocation, JargonTypes[] jargons, out int pos)
        {
            pos = -1;
            Jargon rtnJargon = null;
            if (jargons != null)
            {
                foreach (JargonTypes jType in jargons)
                {
                    rtnJargon = FindJargonTypeWithinLocation(srcLocation, jType, out pos);
                    if (rtnJargon != null)
                        break;
                }
}
            return rtnJargon;
        }

        /// <summary>
        /// Hides the base method so callers get a Jargon; the base decides what "within" means.
        /// </summary>
        public new Jargon FindWithinLocation(Location srcLocation, out int pos )
        {
            return (Jargon)base.FindWithinLocation(srcLocation, out pos);
        }

        public new Jargon FindLocationWithin(Location srcLocation, out int pos)
        {
            return (Jargon)base.FindLocationWithin(srcLocation, out pos);
        }

        /// <summary>
        /// Delegates to the base ContainsElementWithin with no type test.
        /// </summary>
        public bool ContainsJargonWithin(Jargon jargon)
        {
            return ContainsElementWithin(jargon);
        }

        public bool ContainsJargonType(JargonTypes jType)
        {
            return FindJargonType(jType) != null;
        }

        /// <summary>
        /// Starting at -1 makes the resumable overload begin at index 0.
        /// </summary>
        public Jargon FindJargonType(JargonTypes jType)
        {
            int foundPos = -1;
            return FindJargonType(jType, ref foundPos);
        }

        /// <summary>
        /// pos holds the index of the previous hit, so the pre-increment resumes just after it.
        /// Example: with hits at indexes 2 and 5, a call with -1 returns [2] and leaves pos 2; the
        /// next call scans from 3 and returns [5]; the third returns null and sets pos to -1.
        /// Passing that -1 back restarts at index 0, so callers must stop on null.
        /// </summary>
        public Jargon FindJargonType(JargonTypes jType, ref int pos)
        {
            pos++;
            int iCount = Count;
            while (pos < iCount)
            {
                Jargon curJargon = this[pos];
                if (curJargon.HasType(jType))
                    return curJargon;
                pos++;
	}
            pos = -1;
            return null;
        }

        /// <summary>
        /// A word limit of 0 means no distance limit.
        /// </summary>
        public Jargon FindJargonTypeFrom(JargonTypes jType, Point aLocPoint)
        {
            return FindJargonTypeFrom(jType, aLocPoint, 0);
        }

        /// <summary>
        /// Scans in list order and returns the first jargon of the type that starts at or after the
        /// point's word and whose end lies in the point's paragraph and sentence. With a positive
        /// nWithinWords, a candidate whose absolute word distance exceeds the limit is skipped and
        /// the scan goes on, rather than stopping. Example: point at word 4 with a limit of 2; a
        /// jargon at word 9 (distance 5) is passed over, and one at word 5 found later in the list
        /// is returned.
        /// </summary>
        public Jargon FindJargonTypeFrom(JargonTypes jType, Point aLocPoint, int nWithinWords)
        {
            int iCount = Count;
            for (int i = 0; i < iCount; i++)
            {
                Jargon curJargon = this[i];
                if (
                        (curJargon.HasType(jType)) &&
                        (curJargon.Location.Start.OffsetWord >= aLocPoint.OffsetWord) &&
                        (curJargon.Location.End.OffsetParagraph == aLocPoint.OffsetParagraph) &&
                        (curJargon.Location.End.OffsetSentence == aLocPoint.OffsetSentence)

                   )
                {
                    if (nWithinWords > 0)
                    {
                        if (Math.Abs(curJargon.GetWordDistance(aLocPoint)) <= nWithinWords)
                            return curJargon;
		    }
                    else
                        return curJargon;
	}
}
            return null;
}

        public Jargon FindJargonTypeBefore(JargonTypes jType, Point aLocPoint)
        {
            return FindJargonTypeBefore(jType, aLocPoint, 0);
        }

        /// <summary>
        /// Mirror of FindJargonTypeFrom, scanning from UpperBound down to 0: the jargon must end at
        /// or before the point's word in the same paragraph and sentence. It returns the last
        /// qualifying jargon in list order, with the same skip-and-continue handling of the word
        /// limit.
        /// </summary>
        public Jargon FindJargonTypeBefore(JargonTypes jType, Point aLocPoint, int nWithinWords)
        {
            int i = UpperBound;
            while (i >= 0)
            {
                Jargon curJargon = this[i];
                if (
                        (curJargon.HasType(jType)) &&
                        (curJargon.Location.End.OffsetWord <= aLocPoint.OffsetWord) &&
                        (curJargon.Location.End.OffsetParagraph == aLocPoint.OffsetParagraph) &&
                        (curJargon.Location.End.OffsetSentence == aLocPoint.OffsetSentence)
                   )
                {
                    if (nWithinWords > 0)
                    {
                        if (Math.Abs(curJargon.GetWordDistance(aLocPoint)) <= nWithinWords)
                            return curJargon;
		    }
                    else
                        return curJargon;
	}
                i--;
	}
            return null;
}

        /// <summary>
        /// Walks list indexes from the point's word offset down to 0, so that offset is used as a
        /// list index and must be below Count. Returns true only when every element in that range
        /// is a PERIOD or COMMA jargon that ends at or before the point, in the same paragraph and
        /// sentence; any other element gives false at once. A negative word offset skips the loop
        /// and gives true.
        /// </summary>
        public bool FindJargonTypeBeforeExcludeFew(Point aLocPoint, int nWithinWords)
        {
            int i = aLocPoint.OffsetWord;
            JargonTypes excludesJargon1 = JargonTypes.PERIOD;
            JargonTypes excludesJargon2 = JargonTypes.COMMA;
            while (i >= 0)
            {
                Jargon curJargon = this[i];
                // Any one of these conditions rejects the element: it is neither PERIOD nor COMMA,
                // it ends past the point, or it sits in another paragraph or sentence.
                if (
                        (!curJargon.HasType(excludesJargon1) && !curJargon.HasType(excludesJargon2)) ||
                        (curJargon.Location.End.OffsetWord > aLocPoint.OffsetWord) ||
                        !(curJargon.Location.End.OffsetParagraph == aLocPoint.OffsetParagraph) ||
                        !(curJargon.Location.End.OffsetSentence == aLocPoint.OffsetSentence)
                    )
                {
                    return false;
                }
                i--;
            }
            return true;
}

        /// <summary>
        /// Same forward test as FindJargonTypeFrom without a word limit, plus the jargon's location
        /// must lie inside srcLoc.
        /// </summary>
        public Jargon FindJargonTypeFromWithin(JargonTypes jType, Point aLocPoint, Location srcLoc)
        {
            int iCount = Count;
            for (int i = 0; i < iCount; i++)
            {
                Jargon curJargon = this[i];
                if (
                        (curJargon.HasType(jType)) &&
                        (curJargon.Location.Start.OffsetWord >= aLocPoint.OffsetWord) &&
                        (curJargon.Location.End.OffsetParagraph == aLocPoint.OffsetParagraph) &&
                        (curJargon.Location.End.OffsetSentence == aLocPoint.OffsetSentence) &&
                        curJargon.Location.ContainedIn(srcLoc)
                   )
{
                    return curJargon;
	}
}
            return null;
}

        /// <summary>
        /// Backward variant limited to srcLoc. Unlike FindJargonTypeBefore it tests the start word
        /// with a strict less-than, so a jargon that starts before the point but ends after it
        /// still qualifies.
        /// </summary>
        public Jargon FindJargonTypeBeforeWithin(JargonTypes jType, Point aLocPoint, Location srcLoc)
        {
            int i = UpperBound;
            while (i >= 0)
            {
                Jargon curJargon = this[i];
                if (
                        (curJargon.HasType(jType)) &&
                        (curJargon.Location.Start.OffsetWord < aLocPoint.OffsetWord) &&
                        (curJargon.Location.End.OffsetParagraph == aLocPoint.OffsetParagraph) &&
                        (curJargon.Location.End.OffsetSentence == aLocPoint.OffsetSentence) &&
                        curJargon.Location.ContainedIn(srcLoc)
                   )
                {
                    return curJargon;
                }
                i--;
            }
            return null;
        }

        /// <summary>
        /// Type order sets priority, as in FindAnyJargonWithinLocation: every element is scanned
        /// for the first type before the second type is tried.
        /// </summary>
        public Jargon FindAnyJargonType(JargonTypes[] jargons)
        {
            Jargon foundJargon = null;
            if (jargons != null)
            {
                foreach (JargonTypes jType in jargons)
                {
                    foundJargon = FindJargonType(jType);
                    if (foundJargon != null)
                        break;
                }
            }
            return foundJargon;
        }

        /// <summary>Resumable scan like FindJargonType(jType, ref pos), for any of the types.</summary>
        public Jargon FindAnyJargonType(JargonTypes[] jargons, ref int pos)
        {
            // Unlike the overload without pos, list position decides here: each element from pos +
            // 1 on is tested against all the types, and the first element having any of them wins.
            // Count is re-read on each step, and the types array is enumerated without a null
            // test.
            for (pos++; pos < Count; pos++)
            {
                foreach (JargonTypes jType in jargons)
                {
                    if (this[pos].HasType(jType))
                        return this[pos];
                }
            }
            pos = -1;
            return null;
        }

        /// <summary>
        /// True when FindAnyJargonType, in type-priority order, finds any jargon at all.
        /// </summary>
        public bool ContainsAnyJargonType(JargonTypes[] jargons)
        {
            return (FindAnyJargonType(jargons) != null);
        }

        /// <summary>
        /// Type order sets priority, and each type is tested only against jargons whose start
        /// equals the point.
        /// </summary>
        public Jargon FindAnyJargonTypeAt(JargonTypes[] jargons, Point aLocPoint)
        {
            Jargon foundJargon = null;
            if (jargons != null)
            {
                foreach (JargonTypes jType in jargons)
                {
                    foundJargon = FindJargonTypeAt(jType, aLocPoint);
                    if (foundJargon != null)
                        break;
                }
            }
            return foundJargon;
        }

        public bool ContainsJargonTypeAt(JargonTypes jType, Point aLocPoint)
        {
            return FindJargonTypeAt(jType, aLocPoint) != null;
        }

        /// <summary>
        /// Matches only a jargon whose Start compares equal to the point with ==, so a point inside
        /// a jargon does not match.
        /// </summary>
        public Jargon FindJargonTypeAt(JargonTypes jType, Point aLocPoint)
        {
            int iCount = Count;
            for (int i = 0; i < iCount; i++)
            {
                Jargon curJargon = this[i];
                if (curJargon.HasType(jType) && aLocPoint == curJargon.Location.Start)
                    return curJargon;
            }
            return null;
        }

        /// <summary>
        /// Compares only the sentence and word offsets of the start; the paragraph offset is not
        /// tested.
        /// </summary>
        public Jargon FindJargonTypeAt(JargonTypes jType, int nSentence, int nWord)
        {
            int iCount = Count;
            for (int i = 0; i < iCount; i++)
            {
                Jargon curJargon = this[i];
                if (
                    curJargon.HasType(jType) &&
                    curJargon.Location.Start.OffsetSentence == nSentence &&
                    curJargon.Location.Start.OffsetWord == nWord
                    )
                    return curJargon;
}

            return null;
}

        public bool ContainsJargonTypeWithinLocation(Location srcLocation, JargonTypes jType)
        {
            int foundPos = 0;
            return FindJargonTypeWithinLocation(srcLocation, jType, out foundPos) != null;
        }

        /// <summary>
        /// Returns the first jargon in list order that lies inside srcLocation and has the type;
        /// pos is its index, or -1 when none qualifies.
        /// </summary>
        public Jargon FindJargonTypeWithinLocation(Location srcLocation, JargonTypes jType, out int pos)
        {
            int iCount = Count;
            for (int i = 0; i < iCount; i++)
            {
                Jargon curJargon = this[i];
                if (curJargon.Location.ContainedIn(srcLocation) && curJargon.HasType(jType))
                {
                    pos = i;
                    return curJargon;
}
            }
            pos = -1;
            return null;
        }

        public bool ContainsJargonTypeWithoutLocation(Location srcLocation, JargonTypes jType)
        {
            int foundPos = 0;
            return FindJargonTypeWithoutLocation(srcLocation, jType, out foundPos) != null;
        }

        /// <summary>
        /// The containment runs the other way from FindJargonTypeWithinLocation: srcLocation must
        /// lie inside the jargon's location, so it finds a jargon of the type that covers the
        /// source span.
        /// </summary>
        public Jargon FindJargonTypeWithoutLocation(Location srcLocation, JargonTypes jType, out int pos)
        {
            int iCount = Count;
            pos = 0;
            while (pos < iCount)
            {
                Jargon curJargon = this[pos];
                Location loc = curJargon.Location;
                if (srcLocation.ContainedIn(loc) && curJargon.HasType(jType))
                    return curJargon;
                pos++;
            }
            pos = -1;
            return null;
        }

        /// <summary>
        /// The types array is enumerated without a null test, so callers pass a non-null array; an
        /// empty one gives false.
        /// </summary>
        public bool ContainsAnyTypeWithExactLocation(Location srcLocation, JargonTypes[] jargons)
        {
            foreach (JargonTypes jType in jargons)
            {
                if (ContainsJargonTypeWithExactLocation(srcLocation, jType))
                    return true;
            }
            return false;
        }

        public bool ContainsJargonTypeWithExactLocation(Location srcLocation, JargonTypes jType)
        {
            int foundPos = 0;
            return FindJargonTypeWithExactLocation(srcLocation, jType, out foundPos) != null;
        }

        /// <summary>
        /// Requires the jargon's Location to compare equal to srcLocation with ==, plus the type;
        /// pos is the index or -1.
        /// </summary>
        public Jargon FindJargonTypeWithExactLocation(Location srcLocation, JargonTypes jType, out int pos)
        {
            int iCount = Count;
            pos = 0;
            while (pos < iCount)
            {
                Jargon curJargon = this[pos];
                if (curJargon.Location == srcLocation && curJargon.HasType(jType))
                    return curJargon;
                pos++;
            }
            pos = -1;
            return null;}

        /// <summary>
        /// Collects each type's hits into aJargonList, then sorts it. The ref parameter is never
        /// reassigned here; each per-type call also sorts, so this final sort runs after the last
        /// type has added its hits.
        /// </summary>
        public void FindAllJargonsWithinLocation(Location aLoc, JargonTypes[] jargons, ref JargonList aJargonList)
        {
            foreach (JargonTypes jargType in jargons)
            {
                FindAllJargonsOfTypeWithinLocation(aLoc, jargType, ref aJargonList);
            }

            if (aJargonList.Count > 0)
            {
                aJargonList.SortByLocation();
            }
        }

        /// <summary>
        /// Walks a shrinking window: find the first jargon of the type in the window, add it if it
        /// is not already present, then move the window start to that jargon's end and search again
        /// from index 0. Example: a window over words 0–20 with matches at words 3–4 and 10–12
        /// finds 3–4, narrows to 4–20, finds 10–12, narrows to 12–20, finds nothing and stops.
        /// </summary>
        public void FindAllJargonsOfTypeWithinLocation(Location aLoc, JargonTypes jargType, ref JargonList aJargonList)
        {
            Point loc1 = aLoc.Start;
            Point loc2 = aLoc.End;

            Location newLoc = new Location(loc1, loc2);

            while (true)
            {
                int pos;
                Jargon foundJargon = FindJargonTypeWithinLocation(newLoc, jargType, out pos);
                if (foundJargon == null)
                    break;

                // Skipping elements already present keeps repeated calls, or calls for several
                // types, from adding the same jargon twice.
                if (!aJargonList.ContainsElement(foundJargon))
                {
                    aJargonList.AddJargon(foundJargon);
                }

                newLoc = new Location(foundJargon.Location.End, loc2);
            }

            if (aJargonList.Count > 0)
            {
                aJargonList.SortByLocation();
            }
        }

        /// <summary>
        /// Runs the same shrinking-window walk for each type in JargonType.BuiltJargons. Each newly
        /// found jargon goes into buildJargonList, and its text is gathered into one
        /// comma-separated log line. When the type being scanned lies in the numeric enum range
        /// QUADRI_FOLLOW_INITCAPS through QUADRI_FOLLOW_NONCAPS, the jargon also goes into
        /// catAJargonList. Neither list is sorted here.
        /// </summary>
        public void FindAllBTJargonsWithinLocation(Location loc, JargonList buildJargonList, JargonList catAJargonList)
        {
            StringBuilder sbDebug = new StringBuilder();
                foreach (JargonTypes jargType in JargonType.BuiltJargons)
                {
                    Point loc1 = loc.Start;
                    Point loc2 = loc.End;

                    Location newLoc = new Location(loc1, loc2);
                    while (true)
                    {
                        int pos;
                        Jargon foundJargon = FindJargonTypeWithinLocation(newLoc, jargType, out pos);
                        if (foundJargon == null)
                            break;

                        #region " skip quadriliteral caps follow by BT "
                        // A jargon that is both EQUAL_FOURCAPS and NEXT_BUILT_TERM is passed over,
                        // though the window still advances past it, in two cases: when it has any
                        // capitalization, or when it ends exactly at the end of loc and loc
                        // contains a NONDISS_LABEL jargon.
                        if (
                            (foundJargon.HasType(JargonTypes.EQUAL_FOURCAPS)) &&
                            (foundJargon.HasType(JargonTypes.NEXT_BUILT_TERM))
                            )
                        {
                            if (foundJargon.GetCaps() != ElementCapsType.NoCaps)
                            {
                                newLoc = new Location(foundJargon.Location.End, loc2);
                                continue;
                            }
                            else if (loc.End == foundJargon.Location.End &&
                                ContainsJargonTypeWithinLocation(loc, JargonTypes.NONDISS_LABEL))
                            {
                                newLoc = new Location(foundJargon.Location.End, loc2);
                                continue;
                }
        }
                        #endregion

                        if (!buildJargonList.ContainsElement(foundJargon))
                        {
                            buildJargonList.Add(foundJargon);
                            if (sbDebug.Length > 0) sbDebug.Append(", ");
                            sbDebug.Append(foundJargon.GetElementText());

                            // The range test uses the enum's numeric order, so any member declared
                            // between these two bounds counts. It runs only for jargons newly
                            // added to buildJargonList, so one already present is not added to
                            // catAJargonList again.
                            if (
                                ((int)jargType >= (int)JargonTypes.QUADRI_FOLLOW_INITCAPS)
                                &&
                                ((int)jargType <= (int)JargonTypes.QUADRI_FOLLOW_NONCAPS)
                                )
                            {
                                catAJargonList.Add(foundJargon);
                            }				
		}							
                        newLoc = new Location(foundJargon.Location.End, loc2);
                    }
                }

            // The gathered text is logged once, after all types have been scanned, and only when
            // this stage is enabled.
            if (Logger.Logger.IsStageLogged(LogStage.DocumentAnalysis))
            {
                Logger.Logger.LogStageFormat(LogStage.DocumentAnalysis, "Categorizing BT by following jargons: '{0}'", sbDebug.ToString());
            }
        }

        /// <summary>
        /// The jargon must lie inside srcLocation and end exactly where srcLocation ends, so it
        /// finds a typed jargon that closes the span.
        /// </summary>
        public Jargon FindJargonTypeAtLocationEnd(Location srcLocation, JargonTypes jType, out int pos)
        {
            int iCount = Count;
            pos = 0;
            while (pos < iCount)
            {
                Jargon curJargon = this[pos];
                Location loc = curJargon.Location;
                if (loc.ContainedIn(srcLocation) && loc.End == srcLocation.End && curJargon.HasType(jType))
                    return curJargon;
                pos++;
            }
            pos = -1;
            return null;
        }

        public bool ContainsJargonTypeAtLocationEnd(Location srcLocation, JargonTypes jType)
        {
            int foundPos = 0;
            return FindJargonTypeAtLocationEnd(srcLocation, jType, out foundPos) != null;
        }

        /// <summary>
        /// True only when every jargon in the list has at least one type from the chosen category's
        /// array; an empty list gives true. The loop does not stop early: once found is false it
        /// stays false while the remaining jargons are still checked.
        /// </summary>
        public bool AllJargonsOfCategory(BuiltTermCategory btCategory)
        {
            JargonTypes[] checkTypes = null;

            bool found = true;
            switch (btCategory)
            {
                case BuiltTermCategory.A:
                    checkTypes = JargonType.BuiltTermCategoryAJargon;
                    break;

                case BuiltTermCategory.B:
                    checkTypes = JargonType.BuiltTermCategoryBJargon;
                    break;

                case BuiltTermCategory.C:
                    checkTypes = JargonType.BuiltTermCategoryCJargon;
                    break;

                case BuiltTermCategory.D:
                    checkTypes = JargonType.BuiltTermCategoryDJargon;
                    break;

                case BuiltTermCategory.E:
                    checkTypes = JargonType.BuiltTermCategoryEJargon;
                    break;

                case BuiltTermCategory.F:
                    checkTypes = JargonType.BuiltTermCategoryFJargon;
                    break;
            }

            foreach (Jargon curJargon in this)
            {
                bool foundAny = false;
                foreach (JargonTypes jType in checkTypes)
                {
                    if (curJargon.HasType(jType))
                    {
                        foundAny = true;
                        break;
                    }
                }

                if (!foundAny)
                    found = false;
            }

            return found;
        }

        /// <summary>
        /// ALLJARGONTYPES is treated as no type filter by the overload it calls.
        /// </summary>
        public Jargon FindAtWordDistance(Element aElement, int aDistance)
        {
            return FindAtWordDistance(aElement, aDistance, JargonTypes.ALLJARGONTYPES);
        }

        /// <summary>
        /// The base finds the element at exactly this distance; if that element lacks the requested
        /// type the result is null, and no further element is searched.
        /// </summary>
        public Jargon FindAtWordDistance(Element aElement, int aDistance, JargonTypes jargType)
        {
            Jargon rtnJargon = (Jargon)base.FindAtWordDistance(aElement, aDistance);
            if (
                   (rtnJargon != null) &&
                   (jargType != JargonTypes.ALLJARGONTYPES) &&
                   (!rtnJargon.HasType(jargType))
               )
                rtnJargon = null;
            return rtnJargon;
        }

        public Jargon FindUpToWordDistance(Element aElement, int aDistance)
        {
            return FindUpToWordDistance(aElement, aDistance, JargonTypes.ALLJARGONTYPES);
        }

        /// <summary>
        /// The sign of aDistance picks the direction. If positive, it scans forward for the first
        /// jargon in the element's ending paragraph and sentence whose distance lies in
        /// 1..aDistance. Otherwise it scans backward for a negative distance no smaller than
        /// aDistance: with -3, a jargon at -2 qualifies and one at -4 does not. With 0, the
        /// backward test needs a distance below 0 and at least 0, so null is returned. HasType is
        /// applied here even for ALLJARGONTYPES.
        /// </summary>
        public Jargon FindUpToWordDistance(Element aElement, int aDistance, JargonTypes jargType)
        {
            if (aDistance > 0)
            {
                int iCount = Count;
                for (int i = 0; i < iCount; i++)
                {
                    Jargon curJargon = this[i];
                    int curDistance = aElement.GetWordDistance(curJargon);

                    if (
                        (curJargon.Location.Start.OffsetParagraph == aElement.Location.End.OffsetParagraph) &&
                        (curJargon.Location.Start.OffsetSentence == aElement.Location.End.OffsetSentence) &&
                        (curDistance > 0 && aDistance >= curDistance) && (curJargon.HasType(jargType))
                    )
                        return curJargon;
                }
            }
            else
            {
                int i = UpperBound;
                while (i >= 0)
                {
                    Jargon curJargon = this[i];
                    int curDistance = aElement.GetWordDistance(curJargon);

                    if (
                        (aElement.Location.Start.OffsetParagraph == curJargon.Location.End.OffsetParagraph) &&
                        (aElement.Location.Start.OffsetSentence == curJargon.Location.End.OffsetSentence) &&
                        (curDistance < 0 && aDistance <= curDistance) &&
                        (curJargon.HasType(jargType))
                    )
                        return curJargon;

                    i--;
                }
            }
            return null;
        }

        /// <summary>
        /// A pos of -1 starts at index 0. The base SearchForward moves pos and applies the
        /// location, word, sentence and exact-distance limits; hits of other types are skipped. The
        /// loop relies on the base setting pos to -1 when it runs out.
        /// </summary>
        public Jargon SearchForward(ref int pos, JargonTypes eJargType, Location aLoc, int nWords, int nSentences,
            bool bExactDistance)
        {
            if (pos == -1)
                pos = 0;
            Jargon curJargon;
            while (pos != -1)
            {
                curJargon = (Jargon)base.SearchForward(ref pos, aLoc, nWords, nSentences, bExactDistance);
                if (curJargon != null && curJargon.HasType(eJargType))
                {
                    return curJargon;
                }
            }
            pos = -1;
            return null;
        }

        /// <summary>
        /// These overloads default to no exact distance, then to 0 sentences, 0 words and a null
        /// location, in that order as parameters are dropped.
        /// </summary>
        public Jargon SearchForward(ref int pos, JargonTypes eJargType, Location aLoc, int nWords, int nSentences)
        {
            return SearchForward(ref pos, eJargType, aLoc, nWords, nSentences, false);
        }

        public Jargon SearchForward(ref int pos, JargonTypes eJargType, Location aLoc, int nWords)
        {
            return SearchForward(ref pos, eJargType, aLoc, nWords, 0, false);
        }

        public Jargon SearchForward(ref int pos, JargonTypes eJargType, Location aLoc)
        {
            return SearchForward(ref pos, eJargType, aLoc, 0, 0, false);
        }

        public Jargon SearchForward(ref int pos, JargonTypes eJargType)
        {
            return SearchForward(ref pos, eJargType, null, 0, 0, false);
        }

        /// <summary>
        /// Backward counterpart: -1 starts at UpperBound. Because -1 means both "start" and
        /// "exhausted", passing back the pos of a finished scan restarts it from the end.
        /// </summary>
        public Jargon SearchBackward(ref int pos, JargonTypes eJargType, Location aLoc, int nWords, int nSentences,
            bool bExactDistance)
        {
            if (pos == -1)
                pos = UpperBound;
            Jargon curJargon;
            while (pos != -1)
            {
                curJargon = (Jargon)base.SearchBackward(ref pos, aLoc, nWords, nSentences, bExactDistance);
                if (curJargon != null && curJargon.HasType(eJargType))
                {
                    return curJargon;
                }
            }
            pos = -1;
            return null;
        }

        public Jargon SearchBackward(ref int pos, JargonTypes eJargType, Location aLoc, int nWords, int nSentences)
        {
            return SearchBackward(ref pos, eJargType, aLoc, nWords, nSentences, false);
        }

        public Jargon SearchBackward(ref int pos, JargonTypes eJargType, Location aLoc, int nWords)
        {
            return SearchBackward(ref pos, eJargType, aLoc, nWords, 0, false);
        }

        public Jargon SearchBackward(ref int pos, JargonTypes eJargType, Location aLoc)
        {
            return SearchBackward(ref pos, eJargType, aLoc, 0, 0, false);
        }

        public Jargon SearchBackward(ref int pos, JargonTypes eJargType)
        {
            return SearchBackward(ref pos, eJargType, null, 0, 0, false);
        }

        /// <summary>
        /// These overloads carry no position, so each call starts a fresh scan and returns only the
        /// first match.
        /// </summary>
        public Jargon SearchForward(JargonTypes eJargType, Location aLoc, int nWords, int nSentences)
        {
            return SearchForward(eJargType, aLoc, nWords, nSentences, false);
        }

        public Jargon SearchForward(JargonTypes eJargType, Location aLoc, int nWords)
        {
            return SearchForward(eJargType, aLoc, nWords, 0, false);
        }

        public Jargon SearchForward(JargonTypes eJargType, Location aLoc)
        {
            return SearchForward(eJargType, aLoc, 0, 0, false);
        }

        public Jargon SearchForward(JargonTypes eJargType)
        {
            return SearchForward(eJargType, null, 0, 0, false);
        }

        public Jargon SearchForward(JargonTypes eJargType, Location aLoc, int nWords, int nSentences,
            bool bExactDistance)
        {
            int pos = -1;
            return SearchForward(ref pos, eJargType, aLoc, nWords, nSentences, bExactDistance);
        }

        public Jargon SearchBackward(JargonTypes eJargType, Location aLoc, int nWords, int nSentences)
        {
            return SearchBackward(eJargType, aLoc, nWords, nSentences, false);
        }

        public Jargon SearchBackward(JargonTypes eJargType, Location aLoc, int nWords)
        {
            return SearchBackward(eJargType, aLoc, nWords, 0, false);
        }

        public Jargon SearchBackward(JargonTypes eJargType, Location aLoc)
        {
            return SearchBackward(eJargType, aLoc, 0, 0, false);
        }

        public Jargon SearchBackward(JargonTypes eJargType)
        {
            return SearchBackward(eJargType, null, 0, 0, false);
        }

        public Jargon SearchBackward(JargonTypes eJargType, Location aLoc, int nWords, int nSentences,
            bool bExactDistance)
        {
            int pos = -1;
            return SearchBackward(ref pos, eJargType, aLoc, nWords, nSentences, bExactDistance);
        }

        /// <summary>
        /// Plain Add with no duplicate check; callers that need uniqueness test ContainsElement
        /// first.
        /// </summary>
        public void AddJargon(Jargon aJargon)
        {
            Add(aJargon);
        }

        /// <summary>
        /// A section jargon takes precedence; only if none is kept are the BuiltTermsBreakJargon
        /// types tried within the candidate, in array order. breakPos comes from whichever search
        /// ran last.
        /// </summary>
        public Jargon GetBreakBTJargon(BuiltTerm candidate, out int breakPos)
        {
            Jargon jargon = GetBreakAtSectionJargon(candidate, out breakPos);
            if (jargon == null)
                jargon = FindAnyJargonWithinLocation(candidate.Location, JargonType.BuiltTermsBreakJargon, out breakPos);
            return jargon;
        }

        /// <summary>
        /// Finds the first SECTION_JARGON inside the candidate. It drops the match when the jargon
        /// is a middle name. When the jargon starts the candidate, it may be lengthened over a
        /// section number that follows it. breakPos keeps the section jargon's index even when the
        /// jargon is dropped, but GetBreakBTJargon then overwrites it with its second search.
        /// </summary>
        private Jargon GetBreakAtSectionJargon(BuiltTerm candidate, out int breakPos)
        {
            Jargon jargon = FindJargonTypeWithinLocation(candidate.Location, JargonTypes.SECTION_JARGON, out breakPos);
            if (jargon != null)
            {
                if (Logger.Logger.IsStageLogged(LogStage.DocumentAnalysis))
                {
                    Logger.Logger.LogStageFormat(LogStage.DocumentAnalysis, "break at section_jargon: {0}", jargon.GetElementText());
                }

                if (jargon.IsMiddleName())
                {
                    if (Logger.Logger.IsStageLogged(LogStage.DocumentAnalysis))
                    {
                        Logger.Logger.LogStageFormat(LogStage.DocumentAnalysis, "don't break at middle name '{0}'",
                            candidate.GetElementText());
                    }
                    jargon = null;
                }

                if (jargon != null && jargon.Location.Start == candidate.Location.Start)
                {
                    // extend jargom location to include immediately following section number
                    Point endBreakJargonSection = jargon.Location.End;
                    // The number is looked up among the provision's section numbers, after the
                    // jargon's end and within the same sentence.
                    Element numberElement = candidate.Provision.SectionNumbers.FindElementOfTypeAfterInSameSentence(LocationType.NUMBER, endBreakJargonSection);
                    if (numberElement != null)
                    {
                        // A word distance of at most 1 means the number follows directly, or
                        // nearly so.
                        if (jargon.GetWordDistance(numberElement) <= 1)
                        {
                            // The extension is applied to the location of a new Jargon built from
                            // the found one, and that new object is returned in its place.
                            Jargon fullBreakJargon = new Jargon(jargon);

                            candidate.Provision.ExtendWordsOfLocationRight(fullBreakJargon.Location, numberElement.GetWordCount());

                            jargon = fullBreakJargon;
                        }
                    }
                }
            }

            return jargon;
        }

        /// <summary>
        /// Each jargon becomes an element entry: its text, escaped with SecurityElement.Escape,
        /// followed by the jargon's own ToXml output inside jargonTypeList. That output is appended
        /// without further escaping.
        /// </summary>
        public override string ToXml()
        {
            StringBuilder xmlBuilder = new StringBuilder();
            xmlBuilder.Append("<jargonList>");

            foreach (Jargon item in this)
            {
                xmlBuilder.Append("<element>");
                xmlBuilder.Append(System.Security.SecurityElement.Escape(item.GetElementText()));
                xmlBuilder.Append("<jargonTypeList>");
                xmlBuilder.Append(item.ToXml());
                xmlBuilder.Append("</jargonTypeList>");
                xmlBuilder.Append("</element>");
            }

            xmlBuilder.Append("</jargonList>");
            return xmlBuilder.ToString();
        }
    }
}
