namespace mivilio.CRM.Data.DAO.Common
{
    using System;
    using System.Data;
    using System.Reflection;
    using mivilio.CRM.Data;
    using mivilio.CRM.Data.DAO.Exceptions;
    using mivilio.CRM.Data.View;
    using mivilio.CRM.Security;
    using log4net;

    /// <summary>
    /// Data Access Object for Opportunity business object.
    /// </summary>
    internal class OpportunityDAO : IOpportunityDAO
    {
        private static readonly ILog _log = LogManager.GetLogger(
                        MethodBase.GetCurrentMethod().DeclaringType);

        #region Table contants

        internal const string Table = "opportunities";

        /// <summary>
        /// Link table between products and opportunities. The same name is used for the DataTable
        /// that Create and Update read and that GetData adds.
        /// </summary>
        internal const string RelatedProductsTable = "MSCRMPRODUCT2OPPORTUNITY";

        internal class Columns
        {
            /// <summary>
            /// Primary key column. Product rows link through uniqueID instead; see SetProducts.
            /// </summary>
            public const string Key = "opportunityID";
            public const string AccountID = "accountID";
            public const string Name = "name";
            public const string CloseDate = "closeDate";
            public const string Amount = "amount";
            public const string Stage = "stage";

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
        /// Creates a new opportunity record.
        /// </summary>
        /// <param name="data">The DataSet which contains the data for the new opportunity.</param>
        /// <returns>A DataSet containing the inserted opportunity.</returns>
        internal static DataSet Create(ICRMUser user, DataSet data)
        {
            // The GUID is made before the transaction starts. The row, the custom properties and
            // the product links all share it.
            string guid = Guid.NewGuid().ToString();
            DataTable dt = data.Tables[0];
            // Only the first row of the first table gets the system columns below.
            DataRow dr = dt.Rows[0];
            string userUniID;
            try
            {
                // Begin transaction
                TransactionManager.BeginThreadTransaction();
                userUniID = user.UniqueID;
                dr[Columns.UniqueID] = guid;
                dr[Columns.OwnerID] = userUniID;
                dr[Columns.CreateDate] = DateTime.Now;
                dr[Columns.CreatedByID] = userUniID;
                // A separate DateTime.Now call from the create stamp, so the two can differ by a
                // few ticks.
                dr[Columns.UpdateDate] = DateTime.Now;
                dr[Columns.UpdatedByID] = userUniID;

                DataObject.Insert(dt, Table, new string[] { Columns.Key });
                DAOManager.GetInstance().CustomProperties.CreateCustomProperties(user, data,
                    "opportunity", Table, Columns.UniqueID, guid);
                // Runs inside the create transaction, so the product rows roll back together with
                // the opportunity. A missing products table leaves the opportunity with no
                // products.
                SetProducts(user, guid, data.Tables[RelatedProductsTable]);

                // Commit transaction
                TransactionManager.CommitThreadTransaction();
            }
            catch (DAOException ex)
            {
                // Rollback transaction
                TransactionManager.RollbackThreadTransaction();

                // A DAOException is rethrown unchanged. Any other exception is wrapped once, in
                // the catch below.
                _log.Error("Error creating Opportunity object!", ex);
                throw;
            }
            catch (Exception ex)
            {
                // Rollback transaction
                TransactionManager.RollbackThreadTransaction();

                _log.Error("Error creating Opportunity object!", ex);
                throw new DAOException(ex);
            }

            // Runs after the commit, in its own transaction. If it throws, the opportunity is
            // already stored.
            return GetData(user, guid);
        }

