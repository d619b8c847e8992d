using System.Security;
using System.Collections.Generic;
using System.Text;
using VALTEBEX.VELROVEX.Analyzer.Jargon;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
	/// <summary>
	/// Class        : Sentence
	/// Description  : Document contains the document data. Sentence object 
	///                contains data of one sentence. Each provision contains
	///                one or more sentences.
	/// </summary>
	public class Sentence
	{
		private WordEncoder m_wordEncoder;

		// array of character position in the sgm xml file
		private List<long> m_lCharPosArrayHtml;

		private bool m_bEndsWithLineBreak;

		/// <summary>
		/// Breaks a sentence apart at the CE marker -- doesn't delete CE marker, just marks it
		/// so subsequent code can consider CE marker as a sentence bondary for obligation finding.
		/// </summary>
		private bool m_bBreakSentenceForCE = false;

		public int WordCount
		{
			get { return m_wordCodes.Count; }
		}

		public UIntArray WordCodes
		{
			get { return m_wordCodes; }
		}

		public UIntArray OriginalWordCodes
		{
			get { return m_originalWordCodes; }
		}

		public UIntArray CharPositions
		{
			get { return m_charPosArray; }
		}

		public UIntArray LineBreaks
		{
			get { return m_lineBreakArray; }
		}

		public bool EndsWithLineBreak
		{
			get { return m_bEndsWithLineBreak; }
			set { m_bEndsWithLineBreak = value; }
		}

		public bool BreakSentenceForCE
		{
			get { return m_bBreakSentenceForCE; }
			set { m_bBreakSentenceForCE = value; }
		}


		public Sentence()
			: this(null)
		{
		}
		/// <summary>
		/// Stemmed words representing the sentence. Sentence contains string as an array of special numbers.
		/// </summary>
		private UIntArray m_wordCodes = new UIntArray();
		private UIntArray m_originalWordCodes = new UIntArray();
		private UIntArray m_charPosArray = new UIntArray();
		private UIntArray m_lineBreakArray = new UIntArray();
		public Sentence(WordEncoder aWordEncoder)
		{
			this.m_wordEncoder = aWordEncoder;
			m_lCharPosArrayHtml = new List<long>();
		}

		//
		//  methods  ---
		//
		public override string ToString()
		{
			WordEncoder aWordEncoder = Jargons.Instance.WordEncoder;

			StringBuilder buffer = new StringBuilder();
			// add word by word
			int pos0 = 32767;
			int pos1 = 0;
			int lackSpaces = 0;   // number of spaces lack in the sentence
			int prevStrLen = 0;
			for (int i = 0; i < WordCount; i++)
			{

				// the number of spaces needed to be inserted
				pos1 = pos0;
				pos0 = (int)CharPositions[i];

				// Gap is this word's start minus the previous start minus the previous word's
				// length; e.g. starts 10 and 16 with a 4-letter word give 2 spaces.
				lackSpaces = pos0 - pos1 - prevStrLen;

				// insert spaces before the present word if lackSpaces > 0

				if (lackSpaces > 0)
				{
					string strSpaces = new string(' ', lackSpaces);
					buffer.Append(strSpaces);
				}

				// insert the word itself
				string strWord = aWordEncoder.Decode((int)OriginalWordCodes[i]);
				buffer.Append(strWord);
				prevStrLen = strWord.Length;
			}
			return buffer.ToString();
		}

		/// <summary>
		/// Function: toXml
		/// Description: Return Xml representation of this sentence
		/// </summary>
		/// <returns>xml representation of the sentence</returns>
		public virtual string ToXml()
		{
			StringBuilder buffer = new StringBuilder();
			buffer.Append("<sentence ");
			buffer.Append(" words=\"" + WordCount + "\"");
			buffer.Append(">");
			buffer.Append(SecurityElement.Escape(this.GetString()));
			buffer.Append("</sentence>");
			return buffer.ToString();
		}

		/// <summary>
		/// Adds a word.
		/// </summary>
		public void AddWord(uint nOrigCode, uint nCode, uint nCharPos)
		{
			m_originalWordCodes.Add(nOrigCode);
			m_wordCodes.Add(nCode);
			m_charPosArray.Add(nCharPos);
		}

		/// <summary>
		/// Adds a word and the position in the whole file
		/// </summary>
		public void AddWord(uint nOrigCode, uint nCode, uint nCharPos, long lCharPosHtml)
		{
			AddWord(nOrigCode, nCode, nCharPos);
			m_lCharPosArrayHtml.Add(lCharPosHtml);
		}


		/// <summary>
		/// Function: getWordCount
		/// Description: Returns the number of words in this sentence.
		/// </summary>
		/// <returns>the number of words in the sentence</returns>
		public int GetWordCount()
		{
			return m_wordCodes.Count;
		}

		/// <summary>
		/// Function: Return true if every word of a sentence is punctuation
		/// </summary>
		public bool IsAllPunctuation()
		{
			WordEncoder aWordEncoder = Jargons.Instance.WordEncoder;

			bool bResult = false;
			if (m_wordCodes.Count > 0)
			{
				bResult = true;
				// Non-short-circuit & is used, but both sides are bool, so the loop still stops
				// once a non-punctuation word is found. An empty sentence returns false.
				for (int i = 0; i < m_wordCodes.Count & bResult; i++)
				{
					if (!aWordEncoder.IsPunctuation((int)m_wordCodes[i]))
					{
						bResult = false;
					}
				}
			}
			return bResult;
		}

		/// <summary>
		/// Function: GetContentBearingWordCount - this function returns the number of 
		/// words in the sentence containing content bearing words only - it won't
		/// count a number or punctuation as a word.
		/// modified for provision words as well.
		/// </summary>
		/// <returns>number of words in the sentence that are not punctuation</returns>
		public int GetContentBearingWordCount()
		{
			int iArrayCount = 0;
			WordEncoder aWordEncoder = Jargons.Instance.WordEncoder;

			for (int i = 0; i < m_wordCodes.Count; i++)
			{
				if (aWordEncoder.IsContentBearingWord((int)m_wordCodes[i]))
				{
					iArrayCount++;
				}
			}
			return iArrayCount;
		}


		/// <summary>
		/// GetContentBearingWordCountFrom
		/// </summary>
		/// <param name="nStartWord"></param>
		/// <returns></returns>
		public int GetContentBearingWordCountFrom(int nStartWord)
		{
			int iArrayCount = 0;
			WordEncoder aWordEncoder = Jargons.Instance.WordEncoder;

			for (int i = nStartWord; i < m_wordCodes.Count; i++)
			{
				if (aWordEncoder.IsContentBearingWord((int)m_wordCodes[i]))
				{
					iArrayCount++;
				}
			}
			return iArrayCount;
		}

		/// <summary>
		/// GetContentBearingWordCountTo
		/// </summary>
		/// <param name="nEndWord"></param>
		/// <returns></returns>
		public int GetContentBearingWordCountTo(int nEndWord)
		{
			int iArrayCount = 0;
			WordEncoder aWordEncoder = Jargons.Instance.WordEncoder;

			// nEndWord is inclusive and not range-checked; it must be below WordCount.
			for (int i = 0; i <= nEndWord; i++)
			{
				if (aWordEncoder.IsContentBearingWord((int)m_wordCodes[i]))
				{
					iArrayCount++;
				}
			}
			return iArrayCount;
		}



		/// <summary>
		/// GetCharCount - returns the number of characters from the end of the 
		/// first word to the end of the second word - may be useful != GetSpacesCount
		/// </summary>
		/// <param name="nFirstWord"></param>
		/// <param name="nSecondWord"></param>
		/// <returns></returns>
		public int GetCharCount(int nFirstWord, int nSecondWord)
		{
			return (int)(m_charPosArray[nSecondWord] - m_charPosArray[nFirstWord]);
		}

		/// <summary>
		/// GetSpacesCount 
		/// 
		/// Returns the number of space characters between word at nFirstWord 
		/// and the word at nSecondWord.
		/// 
		/// Doesn't count returns or tabs, only spaces,
		/// </summary>
		/// <param name="nFirstWord"></param>
		/// <param name="nSecondWord"></param>
		/// <returns></returns>
		public int GetSpacesCount(int nFirstWord, int nSecondWord)
		{
			int nLengthFirstWord = (m_wordEncoder ?? Jargons.Instance.WordEncoder).Decode((int)m_originalWordCodes[nFirstWord]).Length;
			// Subtracts the first word's decoded length from the gap between start positions; e.g.
			// starts 5 and 12 with a 3-letter word give 4.
			return (int)(m_charPosArray[nSecondWord] - m_charPosArray[nFirstWord]) - nLengthFirstWord;
		}

		/// <summary>
		/// Function: IsInTableOfContents
		/// Return: if the sentence contains Table Of Contents.
		/// 
		/// Algorithm: it counts the number of consecutive occurance of dots.
		///            it returns true if the following three conditions are true:
		///			   1. maximum consecutive occurance of dots > nMinDots
		///            2. it contains a number in a sentence
		///            3. the sentence doesn't contain other words
		/// </summary>
		public bool IsInTableOfContents(uint nDot, int nMinPeriods)
		{
			int iLocalCount = 0;            // number of consecutive dots appeared
			int iMaxCount = 0;              // maximum consecutive occurance rate of dots
			bool bAlphaSentence = false;
			WordEncoder aWordEncoder = Jargons.Instance.WordEncoder;
			foreach (uint nCode in this.WordCodes)
			{
				if (!bAlphaSentence && aWordEncoder.IsContentBearingWord((int)nCode))
				{
					bAlphaSentence = true;
				}
				if (nCode != nDot)
				{
					if (iMaxCount <= iLocalCount)
					{
						iMaxCount = iLocalCount;
					}
					iLocalCount = 0;
				}
				else
				{
					iLocalCount++;
				}
			}
			if (iMaxCount > nMinPeriods)
			{
				return true;
			}
			// Catches a dot run that ends the sentence, which the loop never folds into iMaxCount,
			// but only when the sentence has content-bearing words.
			if (bAlphaSentence && iLocalCount > nMinPeriods)
			{
				return true;
			}
			return (iMaxCount > nMinPeriods);
		}

		/// <summary>
		/// Function: GetString(nStart, nEnd)
		/// Returns String between two points
		/// </summary>
		public string GetString(int nStart, int nEnd)
		{
			StringBuilder buffer = new StringBuilder();
			buffer.Append(string.Empty);
			// A negative nEnd means through the last word; every word, including the last, is
			// followed by a space.
			for (int i = nStart; (i <= nEnd || nEnd < 0) && i <= m_originalWordCodes.GetUpperBound(); i++)
			{
				buffer.Append((m_wordEncoder ?? Jargons.Instance.WordEncoder).Decode((int)m_originalWordCodes[i]));
				buffer.Append(" ");
			}
			return buffer.ToString();
		}

		public string GetString(int nStart)
		{
			return GetString(nStart, -1);
		}

		public string GetString()
		{
			return GetString(0, -1);
		}

		public string GetStemmedString(int nStart, int nEnd)
		{
			StringBuilder buffer = new StringBuilder();
			buffer.Append(string.Empty);
			for (int i = nStart; (i <= nEnd || nEnd < 0) && i <= m_wordCodes.GetUpperBound(); i++)
			{
				buffer.Append((m_wordEncoder ?? Jargons.Instance.WordEncoder).Decode((int)m_wordCodes[i]));
				buffer.Append(" ");
			}
			return buffer.ToString();
		}

		public string GetStemmedString(int nStart)
		{
			return GetStemmedString(nStart, -1);
		}

		public string GetStemmedString()
		{
			return GetStemmedString(0, -1);
		}
	}

}
