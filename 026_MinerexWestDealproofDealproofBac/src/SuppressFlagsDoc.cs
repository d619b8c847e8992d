/*
 * Copies the global suppress-flag settings into a document's results XML file.
 * AddSuppressFlagsToResultsXml does nothing when the document has no results. Otherwise it loads
 * the results file, rebuilds a suppressFlagsListGlobal element under the main document node, and
 * saves the file to the same path. Each flag becomes a child element named after the flag, with
 * its state as text.
 */
using System;

using System.Xml;


using Minerex.West.Dealproof.Utilities;


namespace Minerex.West.Dealproof.DealproofBackend

{



	[System.Runtime.InteropServices.ComVisible(true)]
	public class SuppressFlagsDoc : MarshalByRefObject 
	{
		IWordDocument _document;
		
		public SuppressFlagsDoc( IWordDocument document ) 
		{
			_document = document;
		}


		public void AddSuppressFlagsToResultsXml() 
		{
			try 
			{
				if( !_document.ResultsExist())
				{
					return;
				}

				XmlDocument xmlResults = new XmlDocument();
				// The results file is read and then rewritten in place, so it has to be readable
				// and writable at this path.
				xmlResults.Load( _document.FullPathResultsXml );
				CreateSuppressFlagsListGlobal( xmlResults );

				xmlResults.Save( _document.FullPathResultsXml );
			}
			catch(Exception e)
			{
				DpUtil.LogException(e);
				throw;
			}

		}


		public bool AreAnyFlagBeingSuppressed()
		{
			try
			{
				int count;
				SuppressFlagsGlobal suppressFlags = new SuppressFlagsGlobal();
				// Each call builds a new SuppressFlagsGlobal, which reloads the global list from
				// disk. It returns true at the first flag whose state is "unchecked".
				for( count = 0 ; count < suppressFlags.Count() ; count++ )
				{
					if( suppressFlags.State(count) == "unchecked" )
					{
						return true;
					}
				}
				return false;
			}
			catch(Exception e)
			{
				DpUtil.LogException(e);
				throw;
			}
		}

		private void CreateSuppressFlagsListGlobal(XmlDocument xmlResults)
		{
			try
			{
				XmlNode rootNode;
				XmlElement xmlNewNode;

				// Remove the suppressFlagsListGlobal element if it already exists


				XmlElement xmlNodeDelete = (XmlElement)xmlResults.SelectSingleNode("/file/document[@type='main']/suppressFlagsListGlobal");

				// Deleting any earlier copy means that running this again replaces the list
				// instead of adding a second one.
				if( xmlNodeDelete != null)
				{
					xmlNodeDelete.ParentNode.RemoveChild(xmlNodeDelete);
				}

				// Create suppressFlagsListGlobal element
				XmlElement xmlSuppressFlagsNode = xmlResults.CreateElement("suppressFlagsListGlobal");

				rootNode = xmlResults.SelectSingleNode("/file/document[@type='main']");
				// If the results have no main document node, rootNode is null and this call
				// throws. The exception is logged and rethrown.
				rootNode.AppendChild(xmlSuppressFlagsNode);

				// Populate suppressFlagsListGlobal element with individual flag states
				SuppressFlagsGlobal suppressFlags = new SuppressFlagsGlobal();
				for( int count = 0 ; count < suppressFlags.Count() ; count++ )
				{
					// The flag's stored element name becomes the new element name here, so a name
					// that is not a valid XML name makes CreateElement throw.
					xmlNewNode = xmlResults.CreateElement(suppressFlags.Item(count));

					XmlText textNode = xmlResults.CreateTextNode(suppressFlags.State(count));
					xmlNewNode.AppendChild(textNode);
					xmlSuppressFlagsNode.AppendChild(xmlNewNode);

				}

			}
			catch(Exception e)
			{
				DpUtil.LogException(e);
				throw;
			}

		}
	}

}
