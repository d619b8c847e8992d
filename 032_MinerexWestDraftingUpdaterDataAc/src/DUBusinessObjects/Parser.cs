/*
 * Turns metadata XML into the updater's business objects. GetXmlDoc and GetMetaDataBlocks both
 * rewind the stream before loading it, and GetUdateDateTime reads the refresh stamp from the root.
 * The remaining methods each work on one n-metadata block. GetContentType sorts a block into
 * rules, templates or sample documents, and the Populate methods read its fields through fixed
 * XPath constants. Documents also get a folder path built from DUConfig's TemplatesFolder or
 * SampleDocsFolder plus jurisdiction, court or hierarchy levels, and each step of that path is
 * recorded in JurisdictionalPaths.
 */
using System;
using System.IO;
using System.Xml;
using System.Text;
using System.Collections.Generic;

using Minerex.West.Drafting.ServiceIntegration;
using Minerex.West.DraftingAssistant.Utilities;

namespace Minerex.West.DraftingUpdater.DataAccess.DUBusinessObjects
{
    internal class Parser
    {
        /// <summary>
        /// Folder names that GetDocFilePath inserts under the base folder to separate federal
        /// documents from state documents.
        /// </summary>
        private static String FEDERAL_LABEL = "Federal";
        private static String STATE_LABEL = "State";
        /// <summary>
        /// Wrapper placed around the copied reference or publication node and the date node, so
        /// Document.Metadata holds a single root element.
        /// </summary>
        private static String METADATA_START_TAG = "<metadata>";
        private static String METADATA_END_TAG = "</metadata>";

        /// <summary>
        /// These are compared with the number read from the source pub id in GetFederalPath. Values
        /// from FED_SUPREME_COURT to FED_APPEALS_COURT_MAX inclusive, and FED_CLAIMS_COURT, skip
        /// the state folder.
        /// </summary>
        private static Int32 FED_CLAIMS_COURT = 200407;
        private static Int32 FED_SUPREME_COURT = 209902;
        private static Int32 FED_APPEALS_COURT_MAX = 209915;

        #region XML file identifiers
        /// <summary>
        /// GetContentType compares md.infotype text against these exact strings. Any other text, or
        /// a missing node, gives Unknown.
        /// </summary>
        private static String RULES_IDENTIFIER = "da-validation-rules";
        private static String TEMPLATES_IDENTIFIER = "da-rules-compliant-templates";
        private static String SAMPLEDOCS_IDENTIFIER = "da-super-forms";
        #endregion

        #region Metadata tagpaths

        //Main Metadata Node
        private static String MAIN_METADATA_NODE = "n-metadata";
        //Refresh date/time stamp
        private static String UPDATE_DATE_NODE = "app.metadata.node/refresh.date";

        //Common to all file types
        private static String METADATA_NODE = "metadata.block";
        /// <summary>
        /// These paths are relative to the n-metadata block passed into each method, because every
        /// lookup calls SelectSingleNode on that block. UPDATE_DATE_NODE is the exception: it is
        /// read from the document root.
        /// </summary>
        private static String INFOTYPE_NODE = METADATA_NODE + "/md.infotype";
        private static String IDS_NODE = METADATA_NODE + "/md.identifiers";
        private static String DATE_NODE = METADATA_NODE + "/md.dates";
        private static String JURIS_NODE = METADATA_NODE + "/md.jurisdictions/md.jurisdiction";
        private static String PUB_IDS_NODE = METADATA_NODE + "/md.publications";
        private static String DESCRIPTION_NODE = METADATA_NODE + "/md.descriptions";        
        private static String REFERENCES_NODE = METADATA_NODE + "/md.references";

        //Sampledocs only
        private static String LAW_TYPE_NODE = METADATA_NODE + "/md.subjects/md.form.category";

        // #################################### Specific Nodes (all relative to the root node from the API) ##############################
        // Identifier specific
        private static String ID_NODE = IDS_NODE + "/md.uuid";

