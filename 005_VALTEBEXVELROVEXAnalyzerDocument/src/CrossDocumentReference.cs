using System;

using VALTEBEX.VELROVEX.Analyzer.Configuration;
using VALTEBEX.VELROVEX.Analyzer.Jargon;
using VALTEBEX.VELROVEX.Analyzer.Common;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
	public class CrossDocumentReference: SectionReference
	{
        #region Properties

        /// <summary>
		/// NumberReferred is incremented each time a cross-reference is made. It is used in creating Task labels.
		/// </summary>
		public int NumberReferred
		{
			// Starts at 0 after Init and is raised only by IncrementNumberReferred.
			get { return m_nNumberReferred; }
			set { m_nNumberReferred = value; }
		}

        public bool IsInner
        {
            get { return m_bIsInner; }
            set { m_bIsInner = value; }
        }

        #endregion


        #region Type properties
        public override SectionReferenceType Type
		{
			get { return SectionReferenceType.XDoc; }
		}

		public override bool IsCrossDocument
		{
			get { return true; }
		}

		public override bool IsAttachmentReference
		{
			get { return false; }
		}

		public override bool IsExternalReference
		{
            // A reference is external exactly when it is not inner. Derived types may override
            // this.
            get { return !(IsInner); }
		}

		/// <summary>
		/// This is a virtual function used for icase-dependnet processing of portions of a Document.
        /// This one refers to attachments and exhibits.
		/// </summary>
		public override CrossDocumentReference DocumentReference
		{
			get { return this; }
		}
        #endregion

		#region ReferencedFile property

		/// <summary>
		/// If this reference is to the current instrument itself, ReferencedFile will be set to file containing this reference.
		/// Otherwise, this will be the file containing the version of the referenced instrument that is best matched to the source
		/// location (within EffectiveDate range and heriarchical scope).
		/// If there was no matching instrument, the AlienFile property will be set rather than this and the instrument will be
		/// considered not found. The same is true if there was a reference to a sub-heriarchical instrument.
		/// </summary>
		public override CrossReferencedFile ReferencedFile
		{
			get { return m_referencedFile; }
			set { m_referencedFile = value; }
		}

		public override Location Location
		{
			get { return base.Location; }
			// After base.Location is replaced, the type is forced back to CROSSDOC_REF, so any
			// type carried by the assigned location is discarded.
			set
			{
				base.Location = value;
				Location.Type = LocationType.CROSSDOC_REF;
			}
		}
		#endregion


		// ――――――――――――――――――――――――――――――操作
		public CrossDocumentReference(UInt32 aWordCode, UInt32 aStemWordCode) : base(aWordCode, aStemWordCode) {}

		public CrossDocumentReference(MainElement element) : this(element, false)
		{ 
		}

		public CrossDocumentReference(MainElement element, bool bIsInner)
		{
			CopyFrom(element, false);
			Init(bIsInner);
		}

		/// <summary>
		/// Builds the reference from raw text. Each word is encoded twice: once as written, giving
		/// the original codes, and once lower-cased, giving the stemmed codes. Both arrays stay
		/// index-aligned with the word list.
		/// </summary>
		public CrossDocumentReference(string sText)
		{
            Init(false);
			WordEncoder wordEncoder = Provision.Encoder; 
			StringList stringList = new StringList(sText);
			UIntArray wordCodeArray = new UIntArray();
			UIntArray originalWordCodeArray = new UIntArray();
			int wordCode, nStrings, i;
			string word;

			nStrings = stringList.Count;
			for (i = 0; i < nStrings; i++)
			{
				word = stringList[i];

				// save the original codes
				wordCode = wordEncoder.Encode(word);
				originalWordCodeArray.Add((uint) wordCode);

				// store the stemmed codes
				word = word.ToLower();
				wordCode = wordEncoder.Encode(word);
				wordCodeArray.Add((uint)wordCode);
			}

			SetWordCodeArray(wordCodeArray);
			SetOrigWordCodeArray(originalWordCodeArray);
		}

		/// <summary>
		/// Returns the value after incrementing, so the first call returns 1.
		/// </summary>
		public int IncrementNumberReferred()
		{
			++m_nNumberReferred;
			return m_nNumberReferred;
		}

		public override string GetPartText(bool bLowerCase)
		{
			return GetElementText();
		}

		/// <summary>
		/// This is used in RefUtil.InitReferences.
		/// </summary>
		public bool Recognize(Provision provision, Location location)
		{
			return provision.JargonList.ContainsJargonTypeWithinLocation(location, JargonTypes.XDocJargon);
		}

        public override SectionReference CreateCopy()
        {
            return new CrossDocumentReference(this);
        }

        public override string GetXdocInfoText()
        {
            return this.GetElementText();
        }

        public override string GetFullText()
        {
            return this.GetXdocInfoText();
        }

        public override bool CanExcuse()
        {
            return false;
        }

        /// <summary>
        /// Returns true when the referenced text names an instrument in the enclosing document. A
        /// document's title matches when it equals the lower-cased reference text after trailing
        /// whitespace and punctuation are trimmed, or when it matches the body text of a defined
        /// term that the reference names. Without a provision there is nothing to compare against,
        /// so the result is false.
        /// </summary>
        public override bool IsCrossInstrumentReference()
        {
            if (this.Provision == null)
                return false;

            bool success = false;
            string referencedDocText;
            this.GetElementText(out referencedDocText);
            referencedDocText = referencedDocText.ToLower();

            // The defined-term lookup runs on the untrimmed lower-cased text, so a defined term is
            // found only by its exact text, including any trailing punctuation.
            string matchingDefText = this.GetMatchingDefinitionText(referencedDocText);
            
            // Counts trailing whitespace and punctuation so they can be cut off. For example,
            // "exhibit a." loses one character and becomes "exhibit a".
            int trimChars = 0;
            for (int tIndex = referencedDocText.Length - 1; tIndex >= 0 && (char.IsWhiteSpace(referencedDocText[tIndex]) || char.IsPunctuation(referencedDocText[tIndex])); tIndex--)
            {
                trimChars++;
            }
            referencedDocText = referencedDocText.Substring(0, referencedDocText.Length - trimChars);

            bool isDefinitionKeyword = this.Provision.JargonList.ContainsJargonTypeWithExactLocation(this.Location, JargonTypes.DefinitionKeyword);

            // The scan starts at the first child of the DOCUMENT ancestor and then follows Next
            // siblings, so every instrument in the package is compared in order.
            Instrument document = (Instrument) (this.Provision.GetAncestor(SourceElementType.DOCUMENT) as Document).GetChild(0);
           
            while (document != null)
            {
                string instTitle = string.Empty;
                document.Format(false, out instTitle);
                instTitle = instTitle.ToLower();
                // An untitled instrument can never match. Skipping it also keeps an empty title
                // out of the substring tests, which would otherwise match any reference.
                if (string.IsNullOrEmpty(instTitle))
                {
                    document = (Instrument)document.Next;
                    continue;
                }
                
                
                //TQLTRACK#216261:Cross Document was not highlighted
                if (document.TitleContainsAewJargon)
                {
                    //we can do the subset test only the Title contains jargon to avoid match issues with 
                    //reference to "Rule(1)" and the doc titled with "General Rule(2)" 
                    //reference to "Exhibit A" and the doc titled with "Pentagon Premises Exhibit A"
                    if (referencedDocText.IndexOf(instTitle, StringComparison.OrdinalIgnoreCase) != -1
                        || instTitle.IndexOf(referencedDocText, StringComparison.OrdinalIgnoreCase) != -1)
                    {
                        success = true;
                        break;
                    }
                    else
                    {
                        document = (Instrument)document.Next;
                        continue;
                    }
                }

                // A reference that sits exactly on a definition keyword may match an
                // all-definitions instrument when it is only part of that instrument's title.
                if (isDefinitionKeyword && document.IsAllDefinitionInstrument)
                {
                    if (instTitle.IndexOf(referencedDocText, StringComparison.OrdinalIgnoreCase) != -1)
                    {
                        //Matching document for all definitions
                        success = true;
                        break;
                    }
                }

                if (string.CompareOrdinal(instTitle, referencedDocText) == 0)
                {
                    //Matching document title
                    success = true;
                    break;
                }
                // The && binds tighter than ||, so the substring test on the right runs even when
                // matchingDefText is empty. It is set to string.Empty rather than null, so it
                // never throws.
                if (!string.IsNullOrEmpty(matchingDefText) && string.CompareOrdinal(instTitle, matchingDefText) == 0
                    || matchingDefText.IndexOf(instTitle, StringComparison.OrdinalIgnoreCase) != -1)//TQLTRACK#182595
                {
                    //Matching document for defined term
                    success = true;
                    break;
                }

                document = (Instrument)document.Next;
            }
            return success;
        }
        #region Protected Methods

        protected CrossDocumentReference()
		{
            Init(false);
		}


		protected CrossDocumentReference(CrossDocumentReference aSrc)
		{
			CopyFrom(aSrc);
		}


		/// <summary>
		/// The referenced file is copied by reference, so the copy and the source share the same
		/// CrossReferencedFile.
		/// </summary>
		protected void CopyFrom(CrossDocumentReference aSrc)
		{
			base.CopyFrom(aSrc);

			this.m_referencedFile = aSrc.ReferencedFile;
            this.m_bIsInner = aSrc.IsInner;
		}
		

		/// <summary>
		/// Returns the adjusted ReferenceScope for this reference, per the rules that 
		/// govern these. If there is no adjustment to be made, it returns null.
		/// </summary>
		/// <param name="provisionScope">The scope of the provision containing this reference element.</param>
		protected override StorageSourceElement FixupOne(StorageSourceElement provisionScope)
		{
			StorageSourceElement seScope = null;

            // An inner reference is scoped to its own enclosing instrument. Any other alien
            // reference is scoped to the first instrument below the provision. Otherwise the
            // result is null, which means no adjustment.
            if (this.IsInner)
            {
                // If this is an inner reference, use the enclosing instrument as the scope.
                seScope = this.Provision.GetAncestor(SourceElementType.INSTRUMENT) as StorageSourceElement;
            }
            else if (this.IsAlien || this.IsInner)
			{
                // If this is an outer or cross-reference, use the first descendant instrument as the scope.
				seScope = this.Provision.GetFirstDescendant(SourceElementType.INSTRUMENT) as StorageSourceElement;
			}
			return seScope;
		}

		protected virtual void Init()
		{
			Init(false);
		}

		/// <summary>
		/// Initialize the instance of this class after it has been constructed.
		/// </summary>
        protected virtual void Init(bool isInnerReference)
		{
			this.Location.Type = LocationType.CROSSDOC_REF;

			this.m_referencedFile = null;
			this.m_nNumberReferred = 0;
            this.m_bIsInner = isInnerReference;
		}
        #endregion


        #region Protected Methods

		protected override CrossReferenceList GetProvCrossRefList(Provision provision)
		{
			return provision.CrossDocReferences;
		}
		
		private string GetMatchingDefinitionText(string referencedDocText)
		{
            string matchingDefText = string.Empty;
            DefinitionList definitionList = new DefinitionList();
            // Returns an empty string when there are no sub-instrument definitions or none
            // matches. Only the first matching definition that has body text is used.
            if (this.Provision.GetSubInstrumentDefinitions(out definitionList))
            {
                foreach (Definition definition in definitionList)
                {
                    if (string.CompareOrdinal(definition.GetElementText().ToLower(), referencedDocText) == 0)
                    {
                        //This means that the refernced text for the attachment was a defined term 
                        if (definition.DefinitionText != null)
                        {
                            matchingDefText = definition.DefinitionText.GetElementText().ToLower();
                            break;
                        }
                    }
                }
                return matchingDefText;
            }
            return matchingDefText;
		
        }
		#endregion

		#region Private members

		private CrossReferencedFile m_referencedFile;
		private int m_nNumberReferred;
        private bool m_bIsInner;                // When this reference is simply a reference to
                                                // an outer or self-reference to an outer instrument,
                                                // this is true.
		#endregion
	}
}
