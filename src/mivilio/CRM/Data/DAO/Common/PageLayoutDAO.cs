/*
 * Stores page layouts in MSCRMPAGELAYOUTS and the links between layouts and users in
 * MSCRMPAGELAYOUTS2USERS. GetLayoutID picks the layout that applies to a user, business object
 * type and layout type, falling back to the layout flagged as default. Create stamps a new GUID
 * and the audit columns, inserts the row, then reads it back through DoGetData. Update first
 * checks the stored updateDate for concurrent edits, then writes. Create, Update, Remove and
 * GetData run inside a thread transaction that is rolled back on failure, and errors other than
 * DAOException are logged and wrapped in a DAOException.
 */
using System;
using System.Data;
using System.Reflection;

using mivilio.CRM.Data.DAO.Exceptions;
using mivilio.CRM.Data.View;
using mivilio.CRM.Security;

using log4net;

using Query = mivilio.CRM.Data.View.Query;

namespace mivilio.CRM.Data.DAO.Common
{
	/// <summary>
	/// Summary description for PageLayoutDAO.
	/// </summary>
	internal class PageLayoutDAO : IPageLayoutDAO, IDataObject
	{

		#region Internal constants
		/// <summary>
		/// Column names used both to index DataRow fields and to build query filters, so they must
		/// match the database column names exactly.
		/// </summary>
		internal class Columns
		{
			public const string Key = "layoutID";
			public const string UniqueID = "uniqueID";
			public const string BOType = "botype";
			public const string LayoutType = "layouttype";
			public const string IsDefault = "isDefault";
			public const string OwnerID = "ownerID";
			public const string CreateDate = "createDate";
			public const string CreatedByID = "createdByID";
			public const string UpdateDate = "updateDate";
			public const string UpdatedByID = "updatedByID";
		}
		#endregion
		#region Internal constants
		internal const string Table = "MSCRMPAGELAYOUTS";
		/// <summary>
		/// Each link row pairs a userID with a layoutID, and the layoutID holds the layout's
		/// uniqueID, as the join in DoGetLayoutID shows.
		/// </summary>
		private const string RelatedTable = "MSCRMPAGELAYOUTS2USERS";
		#endregion
	
		#region  Private class member Declaration
		private static readonly ILog _log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
		#endregion
	