        // Date specific
        private static String DATE_CREATED_NODE = DATE_NODE + "/md.createddatetime";
        private static String DATE_PUBLISHED_NODE = DATE_NODE + "/md.publisheddatetime";

        // Jurisdiction specific
        private static String JURIS_STATE_NODE = JURIS_NODE + "/md.jurisstate";
        private static String JURIS_TYPE_NODE = JURIS_NODE + "/md.jurisdistrict";

        // Publication specific
        private static String PUB_ID_NODE = PUB_IDS_NODE + "/md.sourcepubid";

        // Description specific
        private static String TITLE_NODE = DESCRIPTION_NODE + "/md.title";
        /// <summary>
        /// Only the first matching status node is read.
        /// </summary>
        private static String STATUS_NODE = DESCRIPTION_NODE + "/md.westlawdescrip/md.document.statuses/md.document.status";

        #endregion

        #region Metadata for Rules only

        //Root node for all Metadata
        private static String KR_METADATA_NODE = "kr.metadata.block";
        
        //Child Nodes
        private static String COURT_NODE = KR_METADATA_NODE + "/md.kr.juris.block";        
        /// <summary>
        /// This selects every document type block, and PopulateWLDocTypes makes one WLDocType for
        /// each match.
        /// </summary>
        private static String DOCUMENT_NODE = KR_METADATA_NODE + "/md.kr.document.type.block";
        
        //Court specific (nested in COURT_NODE)
        private static String COURT_GENERAL_NODE = COURT_NODE + "/md.kr.general.court";
        private static String COURT_LOCAL_NODE = COURT_NODE + "/md.kr.local.court";
        private static String TOPIC_NODE = COURT_NODE + "/md.kr.topic";
        private static String TOPIC_ID_NODE = COURT_NODE + "/md.kr.topic.id";
        private static String SUBTOPIC_NODE = COURT_NODE + "/md.kr.subtopic";

        //Document Type specific (nested in DOCUMENT_NODE)
        private static String DOCUMENT_CATEGORY_NODE = "md.kr.document.category";
        /// <summary>
        /// These names are looked up relative to each document type block, so they have no prefix.
        /// </summary>
        private static String DOCUMENT_TYPE_NODE = "md.kr.document.type";
        private static String DOCUMENT_RULE_ID_NODE = "md.kr.keyrules.doc.guid";
        #endregion

        // ############ Specific nodes (relative to the root node from the img document metadata) ######################
        #region Image files specific
        private static String IMG_METADATA_NODE = "img.md.block";
        /// <summary>
        /// GetFileExtension keeps only the text after the last slash, so "image/png" becomes
        /// ".png".
        /// </summary>
        private static String IMG_FORMAT_NODE = IMG_METADATA_NODE + "/img.md.image.format";
        #endregion

        #region Transactionals specific
        private static String TRANS_METADATA_NODE = "md.kr.hierarchy.block";
        /// <summary>
        /// Transactional sample docs build their folders from the numbered levels of these
        /// hierarchy nodes, not from jurisdictions.
        /// </summary>
        private static String HIERARCHY_NODE = TRANS_METADATA_NODE + "/md.kr.hierarchy";
        #endregion

        /// <summary>
        /// Reads the refresh stamp as fixed-width digits: characters 0-3 are the year, 4-5 the
        /// month, 6-7 the day, 8-9 the hour, 10-11 the minute and 12-13 the second. Anything after
        /// the fourteenth character is ignored. A missing node, text shorter than 14 characters,
        /// non-digits or an impossible date all fall back to the current local time, because the
        /// catch swallows the error.
        /// </summary>
        internal static DateTime GetUdateDateTime(Stream metadataXml)
        {
            if (metadataXml == null )
            {
                throw new Exception("No xml document provided.");
            }
            
            DateTime retVal = DateTime.Now;

            // Rewinding lets the same stream be parsed again by GetMetaDataBlocks. Setting
            // Position needs a seekable stream; otherwise it throws NotSupportedException.
            metadataXml.Position = 0;
            XmlDocument xml = GetXmlDoc(metadataXml);

            //Get the refresh date              
            XmlNode dateNode = xml.DocumentElement.SelectSingleNode(UPDATE_DATE_NODE);
            if (dateNode != null)
            {
                try
                {
                    String refreshDate = dateNode.InnerText;
                    int year = Convert.ToInt32(refreshDate.Substring(0, 4));
                    int month = Convert.ToInt32(refreshDate.Substring(4, 2));
                    int day = Convert.ToInt32(refreshDate.Substring(6, 2));
                    int hour = Convert.ToInt32(refreshDate.Substring(8, 2));
                    int min = Convert.ToInt32(refreshDate.Substring(10, 2));
                    int sec = Convert.ToInt32(refreshDate.Substring(12, 2));

                    retVal = new DateTime(year, month, day, hour, min, sec);
                }
                catch
                {
                }
            }

            return retVal;
        }

