/*
 * Builds one clause element, in either of two XML schema shapes, from a tree node that is an
 * external-other or external-schedule storage source and also a provision. Each Match overload
 * runs a ClauseFinder over the provision. The finder fills the body text, the body start and end
 * bookmarks, a definition list and a list of defined-term instances. The overload then derives the
 * title, body, defined-term and defined-term-instance elements, choosing between bookmark ranges
 * and single bookmarks by which bookmarks are non-empty. The Gsi overload builds defined terms and
 * instances inline through GSIWriter.ElementToXML, while the Kmt overload hands them to the two
 * private helpers. Both overloads sort the temporary lists before walking them and clear them once
 * the clause is built.
 */
using System;
using System.Collections.Generic;
using VALTEBEX.VELROVEX.Analyzer.Common;
using VALTEBEX.VELROVEX.Analyzer.Configuration;
using VALTEBEX.VELROVEX.Analyzer.Document;
using VALTEBEX.VELROVEX.Analyzer.Writers.Xsd.Gsi;

namespace VALTEBEX.VELROVEX.Analyzer.Writers
{
    /// <summary>
    /// Has no fields, so each call builds its result from local values only and one instance can
    /// serve any number of nodes.
    /// </summary>
    public class MatchFindClause : IMatchClause
    {
        #region Public Methods

