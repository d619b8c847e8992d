/*
 * Writes the provisions of an analysed document as UTF-8-declared XML to a results file. When the
 * jargon dump flag is set, it also writes the jargon trie and the word encoder to two text files
 * beside it.
 */
using System;
using System.IO;
using VALTEBEX.VELROVEX.Analyzer.Document;
using VALTEBEX.VELROVEX.Analyzer.Jargon;
using VALTEBEX.VELROVEX.Analyzer.Logger;
using VALTEBEX.VELROVEX.Analyzer.Shared;

namespace VALTEBEX.VELROVEX.Analyzer.Writers
{
	public class ParserXmlWriter : IAnalysisFileWriter
	{
		#region Private Members

		private IDocumentWorkflow m_workFlow = null;
		/// <summary>
		/// Controls whether WriteResults also writes the trie and encoder dump files.
		/// </summary>
		private bool m_dumpJargonFiles = false;

		#endregion

		#region Public Methods

		public ParserXmlWriter(IDocumentWorkflow workFlow)
		{
			m_workFlow = workFlow;
		}

		public void WriteResults(IDocument document, string resultsFile)
		{
			if (document != null)
			{
				m_workFlow.SendEvent(new ProcessStageEventArgs(ProcessingStage.StartWritePhaseTransition, 0));

				Document.Document pdoc = (Document.Document)document;

                // Provisions are written only when they exist and a path is given. WriteAllText
                // replaces any existing file with the XML declaration, and the provisions' XML is
                // appended after it.
                if (pdoc.Provisions != null && resultsFile != string.Empty)
				{
					m_workFlow.SendEvent(new ProcessStageEventArgs(ProcessingStage.StartWritePhaseTransition, 0));
					string file_header = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>";
					System.IO.File.WriteAllText(resultsFile, file_header);
					System.IO.File.AppendAllText(resultsFile, pdoc.Provisions.ToXml());
				}

				if (m_dumpJargonFiles)
				{
					FileInfo fi = new FileInfo(resultsFile);
					// Drops the last four characters of the file name, so "results.xml" yields
					// "results-Trie.txt" and "results-Encoder.txt" in the same directory.
					string trieFile = fi.DirectoryName + "/" + fi.Name.Substring(0, fi.Name.Length - 4) + "-Trie.txt";
					string encoderFile = fi.DirectoryName + "/" + fi.Name.Substring(0, fi.Name.Length - 4) + "-Encoder.txt";
					DumpJargonFiles(trieFile, encoderFile);
				}
			}
		}

		#endregion


		/// <summary>
		/// A failure while writing the trie is logged and rethrown as a GeneralAnalyzerException. A
		/// failure while writing the encoder is rethrown as a plain Exception carrying the same
		/// message.
		/// </summary>
		private void DumpJargonFiles(string trieFile, string encoderFile)
		{
			StreamWriter sw = null;
			Trie trie = Jargons.Instance.Trie;
			WordEncoder encoder = Jargons.Instance.WordEncoder;
			try
			{
				sw = new StreamWriter(trieFile);
				trie.TracePrint(sw, Jargons.Instance.WordEncoder);
			}
			catch (Exception ex)
			{
				string status = "Error dumping Jargon trie. Status: " + ex.Message;
				Logger.Logger.Error(status);
				throw new GeneralAnalyzerException(status);
			}
			finally
			{
				sw.Flush();
				sw.Close();
			}

			try
			{
				sw = new StreamWriter(encoderFile);
				sw.Write(encoder.ToString());
				sw.WriteLine(" ");
			}
			catch (Exception e)
			{
				throw new Exception(e.Message);
			}
			finally
			{
				sw.Flush();
				sw.Close();
			}
		}
	}
}