        internal static XmlNodeList GetMetaDataBlocks(Stream metadataXml)
        {
            if (metadataXml == null)
            {
                throw new Exception("No xml document provided.");
            }

            metadataXml.Position = 0;
            XmlDocument xml = GetXmlDoc(metadataXml);

            // The // axis finds n-metadata elements at any depth and returns them in document
            // order. If there are none, the list comes back empty.
            return xml.SelectNodes("//" + MAIN_METADATA_NODE);
        }

        internal static XmlDocument GetXmlDoc(Stream metadataXml)
        {
            if (metadataXml == null)
            {
                throw new Exception("No xml document provided.");
            }

            metadataXml.Position = 0;
            XmlDocument doc = new XmlDocument();
            // With no resolver set, loading does not fetch external DTDs or entities that the XML
            // refers to.
            doc.XmlResolver = null;
            doc.Load(metadataXml);

            return doc;
        }

        internal static WLContentType GetContentType(XmlNode metadataXml)
        {
            XmlNode typeNode = metadataXml.SelectSingleNode(INFOTYPE_NODE);
            String infoType = typeNode != null ? typeNode.InnerText : String.Empty;
            
            if (infoType == RULES_IDENTIFIER)
            {
                return WLContentType.Rules;
            }
            else if (infoType == TEMPLATES_IDENTIFIER)
            {
                return WLContentType.Template;
            }
            else if (infoType == SAMPLEDOCS_IDENTIFIER)
            {
                return WLContentType.SampleDoc;
            }

            return WLContentType.Unknown;
        }

        /// <summary>
        /// A block with no status node counts as Approved. Text that is neither a WLContentStatus
        /// member name in exact case nor a number makes Enum.Parse throw ArgumentException, and the
        /// exception is not caught.
        /// </summary>
        internal static WLContentStatus GetPublishingStatus(XmlNode metadataXml)
        {
            XmlNode statusNode = metadataXml.SelectSingleNode(STATUS_NODE);
            if (statusNode == null)
            {
                return WLContentStatus.Approved;
            }

            return (WLContentStatus)Enum.Parse(typeof(WLContentStatus), statusNode.InnerText);
        }

        /// <summary>
        /// A block with no category node counts as State. Otherwise the text is parsed
        /// case-sensitively, and text that does not match a member throws.
        /// </summary>
        internal static LawType GetLawType(XmlNode metadataXml)
        {
            XmlNode lawTypeNode = metadataXml.SelectSingleNode(LAW_TYPE_NODE);
            if (lawTypeNode == null)
            {
                return LawType.State;
            }
            
            return (LawType)Enum.Parse(typeof(LawType), lawTypeNode.InnerText);
        }

        /// <summary>
        /// The uuid text becomes the file name. If the block has no uuid, the name is empty.
        /// </summary>
        internal static String GetFileName(XmlNode metadataXml)
        {
            XmlNode idNode = metadataXml.SelectSingleNode(ID_NODE);
            if (idNode == null)
            {
                return String.Empty;
            }

            return idNode.InnerText;
        }

