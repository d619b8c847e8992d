using System;
using System.Collections.Generic;
using VALTEBEX.VELROVEX.Analyzer.Common;
using VALTEBEX.VELROVEX.Analyzer.Logger;

namespace VALTEBEX.VELROVEX.Analyzer.Parser
{
    /// <summary>
    ///  Object to hold state machine parameters for the rest of the C code
    ///  to process.  It basically created one by one to identify a state
    ///  change.
    /// </summary>
    public class Tag
    {
        /// <summary>
        ///  Holds whether or not we are just starting or ending a specific style
        /// </summary>
        private bool m_bOpenTag;
        
        /// <summary>
        ///  The current sentence that we are at.
        /// </summary>
        private int m_nSentence;

        /// <summary>
        ///  The current word that we are at.
        /// </summary>
        private int m_nWord;

        /// <summary>
        ///  The character position for the current tag.
        ///  This is different than the m_nCurrentChar at all.
        ///  m_nCurrentChar is just the current spot in the entire
        ///  CaseWorks text, however, we use this m_nCharacterPosition
        ///  to replace the character and italics in the output.
        /// </summary>
        private int m_nCharacterPosition;
        
        /// <summary>
        ///  tag parameter (defaults to 1)
        /// </summary>
        private int m_nParameter;

        /// <summary>
        ///  The tag type, the type of format that we just got to in the 
        ///  CaseWorks Text.
        /// </summary>
        private TagType m_tagType;

        /// <summary>
        ///  The paragraph that we are on.
        /// </summary>
        private int m_nParagraph;

        /// <summary>
        ///  The enclosing Header param for current tag
        /// </summary>
        private int m_nHeaderParam;

        /// <summary>
        ///  The Page Header param for current tag
        /// </summary>
        private int m_nFirstPageHeaderParam;

        /// <summary>
        ///  Use this to keep track of tags
        /// </summary>
        private string m_sParameter;
        
        /// <summary>
        ///  The flag that has if the tag has 
        ///  new attributes in wordprocessingML element
        /// </summary>
        private bool m_hasAttributes;

        /// <summary>
        ///  Name of the primary attribute of a tag
        /// </summary>
        private const string MainAttribute = "attr";

        /// <summary>
        ///  To identify the paragraph number  of non continous paragraphs  
        ///  added by CE to maintain order for listing jurisdictional information
        /// </summary>
        private int m_nCENonContinousParagraph;

        /// <summary>
        ///  Holds the bookmark ids which are linked to a given word
        /// </summary>
        private string m_nbookmarkRefIds;

        /// <summary>
        ///  Accessor method for TagType
        /// </summary>
        public TagType Type
        {
            get
            {
                return this.m_tagType;
            }

            set
            {
                this.m_tagType = value;
            }
        }
        
        /// <summary>
        ///  Accessor method for whether the tag has attributes
        /// </summary>
        public bool HasAttributes { 
            get { return this.m_hasAttributes; } 
        }

        /// <summary>
        ///  Accessor method for the start/end state of the tag
        /// </summary>
        public bool OpenTag
        {
            get
            {
                return this.m_bOpenTag;
            }

            set
            {
                this.m_bOpenTag = value;
            }
        }

        /// <summary>
        ///  Accessor method for the sentence
        /// </summary>
        public int Sentence
        {
            get
            {
                return this.m_nSentence;
            }

            set
            {
                this.m_nSentence = value;
            }
        }

        /// <summary>
        ///  Accessor method for the word
        /// </summary>
        public int Word
        {
            get
            {
                return this.m_nWord;
            }

            set
            {
                this.m_nWord = value;
            }
        }

        /// <summary>
        ///  Accessor method for the character position
        /// </summary>
        public int CharacterPosition
        {
            get
            {
                return this.m_nCharacterPosition;
            }

            set
            {
                this.m_nCharacterPosition = value;
            }
        }

        /// <summary>
        ///  Accessor method for the tag parameter
        /// </summary>
        public int Parameter
        {
            get
            {
                return this.m_nParameter;
            }

            set
            {
                this.m_nParameter = value;
            }
        }

        /// <summary>
        ///  Accessor method for the paragraph
        /// </summary>
        public int Paragraph
        {
            get
            {
                return this.m_nParagraph;
            }

            set
            {
                this.m_nParagraph = value;
            }
        }

