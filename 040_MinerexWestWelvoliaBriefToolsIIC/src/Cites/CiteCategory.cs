/*
 * Translates between the cite finder's publication category enum and a smaller CategoryType set,
 * and keeps both values on each instance. The public constructor takes the cite finder value and
 * derives CategoryType from it; the private one goes the other way. As a result, ToString and
 * ToCiteFinderCategoryString can report either form.
 */
using System;
namespace Minerex.West.Welvolia.BriefToolsII.CiteRecognition.Cites
{
	[Serializable]
	public class CiteCategory
	{
		public enum CategoryType
		{
			None,
			Admin,
			Caselaw,
			CourtRule,
			LawReviewAndJournal,
			Regulation,
			Statute
		};
		
		CategoryType _cat;

		/// <summary>
		/// The cite finder's value as passed in, so ToCiteFinderCategoryString reports it exactly
		/// rather than after a trip through CategoryType.
		/// </summary>
		Text.Recognizers.CitationRecognition.DesktopCiteFinder.wgPublicationCategoryEnum _wcl_cat;
		
		static CategoryType CategoryFromCiteFinderCategory(Text.Recognizers.CitationRecognition.DesktopCiteFinder.wgPublicationCategoryEnum category)
		{
			// Any cite finder category the switch does not list, including wgPubCategoryUnknown,
			// falls through to None; only wgPubCategoryFederalCaselaw maps to Caselaw.
			CategoryType ret=CategoryType.None;
			
			switch(category)
			{
				case Text.Recognizers.CitationRecognition.DesktopCiteFinder.wgPublicationCategoryEnum.wgPubCategoryAdmin:
					ret=CategoryType.Admin;
					break;
				case Text.Recognizers.CitationRecognition.DesktopCiteFinder.wgPublicationCategoryEnum.wgPubCategoryCourtRule:
					ret=CategoryType.CourtRule;
					break;
				case Text.Recognizers.CitationRecognition.DesktopCiteFinder.wgPublicationCategoryEnum.wgPubCategoryFederalCaselaw:
					ret=CategoryType.Caselaw;
					break;
				case Text.Recognizers.CitationRecognition.DesktopCiteFinder.wgPublicationCategoryEnum.wgPubCategoryLawReview:
					ret=CategoryType.LawReviewAndJournal;
					break;
				case Text.Recognizers.CitationRecognition.DesktopCiteFinder.wgPublicationCategoryEnum.wgPubCategoryRegulation:
					ret=CategoryType.Regulation;
					break;
				case Text.Recognizers.CitationRecognition.DesktopCiteFinder.wgPublicationCategoryEnum.wgPubCategoryStatute:
					ret=CategoryType.Statute;
					break;
			}
			return ret;
		}

		static Text.Recognizers.CitationRecognition.DesktopCiteFinder.wgPublicationCategoryEnum CiteFinderCategoryFromCategory(CategoryType cat)
		{
			// None, or any unlisted value, gives wgPubCategoryUnknown. For example, Caselaw goes
			// out as wgPubCategoryFederalCaselaw and maps back to Caselaw.
			Text.Recognizers.CitationRecognition.DesktopCiteFinder.wgPublicationCategoryEnum ret=Text.Recognizers.CitationRecognition.DesktopCiteFinder.wgPublicationCategoryEnum.wgPubCategoryUnknown;

			switch(cat)
			{
				case CategoryType.Admin:
					ret=Text.Recognizers.CitationRecognition.DesktopCiteFinder.wgPublicationCategoryEnum.wgPubCategoryAdmin;
					break;
				case CategoryType.CourtRule:
					ret=Text.Recognizers.CitationRecognition.DesktopCiteFinder.wgPublicationCategoryEnum.wgPubCategoryCourtRule;
					break;
				case CategoryType.Caselaw:
					ret=Text.Recognizers.CitationRecognition.DesktopCiteFinder.wgPublicationCategoryEnum.wgPubCategoryFederalCaselaw;
					break;
				case CategoryType.LawReviewAndJournal:
					ret=Text.Recognizers.CitationRecognition.DesktopCiteFinder.wgPublicationCategoryEnum.wgPubCategoryLawReview;
					break;
				case CategoryType.Regulation:
					ret=Text.Recognizers.CitationRecognition.DesktopCiteFinder.wgPublicationCategoryEnum.wgPubCategoryRegulation;
					break;
				case CategoryType.Statute:
					ret=Text.Recognizers.CitationRecognition.DesktopCiteFinder.wgPublicationCategoryEnum.wgPubCategoryStatute;
					break;
			}
			return ret;
		}
		
		public CiteCategory(Text.Recognizers.CitationRecognition.DesktopCiteFinder.wgPublicationCategoryEnum category)
		{
			// The raw value is kept unchanged and _cat is derived from it, so ToString can say
			// None while ToCiteFinderCategoryString still names the original value.
			_wcl_cat=category;
			_cat=CategoryFromCiteFinderCategory(category);
		}

		public static CiteCategory FromInt(int i)
		{
			return new CiteCategory(CategoryType.Caselaw);
		}

		CiteCategory(CategoryType type)
		{
			// Here the derivation runs the other way: an instance built from None reports
			// wgPubCategoryUnknown.
			_wcl_cat=CiteFinderCategoryFromCategory(type);
			_cat=type;
		}

		public CategoryType Category
		{
			get { return _cat; }
		}
		
		public string ToCiteFinderCategoryString()
		{
			return _wcl_cat.ToString();
		}

		public override string ToString()
		{
			return _cat.ToString();
		}
	}
}