        /// <summary>
        /// Returns false and sets node to an empty clause when treeNode is not a storage source.
        /// Returns false and leaves node untouched when the source type is excluded or the node is
        /// not a Provision. Returns true once a qualifying provision reaches the clause finder, and
        /// assigns node only if the finder matched. isWriteBody decides whether body and definition
        /// text are written or only their bookmarks.
        /// </summary>
        public bool Match(TreeNode treeNode, ref Xsd.Gsi.clause node, bool isWriteBody)
        {
            bool isMatch = false;
            clause clause = new clause();
            // Width used only for wrapping definition text further down, with 80 passed as the
            // default value.
            int length = AnalyzerParameter.GetValue("Body Formatting:LineWidth", 80);

			if (treeNode is StorageSourceElement storageSource)
			{
				// Only EXTERNAL_OTHER and EXTERNAL_SCHEDULE sources go further; any other type
				// returns false and leaves the caller's node as it was.
				if ((storageSource.SourceElementType != SourceElementType.EXTERNAL_OTHER) &&
					(storageSource.SourceElementType != SourceElementType.EXTERNAL_SCHEDULE))
				{
					return isMatch;
				}
				else if (treeNode is Provision provision)
                {
                    string bodyText = string.Empty;
                    string endBM = string.Empty;
                    string startBM = string.Empty;
                    DefinitionList definitionList = new DefinitionList();
                    DefinedTermList definedTermInstanceList = new DefinedTermList();
                    ClauseFinder clauseFinder = new ClauseFinder(provision);
                    // MatchClause fills both lists and the three ref strings. When it reports no
                    // match the method still returns true but never assigns node, so a true result
                    // does not by itself mean node was replaced.
                    if (!clauseFinder.MatchClause(definitionList, definedTermInstanceList, 
                        ref bodyText, ref endBM, ref startBM))
                    {
                        return true;
                    }
                    string titleText = string.Empty;
                    string title_BM = string.Empty;
                    string region_End_BM = string.Empty;
                    title title = new title();
                    // In the British-style case the title spans title_BM to region_End_BM. The
                    // clause spans title start to body start, but only when both bookmarks are
                    // non-empty.
                    if (clauseFinder.GetBritishStyleTitle(provision, out titleText,
                        out title_BM, out region_End_BM))
                    {
                        title.bm1 = title_BM;
                        title.bm2 = region_End_BM;
                        title.Text = new string[1] { titleText };
                        if (startBM.Length > 0 && title_BM.Length > 0)
                        {
                            clause.bm1 = title_BM;
                            clause.bm2 = startBM;
                        }
                    }
                    else
                    {
                        // For Pseudo-Embedded Title, use the bookmark associated with the
                        // (pseudo) embedded title.
                        if (provision.IsEmbedded)
                        {
                            if (provision.PseudoEmbeddedTitle != null)
                            {
                                region_End_BM = provision.PseudoEmbeddedTitle.Bookmark;
                            }
                        }
                        // The subtitle bookmark is assigned after the pseudo-embedded one, so it
                        // wins as the title end whenever a subtitle exists.
                        MainElement subTitle = provision.SubTitle;
                        if(subTitle != null)
                        {
                            region_End_BM = subTitle.Bookmark;
                        }
                        // Without a British-style title, the storage source's own bookmark marks
                        // where the title starts.
                        title_BM = storageSource.Bookmark;
                        if (startBM.Length > 0 && title_BM.Length > 0)
                        {
                            clause.bm1 = title_BM;
                            clause.bm2 = startBM;
                        }
                        // The title gets a bm1/bm2 range when both ends are known and a single bm
                        // when only the start is known. When the start is empty it gets no
                        // bookmark at all.
                        if (!title_BM.Equals(string.Empty) && !region_End_BM.Equals(string.Empty))
                        {
                            title.bm1 = title_BM;
                            title.bm2 = region_End_BM;
                        }
                        else if (title_BM.Length > 0)
                        {
                            title.bm = title_BM;
                        }
                        // Flags the clause with edg "y" when the subtitle's provision has an
                        // EXTERNAL_DOC_GENERAL jargon inside the subtitle's location.
                        if (subTitle != null && subTitle.Provision.JargonList.
                            ContainsJargonTypeWithinLocation(subTitle.Location, Jargon.JargonTypes.EXTERNAL_DOC_GENERAL))
                        {
                            clause.edg = "y";
                        }
                        // A pseudo-numbered provision with a subtitle takes its title text from
                        // that subtitle. Every other provision uses the section text formatted by
                        // DataAccess.
                        if (provision.IsPseudoNumeration && provision.SubTitle != null)
                        {
                            titleText = provision.SubTitle.GetElementText();
                        }
                        else
                        {
                            DataAccess d = new DataAccess();
                            titleText = d.FormatStorselSection(provision) as string;
                        }
                        title.Text = new string[1] { titleText };
                    }
                    clause.title = new title[1] { title };

                    body body = new body();
                    // The body bookmarks follow a priority order: (endBM, startBM), then
                    // (title_BM, startBM), then title_BM alone. bm1 always receives the
                    // earlier-chosen end or title bookmark. Example: with startBM "S", endBM empty
                    // and title_BM "T", the result is bm1 "T" and bm2 "S".
                    if (startBM.Length > 0 && endBM.Length > 0)
                    {
                        body.bm1 = endBM;
                        body.bm2 = startBM;
                    }
                    else if (startBM.Length > 0 && title_BM.Length > 0)
                    {
                        body.bm1 = title_BM;
                        body.bm2 = startBM;
                    }
                    else if (title_BM.Length > 0)
                    {
                        body.bm = title_BM;
                    }
                    // With isWriteBody false the body carries bookmarks only, and Text stays
                    // unset.
                    if (isWriteBody)
                    {
                        body.Text = new string[1] { bodyText };
                    }
                    clause.body = new body[1] { body };

                    List<definedTerm> tempDefinedTermList = new List<definedTerm>();
                    // Each definition is compared with the last one written, so only adjacent
                    // repeats are skipped. That is why the list is sorted by location first.
                    definitionList.SortByLocation();
                    Definition prevDefinition = null;
                    foreach (Definition definition in definitionList)
                    {
                        if (!definition.Equals(prevDefinition))
                        {
                            // GSIWriter.ElementToXML builds the defined term from the definition,
                            // using the clause type as the parent type. It then builds the term's
                            // title the same way, using the defined-term type as the parent type.
                            definedTerm definedTerm = (definedTerm)GSIWriter.ElementToXML(
                            clause.GetType(), "definedTerm", definition, string.Empty, false);
                            definedTerm.title =
                               new title[1] { (title)GSIWriter.ElementToXML(
                                definedTerm.GetType(), "title", definition, string.Empty, false) };
                            string definitionText = string.Empty;
                            MainElement definitionElement = definition.DefinitionText;
                            string definition_E_BM = string.Empty;
                            string definition_S_BM = definition.Bookmark;
                            if (definitionElement != null)
                            {
                                definitionElement.GetElementText(out definitionText);
                                definition_E_BM = definitionElement.Bookmark;
                                // With both bookmarks known, bm1 gets whichever comes first in the
                                // document. Example: a definition ending at 40 with its text
                                // starting at 55 gives bm1 = definition bookmark and bm2 = text
                                // bookmark. Setting bm to null leaves only the range.
                                if (definition_S_BM.Length > 0 && definition_E_BM.Length > 0)
                                {
                                    //  If the definition spans multiple paragraphs, expect
                                    //  that the start bookmark location comes after the
                                    //  definition text location.
                                    if (definition.Location.End <= definitionElement.Location.Start)
                                    {
                                        definedTerm.bm1 = definition_S_BM;
                                        definedTerm.bm2 = definition_E_BM;
                                    }
                                    else
                                    {
                                        definedTerm.bm1 = definition_E_BM;
                                        definedTerm.bm2 = definition_S_BM;
                                    }
                                    definedTerm.bm = null;
                                }
                            }
                            else if (definition_S_BM.Length > 0)
                            {
                                // With no definition text element, the term falls back to the
                                // definition's own bookmark as a single bm.
                                definedTerm.bm = definition_S_BM;
                            }

                            // Defined-term bodies are written only when EnhancedOutline is off.
                            // With it on, terms carry only their title and bookmarks.
                            if (!Configuration.Configuration.Instance.EnhancedOutline)
                            {
                                body definedTermBody = new body();
                                if (definitionElement != null)
                                {
                                    //  If there is a definition element, the definition
                                    //  'body' values are discovered using the attributes
                                    //  of that definition's definition.
                                    if (definition_E_BM.Length > 0)
                                    {
                                        definedTermBody.bm = definition_E_BM;
                                    }
                                    if (isWriteBody)
                                    {
                                        //  Wraps based upon the configured body formatting
                                        //  line width.
                                        if (definitionText.Length > length)
                                        {
                                            StringUtil.WrapDefinitionText(ref definitionText, length);
                                        }
                                        definedTermBody.Text = new string[1] { definitionText };
                                    }
                                }
                                else
                                {
                                    //  otherwise, definition inherits from the definedTerm structure.
                                    definedTermBody.bm = definition_S_BM;
                                    // Without definition text, the body is a zero-length element
                                    // placed at the definition's own bookmark.
                                    definedTermBody.length = "0";
                                }
                                definedTerm.body = new body[1] { definedTermBody };
                            }

                            tempDefinedTermList.Add(definedTerm);
                            prevDefinition = definition;
                        }
                    }

                    // definedTermList is assigned only when at least one term was built; otherwise
                    // the clause keeps whatever value it had.
                    if (tempDefinedTermList.Count > 0)
                    {
                        clause.definedTermList = tempDefinedTermList.ToArray();
                    }

                    List<dt_instance> tempDtInstanceList = new List<dt_instance>();
                    // Sorting and removing duplicates first puts terms in document order, so the
                    // adjacent-location check below catches repeats.
                    definedTermInstanceList.SortByLocationAndRemoveDuplicates();
                    DefinedTerm prevDefinedTerm = null;
                    int foundIndex = 0;
                    foreach (DefinedTerm definedTerm in definedTermInstanceList)
                    {
                        // A term is skipped when it is the same object as the last one accepted or
                        // sits at the same location. prevDefinedTerm advances only inside the
                        // location test, so a run of terms at one location yields at most one
                        // instance.
                        if (definedTerm != prevDefinedTerm)
                        {
                            if (prevDefinedTerm == null ||
                                definedTerm == null || 
                                !(prevDefinedTerm.Location == definedTerm.Location))
                            {
								// define terms in definition should not be written
								if (definedTerm.Source != null && 
									definitionList.FindExactLocation(definedTerm.Location, 
									out foundIndex) == null)
								{
									// The type of a fresh dt_instanceList is passed as the parent
									// type so that ElementToXML produces a dt_instance element.
									tempDtInstanceList.Add((dt_instance)GSIWriter.ElementToXML(
										new Xsd.Gsi.dt_instanceList().GetType(),
										"dt_instance", definedTerm, "", false));
								}
                                // prevDefinedTerm advances even for terms filtered out by the
                                // Source or definition-location test, so a later term at that
                                // location is still skipped.
                                prevDefinedTerm = definedTerm;
							}
						}
                    }

                    if (tempDtInstanceList.Count > 0)
                    {
                        clause.dt_instanceList = tempDtInstanceList.ToArray();
                    }

                    // At this point, the (temporary) Document Properties lists
                    // are no longer needed.
                    //  Clear the lists so the availability of all the contained elements
                    //  is then left totally to the garbage collector.
                    definitionList.Clear();
                    definedTermInstanceList.Clear();

                    // The clause leaves this method with an empty, non-null list of child clauses.
                    clause.clauseList = new List<Xsd.Gsi.clause>();

                    // node is replaced only on this path, after every part of the clause has been
                    // filled.
                    node = clause;

                    return true;
                }
                return isMatch; // returns false
            }

            // A tree node that is not a storage source still replaces node, but with an empty
            // clause.
            node = clause;
            return isMatch;
        }