        /// <summary>
        ///  Accessor method for the non continous paragraph number
        /// </summary>
        public int CENonContinousParagraph
        {
            get
            {
                return this.m_nCENonContinousParagraph;
            }

            set
            {
                this.m_nCENonContinousParagraph = value;
            }
        }

        /// <summary>
        ///  Accessor method for the linked bookmark ids
        /// </summary>
        public string bookmarkRefIds
        {
            get
            {
                return this.m_nbookmarkRefIds;
            }

            set
            {
                this.m_nbookmarkRefIds = value;
            }
        }

        /// <summary>
        ///  Accessor method for the header parameter
        /// </summary>
        public int HeaderParam
        {
            get
            {
                return this.m_nHeaderParam;
            }

            set
            {
                this.m_nHeaderParam = value;
            }
        }

        /// <summary>
        ///  Accessor method for the first page header parameter
        /// </summary>
        public int FirstPageHeaderParam
        {
            get
            {
                return this.m_nFirstPageHeaderParam;
            }

            set
            {
                this.m_nFirstPageHeaderParam = value;
            }
        }

        /// <summary>
        ///  Accessor method for the string value of the tag
        /// </summary>
        public string Value
        {
            get
            {
                return this.m_sParameter;
            }

            set
            {
                this.m_sParameter = value;
            }
        }

        /// <summary>
        ///  Default constructor, sets TAG_UNDEFINED with no
        ///  set values.
        /// </summary>
        public Tag()
        {
            // Initialize our variables
            this.m_bOpenTag = false;
            this.m_nSentence = 0;
            this.m_nWord = 0;
            this.m_nCharacterPosition = 0;
            this.m_nParameter = 0;
            this.m_tagType = TagType.TAG_UNDEFINED;
            this.m_nParagraph = 0;
            this.m_nHeaderParam = 0;
            this.m_nFirstPageHeaderParam = 0;
            this.m_sParameter = string.Empty;

            // Wordprocessing ML related atrribute value init-ed
            this.m_hasAttributes = false;
            // The two-argument constructor leaves this as null rather than empty, so callers
            // reading bookmarkRefIds cannot assume a non-null string.
            this.m_nbookmarkRefIds = string.Empty;
        }

        /// <summary>
        ///  Constructor that takes a tag type, an associated tag
        ///  parameter, and whether or not this is the start or
        ///  end of a tag.
        /// </summary>
        /// <param name="aType">the type of tag to make</param>
        /// <param name="nParameter">
        ///    associated tag parameter
        /// </param>
        /// <param name="bOn">
        ///    start of the tag?
        /// </param>
        public Tag(TagType aType, int nParameter, bool bOn)
        {
            // Initialize our varaiables
            this.m_bOpenTag = bOn;
            this.m_nSentence = 0;
            this.m_nWord = 0;
            this.m_nCharacterPosition = 0;
            // The parameter is stored as given; AddAttributes may later overwrite it for
            // justification, underline, page number and margin or distance tags.
            this.m_nParameter = nParameter;
            this.m_tagType = aType;
            this.m_nParagraph = 0;
            this.m_nHeaderParam = 0;
            this.m_nFirstPageHeaderParam = 0;
            this.m_sParameter = string.Empty;

            // Init the boolean value to false.
            this.m_hasAttributes = false;

        }

        /// <summary>
        ///  Copy Constructor that copies all the contents of the 
        ///  source tag to the new tag.
        /// </summary>
        public Tag(Tag aSrc)
        {
            // All fields are set through CopyFrom, so a field added to the class must also be
            // added there or copies will silently drop it.
            this.CopyFrom(aSrc);
        }

