/*
 * Holds the SQL of the drafting data: jurisdictions, rules, courts, document types, their link
 * tables, folders and documents. Each property is expression-bodied, so every read builds the text
 * again and passes it to KnownCommands.Add, returning the Guid and SQL pair that Add gives. The
 * methods that take ids first pass their {0} template through formatSql with those ids. The other
 * commands use @Name parameters, which the caller must bind.
 */
using System;
using System.Collections.Generic;

namespace Minerex.West.DataAccess.Sql
{
    /// <summary>
    /// The Drafting Updater's commands (032), registered in KnownCommands like DASqlCommands. Parameter names are the
    /// column names the business objects' indexers answer to; positional callers pass values in the order written here.
    /// </summary>
    public class DraftingUpdaterSQLCommands
    {
        /// <summary>
        /// Every command is registered through KnownCommands.Add; no SQL is run here.
        /// </summary>
        private static KeyValuePair<Guid, string> Add(string sql) { return KnownCommands.Add(sql); }
        /// <summary>
        /// The text registered is whatever formatSql makes from the template and the ids, so it is
        /// built anew for each set of ids.
        /// </summary>
        private static KeyValuePair<Guid, string> Add(string sql, string[] ids) { return KnownCommands.Add(sql.formatSql(ids)); }

        // Jurisdiction
        public static KeyValuePair<Guid, string> SelectAllJurisdictionsCmd => Add("SELECT * FROM Jurisdiction ORDER BY JurisdictionName");
        /// <summary>
        /// Unlike the SELECT * commands, this one returns only the three columns that the insert
        /// and update write.
        /// </summary>
        public static KeyValuePair<Guid, string> SelectJurisdictionCmd => Add("SELECT ID, JurisdictionName, UpdateDateTime FROM Jurisdiction WHERE (JurisdictionName = @JurisdictionName)");
        /// <summary>
        /// The caller supplies the ID; the SQL does not generate one.
        /// </summary>
        public static KeyValuePair<Guid, string> InsertJurisdictionCmd => Add("INSERT INTO Jurisdiction (ID, JurisdictionName, UpdateDateTime) VALUES (@ID, @JurisdictionName, @UpdateDateTime)");
        public static KeyValuePair<Guid, string> UpdateJurisdictionCmd => Add("UPDATE Jurisdiction SET JurisdictionName = @JurisdictionName, UpdateDateTime = @UpdateDateTime WHERE (ID = @ID)");
        public static KeyValuePair<Guid, string> DeleteJurisdictionCmd => Add("DELETE FROM Jurisdiction WHERE (ID = @ID)");

