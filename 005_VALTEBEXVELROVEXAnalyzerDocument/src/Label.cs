using System;
using System.Linq;
using VALTEBEX.VELROVEX.Analyzer.Jargon;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
    /// <summary>
    /// A section label whose location comes, in order of preference, from the section number, a
    /// definition at the start of a definitions section, or the start of the section.
    /// </summary>
    public class Label : MainElement
    {
        private SectionNumberText m_sectionNumber;
        private Jargon m_jargon;
        private Definition m_definition;
        private StorageSourceElement m_storsel;
        public SectionNumberText SectionNumber
        {
            get { return m_sectionNumber; }
            set { m_sectionNumber = value; }
        }
        public Jargon Jargon
        {
            get { return m_jargon; }
            set { m_jargon = value; }
        }
        public StorageSourceElement Storsel
        {
            get { return m_storsel; }
            set { m_storsel = value; }
        }
        public Definition Definition
        {
            get { return m_definition; }
            set { m_definition = value; }
        }
        public uint Depth
        {
            get
            {
                // Throws if Provision has not been set, which happens in FillContents.
                return this.Provision.GetDepth();
            }
        }

        /// <summary>
        /// Normal constructor 
        /// </summary>
        public Label()
        {
            m_sectionNumber = null;
            m_jargon = null;
            m_definition = null;
            m_storsel = null;
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        public Label(Label aSrc)
        {
            // Copies references, so the copy shares section number, jargon, definition and storage
            // element with aSrc.
            CopyFrom(aSrc);
        }

        /// <summary>
        /// Copy the given source object into this object. 
        /// </summary>
        /// <param name="source">The source Element object to copy from</param>
        public void CopyFrom(Label source)
        {
            base.CopyFrom(source);
            m_sectionNumber = source.SectionNumber;
            m_jargon = source.Jargon;
            m_definition = source.Definition;
            m_storsel = source.Storsel;
        }

        public bool LabelHasSameJargonText(Element otherElement)
        {
            // Assumes otherElement is a Label and that this label has jargon; other types throw on
            // the cast and a null Jargon throws here.
            if (this.Jargon.TextMatches(((Label)otherElement).Jargon))
                return true;

            return false;
        }

        /// <summary>
        /// Fill in the contents of the Label instance. At this point, we can access the
        /// header and section information via the Provision and DocumentElement accessors.
        /// This is the last stop, where we use the jargon and definition tables to find
        /// out if this label is a jargon/definition label.
        /// </summary>
        /// <param name="storsel"></param>
        public void FillContents(StorageSourceElement storsel, Provision provision)
        {
            m_storsel = storsel;

            int docStartOffset,
                docEndOffset,
                start,
                end;


            Location newLocation = new Location(LocationType.LABEL);
            bool definitionFound = false;

            // Whether this is null decides the whole path below: section-number location when
            // present, definition or section-start location when absent.
            SectionNumberText sectionText = storsel.NodeText;

            if (sectionText != null)
            {
                SectionNumber = sectionText;

                // Associate the section number with its provision before
                // establishing the label's location
                provision = sectionText.Provision;
                this.Provision = provision;

                // Use the section number's location as the label's location
                newLocation.CopyFrom(sectionText.Location);
                newLocation.Type = LocationType.LABEL;

                // Find jargon at the section number        
                Jargon jargon = provision.JargonList.FindAtWordDistance(sectionText, -1);
                if (jargon != null)
                    jargon.SetAttribute(DocumentRoot.Document);
                
                if (jargon != null)
                {
                    if (jargon.HasType(VALTEBEX.VELROVEX.Analyzer.Jargon.JargonTypes.JARGON_DEFINITION)
                        || jargon.HasType(VALTEBEX.VELROVEX.Analyzer.Jargon.JargonTypes.JARGON_MODIFIED_USGC))
                    {
                        Jargon = jargon;
                        newLocation.Expand(jargon.Location);
                    }
                }
            }
            // Does the provision have any definitions, and if so, is the storsel
            // at the location of one of them?
            if (provision.IsInDefinitionSection && !provision.Definitions.IsEmpty)
            {
                this.Provision = provision;

                // If the provision is in the "Definitions" section and has definitions,
                // then the first definition we find is the actual top-level definition.
                // But we have to investigate before mistakenly labeling the very first
                // word of the first sentence of the provision as "Definitions"
                Definition definition = provision.Definitions.Head;
                if (definition != null)
                {
                    int firstSubTitleSentence = 0;
                    int firstSubTitleWord = 0;

                    provision.GetFirstSubTitleWord(out firstSubTitleSentence, out firstSubTitleWord);
                    int defStartWord = definition.Location.Start.OffsetWord;

                    // First word is not always right.  The definition does not get a
                    // type that marks it as such if it's too long (b/c weird section title, etc)
                    // Need to also allow the first word after title as valid
                    if (definition.Location.Start.OffsetSentence == firstSubTitleSentence &&
                        (defStartWord == firstSubTitleWord || defStartWord == firstSubTitleWord + 1))
                    {
                        Definition = definition;

                        // If we have nothing else to guide us, this location will be the
                        // location of the definition, which will be the beginning of the
                        // first subtitle of the provision
                        if (sectionText == null)
                        {
                            newLocation.CopyFrom(definition.Location);
                            newLocation.Type = LocationType.LABEL;
                            newLocation.HasColor = false;
                            definitionFound = true;
                        }
                    }
                }
            }

            // Otherwise, we didn't find jargon or definition information, so we
            // fill in based on the subtitle location
            if (sectionText == null && !definitionFound)
            {
                this.Provision = provision;

                // Use the location from the start of the section through the first
                // full stop in the section
                docStartOffset = provision.Location.Start.OffsetSentence;
                docEndOffset = provision.Location.End.OffsetSentence;

                start = provision.Location.Start.OffsetWord;
                if (provision.IsHeaderSubTitle || provision.SubInstrumentType == SubInstrumentType.NONE)
                {
                    end = provision.Location.End.OffsetWord;    // Include the full paragraph
                }
                else
                {
                    // Numbered sub-instruments get only their first word, e.g. start 5 gives end
                    // 6, instead of the whole paragraph.
                    end = start + 1;                    // One word only
                }

                provision.InitLocation(ref newLocation, docStartOffset, start, docEndOffset, end);

                int numberFound;
                Jargon jargon = provision.JargonList.FindLocationWithin(newLocation, out numberFound);
                if (jargon != null)
                {
                    if (jargon.HasType(VALTEBEX.VELROVEX.Analyzer.Jargon.JargonTypes.JARGON_DEFINITION)
                        || jargon.HasType(VALTEBEX.VELROVEX.Analyzer.Jargon.JargonTypes.JARGON_MODIFIED_USGC))
                    {
                        // Matching definition jargon inside the section replaces the whole
                        // computed range as the label's location.
                        newLocation.CopyFrom(jargon.Location);
                        newLocation.Type = LocationType.LABEL;
                        jargon.SetAttribute(DocumentRoot.Document);
                        Jargon = jargon;
                    }
                }
                newLocation.HasColor = false;
            }
            Location = newLocation;
            // Carries error flags from the storage element onto the final location.
            Location.SetErrorFlag(storsel.Location);        // document error flags
            SetAttribute(DocumentRoot.Document);
        }
    }
}
