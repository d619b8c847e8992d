using System;
using System.Collections.Generic;
using System.Linq;
using VALTEBEX.VELROVEX.Analyzer.Common;
using VALTEBEX.VELROVEX.Analyzer.Logger;
using VALTEBEX.VELROVEX.Analyzer.Shared;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
    /// <summary>
    /// This class manages a list of DefinedTerm elements.
    /// </summary>
    public class DefinedTermList : CrossReferenceList
    {
        public new DefinedTerm this[int index]
        {
            get { return ItemAs<DefinedTerm>(index); }
        }

        public void AddTail(DefinedTerm definedTerm)
        {
            Add(definedTerm);
        }

        /// <summary>A new defined term may not overlap one already in the list.</summary>
        public bool CanAddNewDefTerm(Location location)
        {
            foreach (DefinedTerm definedTerm in this)
            {
                if (definedTerm.Location.ContainedIn(location) || location.ContainedIn(definedTerm.Location))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Links each defined term to its definition: through its own reference when it has one,
        /// otherwise by matching the definitions (first copies only; plural forms apart).
        /// </summary>
        public void ConnectReferencesToSources(DefinitionList definitionList)
        {
            DefinitionList definitions = new DefinitionList();
            SourceElementList definitionsPlural = new SourceElementList();
            foreach (SourceElement definition in definitionList)
            {
                SourceElementList duplicates = definition.DuplicatesList;
                if (duplicates != null && !duplicates.IsEmpty && duplicates.IndexOf(definition) != 0)
                    continue;
                definitions.Add(definition);
                if (definition.IsPotentialPlural())
                    definitionsPlural.Add(definition);
            }

            DefinedTermList thisList = this;
            DefinedTermList connectedList = new DefinedTermList();
            // By index: a split term's new pieces are added to this list and are matched in turn.
            for (int i = 0; i < Count; i++)
            {
                DefinedTerm definedTerm = this[i];
                if (definedTerm.HasSource)
                    continue;
                if (definedTerm.IsDTLReference)
                {
                    definedTerm.FindSourceDirect(ref thisList, ref connectedList);
                    if (!Contains(definedTerm))
                        i--; // it took itself out of the list
                }
                else
                    definedTerm.FindSourceIndirect(definitions, definitionsPlural, this, connectedList);
            }
        }

        /// <summary>
        /// Drops the terms left without a definition that need no flag (all of them when bDropAll). A term
        /// credited to another document or a law stays: FlagOrphans passes over the uses grouped with it.
        /// </summary>
        public void EliminateOrphans(DefinitionList definitionList, bool bDropAll)
        {
            RemoveAll(element =>
            {
                DefinedTerm definedTerm = (DefinedTerm)element;
                return !definedTerm.HasSource && !definedTerm.IsExternalReference && !definedTerm.IsLawReference &&
                       (bDropAll || definedTerm.IsDefinitelyNotDT() || definedTerm.ExcuseUnmatchedDT(definitionList) ||
                        definedTerm.AlmostMatchesDTL(definitionList));
            });
        }

        /// <summary>
        /// Terms without a definition are grouped by case-insensitive text; each group not made of
        /// outside (document or law) references, nor the plural ("s", "es") of one, gives one error.
        /// </summary>
        public void FlagOrphans(ErrorType errType, Instrument instrument)
        {
            Document document = (Document)instrument.GetAncestor(SourceElementType.DOCUMENT) ?? DocumentRoot.Document;
            List<string> credited = this.Cast<DefinedTerm>().Where(dt => dt.IsExternalReference || dt.IsLawReference).Select(dt => dt.GetElementText()).ToList();
            foreach (var group in this.Cast<DefinedTerm>().Where(dt => !dt.HasSource)
                                      .GroupBy(dt => dt.GetElementText(), StringComparer.OrdinalIgnoreCase))
            {
                if (group.Any(dt => dt.IsExternalReference || dt.IsLawReference) ||
                    credited.Any(text => group.Key.Equals(text + "s", StringComparison.OrdinalIgnoreCase) || group.Key.Equals(text + "es", StringComparison.OrdinalIgnoreCase)))
                    continue;
                ElementList errorList = new ElementList();
                errorList.AddRange(group);
                document.MakeError(errType, errorList);
            }
        }

        /// <summary>Collects the terms of the given list that found no definition.</summary>
        public void FillUnknownBiudList(DefinedTermList definedTermList)
        {
            foreach (DefinedTerm definedTerm in definedTermList)
            {
                if (!definedTerm.HasSource)
                    AddTail(definedTerm);
            }
        }

        /// <summary>Terms used without the capitals of their definition.</summary>
        public void FlagWrongCaps(Document document)
        {
            foreach (DefinedTerm definedTerm in this)
            {
                document.MakeError(ErrorType.NONCAPPED, definedTerm);
            }
        }

        public void TraceDefinedTerms(string title)
        {
            if (!Logger.Logger.IsStageLogged(LogStage.MATCH_DEF))
                return;
            Logger.Logger.LogStage(LogStage.MATCH_DEF, title);
            foreach (DefinedTerm definedTerm in this)
            {
                Logger.Logger.LogStageFormat(LogStage.MATCH_DEF, "Defined Term: {0} -> {1}", definedTerm.GetElementText(),
                    definedTerm.HasSource ? definedTerm.Source.GetElementText() : "(none)");
            }
        }
    }
}
