using System;
using System.Data;
using System.Reflection;

using mivilio.CRM.Data.DAO.Exceptions;
using mivilio.CRM.Data.View;
using mivilio.CRM.Security;

using log4net;

namespace mivilio.CRM.Data.DAO.Common
{
	/// <summary>
	/// Object related with Order.
	/// </summary>
	internal class OrderDAO : IOrderDAO, IDataObject, IActivityOperations, IAttachmentsSupport, IFindOperations
	{
		#region Internal constants
		/// <summary>
		/// Column names as stored in MSCRMORDERS. Create and Update use the same names as string
		/// literals, so a rename must change both.
		/// </summary>
		internal class Columns
		{
			public const string Key = "orderID";
			public const string UniqueID = "uniqueID";
			public const string Name = "name";
			public const string AccountID = "accountID";
			public const string ContactID = "contactID";
			public const string OpportunityID = "opportunityID";
			public const string DeliveryDate = "deliveryDate";
			public const string FulfilledDate = "fulfilledDate";
			public const string Description = "description";
			public const string IsDeleted = "isDeleted";			
			public const string OwnerID = "ownerID";
			public const string CreateDate = "createDate";
			public const string CreatedByID = "createdByID";
			public const string UpdateDate = "updateDate";
			public const string UpdatedByID = "updatedByID";
		}
		#endregion

		#region Internal constants
		internal const string RelatedProductsTable = "MSCRMPRODUCT2ORDER";
		internal const string Table = "MSCRMORDERS";
		#endregion

		#region  Private class member Declaration
		private static readonly ILog _log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
		#endregion

		#region IOrderDAO Members
		/// <summary>
		/// Stamps identity, owner and audit fields on the first row of the first table, inserts it,
		/// then writes custom properties and related products in the same thread transaction. The
		/// Guid is made before the transaction, so it is known to the rollback paths and to the
		/// final re-read.
		/// </summary>
		internal static DataSet Create(ICRMUser user, DataSet data)
		{
			string uniqueID = Guid.NewGuid().ToString();

			DataTable dt = data.Tables[0];
			DataRow row = dt.Rows[0];

			try
			{
				TransactionManager.BeginThreadTransaction();

				string ownerID = user.UniqueID;

				row["uniqueID"]		= uniqueID;
				row["ownerID"]		= ownerID;
				row["createDate"]	= DateTime.Now;
				row["createdByID"]	= ownerID;
				row["updateDate"]	= DateTime.Now;
				row["updatedByID"]	= ownerID;

				DataObject.Insert(dt, Table, "orderID");

				// Create custom properties.
				DAOManager.GetInstance().CustomProperties.CreateCustomProperties(user, data, "order", Table, "uniqueID", uniqueID);

				// Related product rows are linked by the order's uniqueID string, not by the
				// orderID key. If the DataSet has no MSCRMPRODUCT2ORDER table, the indexer returns
				// null and this loop throws, rolling back the insert.
				foreach (DataRow r in data.Tables[RelatedProductsTable].Rows)
					r["orderID"] = uniqueID;

				// Insert related products.
				SetProducts(user, uniqueID, data.Tables[RelatedProductsTable]);
				
				TransactionManager.CommitThreadTransaction();
			}
			catch (DAOException e)
			{
				TransactionManager.RollbackThreadTransaction();
				_log.Error("Error creating Order object!", e);
				throw;
			}
			catch (Exception e)
			{
				TransactionManager.RollbackThreadTransaction();
				_log.Error("Error creating Order object!", e);
				throw new DAOException(e);
			}

			// Re-read after the commit so the caller gets stored values and the custom property
			// and product tables in the GetData shape.
			return GetData(user, uniqueID);
		}

