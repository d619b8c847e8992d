/*
 * Writes a document's critical item lists to an XML file, one page element per list, in list
 * order. A non-empty list becomes one text entry of its strings joined by spaces, while an empty
 * list becomes a page whose cit is "0" and has no text. The pages go into a criticalRuns object
 * that XmlSerializer writes to the results file. A null document writes nothing and sends no stage
 * event.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using VALTEBEX.VELROVEX.Analyzer.Document;
using VALTEBEX.VELROVEX.Analyzer.Shared;

namespace VALTEBEX.VELROVEX.Analyzer.Writers
{
    public class CriticalItemsWriter : IAnalysisFileWriter
    {
        private IDocumentWorkflow m_workflow;
        public CriticalItemsWriter(IDocumentWorkflow workFlow)
        {
            m_workflow = workFlow;
        }

        public void WriteResults(IDocument document, string resultsFile)
        {
            if (document != null)
            {

                VALTEBEX.VELROVEX.Analyzer.criticalRuns criticalRunsObj = new criticalRuns();

                List<VALTEBEX.VELROVEX.Analyzer.page> pages = new List<page>();

                // The cast requires the concrete Document type, and any other IDocument
                // implementation throws InvalidCastException here.
                Document.Document workingDocument = (Document.Document)document;


                // The CreatingCriticalItems stage is reported before any page is built or the file
                // is opened.
                m_workflow.SendEvent(new ProcessStageEventArgs(ProcessingStage.CreatingCriticalItems));

                for (int i = 0; i < workingDocument.CriticalItems.Count; i++)
                {
                    List<string> criticalIndexsList = workingDocument.CriticalItems[i];

                    if (criticalIndexsList.Count > 0)
                    {
                        // For example, the list "3", "7", "12" becomes the single text entry "3 7
                        // 12".
                        string joinedStr = String.Join(" ", criticalIndexsList.ToArray());
                        VALTEBEX.VELROVEX.Analyzer.page pageObj = new page();
                        pageObj.Text = new string[] { joinedStr };
                        pages.Add(pageObj);
                    }
                    else
                    {
                        VALTEBEX.VELROVEX.Analyzer.page pageObj = new page();
                        pageObj.cit = "0";
                        pages.Add(pageObj);
                    }

                }

                criticalRunsObj.page = pages.ToArray();

                XmlSerializer serializer = new XmlSerializer(criticalRunsObj.GetType());

                // FileMode.Create creates the file or truncates an existing one, so earlier
                // results at this path are replaced.
                FileStream fStream = new FileStream(resultsFile, FileMode.Create);

                serializer.Serialize(fStream, criticalRunsObj);

                fStream.Close();
            }
        }
    }
}
