/*
 * Keeps the local DraftingUpdater database, and the matching files and folders on disk, in line
 * with incoming jurisdictions, rulesets and documents. The jurisdiction calls and the small read
 * helpers each open a connection through GetConnection and close it in a finally block. The batch
 * methods InsertOrUpdateRulesets and InsertOrUpdateDocs hold one connection for the whole list,
 * give each item its own transaction, and pass that connection down to the insert, update and
 * delete helpers. Parameter values are paired by position with the parameter names parsed out of
 * each command's text. Deletions remove link rows first, then delete shared rows only when no
 * other link still points at them, and touch the disk last.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Minerex.West.DataAccess;
using System.Data;
using Minerex.West.DraftingAssistant.Utilities;
using Minerex.West.DataAccess.Sql;
using Minerex.West.Drafting.ServiceIntegration;

namespace Minerex.West.DraftingUpdater.DataAccess.DUBusinessObjects
{
    /// <summary>
    /// Static data access over the local database, whose type and connection string come from
    /// DUConfig.Instance. No state is kept between calls. The court cache used during ruleset
    /// processing is a local of InsertOrUpdateRulesets and is handed down to the helpers by ref.
    /// </summary>
    internal sealed class Database
    {
        #region Jurisdiction
        /// <summary>
        /// Get all jurisdictions in the local DraftingUpdater DB
        /// </summary>
        /// <returns></returns>
        internal static List<Jurisdiction> GetJurisdictions()
        {
            // The map pairs property names (keys) with column names (values) for Jurisdiction, and
            // each row is copied through the Jurisdiction indexer. If the map is null or empty, no
            // query runs and an empty list is returned, so callers never get null back.
            Dictionary<string, string> propertyDBNameValues = WestDataUtils.GetPropertyDBNameInfo(typeof(Jurisdiction));
            List<Jurisdiction> foundJurisdictions = new List<Jurisdiction>();
            var sql = DraftingUpdaterSQLCommands.SelectAllJurisdictionsCmd;

            if (propertyDBNameValues != null && propertyDBNameValues.Count > 0)
            {
                // Runs through the parameterless GetDataTable helper, which opens and closes its
                // own connection before these rows are read.
                using (DataTable dt = Database.GetDataTable(sql.Key))
                {
                    if (dt.Rows.Count > 0)
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            Jurisdiction aJurisdiction = new Jurisdiction();

                            foreach (KeyValuePair<string, string> kvPair in propertyDBNameValues)
                            {
                                // Columns holding DBNull are skipped, so the matching property
                                // keeps the value a new Jurisdiction starts with instead of
                                // receiving DBNull.
                                if (!DBNull.Value.Equals(dt.Rows[i][kvPair.Value]))
                                {
                                    aJurisdiction[kvPair.Key] = dt.Rows[i][kvPair.Value];
                                }
                            }

                            foundJurisdictions.Add(aJurisdiction);
                        }
                    }
                }
            }

            return foundJurisdictions;
        }

        /// <summary>
        /// Deletes all content in the DB related to a Jurisdiction
        /// </summary>
        /// <param name="jurisName"></param>
        /// <param name="location"></param>
        internal static void DeleteJurisidictionContent(string jurisName, DALocationType location)
        {
            // Removes a jurisdiction and everything linked only to it. The ID is first looked up
            // by name, and an unknown name leaves the database untouched. One connection is shared
            // by every step, and no transaction is opened here.
            var sql = DraftingUpdaterSQLCommands.SelectJurisdictionCmd;
            List<string> sqlParams = WestDataUtils.ParseOutSqlParameters(sql.Value);
            List<object> sqlVals = new List<object>() { jurisName };
            Guid juris1ID = Guid.Empty;
            IWestConnectionObject co = null;

            try
            {
                co = GetConnection();

                using (DataTable dt = co.GetDataTable(sql.Key, sqlParams, sqlVals))
                {
                    if (dt.Rows.Count > 0)
                    {
                        // Only the first matching row is used, and its ID column is cast straight
                        // to Guid.
                        juris1ID = (Guid)dt.Rows[0]["ID"];
                    }
                }

                if (juris1ID != Guid.Empty)
                {
                    //delete folders
                    DeleteFoldersAndDocs(juris1ID, co);

                    // Runs after the folder and document pass. Both passes find their rows through
                    // link tables keyed by juris1ID and delete those links themselves before they
                    // delete any shared rows that nothing else still uses.
                    DeleteRulesByJurisdiction(juris1ID, co, location);

                    //delete juris itself last
                    sql = DraftingUpdaterSQLCommands.DeleteJurisdictionCmd;
                    sqlParams = WestDataUtils.ParseOutSqlParameters(sql.Value);
                    // The name value is swapped for the ID because the delete command is run with
                    // the jurisdiction ID rather than its name.
                    sqlVals.Clear();
                    sqlVals.Add(juris1ID);

                    co.ExecuteKnownCommand(sql.Key, sqlParams, sqlVals);
                }
            }
            finally
            {
                // co stays null if GetConnection throws, so the close is guarded.
                if (co != null)
                {
                    co.CloseConnection();
                }
            }
        }

        /// <summary>
        /// Retrieves the Jurisdiction ID for updating changes
        /// </summary>
        /// <param name="jurisName"></param>
        /// <returns></returns>
        internal static Guid GetJurisdictionID(string jurisName)
        {
            // Uses the same select-by-name command as DeleteJurisidictionContent but reads only a
            // single value. A null scalar leaves Guid.Empty as the result, which is the value that
            // means no match.
            KeyValuePair<Guid, string> sql = DraftingUpdaterSQLCommands.SelectJurisdictionCmd;
            List<string> sqlParams = WestDataUtils.ParseOutSqlParameters(sql.Value);
            List<object> sqlVals = new List<object>() { jurisName };
            Guid juris1ID = Guid.Empty;
            // The connection is created before the try block, so only a successfully created
            // object reaches the close in finally.
            IWestConnectionObject co = GetConnection();
            object oJurisID;

            try
            {
                oJurisID = co.ExecuteScalar(sql.Key, sqlParams, sqlVals);
            }
            finally
            {
                if (co != null)
                {
                    co.CloseConnection();
                }
            }

            if (oJurisID != null)
            {
                // The cast runs after the connection has been closed, because the raw value is
                // held in oJurisID across the finally block.
                juris1ID = (Guid)oJurisID;
            }

            return juris1ID;
        }

        /// <summary>
        /// Inserts or Updates a Jurisdiction in the DB
        /// </summary>
        /// <param name="juris"></param>
        internal static Jurisdiction InsertOrUpdateJurisdiction(Jurisdiction juris)
        {
            // The jurisdiction is looked up by JurisdictionName only. With no row, it is inserted
            // with the ID it already carries. With exactly one row, its ID is replaced by the
            // stored ID so that the update targets that record. With two or more rows, an
            // exception is thrown and nothing is written.
            var sql = DraftingUpdaterSQLCommands.SelectJurisdictionCmd;
            List<string> sqlParams = WestDataUtils.ParseOutSqlParameters(sql.Value);
            List<object> sqlVals = new List<object>() { juris.JurisdictionName };

            // The select, the insert and the update each open and close a separate connection, so
            // these steps do not share one transaction.
            using (DataTable dt = GetDataTable(sql.Key, sqlParams, sqlVals))
            {
                if (dt.Rows.Count < 1)
                {
                    InsertJurisdiction(juris);
                }
                else
                {
                    if (dt.Rows.Count > 1)
                    {
                        throw new Exception("There are duplicate records in Jurisdiction table.");
                    }
                    else
                    {
                        // The ID is rebuilt from the column's string form, so the column may hold
                        // a Guid or text in a format the Guid constructor accepts.
                        juris.ID = new Guid(dt.Rows[0]["ID"].ToString());

                        UpdateJurisdiction(juris);
                    }
                }
            }

            // The same object that was passed in is returned, now carrying the stored ID when an
            // update took place.
            return juris;
        }
        #endregion

        #region Rulesets
        /// <summary>
        /// Inserts or Updates a collection of Rulesets in the local db
        /// </summary>
        /// <param name="rulesets"></param>
        internal static void InsertOrUpdateRulesets(List<Ruleset> rulesets)
        {
            // Each ruleset is first tried as an update with UpdateRulesCmd, and the affected row
            // count chooses between the insert path and the update path. Example: a ruleset with
            // no stored row gives 0 rows affected, so InsertRulesetInfo runs inside the same
            // transaction.
            var sql = DraftingUpdaterSQLCommands.UpdateRulesCmd;
            List<string> sqlParams = WestDataUtils.ParseOutSqlParameters(sql.Value);

            WestConnectionFactory connectionFactory = new WestConnectionFactory();
            IWestConnectionObject co = connectionFactory.GetConnectionObject(DUConfig.Instance.LocalDBType, DUConfig.Instance.LocalConnectionString);
            // All courts are loaded once and kept as an in-memory cache for the whole batch. Court
            // lookups in PutCourt query the database again only to reload it after a rollback.
            DataSet dsCourt = co.GetDataSet(DraftingUpdaterSQLCommands.SelectAllCourtsCmd.Key);

            try
            {
                // Rulesets are handled in list order. A deleted ruleset is removed outside the
                // per-ruleset transaction, and an exception there is not caught in the loop. That
                // exception ends the whole batch once the outer finally has closed the connection.
                foreach (Ruleset aRuleset in rulesets)
                {
                    if (aRuleset.PublishingStatus == WLContentStatus.Deleted)
                    {
                        DeleteRulesetInfo(aRuleset, co, ref dsCourt);
                        continue;
                    }

                    // Values are read from the ruleset by parameter name, in the order parsed from
                    // UpdateRulesCmd.
                    List<object> sqlVals = GetRulesetParamValues(sqlParams, aRuleset);
                    // Each ruleset gets a new transaction, so a failing ruleset does not undo
                    // those committed before it.
                    IDbTransaction trans = co.GetTransaction();
                    try
                    {
                        int rowsAffected = co.ExecuteKnownCommand(sql.Key, sqlParams, sqlVals);

                        if (rowsAffected < 1)
                        {
                            InsertRulesetInfo(aRuleset, co, ref dsCourt);
                        }
                        else
                        {
                            UpdateRulesetInfo(aRuleset, co, ref dsCourt);
                        }

                        trans.Commit();
                    }
                    catch (Exception)
                    {
                        // Any exception from the update, the insert, the court handling or the doc
                        // types rolls back this ruleset only. The exception is not rethrown, and
                        // processing goes on with the next ruleset.
                        trans.Rollback();
                        // The cache is read again, so a court the ruleset inserted leaves it.
                        dsCourt.Dispose();
                        dsCourt = co.GetDataSet(DraftingUpdaterSQLCommands.SelectAllCourtsCmd.Key);
                    }
                    finally
                    {
                        if (trans != null)
                        {
                            trans.Dispose();
                        }
                    }
                }
            }
            finally
            {
                // The connection is closed and the court cache disposed even when a deleted
                // ruleset throws.
                co.CloseConnection();
                dsCourt.Dispose();
            }
        }
        #endregion

        #region Documents and Folders
        /// <summary>
        /// Builds the folders for Document paths
        /// </summary>
        /// <param name="juris"></param>
        /// <param name="path"></param>
        /// <returns></returns>
        private static Folder GetOrSetUpParentFolders(Jurisdiction juris, string path, List<string> jurisPaths, DAFolderType folderType)
        {
            // Resolves the Folder for path and, through recursion, the chain of its parents,
            // reading each level with its own short-lived connection. An existing
            // non-jurisdictional folder stops the walk and keeps a null ParentFolder. A folder
            // that is not yet stored gets a fresh Guid and is returned unsaved, for
            // InsertNestedFolders to write later.
            Folder rtnFolder = new Folder();
            KeyValuePair<Guid, string> sql = DraftingUpdaterSQLCommands.SelectFolderByPathCmd;
            List<string> sqlParams = WestDataUtils.ParseOutSqlParameters(sql.Value);
            // The values pair with the parameters parsed from SelectFolderByPathCmd by position,
            // so folderType must come before path.
            List<object> sqlVals = new List<object>(2) { folderType, path };

            using (DataTable dt = GetDataTable(sql.Key, sqlParams, sqlVals))
            {
                if (dt.Rows.Count > 0)
                {
                    // An existing folder is loaded from the first matching row. If its path is not
                    // in jurisPaths, no parent is resolved and ParentFolder stays null, which is
                    // what ends the recursion.
                    rtnFolder = PopulateFolder(dt.Rows[0]);
                    // The name is the text after the last separator (the paths are built with
                    // Path.Combine). For "a\\b\\c" it is "c", and a path with no separator keeps its full text.
                    rtnFolder.Name = path.Substring(path.LastIndexOf(System.IO.Path.DirectorySeparatorChar) + 1);

                    if (jurisPaths.Contains(path))
                    {
                        // A jurisdictional folder is given juris.ID in memory so that
                        // InsertNestedJurFolders will link it, and its parents are resolved too.
                        rtnFolder.JurisdictionID = juris.ID;

                        // The recursion steps up one level by cutting off the last segment, so
                        // "a\\b\\c" is followed by "a\\b". The recursion ends only at a path that
                        // exists in the table and is not jurisdictional. A path with no separator
                        // that reaches Remove(-1) throws.
                        rtnFolder.ParentFolder = GetOrSetUpParentFolders(juris, path.Remove(path.LastIndexOf(System.IO.Path.DirectorySeparatorChar)), jurisPaths, folderType);
                        rtnFolder.ParentFolderID = rtnFolder.ParentFolder.ID;
                    }
                }
                else
                {
                    // A path with no stored row becomes a new Folder with a fresh ID, and its
                    // parent is always resolved. Example: for "a\\b\\c" where only "a" is stored
                    // and is not jurisdictional, "c" and "b" are new, "a" is loaded, and "a" ends
                    // the chain with no parent.
                    rtnFolder.ID = Guid.NewGuid();
                    rtnFolder.Name = path.Substring(path.LastIndexOf(System.IO.Path.DirectorySeparatorChar) + 1);
                    rtnFolder.Path = path;
                    rtnFolder.Type = (int)folderType;

                    if (jurisPaths.Contains(path))
                    {
                        rtnFolder.JurisdictionID = juris.ID;
                    }

                    rtnFolder.ParentFolder = GetOrSetUpParentFolders(juris, path.Remove(path.LastIndexOf(System.IO.Path.DirectorySeparatorChar)), jurisPaths, folderType);
                    // ParentFolderID is copied from the resolved parent. For a new parent this is
                    // the Guid generated one level up, so the IDs of an unsaved chain already
                    // agree when InsertNestedFolders writes it.
                    rtnFolder.ParentFolderID = rtnFolder.ParentFolder.ID;
                }
            }

            return rtnFolder;
        }

        /// <summary>
        /// Inserts the nested folder hierachy tying in with the Jurisdiction and any sub folder
        /// </summary>
        /// <param name="folder"></param>
        /// <param name="co"></param>
        internal static void InsertNestedFolders(Folder folder, IWestConnectionObject co)
        {
            // Writes a folder chain from the leaf upward. A folder with no ParentFolder, which is
            // the stored top of the chain, is never written. Each folder is tried as an update
            // first, and only when no row changes is it inserted and its parent handled next, so
            // the walk stops at the first folder that already exists.
            if (folder.ParentFolder != null)
            {
                var sql = DraftingUpdaterSQLCommands.UpdateFolderCmd;
                List<string> sqlParams = WestDataUtils.ParseOutSqlParameters(sql.Value);
                List<object> sqlVals = GetFolderParamValues(sqlParams, folder);

                int rowsAffected = co.ExecuteKnownCommand(sql.Key, sqlParams, sqlVals);

                if (rowsAffected == 0)
                {
                    //insert the Folder
                    sql = DraftingUpdaterSQLCommands.InsertFolderCmd;
                    sqlParams = WestDataUtils.ParseOutSqlParameters(sql.Value);
                    // The values are rebuilt because they have to follow InsertFolderCmd's own
                    // parameter list, not the one parsed from the update command.
                    sqlVals = GetFolderParamValues(sqlParams, folder);

                    co.ExecuteKnownCommand(sql.Key, sqlParams, sqlVals);

                    // Example: new "c" under new "b" under stored "a" gives an update of 0 rows
                    // and then an insert for "c", the same for "b", and then nothing for "a",
                    // because "a" has no ParentFolder.
                    InsertNestedFolders(folder.ParentFolder, co);
                }
            }
        }

        /// <summary>
        /// Inserts hierarachy for Jurisdiction folders
        /// </summary>
        /// <param name="folder"></param>
        /// <param name="co"></param>
        internal static void InsertNestedJurFolders(Folder folder, IWestConnectionObject co)
        {
            try
            {
                // Adds a JurisFolder link for each folder in the chain that carries a jurisdiction
                // ID and has no link yet for that jurisdiction and folder pair. Folders with
                // Guid.Empty are skipped, but their parents are still visited. An exception while
                // checking or inserting a link is caught, and the walk still moves on to the
                // parent.
                if (folder.JurisdictionID != Guid.Empty)
                {
                    var sql = DraftingUpdaterSQLCommands.SelectJurisFolderCmd;
                    List<string> sqlParams = WestDataUtils.ParseOutSqlParameters(sql.Value);
                    List<object> sqlVals = new List<object>() { folder.JurisdictionID, folder.ID };

                    using (DataTable dt = co.GetDataTable(sql.Key, sqlParams, sqlVals))
                    {
                        if (dt.Rows.Count == 0)
                        {
                            //insert juris folder
                            sql = DraftingUpdaterSQLCommands.InsertJurisFolderCmd;
                            sqlParams = WestDataUtils.ParseOutSqlParameters(sql.Value);
                            sqlVals.Clear();
                            // The three values pair with InsertJurisFolderCmd's parameters by
                            // position: a fresh link ID, the jurisdiction ID and the folder ID.
                            sqlVals.Add(Guid.NewGuid());
                            sqlVals.Add(folder.JurisdictionID);
                            sqlVals.Add(folder.ID);

                            co.ExecuteKnownCommand(sql.Key, sqlParams, sqlVals);
                        }
                    }
                }
            }
            catch { }

            if (folder.ParentFolder != null)
            {
                // Unlike InsertNestedFolders, this walks every ParentFolder up to the top, whether
                // or not a link already existed lower down.
                InsertNestedJurFolders(folder.ParentFolder, co);
            }
        }

        /// <summary>
        /// Inserts or Update a collection of Document in the local db
        /// </summary>
        /// <param name="docs"></param>
        internal static void InsertOrUpdateDocs(List<Document> docs, Jurisdiction juris, DAFolderType type)
        {
            // SelectDocumentCmd is parsed once for the batch. Its only value, the document ID, is
            // refilled for each document.
            var sql = DraftingUpdaterSQLCommands.SelectDocumentCmd;
            List<string> sqlParams = WestDataUtils.ParseOutSqlParameters(sql.Value);
            List<object> sqlVals = new List<object>();

            WestConnectionFactory connectionFactory = new WestConnectionFactory();
            // One connection serves the whole batch. Folder paths are still resolved through
            // GetOrSetUpParentFolders, which opens connections of its own.
            IWestConnectionObject co = connectionFactory.GetConnectionObject(DUConfig.Instance.LocalDBType, DUConfig.Instance.LocalConnectionString);


            try
            {
                Folder folder;
                Guid ogFolderID = Guid.Empty;
                string previousName = string.Empty;
                bool moved = false;


                foreach (Document doc in docs)
                {
                    // The folder is resolved before the deleted check because DeleteDoc needs a
                    // parent folder ID to start clean-up from. For a deleted document whose path
                    // has no stored folder, that ID is a freshly generated Guid, so DeleteDoc
                    // finds no folder row and skips clean-up.
                    folder = GetOrSetUpParentFolders(juris, doc.Path, doc.JurisdictionalPaths, type);

                    if (doc.PublishingStatus == WLContentStatus.Deleted)
                    {
                        doc.ParentFolderID = folder.ID;
                        // Deleted documents are removed outside any transaction, and an exception
                        // from DeleteDoc is not caught inside the loop, so it ends the batch after
                        // the finally block closes the connection.
                        DeleteDoc(doc, co);
                        continue;
                    }

                    // Per-document state is reset, so a previous document's old folder, old name
                    // or move flag cannot carry over into this one.
                    ogFolderID = Guid.Empty;
                    previousName = string.Empty;
                    moved = false;

                    // path holds the document's file name, which is compared with the stored
                    // DocName to detect a rename.
                    string path = doc.Name;

                    sqlVals.Clear();
                    sqlVals.Add(doc.ID);

                    IDbTransaction trans = co.GetTransaction();
                    try
                    {
                        // Folders are written before the link rows and before the document row, so
                        // the folder the document names is already in place. InsertNestedFolders
                        // runs outside the inner catch, so an exception there is not rolled back
                        // explicitly: the transaction is disposed in finally and the exception
                        // leaves the method.
                        if (folder.ParentFolder != null)
                        {
                            InsertNestedFolders(folder, co);
                        }

                        InsertNestedJurFolders(folder, co);

                        //fix the doc parent
                        doc.ParentFolderID = folder.ID;


                        try
                        {
                            using (DataTable dt = co.GetDataTable(sql.Key, sqlParams, sqlVals))
                            {
                                if (dt.Rows.Count > 0)
                                {
                                    // A stored row means the document already exists, so its old
                                    // name and folder are kept for the rename check and the move
                                    // check.
                                    previousName = dt.Rows[0]["DocName"].ToString();
                                    ogFolderID = (Guid)dt.Rows[0]["FolderID"];

                                    // A document is moved when its stored folder differs from the
                                    // folder just resolved. The old folder is then checked for
                                    // clean-up once the transaction has committed.
                                    if (ogFolderID != doc.ParentFolderID)
                                    {
                                        moved = true;
                                    }

                                    // Example: stored DocName old.docx and incoming name new.docx
                                    // means old.docx is deleted under the document's current Path
                                    // before the row is updated.
                                    if (previousName != path)
                                    {
                                        //delete the old file
                                        FileSystem.DeleteDoc(previousName, doc.Path);
                                    }

                                    UpdateDoc(doc, co);
                                }
                                else
                                {
                                    // A new document gets its row and one JurisDoc link to this
                                    // jurisdiction. An existing document gets no new link on this
                                    // path.
                                    InsertDoc(doc, co);
                                    InsertJurisDoc(doc, juris, co);
                                }
                            }

                            trans.Commit();
                        }
                        catch (Exception)
                        {
                            // Failures are rolled back and swallowed. The loop continues, and any
                            // file deleted above stays deleted. The rolled-back row still names the
                            // old folder, so it is not cleaned up.
                            trans.Rollback();
                            moved = false;
                        }
                    }
                    finally
                    {
                        if (trans != null)
                        {
                            trans.Dispose();
                        }
                    }

                    //clean up any empty folders if needed
                    if (moved)
                    {
                        // Runs only after a move has committed, and outside the transaction. The
                        // old folder is found by its stored ID, previousName is deleted from that
                        // folder's path, and then the folder and any parents left empty are pruned
                        // by CleanUpOldPaths.
                        var folderSql = DraftingUpdaterSQLCommands.SelectFolderByIDCmd;
                        var params2 = WestDataUtils.ParseOutSqlParameters(folderSql.Value);
                        var vals2 = new List<object>() { ogFolderID };

                        using (DataTable dt = co.GetDataTable(folderSql.Key, params2, vals2))
                        {
                            if (dt.Rows.Count > 0)
                            {
                                string folderPath = dt.Rows[0]["Path"].ToString();

                                // An empty Path skips the file delete, but folder clean-up still
                                // runs.
                                if (folderPath != string.Empty)
                                {
                                    FileSystem.DeleteDoc(previousName, folderPath);
                                }

                                CleanUpOldPaths(dt.Rows[0], co);
                            }
                        }
                    }
                }
            }
            finally
            {
                // The shared connection is closed even when a folder write or DeleteDoc throws.
                co.CloseConnection();
            }
        }

        /// <summary>
        /// Checks a folder to see if it is empty and has no parent diretory, Deletes it in that case
        /// in all other cases calls itself to travel up the folders to fix the hierarchy
        /// </summary>
        /// <param name="folderRow"></param>
        /// <param name="co"></param>
        private static void CleanUpOldPaths(DataRow folderRow, IWestConnectionObject co)
        {
            // Prunes a folder and then, step by step, its ancestors. A folder is removed only when
            // it holds no documents, has no child folders, its parent row can be found, and the
            // parent's FolderType is one of the six types listed in the switch. In every other
            // case the walk stops at this folder.
            Guid folderID = (Guid)folderRow["ID"];

            var fileSql = DraftingUpdaterSQLCommands.SelectDocumentsInFolderCmd;
            var params2 = WestDataUtils.ParseOutSqlParameters(fileSql.Value);
            var vals2 = new List<object>() { folderID };

            using (DataTable dt = co.GetDataTable(fileSql.Key, params2, vals2))
            {
                if (dt.Rows.Count == 0)
                {
                    //check for child folders
                    var folderSql = DraftingUpdaterSQLCommands.SelectChildFoldersCmd;
                    var params3 = WestDataUtils.ParseOutSqlParameters(folderSql.Value);

                    // vals2 still holds this folder's ID, so the child-folder query runs with the
                    // same value list and the parameters parsed from SelectChildFoldersCmd.
                    using (DataTable dt3 = co.GetDataTable(folderSql.Key, params3, vals2))
                    {
                        if (dt3.Rows.Count == 0)
                        {
                            //ok, no files, hook up the parent folder to get folder type
                            string parentID = folderRow["ParentFolderID"].ToString();
                            folderSql = DraftingUpdaterSQLCommands.SelectFolderByIDCmd;
                            params2 = WestDataUtils.ParseOutSqlParameters(folderSql.Value);
                            vals2.Clear();
                            // The parent ID is passed as text. When no parent row is found,
                            // nothing is deleted and the walk ends here.
                            vals2.Add(parentID);

                            using (DataTable dt2 = co.GetDataTable(folderSql.Key, params2, vals2))
                            {
                                if (dt2.Rows.Count > 0)
                                {
                                    string fType = dt2.Rows[0]["FolderType"].ToString();

                                    // Enum.Parse accepts the stored text whether it is an enum
                                    // member name or its numeric value. Text matching neither
                                    // throws.
                                    DAFolderType folderType = (DAFolderType)Enum.Parse(typeof(DAFolderType), fType);

                                    // A parent type not listed falls out of the switch without any
                                    // delete, which ends the walk at this folder.
                                    switch (folderType)
                                    {
                                        case DAFolderType.CourtFolder:
                                        case DAFolderType.UserFolder:
                                        case DAFolderType.ProductFolder:
                                        case DAFolderType.CompFolder:
                                        case DAFolderType.DefaultTypesFolder:
                                        case DAFolderType.DefaultRulesFolder:
                                            //ok to call delete
                                            fileSql = DraftingUpdaterSQLCommands.DeleteFolderCmd;
                                            params2 = WestDataUtils.ParseOutSqlParameters(fileSql.Value);
                                            vals2.Clear();
                                            // vals2 now holds this folder's ID, and it is reused
                                            // unchanged for the JurisFolder delete below.
                                            vals2.Add(folderID);

                                            co.ExecuteKnownCommand(fileSql.Key, params2, vals2);

                                            //delete FolderPath
                                            FileSystem.DeleteFolder(folderRow["Path"].ToString());


                                            //delete any copy in JurisFolder table
                                            fileSql = DraftingUpdaterSQLCommands.DeleteJurisFolderByFolderCmd;
                                            params2 = WestDataUtils.ParseOutSqlParameters(fileSql.Value);

                                            co.ExecuteKnownCommand(fileSql.Key, params2, vals2);

                                            // The parent row just read becomes the next folder to
                                            // check. Example: when the last document leaves
                                            // "a\\b\\c" and each parent's type is listed, "c" is
                                            // deleted, then "b" if it is now empty, and so on
                                            // upward.
                                            CleanUpOldPaths(dt2.Rows[0], co);
                                            break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #region Get / Delete / Insert / Update
        /// <summary>
        /// Deletes all rules for the courts for the jurisdiction
        /// </summary>
        /// <param name="JurisdictionID"></param>
        /// <param name="co"></param>
        /// <param name="location"></param>
        private static void DeleteRulesByJurisdiction(Guid JurisdictionID, IWestConnectionObject co, DALocationType location)
        {
            // Collects the doc type IDs and the court IDs linked to the jurisdiction, then passes
            // each list to its delete helper. An empty list skips its helper.
            List<string> docTypeIDs = new List<string>();
            List<string> courtIDs = new List<string>();

            var sql = DraftingUpdaterSQLCommands.SelectJurisDocTypeByJurisCmd;
            List<string> sqlParams = WestDataUtils.ParseOutSqlParameters(sql.Value);
            List<object> sqlVals = new List<object>() { JurisdictionID };

            using (DataTable dt = co.GetDataTable(sql.Key, sqlParams, sqlVals))
            {
                if (dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        docTypeIDs.Add(dt.Rows[i]["DocumentTypeID"].ToString());
                    }
                }
            }

            // sqlParams were parsed from SelectJurisDocTypeByJurisCmd and are reused here, so this
            // command must take the same single jurisdiction parameter.
            sql = DraftingUpdaterSQLCommands.SelectJurisCourtByJurisCmd;
            using (DataTable dt = co.GetDataTable(sql.Key, sqlParams, sqlVals))
            {
                if (dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        courtIDs.Add(dt.Rows[i]["CourtID"].ToString());
                    }
                }
            }

            if (docTypeIDs.Count > 0)
            {
                DeleteRulesAndDocTypesForJurisdiction(docTypeIDs, JurisdictionID, co);
            }

            if (courtIDs.Count > 0)
            {
                DeleteCourtsForJurisdiction(courtIDs, JurisdictionID, co, location);
            }
        }

        /// <summary>
        /// Deletes all the rules and doctypes for the jursidiction and removes tie in
        /// </summary>
        /// <param name="docTypeIDs"></param>
        /// <param name="JurisdictionID"></param>
        /// <param name="co"></param>
        private static void DeleteRulesAndDocTypesForJurisdiction(List<string> docTypeIDs, Guid JurisdictionID, IWestConnectionObject co)
        {
            if (docTypeIDs.Count > 0)
            {
                //find the rules of these doctypes
                List<string> rulesIDs = new List<string>();
                // The rule IDs behind these doc types are read before anything is deleted, while
                // the doc type rows still exist.
                string[] arrDocTpes = docTypeIDs.ToArray();

                // The ID list is built into the command text by SelectDocTypesCmd, so this command
                // runs without separate parameters.
                var sql = DraftingUpdaterSQLCommands.SelectDocTypesCmd(arrDocTpes);

                using (DataTable dt = co.GetDataTable(sql.Key))
                {
                    if (dt.Rows.Count > 0)
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            rulesIDs.Add(dt.Rows[i]["RulesID"].ToString());
                        }
                    }
                }

                sql = DraftingUpdaterSQLCommands.DeleteJurisDocTypeByJurisCmd;
                List<string> sqlParams = WestDataUtils.ParseOutSqlParameters(sql.Value);
                List<object> sqlVals = new List<object>() { JurisdictionID };

                // This jurisdiction's doc type links are deleted first, so the follow-up query
                // sees only links held by other jurisdictions.
                co.ExecuteKnownCommand(sql.Key, sqlParams, sqlVals);

                //now, see the doc types are tied to other rules
                List<string> foundDocTypIDs = new List<string>();
                sql = DraftingUpdaterSQLCommands.SelectJurisDocTypeByDocTypesCmd(arrDocTpes);

                using (DataTable dt = co.GetDataTable(sql.Key))
                {
                    if (dt.Rows.Count > 0)
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            foundDocTypIDs.Add(dt.Rows[i]["DocumentTypeID"].ToString());
                        }
                    }
                }

                if (foundDocTypIDs.Count > 0)
                {
                    // The list is copied to an array before items are removed, because removing
                    // from a List<T> while enumerating it throws InvalidOperationException.
                    // Example: docTypeIDs {A, B}, with only B still linked elsewhere, leaves {A}
                    // to delete.
                    string[] arrDocTypeID = new string[docTypeIDs.Count];
                    docTypeIDs.CopyTo(arrDocTypeID);

                    foreach (string s in arrDocTypeID)
                    {
                        if (foundDocTypIDs.Contains(s))
                        {
                            docTypeIDs.Remove(s);
                        }
                    }
                }

                if (docTypeIDs.Count > 0)
                {
                    arrDocTpes = docTypeIDs.ToArray();
                    sql = DraftingUpdaterSQLCommands.DeleteDocTypesCmd(arrDocTpes);

                    co.ExecuteKnownCommand(sql.Key);
                }

                List<string> foundRulesIDs = new List<string>();
                // A rule is kept if any remaining doc type still points at it. Example: A held
                // rule R1 and B held R2; once A is deleted only B remains, so R2 is kept and R1 is
                // deleted.
                sql = DraftingUpdaterSQLCommands.SelectDocTypesForRulesCmd(rulesIDs.ToArray());

                using (DataTable dt = co.GetDataTable(sql.Key))
                {
                    if (dt.Rows.Count > 0)
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            foundRulesIDs.Add(dt.Rows[i]["RulesID"].ToString());
                        }
                    }
                }

                if (foundRulesIDs.Count > 0)
                {
                    string[] arrRulesID = new string[rulesIDs.Count];
                    rulesIDs.CopyTo(arrRulesID);

                    foreach (string s in arrRulesID)
                    {
                        if (foundRulesIDs.Contains(s))
                        {
                            rulesIDs.Remove(s);
                        }
                    }
                }

                if (rulesIDs.Count > 0)
                {
                    string[] arrRuleIDs = rulesIDs.ToArray();

                    sql = DraftingUpdaterSQLCommands.DeleteRulesCmd(arrRuleIDs);
                    co.ExecuteKnownCommand(sql.Key);
                }
            }
        }

        /// <summary>
        /// Deletes all the courts from the jurisdiction and removes tie in
        /// </summary>
        /// <param name="courtIDs"></param>
        /// <param name="JurisdictionID"></param>
        /// <param name="co"></param>
        /// <param name="location"></param>
        private static void DeleteCourtsForJurisdiction(List<string> courtIDs, Guid JurisdictionID, IWestConnectionObject co, DALocationType location)
        {
            // Follows the doc type pattern: this jurisdiction's court links go first, then each
            // court still linked to another jurisdiction is kept and the rest are deleted.
            var sql = DraftingUpdaterSQLCommands.DeleteJurisCourtByJurisCmd;
            List<string> sqlParams = WestDataUtils.ParseOutSqlParameters(sql.Value);
            List<object> sqlVals = new List<object>() { JurisdictionID };

            co.ExecuteKnownCommand(sql.Key, sqlParams, sqlVals);

            if (courtIDs.Count > 0)
            {
                //now, see the courts are tied to other jurisdictions
                List<string> foundIDs = new List<string>();
                sql = DraftingUpdaterSQLCommands.SelectJurisCourtByCourtsCmd(courtIDs.ToArray());

                using (DataTable dt = co.GetDataTable(sql.Key))
                {
                    if (dt.Rows.Count > 0)
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            foundIDs.Add(dt.Rows[i]["CourtID"].ToString());
                        }
                    }
                }

                if (foundIDs.Count > 0)
                {
                    // Copied to an array for the same reason as in the doc type helper, since
                    // removing from the list while enumerating it would throw.
                    string[] arrCourtIDs = new string[courtIDs.Count];
                    courtIDs.CopyTo(arrCourtIDs);

                    foreach (string s in arrCourtIDs)
                    {
                        if (foundIDs.Contains(s))
                        {
                            courtIDs.Remove(s);
                        }
                    }
                }

                if (courtIDs.Count > 0)
                {
                    sql = DraftingUpdaterSQLCommands.DeleteCourtsCmd(courtIDs.ToArray());

                    co.ExecuteKnownCommand(sql.Key);

                    // Only for DALocationType.Remote is DeleteCourtsLastAccessedCmd also run, with
                    // the same remaining court IDs.
                    if (location == DALocationType.Remote)
                    {
                        sql = DraftingUpdaterSQLCommands.DeleteCourtsLastAccessedCmd(courtIDs.ToArray());

                        co.ExecuteKnownCommand(sql.Key);
                    }
                }
            }
        }

        /// <summary>
        /// Deletes all folders and docs for the jursidiction
        /// </summary>
        /// <param name="JurisdictionID"></param>
        /// <param name="co"></param>
        private static void DeleteFoldersAndDocs(Guid JurisdictionID, IWestConnectionObject co)
        {
            // Mirrors DeleteRulesByJurisdiction for content. Document IDs and folder IDs are
            // gathered from the jurisdiction's link rows, documents are handled before folders,
            // and an empty list skips its helper.
            List<string> docIDs = new List<string>();
            List<string> folderIDs = new List<string>();

            var sql = DraftingUpdaterSQLCommands.SelectJurisDocsByJurisCmd;
            List<string> sqlParams = WestDataUtils.ParseOutSqlParameters(sql.Value);
            List<object> sqlVals = new List<object>() { JurisdictionID };

            using (DataTable dt = co.GetDataTable(sql.Key, sqlParams, sqlVals))
            {
                if (dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        docIDs.Add(dt.Rows[i]["DocumentID"].ToString());
                    }
                }
            }

            // Runs with sqlParams parsed from SelectJurisDocsByJurisCmd, so this folder command
            // must take the same jurisdiction parameter.
            sql = DraftingUpdaterSQLCommands.SelectJurisFolderByJurisCmd;
            using (DataTable dt = co.GetDataTable(sql.Key, sqlParams, sqlVals))
            {
                if (dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        folderIDs.Add(dt.Rows[i]["FolderID"].ToString());
                    }
                }
            }

            if (docIDs.Count > 0)
            {
                // Documents are handled before folders, so this jurisdiction's document rows and
                // files are processed before any folder directory is deleted.
                DeleteDocsForJurisdiction(docIDs, JurisdictionID, co);
            }

            if (folderIDs.Count > 0)
            {
                DeleteFoldersForJurisdiction(folderIDs, JurisdictionID, co);
            }
        }

        /// <summary>
        /// Delete docs in the JurisDoc table and removes all tie ins
        /// </summary>
        /// <param name="docIDs"></param>
        /// <param name="JurisdictionID"></param>
        /// <param name="co"></param>
        private static void DeleteDocsForJurisdiction(List<string> docIDs, Guid JurisdictionID, IWestConnectionObject co)
        {
            var sql = DraftingUpdaterSQLCommands.DeleteJurisDocsByJurisCmd;
            List<string> sqlParams = WestDataUtils.ParseOutSqlParameters(sql.Value);
            List<object> sqlVals = new List<object>() { JurisdictionID };

            // This jurisdiction's JurisDoc links are removed first, so the next query finds only
            // documents still linked to other jurisdictions, and those are kept.
            co.ExecuteKnownCommand(sql.Key, sqlParams, sqlVals);

            if (docIDs.Count > 0)
            {
                List<KeyValuePair<string, string>> fileNamesPaths = new List<KeyValuePair<string, string>>();

                //now, see other Juris docs are tied to this doc
                List<string> foundIDs = new List<string>();
                sql = DraftingUpdaterSQLCommands.SelectJurisDocsByDocsCmd(docIDs.ToArray());

                using (DataTable dt = co.GetDataTable(sql.Key))
                {
                    if (dt.Rows.Count > 0)
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            foundIDs.Add(dt.Rows[i]["DocumentID"].ToString());
                        }
                    }
                }

                if (foundIDs.Count > 0)
                {
                    string[] arrDocIDs = new string[docIDs.Count];
                    docIDs.CopyTo(arrDocIDs);

                    foreach (string s in arrDocIDs)
                    {
                        if (foundIDs.Contains(s))
                        {
                            docIDs.Remove(s);
                        }
                    }
                }

                if (docIDs.Count > 0)
                {
                    // Names and paths of the documents about to be deleted are read while their
                    // rows still exist.
                    sql = DraftingUpdaterSQLCommands.SelectDocumentsWithPathsCmd(docIDs.ToArray());

                    using (DataTable dt = co.GetDataTable(sql.Key))
                    {
                        if (dt.Rows.Count > 0)
                        {
                            for (int i = 0; i < dt.Rows.Count; i++)
                            {
                                // Name and path are kept as pairs, so two documents with the same
                                // file name in different folders each keep their own path.
                                fileNamesPaths.Add(new KeyValuePair<string, string>(dt.Rows[i]["DocName"].ToString(), dt.Rows[i]["Path"].ToString()));
                            }
                        }
                    }

                    // The rows are deleted before the name-and-path check below, so the deleted
                    // rows are not counted against their own files.
                    sql = DraftingUpdaterSQLCommands.DeleteDocumentsByIdsCmd(docIDs.ToArray());
                    co.ExecuteKnownCommand(sql.Key);

                    //now, for each doc, check to see if other documents with the same name and path exist, only delete the file if none do
                    sql = DraftingUpdaterSQLCommands.SelectDocumentsByNameAndPathCmd;
                    sqlParams = WestDataUtils.ParseOutSqlParameters(sql.Value);

                    foreach (KeyValuePair<string, string> docPath in fileNamesPaths)
                    {
                        sqlVals.Clear();
                        sqlVals.Add(docPath.Key);
                        sqlVals.Add(docPath.Value);

                        using (DataTable dt = co.GetDataTable(sql.Key, sqlParams, sqlVals))
                        {
                            // A file is deleted only when no remaining document row has both the
                            // same name and the same path. Example: two IDs pointing at x.docx in
                            // one folder, one deleted here and one kept by another jurisdiction,
                            // leave the file on disk.
                            if (dt.Rows.Count == 0)
                            {
                                FileSystem.DeleteDoc(docPath.Key, docPath.Value);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Deletes folders from the jurisfolder table and removes the tie in
        /// </summary>
        /// <param name="folderIDs"></param>
        /// <param name="JurisdictionID"></param>
        /// <param name="co"></param>
        private static void DeleteFoldersForJurisdiction(List<string> folderIDs, Guid JurisdictionID, IWestConnectionObject co)
        {
            var sql = DraftingUpdaterSQLCommands.DeleteJurisFolderByJurisCmd;
            List<string> sqlParams = WestDataUtils.ParseOutSqlParameters(sql.Value);
            List<object> sqlVals = new List<object>() { JurisdictionID };

            // Follows the keep-or-delete pattern used for documents, applied to JurisFolder links
            // and Folder rows.
            co.ExecuteKnownCommand(sql.Key, sqlParams, sqlVals);

            if (folderIDs.Count > 0)
            {
                //now, see other Juris Folders are tied to this Folders
                List<string> foundIDs = new List<string>();
                sql = DraftingUpdaterSQLCommands.SelectJurisFolderByFoldersCmd(folderIDs.ToArray());

                using (DataTable dt = co.GetDataTable(sql.Key))
                {
                    if (dt.Rows.Count > 0)
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            foundIDs.Add(dt.Rows[i]["FolderID"].ToString());
                        }
                    }
                }

                if (foundIDs.Count > 0)
                {
                    string[] arrDocIDs = new string[folderIDs.Count];
                    folderIDs.CopyTo(arrDocIDs);

                    foreach (string s in arrDocIDs)
                    {
                        if (foundIDs.Contains(s))
                        {
                            folderIDs.Remove(s);
                        }
                    }
                }

                if (folderIDs.Count > 0)
                {
                    // Paths are read before the rows are deleted, and the directories are removed
                    // only after the delete command has run.
                    List<string> foldersToDeletePath = new List<string>();
                    sql = DraftingUpdaterSQLCommands.SelectFoldersByIDsCmd(folderIDs.ToArray());

                    using (DataTable dt = co.GetDataTable(sql.Key))
                    {
                        if (dt.Rows.Count > 0)
                        {
                            for (int i = 0; i < dt.Rows.Count; i++)
                            {
                                foldersToDeletePath.Add(dt.Rows[i]["Path"].ToString());
                            }
                        }
                    }

                    sql = DraftingUpdaterSQLCommands.DeleteFoldersCmd(folderIDs.ToArray());
                    co.ExecuteKnownCommand(sql.Key);

                    foreach (string s in foldersToDeletePath)
                    {
                        FileSystem.DeleteFolder(s);
                    }
                }
            }
        }

        /// <summary>
        /// Adds a document
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="co"></param>
        private static void InsertDoc(Document doc, IWestConnectionObject co)
        {
            var sql = DraftingUpdaterSQLCommands.InsertDocumentCmd;
            List<string> sqlParams = WestDataUtils.ParseOutSqlParameters(sql.Value);
            // Values follow the parameter names of InsertDocumentCmd, each read from the document
            // by property name.
            List<object> sqlVals = GetDocParamValues(sqlParams, doc);

            co.ExecuteKnownCommand(sql.Key, sqlParams, sqlVals);
        }

        /// <summary>
        /// Updates a document
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="co"></param>
        private static void UpdateDoc(Document doc, IWestConnectionObject co)
        {
            var sql = DraftingUpdaterSQLCommands.UpdateDocumentCmd;
            List<string> sqlParams = WestDataUtils.ParseOutSqlParameters(sql.Value);
            // UpdateDocumentCmd gets its values the same way, so whatever it names, including any
            // ParentFolderID the caller set, comes from the document object.
            List<object> sqlVals = GetDocParamValues(sqlParams, doc);

            co.ExecuteKnownCommand(sql.Key, sqlParams, sqlVals);
        }

        /// <summary>
        /// Deletes a doc
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="co"></param>
        private static void DeleteDoc(Document doc, IWestConnectionObject co)
        {
            // Deletes the document row, then its JurisDoc links, then its file if no other row
            // uses it, and then prunes its folder chain. doc.ParentFolderID must be set by the
            // caller, because clean-up starts from that folder.
            var sql = DraftingUpdaterSQLCommands.DeleteDocumentCmd;
            List<string> sqlParams = WestDataUtils.ParseOutSqlParameters(sql.Value);
            List<object> sqlVals = GetDocParamValues(sqlParams, doc);

            co.ExecuteKnownCommand(sql.Key, sqlParams, sqlVals);

            //delete it from its Jurisdictions as well
            sql = DraftingUpdaterSQLCommands.DeleteJurisDocByDocCmd;
            sqlParams = WestDataUtils.ParseOutSqlParameters(sql.Value);
            sqlVals.Clear();
            sqlVals.Add(doc.ID);

            co.ExecuteKnownCommand(sql.Key, sqlParams, sqlVals);

            // The file is removed only if no other document still names the same name and path.
            sql = DraftingUpdaterSQLCommands.SelectDocumentsByNameAndPathCmd;
            sqlParams = WestDataUtils.ParseOutSqlParameters(sql.Value);
            sqlVals.Clear();
            sqlVals.Add(doc.Name);
            sqlVals.Add(doc.Path);

            using (DataTable dt = co.GetDataTable(sql.Key, sqlParams, sqlVals))
            {
                if (dt.Rows.Count == 0)
                {
                    FileSystem.DeleteDoc(doc.Name, doc.Path);
                }
            }

            //ok, clean up it's hierachy
            //need to get parent folder
            var folderSql = DraftingUpdaterSQLCommands.SelectFolderByIDCmd;
            var params2 = WestDataUtils.ParseOutSqlParameters(folderSql.Value);
            // An ID with no folder row, such as a freshly generated one, skips clean-up.
            List<object> vals2 = new List<object>() { doc.ParentFolderID };

            using (DataTable dt = co.GetDataTable(folderSql.Key, params2, vals2))
            {
                if (dt.Rows.Count > 0)
                {
                    CleanUpOldPaths(dt.Rows[0], co);
                }
            }
        }

        /// <summary>
        /// Adds a document to the JurisDoc table
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="juris"></param>
        /// <param name="co"></param>
        private static void InsertJurisDoc(Document doc, Jurisdiction juris, IWestConnectionObject co)
        {
            var sql = DraftingUpdaterSQLCommands.InsertJurisDocCmd;
            List<string> sqlParams = WestDataUtils.ParseOutSqlParameters(sql.Value);
            // The three values pair with InsertJurisDocCmd's parameters by position: a fresh link
            // ID, the jurisdiction ID and the document ID.
            List<object> sqlVals = new List<object>() { Guid.NewGuid(), juris.ID, doc.ID };

            co.ExecuteKnownCommand(sql.Key, sqlParams, sqlVals);
        }

        /// <summary>
        /// Inserts a rule with tie ins to doctypes and jusirdiction
        /// </summary>
        /// <param name="ruleset"></param>
        /// <param name="co"></param>
        private static void InsertRulesetInfo(Ruleset ruleset, IWestConnectionObject co, ref DataSet dsCourt)
        {
            // The order matters: the rule row is inserted, then PutCourt sets ruleset.Court.ID,
            // which InsertJurisDocType copies into each doc type's CourtID.
            var sql = DraftingUpdaterSQLCommands.InsertRulesCmd;
            List<string> sqlParams = WestDataUtils.ParseOutSqlParameters(sql.Value);
            List<object> sqlVals = GetRulesetParamValues(sqlParams, ruleset);

            co.ExecuteKnownCommand(sql.Key, sqlParams, sqlVals);

            //need to insert the court
            PutCourt(ref ruleset, co, ref dsCourt);

            //process the doctypes now
            InsertJurisDocType(ruleset, co);
        }

        /// <summary>
        /// Deletes a rule with all the tie ins
        /// </summary>
        /// <param name="ruleset"></param>
        /// <param name="co"></param>
        private static void DeleteRulesetInfo(Ruleset ruleset, IWestConnectionObject co, ref DataSet dsCourt)
        {
            // Deletes the rule row, then its doc types and their jurisdiction links, and then the
            // court if no doc type still refers to it, removing that court from the cache as well.
            var sql = DraftingUpdaterSQLCommands.DeleteRuleCmd;
            List<string> sqlParams = WestDataUtils.ParseOutSqlParameters(sql.Value);
            List<object> sqlVals = GetRulesetParamValues(sqlParams, ruleset);

            co.ExecuteKnownCommand(sql.Key, sqlParams, sqlVals);

            //now clean up tie ins, keeping in mind that other rulesets may use some of the same components
            List<string> docTypeIDs = new List<string>();

            //naive approach, remove doctypes tied to this ruleset
            sql = DraftingUpdaterSQLCommands.SelectDocTypeForRulesetCmd;
            sqlParams = WestDataUtils.ParseOutSqlParameters(sql.Value);
            sqlVals.Clear();
            sqlVals.Add(ruleset.ID);

            using (DataTable dt = co.GetDataTable(sql.Key, sqlParams, sqlVals))
            {
                if (dt.Rows.Count > 0)
                {
                    // The court ID is taken from the first doc type row, so when the ruleset has
                    // no doc types, Court.ID keeps whatever the caller supplied.
                    ruleset.Court.ID = (Guid)dt.Rows[0]["CourtID"];

                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        docTypeIDs.Add(dt.Rows[i]["ID"].ToString());
                    }
                }
            }

            sql = DraftingUpdaterSQLCommands.DeleteDocTypeForRulesetCmd;
            // Reuses the parameters parsed from SelectDocTypeForRulesetCmd and the ruleset-ID
            // value, after the doc type IDs have already been read.
            co.ExecuteKnownCommand(sql.Key, sqlParams, sqlVals);

            if (docTypeIDs.Count > 0)
            {
                //ok, remove any of these from JurisDocTypes table, keeping in mind there may be other Jurisdictions with the same doctypetypes
                sql = DraftingUpdaterSQLCommands.DeleteJurisDocTypesByDocTypesCmd(docTypeIDs.ToArray());
                co.ExecuteKnownCommand(sql.Key);
            }


            //now jurisct, keeping in mind other jurisdictions may need the courts
            sql = DraftingUpdaterSQLCommands.SelectDocTypeForCourtCmd;
            sqlParams = WestDataUtils.ParseOutSqlParameters(sql.Value);
            sqlVals.Clear();
            sqlVals.Add(ruleset.Court.ID);

            using (DataTable dt = co.GetDataTable(sql.Key, sqlParams, sqlVals))
            {
                // When no doc type is left for this court, it is deleted. sqlVals still holds the
                // court ID for both deletes.
                if (dt.Rows.Count == 0)
                {
                    sql = DraftingUpdaterSQLCommands.DeleteCourtCmd;
                    sqlParams = WestDataUtils.ParseOutSqlParameters(sql.Value);
                    co.ExecuteKnownCommand(sql.Key, sqlParams, sqlVals);

                    sql = DraftingUpdaterSQLCommands.DeleteJurisCourtByCourtCmd;
                    sqlParams = WestDataUtils.ParseOutSqlParameters(sql.Value);
                    co.ExecuteKnownCommand(sql.Key, sqlParams, sqlVals);

                    //to properly update the cache, need to remove the court from the DataSet
                    string courtFilter = string.Format("ID = '{0}'", ruleset.Court.ID.ToString());
                    // The cached row is found by ID through a DataTable filter expression. If none
                    // matches, the cache is left as it is.
                    DataRow[] courtFound = dsCourt.Tables[0].Select(courtFilter);

                    if (courtFound.Length > 0)
                    {
                        dsCourt.Tables[0].Rows.Remove(courtFound[0]);
                    }

                    dsCourt.AcceptChanges();
                }
            }
        }

        /// <summary>
        /// Updates rules and associated ids
        /// </summary>
        /// <param name="ruleset"></param>
        /// <param name="co"></param>
        private static void UpdateRulesetInfo(Ruleset ruleset, IWestConnectionObject co, ref DataSet dsCourt)
        {
            // PutCourt runs first so Court.ID is known before the doc types are rebuilt. Doc types
            // are replaced as a whole: every existing one for this ruleset and its links are
            // deleted, then the ruleset's WLDocTypes are inserted again.
            PutCourt(ref ruleset, co, ref dsCourt);

            //delete any doctypes tied to this ruleset
            List<string> docTypeIDs = new List<string>();

            var sql = DraftingUpdaterSQLCommands.SelectDocTypeForRulesetCmd;
            List<string> sqlParams = WestDataUtils.ParseOutSqlParameters(sql.Value);
            List<object> sqlVals = new List<object>(1) { ruleset.ID };

            using (DataTable dt = co.GetDataTable(sql.Key, sqlParams, sqlVals))
            {
                if (dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        docTypeIDs.Add(dt.Rows[i]["ID"].ToString());
                    }
                }
            }

            sql = DraftingUpdaterSQLCommands.DeleteDocTypeForRulesetCmd;
            co.ExecuteKnownCommand(sql.Key, sqlParams, sqlVals);

            if (docTypeIDs.Count > 0)
            {
                //ok, remove any of these from JurisDocTypes table, keeping in mind there may be other Jurisdictions with the same doctypetypes
                sql = DraftingUpdaterSQLCommands.DeleteJurisDocTypesByDocTypesCmd(docTypeIDs.ToArray());
                co.ExecuteKnownCommand(sql.Key);
            }


            //processes the DocTypes now
            InsertJurisDocType(ruleset, co);
        }

        /// <summary>
        /// Ensures the Court exists and also ties in the courts for the given jursdiction
        /// </summary>
        /// <param name="ruleset"></param>
        /// <param name="co"></param>
        private static void PutCourt(ref Ruleset ruleset, IWestConnectionObject co, ref DataSet dsCourt)
        {
            //ok, now check if the Court exists
            string courtFilter = string.Format("SourcePubID = '{0}'", ruleset.Court.SourcePubID);
            // Courts are matched by SourcePubID against the in-memory cache only. No match inserts
            // the court and adds it to the cache, and one match adopts the stored ID. More than
            // one match throws, which InsertOrUpdateRulesets turns into a rollback of this
            // ruleset.
            DataRow[] courtsFound = dsCourt.Tables[0].Select(courtFilter);

            if (courtsFound.Length < 1)
            {
                InsertCourt(ruleset, co, ref dsCourt);
            }
            else
            {
                if (courtsFound.Length > 1)
                {
                    throw new Exception("There are duplicate records in Court table.");
                }
                else
                {
                    Court cExisting = PopulateCourt(courtsFound[0]);
                    ruleset.Court.ID = cExisting.ID;

                    // The stored court is updated only when GeneralCourt, LocalCourt or
                    // JurisdictionType differ. The cached row is given the same three values, so
                    // later rulesets in the batch compare against them.
                    if (cExisting.GeneralCourt != ruleset.Court.GeneralCourt ||
                                cExisting.LocalCourt != ruleset.Court.LocalCourt ||
                                cExisting.JurisdictionType != ruleset.Court.JurisdictionType)
                    {
                        UpdateCourt(ruleset, co);

                        courtsFound[0].BeginEdit();
                        courtsFound[0]["GeneralCourt"] = ruleset.Court.GeneralCourt;
                        courtsFound[0]["LocalCourt"] = ruleset.Court.LocalCourt;
                        courtsFound[0]["JurisdictionType"] = ruleset.Court.JurisdictionType;
                        courtsFound[0].EndEdit();

                        courtsFound[0].AcceptChanges();
                    }
                }
            }

            //finally add the Juris to Courts link
            InsertJurisCourt(ruleset, co);
        }

        /// <summary>
        /// Inserts a jurisdiction
        /// </summary>
        /// <param name="juris"></param>
        private static void InsertJurisdiction(Jurisdiction juris)
        {
            var sql = DraftingUpdaterSQLCommands.InsertJurisdictionCmd;
            List<string> sqlParams = WestDataUtils.ParseOutSqlParameters(sql.Value);
            // Opens its own connection, so the insert does not share a transaction with the select
            // made by InsertOrUpdateJurisdiction.
            List<object> sqlVals = GetJurisdictionParamValues(sqlParams, juris);
            IWestConnectionObject co = null;

            try
            {
                co = GetConnection();
                co.ExecuteKnownCommand(sql.Key, sqlParams, sqlVals);
            }
            finally
            {
                if (co != null)
                {
                    co.CloseConnection();
                }
            }
        }

        /// <summary>
        /// Updates a Jurisdiction
        /// </summary>
        /// <param name="juris"></param>
        private static void UpdateJurisdiction(Jurisdiction juris)
        {
            var sql = DraftingUpdaterSQLCommands.UpdateJurisdictionCmd;
            List<string> sqlParams = WestDataUtils.ParseOutSqlParameters(sql.Value);
            List<object> sqlVals = GetJurisdictionParamValues(sqlParams, juris);
            IWestConnectionObject co = null;

            try
            {
                co = GetConnection();
                co.ExecuteKnownCommand(sql.Key, sqlParams, sqlVals);
            }
            finally
            {
                if (co != null)
                {
                    co.CloseConnection();
                }
            }
        }

        /// <summary>
        /// Adds a court
        /// </summary>
        /// <param name="ruleset"></param>
        private static void InsertCourt(Ruleset ruleset, IWestConnectionObject co, ref DataSet dsCourt)
        {
            var sql = DraftingUpdaterSQLCommands.InsertCourtCmd;
            List<string> sqlParams = WestDataUtils.ParseOutSqlParameters(sql.Value);
            List<object> sqlVals = GetCourtParamValues(sqlParams, ruleset.Court);

            // After the insert, the value list is added to the cached table as a new row by
            // position, so InsertCourtCmd's parameters must match, in order and count, the columns
            // SelectAllCourtsCmd returns.
            co.ExecuteKnownCommand(sql.Key, sqlParams, sqlVals);

            //hack to avoid go back to DB
            dsCourt.Tables[0].Rows.Add(sqlVals.ToArray());
            // AcceptChanges marks the added row as unchanged, so the cache holds no pending
            // changes.
            dsCourt.AcceptChanges();
        }

        /// <summary>
        /// Updates a court
        /// </summary>
        /// <param name="ruleset"></param>
        private static void UpdateCourt(Ruleset ruleset, IWestConnectionObject co)
        {
            var sql = DraftingUpdaterSQLCommands.UpateCourtCmd;
            List<string> sqlParams = WestDataUtils.ParseOutSqlParameters(sql.Value);
            List<object> sqlVals = GetCourtParamValues(sqlParams, ruleset.Court);

            co.ExecuteKnownCommand(sql.Key, sqlParams, sqlVals);
        }

        /// <summary>
        /// Maps court row to Court
        /// </summary>
        /// <param name="courtRow"></param>
        private static Court PopulateCourt(DataRow courtRow)
        {
            // Copies each mapped column into the matching Court property and skips DBNull values.
            // Returns null when no property map is found.
            Dictionary<string, string> propertyDBNameValues = WestDataUtils.GetPropertyDBNameInfo(typeof(Court));
            Court aCourt = null;

            if (propertyDBNameValues != null && propertyDBNameValues.Count > 0)
            {
                aCourt = new Court();
                foreach (KeyValuePair<string, string> kvPair in propertyDBNameValues)
                {
                    if (!DBNull.Value.Equals(courtRow[kvPair.Value]))
                    {
                        aCourt[kvPair.Key] = courtRow[kvPair.Value];
                    }
                }
            }

            return aCourt;
        }

        /// <summary>
        /// Inserts a court to juris table
        /// </summary>
        /// <param name="ruleset"></param>
        private static void InsertJurisCourt(Ruleset ruleset, IWestConnectionObject co)
        {
            //ok, check to see if this juriscourt already exists
            var sql = DraftingUpdaterSQLCommands.SelectJurisCourtCmd;
            List<string> sqlParams = WestDataUtils.ParseOutSqlParameters(sql.Value);
            // The link is inserted only when no row for this jurisdiction and court pair exists,
            // so repeated rulesets for the same court add a single link. ruleset.Jurisdiction.ID
            // must already be set.
            List<object> sqlVals = new List<object>(2) { ruleset.Jurisdiction.ID, ruleset.Court.ID };

            using (DataTable dt = co.GetDataTable(sql.Key, sqlParams, sqlVals))
            {
                if (dt.Rows.Count == 0)
                {
                    //insert it
                    sql = DraftingUpdaterSQLCommands.InsertJurisCourtCmd;
                    sqlParams = WestDataUtils.ParseOutSqlParameters(sql.Value);
                    sqlVals.Clear();
                    sqlVals.Add(Guid.NewGuid());
                    sqlVals.Add(ruleset.Jurisdiction.ID);  //FK
                    sqlVals.Add(ruleset.Court.ID);         //FK

                    co.ExecuteKnownCommand(sql.Key, sqlParams, sqlVals);
                }
            }
        }

        /// <summary>
        /// Inserts doc types and tie in to juris
        /// 
        /// Couriterintuitively, while rules point to many doctypes, doctypes point to 1 rule
        /// </summary>
        /// <param name="ruleset"></param>
        private static void InsertJurisDocType(Ruleset ruleset, IWestConnectionObject co)
        {
            // Every doc type in ruleset.WLDocTypes is inserted without an existence check, each
            // followed by one JurisDocType link to the ruleset's jurisdiction. An empty list
            // writes nothing. On the update path, the old doc types are deleted before this runs.
            var sql = DraftingUpdaterSQLCommands.InsertDocTypeCmd;
            List<string> sqlParams = WestDataUtils.ParseOutSqlParameters(sql.Value);

            //now fix the JurisDocType table
            var sql2 = DraftingUpdaterSQLCommands.InsertJurisDocTypeCmd;
            List<string> sqlParams2 = WestDataUtils.ParseOutSqlParameters(sql2.Value);
            List<object> sqlVals2 = new List<object>();

            foreach (WLDocType wlDocType in ruleset.WLDocTypes)
            {
                // Court.ID was set by PutCourt earlier in the same ruleset pass.
                wlDocType.CourtID = ruleset.Court.ID;

                List<object> sqlValsDoc = GetWLDocTypeParamValues(sqlParams, wlDocType);

                //insert it
                co.ExecuteKnownCommand(sql.Key, sqlParams, sqlValsDoc);

                //insert the Juris connection
                sqlVals2.Clear();
                sqlVals2.Add(Guid.NewGuid());
                sqlVals2.Add(ruleset.Jurisdiction.ID);  //FK
                sqlVals2.Add(wlDocType.ID);             //FK

                co.ExecuteKnownCommand(sql2.Key, sqlParams2, sqlVals2);
            }
        }
        #endregion

        #region Private Utils
        /// <summary>
        /// Maps a Folder table row to Folder
        /// </summary>
        /// <param name="folderRow"></param>
        /// <returns></returns>
        private static Folder PopulateFolder(DataRow folderRow)
        {
            // Same mapping as PopulateCourt, for Folder: mapped columns are copied through the
            // indexer, DBNull is skipped, and null is returned when no map exists.
            Dictionary<string, string> propertyDBNameValues = WestDataUtils.GetPropertyDBNameInfo(typeof(Folder));
            Folder aFolder = null;

            if (propertyDBNameValues != null && propertyDBNameValues.Count > 0)
            {
                aFolder = new Folder();
                foreach (KeyValuePair<string, string> kvPair in propertyDBNameValues)
                {
                    if (!DBNull.Value.Equals(folderRow[kvPair.Value]))
                    {
                        aFolder[kvPair.Key] = folderRow[kvPair.Value];
                    }
                }
            }

            return aFolder;
        }

        /// <summary>
        /// Manages the connection for a general command
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="obj"></param>
        private static void ExecuteDBCmd(KeyValuePair<Guid, string> sql, object obj)
        {
            IWestConnectionObject co = GetConnection();
            List<string> sqlParams = WestDataUtils.ParseOutSqlParameters(sql.Value);

            try
            {
                List<object> sqlVals;

                if (obj is Jurisdiction)
                {
                    sqlVals = GetJurisdictionParamValues(sqlParams, (Jurisdiction)obj);
                }
                else if (obj is Court)
                {
                    sqlVals = GetCourtParamValues(sqlParams, (Court)obj);
                }
                else if (obj is WLDocType)
                {
                    sqlVals = GetWLDocTypeParamValues(sqlParams, (WLDocType)obj);
                }
                else if (obj is Ruleset)
                {
                    sqlVals = GetRulesetParamValues(sqlParams, (Ruleset)obj);
                }
                else
                {
                    throw new Exception("Could not determine item to update.");
                }

                co.ExecuteKnownCommand(sql.Key, sqlParams, sqlVals);
            }
            finally
            {
                if (co != null)
                {
                    co.CloseConnection();
                }
            }
        }

        /// <summary>
        /// Gets all the variables for a jurisdiction for the database operation
        /// </summary>
        /// <param name="paramNames"></param>
        /// <param name="juris"></param>
        /// <returns></returns>
        private static List<object> GetJurisdictionParamValues(List<string> paramNames, Jurisdiction juris)
        {
            // Builds values by position: each parameter name, minus its first character, is used
            // as a property name on the indexer. Example: names [@ID, @JurisdictionName] give
            // [juris["ID"], juris["JurisdictionName"]].
            List<object> rtnList = new List<object>();

            foreach (string s in paramNames)
            {
                var value = juris[s.Substring(1)]; //chop parameter prefix
                rtnList.Add(value);
            }

            return rtnList;
        }

        /// <summary>
        /// Gets all the variables for a court for the database operation
        /// </summary>
        /// <param name="paramNames"></param>
        /// <param name="court"></param>
        /// <returns></returns>
        private static List<object> GetCourtParamValues(List<string> paramNames, Court court)
        {
            // Same positional rule for Court, so the list follows the parameter order of whichever
            // court command parsed the names.
            List<object> rtnList = new List<object>();

            foreach (string s in paramNames)
            {
                var value = court[s.Substring(1)]; //chop parameter prefix
                rtnList.Add(value);
            }

            return rtnList;
        }

        /// <summary>
        /// Gets all the variables for a doctype for the database operation
        /// </summary>
        /// <param name="paramNames"></param>
        /// <param name="docType"></param>
        /// <returns></returns>
        private static List<object> GetWLDocTypeParamValues(List<string> paramNames, WLDocType docType)
        {
            // Same positional rule for WLDocType, which InsertJurisDocType uses after setting
            // CourtID.
            List<object> rtnList = new List<object>();

            foreach (string s in paramNames)
            {
                var value = docType[s.Substring(1)]; //chop parameter prefix
                rtnList.Add(value);
            }

            return rtnList;
        }
        /// <summary>
        /// Gets all the variables for a ruleset for the database operation
        /// </summary>
        /// <param name="paramNames"></param>
        /// <param name="ruleset"></param>
        /// <returns></returns>
        private static List<object> GetRulesetParamValues(List<string> paramNames, Ruleset ruleset)
        {
            // Same positional rule for Ruleset, which supplies the update, insert and delete
            // commands for rules.
            List<object> rtnList = new List<object>();

            foreach (string s in paramNames)
            {
                var value = ruleset[s.Substring(1)]; //chop parameter prefix
                rtnList.Add(value);
            }

            return rtnList;
        }

        /// <summary>
        /// Gets all the variables for a folder for the database operation
        /// </summary>
        /// <param name="paramNames"></param>
        /// <param name="folder"></param>
        /// <returns></returns>
        private static List<object> GetFolderParamValues(List<string> paramNames, Folder folder)
        {
            // Same positional rule for Folder. It is called once per command because the update
            // and insert commands parse their own parameter lists.
            List<object> rtnList = new List<object>();

            foreach (string s in paramNames)
            {
                var value = folder[s.Substring(1)]; //chop parameter prefix
                rtnList.Add(value);
            }

            return rtnList;
        }

        /// <summary>
        /// Gets all the variables for a doc for the database operation
        /// </summary>
        /// <param name="paramNames"></param>
        /// <param name="sampleDoc"></param>
        /// <returns></returns>
        private static List<object> GetDocParamValues(List<string> paramNames, Document sampleDoc)
        {
            // Same positional rule for Document, used for the insert, update and delete document
            // commands.
            List<object> rtnList = new List<object>();

            foreach (string s in paramNames)
            {
                var value = sampleDoc[s.Substring(1)]; //chop parameter prefix
                rtnList.Add(value);
            }

            return rtnList;
        }

        /// <summary>
        /// Executes a SP that returns a data table w/o Params
        /// </summary>
        /// <param name="commandKey"></param>
        private static DataTable GetDataTable(Guid commandKey)
        {
            // The connection is closed in finally before the caller reads the table, so the
            // returned DataTable is an in-memory result that callers dispose themselves.
            IWestConnectionObject co = GetConnection();

            try
            {
                return co.GetDataTable(commandKey);
            }
            finally
            {
                if (co != null)
                {
                    co.CloseConnection();
                }
            }
        }

        /// <summary>
        /// Executes a SP that returns a data table w/ Params
        /// </summary>
        /// <param name="commandKey"></param>
        private static DataTable GetDataTable(Guid commandKey, List<string> sqlParams, List<object> sqlVals)
        {
            IWestConnectionObject co = GetConnection();

            try
            {
                // Same pattern as the parameterless overload, with values paired to sqlParams by
                // position.
                return co.GetDataTable(commandKey, sqlParams, sqlVals);
            }
            finally
            {
                if (co != null)
                {
                    co.CloseConnection();
                }
            }
        }

        /// <summary>
        /// Gets the appropriate connection
        /// </summary>
        /// <returns></returns>
        private static IWestConnectionObject GetConnection()
        {
            // Creates a new factory and connection object on each call from the local database
            // settings. The caller owns the returned object and closes it with CloseConnection.
            WestConnectionFactory connectionFactory = new WestConnectionFactory();
            IWestConnectionObject co = connectionFactory.GetConnectionObject(DUConfig.Instance.LocalDBType, DUConfig.Instance.LocalConnectionString);

            return co;
        }
        #endregion
    }
}