		/// <summary>
		/// Saves the order.
		/// </summary>
		/// <param name="data">The order to be saved.</param>
		/// <returns>A new <c>DateTime</c> that encapsulates the update date for this object.</returns>
		private static DateTime Update(ICRMUser user, DataSet data)
		{
			string ownerID = user.UniqueID;

			// Order table.
			DataTable dt = data.Tables[0];
			DataRow row = dt.Rows[0];
			row["updatedByID"] = ownerID;

			string uniqueID = (string) row["uniqueID"];
			// This is the caller's own updateDate, read before the row is overwritten below. It is
			// what the staleness check compares against the stored value.
			DateTime originalUpdateDate = (DateTime) row["updateDate"];

			// Query to retrieve last update date before saving.
			Query getUpdateDateQuery = new Query();
			getUpdateDateQuery.Select.Add(new SelectColumn(Table, "updateDate"));
			getUpdateDateQuery.Where.Add(new Filter("uniqueID", Operator.Equal, uniqueID));

			try
			{
				TransactionManager.BeginThreadTransaction();

				using (DataSet ds = DAOManager.GetInstance().Database.ExecuteQuery(getUpdateDateQuery, Table))
				{
					if (ds.Tables.Count != 1)
						throw new Exception(String.Format("Unexpected exception. DataSet contains {0} tables and 1 expected.", ds.Tables.Count));

					using (DataTable dtDates = ds.Tables[0])
					{
						if (dtDates.Rows.Count != 1)
							throw new Exception(String.Format("Unexpected exception. The object {0} to be updated doesn't exist or is persisted multiple times {1}.", uniqueID, dtDates.Rows.Count));

						DateTime databaseProspectUpdateDate = (DateTime) dtDates.Rows[0][0];

						// Check whether or not this DataSet is out of date.
						if (originalUpdateDate.AddMilliseconds(50) < databaseProspectUpdateDate)
							throw new ObjectOutOfDateException(new DBObject("Order", row["uniqueID"].ToString()), databaseProspectUpdateDate);
					}
				}

				// Update custom properties.
				DAOManager.GetInstance().CustomProperties.UpdateCustomProperties(user, data, "order", Table, "uniqueID", uniqueID);

				DateTime updateDate = DateTime.Now;

				row["updateDate"] = updateDate;

				// Order table.
				DataObject.Update(dt, Table, new string[] {"orderID"}, new string[] {"uniqueID"}); 

				// Order related products.
				SetProducts(user, uniqueID, data.Tables[RelatedProductsTable]);

				TransactionManager.CommitThreadTransaction();

				// The caller must keep this value in its row, or its next Update will fail the
				// staleness check.
				return updateDate;
			}
			catch (DAOException e)
			{
				TransactionManager.RollbackThreadTransaction();
				_log.Error("Error updating Order object!", e);
				throw;
			}
			catch (Exception e)
			{
				TransactionManager.RollbackThreadTransaction();
				_log.Error("Error updating Order object!", e);
				throw new DAOException(e);
			}
		}

		/// <summary>
		/// Removes the order
		/// </summary>
		/// <param name="id">The order id to remove.</param>
		internal static void Remove(ICRMUser user, string id)
		{
			try
			{
				TransactionManager.BeginThreadTransaction();

				// Order table.
				DataObject.Update(Table, new string[] {"isDeleted"}, new object[] {true}, "uniqueID", id);

				TransactionManager.CommitThreadTransaction();
			}
			catch (DAOException)
			{
				TransactionManager.RollbackThreadTransaction();
				throw;
			}
			catch (Exception e)
			{
				TransactionManager.RollbackThreadTransaction();
				throw new DAOException(e);
			}
		}

		private static DataSet GetData(ICRMUser user, string id)
		{
			Query q = new Query();

			q.Select.Add(new SelectTable(Table));

			try
			{
				// An id that parses as a Guid is matched on uniqueID; anything else, e.g. "42",
				// falls back to the orderID key.
				Guid uniqueID = new Guid(id);
				q.Where.Add(new Filter(Table, "uniqueID", Operator.Equal, uniqueID));
			}
			catch(FormatException)
			{
				q.Where.Add(new Filter(Table, "orderID", Operator.Equal, id));
			}

			try
			{
				TransactionManager.BeginThreadTransaction();
				DataSet data = DAOManager.GetInstance().Database.ExecuteQuery(q, Table);

				// Zero or several matches both end as a DAOException. This query does not filter
				// on isDeleted, so a removed order can still be loaded.
				if (data.Tables[Table].Rows.Count != 1)
					throw new Exception("Invalid Order ID!");

				string orderUniqueID = (string) data.Tables[Table].Rows[0]["uniqueID"];

				DataTable customPropertyData = DAOManager.GetInstance().CustomProperties.ReadCustomProperties(user, "order", orderUniqueID);

				// The custom property table is attached only when it has rows. Callers must not
				// expect it to be present.
				if (customPropertyData.Rows.Count > 0)
					data.Tables.Add(customPropertyData);

				#region Products
				// Adds an empty table with only the product schema; products are read through
				// GetProducts. Passing the DataSet back to Create or Update keeps this table
				// present.
				DataTable products = data.Tables.Add(RelatedProductsTable);

				products.Columns.Add("productID", typeof(string));
				products.Columns.Add("orderID", typeof(string));
				products.Columns.Add("pricelistID", typeof(string));
				products.Columns.Add("quantity", typeof(Int32));
				products.Columns.Add("salesPrice", typeof(Double));
				#endregion

				TransactionManager.CommitThreadTransaction();
				return data;
			}
			catch (DAOException e)
			{
				TransactionManager.RollbackThreadTransaction();
				_log.Error("Error getting Order object!", e);
				throw;
			}
			catch (Exception e)
			{
				TransactionManager.RollbackThreadTransaction();
				_log.Error("Error getting Order object!", e);
				throw new DAOException(e);
			}
		}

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

