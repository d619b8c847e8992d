using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using Ionic.Zip;
using Minerex.West.Drafting.ServiceIntegration;
using Minerex.West.DraftingAssistant.Utilities;

namespace Minerex.West.DraftingUpdater.DataAccess.DUBusinessObjects
{
    /// <summary>
    /// Entry points that turn downloaded zip packages into rulesets, templates and sample documents
    /// and store them by jurisdiction.
    /// </summary>
    public class UpdateImplementer
    {
        #region Static Constants

        /// <summary>
        /// A regex character class built from every character that is not allowed in a file name,
        /// used to clean document names.
        /// </summary>
        private static string
            BAD_FILE_CHARS = "[" + new string(Path.GetInvalidFileNameChars()) + "]";

        #endregion

        #region Public Methods

        /// <summary>
        /// Every metadata block updates its own jurisdiction, but the documents are filed under the
        /// jurisdiction from the last block only; a stream with no blocks leaves it null.
        /// </summary>
        public static void ProcessMetadataFileStream(Stream metadataStream, LawType lawType)
        {
            DUConfig config = DUConfig.Instance;
            List<Ruleset> rulesetsToUpdate = new List<Ruleset>();
            List<Document> templatesToUpdate = new List<Document>();
            List<Document> sampleDocsToUpdate = new List<Document>();
            Jurisdiction jurisdiction = null;

            // save the file for debug purposes
            if (config.Debug)
            {
                // save the file to the log folder
                string filePath = Path.Combine(config.LocalFileRoot, "Logs");
                if (!Directory.Exists(filePath)) { Directory.CreateDirectory(filePath); }
                filePath = Path.Combine(filePath, config.MetadataFileName);
                CommonUtils.SaveStreamToFile(filePath, metadataStream);
            }

            // get the xml nodes from the metadata file
            // only get the XmlNodes with the id ruleset_details_rtf
            // we don't need other details at this point
            XmlNodeList xmlNodes = Parser.GetMetaDataBlocks(metadataStream);

            // we have metadata nodes
            if (xmlNodes.Count > 0)
            {
                // get the processed date out of the metadata file
                var processedDate = Parser.GetUdateDateTime(metadataStream);

                // loop through the nodes
                foreach (XmlNode currXmlNode in xmlNodes)
                {
                    // determine the type of data
                    WLContentType dataType = Parser.GetContentType(currXmlNode);

                    // set the jurisdiction information
                    jurisdiction = Parser.PopulateJurisdictionFromMetadata(currXmlNode, processedDate);

                    // insert or update the jurisdiction
                    jurisdiction = Database.InsertOrUpdateJurisdiction(jurisdiction);

                    // Any content type other than rules, template or sample document aborts the
                    // whole file, and whatever was collected from it so far is discarded.
                    switch (dataType)
                    {
                        case WLContentType.Rules:
                            Ruleset ruleset = ProcessRuleset(currXmlNode, jurisdiction);
                            if (ruleset != null)
                            {
                                rulesetsToUpdate.Add(ruleset);
                            }
                            break;

                        case WLContentType.Template:
                            Document templateFile = Parser.PopulateTemplate(currXmlNode);
                            if (templateFile != null)
                            {
                                templatesToUpdate.Add(templateFile);
                            }
                            break;

                        case WLContentType.SampleDoc:
                            Document sampledocFile = Parser.PopulateSampleDoc(currXmlNode, lawType);
                            if (sampledocFile != null)
                            {
                                sampleDocsToUpdate.Add(sampledocFile);
                            }
                            break;

                        default:
                            throw new Exception("Unknown data type.  Cannot process");
                    }
                }
            }

            // insert or update the ruleset, sampledocs and templates
            if (rulesetsToUpdate.Count > 0) { Database.InsertOrUpdateRulesets(rulesetsToUpdate); }
            if (templatesToUpdate.Count > 0)
            {
                // set the folder type - won't support admin yet, but review of upstream
                // code will be used
                var folderType = DAFolderType.StateTemplatesReady;
                // Federal law types go to the federal folders; every other law type goes to the
                // state folders.
                if (lawType == LawType.F) { folderType = DAFolderType.FederalTemplatesReady; }
                Database.InsertOrUpdateDocs(templatesToUpdate, jurisdiction, folderType);
            }
            if (sampleDocsToUpdate.Count > 0)
            {
                // set the folder type - won't support admin yet, but review of upstream
                // code will be used
                var folderType = DAFolderType.StateSampleDocsReady;
                if (lawType == LawType.F) { folderType = DAFolderType.FederalSampleDocsReady; }
                Database.InsertOrUpdateDocs(sampleDocsToUpdate, jurisdiction, folderType);
            }
        }

