/*
 * Holds the SQL text the data layer runs against the court, document, folder, settings, rules and
 * version tables, and hands each statement out as the Guid/string pair that KnownCommands.Add
 * returns. Fixed statements are private constants exposed through static properties. Statements
 * built around an IN list carry a {0} placeholder and are exposed through methods that first pass
 * the template and the caller's values through formatSql. The other statements take their values
 * as named @ parameters, which the caller must bind before running them. No state is kept here,
 * and every property read and method call goes to KnownCommands.Add again.
 */
using Minerex.West.DataAccess.Utilities;

namespace Minerex.West.DataAccess.Sql
{
    #region DASqlCommands

    public class DASqlCommands
    {
        #region Private string

        /// <summary>
        /// Has no WHERE clause, so it removes every row of Court; the DocumentType, JurisCourt,
        /// JurisDocType, Jurisdiction and Rules deletes below work the same way on their tables.
        /// </summary>
        private const string _deleteCourts = "DELETE FROM Court";

        private const string _deleteDocument = "DELETE FROM Documents WHERE (ID = @ID)";

        private const string _deleteDocumentTypes = "DELETE FROM DocumentType";

        private const string _deleteDocuments = "DELETE FROM Documents WHERE (ID in ({0}))";

        private const string _deleteFolder = "DELETE FROM Folders WHERE (ID = @ID)";

        private const string _deleteFolders = "DELETE FROM Folders WHERE (ID in ({0}))";

        private const string _deleteJurisCourts = "DELETE FROM JurisCourt";

        private const string _deleteJurisDocTypes = "DELETE FROM JurisDocType";

        private const string _deleteJurisdictions = "DELETE FROM Jurisdiction";

        /// <summary>
        /// Removes every document whose FolderID matches no row in Folders, such as documents left
        /// behind after folders are removed through _deleteFolder or _deleteFolders.
        /// </summary>
        private const string _deleteOrphanDocuments = "DELETE FROM Documents WHERE (FolderID NOT IN (SELECT ID FROM Folders))";

        private const string _deleteRules = "DELETE FROM Rules";

        private const string _deleteSetting = "DELETE FROM Settings WHERE (SettingKey = @SettingKey)";

        /// <summary>
        /// Returns a single column, and the result set is empty when no row has that SettingKey.
        /// </summary>
        private const string _getSettingValue = "SELECT SettingValue FROM Settings WHERE (SettingKey = @SettingKey)";

        /// <summary>
        /// Creates the access row for a court, whereas _updateLastAccessed only changes an existing
        /// row and so affects nothing for an ID that has no row yet.
        /// </summary>
        private const string _insertAccessedCourt = "INSERT INTO CourtsLastAccessed (ID, LastAccessedDateTime) VALUES (@ID, @LastAccessedDateTime)"
            ;

        private const string _insertDocument =
            "INSERT INTO Documents (ID, DocName, FolderID, UpdateDateTime) VALUES (@ID, @DocName, @FolderID, @UpdateDateTime)"
            ;

        /// <summary>
        /// Every column needs its @ parameter bound, ParentFolderID and UserID included;
        /// _updateFolder later leaves UserID unchanged.
        /// </summary>
        private const string _insertFolder = "INSERT INTO Folders (ID, FolderName, FolderType, ParentFolderID, Path, UserID) VALUES (@ID, @FolderName, @FolderType, @ParentFolderID, @Path, @UserID)";

        /// <summary>
        /// OriginalValue is written only here, because _updateSettingValue changes SettingValue
        /// alone, so OriginalValue keeps the value given at insert time.
        /// </summary>
        private const string _insertSetting =
            "INSERT INTO Settings (SettingKey, SettingValue, OriginalValue, DataType, Description, Application) VALUES (@SettingKey, @SettingValue, @OriginalValue, @DataType, @Description, @Application)";

        /// <summary>
        /// Because of the INNER JOIN, a court with no DocumentType rows returns no rows at all, and
        /// the court columns repeat on every document-type row.
        /// </summary>
        private const string _selectCourt = "SELECT c.*, d.* FROM Court c INNER JOIN DocumentType d ON c.ID = d.CourtID WHERE c.ID = @ID ORDER BY DocType";

        /// <summary>
        /// Reaches courts through JurisCourt link rows, so a court appears once per link to the
        /// named jurisdiction, ordered by JurisdictionTypeOrder, then GeneralCourt, then
        /// LocalCourt.
        /// </summary>
        private const string _selectCourts = "SELECT * FROM Court c INNER JOIN JurisCourt jc ON c.ID = jc.CourtID INNER JOIN Jurisdiction j ON j.ID = jc.JurisdictionID WHERE (j.JurisdictionName = @JurisdictionName) ORDER BY c.JurisdictionTypeOrder, c.GeneralCourt, c.LocalCourt";