        // Rules, courts and document types
        public static KeyValuePair<Guid, string> InsertRulesCmd => Add("INSERT INTO Rules (ID, SourcePubID, UpdateDateTime, CreatedDateTime, PublishedDateTime, Rules) VALUES (@ID, @SourcePubID, @UpdateDateTime, @CreatedDateTime, @PublishedDateTime, @Rules)");
        /// <summary>
        /// All five columns are overwritten, so a caller must pass the current values of those it
        /// does not mean to change.
        /// </summary>
        public static KeyValuePair<Guid, string> UpdateRulesCmd => Add("UPDATE Rules SET SourcePubID = @SourcePubID, UpdateDateTime = @UpdateDateTime, CreatedDateTime = @CreatedDateTime, PublishedDateTime = @PublishedDateTime, Rules = @Rules WHERE (ID = @ID)");
        public static KeyValuePair<Guid, string> DeleteRuleCmd => Add("DELETE FROM Rules WHERE (ID = @ID)");
        /// <summary>
        /// The ids fill the IN list in the {0} slot through formatSql.
        /// </summary>
        public static KeyValuePair<Guid, string> DeleteRulesCmd(params string[] ids) => Add("DELETE FROM Rules WHERE (ID in ({0}))", ids);
        /// <summary>
        /// There is no ORDER BY, so the query sets no row order.
        /// </summary>
        public static KeyValuePair<Guid, string> SelectAllCourtsCmd => Add("SELECT * FROM Court");
        public static KeyValuePair<Guid, string> InsertCourtCmd => Add("INSERT INTO Court (ID, GeneralCourt, LocalCourt, SourcePubID, JurisdictionType, JurisdictionTypeOrder) VALUES (@ID, @GeneralCourt, @LocalCourt, @SourcePubID, @JurisdictionType, @JurisdictionTypeOrder)");
        /// <summary>
        /// The SET list is the insert's column list without ID, which stays the row key.
        /// </summary>
        public static KeyValuePair<Guid, string> UpateCourtCmd => Add("UPDATE Court SET GeneralCourt = @GeneralCourt, LocalCourt = @LocalCourt, SourcePubID = @SourcePubID, JurisdictionType = @JurisdictionType, JurisdictionTypeOrder = @JurisdictionTypeOrder WHERE (ID = @ID)");
        public static KeyValuePair<Guid, string> DeleteCourtCmd => Add("DELETE FROM Court WHERE (ID = @ID)");
        public static KeyValuePair<Guid, string> DeleteCourtsCmd(params string[] ids) => Add("DELETE FROM Court WHERE (ID in ({0}))", ids);
        /// <summary>
        /// Works on CourtsLastAccessed and matches that table's ID column against the ids.
        /// </summary>
        public static KeyValuePair<Guid, string> DeleteCourtsLastAccessedCmd(params string[] ids) => Add("DELETE FROM CourtsLastAccessed WHERE (ID in ({0}))", ids);
        /// <summary>
        /// A document type points to its court through CourtID and to its rules through RulesID.
        /// </summary>
        public static KeyValuePair<Guid, string> InsertDocTypeCmd => Add("INSERT INTO DocumentType (ID, DocType, Category, KeyRulesDocID, CourtID, RulesID) VALUES (@ID, @DocType, @Category, @KeyRulesDocID, @CourtID, @RulesID)");
        public static KeyValuePair<Guid, string> SelectDocTypeForRulesetCmd => Add("SELECT * FROM DocumentType WHERE (RulesID = @RulesID)");
        /// <summary>
        /// Deletes by RulesID, so it removes every document type of that rule set at once.
        /// </summary>
        public static KeyValuePair<Guid, string> DeleteDocTypeForRulesetCmd => Add("DELETE FROM DocumentType WHERE (RulesID = @RulesID)");
        public static KeyValuePair<Guid, string> SelectDocTypeForCourtCmd => Add("SELECT * FROM DocumentType WHERE (CourtID = @CourtID)");
        public static KeyValuePair<Guid, string> SelectDocTypesCmd(params string[] ids) => Add("SELECT * FROM DocumentType WHERE (ID in ({0}))", ids);
        /// <summary>
        /// Matches the ids against RulesID, not the document type ID, so it returns the types of
        /// several rule sets.
        /// </summary>
        public static KeyValuePair<Guid, string> SelectDocTypesForRulesCmd(params string[] ids) => Add("SELECT * FROM DocumentType WHERE (RulesID in ({0}))", ids);
        public static KeyValuePair<Guid, string> DeleteDocTypesCmd(params string[] ids) => Add("DELETE FROM DocumentType WHERE (ID in ({0}))", ids);

