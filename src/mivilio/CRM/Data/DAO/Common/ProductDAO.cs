/*
 * Stores product rows. Create and Update stamp audit fields on row 0 of the first table and write
 * it, together with the product's custom properties, inside one thread transaction. Update first
 * rejects stale data by comparing update dates. Remove is a soft delete: it sets isDeleted only
 * after CheckCanDelete finds no opportunity or order line referencing the product, and the Find
 * overloads hide such rows unless includeDeleted is true. GetData returns the product row plus a
 * custom properties table when any exist, and GetPriceLists reads price list ids from the link
 * table that PriceListDAO maintains. Failures roll back the thread transaction and surface as
 * DAOException; Create, Update and GetData also log them.
 */
using System;
using System.Data;

using mivilio.CRM.Security;

using mivilio.CRM.Data.View;
using mivilio.CRM.Data.DAO.Exceptions;

namespace mivilio.CRM.Data.DAO.Common
{
	/// <summary>
	/// DAO object used to obtain/manipulate Products objects. Has no direct corresponding mapping in CRM.
	/// </summary>
	internal class ProductDAO : IProductDAO, IDataObject, IAttachmentsSupport, IFindOperations
	{
		/// <summary>
		/// Main table name, also passed as the result table name to ExecuteQuery and used by
		/// GetData to find the returned rows.
		/// </summary>
		internal const String Table = "Products";
        /// <summary>
        /// Name given to the result table of GetPriceLists.
        /// </summary>
        internal const String RelatedPriceListsTable = "PriceListGUIDs";
  
		/// <summary>
		/// Column names of the main table; PriceListDAO uses Key, UniqueID and IsDeleted to join
		/// and filter its link rows.
		/// </summary>
		internal class Columns
		{
			public const String Key = "productID";
			public const String UniqueID = "uniqueID";
			public const String IsDeleted = "isDeleted";
			public const String OwnerID = "ownerID";
			public const String CreateDate = "createDate";
			public const String CreatedByID = "createdByID";
			public const String UpdateDate = "updateDate";
			public const String UpdatedByID = "updatedByID";
		}

        /// <summary>
        /// Logger for this class; only Create, Update and GetData write to it, and Remove does not.
        /// </summary>
        private static readonly log4net.ILog _log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

		#region CREATE

		/// <summary>
		/// Create a new Products object
		/// </summary>
		/// <param name="user"></param>
		/// <param name="data"></param>
		/// <returns></returns>
        private static DataSet Create(ICRMUser user, DataSet data)
        {
            // The new identity is made before the transaction and is used for the row, the custom
            // properties and the final GetData.
            string uniqueID = Guid.NewGuid().ToString();
            DataTable dt = data.Tables[0];
            DataRow dr = dt.Rows[0];

            try
            {
                TransactionManager.BeginThreadTransaction();
                string userID = user.UniqueID;
                dr[Columns.UniqueID] = uniqueID;
                dr[Columns.CreateDate] = DateTime.Now;
                dr[Columns.CreatedByID] = userID;
                dr[Columns.UpdateDate] = DateTime.Now;
                dr[Columns.UpdatedByID] = userID;
                // Only row 0 receives the audit stamps above, although the whole table is
                // inserted.
                DataObject.Insert(dt, Table, Columns.Key);

                // Custom properties are stored under the entity name product and keyed by
                // uniqueID. Because this runs in the same transaction, a failure here also rolls
                // back the insert.
                DAOManager.GetInstance().CustomProperties.CreateCustomProperties(user, data, "product", Table, Columns.UniqueID, uniqueID);

                TransactionManager.CommitThreadTransaction();
            }
            catch (DAOException daoEx)
            {
                TransactionManager.RollbackThreadTransaction();
				// The error is logged before it is rethrown unchanged, so a DAOException is
				// neither wrapped twice nor lost.
				_log.Error("Error creating Product object!", daoEx);
                throw;
            }
            catch (Exception ex)
            {
                TransactionManager.RollbackThreadTransaction();
				_log.Error("Error creating Product object!", ex);
                throw new DAOException(ex);
            }

            //// return the data of the new object
            return GetData(user, uniqueID);
        }

        #endregion

        //******************************************************************************