        /// <summary>
        /// The {0} list receives the court values passed to SelectDocTypesCmd.
        /// </summary>
        private const string _selectDocTypes = "SELECT * FROM DocumentType WHERE CourtID in ({0}) ORDER BY DocType";

        /// <summary>
        /// The document selects here all return the same six columns and join Folders to bring in
        /// FolderType and Path, so a document whose FolderID has no folder row is never returned.
        /// </summary>
        private const string _selectDocument =
            "SELECT doc.ID, doc.DocName, doc.FolderID, doc.UpdateDateTime, f.FolderType, f.Path FROM Documents doc INNER JOIN Folders f ON f.ID = doc.FolderID WHERE (doc.ID = @ID)";

        /// <summary>
        /// Matches on the folder's Path plus DocName only; unlike SelectFolderByPath, neither
        /// UserID nor FolderType is checked.
        /// </summary>
        private const string _selectDocumentByPath =
            "SELECT doc.ID, doc.DocName, doc.FolderID, doc.UpdateDateTime, f.FolderType, f.Path FROM Documents doc INNER JOIN Folders f ON f.ID = doc.FolderID WHERE (f.Path = @Path) AND (doc.DocName = @DocName)";

        private const string _selectDocumentGroup =
            "SELECT doc.ID, doc.DocName, doc.FolderID, doc.UpdateDateTime, f.FolderType, f.Path FROM Documents doc INNER JOIN Folders f ON f.ID = doc.FolderID WHERE (f.ID = @ID) AND (doc.DocName in ({0}))"
            ;

        private const string _selectDocuments =
            "SELECT doc.ID, doc.DocName, doc.FolderID, doc.UpdateDateTime, f.FolderType, f.Path FROM Documents doc INNER JOIN Folders f ON f.ID = doc.FolderID WHERE (doc.ID in ({0}))"
            ;

        /// <summary>
        /// Lists one folder's documents sorted by DocName.
        /// </summary>
        private const string _selectDocumentsInFolder =
            "SELECT doc.ID, doc.DocName, doc.FolderID, doc.UpdateDateTime, f.FolderType, f.Path FROM Documents doc INNER JOIN Folders f ON f.ID = doc.FolderID WHERE (f.ID = @ID) ORDER BY DocName";

        private const string _selectRuleset = "SELECT r.ID, r.Rules, d.KeyRulesDocID, d.CourtID from Rules r INNER JOIN DocumentType d ON r.ID = d.RulesID WHERE r.ID = @ID";

        private const string _selectTopCourts = "SELECT TOP(@num) c.* FROM CourtsLastAccessed l INNER JOIN Court c ON c.ID = l.ID ORDER BY l.LastAccessedDateTime DESC"
            ;
        /// <summary>
        /// Has no ORDER BY, so the database chooses which three rows come back.
        /// </summary>
        private const string _selectTopThreeFolders = "SELECT TOP(3) * FROM Folders";

        /// <summary>
        /// Can move a document to another folder by changing FolderID; the ID itself stays the
        /// same.
        /// </summary>
        private const string _updateDocument =
            "UPDATE Documents SET DocName = @DocName, FolderID = @FolderID, UpdateDateTime = @UpdateDateTime WHERE (ID = @ID)"
            ;

        /// <summary>
        /// Changes the name, type, parent and Path of one folder only; UserID is untouched, and the
        /// Path values of its child folders are not rewritten by this statement.
        /// </summary>
        private const string _updateFolder =
            "UPDATE Folders SET FolderName = @FolderName, FolderType = @FolderType, ParentFolderID = @ParentFolderID, Path = @Path WHERE (ID = @ID)"
            ;

        private const string _updateLastAccessed = "UPDATE CourtsLastAccessed SET LastAccessedDateTime = @LastAccessedDateTime WHERE (ID = @ID)"
            ;

        /// <summary>
        /// Affects zero rows when the key does not exist, since only _insertSetting creates a key.
        /// </summary>
        private const string _updateSettingValue = "UPDATE Settings SET SettingValue = @SettingValue WHERE (SettingKey = @SettingKey)";

        private const string _UpdateRootFolderPath = "UPDATE Folders SET Path = @Path WHERE (FolderName = '' and FolderType=0)";
        #endregion

        /// <summary>
        /// Has no WHERE clause and no parameters, so every Jurisdiction row gets the same fixed
        /// UpdateDateTime.
        /// </summary>
        private const string ResetJurisictionDateSql =
            "UPDATE Jurisdiction SET UpdateDateTime = '2009-01-01 01:01:01.000'";

        /// <summary>
        /// Returns only the direct children of one parent, sorted by FolderName.
        /// </summary>
        private const string SelectChildFolders =
            "SELECT * FROM Folders WHERE (ParentFolderID = @ParentFolderID) ORDER BY FolderName";