        internal static String GetFileExtension(XmlNode metadataXml)
        {
            XmlNode formatNode = metadataXml.SelectSingleNode(IMG_FORMAT_NODE);
            String imgFormat = formatNode != null ? formatNode.InnerText : String.Empty;

            if (imgFormat != String.Empty)
            {
                // Text with no slash gets a dot in front of the whole text, so "pdf" gives ".pdf".
                // With no format node the extension is empty, and names are built without one.
                return "." + imgFormat.Substring(imgFormat.LastIndexOf('/') + 1);
            }

            return imgFormat;
        }

        #region Populate Business Objects
        /// <summary>
        /// District text is parsed ignoring case, so "feapp" matches FEAPP. For FE and FEAPP, the
        /// name is the district text itself. Every other value, including text that does not parse,
        /// takes the state node's text instead. If there is no district node, the name stays unset.
        /// Each call makes a new ID, so reading the same metadata twice gives two different IDs.
        /// </summary>
        internal static Jurisdiction PopulateJurisdictionFromMetadata(XmlNode metadata, DateTime updateDateTime)
        {
            if (metadata == null)
            {
                throw new Exception("Cannot populate jurisdiction.  Metadata missing.");
            }

            Jurisdiction jur = new Jurisdiction();

            XmlNode type = metadata.SelectSingleNode(JURIS_TYPE_NODE);
            if (type != null)
            {
                String jurisType = type.InnerText;
                WLJurisdictionType t = WLJurisdictionType.Unknown;
                try
                {
                    t = (WLJurisdictionType)Enum.Parse(typeof(WLJurisdictionType), jurisType, true);
                }
                catch
                {

                }
                switch (t)
                {
                    case WLJurisdictionType.FE:
                    case WLJurisdictionType.FEAPP:
                        jur.JurisdictionName = type.InnerText;
                        break;
                    default:
                        type = metadata.SelectSingleNode(JURIS_STATE_NODE);
                        if (type != null)
                        {
                            jur.JurisdictionName = type.InnerText;
                        }
                        break;
                }
            }

            jur.ID = Guid.NewGuid();
            jur.UpdateDateTime = updateDateTime;

            return jur;

        }

        /// <summary>
        /// Missing court, pub id or district nodes become empty strings, not null.
        /// </summary>
        internal static Court PopulateCourt(XmlNode metadata)
        {
            if (metadata == null)
            {
                throw new Exception("Cannot populate court.  Metadata missing.");
            }

            Court court = new Court();
            XmlNode node = null;

            //ID will always be placed in the ID column
            //Default new guid.  Will be overwritten if court existed before
            court.ID = Guid.NewGuid();

            node = metadata.SelectSingleNode(COURT_GENERAL_NODE);
            court.GeneralCourt = node != null ? node.InnerText : String.Empty;
            node = metadata.SelectSingleNode(COURT_LOCAL_NODE);
            court.LocalCourt = node != null ? node.InnerText : String.Empty;
            node = metadata.SelectSingleNode(PUB_ID_NODE);
            court.SourcePubID = node != null ? node.InnerText : String.Empty;
            node = metadata.SelectSingleNode(JURIS_TYPE_NODE);
            court.JurisdictionType = node != null ? node.InnerText : String.Empty;

            //Determine the sort order by jurisdiction type
            WLJurisdictionType t = WLJurisdictionType.Unknown;
            try
            {
                // The parse here does not ignore case, unlike the path builders, so "fe" stays
                // Unknown. The sort order is the enum's numeric value, which is Unknown's value
                // when the text is missing or does not match.
                t = (WLJurisdictionType)Enum.Parse(typeof(WLJurisdictionType), court.JurisdictionType);
            }
            catch
            {
            }
            court.JurisdictionTypeOrder = (int)t;

            return court;
        }

