namespace mivilio.CRM.Data.DAO.Common
{
    using System.Reflection;
    using System;
    using System.Data;
    using mivilio.CRM.Data;
    using mivilio.CRM.Data.DAO.Exceptions;
    using mivilio.CRM.Data.View;
    using mivilio.CRM.Security;
    using log4net;

    /// <summary>
    /// Data Access Object for Note business object.
    /// </summary>
    public class NoteDAO : INoteDAO
    {
        private static readonly ILog _log = LogManager.GetLogger(
                        MethodBase.GetCurrentMethod().DeclaringType);

        #region Table contants

        /// <summary>
        /// Name of the notes table. It is also the name of the main DataTable that GetData returns.
        /// </summary>
        internal const string Table = "notes";

        /// <summary>
        /// Name of the DataTable that carries relation rows. Create and Update read it from the
        /// caller's DataSet, and GetData fills it in the DataSet it returns.
        /// </summary>
        internal const string RelatedToTable = "RelatedTo";

        internal class Columns
        {
            /// <summary>
            /// Primary key column. Insert and Update pass it as the key, while GUID lookups go
            /// through uniqueID instead.
            /// </summary>
            public const string Key = "noteID";

            #region DBSystemColumns

            /// <summary>
            /// These names go straight into rows and filters, so each one must match its column in
            /// the table.
            /// </summary>
            public const string UniqueID = "uniqueID"; 

            public const string IsDeleted = "isDeleted"; 

            public const string OwnerID = "ownerID"; 

            public const string CreateDate = "createDate"; 

            public const string CreatedByID = "createdByID"; 

            public const string UpdateDate = "updateDate"; 

            public const string UpdatedByID = "updatedByID"; 

            #endregion
        }

        #endregion

        #region Methods

        /// <summary>
        /// Creates a new note record.
        /// </summary>
        /// <param name="data">The DataSet which contains the data for the new note.</param>
        /// <returns>A DataSet containing the inserted note.</returns>
        private static DataSet Create(ICRMUser user, DataSet data)
        {
            // The GUID is made before the transaction starts. The row, the custom properties and
            // the relations all use it, and the note is reloaded by it afterwards.
            string guid = Guid.NewGuid().ToString();
            // Only the first row of the first table gets the system columns below.
            DataTable dt = data.Tables[0];
            DataRow dr = dt.Rows[0];
            string userUniID;
            try
            {
                // Begin transaction
                TransactionManager.BeginThreadTransaction();
                userUniID = user.UniqueID;
                dr[Columns.UniqueID] = guid;
                dr[Columns.OwnerID] = userUniID;
                // Create and update stamps come from two separate DateTime.Now calls, so they can
                // differ by a few ticks.
                dr[Columns.CreateDate] = DateTime.Now;
                dr[Columns.CreatedByID] = userUniID;
                dr[Columns.UpdateDate] = DateTime.Now;
                dr[Columns.UpdatedByID] = userUniID;

                // The main row is inserted first, then custom properties and relations keyed by
                // the same GUID. All three run in one transaction, so a failure in any of them
                // rolls back the others.
                DataObject.Insert(dt, Table, new string[] { Columns.Key });
                DAOManager.GetInstance().CustomProperties.CreateCustomProperties(user, data, "note", Table, Columns.UniqueID, guid);
                DataObject.InsertRelatedTo(data.Tables[RelatedToTable], guid, "mivilio.CRM.Data.Note");

                // Commit transaction
                TransactionManager.CommitThreadTransaction();
            }
            catch (DAOException ex)
            {
                // Rollback transaction
                TransactionManager.RollbackThreadTransaction();

                // A DAOException is rethrown unchanged so callers still see its type. Any other
                // exception is wrapped once, in the catch below.
                _log.Error("Error creating Note object!", ex);
                throw;
            }
            catch (Exception ex)
            {
                // Rollback transaction
                TransactionManager.RollbackThreadTransaction();

                _log.Error("Error creating Note object!", ex);
                throw new DAOException(ex);
            }

            // Runs after the commit, in its own transaction, so the result shows the stored row
            // rather than the caller's copy. If this fails, the note still exists.
            return GetData(user, guid);
        }