        /// <summary>
        ///  Method to copy all the member variables from an aSrc 
        ///  to this.  This method works like the Equals method
        ///  to use so instead of do Tag a = new Tag(b) you must do
        ///  Tag a = new Tag(); a.CopyFrom(b).
        /// </summary>
        /// <param name="aSrc">tag to copy from</param>
        /// <returns></returns>
        public Tag CopyFrom(Tag aSrc)
        {
            // Make sure that we aren't copying this to this.
            if (aSrc != this)
            {
                // Every field of the source is copied here; strings are shared by reference, which
                // is harmless because strings are immutable.
                this.m_bOpenTag = aSrc.OpenTag;
                this.m_nParagraph = aSrc.Paragraph;
                this.m_nSentence = aSrc.Sentence;
                this.m_nWord = aSrc.Word;
                this.m_nCharacterPosition = aSrc.CharacterPosition;
                this.m_nParameter = aSrc.Parameter;
                this.m_tagType = aSrc.Type;
                this.m_sParameter = aSrc.Value;
                this.m_nHeaderParam = aSrc.HeaderParam;
                this.m_nFirstPageHeaderParam = aSrc.FirstPageHeaderParam;
                this.m_nCENonContinousParagraph = aSrc.CENonContinousParagraph;

                // Wordprocessing ML related atrribute values.
                this.m_hasAttributes = aSrc.HasAttributes;
                this.m_nbookmarkRefIds = aSrc.bookmarkRefIds;
            }

            // Returning this lets a copy be chained, for example new Tag().CopyFrom(b).Type.
            return this;
        }

