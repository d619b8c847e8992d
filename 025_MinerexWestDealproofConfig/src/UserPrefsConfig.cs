/*
 * Makes sure the dealproof product has a userPrefs preference key, filled with defaults from one
 * shared ConfigParams instance. CreateDefaultUserPrefs first tries to open the key. If the key
 * exists, only empty miscellaneous settings are filled in, and colors no longer offered are reset
 * to "none". If it is missing, the key is created and every color, hyperlink, element-expansion
 * and miscellaneous default is written. The helpers only write into the IPreferenceKey they are
 * given, so the calls in CreateDefaultUserPrefs decide which defaults a new or an existing key
 * receives.
 */
using System;
using Minerex.West.Dealproof.Utilities;
using Minerex.West.Welvolia.Configuration;

namespace Minerex.West.Dealproof.Config
{
	public static class UserPrefsConfig
	{
		public static IPreferenceKey CreateDefaultUserPrefs()
		{
			// The located service is cast directly to OldPreferencesXmlStore. A service of any
			// other type makes this cast throw before any key is opened.
			var ps = (OldPreferencesXmlStore) ServiceLocator.Create().LocateService( "OldXmlPreferences", null );

			IPreferenceKey dpKey = ps.OpenProductKey( PreferenceCategory.Preferences, "dealproof" );
			IPreferenceKey uPrefs;
			try
			{
				uPrefs = ps.OpenKey( dpKey, "userPrefs" );
				SetDefaultMiscellaneousUserPrefs( uPrefs );
				ResetObsoleteColors( uPrefs );
			}
			catch ( Exception e )
			{
				// A missing key is recognised only by this exact message text, so different
				// wording from the store sends that case to the rethrow branch. The try also wraps
				// the fill and reset calls, so their errors arrive here and are rethrown.
				if ( e.Message == "Key userPrefs does not exist." )
				{
					// Only a newly created key gets every default written outright, with no
					// empty-value checks like those used for an existing key.
					uPrefs = ps.CreateKey( dpKey, "userPrefs" );
					CreateDefaultColors( uPrefs );
					CreateDefaultHyperlinks( uPrefs );
					CreateDefaultElementExpansions( uPrefs );
					CreateDefaultMiscellaneousUserPrefs( uPrefs );
				}
				else
				{
					throw;
				}
			}
      return uPrefs;
		}

		/// <summary>
		/// Copies every value name from the old key into the new one, overwriting any value of the
		/// same name already there.
		/// </summary>
		private static void CopyPreferences( IPreferenceKey oldPreferences, IPreferenceKey newPreferences )
		{
			foreach ( string valueName in oldPreferences.GetValueNames() )
			{
				newPreferences.SetValue( valueName, oldPreferences.GetValue( valueName ) );
			}
		}

		private static void CreateDefaultColors( IPreferenceKey userPrefsKey )
		{
			userPrefsKey.SetValue( "colorConformingPhrase", _configParams.ColorConformingPhrase );
			userPrefsKey.SetValue( "colorDefinedTerm", _configParams.ColorDefinedTerm );
			userPrefsKey.SetValue( "colorDefinition", _configParams.ColorDefinition );
			userPrefsKey.SetValue( "colorNonConformingPhrase", _configParams.ColorNonConformingPhrase );
			userPrefsKey.SetValue( "colorOpenIssue", _configParams.ColorOpenIssue );
			userPrefsKey.SetValue( "colorRefCase", _configParams.ColorRefCase );
			userPrefsKey.SetValue( "colorRefDoc", _configParams.ColorRefDoc );
			userPrefsKey.SetValue( "colorRefLaw", _configParams.ColorRefLaw );
			userPrefsKey.SetValue( "colorRefSecondary", _configParams.ColorRefSecondary );
			userPrefsKey.SetValue( "colorRefSection", _configParams.ColorRefSection );
			userPrefsKey.SetValue( "colorSection", _configParams.ColorRefSection );
		}

		private static void CreateDefaultElementExpansions( IPreferenceKey userPrefsKey )
		{
			userPrefsKey.SetValue( "significantWordsAfterOpenIssue", _configParams.SignificantWordsAfterOpenIssue );
			userPrefsKey.SetValue( "significantWordsAfterPhrase", _configParams.SignificantWordsAfterPhrase );
			userPrefsKey.SetValue( "significantWordsBeforeOpenIssue", _configParams.SignificantWordsBeforeOpenIssue );
			userPrefsKey.SetValue( "significantWordsBeforePhrase", _configParams.SignificantWordsBeforePhrase );
		}

