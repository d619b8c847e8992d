using VALTEBEX.VELROVEX.Analyzer.Common;
using VALTEBEX.VELROVEX.Analyzer.Shared;

namespace VALTEBEX.VELROVEX.Analyzer.Parser
{
    /// <summary>
    /// A derivative of the State Machine object, this object holds XML Tags
    /// in caseworks text. 
    /// </summary>
    public class TagStateMachine : CharacterStateMachine{

        /// <summary>
        /// The position in the text stream for the start of a units parameter
        /// </summary>
        protected int m_paramStart;

        /// <summary>
        /// The position in the text stream for the end of a units parameter
        /// </summary>
        protected int m_paramEnd;

        /// <summary>
        ///  Object to hold no only the tag read in by the state machine, but information
        ///  such as whether or not is was on or off, the paragraph that it comes from, etc.
        /// </summary>
        protected Tag m_Tag;

        /// <summary>
        ///  stores whether the tag in question is an ON or OFF switch
        /// </summary>
        protected bool m_On;

        /// <summary>
        ///  stores whether or not the tag is for the first page
        /// </summary>
        protected bool m_firstDocPage;

        #region Lookup Tables

        /// <summary>
        ///  A lookup table to see if a string is really an xml tag.
        /// </summary>
        public static readonly IAEReadOnlyDictionary<string, TagType> TagTypeTable;

        #endregion

        #region Accessors

        /// <summary>
        ///  the current tag for caseworks text stream
        /// </summary>
        public Tag Tag
        {
            get
            {
                return m_Tag;
            }
        }