        /// <summary>
        /// Each doc type gets a new ID and shares the block's uuid as RulesID and the given court
        /// ID. The uuid, category and type nodes are read without null checks, so each of them must
        /// be present.
        /// </summary>
        internal static List<WLDocType> PopulateWLDocTypes(XmlNode metadata, Guid courtID)
        {
            if (metadata == null)
            {
                throw new Exception("Cannot populate doc types.  Metadata missing.");
            }

            List<WLDocType> retVal = new List<WLDocType>();
            String rulesID = metadata.SelectSingleNode(ID_NODE).InnerText;
            XmlNodeList docTypeList = metadata.SelectNodes(DOCUMENT_NODE);

            foreach (XmlNode typeNode in docTypeList)
            {
                WLDocType docType = new WLDocType();
                docType.ID = Guid.NewGuid();
                docType.CourtID = courtID;
        
                // Category and type text pass through TranslateProblemChars. The key rules doc ID
                // and the rules ID are stored exactly as read.
                docType.Category = TranslateProblemChars(typeNode.SelectSingleNode(DOCUMENT_CATEGORY_NODE).InnerText);
                docType.Type = TranslateProblemChars(typeNode.SelectSingleNode(DOCUMENT_TYPE_NODE).InnerText);
                XmlNode ruleIDNode = typeNode.SelectSingleNode(DOCUMENT_RULE_ID_NODE);

                //KeyRulesDoc connection was made in the 11/2 Drop.
                if (ruleIDNode != null)
                {
                    docType.KeyRulesDocID = typeNode.SelectSingleNode(DOCUMENT_RULE_ID_NODE).InnerText;
                }
                else
                {
                    // If there is no rule ID node, an empty string is stored in place of null.
                    docType.KeyRulesDocID = "";
                }
                docType.RulesID = rulesID;

                retVal.Add(docType);
            }

            return retVal;
        }

        /// <summary>
        /// Fills the metadata fields through the one-argument overload, then stores the whole rules
        /// file as its OuterXml string. The file stream is loaded from its current position and is
        /// not rewound first.
        /// </summary>
        internal static Ruleset PopulateRuleset(XmlNode metadata, Stream rulesetFile)
        {
            if (metadata == null)
            {
                throw new Exception("Rules metadata missing.");
            }

            if (rulesetFile == null)
            {
                throw new Exception("Rules file missing.");
            }

            //The metadata is the same so just use that to populate the ruleset
            Ruleset rules = PopulateRuleset(metadata);

            //Now populate with the contents of the file
            XmlDocument rulesDoc = new XmlDocument();
            rulesDoc.XmlResolver = null;
            rulesDoc.Load(rulesetFile);
            rules.Rules = rulesDoc.OuterXml;

            return rules;
        }

        internal static Ruleset PopulateRuleset(XmlNode metadata)
        {
            if (metadata == null)
            {
                throw new Exception("Rules metadata missing.");
            }

            XmlNode node = null;
            Ruleset ruleset = new Ruleset();

            node = metadata.SelectSingleNode(ID_NODE);
            ruleset.ID = node != null ? node.InnerText : String.Empty;
            node = metadata.SelectSingleNode(DATE_CREATED_NODE);
            ruleset.CreatedDateTime = node != null ? node.InnerText : String.Empty;
            node = metadata.SelectSingleNode(DATE_PUBLISHED_NODE);
            ruleset.PublishedDateTime = node != null ? node.InnerText : String.Empty;
            node = metadata.SelectSingleNode(PUB_ID_NODE);
            ruleset.SourcePubID = node != null ? node.InnerText : String.Empty;
            ruleset.PublishingStatus = GetPublishingStatus(metadata);
            // Created and published dates are copied as raw text without parsing. UpdateDateTime
            // is the current local time, not the stamp from GetUdateDateTime.
            ruleset.UpdateDateTime = DateTime.Now;


            return ruleset;
        }

