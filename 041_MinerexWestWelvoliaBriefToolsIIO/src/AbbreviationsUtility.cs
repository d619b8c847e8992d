/*
 * Gives one shared access point to six abbreviation files: static and user files for caselaw and
 * statutes, plus two files that tie abbreviations to user publications. Get creates the instance
 * on its first call and opens all six files. Dispose closes them and clears the instance, so the
 * next Get opens them again. FindAbbreviation searches the files in a fixed order and returns the
 * first hit. Reads, updates and offset changes go to a caselaw or statutes file chosen by the
 * publication's category, and CommitChanges calls Commit on the four user files.
 */
using System;
using System.Collections.Generic;

using Minerex.West.Welvolia.BriefToolsII.Utilities.Common;

namespace Minerex.West.Welvolia.BriefToolsII.Options.PubUtils
{
	public class AbbreviationsUtility : IDisposable
	{
		#region Static Variables

		const string STATIC_CASELAW_FILENAME = "clabbrv.dat";
		const string STATIC_STATUTES_FILENAME = "stabbrv.dat";

		const string USER_CASELAW_FILENAME = "uclabbrv.dat";
		const string USER_STATUTES_FILENAME = "ustabbrv.dat";

		const string USER_CASELAW_USER_PUB_FILENAME = "uclpubab.dat";
		const string USER_STATUTES_USER_PUB_FILENAME = "ustpubab.dat";

		static AbbreviationsUtility _sAbbreviationUtility = null;

		#endregion

		#region Private & Members Variables

		StaticAbbreviationFile _sCaselawFile;
		StaticAbbreviationFile _sStatutesFile;

		UserAbbreviationFile _uCaselawFile;
		UserAbbreviationFile _uStatutesFile;

		UserAbbreviationFile _uCaselawFileUserPub;
		UserAbbreviationFile _uStatutesFileUserPub;

		List<AbbreviationFile> _abbreviationFiles;

		#endregion

		#region Constructor
		private AbbreviationsUtility()
		{
			// The files open in this order. An exception from any Open leaves Get without storing
			// an instance.
			_sCaselawFile = StaticAbbreviationFile.Open(STATIC_CASELAW_FILENAME);
			_sStatutesFile = StaticAbbreviationFile.Open(STATIC_STATUTES_FILENAME);

			_uCaselawFile = UserAbbreviationFile.Open(USER_CASELAW_FILENAME);
			_uStatutesFile = UserAbbreviationFile.Open(USER_STATUTES_FILENAME);

			_uCaselawFileUserPub = UserAbbreviationFile.Open(USER_CASELAW_USER_PUB_FILENAME);
			_uStatutesFileUserPub = UserAbbreviationFile.Open(USER_STATUTES_USER_PUB_FILENAME);

			// This order sets both the search order in FindAbbreviation and the close order in
			// Dispose.
			_abbreviationFiles = new List<AbbreviationFile>(new AbbreviationFile[] {
				_sCaselawFile, _sStatutesFile, _uCaselawFile, _uStatutesFile,
				_uCaselawFileUserPub, _uStatutesFileUserPub
			});
		}
		#endregion

		#region Static Methods

		public static AbbreviationsUtility Get()
		{
			if (null == _sAbbreviationUtility)
			{
				// Runs on the first call only; later calls return the same instance until Dispose
				// resets the field.
				_sAbbreviationUtility = new AbbreviationsUtility();
			}

			return _sAbbreviationUtility;
		}
		#endregion

		#region Public Methods

		public Publication FindAbbreviation(string abbrev)
		{
			// Static files are searched first, then the user files, then the user-publication
			// files. An abbreviation found in clabbrv.dat therefore wins over the same text in any
			// user file.
			foreach (AbbreviationFile aFile in _abbreviationFiles)
			{
				// The last two files are searched with PubType.USER; the other four use STATIC.
				PublicationsUtility.PubType pubType = PublicationsUtility.PubType.STATIC;

				if (aFile == _uCaselawFileUserPub ||
					aFile == _uStatutesFileUserPub)
				{
					pubType = PublicationsUtility.PubType.USER;
				}

				Publication matchPub = aFile.FindAbbreviation(abbrev, pubType);
				if (null != matchPub)
				{
					return matchPub;
				}
			}

			// Null means no file matched.
			return null;
		}

