using System;
using System.Linq;
using VALTEBEX.VELROVEX.Analyzer.Common;
using VALTEBEX.VELROVEX.Analyzer.Jargon;
using VALTEBEX.VELROVEX.Analyzer.PhraseEngine;
using VALTEBEX.VELROVEX.Analyzer.Shared;
using VALTEBEX.VELROVEX.Analyzer.SgmFormatter;
using VALTEBEX.VELROVEX.Analyzer.Configuration;
using System.Text;


namespace VALTEBEX.VELROVEX.Analyzer.Document
{
    public class Jargon : MainElement
    {
        /// <summary>
        /// Keeps the initial substring , defined in Jargon.txt, and triggers the creation of a new jargon
        /// </summary>
        VALTEBEX.VELROVEX.Analyzer.Jargon.JargonType m_type;

		public VALTEBEX.VELROVEX.Analyzer.Jargon.JargonType Type
		{
			get { return m_type; }
			set { m_type = value; }
		}

        /// <summary>
        /// Wraps a jargon inside the provision tree structure
        /// Any Jargon Element found in the provision will get inserted in any place
        /// Provisions, Sections , Sentences( if a Phrase belongs to a Sentence) through a pointer to
        /// this wrapper
        /// </summary>
		public Jargon()
        {
            m_type = null;
        }
        public Jargon(VALTEBEX.VELROVEX.Analyzer.Jargon.JargonType aType)
        {
            m_type = aType;
        }
		public Jargon(Jargon source)
		{
			CopyFrom(source);
		}

        /// <summary>
        /// Copy VALTEBEX.VELROVEX.Analyzer.Jargon.JargonType list from source to this
        /// </summary>
        /// <param name="aSrc"></param>
        public void CopyFrom(Jargon aSrc)
        {
            base.CopyFrom(aSrc);
			// A default-built jargon has a null type, so one is created before the copy fills it
			// in.
			if (m_type == null)
			{
				m_type = new VALTEBEX.VELROVEX.Analyzer.Jargon.JargonType();
			}
			m_type.CopyFrom(aSrc.Type);
        }

        /// <summary>
        /// Sees if a given jargon type is present in the list of types
        /// </summary>
        /// <param name="aType"></param>
        /// <returns></returns>
        public bool HasType(VALTEBEX.VELROVEX.Analyzer.Jargon.JargonTypes aType)
        {
            return m_type.HasType(aType);
        }

        /// <summary>
        /// A jargon can start a block of types
        /// Blocks are delimited by '{' and '}' char
        /// </summary>
        /// <param name="aType"></param>
        /// <param name="foundItemOrDefault"></param>
        /// <returns></returns>
        public bool TryHasType(JargonTypes aType, out VALTEBEX.VELROVEX.Analyzer.Jargon.JargonType foundItemOrDefault)
        {
            return m_type.TryHasType(aType, out foundItemOrDefault);
        }
        /// <summary>
        /// This a tester if any of many types are in one element
        /// </summary>
        /// <param name="jargons">A list of jargon types</param>
        /// <returns></returns>
        public bool HasAnyOfTypes(VALTEBEX.VELROVEX.Analyzer.Jargon.JargonTypes[] jargons)
        {
            return jargons != null && jargons.Any(jargon => HasType(jargon));
        }


        /// <summary>
        /// Returns the jargon type at position zero
        /// </summary>
        /// <returns></returns>
        public VALTEBEX.VELROVEX.Analyzer.Jargon.JargonTypes GetJargonType()
        {
            return GetJargonType(0);
        }

        /// <summary>
        /// Returns the jargon type at a given position in the list of jargon types
        /// </summary>
        public VALTEBEX.VELROVEX.Analyzer.Jargon.JargonTypes GetJargonType(uint aIndex)
        {
            return m_type.GetType(aIndex);
        }

		public VALTEBEX.VELROVEX.Analyzer.Jargon.JargonTypes GetType(string aInfo)
        {
            return m_type.GetType(aInfo);
        }

        /// <summary>
        /// Returns the info elements of a given jargon type within the list of jargon types
        /// </summary>
        public string GetInfo(uint aIndex)
        {
            return m_type.GetInfo(aIndex);
        }

        public string GetInfo(VALTEBEX.VELROVEX.Analyzer.Jargon.JargonTypes aType)
        {
            return m_type.GetInfo(aType);
        }


        /// <summary>
        /// Returns the category of a jargon type , containing the
        /// name of the first word in the info tag
        /// </summary>
        public string GetCategory(uint aIndex)
        {
            return m_type.GetCategory(aIndex);
        }


        public string GetCategory(VALTEBEX.VELROVEX.Analyzer.Jargon.JargonTypes aType)
        {
            return m_type.GetCategory(aType);
        }



