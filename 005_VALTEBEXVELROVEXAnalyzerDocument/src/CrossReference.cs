/*
 * Base type for references held by a provision and, optionally, by a source element. A reference
 * is alien when it carries its own stemmed word-code array; its text and word count then come from
 * that array or the original-word array, decoded through the shared WordEncoder, instead of from
 * the base element. The attach methods move a reference between owners, removing it from the old
 * owner's list before adding it to the new one. ReferencedFile is forwarded to ScopeReference,
 * which is null here, so the getter returns null and the setter does nothing.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Text;
using VALTEBEX.VELROVEX.Analyzer.Jargon;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
    public class CrossReference : MainElement
    {
        private SourceElement m_source;
        /// <summary>
        /// Stemmed word codes; a non-null array makes the reference alien.
        /// </summary>
        private UIntArray m_wordCodeArray;
        /// <summary>
        /// Unstemmed word codes, read for the unstemmed text and element text of an alien
        /// reference.
        /// </summary>
        private UIntArray m_origWordCodeArray;

        [ExcludeFromCodeCoverage]
        public SourceElement Source
        {
            get => m_source;
            set => m_source = value;
        }

        [ExcludeFromCodeCoverage]
        public UIntArray WordCodes
        {
            get => m_wordCodeArray;
            set => m_wordCodeArray = value;
        }
        [ExcludeFromCodeCoverage]
        public UIntArray OriginalWordCodes
        {
            get => m_origWordCodeArray;
            set => m_origWordCodeArray = value;
        }

        public virtual CrossReferencedFile? ReferencedFile
        {
            get
            {
                var parent = ScopeReference;
                if (parent != null)
                {
                    return parent.ReferencedFile;
                }

                return null;
            }

            set
            {
                var parent = ScopeReference;
                if (parent != null)
                {
                    parent.ReferencedFile = value;
                }
            }
        }
        /// <summary>
        /// Only the stemmed array decides this; an original array alone does not make a reference
        /// alien.
        /// </summary>
        public bool IsAlien => m_wordCodeArray != null;

        [ExcludeFromCodeCoverage]
        public bool HasSource => m_source != null;

        public override bool IsReference => true;

        [ExcludeFromCodeCoverage]
        public virtual bool IsCrossDocument => false;
        [ExcludeFromCodeCoverage]
        public virtual bool IsAttachmentReference => false;
        [ExcludeFromCodeCoverage]
        public virtual bool IsExternalReference => false;
        [ExcludeFromCodeCoverage]
        public virtual bool IsLawReference => false;

        [ExcludeFromCodeCoverage]
        public virtual CrossDocumentReference? DocumentReference => null;
        [ExcludeFromCodeCoverage]
        public virtual CrossLawReference? LawReference => null;
        [ExcludeFromCodeCoverage]
        public virtual CrossReference? ScopeReference => null;

        #region CONSTRUCTORS AND INITIALIZERS

        [ExcludeFromCodeCoverage]
        public CrossReference() : this(null, null, null)
        {
        }
        [ExcludeFromCodeCoverage]
        public CrossReference(SourceElement? source, UIntArray? wordCodeArray, UIntArray? origWordCodeArray)
        {
            m_source = source;
            m_wordCodeArray = wordCodeArray;
            m_origWordCodeArray = origWordCodeArray;
        }
        [ExcludeFromCodeCoverage]
        public CrossReference(CrossReference aSrc)
        {
            CopyFrom(aSrc);
        }

        /// <summary>
        /// Copying onto itself does nothing. Source is shared, not copied, while each non-null word
        /// array is rebuilt as a new UIntArray; a null array in aSrc leaves this object's array as
        /// it was.
        /// </summary>
        public void CopyFrom(CrossReference aSrc)
        {
            if (aSrc == this) return;

            base.CopyFrom(aSrc);

            // reference stuff
            m_source = aSrc.Source;

            if (aSrc.WordCodes != null)
                m_wordCodeArray = new UIntArray(aSrc.WordCodes);

            if (aSrc.OriginalWordCodes != null)
                m_origWordCodeArray = new UIntArray(aSrc.OriginalWordCodes);
        }

        [ExcludeFromCodeCoverage]
        protected override void GetWords(out string sText, WordsType wordsType)
        {
            if (!IsAlien)
            {
                base.GetWords(out sText, wordsType);
                return;
            }

            // An alien reference whose location is null yields an empty string.
            sText = string.Empty;

            if (Location.IsNull()) return;

            UIntArray words;
            // Stemmed and default requests read the stemmed array, unstemmed and element text read
            // the original array, and stemmed element text reads the stemmed array.
            switch (wordsType)
            {
                case WordsType.STEMMED_TEXT:
                default:
                    // These two branches pick their word array and then share the decoding below.
                    words = m_wordCodeArray;
                    goto decodeWords;

                case WordsType.UNSTEMMED_TEXT:
                    words = m_origWordCodeArray;
                    goto decodeWords;

                case WordsType.ELEMENT_TEXT:
                case WordsType.STEMMED_ELEMENT_TEXT:
                    if (wordsType == WordsType.ELEMENT_TEXT)
                        words = m_origWordCodeArray;
                    else
                        words = m_wordCodeArray;
                    decodeWords:
                    WordEncoder pEncoder = Jargons.Instance.WordEncoder;

                    StringBuilder pBuild = new StringBuilder();
                    // Each decoded word is followed by a space, so two codes give "w1 w2 " with a
                    // trailing space.
                    for (int i = 0; i < words.GetSize(); i++)
                    {
                        pBuild.Append(pEncoder.Decode((int)words[i]));
                        pBuild.Append(' ');
                    }
                    sText = pBuild.ToString();
                    break;
            }
        }

        /// <summary>
        /// Both setters store a new UIntArray built from the argument, not the argument itself.
        /// </summary>
        public void SetWordCodeArray(UIntArray wordArray)
        {
            m_wordCodeArray = new UIntArray(wordArray);
        }
        public void SetOrigWordCodeArray(UIntArray wordArray)
        {
            m_origWordCodeArray = new UIntArray(wordArray);
        }
        /// <summary>
        /// The reference is first removed from its current provision's list, found by IndexOf, and
        /// Provision is cleared, so a null argument only detaches it. GetProvCrossRefList chooses
        /// the list for each provision.
        /// </summary>
        public void AttachToProvision(Provision aProvision)
        {
            if (Provision != null)
            {
                var lList = this.GetProvCrossRefList(Provision);
                int nIndex = lList.IndexOf(this);
                if (-1 != nIndex)
                    lList.RemoveAt(nIndex);
                Provision = null;
            }

            if (aProvision != null)
            {
                Provision = aProvision;
                GetProvCrossRefList(Provision).Add(this);
            }
        }

        public void AttachToSource(SourceElement aSource)
        {
            if (Source != null)
            {
                Source.References.Remove(this);
                Source = null;
            }
            if (aSource != null)
            {
                Source = aSource;
                Source.References.Add(this);
            }
        }
        /// <summary>
        /// Works like AttachToSource, but each list change runs under that list's SyncLock; the old
        /// list and the new list are locked one after the other, never together.
        /// </summary>
        public void AttachToSourceSynchronized(SourceElement aSource)
        {
            if (Source != null)
            {
                lock (Source.References.SyncLock)
                {
                    Source.References.Remove(this);
                }
                Source = null;
            }
            if (aSource != null)
            {
                Source = aSource;

                lock (Source.References.SyncLock)
                {
                    Source.References.Add(this);
                }
            }
        }

        public void DetachFromProvision()
        {
            AttachToProvision(null);
        }

        [ExcludeFromCodeCoverage]
        public virtual void FindSource(SourceElementList aSourceList, nint aExtra)
        {
        }

        [ExcludeFromCodeCoverage]
        public bool PointsInDirectionOf(SourceElement SourceElem)
        {
            return false;
        }

        [ExcludeFromCodeCoverage]
        public bool HasWordofOrder()
        {
            return false;
        }

        [ExcludeFromCodeCoverage]
        public bool IsInNewList(CrossReferenceList aList)
        {
            return false;
        }

        /// <summary>
        /// An alien reference counts the codes in its stemmed array instead of the base element's
        /// words.
        /// </summary>
        public override int GetWordCount()
        {
            if (IsAlien) return m_wordCodeArray.Count;

            return base.GetWordCount();
        }

        [ExcludeFromCodeCoverage]
        public virtual bool GetDocNickname(ref string sName)
        {
            return false;
        }

        [ExcludeFromCodeCoverage]
        public virtual bool GetLawNickname(ref string sName)
        {
            return false;
        }

        [ExcludeFromCodeCoverage]
        public virtual int CountChainLength()
        {
            return 0;
        }

        [ExcludeFromCodeCoverage]
        public override void SetProvisionChain(Provision Prov)
        {
            Provision = Prov;
        }

        [ExcludeFromCodeCoverage]
        public virtual string? GetXdocInfoText()
        {
            return null;
        }

        [ExcludeFromCodeCoverage]
        public virtual void AddExternals(ref ElementList? list)
        {
        }

        [ExcludeFromCodeCoverage]
        public virtual void AddLawRefs(ref ElementList? list)
        {
        }
        [ExcludeFromCodeCoverage]
        protected virtual CrossReferenceList? GetProvCrossRefList(Provision aProv)
        {
            return null;
        }

        #endregion
    }
}
