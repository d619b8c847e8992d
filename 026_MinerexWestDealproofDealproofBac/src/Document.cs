using System.IO;
using Minerex.West.Dealproof.Config;
using Minerex.West.Dealproof.Utilities;
using Minerex.West.Welvolia.Integration;

namespace Minerex.West.Dealproof.DealproofBackend
{
	/// <summary>
	/// A document under analysis, as Documents.Add creates it. Its results XML is the analysis of its main
	/// document: "&lt;main file name&gt;.xml" in the temporary folder.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public class Document : System.MarshalByRefObject, IWordDocument
	{
		private readonly string _sFullPathDoc;
		private readonly string _sFullPathResultsXml;

		public Document(Dealproof dealproof, Host host, string sFullPathDoc, string sFullPathDocMain, bool bIsMainDoc, int iXmlRefId, string sFileName, string sMainFileName)
		{
			_sFullPathDoc = sFullPathDoc;
			_sFullPathResultsXml = Path.Combine(new ConfigParams().FolderPathTmp, Path.GetFileNameWithoutExtension(sMainFileName) + ".xml");
		}

		public string FullPathDoc => _sFullPathDoc;

		public string FullPathResultsXml => _sFullPathResultsXml;

		public bool ResultsExist() => File.Exists(_sFullPathResultsXml);
	}
}