        #region UPDATE

        /// <summary>
        /// Update an existing Products object
        /// </summary>
        /// <param name="user"></param>
        /// <param name="data"></param>
        /// <returns>the new update date</returns>
        private static DateTime Update(ICRMUser user, DataSet data)
        {
            string userID = user.UniqueID;
            DataTable dt = data.Tables[0];
            DataRow dr = dt.Rows[0];
            dr[Columns.UpdatedByID] = userID;
            // These casts run before the try, so a DBNull uniqueID or updateDate throws
            // InvalidCastException directly, with no rollback, logging or wrapping.
            string uniqueID = (string)dr[Columns.UniqueID];
            // The row's updateDate is the version the caller loaded and the baseline for the
            // conflict check.
            DateTime currentUpdateDate = (DateTime)dr[Columns.UpdateDate];

            //do this outside the transaction to reduce the window for the update conflict
            Query query = new Query();
            query.Select.Add(new SelectColumn(Table, Columns.UpdateDate));
            query.Where.Add(new Filter(Columns.UniqueID, Operator.Equal, uniqueID));

            try
            {
                TransactionManager.BeginThreadTransaction();
                /**
                 * Checking the update date using a different select just before
                 * the update is completed reduces the failing window to a
                 * few milliseconds (avg ~7ms), but the flag (update status)
                 * can still change after this check => update fails ->
                 * user gets erroneous information about the update status
                 */
                using (DataSet ds = DAOManager.GetInstance().Database.ExecuteQuery(query, Table))
                {
                    if (ds.Tables.Count != 1)
                    {
                        // This plain Exception is caught below, logged and wrapped as
                        // DAOException.
                        throw new Exception(String.Format("Unexpected exception. DataSet contains {0} tables and 1 expected.", ds.Tables.Count));
                    }
                    using (DataTable dtResult = ds.Tables[0])
                    {
                        if (dtResult.Rows.Count != 1)
                        {
                            throw new Exception(String.Format("Unexpected exception. The object {0} to be updated doesn't exist or is persisted multiple times {1}.", uniqueID, dtResult.Rows.Count));
                        }
                        // With a 50 ms tolerance, a caller holding 10:00:00.000 passes against a
                        // stored 10:00:00.030 but gets ObjectOutOfDateException against
                        // 10:00:00.080.
                        DateTime readUpdateDate = (DateTime)dtResult.Rows[0][0];
                        /// we might have been off for a miniscule amount, less than 50ms => round it up
                        if (currentUpdateDate.AddMilliseconds(50) < readUpdateDate)
                            throw new ObjectOutOfDateException(new DBObject("Product", dr[Columns.UniqueID].ToString()), readUpdateDate);
                    }
                }

                // Custom properties are updated only after the date check passes and before the
                // row is written; a failure in either rolls back both.
                DAOManager.GetInstance().CustomProperties.UpdateCustomProperties(user, data, "product", Table, Columns.UniqueID, uniqueID);

                // The returned value must be sent back as updateDate in the caller's next Update,
                // or its check will fail.
                DateTime newUpdateDate = DateTime.Now;
                dr[Columns.UpdateDate] = newUpdateDate;
                DataObject.Update(dt, Table, new string[] { Columns.Key }, new string[] { Columns.UniqueID });
                TransactionManager.CommitThreadTransaction();
                return newUpdateDate;
            }
            catch (DAOException daoEx)
            {
                TransactionManager.RollbackThreadTransaction();
				_log.Error("Error updating Product object!", daoEx);
                throw;
            }
            catch (Exception ex)
            {
                TransactionManager.RollbackThreadTransaction();
				_log.Error("Error updating Product object!", ex);
                throw new DAOException(ex);
            }
        }

        #endregion

        //******************************************************************************

        #region REMOVE