        /// <summary>
        /// Updates an Note record.
        /// </summary>
        /// <param name="data">The DataSet which contains data for the corresponding note.</param>
        /// <returns>The last update timestamp.</returns>
        /// <exception cref="ObjectOutOfDateException">
        /// Thrown when the target object in CRM application database is more up to date.
        /// </exception>
        private static DateTime Update(ICRMUser user, DataSet data)
        {
            string userUniquiD = user.UniqueID;

            DataTable dt = data.Tables[0];
            DataRow dr = dt.Rows[0];

            // Set on the caller's row before the transaction starts, so the row keeps this value
            // even when the update fails.
            dr[Columns.UpdatedByID] = userUniquiD;

            string guid = (string)dr[Columns.UniqueID];
            // A DBNull here throws InvalidCastException before the try, so it reaches the caller
            // unwrapped.
            DateTime updateTimestamp = (DateTime)dr[Columns.UpdateDate];

            Query query = new Query();
            query.Select.Add(new SelectColumn(Table, Columns.UpdateDate));
            query.Where.Add(new Filter(Columns.UniqueID, Operator.Equal, guid));

            try
            {
                // Begin transaction
                TransactionManager.BeginThreadTransaction();

                #region Precondition validation

                // The stored timestamp is read inside the same transaction that writes the new
                // one.
                using (DataSet refDs = DAOManager.GetInstance().Database.ExecuteQuery(query, Table))
                {
                    if (refDs.Tables.Count != 1)
                    {
                        throw new Exception(string.Format("Unexpected exception. DataSet contains {0} tables and 1 expected.", refDs.Tables.Count));
                    }

                    using (DataTable refDt = refDs.Tables[0])
                    {
                        // Zero rows or several rows both end the update, and the catch below wraps
                        // the error as a DAOException.
                        if (refDt.Rows.Count != 1)
                        {
                            throw new Exception(
                                string.Format("Unexpected exception. The object {0} to be updated doesn't exist or is persisted multiple times {1}.",
                                              guid, refDt.Rows.Count));
                        }

                        // Optimistic concurrency control

                        DateTime updateTimestampRef = (DateTime)refDt.Rows[0][0];

                        // The stored stamp may be up to 50 ms newer than the caller's copy.
                        // Example: caller holds T; stored T+40 ms passes, stored T+60 ms throws
                        // ObjectOutOfDateException.
                        if (updateTimestamp.AddMilliseconds(50.0) < updateTimestampRef)
                        {
                            throw new ObjectOutOfDateException(new DBObject("Note", dr["uniqueID"].ToString()), updateTimestampRef);
                        }
                    }
                }

                #endregion

                // Custom properties, the main row and the relations are all written in one
                // transaction, in that order.
                DAOManager.GetInstance().CustomProperties.UpdateCustomProperties(user, data,
                    "note", Table, Columns.UniqueID, guid);

                // Update the record in the database server
                DateTime newUpdateTimestamp = DateTime.Now;
                // Written into the row before DataObject.Update, so the stored stamp and the
                // returned stamp are the same value. Callers must keep it for their next Update,
                // or the check above will fail.
                dr[Columns.UpdateDate] = newUpdateTimestamp;
                DataObject.Update(dt, Table, new string[] { Columns.Key }, new string[] { Columns.UniqueID });

                // Delete relations and create new relations
                string uniqueId = (string)dr[Columns.UniqueID];
                // Relations are replaced, not merged: whatever the RelatedTo table holds becomes
                // the full set of relations.
                DataObject.DeleteRelations(uniqueId);
                DataObject.InsertRelatedTo(data.Tables[RelatedToTable], uniqueId, "mivilio.CRM.Data.Note");

                // Commit transaction
                TransactionManager.CommitThreadTransaction();

                return newUpdateTimestamp;
            }
            catch (DAOException ex)
            {
                // Rollback transaction
                TransactionManager.RollbackThreadTransaction();

                _log.Error("Error updating Note object!", ex);
                throw;
            }
            catch (Exception ex)
            {
                // Rollback transaction
                TransactionManager.RollbackThreadTransaction();

                _log.Error("Error updating Note object!", ex);
                throw new DAOException(ex);
            }
        }

