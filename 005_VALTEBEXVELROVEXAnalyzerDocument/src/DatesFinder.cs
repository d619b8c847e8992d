using System;

using VALTEBEX.VELROVEX.Analyzer.Common;
using VALTEBEX.VELROVEX.Analyzer.Configuration;
using VALTEBEX.VELROVEX.Analyzer.Jargon;
using VALTEBEX.VELROVEX.Analyzer.Logger;
using VALTEBEX.VELROVEX.Analyzer.Shared;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
    public class DatesFinder
    {
        private Provision m_provision;
        public Provision Provision
        {
            get { return m_provision; }
            set { m_provision = value; }
        }

        private Date m_date;
        private Jargon m_jargon;
        private int m_yearStyle;
        private int m_dayStyle;
        private int m_monthStyle;

        //Application specific options have been moved to the analysis config file
        //(SWCR 2019.04.11)
        private int m_distanceToEntityJargon = 1;
        private int m_introWords = 5;

        // Constructor(s)
        public DatesFinder(Provision provision)
        {
            m_provision = provision;
            m_yearStyle = 0;
            m_dayStyle = 0;
            m_monthStyle = 0;
            InitConfigurableVars();
        }

        // Methods
        public void FindDates()
        {
            JargonList jargonlist = this.Provision.JargonList;

            foreach (Jargon jargon in jargonlist)
            {
                ResetData();
                m_date = new Date(); // Create a new date for each Jargon that is encountered.
                m_jargon = jargon;

                // if the jargon is the first word of the provision, ignore it. it can't be part of a date.
                if (m_jargon.Location.Start.OffsetWord == -1)
                {
                    m_date = null;
                    continue;
                }

                //if can't find year, also delete date. 
                if (FindYear() == false) 
                {
                    m_date = null;
                    continue; 
                }

                // The word at the jargon's start offset is checked for date punctuation, so a year
                // jargon that begins on a comma pulls the date one word further left before
                // looking for month or day.
                uint len = this.Provision.Sentences[m_jargon.Location.Start.OffsetSentence].OriginalWordCodes[m_jargon.Location.Start.OffsetWord];
                if (this.Provision.Encoder.IsDatePunc((int)len)) //if the jargon we found is a comma it is part of the date.
                {
                    this.Provision.ExtendWordsOfLocationLeft(m_date.Location);
                }

                //if the left jargon is a not a date element, than don't go into any date expansion methods. 

                Jargon leftJargon = jargonlist.FindAtWordDistance(m_date, -1);
                if (leftJargon == null)
                {
                    m_date = null;
                    continue;
                }

                // Styles 3 and 4 are the previous- and following-year references. They go through
                // the punctuation-based expansion; styles 1 and 2 go through the word-based one. A
                // true return means the jargon is settled, either as a created date or a discarded
                // one, so the loop skips the fallback below.
                if (m_yearStyle >= 3) //if year is a month or day.
                {   //attempt an expansion from the left of the year date. 
                    if (ExpandDateFromPunctYearLeft()) continue;
                }
                else // year is a year not a month or day. 
                {   //attempt an expansion from the left of the year date. 
                    if (ExpandDateFromYearLeft(leftJargon)) continue;
                }

                //now try to create a date
                if (CreateDate(true) == false)
                { m_date = null; }
            }
        }

        /// <summary>
        /// Clears the working date and all three styles, so no style set for one jargon carries
        /// into the next.
        /// </summary>
        private void ResetData()
        {
            m_date = null;
            m_jargon = null;
            m_yearStyle = 0;
            m_dayStyle = 0;
            m_monthStyle = 0;
        }
        
        /// <summary>
        /// Reads both settings from the analysis config, falling back to the same defaults as the
        /// field initializers.
        /// </summary>
        private void InitConfigurableVars()
        {
            m_distanceToEntityJargon = AnalyzerParameter.GetValue("Date Identification:EntityJargonSpacing", 1);
            m_introWords = AnalyzerParameter.GetValue("Date Identification:IntroWords", 5);
        }

        private bool FindYear()
        {
            // If no type in JargonType.YearJargon matches, this starting value falls to the
            // default case and FindYear returns false.
            JargonTypes yearJargonType = (JargonTypes)0X1C1;
            // The first matching type in YearJargon order wins. Reordering that list changes which
            // style a jargon with several year types gets.
            foreach (JargonTypes t in JargonType.YearJargon)
            {
                if (m_jargon.HasType(t))
                {
                    yearJargonType = t;
                    m_date.Location.CopyFrom(m_jargon.Location);
                    break;
                }
            }

            switch (yearJargonType)
            {
                // Only this style sets Year. The other year styles leave Year at its initial
                // value, so CreateDate never marks them comparable.
                case JargonTypes.RELATIVE_DATE:             // 0x5L
                    m_yearStyle = 1;
                    m_date.Year = Convert.ToInt32(m_jargon.GetElementText());
                    break;
                case JargonTypes.REFERENCED_YEAR:           // 0x40L
                    m_yearStyle = 2;
                    break;
                case JargonTypes.PREVIOUS_REF_YEAR:         // 0x4EL
                    m_yearStyle = 3;
                    break;
                case JargonTypes.FOLLOWING_REF_YEAR:        // 0x4DL
                    m_yearStyle = 4;
                    break;
                default:
                    return false;
            }

            return true;
        }
        
        private bool ExpandDateFromYearLeft(Jargon leftJargon)
        {
            JargonList jargonlist = this.Provision.JargonList;
            string temp_str = string.Empty;

            // This section does the date expansion.
            UIntArray words = this.Provision.Sentences[m_jargon.Location.Start.OffsetSentence].OriginalWordCodes;
            uint val; //values of words used in IsDatePunc for comma check

            if (leftJargon.HasType(JargonTypes.MONTH_NAME))
            {
                m_monthStyle = 1;
                temp_str = leftJargon.GetInfo(JargonTypes.MONTH_NAME);

                if(temp_str == null)
                {
                    m_date = null;
                    return true;
                }
                
                // The month info text is read up to its first comma, and that part must parse as
                // an integer. For example, "12,xyz" gives month 12.
                int temp_int = temp_str.IndexOf(',');
                temp_str = temp_str.Substring(0, temp_int);

                m_date.Month = Convert.ToInt32(temp_str);
                m_date.Location.Expand(leftJargon.Location);
            }
            else if (leftJargon.HasType(JargonTypes.RELATIVE_DAY))
            {
                m_dayStyle = 1;
                temp_str = leftJargon.GetElementText();
                m_date.Day = Convert.ToInt32(temp_str);
                m_date.Location.Expand(leftJargon.Location);
            }
            else if (leftJargon.HasType(JargonTypes.ORDINAL_DAY))
            {
                m_dayStyle = 2;
                temp_str = leftJargon.GetElementText();
                // A result of 0 means the ordinal text could not be turned into a number. The day
                // is then taken from the ORDINAL_DAY info text, up to its first space.
                int temp_int = StringUtil.OrdinalToNumber(temp_str);
                m_date.Day = temp_int;

                if (temp_int == 0)
                {
                    temp_str = leftJargon.GetInfo(JargonTypes.ORDINAL_DAY);
                    if (temp_str == null)
                    {
                        m_date = null;
                        return true;
                    }
                    int len = temp_str.IndexOf(' ');
                    temp_str = temp_str.Substring(0, len);
                    m_date.Day = Convert.ToInt32(temp_str);
                }
                m_date.Location.Expand(leftJargon.Location);
            }
            else
            //else we did not find a date number or date word. this would be a false positive. delete it. and stop processing.
            {
                m_date = null;
                return true;
            }

            // This section does the punctuation expansion.

            if (m_date.Location.Start.OffsetWord == -1) //if no words to the left, no punc expansion can be performed.
            {
                if (m_monthStyle > 0)
                {
                    CreateDate();
                }
                else
                { m_date = null; } //Otherwise there only is an ordinal that would be useless. Delete.
                return true;
            }

            if (m_monthStyle > 0) //if we found a month than we need to find the number. 
            {
                // The date's start word is tested for punctuation such as the comma in "5, March
                // 2001". Only then is the date stepped over it toward the day number.
                val = words[m_date.Location.Start.OffsetWord];
                if (this.Provision.Encoder.IsDatePunc((int)val))
                {
                    this.Provision.ExtendWordsOfLocationLeft(m_date.Location);
                }

                leftJargon = jargonlist.FindAtWordDistance(m_date, -1);
                if (leftJargon == null)
                {
                    m_date = null;
                    return true;
                }

                // This Roman-numeral path always sets day style 2, even when the day found is a
                // RELATIVE_DAY number.
                if (leftJargon.HasType(JargonTypes.ROMAN_NUMBER)) // if punc did not produce a month number, try to expand a roman month number. 
                {
                    m_date.Location.Expand(leftJargon.Location);

                    if (m_date.Location.Start.OffsetWord == -1)
                    {
                        m_date = null;
                        return true;
                    }

                    leftJargon = jargonlist.FindAtWordDistance(m_date, -1);
                    if (leftJargon == null)
                    {
                        m_date = null;
                        return true;
                    }

                    // After a Roman numeral, only a day number or ordinal is accepted. Anything
                    // else discards the date.
                    if (!(leftJargon.HasType(JargonTypes.ORDINAL_DAY) || leftJargon.HasType(JargonTypes.RELATIVE_DAY)))
                    {
                        m_date = null;
                        return true;
                    }

                    //now that we have a day number, expand the date;
                    m_dayStyle = 2;
                    temp_str = leftJargon.GetElementText();

                    int day = 0;
                    if (leftJargon.HasType(JargonTypes.RELATIVE_DAY))
                    {
                        day = Convert.ToInt32(temp_str);
                    }
                    else if (leftJargon.HasType(JargonTypes.ORDINAL_DAY))
                    {
                        day = StringUtil.OrdinalToNumber(temp_str);
                    }

                    if (day == 0 && leftJargon.HasType(JargonTypes.ORDINAL_DAY))
                    {
                        temp_str = leftJargon.GetInfo(JargonTypes.ORDINAL_DAY);
                        if (temp_str == null)
                        {
                            m_date = null;
                            return true;
                        }
                        int len = temp_str.IndexOf(' ');
                        temp_str = temp_str.Substring(0, len);
                        day = Convert.ToInt32(temp_str);
                    }

                    m_date.Day = day;
                    m_date.Location.Expand(leftJargon.Location);
                    CreateDate(); //create a date
                    return true;

                }       // end if(leftJargon.HasType(JargonTypes.ROMAN_NUMBER))
                else if (leftJargon.HasType(JargonTypes.RELATIVE_DAY))
                {
                    m_dayStyle = 1;
                    temp_str = leftJargon.GetElementText();
                    m_date.Day = Convert.ToInt32(temp_str);
                    m_date.Location.Expand(leftJargon.Location);
                    CreateDate();
                    return true;
                }
            }           // end if(m_monthStyle > 0)

            //if we found the ordinal of a date. find the month.
            if (m_dayStyle > 0)
            {
                leftJargon = jargonlist.FindAtWordDistance(m_date, -1);

                // Without a month name, a comma is skipped and a plain day number is tried
                // instead. That value overwrites Day, and the earlier ordinal stays inside the
                // location.
                if (leftJargon == null || !(leftJargon.HasType(JargonTypes.MONTH_NAME)))
                {
                    val = words[m_date.Location.Start.OffsetWord];
                    if (this.Provision.Encoder.IsDatePunc((int)val))
                    {
                        this.Provision.ExtendWordsOfLocationLeft(m_date.Location);
                    }
                    leftJargon = jargonlist.FindAtWordDistance(m_date, -1);

                    if(leftJargon == null || !(leftJargon.HasType(JargonTypes.RELATIVE_DAY)))
                    {
                        // This path goes through the number-based cue checks because no month name
                        // was found.
                        if (CreateDate(true) == false)
                        { m_date = null; }
                        return true;
                    }

                    //if we have a day number create the date.
                    m_monthStyle = 1;
                    temp_str = leftJargon.GetElementText();
                    m_date.Day = Convert.ToInt32(temp_str);
                    m_date.Location.Expand(leftJargon.Location);
                    if (CreateDate(true) == false)
                    { m_date = null;}
                    return true;
                }

                m_monthStyle = 1;
                temp_str = leftJargon.GetInfo(JargonTypes.MONTH_NAME);
                if(temp_str == null)
                {
                    m_date = null;
                    return true;
                }
                
                int len = temp_str.IndexOf(',');
                temp_str = temp_str.Substring(0, len);

                m_date.Month = Convert.ToInt32(temp_str);
                m_date.Location.Expand(leftJargon.Location);
                // A date with a month name skips the number-based cue checks, which are meant for
                // dates built only from numbers.
                CreateDate();
                return true;

            }           // end if dayStyle > 0        

            // False sends the caller on to CreateDate(true) with only the year matched.
            return false;
        }

        private bool ExpandDateFromPunctYearLeft()
        {
            JargonList jargonlist = this.Provision.JargonList;
            string temp_str = string.Empty;
            UIntArray words = this.Provision.Sentences[m_jargon.Location.Start.OffsetSentence].OriginalWordCodes;
            uint val;   //used for comma search in words.

            //Look 1 left from the year.
            Jargon leftJargon = jargonlist.FindAtWordDistance(m_date, -1);

            if (leftJargon != null)
            {
                if (leftJargon.HasType(JargonTypes.RELATIVE_DAY))
                {
                    m_dayStyle = 1;
                    temp_str = leftJargon.GetElementText();
                    m_date.Day = Convert.ToInt32(temp_str);
                    m_date.Location.Expand(leftJargon.Location);
                }
                else if (leftJargon.HasType(JargonTypes.MONTH_NAME) && m_yearStyle == 3)
                {
                    //if we have a previous year style, this 'month name' could be spelled out with comma or word for left expansion.
                    m_monthStyle = 1;
                    temp_str = leftJargon.GetInfo(JargonTypes.MONTH_NAME);
                    if (temp_str == null)
                    {
                        m_date = null;
                        return true;
                    }

                    int len = temp_str.IndexOf(',');
                    temp_str = temp_str.Substring(0, len);

                    m_date.Month = Convert.ToInt32(temp_str);
                    m_date.Location.Expand(leftJargon.Location);
                }
            }

            //if spelled out date exists, then month or day must be 0. if 
            if (m_dayStyle == 0 && m_monthStyle == 0)
            {
                // The returned word for the last word in the above jargon result has to be punctuation
                this.Provision.ReduceWordsOfLocationLeft(m_date.Location);

                //now we reduced 1 left of the year, so we will be 2 left now. redo the left find.
                leftJargon = jargonlist.FindAtWordDistance(m_date, -1); //Find Jargon
                if (leftJargon == null)
                {
                    m_date = null;
                    return true;
                }

                if (leftJargon.HasType(JargonTypes.ROMAN_DATE))
                {
                    m_dayStyle = 3;
                    // Day 0, like Month 0 below, keeps a Roman-style date from ever being marked
                    // comparable.
                    m_date.Day = 0; // ROMAN DAYS DO NOT HAVE A NUMBER. SET THEMS TO ZERO
                    m_date.Location.Expand(leftJargon.Location);
                }
            }

            if (m_dayStyle == 0 && m_monthStyle == 0)
            {
                m_date = null;
                return true;
            }

            //Only search for the month if we found the the start day number.
            if (m_monthStyle > 0 )
            {
                //if we found the day, then find the month
                int j = m_date.Location.Start.OffsetWord;
                if (j >= 0)
                {
                    val = words[j];
                    if (this.Provision.Encoder.IsDatePunc((int)val))
                    {
                        this.Provision.ExtendWordsOfLocationLeft(m_date.Location);
                    }
                }

                leftJargon = jargonlist.FindAtWordDistance(m_date, -1);
                if (leftJargon == null || !(leftJargon.HasType(JargonTypes.RELATIVE_DAY))) //if didn't find a day number
                {
                    // The word right after the date's start is the comma added above. If no day
                    // number follows, the comma is released again, so the date does not end up
                    // starting on punctuation.
                    int i = m_date.Location.Start.OffsetWord + 1;
                    val = words[i];
                    if (this.Provision.Encoder.IsDatePunc((int)val))
                    {
                        this.Provision.ReduceWordsOfLocationLeft(m_date.Location);
                    }

                    //date that doesn't have a month or day doesn't need a comma only after the year. don't block out.
                    if (CreateDate(true) == false)
                    { m_date = null; }
                    
                    return true;
                }

                m_dayStyle = 1;
                temp_str = leftJargon.GetElementText();
                m_date.Day = Convert.ToInt32(temp_str);
                m_date.Location.Expand(leftJargon.Location);
                if(CreateDate(true) == false)
                { m_date = null;}

                return true;

            }       // end if monthStyle > 0 (found a month style)


            //if we did not find a spelled out day, try to find the date number.

            leftJargon = jargonlist.FindAtWordDistance(m_date, -1);
            if (leftJargon != null)
            {
                if (leftJargon.HasType(JargonTypes.ROMAN_DATE))
                {
                    //we have already tried an expansion with the roman numberal. we assume anything to the left must be deleted inorder to validate a roman date style.
                    // so delete it. create the date.
                    m_monthStyle = 3;
                    m_date.Month = 0; // this is a roman date number style, they don't have a number
                    m_date.Location.Expand(leftJargon.Location);
                }
            }

            //now that we do not have a roman number span for the month, start try to expand the month punctuation to the left.
            if (m_monthStyle == 0)
            {
                //before punctuation expansion is done, must test that the location of the leftmost word is zero.
                if ((m_date.Location.Start.OffsetWord == -1) ||
                    (this.Provision.Encoder.IsDatePunc((int)words[m_date.Location.Start.OffsetWord]) == false))
                {
                    m_date = null;
                    return true; //must stop, cannot expand montoh without punctuation. Or there are no words to the left.
                }

                this.Provision.ExtendWordsOfLocationLeft(m_date.Location);

                leftJargon = jargonlist.FindAtWordDistance(m_date, -1);
                if (leftJargon == null)
                {
                    m_date = null;
                    return true;
                }

                if (leftJargon.HasType(JargonTypes.RELATIVE_DAY))
                {
                    // Style 2 takes a plain number as the month, and style 3 reads a spelled-out
                    // number's info text as the month. Either path falls through to a false return
                    // and a number-based CreateDate.
                    m_monthStyle = 2;
                    temp_str = leftJargon.GetElementText();
                    m_date.Month = Convert.ToInt32(temp_str);
                    
                    m_date.Location.Expand(leftJargon.Location);
                }
                else if (leftJargon.HasType(JargonTypes.SPELLED_DAY_NUMBER))       // 0x4FL
                {
                    m_monthStyle = 3;
                    temp_str = leftJargon.GetInfo(JargonTypes.SPELLED_DAY_NUMBER);
                    m_date.Month = Convert.ToInt32(temp_str);
                    m_date.Location.Expand(leftJargon.Location);
                }
                else
                {
                    m_date = null;
                    return true;
                }
            }

            return false;        
        }

        /// <summary>
        /// Not number-based, so the adjacent-term checks are skipped and this overload always
        /// returns true.
        /// </summary>
        private bool CreateDate()
        { return CreateDate(false); }

        private bool CreateDate(bool bNumberBased)
        {
            JargonList jargonlist = this.Provision.JargonList;
            DateList date_list = this.Provision.Dates;
            Jargon result_jargon = null;

            if (bNumberBased)
            {
                // A cue term this many words before the date, such as an opening phrase or
                // effective-date cue, rejects it. The distance defaults to 1.
                result_jargon = jargonlist.FindAtWordDistance(m_date, -m_distanceToEntityJargon);
                if (result_jargon != null)
                {
                    if (result_jargon.HasType(JargonTypes.OPENING_PHRAS_EOP) ||
                        result_jargon.HasType(JargonTypes.EFFECTIVE_DATE)    ||
                        result_jargon.HasType(JargonTypes.DATE_CUE)           )
                    { return false; }
                }

                // The same distance after the date is checked against a second set of terms.
                result_jargon = jargonlist.FindAtWordDistance(m_date, m_distanceToEntityJargon);
                if (result_jargon != null)
                {
                    if (result_jargon.HasType(JargonTypes.ACT_OF_POPULARITY) ||
                        result_jargon.HasType(JargonTypes.UNDEFINABLE_TERM)  ||
                        result_jargon.HasType(JargonTypes.CONTENT_VERB)      ||
                        result_jargon.HasType(JargonTypes.DEFINITION_VERB)    )
                    { return false; } 
                }
            }

            // An ENTITY jargon within 2 words before the date is absorbed into the date's
            // location. This runs before the HEAD search, so that search starts from the widened
            // start.
            result_jargon = jargonlist.FindJargonTypeBefore(JargonTypes.ENTITY, m_date.Location.Start, 2);
            if (result_jargon != null)
            {
                m_date.Location.Expand(result_jargon.Location);
            }

            // A HEAD jargon within m_introWords words before the date (5 by default) marks it as
            // the document's main date.
            if (jargonlist.FindJargonTypeBefore(JargonTypes.HEAD, m_date.Location.Start, m_introWords) != null)
            {
                m_date.MainDocumentDate = true;
            }
            else if (1 == this.Provision.Location.Start.OffsetPage)
            {
                if (this.Provision.Location == m_date.Location)
                {
                    m_date.MainDocumentDate = true;
                }
            }

            m_date.Provision = this.Provision;
            m_date.Location.Type = LocationType.DATE;

            // Only a date with day, month and year all above zero is comparable. Roman and
            // reference-year dates never qualify.
            if (m_date.Day > 0 && m_date.Month > 0 && m_date.Year > 0)
            {
                m_date.IsComparable = true;
            }

            // A date that equals one already listed is not added twice. CreateDate still returns
            // true, so the caller treats it as handled.
            if (!date_list.ContainsElement(m_date))
            {
                date_list.Add(m_date);
            }

            return true;
        }
    } //class DatesFinder
} //namespace VALTEBEX.VELROVEX.Analyzer.Document