        /// <summary>
        /// Remove a Products object
        /// </summary>
        /// <param name="user"></param>
        /// <param name="id"></param>
        internal static void Remove(ICRMUser user, string id)
        {
            try
            {
                TransactionManager.BeginThreadTransaction();
                CheckCanDelete(user, id);
                // Soft delete: the row stays in the table with isDeleted true, so GetData still
                // loads it by id, while the default Find overloads filter it out.
                DataObject.Update(Table, new String[] { Columns.IsDeleted }, new object[] { true }, Columns.UniqueID, id);
                TransactionManager.CommitThreadTransaction();
            }
            catch (DAOException)
            {
                TransactionManager.RollbackThreadTransaction();
                throw;
            }
            catch (Exception ex)
            {
                TransactionManager.RollbackThreadTransaction();
                throw new DAOException(ex);
            }
        }
        /// <summary>
        /// Removing a Product is constrained, it cannot be removed if it is used by any Product2Opportunity or Order objects
        /// </summary>
        /// <param name="user"></param>
        /// <param name="id"></param>
        private static void CheckCanDelete(ICRMUser user, string id)
        {
            #region DELETE Product relation to opportunities and orders
            Query query = new Query();
            query.Select.Add(new SelectColumn("MSCRMPRODUCT2OPPORTUNITY", "opportunityID"));
            query.Where.Add(new Filter("productID", Operator.Equal, id));

            // Both flags start true and are cleared only when the query returns no rows; a null
            // DataSet or no table also counts as no references.
            bool hasRelationToOpportunities = true;
            bool hasRelationToOrders = true;
            DataSet ds = DAOManager.GetInstance().Database.ExecuteQuery(query, null);
            if (ds == null || ds.Tables.Count == 0 || ds.Tables[0].Rows.Count == 0)
            {
                hasRelationToOpportunities = false;
            }
            if (hasRelationToOpportunities)
            {
                // relation to opportunities table ->
                // cannot remove
                DBObject[] opportunities = new DBObject[ds.Tables[0].Rows.Count];
                DataTable dtOpportunities = ds.Tables[0];
                for (int i = 0; i < dtOpportunities.Rows.Count; i++)
                {
                    opportunities[i] = new DBObject("Opportunity", dtOpportunities.Rows[i]["opportunityID"].ToString());
                }
                throw new RemoveException(new DBObject("Product", id), opportunities);
            }

            // Order lines are queried only when no opportunity line references the product.
            query = new Query();
            query.Select.Add(new SelectColumn("MSCRMPRODUCT2ORDER", "orderID"));
            query.Where.Add(new Filter("productID", Operator.Equal, id));
            ds = DAOManager.GetInstance().Database.ExecuteQuery(query, null);
            if (ds == null || ds.Tables.Count == 0 || ds.Tables[0].Rows.Count == 0)
            {
                hasRelationToOrders = false;
            }
            if (hasRelationToOrders)
            {
                // Each order line becomes an Order DBObject in the RemoveException.
                DBObject[] orders = new DBObject[ds.Tables[0].Rows.Count];
                DataTable dtOrders = ds.Tables[0];
                for (int i = 0; i < dtOrders.Rows.Count; i++)
                {
                    orders[i] = new DBObject("Order", dtOrders.Rows[i]["orderID"].ToString());
                }
                throw new RemoveException(new DBObject("Product", id), orders);
            }
            #endregion
        }

        #endregion

        //******************************************************************************

        #region GET

        /// <summary>
        /// Get an existing Products object
        /// </summary>
        /// <param name="user"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        private static DataSet GetData(ICRMUser user, String id)
        {
            // The id may be a GUID string, matched against uniqueID, or any other text, matched
            // against the productID key; a null id throws ArgumentNullException outside both
            // catches.
            Query q = new Query();
            q.Select.Add(new SelectTable(Table));
            try
            {
                Guid uniqueID = new Guid(id);
                q.Where.Add(new Filter(Table, Columns.UniqueID, Operator.Equal, uniqueID));
            }
            catch (FormatException)
            {
                q.Where.Add(new Filter(Table, Columns.Key, Operator.Equal, id));
            }

            try
            {
                TransactionManager.BeginThreadTransaction();

                DataSet ds = DAOManager.GetInstance().Database.ExecuteQuery(q, Table);
                // Zero or several matches raise a plain Exception, which the catch below logs and
                // wraps.
                if (ds.Tables[Table].Rows.Count != 1)
                    throw new Exception("Invalid Product ID!");

                // The GUID is taken from the loaded row, so custom properties are found even when
                // the caller passed the numeric key.
                string uniqueID = (string)ds.Tables[Table].Rows[0][Columns.UniqueID];
                DataTable dtProperties = DAOManager.GetInstance().CustomProperties.ReadCustomProperties(user, "product", uniqueID);

                // The properties table is added only when it has rows, so callers must not assume
                // a second table exists.
                if (dtProperties.Rows.Count > 0)
                    ds.Tables.Add(dtProperties);

                TransactionManager.CommitThreadTransaction();
                return ds;
            }
            catch (DAOException daoEx)
            {
                TransactionManager.RollbackThreadTransaction();
				_log.Error("Error getting Product object!", daoEx);
                throw;
            }
            catch (Exception ex)
            {
                TransactionManager.RollbackThreadTransaction();
				_log.Error("Error getting Product object!", ex);
                throw new DAOException(ex);
            }

        }

