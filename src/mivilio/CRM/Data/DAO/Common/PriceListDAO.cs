/*
 * Stores price lists and the product links of each list. Create and Update stamp audit fields on
 * row 0 of the first table and write that table. They then replace the list's rows in
 * MSCRMPRICE2PRODUCT with the table of that name from the same DataSet, all inside one thread
 * transaction. Update first rejects stale data by comparing update dates, and Remove refuses while
 * opportunity lines or link rows still reference the list. Callers reach this code through the
 * explicit interface members, which forward to the static methods; on failure each transactional
 * method rolls back and surfaces a DAOException.
 */
using System;
using System.Data;

using mivilio.CRM.Security;

using mivilio.CRM.Data.View;
using mivilio.CRM.Data.DAO.Exceptions;

namespace mivilio.CRM.Data.DAO.Common
{
	/// <summary>
	/// DAO object used to obtain/manipulate PriceList objects. 
	/// </summary>
	public class PriceListDAO : IPriceListDAO, IDataObject, IFindOperations
	{
		/// <summary>
		/// Main table name, also passed as the result table name to ExecuteQuery and used by
		/// GetData to look up the returned rows.
		/// </summary>
		internal const String Table = "MSCRMPRICELISTS";
		/// <summary>
		/// Link table name. Create and Update read the caller's links from a DataSet table with
		/// exactly this name, and GetData adds an empty table under it.
		/// </summary>
		internal const String RelatedProductsTable = "MSCRMPRICE2PRODUCT";

		/// <summary>
		/// Column names of the main table. Key also names the price list column of the link table,
		/// which is how SetProducts, GetProducts and ProductDAO.GetPriceLists use it.
		/// </summary>
		internal class Columns
		{
			public const String Key = "pricelistID";
			public const String IsDefault = "isDefault";
			public const String UniqueID = "uniqueID";
			public const String OwnerID = "ownerID";
			public const String CreateDate = "createDate";
			public const String CreatedByID = "createdByID";
			public const String UpdateDate = "updateDate";
			public const String UpdatedByID = "updatedByID";
		}

		#region CREATE

		/// <summary>
		/// Create a new PriceList object
		/// </summary>
		/// <param name="user"></param>
		/// <param name="data"></param>
		/// <returns></returns>
		private static DataSet Create(ICRMUser user, DataSet data)
		{
			// The new identity is made before the transaction opens; it is written to the row, to
			// every link row and is the id read back by GetData.
			string uniqueID = Guid.NewGuid().ToString();
			DataTable dt = data.Tables[0];
			// Only row 0 receives the audit stamps below, although the whole table is passed to
			// Insert.
			DataRow dr = dt.Rows[0];

			try
			{
				TransactionManager.BeginThreadTransaction();
				string userID = user.UniqueID;
				dr[Columns.UniqueID] = uniqueID;
				dr[Columns.OwnerID] = userID;
				dr[Columns.CreateDate] = DateTime.Now;
				dr[Columns.CreatedByID] = userID;
				dr[Columns.UpdateDate] = DateTime.Now;
				dr[Columns.UpdatedByID] = userID;
				// New lists are never default; only a row with isDefault 1 is returned by
				// GetDefaultPriceListID and shielded from deletion in Remove.
				dr[Columns.IsDefault] = 0;
				DataObject.Insert(dt, Table, Columns.Key);

				//Set Price list's products list
				SetProducts(user, uniqueID, data.Tables[RelatedProductsTable]);

				//// commit work
				TransactionManager.CommitThreadTransaction();
			}
			catch (DAOException)
			{
				// Rollback comes before the rethrow so the thread transaction is not left open; a
				// DAOException passes through unchanged, anything else is wrapped below.
				TransactionManager.RollbackThreadTransaction();
				throw;
			}
			catch (Exception ex)
			{
				TransactionManager.RollbackThreadTransaction();
				throw new DAOException(ex);
			}

			//// return the data of the new object
			return GetData(user, uniqueID);
		}

		#endregion

		//******************************************************************************

		#region UPDATE

		/// <summary>
		/// Update an existing Price List object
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
			// InvalidCastException directly, with no rollback and no DAOException wrapping.
			string uniqueID = (string)dr[Columns.UniqueID];
			// The row's updateDate is the version the caller loaded and is the baseline for the
			// conflict check below.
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
					// Guards against an unexpected result shape; this plain Exception is wrapped
					// as DAOException by the second catch.
					if (ds.Tables.Count != 1)
					{
						throw new Exception(String.Format("Unexpected exception. DataSet contains {0} tables and 1 expected.", ds.Tables.Count));
					}
					using (DataTable dtResult = ds.Tables[0])
					{
						if (dtResult.Rows.Count != 1)
						{
							throw new Exception(String.Format("Unexpected exception. The object {0} to be updated doesn't exist or is persisted multiple times {1}.", uniqueID, dtResult.Rows.Count));
						}
						// With a 50 ms tolerance, a caller holding 10:00:00.000 passes against a
						// stored 10:00:00.040 but gets ObjectOutOfDateException against
						// 10:00:00.060, carrying the stored date.
						DateTime readUpdateDate = (DateTime)dtResult.Rows[0][0];
						/// we might have been off for a miniscule amount, less than 50ms => round it up
						if (currentUpdateDate.AddMilliseconds(50) < readUpdateDate)
							throw new ObjectOutOfDateException(new DBObject("PriceList", dr[Columns.UniqueID].ToString()), readUpdateDate);
					}
				}