        /// <summary>
        /// Returns null when the block's law type differs from the one requested, so callers have
        /// to skip null results. For example, a block with no category node counts as State and is
        /// dropped when Transactional is requested.
        /// </summary>
        internal static Document PopulateSampleDoc(XmlNode metadata, LawType lawType)
        {
            if (metadata == null)
            {
                throw new Exception("Sample doc metadata missing.");
            }

            //Parse the law type
            LawType dt = GetLawType(metadata);

            //Determine whether this sample doc is the correct type
            //This eliminates the need for store procedures to go 
            //through a validation process
            if (dt != lawType)
            {
                return null;
            }

            //Instantiate the new document
            Document sampleDoc = new Document();

            XmlNode node = null;

            node = metadata.SelectSingleNode(ID_NODE);
            sampleDoc.ID = node != null ? node.InnerText : String.Empty;
            node = metadata.SelectSingleNode(TITLE_NODE);
            String fileExtension = GetFileExtension(metadata);
            // The name is the title plus the extension, so title "Motion" with format "image/png"
            // becomes "Motion.png". With no title node the name is empty, even when there is an
            // extension.
            sampleDoc.Name = node != null ? node.InnerText + fileExtension : String.Empty;
            sampleDoc.FileExtension = fileExtension;
            sampleDoc.PublishingStatus = GetPublishingStatus(metadata);

            //Append all publications related to document
            StringBuilder metadataStr = new StringBuilder(METADATA_START_TAG);
            node = metadata.SelectSingleNode(REFERENCES_NODE);
            if (node != null)
            {
                metadataStr.Append(node.OuterXml);
            }

            //Append dates
            node = metadata.SelectSingleNode(DATE_NODE);
            if (node != null)
            {
                metadataStr.Append(node.OuterXml);
            }
            metadataStr.Append(METADATA_END_TAG);
            sampleDoc.Metadata = metadataStr.ToString();

            List<String> jurisPaths;

            // Transactional docs take their folders from the hierarchy levels. All other law types
            // use jurisdiction and court folders under SampleDocsFolder.
            if (lawType == LawType.Transactional)
            {
                sampleDoc.Path = GetTransactionalFilePath(metadata, out jurisPaths);
                sampleDoc.JurisdictionalPaths = jurisPaths;
            }
            else
            {
                sampleDoc.Path = GetDocFilePath(metadata, WLContentType.SampleDoc, out jurisPaths);
                sampleDoc.JurisdictionalPaths = jurisPaths;
            }

            sampleDoc.UpdateDateTime = DateTime.Now;

            return sampleDoc;
        }

        /// <summary>
        /// Works like PopulateSampleDoc, with three differences: there is no law type filter,
        /// publications are copied in place of references, and paths go under TemplatesFolder.
        /// </summary>
        internal static Document PopulateTemplate(XmlNode metadata)
        {
            if (metadata == null)
            {
                throw new Exception("Template metadata missing.");
            }

            Document template = new Document();

            XmlNode node = null;

            node = metadata.SelectSingleNode(ID_NODE);
            template.ID = node != null ? node.InnerText : String.Empty;
            node = metadata.SelectSingleNode(TITLE_NODE);
            String fileExtension = GetFileExtension(metadata);
            template.Name = node != null ? node.InnerText + fileExtension : String.Empty;
            template.FileExtension = fileExtension;
            template.PublishingStatus = GetPublishingStatus(metadata);

            //Append all publications related to document
            StringBuilder metadataStr = new StringBuilder(METADATA_START_TAG);
            node = metadata.SelectSingleNode(PUB_IDS_NODE);
            if (node != null)
            {
                metadataStr.Append(node.OuterXml);
            }

            //Append dates
            node = metadata.SelectSingleNode(DATE_NODE);
            if (node != null)
            {
                metadataStr.Append(node.OuterXml);
            }
            metadataStr.Append(METADATA_END_TAG);
            template.Metadata = metadataStr.ToString();

            List<String> jurisPaths;
            template.Path = GetDocFilePath(metadata, WLContentType.Template, out jurisPaths);
            template.JurisdictionalPaths = jurisPaths;
            template.UpdateDateTime = DateTime.Now;

            return template;
        }