         private const string SelectFolder = "SELECT * FROM Folders WHERE (ID = @ID)";

        /// <summary>
        /// A row is returned only when UserID, FolderType and Path all match.
        /// </summary>
        private const string SelectFolderByPath =
            "SELECT * FROM Folders WHERE (UserID = @UserID) AND (FolderType = @FolderType) AND (Path = @Path)"
            ;

        private const string SelectFoldersByUserIDSql = "SELECT * FROM Folders WHERE (UserID = @UserID)";

        /// <summary>
        /// Returns the single VersionHistory row with the highest LastID, or no row when the table
        /// is empty.
        /// </summary>
        private const string SelectLastestAppVersionSql =
            "SELECT TOP (1) * FROM VersionHistory ORDER BY LastID DESC"
            ;

        #region Public properties

        /// <summary>
        /// Deletes the courts.
        /// </summary>
        /// <value>The delete courts.</value>
        public static System.Collections.Generic.KeyValuePair<System.Guid, string> DeleteCourts
        {
            // Each read calls KnownCommands.Add again with the same text and returns the pair it
            // produces; the other properties below follow the same pattern.
            get { return KnownCommands.Add(_deleteCourts); }
        }

        public static System.Collections.Generic.KeyValuePair<System.Guid, string> DeleteDocumentCmd
        {
            get { return KnownCommands.Add(_deleteDocument); }
        }

        public static System.Collections.Generic.KeyValuePair<System.Guid, string> DeleteDocumentTypes
        {
            get { return KnownCommands.Add(_deleteDocumentTypes); }
        }

        public static System.Collections.Generic.KeyValuePair<System.Guid, string> DeleteFolderCmd
        {
            get { return KnownCommands.Add(_deleteFolder); }
        }

        public static System.Collections.Generic.KeyValuePair<System.Guid, string> DeleteFoldersCmd
        {
            get { return KnownCommands.Add(_deleteFolders); }
        }

        public static System.Collections.Generic.KeyValuePair<System.Guid, string> DeleteJurisCourts
        {
            get { return KnownCommands.Add(_deleteJurisCourts); }
        }

        public static System.Collections.Generic.KeyValuePair<System.Guid, string> DeleteJurisDocTypes
        {
            get { return KnownCommands.Add(_deleteJurisDocTypes); }
        }

        public static System.Collections.Generic.KeyValuePair<System.Guid, string> DeleteJurisdictions
        {
            get { return KnownCommands.Add(_deleteJurisdictions); }
        }

        public static System.Collections.Generic.KeyValuePair<System.Guid, string> DeleteOrphanDocumentsCmd
        {
            get { return KnownCommands.Add(_deleteOrphanDocuments); }
        }

        public static System.Collections.Generic.KeyValuePair<System.Guid, string> DeleteRules
        {
            get { return KnownCommands.Add(_deleteRules); }
        }

        /// <summary>
        /// Deletes the setting.
        /// </summary>
        /// <value>The delete setting cmd.</value>
        public static System.Collections.Generic.KeyValuePair<System.Guid, string> DeleteSettingCmd
        {
            get { return KnownCommands.Add(_deleteSetting); }
        }

        /// <summary>
        /// Gets the setting value cmd.
        /// </summary>
        /// <value>The setting value cmd.</value>
        public static System.Collections.Generic.KeyValuePair<System.Guid, string> GetSettingValueCmd
        {
            get { return KnownCommands.Add(_getSettingValue); }
        }

        public static System.Collections.Generic.KeyValuePair<System.Guid, string> InsertCourtLastAccessedCmd
        {
            get { return KnownCommands.Add(_insertAccessedCourt); }
        }

        public static System.Collections.Generic.KeyValuePair<System.Guid, string> InsertDocumentCmd
        {
            get { return KnownCommands.Add(_insertDocument); }
        }

        public static System.Collections.Generic.KeyValuePair<System.Guid, string> InsertFolderCmd
        {
            get { return KnownCommands.Add(_insertFolder); }
        }

        /// <summary>
        /// Inserts the setting.
        /// </summary>
        /// <value>The insert setting cmd.</value>
        public static System.Collections.Generic.KeyValuePair<System.Guid, string> InsertSettingCmd
        {
            get { return KnownCommands.Add(_insertSetting); }
        }

        public static System.Collections.Generic.KeyValuePair<System.Guid, string> ResetJurisdictionDateCmd
        {
            // Exposes ResetJurisictionDateSql, which overwrites UpdateDateTime on every
            // jurisdiction.
            get { return KnownCommands.Add(ResetJurisictionDateSql); }
        }

        public static System.Collections.Generic.KeyValuePair<System.Guid, string> SelectChildFoldersCmd
        {
            get { return KnownCommands.Add(SelectChildFolders); }
        }