        /// <summary>
        /// Updates an Opportunity record.
        /// </summary>
        /// <param name="data">The DataSet which contains data for the corresponding opportunity.</param>
        /// <returns>The last update timestamp.</returns>
        /// <exception cref="ObjectOutOfDateException">
        /// Thrown when the target object in CRM application database is more up to date.
        /// </exception>
        private static DateTime Update(ICRMUser user, DataSet data)
        {
            string userUniquiD = user.UniqueID;

            DataTable dt = data.Tables[0];
            DataRow dr = dt.Rows[0];

            // Set on the caller's row before the transaction starts, so it stays changed even when
            // the update fails.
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

                using (DataSet refDs = DAOManager.GetInstance().Database.ExecuteQuery(query, Table))
                {
                    if (refDs.Tables.Count != 1)
                    {
                        throw new Exception(string.Format("Unexpected exception. DataSet contains {0} tables and 1 expected.", refDs.Tables.Count));
                    }

                    using (DataTable refDt = refDs.Tables[0])
                    {
                        if (refDt.Rows.Count != 1)
                        {
                            throw new Exception(
                                string.Format("Unexpected exception. The object {0} to be updated doesn't exist or is persisted multiple times {1}.",
                                              guid, refDt.Rows.Count));
                        }

                        // Optimistic concurrency control

                        DateTime updateTimestampRef = (DateTime)refDt.Rows[0][0];

                        // The stored stamp may be up to 50 ms newer than the caller's copy.
                        // Example: caller holds T; stored T+30 ms passes, stored T+80 ms throws.
                        if (updateTimestamp.AddMilliseconds(50.0) < updateTimestampRef)
                        {
                            throw new ObjectOutOfDateException(new DBObject("Opportunity", dr["uniqueID"].ToString()), updateTimestampRef);
                        }
                    }
                }

                #endregion

                DAOManager.GetInstance().CustomProperties.UpdateCustomProperties(user, data,
                    "opportunity", Table, Columns.UniqueID, guid);

                // Update the record in the database server
                DateTime newUpdateTimestamp = DateTime.Now;
                // Written before DataObject.Update, so the returned stamp equals the stored one.
                // The caller needs it for the next Update to pass the check above.
                dr[Columns.UpdateDate] = newUpdateTimestamp;
                DataObject.Update(dt, Table, new string[] { Columns.Key }, new string[] { Columns.UniqueID });

                // The product links are rewritten in full on every update, inside the same
                // transaction. A null or empty products table removes them all.
                SetProducts(user, guid, data.Tables[RelatedProductsTable]);

                // Commit transaction
                TransactionManager.CommitThreadTransaction();

                return newUpdateTimestamp;
            }
            catch (DAOException ex)
            {
                // Rollback transaction
                TransactionManager.RollbackThreadTransaction();

                _log.Error("Error updating Opportunity object!", ex);
                throw;
            }
            catch (Exception ex)
            {
                // Rollback transaction
                TransactionManager.RollbackThreadTransaction();

                _log.Error("Error updating Opportunity object!", ex);
                throw new DAOException(ex);
            }
        }

        /// <summary>
        /// Deletes the opportunity with the specified ID.
        /// </summary>
        /// <param name="id">The ID of an existing opportunity.</param>
        internal static void Remove(ICRMUser user, string id)
        {
            try
            {
                // Begin transaction
                TransactionManager.BeginThreadTransaction();

                // Soft delete: the row and its product links stay in place. Find skips the row
                // unless includeDeleted is true.
                DataObject.Update(Table, new string[] { Columns.IsDeleted },
                    new object[] { true }, Columns.UniqueID, id);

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
        /// Gets a opportunity data.
        /// </summary>
        /// <param name="id">The id of an existing opportunity.</param>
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
                // opportunityID. A null id throws ArgumentNullException outside the transaction
                // and unwrapped.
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

                // No isDeleted filter is applied, so removed opportunities load too. A missing or
                // duplicated id is wrapped as a DAOException by the catch below.
                if (ds.Tables[Table].Rows.Count != 1)
                {
                    throw new Exception("Invalid Opportunity ID!");
                }

                string uniqueId = (string)ds.Tables[Table].Rows[0][Columns.UniqueID];

                DataTable customPropertiesDt = DAOManager.GetInstance().CustomProperties.ReadCustomProperties(user,
                    "opportunity", uniqueId);

                // The custom properties table is added only when it has rows, so callers must
                // handle its absence.
                if (customPropertiesDt.Rows.Count > 0)
                {
                    ds.Tables.Add(customPropertiesDt);
                }

                // This table is added empty, with only its schema. Product rows are read
                // separately through GetProducts, and the columns here give callers a shape to
                // fill before Create or Update.
                DataTable opportunityProductsDt = ds.Tables.Add(RelatedProductsTable);
                opportunityProductsDt.Columns.Add("productID", typeof(string));
                opportunityProductsDt.Columns.Add("opportunityID", typeof(string));
                opportunityProductsDt.Columns.Add("pricelistID", typeof(string));
                opportunityProductsDt.Columns.Add("quantity", typeof(int));
                opportunityProductsDt.Columns.Add("salesPrice", typeof(double));

                // Commit transaction
                TransactionManager.CommitThreadTransaction();

                return ds;
            }
            catch (DAOException ex)
            {
                // Rollback transaction
                TransactionManager.RollbackThreadTransaction();

                _log.Error("Error getting Opportunity object!", ex);
                throw;
            }
            catch (Exception ex)
            {
                // Rollback transaction
                TransactionManager.RollbackThreadTransaction();

                _log.Error("Error getting Opportunity object!", ex);
                throw new DAOException(ex);
            }
        }

        /// <summary>
        /// Get an opportunity products.
        /// </summary>
        /// <param name="id">The id of an existing opportunity.</param>
        /// <returns></returns>
        private static DataSet GetProducts(ICRMUser user, string id)
        {
            Query query = new Query();
            query.Select.Add(new SelectTable(RelatedProductsTable));

            // Matches the uniqueID that SetProducts writes into opportunityID, so id must be the
            // GUID, not the key. This runs in no transaction of its own.
            query.Where.Add(new Filter("opportunityID", Operator.Equal, id));

            return DAOManager.GetInstance().Database.ExecuteQuery(query, RelatedProductsTable);
        }