		/// <summary>
		/// Finds order based on the filter specified.
		/// </summary>
		/// <param name="user">The owner of this order.</param>
		/// <param name="filter">The filter used to find order.</param>
		/// <param name="orderBy">The order by predicate.</param>
		/// <param name="parameters">DataParameters</param>
		/// <returns>The dataset retrieved.</returns>
		DataSet IFindOperations.Find(ICRMUser user, FilterBase filter, OrderBy orderBy, Parameters parameters, LoadMode loadMode)
		{
			Filters f = new Filters();

			if (filter != null)
				f.Add(filter);

			f.Add(new Filter(Columns.IsDeleted, Operator.Equal, false));

			return FindOperations.Find(user, f, orderBy, parameters, loadMode, Table, new string[] {"uniqueID"}, "OrdersGUIDs");
		}
		/// <summary>
		/// Finds order based on the filter specified.
		/// </summary>
		/// <param name="user">The owner of this order.</param>
		/// <param name="filter">The filter used to find order.</param>
		/// <param name="orderBy">The order by predicate.</param>
		/// <param name="parameters">DataParameters</param>
		/// <param name="includeDeleted">Indicates whether deleted data should be included in result or not.</param>
		/// <returns>The dataset retrieved.</returns>
		DataSet IFindOperations.Find(ICRMUser user, FilterBase filter, OrderBy orderBy, Parameters parameters, LoadMode loadMode, bool includeDeleted)
		{
			Filters f = new Filters();

			if (filter != null)
				f.Add(filter);

			if (includeDeleted == false)
				f.Add(new Filter(Columns.IsDeleted, Operator.Equal, false));

			return FindOperations.Find(user, f, orderBy, parameters, loadMode, Table, new string[] {"uniqueID"}, "OrdersGUIDs");
		}
		/// <summary>
		/// Finds order based on the filter specified.
		/// </summary>
		/// <param name="user">The owner of this order.</param>
		/// <param name="filter">The filter used to find order.</param>
		/// <param name="orderBy">The order by predicate.</param>
		/// <param name="parameters">DataParameters</param>
		/// <param name="startRecord">Record number from which retrieve the result</param>
		/// <param name="maxRecordNr">Maximum number of record to return</param>
		/// <param name="virtualCount">The number of records retrieved by query</param>
		/// <returns>The dataset retrieved.</returns>
		DataSet IFindOperations.Find(ICRMUser user, FilterBase filter, OrderBy orderBy, Parameters parameters, LoadMode loadMode, int startRecord, int maxRecordNr, out int virtualCount)
		{
			Filters f = new Filters();

			if (filter != null)
				f.Add(filter);

			// The paged overload always excludes deleted orders; only the includeDeleted overload
			// can return them.
			f.Add(new Filter(Columns.IsDeleted, Operator.Equal, false));

			return FindOperations.Find(user, f, orderBy, parameters, loadMode, Table, new string[] {"uniqueID"}, "OrdersGUIDs", startRecord, maxRecordNr, out virtualCount);
		}

		/// <summary>
		/// Gets completed activities.
		/// </summary>
		/// <param name="user">The user requesting completed activities.</param>
		/// <param name="id">The related order id.</param>
		/// <returns><c>DataSet</c> containing completed activities.</returns>
		DataSet IActivityOperations.GetCompletedActivities(ICRMUser user, string id)
		{
			return ActivityOperations.GetCompletedActivities(id);
		}

		/// <summary>
		/// Gets opens activities.
		/// </summary>
		/// <param name="user">The user requesting open activities.</param>
		/// <param name="id">The related order id.</param>
		/// <returns><c>DataSet</c> containing open.activities.</returns>
		DataSet IActivityOperations.GetOpenActivities(ICRMUser user, string id)
		{
			return ActivityOperations.GetOpenActivities(id);
		}

		/// <summary>
		/// Gets notes.
		/// </summary>
		/// <param name="user">The user requesting notes.</param>
		/// <param name="id">The related order id.</param>
		/// <returns><c>DataSet</c> containing notes.</returns>
		DataSet IActivityOperations.GetNotes(ICRMUser user, string id)
		{
			return ActivityOperations.GetNotes(id);
		}

		DataSet IAttachmentsSupport.GetAttachments(ICRMUser user, string id)
		{
			return AttachmentsSupport.GetAttachments(id);
		}

        DataSet IOrderDAO.GetProducts(ICRMUser user, string id)
        {
            return GetProducts(user, id);
        }

        private static DataSet GetProducts(ICRMUser user, string id)
        {
            Query orderProductsQuery = new Query();
            orderProductsQuery.Select.Add(new SelectTable(RelatedProductsTable));
            orderProductsQuery.Where.Add(new Filter("orderID", Operator.Equal, id));
            orderProductsQuery.Join.Add(new JoinKey(RelatedProductsTable, "productID", "products", "uniqueID", JoinType.LeftOuter));
            orderProductsQuery.Where.Add(new Filter("isDeleted", Operator.Equal, "0"));
            return DAOManager.GetInstance().Database.ExecuteQuery(orderProductsQuery, RelatedProductsTable);
        }

		private static void SetProducts(ICRMUser user, string id, DataTable dt)
		{
			// Replaces the whole product set: delete all rows for the order, then insert the given
			// ones. Callers run this inside their thread transaction, so a failed insert also
			// restores the deleted rows.
			DataObject.Delete(RelatedProductsTable, "orderID", id);
			
			if (dt != null && dt.Rows.Count > 0)
				DataObject.Insert(dt, RelatedProductsTable);
		}

        #endregion
    }
}
