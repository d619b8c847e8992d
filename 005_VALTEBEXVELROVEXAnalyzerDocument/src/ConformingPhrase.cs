using System;

using VALTEBEX.VELROVEX.Analyzer.Configuration;
using VALTEBEX.VELROVEX.Analyzer.Jargon;
using VALTEBEX.VELROVEX.Analyzer.Logger;


namespace VALTEBEX.VELROVEX.Analyzer.Document
{
	/// <summary>
	/// This class holds a conforming phrase
	/// </summary>
	public class ConformingPhrase : CrossReference
	{
		/////////////////////////////////////
		// Instance Members

		///<summary>The conforming phrase tag.</summary>
		private string m_phraseTag;

		///<summary>The paragraph index (0-based).</summary>
		private int m_paragraph;

		///<summary>The sentence index (0-based).</summary>
		private int m_sentence;

		///<summary>The offset.</summary>
		private int m_rawOffset;

		///<summary>The raw length.</summary>
		private int m_rawLength;

		///<summary>The raw edit distance cost.</summary>
		private int m_cost;

		/// <summary>
		/// The minimum edit distance at which conforming phrases become non-conforming.
		/// </summary>
		private int m_minNonConformingCost = 2;


		/////////////////////////////////////
		// Construction/Finalization


		/// <summary>Default constructor</summary>
		public ConformingPhrase()
		{
		}


		/// <summary>Overloaded constructor.</summary>
		/// <param name="provision">The provision object being constructed.</param>
		/// <param name="phraseTag">The phrase tag of the match.</param>
		/// <param name="paragraph">The index of the paragraph containing the matched phrase.</param>
		/// <param name="sentence">The index of the sentence containing the matched phrase.</param>
		/// <param name="offset">The index of the first word of the matched phrase in the sentence.</param>
		/// <param name="length">The number of words in the matched phrase.</param>
		/// <param name="cost">The edit distance cost of the match.</param>
		public ConformingPhrase(Provision provision, string phraseTag, int paragraph,
			int sentence, int offset, int length, int cost)
		{
			// The cost threshold must be loaded before any location type is set from it.
			InitConfigurableVars();
			SetConformingLocationType(ref m_Location);

			// Set the phrase data.
			m_phraseTag = phraseTag;
			m_paragraph = paragraph;
			m_sentence = sentence;
			m_rawOffset = offset;
			m_rawLength = length;
			m_cost = cost;

			// Attach this match to the provision object.
			AttachToProvision(provision);
		}


		/////////////////////////////////////
		// Functionality: Public

		/// <summary>
		/// Sets the master phrase object this match object refers to.
		/// </summary>
		/// <param name="phraseParent">The parent master phrase object.</param>
		public void SetMasterPhrase(MasterPhrase phraseParent)
		{
			AttachToSource(phraseParent);
		}


		/// <summary>
		/// calculate the lcoation on this class
		/// </summary>
		/// <remarks>
		/// this function disregards any embedded level conditions
		/// </remarks>
		/// <returns>true if sucessful, otherwise false</returns>
		public bool CalculateLocation(bool isUserMasterPhrase)
		{
			// Get the reference to the sentence the master phrase is in.
			Sentence s = Provision.Sentences[m_sentence];

			// Get the sentence word data.
			WordEncoder enc = Provision.Encoder;
			UIntArray wordCodes = (true == isUserMasterPhrase) ? s.OriginalWordCodes :
				s.WordCodes;
			int arraySize = wordCodes.GetSize();

			// An offset equal to the array size is allowed through; the loops below then stop at
			// the array end.
			if (arraySize < m_rawOffset) return false;

			int eCode = enc.PlaceHolderCode;

				// Start matching phrases.
				int rawOffsetIndex = 0;
				int k = 0;
				// Placeholder codes are not counted toward the word offset or length. For example,
				// with codes [w, P, w, w], offset 1 and length 2, k stops at 2 for the start and 3
				// for the end.
				while ((rawOffsetIndex < m_rawOffset) && (k < arraySize))
				{
					uint a = wordCodes[k];
					if (eCode != a)
					{
						rawOffsetIndex++;
					}
					k++;
				}

				//step over punctuation
				while (k < arraySize)
				{
					uint a = wordCodes[k];
					if (eCode == a)
					{
						k++;
					}
					else
					{
						break;
					}
				}
				Point pStart = new Point();
				this.Provision.SetLocationPoint(pStart, 
					m_sentence, k-1, m_paragraph, true);

				// Step over the rest of the phrase.
				int expandLength = rawOffsetIndex + m_rawLength;
				while ((rawOffsetIndex < expandLength) && (k < arraySize))
				{
					uint a = wordCodes[k];
					if (eCode != a)
					{
						rawOffsetIndex++;
					}
					k++;
				}

				//step over punctuation
				while (k < arraySize)
				{
					uint a = wordCodes[k];
					if (eCode == a)
					{
						k++;
					}
					else
					{
						break;
					}
				}
				// Moves k back from one past the end onto the last code, unless the array was
				// empty.
				if (k > 0) k--;
				Point pEnd = new Point();
				this.Provision.SetLocationPoint(pEnd, 
					m_sentence, k, m_paragraph, true);
				Location l = new Location(pStart, pEnd);
				SetConformingLocationType(ref l);
				if (true == isUserMasterPhrase)
				{
					// A user master phrase is marked CUSTOM_FLAGS, replacing the conforming or
					// non-conforming type.
					l.Type = LocationType.CUSTOM_FLAGS;
				}

				this.Location = l;
		
			return true;
		}


		/////////////////////////////////////
		// Functionality: Protected

		/// <summary>
		/// Gets the provision cross references object from the provision.
		/// </summary>
		/// <param name="provision">The parent provision.</param>
		/// <returns>The cross reference list object.</returns>
		protected override CrossReferenceList GetProvCrossRefList(Provision provision)
		{
			return provision.ConformingPhrases;
		}

		/// <summary>
		/// Loads the settings used by the phrase engine.
		/// </summary>
		private void InitConfigurableVars()
		{
			// Get the minimum non-conforming match cost.
			m_minNonConformingCost = AnalyzerParameter.GetValue(@"Phrase Builder:NonConform Min Cost", 2);
		}

		/// <summary>
		/// Sets the conform-ability ConformingLocationType based on the cost.
		/// </summary>
		/// <param name="conformLocation">The conforming location object to modify.</param>
		private void SetConformingLocationType(ref Location conformLocation)
		{
			// The boundary is exclusive. With the default minimum of 2, costs 0 and 1 are
			// conforming and a cost of 2 or more is non-conforming.
			if (m_cost < m_minNonConformingCost)
			{
				conformLocation.Type = LocationType.CONFORMING_PHRASE;
			}
			else
			{
				conformLocation.Type = LocationType.NON_CONFORMING_PHRASE;
			}
		}

	}
}