		private static void CreateDefaultHyperlinks( IPreferenceKey userPrefsKey )
		{
			// Hyperlink defaults are stored as the single characters 'y' or 'n'.
			userPrefsKey.SetValue( "hyperlinkFlagDefinedTerm", _configParams.HyperlinkFlagDefinedTerm ? 'y' : 'n' );
			userPrefsKey.SetValue( "hyperlinkFlagNonConformingPhrase", _configParams.HyperlinkFlagNonConformingPhrase ? 'y' : 'n' );
			userPrefsKey.SetValue( "hyperlinkFlagNumeration", _configParams.HyperlinkFlagNumeration ? 'y' : 'n' );
			userPrefsKey.SetValue( "hyperlinkFlagOpenIssue", _configParams.HyperlinkFlagOpenIssue ? 'y' : 'n' );
			userPrefsKey.SetValue( "hyperlinkFlagPunctuation", _configParams.HyperlinkFlagPunctuation ? 'y' : 'n' );
			userPrefsKey.SetValue( "hyperlinkOutlineSection", _configParams.HyperlinkOutlineSection ? 'y' : 'n' );
			userPrefsKey.SetValue( "hyperlinkRefCase", _configParams.HyperlinkRefSecondary ? 'y' : 'n' );
			userPrefsKey.SetValue( "hyperlinkRefConformingPhrase", _configParams.HyperlinkRefConformingPhrase ? 'y' : 'n' );
			userPrefsKey.SetValue( "hyperlinkRefDefinedTerm", _configParams.HyperlinkRefDefinedTerm ? 'y' : 'n' );
			userPrefsKey.SetValue( "hyperlinkRefDefinition", _configParams.HyperlinkRefDefinition ? 'y' : 'n' );
			userPrefsKey.SetValue( "hyperlinkRefDoc", _configParams.HyperlinkRefDoc ? 'y' : 'n' );
			userPrefsKey.SetValue( "hyperlinkRefLaw", _configParams.HyperlinkRefLaw ? 'y' : 'n' );
			userPrefsKey.SetValue( "hyperlinkRefSecondary", _configParams.HyperlinkRefSecondary ? 'y' : 'n' );
			userPrefsKey.SetValue( "hyperlinkRefSection", _configParams.HyperlinkRefSection ? 'y' : 'n' );
			userPrefsKey.SetValue( "hyperlinkUseHyperlinks", _configParams.HyperlinkUseHyperlinks ? 'y' : 'n' );
		}

		private static void CreateDefaultMiscellaneousUserPrefs( IPreferenceKey userPrefsKey )
		{
			// These defaults are written unconditionally. For an existing key,
			// SetDefaultMiscellaneousUserPrefs fills only the empty ones and skips the checkbox
			// and the two hide-pane settings.
			userPrefsKey.SetValue( "enforceDoNotFlagListOnReports", _configParams.EnforceDoNotFlagListOnReports );
			userPrefsKey.SetValue( "userPrefDisableCheckBox", _configParams.UserPrefDisableCheckBox );
			userPrefsKey.SetValue( "hideBriefingsTermsPane", _configParams.HideBriefingsTermsPane );
			userPrefsKey.SetValue( "hideMarketsAgreementsPane", _configParams.HideMarketsAgreementsPane );
			userPrefsKey.SetValue( "dealproof_region", _configParams.DealproofRegion );
			userPrefsKey.SetValue( "dealproof_dtTable", _configParams.DealproofDtTable );
			userPrefsKey.SetValue( "dealproof_biud", _configParams.DealproofBiud );
			userPrefsKey.SetValue( "showRefDocs", _configParams.ShowRefDocs );
			userPrefsKey.SetValue( "removeMarkupClean", _configParams.RemoveMarkupClean );
			userPrefsKey.SetValue( "removeMarkupDontAskUser", _configParams.RemoveMarkupDontAskUser );
			userPrefsKey.SetValue( "removeMarkupApplyToAll", _configParams.RemoveMarkupApplyToAll );
			userPrefsKey.SetValue( "RememberReports", _configParams.RememberReports );
		}

