namespace VALTEBEX.VELROVEX.Analyzer.Jargon
{
    /// <summary>Word codes read together with their encoder, so words compare stemmed.</summary>
    public class WordUIntArray : UIntArray
    {
        private readonly WordEncoder m_encoder;

        public WordUIntArray(UIntArray codes, WordEncoder encoder) : base(codes)
        {
            m_encoder = encoder;
        }

        /// <summary>The size without the stemmable punctuation at the end.</summary>
        public int StemmedSize { get { return GetStemmedSize(m_encoder); } }

        /// <summary>
        /// The first index from start where the first size words of other follow, each the same
        /// word or the same stemmed word ("city"/"cities"); -1 if none.
        /// </summary>
        public int ContainsStemmedTextOf(WordUIntArray other, int size, int start)
        {
            if (size <= 0 || size > other.Count) return -1;
            for (int i = start < 0 ? 0 : start; i + size <= Count; i++)
            {
                int j = 0;
                while (j < size && (this[i + j] == other[j]
                    || IsSameWordStemmed(m_encoder.Decode((int)this[i + j]), m_encoder.Decode((int)other[j]))))
                    j++;
                if (j == size) return i;
            }
            return -1;
        }
    }
}