		#region IPageLayoutDAO Members
		/// <summary>
		/// First looks for a layout assigned to this user and returns its layoutID. If there is
		/// none, it takes any layout for the type and layout type, sorted so that isDefault rows
		/// come first. With no match at all it returns string.Empty. Because of the `as string`
		/// cast, a non-string value is returned as null.
		/// </summary>
		private string DoGetLayoutID(ICRMUser user, Type boType, string layoutType)
		{
			if (user == null)
				throw new ArgumentNullException("user");

			Query q = new Query();

			q.Select.Add(new SelectColumn(RelatedTable, "layoutID"));
			q.Join.Add(new JoinKey(RelatedTable, "layoutID", PageLayoutDAO.Table, "uniqueID"));

			// All three filters must match, so an assignment for the same user but a different
			// layout type is ignored.
			q.Where.Operator = Operator.And;
			q.Where.Add(new Filter("userID", Operator.Equal, user.UniqueID));
			q.Where.Add(new Filter("botype", Operator.Equal, boType.FullName));
			q.Where.Add(new Filter("layouttype", Operator.Equal, layoutType));

			DataSet ds = DAOManager.GetInstance().Database.ExecuteQuery(q, string.Empty);

			if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
				return ds.Tables[0].Rows[0]["layoutID"] as string;
			else
			{
				// Try to get the default
				q = new Query();

				q.Select.Add(new SelectColumn(PageLayoutDAO.Table, "uniqueID"));

				q.Where.Add(new Filter("botype", Operator.Equal, boType.FullName));
				q.Where.Add(new Filter("layouttype", Operator.Equal, layoutType));
				// Sorting descending puts a default layout (isDefault true) ahead of the others.
				// Where no default exists, whichever non-default row the database returns first is
				// used.
				q.OrderBy.Add(new OrderByColumn(Columns.IsDefault, OrderType.DESC));

				ds = DAOManager.GetInstance().Database.ExecuteQuery(q, string.Empty);

				if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
					return ds.Tables[0].Rows[0]["uniqueID"] as string;
				else
					return string.Empty;
			}
		}
		/// <summary>
		/// Finds a page layout by accepting search filters as parameter
		/// </summary>
		/// <param name="user">the user requesting the object</param>
		/// <param name="boType">the type of the business object</param>
		private DataSet DoFind(ICRMUser user, Type boType)
		{
			if (user == null)
				throw new ArgumentNullException("user");

			try
			{
				Query q = new Query();

				q.Select.Add(new SelectColumn(PageLayoutDAO.Table, "uniqueID"));
				q.Where.Add(new Filter("botype", Operator.Equal, boType.FullName));

				// Returns only uniqueID values in a table named PageLayoutsGUIDs, so callers load
				// full records through GetData.
				return DAOManager.GetInstance().Database.ExecuteQuery(q, "PageLayoutsGUIDs");
			}
			catch (Exception e)
			{
				_log.Error("Error finding Page Layout objects!", e);
				throw new DAOException(e);
			}
		}
		/// <summary>
		/// Expects the new layout in the first row of the first table. Only that row receives the
		/// generated GUID and the audit values.
		/// </summary>
		private static DataSet DoCreate(ICRMUser user, DataSet data)
		{
			if (user == null)
				throw new ArgumentNullException("user");

			string uniqueID = Guid.NewGuid().ToString();

			DataTable dt = data.Tables[0];
			DataRow row = dt.Rows[0];

			try
			{
				TransactionManager.BeginThreadTransaction();

				string ownerID = user.UniqueID;

				row[PageLayoutDAO.Columns.UniqueID]		= uniqueID;
				row[PageLayoutDAO.Columns.OwnerID]		= ownerID;
				row[PageLayoutDAO.Columns.CreateDate]	= DateTime.Now;
				row[PageLayoutDAO.Columns.CreatedByID]	= ownerID;
				row[PageLayoutDAO.Columns.UpdateDate]	= DateTime.Now;
				row[PageLayoutDAO.Columns.UpdatedByID]	= ownerID;

				// The Key column is passed to the insert separately from the stamped values.
				DataObject.Insert(dt, Table, Columns.Key);

				TransactionManager.CommitThreadTransaction();
			}
			catch (DAOException e)
			{
				TransactionManager.RollbackThreadTransaction();
				_log.Error("Error creating Page Layout object!", e);
				throw;
			}
			catch (Exception e)
			{
                TransactionManager.RollbackThreadTransaction();
                _log.Error("Error creating Page Layout object!", e);
				throw new DAOException(e);
			}

			// The reread runs in its own thread transaction after the insert has committed, so the
			// caller gets the values as stored.
			return DoGetData(user, uniqueID);
		}

		/// <summary>
		/// Saves the page layout.
		/// </summary>
		/// <param name="data">The page layout to be saved.</param>
		/// <returns>A new <c>DateTime</c> that encapsulates the update date for this object.</returns>
		private static DateTime DoUpdate(ICRMUser user, DataSet data)
		{
			if (user == null)
				throw new ArgumentNullException("user");

			string ownerID = user.UniqueID;

			// Page Layout table.
			DataTable dt = data.Tables[0];
			DataRow row = dt.Rows[0];
			// This assignment happens before the try block, so the caller's row is already changed
			// even if the update later fails.
			row[Columns.UpdatedByID] = ownerID;

			string uniqueID = (string) row[Columns.UniqueID];
			// The caller's copy must still hold the updateDate it was loaded with, because the
			// concurrency check compares against this value.
			DateTime originalUpdateDate = (DateTime) row[Columns.UpdateDate];

			// Query to retrieve last update date before saving.
			Query getUpdateDateQuery = new Query();
			getUpdateDateQuery.Select.Add(new SelectColumn(Table, Columns.UpdateDate));
			getUpdateDateQuery.Where.Add(new Filter(Columns.UniqueID, Operator.Equal, uniqueID));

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

						// The check allows 50 ms of slack. Example: the row was loaded with
						// 10:00:00.000. A stored value of 10:00:00.040 passes, while 10:00:00.080
						// raises ObjectOutOfDateException, which is rethrown as is by the
						// DAOException catch only if it derives from DAOException.
						DateTime databaseProspectUpdateDate = (DateTime) dtDates.Rows[0][0];

						// Check whether or not this DataSet is out of date.
						if (originalUpdateDate.AddMilliseconds(50) < databaseProspectUpdateDate)
							throw new ObjectOutOfDateException(new DBObject("PageLayout", row[Columns.UniqueID].ToString()), databaseProspectUpdateDate);
					}
				}

				// The new timestamp is written into the row and also returned, so the caller can
				// keep its copy current for its next concurrency check.
				DateTime updateDate = DateTime.Now;

				row[Columns.UpdateDate] = updateDate;				

				DataObject.Update(dt, Table, new string[] { Columns.Key }, new string[] { Columns.UniqueID });

