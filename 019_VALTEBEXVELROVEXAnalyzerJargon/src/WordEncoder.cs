/*
 * Gives words integer codes through an Encoder and keeps each code's word classes as a bit mask in
 * that code's data. The constructor first encodes eight marker words and stores their codes.
 * Preload then reads each class list and ORs that list's bit, plus any classes named on the line,
 * into the data of each word. The Is... tests read the bits through GetFlags, which gives 0 for a
 * code outside 1..LookupCount-1, so such a code has no class. Shape tests such as IsNumber decode
 * the code and check its characters.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using VALTEBEX.VELROVEX.Analyzer.Common;

namespace VALTEBEX.VELROVEX.Analyzer.Jargon
{
    /// <summary>
    /// The analyzer's word encoder: words to codes through Encdr, and the word classes of each code,
    /// kept as EWordType flags in the code's data. The classes come from the word lists of
    /// JargonFiles (Preload); the special codes stand for elements replaced in phrases.
    /// </summary>
    public class WordEncoder
    {
        /// <summary>
        /// Each value is one bit, so a word can belong to several classes, and a combined mask can
        /// be tested for any of them.
        /// </summary>
        [Flags]
        public enum EWordType
        {
            Stopword = 1, Punctuation = 1 << 1, SubTitlePunc = 1 << 2, SentEnd = 1 << 3, DatePunc = 1 << 4,
            RecitalsPunc = 1 << 5, PostNumerationPunct = 1 << 6, StemmablePunctuation = 1 << 7,
            BeforeDocBuildPunc = 1 << 8, ContinueDocBuildPunc = 1 << 9, AvoidInstrumTitlePunc = 1 << 10,
            AvoidHeaderTitlePunc = 1 << 11, AvoidNumPunc = 1 << 12, AvoidNumWithSpacePunc = 1 << 13,
            SpecialBeginChar = 1 << 14, SpecialMidChar = 1 << 15, SpecialEndChar = 1 << 16, PhraseSpecialWord = 1 << 17
        }

        /// <summary>
        /// Replacing the encoder after construction leaves the marker code properties holding codes
        /// given by the earlier encoder.
        /// </summary>
        public Encoder Encdr { get; set; }

        public int DTCode { get; }
        public int PlaceHolderCode { get; }
        public int IncompletionCode { get; }
        public int ProvReferenceCode { get; }
        public int AttachmentReferenceCode { get; }
        public int CrossDocReferenceCode { get; }
        public int LawNameCode { get; }
        public int CEVariableCode { get; }

        public WordEncoder()
        {
            // The encoder must exist before the marker words are encoded below.
            Encdr = new Encoder();
            // Words the parser never makes ("#" is a word of its own), so the codes stay apart.
            DTCode = Encode("#DT#");
            PlaceHolderCode = Encode("#PH#");
            IncompletionCode = Encode("#INC#");
            ProvReferenceCode = Encode("#PREF#");
            AttachmentReferenceCode = Encode("#AREF#");
            CrossDocReferenceCode = Encode("#XDOC#");
            LawNameCode = Encode("#LAW#");
            CEVariableCode = Encode("#CEV#");
        }

        public int Encode(string aWord) { return Encdr.Encode(aWord); }
        public string Decode(int aCode) { return Encdr.Decode(aCode); }
        public int GetCode(string aWord) { return Encdr.GetCode(aWord); }

        /// <summary>
        /// Reads the word lists in the jargon directory: one word a line, each file one class; a
        /// line of punc.txt may name further classes after the mark (". SentEnd DatePunc").
        /// A list that is not there adds nothing.
        /// </summary>
        public void Preload()
        {
            // Each list only ORs bits in, so the order of these calls does not change the result,
            // and a word found in several lists gets every bit.
            Mark(JargonFiles.ENCODER_STOPWORD_FILENAME, EWordType.Stopword);
            Mark(JargonFiles.ENCODER_PUNCTUATION_FILENAME, EWordType.Punctuation);
            Mark(JargonFiles.ENCODER_SUBTITLEPUNC_FILENAME, EWordType.SubTitlePunc);
            Mark(JargonFiles.SPECIAL_BEGIN_CHARS_FILENAME, EWordType.SpecialBeginChar);
            Mark(JargonFiles.SPECIAL_MIDDLE_CHARS_FILENAME, EWordType.SpecialMidChar);
            Mark(JargonFiles.SPECIAL_END_CHARS_FILENAME, EWordType.SpecialEndChar);
            Mark(JargonFiles.ENCODER_SPECIAL_FILENAME, EWordType.PhraseSpecialWord);
        }

        /// <summary>
        /// A missing file, or one the reader fails to read, adds nothing, and the reader's message
        /// is dropped. Names ending in ".enc" go through the encrypted reader, all others through
        /// the plain one.
        /// </summary>
        private void Mark(string fileName, EWordType type)
        {
            if (!File.Exists(fileName)) return;
            List<string> lines;
            string message;
            if (!(fileName.EndsWith(".enc", StringComparison.OrdinalIgnoreCase)
                    ? FileHelper.ReadEncryptedFileLines(fileName, out lines, out message)
                    : FileHelper.ReadFileLines(fileName, false, out lines, out message)))
                return;
            foreach (string line in lines)
            {
                // The first token is the word and any further tokens are class names; blank lines
                // are skipped.
                string[] parts = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length == 0)
                    continue;
                // The list's own class is always set, even when the line names further classes.
                int flags = (int)type;
                foreach (string name in parts.Skip(1))
                    flags |= (int)(EWordType)Enum.Parse(typeof(EWordType), name, true);
                int code = Encode(parts[0]);
                // ORs into the existing data, so classes set by earlier lists stay.
                Encdr.SetData(code, Encdr.GetData(code) | flags);
            }
        }

        private int GetFlags(int code)
        {
            // Code 0 and codes at or above LookupCount give no flags instead of reaching GetData.
            return code > 0 && code < Encdr.LookupCount ? Encdr.GetData(code) : 0;
        }

        /// <summary>
        /// True when any bit of type is set, so a combined mask works as an "any of".
        /// </summary>
        public bool IsWordType(int code, EWordType type) { return (GetFlags(code) & (int)type) != 0; }

        public bool IsStopWord(int code) { return IsWordType(code, EWordType.Stopword); }
        public bool IsStopWord(string word) { return IsStopWord(GetCode(word)); }
        public bool IsPunctuation(int code) { return IsWordType(code, EWordType.Punctuation); }
        public bool IsSubTitlePunc(int code) { return IsWordType(code, EWordType.SubTitlePunc); }
        public bool IsSentEnd(int code) { return IsWordType(code, EWordType.SentEnd); }
        public bool IsDatePunc(int code) { return IsWordType(code, EWordType.DatePunc); }
        public bool IsRecitalsPunc(int code) { return IsWordType(code, EWordType.RecitalsPunc); }
        public bool IsPostNumerationPunct(int code) { return IsWordType(code, EWordType.PostNumerationPunct); }
        public bool IsStemmablePunctuation(int code) { return IsWordType(code, EWordType.StemmablePunctuation); }
        public bool IsBeforeDocBuildPunc(int code) { return IsWordType(code, EWordType.BeforeDocBuildPunc); }
        public bool IsContinueDocBuildPunc(int code) { return IsWordType(code, EWordType.ContinueDocBuildPunc); }
        public bool IsAvoidInstrumTitlePunc(int code) { return IsWordType(code, EWordType.AvoidInstrumTitlePunc); }
        public bool IsAvoidHeaderTitlePunc(int code) { return IsWordType(code, EWordType.AvoidHeaderTitlePunc); }
        public bool IsAvoidNumPunc(int code) { return IsWordType(code, EWordType.AvoidNumPunc); }
        public bool IsAvoidNumWithSpacePunc(int code) { return IsWordType(code, EWordType.AvoidNumWithSpacePunc); }
        public bool IsSpecialBeginChar(int code) { return IsWordType(code, EWordType.SpecialBeginChar); }
        public bool IsSpecialMidChar(int code) { return IsWordType(code, EWordType.SpecialMidChar); }
        public bool IsSpecialEndChar(int code) { return IsWordType(code, EWordType.SpecialEndChar); }
        /// <summary>
        /// True if the code has any of the three special-character bits.
        /// </summary>
        public bool IsSpecialChar(int code) { return IsWordType(code, EWordType.SpecialBeginChar | EWordType.SpecialMidChar | EWordType.SpecialEndChar); }

        /// <summary>The special codes and the words of special.enc.</summary>
        public bool IsPhraseSpecialWord(int code)
        {
            // The marker codes count by value, without needing the flag bit; words from the
            // special list count through the PhraseSpecialWord bit that Mark sets.
            return code == DTCode || code == PlaceHolderCode || code == IncompletionCode || code == ProvReferenceCode
                || code == AttachmentReferenceCode || code == CrossDocReferenceCode || code == LawNameCode
                || code == CEVariableCode || IsWordType(code, EWordType.PhraseSpecialWord);
        }

        /// <summary>
        /// An out-of-range code gives "", so every shape test below returns false for it.
        /// </summary>
        private string Text(int code) { return code > 0 && code < Encdr.LookupCount ? Decode(code) : string.Empty; }

        /// <summary>Digits with "," or "." between them, as "12" or "1,000.50".</summary>
        public bool IsNumber(int code)
        {
            string s = Text(code);
            // Only the two ends and the character set are checked: "1,000.50" passes, "1." and
            // ",5" fail at an end, and "1,,2" passes.
            return s.Length > 0 && char.IsDigit(s[0]) && char.IsDigit(s[s.Length - 1]) && s.All(c => char.IsDigit(c) || c == ',' || c == '.');
        }

        public bool IsFirstCharacterNumeric(int code)
        {
            string s = Text(code);
            return s.Length > 0 && char.IsDigit(s[0]);
        }

        /// <summary>A repeated lower-case letter, as "aa".</summary>
        public bool IsDoubAlNonCap(int code)
        {
            string s = Text(code);
            // "aa" passes; "Aa" is MIXED and "AA" is UPPER, so both fail.
            return StringUtil.IsDoubleAlpha(s) && StringUtil.GetCase(s) == StrCase.LOWER;
        }

        /// <summary>A word with a letter that is no stop word, special code or punctuation.</summary>
        public bool IsContentBearingWord(int code)
        {
            // Needs at least one letter, so "123" fails, and the marker codes are excluded through
            // IsPhraseSpecialWord.
            return !IsStopWord(code) && !IsPunctuation(code) && !IsPhraseSpecialWord(code) && Text(code).Any(char.IsLetter);
        }

        public override string ToString() { return Encdr.ToString(); }
    }
}
