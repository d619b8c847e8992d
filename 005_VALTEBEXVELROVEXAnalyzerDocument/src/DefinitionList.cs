/*
 * A typed list of definitions that can report and drop the ones nothing refers to. FlagOrphans
 * runs only in Exotic mode. It skips definitions in an all-definition instrument, or in one whose
 * title provision carries definition-keyword jargon. It raises NO_REFERENCE on each remaining
 * unreferenced definition, or on its whole duplicate group, and then removes them. FindByText
 * matches by stemmed word codes.
 */
using System;
using System.Collections.Generic;

using VALTEBEX.VELROVEX.Analyzer.Shared;
using VALTEBEX.VELROVEX.Analyzer.Configuration;
using VALTEBEX.VELROVEX.Analyzer.Common;
using VALTEBEX.VELROVEX.Analyzer.Jargon;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
	public class DefinitionList : SourceElementList
	{
		#region Properties

		public new Definition this[int index] => ItemAs<Definition>(index);

        public new Definition Head => HeadAs<Definition>();

        public new Definition Tail => TailAs<Definition>();

        #endregion

        /// <summary>
        /// This is read from the configuration on every access, so a mode change takes effect on
        /// the next call.
        /// </summary>
        public bool FlagDefinedTermError => Configuration.Configuration.Instance.Mode == AnalyzerMode.Exotic;

        public Definition MoveToNext(ref int position)
		{
			return MoveToNextAs<Definition>(ref position);
		}
		public Definition MoveToPrev(ref int position)
		{
			return (Definition)base.MoveToPrev(ref position);
		}


		/// <summary>
		/// Check each defined term. If the defined term has a reference, then it is not an orphan.
		/// Follow the chain of duplicates to see if one of them is referred to.
		/// </summary>
		public void FlagOrphans(Document document)
		{
			if (!FlagDefinedTermError)
				return;

			SourceElementList removeList = new SourceElementList();
			foreach (SourceElement definition in this)
			{
                Instrument instrument = (Instrument)definition.Provision.GetAncestor(SourceElementType.INSTRUMENT);
                if (!instrument.IsAllDefinitionInstrument)
                {
					//if instrument title has jargon, skip flagging the orphan defintion. Track:242338
					MainElement instrumentTitle = instrument.Title;   
					bool containsJurgon = false;
					if (instrumentTitle != null && instrumentTitle.Location.Type == LocationType.PROVISION)
					{
						Provision titleProvision = instrumentTitle.Provision;
						if (titleProvision != null)
						{
							if (titleProvision.JargonList.ContainsJargonType(JargonTypes.DefinitionKeyword))
							{
								containsJurgon = true;
							}
						}
					}
					if (!containsJurgon && !definition.HasRefElementWithin(this))
					{
							if (definition.DuplicatesList.IsEmpty)
							{
							 //-- No Duplicates List
								if (!definition.IsReferredTo())
								{
									//-- no superElement IsReferredTo
									document.MakeError(ErrorType.NO_REFERENCE, definition);
									removeList.Add(definition);
								}
							}
							else
							{
							 //-- Has a duplicates list
								SourceElementList duplicates = definition.DuplicatesList;
								// A single referred-to duplicate keeps the whole group. Otherwise
								// the error is raised once on the duplicates list rather than once
								// per definition.
								bool bIsReferredTo = false;
								foreach (SourceElement subDefinition in duplicates)
								{
									//-- subelement IsReferredTo
									if (subDefinition.IsReferredTo())
									{
										bIsReferredTo = true;
									}
								}

								if (!(bIsReferredTo))
								{
									document.MakeError(ErrorType.NO_REFERENCE, duplicates);
									removeList.Add(definition);
								}
							}
					 
					}
						
                }
			}
			// Removal waits until the loop ends so the list is not changed while it is being
			// enumerated. Only the flagged definition itself is removed, not its duplicates.
			Remove(removeList);
		}

		public Definition FindByText(SourceElement srcDefinition)
		{
			UIntArray srcWords;
			Definition foundMatch = null;

			srcDefinition.GetStemmedWordCodes(out srcWords);

			// The loop never stops early, so if several definitions match, the last one wins. With
			// matches at positions 1 and 4 the result is position 4, and with no match it is null.
			foreach (Definition currDef in this)
			{
				if (currDef.HasSameStemmedText(srcWords))
					foundMatch = currDef;
			}

			return foundMatch;
		}
	}
}