        /// <summary>
        /// Each zip entry is handled as its own metadata file, so every entry is written to the
        /// store before the next one is read.
        /// </summary>
        public static void ProcessZipStream(Stream zipFile, LawType lawType)
        {
            Config config = new Config();

            // save to the file system because MACROs seem to have issues with the Ionic zip library
            if (config.SaveZipToFileSystem)
            {
                // file was not zipped correctly and passed validation
                bool invalidZip = false;

                // generate a random file name that will not clash
                Guid tempZipFileGuid = Guid.NewGuid();
                // The path is built by plain concatenation, so UserDocAccess must end with a
                // separator, and the temp folder must be usable by SaveStreamToFile.
                string filePath = config.UserDocAccess + config.UserID + "\\temp\\" + tempZipFileGuid.ToString() + ".zip";

                // create the file
                FileStream fileStream = null;
                ZipFile zipFileObject = null;
                try
                {
                    // save the file
                    CommonUtils.SaveStreamToFile(filePath, zipFile);

                    // read the zip file
                    fileStream = new FileStream(filePath, FileMode.Open);
                    // Extraction needs the whole archive; with the file system option the archive
                    // is read back from the saved copy instead of the incoming stream.
                    using (var customerZip = ZipFile.Read(fileStream))
                    {
                        zipFileObject = customerZip;

                        foreach (string file in customerZip.EntryFileNames)
                        {
                            // pass this file to be processed for its xml
                            using (MemoryStream ms = new MemoryStream())
                            {
                                customerZip[file].Extract(ms);
                                // pass it to be processed
                                ProcessMetadataFileStream(ms, lawType);
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    invalidZip = true;
                    throw;
                }
                finally
                {
                    // Clean-up errors are swallowed so that they cannot replace an exception
                    // already being rethrown from the try block.
                    try
                    {
                        if (zipFileObject != null)
                        {
                            zipFileObject.Dispose();
                        }

                        if (fileStream != null)
                        {
                            fileStream.Close();
                        }

                        // delete it
                        if (!invalidZip && config.SaveZipToFileSystem)
                        {
                            File.Delete(filePath);
                        }

                        // Runs whether or not the zip was valid, so the temp copy is removed in
                        // every case.
                        File.Delete(filePath);
                    }
                    catch (Exception) { } // do not throw anything at this point
                }
            }
            else
            {
                ZipFile zipFileObject = null;
                try
                {
                    // read the zip file
                    using (var customerZip = ZipFile.Read(zipFile))
                    {
                        zipFileObject = customerZip;

                        foreach (string file in customerZip.EntryFileNames)
                        {
                            // pass this file to be processed for its xml
                            using (MemoryStream ms = new MemoryStream())
                            {
                                customerZip[file].Extract(ms);
                                // pass it to be processed
                                ProcessMetadataFileStream(ms, lawType);
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    throw;
                }
                finally
                {
                    try
                    {
                        if (zipFileObject != null)
                        {
                            zipFileObject.Dispose();
                        }
                    }
                    catch (Exception) { } // do not throw anything at this point
                }
            }
        }

        /// <summary>
        /// All entries are gathered first and stored in one pass, and the jurisdiction record is
        /// saved only after its documents.
        /// </summary>
        public static void ProcessZipStream(Stream zipFile, string jurisdiction)
        {
            bool jurisdictionExists = false;
            List<Ruleset> rulesetsToUpdate = new List<Ruleset>();
            List<Document> templatesToUpdate = new List<Document>();
            List<Document> sampleDocsToUpdate = new List<Document>();

            // jurisdiction object to work with
            var config = DUConfig.Instance;
            var userConfig = new Config();
            Jurisdiction currJurisdiction = GetCurrentJurisdictionObject(jurisdiction, out jurisdictionExists);

            if (userConfig.SaveZipToFileSystem)
            {
                // generate a random file name that will not clash
                Guid tempZipFileGuid = Guid.NewGuid();
                // Here the stream is saved before the try block, so a failure while saving gets
                // none of the clean-up below.
                string filePath = userConfig.UserDocAccess + userConfig.UserID + "\\temp\\" + tempZipFileGuid.ToString() + ".zip";

                // save the file
                CommonUtils.SaveStreamToFile(filePath, zipFile);

                // create the file
                FileStream fileStream = null;
                ZipFile zipFileObject = null;
                try
                {
                    // open the file
                    fileStream = new FileStream(filePath, FileMode.Open);

                    // read the zip file
                    using (var customerZip = ZipFile.Read(fileStream))
                    {
                        zipFileObject = customerZip;
                        // An empty archive stores no documents and only touches an existing
                        // jurisdiction's update time; it never creates a new jurisdiction.
                        if (customerZip.EntryFileNames.Count > 0)
                        {
                            foreach (string file in customerZip.EntryFileNames)
                            {
                                // pass this file to be processed for its xml
                                using (MemoryStream ms = new MemoryStream())
                                {
                                    customerZip[file].Extract(ms);
                                    // pass it to be processed
                                    ProcessMetadataFileStream(ms, currJurisdiction, ref rulesetsToUpdate, ref templatesToUpdate, ref sampleDocsToUpdate);
                                }
                            }

                            // insert or update the documents
                            InsertMetadata(currJurisdiction, rulesetsToUpdate, templatesToUpdate, sampleDocsToUpdate);

                            // insert or update the jurisdiction
                            currJurisdiction = Database.InsertOrUpdateJurisdiction(currJurisdiction);
                        }
                        else
                        {
                            // no metadata files were found
                            // update servers last udpate date on the juris object
                            if (jurisdictionExists)
                            {
                                // update the jurisdiction
                                currJurisdiction = Database.InsertOrUpdateJurisdiction(currJurisdiction);
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    throw;
                }
                finally
                {
                    try
                    {
                        if (zipFileObject != null)
                        {
                            zipFileObject.Dispose();
                        }

                        if (fileStream != null)
                        {
                            fileStream.Close();
                        }
                    }
                    catch (Exception) { } // do not throw anything at this point
                }
            }
            else
            {
                // no need to save to the file system
                // just open the stream and iterate the stream

                // read the zip file
                ZipFile zipFileObject = null;
                try
                {
                    // read the zip file
                    using (var customerZip = ZipFile.Read(zipFile))
                    {
                        zipFileObject = customerZip;
                        if (customerZip.EntryFileNames.Count > 0)
                        {
                            foreach (string file in customerZip.EntryFileNames)
                            {
                                // pass this file to be processed for its xml
                                using (MemoryStream ms = new MemoryStream())
                                {
                                    customerZip[file].Extract(ms);
                                    // pass it to be processed
                                    ProcessMetadataFileStream(ms, currJurisdiction, ref rulesetsToUpdate, ref templatesToUpdate, ref sampleDocsToUpdate);
                                }
                            }
                            // insert or update the documents
                            InsertMetadata(currJurisdiction, rulesetsToUpdate, templatesToUpdate, sampleDocsToUpdate);

                            // insert or update the jurisdiction
                            currJurisdiction = Database.InsertOrUpdateJurisdiction(currJurisdiction);
                        }
                        else
                        {
                            // no metadata files were found
                            // update servers last udpate date on the juris object
                            if (jurisdictionExists)
                            {
                                // update the jurisdiction
                                currJurisdiction = Database.InsertOrUpdateJurisdiction(currJurisdiction);
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    throw;
                }
                finally
                {
                    try
                    {
                        if (zipFileObject != null)
                        {
                            zipFileObject.Dispose();
                        }
                    }
                    catch (Exception) { } // do not throw anything at this point
                }
            }
        }

        /// <summary>
        /// Returns whatever the database layer reports, without filtering.
        /// </summary>
        public static List<Jurisdiction> GetJurisdictions()
        {
            return Database.GetJurisdictions();
        }

        /// <summary>
        /// A null or empty name is refused before anything reaches the database.
        /// </summary>
        public static void DeleteJurisdiction(string JurisdictionName)
        {
            if (string.IsNullOrEmpty(JurisdictionName)) { throw new Exception("Cannot delete jurisdiction.  Name not provided"); }

            Database.DeleteJurisidictionContent(JurisdictionName, DALocationType.World);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Reuses the stored ID when the name is already known so that the later save updates that
        /// record instead of adding a duplicate; otherwise it mints a fresh ID.
        /// </summary>
        private static Jurisdiction GetCurrentJurisdictionObject(string jurisdiction, out bool jurisdictionExists)
        {
            jurisdictionExists = false;

            Jurisdiction currJurisdiction = new Jurisdiction();
            currJurisdiction.JurisdictionName = jurisdiction;
            currJurisdiction.UpdateDateTime = DateTime.Now;

            Guid existingJurisID = Database.GetJurisdictionID(currJurisdiction.JurisdictionName);

            if (existingJurisID != Guid.Empty)
            {
                currJurisdiction.ID = existingJurisID;
                jurisdictionExists = true;
            }
            else
            {
                currJurisdiction.ID = Guid.NewGuid();
            }

            return currJurisdiction;
        }

        /// <summary>
        /// Unlike the public overload, this one stores nothing; it fills the caller's lists, and
        /// sample documents are always treated as state law.
        /// </summary>
        private static void ProcessMetadataFileStream(Stream metadataStream, Jurisdiction jurisdiction, ref List<Ruleset> rulesets, ref List<Document> templates, ref List<Document> sampleDocs)
        {
            // get the xml nodes from the metadata file
            // only get the XmlNodes with the id ruleset_details_rtf
            // we don't need other details at this point
            XmlNodeList xmlNodes = Parser.GetMetaDataBlocks(metadataStream);

            // loop through the nodes
            foreach (XmlNode currXmlNode in xmlNodes)
            {
                // determine the type of data
                WLContentType dataType = Parser.GetContentType(currXmlNode);

                switch (dataType)
                {
                    case WLContentType.Rules:
                        Ruleset ruleset = ProcessRuleset(currXmlNode, jurisdiction);
                        if (ruleset != null)
                        {
                            rulesets.Add(ruleset);
                        }
                        break;

                    case WLContentType.Template:
                        Document templateFile = Parser.PopulateTemplate(currXmlNode);
                        if (templateFile != null)
                        {
                            templates.Add(templateFile);
                        }
                        break;

                    case WLContentType.SampleDoc:
                        Document sampledocFile = Parser.PopulateSampleDoc(currXmlNode, LawType.S);
                        if (sampledocFile != null)
                        {
                            sampleDocs.Add(sampledocFile);
                        }
                        break;

                    default:
                        throw new Exception("Unknown data type.  Cannot process");
                }
            }

        }

        /// <summary>
        /// Used for the named-jurisdiction path, so templates and sample documents always go to the
        /// state folders.
        /// </summary>
        private static void InsertMetadata(Jurisdiction juris, List<Ruleset> rulesets, List<Document> templates, List<Document> sampleDocs)
        {
            // insert or update the ruleset, sampledocs and templates
            if (rulesets.Count > 0) { Database.InsertOrUpdateRulesets(rulesets); }
            if (templates.Count > 0)
            {
                // won't support admin at this point
                var folderType = DAFolderType.StateTemplatesReady;
                Database.InsertOrUpdateDocs(templates, juris, folderType);
            }
            if (sampleDocs.Count > 0)
            {
                // won't support admin at this point
                var folderType = DAFolderType.StateSampleDocsReady;
                Database.InsertOrUpdateDocs(sampleDocs, juris, folderType);
            }
        }

        /// <summary>
        /// Court and document types are read from the same metadata block; the document types are
        /// linked to the court through its ID.
        /// </summary>
        private static Ruleset ProcessRuleset(XmlNode metadata, Jurisdiction juris)
        {
            Ruleset ruleset = null;

            // populate the ruleset object
            ruleset = Parser.PopulateRuleset(metadata);
            ruleset.Jurisdiction = juris;

            // populate the court
            var court = Parser.PopulateCourt(metadata);
            ruleset.Court = court;

            // populate the WLDoctypes
            var wlDocTypes = Parser.PopulateWLDocTypes(metadata, court.ID);
            ruleset.WLDocTypes = wlDocTypes;

            return ruleset;
        }

        /// <summary>
        /// A sample document is built only when its file is in the archive; otherwise this returns
        /// null.
        /// </summary>
        private static Document ProcessSampleDoc(XmlNode metadata, ZipFile zip)
        {
            // we only want the sample doc if the document exists
            // there is no way to verify that we have the file otherwise
            // remove all special characters from the name
            string fileName = Parser.GetFileName(metadata) + Parser.GetFileExtension(metadata);

            Document sampleDoc = null;

            if (zip.EntryFileNames.Contains(fileName))
            {
                // populate the sample doc object
                sampleDoc = Parser.PopulateSampleDoc(metadata, LawType.S);
                // Each character that is not allowed in a file name becomes ", ", for example
                // "A/B" becomes "A, B".
                sampleDoc.Name = Regex.Replace(sampleDoc.Name, BAD_FILE_CHARS, ", ");
            }

            return sampleDoc;
        }

        private static Document ProcessTemplate(XmlNode metadata, ZipFile zip)
        {
            // we only want the template if the document exists
            // there is no way to verify that we have the file otherwise
            // remove all special characters from the name
            string fileName = Parser.GetFileName(metadata) + Parser.GetFileExtension(metadata);

            Document template = null;

            if (zip.EntryFileNames.Contains(fileName))
            {
                // populate the template object
                template = Parser.PopulateTemplate(metadata);
                template.Name = Regex.Replace(template.Name, BAD_FILE_CHARS, ", ");
            }

            return template;
        }

        /// <summary>
        /// Each entry is renamed to the document name so that it extracts under that name, then
        /// renamed back so later lookups by ID plus extension still find it.
        /// </summary>
        private static void ExtractFiles(ZipFile zip, List<Document> docs)
        {
            foreach (Document doc in docs)
            {
                string fileZipName = doc.ID + doc.FileExtension;
                string fileName = doc.Name;

                // change the name of the file in the zip dictionary
                var currEntry = zip[fileZipName];
                currEntry.FileName = fileName;

                // extract it
                zip[fileName].Extract(doc.Path, ExtractExistingFileAction.OverwriteSilently);

                // change the name of the file back - this mutates the list
                currEntry.FileName = fileZipName;
            }
        }

        private static Ruleset ProcessRuleset(XmlNode metadata, Jurisdiction juris, ZipFile zip)
        {
            // we only want the ruleset if the document exists
            // there is no way to verify that we have the file otherwise
            string fileName = Parser.GetFileName(metadata) + ".xml";

            Ruleset ruleset = null;
            if (zip.EntryFileNames.Contains(fileName))
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    // get the file
                    zip[fileName].Extract(ms);
                    // set the position back to zero or an XML exception is thrown for an invalid document
                    ms.Position = 0;

                    ruleset = Parser.PopulateRuleset(metadata, ms);
                    ruleset.Jurisdiction = juris;

                    // populate the court
                    var court = Parser.PopulateCourt(metadata);
                    ruleset.Court = court;

                    // populate the WLDoctypes
                    var wlDocTypes = Parser.PopulateWLDocTypes(metadata, court.ID);
                    ruleset.WLDocTypes = wlDocTypes;
                }
            }

            return ruleset;
        }

        #endregion
    }
}