        /// <summary>
        /// Picks the base folder by doc type, then adds Federal or State and deeper folders.
        /// District "FEAPP" gives SampleDocsFolder\Federal and then GetFederalPath. District "XYZ"
        /// does not parse, so it gives SampleDocsFolder\State and then GetStatePath. Only when the
        /// district node is missing is no State label added, and the state folders then sit
        /// directly under the base folder.
        /// </summary>
        private static String GetDocFilePath(XmlNode metadata, WLContentType docType, out List<String> jurisPaths)
        {
            if (metadata == null)
            {
                throw new Exception("Document metadata missing.");
            }

            jurisPaths = new List<string>();
            XmlNode node = null;
            String path = String.Empty;

            if (docType == WLContentType.Template)
            {
                path = DUConfig.Instance.TemplatesFolder;
            }
            else
            {
                path = DUConfig.Instance.SampleDocsFolder;
            }

            node = metadata.SelectSingleNode(JURIS_TYPE_NODE);
            if (node != null)
            {
                String jurisType = node.InnerText;
                WLJurisdictionType t = WLJurisdictionType.Unknown;
                try
                {
                    t = (WLJurisdictionType)Enum.Parse(typeof(WLJurisdictionType), jurisType, true);
                }
                catch
                {
                }
                switch (t)
                {
                    case WLJurisdictionType.FE:
                    case WLJurisdictionType.FEAPP:
                        path = Path.Combine(path, FEDERAL_LABEL);
                        path = GetFederalPath(metadata, docType, path, ref jurisPaths);
                        break;
                    default:
                        path = Path.Combine(path, STATE_LABEL);
                        path = GetStatePath(metadata, path, ref jurisPaths);
                        break;
                }

            }
            else
            {
                //STATE is the default
                path = GetStatePath(metadata, path, ref jurisPaths);
            }

            return path;
        }

        /// <summary>
        /// Walks levels 1 up to the number of hierarchy nodes and looks up each level by its level
        /// attribute, so the attribute decides the order, not document order. A missing or empty
        /// level is skipped. For example, level 1 "Contracts" and level 2 "Leases" give
        /// SampleDocsFolder\Contracts\Leases, with both steps recorded in jurisPaths.
        /// </summary>
        private static String GetTransactionalFilePath(XmlNode metadata, out List<String> jurisPaths)
        {
            if (metadata == null)
            {
                throw new Exception("Document metadata missing.");
            }

            jurisPaths = new List<string>();
            XmlNodeList hierachyNodes = null;
            XmlNode node = null;
            String path = DUConfig.Instance.SampleDocsFolder;

            //"md.kr.hierarchy.block/md.kr.hierarchy
            hierachyNodes = metadata.SelectNodes(HIERARCHY_NODE);

            if (hierachyNodes != null)
            {
                // Start at 1 because we're not originating path with webdrafting
                for (int i = 1; i <= hierachyNodes.Count; i++)
                {
                    //Now traverse the different levels and build the folder structure
                    node = metadata.SelectSingleNode("descendant::" + HIERARCHY_NODE + "[@level='" + i + "']");

                    // A level number above the node count is never looked up, so with two
                    // hierarchy nodes a level="3" node is ignored.
                    if (node != null && node.InnerText != String.Empty)
                    {
                        path = CombineFolder(path, node.InnerText);
                        jurisPaths.Add(path);
                    }
                }
            }

            return path;
        }

        /// <summary>
        /// Adds the state folder first, then one folder that joins the general and local court
        /// names with a comma. General "District" and local "North" under state "TX" give
        /// ...\TX\District, North, with two entries in jurisPaths. With only a local court, that
        /// folder is just "North".
        /// </summary>
        private static String GetStatePath(XmlNode metadata, String path, ref List<String> jurisPaths)
        {
            Boolean hasGeneral = false;
            XmlNode node = null;            

            //Not applicable for transactionals
            //Do this check first since it's only one level
            node = metadata.SelectSingleNode(JURIS_STATE_NODE);
            if (node != null)
            {
                path = CombineFolder(path, node.InnerText);
                jurisPaths.Add(path);
            }

            StringBuilder localPath = new StringBuilder();
            //Now take care of general and local courts
            node = metadata.SelectSingleNode(COURT_GENERAL_NODE);
            if (node != null)
            {
                localPath.Append(node.InnerText);
                hasGeneral = true;
            }

            node = metadata.SelectSingleNode(COURT_LOCAL_NODE);
            if (node != null)
            {
                // The comma is added only when the local court text is non-empty, so an empty
                // local node leaves the general name unchanged.
                if (hasGeneral && node.InnerText != "")
                {
                    localPath.Append(", ");
                }
                localPath.Append(node.InnerText);
            }

            //Combine
            if (localPath.Length > 0)
            {
                path = CombineFolder(path, localPath.ToString());
                jurisPaths.Add(path);
            }

            return path;
        }