        // Jurisdiction links
        public static KeyValuePair<Guid, string> SelectJurisCourtCmd => Add("SELECT * FROM JurisCourt WHERE (JurisdictionID = @JurisdictionID) AND (CourtID = @CourtID)");
        public static KeyValuePair<Guid, string> SelectJurisCourtByJurisCmd => Add("SELECT * FROM JurisCourt WHERE (JurisdictionID = @JurisdictionID)");
        /// <summary>
        /// Matches the ids against CourtID, so it returns every jurisdiction link of those courts.
        /// </summary>
        public static KeyValuePair<Guid, string> SelectJurisCourtByCourtsCmd(params string[] ids) => Add("SELECT * FROM JurisCourt WHERE (CourtID in ({0}))", ids);
        public static KeyValuePair<Guid, string> InsertJurisCourtCmd => Add("INSERT INTO JurisCourt (ID, JurisdictionID, CourtID) VALUES (@ID, @JurisdictionID, @CourtID)");
        /// <summary>
        /// Removes every court link of one jurisdiction.
        /// </summary>
        public static KeyValuePair<Guid, string> DeleteJurisCourtByJurisCmd => Add("DELETE FROM JurisCourt WHERE (JurisdictionID = @JurisdictionID)");
        /// <summary>
        /// Removes every jurisdiction link of one court.
        /// </summary>
        public static KeyValuePair<Guid, string> DeleteJurisCourtByCourtCmd => Add("DELETE FROM JurisCourt WHERE (CourtID = @CourtID)");
        public static KeyValuePair<Guid, string> SelectJurisDocTypeByJurisCmd => Add("SELECT * FROM JurisDocType WHERE (JurisdictionID = @JurisdictionID)");
        /// <summary>
        /// The ids are matched against DocumentTypeID.
        /// </summary>
        public static KeyValuePair<Guid, string> SelectJurisDocTypeByDocTypesCmd(params string[] ids) => Add("SELECT * FROM JurisDocType WHERE (DocumentTypeID in ({0}))", ids);
        public static KeyValuePair<Guid, string> InsertJurisDocTypeCmd => Add("INSERT INTO JurisDocType (ID, JurisdictionID, DocumentTypeID) VALUES (@ID, @JurisdictionID, @DocumentTypeID)");
        public static KeyValuePair<Guid, string> DeleteJurisDocTypeByJurisCmd => Add("DELETE FROM JurisDocType WHERE (JurisdictionID = @JurisdictionID)");
        /// <summary>
        /// Deletes links by document type ids, not by link ids.
        /// </summary>
        public static KeyValuePair<Guid, string> DeleteJurisDocTypesByDocTypesCmd(params string[] ids) => Add("DELETE FROM JurisDocType WHERE (DocumentTypeID in ({0}))", ids);
        /// <summary>
        /// Needs both the jurisdiction and the folder key to match.
        /// </summary>
        public static KeyValuePair<Guid, string> SelectJurisFolderCmd => Add("SELECT * FROM JurisFolder WHERE (JurisdictionID = @JurisdictionID) AND (FolderID = @FolderID)");
        public static KeyValuePair<Guid, string> SelectJurisFolderByJurisCmd => Add("SELECT * FROM JurisFolder WHERE (JurisdictionID = @JurisdictionID)");
        /// <summary>
        /// The ids are matched against FolderID.
        /// </summary>
        public static KeyValuePair<Guid, string> SelectJurisFolderByFoldersCmd(params string[] ids) => Add("SELECT * FROM JurisFolder WHERE (FolderID in ({0}))", ids);
        public static KeyValuePair<Guid, string> InsertJurisFolderCmd => Add("INSERT INTO JurisFolder (ID, JurisdictionID, FolderID) VALUES (@ID, @JurisdictionID, @FolderID)");
        public static KeyValuePair<Guid, string> DeleteJurisFolderByJurisCmd => Add("DELETE FROM JurisFolder WHERE (JurisdictionID = @JurisdictionID)");
        /// <summary>
        /// Removes every jurisdiction link of one folder.
        /// </summary>
        public static KeyValuePair<Guid, string> DeleteJurisFolderByFolderCmd => Add("DELETE FROM JurisFolder WHERE (FolderID = @FolderID)");
        public static KeyValuePair<Guid, string> SelectJurisDocsByJurisCmd => Add("SELECT * FROM JurisDoc WHERE (JurisdictionID = @JurisdictionID)");
        /// <summary>
        /// The ids are matched against DocumentID.
        /// </summary>
        public static KeyValuePair<Guid, string> SelectJurisDocsByDocsCmd(params string[] ids) => Add("SELECT * FROM JurisDoc WHERE (DocumentID in ({0}))", ids);
        public static KeyValuePair<Guid, string> InsertJurisDocCmd => Add("INSERT INTO JurisDoc (ID, JurisdictionID, DocumentID) VALUES (@ID, @JurisdictionID, @DocumentID)");
        public static KeyValuePair<Guid, string> DeleteJurisDocsByJurisCmd => Add("DELETE FROM JurisDoc WHERE (JurisdictionID = @JurisdictionID)");
        /// <summary>
        /// Removes every jurisdiction link of one document.
        /// </summary>
        public static KeyValuePair<Guid, string> DeleteJurisDocByDocCmd => Add("DELETE FROM JurisDoc WHERE (DocumentID = @DocumentID)");