        /// <summary>
        /// Sets the opportunity products.
        /// </summary>
        /// <param name="id">The id of an existing opportunity.</param>
        private static void SetProducts(ICRMUser user, string id, DataTable dt)
        {
            // Delete all the product entries
            DataObject.Delete(RelatedProductsTable, "opportunityID", id);

            if (dt != null && dt.Rows.Count > 0)
            {
                // Each incoming row is stamped with this opportunity's GUID, overwriting whatever
                // it held, and the caller's table is changed in place.
                foreach (DataRow r in dt.Rows)
                    r["opportunityID"] = id;
                // An empty key list means no column is treated as the key on insert.
                DataObject.Insert(dt, RelatedProductsTable, new string[0]);
            }
        }
        #endregion

        #region IFindOperations Members

        /// <summary>
        /// Finds opportunities matching the specified criteria.
        /// </summary>
        /// <param name="filter">The filter criteria.</param>
        /// <param name="orderBy">The sort criteria.</param>
        /// <param name="parameters">Optional parameters data.</param>
        /// <param name="loadMode">
        /// Not supported at this level!
        /// Specifies if it should load all data or just metadata.
        /// </param>
        /// <returns>A dataset containing the matching opportunities.</returns>
        DataSet IFindOperations.Find(ICRMUser user, FilterBase filter, OrderBy orderBy, Parameters parameters, LoadMode loadMode)
        {
            Filters filters = new Filters();
            if (filter != null)
            {
                filters.Add(filter);
            }
            // Soft-deleted opportunities are always excluded. A null filter leaves this as the
            // only condition.
            filters.Add(new Filter(Columns.IsDeleted, Operator.Equal, false));

            return FindOperations.Find(user, filters, orderBy, parameters, loadMode,
                Table, new string[] { Columns.UniqueID }, "OpportunitiesGUIDs");
        }

        /// <summary>
        /// Finds opportunities matching the specified criteria.
        /// </summary>
        /// <param name="filter">The filter criteria.</param>
        /// <param name="orderBy">The sort criteria.</param>
        /// <param name="parameters">Optional parameters data.</param>
        /// <param name="loadMode">
        /// Not supported at this level!
        /// Specifies if it should load all data or just metadata.
        /// </param>
        /// <param name="includeDeleted">Indicates if records with the IsDeleted property equal with true should be retrieved.</param>
        /// <returns>A dataset containing the matching opportunities.</returns>
        DataSet IFindOperations.Find(ICRMUser user, FilterBase filter, OrderBy orderBy, Parameters parameters, LoadMode loadMode, bool includeDeleted)
        {
            Filters filters = new Filters();
            if (filter != null)
            {
                filters.Add(filter);
            }
            // Only this overload can return soft-deleted opportunities.
            if (!includeDeleted)
            {
                filters.Add(new Filter(Columns.IsDeleted, Operator.Equal, false));
            }

            return FindOperations.Find(user, filters, orderBy, parameters, loadMode,
                Table, new string[] { Columns.UniqueID }, "OpportunitiesGUIDs");
        }

        /// <summary>
        /// Finds opportunities matching the specified criteria.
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
        /// <returns>A dataset containing the matching opportunities.</returns>
        DataSet IFindOperations.Find(ICRMUser user, FilterBase filter, OrderBy orderBy, Parameters parameters,
          LoadMode loadMode, int startRecord, int maxRecordNr, out int virtualCount)
        {
            Filters filters = new Filters();
            if (filter != null)
            {
                filters.Add(filter);
            }
            // The paged overload also always excludes soft-deleted opportunities.
            filters.Add(new Filter(Columns.IsDeleted, Operator.Equal, false));

            return FindOperations.Find(user, filters, orderBy, parameters, loadMode,
                Table, new string[] { Columns.UniqueID }, "OpportunitiesGUIDs", startRecord, maxRecordNr, out virtualCount);
        }

        #endregion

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

        #region IOpportunityDAO Members

        DataSet IOpportunityDAO.GetProducts(ICRMUser user, string id)
        {
            return GetProducts(user, id);
        }

        #endregion

        #region IActivityOperations Members

        DataSet IActivityOperations.GetCompletedActivities(ICRMUser user, string id)
        {
            // The activity and note lookups receive only the id; user is not passed on.
            return ActivityOperations.GetCompletedActivities(id);
        }

        DataSet IActivityOperations.GetOpenActivities(ICRMUser user, string id)
        {
            return ActivityOperations.GetOpenActivities(id);
        }

        DataSet IActivityOperations.GetNotes(ICRMUser user, string id)
        {
            return ActivityOperations.GetNotes(id);
        }

        #endregion

        #region IAttachmentsSupport Members

        DataSet IAttachmentsSupport.GetAttachments(ICRMUser user, string id)
        {
            // Only the id is passed on here as well; user is not used.
            return AttachmentsSupport.GetAttachments(id);
        }
        #endregion
    }
}
