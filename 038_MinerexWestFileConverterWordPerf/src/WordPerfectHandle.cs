/*
 * Drives WordPerfect conversion by working on a temporary copy of the source document. The
 * converter first strips bookmarks from the copy and scans it through DocParser and DocTScan into
 * an SgmWriter. The SgmWriter's in-memory map stream is later handed to MapFile when bookmarks are
 * inserted, so ConvertToSgm must run on the same instance before InsertBookmarks. The SgmTag and
 * configuration are static and so are shared by every instance. Each public entry point logs and
 * rethrows failures, then forces a collection and terminates the logger in its finally block.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Xml;
using System.Linq;
using Minerex.West.Common.Events;
using System.Diagnostics;
using Minerex.West.Ffc.FfcUtilities;
using Minerex.West.FileConverter.GDFWriters;
using Minerex.West.FileConverter.Configuration;
using Minerex.West.Welvolia.Configuration;

namespace Minerex.West.FileConverter.WordPerfectConverter
{
    public class WordPerfectHandle : DocumentHandle
    {
        /// <summary>
        /// Ignored here: the WordPerfect path has no saved flag to set.
        /// </summary>
        public override bool SetWordDocSaved { set { /* do nothing */ }}
        
        /// <summary>
        /// Exposes the memory stream that CreateGDFContainer() hands to the SgmWriter;
        /// InsertBookmarks reads it back through MapFile.
        /// </summary>
        public override System.IO.MemoryStream MapData
        {
            get
            {
                return myMemoryStream;
            }
            set
            {
                myMemoryStream = value;
            }
        }

        public override event ProgressUpdateHandler OnProgressUpdate;

        #region fields
        string m_sWpdFileName;
        string m_sCopyWpdFileName;
        string m_sSgmFileName;
        SgmWriter m_sgm = null;
        System.IO.MemoryStream myMemoryStream;
        /// <summary>
        /// Static and set only by InitStatics, so it is shared by all instances; the parameterless
        /// CreateGDFContainer reads its SuppressedFfcTags.
        /// </summary>
        static FfcConfiguration _configParams;
        /// <summary>
        /// Replaced by each CreateGDFContainer call, so the tag settings of the most recent
        /// container apply to every instance.
        /// </summary>
        static SgmTag ourSgmTag;
        public static SgmTag SgmTag
        {
            get
            {
                return ourSgmTag;
            }
        }

        private Hashtable m_tabOptions = new Hashtable(); 
        #endregion

        #region constructors
        /// <summary>
        /// Leaves the file name null and does not call InitStatics; only this constructor sets the
        /// OutputFormat option that CreateGDFContainer(string) reads back.
        /// </summary>
        public WordPerfectHandle()
        {
            m_sWpdFileName = null;
            SetOption("OutputFormat", OutputFormatType.SgmlFile);
        }

        public WordPerfectHandle(string sFullPathDocWwsi)
        {
            m_sWpdFileName = sFullPathDocWwsi;
            InitStatics();
        }

        public WordPerfectHandle(string sFullPathDocWwsi, string folderPathTmp)
        {
            m_sWpdFileName = sFullPathDocWwsi;
            FolderPathTmp = folderPathTmp;
            InitStatics();
            // For example, "C:\docs\report.wpd" with temp folder "C:\tmp" gives the copy
            // "C:\tmp\report.$~_".
            string sCopyWpdFileName =
                folderPathTmp + System.IO.Path.DirectorySeparatorChar +
                System.IO.Path.GetFileNameWithoutExtension(m_sWpdFileName) +
                ".$~_";      
            m_sCopyWpdFileName = sCopyWpdFileName;
            // Any earlier copy is deleted first because File.Copy without an overwrite flag fails
            // if the target exists; the Normal attribute clears read-only so the copy can later be
            // opened for writing.
            System.IO.File.Delete(sCopyWpdFileName);
            System.IO.File.Copy(m_sWpdFileName, sCopyWpdFileName);
            System.IO.File.SetAttributes(sCopyWpdFileName, System.IO.FileAttributes.Normal);
        }

        #endregion

        public IGDFWriterContainer CreateGDFContainer(string mapFileName)
        {

            // Uses a fresh FfcConfiguration rather than _configParams, so this overload works even
            // when InitStatics has not run.
            ourSgmTag = new SgmTag(new FfcConfiguration().SuppressedFfcTags, (OutputFormatType)GetOption("OutputFormat"));
            m_sgm = new SgmWriter(mapFileName);
            m_sgm.Init(ourSgmTag);
            return m_sgm;
        }

        /// <summary>
        /// Create in-memory stream to receive converted file
        /// Tags are to be written purely non-WP-ish
        /// </summary>
        /// <returns></returns>
        public IGDFWriterContainer CreateGDFContainer()
        {

            // The map goes to memory rather than a file, and this stream stays in myMemoryStream
            // for later bookmark insertion.
            myMemoryStream = new System.IO.MemoryStream();

            m_sgm = new SgmWriter(myMemoryStream);
            // Depends on _configParams, which is set only by the constructors that take a document
            // path.
            ourSgmTag = new SgmTag(_configParams.SuppressedFfcTags, GetOutputFormat());
            m_sgm.Init(ourSgmTag);
            return m_sgm;
            
        }

        /// <summary>
        /// This function is called from FFC
        /// </summary>
        /// <param name="sWpdFileName"></param>
        ///     
        public void ConvertToGDFWriter (string sWpdFileName)
        {
            try
            {
                m_sWpdFileName = sWpdFileName;
                // Requires CreateGDFContainer to have set ourSgmTag and m_sgm; the opening SGM tag
                // is written only for SGML file output.
                if (ourSgmTag.outFileType == OutputFormatType.SgmlFile)
                    m_sgm.WriteTag(true, "SGM");
            }
            
            catch(Exception exc)
            {
                Logger.Write(LogLevel.Error, "Conversion Error: {0}", exc);
                throw;
            }
            finally
            {
                // The writer is dropped here even on success, so another container must be created
                // before any further writing.
                m_sgm = null;
                GC.Collect();
                Logger.Terminate();
            }
        }

        public override void ConvertToSgm(string theSgmFileName)
        {
            Logger.Write(LogLevel.Debug, "target: {0}", theSgmFileName);
            try
            {
                IGDFWriterContainer cont = CreateGDFContainer();

                // The output format picks the writer: the GDF-compliance format gets
                // GDFWriterSgmBase, and every other format gets GDFSGMv2Writer.
                if (SgmTag.outFileType == OutputFormatType.GdfCompliance)
                {
                    var writer = new GDFWriterSgmBase();
                    writer.InitWriter(theSgmFileName, string.Empty, SgmTag);
                    cont.RegisterGDFWriter(writer);
                }
                else
                {
                    var writer = new GDFSGMv2Writer();
                    writer.InitWriter(theSgmFileName, string.Empty, SgmTag, false);
                    cont.RegisterGDFWriter(writer);
                }

                // The copy's bookmarks are stripped before the map is built from it, as InsertBookmarks
                // strips them before using the map.
                RemoveBookmarks(FolderPathTmp);
                // The flag value 1 is FileOpenMode.READ, so the bookmark-free copy is opened
                // read-only for scanning.
                WPFileStream s1 = new WPFileStream(m_sCopyWpdFileName, 1);
                DocParser parser = new DocParser(s1);

                // The container is cast back to SgmWriter, which holds because CreateGDFContainer
                // always returns an SgmWriter.
                DocTScan scan = new DocTScan(parser, (SgmWriter)cont);
                if (OnProgressUpdate != null && !AnalysisCancelled)
                {
                    var args = new EventArgsProgressUpdate(10, "Converting document...", false);
                    OnProgressUpdate(this, args);
                }
                scan.DoScan();
                s1.Dispose();

                if (OnProgressUpdate != null && !AnalysisCancelled)
                    OnProgressUpdate(this,
                        new EventArgsProgressUpdate(100, "Converting document...",
                                                    false));

            }
            catch(Exception exc)
            {
                Logger.Write(LogLevel.Error, "WP FFC sgm conversion error: {0}", exc);
                throw;
            }
            finally
            {
                GC.Collect();
                Logger.Terminate();
            }
        }

        public override void InsertBookmarks(string theSgmFileName, string theBkmFileName, string fullPathResultsXml,
                                             ref int numBookmarks)
        {
            try
            {
                RemoveBookmarks(FolderPathTmp);

                if (OnProgressUpdate != null)
                    OnProgressUpdate(this,
                                     new EventArgsProgressUpdate(30, "Inserting bookmarks...",
                                                                 false));
                SetTraceOptions();
                // The bookmark count is half the line count, using integer division: 10 lines give
                // 5 and 7 lines give 3.
                var tagCount = DocumentHandle.CountLines(theBkmFileName);
                numBookmarks = tagCount / 2;
                // For example, "C:\out\doc.bkm" gives "C:\out\doc.~~_" as the file that receives
                // the edited document.
                var destFileName = MakeTmpFileName(theBkmFileName, ".~~_");

                var fullPath = m_sCopyWpdFileName;
                // The copy is opened with exclusive read/write access so that DocEdit can stage
                // edits while nothing else touches the file.
                WPFileStream streamIn = new WPFileStream(fullPath,
                    (uint)FileSharingMode.DENYALL | (uint)FileOpenMode.READ | (uint)FileOpenMode.WRITE);
                DocEdit docA = new DocEdit(streamIn);
                
                // Reads the map that ConvertToSgm wrote into myMemoryStream; without that earlier
                // scan the stream is null or stale.
                var mapF = new MapFile(myMemoryStream, false);
                Hashtable htBkms = LoadResultsXmlBkms(fullPathResultsXml);
                DocBookmarkFile dbmFile = new DocBookmarkFile(docA, mapF, theBkmFileName, htBkms);
                dbmFile.ProcessFile();

                // MakeTempStream creates the destination empty and reopens it with the same open
                // flags as streamIn.
                WPFileStream streamOut = streamIn.MakeTempStream(destFileName);

                if (OnProgressUpdate != null && AnalysisCancelled == false)
                    OnProgressUpdate(this,
                                     new EventArgsProgressUpdate(70, "Inserting bookmarks...",
                                                                 false));

                // The edits staged on docA are written only here, into the new file; the copy
                // itself is the source.
                docA.CommitChanges(streamOut);


                mapF.Dispose();
                dbmFile.Dispose();
                streamOut.Dispose();

                streamIn.Dispose();

                Logger.Write(LogLevel.Error, "Done");

                if (OnProgressUpdate != null && AnalysisCancelled == false)
                    OnProgressUpdate(this,
                                     new EventArgsProgressUpdate(100, "Inserting bookmarks...",
                                                                 false));
            }
            catch (Exception exc)
            {
                Logger.Write(LogLevel.Error, "Bookmarks insertion error: {0}", exc);
                throw;
            }
            finally
            {
                GC.Collect();
                Logger.Terminate();
            }
        }

        #region old "entry" functions

        /// <summary>
        /// This function is made for testing
        /// </summary>
        /// <param name="wpdFileName"></param>
        /// <param name="sgmFileName"></param>
        public void ConvertToSgm(string wpdFileName, string sgmFileName)
        {
            m_sSgmFileName = sgmFileName;
            // The map goes beside the input as "<name>.$~_", which is also the map path the
            // two-argument InsertBookmarks derives from the same document name.
            string mapFile = MakeTmpFileName(wpdFileName, ".$~_");
            IGDFWriterContainer cont = CreateGDFContainer(mapFile);
            Logger.Write(LogLevel.Error, "Convert {0} to {1} and {2}", wpdFileName, sgmFileName, mapFile);
            try
            {
                if (ourSgmTag.outFileType == OutputFormatType.GdfCompliance)
                {
                    var writer = new GDFWriterSgmBase();
                    writer.InitWriter(sgmFileName, string.Empty, SgmTag);
                    cont.RegisterGDFWriter(writer);
                }
                else
                {
                    var writer = new GDFSGMv2Writer();
                    writer.InitWriter(sgmFileName, string.Empty, SgmTag, false);
                    cont.RegisterGDFWriter(writer);
                }
            
                WPFileStream s1 = new WPFileStream(wpdFileName, 1);
                DocParser parser = new DocParser(s1);

                DocTScan scan = new DocTScan(parser, (SgmWriter)cont);
                scan.DoScan();
                s1.Dispose();
            }
            catch (Exception exc)
            {
                Logger.Write(LogLevel.Error, "WP FFC sgm conversion error: {0}", exc);
                throw ;
            }
            finally
            {
                GC.Collect();
                Logger.Terminate();
            }
        }
        
        /// <summary>
        /// Test path: works on the given document directly instead of a temporary copy, and reads
        /// the map from the file written by the two-argument ConvertToSgm.
        /// </summary>
        public void InsertBookmarks(string wpdFileName, string bookmarkSpecFileName)
        {

            try
            {
                string destFileName = MakeTmpFileName(wpdFileName, ".$~_");

                WPFileStream streamIn = new WPFileStream(wpdFileName,
                    (uint)FileSharingMode.DENYALL | (uint)FileOpenMode.READ | (uint)FileOpenMode.WRITE);
                DocEdit docA = new DocEdit(streamIn);
                MapFile mapF = new MapFile(destFileName, false);

                DocBookmarkFile dbmFile = new DocBookmarkFile(docA, mapF, bookmarkSpecFileName);

                dbmFile.ProcessFile();

                WPFileStream streamOut = streamIn.MakeTempStream(".~~_");

                docA.CommitChanges(streamOut);


                mapF.Dispose();
                dbmFile.Dispose();
                streamOut.Dispose();

                streamIn.Dispose();
            }
            catch (Exception exc)
            {
                Logger.Write(LogLevel.Error, "Bookmarks insertion error: {0}", exc);
                throw;
            }
            finally
            {
                GC.Collect();
                Logger.Terminate();
            }
        }

        /// <summary>
        /// Always edits m_sCopyWpdFileName; the folder argument only picks where the result is
        /// written.
        /// </summary>
        public override void RemoveBookmarks(string folderPathTmp)
        {
            try
            {
                var fullPath = m_sCopyWpdFileName;
                WPFileStream streamIn = new WPFileStream(fullPath, (uint)FileOpenMode.READ | (uint)FileOpenMode.WRITE);

                DocEdit docA = new DocEdit(streamIn);

                DocBookmarkAction dbmA = new DocBookmarkAction(docA);

                // ProcDpa collects the bookmark removals on docA, and CommitChanges writes the
                // result.
                dbmA.ProcDpa();
                String destFileName;
                // With a temp folder the result is "<folder>\<name>._~_"; without one it sits
                // beside the original document, for example "C:\docs\report._~_".
                if (!string.IsNullOrEmpty(folderPathTmp))
                {
                    destFileName = folderPathTmp + System.IO.Path.DirectorySeparatorChar +
                        System.IO.Path.GetFileNameWithoutExtension(m_sWpdFileName) + "._~_";
                }
                else
                {
                    destFileName = MakeTmpFileName(m_sWpdFileName, "._~_");
                }

                WPFileStream streamOut = streamIn.MakeTempStream(destFileName);

                docA.CommitChanges(streamOut);

                dbmA.Dispose();
                streamOut.Dispose();
                streamIn.Dispose();
            }
            catch (Exception exc)
            {
                Logger.Write(LogLevel.Error, "Bookmarks removal error: {0}", exc);
                throw;
            }
            finally
            {
                GC.Collect();
                Logger.Terminate();
            }
        }

        #endregion old "entry" functions

        #region private functions

        /// <summary>
        /// Load identifiers for Coview results bookmarks
        /// </summary>
        /// <returns>Hashtable of identifiers for Coview results bookmarks</returns>
        private Hashtable LoadResultsXmlBkms(string fullPathResultsXml)
        {
            using (var reader = new StreamReader(fullPathResultsXml))
            {
                XmlDocument xmlDoc = new XmlDocument();
                // A null resolver stops the XML loader from fetching any external DTDs or entities
                // the results file names.
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(reader);
                var htBkms = new Hashtable();
                // Selects every bm1 attribute at any depth in the document.
                XmlNodeList nodes = xmlDoc.SelectNodes("//@bm1");

                foreach (XmlNode node in nodes)
                {
                    // The Hashtable is used as a set: each bm1 value is a key with a null value,
                    // so duplicates collapse to one entry.
                    htBkms[node.Value] = null;
                }
                return htBkms;
            }
        }

        private string MakeTmpFileName(string fileName, string newExtension)
        {
            // Keeps the folder and swaps the extension, for example "C:\a\b.wpd" with ".~~_"
            // becomes "C:\a\b.~~_"; a bare name with no folder yields just the new name.
            return Path.Combine(Path.GetDirectoryName(fileName), Path.GetFileNameWithoutExtension(fileName) + newExtension);
        }

        private void InitStatics()
        {
            _configParams = new FfcConfiguration();
        }

        #endregion
    }
}