		public List<Abbreviation> GetAbbreviations(Publication pubInfo)
		{
			AbbreviationFile userFile;
			AbbreviationFile staticFile;

			if (IsCaselawCategory(pubInfo.Category))
			{
				userFile = _uCaselawFile;
				staticFile = _sCaselawFile;
			}
			else
			{
				userFile = _uStatutesFile;
				staticFile = _sStatutesFile;
			}

			// User abbreviations come first in the combined list and static ones follow; the user
			// file's returned list is extended in place.
			List<Abbreviation> abbreviationList = userFile.GetAbbreviations(pubInfo);
			abbreviationList.AddRange(staticFile.GetAbbreviations(pubInfo));

			return abbreviationList;
		}

		/// <summary>
		/// Only the category's user-publication file is read; no static file is consulted for user
		/// publications.
		/// </summary>
		public List<Abbreviation> GetAbbreviations(UserPublication userPub)
		{
			AbbreviationFile userFile = null;
			if (IsCaselawCategory(userPub.Category))
			{
				userFile = _uCaselawFileUserPub;
			}
			else
			{
				userFile = _uStatutesFileUserPub;
			}
			List<Abbreviation> abbreviationList = userFile.GetAbbreviations(userPub);
			return abbreviationList;
		}

		/// <summary>
		/// Changes go to the user file only; this class never writes the static files.
		/// </summary>
		public void UpdateAbbreviationsFor(StaticPublication pub)
		{
			UserAbbreviationFile file;
			if (IsCaselawCategory(pub.Category))
			{
				file = _uCaselawFile;
			}
			else
			{
				file = _uStatutesFile;
			}
			file.UpdateAbbreviationsFor(pub);
		}

		public void UpdateAbbreviationsFor(UserPublication pub)
		{
			UserAbbreviationFile file;
			if (IsCaselawCategory(pub.Category))
			{
				file = _uCaselawFileUserPub;
			}
			else
			{
				file = _uStatutesFileUserPub;
			}
			file.UpdateAbbreviationsFor(pub);
		}

		public void UpdateUserPublicationOffset(PubCategory category, long oldOffset, long newOffset)
		{
			UserAbbreviationFile abbrevFile;

			if (IsCaselawCategory(category))
			{
				abbrevFile = _uCaselawFileUserPub;
			}
			else
			{
				abbrevFile = _uStatutesFileUserPub;
			}

			abbrevFile.UpdatePublicationOffset(oldOffset, newOffset);
		}

		public void RemoveUserPubAbbreviationsForOffset(PubCategory category, long offset)
		{
			UserAbbreviationFile abbrevFile;

			if (IsCaselawCategory(category))
			{
				abbrevFile = _uCaselawFileUserPub;
			}
			else
			{
				abbrevFile = _uStatutesFileUserPub;
			}

			abbrevFile.RemoveAbbreviationsForOffset(offset);
		}

		/// <summary>
		/// Only the user files are committed, since the static files are not changed here.
		/// </summary>
		public void CommitChanges()
		{
			_uCaselawFile.Commit();
			_uStatutesFile.Commit();

			_uCaselawFileUserPub.Commit();
			_uStatutesFileUserPub.Commit();
		}
		#endregion
		/// <summary>
		/// Caselaw, law review and journal, and admin use the caselaw files. Every other category
		/// falls through to the statutes files.
		/// </summary>
		private static bool IsCaselawCategory(PubCategory pubCategory)
		{
			switch (pubCategory)
			{
				case PubCategory.Caselaw:
				case PubCategory.LawReviewAndJournal:
				case PubCategory.Admin:
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// Closes all the currently open files
		/// </summary>
		public void Dispose()
		{
			// Closes in list order; an exception from Close stops the loop before the instance is
			// cleared.
			foreach (AbbreviationFile abbrvFile in _abbreviationFiles)
			{
				abbrvFile.Close();
			}

			// Clearing the static field makes the next Get open fresh files.
			_sAbbreviationUtility = null;
		}

	}
}// end: Minerex.West.Welvolia.BriefToolsII.Options.PubUtils namespace
