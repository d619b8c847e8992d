/*
 * A cross-document reference narrowed to laws. It reports itself as a law reference that is never
 * external and returns itself as its LawReference. Both the Location setter and Init keep its
 * Location typed LAW_REF.
 */
namespace VALTEBEX.VELROVEX.Analyzer.Document
{
	public class CrossLawReference: CrossDocumentReference
	{
		// ――――――――――――――――――――――――――――――Type properties
		public override bool IsExternalReference
		{
			// This replaces the base rule of !IsInner, so IsInner has no effect on the answer
			// here.
			get { return false; }
		}

		public override bool IsLawReference
		{
			get { return true; }
		}

		public override CrossLawReference LawReference
		{
			get { return this; }
		}
		// ――――――――――――――――――――――――――――――LocationType property

		public override Location Location
		{
			get {return base.Location;}
			set
			{
				base.Location = value;
				Location.Type = LocationType.LAW_REF;
			}
		}


        // ――――――――――――――――――――――――――――――操作

        public CrossLawReference(System.UInt32 aWordCode, System.UInt32 aStemWordCode): base(aWordCode, aStemWordCode)
        {
            Init();
        }

        public CrossLawReference(MainElement element)
        {
            CopyFrom(element, false);
            Init();
        }

        public CrossLawReference(string sText)
        {
        }



        public override SectionReference CreateCopy()
        {
            return new CrossLawReference(this);
        }

		public override bool GetCaseRefText(out string s)
		{
			s = string.Empty;
			return false;
		}
		// ――――――――――――――――――――――――――――――Protected Methods
		protected CrossLawReference()
		{
			Init();
		}


		private CrossLawReference(CrossLawReference aSrc)
		{
			CopyFrom(aSrc, false);
			Init();
		}

		protected override void Init()
		{
			base.Init();
			// base.Init() runs Init(false), which sets CROSSDOC_REF and clears ReferencedFile,
			// NumberReferred and IsInner. This assignment must follow it, or the base type would
			// remain.
			this.Location.Type = LocationType.LAW_REF;
		}
	}
}
