using System.Xml;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
    /// <summary>
    /// Nodes must be created by the document that owns the node they are attached to, so each
    /// helper takes that XmlDocument.
    /// </summary>
    public class XmlUtility
    {
        /// <summary>
        /// Returns false with newNode null when parentNode is null. Otherwise the element becomes
        /// parentNode's last child, and AppendChild throws if xmlDoc does not own parentNode.
        /// </summary>
        public bool CreateSubNode(XmlDocument xmlDoc, XmlNode parentNode,
         out XmlNode newNode, string tagName)
        {
            newNode = null;

            if (parentNode == null)
            {
                return false;
            }

            XmlNode node = xmlDoc.CreateElement(tagName);

            if (node != null)
            {
                newNode = parentNode.AppendChild(node);
            }
            else
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// SetNamedItem replaces an attribute of the same name, so repeated calls overwrite it.
        /// value must not be null.
        /// </summary>
        public bool AddAttributeToNode(XmlDocument xmlDoc, XmlNode xmlNode, string name, string value)
        {
            XmlAttribute attribute = xmlDoc.CreateAttribute(name);
            attribute.Value = value.ToString();
            xmlNode.Attributes.SetNamedItem(attribute);
            return true;
        }

        /// <summary>
        /// For a given clause list, figure out where the next item would be appended into the doc if something is to be appended
        /// Will traverse a nested clause level to be appended, but won't count an empty nested clause level as empty.
        /// For example, a/b/1 if empty would be visited through, but a/1 would not.
        /// </summary>
        /// <param name="clauseListNode"></param>
        /// <returns></returns>
        public XmlNode GetClauseListAppendLocation(XmlNode clauseListNode)
        {
            // These XPaths are relative to clauseListNode, which is either the clause list itself
            // or a node, such as its document, whose child is the clause list.
            XmlNode baseLevel = clauseListNode.SelectSingleNode("self::clauseList | clauseList");
            XmlNode startLevel = baseLevel != null ? baseLevel.SelectSingleNode("clauseList") : null;
            string nextXpath;
            if (startLevel != null)
                nextXpath = "clauseList[position()=last()]";
            else
                nextXpath = ".";
            
            XmlNode nextClauseListParent = baseLevel != null ? baseLevel.SelectSingleNode(nextXpath) : null;
            XmlNode lastClause = null;
            XmlNode lastNonEmptyClause = null;
            if (nextClauseListParent != null)
            {
                lastClause = nextClauseListParent.SelectSingleNode("clause[position()=last()]");
                if (lastClause != null)
                    lastNonEmptyClause = lastClause;
            }
            // Follows the last clause down each level. For root/clause[2]/clauseList/clause[3],
            // the result is that clause[3]. A trailing empty clauseList ends the walk and keeps
            // the clause above it.
            while (nextClauseListParent != null && lastClause != null)
            {
                nextClauseListParent = lastClause.SelectSingleNode("clauseList[position() = last()]");
                if (nextClauseListParent != null)
                    lastClause = nextClauseListParent.SelectSingleNode("clause[position()=last()]");
                if (nextClauseListParent != null && lastClause != null)
                {
                    lastNonEmptyClause = lastClause;
                }
            }
            // Null when the starting level has no clause.
            if (lastNonEmptyClause != null)
                return lastNonEmptyClause;
            return null;
        }
    }
}
