/*
 * Reads the engine's text inputs. ReadWordGroupAndProcess parses sentence files in which each
 * sentence opens with a # line whose second token is its tag, followed by lines of word code,
 * group and an optional attribute. Each finished sentence goes to a PhraseTrie, or to a Dictionary
 * either as a master phrase or as a sequence to process. ReadTextAndProcess splits each line of a
 * cost file into tokens for EditDistance. The file name is fixed at construction, and the file is
 * opened anew on each read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using VALTEBEX.VELROVEX.Analyzer.Common;
using VALTEBEX.VELROVEX.Analyzer.Jargon;
namespace VALTEBEX.VELROVEX.Analyzer.PhraseEngine
{
    internal sealed class PhraseFile
    {
        private string filename;
        public PhraseFile(string file)
        {
            filename = file;
        }
        /// <summary>
        /// Calls ParseBuffer on each non-empty line until no token is left. Only that line's tokens
        /// then go to ProcessCostFileLine, since words is cleared for every line.
        /// </summary>
        public void ReadTextAndProcess(EditDistance editdist)
        {
            if (!File.Exists(filename))
                throw new PhraseEngineException("A file specified for reading does not exist", PhraseEngineRawStatus.FileNotFound);

            string inBuf = string.Empty;
            LazyLoadList<string> words = new LazyLoadList<string>();
            int length = 0;
            int i = 0;
            bool inLine = true;
            char[] buffer = new char[PhraseEngineConstants.MAXBUFSIZE];
            char[] line = new char[PhraseEngineConstants.MAXLINESIZE];
            using (StreamReader reader = new StreamReader(filename))
            {
                while (!reader.EndOfStream)
                {
                    inBuf = reader.ReadLine();
                    if (!string.IsNullOrEmpty(inBuf))
                    {
                        line = inBuf.ToCharArray();
                        length = line.Length;
                        i = 0;
                        inLine = true;
                        words.Clear();
                        while (inLine)
                        {
                            ParseBuffer(words, length, ref i, ref inLine, buffer, line);
                        }
                        editdist.ProcessCostFileLine(words);
                    }
                }
            }
        }

        /// <summary>
        /// Word lines collect into the parallel words, groups and attrs arrays until the next #
        /// header or the end of the file. They are then handed on with the current tag. Word lines
        /// before any header go out with the initial empty tag.
        /// </summary>
        public void ReadWordGroupAndProcess(PhraseTrie Trie, Dictionary Dict, bool confirmPhrase)
        {
            if (!File.Exists(filename))
                throw new PhraseEngineException("A file specified for reading does not exist", PhraseEngineRawStatus.FileNotFound);
            UIntArray words = new UIntArray();
            UIntArray groups = new UIntArray();
            UIntArray attrs = new UIntArray();
            string inText = string.Empty;
            string tag = string.Empty;
            LazyLoadList<string> tags = new LazyLoadList<string>();
            int sentLen = 0;
            using (StreamReader reader = new StreamReader(filename))
            {
                while (!reader.EndOfStream)
                {
                   inText = reader.ReadLine();
                    if (!string.IsNullOrEmpty(inText))
                    {
                        string[] wordCodes = GetWords(inText);
                        // Any line whose first token starts with # counts as a header, so a first
                        // token such as #abc counts as one too.
                        if (wordCodes.Length != 0 && wordCodes[0][0] == '#')
                        {
                            // sentLen counts word lines since the last header, so a header that
                            // directly follows another sends nothing.
                            if (sentLen > 0)
                            {
                                BuildMasterPhrasesAndProcessSequence(Trie, Dict, tag, words, groups, attrs, confirmPhrase);
                                sentLen = 0;
                            }
                            // remove all before sending to avoid new
                            words.RemoveAll();
                            groups.RemoveAll();
                            attrs.RemoveAll();
                            // Tags must be unique within a file; a repeated tag throws
                            // DuplicateTag.
                            tag = wordCodes[1];
                            
                            if (!tags.Contains(tag))
                            {
                                tags.Add(tag);
                            }
                            else
                            {
                                throw new PhraseEngineException("A tag was specified twice in an input file", PhraseEngineRawStatus.DuplicateTag);
                            }
                        }
                        else
                        {
                            ProcessWordCodesAndFillSequences(words, groups, attrs, wordCodes);
                            sentLen++;
                        }
                    }
                }
                // Sends the last sentence, which has no header after it.
                if (sentLen > 0)
                {
                    BuildMasterPhrasesAndProcessSequence(Trie, Dict, tag, words, groups, attrs, confirmPhrase);
                }
            }
        }
        //---------------------------------------------------
        private void ParseBuffer(LazyLoadList<string> words, int length, ref int index, ref bool inLine, char[] buffer, char[] line)
        {
            // Skips whitespace from index, then copies characters into buffer until whitespace, a
            // NUL char or the line end, leaving index just past the token. A token of no
            // characters means the line is used up, so inLine becomes false.
            int i = 0;
            // skip whitespace
            while (index < length && char.IsWhiteSpace(line[index]))
                index++;
            while (index < length && line[index] != 0 && !char.IsWhiteSpace(line[index]))
            {
                buffer[i] = line[index];
                index++;
                i++;
            }
            buffer[i] = (char)0;

            if (i > 0)
            {
                words.Add(new string(buffer, 0, i));
                // Clearing the copied characters leaves the buffer all zeros for the next token.
                for (int j = 0; j < i; j++)
                    buffer[j] = (char)0;
            }
            else
            {
                inLine = false;
            }
        }
        //----------------------------------------------------
        private void ProcessWordCodesAndFillSequences(UIntArray words, UIntArray groups, UIntArray attrs, string[] wordCodes)
        {
            // The first two tokens, word code and group, must parse as uint. A third token is the
            // attribute, which is 0 when absent, and further tokens are ignored.
            uint wordCode = 0;
            if (!uint.TryParse(wordCodes[0], out wordCode))
                throw new PhraseEngineException("An element (word code, group, or attribute) was not an integer in the file", PhraseEngineRawStatus.ElementNotAnInt);
            uint group = 0;
            if (!uint.TryParse(wordCodes[1], out group))
                throw new PhraseEngineException("An element (word code, group, or attribute) was not an integer in the file", PhraseEngineRawStatus.ElementNotAnInt);
            uint attr = 0;
            if ((wordCodes.Length > 2) && !uint.TryParse(wordCodes[2], out attr))
                throw new PhraseEngineException("An element (word code, group, or attribute) was not an integer in the file", PhraseEngineRawStatus.ElementNotAnInt);

            words.Add(wordCode);
            groups.Add(group);
            attrs.Add(attr);
        }
        //----------------------------------------------------
        private void BuildMasterPhrasesAndProcessSequence(PhraseTrie Trie, Dictionary Dict, string tag, UIntArray words, UIntArray groups, UIntArray attrs, bool confirmPhrase)
        {
            // A trie takes precedence: when one is given, the dictionary is not used. With
            // neither, the sentence is dropped.
            if (Trie != null)
            {
                Trie.AddSeqSuffixes(words, tag, groups, attrs, 0, 0);
                return;
            }
            if (Dict != null)
            {
                //* if it's not acting as a dictionary.  Confirmphrase is for the sentence that's read in
                if (!confirmPhrase)
                {
                    // Master file: the sentence becomes a MasterPhrase whose PhraseTag is the
                    // file's tag.
                    MasterPhrase m = new MasterPhrase(words, groups, tag);
                    Dict.PutMasterPhase(m);
                    return;
                }

                // Input file: the sentence goes to the dictionary's ProcessSequence with its tag.
                Dict.ProcessSequence(words, groups, tag);
            }
        }
        //---------------------------------------------------------
        private string[] GetWords(string theS)
        {
            // Splits on space, tab, LF and CR.
            return GetWords(theS, new char[] { ' ', '\t', '\n', '\r' });
        }
        private string[] GetWords(string theS, char[] theDelims)
        {
            // Drops the empty pieces in two passes, counting first and then copying. Example: "
            // 12\t3 " gives ["12", "3"].
            string[] wordArray1 = theS.Split(theDelims);
            int count = 0;
            //remove empty words from string.split
            foreach (string str in wordArray1)
            {
                if (str.Length > 0)
                    count++;
            }
            if (count == 0)
                return new string[] { };
            string[] wordArray2 = new string[count];
            count = 0;
            foreach (string str in wordArray1)
            {
                if (str.Length > 0)
                    wordArray2[count++] = str;
            }
            return wordArray2;
        }
    }
}
