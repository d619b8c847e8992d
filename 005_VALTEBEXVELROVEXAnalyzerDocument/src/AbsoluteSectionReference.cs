/*
 * Holds an optional SectionNumberText for a section reference and writes it after the reference's
 * stem word. GetPartText joins the stem word (lowercased when asked), a space and the number text;
 * for example, "Section" and "4.2" give "section 4.2" in lowercase mode, and the stem word alone
 * is returned while no number is set.
 */
using System;
using System.Linq;
using System.Text;
using VALTEBEX.VELROVEX.Analyzer.Jargon;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
    /// <summary> 
    /// Section reference that stores an absolute section number.
    /// </summary>
    public class AbsoluteSectionReference : SectionReference
    {
        /// <summary>
        /// Stays null until assigned; GetPartText leaves the number out of the text while it is
        /// null.
        /// </summary>
        private SectionNumberText m_sectionNumber;
        #region PROPERTIES

        public SectionNumberText SectionNumber
        {
            get { return m_sectionNumber; }
            set { m_sectionNumber = value; }
        }
        #endregion

        #region OVERRIDABLE METHODS

        public override void GetElementText(out string sText)
        {
            sText = GetText();
        }

        public override string GetPartText(bool bLowerCase)
        {
            StringBuilder build = new StringBuilder();
            string sSectionNumbTxt = GetStemWord();

            if (bLowerCase)
            {
                sSectionNumbTxt = sSectionNumbTxt.ToLower();
            }
            build.Append(sSectionNumbTxt);
            if (SectionNumber != null)
            {
                build.Append(' ');
                build.Append(SectionNumber.GetText());
            }

            return (build.ToString());
        }

        #endregion

        #region CONSTRUCTORS AND INITIALIZERS

        protected AbsoluteSectionReference()
        {}

        protected AbsoluteSectionReference(UInt32 aWordCode,
                                                     UInt32 aStemWordCode)
            : base(aWordCode, aStemWordCode)
        {
            Init();
        }

        /// <summary>
        /// This constructor ignores its argument and leaves the number unassigned.
        /// </summary>
        protected AbsoluteSectionReference(string aXdocInfo)
        { }

        /// <summary>
        /// Init runs before CopyFrom. The number is then rebuilt through the SectionNumberText copy
        /// constructor, so the source and the copy hold different SectionNumberText objects.
        /// </summary>
        protected AbsoluteSectionReference(AbsoluteSectionReference aSrc)
        {
            Init();
            CopyFrom(aSrc);

            if (aSrc.SectionNumber != null)
                SectionNumber = new SectionNumberText(aSrc.SectionNumber);
            else
                SectionNumber = null;
        }

        protected override void Clear()
        {}

        private void Init()
        {
            m_sectionNumber = null;
        }

        #endregion
    }
}