				// The returned value must be sent back as updateDate in the caller's next Update,
				// or the check above will fail.
				DateTime newUpdateDate = DateTime.Now;
				dr[Columns.UpdateDate] = newUpdateDate;
				DataObject.Update(dt, Table, new string[] { Columns.Key }, new string[] { Columns.UniqueID });

				//Set Price list's products list
				SetProducts(user, uniqueID, data.Tables[RelatedProductsTable]);

				TransactionManager.CommitThreadTransaction();
				return newUpdateDate;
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

		#endregion

		//******************************************************************************

		#region REMOVE

		/// <summary>
		/// Remove a PriceList object
		/// </summary>
		/// <param name="user"></param>
		/// <param name="id"></param>
		internal static void Remove(ICRMUser user, string id)
		{
			try
			{
				TransactionManager.BeginThreadTransaction();
				// CheckCanDelete throws when references exist; the catch below then rolls back and
				// the delete never runs.
				CheckCanDelete(user, id);
				NonQuery nonQ = new NonQuery();
				nonQ.Delete = Table;
				nonQ.Where.Add(new Filter(Columns.UniqueID, Operator.Equal, id));
				nonQ.Where.Add(new Filter(Columns.IsDefault, Operator.Equal, 0)); // can't delete default price list !!!
				// For the default list the isDefault filter matches no row, so nothing is deleted
				// and Remove still returns normally.
				DAOManager.GetInstance().Database.ExecuteNonQuery(nonQ);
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
		/// Removing a PriceList is constrained, it cannot be removed if it is used by any Product2Opportunity or Order objects
		/// </summary>
		/// <param name="user"></param>
		/// <param name="id"></param>
		private static void CheckCanDelete(ICRMUser user, string id)
		{
			#region DELETE Price relation to opportunities and orders
			// Opportunity lines are checked first; the list's own product links are queried only
			// when none exist, so the exception lists either opportunities or products, never
			// both.
			Query query = new Query();
			query.Select.Add(new SelectColumn("MSCRMPRODUCT2OPPORTUNITY", "opportunityID"));
			query.Where.Add(new Filter("pricelistID", Operator.Equal, id));

			DataSet ds = DAOManager.GetInstance().Database.ExecuteQuery(query, null);
			// A null DataSet, no table or no rows all count as no references.
			if (ds == null || ds.Tables.Count == 0 || ds.Tables[0].Rows.Count == 0)
			{
				query = new Query();
				query.Select.Add(new SelectColumn(RelatedProductsTable, "productID"));
				query.Where.Add(new Filter("pricelistID", Operator.Equal, id));
				DataSet dsProducts = DAOManager.GetInstance().Database.ExecuteQuery(query, null);
				if (dsProducts == null || dsProducts.Tables.Count == 0 || dsProducts.Tables[0].Rows.Count == 0)
				{
					// no exception thrown ->
					// no problems with relations to other tables
					// safe to remove
					return;
				}

				// relation to products table ->
				// cannot remove
				DBObject[] products = new DBObject[dsProducts.Tables[0].Rows.Count];
				// Each link row becomes a Product DBObject, so any list that still has products
				// cannot be removed.
				DataTable dtProducts = dsProducts.Tables[0];
				for (int i = 0; i < dtProducts.Rows.Count; i++)
				{
					products[i] = new DBObject("Product", dtProducts.Rows[i]["productID"].ToString());
				}
				throw new RemoveException(new DBObject("PriceList", id), products);
			}

			// relation to opportunities table ->
			// cannot remove
			DBObject[] opportunities = new DBObject[ds.Tables[0].Rows.Count];
			DataTable dt = ds.Tables[0];
			for (int i = 0; i < dt.Rows.Count; i++)
			{
				opportunities[i] = new DBObject("Opportunity", dt.Rows[i]["opportunityID"].ToString());
			}
			throw new RemoveException(new DBObject("PriceList", id), opportunities);
			#endregion
		}

		#endregion

		//******************************************************************************

		#region GET

		/// <summary>
		/// Get an existing PriceList object
		/// </summary>
		/// <param name="user"></param>
		/// <param name="id"></param>
		/// <returns></returns>
		private static DataSet GetData(ICRMUser user, String id)
		{
			// The id may be either a GUID string, matched against uniqueID, or any other text,
			// matched against the pricelistID key.
			Query q = new Query();
			q.Select.Add(new SelectTable(Table));
			try
			{
				// For example "12" fails to parse and falls back to the key filter; a null id
				// throws ArgumentNullException here, outside both catches.
				Guid uniqueID = new Guid(id);
				q.Where.Add(new Filter(Table, Columns.UniqueID, Operator.Equal, uniqueID));
			}
			catch (FormatException)
			{
				q.Where.Add(new Filter(Table, PriceListDAO.Columns.Key, Operator.Equal, id));
			}
			
			try
			{
				TransactionManager.BeginThreadTransaction();
				DataSet ds = DAOManager.GetInstance().Database.ExecuteQuery(q, Table);
				// Zero or several matches raise a plain Exception, which the catch below wraps as
				// DAOException.
				if (ds.Tables[Table].Rows.Count != 1)
					throw new Exception("Invalid PriceList ID!");

				// The link table is added empty, with pricelistID, productID and price columns;
				// link rows are read separately through GetProducts.
				DataTable dtProducts = ds.Tables.Add(RelatedProductsTable);
				dtProducts.Columns.Add(Columns.Key, typeof(string));
				dtProducts.Columns.Add(ProductDAO.Columns.Key, typeof(string));
				dtProducts.Columns.Add("price", typeof(Double));
				TransactionManager.CommitThreadTransaction();
				return ds;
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

		private static string GetDefaultPriceListID(ICRMUser user)
		{
			Query query = new Query();
			query.Select.Add(new SelectColumn(Table, Columns.UniqueID));
			query.Where.Add(new Filter(Columns.IsDefault, Operator.Equal, 1));

			// Exactly one row flagged isDefault 1 must exist; none or several throws a plain,
			// unwrapped Exception.
			DataSet ds = DAOManager.GetInstance().Database.ExecuteQuery(query, "");
			if (ds.Tables[0].Rows.Count != 1)
				throw new Exception("There are none or to many default pricelists!");
			// The as cast yields null rather than throwing if the column value is not a string.
			return ds.Tables[0].Rows[0]["uniqueID"] as string;
		}
		/// <summary>
		/// Link rows of one price list, matched on the pricelistID column, which SetProducts fills
		/// with the list's uniqueID.
		/// </summary>
		private static DataSet GetProducts(ICRMUser user, String id)
		{
			Query q = new Query();
			q.Select.Add(new SelectTable(RelatedProductsTable));
			q.Where.Add(new Filter(Columns.Key, Operator.Equal, id));
			// The link's productID is joined to products.uniqueID, so link rows store product
			// GUIDs.
			q.Join.Add(new JoinKey(RelatedProductsTable, ProductDAO.Columns.Key, "products", ProductDAO.Columns.UniqueID));
			// Links to soft-deleted products are excluded from the result.
			q.Where.Add(new Filter(ProductDAO.Columns.IsDeleted, Operator.Equal, "0"));
			DataSet ds = DAOManager.GetInstance().Database.ExecuteQuery(q, RelatedProductsTable);
			return ds;
		}

		#endregion

		//******************************************************************************

		#region SET

		private static void SetProducts(ICRMUser user, String id, DataTable dt)
		{
			// Replace semantics: every existing link of the list is deleted first, so a null or
			// empty table leaves the list with no products. It relies on the caller's open thread
			// transaction.
			DataObject.Delete(RelatedProductsTable, Columns.Key, id);
			if ((dt != null) && (dt.Rows.Count > 0))
			{
				foreach (DataRow r in dt.Rows)
					r[Columns.Key] = id;
				DataObject.Insert(dt, RelatedProductsTable);
			}
		}

		#endregion

		//******************************************************************************

		#region IPriceListDAO Members

		string IPriceListDAO.GetDefaultPriceListID(ICRMUser user)
		{
			return GetDefaultPriceListID(user);
		}

		DataSet IPriceListDAO.GetProducts(ICRMUser user, string id)
		{
			return GetProducts(user, id);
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
			// Delegates to the shared search with the main table, uniqueID as the identifying
			// column and PriceListGUIDs as the result name.
			return FindOperations.Find(user, filter, orderBy, parameters, loadMode, Table, new string[] { Columns.UniqueID }, "PriceListGUIDs");
		}

		DataSet IFindOperations.Find(ICRMUser user, FilterBase filter, OrderBy orderBy, Parameters parameters, LoadMode loadMode, bool includeDeleted)
		{
			return FindOperations.Find(user, filter, orderBy, parameters, loadMode, Table, new string[] { Columns.UniqueID }, "PriceListGUIDs");
		}

		DataSet IFindOperations.Find(ICRMUser user, FilterBase filter, OrderBy orderBy, Parameters parameters, LoadMode loadMode, int startRecord, int maxRecordNr, out int virtualCount)
		{
			// Paged variant: startRecord and maxRecordNr pass through unchanged and virtualCount
			// is filled by FindOperations.
			return FindOperations.Find(user, filter, orderBy, parameters, loadMode, Table, new string[] { Columns.UniqueID }, "PriceListGUIDs", startRecord, maxRecordNr, out virtualCount);
		}

		#endregion
	}
}