        /// <summary>
        /// Deletes the note with the specified ID.
        /// </summary>
        /// <param name="id">The ID of an existing note.</param>
        internal static void Remove(ICRMUser user, string id)
        {
            try
            {
                // Begin transaction
                TransactionManager.BeginThreadTransaction();

                // Soft delete: the row stays in the table. The Find methods skip it unless
                // includeDeleted is true, and GetData still returns it.
                DataObject.Update(Table, new string[] { "isDeleted" }, new object[] { true }, "uniqueID", id);

                // Commit transaction
                TransactionManager.CommitThreadTransaction();
            }
            catch (DAOException)
            {
                // Rollback transaction
                TransactionManager.RollbackThreadTransaction();
                throw;
            }
            catch (Exception ex)
            {
                // Rollback transaction
                TransactionManager.RollbackThreadTransaction();
                throw new DAOException(ex);
            }
        }

        /// <summary>
        /// Gets a note data.
        /// </summary>
        /// <param name="id">The id of an existing note.</param>
        /// <returns></returns>
        private static DataSet GetData(ICRMUser user, string id)
        {
            Query query = new Query();
            query.Select.Add(new SelectTable(Table));
            // Look up by alternate key (useful when using data view)
            // Look up by the primary key
            try
            {
                // A parseable GUID is matched against uniqueID, and any other string against
                // noteID. Example: "42" fails to parse and is looked up as a noteID. A null id
                // throws ArgumentNullException here, outside the transaction and unwrapped.
                Guid guid = new Guid(id);
                query.Where.Add(new Filter(Table, Columns.UniqueID, Operator.Equal, guid));
            }
            catch (FormatException)
            {
                query.Where.Add(new Filter(Table, Columns.Key, Operator.Equal, id));
            }

            try
            {
                // Begin transaction
                TransactionManager.BeginThreadTransaction();

                DataSet ds = DAOManager.GetInstance().Database.ExecuteQuery(query, Table);

                // No isDeleted filter is applied, so removed notes load too. A missing or
                // duplicated id throws, and the catch below wraps it as a DAOException.
                if (ds.Tables[Table].Rows.Count != 1)
                {
                    throw new Exception("Invalid Note ID!");
                }

                // Relations and custom properties are keyed by uniqueID, even when the caller
                // passed a noteID.
                string uniqueId = (string)ds.Tables[Table].Rows[0][Columns.UniqueID];

                query = new Query();
                // Columns are renamed to boGUID and boType in the RelatedTo table.
                query.Select.Add(
                    new SelectColumn("bo2bo", "masterBOGUID", "boGUID"));
                query.Select.Add(
                    new SelectColumn("bo2bo", "masterBOType", "boType"));
                query.Where.Add(
                    new Filter("slaveBOGUID", Operator.Equal, uniqueId));

                DAOManager.GetInstance().Database.ExecuteQuery(query, RelatedToTable, ds);

                DataTable customPropertiesDt = DAOManager.GetInstance().CustomProperties.ReadCustomProperties(user,
                    "note", uniqueId);

                // The custom properties table is added only when it has rows, so callers must
                // handle its absence.
                if (customPropertiesDt.Rows.Count > 0)
                {
                    ds.Tables.Add(customPropertiesDt);
                }

                // Commit transaction
                TransactionManager.CommitThreadTransaction();

                return ds;
            }
            catch (DAOException ex)
            {
                // Rollback transaction
                TransactionManager.RollbackThreadTransaction();

                _log.Error("Error getting Note object!", ex);
                throw;
            }
            catch (Exception ex)
            {
                // Rollback transaction
                TransactionManager.RollbackThreadTransaction();

                _log.Error("Error getting Note object!", ex);
                throw new DAOException(ex);
            }
        }