        public static System.Collections.Generic.KeyValuePair<System.Guid, string> SelectCourtCmd
        {
            get { return KnownCommands.Add(_selectCourt); }
        }

        public static System.Collections.Generic.KeyValuePair<System.Guid, string> SelectCourtsCmd
        {
            get { return KnownCommands.Add(_selectCourts); }
        }

        public static System.Collections.Generic.KeyValuePair<System.Guid, string> SelectCourtsLastAccessedCmd
        {
            // Besides the usual parameters, the caller must bind @num before running this command.
            get { return KnownCommands.Add(_selectTopCourts); }
        }

        public static System.Collections.Generic.KeyValuePair<System.Guid, string> SelectDocumentByPathCmd
        {
            get { return KnownCommands.Add(_selectDocumentByPath); }
        }

        public static System.Collections.Generic.KeyValuePair<System.Guid, string> SelectDocumentCmd
        {
            get { return KnownCommands.Add(_selectDocument); }
        }

        public static System.Collections.Generic.KeyValuePair<System.Guid, string> SelectDocumentsInFolderCmd
        {
            get { return KnownCommands.Add(_selectDocumentsInFolder); }
        }

        public static System.Collections.Generic.KeyValuePair<System.Guid, string> SelectFolderByIDCmd
        {
            get { return KnownCommands.Add(SelectFolder); }
        }

        public static System.Collections.Generic.KeyValuePair<System.Guid, string> SelectFolderByPathCmd
        {
            get { return KnownCommands.Add(SelectFolderByPath); }
        }

        public static System.Collections.Generic.KeyValuePair<System.Guid, string> SelectFoldersByUserID
        {
            get { return KnownCommands.Add(SelectFoldersByUserIDSql); }
        }

        public static System.Collections.Generic.KeyValuePair<System.Guid, string> SelectLastestAppVersion
        {
            get { return KnownCommands.Add(SelectLastestAppVersionSql); }
        }

        public static System.Collections.Generic.KeyValuePair<System.Guid, string> SelectRulesetCmd
        {
            get { return KnownCommands.Add(_selectRuleset); }
        }

        public static System.Collections.Generic.KeyValuePair<System.Guid, string> SelectTopThreeFoldersCmd
        {
            get { return KnownCommands.Add(_selectTopThreeFolders); }
        }

        public static System.Collections.Generic.KeyValuePair<System.Guid, string> UpdateCourtsLastAccessedCmd
        {
            get { return KnownCommands.Add(_updateLastAccessed); }
        }

        public static System.Collections.Generic.KeyValuePair<System.Guid, string> UpdateDocumentCmd
        {
            get { return KnownCommands.Add(_updateDocument); }
        }

        public static System.Collections.Generic.KeyValuePair<System.Guid, string> UpdateFolderCmd
        {
            get { return KnownCommands.Add(_updateFolder); }
        }

        public static System.Collections.Generic.KeyValuePair<System.Guid, string> UpdateRootFolderPathCmd
        {
            // Exposes the statement that sets @Path on folders chosen by name and type rather than
            // by ID.
            get { return KnownCommands.Add(_UpdateRootFolderPath); }
        }

        /// <summary>
        /// Updates the setting value.
        /// </summary>
        /// <value>The update setting value cmd.</value>
        public static System.Collections.Generic.KeyValuePair<System.Guid, string> UpdateSettingValueCmd
        {
            get { return KnownCommands.Add(_updateSettingValue); }
        }
        #endregion

        #region Public methods

        public static System.Collections.Generic.KeyValuePair<System.Guid, string> DeleteDocumentsCmd(
            params string[] documentIds)
        {
            // The ids go through formatSql together with the {0} template, and the finished text
            // is what KnownCommands.Add receives; with no arguments, documentIds is an empty array
            // and formatSql decides what {0} becomes.
            return KnownCommands.Add(_deleteDocuments.formatSql(documentIds));
        }

        public static System.Collections.Generic.KeyValuePair<System.Guid, string> SelectDocumentGroupCmd(
            params string[] documentNames)
        {
            // Only the name list goes through formatSql, so the caller still has to bind @ID to
            // pick the folder.
            return KnownCommands.Add(_selectDocumentGroup.formatSql(documentNames));
        }

        public static System.Collections.Generic.KeyValuePair<System.Guid, string> SelectDocumentsCmd(params string[] documentIds)
        {
            // Fills the document-id list the same way as DeleteDocumentsCmd, but selects the rows
            // instead of deleting them.
            return KnownCommands.Add(_selectDocuments.formatSql(documentIds));
        }

        public static System.Collections.Generic.KeyValuePair<System.Guid, string> SelectDocTypesCmd(params string[] courts)
        {
            // Builds the DocumentType select for the given courts, with its rows sorted by
            // DocType.
            return KnownCommands.Add(_selectDocTypes.formatSql(courts));
        }

        #endregion
    }

    #endregion
}