        // Folders and documents
        public static KeyValuePair<Guid, string> SelectFolderByIDCmd => Add("SELECT * FROM Folders WHERE (ID = @ID)");
        public static KeyValuePair<Guid, string> SelectFolderByPathCmd => Add("SELECT * FROM Folders WHERE (FolderType = @FolderType OR UserID IS NULL) AND (Path = @Path)");
        public static KeyValuePair<Guid, string> SelectFoldersByIDsCmd(params string[] ids) => Add("SELECT * FROM Folders WHERE (ID in ({0}))", ids);
        public static KeyValuePair<Guid, string> SelectChildFoldersCmd => Add("SELECT * FROM Folders WHERE (ParentFolderID = @ParentFolderID)");
        /// <summary>
        /// Path is stored as the caller passes it; the SQL does not derive it from the parent
        /// folder.
        /// </summary>
        public static KeyValuePair<Guid, string> InsertFolderCmd => Add("INSERT INTO Folders (ID, FolderName, FolderType, ParentFolderID, Path) VALUES (@ID, @FolderName, @FolderType, @ParentFolderID, @Path)");
        public static KeyValuePair<Guid, string> UpdateFolderCmd => Add("UPDATE Folders SET FolderName = @FolderName, FolderType = @FolderType, ParentFolderID = @ParentFolderID, Path = @Path WHERE (ID = @ID)");
        public static KeyValuePair<Guid, string> DeleteFolderCmd => Add("DELETE FROM Folders WHERE (ID = @ID)");
        /// <summary>
        /// The ids fill the IN list and are matched against the folder ID.
        /// </summary>
        public static KeyValuePair<Guid, string> DeleteFoldersCmd(params string[] ids) => Add("DELETE FROM Folders WHERE (ID in ({0}))", ids);
        public static KeyValuePair<Guid, string> SelectDocumentCmd => Add("SELECT * FROM Documents WHERE (ID = @ID)");
        /// <summary>
        /// Returns the documents directly in one folder.
        /// </summary>
        public static KeyValuePair<Guid, string> SelectDocumentsInFolderCmd => Add("SELECT * FROM Documents WHERE (FolderID = @FolderID)");
        /// <summary>
        /// The inner join drops any listed document whose FolderID has no matching folder row, and
        /// returns only the ID, the name and the folder's Path.
        /// </summary>
        public static KeyValuePair<Guid, string> SelectDocumentsWithPathsCmd(params string[] ids) => Add("SELECT doc.ID, doc.DocName, f.Path FROM Documents doc INNER JOIN Folders f ON f.ID = doc.FolderID WHERE (doc.ID in ({0}))", ids);
        /// <summary>
        /// Returns only IDs; more than one row comes back if several documents share the name and
        /// the folder path.
        /// </summary>
        public static KeyValuePair<Guid, string> SelectDocumentsByNameAndPathCmd => Add("SELECT doc.ID FROM Documents doc INNER JOIN Folders f ON f.ID = doc.FolderID WHERE (doc.DocName = @DocName) AND (f.Path = @Path)");
        /// <summary>
        /// The caller supplies the ID and the UpdateDateTime.
        /// </summary>
        public static KeyValuePair<Guid, string> InsertDocumentCmd => Add("INSERT INTO Documents (ID, DocName, FolderID, Metadata, UpdateDateTime) VALUES (@ID, @DocName, @FolderID, @Metadata, @UpdateDateTime)");
        /// <summary>
        /// All four columns are overwritten, including FolderID, so this command also moves a
        /// document between folders.
        /// </summary>
        public static KeyValuePair<Guid, string> UpdateDocumentCmd => Add("UPDATE Documents SET DocName = @DocName, FolderID = @FolderID, Metadata = @Metadata, UpdateDateTime = @UpdateDateTime WHERE (ID = @ID)");
        public static KeyValuePair<Guid, string> DeleteDocumentCmd => Add("DELETE FROM Documents WHERE (ID = @ID)");
        /// <summary>
        /// The ids fill the IN list and are matched against the document ID.
        /// </summary>
        public static KeyValuePair<Guid, string> DeleteDocumentsByIdsCmd(params string[] ids) => Add("DELETE FROM Documents WHERE (ID in ({0}))", ids);
    }
}
