/*
 * Loads the global suppress-flag list from SuppressFlagsGlobal.xml in the configured data folder.
 * It gives indexed access to each flag's element name and its text state. Item and State walk the
 * root's children up to position i. An index past the end returns an empty string rather than an
 * error. ReplaceList overwrites both the in-memory document and the file.
 */
using System;


using System.Xml;




namespace Minerex.West.Dealproof.DealproofBackend
{
	using Minerex.West.Dealproof.Utilities; 
	using Minerex.West.Dealproof.Config; 


	/// <summary>
	/// Summary description for SuppressFlagsGlobal.
	/// </summary>


	[System.Runtime.InteropServices.ComVisible(true)]



	public class SuppressFlagsGlobal : System.MarshalByRefObject 
	{ 
		XmlDocument _xmlDoc; 
		string _fullPathSuppressFlagsList;


		public SuppressFlagsGlobal() 
		{ 
			ConfigParams configParams = new ConfigParams();

			// Load default Global SuppressFlags
			_fullPathSuppressFlagsList = configParams.FolderPathData + "\\SuppressFlagsGlobal.xml"; 


			// load data from file
			_xmlDoc = new XmlDocument(); 
			// A missing or malformed file throws out of the constructor without being logged,
			// unlike the other members.
			_xmlDoc.Load( _fullPathSuppressFlagsList ); 

			// does it need to be inverted?


			XmlAttribute xmlVersionAttr = _xmlDoc.CreateAttribute("ver");


			// if version 2 or greater then nothing to do
			if ( _xmlDoc.SelectSingleNode("/suppressFlagsListGlobal/@ver") != null)
			{
				return;
			}

			// if this file doesn't have the version number then it needs to be inverted


			xmlVersionAttr.Value = "2";
			// Adding ver="2" before saving means later loads take the early return and do not
			// invert the states again.
			_xmlDoc.SelectSingleNode("/suppressFlagsListGlobal").Attributes.Append(xmlVersionAttr);

			foreach( XmlNode flagNode in _xmlDoc.SelectSingleNode("/suppressFlagsListGlobal").ChildNodes )
			{
				// Any text other than "checked" becomes "checked": "checked" turns into
				// "unchecked", and both "unchecked" and "" turn into "checked".
				flagNode.InnerText = (flagNode.InnerText == "checked" ? "unchecked" : "checked");
			}
				_xmlDoc.Save( _fullPathSuppressFlagsList );
			}




		public string Item(int i) 
		{ 
			string sRet = string.Empty; 
			int count = 0; 

			try
			{
				// This relative path is evaluated from the document node, so it selects the root
				// element by name.
				XmlElement xmlElement = (XmlElement)_xmlDoc.SelectSingleNode("suppressFlagsListGlobal");
				if (xmlElement != null) 
				{ 
					foreach( XmlNode node in xmlElement.ChildNodes )
					{ 
						// The cast throws if a child is a comment or text node, and Count counts
						// such nodes as well.
						XmlElement element = (XmlElement)node; 

						if( count == i ) 
						{ 
							sRet = element.Name; 
							break; 
						} 
						count++; 
					} 
				} 
				else
				{
					// This is reached only when the root element is missing, not when i is too
					// large.
					throw new Exception("Index out of range.  Index: " + i.ToString() +", max range: " + Count());
				}

				return sRet; 
			}
			catch(Exception e)
			{
				DpUtil.LogException(e);
				throw;
			}
		} 

		public string State(int i) 
		{ 
			string sRet = string.Empty; 
			int count = 0; 

			try
			{
				XmlElement xmlElement = (XmlElement)_xmlDoc.SelectSingleNode("suppressFlagsListGlobal");

				if (xmlElement != null) 
				{ 
					foreach( XmlNode node in xmlElement.ChildNodes )
					{ 
						XmlElement element = (XmlElement)node; 

						if( count == i ) 
						{ 
							sRet = element.InnerText; 
							break; 
						} 

						count++; 
					} 
				} 
				else
				{
					throw new Exception("Index out of range.  Index: " + i.ToString() +", max range: " + Count());
				}

				return sRet; 
			}
			catch(Exception e)
			{
				DpUtil.LogException(e);
				throw;
			}
		} 

		public int Count() 
		{ 
			XmlElement xmlElem; 
			int iRet = 0; 

			try
			{
				xmlElem = (XmlElement)_xmlDoc.SelectSingleNode("/suppressFlagsListGlobal");
				if (xmlElem != null) 
				{ 
					// Counts every child node of the root. Without a root, the result is 0.
					iRet = xmlElem.ChildNodes.Count; 
				} 

				return iRet; 
			}
			catch(Exception e)
			{
				DpUtil.LogException(e);
				throw;
			}
		}

		/// <param name="newList">New Global Suppress Flag data</param> 
		public void ReplaceList(string newList) 
		{
			try
			{
				// Malformed XML throws here before Save, so the file on disk stays unchanged. A
				// new list without a ver attribute gets inverted the next time a
				// SuppressFlagsGlobal is constructed.
				_xmlDoc.LoadXml( newList ); 
				_xmlDoc.Save( _fullPathSuppressFlagsList ); 
			}
			catch(Exception e)
			{
				DpUtil.LogException(e);
				throw;
			}

		} 

	}

}