        /// <summary>
        /// Returns the ids of the price lists that link to this product, read straight from
        /// MSCRMPRICE2PRODUCT without consulting the price list table.
        /// </summary>
        private static DataSet GetPriceLists(ICRMUser user, String id)
        {
            // Query DB
            Query query = new Query();
            query.Select.Add(new SelectColumn("MSCRMPRICE2PRODUCT", PriceListDAO.Columns.Key)); // pricelistID
            // Link rows store the product GUID in productID, as the join in
            // PriceListDAO.GetProducts shows, so id should be the product's uniqueID.
            query.Where.Add(new Filter(Columns.Key, Operator.Equal, id));
            DataSet ds = DAOManager.GetInstance().Database.ExecuteQuery(query, RelatedPriceListsTable);

            return ds;
        }

        #endregion

        //******************************************************************************

        #region IProductDAO Members

        DataSet IProductDAO.GetPriceLists(ICRMUser user, string id)
        {
            return GetPriceLists(user, id);
        }

        #endregion

        //******************************************************************************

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

		//******************************************************************************

		#region IFindOperations Members

		DataSet IFindOperations.Find(ICRMUser user, FilterBase filter, OrderBy orderBy, Parameters parameters, LoadMode loadMode)
		{
			Filters filters = new Filters();
			if (filter != null) filters.Add(filter);
			// Soft-deleted products are always excluded here; a caller filter, when given, is
			// combined with this condition in one Filters collection.
			filters.Add(new Filter(Columns.IsDeleted, Operator.Equal, false));

			return FindOperations.Find(user, filters, orderBy, parameters, loadMode, Table, new string[] { Columns.UniqueID }, "ProductsGUIDs");
		}

		DataSet IFindOperations.Find(ICRMUser user, FilterBase filter, OrderBy orderBy, Parameters parameters, LoadMode loadMode, bool includeDeleted)
		{
			Filters filters = new Filters();
			if (filter != null) filters.Add(filter);
			// Deleted products appear only when includeDeleted is true; with a null filter and
			// includeDeleted true, no filter is added.
			if(!includeDeleted) filters.Add(new Filter(Columns.IsDeleted, Operator.Equal, false));

			return FindOperations.Find(user, filters, orderBy, parameters, loadMode, Table, new string[] { Columns.UniqueID }, "ProductsGUIDs");
		}

		DataSet IFindOperations.Find(ICRMUser user, FilterBase filter, OrderBy orderBy, Parameters parameters, LoadMode loadMode, int startRecord, int maxRecordNr, out int virtualCount)
		{
			Filters filters = new Filters();
			if (filter != null) filters.Add(filter);
			// Paged variant: the isDeleted filter is always applied, startRecord and maxRecordNr
			// pass through, and FindOperations fills virtualCount.
			filters.Add(new Filter(Columns.IsDeleted, Operator.Equal, false));

			return FindOperations.Find(user, filters, orderBy, parameters, loadMode, Table, new string[] { Columns.UniqueID }, "ProductsGUIDs", startRecord, maxRecordNr, out virtualCount);
		}

		#endregion

		//******************************************************************************

		#region IAttachmentsSupport Members

		DataSet IAttachmentsSupport.GetAttachments(ICRMUser user, string id)
		{
			// Attachments are fetched by id alone; the user argument is not forwarded.
			return AttachmentsSupport.GetAttachments(id);
		}

		#endregion
	}
}
