/*
 * Turns a document's sentences into the text input of the phrase engine, runs the engine, and
 * reads its output back as master phrases. CreateMasterPhrases drives the steps: SetMastersFiles
 * names per-document temporary files, PrepareInputTextFile writes one block of word codes per
 * sentence, the engine writes its result file, and LoadMastersFromFile with SetWordCodes parses
 * that file into m_document.MasterPhrases. Before the engine input is written, defined terms,
 * references, incompletions and similar elements are collapsed in place in each sentence's
 * WordCodes to one special code plus placeholders, so the document's sentences stay changed
 * afterwards. The writer and reader fields are shared by the methods that fill and parse the
 * files, and the paragraph and sentence tags carry the current position into each block header.
 */
#region Directives

using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using VALTEBEX.VELROVEX.Analyzer.Jargon;
using VALTEBEX.VELROVEX.Analyzer.Configuration;
using VALTEBEX.VELROVEX.Analyzer.PhraseEngine;
using VALTEBEX.VELROVEX.Analyzer.Logger;

#endregion

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
    /// <summary>
    /// Structure with dynamic words used to build master phrases
    /// </summary>
    public class MasterPhraseBuilder
    {
        /// <summary>
        /// Open only during PrepareInputTextFile; CreateInputForProvision and
        /// PrepareInputForSentence write through it, so they can only run inside that pass.
        /// </summary>
        private StreamWriter m_inputFile;
        /// <summary>
        /// Open only inside LoadMastersFromFile; SetWordCodes reads from it, so SetWordCodes has no
        /// usable reader when called at any other time.
        /// </summary>
        private StreamReader m_phraseFile;
        private Document m_document;

        private WordEncoder m_encoder;
        /// <summary>
        /// These hold the paragraph offset of the provision being written and the sentence index
        /// within it. CreateInputForProvision sets them and each sentence header reads them; both
        /// are -1 until the first provision is written.
        /// </summary>
        private int m_paragraphTag = 0;
        private int m_sentenceTag = 0;

        /// <summary>
        /// Read from the "Document Analysis:Deal Proof Phrases" parameter. When false,
        /// CreateMasterPhrases stops after writing its input files and returns false. The
        /// parameterless constructor never sets it, so there it stays false.
        /// </summary>
        private bool m_masterPhrases;
        /// <summary>
        /// Maps each word group to the text placed between a word code and the trailing 0 in the
        /// engine input. The spaces around each number are the field separators, so a stop word
        /// with code 120 is written as "120 2 0".
        /// </summary>
        Dictionary<PhraseSpecialTerms, string> WordGroups = new Dictionary<PhraseSpecialTerms, string> {
                                                                                                        {PhraseSpecialTerms.DEFAULT, " 1 "},
                                                                                                        {PhraseSpecialTerms.STOPWORD, " 2 "},
                                                                                                        {PhraseSpecialTerms.PUNCTUATION, " 3 "},
                                                                                                        {PhraseSpecialTerms.DTCODE, " 4 "},
                                                                                                        {PhraseSpecialTerms.INCOMPLETION, " 5 "},
                                                                                                        {PhraseSpecialTerms.PROVREF, " 6 "},
                                                                                                        {PhraseSpecialTerms.ATTACHREF, " 7 "},
                                                                                                        {PhraseSpecialTerms.CROSSREF, " 8 "},
                                                                                                        {PhraseSpecialTerms.LAWNAME, " 9 "},
                                                                                                        {PhraseSpecialTerms.CEVARIABLE, " 10 "},
                                                                                                        {PhraseSpecialTerms.PLACEHOLDER, " 11 "}
                                                                                                    }; 

        #region Constructors
        /// <summary>
        /// Public Constructor
        /// </summary>
        public MasterPhraseBuilder()
        {
            // Leaves m_document null and skips InitConfigurableVars. CreateMasterPhrases reads
            // m_document, so it needs an instance made with the document constructor.
            m_paragraphTag = -1;
            m_sentenceTag = -1;
            m_inputFile = null;
            m_phraseFile = null;

            m_encoder = Jargons.Instance.WordEncoder;
        }//Constructor

        /// <summary>
        /// Public constructor
        /// </summary>
        /// <param name="document">Document to analyze</param>
        public MasterPhraseBuilder(Document document)
        {
            // Every code comparison and group lookup in this class goes through this shared
            // encoder.
            m_encoder = Jargons.Instance.WordEncoder;

            m_document = document;
            m_paragraphTag = -1; //no paragraph has been tagged yet
            m_sentenceTag = -1;  //no sentence has been tagged yet
            m_inputFile = null;
            m_phraseFile = null;

            InitConfigurableVars();
        }//Constructor
        #endregion

        #region MasterPhraseBuilder
        /// <summary>
        /// Creates objects of type MasterPhrase using the phrase Engine
        /// </summary>
        /// <returns>True if successful; False otherwise</returns> 
        public bool CreateMasterPhrases()
        {  
            string inputPhraseFileName;
            string outputMasterPhraseFileName;
            string ignoreGroupPhraseFileName;
            string prefixGroupPhraseFileName;
            string suffixGroupPhraseFileName;
            string iniParametersFileName;
            string originalInputPhraseFileName;
            // The file names include m_document.UniqueFileId, so documents sharing the temporary
            // folder write separate files.
            SetMastersFiles(out inputPhraseFileName,
                    out outputMasterPhraseFileName,
                    out ignoreGroupPhraseFileName,
                    out prefixGroupPhraseFileName,
                    out suffixGroupPhraseFileName,
                    out iniParametersFileName,
                    out originalInputPhraseFileName);
            // This pass runs first, before the next pass replaces special terms in the sentences'
            // WordCodes, so this file keeps the unchanged codes. It also includes cover page,
            // skipped and signature provisions. Its result is not checked.
            PrepareInputTextFile(originalInputPhraseFileName, true);
            // The second pass rewrites word codes in place and writes the engine input. The file
            // is written even when the Deal Proof Phrases setting is off; only after that does the
            // method return false.
            if (!PrepareInputTextFile(inputPhraseFileName) || !m_masterPhrases)
                return false;

            PhraseEngineStatus status;
            // Status is read inside the using block, while the engine is still alive, and is
            // examined only after the block disposes the engine.
            using (IPhraseEngine engine = new PhraseEngine.PhraseEngine()) {
                engine.ParametersFile = AnalyzerParameters.Instance.ParametersFile;
                // The engine reads the input file and the three jargon files and writes the master
                // phrase file; m_document.IsLongDocument is passed through unchanged.
                engine.CreateMasterPhrases(inputPhraseFileName,
                    outputMasterPhraseFileName,
                    ignoreGroupPhraseFileName,
                    prefixGroupPhraseFileName,
                    suffixGroupPhraseFileName,
                    m_document.IsLongDocument);
                status = engine.Status;
            }
            // A failed status is only logged. The output file is still loaded, and a missing or
            // unreadable file shows up as a false result from LoadMastersFromFile.
            if (status != PhraseEngineStatus.PHRASE_SUCCESS) {
                Logger.Logger.ErrorFormat("Conforming phrase error. Status: {0}", status.ToString());
            }
         
            return LoadMastersFromFile(outputMasterPhraseFileName);
        }//CreateMasterPhrases

        /// <summary>
        /// Each per-document path is built by plain concatenation of the temporary folder, the
        /// document's unique id and a fixed suffix, so the folder must end with a separator. For
        /// example, folder "tmp/" and id "D1" give "tmp/D1mphrase.txt".
        /// </summary>
        private void SetMastersFiles(out string inputPhraseFile, out string outputMasterPhraseFile, out string ignoreFile, out string prefixFile, out string suffixFile, out string parametersFile, out string originalInputPhraseFile)
        {
            string path = Configuration.Configuration.Instance.TemporaryFilePath;
            string id = m_document.UniqueFileId;
            inputPhraseFile = path + id + @"inphrtxt.txt";
            originalInputPhraseFile = path + id + @"originalinphrtxt.txt";
            outputMasterPhraseFile = path + id + @"mphrase.txt";
            ignoreFile = JargonFiles.IGNORE_GROUP_PHRASE_FILE;
            prefixFile = JargonFiles.PREFIX_PHRASE_FILE;
            suffixFile = JargonFiles.SUFFIX_PHRASE_FILE;
            parametersFile = JargonFiles.INI_PHRASE_FILE;
        }

        /// <summary>
        /// Writes the phrase engine input for one pass. With withoutSpecialWords false, special
        /// terms are first collapsed in the word codes. With it true, no codes change, but cover
        /// page, first child, skipped and signature provisions are also written. Returns false only
        /// when the file cannot be created.
        /// </summary>
        private bool PrepareInputTextFile(string inputPhraseFile, bool withoutSpecialWords = false)
        {
            try {
                // Creates the file, or overwrites it if it exists.
                m_inputFile = new StreamWriter(inputPhraseFile);
            }
            catch (Exception ex) {
                Logger.Logger.ErrorFormat("Error creating phrase file: {0}. Status {1}", inputPhraseFile, ex.Message);
                return false;
            }

            // Starts from the document's subprovision elements. For each instrument it then adds
            // the instrument's provision and the chain of provisions that follow via Next. An
            // exception while collecting ends the collection, keeping what was gathered so far.
            ElementList listProvisions = new ElementList();
            ElementList instList = new ElementList();
            m_document.AddToList(listProvisions, SourceElementType.SUBPROVISION);
            m_document.AddToList(instList, SourceElementType.INSTRUMENT);
            try {
                // Instrument entries whose source type is DOCUMENT are dropped, so the document
                // itself contributes no provision chain.
                instList.RemoveAll(prov => ((StorageSourceElement)prov).SourceElementType == SourceElementType.DOCUMENT);
                foreach (Element element in instList) {
                    if (element.Provision != null && !listProvisions.Contains(element.Provision)) {
                        listProvisions.Add(element.Provision);
                        // The walk stops at a node without a provision, or at a provision already
                        // listed, so a chain that joins one already walked ends there.
                        for (TreeNode currentNode = element.Provision.Next; currentNode != null && currentNode.Provision != null && !listProvisions.Contains(currentNode.Provision); currentNode = currentNode.Next) {
                            listProvisions.Add(currentNode.Provision);
                        }
                    }
                }
            } catch {
                
            }

            // Every eligible provision has its special terms collapsed before any text is written,
            // so all codes are final when the writing loop below runs.
            if (!withoutSpecialWords) {
                foreach (Provision currentProvision in listProvisions) {
                    if (currentProvision.ProvisionType != ProvisionType.SIGNATURE
                        && !currentProvision.IsSubDocumentProvision) {
                        AbstractSpecialTermsForProvision(currentProvision);
                    }
                }
            }
            if (withoutSpecialWords) {

                // Cover page provisions are appended without the duplicate check that the entries
                // after them get.
                listProvisions.AddRange(Document.CoverPageProvisions);
                if (Document.CoverPageInstr != null
                    && Document.CoverPageInstr.Provision != null
                    && !listProvisions.Contains(Document.CoverPageInstr.Provision)) {
                    listProvisions.Add(Document.CoverPageInstr.Provision);
                }
                if (m_document.Children != null 
                    && m_document.Children.Head != null
                    && m_document.Children.Head.Provision != null
                    && !listProvisions.Contains(m_document.Children.Head.Provision)) {
                    listProvisions.Add(m_document.Children.Head.Provision);
                }
                foreach (var provision in Document.SkippedProvisions) {
                    if (!listProvisions.Contains(provision)) {
                        listProvisions.Add(provision);
                    }
                }
            }

            // Operator precedence makes this read as: not embedded, and (not a signature, or this
            // is the unchanged pass), and not a subdocument provision. So signatures are written
            // only in the unchanged pass, while embedded and subdocument provisions are never
            // written.
            foreach (Provision currentProvision in listProvisions) {
                if (!currentProvision.IsEmbedded && (currentProvision.ProvisionType
                    != ProvisionType.SIGNATURE) | withoutSpecialWords
                    && !currentProvision.IsSubDocumentProvision) {
                    CreateInputForProvision(currentProvision);
                }//if !IsSignature
            }//nextProvision

            // Closing here completes the file before the engine reads it.
            m_inputFile.Flush();
            m_inputFile.Close();
            return true;
        }

        /// <summary>
        /// Reads a property by reflection, following a dotted path one segment at a time. For
        /// example, "Source.IsInDefinitionSection" splits at the first dot into "Source" and
        /// "IsInDefinitionSection" and recurses. A null object or null name yields boxed false; a
        /// property that does not exist yields null.
        /// </summary>
        public static object GetPropertyValue(object src, string propName)
        {
            if (src == null) return false;
            if (propName == null) return false;

            if (propName.Contains(".")) {
                var temp = propName.Split(new char[] { '.' }, 2);
                return GetPropertyValue(GetPropertyValue(src, temp[0]), temp[1]);
            } else {
                var prop = src.GetType().GetProperty(propName);
                return prop != null ? prop.GetValue(src, null) : null;
            }
        }

        /// <summary>
        /// Collects a provision's definition and defined-term elements and keeps only those the
        /// definition-section rule allows. It then adds the incompletion, reference, law name and
        /// CE variable elements and collapses each element's words to a special code through
        /// ChangeWordCodes. Always returns true.
        /// </summary>
        private bool AbstractSpecialTermsForProvision(Provision currentProvision)
        {
            MainElementList listElements = new MainElementList();
            currentProvision.AddElementsToList(listElements, SourceElementType.SUBPROVISION, LocationType.DEFINITION, false);
            currentProvision.AddElementsToList(listElements, SourceElementType.SUBPROVISION, LocationType.DEFINED_TERM, false);

            if (listElements.Count > 0) {
                // Iterates over a copy so that elements can be removed from listElements inside
                // the loop.
                foreach (Element element in listElements.ToArray()) {
                    bool isInDefinitionSection = false;
                    if (element.GetType().GetProperty("Source") != null) {
                        // When the element's Source is null, the inner call returns boxed false,
                        // so the cast yields false.
                        isInDefinitionSection = (bool)GetPropertyValue(GetPropertyValue(element, "Source"), "IsInDefinitionSection");
                    }
                    // A defined term is kept when the configuration allows terms outside
                    // definition sections, or when its provision or its source lies in one.
                    bool isInsideDefinitionSection = Configuration.Configuration.Instance.IdentifyDefinedTermsOutsideOfDefinitionSection || element.Provision.IsInDefinitionSection || isInDefinitionSection;
                    if (!isInsideDefinitionSection) {
                        listElements.Remove(element);
                    }
                }
            }

            // Elements added from here on are not subject to the definition-section filter.
            currentProvision.AddElementsToList(listElements, SourceElementType.SUBPROVISION, LocationType.INCOMPLETION, false);
            currentProvision.AddElementsToList(listElements, SourceElementType.SUBPROVISION, LocationType.PROVISION_REF, false);
            currentProvision.AddElementsToList(listElements, SourceElementType.SUBPROVISION, LocationType.ATTACHMENT_REF, false);
            currentProvision.AddElementsToList(listElements, SourceElementType.SUBPROVISION, LocationType.CROSSDOC_REF, false);
            currentProvision.AddElementsToList(listElements, SourceElementType.SUBPROVISION, LocationType.LAW_REF, false);
            currentProvision.AddElementsToList(listElements, SourceElementType.SUBPROVISION, LocationType.CE_VARIABLE, false);
            // Order matters here. ChangeWordCodes skips any element whose words already hold a
            // special code, so where two elements overlap, the one sorted first claims the words.
            listElements.SortByWordCount();
            ChangeWordCodes(currentProvision, listElements);

            return true;
        }

        /// <summary>
        /// Updates word codes for an especifc provision.
        /// </summary>
        /// <param name="list">List of MainElements to update all its word codes</param>
        /// <param name="currentProvision">Provision to update</param>
        public void ChangeWordCodes(Provision currentProvision, MainElementList list)
        {
            // For each element, gathers the sentences from its start to its end sentence offset
            // and rewrites its span, unless a word in the span already carries a special code.
            foreach (MainElement currentElement in list) {
                List<Sentence> sentences = new List<Sentence>();
                Location elementLocation = currentElement.Location;
                Point elementStart = elementLocation.Start;
                Point elementFinish = elementLocation.End;
                // The start point's word offset is one before the element's first word. An element
                // that starts a sentence has start offset -1, the value Point.StartsSentence
                // tests, which gives firstWord 0. Start 2 and end 4 cover words 3 to 4.
                int firstWord = elementStart.OffsetWord + 1;
                int lastWord = elementFinish.OffsetWord;

                for (int i = elementStart.OffsetSentence; i <= elementFinish.OffsetSentence; i++) {
                    // Sentence offsets index into the provision's own Sentences list.
                    Sentence tempSentence = currentProvision.Sentences[i];
                    sentences.Add(tempSentence);
                }

                if (!AlreadyRecognized(sentences, firstWord, lastWord)) {
                    // A location type that GetSpecialTermCode does not handle gets code 0.
                    uint specialCode = (uint)GetSpecialTermCode(elementLocation.Type);
                    UpdateWordCodes(ref sentences, firstWord, lastWord, specialCode);
                }//endif it does not contain special code

            }//nextElement
        }//ChangeWordCode

        /// <summary>
        /// Determines if a group of words are already recognized
        /// </summary>
        /// <param name="sentences">List of sentences to check</param>
        /// <param name="firstWord">index of the initial word to check</param>
        /// <param name="lastWord">Index of the last word to check</param>
        /// <returns>True if the selection has a recognized word</returns>
        private bool AlreadyRecognized(List<Sentence> sentences, int firstWord, int lastWord)
        {
            bool alreadyRecognized = false;
            // The span runs from firstWord to the end of the first sentence, over whole middle
            // sentences, and from 0 to lastWord in the last sentence; with one sentence it is
            // firstWord to lastWord. For example, two sentences with firstWord 7 and lastWord 2
            // check words 7 to the end of the first and words 0 to 2 of the second.
            for (int i = 0; i < sentences.Count; i++) {
                int initialWord = i == 0 ? firstWord : 0;
                int finalWord = i == sentences.Count - 1 ? lastWord : sentences[i].WordCodes.GetUpperBound();
                if (AlreadyRecognized(sentences[i], initialWord, finalWord)) {
                    alreadyRecognized = true;
                    break;
                }
            }
            return alreadyRecognized;
        }//AlreadyRecognized

        /// <summary>
        /// Determines if a group of words are already recognized
        /// </summary>
        /// <param name="sentence">Sentence to check</param>
        /// <param name="firstWord">index of the initial word to check</param>
        /// <param name="lastWord">Index of the last word to check</param>
        /// <returns>True if the selection has a recognized word</returns>
        private bool AlreadyRecognized(Sentence sentence, int firstWord, int lastWord)
        {
            bool alreadyRecognized = false;
            UIntArray wordCodes = sentence.WordCodes;
            for (int index = firstWord; index <= lastWord; index++) {
                // Stops at the first word that the encoder counts as a phrase special word.
                if (AlreadyRecognizedWord((int)wordCodes[index])) {
                    alreadyRecognized = true;
                    break;
                }
            }

            return alreadyRecognized;
        }//AlreadyRecognized

        /// <summary>
        /// Gets the conventional encoded word value for an especific type of element
        /// </summary>
        /// <param name="termType">Location type of an especific element</param>
        /// <returns>The encoded value for the especific element. 
        /// 0 if it is a normal word</returns>
        private int GetSpecialTermCode(LocationType termType)
        {
            // DEFINITION and DEFINED_TERM share DTCode; any other type leaves 0.
            int retValue = 0;
            switch (termType) {
                case LocationType.DEFINED_TERM:
                case LocationType.DEFINITION:
                    retValue = m_encoder.DTCode;
                    break;
                case LocationType.INCOMPLETION:
                    retValue = m_encoder.IncompletionCode;
                    break;
                case LocationType.PROVISION_REF:
                    retValue = m_encoder.ProvReferenceCode;
                    break;
                case LocationType.ATTACHMENT_REF:
                    retValue = m_encoder.AttachmentReferenceCode;
                    break;
                case LocationType.CROSSDOC_REF:
                    retValue = m_encoder.CrossDocReferenceCode;
                    break;
                case LocationType.LAW_REF:
                    retValue = m_encoder.LawNameCode;
                    break;
                case LocationType.CE_VARIABLE:
                    retValue = m_encoder.CEVariableCode;
                    break;
            }
            return retValue;
        }//GetConventionalSpecialTermCode

        /// <summary>
        /// Changes the first word in a group of elements using a 
        /// special term code and replaces rest of the words whith a place holder
        /// </summary>
        /// <param name="sentences">List of sentences to replace word codes</param>
        /// <param name="firstWord">index of the initial word to check</param>
        /// <param name="lastWord">Index of the last word to check</param>
        /// <param name="specialCode">The special code obtained for an element</param>
        /// <returns>True if action was successfull</returns>
        private bool UpdateWordCodes(ref List<Sentence> sentences, int firstWord, int lastWord, uint specialCode)
        {
            //replaces first element with the special code
            sentences[0].WordCodes[firstWord] = specialCode;
            // The first word now holds the special code and the rest of the span becomes
            // placeholders. For a one-word element in one sentence, such as 3..3, firstWord
            // becomes 4 and passes lastWord, so only index 3 changes.
            firstWord++;
            if (firstWord > lastWord)
                return false;

            //replaces other elements of the phrase with a placeholder
            for (int i = 0; i < sentences.Count; i++) {
                // Uses the same per-sentence bounds as AlreadyRecognized. An element over words
                // 3..5 ends with the code at 3 and placeholders at 4 and 5.
                // PrepareInputForSentence leaves placeholders out, so the engine sees the whole
                // element as one token.
                int initialWord = i == 0 ? firstWord : 0;
                int finalWord = i == sentences.Count - 1 ? lastWord : sentences[i].WordCodes.GetUpperBound();
                FillPlaceHolder(sentences[i], initialWord, finalWord);
            }

            return true;
        }//UpdatWordCodes

        /// <summary>
        /// Places a placeholder in all elements in a group from firstword to lastword
        /// </summary>
        /// <param name="sentence">List of Sentences to replace word codes</param>
        /// <param name="firstWord">index of the initial word to check</param>
        /// <param name="lastWord">Index of the last word to check</param>
        private void FillPlaceHolder(Sentence sentence, int firstWord, int lastWord)
        {
            uint placeholderCode = (uint)m_encoder.PlaceHolderCode;
            UIntArray wordCodes = sentence.WordCodes;
            for (int index = firstWord; index <= lastWord; index++) {
                wordCodes[index] = placeholderCode;
            }//nextElement
        }//FillPlaceHolder

        private bool AlreadyRecognizedWord(int wordCode)
        {
            return m_encoder.IsPhraseSpecialWord(wordCode);
        }//AlreadyRecognizedWord

        private bool CreateInputForProvision(Provision currentProvision)
        {
            // Sets the shared tags that PrepareInputForSentence reads. For example, the third
            // sentence of a provision starting at paragraph 12 gets the header "# 12,2".
            Int32 tempParagraphTag = currentProvision.Location.Start.OffsetParagraph;
            m_paragraphTag = tempParagraphTag;

            Int32 sentenceCount = currentProvision.Sentences.Count;
            List<Sentence> listSentences = currentProvision.Sentences;
            for (int index = 0; index < sentenceCount; ++index) {
                m_sentenceTag = index;
                PrepareInputForSentence(listSentences[index]);
            }//nextSentence

            return true;
        }//CreateInputForProvision

        private void PrepareInputForSentence(Sentence sentence)
        {
            UIntArray wordCodes = sentence.WordCodes;
            StringBuilder sentenceInput = new StringBuilder();
            StringBuilder headerSentence = new StringBuilder();
            headerSentence.Append("#");
            headerSentence.Append(' ');
            headerSentence.Append(m_paragraphTag.ToString());
            headerSentence.Append(",");
            headerSentence.Append(m_sentenceTag.ToString());
            sentenceInput.AppendLine(headerSentence.ToString());
            // Writes one line per word except placeholders, as code, then group text, then 0. For
            // example, a plain word with code 57 becomes "57 1 0".
            for (int i = 0; i <= wordCodes.GetUpperBound(); i++) {
                int wordCode = (int)wordCodes[i];
                if (wordCode != m_encoder.PlaceHolderCode) {
                    headerSentence = new StringBuilder();
                    headerSentence.Append(wordCode.ToString());
                    headerSentence.Append(FindGroup(wordCode));
                    headerSentence.Append("0");//It does not matter the value of ini file.
                    sentenceInput.AppendLine(headerSentence.ToString());
                }//endif current word is not a placeholder
            }//next wordIndex

            // Requires m_inputFile to be open, which holds only inside PrepareInputTextFile.
            m_inputFile.Write(sentenceInput.ToString());
        }

        /// <summary>
        /// Checks run in order, so a stop word or punctuation code is grouped as such before any
        /// special code comparison, and a code matching nothing is DEFAULT. Returns the padded text
        /// from WordGroups.
        /// </summary>
        public string FindGroup(int word)
        {
            PhraseSpecialTerms group;
            if (m_encoder.IsStopWord(word))
                group = PhraseSpecialTerms.STOPWORD;
            else if (m_encoder.IsPunctuation(word))
                group = PhraseSpecialTerms.PUNCTUATION;
            else if (word == m_encoder.DTCode)
                group = PhraseSpecialTerms.DTCODE;
            else if (word == m_encoder.IncompletionCode)
                group = PhraseSpecialTerms.INCOMPLETION;
            else if (word == m_encoder.ProvReferenceCode)
                group = PhraseSpecialTerms.PROVREF;
            else if (word == m_encoder.AttachmentReferenceCode)
                group = PhraseSpecialTerms.ATTACHREF;
            else if (word == m_encoder.CrossDocReferenceCode)
                group = PhraseSpecialTerms.CROSSREF;
            else if (word == m_encoder.LawNameCode)
                group = PhraseSpecialTerms.LAWNAME;
            else if (word == m_encoder.PlaceHolderCode)
                group = PhraseSpecialTerms.PLACEHOLDER;
            else if (word == m_encoder.CEVariableCode)
                group = PhraseSpecialTerms.CEVARIABLE;
            else
                group = PhraseSpecialTerms.DEFAULT;
            return WordGroups[group];
        }
        /// <summary>
        /// Loads MasterPhrases out of a file
        /// </summary>
        /// <returns>True if successfull; False otherwise</returns> 
        private bool LoadMastersFromFile(string masterPhrasesFile)
        {
            // Parses the engine output into blocks. Each block starts with a header whose second
            // space-separated token becomes the phrase tag, e.g. "# 15" gives "15", followed by
            // one line per word code. An empty file returns false; a header with fewer than two
            // tokens throws, which is logged, and the method returns false.
            try {
                using (m_phraseFile = new StreamReader(masterPhrasesFile)) {
                    string sentenceHeader = m_phraseFile.ReadLine();
                    if (sentenceHeader == null)
                        return false;

                    MasterPhrase currentPhrase;
                    // SetWordCodes returns true when it stopped at the next header, handing that
                    // header back in sentenceHeader for the next pass. It returns false at end of
                    // file.
                    do {
                        string[] delimiters = {" "};
                        string[] wordCodes = sentenceHeader.Split(delimiters, StringSplitOptions.RemoveEmptyEntries);
                        currentPhrase = new MasterPhrase(wordCodes[1]);
                        // The phrase is added before its codes are read; SetWordCodes removes it
                        // again if it holds only DT codes.
                        m_document.MasterPhrases.Add(currentPhrase);
                    } while (SetWordCodes(ref currentPhrase, ref sentenceHeader));

                    m_phraseFile.Close();
                }
            } catch (Exception ex) {
                Logger.Logger.Error("Error reading file " + masterPhrasesFile + ". Status: " + ex.Message);
                return false;
            }

            // Runs over every phrase in m_document.MasterPhrases, including any that were added
            // before this call.
            foreach (MasterPhrase currentPhrase in m_document.MasterPhrases) {
                currentPhrase.SetElementText();
            }
            
            return true;
        }//LoadMastersFromFile

        /// <summary>
        /// Uses the input file which contains sentences identified by the phrase Engine
        /// to get Master Phrases
        /// </summary>
        /// <param name="currentPhrase">A new Master Phrase object</param>
        /// <param name="phraseLine">Receives the header line of the next phrase</param>
        public bool SetWordCodes(ref MasterPhrase currentPhrase, ref string phraseLine)
        {
            //fill a MasterPhrase
            string phrase;
            // Here eof is true when another header was found and false when the file ran out.
            bool eof = false;
            while ((phrase = m_phraseFile.ReadLine()) != null) {
                if (phrase.StartsWith("#", StringComparison.Ordinal)) {
                    eof = true;
                    phraseLine = phrase; 
                    break;// a next Phrase begins. Return phrase to be used in the next call
                }
                string[] delim = { " " };
                // Only the first token of a line is used as the word code; later tokens and blank
                // lines are ignored.
                string[] parts = phrase.Split(delim, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length != 0) {
                    string wordCode = parts[0];
                    currentPhrase.InsertWordCode(wordCode);
                }
            }
            // A phrase whose codes are all DT codes is taken back out of the document list.
            if (currentPhrase.HasOnlyDTWordCodes(currentPhrase.WordCodes))
                m_document.MasterPhrases.Remove(currentPhrase);
            return eof;
        }//SetWordCodes

        #endregion
        #region InitConfigurableVars

        /// <summary>
        /// Initializes the configuration variables applying proper defaults
        /// and retrieving configured parameter values.
        /// </summary>
        private void InitConfigurableVars()
        {
            m_masterPhrases = AnalyzerParameter.GetValue("Document Analysis:Deal Proof Phrases", true);
        }//InitConfigurableVars
        #endregion
    }//MasterPhrases

    /// <summary>
    /// List of MasterPhrase elements.
    /// </summary>
    public class MasterPhraseList : SourceElementList
    {
        /// <summary>
        /// These typed wrappers hide the base members with new, so they apply only when the list is
        /// reached through a MasterPhraseList reference.
        /// </summary>
        public new MasterPhrase this[Int32 index]
        {
            get { return ItemAs<MasterPhrase>(index); }
        }

        public new MasterPhrase Head
        {
            get { return HeadAs<MasterPhrase>(); }
        }

        public new MasterPhrase Tail
        {
            get { return TailAs<MasterPhrase>(); }
        }

        public new MasterPhrase MoveToNext(ref Int32 position)
        {
            return MoveToNextAs<MasterPhrase>(ref position);
        }

        /// <summary>
        /// Linear search by tag that returns the first match or null. User phrases built by
        /// UserMasterPhraseBuilder have tags such as "U0".
        /// </summary>
        public MasterPhrase FindMasterPhrase(string phraseTag)
        {
            foreach (MasterPhrase tempPhrase in this)
            {
                if (tempPhrase.PhraseTag == phraseTag)
                    return tempPhrase;
            }

            return null;
        }//FindMasterPhrase
    }//MasterPhraseList

}//namespace VALTEBEX.VELROVEX.Analyzer
