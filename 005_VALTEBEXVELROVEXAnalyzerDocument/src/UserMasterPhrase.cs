/*
 * Turns a plain-text phrase into the word codes of a user-supplied master phrase. SetPreWordCodes
 * splits the text at whitespace, punctuation and symbols. Each word, and each punctuation or
 * symbol character, becomes one code: first looked up among SpecialPhraseCodes by exact text,
 * otherwise lowercased and encoded.
 */
#region Directives
using System;
using System.Text;
using VALTEBEX.VELROVEX.Analyzer.Jargon;
#endregion

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
    public class UserMasterPhrase : MasterPhrase
    {
        /// <summary>
        /// Indicates if the MasterPhrase was supplied by the user
        /// </summary>
        public override bool IsUserMaster
        {
            // UserMasterPhraseBuilder relies on this being true to leave user phrases out of its
            // duplicate check.
            get { return true; }
        }

        /// <summary>
        /// Input that comes from a text 
        /// </summary>
        /// <param name="tag">Phrase</param>
        public UserMasterPhrase(string tag)
            : base(tag)
        {

        }

        /// <summary>
        /// Transforma a phrase in a word codes
        /// </summary>
        /// <param name="phrase">Phrase</param>
        public void SetPreWordCodes(string phrase) 
        {
            string currentWord = string.Empty;
            string input = phrase;
            foreach (char c in input) {
                // For example, "Section 5(a)" yields five codes: section, 5, (, a and ).
                // Whitespace only ends a word and adds no code.
                if (char.IsPunctuation(c) || char.IsWhiteSpace(c) || char.IsSymbol(c)) {
                    if (!string.IsNullOrEmpty(currentWord)) {
                        // The special-term check uses the text as written, before lowercasing, so
                        // it must match case exactly.
                        if (IsSpecialTermWord(currentWord))
                            WordCodes.Add(GetSpecialTermCode(currentWord));
                        else {
                            currentWord = currentWord.ToLower();
                            WordCodes.Add((uint)Encoder.Encode(currentWord));
                        }
                    }
                    if (char.IsPunctuation(c) || char.IsSymbol(c)) {
                        currentWord = string.Empty;
                        currentWord += c.ToString();
                        if (IsSpecialTermWord(currentWord))
                            WordCodes.Add(GetSpecialTermCode(currentWord));
                        else {
                            currentWord = currentWord.ToLower();
                            // The section sign gets the fixed code 34 instead of going through the
                            // encoder.
                            if (Convert.ToChar(currentWord) == '§')
                                WordCodes.Add(34);
                            else
                                WordCodes.Add((uint)Encoder.Encode(currentWord));
                        }
                    }
                    currentWord = string.Empty;
                } else
                    currentWord += c.ToString();
            }
            //añade la ultima palabra al final:
            if (!string.IsNullOrEmpty(currentWord)) {
                // The text need not end with a separator; the last word is flushed here.
                if (IsSpecialTermWord(currentWord))
                    WordCodes.Add(GetSpecialTermCode(currentWord));
                else {
                    currentWord = currentWord.ToLower();
                    WordCodes.Add((uint)Encoder.Encode(currentWord));
                }
            }
        }

        private bool IsSpecialTermWord(string currentWord)
        {
            if (!string.IsNullOrEmpty(currentWord)) {
                if (SpecialPhraseCodes.ContainsValue(currentWord)) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Reverse lookup in SpecialPhraseCodes: returns the first key whose text equals the word,
        /// or 0 if none does.
        /// </summary>
        private uint GetSpecialTermCode(string currentWord)
        {
            foreach (int key in SpecialPhraseCodes.Keys) {
                string value = SpecialPhraseCodes[key];
                if (!string.IsNullOrEmpty(currentWord)) {
                    if (value == currentWord)
                        return (uint)key;
                }
            }
            return 0;
        }
    }//UserMasterPhrase
}//namespace