        /// <summary>
        ///  Method to handle the attributes tranferred from 
        ///  csm to tag object in tagstatemachine.cs
        /// </summary>
        /// <param name="attributes"></param>
        public void AddAttributes(Dictionary<string,string> attributes)
        {
            // Variable to track and store the highest hierarchy
            // attribute. 
            string attributeValue = string.Empty;

            // If the attributes exist in the attributes tranferred to 
            // the dictionary then update the value. For now we are
            // just going to track the primary attribute "attr" value
            // if more attribute switches are added then based on the
            // tags the switch hiearchy needs changes.
            if (attributes.ContainsKey(MainAttribute))
            {
                // Retrieve atribute value.
                attributeValue = attributes[MainAttribute];
                // The flag is set whenever "attr" is present, even if the tag type below ignores
                // the value or it is empty.
                this.m_hasAttributes = true;
            }

            // CWR Tag Parameter setting switch cases - CWRTAGS
            // Mirrors CWR paramter values for some of the tags
            // 0 - tag has no parameters
            // TAG_UNDERLINE, TAG_DUNDERLINE -  1:<u>, 2:st, 3:<uS>, 4:<uT>
            // TAG_JUSTIFY ,  - 0:left, 1:center, 2:right, 3:full
            // TAG_PAGE_NUM - 1 to 999
            // TAG_LEFT, TAG_RIGHT, TAG_DIST_LEFT, TAG_DIST_RIGHT - integer
            switch (this.Type)
            {
                // An attribute value not listed here leaves Parameter unchanged, so an unknown
                // justification keeps whatever value the tag already had.
                case TagType.TAG_JUSTIFICATION:
                {
                    // Check whether the attribute exists.
                    if (attributes.ContainsKey(MainAttribute))
                    {
                        string attrVal = attributes[MainAttribute];

                        switch (attrVal)
                        {
                            // Left
                            case "l":
                                {
                                    // These numbers must match the justification codes CreateTag
                                    // produces from inline parameters: 0 left, 1 center, 2 right,
                                    // 3 full.
                                    this.Parameter = 0;
                                }
                                break;
                            // Center
                            case "c":
                                {
                                    this.Parameter = 1;
                                }
                                break;
                            // Right
                            case "r":
                                {
                                    this.Parameter = 2;
                                }
                                break;
                            // Full Justify
							case "f":
								{
                                    this.Parameter = 3;
                                }
								break;
							// Full justify
                            // This means even the last line of a paragraph is justified.
                            // Word uses an * after the "j" to achieve this justify mode.
                            // So manually setting the value to "3" - for now.
                            case "a":
                                {
                                    // "a" and "f" both map to 3, so later steps cannot tell the
                                    // two full-justify modes apart.
                                    this.Parameter = 3;
                                }
                                break;
                        };
                    }
                }
                break;
                // Underline and double underline share one mapping, so the style number alone does
                // not say which of the two tags it came from.
                case TagType.TAG_UNDERLINE:
                case TagType.TAG_DUNDERLINE:
                {
                    // Check whether the attribute exists.
                    if (attributes.ContainsKey(MainAttribute))
                    {
                        string attrVal = attributes[MainAttribute];

                        // Test for subsection not subsubsection 
                        // Should never actually see this either
                        if (string.CompareOrdinal(attrVal, "st") == 0)
                        {
                            // The exact "st" check must come before the single-character checks,
                            // because "st" also contains 's'.
                            this.Parameter = 2;
                        }
                        // subclause contains a s that we are checking for
                        else if (StringUtil.IsCharacter(attrVal, 's'))
                        {
                            this.Parameter = 3;
                        }
                        else if (StringUtil.IsCharacter(attrVal, 't'))
                        {
                            // Any other value leaves Parameter as it was, for example 1 from the
                            // constructor.
                            this.Parameter = 4;
                        }	// Also, we shouldn't get "<u>" at this time, but
                        // Parameter is already set to 1 if we do. so don't
                        // worry about it.
                    }

                }
                break;
                // Process the page number to identify the parameter value and 
                // set into the tag objects accordingly.
                case TagType.TAG_PAGE_NUM:
                    {
                        // Check whether the page number exists, then set the tag Parameter value.
                        if (attributes.ContainsKey(MainAttribute))
                        {
                            // The value is parsed as an integer; for example "12" gives Parameter
                            // 12. A value that cannot be parsed is logged, and Parameter keeps its
                            // old value.
                            if (attributeValue != string.Empty)
                            {
                                try
                                {
                                    this.Parameter = Convert.ToInt32(attributeValue);
                                }
                                catch(Exception ex)
                                {
                                    Logger.Logger.ErrorFormat("Error converting pg_num attr value. Value: {0} error: {1}", attributeValue, ex.Message);
                                }
                            }
                        }

                        // Check whether the attribute header exists in the attributes.
                        // Then set the header parameter value in the tage object accordingly.
                        if (attributes.ContainsKey("header"))
                        {
                            // "header" is read separately from "attr", so a page number tag can
                            // carry both a page number and a header number.
                            try
                            {
                                this.HeaderParam = Convert.ToInt32(attributes["header"]);
                            }
                            catch (Exception ex)
                            {
                                // When conversion fails, HeaderParam keeps its previous value, and
                                // processing goes on with the next attributes.
                                Logger.Logger.ErrorFormat("Error converting pg_num header value. Value: {0} error: {1}", attributes["header"], ex.Message);
                            }
                        }
                    }
                    break;
                // This will process both the start/end tags by setting 
                // the tag parameter for <pg > tags.
                case TagType.TAG_PG:
                    {
                        // Set the tag parameter for tags <pg > 
                        if ((attributeValue != string.Empty))
                        {
                            // The value is stored as text in Value, not in Parameter; an empty
                            // attribute leaves Value unchanged.
                            this.Value = attributeValue;
                        }

                    }
                    break;
                // This will process tags like <DocHeaderType type = >, <DocHeaderSequence sequence = >, 
                // <DocHeaderDescription desc = >, <docname name = > to set the tag parameter.
                case TagType.TAG_DOCHEADERTYPE:
                case TagType.TAG_DOCHEADERSEQUENCE:
                case TagType.TAG_DOCHEADERDESCRIPTION:
                    {
                        // Set the tag parameter for tags <DocHeaderType type = >, <DocHeaderSequence sequence = >, 
                        if ((attributeValue != string.Empty))
                        {
                            this.Value = attributeValue;
                        }

                    }
                    break;

                case TagType.TAG_MARGIN_LEFT:
                case TagType.TAG_MARGIN_RIGHT:
                case TagType.TAG_DISTANCE_LEFT:
                case TagType.TAG_DISTANCE_RIGHT:
                    {
                        // Check if the attribute value exists and not empty then 
                        // convert into int and set the tag parameter.
                        if ((attributeValue != string.Empty))
                        {
                            try
                            {
                                // Margins and distances are whole numbers; for example "720" gives
                                // Parameter 720. A value that cannot be parsed is logged and the
                                // old Parameter is kept.
                                this.Parameter = Convert.ToInt32(attributeValue);
                            }
                            catch (Exception ex)
                            {
                                Logger.Logger.ErrorFormat("Error converting margin or distance attr value. Value: {0} error: {1}", attributeValue, ex.Message);
                            }
                        }
                    }
                    break;
            };
        }
    }
}