		private static void ResetObsoleteColor( IPreferenceKey userPrefsKey, string elementType )
		{
			// If the stored value is null, ToLower below throws a NullReferenceException. Nothing
			// here catches it, so it reaches CreateDefaultUserPrefs and is rethrown there.
			var colorString = (string) userPrefsKey.GetValue( elementType );
			bool found = false;
			// The scan stops at the first match. The stored value is lower-cased but list entries
			// are compared as they are, so a stored "Red" matches an entry "red" but never "Red".
			for ( int i = 0; i < _configParams.AvailableColors.Count && !found; i++ )
			{
				var color = (string) _configParams.AvailableColors[i];
				if ( colorString.ToLower().Equals( color ) )
				{
					found = true;
				}
			}
			// A color missing from AvailableColors is set to "none", not to a default color.
			if ( !found )
				userPrefsKey.SetValue( elementType, "none" );
		}

		private static void ResetObsoleteColors( IPreferenceKey userPrefsKey )
		{
			ResetObsoleteColor( userPrefsKey, "colorConformingPhrase" );
			ResetObsoleteColor( userPrefsKey, "colorDefinedTerm" );
			ResetObsoleteColor( userPrefsKey, "colorDefinition" );
			ResetObsoleteColor( userPrefsKey, "colorNonConformingPhrase" );
			ResetObsoleteColor( userPrefsKey, "colorOpenIssue" );
			ResetObsoleteColor( userPrefsKey, "colorRefCase" );
			ResetObsoleteColor( userPrefsKey, "colorRefDoc" );
			ResetObsoleteColor( userPrefsKey, "colorRefLaw" );
			ResetObsoleteColor( userPrefsKey, "colorRefSecondary" );
			ResetObsoleteColor( userPrefsKey, "colorRefSection" );
			ResetObsoleteColor( userPrefsKey, "colorSection" );
		}

		private static void SetDefaultMiscellaneousUserPrefs( IPreferenceKey userPrefsKey )
		{
			setPreferenceIfNullOrEmpty( userPrefsKey, "dealproof_region", _configParams.DealproofRegion );
			setPreferenceIfNullOrEmpty( userPrefsKey, "dealproof_dtTable", _configParams.DealproofDtTable );
			setPreferenceIfNullOrEmpty( userPrefsKey, "dealproof_biud", _configParams.DealproofBiud );
			setPreferenceIfNullOrEmpty( userPrefsKey, "showRefDocs", _configParams.ShowRefDocs );
			setPreferenceIfNullOrEmpty( userPrefsKey, "removeMarkupClean", _configParams.RemoveMarkupClean );
			setPreferenceIfNullOrEmpty( userPrefsKey, "removeMarkupDontAskUser", _configParams.RemoveMarkupDontAskUser );
			setPreferenceIfNullOrEmpty( userPrefsKey, "removeMarkupApplyToAll", _configParams.RemoveMarkupApplyToAll );
			setPreferenceIfNullOrEmpty( userPrefsKey, "RememberReports", _configParams.RememberReports );
			setPreferenceIfNullOrEmpty( userPrefsKey, "enforceDoNotFlagListOnReports", _configParams.EnforceDoNotFlagListOnReports );
		}

		private static void setPreferenceIfNullOrEmpty( IPreferenceKey preferenceKey, string keyName, string defaultValue )
		{
			try
			{
				// A missing or empty value gets the default. Any non-empty value is left as it is,
				// whatever it holds.
				var foundValue = (string) preferenceKey.GetValue( keyName );
				if ( string.IsNullOrEmpty( foundValue ) )
				{
					preferenceKey.SetValue( keyName, defaultValue );
				}
			}
			catch ( NullReferenceException )
			{
				// A NullReferenceException while reading is treated like an empty value, and the
				// default is written.
				preferenceKey.SetValue( keyName, defaultValue );
			}
		}

		/// <summary>
		/// Created once when the class is first used and shared by every method here. If its
		/// constructor throws, the type fails to initialize and every later call fails too.
		/// </summary>
		private static readonly ConfigParams _configParams = new ConfigParams();
	}
}
