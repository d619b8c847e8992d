namespace VALTEBEX.VELROVEX.Analyzer.Writers.Xsd.DealProof {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public partial class link : object, System.ComponentModel.INotifyPropertyChanged {
        
        private string[] docField;
        
        private string[] pageField;
        
        private string[] sectionField;

        private string[] textField;

        private string bm1Field;
        
        private string bm2Field;

        private string bm1OffsetStartField;

        private string bm1OffsetEndField;

        private string refSectionDocNameField;
        
        private string isPlainTextField;
        
        private string flagTypeField;

        private string refSectionTextField;

        private string paraNumField;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ParaNum {
            get {
                return this.paraNumField;
            }
            set {
                this.paraNumField = value;
                this.RaisePropertyChanged("ParaNum");
            }
        }

        private string textInstanceCountField;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string TextInstanceCount {
            get {
                return this.textInstanceCountField;
            }
            set {
                this.textInstanceCountField = value;
                this.RaisePropertyChanged("TextInstanceCount");
            }
        }

		private string pathField;
		public string path {
			get {
				return this.pathField;
			}
			set {
				this.pathField = value;
				this.RaisePropertyChanged("path");
			}
		}

		private string textInstanceWithSecRefTextField;

		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string textInstanceWithSecRefText {
			get {
				return this.textInstanceWithSecRefTextField;
			}
			set {
				this.textInstanceWithSecRefTextField = value;
				this.RaisePropertyChanged("textInstanceWithSecRefText");
			}
		}

		[System.Xml.Serialization.XmlElementAttribute("doc")]
        public string[] doc {
            get {
                return this.docField;
            }
            set {
                this.docField = value;
                this.RaisePropertyChanged("doc");
            }
        }

        private string refTitleField;

        [System.Xml.Serialization.XmlElementAttribute("page")]
        public string[] page {
            get {
                return this.pageField;
            }
            set {
                this.pageField = value;
                this.RaisePropertyChanged("page");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("refTitle")]
        public string refTitle {
            get {
                return this.refTitleField;
            }
            set {
                this.refTitleField = value;
                this.RaisePropertyChanged("refTitle");
            }
        }

        private string refTitlePrecedingSecRefTextField;

        [System.Xml.Serialization.XmlElementAttribute("refTitlePrecedingSecRefText")]
        public string refTitlePrecedingSecRefText {
            get {
                return this.refTitlePrecedingSecRefTextField;
            }
            set {
                this.refTitlePrecedingSecRefTextField = value;
                this.RaisePropertyChanged("refTitlePrecedingSecRefText");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("section")]
        public string[] section {
            get {
                return this.sectionField;
            }
            set {
                this.sectionField = value;
                this.RaisePropertyChanged("section");
            }
        }
        
        [System.Xml.Serialization.XmlTextAttribute()]
        public string[] Text {
            get {
                return this.textField;
            }
            set {
                this.textField = value;
                this.RaisePropertyChanged("Text");
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string isPlainText {
            get {
                return this.isPlainTextField;
            }
            set {
                this.isPlainTextField = value;
                this.RaisePropertyChanged("isPlainText");
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string flagType {
            get {
                return this.flagTypeField;
            }
            set {
                this.flagTypeField = value;
                this.RaisePropertyChanged("flagType");
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string bm1 {
            get {
                return this.bm1Field;
            }
            set {
                this.bm1Field = value;
                this.RaisePropertyChanged("bm1");
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string bm2 {
            get {
                return this.bm2Field;
            }
            set {
                this.bm2Field = value;
                this.RaisePropertyChanged("bm2");
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(DataType="integer")]
        public string bm1OffsetStart {
            get {
                return this.bm1OffsetStartField;
            }
            set {
                this.bm1OffsetStartField = value;
                this.RaisePropertyChanged("bm1OffsetStart");
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(DataType="integer")]
        public string bm1OffsetEnd {
            get {
                return this.bm1OffsetEndField;
            }
            set {
                this.bm1OffsetEndField = value;
                this.RaisePropertyChanged("bm1OffsetEnd");
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string refSectionDocName {
            get {
                return this.refSectionDocNameField;
            }
            set {
                this.refSectionDocNameField = value;
                this.RaisePropertyChanged("refSectionDocName");
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string refSectionText {
            get {
                return this.refSectionTextField;
            }
            set {
                this.refSectionTextField = value;
                this.RaisePropertyChanged("refSectionText");
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public partial class documentProfile : object, System.ComponentModel.INotifyPropertyChanged {
        
        private docDate docDateField;
        
        private party[] partyListField;
        
        private party[] governingLawListField;
        
        private firm[] lawFirmListField;
        
        private lawyer[] lawyerListField;
        
        private address[] addressListField;
        
        private string[] textField;

        private MonetaryValue[] monetaryValueListField;
        
        public docDate docDate {
            get {
                return this.docDateField;
            }
            set {
                this.docDateField = value;
                this.RaisePropertyChanged("docDate");
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("party", IsNullable=false)]
        public party[] partyList {
            get {
                return this.partyListField;
            }
            set {
                this.partyListField = value;
                this.RaisePropertyChanged("partyList");
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("party", IsNullable=false)]
        public party[] governingLawList {
            get {
                return this.governingLawListField;
            }
            set {
                this.governingLawListField = value;
                this.RaisePropertyChanged("governingLawList");
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("firm", IsNullable=false)]
        public firm[] lawFirmList {
            get {
                return this.lawFirmListField;
            }
            set {
                this.lawFirmListField = value;
                this.RaisePropertyChanged("lawFirmList");
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("lawyer", IsNullable=false)]
        public lawyer[] lawyerList {
            get {
                return this.lawyerListField;
            }
            set {
                this.lawyerListField = value;
                this.RaisePropertyChanged("lawyerList");
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("address", IsNullable=false)]
        public address[] addressList {
            get {
                return this.addressListField;
            }
            set {
                this.addressListField = value;
                this.RaisePropertyChanged("addressList");
            }
        }

		public MonetaryValue[] MonataryValueList {
			get { return monetaryValueListField; }
			set {
				monetaryValueListField = value;
				RaisePropertyChanged("monetaryValueList");
			}
		}

		[System.Xml.Serialization.XmlTextAttribute()]
        public string[] Text {
            get {
                return this.textField;
            }
            set {
                this.textField = value;
                this.RaisePropertyChanged("Text");
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public partial class docDate : object, System.ComponentModel.INotifyPropertyChanged {
        
        private string bm1Field;
        
        private string bm2Field;
        
        private string bm1OffsetStartField;
        
        private string bm1OffsetEndField;
        
        private string[] textField;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string bm1 {
            get {
                return this.bm1Field;
            }
            set {
                this.bm1Field = value;
                this.RaisePropertyChanged("bm1");
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string bm2 {
            get {
                return this.bm2Field;
            }
            set {
                this.bm2Field = value;
                this.RaisePropertyChanged("bm2");
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(DataType="integer")]
        public string bm1OffsetStart {
            get {
                return this.bm1OffsetStartField;
            }
            set {
                this.bm1OffsetStartField = value;
                this.RaisePropertyChanged("bm1OffsetStart");
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(DataType="integer")]
        public string bm1OffsetEnd {
            get {
                return this.bm1OffsetEndField;
            }
            set {
                this.bm1OffsetEndField = value;
                this.RaisePropertyChanged("bm1OffsetEnd");
            }
        }
        
        [System.Xml.Serialization.XmlTextAttribute()]
        public string[] Text {
            get {
                return this.textField;
            }
            set {
                this.textField = value;
                this.RaisePropertyChanged("Text");
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public partial class party : object, System.ComponentModel.INotifyPropertyChanged {
        private partyAliasedList[] partyAliasedListField;

        private UnrepresentedPartyAliasedList[] unrepresentedPartyAliasedListField;
        
        private string partyNameField;
        
        private string bm1Field;
        
        private string bm2Field;
        
        private string bm1OffsetStartField;
        
        private string bm1OffsetEndField;
        
        private string refDocNameField;

        private string paraNumField;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ParaNum {
            get {
                return this.paraNumField;
            }
            set {
                this.paraNumField = value;
                this.RaisePropertyChanged("ParaNum");
            }
        }

        private string textInstanceCountField;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string TextInstanceCount
        {
            get {
                return this.textInstanceCountField;
            }
            set {
                this.textInstanceCountField = value;
                this.RaisePropertyChanged("TextInstanceCount");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("partyAliasedList")]
        public partyAliasedList[] partyAliasedList {
            get {
                return this.partyAliasedListField;
            }
            set {
                this.partyAliasedListField = value;
                this.RaisePropertyChanged("partyAliasedListField");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("unrepresentedPartyAliasedList")]
        public UnrepresentedPartyAliasedList[] unrepresentedPartyAliasedList {
            get {
                return this.unrepresentedPartyAliasedListField;
            }
            set {
                this.unrepresentedPartyAliasedListField = value;
                this.RaisePropertyChanged("unrepresentedPartyAliasedListField");
            }
        }
        
        public string partyName {
            get {
                return this.partyNameField;
            }
            set {
                this.partyNameField = value;
                this.RaisePropertyChanged("partyName");
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string bm1 {
            get {
                return this.bm1Field;
            }
            set {
                this.bm1Field = value;
                this.RaisePropertyChanged("bm1");
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string refDocName {
            get {
                return this.refDocNameField;
            }
            set {
                this.refDocNameField = value;
                this.RaisePropertyChanged("refDocName");
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string bm2 {
            get {
                return this.bm2Field;
            }
            set {
                this.bm2Field = value;
                this.RaisePropertyChanged("bm2");
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(DataType="integer")]
        public string bm1OffsetStart {
            get {
                return this.bm1OffsetStartField;
            }
            set {
                this.bm1OffsetStartField = value;
                this.RaisePropertyChanged("bm1OffsetStart");
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(DataType="integer")]
        public string bm1OffsetEnd {
            get {
                return this.bm1OffsetEndField;
            }
            set {
                this.bm1OffsetEndField = value;
                this.RaisePropertyChanged("bm1OffsetEnd");
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public partial class firm : object, System.ComponentModel.INotifyPropertyChanged {
        
        private string partyNameField;
        
        private string bm1Field;
        
        private string bm2Field;
        
        private string bm1OffsetStartField;
        
        private string bm1OffsetEndField;

		public string partyName {
            get {
                return this.partyNameField;
            }
            set {
                this.partyNameField = value;
                this.RaisePropertyChanged("partyName");
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string bm1 {
            get {
                return this.bm1Field;
            }
            set {
                this.bm1Field = value;
                this.RaisePropertyChanged("bm1");
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string bm2 {
            get {
                return this.bm2Field;
            }
            set {
                this.bm2Field = value;
                this.RaisePropertyChanged("bm2");
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(DataType="integer")]
        public string bm1OffsetStart {
            get {
                return this.bm1OffsetStartField;
            }
            set {
                this.bm1OffsetStartField = value;
                this.RaisePropertyChanged("bm1OffsetStart");
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(DataType="integer")]
        public string bm1OffsetEnd {
            get {
                return this.bm1OffsetEndField;
            }
            set {
                this.bm1OffsetEndField = value;
                this.RaisePropertyChanged("bm1OffsetEnd");
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public partial class lawyer : object, System.ComponentModel.INotifyPropertyChanged {
        
        private string partyNameField;
        
        private string bm1Field;
        
        private string bm2Field;
        
        private string bm1OffsetStartField;
        
        private string bm1OffsetEndField;
        
        public string partyName {
            get {
                return this.partyNameField;
            }
            set {
                this.partyNameField = value;
                this.RaisePropertyChanged("partyName");
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string bm1 {
            get {
                return this.bm1Field;
            }
            set {
                this.bm1Field = value;
                this.RaisePropertyChanged("bm1");
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string bm2 {
            get {
                return this.bm2Field;
            }
            set {
                this.bm2Field = value;
                this.RaisePropertyChanged("bm2");
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(DataType="integer")]
        public string bm1OffsetStart {
            get {
                return this.bm1OffsetStartField;
            }
            set {
                this.bm1OffsetStartField = value;
                this.RaisePropertyChanged("bm1OffsetStart");
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(DataType="integer")]
        public string bm1OffsetEnd {
            get {
                return this.bm1OffsetEndField;
            }
            set {
                this.bm1OffsetEndField = value;
                this.RaisePropertyChanged("bm1OffsetEnd");
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public partial class address : object, System.ComponentModel.INotifyPropertyChanged {
        
        private string addressNameField;
        
        private string fullAdressField;

        private string addressAndCountry;

        private string partyAliasName;

        private string bm1Field;
        
        private string bm2Field;
        
        private string bm1OffsetStartField;
        
        private string bm1OffsetEndField;

		public string partyAlias {
			get { return this.partyAliasName; }
			set {
				this.partyAliasName = value;
				this.RaisePropertyChanged("partyAliasName");
			}
		}

		public string partyName {
            get {
                return this.addressNameField;
            }
            set {
                this.addressNameField = value;
                this.RaisePropertyChanged("partyName");
            }
        }
        
        public string partyAddress {
            get {
                return this.fullAdressField;
            }
            set {
                this.fullAdressField = value;
                this.RaisePropertyChanged("partyAddress");
            }
        }

		public string countryDetails {
			get { return addressAndCountry; }
			set {
				addressAndCountry = value;
				RaisePropertyChanged("countryDetails");
			}
		}

		[System.Xml.Serialization.XmlAttributeAttribute()]
        public string bm1 {
            get {
                return this.bm1Field;
            }
            set {
                this.bm1Field = value;
                this.RaisePropertyChanged("bm1");
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string bm2 {
            get {
                return this.bm2Field;
            }
            set {
                this.bm2Field = value;
                this.RaisePropertyChanged("bm2");
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(DataType="integer")]
        public string bm1OffsetStart {
            get {
                return this.bm1OffsetStartField;
            }
            set {
                this.bm1OffsetStartField = value;
                this.RaisePropertyChanged("bm1OffsetStart");
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(DataType="integer")]
        public string bm1OffsetEnd {
            get {
                return this.bm1OffsetEndField;
            }
            set {
                this.bm1OffsetEndField = value;
                this.RaisePropertyChanged("bm1OffsetEnd");
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public partial class docRef : object, System.ComponentModel.INotifyPropertyChanged {
        
        private title titleField;
        
        private string pageField;
        
        private string sectionField;
        
        private string refIdField;
        
        private string locationField;
        
        private string analyzedField;
        
        private string bm1Field;
        
        private string bm2Field;
        
        private string bm1OffsetStartField;
        
        private string bm1OffsetEndField;
        
        private string refDocNameField;

        private string paraNumField;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ParaNum {
            get {
                return this.paraNumField;
            }
            set {
                this.paraNumField = value;
                this.RaisePropertyChanged("ParaNum");
            }
        }

        private string textInstanceCountField;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string TextInstanceCount {
            get {
                return this.textInstanceCountField;
            }
            set {
                this.textInstanceCountField = value;
                this.RaisePropertyChanged("TextInstanceCount");
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string refDocName {
            get {
                return this.refDocNameField;
            }
            set {
                this.refDocNameField = value;
                this.RaisePropertyChanged("refDocName");
            }
        }
        
        public title title {
            get {
                return this.titleField;
            }
            set {
                this.titleField = value;
                this.RaisePropertyChanged("title");
            }
        }
        
        public string page {
            get {
                return this.pageField;
            }
            set {
                this.pageField = value;
                this.RaisePropertyChanged("page");
            }
        }
        
        public string section {
            get {
                return this.sectionField;
            }
            set {
                this.sectionField = value;
                this.RaisePropertyChanged("section");
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(DataType="integer")]
        public string refId {
            get {
                return this.refIdField;
            }
            set {
                this.refIdField = value;
                this.RaisePropertyChanged("refId");
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string location {
            get {
                return this.locationField;
            }
            set {
                this.locationField = value;
                this.RaisePropertyChanged("location");
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string analyzed {
            get {
                return this.analyzedField;
            }
            set {
                this.analyzedField = value;
                this.RaisePropertyChanged("analyzed");
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string bm1 {
            get {
                return this.bm1Field;
            }
            set {
                this.bm1Field = value;
                this.RaisePropertyChanged("bm1");
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string bm2 {
            get {
                return this.bm2Field;
            }
            set {
                this.bm2Field = value;
                this.RaisePropertyChanged("bm2");
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(DataType="integer")]
        public string bm1OffsetStart {
            get {
                return this.bm1OffsetStartField;
            }
            set {
                this.bm1OffsetStartField = value;
                this.RaisePropertyChanged("bm1OffsetStart");
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(DataType="integer")]
        public string bm1OffsetEnd {
            get {
                return this.bm1OffsetEndField;
            }
            set {
                this.bm1OffsetEndField = value;
                this.RaisePropertyChanged("bm1OffsetEnd");
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