        /// <summary>
        /// The court folders added here depend on the book ID and the doc type. Each folder is
        /// added only when its node exists, and every folder added is also recorded in jurisPaths.
        /// </summary>
        private static String GetFederalPath(XmlNode metadata, WLContentType docType, String path, ref List<String> jurisPaths)
        {
            XmlNode node = null;
            StringBuilder localPath = new StringBuilder();
            // The source pub id's text is read as the book ID.
            node = metadata.SelectSingleNode(PUB_ID_NODE);
            // A missing source pub id node gives book ID 0, which falls outside every federal range
            // and so takes the state and local branches. Non-numeric text throws here.
            Int32 bookID = node == null ? 0 : Convert.ToInt32(node.InnerText);

            // Only templates get a general court folder. Sample docs go straight to the state or
            // local folders.
            if (docType == WLContentType.Template)
            {
                node = metadata.SelectSingleNode(COURT_GENERAL_NODE);
                if (node != null)
                {
                    path = CombineFolder(path, node.InnerText);
                    jurisPaths.Add(path);
                }
            }

            // Trace: 209910 lies between FED_SUPREME_COURT and FED_APPEALS_COURT_MAX, so it gets
            // no state folder but does get the local one. FED_SUPREME_COURT and FED_CLAIMS_COURT
            // skip both folders. Any other number, including 0, gets both folders when their nodes
            // exist.
            if ((bookID < FED_SUPREME_COURT || bookID > FED_APPEALS_COURT_MAX) && bookID != FED_CLAIMS_COURT)
            {
                node = metadata.SelectSingleNode(JURIS_STATE_NODE);
                if (node != null)
                {
                    path = CombineFolder(path, node.InnerText);
                    jurisPaths.Add(path);
                }
            }

            if (bookID != FED_SUPREME_COURT && bookID != FED_CLAIMS_COURT)
            {
                node = metadata.SelectSingleNode(COURT_LOCAL_NODE);
                if (node != null)
                {
                    localPath.Append(node.InnerText);
                }

                if (localPath.Length > 0)
                {
                    path = CombineFolder(path, localPath.ToString());
                    jurisPaths.Add(path);
                }
            }

            return path;
        }
        #endregion

        /// <summary>
        /// Rejects a rooted folder, and any segment made only of two or more dots and spaces,
        /// because Path.Combine would otherwise let metadata text replace the base path or climb
        /// above it. "Texas/.." throws on "..", while "." and "St. Louis" pass. The split is used
        /// only for the check; the original text is combined, so a value containing separators
        /// creates nested folders.
        /// </summary>
        private static String CombineFolder(String path, String folder)
        {
            if (Path.IsPathRooted(folder))
            {
                throw new Exception("Invalid folder name in metadata: " + folder);
            }

            foreach (String part in folder.Split(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar))
            {
                String p = part.Trim();
                if (p.Length > 1 && p.Trim('.').Trim().Length == 0)
                {
                    throw new Exception("Invalid folder name in metadata: " + folder);
                }
            }

            return Path.Combine(path, folder);
        }

        /// <summary>
        /// Every other character is copied unchanged. Null or empty input is returned as it came
        /// in.
        /// </summary>
        private static String TranslateProblemChars(String str)
        {
            if (!String.IsNullOrEmpty(str))
            {
                char[] chars = str.ToCharArray();

                for (int i = 0; i < chars.Length; i++)
                {
                    int val = Convert.ToInt32(chars[i]);

                    // Convert closing single quote to '
                    if (val == 8217)
                    {
                        val = 39;
                    }

                    chars[i] = Convert.ToChar(val);
                }

                return new String(chars);
            }

            return str;
        }

    }// end: class - Parser

}// end: namespace