        /// <summary>
        /// Tries to locate if the given jargon starts a Recitals
        /// where jargons are essentially the stems of the header word
        /// </summary>
        /// <returns></returns>
        public bool StartsRecital()
        {
            // Provision is null when the jargon sits in a table; only the InitialCaps branch below
            // dereferences it.
            Provision prov = Provision;  // if the jargon is in a table then prov is null
            // A recital opener must be the first element of a paragraph: sentence 0, word offset
            // -1.
            if (!Location.IsAtStartOfParagraph)
                return false;

            // An all-uppercase term such as "WHEREAS" counts as a recital opener without checking
            // what follows it.
            if (StringUtil.IsUpperCase(this.GetElementText()))
                return true;

           ElementCapsType capsType = GetCaps();
            if (capsType == ElementCapsType.InitialCaps && prov != null)
            {
                WordEncoder encoder = prov.Encoder;
                int sentNo = Location.Start.OffsetSentence;
                UIntArray codes = prov.Sentences[sentNo].OriginalWordCodes;
                // The word right after the term's end decides the case; a term that ends its
                // sentence has no such word and is rejected.
                int idx = Location.End.OffsetWord + 1;
                if (idx >= codes.Count)
                {
                    return false;
                }
                else
                {
                    // Initial-caps terms need recital punctuation right after them, as the encoder
                    // defines it.
                    if (encoder.IsRecitalsPunc((int)codes[idx]))
                        return true;
                }
            }
            else if (capsType == ElementCapsType.NoCaps)
            {
                // A lowercase term at the start of a paragraph is accepted as it stands.
                return true;
            }

            return false;
        }

        /// <summary>
        /// Recitals good scenario  "Whereas. " or "WHEREAS.", "WHEREAS:", "Whereas:"
        /// Also JargonTypes.headers is for recitals, where we can find "WHEREAS."
        /// It is okay to be "WHEREAS " or "WHEREAS:"
        /// good for  Recitals "Whereas," "Whereas:". JargonTypes.recitals (Jargon.cs dictionary) is for the word Whereas
        /// </summary>
        /// <returns></returns>
        public bool CanStartMainNumeration()
        {
            bool retVal = false;
            // Only recitals or headers terms in the first sentence can open the main numbering.
            if ((HasType(VALTEBEX.VELROVEX.Analyzer.Jargon.JargonTypes.recitals) ||
                HasType(VALTEBEX.VELROVEX.Analyzer.Jargon.JargonTypes.headers)        // This must be the first element of a line
               )&&
               Location.Start.OffsetSentence == 0
               )
            {
                int wordNo = Location.Start.OffsetWord;
                // Word offset -1 marks the very start of the sentence, so the term opens the
                // paragraph.
                if (-1 == wordNo)
                {
                    retVal = true;
                }
                // At word 0 the term is accepted only when the word at offset 0 is a lone bracket,
                // as in "[WHEREAS".
                if (0 == wordNo)   // special situation, recitals , WHEREAS
                {
                    string res = Provision.GetWordAt(0, LocPointType.locPointStart);  //  WHEREAS
                    if (StringUtil.IsCharacter(res, '[') ||
                          StringUtil.IsCharacter(res, ']')
                        )
                    {
                        retVal = true;  // [WHEREAS,
                    }
                }
            }
            return retVal;
        }


        /// <summary>
        /// Gets the first word of the original word codes array
        /// </summary>
        /// <returns></returns>
        public uint GetFirstWordCode()
        {
            UIntArray codes = new UIntArray();
            GetOriginalWordCodes(ref codes);
            // Throws if the element has no original word codes; callers rely on at least one word.
            return codes[0];
        }


        /// <summary>
        /// Gets the jargon and stemmed jargon word codes
        /// </summary>
        /// <param name="aType"></param>
        /// <param name="aJargonWordCode"></param>
        /// <param name="aStemmedJargonWordCode"></param>
        public void GetWordCodes(VALTEBEX.VELROVEX.Analyzer.Jargon.JargonTypes aType, ref uint aJargonWordCode, ref uint aStemmedJargonWordCode)
        {
            WordEncoder encoder = Jargons.Instance.WordEncoder;
            aJargonWordCode = GetFirstWordCode();
            string info = GetInfo(aType);
            // An info entry such as "stem:extra" names the stem before the first ':', and that
            // stem's code wins over the element's own stemmed words.
            if (!String.IsNullOrEmpty(info))
            {
                StringList infoDetails = new StringList(info, ":");
                aStemmedJargonWordCode = (uint)encoder.Encode(infoDetails[0]);
                return;
            }

            /// start with the assumption that the stemmed jargon is
            /// the same as its jargon word
            UIntArray stemmedWordCodes;
            // Without info, the element's first stemmed word code stands in for the stem.
            GetStemmedWordCodes(out stemmedWordCodes);
            aStemmedJargonWordCode = stemmedWordCodes[0];
        }

        /// <summary>
        /// Returns a text description of the jargon element and its types
        /// </summary>
        public override string ToString()
        {
            StringBuilder txt = new StringBuilder();
            txt.Append("\n\tJARGON ELEMENT: ");
            txt.Append(base.ToString());
            txt.Append("\n\ttypes: ");
			// Types form a linked list through Next, so every chained type gets its own line.
			for (VALTEBEX.VELROVEX.Analyzer.Jargon.JargonType t = Type; t != null; t = t.Next)
			{
				txt.Append("\n\t");
				txt.Append(t.Type.ToString());
            }
            return txt.ToString();
        }

        /// <summary>
        /// writes xml elements for this element
        /// </summary>
        public override string ToXml()
        {
            StringBuilder strXml = new StringBuilder();

           for(VALTEBEX.VELROVEX.Analyzer.Jargon.JargonType t = Type; t != null; t = t.Next)
            {
                strXml.Append("<jargonType>");
                // Type text is escaped so characters such as '<' and '&' cannot break the XML.
                strXml.Append(System.Security.SecurityElement.Escape(t.ToString()));
                strXml.Append("</jargonType>");

            }

            return strXml.ToString();
        }
    }
}