				TransactionManager.CommitThreadTransaction();

				return updateDate;
			}
			catch (DAOException e)
			{
				TransactionManager.RollbackThreadTransaction();
				_log.Error("Error updating Page Layout object!", e);
				throw;
			}
			catch (Exception e)
			{
				TransactionManager.RollbackThreadTransaction();
				_log.Error("Error updating Page Layout object!", e);
				throw new DAOException(e);
			}
		}

		/// <summary>
		/// Physically deletes the layout row and then its user links. Because both deletes share
		/// one transaction, a failure in either leaves both tables unchanged.
		/// </summary>
		internal static void DoRemove(ICRMUser user, string id)
		{
			if (user == null)
				throw new ArgumentNullException("user");

			try
			{
				TransactionManager.BeginThreadTransaction();

				DataObject.Delete(Table, Columns.UniqueID, id);

				// Remove relation between layout and users (if any exists)
				NonQuery q = new NonQuery();

				q.Delete = RelatedTable;
				// Link rows are matched by the layout's uniqueID, so an id given as a layoutID key
				// would not remove them.
				q.Where.Add(new Filter("layoutID", Operator.Equal, id));

				DAOManager.GetInstance().Database.ExecuteNonQuery(q);

				TransactionManager.CommitThreadTransaction();
			}
			catch (DAOException e)
			{
				TransactionManager.RollbackThreadTransaction();
				_log.Error("Error removing Page Layout object!", e);
				throw;
			}
			catch (Exception e)
			{
                TransactionManager.RollbackThreadTransaction();
                _log.Error("Error removing Page Layout object!", e);
                throw new DAOException(e);
            }
		}

		private static DataSet DoGetData(ICRMUser user, string id)
		{
			if (user == null)
				throw new ArgumentNullException("user");


			Query q = new Query();

			q.Select.Add(new SelectTable(PageLayoutDAO.Table));

			try
			{
				// An id that parses as a GUID is matched against uniqueID. Any other string, such
				// as "12", throws FormatException and falls back to matching the layoutID key
				// column.
				Guid uniqueID = new Guid(id);
				q.Where.Add(new Filter(PageLayoutDAO.Table, Columns.UniqueID, Operator.Equal, uniqueID));
			}
			catch(FormatException)
			{
				q.Where.Add(new Filter(Table, Columns.Key, Operator.Equal, id));
			}

			try
			{
				TransactionManager.BeginThreadTransaction();
				DataSet data = DAOManager.GetInstance().Database.ExecuteQuery(q, Table);

				// Exactly one row is required. Zero or several matches throw, and the error is
				// wrapped as a DAOException below.
				if (data.Tables[Table].Rows.Count != 1)
					throw new Exception("Invalid PageLayout ID!");

				// The read-only transaction is still committed so that every begin on this thread
				// is paired with a commit or rollback.
				TransactionManager.CommitThreadTransaction();
				return data;
			}
			catch (DAOException e)
			{
				TransactionManager.RollbackThreadTransaction();
				_log.Error("Error getting Page Layout object!", e);
				throw;
			}
			catch (Exception e)
			{
                TransactionManager.RollbackThreadTransaction();
                _log.Error("Error getting Page Layout object!", e);
                throw new DAOException(e);
            }
		}


		/// <summary>
		/// The interface members only forward to the private Do methods, where the null checks and
		/// transaction handling live.
		/// </summary>
		string IPageLayoutDAO.GetLayoutID(ICRMUser user, Type boType, string layoutType)
		{
			return this.DoGetLayoutID(user, boType, layoutType);
		}
		/// <summary>
		/// Finds page layouts based on the filter specified.
		/// </summary>
		/// <param name="user">The user requesting the page layouts.</param>
		/// <param name="boType">the type of the business object</param>
		/// <returns>The dataset retrieved.</returns>
		/// <example>
		/// <code>
		/// DataSet ds = pageLayoutsDAO.Find(user, typeof(Product));
		/// </code>
		/// </example>
		DataSet IPageLayoutDAO.Find(ICRMUser user, Type boType)
		{
			return this.DoFind(user, boType);
		}

		DataSet IDataObject.Create(ICRMUser user, DataSet data)
		{
			return DoCreate(user, data);
		}
		
		DataSet IDataObject.GetData(ICRMUser user, string id)
		{
			return DoGetData(user, id);
		}

		void IDataObject.Remove(ICRMUser user, string id)
		{
			PageLayoutDAO.DoRemove(user, id);
		}

		DateTime IDataObject.Update(ICRMUser user, DataSet data)
		{
			return DoUpdate(user, data);
		}

		#endregion
	}
}