        /// <summary>
        ///  Whether or not the tag is for the first document page
        /// </summary>
        public bool FirstDocPage
        {
            get
            {
                return m_firstDocPage;
            }
            set
            {
                m_firstDocPage = value;
            }   
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Public constructor for the tag state machine
        /// </summary>
        public TagStateMachine(){

            // Initialize our variables
            m_paramStart = -1;
            m_paramEnd = -1;
            m_Tag = null;
            m_On = false;

            // Create our tag for holding the current tag in question.
            m_Tag = new Tag();

            m_firstDocPage = false;
        }

        #endregion

        /// <summary>
        ///  Method to get the length of the tag or unit in process
        /// </summary>
        /// <returns></returns>
        public int GetLength(){
            int endChar;
            int startChar;

            // Get the End character position
            if (m_paramStart == -1){
                endChar = m_endChar;
            }
            else{
                // When there is a parameter, the end point is set just past the parameter text
                // instead of at the tag name.
                endChar = m_paramEnd + 1;
            }

            // Get the Start character position
            if (m_On){
                startChar = m_startChar;
            }
            else{
                // For an off tag, startChar sits after the slash, so stepping back one counts the
                // slash as part of the length.
                startChar = m_startChar - 1;
            }

            // The extra 3 covers the bracket and markup characters not included in the start and
            // end range. For example, an on tag "<b>" with startChar 1 and endChar 1 gives 1 - 1 +
            // 3 = 3.
            return (endChar - startChar + 3);

        }

        /// <summary>
        ///  This sets the character Type we want to know when we look
        ///  at an individual character.
        /// </summary>
        protected override void MakeCharType(){

            // Check to see if the character is an open bracket.
            if (CurrentChar == '<'){
                // The checks run in order, so every character falls into exactly one type, and
                // anything not listed here becomes a unit continuer.
                m_charType = CharacterTypes.CT_OPEN_BRACKET;
            }
            // Check to see if it is a close bracket
            else if (CurrentChar == '>'){
                m_charType = CharacterTypes.CT_CLOSE_BRACKET;
            }
            // Make sure that it is not the whitespace character
            else if (char.IsWhiteSpace(CurrentChar)){
                m_charType = CharacterTypes.CT_WHITE_SPACE;
            }
            // Must be the equlas character
            else if (CurrentChar == '='){
                m_charType = CharacterTypes.CT_EQUALS;
            }
            // Check to see if it is the slash character
            else if (CurrentChar == '/'){
                m_charType = CharacterTypes.CT_SLASH;
            }
            // It must be neither so it is some unit or tag
            // of debatable interest if it is continue a unit or not
            // in which case it would have gotten caught in the white space
            // state.
            else{
                m_charType = CharacterTypes.CT_UNIT_CONTINUER;
            }
        }

        /// <summary>
        ///  The state machine main switch uses this method to move 
        ///  the state of the state machine.
        /// </summary>
        protected override void Process(){
            
            string attributeContent = string.Empty;

            switch (m_state){
                // Check if we are expecting an open bracket to start
                // a new tags if we get it then we start a new unit,
                // else we end.
                case CharacterStates.CSM_OPEN_BRACKET:
                    if (m_charType == CharacterTypes.CT_OPEN_BRACKET){
                        // "<<" resets the machine to wait for a fresh open bracket, so a doubled
                        // bracket never starts a unit.
                        m_state = CharacterStates.CSM_NOT_IN_UNIT;
                    }
                    else{
                        // The first character after '<' decides the direction; NewUnit treats '/'
                        // as the start of an off tag.
                        NewUnit();
                    }
                    break;
                // Check if we are expecting an open bracket to start
                // a new tag or we are waiting for a new unit to begin,
                // and check if we got an open bracket, if we did,
                // then we should open a new unit.  If we didn't then
                // we should reset and wait for an open bracket.
                case CharacterStates.CSM_END_UNIT:
                case CharacterStates.CSM_NOT_IN_UNIT:
                    if (m_charType == CharacterTypes.CT_OPEN_BRACKET){
                        m_state = CharacterStates.CSM_OPEN_BRACKET;
                    }
                    else{
                        // Text between tags is skipped here, because only characters inside
                        // brackets build tags.
                        m_state = CharacterStates.CSM_NOT_IN_UNIT;
                    }
                    break;
                // Check if we are currently inside a unit are are
                // waiting for a unit to close via the > character,
                // if we get a whitespace character then we are at a
                // parameter, so set the state to be ready for the
                // parameter, elseif we get an "=" then we know we are
                // about to start a parameter.
                case CharacterStates.CSM_IN_UNIT:
                    {
                        if (m_charType == CharacterTypes.CT_WHITE_SPACE)
                        {

                            // CE 11 is having an issue. It can't correctly identify the <r(idvalue) attr="(attrname)" ">
                            // To correctly idenfiy the end position of the tag and set it but would match either one
                            // of the conditions and still continue.

                            attributeContent = m_text.Substring(this.m_currentCharPosition);

                            // The end of the tag name is set only when a space comes right before
                            // attr=" or \>, so a space inside a tag name such as "first ind" does
                            // not cut the name short.
                            if (attributeContent.StartsWith(" attr=\"", System.StringComparison.Ordinal) || attributeContent.StartsWith(" \\>", System.StringComparison.Ordinal))
                            {
                                // The end is set to the last character before the space, so the
                                // tag name excludes any attributes that follow.
                                this.m_endChar = this.m_currentCharPosition - 1;
                            }
                        }
                        else
                            if (m_charType == CharacterTypes.CT_EQUALS)
                            {
                                // Go two characters because we have the equals and the
                                // quote that follows
                                m_paramStart = m_currentCharPosition + 2;
                                // This skips the equals sign and the opening quote; for example in
                                // j="c" the parameter starts at c. Unquoted values lose their
                                // first character.
                                m_state = CharacterStates.CSM_PARAMETER;
                            }

                        // if we get a '>' then we are at the end
                        // of the tag and we should close the unit
                        if (m_charType == CharacterTypes.CT_CLOSE_BRACKET){
                            // The check runs after the whitespace and equals checks, so '>' closes
                            // the unit in either case.
                            this.EndUnit();
                        }
                    }
                    break;
                case CharacterStates.CSM_PARAMETER:
                    // if we get a '>' or a '\' then we are at the end
                    // of the tag and we should close the unit
                    if (m_charType == CharacterTypes.CT_CLOSE_BRACKET){
                        // Inside a parameter, spaces and equals signs are not treated specially,
                        // so a quoted value can contain them until the first '>'.
                        this.EndUnit();
                    }
                    break;
                // PRE_UNIT_END should move to UNIT_END at the next character.
                // So we shouldn't have to check for anything.
                case CharacterStates.CSM_PRE_UNIT_END:
                    break;
            }
        }

        /// <summary>
        ///  Ends the current unit, and prepares for the next one.
        /// </summary>
        protected void NewUnit(){

            // Check to see if this is an ON or OFF tag, if we get
            // a slash when we are starting to open a unit, then
            // we are closing a unit, else, we are starting a unit.
            if (m_charType != CharacterTypes.CT_SLASH){
                m_On = true; // This is an on tag
                // For an on tag, the current character is the first letter of the name.
                m_startChar = m_currentCharPosition;
            }
            else{
                m_On = false; // This is an off tag
                // For an off tag, the start moves past the slash so off tags look up the same name
                // as on tags.
                m_startChar = m_currentCharPosition + 1;
            }
            m_state = CharacterStates.CSM_IN_UNIT; // Start collecting unit characters
            // This clears any parameter from the previous unit, so it cannot carry over to this
            // one.
            m_paramStart = -1;
        }

        /// <summary>
        ///  Ends the current unit, and prepares for the next one.
        /// </summary>
        protected void EndUnit(){
            
            // Check to see if we have a parameter, and set the
            // end character accordingly.
            if (m_state == CharacterStates.CSM_IN_UNIT){
                // The end is set again here, so a tag name ends just before '>'; an end set earlier
                // by whitespace before "\>" is kept.
                if (!(m_currentCharPosition >= 2 && m_text[m_currentCharPosition - 1] == '\\' && m_text[m_currentCharPosition - 2] == ' ')){
                    m_endChar = m_currentCharPosition - 1;
                }
            }
            else{
                // The minus 2 drops the closing quote and the '>'; for example for j="c"> the
                // parameter ends at c.
                m_paramEnd = m_currentCharPosition - 2;
            }

            m_state = CharacterStates.CSM_END_UNIT;
            m_unitEnded = true;

            // Create the tag now that we are through the process
            this.CreateTag();
        }

        /// <summary>
        ///  End the current unit, and jump right into the parameter
        ///  mode.
        /// </summary>
        protected void EndTag(){
            m_endChar = m_currentCharPosition - 1;
            m_paramStart = m_currentCharPosition + 1;
            m_state = CharacterStates.CSM_PARAMETER;
        }

        /// <summary>
        ///  Creates a tag based upon the information given for the last
        ///  unit detected.
        /// </summary>
        protected void CreateTag(){
            
            string bookmarkRef=string.Empty;
            int length = m_endChar - m_startChar + 1;
            // A name that is not in the table becomes TAG_UNDEFINED instead of causing an error.
            string test = m_text.Substring(m_startChar, length);

            TagType tagType = TagType.TAG_UNDEFINED;

            // Check if the TagType exists in the TagTypeTable dictionary and 
            // set the TagType to the associated TagType
            if (TagTypeTable.ContainsKey(test))
            {
                tagType = TagTypeTable[test];
            }

            int nParam = 0;

            if (m_paramStart == -1){ // this unit does not contain a param
                if (m_On && ((tagType == TagType.TAG_UNDERLINE) || (tagType == TagType.TAG_DUNDERLINE))){
                    // An underline on tag with no parameter gets style 5, which is different from
                    // the style codes set from parameters.
                    nParam = 5; // <u/>
                }
            }
            else{ // otherwise get the param from the string

                length = m_paramEnd - m_paramStart + 1;
                string testParam = m_text.Substring(m_paramStart, length);

                // This solves any <pg num = \"4\">
                // issues. We just want the digit, not the quotes.
                string resolvedString = testParam;
                if (-1 != testParam.IndexOf('\"'))
                {
                    // Only the text before the first quote is kept, so num = "4" with extra text
                    // gives just the leading part for integer parsing.
                    resolvedString = resolvedString.Substring(0,testParam.IndexOf('\"'));
                }

                if (tagType == TagType.BOOKMARKED_SEC_REF) 
                {
                   // The raw parameter, quotes included, is kept as the bookmark reference; other
                   // tag types get an empty string.
                   bookmarkRef= testParam;
                }
                // Get the integer value
                if (!int.TryParse(resolvedString, out nParam))
                {
                    // TryParse already sets 0 on failure; a parameter that is not a number leaves
                    // nParam at 0, which lets the default case work out style codes.
                    nParam = 0;
                }

                switch (tagType){
                    // Set either the doc header type or the doc header description value.
                    // <DocHeaderType type="Direct Payment Available Disclosure"/><DocHeaderSequence sequence="0"/><DocHeaderDescription desc="Available Disclosure"/>
                    case TagType.TAG_DOCHEADERTYPE:
                    case TagType.TAG_DOCHEADERDESCRIPTION:
                        // Value is set only when a parameter is present; otherwise it keeps the
                        // text from the previous tag, because m_Tag is reused.
                        m_Tag.Value = testParam;
                        break;
                    case TagType.TAG_PG:
                        m_Tag.Value = testParam;
                        break;

                    // Set the header parameters in both cases first for firstpage header
                    // and the later set the regular headers since CE 11 and later versions
                    // of the editor applies the firstpage header to the contents in the
                    // first page of the draft
                    case TagType.TAG_PAGE_NUM:
                        {
                            // Check whether the current tag has the attribute header
                            if (testParam.IndexOf(" ", System.StringComparison.Ordinal) != -1 && testParam.IndexOf("=", System.StringComparison.Ordinal) != -1
                                && testParam.IndexOf("=", System.StringComparison.Ordinal) > testParam.IndexOf(" ", System.StringComparison.Ordinal) + 1)
                            {
                                // The attribute name is the text between the first space and the
                                // first '='; for example "3 header=\"2\"" gives "header".
                                string attributeName = testParam.Substring(testParam.IndexOf(" ", System.StringComparison.Ordinal) + 1, testParam.IndexOf("=", System.StringComparison.Ordinal) - (testParam.IndexOf(" ", System.StringComparison.Ordinal) + 1));

                                // Retrieve the attribute type from attribute name and set the target type.
                                TagType attributeType = TagType.TAG_UNDEFINED;

                                // Check if the attributeType exists in the TagTypeTable dictionary and 
                                // set the attributeType to the associated TagType
                                if (TagTypeTable.ContainsKey(attributeName))
                                {
                                    attributeType = TagTypeTable[attributeName];
                                }

                                // Check for type and to update the parameter.
                                if (attributeType == TagType.TAG_HEADER)
                                {
                                    // Update the Header Parameter
                                    string tag = testParam.Substring(testParam.IndexOf("=", System.StringComparison.Ordinal) + 2);
                                    int tagValueIndex = tag.IndexOf('\"');

                                    tag = tagValueIndex != -1 ? tag.Substring(0, tagValueIndex) : tag;

                                    // Update the header param value.
                                    m_Tag.HeaderParam = System.Convert.ToInt32(tag);

                                    // Update the firstpage header param value if the doc page is first page.
                                    if (m_firstDocPage)
                                    {
                                        // The same number is written to both fields only for the
                                        // first page, so FirstPageHeaderParam is 0 or stale on
                                        // later pages unless set elsewhere.
                                        m_Tag.FirstPageHeaderParam = System.Convert.ToInt32(tag);
                                    }
                                }
                                else
                                {
                                    // Ignore it by just setting it to the 0.
                                    m_Tag.FirstPageHeaderParam = 0;
                                }
                            }
                            else
                            {
                                m_Tag.FirstPageHeaderParam = 0;
                            }
                        }
                        break;
                    // If we didn't get a total parameter from the unit
                    // get it based on the original parameter before it
                    // was stripped.
                    default:

                        // Text parameters become style codes only when integer parsing gave 0; a
                        // numeric parameter is used as it is.
                        if (nParam == 0){

                            // Check for underline tags
                            if (m_On && ((tagType == TagType.TAG_UNDERLINE) || (tagType == TagType.TAG_DUNDERLINE))){

                                if (string.CompareOrdinal(testParam, "st") == 0){
                                    nParam = 2; // <us>
                                }
                                else
                                    if (StringUtil.IsCharacter(testParam, 's')){
                                        nParam = 3; // <utt> check for tab issues
                                    }
                                    else
                                        if (StringUtil.IsCharacter(testParam, 't')){
                                            nParam = 4; // <ut> check for tab issues
                                        }                              
                                // Also, we shouldn't get "<u>" at this time, but
                                // nParam is already set to 1 if we do. so don't
                                // worry about it.
                            }

                            // Check the tagType
                            if (tagType == TagType.TAG_JUSTIFICATION){
                                // Only the first character is checked, so "center" and "c" both
                                // give 1; an empty parameter would throw here.
                                switch (testParam[0]){
                                    case 'a':
                                    case 'f':
                                        nParam = 3;
                                        break;
                                    case 'l':
                                        nParam = 0;
                                        break;
                                    case 'c':
                                        nParam = 1;
                                        break;
                                    case 'r':
                                        nParam = 2;
                                        break;
                                };
                            }
                        }

                        break;
                }
            }

            // Set the tag immediately to set the type in case we want to define some
            // parameters based on the type that we are dealing with 
            m_Tag.Type = tagType;

            // Set the rest of the things
            m_Tag.Parameter = nParam;
            // The type is set before the parameter and on/off state, so all three always describe
            // the same unit.
            m_Tag.OpenTag = m_On;

            // To process the word bookmark tags to bookmarks in the referencelinkids
            m_Tag.bookmarkRefIds = bookmarkRef;

        }


        static TagStateMachine()
        {
            // Load up the lookup tables
            AEReadOnlyDictionary<string, TagType> tttable = new AEReadOnlyDictionary<string, TagType>();
            tttable.Add("sgm", TagType.TAG_SGM);
            tttable.Add("p", TagType.TAG_PARAGRAPH);
            tttable.Add("l", TagType.TAG_LINE);
            tttable.Add("page", TagType.TAG_PAGE);
            tttable.Add("endpage", TagType.TAG_ENDPAGE);
            tttable.Add("b", TagType.TAG_BOLD);
            tttable.Add("i", TagType.TAG_ITALIC);
            tttable.Add("u", TagType.TAG_UNDERLINE);
            tttable.Add("d", TagType.TAG_DUNDERLINE);
            tttable.Add("tab", TagType.TAG_TAB);
            tttable.Add("j", TagType.TAG_JUSTIFICATION);
            tttable.Add("dlm", TagType.TAG_DISTANCE_LEFT);
            tttable.Add("drm", TagType.TAG_DISTANCE_RIGHT);
            tttable.Add("lm", TagType.TAG_MARGIN_LEFT);
            tttable.Add("rm", TagType.TAG_MARGIN_RIGHT);
            tttable.Add("hpg", TagType.TAG_HARD_PAGE);
            tttable.Add("section", TagType.TAG_SECTION);
            tttable.Add("first ind", TagType.TAG_FIRST_INDENT);
            tttable.Add("margin adj", TagType.TAG_MARGIN_ADJUST);
            tttable.Add("a", TagType.TAG_AUTOPARANUM);
            tttable.Add("as", TagType.TAG_PARASTYLE);
            tttable.Add("chr", TagType.TAG_ANSI_CHAR);
            tttable.Add("pg_num", TagType.TAG_PAGE_NUM);
            tttable.Add("nocount", TagType.TAG_NOCOUNT);
            tttable.Add("row", TagType.TAG_ROW);
            tttable.Add("cell", TagType.TAG_CELL);
            // Tags used to present the document standard title/docname and 
            // standard section ,sequence identifier.
            tttable.Add("DocHeaderType", TagType.TAG_DOCHEADERTYPE);
            tttable.Add("DocHeaderSequence", TagType.TAG_DOCHEADERSEQUENCE);
            tttable.Add("DocHeaderDescription", TagType.TAG_DOCHEADERDESCRIPTION);
            tttable.Add("header", TagType.TAG_HEADER);
            tttable.Add("footer", TagType.TAG_FOOTER);
            tttable.Add("entext", TagType.TAG_ENDNOTE);
            tttable.Add("fntext", TagType.TAG_FOOTNOTE);
            tttable.Add("annot", TagType.TAG_ANNOTATION);
            tttable.Add("caption", TagType.TAG_CAPTION);
            tttable.Add("fnref", TagType.TAG_FNREF);
            tttable.Add("hl", TagType.TAG_HYPERLINK);
            tttable.Add("eol", TagType.TAG_END_OF_LINE);
            tttable.Add("CEVariable", TagType.TAG_CE_VARIABLE);
            tttable.Add("CENote", TagType.TAG_CE_NOTE);
            tttable.Add("IncludeTemplate", TagType.TAG_CE_INCLUDE_TEMPLATE);
            tttable.Add("AttachTemplate", TagType.TAG_CE_ATTACH_TEMPLATE);
            tttable.Add("r", TagType.TAG_RUN);
            tttable.Add("pg", TagType.TAG_PG);
            tttable.Add("ao", TagType.TAG_ACTUALOFFSET);
            tttable.Add("DocName", TagType.TAG_DOC_NAME);
            tttable.Add("ContentControl", TagType.TAG_CONTENT_CONTROL);
            tttable.Add("superscript", TagType.TAG_SUPER_SCRIPT);
            tttable.Add("anchor", TagType.TAG_ANCHOR);
            // Word bookmark of ITS text
            tttable.Add("wordbookmark", TagType.WORD_BOOKMARK);
            // Commmon tag for bookmark error in imports
            tttable.Add("bookmarkError", TagType.BOOKMARK_ERROR);
            // Section reference to a bookmark
            tttable.Add("secref", TagType.BOOKMARKED_SEC_REF);
            // All tables tag
            tttable.Add("table", TagType.TAG_TABLE);

            // The table is filled once, before first use; the keys are matched exactly, so lookups
            // are case-sensitive and "DocName" differs from "docname".
            TagTypeTable = tttable;
        }

    }// End of TagStateMachine
}
