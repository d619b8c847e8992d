/*
 * Turns one provision or subprovision node of a parsed document tree into clause content under a
 * caller-supplied XML element. BuildClause first screens the node. It then has a ClauseFinder
 * built on that provision match a clause, which fills in the clause text, bookmark strings and two
 * lists: definitions and defined terms. From these it writes, in order, a title child, a body
 * child, an optional definedTermList and an optional dt_instanceList, tagging them with bookmark
 * attributes named bm, bm1 and bm2. The boolean result tells the caller whether the node was a
 * provision handled here.
 */
using System;
using System.Xml;


namespace VALTEBEX.VELROVEX.Analyzer.Document
{
    public class KmtClauseBuilder
    {
        #region Public Methods
        /// <summary>
        /// Returns false when the node is not a provision or subprovision, or lies in the
        /// definition section. Otherwise it returns true, including when no clause matched, in
        /// which case parentNode is left unchanged. When isWriteBody is false, the same elements
        /// and bookmark attributes are written, but the clause body and definition bodies get no
        /// text.
        /// </summary>
        public bool BuildClause(XmlDocument xmlDoc, TreeNode currentNode, System.Xml.XmlNode parentNode, bool isWriteBody)
        {
            // The cast goes through object, so the node must really be a StorageSourceElement at
            // runtime, or an InvalidCastException is thrown before the type test below runs.
            StorageSourceElement currentElement = (StorageSourceElement)(object)currentNode;
            XmlUtility xmlHelper = new XmlUtility();

            if ((currentElement.SourceElementType != SourceElementType.PROVISION) &&
                (currentElement.SourceElementType != SourceElementType.SUBPROVISION))
            {
                return (false);
            }

            // Once the type test passes, the same node is viewed as a Provision to reach its
            // definition-section flag, subtitle and element text.
            Provision provision = (Provision)(object)currentNode;

            if (provision.IsInDefinitionSection)
            {
                return (false);
            }

            string clauseText              = string.Empty;
            string textAfterDefinitionText = string.Empty;
            string textBeforeDefinitionTextEndBM = string.Empty;

            DefinitionList definitionList = new DefinitionList();
            DefinedTermList definedTermList = new DefinedTermList();

            ClauseFinder clauseFinder = new ClauseFinder(provision);

            // MatchClause fills both lists and the three ref strings.
            if (clauseFinder.MatchClause(definitionList, definedTermList, ref clauseText,
                ref textAfterDefinitionText, ref textBeforeDefinitionTextEndBM) == false)
            {
                return (true);
            }

            // <b>Add a clause as a child of the passed parent node.</b>
            System.Xml.XmlNode clauseNode = parentNode;

            // <b>Add the clause title node as the 1st child of the clause node.</b>
            System.Xml.XmlNode clauseTitleNode = null;
            xmlHelper.CreateSubNode(xmlDoc, clauseNode, out clauseTitleNode, "title");
            string titleString = string.Empty;
            string titleEndBM  = string.Empty;
            string titleSubEndBM = string.Empty;

            //<b>Substitute the External Text with British Term, if it is a British Style External.</b>
            if (clauseFinder.GetBritishStyleTitle(provision, out titleString, out titleEndBM, out titleSubEndBM))
            {
                xmlHelper.AddAttributeToNode(xmlDoc, clauseTitleNode, "bm1", titleEndBM);
                xmlHelper.AddAttributeToNode(xmlDoc, clauseTitleNode, "bm2", titleSubEndBM);
                clauseTitleNode.InnerText = titleString;

                // A bm1/bm2 range on parentNode itself runs from the title end bookmark to the
                // bookmark before the definition text; both must be non-empty.
                if (textBeforeDefinitionTextEndBM.Length != 0 && titleEndBM.Length != 0)
                {
                    xmlHelper.AddAttributeToNode(xmlDoc, parentNode, "bm1", titleEndBM);
                    xmlHelper.AddAttributeToNode(xmlDoc, parentNode, "bm2", textBeforeDefinitionTextEndBM);
                }
            }
            else
            {
                MainElement subTitle = provision.SubTitle;
                if (subTitle != null)
                {
                    titleSubEndBM = subTitle.Bookmark;
                }

                // Without a British-style title, the provision's own bookmark ends the title and
                // the subtitle's bookmark, when there is a subtitle, becomes the second title
                // bookmark.
                titleEndBM = currentElement.Bookmark;

                if (textBeforeDefinitionTextEndBM.Length != 0 && titleEndBM.Length != 0)
                {
                    xmlHelper.AddAttributeToNode(xmlDoc, parentNode, "bm1", titleEndBM);
                    xmlHelper.AddAttributeToNode(xmlDoc, parentNode, "bm2", textBeforeDefinitionTextEndBM);
                }

                // With both bookmarks the title gets a bm1/bm2 range, with only the end bookmark a
                // single bm, and with neither no bookmark attribute.
                if (titleEndBM.Length != 0 && titleSubEndBM.Length != 0)
                {
                    xmlHelper.AddAttributeToNode(xmlDoc, clauseTitleNode, "bm1", titleEndBM);
                    xmlHelper.AddAttributeToNode(xmlDoc, clauseTitleNode, "bm2", titleSubEndBM);
                }
                else if (titleEndBM.Length != 0)
                {
                    xmlHelper.AddAttributeToNode(xmlDoc, clauseTitleNode, "bm", titleEndBM);
                }

                provision.GetElementText(out titleString);
            }

            clauseTitleNode.InnerText = titleString;

            // The test is a case-sensitive substring match, so a title such as "Main Text of
            // Agreement" also gets length="0".
            if ((titleString.Contains("Introduction") || titleString.Contains("Recitals")
                                                      || titleString.Contains("Main Text")))
            {
                xmlHelper.AddAttributeToNode(xmlDoc, clauseTitleNode, "length", "0");
            }
            
            // <b>Add the clause body node as the 2nd child of the clause node.</b>
            System.Xml.XmlNode clauseBodyNode = null;
            xmlHelper.CreateSubNode(xmlDoc, clauseNode, out clauseBodyNode, "body");

            // The body range is chosen in order: textAfterDefinitionText to the before-definition
            // bookmark, else title end to before-definition, else title end alone, else nothing.
            // For example, titleEndBM "T", textBeforeDefinitionTextEndBM "D" and an empty
            // textAfterDefinitionText give bm1="T", bm2="D".
            if (textBeforeDefinitionTextEndBM.Length != 0 && textAfterDefinitionText.Length != 0)
            {
                xmlHelper.AddAttributeToNode(xmlDoc, clauseBodyNode, "bm1",
                    textAfterDefinitionText);
                xmlHelper.AddAttributeToNode(xmlDoc, clauseBodyNode, "bm2", textBeforeDefinitionTextEndBM);
            }
            else if (textBeforeDefinitionTextEndBM.Length != 0 && titleEndBM.Length != 0)
            {
                // The defnition appear at the beginning of the clause body
                xmlHelper.AddAttributeToNode(xmlDoc, clauseBodyNode, "bm1",
                    titleEndBM);
                xmlHelper.AddAttributeToNode(xmlDoc, clauseBodyNode, "bm2", textBeforeDefinitionTextEndBM);
            }
            else if (titleEndBM.Length != 0)
            {
                xmlHelper.AddAttributeToNode(xmlDoc, clauseBodyNode, "bm",
                    titleEndBM);
            }

            if (isWriteBody)
            {
                clauseBodyNode.InnerText = clauseText;
            }

            // <b>Add the definedTermList node as the 3rd child of the clause node.</b>
            Definition beforeDefinition = null;
            // Sorting orders the definedTerm children by position. The list element is created
            // detached and attached only if it ends up with children.
            definitionList.SortByLocation();
            System.Xml.XmlNode definedTermListNode = null;
            definedTermListNode = xmlDoc.CreateNode(XmlNodeType.Element, "definedTermList", "");

            foreach (Definition definition in definitionList)
            {
                // Skips an entry that is the same object as the one just written, so a definition
                // repeated adjacently after sorting yields one definedTerm; non-adjacent repeats
                // are not caught.
                if ((object)definition == (object)beforeDefinition)
                {
                    continue;
                }

                System.Xml.XmlNode definitionNode = null;
                xmlHelper.CreateSubNode(xmlDoc, definedTermListNode, out definitionNode, "definedTerm");

                //<b>Add the definition's parent provision title as the 1st child of the definition.</b>
                System.Xml.XmlNode definitionTitleNode = null;
                xmlHelper.CreateSubNode(xmlDoc, definitionNode, out definitionTitleNode, "title");

                Element currentDefinitionTitleElement = definition;

                // This reuses titleString and overwrites the clause title, so the length check
                // below tests this definition's text.
                currentDefinitionTitleElement.GetElementText(out titleString);
                definitionTitleNode.InnerText = titleString;

                // <b>Add the definition's body node as the 2nd child of the definition.</b>
                string displayDefTxt;
                string definitionTextBM1 = string.Empty;
                string definitionTextBM2 = string.Empty;
                string definitionTextBM3 = string.Empty;

                displayDefTxt = definition.DisplayDefinitionText;
                // bm1 is the bookmark of the provision holding the definition, bm2 marks the end
                // of the definition text, and the definition's own bookmark goes on the title.
                definitionTextBM1 = currentDefinitionTitleElement.Provision.Bookmark;
                definitionTextBM2 = definition.GetDefinitionTextEndBM();
                string definitionBMTerm = definition.Bookmark;

                if (definitionTextBM1.Length != 0 && definitionTextBM2.Length != 0)
                {
                    xmlHelper.AddAttributeToNode(xmlDoc, definitionNode, "bm1",
                        definitionTextBM1);
                    xmlHelper.AddAttributeToNode(xmlDoc, definitionNode, "bm2", definitionTextBM2);
                    xmlHelper.AddAttributeToNode(xmlDoc, definitionTitleNode, "bm", definitionBMTerm);
                    // definitionTextBM3 receives the end bookmark only in this branch; the body
                    // attribute below is taken from it.
                    definitionTextBM3 = definitionTextBM2;

                    if (titleString.Contains("Introduction") ||
                             titleString.Contains("Recitals") || titleString.Contains("Main Text"))
                    {
                        xmlHelper.AddAttributeToNode(xmlDoc, definitionTitleNode, "length", "0");
                    }
                }
                else if (definitionBMTerm.Length != 0)
                {
                    xmlHelper.AddAttributeToNode(xmlDoc, definitionNode, "bm", definitionBMTerm);
                    xmlHelper.AddAttributeToNode(xmlDoc, definitionTitleNode, "bm", definitionBMTerm);
                }

                System.Xml.XmlNode definitionBodyNode = null;
                xmlHelper.CreateSubNode(xmlDoc, definitionNode, out definitionBodyNode, "body");

                // With an end bookmark, the body points at it and gets the display text when
                // isWriteBody is set. Without one, the body points at the containing provision's
                // bookmark with length="0" and never gets text.
                if (definitionTextBM2.Length != 0) // Not using dummy BM
                {
                    xmlHelper.AddAttributeToNode(xmlDoc, definitionBodyNode, "bm",
                        definitionTextBM3);

                    if (isWriteBody)
                    {
                        definitionBodyNode.InnerText = displayDefTxt;
                    }
                }
                else
                {
                    xmlHelper.AddAttributeToNode(xmlDoc, definitionBodyNode, "bm",
                        definitionTextBM1);
                    xmlHelper.AddAttributeToNode(xmlDoc, definitionBodyNode, "length", "0");
                }

                // Kept for the adjacent-duplicate check at the top of the loop.
                beforeDefinition = definition;
            }

            if (definedTermListNode.HasChildNodes)
            {
                clauseNode.AppendChild(definedTermListNode);
            }

            // <b>Add the dt_instanceList node as the 4th child of the clause node.</b>
            DefinedTerm beforeDT = null;
            System.Xml.XmlNode dTInstanceListNode = null;
            dTInstanceListNode = xmlDoc.CreateNode(XmlNodeType.Element, "dt_instanceList", "");
            // Even after this dedup, the loop still skips a term that is the same object as, or
            // shares a Location with, the previous term.
            definedTermList.SortByLocationAndRemoveDuplicates();

            foreach (DefinedTerm definedTerm in definedTermList)
            {
                if ((object)beforeDT == (object)definedTerm)
                {
                    continue;
                }

                if ((beforeDT != null) && (definedTerm != null))
                {
                    if (beforeDT.Location == definedTerm.Location)
                    {
                        continue;
                    }
                }

                int index;

                // A term becomes an instance only if it has a Source and no definition sits at
                // exactly its location, which leaves out the defining occurrence itself. Terms
                // whose text is empty are dropped as well.
                if ((definedTerm.Source != null) &&
                    (definitionList.FindExactLocation(definedTerm.Location, out index) == null))
                {
                    definedTerm.GetElementText(out titleString);

                    if (titleString.Length != 0)
                    {
                        System.Xml.XmlNode dtNode = null;
                        xmlHelper.CreateSubNode(xmlDoc, dTInstanceListNode, out dtNode, "dt_instance");
                        dtNode.InnerText = titleString;
                        xmlHelper.AddAttributeToNode(xmlDoc, dtNode, "bm", definedTerm.Bookmark);
                    }
                }

                // This is updated for filtered-out terms too, so the location check compares
                // against the last term seen rather than the last one written.
                beforeDT = definedTerm;
            }

            // Like the definition list, this is attached only when non-empty, so the clause
            // element ends up with two to four children.
            if (dTInstanceListNode.HasChildNodes)
            {
                clauseNode.AppendChild(dTInstanceListNode);
            }

            // True means the provision was processed and its clause content added.
            return (true);
        }

        #endregion // Public Methods
    }
}
