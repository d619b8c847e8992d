/*
 * Recognises calendar dates in a provision's jargon, builds Date elements from year, month, day,
 * weekday and ordinal-suffix jargon, and records each one as past, future, periodic, ambiguous or
 * invalid. FindDates walks the jargon list and handles each jargon in turn. It first tries ordinal
 * and year-less month patterns, then anchors on a year and grows the span through
 * ExpandDateFromYearLeft, ExpandDateFromYearRight or ExpandDateFromPunctYearLeft. These helpers
 * share the date under construction, the day, month and year styles and the separator record
 * through fields that ResetData clears at each pass. Accepted dates pass IsProperDate and go into
 * Provision.Dates, and IdententifyDateReferencesAndFlags adds them to the shared
 * Document.datesReferencesList that later jargons are checked against; FindDatesLabel reads
 * Provision.Dates, so it labels only dates already added.
 */
using System;
using VALTEBEX.VELROVEX.Analyzer.Common;
using VALTEBEX.VELROVEX.Analyzer.Configuration;
using VALTEBEX.VELROVEX.Analyzer.Jargon;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using VALTEBEX.VELROVEX.Analyzer.Shared;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
    /// <summary>
    /// Holds the state of one date candidate at a time in fields rather than passing it between
    /// methods. The private helpers therefore assume FindDates has already set m_date and m_jargon
    /// for the current jargon, and any helper may replace m_date with null to discard the
    /// candidate.
    /// </summary>
    public class DateReferencesAndFlagsFinder
    {
        /// <summary>
        /// Provision whose jargon list, sentences, encoder and date list the scanning methods read;
        /// it is set by the constructor.
        /// </summary>
        Provision m_provision;
        public Provision Provision
        {
            get { return m_provision; }
            set { m_provision = value; }
        }

        /// <summary>
        /// Date being assembled for the current jargon. The helpers report a discarded candidate by
        /// setting this to null, so after any helper call the date may be gone even when the call
        /// returned true.
        /// </summary>
        Date m_date;
        /// <summary>
        /// Jargon the current pass is anchored on. FindOrdinalDateFormat and FindMissingYearDate
        /// temporarily point it at neighbouring jargons so FindYear can test them, and IsProperDate
        /// uses its sentence and its left neighbours.
        /// </summary>
        Jargon m_jargon;
        /// <summary>
        /// Spacing read from the "Date Identification:EntityJargonSpacing" analyzer parameter, with
        /// 1 as the default passed to AnalyzerParameter.GetValue.
        /// </summary>
        int m_distanceToEntityJargon = 1;
        /// <summary>
        /// How far before a date's start CreateDate looks for DEAL_DOCUMENT jargon; a hit marks the
        /// date as the main document date. It is loaded from "Date Identification:IntroWords" with
        /// default 5.
        /// </summary>
        int m_introWords = 5;
        /// <summary>
        /// Upper bound of the right-hand scan in FindOrdinalDateFormat; the loop stops before
        /// reaching it, so it visits positions 1 through 4.
        /// </summary>
        int m_OrdinalDateJargonWordDistance = 5;
        /// <summary>
        /// Kind of year that anchored the date: 1 YEAR_NUMBER, 2 DATE_YEAR_NUMBER, 3 POST_YEAR (a
        /// two-digit year), 4 YEAR with no value, and 0 until FindYear matches. FindDates sends
        /// styles below 3 to ExpandDateFromYearLeft and the rest to ExpandDateFromPunctYearLeft.
        /// </summary>
        int m_yearStyle;
        /// <summary>
        /// How the day was found: 0 not yet, 1 a plain number, 2 an ordinal, 3 a DATE_XXXX
        /// placeholder that leaves Day at 0. Any nonzero value tells the helpers the day slot is
        /// taken, so the day-first branches move on to filling the month.
        /// </summary>
        int m_dayStyle;
        /// <summary>
        /// How the month was found: 0 not yet, 1 from a month word or month-or-weekday number, 2
        /// from a day-number jargon behind a separator, 3 from a DATE_XXXX placeholder (Month 0) or
        /// from DATE_MONTH_STRICT jargon.
        /// </summary>
        int m_monthStyle;
        /// <summary>
        /// Set when the day came from a single word holding digits and suffix, such as 23rd.
        /// IdententifyDateReferencesAndFlags turns it into an INVALID_DATE report and clears it.
        /// </summary>
        bool m_inCorrectSuperScript;
        /// <summary>
        /// Together with m_prevPunctWordCode, remembers the word code of the first date separator
        /// seen in the current candidate. A later separator with a different code discards the
        /// candidate, so a span mixing two separator kinds is not read as one date. IsProperDate
        /// clears both once a date is accepted.
        /// </summary>
        bool m_hasPunct;
        uint m_prevPunctWordCode;
        /// <summary>
        /// Today's date at midnight in the configured region's time zone, fixed when the instance
        /// is constructed; FlagByDates compares the dates it is given against it.
        /// </summary>
        DateTime m_currentDate;
        /// <summary>
        /// Region from the global configuration, read once per instance to pick the time zone. The
        /// US checks in the helpers read Configuration.Configuration.Instance.AERegion directly
        /// instead.
        /// </summary>
        AnalyzerRegion m_AERegion = Configuration.Configuration.Instance.AERegion;
        /// <summary>
        /// Ordinal suffixes recognised by AddSuperScript and FindMissingYearDate. Matching is
        /// exact, so uppercase forms such as TH are not recognised.
        /// </summary>
        static string[] superscriptCollection = new string[] { "nd", "rd", "st", "th" };

        /// <summary>
        /// Time-zone IDs resolved once, when the class is first used. FindSystemTimeZoneById throws
        /// when an ID is not found on the machine, which makes the type's static initialization
        /// fail.
        /// </summary>
        static TimeZoneInfo AU_Standard_Time = TimeZoneInfo.FindSystemTimeZoneById("AUS Eastern Standard Time");
        static TimeZoneInfo UK_Standard_Time = TimeZoneInfo.FindSystemTimeZoneById("Greenwich Standard Time");
        static TimeZoneInfo US_CA_Standard_Time = TimeZoneInfo.FindSystemTimeZoneById("Eastern Standard Time");
        static TimeZoneInfo NZ_Standard_Time = TimeZoneInfo.FindSystemTimeZoneById("New Zealand Standard Time");

        /// <summary>
        /// Binds the finder to one provision, clears the styles, loads the configurable distances
        /// and fixes m_currentDate. None of these is refreshed later, so a finder built before
        /// midnight keeps classifying against that day.
        /// </summary>
        public DateReferencesAndFlagsFinder(Provision provision)
        {
            m_provision = provision;
            m_yearStyle = 0;
            m_dayStyle = 0;
            m_monthStyle = 0;
            InitConfigurableVars();
            CurrentDateByZone();
        }

        /// <summary>
        /// Converts the current UTC time into the region's zone and keeps only the date part. A
        /// date therefore counts as past or future by the region's calendar day rather than the
        /// server's. CAN and US share the Eastern zone, and regions without a case use the
        /// machine's local date. The value is stored in m_currentDate and also returned.
        /// </summary>
        private DateTime CurrentDateByZone()
        {
            switch (m_AERegion)
            {
                case AnalyzerRegion.AUSTRALIA:
                    m_currentDate= TimeZoneInfo.ConvertTimeFromUtc(DateTime.UtcNow, AU_Standard_Time).Date;
                    break;
                case AnalyzerRegion.CAN:
                case AnalyzerRegion.US:
                    m_currentDate= TimeZoneInfo.ConvertTimeFromUtc(DateTime.UtcNow, US_CA_Standard_Time).Date;
                    break;
                case AnalyzerRegion.GBR:
                    m_currentDate= TimeZoneInfo.ConvertTimeFromUtc(DateTime.UtcNow, UK_Standard_Time).Date;
                    break;
                case AnalyzerRegion.NZL:
                    m_currentDate= TimeZoneInfo.ConvertTimeFromUtc(DateTime.UtcNow, NZ_Standard_Time).Date;
                    break;
                default:
                    m_currentDate = DateTime.Now.Date;
                    break;
            }

            return m_currentDate;
        }

        /// <summary>
        /// Tries to build one date anchored on each jargon of the provision. A pass ends when a
        /// helper has finished the date (continue), when the candidate is dropped by nulling
        /// m_date, or at the closing CreateDate(true). Dates already recorded in
        /// Document.datesReferencesList stop their jargons from starting a second, overlapping
        /// date.
        /// </summary>
        public void FindDates()
        {
            JargonList provJargonList = Provision.JargonList;
            // bPostYear lives outside the loop, so it is cleared explicitly right before the
            // continue that consumes it.
            bool bPostYear = false;
            bool bProceed = true;

            foreach (Jargon currentJargon in provJargonList)
            {
                ResetData();
                bProceed = true;

                m_date = new Date();
                m_jargon = currentJargon;

                // A jargon inside a date already recorded as a reference has been used; starting
                // again from it would produce a duplicate, shorter date.
                if (Document.datesReferencesList.Any(provDate => currentJargon.Location.ContainedIn(provDate.Location)))
                {
                    continue;
                }

                // Ordinal or month-like jargon may begin a periodic expression built from
                // day-suffix, month-before or decade jargon. FindOrdinalDateFormat stores those
                // itself and does not end this pass.
                if (m_jargon.HasType(JargonTypes.DATE_ORDINAL_DAY) ||
                   m_jargon.HasType(JargonTypes.DATE_ORDINAL) ||
                   m_jargon.HasType(JargonTypes.DATE_MONTH_OR_WEEK_DAY) ||
                   m_jargon.HasType(JargonTypes.DATE_MONTH_TEXT))
                {
                    FindOrdinalDateFormat(provJargonList);
                }

                // Month-like jargon is first tried as a year-less date. A true result means
                // FindMissingYearDate either stored the date or dropped it because a year follows
                // that will anchor the date on that year's own pass.
                if ((m_jargon.HasType(JargonTypes.DATE_MONTH_TEXT) ||
                  m_jargon.HasType(JargonTypes.DATE_MONTH_OR_WEEK_DAY)) &&
                  FindMissingYearDate(provJargonList))
                {
                    continue;
                }

                // Only a year can anchor the rest of the logic, and the || short-circuit skips
                // FindYear when the start offset is -1. On a match FindYear copies the year's
                // location into m_date, fills Year and sets m_yearStyle.
                if (m_jargon.Location.Start.OffsetWord == -1 || !FindYear())
                {
                    m_date = null;
                    continue;
                }

                // The anchor's sentence and word codes. firstWordCode is the word at the year's
                // start offset and is tested below as a possible separator.
                Sentence pSentence = Provision.Sentences[m_jargon.Location.Start.OffsetSentence];
                UIntArray WordArr = pSentence.OriginalWordCodes;
                uint firstWordCode = WordArr[m_jargon.Location.Start.OffsetWord];
                // Jargons one word to either side of the current span; they are fetched again
                // whenever the span grows.
                Jargon leftJargon = provJargonList.FindAtWordDistance(m_date, -1);
                Jargon rightJargon = provJargonList.FindAtWordDistance(m_date, 1);

                // A separator at the year's start offset, with a non-POST_YEAR jargon on its left,
                // is absorbed into the span and recorded as the candidate's separator. The left
                // neighbour is then fetched again past it.
                if (leftJargon != null && !leftJargon.HasType(JargonTypes.POST_YEAR) &&
                                   Provision.Encoder.IsDatePunc((int)firstWordCode))
                {
                    m_hasPunct = true;
                    m_prevPunctWordCode = firstWordCode;
                    Provision.ExtendWordsOfLocationLeft(m_date.Location);
                    firstWordCode = 0;
                    leftJargon = provJargonList.FindAtWordDistance(m_date, -1);
                }

                // A year directly on the left means this year does not start a year-first date. A
                // month, day, suffix, ordinal-month or INFO jargon on the left means the date
                // reads leftwards from the year, which is handled further down.
                if (leftJargon != null)
                {
                    foreach (JargonTypes type in JargonType.YearJargon)
                    {
                        if (leftJargon.HasType(type))
                        { bProceed = false; break; }
                    }

                    if (bProceed)
                    {
                        if (leftJargon.HasType(JargonTypes.DATE_MONTH_TEXT) ||
                            leftJargon.HasType(JargonTypes.DATE_MONTH_OR_WEEK_DAY) ||
                            leftJargon.HasType(JargonTypes.DATE_ORDINAL_DAY) ||
                            leftJargon.HasType(JargonTypes.DATE_DAY_SUFFIX) ||
                            leftJargon.HasType(JargonTypes.INFO) ||
                            leftJargon.HasType(JargonTypes.DATE_ORDINAL_MONTH))
                        { bProceed = false; }
                    }

                    // Any other left jargon makes the date read rightwards from the year, as in
                    // 2013 November 23. ExpandDateFromYearRight returns true on every path, so
                    // this call always ends the pass, with m_date either stored or null.
                    if (bProceed && ExpandDateFromYearRight()) { continue; }
                }

                // A YEAR_NUMBER with nothing on its left but jargon on its right may also start a
                // year-first date. Either the right jargon is a two-digit POST_YEAR part, or a
                // separator follows and then a month-or-weekday number.
                if (bProceed && leftJargon == null && rightJargon != null && m_jargon.HasType(JargonTypes.YEAR_NUMBER))
                {
                    if (rightJargon.HasType(JargonTypes.POST_YEAR)
                        && ExpandDateFromYearRight())
                    {
                        continue;
                    }
                    else
                    {
                        // Word just past the span's end offset; a separator there is absorbed
                        // before the month is sought.
                        uint secondWordCode = WordArr[m_date.Location.End.OffsetWord + (int)1];
                        if (Provision.Encoder.IsDatePunc((int)secondWordCode))
                        {
                            Provision.ExtendWordsOfLocationRight(m_date.Location);
                            Jargon jarAfterpunc = provJargonList.FindAtWordDistance(m_date, 1);
                            if (jarAfterpunc != null && jarAfterpunc.HasType(JargonTypes.DATE_MONTH_OR_WEEK_DAY) &&
                                ExpandDateFromYearRight())
                            {
                                continue;
                            }
                        }
                    }
                }

                // A separator right after the year and before non-POST_YEAR jargon is absorbed and
                // recorded, and the right neighbour is fetched past it.
                if (rightJargon != null && !rightJargon.HasType(JargonTypes.POST_YEAR))
                {
                    uint secondWordCode = WordArr[m_jargon.Location.End.OffsetWord + (int)1];
                    if (Provision.Encoder.IsDatePunc((int)secondWordCode))
                    {
                        m_hasPunct = true;
                        m_prevPunctWordCode = secondWordCode;
                        Provision.ExtendWordsOfLocationRight(m_date.Location);
                        rightJargon = provJargonList.FindAtWordDistance(m_date, 1);
                    }
                }

                // Another year on the right sets bPostYear and ends the pass without a date. A
                // YEAR_BEFORE jargon on the right drops the candidate.
                if (rightJargon != null)
                {
                    foreach (JargonTypes type in JargonType.YearJargon)
                    {
                        if (rightJargon.HasType(type))
                        { bPostYear = true; break; }
                    }

                    if (rightJargon.HasType(JargonTypes.YEAR_BEFORE))
                    {
                        m_date = null;
                        continue;
                    }
                }

                if (bPostYear)
                { bPostYear = false; continue; }

                // With no jargon on the left, a separator at the start offset can still be
                // absorbed. If a different separator was already recorded, the mixed separators
                // drop the candidate instead.
                Jargon leftJar = (leftJargon != null) ? leftJargon : provJargonList.FindAtWordDistance(m_date, -1);
                if (leftJar == null)
                {
                    firstWordCode = WordArr[m_date.Location.Start.OffsetWord];

                    if (Provision.Encoder.IsDatePunc((int)firstWordCode))
                    {
                        if (m_hasPunct && m_prevPunctWordCode != firstWordCode)
                        {
                            m_date = null;
                            m_hasPunct = false;
                            m_prevPunctWordCode = 0;
                            continue;
                        }

                        Provision.ExtendWordsOfLocationLeft(m_date.Location);
                        leftJar = provJargonList.FindAtWordDistance(m_date, -1);
                    }
                }

                // Still nothing on the left, so the word there may be a day with its suffix in the
                // same word, such as 23rd. A false result means the day was taken but month or
                // year is still missing, so the search continues leftwards. A true result leaves
                // leftJar null and the next check ends the pass, although the helper may already
                // have stored the date.
                if ((leftJar == null) && m_date.Location.Start.OffsetWord >= 0)
                {
                    if (!IsIncorrectDateFormatInSuperScript(WordArr, pSentence, ref firstWordCode))
                    {
                        leftJar = provJargonList.FindAtWordDistance(m_date, -1);
                    }
                }

                if (leftJar == null)
                {
                    m_date = null;
                    continue;
                }

                // Four-digit years (styles 1 and 2) use ExpandDateFromYearLeft. Two-digit or
                // value-less years use ExpandDateFromPunctYearLeft.
                if (m_yearStyle < 3)
                {
                    if (ExpandDateFromYearLeft(leftJar))
                    {
                        continue;
                    }

                }
                else
                {
                    if (m_jargon.HasType(JargonTypes.POST_YEAR))
                    {
                        // For a POST_YEAR anchor the word one past its start offset is its
                        // separator; it must match any separator already recorded, and otherwise
                        // becomes the recorded one.
                        if (m_hasPunct && m_prevPunctWordCode != WordArr[m_jargon.Location.Start.OffsetWord + 1])
                        {
                            m_date = null;
                            m_hasPunct = false;
                            m_prevPunctWordCode = 0;
                            continue;
                        }

                        m_hasPunct = true;
                        m_prevPunctWordCode = WordArr[m_jargon.Location.Start.OffsetWord + 1];
                    }

                    if (ExpandDateFromPunctYearLeft())
                    {
                        continue;
                    }
                }

                // A false result from the expansion means it filled what it could without
                // finishing. CreateDate(true) then validates and stores the partial or complete
                // date, and a rejected candidate is dropped.
                if (!CreateDate(true))
                {
                    m_date = null;
                }
            }
        }

        /// <summary>
        /// Assigns DateLabel to dates already in Provision.Dates. In an introduction outside a
        /// table, or in the body document, a date starting exactly where a DEAL_DOCUMENT jargon
        /// ends is labelled "Date of" plus the instrument title. In a definition section, the
        /// definition text in the same sentence becomes the label.
        /// </summary>
        public void FindDatesLabel()
        {

            if ((!Provision.IsTableProvision
                && Provision.SubInstrumentType == SubInstrumentType.INTRODUCTION)
                || Provision.SubInstrumentType == SubInstrumentType.BODY_DOCUMENT)
            {
                if (Provision.JargonList.Any(x => ((Jargon)x).HasType(JargonTypes.DEAL_DOCUMENT)))
                {
                    List<Element> jarList = Provision.JargonList.FindAll(x => ((Jargon)x).HasType(JargonTypes.DEAL_DOCUMENT)).ToList();
                    MainElementList dateList = Provision.Dates;
                    // Only dates whose start location equals the end location of some
                    // DEAL_DOCUMENT jargon are selected, that is, dates written directly after the
                    // document name.
                    IEnumerable<Element> unlabeledDates = dateList.Where(d => jarList.Any(x => d.Location.Start == x.Location.End));
                    if (jarList != null && unlabeledDates != null && dateList.Count > 0)
                    {
                        foreach (Date d in unlabeledDates)
                        {
                            // The title is read again for each matched date; a null or empty title
                            // gives "Date of Instrument".
                            string instrumentTitle = Provision.GetInstrumentTitle();
                            d.DateLabel = "Date of " + (string.IsNullOrEmpty(instrumentTitle) ? "Instrument" : instrumentTitle);
                        }
                    }
                }
            }
            else if (Provision.IsInDefinitionSection || Provision.IsDefinitionInSubInstrument())
            {
                // Definitions of this provision, plus those of the parent when this provision is
                // embedded or shares the parent's paragraph number. The defined term can then sit
                // in the parent while the date sits here.
                MainElementList defList = Provision.Definitions;
                Provision defFromPrevProvForMerged = null;
                Provision parentProv = Provision.Parent != null ? Provision.Parent.Provision : null;
                if ((parentProv != null && Provision.IsEmbedded) || (parentProv != null && parentProv.ParagraphNumber == Provision.ParagraphNumber))
                {
                    defList.AddRange(parentProv.Definitions);
                }

                // With no definitions at all, the code looks for a definition before a page break.
                // Only a provision without a previous sibling is considered, and its parent is
                // taken as the previous provision.
                if (defList.Count == 0)
                {
                    Provision prevProvision = null;
                    if (Provision.Prev == null)
                    {
                        prevProvision = Provision.Parent != null ? Provision.Parent.Provision : null; // find previous provision from parent
                    }

                    // The parent must be a continuation whose own previous provision lies on
                    // another page and holds only date-separator and number word codes, such as a
                    // lone page number. The provision before that one supplies the definitions.
                    if (prevProvision != null && prevProvision.IsContinuation && prevProvision.Prev != null &&
                        prevProvision.Prev.Provision.Page != prevProvision.Page)
                    {
                        UIntArray woc = new UIntArray();
                        prevProvision.Prev.Provision.GetOriginalWordCodes(ref woc);
                        if (woc.All(x=> Provision.Encoder.IsDatePunc((int)x) || Provision.Encoder.IsNumber((int)x)))
                        {
                            defFromPrevProvForMerged = prevProvision.Prev.Provision.Prev != null ? prevProvision.Prev.Provision.Prev.Provision : null;
                        }
                    }
                }            

                // Each definition labels every date in its sentence; a later definition in the
                // same sentence overwrites the label set by an earlier one.
                foreach (MainElement def in defList)
                {
                    foreach (Date d in Provision.Dates.Where(d => d.Location.Start.OffsetSentence == def.Location.Start.OffsetSentence).ToList())
                    {
                        d.DateLabel = def.GetElementText();
                    }
                }
                // Dates still without a label take the text of the first definition starting at a
                // word offset below 2 in the provision found before the page break.
                if (defFromPrevProvForMerged != null && defFromPrevProvForMerged.Definitions.Count > 0)
                {
                    IEnumerable<Element> datesWODefLabel = Provision.Dates.Where(d => ((Date)d).DateLabel == null);
                    if (datesWODefLabel.Count() > 0)
                    {
                        MainElement def = (MainElement)defFromPrevProvForMerged.Definitions.Find(x => x.Location.Start.OffsetWord < 2);
                        if (def != null)
                        foreach (Date d in datesWODefLabel)
                        {
                            d.DateLabel = def.GetElementText();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Clears all per-candidate state at the start of each FindDates pass. Otherwise a
        /// separator or style left from the previous jargon would steer the next date.
        /// </summary>
        void ResetData()
        {
            m_date = null;
            m_jargon = null;

            m_yearStyle = 0;
            m_dayStyle = 0;
            m_monthStyle = 0;
            m_hasPunct = false;
            m_prevPunctWordCode = 0;
            m_inCorrectSuperScript = false;
        }

        /// <summary>
        /// Loads the two configurable spacings; m_OrdinalDateJargonWordDistance keeps its fixed 5.
        /// </summary>
        void InitConfigurableVars()
        {
            m_distanceToEntityJargon = AnalyzerParameter.GetValue("Date Identification:EntityJargonSpacing", 1);
            m_introWords = AnalyzerParameter.GetValue("Date Identification:IntroWords", 5);
        }

        /// <summary>
        /// Tests m_jargon against the types in JargonType.YearJargon in their order and uses the
        /// first match. On a match it copies the jargon's location into m_date and sets
        /// m_yearStyle, plus the numeric Year except for YEAR. When no year type matches, it
        /// returns false and leaves m_date untouched.
        /// </summary>
        bool FindYear()
        {
            JargonTypes foundType = JargonTypes.UNDEFINED;
            foreach (JargonTypes type in JargonType.YearJargon)
            {
                if (m_jargon.HasType(type))
                {
                    foundType = type;
                    m_date.Location.CopyFrom(m_jargon.Location);
                    break;
                }
            }

            // Punctuation is stripped before parsing, so "'13" parses as 13 and "2013," as 2013.
            // Text that is still not numeric makes Convert.ToInt32 throw.
            string cleanDate = m_jargon.GetElementText();
            cleanDate = new String(cleanDate.Where(c => !Char.IsPunctuation(c)).ToArray());
            switch (foundType)
            {
                case JargonTypes.YEAR_NUMBER:
                    m_yearStyle = 1; // example: 23 November 2013
                    m_date.Year = Convert.ToInt32(cleanDate);
                    return true;

                case JargonTypes.DATE_YEAR_NUMBER:
                    m_date.Year = Convert.ToInt32(cleanDate);
                    m_yearStyle = 2;
                    return true;

                // A two-digit year goes to the 1900s when above the current two-digit year plus 3,
                // and to the 2000s otherwise. With the current year ending in 24 the cut-off is
                // 27, so 30 becomes 1930 and 27 becomes 2027. The cut-off uses DateTime.Now, not
                // m_currentDate.
                case JargonTypes.POST_YEAR:
                    m_yearStyle = 3;

                    int partialYear = Convert.ToInt32(cleanDate); // possible 2 digit year

                    if (partialYear > (DateTime.Now.Year % 100 + 3))
                    {
                        m_date.Year = Convert.ToInt32(1900 + partialYear);
                    }
                    else if(partialYear <= (DateTime.Now.Year % 100 + 3))
                    {
                        m_date.Year = Convert.ToInt32(2000 + partialYear);
                    }
                    return true;

                // The YEAR style carries no value, so Year stays 0 and every check that needs
                // year, month and day all positive fails for this date.
                case JargonTypes.YEAR:
                    m_yearStyle = 4;
                    return true;

                default:
                    break;
            }

            return false;
        }

        /// <summary>
        /// Grows a year-anchored span leftwards into month and day, covering month-word,
        /// ordinal-day and numeric forms. The argument is the jargon immediately left of the span.
        /// It returns true when it has finished the candidate, either stored by CreateDate or
        /// dropped as null. It returns false when it filled only part, leaving FindDates to call
        /// CreateDate(true).
        /// </summary>
        bool ExpandDateFromYearLeft(Jargon leftJargon)
        {
            JargonList provJargonList = Provision.JargonList;
            string monthOrDay = string.Empty;
            Sentence pSentence = Provision.Sentences[m_jargon.Location.Start.OffsetSentence];
            UIntArray WordArr = pSentence.OriginalWordCodes;

            // A standalone ordinal suffix (nd, rd, st, th) is absorbed first, so the number behind
            // it becomes the left neighbour.
            if (leftJargon.HasType(JargonTypes.INFO))
            {
                if (AddSuperScript(leftJargon))
                    leftJargon = provJargonList.FindAtWordDistance(m_date, -1);
            }

            if (leftJargon == null)
            {
                m_date = null;
                return true;
            }

            // Ordinal-month and day-suffix jargon between the year and the month or day is
            // absorbed without setting any value; a missing neighbour beyond it drops the
            // candidate.
            if (leftJargon.HasType(JargonTypes.DATE_ORDINAL_MONTH)|| leftJargon.HasType(JargonTypes.DATE_DAY_SUFFIX))
            {
                m_date.Location.Expand(leftJargon.Location);
                leftJargon = provJargonList.FindAtWordDistance(m_date, -1);
                if (leftJargon == null)
                {
                    m_date = null;
                    return true;
                }

                if (leftJargon != null && leftJargon.HasType(JargonTypes.INFO))
                {
                    if (AddSuperScript(leftJargon))
                        leftJargon = provJargonList.FindAtWordDistance(m_date, -1);
                }
            }
            // A month word directly left of the year gives the month. Its info string holds the
            // month number before its first comma; without info, the jargon text minus punctuation
            // is parsed.
            if (leftJargon.HasType(JargonTypes.DATE_MONTH_TEXT))
            {
                m_monthStyle = 1; // example: November 23, 2013

                monthOrDay = leftJargon.GetInfo(JargonTypes.DATE_MONTH_TEXT);
                if (string.IsNullOrEmpty(monthOrDay))
                {
                    monthOrDay = leftJargon.GetElementText();
                    monthOrDay = new String(monthOrDay.Where(c => !Char.IsPunctuation(c)).ToArray());
                }
                else
                {
                    int pos = monthOrDay.IndexOf(',');
                    monthOrDay = monthOrDay.Substring(0, pos);
                }

                if (monthOrDay == null)
                {
                    m_date = null;
                    return true;
                }

                m_date.Month = Convert.ToInt32(monthOrDay);
                m_date.Location.Expand(leftJargon.Location);
            }
            else if (leftJargon.HasType(JargonTypes.DATE_MONTH_OR_WEEK_DAY) || leftJargon.HasType(JargonTypes.POST_YEAR))
            {
                // A bare number next to the year is ambiguous and is read day-first in the US
                // region or when a month word precedes it. With an ordinal day before it, that
                // ordinal is the day, this number is the month, and the date is finished here.
                // Otherwise the number becomes the day if none is set, else the month. Example: in
                // "March 12 2013", 12 becomes the day, and the day branch below picks up March as
                // the month.
                Jargon leftJargonPrev = provJargonList.FindAtWordDistance(leftJargon, -1);
                bool bDayOrMonthFound = false;
                
                if (AnalyzerRegion.US == Configuration.Configuration.Instance.AERegion || (leftJargonPrev != null && leftJargonPrev.HasType(JargonTypes.DATE_MONTH_TEXT)))
                {
                    if (leftJargonPrev != null && !leftJargonPrev.HasType(JargonTypes.DATE_ORDINAL_MONTH) && !leftJargonPrev.HasType(JargonTypes.DATE_DAY_SUFFIX))
                    {
                        if (leftJargonPrev != null && leftJargonPrev.HasType(JargonTypes.DATE_ORDINAL_DAY))
                        {
                            m_dayStyle = 1;

                            monthOrDay = leftJargonPrev.GetElementText();
                            int day = StringUtil.OrdinalToNumber(monthOrDay);
                            m_date.Day = day;
                            m_date.Location.Expand(leftJargonPrev.Location);

                            m_monthStyle = 1;
                            string month = leftJargon.GetElementText();
                            m_date.Month = Convert.ToInt32(month);

                            if (!CreateDate(true))
                            {
                                m_date = null;
                            }

                            return true;
                        }

                        monthOrDay = leftJargon.GetElementText(); // example: 28 November 2013 
                        if (leftJargon.HasType(JargonTypes.POST_YEAR))
                        {
                            monthOrDay = new String(monthOrDay.Where(c => !Char.IsPunctuation(c)).ToArray());
                        }
                        m_date.Location.Expand(leftJargon.Location);

                        if ((m_dayStyle == 0) && (m_date.Day == 0))
                        {
                            m_dayStyle = 1;
                            m_date.Day = Convert.ToInt32(monthOrDay);
                        }
                        else
                        {
                            m_monthStyle = 1;
                            m_date.Month = Convert.ToInt32(monthOrDay);
                        }
                        bDayOrMonthFound = true;
                    }
                }

                // Otherwise the number is taken as the month, from its month info before the comma
                // or from its punctuation-free text. Example outside the US: in "15 03 2013", 03
                // becomes month 3, and the month branch below takes 15 as the day when it is
                // day-number jargon.
                if (!bDayOrMonthFound)
                {
                    m_monthStyle = 1;
                    monthOrDay = leftJargon.GetInfo(JargonTypes.DATE_MONTH_TEXT);
                    if (string.IsNullOrEmpty(monthOrDay))
                    {
                        monthOrDay = leftJargon.GetElementText();
                        monthOrDay = new String(monthOrDay.Where(c => !Char.IsPunctuation(c)).ToArray());
                    }
                    else
                    {
                        int pos = monthOrDay.IndexOf(',');
                        monthOrDay = monthOrDay.Substring(0, pos);
                    }

                    if (monthOrDay == null)
                    {
                        m_date = null;
                        return true;
                    }

                    m_date.Month = Convert.ToInt32(monthOrDay);
                    m_date.Location.Expand(leftJargon.Location);
                }
            }
            else if (leftJargon.HasType(JargonTypes.DATE_ORDINAL_DAY))
            {
                // An ordinal such as 2nd gives the day through StringUtil.OrdinalToNumber. When
                // that yields 0, the day number is the text before the first space of the
                // ordinal-day info, and missing info drops the candidate.
                m_dayStyle = 2; // example: 2nd November 2013

                monthOrDay = leftJargon.GetElementText();
                int day = StringUtil.OrdinalToNumber(monthOrDay);
                m_date.Day = day;

                if (day == 0)
                {
                    monthOrDay = leftJargon.GetInfo(JargonTypes.DATE_ORDINAL_DAY);
                    if (monthOrDay == null)
                    {
                        m_date = null;
                        return true;
                    }

                    int pos = monthOrDay.IndexOf(' ');
                    monthOrDay = monthOrDay.Substring(0, pos);
                    m_date.Day = Convert.ToInt32(monthOrDay);
                }
                m_date.Location.Expand(leftJargon.Location);
            }
            else
            {
                m_date = null;
                return true;
            }

            // A date with both month and day is finished here, whether CreateDate accepts or
            // rejects it.
            if (m_monthStyle > 0 && m_dayStyle > 0)
            {
                if (CreateDate() || m_date == null)
                {
                    return true;
                }
            }

            // A span now starting at offset -1 has nothing further to its left. A month makes it
            // worth storing, while a day without a month is dropped.
            if (m_date.Location.Start.OffsetWord == -1)
            {
                if (m_monthStyle > 0)
                {
                    CreateDate();
                }
                else
                {
                    m_date = null;
                }

                return true;
            }
            // Month known and day still missing: a separator at the start offset is absorbed, then
            // the day is sought to the left.
            if (m_monthStyle > 0)
            {
                uint firstWordCode = WordArr[m_date.Location.Start.OffsetWord];

                if (Provision.Encoder.IsDatePunc((int)firstWordCode))
                {
                    Provision.ExtendWordsOfLocationLeft(m_date.Location);
                }

                leftJargon = provJargonList.FindAtWordDistance(m_date, -1);
                // No jargon on the left may still mean a glued ordinal such as 23rd. When that
                // check reports true, the date is finished if a day is set or if CreateDate
                // accepts the month-year date. Otherwise a missing neighbour drops the candidate.
                if (leftJargon == null && m_date.Location.Start.OffsetWord >= 0)
                {
                    if (IsIncorrectDateFormatInSuperScript(WordArr, pSentence, ref firstWordCode) && (m_dayStyle > 0 || CreateDate()))
                    {
                        return true;
                    }
                }


                if (leftJargon == null)
                {
                    m_date = null;
                    return true;
                }

                // Suffix and ordinal-month jargon are stepped over and a separate superscript
                // suffix is absorbed, so the day number in front of the month is reached.
                if (leftJargon.HasType(JargonTypes.DATE_ORDINAL_MONTH) || leftJargon.HasType(JargonTypes.DATE_DAY_SUFFIX))
                {
                    m_date.Location.Expand(leftJargon.Location);
                    leftJargon = provJargonList.FindAtWordDistance(m_date, -1);
                }
                if (leftJargon != null && leftJargon.HasType(JargonTypes.INFO))
                {
                    if (AddSuperScript(leftJargon))
                        leftJargon = provJargonList.FindAtWordDistance(m_date, -1);
                }

                if (leftJargon != null)
                {
                    // A POST_NO jargon left of the month must itself be preceded by an ordinal day
                    // or a day number, otherwise the candidate is dropped. The day is then read
                    // from whichever day jargon ends up in leftJargon.
                    if (leftJargon.HasType(JargonTypes.POST_NO) ||
                        leftJargon.HasType(JargonTypes.DATE_ORDINAL_DAY))
                    {
                        if (leftJargon.HasType(JargonTypes.POST_NO))
                        {
                            m_date.Location.Expand(leftJargon.Location);
                            if (m_date.Location.Start.OffsetWord == -1)
                            {
                                m_date = null;
                                return true;
                            }

                            leftJargon = provJargonList.FindAtWordDistance(m_date, -1);
                            if (leftJargon == null)
                            {
                                m_date = null;
                                return true;
                            }
                            if (!leftJargon.HasType(JargonTypes.DATE_ORDINAL_DAY) && !leftJargon.HasType(JargonTypes.DATE_DAY_NUMBER))
                            {
                                 m_date = null;
                                 return true;
                            }
                        }

                        m_dayStyle = 2; // example: November 2nd , 2013
                        monthOrDay = leftJargon.GetElementText();
                        int day = 0;
                        // Plain numbers and month-or-weekday numbers are parsed directly, and
                        // ordinals through OrdinalToNumber. The ordinal-day info is the fallback
                        // when that returns 0.
                        if (leftJargon.HasType(JargonTypes.DATE_DAY_NUMBER) || leftJargon.HasType(JargonTypes.DATE_MONTH_OR_WEEK_DAY))
                        {
                            day = Convert.ToInt32(monthOrDay);
                        }
                        else if (leftJargon.HasType(JargonTypes.DATE_ORDINAL_DAY))
                        {
                            day = StringUtil.OrdinalToNumber(monthOrDay);
                        }
                        if (day == 0 && leftJargon.HasType(JargonTypes.DATE_ORDINAL_DAY))
                        {
                            monthOrDay = leftJargon.GetInfo(JargonTypes.DATE_ORDINAL_DAY);
                            if (monthOrDay == null)
                            {
                                m_date = null;
                                return true;
                            }

                            int pos = monthOrDay.IndexOf(' ');
                            monthOrDay = monthOrDay.Substring(0, pos);
                            day = Convert.ToInt32(monthOrDay);
                        }

                        m_date.Day = day;
                        m_date.Location.Expand(leftJargon.Location);
                        CreateDate();
                        return true;
                    }
                }

                // A day number or month-or-weekday number directly left of the month gives the
                // day, finishing a day-month-year date such as 23 November 2013.
                if (leftJargon != null)
                {
                    if (leftJargon.HasType(JargonTypes.DATE_DAY_NUMBER) ||
                         leftJargon.HasType(JargonTypes.DATE_MONTH_OR_WEEK_DAY))
                    {
                        m_dayStyle = 1; // example: November 23rd, 2013
                        monthOrDay = leftJargon.GetElementText();
                        m_date.Day = Convert.ToInt32(monthOrDay);
                        m_date.Location.Expand(leftJargon.Location);
                        CreateDate();
                        return true;
                    }
                }
             }

            // Day known and month missing: a month word on the left is used directly. Otherwise a
            // separator at the start offset is absorbed, unless it differs from the recorded one,
            // which drops the candidate. A month-or-weekday number behind it then becomes the
            // month.
            if (m_dayStyle > 0)
            {

                monthOrDay = string.Empty;
                leftJargon = provJargonList.FindAtWordDistance(m_date, -1);
                if (leftJargon != null)
                {
                    if (leftJargon.HasType(JargonTypes.INFO))
                    {
                        if (AddSuperScript(leftJargon))
                            leftJargon = provJargonList.FindAtWordDistance(m_date, -1);
                    }
                }
                if (leftJargon == null ||
                    (!leftJargon.HasType(JargonTypes.DATE_MONTH_TEXT) && !leftJargon.HasType(JargonTypes.DATE_MONTH_OR_WEEK_DAY)))
                {
                    uint firstWordCode = WordArr[m_date.Location.Start.OffsetWord];

                    if (Provision.Encoder.IsDatePunc((int)firstWordCode))
                    {
                        if (m_hasPunct && m_prevPunctWordCode != firstWordCode)
                        {
                            m_date = null;
                            return true;
                        }

                        Provision.ExtendWordsOfLocationLeft(m_date.Location);
                    }

                    leftJargon = provJargonList.FindAtWordDistance(m_date, -1);
                    if (leftJargon != null && leftJargon.HasType(JargonTypes.DATE_MONTH_OR_WEEK_DAY))
                    {
                        m_monthStyle = 1; // 28 JANUARY, 2013
                        monthOrDay = leftJargon.GetElementText();
                        m_date.Month = Convert.ToInt32(monthOrDay);
                        m_date.Location.Expand(leftJargon.Location);
                        if (!CreateDate(true))
                        {
                            m_date = null;
                        }
                        return true;
                    }

                }

                // A month word gives the month from its info, and a month-or-weekday or POST_YEAR
                // neighbour gives its punctuation-free number. With no left neighbour, monthOrDay
                // stays empty and nothing is stored here. The false result then sends the
                // day-and-year date to CreateDate(true) in FindDates.
                m_monthStyle = 1;
                if (leftJargon != null && leftJargon.HasType(JargonTypes.DATE_MONTH_TEXT))
                {
                    monthOrDay = leftJargon.GetInfo(JargonTypes.DATE_MONTH_TEXT);
                    int pos = monthOrDay.IndexOf(',');
                    monthOrDay = monthOrDay.Substring(0, pos);
                }
                else if (leftJargon != null)
                {
                    if (leftJargon.HasType(JargonTypes.DATE_MONTH_OR_WEEK_DAY) ||
                        leftJargon.HasType(JargonTypes.POST_YEAR))
                    {
                        monthOrDay = leftJargon.GetElementText();
                        monthOrDay = new String(monthOrDay.Where(c => !Char.IsPunctuation(c)).ToArray());
                    }
                }

                if (monthOrDay == null)
                {
                    m_date = null;
                    return true;
                }

                if (!string.IsNullOrEmpty(monthOrDay))
                {
                    m_date.Month = Convert.ToInt32(monthOrDay);
                    m_date.Location.Expand(leftJargon.Location);
                    CreateDate();
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Absorbs a standalone ordinal-suffix jargon into the date span and returns true when its
        /// text is exactly nd, rd, st or th. When the provision's superscript list has an element
        /// inside it, the suffix is saved as SuperScriptText. Other jargon returns false and leaves
        /// the span unchanged. Callers fetch their neighbour again after a true result because the
        /// span has grown.
        /// </summary>
        bool AddSuperScript(Jargon leftJargon)
        {
            Jargon jarNextToDayJargon = leftJargon;
            JargonList provJargonList = jarNextToDayJargon.Provision.JargonList;
            string superScript = jarNextToDayJargon.GetElementText();
            if (superScript.Length == 2 && superscriptCollection.Contains(superScript))
            {
                m_date.Location.Expand(jarNextToDayJargon.Location);
                if (Provision.SSList.Any(supScript => supScript.Location.ContainedIn(jarNextToDayJargon.Location)))
                {
                    m_date.SuperScriptText = superScript;
                    if (jarNextToDayJargon == null)
                        m_date = null;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Handles a day whose ordinal suffix is part of the same word as the digits. It reads the
        /// word at the date's start offset, returned through prevWordCode. When that word is digits
        /// followed by st, nd, rd or th, the digits become the day, the candidate is marked, and
        /// the span grows one word left. It returns false only when a day was found but month or
        /// year is still unknown, so the caller keeps searching; every other outcome, including no
        /// match, returns true.
        /// </summary>
        bool IsIncorrectDateFormatInSuperScript(UIntArray wordArr, Sentence sentence, ref uint prevWordCode)
        {
            try
            {
                prevWordCode = wordArr[m_date.Location.Start.OffsetWord];
                string word = Provision.Encoder.Decode((int)prevWordCode);
                // The quick test needs leading digits followed by a letter. The second expression
                // then splits all leading digits from all following letters, so 23rd gives day 23
                // and suffix rd.
                if (!string.IsNullOrEmpty(word) && Regex.IsMatch(word, @"(^\d+)([a-zA-Z])"))
                {

                    Regex regex = new Regex(@"(\d+)([a-zA-Z]+)");
                    Match match = regex.Match(word);

                    string grpday = match.Groups[1].Value;
                    string grpsuffix = match.Groups[2].Value;
                    int day = Convert.ToInt32(grpday);

                    if (Int32.TryParse(grpday, out day))
                    {
                        // The suffix must be exactly one of the four lowercase forms; 23RD or
                        // 23rds falls through and the method returns true without using the day.
                        if ("st".ToString() == grpsuffix || "rd".ToString() == grpsuffix ||
                            "nd".ToString() == grpsuffix || "th".ToString() == grpsuffix)
                        {
                            m_dayStyle = 1;
                            m_inCorrectSuperScript = true;
                            m_date.Day = day;

                            m_date.Location.Type = LocationType.DATE;
                            m_date.Provision = Provision;
                            Provision.ExtendWordsOfLocationLeft(m_date.Location, 1);

                            DateTime meDate = DateTime.MinValue;
                            // With year, month and day all positive, the date is completed here
                            // instead of going through CreateDate, so IsProperDate is not run for
                            // it. new DateTime throws ArgumentOutOfRangeException for an
                            // impossible day such as 31 in a 30-day month, and the first catch
                            // handles that.
                            if (m_date.Year > 0 && m_date.Month > 0 && m_date.Day > 0)
                            {
                                m_inCorrectSuperScript = false;
                                meDate = new DateTime(m_date.Year, m_date.Month, m_date.Day);
                            }
                            else
                            {
                                return false;
                            }
                            // The date is added to the provision's dates unless ContainsElement
                            // already finds it, and is reported as INVALID_DATE when date flags
                            // are enabled.
                            if (!Provision.Dates.ContainsElement(m_date))
                            {
                                Provision.Dates.Add(m_date);
                            }

                            if (Configuration.Configuration.Instance.MakeFlags_date)
                            {
                                DocumentRoot.Document.MakeError(ErrorType.INVALID_DATE, m_date);
                            }
                            // For a valid day, moveInvalidDatesToReferences finds nothing to clamp
                            // and records nothing. The date is then classed past or future and
                            // recorded as a reference with its real date.
                            moveInvalidDatesToReferences(m_date);

                            if (meDate != DateTime.MinValue)
                            {
                                FlagByDates(meDate);
                                m_date.RealDate = meDate;
                                Document.datesReferencesList.Add(m_date);
                            }
                        }
                    }
                }
            }
            catch (ArgumentOutOfRangeException ae)
            {
                // An impossible calendar date is flagged when date flags are on and recorded with
                // the nearest valid date by moveInvalidDatesToReferences. The candidate stays in
                // m_date.
                if (Configuration.Configuration.Instance.MakeFlags_date)
                {
                    DocumentRoot.Document.MakeError(ErrorType.INVALID_DATE, m_date);
                }
                moveInvalidDatesToReferences(m_date);
                return true;
            }
            catch (Exception e)
            {
                // Any other exception drops the candidate and still returns true; for example,
                // Convert.ToInt32 throws OverflowException for a digit run too long for an int.
                m_date = null;
                return true;

            }
            return true;
        }

        /// <summary>
        /// Builds the rest of a date anchored on a two-digit POST_YEAR or a value-less YEAR,
        /// reading leftwards through numbers and separators. In the US region, the number next to
        /// the year becomes the day and the one before it the month. Elsewhere, for a two-digit
        /// year, the number next to it becomes the month and the one before it the day. It returns
        /// true when it has stored or dropped the candidate, and false when FindDates should finish
        /// with CreateDate(true).
        /// </summary>
        bool ExpandDateFromPunctYearLeft()
        {
            JargonList provJargonList = Provision.JargonList;
            string monthOrDay = string.Empty;
            UIntArray WordArr = Provision.Sentences[m_jargon.Location.Start.OffsetSentence].OriginalWordCodes;

            Jargon leftJargon = provJargonList.FindAtWordDistance(m_date, -1);
            if (leftJargon != null)
            {
                // US order: a month-or-weekday number next to the year is the day.
                if (leftJargon.HasType(JargonTypes.DATE_MONTH_OR_WEEK_DAY) && AnalyzerRegion.US == Configuration.Configuration.Instance.AERegion)
                {
                    m_dayStyle = 1;

                    monthOrDay = leftJargon.GetElementText();
                    m_date.Day = Convert.ToInt32(monthOrDay);

                    m_date.Location.Expand(leftJargon.Location);
                }
                else if (leftJargon.HasType(JargonTypes.DATE_MONTH_TEXT) || leftJargon.HasType(JargonTypes.DATE_MONTH_OR_WEEK_DAY))
                {
                    if (m_yearStyle == 3) // only if the year jargon in sentences starts with ' (i.e. single quote) 
                    {
                        m_monthStyle = 1; // example: November 23, 2013

                        monthOrDay = leftJargon.GetInfo(JargonTypes.DATE_MONTH_TEXT);
                        if (string.IsNullOrEmpty(monthOrDay))
                        {
                            monthOrDay = leftJargon.GetElementText();
                            monthOrDay = new String(monthOrDay.Where(c => !Char.IsPunctuation(c)).ToArray());
                        }
                        else
                        {
                            int pos = monthOrDay.IndexOf(',');
                            monthOrDay = monthOrDay.Substring(0, pos);
                        }

                        m_date.Month = Convert.ToInt32(monthOrDay);
                        m_date.Location.Expand(leftJargon.Location);
                    }
                }
            }
            // When the first neighbour gave neither part, a DATE_XXXX placeholder stands for the
            // day with value 0. A further POST_YEAR part gives a number whose separator must match
            // the recorded one, and that number becomes the day in the US and the month elsewhere.
            if (m_dayStyle == 0 && m_monthStyle == 0)
            {
                leftJargon = provJargonList.FindAtWordDistance(m_date, -1);
                if (leftJargon == null)
                {
                    m_date = null;
                    return true;
                }
                if (leftJargon.HasType(JargonTypes.DATE_XXXX))
                {
                    // ON or IN DATE_XXXX
                    m_dayStyle = 3;
                    m_date.Day = 0;
                    m_date.Location.Expand(leftJargon.Location);
                }
                if (leftJargon.HasType(JargonTypes.POST_YEAR))
                {
                    if (m_hasPunct && m_prevPunctWordCode != WordArr[leftJargon.Location.Start.OffsetWord + 1])
                    {
                        m_hasPunct = false;
                        m_prevPunctWordCode = 0;
                        m_date = null;
                        return true;
                    }
                    m_hasPunct = true;
                    m_prevPunctWordCode = WordArr[leftJargon.Location.Start.OffsetWord + 1];

                    monthOrDay = leftJargon.GetElementText();
                    monthOrDay = new String(monthOrDay.Where(c => !Char.IsPunctuation(c)).ToArray());
                    m_date.Location.Expand(leftJargon.Location);
                    if (AnalyzerRegion.US == Configuration.Configuration.Instance.AERegion)
                    {
                        m_dayStyle = 1;
                        m_date.Day = Convert.ToInt32(monthOrDay);
                    }
                    else
                    {
                        m_monthStyle = 1;
                        m_date.Month = Convert.ToInt32(monthOrDay);
                    }
                }
            }

            // Still neither part, so the year alone is not a date.
            if (m_dayStyle == 0 && m_monthStyle == 0)
            {
                m_date = null;
                return true;
            }

            // Month known, so the day is sought to the left after absorbing a separator at the
            // start offset. Without a day number, the separator is given back with
            // ReduceWordsOfLocationLeft when the word one past the start offset is a separator,
            // and the month-year date is stored as it is.
            if (m_monthStyle > 0)
            {
                if (m_date.Location.Start.OffsetWord >= 0)
                {
                    uint firstWordCode = WordArr[m_date.Location.Start.OffsetWord];

                    if (Provision.Encoder.IsDatePunc((int)firstWordCode))
                    {
                        Provision.ExtendWordsOfLocationLeft(m_date.Location);
                    }
                }

                leftJargon = provJargonList.FindAtWordDistance(m_date, -1);
                if (leftJargon == null || (!leftJargon.HasType(JargonTypes.DATE_DAY_NUMBER)))
                {
                    uint secondWordCode = WordArr[m_date.Location.Start.OffsetWord + 1];
                    if (Provision.Encoder.IsDatePunc((int)secondWordCode))
                    {
                        Provision.ReduceWordsOfLocationLeft(m_date.Location);
                    }

                    if (!CreateDate(true))
                    {
                        m_date = null;
                    }

                    return true;
                }
                else
                {
                    // A day number gives the day and the full date is stored. A rejected date is
                    // set to null, and the pass still ends.
                    m_dayStyle = 1;
                    monthOrDay = leftJargon.GetElementText();
                    m_date.Day = System.Convert.ToInt32(monthOrDay);
                    m_date.Location.Expand(leftJargon.Location);
                    if (!CreateDate(true))
                    {
                        m_date = null;
                    }
                    return true;
                }
            }

            // Day known, so the month is sought: DATE_XXXX gives month 0 with style 3, and a
            // day-number or month-or-weekday number gives the month.
            leftJargon = provJargonList.FindAtWordDistance(m_date, -1);
            if (leftJargon != null)
            {
                if (leftJargon.HasType(JargonTypes.DATE_XXXX))
                {
                    m_monthStyle = 3;
                    m_date.Month = 0;
                    m_date.Location.Expand(leftJargon.Location);
                }
                if (leftJargon.HasType(JargonTypes.DATE_DAY_NUMBER) || leftJargon.HasType(JargonTypes.DATE_MONTH_OR_WEEK_DAY))
                {
                    m_monthStyle = 1;
                    monthOrDay = leftJargon.GetElementText();
                    m_date.Month = Convert.ToInt32(monthOrDay);
                    m_date.Location.Expand(leftJargon.Location);
                }
            }

            // No month jargon adjacent, so only a separator matching any recorded one can lead
            // further left. Behind it, a day number becomes the month with style 2, strict month
            // jargon gives it with style 3, and anything else drops the candidate.
            if (m_monthStyle == 0)
            {
                if (m_date.Location.Start.OffsetWord != -1 &&
                    Provision.Encoder.IsDatePunc((int)WordArr[m_date.Location.Start.OffsetWord]))
                {
                    if (m_hasPunct && m_prevPunctWordCode != WordArr[m_date.Location.Start.OffsetWord])
                    {
                        m_hasPunct = false;
                        m_prevPunctWordCode = 0;
                        m_date = null;
                        return true;
                    }
                    Provision.ExtendWordsOfLocationLeft(m_date.Location);
                }
                else
                {
                    m_date = null;
                    return true;
                }

                leftJargon = provJargonList.FindAtWordDistance(m_date, -1);
                if (leftJargon == null)
                {
                    m_date = null;
                    return true;
                }

                if (leftJargon.HasType(JargonTypes.DATE_DAY_NUMBER))
                {
                    m_monthStyle = 2;
                    monthOrDay = leftJargon.GetElementText();
                    m_date.Month = Convert.ToInt32(monthOrDay);
                    m_date.Location.Expand(leftJargon.Location);
                }
                else if (leftJargon.HasType(JargonTypes.DATE_MONTH_STRICT))
                {
                    /* When spaces are removed from the original text, "first on 9 March 1964, and again on 8 June"
                       becomes "first on9March 1964, and again on8 June".
                       The month must be identified strictly, hence the jargon DATE_MONTH_STRICT
                       that identifies the text "9Month 1964", whose location is added to the date. */

                    m_monthStyle = 3;
                    monthOrDay = leftJargon.GetElementText();
                    m_date.Month = Convert.ToInt32(monthOrDay);
                    m_date.Location.Expand(leftJargon.Location);
                }
                else
                {
                    m_date = null;
                    return true;
                }
            }

            // Returning false leaves FindDates to validate and store the date with
            // CreateDate(true).
            return false;
        }

        bool CreateDate()
        {
            return CreateDate(false);
        }

        /// <summary>
        /// Finishes a candidate: it attaches a nearby weekday, marks main-document dates and
        /// validates with IsProperDate. On success it stores the date and classifies it. A false
        /// result always comes with m_date set to null.
        /// </summary>
        bool CreateDate(bool bNumberBased)
        {
            JargonList JargonList = Provision.JargonList;
            DateList DateList = Provision.Dates;

            Jargon weekJargon = null;
            // The weekday must be DATE_WEEK_TEXT jargon found within 2 before the date's start.
            // Its info text is compared later with the computed day of the week.
            weekJargon = JargonList.FindJargonTypeBefore(JargonTypes.DATE_WEEK_TEXT, m_date.Location.Start, 2);
            if (weekJargon != null)
            {
                m_date.WeekDay = weekJargon.GetInfo(JargonTypes.DATE_WEEK_TEXT);
                m_date.Location.Expand(weekJargon.Location);
            }

            // DEAL_DOCUMENT jargon within m_introWords before the date marks it as the main
            // document date. So does a provision starting on page 1 whose Location compares equal
            // to the date's.
            Jargon dealDocumentJargon = JargonList.FindJargonTypeBefore(JargonTypes.DEAL_DOCUMENT, m_date.Location.Start, m_introWords);
            if (dealDocumentJargon != null)
            {
                m_date.MainDocumentDate = true;
            }
            else if (1 == Provision.Location.Start.OffsetPage &&
                     Provision.Location == m_date.Location)
            {
                m_date.MainDocumentDate = true;
            }

            m_date.Provision = Provision;
            m_date.Location.Type = LocationType.DATE;
            // IsProperDate nulls m_date on some rejections only; nulling it here covers the rest.
            if (!IsProperDate())
            {
                m_date = null;
                return false;
            }

            // Only a date with all three parts positive can be compared with other dates.
            if (m_date.Day > 0 && m_date.Month > 0 && m_date.Year > 0)
            {
                m_date.IsComparable = true;
            }
            // The date joins the provision's list before classification, so it stays there even
            // when classification leaves it out of the references.
            if (!DateList.ContainsElement(m_date))
            {
                DateList.Add(m_date);
            }
            IdententifyDateReferencesAndFlags();

            return true;
        }

        /// <summary>
        /// Classifies the stored m_date and adds it to Document.datesReferencesList. A complete
        /// date gets a real DateTime and a past or future type. A weekday that does not match, or a
        /// day taken from a glued suffix, is reported and recorded without further checks. An
        /// incomplete date is recorded as periodic or ambiguous only in the cases below, and
        /// otherwise is left out.
        /// </summary>
        void IdententifyDateReferencesAndFlags()
        {
            DateTime meDate = DateTime.MinValue;
            try
            {

                if (m_date.Year > 0 && m_date.Month > 0 && m_date.Day > 0)
                {
                    // Throws ArgumentOutOfRangeException for a day past the month's end or a month
                    // above 12; the catch at the end handles it.
                    meDate = new DateTime(m_date.Year, m_date.Month, m_date.Day);

                    FlagByDates(meDate);

                    if (!String.IsNullOrEmpty(m_date.WeekDay))
                    {
                        // DayOfWeek.ToString gives the English name such as Monday, and the
                        // comparison is case-sensitive, so the weekday info must be spelled the
                        // same way. A mismatch raises INCORRECT_WEEKDAY when date flags are on,
                        // and RealDate is set only in that case.
                        if (!(meDate.DayOfWeek.ToString().Equals(m_date.WeekDay)))
                        {
                            if (Configuration.Configuration.Instance.MakeFlags_date)
                            {
                                DocumentRoot.Document.MakeError(ErrorType.INCORRECT_WEEKDAY, m_date);
                                m_date.RealDate = meDate;
                            }
                            Document.datesReferencesList.Add(m_date);
                            return;
                        }
                    }

                    // A day read from a glued suffix is reported as INVALID_DATE even though the
                    // calendar date is valid. The flag is cleared here so it cannot carry over to
                    // a later date.
                    if (m_inCorrectSuperScript)
                    {
                        m_inCorrectSuperScript = false;
                        if (Configuration.Configuration.Instance.MakeFlags_date)
                        {
                            DocumentRoot.Document.MakeError(ErrorType.INVALID_DATE, m_date);
                            m_date.RealDate = meDate;
                        }
                        Document.datesReferencesList.Add(m_date);
                        return;
                    }
                }
                else
                {
                    // Missing day: a phrase containing day-suffix jargon is periodic. Any other is
                    // reported as AMBIGUOUS_DATE, regardless of the date-flag setting. Both are
                    // recorded with no real date.
                    if (m_date.Day == 0)
                    {
                        if (m_date.ContainsJargon(JargonTypes.DATE_DAY_SUFFIX))
                        {
                            Document.datesReferencesList.Add(m_date);
                            m_date.DatesType = DateType.PeriodicDate;
                            return;
                        }
                        DocumentRoot.Document.MakeError(ErrorType.AMBIGUOUS_DATE, m_date);
                        Document.datesReferencesList.Add(m_date);
                        m_date.DatesType = DateType.AmbiguousDate;
                        return;
                    }

                    // Day present but month or year missing: only a phrase with day-suffix or
                    // month-before jargon is kept, as periodic. It falls through to be recorded
                    // with RealDate equal to DateTime.MinValue, and anything else is left out of
                    // the references.
                    if (!m_date.Provision.JargonList.ContainsJargonTypeWithinLocation(m_date.Location, JargonTypes.DATE_DAY_SUFFIX) &&
                        !m_date.Provision.JargonList.ContainsJargonTypeWithinLocation(m_date.Location, JargonTypes.DATE_MONTH_BEFORE))
                    {
                        return;
                    }
                    m_date.DatesType = DateType.PeriodicDate;
                }
            }
            catch (ArgumentOutOfRangeException ae)
            {
                // An impossible date is flagged when enabled and handed to
                // moveInvalidDatesToReferences, which records it with a clamped real date when it
                // can.
                if (Configuration.Configuration.Instance.MakeFlags_date)
                {
                    DocumentRoot.Document.MakeError(ErrorType.INVALID_DATE, m_date);
                }
                moveInvalidDatesToReferences(m_date);
                return;
            }

            // Reached for complete, consistent dates and for periodic partial ones; for the latter
            // meDate is still DateTime.MinValue.
            m_date.RealDate = meDate;
            Document.datesReferencesList.Add(m_date);
        }

        /// <summary>
        /// Records a date that has a year but an impossible month or day, using the nearest valid
        /// date as RealDate. Examples for 2013: month 0 and day 15 give 15 January, and month 0 and
        /// day 40 give 31 January. Month 14 with day 40 gives 31 December, and month 14 with day 20
        /// gives 20 December. Month 2 with day 30 gives 28 February. A date whose month and day
        /// already fit matches no branch and is not recorded here.
        /// </summary>
        void moveInvalidDatesToReferences(Date m_date)
        {
            try{
                // The parameter hides the field of the same name, while FlagByDates writes the
                // field; every caller here passes the field itself. Month 0 with day 0 reaches
                // DateTime.DaysInMonth with month 0, which throws, and the empty catch then leaves
                // the date unrecorded, as it does for any other exception here.
                if (m_date.Year > 0)
                {
                    DateTime meDate1 = DateTime.MinValue;
                    if (m_date.Month == 0 &&
                        (m_date.Day > 0 && m_date.Day <= 31))
                    {
                        meDate1 = new DateTime(m_date.Year, 1, m_date.Day);
                    }
                    else if (m_date.Month == 0 && m_date.Day > 31)
                    {
                        meDate1 = new DateTime(m_date.Year, 1, 31);
                    }
                    else if (m_date.Month > 12 && m_date.Day > 31)
                    {
                        meDate1 = new DateTime(m_date.Year, 12, 31);
                    }
                    else if (m_date.Month > 12 && (m_date.Day <= 31))
                    {
                        meDate1 = new DateTime(m_date.Year, 12, m_date.Day);
                    }
                    else if (m_date.Month <= 12 && m_date.Day > DateTime.DaysInMonth(m_date.Year, m_date.Month))
                    {
                        meDate1 = new DateTime(m_date.Year, m_date.Month, DateTime.DaysInMonth(m_date.Year, m_date.Month));
                    }
                    if (meDate1 != DateTime.MinValue)
                    {
                        FlagByDates(meDate1);
                        m_date.RealDate = meDate1;
                        Document.datesReferencesList.Add(m_date);
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// A date on or before today in the region's zone is past, and a later one is future. Both
        /// values are at midnight, so a date equal to today counts as past.
        /// </summary>
        void FlagByDates(DateTime mDate)
        {
            if (m_currentDate >= mDate)
            {
                m_date.DatesType = DateType.PastDate;
                return;
            }
            if (m_currentDate < mDate)
            {
                m_date.DatesType = DateType.FutureDate;
                return;
            }
            m_date.DatesType = DateType.PeriodicDate;

        }

        /// <summary>
        /// Looks rightwards from an ordinal, month or month-or-weekday jargon for a periodic
        /// expression. When up to four further jargons are taken in, the span contains day-suffix,
        /// month-before or decade jargon, and no year follows, CreatePeriodicDate stores the span.
        /// When a year does follow, it returns so the year path can build the full date.
        /// </summary>
        void FindOrdinalDateFormat(JargonList provJargonList)
        {
            Jargon rightJargonFirst = provJargonList.FindAtWordDistance(m_jargon, 1);
            Jargon jarPrevDayNumber = null;
            Jargon leftJargonFirst = provJargonList.FindAtWordDistance(m_jargon, -1);
            // Month-before jargon on the left means this jargon is already the tail of such a
            // phrase.
            if (leftJargonFirst != null && leftJargonFirst.HasType(JargonTypes.DATE_MONTH_BEFORE))
                return;
            if (rightJargonFirst != null)
            {
                // A month-or-weekday number followed by a superscript suffix has the suffix
                // absorbed, and the jargon after it is examined instead.
                if (m_jargon.HasType(JargonTypes.DATE_MONTH_OR_WEEK_DAY) && rightJargonFirst.HasType(JargonTypes.INFO))
                {
                    AddSuperScript(rightJargonFirst);
                    rightJargonFirst = provJargonList.FindAtWordDistance(rightJargonFirst, 1);
                }
                if (rightJargonFirst == null)
                {
                    return;
                }
                // The first right neighbour must be a date part; the span then covers both
                // jargons.
                if (rightJargonFirst.HasType(JargonTypes.DATE_DAY_SUFFIX) ||
                    rightJargonFirst.HasType(JargonTypes.DATE_WEEK_TEXT) ||
                    rightJargonFirst.HasType(JargonTypes.DATE_MONTH_TEXT) ||
                    rightJargonFirst.HasType(JargonTypes.DATE_MONTH_OR_WEEK_DAY) ||
                    rightJargonFirst.HasType(JargonTypes.DATE_ORDINAL_MONTH))
                {
                    m_date.Location.CopyFrom(m_jargon.Location);
                    m_date.Location.Expand(rightJargonFirst.Location);

                    // Scans positions 1 to 4 to the right of the first neighbour. Each suffix,
                    // month-before, weekday, month or decade jargon extends the span and is
                    // remembered as the last one accepted, while other jargon at a position is
                    // passed over.
                    for (int position = 1; position < m_OrdinalDateJargonWordDistance; position++)
                    {
                        Jargon rightJargon = provJargonList.FindAtWordDistance(rightJargonFirst, position);
                        if (rightJargon != null)
                        {
                            if (rightJargon.HasType(JargonTypes.DATE_DAY_SUFFIX) ||
                                rightJargon.HasType(JargonTypes.DATE_MONTH_BEFORE))
                            {
                                m_date.Location.Expand(rightJargon.Location);
                                jarPrevDayNumber = rightJargon;
                            }
                            else if (rightJargon.HasType(JargonTypes.DATE_WEEK_TEXT) ||
                                     rightJargon.HasType(JargonTypes.DATE_MONTH_TEXT) ||
                                     rightJargon.HasType(JargonTypes.DATE_DECADE))
                            {
                                m_date.Location.Expand(rightJargon.Location);
                                jarPrevDayNumber = rightJargon;
                            }
                        }
                        else if (rightJargon == null)
                        {
                            // The first empty position after at least one accepted jargon ends the
                            // scan; an empty position before any accepted jargon is skipped.
                            Jargon jarInfoChk = null;
                            if (jarPrevDayNumber != null)
                            {

                                rightJargon = jarPrevDayNumber;
                                // A phrase ending on a day suffix is left to the other paths.
                                if (rightJargon.HasType(JargonTypes.DATE_DAY_SUFFIX))
                                {
                                    return;
                                }
                                // The jargon after the last accepted one, past a separator that is
                                // absorbed into the span, is tested with FindYear; a year there
                                // ends this method without storing anything. On a match, FindYear
                                // also overwrites m_date's location and m_yearStyle.
                                jarInfoChk = provJargonList.FindAtWordDistance(rightJargon, 1);
                                UIntArray WordArr = Provision.Sentences[rightJargon.Location.Start.OffsetSentence].OriginalWordCodes;
                                uint secondWordCode = (uint)0;
                                // The bound check leaves secondWordCode at 0 when the accepted
                                // jargon ends the sentence.
                                if (WordArr.Count > (rightJargon.Location.End.OffsetWord + 1))
                                {
                                    secondWordCode = WordArr[rightJargon.Location.End.OffsetWord + 1];
                                }

                                if (Provision.Encoder.IsDatePunc((int)secondWordCode))
                                {
                                    Provision.ExtendWordsOfLocationRight(m_date.Location);
                                    jarInfoChk = provJargonList.FindAtWordDistance(m_date, 1);
                                }

                                if (jarInfoChk != null)
                                {
                                    Jargon jarPrevDayNSave = m_jargon;
                                    m_jargon = jarInfoChk;
                                    if (FindYear())
                                    {
                                        m_jargon = jarPrevDayNSave;
                                        return;
                                    }
                                    m_jargon = jarPrevDayNSave;
                                }

                                if (rightJargon == null)
                                { return; }

                                // Without any day-suffix, month-before or decade jargon in the
                                // span, the expression is not periodic and nothing is stored.
                                if (!provJargonList.ContainsJargonTypeWithinLocation(m_date.Location, JargonTypes.DATE_DAY_SUFFIX) &&
                                   !provJargonList.ContainsJargonTypeWithinLocation(m_date.Location, JargonTypes.DATE_MONTH_BEFORE) &&
                                    !provJargonList.ContainsJargonTypeWithinLocation(m_date.Location, JargonTypes.DATE_DECADE))
                                {
                                    return;
                                }

                                m_date.Location.Expand(rightJargon.Location);
                                CreatePeriodicDate();
                                return;
                            }
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Stores m_date as a periodic reference without running IsProperDate and without a real
        /// date. The provision's list skips a date it already contains, while the reference list is
        /// appended without a check.
        /// </summary>
        private void CreatePeriodicDate()
        {
            m_date.Provision = Provision;
            m_date.Location.Type = LocationType.DATE;

            if (!Provision.Dates.Contains(m_date))
            {
                Provision.Dates.Add(m_date);
            }
            Document.datesReferencesList.Add(m_date);
            m_date.DatesType = DateType.PeriodicDate;
        }

        /// <summary>
        /// Handles a month word or month-or-weekday number that has no year right after it. It
        /// returns true when this pass is finished, either because the date was stored or because a
        /// year was found and the date was dropped for the year anchor. False lets FindDates go on
        /// to the year logic. Year-less pairs are reported as AMBIGUOUS_DATE, and pairs tied to
        /// month-before jargon are recorded as periodic. Any exception returns false.
        /// </summary>
        bool FindMissingYearDate(JargonList JargonList)
        {
            try
            {
                // A jargon already covered by a recorded date needs nothing here.
                if (Document.datesReferencesList.Any(provDate => m_jargon.Location.ContainedIn(provDate.Location)))
                {
                    return false;
                }

                Jargon prevJargon = m_jargon;
                string monthOrDay = string.Empty;

                m_date.Location.CopyFrom(m_jargon.Location);
                SectionNumberTextList m_ProvSecNumberList = Provision.SectionNumbers;

                Jargon leftJargon = JargonList.FindAtWordDistance(m_jargon, -1);
                if (leftJargon != null)
                {
                    // A REFERENCE_JARGON or DEFENCE jargon right before sends the candidate back
                    // to the year logic.
                    if (leftJargon.HasType(JargonTypes.REFERENCE_JARGON) || leftJargon.HasType(JargonTypes.DEFENCE))
                    {
                        m_jargon = prevJargon;
                        return false;
                    }
                }

                Jargon rightJargon = JargonList.FindAtWordDistance(m_date, 1);

                Sentence pSentence = prevJargon != null ? Provision.Sentences[prevJargon.Location.Start.OffsetSentence] : null;
                UIntArray WordArr = pSentence != null ? pSentence.OriginalWordCodes : null;
                uint firstWordCode = 0;
                // Examined only when the sentence has a word after the right neighbour. A
                // superscript suffix is absorbed, and a POST_YEAR neighbour's separator is
                // recorded. A suffix or ordinal-month jargon is absorbed and the next neighbour
                // fetched; otherwise a separator at the neighbour's end offset grows the span one
                // word right.
                if (rightJargon != null && WordArr.Count > (rightJargon.Location.End.OffsetWord + 1))
                {
                    if (rightJargon.HasType(JargonTypes.INFO))
                    {
                        if (AddSuperScript(rightJargon))
                            rightJargon = JargonList.FindAtWordDistance(m_date, 1);
                    }

                    if (rightJargon != null)
                    {
                        if (rightJargon.HasType(JargonTypes.POST_YEAR))
                        {
                            m_hasPunct = true;
                            m_prevPunctWordCode = WordArr[rightJargon.Location.Start.OffsetWord + 1];
                        }
                    }

                    if (rightJargon != null &&
                        (rightJargon.HasType(JargonTypes.DATE_ORDINAL_MONTH) || rightJargon.HasType(JargonTypes.DATE_DAY_SUFFIX)))
                    {
                        m_date.Location.Expand(rightJargon.Location);
                        rightJargon = JargonList.FindAtWordDistance(m_date, 1);
                    }
                    else if (rightJargon != null)
                    {
                        firstWordCode = WordArr[rightJargon.Location.End.OffsetWord];
                        if (Provision.Encoder.IsDatePunc((int)firstWordCode))
                        {
                            m_hasPunct = true;
                            m_prevPunctWordCode = firstWordCode;
                            Provision.ExtendWordsOfLocationRight(m_date.Location);
                            rightJargon = JargonList.FindAtWordDistance(m_date, 1);
                            firstWordCode = 0;
                        }
                    }

                }

                m_jargon = rightJargon != null ? rightJargon : null;
                if (m_jargon != null)
                {
                    // A four-digit year (style 1 or 2) right after the month, unless the neighbour
                    // is month-before jargon, means the year's own pass builds the date. The
                    // candidate is dropped and true ends this pass.
                    if (FindYear() && !rightJargon.HasType(JargonTypes.DATE_MONTH_BEFORE) && m_yearStyle < 3)
                    {
                        m_date = null;
                        m_jargon = prevJargon;
                        m_hasPunct = false;
                        m_prevPunctWordCode = 0;

                        return true;
                    }
                }

                if (rightJargon != null && WordArr.Count > (rightJargon.Location.End.OffsetWord + 1))
                {
                    firstWordCode = WordArr[rightJargon.Location.End.OffsetWord + 1];
                }
                // A separator after the right neighbour that differs from the recorded one drops
                // the candidate. A matching one, when the jargon starts the sentence in a
                // provision that begins with a number, returns false and leaves the jargon to the
                // year logic.
                if (Provision.Encoder.IsDatePunc((int)firstWordCode))
                {
                    if (m_hasPunct && m_prevPunctWordCode != firstWordCode)
                    {
                        m_hasPunct = false;
                        m_prevPunctWordCode = 0;
                        m_date = null;
                        m_jargon = prevJargon;
                        return false;
                    }
                    else if (m_hasPunct && m_prevPunctWordCode == firstWordCode &&
                        prevJargon.Location.Start.OffsetWord < 0)
                    {
                        if (Provision.HasNumberAtStart())
                        {
                            m_date = null;
                            m_jargon = prevJargon;
                            return false;
                        }
                    }
                }

                Jargon jarRightTwo = null;
                // With a separator, the span grows over the neighbour, and the jargon two words on
                // (or three from the original jargon) is checked for a year. Without one, a suffix
                // two words on is absorbed, and a suffix or ordinal-month there is stepped over,
                // allowing one separator, to see whether a year follows.
                if (Provision.Encoder.IsDatePunc((int)firstWordCode))
                {
                    if (m_hasPunct && m_prevPunctWordCode != firstWordCode)
                    {
                        m_hasPunct = false;
                        m_prevPunctWordCode = 0;
                        return false;
                    }
                    m_hasPunct = true;
                    m_prevPunctWordCode = firstWordCode;
                    m_date.Location.Expand(rightJargon.Location);

                    jarRightTwo = JargonList.FindAtWordDistance(m_date, 2);
                    jarRightTwo = (jarRightTwo == null) ? JargonList.FindAtWordDistance(prevJargon, 3) : jarRightTwo;
                }
                else
                {
                    jarRightTwo = JargonList.FindAtWordDistance(m_date, 2);
                    if (jarRightTwo != null)
                    {
                        if (jarRightTwo.HasType(JargonTypes.INFO))
                        {
                            string superScript = (jarRightTwo.GetElementText());
                            if (superscriptCollection.Contains(superScript))
                            {
                                m_date.Location.Expand(jarRightTwo.Location);
                                AddSuperScript(jarRightTwo);
                                if (WordArr.Count > (jarRightTwo.Location.End.OffsetWord + 1))
                                {
                                    firstWordCode = WordArr[jarRightTwo.Location.End.OffsetWord + 1];
                                    if (Provision.Encoder.IsDatePunc((int)firstWordCode))
                                    {
                                        m_prevPunctWordCode = firstWordCode;
                                        m_date.Location.Expand(jarRightTwo.Location);
                                        jarRightTwo = JargonList.FindAtWordDistance(m_date, 2);
                                        if (jarRightTwo == null)
                                        {
                                            m_jargon = prevJargon;
                                            m_date = null;
                                            return false;
                                        }
                                    }
                                    else
                                        jarRightTwo = JargonList.FindAtWordDistance(m_date, 1);
                                }
                            }
                        }
                        if (jarRightTwo != null)
                        {
                            if (jarRightTwo.HasType(JargonTypes.DATE_ORDINAL_MONTH) ||
                                (jarRightTwo.HasType(JargonTypes.DATE_DAY_SUFFIX)))
                            {
                                Jargon jarRightThree = JargonList.FindAtWordDistance(jarRightTwo, 1);
                                if (jarRightThree == null)
                                {
                                    if (WordArr.Count > (jarRightTwo.Location.End.OffsetWord + 1))
                                    {
                                        if (Provision.Encoder.IsDatePunc((int)WordArr[jarRightTwo.Location.End.OffsetWord + 1]))
                                        {
                                            jarRightThree = JargonList.FindAtWordDistance(jarRightTwo, 2);
                                        }
                                    }
                                }
                                // A year after the suffix hands the date to the year anchor.
                                if (jarRightThree != null)
                                {
                                    m_jargon = jarRightThree;
                                    if (FindYear())
                                    {
                                        m_date = null;
                                        m_jargon = prevJargon;
                                        return true;
                                    }

                                    jarRightTwo = JargonList.FindAtWordDistance(m_date, 2);
                                }
                            }
                        }
                    }
                }

                // A year two positions on likewise drops this candidate in favour of that year's
                // own pass.
                m_jargon = jarRightTwo != null ? jarRightTwo : null;
                if (m_jargon != null)
                {
                    if (FindYear())
                    {
                        m_date = null;
                        m_jargon = prevJargon;
                        return true;
                    }
                }

                m_jargon = prevJargon;
                // m_yearStyle 3 here comes from a FindYear call above that matched a two-digit
                // POST_YEAR part. A month-or-weekday before that part starting at a separator
                // drops the candidate. Otherwise the date has no year and its span restarts at the
                // current jargon. Its number becomes the month in the US region and the day
                // elsewhere, and the POST_YEAR number fills the other slot further down.
                if (m_yearStyle == 3 && rightJargon != null)
                {
                    if (rightJargon.HasType(JargonTypes.POST_YEAR))
                    {
                        Jargon jarWeekPrev = JargonList.FindAtWordDistance(rightJargon, -1);
                        if (jarWeekPrev != null && jarWeekPrev.HasType(JargonTypes.DATE_MONTH_OR_WEEK_DAY))
                        {
                            firstWordCode = (jarWeekPrev.Location.Start.OffsetWord != -1) ? WordArr[jarWeekPrev.Location.Start.OffsetWord] : (uint)0;
                            if (Provision.Encoder.IsDatePunc((int)firstWordCode))
                            {
                                m_date = null;
                                m_jargon = prevJargon;
                                m_hasPunct = false;
                                m_prevPunctWordCode = 0;
                                return true;
                            }
                        }
                        m_date.Year = 0;
                        m_date.Location.CopyFrom(m_jargon.Location);
                        // The current jargon's text is parsed without stripping punctuation, so a
                        // non-numeric month word here throws and the outer catch returns false.
                        int day = System.Convert.ToInt32(m_jargon.GetElementText());
    
                        if (AnalyzerRegion.US == Configuration.Configuration.Instance.AERegion)
                        {
                            m_monthStyle = 1;
                            m_date.Month = day;
                        }
                        else
                        {
                            m_dayStyle = 1;
                            m_date.Day = day;
                        }
                    }
                }
                // No numeric pair found, so the code looks for a day beside a month word instead.
                if (m_monthStyle == 0 && m_dayStyle == 0)
                {
                    if (rightJargon != null && rightJargon.HasType(JargonTypes.DATE_ORDINAL_MONTH))
                    {
                        m_date.Location.Expand(rightJargon.Location);
                        rightJargon = JargonList.FindAtWordDistance(m_date, 1);
                    }
                    // 30 September 2013 00:24
                    if (rightJargon != null)
                    {
                        // A day number, month word or guessed month right after the current jargon
                        // completes a year-less two-part date. If the current jargon already lies
                        // inside a recorded date, the candidate is dropped instead.
                        if (rightJargon.HasType(JargonTypes.DATE_DAY_NUMBER) ||
                             rightJargon.HasType(JargonTypes.DATE_MONTH_TEXT) ||
                              rightJargon.HasType(JargonTypes.DATE_MONTH_GUESS))
                        {
                            if (Document.datesReferencesList.Any(x => m_jargon.Location.ContainedIn(x.Location)))
                            {
                                m_date = null;
                                m_jargon = prevJargon;

                                return true;
                            }

                            m_date.Location.Expand(rightJargon.Location);

                            // A weekday word before the pair is taken in. With month-before jargon
                            // before the pair, the phrase is periodic, may extend over a following
                            // month and day number, and is recorded as a reference. Otherwise the
                            // pair must pass IsProperDate and is reported as AMBIGUOUS_DATE, going
                            // into the provision's dates only.
                            Jargon leftJarBeforeMonth = JargonList.FindAtWordDistance(m_jargon, -1);
                            if (leftJarBeforeMonth != null &&
                                leftJarBeforeMonth.HasType(JargonTypes.DATE_WEEK_TEXT))
                            {
                                m_date.Location.Expand(leftJarBeforeMonth.Location);
                            }

                            if (!IsProperDate())
                            {
                                m_date = null;
                                return false;
                            }

                            m_date.Provision = Provision;
                            m_date.Location.Type = LocationType.DATE;

                            if (leftJarBeforeMonth != null && leftJarBeforeMonth.HasType(JargonTypes.DATE_MONTH_BEFORE))
                            {
                                m_date.Location.Expand(leftJarBeforeMonth.Location);
                                Jargon rightJarAfterPeriod = JargonList.FindAtWordDistance(m_date, 1);
                                if (rightJarAfterPeriod != null &&
                                    !rightJarAfterPeriod.HasType(JargonTypes.DATE_MONTH_TEXT) &&
                                    !rightJarAfterPeriod.HasType(JargonTypes.DATE_MONTH_OR_WEEK_DAY))
                                {
                                    rightJarAfterPeriod = JargonList.FindAtWordDistance(m_date, 2);
                                    if (rightJarAfterPeriod != null)
                                    {
                                        if (rightJarAfterPeriod.HasType(JargonTypes.DATE_MONTH_TEXT) ||
                                            rightJarAfterPeriod.HasType(JargonTypes.DATE_MONTH_OR_WEEK_DAY))
                                        {
                                            m_date.Location.Expand(rightJarAfterPeriod.Location);
                                            Jargon jarDayOrNumber = JargonList.FindAtWordDistance(m_date, 1);
                                            if (jarDayOrNumber != null && jarDayOrNumber.HasType(JargonTypes.DATE_DAY_NUMBER))
                                            {
                                                m_date.Location.Expand(jarDayOrNumber.Location);
                                            }
                                        }
                                    }
                                }
                                Document.datesReferencesList.Add(m_date);

                                m_date.DatesType = DateType.PeriodicDate;
                            }
                            else
                            {
                                if (!IsProperDate())
                                {
                                    m_date = null;
                                    m_jargon = prevJargon;
                                    return false;
                                }
                                DocumentRoot.Document.MakeError(ErrorType.AMBIGUOUS_DATE, m_date);
                            }

                            if (!Provision.Dates.Contains(m_date))
                            {
                                Provision.Dates.Add(m_date);
                            }

                            return true;
                        }
                    }

                    // A month-or-weekday number inside a section number, just before a month word,
                    // drops the candidate. Otherwise, after stepping over an ordinal-month jargon,
                    // a day number or ordinal day left of the current jargon completes a day-month
                    // pair, with a weekday before it taken in.
                    Jargon leftJargon2nd = JargonList.FindAtWordDistance(m_jargon, -1);

                    if (m_jargon != null &&
                        m_jargon.HasType(JargonTypes.DATE_MONTH_TEXT) &&
                        leftJargon2nd != null &&
                        leftJargon2nd.HasType(JargonTypes.DATE_MONTH_OR_WEEK_DAY) &&
                        m_ProvSecNumberList.Any(secNo => leftJargon2nd.Location.ContainedIn(secNo.Location)))
                    {
                        Date Date = null;
                        m_date = Date;
                        m_jargon = prevJargon;
                        return true;
                    }
                    else if (leftJargon2nd != null && leftJargon2nd.HasType(JargonTypes.DATE_ORDINAL_MONTH))
                    {
                        leftJargon2nd = JargonList.FindAtWordDistance(leftJargon2nd, -1);
                    }
                    if (leftJargon2nd != null &&
                       (leftJargon2nd.HasType(JargonTypes.DATE_DAY_NUMBER) ||
                       leftJargon2nd.HasType(JargonTypes.DATE_ORDINAL_DAY)))
                    {
                        m_date.Location.Expand(leftJargon2nd.Location);
                        Jargon leftJargBeforeFinal = JargonList.FindAtWordDistance(leftJargon2nd, -1);
                        if (leftJargBeforeFinal != null && leftJargBeforeFinal.HasType(JargonTypes.DATE_WEEK_TEXT))
                        {
                            m_date.Location.Expand(leftJargBeforeFinal.Location);
                        }

                        m_date.Provision = Provision;
                        m_date.Location.Type = LocationType.DATE;

                        // Month-before jargon after the month makes the phrase periodic and
                        // recorded as a reference; otherwise the pair must pass IsProperDate and
                        // is reported as ambiguous.
                        if (rightJargon != null && rightJargon.HasType(JargonTypes.DATE_MONTH_BEFORE))
                        {
                            m_date.Location.Expand(rightJargon.Location);
                            m_date.DatesType = DateType.PeriodicDate;
                            Document.datesReferencesList.Add(m_date);
                        }
                        else
                        {
                            if (!IsProperDate())
                            {
                                m_date = null;
                                m_jargon = prevJargon;
                                return false;
                            }
                            DocumentRoot.Document.MakeError(ErrorType.AMBIGUOUS_DATE, m_date);
                        }

                        if (!Provision.Dates.Contains(m_date))
                        {
                            Provision.Dates.Add(m_date);
                        }

                        return true;
                    }

                    // No pattern matched, so the jargon goes on to the year logic.
                    return false;
                }

                // Reached when the two-digit branch set one slot; the POST_YEAR neighbour's
                // punctuation-free number fills the other. Example: a current jargon of 4 and a
                // neighbour of 11 give month 4 and day 11 in the US region, and day 4 and month 11
                // elsewhere, with Year 0.
                int day1 = System.Convert.ToInt32((new String(rightJargon.GetElementText().Where(c => !Char.IsPunctuation(c)).ToArray())));
                m_date.Location.Expand(rightJargon.Location);
                if (AnalyzerRegion.US == Configuration.Configuration.Instance.AERegion)
                {
                    m_dayStyle = 1;
                    m_date.Day = day1;
                }
                else
                {
                    m_monthStyle = 1;
                    m_date.Month = day1;
                }

                m_date.Provision = Provision;
                m_date.Location.Type = LocationType.DATE;

                Jargon leftJargonBeforePeriod = JargonList.FindAtWordDistance(prevJargon, -1);
                // A defence jargon before the original jargon drops the pair. Otherwise a pair
                // passing IsProperDate is stored in the provision's dates and reported as
                // AMBIGUOUS_DATE, but is not added to the reference list.
                if (leftJargonBeforePeriod != null && leftJargonBeforePeriod.HasType(JargonTypes.DEFENCE))
                {
                    m_date = null;
                    m_jargon = prevJargon;
                    return false;
                }

                else if (IsProperDate())
                {
                    if (!Provision.Dates.Contains(m_date))
                    {
                        Provision.Dates.Add(m_date);
                    }
                    if (!IsProperDate())
                    {
                        m_date = null;
                        m_jargon = prevJargon;
                        return false;
                    }

                    DocumentRoot.Document.MakeError(ErrorType.AMBIGUOUS_DATE, m_date);
                }
                else
                {
                    m_date = null;
                    m_jargon = prevJargon;
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                // Any failure while parsing or indexing counts as no match and lets FindDates
                // continue; m_date may already be null or partly filled at that point.
                return false;
            }
        }

        /// <summary>
        /// Reads a year-first date. The span grows right over an optional separator to a month,
        /// then over another optional separator to a day, and CreateDate stores it. Example: 2013
        /// November 23 gives year 2013, the month from the month info and day 23. It returns true
        /// on every path, with m_date null when no day was found or CreateDate rejected the date.
        /// </summary>
        bool ExpandDateFromYearRight()
        {
            JargonList provJargonList = Provision.JargonList;
            string monthOrDay = string.Empty;
            uint scanWordCode = 0;
            Jargon rightJargon = null;
            UIntArray WordArr = Provision.Sentences[m_jargon.Location.Start.OffsetSentence].OriginalWordCodes;

            rightJargon = provJargonList.FindAtWordDistance(m_date, 1);
            if (rightJargon != null && !rightJargon.HasType(JargonTypes.POST_YEAR))
            {
                // The word just past the span is read; a separator there is absorbed and the
                // neighbour fetched again beyond it.
                scanWordCode = WordArr[m_date.Location.End.OffsetWord + 1];
                if (Provision.Encoder.IsDatePunc((int)scanWordCode))
                {
                    Provision.ExtendWordsOfLocationRight(m_date.Location);
                    rightJargon = provJargonList.FindAtWordDistance(m_date, 1);
                    scanWordCode = 0;
                }
            }

            if (rightJargon != null)
            {
                if (rightJargon.HasType(JargonTypes.DATE_MONTH_OR_WEEK_DAY) ||
                  rightJargon.HasType(JargonTypes.POST_YEAR) ||
                  rightJargon.HasType(JargonTypes.DATE_MONTH_TEXT))
                {
                    m_monthStyle = 1; // example: 2013 November 23 , [2013] Qn ONO [3]
                    monthOrDay = rightJargon.GetElementText();
                    monthOrDay = new String(monthOrDay.Where(c => !Char.IsPunctuation(c)).ToArray());
                    // For a month word, the info's number before the first comma takes precedence
                    // over the jargon text.
                    if (rightJargon.HasType(JargonTypes.DATE_MONTH_TEXT))
                    {
                        monthOrDay = rightJargon.GetInfo(JargonTypes.DATE_MONTH_TEXT);
                        if (string.IsNullOrEmpty(monthOrDay))
                        {
                            monthOrDay = rightJargon.GetElementText();
                            monthOrDay = new String(monthOrDay.Where(c => !Char.IsPunctuation(c)).ToArray());
                        }
                        else
                        {
                            int pos = monthOrDay.IndexOf(',');
                            monthOrDay = monthOrDay.Substring(0, pos);
                        }
                    }
                    m_date.Month = Convert.ToInt32(monthOrDay);
                    m_date.Location.Expand(rightJargon.Location);
                }
            }

            rightJargon = provJargonList.FindAtWordDistance(m_date, 1);
            if (rightJargon != null && !rightJargon.HasType(JargonTypes.POST_YEAR))
            {
                scanWordCode = WordArr[m_date.Location.End.OffsetWord + 1];
                if (Provision.Encoder.IsDatePunc((int)scanWordCode))
                {
                    Provision.ExtendWordsOfLocationRight(m_date.Location);
                    rightJargon = provJargonList.FindAtWordDistance(m_date, 1);
                    scanWordCode = 0;
                }
            }

            if (rightJargon != null)
            {
                // The day may be a POST_YEAR part, a plain number, or an ordinal converted by
                // OrdinalToNumber.
                if (rightJargon.HasType(JargonTypes.POST_YEAR) ||
                    rightJargon.HasType(JargonTypes.DATE_MONTH_OR_WEEK_DAY) ||
                    rightJargon.HasType(JargonTypes.DATE_ORDINAL_DAY))
                {
                    m_dayStyle = 1; // example: 2013 November 23 , [2013] Qn ONO [3]
                    monthOrDay = rightJargon.GetElementText();
                    monthOrDay = new String(monthOrDay.Where(c => !Char.IsPunctuation(c)).ToArray());
                    if (rightJargon.HasType(JargonTypes.DATE_ORDINAL_DAY))
                    {
                        int day = StringUtil.OrdinalToNumber(monthOrDay);
                        m_date.Day = day;
                    }
                    else
                    {
                        m_date.Day = Convert.ToInt32(monthOrDay);
                    }

                    m_date.Location.Expand(rightJargon.Location);
                    if (CreateDate())
                    {
                        return true;
                    }
                }
            }
            // A missing day or a rejected date drops the candidate.
            m_date = null;

            return true;
        }

        /// <summary>
        /// Final filter before a date is stored. It rejects a candidate followed by YEAR_BEFORE or
        /// TABLE_JARGON, one at the start of a non-table provision that begins with a number, and
        /// one after a statement-of-facts reference or a defence jargon. It also rejects a date at
        /// a section number after a defence or a URL, dates with inconsistent separators, and the
        /// bookmark and "may" cases below. On success it clears the separator record. Only some
        /// rejections also set m_date to null.
        /// </summary>
        bool IsProperDate()
        {
            JargonList JargonList = Provision.JargonList;
            SectionNumberTextList m_ProvSecNumberList = Provision.SectionNumbers;
            UIntArray WordArr = Provision.Sentences[m_jargon.Location.Start.OffsetSentence].OriginalWordCodes;
            Jargon rightJargonMostScanning = Provision.JargonList.FindAtWordDistance(m_date, 1);
            Jargon rightJargonDelete = Provision.JargonList.FindAtWordDistance(m_date, 2);
            if ((rightJargonMostScanning != null &&
                 (rightJargonMostScanning.HasType(JargonTypes.YEAR_BEFORE) || rightJargonMostScanning.HasType(JargonTypes.TABLE_JARGON))) ||
                 (rightJargonDelete != null && rightJargonDelete.HasType(JargonTypes.YEAR_BEFORE)))
            {
                m_date = null;
                return false;
            }
            // A date at the very start of a non-table provision that begins with a number is
            // rejected without clearing m_date.
            if (!Provision.IsTableProvision &&
                m_date.Location.Start.OffsetWord < 0 && Provision.HasNumberAtStart())
            {
                return false;
            }

            bool foundDefence = false;
            uint wordCode = 0;

            int wordPos = 1;
            Jargon jarPosBefore = Provision.JargonList.FindAtWordDistance(m_jargon, -1);
            if (jarPosBefore != null && jarPosBefore.HasType(JargonTypes.REF_STATEMENT_OF_FACTS))
            {
                return false;
            }
            // Walks left from m_jargon over month-or-weekday numbers, allowing one separator where
            // no jargon is found. A defence jargon stops the walk and rejects the date, and a
            // jargon in another sentence stops it without rejecting.
            do
            {
                jarPosBefore = JargonList.FindAtWordDistance(m_jargon, -wordPos++);
                if (jarPosBefore == null)
                {
                    wordCode = (m_jargon.Location.Start.OffsetWord >= 0) ? WordArr[m_jargon.Location.Start.OffsetWord] : (uint)0;
                    if (Provision.Encoder.IsDatePunc((int)wordCode))
                    {
                        jarPosBefore = JargonList.FindAtWordDistance(m_jargon, -wordPos++);
                    }
                }
                if (jarPosBefore == null)
                {
                    jarPosBefore = JargonList.FindAtWordDistance(m_jargon, -wordPos);
                }
                if (jarPosBefore != null)
                {

                    if (m_date != null)
                    {
                        if (jarPosBefore.HasType(JargonTypes.DEFENCE))
                        {
                            foundDefence = true;
                            break;
                        }
                        else if (jarPosBefore.Location.Start.OffsetSentence != m_date.Location.Start.OffsetSentence)
                        {
                            break;
                        }
                    }
                }

            } while (jarPosBefore != null && jarPosBefore.HasType(JargonTypes.DATE_MONTH_OR_WEEK_DAY));

            if (foundDefence)
            {
                return false;
            }

            // A date starting exactly at a section number is rejected when a defence jargon is
            // adjacent on its left or a URL jargon sits two positions to the left.
            if (m_ProvSecNumberList.Any(secNo => m_date.Location.Start.OffsetSentence == secNo.Location.Start.OffsetSentence &&
                                                 m_date.Location.Start.OffsetWord == secNo.Location.Start.OffsetWord))
            {
                Jargon leftJarAdjacent = JargonList.FindAtWordDistance(m_date, -1);
                if (leftJarAdjacent != null && leftJarAdjacent.HasType(JargonTypes.DEFENCE))
                {
                    m_date = null;
                    return false;
                }

                Jargon leftJarSecondRight = JargonList.FindAtWordDistance(m_date, -2);
                if (leftJarSecondRight != null && leftJarSecondRight.HasType(JargonTypes.URL))
                {
                    m_date = null;
                    return false;
                }
            }

            // Counts punctuation characters in the date's text. With exactly one, and a recorded
            // separator with word code 9 or 11, the date must contain month-word jargon. With two,
            // they must be the same character, and for code 11 the date must contain both weekday
            // and month-word jargon.
            int countPunct = m_date.GetElementText().Count(c => Char.IsPunctuation(c));
            if (countPunct == 1)
            {
                if (m_prevPunctWordCode == (uint)9 || m_prevPunctWordCode == (uint)11)
                {
                    if (!JargonList.ContainsJargonTypeWithinLocation(m_date.Location, JargonTypes.DATE_MONTH_TEXT))
                    {
                        return false;
                    }
                }
            }
            if (countPunct == 2)
            {
                String wordSpanValue = m_date.GetElementText();
                // First and Last return the two punctuation characters, compared as their int
                // values.
                int firstPunctuation = wordSpanValue.First(c => char.IsPunctuation(c));
                int lastPunctuation = wordSpanValue.Last(c => char.IsPunctuation(c));
                
                if(firstPunctuation!=lastPunctuation)
                    return false;
                if (firstPunctuation == lastPunctuation && m_prevPunctWordCode == (uint)11)
                {
                    if (!JargonList.ContainsJargonTypeWithinLocation(m_date.Location, JargonTypes.DATE_WEEK_TEXT) ||
                        !JargonList.ContainsJargonTypeWithinLocation(m_date.Location, JargonTypes.DATE_MONTH_TEXT))
                    {
                        return false;
                    }
                }
            }
            if (m_date.Provision != null)
            {
                try
                {
                    // For an embedded provision, the parent's bookmarks are searched; a bookmark
                    // counts only if it contains the date's start.
                    Provision prov = m_date.Provision.IsEmbedded ? m_date.Provision.ParentProvision : m_date.Provision;

                    Element WordAnchor = prov.WordBookmarkList.Count > 0 ?
                        prov.WordBookmarkList.FirstOrDefault(a => m_date.Location.Start >= a.Location.Start && m_date.Location.Start <= a.Location.End)
                        : null;

                    // Reading the word after the span can go past the sentence end. That and any
                    // other exception in this block are ignored, and the date is then accepted.
                    uint nextWord = WordArr[m_date.Location.End.OffsetWord + 1];
                    uint prevWord = WordArr[m_date.Location.Start.OffsetWord];

                    string nextWordText = Provision.Encoder.Decode((int)nextWord);
                    string prevWordText = Provision.Encoder.Decode((int)prevWord);

                    // The date is rejected when the word after it is "be" and its start lies
                    // inside a bookmark.
                    if (nextWordText == "be" && WordAnchor != null)
                    {
                        return false;
                    }

                    int positionOfModalJargon = -1;
                    Jargon jarMonthMay = prov.JargonList.FindJargonTypeWithinLocation(m_date.Location, JargonTypes.DATE_MONTH_TEXT, out positionOfModalJargon);

                    // The date is also rejected when the word at its start offset is "." and its
                    // month-word jargon is the lowercase text "may".
                    if (prevWordText == "." && jarMonthMay != null && jarMonthMay.GetElementText() == "may")
                    {
                        return false;
                    }

                }
                catch (Exception ex)
                {
                }
            }

            // Acceptance clears the separator record so the next candidate starts without one.
            if (m_hasPunct)
            {
                m_hasPunct = false;
                m_prevPunctWordCode = 0;

            }
            return true;
        }
    }
}