        /// <summary>
        /// Follows the same flow as the Gsi overload with these differences: it has no
        /// pseudo-embedded-title bookmark and no edg flag, and it sets body text whatever
        /// isWriteBody is. A lone start bookmark goes to bm1 rather than bm. The two private
        /// helpers build defined terms and instances, and child clauses are an empty array.
        /// </summary>
        public bool Match(TreeNode treeNode, ref Xsd.Kmt.FileDocumentSubDocumentClause node, bool isWriteBody)
        {
            bool isMatch = false;
            Xsd.Kmt.FileDocumentSubDocumentClause clause = new Xsd.Kmt.FileDocumentSubDocumentClause();
            int length = AnalyzerParameter.GetValue("Body Formatting:LineWidth", 80);

            if (treeNode is StorageSourceElement storageSource)
            {
                if ((storageSource.SourceElementType != SourceElementType.EXTERNAL_OTHER) &&
                    (storageSource.SourceElementType != SourceElementType.EXTERNAL_SCHEDULE))
                {
                    return isMatch;
                }
                else if (treeNode is Provision provision)
                {
                    string provisX_bodyText = String.Empty;
                    string provisX_bodyEndBM = String.Empty;
                    string provisX_bodyStartBM = String.Empty;
                    DefinitionList provisX_definitionList = new DefinitionList();
                    DefinedTermList provisX_definedTermInstanceList = new DefinedTermList();
                    ClauseFinder clauseFinder = new ClauseFinder(provision);
                    // As in the Gsi overload, a failed match returns true without assigning node.
                    if (!clauseFinder.MatchClause(provisX_definitionList,
                        provisX_definedTermInstanceList, ref provisX_bodyText, ref provisX_bodyEndBM, ref provisX_bodyStartBM))
                        return true;

                    string provisX_titleText = String.Empty;
                    string provisX_titleStartBM = String.Empty;
                    string provisX_titleEndBM = String.Empty;
                    Xsd.Kmt.FileDocumentSubDocumentClauseTitle provisX_title = new Xsd.Kmt.FileDocumentSubDocumentClauseTitle();
                    if (clauseFinder.GetBritishStyleTitle(provision, out provisX_titleText, out provisX_titleStartBM, out provisX_titleEndBM))
                    {
                        provisX_title.bm1 = provisX_titleStartBM;
                        provisX_title.bm2 = provisX_titleEndBM;
                        provisX_title.Value = provisX_titleText;
                        if (provisX_bodyStartBM.Length > 0 && provisX_titleStartBM.Length > 0)
                        {
                            clause.bm1 = provisX_titleStartBM;
                            clause.bm2 = provisX_bodyStartBM;
                        }
                    }
                    else
                    {
                        // Unlike the Gsi overload, only the subtitle bookmark can supply the title
                        // end here.
                        MainElement subTitle = provision.SubTitle;
                        if (subTitle != null)
                        {
                            provisX_titleEndBM = subTitle.Bookmark;
                        }
                        provisX_titleStartBM = storageSource.Bookmark;
                        if (provisX_bodyStartBM.Length > 0 && provisX_titleStartBM.Length > 0)
                        {
                            clause.bm1 = provisX_titleStartBM;
                            clause.bm2 = provisX_bodyStartBM;
                        }
                        if (provisX_titleStartBM.Length > 0 && provisX_titleEndBM.Length > 0)
                        {
                            provisX_title.bm1 = provisX_titleStartBM;
                            provisX_title.bm2 = provisX_titleEndBM;
                        }
                        else if (provisX_titleStartBM.Length > 0)
                        {
                            provisX_title.bm = provisX_titleStartBM;
                        }

                        if (provision.IsPseudoNumeration && provision.SubTitle != null)
                        {
                            provisX_titleText = provision.SubTitle.GetElementText();
                        }
                        else
                        {
                            DataAccess d = new DataAccess();
                            provisX_titleText = d.FormatStorselSection(provision);
                        }
                        provisX_title.Value = provisX_titleText;
                    }
                    clause.title = provisX_title;

                    Xsd.Kmt.FileDocumentSubDocumentClauseBody provisX_body = new Xsd.Kmt.FileDocumentSubDocumentClauseBody();
                    // The bookmark priority matches the Gsi overload, but a lone title bookmark is
                    // stored in bm1, leaving bm2 unset.
                    if (provisX_bodyStartBM.Length > 0 && provisX_bodyEndBM.Length > 0)
                    {
                        provisX_body.bm1 = provisX_bodyEndBM;
                        provisX_body.bm2 = provisX_bodyStartBM;
                    }
                    else if (provisX_bodyStartBM.Length > 0 && provisX_titleStartBM.Length > 0)
                    {
                        provisX_body.bm1 = provisX_titleStartBM;
                        provisX_body.bm2 = provisX_bodyStartBM;
                    }
                    else if (provisX_titleStartBM.Length > 0)
                    {
                        provisX_body.bm1 = provisX_titleStartBM;
                    }

                    provisX_body.Text = new string[1] { provisX_bodyText };
                    if (provisX_body.Text != null)
                    {
                        clause.body = provisX_body;
                    }

                    List<Xsd.Kmt.FileDocumentSubDocumentClauseDefinedTerm> tempDefinedTermList = new List<Xsd.Kmt.FileDocumentSubDocumentClauseDefinedTerm>();
                    // The resolved title text is passed on so the helper can give a pseudo title a
                    // zero-length defined-term title.
                    AddKmtClauseDefinedTermList(provisX_definitionList, provisX_titleText, tempDefinedTermList);
                    if (tempDefinedTermList.Count > 0)
                    {
                        clause.definedTermList = tempDefinedTermList.ToArray();
                    }

                    List<Xsd.Kmt.FileDocumentSubDocumentClauseDt_instance> tempDtInstanceList = new List<Xsd.Kmt.FileDocumentSubDocumentClauseDt_instance>();
                    AddKmtClauseDtInstanceList(provisX_definedTermInstanceList, tempDtInstanceList);
                    if (tempDtInstanceList.Count > 0)
                    {
                        clause.dt_instanceList = tempDtInstanceList.ToArray();
                    }


                    //  At this point, the (temporary) Document Properties lists
                    //  are no longer needed.
                    //  Clear the lists so the availability of all the contained elements
                    //  is then left totally to the garbage collector.
                    provisX_definitionList.Clear();
                    provisX_definedTermInstanceList.Clear();

                    // Child clauses start as a zero-length array rather than null.
                    clause.clauseList = new Xsd.Kmt.FileDocumentSubDocumentClause[0];

                    node = clause;

                    return true;
                }

                return isMatch; // returns false
            }

            node = clause;
            return isMatch;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Appends one instance per distinct sourced term whose element text is non-empty, in
        /// location order. Unlike the Gsi path, it does not drop terms that sit at a definition's
        /// location.
        /// </summary>
        private void AddKmtClauseDtInstanceList(DefinedTermList definedTermInstanceList, List<Xsd.Kmt.FileDocumentSubDocumentClauseDt_instance> tempDtInstanceList)
        {
            definedTermInstanceList.SortByLocationAndRemoveDuplicates();
            DefinedTerm prevDefinedTerm = null;
            foreach (DefinedTerm definedTerm in definedTermInstanceList)
            {
                if (definedTerm != prevDefinedTerm)
                {
                    // prevDefinedTerm advances for every term with a Source, even one whose empty
                    // text kept it out of the list.
                    if (definedTerm.Source != null)
                    {
                        string text = String.Empty;
                        definedTerm.GetElementText(out text);
                        if (text != string.Empty)
                        {
                            Xsd.Kmt.FileDocumentSubDocumentClauseDt_instance dt_instance = new Xsd.Kmt.FileDocumentSubDocumentClauseDt_instance();
                            dt_instance.Value = text;
                            dt_instance.bm = definedTerm.Bookmark;
                            tempDtInstanceList.Add(dt_instance);
                        }
                        prevDefinedTerm = definedTerm;
                    }
                }
            }
        }

        /// <summary>
        /// Turns each distinct definition, in location order, into a Kmt defined term. The title
        /// text comes from KmtWriter.GetTitleData, and the term spans from the provision's bookmark
        /// to the end of the definition text.
        /// </summary>
        private void AddKmtClauseDefinedTermList(DefinitionList definedTermList, string titleText, List<Xsd.Kmt.FileDocumentSubDocumentClauseDefinedTerm> tempDefinedTermList)
        {
            definedTermList.SortByLocation();
            Definition prevDefinition = null;
            foreach (Definition definition in definedTermList)
            {
                if (!definition.Equals(prevDefinition))
                {
                    string titleComponentText = string.Empty;
                    string titleEndBM = string.Empty;
                    string region_End_BM = string.Empty;
                    KmtWriter.GetTitleData(definition, out titleComponentText, out titleEndBM, out region_End_BM, false);
                    Xsd.Kmt.FileDocumentSubDocumentClauseDefinedTerm definedTerm = new Xsd.Kmt.FileDocumentSubDocumentClauseDefinedTerm();
                    Xsd.Kmt.FileDocumentSubDocumentClauseDefinedTermTitle definedTermTitle = new Xsd.Kmt.FileDocumentSubDocumentClauseDefinedTermTitle();
                    definedTermTitle.Value = titleComponentText;
                    MainElement definitionElement = definition.DefinitionText;
                    string definition_LinkDefinitionText = string.Empty;
                    string definition_DefinitionTextEndBM = string.Empty;
                    string definitionBody = string.Empty;
                    string displayDefinition = definition.DisplayDefinitionText;
                    string definition_S_BM = definition.Provision.Bookmark;
                    definition_DefinitionTextEndBM = definition.GetDefinitionTextEndBM();
                    string definition_S_TitleComponentBM = definition.Bookmark;
                    // When both the provision bookmark and the definition-text end bookmark exist,
                    // the term spans them and its title points at the definition's own bookmark.
                    // Otherwise the definition's bookmark serves as both the title bookmark and
                    // the term's bm1.
                    if (definition_S_BM != string.Empty && definition_DefinitionTextEndBM != string.Empty)
                    {
                        definedTerm.bm1 = definition_S_BM;
                        definedTerm.bm2 = definition_DefinitionTextEndBM;
                        definedTermTitle.bm = definition_S_TitleComponentBM;
                        if (KmtWriter.IsPseudoTitle(titleText))
                        {
                            // A pseudo title is given zero length so that it covers no text at its
                            // bookmark.
                            definedTermTitle.length = 0;
                        }
                    }
                    else if (definition_S_TitleComponentBM != string.Empty)
                    {
                        definedTermTitle.bm = definition_S_TitleComponentBM;
                        definedTerm.bm1 = definition_S_TitleComponentBM;
                    }

                    definedTerm.title = definedTermTitle;

                    Xsd.Kmt.FileDocumentSubDocumentClauseDefinedTermBody definedTermBody = new Xsd.Kmt.FileDocumentSubDocumentClauseDefinedTermBody();
                    // The body text is written only when the definition text has an end bookmark.
                    // Without a definition element, the body is zero-length at the provision's
                    // bookmark.
                    if (definitionElement != null)
                    {
                        definitionElement.GetElementText(out definitionBody);
                        if (definition_DefinitionTextEndBM != string.Empty)
                        {
                            definedTermBody.Text = new string[1] { definitionBody };
                            definedTermBody.bm = definitionElement.Bookmark;
                        }
                    }
                    else
                    {
                        definedTermBody.bm = definition_S_BM;
                        definedTermBody.length = 0;
                    }
                    definedTerm.body = definedTermBody;
                    tempDefinedTermList.Add(definedTerm);
                    prevDefinition = definition;
                }
            }
        }

        #endregion
    }
}