        #region IDataObject Members

        DataSet IDataObject.Create(ICRMUser user, DataSet data)
        {
            return Create(user, data);
        }

        DataSet IDataObject.GetData(ICRMUser user, string id)
        {
            return GetData(user, id);
        }

        void IDataObject.Remove(ICRMUser user, string id)
        {
            Remove(user, id);
        }

        DateTime IDataObject.Update(ICRMUser user, DataSet data)
        {
            return Update(user, data);
        }

        #endregion

        #region IFindOperations Members

        /// <summary>
        /// Finds notes matching the specified criteria.
        /// </summary>
        /// <param name="filter">The filter criteria.</param>
        /// <param name="orderBy">The sort criteria.</param>
        /// <param name="parameters">Optional parameters data.</param>
        /// <param name="loadMode">
        /// Not supported at this level!
        /// Specifies if it should load all data or just metadata.
        /// </param>
        /// <returns>A dataset containing the matching notes.</returns>
        DataSet IFindOperations.Find(ICRMUser user, FilterBase filter, OrderBy orderBy, Parameters parameters,
            LoadMode loadMode)
        {
            Filters filters = new Filters();
            if (filter != null)
            {
                filters.Add(filter);
            }
            // Soft-deleted notes are always excluded. A null filter leaves this as the only
            // condition.
            filters.Add(new Filter(Columns.IsDeleted, Operator.Equal, false));

            return FindOperations.Find(user, filters, orderBy, parameters, loadMode,
                Table, new string[] { Columns.UniqueID }, "NotesGUIDs");
        }

        /// <summary>
        /// Finds notes matching the specified criteria.
        /// </summary>
        /// <param name="filter">The filter criteria.</param>
        /// <param name="orderBy">The sort criteria.</param>
        /// <param name="parameters">Optional parameters data.</param>
        /// <param name="loadMode">
        /// Not supported at this level!
        /// Specifies if it should load all data or just metadata.
        /// </param>
        /// <param name="includeDeleted">Indicates if records with the IsDeleted property equal with true should be retrieved.</param>
        /// <returns>A dataset containing the matching notes.</returns>
        DataSet IFindOperations.Find(ICRMUser user, FilterBase filter, OrderBy orderBy, Parameters parameters,
            LoadMode loadMode, bool includeDeleted)
        {
            Filters filters = new Filters();
            if (filter != null)
            {
                filters.Add(filter);
            }
            // Only this overload can return soft-deleted notes.
            if (!includeDeleted)
            {
                filters.Add(new Filter(Columns.IsDeleted, Operator.Equal, false));
            }

            return FindOperations.Find(user, filters, orderBy, parameters, loadMode,
                Table, new string[] { Columns.UniqueID }, "NotesGUIDs");
        }

        /// <summary>
        /// Finds notes matching the specified criteria.
        /// </summary>
        /// <param name="filter">The filter criteria.</param>
        /// <param name="orderBy">The sort criteria.</param>
        /// <param name="parameters">Optional parameters data.</param>
        /// <param name="loadMode">
        /// Not supported at this level!
        /// Specifies if it should load all data or just metadata.
        /// </param>
        /// <param name="startRecord">The record to start retrieving.</param>
        /// <param name="maxRecordNr">The maximum record count to be retrieved.</param>
        /// <returns>A dataset containing the matching notes.</returns>
        DataSet IFindOperations.Find(ICRMUser user, FilterBase filter, OrderBy orderBy, Parameters parameters,
          LoadMode loadMode, int startRecord, int maxRecordNr, out int virtualCount)
        {
            Filters filters = new Filters();
            if (filter != null)
            {
                filters.Add(filter);
            }
            // The paged overload also always excludes soft-deleted notes.
            filters.Add(new Filter(Columns.IsDeleted, Operator.Equal, false));

            return FindOperations.Find(user, filters, orderBy, parameters, loadMode,
                Table, new string[] { Columns.UniqueID }, "NotesGUIDs", startRecord, maxRecordNr, out virtualCount);
        }
        #endregion

        #endregion
    }
}
