using System;
using System.Data;
using System.Reflection;
using mivilio.CRM.Licensing.Exceptions;
using mivilio.CRM.Security;
using mivilio.CRM.Data.View;
using mivilio.CRM.Data.DAO.Exceptions;

using log4net;

namespace mivilio.CRM.Data.DAO.Common
{
	/// <summary>
	/// Data access for the accounts table. Interface members delegate to the static methods, which
	/// run in the thread transaction, roll back on any failure and wrap non-DAO exceptions in
	/// DAOException.
	/// </summary>
	internal sealed class AccountDAO : IAccountDAO, IDataObject, IActivityOperations, IAttachmentsSupport, IFindOperations
	{
		#region Logging support
		/// <summary>
		/// The logger is named after this class, found through reflection on the static
		/// initializer.
		/// </summary>
		private static readonly ILog _log = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType); 
		#endregion

		#region Database table describing consts
		internal const string Table = "accounts";

		#region Table Structure
		/*
		 *  Table: accounts
		 *  -----------------------
		 *  accountID       varchar		PK But not used PRIMARY elsewhere!
		 *  uniqueID		varchar     PK
		 *  name			varchar
		 *  telefon			varchar
		 *  webpage			varchar
		 *  industry		varchar
		 *  address			text
		 *  city			varchar
		 *  postcode		varchar
		 *  state			varchar
		 *  country			varchar
		 *  isDeleted		bool
		 *  ownerID         varchar
		 *  createDate      datetime
		 *  createdByID     varchar
		 *  updateDate      datetime
		 *  updatedByID     varchar
		 */
		#endregion Table Structure

		internal class Columns
		{
			/// <summary>
			/// accountID is never written by Create or Update; rows are matched on uniqueID
			/// instead.
			/// </summary>
			public const string Key = "accountID";
			public const string UniqueID = "uniqueID";
			
			public const string Name = "name";
			public const string Phone = "telefon";
			public const string WebPage = "webpage";
			public const string Industry = "industry";
			public const string Address = "address";
			public const string City = "city";
			public const string Postcode = "postcode";
			public const string State = "state";
			public const string Country = "country";

			public const string IsDeleted = "isDeleted";
			public const string OwnerID = "ownerID";
			public const string CreateDate = "createDate";
			public const string CreatedByID = "createdByID";
			public const string UpdateDate = "updateDate";
			public const string UpdatedByID = "updatedByID";
		}
		#endregion Database table describing consts

		#region Relative query methods
		/// <summary>
		/// Returns only the uniqueIDs of non-deleted contacts whose accountID equals id.
		/// </summary>
		private static DataSet GetContacts(ICRMUser user, string id)
		{
			Query query = new Query();
			query.Select.Add(new SelectColumn(ContactDAO.Table, ContactDAO.Columns.UniqueID));
			query.Where.Add(new Filter(ContactDAO.Table, ContactDAO.Columns.AccountID, Operator.Equal, id));
			query.Where.Add(new Filter(ContactDAO.Table, ContactDAO.Columns.IsDeleted, Operator.Equal, false));

			return DAOManager.GetInstance().Database.ExecuteQuery(query, "AccountContactsGUIDs");
		}

		private static DataSet GetOpportunities(ICRMUser user, string id)
		{
			Query query = new Query();
			query.Select.Add(new SelectColumn(OpportunityDAO.Table, OpportunityDAO.Columns.UniqueID));
			query.Where.Add(new Filter(OpportunityDAO.Table, OpportunityDAO.Columns.AccountID, Operator.Equal, id));
			query.Where.Add(new Filter(OpportunityDAO.Table, OpportunityDAO.Columns.IsDeleted, Operator.Equal, false));

			return DAOManager.GetInstance().Database.ExecuteQuery(query, "AccountOpportunitiesGUIDs");
		}
		#endregion Relative query methods

		#region DAO private methods
		/// <summary>
		/// Loads one account by uniqueID or by accountID. Zero or several matching rows end in
		/// DAOException. Custom properties are added as an extra table only when at least one
		/// exists.
		/// </summary>
		internal static DataSet GetData(ICRMUser user, string id)
		{
			#region Form query
			Query query = new Query();
			query.Select.Add(new SelectTable(AccountDAO.Table));

			// A string the Guid constructor accepts is matched against uniqueID. Any other string
			// makes it throw FormatException and is matched against the accountID key column
			// instead.
			try
			{
				// try converting it to a Guid
				Guid uniqueID = new Guid(id);
				query.Where.Add(new Filter(AccountDAO.Table, Columns.UniqueID, Operator.Equal, uniqueID));
			}
			catch(FormatException)
			{
				query.Where.Add(new Filter(AccountDAO.Table, Columns.Key, Operator.Equal, id));
			}
			#endregion Form query

			#region Database operation
			try
			{
				TransactionManager.BeginThreadTransaction();
				DataSet retDs = DAOManager.GetInstance().Database.ExecuteQuery(query, AccountDAO.Table);

				// Check to see if something is to be returned
				if(retDs.Tables[AccountDAO.Table].Rows.Count != 1)
				{
					throw new Exception("Invalid Account ID!");
				}
				// The stored uniqueID is used rather than id, because id may have been an
				// accountID.
				string uniqueID = (string)retDs.Tables[AccountDAO.Table].Rows[0]["uniqueID"];
				DataTable table = DAOManager.GetInstance().CustomProperties.ReadCustomProperties(user, "account", uniqueID);
				if(table.Rows.Count > 0)
				{
					retDs.Tables.Add(table);
				}

				TransactionManager.CommitThreadTransaction();
				return retDs;
			}
			catch(DAOException daoEx)
			{
				// DAOExceptions are rethrown as they are, so they are not wrapped twice.
				TransactionManager.RollbackThreadTransaction();
				_log.Error("Error getting Account object!", daoEx);
				throw;
			}
			catch(Exception ex)
			{
				TransactionManager.RollbackThreadTransaction();
				_log.Error("Error getting Account object!", ex);
				throw new DAOException(ex);
			}
			#endregion Database operation
		}

		/// <summary>
		/// Inserts row 0 of table 0 as a new account and returns it as read back by GetData. Any
		/// other rows are ignored.
		/// </summary>
		internal static DataSet Create(ICRMUser user, DataSet data)
		{
			// form a new uniqueID as a Guid
			string uniqueID = Guid.NewGuid().ToString();

			// Form a DataTable from the DataSet
			DataTable table = data.Tables[0];
			DataRow row = table.Rows[0];

			#region Database operation
			try
			{
				TransactionManager.BeginThreadTransaction();

				#region AccountsLimit check
				// The limit is checked inside the same transaction as the insert.
				if(IsAccountsLimitReached(user))
				{
					throw new LimitReachedException(string.Format("The Accounts limit of {0} was reached!", DAOManager.GetInstance().License.AccountsLimit));
				}
				#endregion AccountsLimit check

				// Upate uniqueID
				string loggedInUserID = user.UniqueID;
				// Identity, owner and audit columns are always overwritten, whatever the caller
				// supplied.
				row[AccountDAO.Columns.UniqueID] = uniqueID;
				row[AccountDAO.Columns.OwnerID] = loggedInUserID;
				row[AccountDAO.Columns.CreateDate] = DateTime.Now;
				row[AccountDAO.Columns.CreatedByID] = loggedInUserID;
				row[AccountDAO.Columns.UpdateDate] = DateTime.Now;
				row[AccountDAO.Columns.UpdatedByID] = loggedInUserID;

				// try inserting in the table
				DataObject.Insert(table, AccountDAO.Table, new string[] { Columns.Key });

				// Runs after the insert, which never writes accountID. Custom properties are keyed
				// by the new uniqueID.
				DAOManager.GetInstance().CustomProperties.CreateCustomProperties(user, data, "account", AccountDAO.Table, Columns.UniqueID, uniqueID);

				TransactionManager.CommitThreadTransaction();
			}
			catch(DuplicateObjectException)
			{
				// The transaction is rolled back first, so the lookup below runs outside it. The
				// existing account is found by name. If that lookup fails or finds nothing, the
				// reported id stays empty.
				TransactionManager.RollbackThreadTransaction();
				_log.Error("Account already exists!");
				string id = string.Empty;
				try
				{
					Query query = new Query();
					query.Select.Add(new SelectTable(AccountDAO.Table));
					query.Where.Add(new Filter(AccountDAO.Table, AccountDAO.Columns.Name, Operator.Equal, row["name"].ToString()));
					DataSet dataSet = DAOManager.GetInstance().Database.ExecuteQuery(query, AccountDAO.Table);
					id = dataSet.Tables[AccountDAO.Table].Rows[0]["uniqueID"].ToString();
				}
				catch
				{
				}
				// The caller gets the uniqueID of the conflicting account rather than the original
				// exception.
				throw new DuplicateObjectException(new DBObject("Account", id));
			}
			catch(DAOException daoEx)
			{
				TransactionManager.RollbackThreadTransaction();
				_log.Error("Error creating Account object!", daoEx);
				throw;
			}
			catch(LimitReachedException)
			{
				// Passed on unwrapped and unlogged, so callers can catch LimitReachedException
				// itself.
				TransactionManager.RollbackThreadTransaction();
				throw;
			}
			catch(Exception ex)
			{
				TransactionManager.RollbackThreadTransaction();
				_log.Error("Error creating Account object!", ex);
				throw new DAOException(ex);
			}
			#endregion Database operation

			// Runs after the commit, in a separate transaction opened by GetData.
			return AccountDAO.GetData(user, uniqueID);
		}

		/// <summary>
		/// Optimistic concurrency check: the caller's updateDate must not be older than the stored
		/// one. Returns the new updateDate, which the caller must send with its next update.
		/// </summary>
		private static DateTime Update(ICRMUser user, DataSet data)
		{
			// Form a DataTable from the DataSet
			DataTable table = data.Tables[0];
			DataRow row = table.Rows[0];

			#region Some very quick validation
			// Get some uniqueID from the DataSetTransaction
			string loggedInUserID = user.UniqueID;
			row[Columns.UpdatedByID] = loggedInUserID;

			// Extract the object uniqueID and updateDate from the DataSet
			string uniqueID = (string)row[AccountDAO.Columns.UniqueID];
			// These casts run outside the try block. A DBNull here raises InvalidCastException
			// directly, not DAOException.
			DateTime updateDate = (DateTime)row[AccountDAO.Columns.UpdateDate];
			#endregion Some very quick validation

			#region Query that returns the updater's updateDate
			Query query = new Query();
			query.Select.Add(new SelectColumn(AccountDAO.Table, AccountDAO.Columns.UpdateDate));
			query.Where.Add(new Filter(AccountDAO.Columns.UniqueID, Operator.Equal, uniqueID));
			#endregion Query that returns the updater's updateDate

			#region Database operation
			try
			{
				TransactionManager.BeginThreadTransaction();

				#region Check for concurrent modifications
				// Get the persisted updateDate
				using(DataSet dataSetSelectUpdateDate = DAOManager.GetInstance().Database.ExecuteQuery(query, AccountDAO.Table))
				{
					if(dataSetSelectUpdateDate.Tables.Count != 1)
					{
						throw new Exception(string.Format("Unexpected exception. DataSet contains {0} tables and 1 expected.", dataSetSelectUpdateDate.Tables.Count));
					}
					using(DataTable validationTable = dataSetSelectUpdateDate.Tables[0])
					{
						if(validationTable.Rows.Count != 1)
						{
							throw new Exception(string.Format("Unexpected exception. The object {0} to be updated doesn't exist or is persisted multiple times {1}.", uniqueID, validationTable.Rows.Count));
						}
	
						// Allows 50 ms of tolerance. With a caller value of 10:00:00.000, a stored
						// 10:00:00.040 passes and a stored 10:00:00.060 is rejected.
						DateTime persistedUpdateDate = (DateTime)validationTable.Rows[0][0];

						// If the updater's updateDate is older than the persisted updateDate throw an ObjectOutOfDateException. DateTime milliseconds cannot be persisted precisely by SQL Server, hence the AddMilliseconds(50).
						if(updateDate.AddMilliseconds(50.0) < persistedUpdateDate)
						{
							throw new ObjectOutOfDateException(new DBObject("Account", row["uniqueID"].ToString()), persistedUpdateDate);
						}
					}
				}
				#endregion Check for concurrent modifications

				// Custom properties are written before the main row. A failure in either rolls
				// back both.
				DAOManager.GetInstance().CustomProperties.UpdateCustomProperties(user, data, "account", AccountDAO.Table, Columns.UniqueID, uniqueID);

				// Update the updateDate
				updateDate = DateTime.Now;
				// Written into the row so DataObject.Update persists it. accountID is skipped, and
				// uniqueID is used only as the WHERE key.
				row[AccountDAO.Columns.UpdateDate] = updateDate;

				// try updating the table
				DataObject.Update(table, AccountDAO.Table, new string[] { Columns.Key }, new string[] { Columns.UniqueID });

				TransactionManager.CommitThreadTransaction();

				#region Return the updated updateDate
				return updateDate;
				#endregion Return the updated updateDate
			}
			catch(DAOException daoEx)
			{
				TransactionManager.RollbackThreadTransaction();
				_log.Error("Error updating Account object!", daoEx);
				throw;
			}
			catch(Exception ex)
			{
				TransactionManager.RollbackThreadTransaction();
				_log.Error("Error updating Account object!", ex);
				throw new DAOException(ex);
			}
			#endregion Database operation
		}

		/// <summary>
		/// Soft delete: only sets isDeleted, matched on uniqueID. If nothing matches, nothing
		/// changes. Related contacts, opportunities and bo2bo links are left as they are.
		/// </summary>
		internal static void Remove(ICRMUser user, string id)
		{
			#region Database operation
			try
			{
				TransactionManager.BeginThreadTransaction();

				// mark the row as deleted
				DataObject.Update(AccountDAO.Table, new string[] { AccountDAO.Columns.IsDeleted }, new object[] { true }, AccountDAO.Columns.UniqueID, id);

				TransactionManager.CommitThreadTransaction();
			}
			catch(DAOException daoEx)
			{
				TransactionManager.RollbackThreadTransaction();
				_log.Error("Error removing Account object!", daoEx);
				throw;
			}
			catch(Exception ex)
			{
				TransactionManager.RollbackThreadTransaction();
				_log.Error("Error removing Account object!", ex);
				throw new DAOException(ex);
			}
			#endregion Database operation
		}
		#endregion DAO private methods

		/// <summary>
		/// Returns the uniqueIDs of non-deleted orders whose accountID equals id.
		/// </summary>
		private static DataSet GetOrders(ICRMUser user, string id)
		{
			Query query = new Query();
			query.Select.Add(new SelectColumn(OrderDAO.Table, OrderDAO.Columns.UniqueID));
			try
			{
				query.Where.Add(new Filter(OrderDAO.Table, OrderDAO.Columns.AccountID, Operator.Equal, id));
				query.Where.Add(new Filter(OrderDAO.Table, OrderDAO.Columns.IsDeleted, Operator.Equal, false));
			}
			catch(FormatException)
			{
				Query subQuery = new Query(SubqueryCondition.Equal);
				subQuery.Select.Add(new SelectColumn(AccountDAO.Table, AccountDAO.Columns.UniqueID));
				subQuery.Where.Add(new Filter(OrderDAO.Columns.AccountID, Operator.Equal, id));
				query.Where.Add(new Filter(OrderDAO.Table, OrderDAO.Columns.AccountID, Operator.Equal, subQuery));
				query.Where.Add(new Filter(OrderDAO.Table, OrderDAO.Columns.IsDeleted, Operator.Equal, false));
			}

			return DAOManager.GetInstance().Database.ExecuteQuery(query, "OrdersGUIDs");
		}

		/// <summary>
		/// A negative limit means unlimited. A limit of 0 is always reached, since any count is
		/// &gt;= 0. The count includes soft-deleted rows; for example, limit 100 with 100 rows,
		/// some deleted, still blocks creation.
		/// </summary>
		internal static bool IsAccountsLimitReached(ICRMUser user)
		{
			// Read the current license
			if(DAOManager.GetInstance().License.AccountsLimit < 0)
			{
				return false;
			}

			Query query = new Query();
			query.Select.Add(new SelectColumn(AggregateFunc.Count, AccountDAO.Table, AccountDAO.Columns.UniqueID, "ACCOUNTS_COUNT"));
			DataSet dataSet = DAOManager.GetInstance().Database.ExecuteQuery(query, "AccountsCount");

			// Assumes the COUNT comes back as an Int32.
			int accountsCount = (int)dataSet.Tables[0].Rows[0][0];

			return accountsCount >= DAOManager.GetInstance().License.AccountsLimit;
		}

		#region IAccountDAO Members

		DataSet IAccountDAO.GetContacts(ICRMUser user, string id)
		{
			return AccountDAO.GetContacts(user, id);
		}

		DataSet IAccountDAO.GetOpportunities(ICRMUser user, string id)
		{
			return AccountDAO.GetOpportunities(user, id);
		}

		DataSet IAccountDAO.CreateOpportunity(ICRMUser user, string accountID, string name, DateTime closeDate, double amount, string stage)
		{
				return DoCreateOpportunity(user, accountID, name, closeDate, amount, stage);
		}

		DataSet IAccountDAO.GetOrders(ICRMUser user, string id)
		{
			return AccountDAO.GetOrders(user, id);
		}

		#endregion IAccountDAO Members

		#region Private static methods
		/// <summary>
		/// Builds a one-row table for OpportunityDAO.Create. The five values fill the first five
		/// columns in order. The remaining columns stay empty here, and OpportunityDAO.Create
		/// receives them that way.
		/// </summary>
		private static DataSet DoCreateOpportunity(ICRMUser user, string accountID, string name, DateTime closeDate, double amount, string stage)
		{
			// Form new table
			DataSet dataSet = new DataSet();
			DataTable contactTable = dataSet.Tables.Add(OpportunityDAO.Table);
			contactTable.Columns.Add(OpportunityDAO.Columns.AccountID, typeof(string));
			contactTable.Columns.Add(OpportunityDAO.Columns.Name, typeof(string));
			contactTable.Columns.Add(OpportunityDAO.Columns.CloseDate, typeof(DateTime));
			// The column is typed string, so the double amount is stored in its string form.
			contactTable.Columns.Add(OpportunityDAO.Columns.Amount, typeof(string));
			contactTable.Columns.Add(OpportunityDAO.Columns.Stage, typeof(string));
			contactTable.Columns.Add(OpportunityDAO.Columns.UniqueID, typeof(string));
			contactTable.Columns.Add(OpportunityDAO.Columns.OwnerID, typeof(string));
			contactTable.Columns.Add(OpportunityDAO.Columns.CreateDate, typeof(System.DateTime));
			contactTable.Columns.Add(OpportunityDAO.Columns.CreatedByID, typeof(string));
			contactTable.Columns.Add(OpportunityDAO.Columns.UpdateDate, typeof(System.DateTime));
			contactTable.Columns.Add(OpportunityDAO.Columns.UpdatedByID, typeof(string));
			contactTable.Rows.Add(new object[] {accountID, name, closeDate, amount, stage});

			return OpportunityDAO.Create(user, dataSet);
		}
		#endregion

		#region IDataObject implementation

		#region Implementation methods
		DataSet IDataObject.Create(ICRMUser user, DataSet data)
		{
			return AccountDAO.Create(user, data);
		}

		DataSet IDataObject.GetData(ICRMUser user, string id)
		{
			return AccountDAO.GetData(user, id);
		}

		void IDataObject.Remove(ICRMUser user, string id)
		{
			AccountDAO.Remove(user, id);
		}

		DateTime IDataObject.Update(ICRMUser user, DataSet data)
		{
			return AccountDAO.Update(user, data);
		}
		#endregion Implementation methods

		#endregion IDataObject implementation

		#region IFindOperations implementation

		/// <summary>
		/// Queries for objects in the database based on the indicated Filter
		/// </summary>
		/// <param name="user">The user that requests the operation</param>
		/// <param name="filter">The Filter object used for querying the database</param>
		/// <param name="orderBy">Object used for defining the query's sorting order</param>
		/// <param name="parameters"></param>
		/// <param name="loadMode">Defines what type of data (main table columns, extension tables' columns or both) to be returned in the DataSet</param>
		/// <returns>A DataSet with the results of the query</returns>
		/// <exception cref="FindException">Thrown when the error occurs while querying the database</exception>
		DataSet IFindOperations.Find(ICRMUser user, FilterBase filter, OrderBy orderBy, Parameters parameters, LoadMode loadMode)
		{
			// isDeleted = false is always ANDed in. A null filter returns every non-deleted
			// account.
			Filters andedDeletedFilter = new Filters();
			if(filter != null)
			{
				andedDeletedFilter.Add(filter);
			}
			andedDeletedFilter.Add(new Filter(Columns.IsDeleted, Operator.Equal, false));

			return FindOperations.Find(user, andedDeletedFilter, orderBy, parameters, loadMode, Table, new string[]{Columns.UniqueID}, "AccountsGUIDs");
		}

		/// <summary>
		/// Queries for objects in the database based on the indicated Filter
		/// </summary>
		/// <param name="user">The user that requests the operation</param>
		/// <param name="filter">The Filter object used for querying the database</param>
		/// <param name="orderBy">Object used for defining the query's sorting order</param>
		/// <param name="parameters"></param>
		/// <param name="loadMode">Defines what type of data (main table columns, extension tables' columns or both) to be returned in the DataSet</param>
		/// <param name="includeDeleted"></param>
		/// <returns>A DataSet with the results of the query</returns>
		/// <exception cref="FindException">Thrown when the error occurs while querying the database</exception>
		DataSet IFindOperations.Find(ICRMUser user, FilterBase filter, OrderBy orderBy, Parameters parameters, LoadMode loadMode, bool includeDeleted)
		{
			Filters andedDeletedFilter = new Filters();
			if(filter != null)
			{
				andedDeletedFilter.Add(filter);
			}
			// Only this overload can return soft-deleted accounts.
			if(includeDeleted == false)
			{
				andedDeletedFilter.Add(new Filter(Columns.IsDeleted, Operator.Equal, false));
			}

			return FindOperations.Find(user, andedDeletedFilter, orderBy, parameters, loadMode, Table, new string[]{Columns.UniqueID}, "AccountsGUIDs");
		}

		/// <summary>
		/// Queries for objects in the database based on the indicated Filter
		/// </summary>
		/// <param name="user">The user that requests the operation</param>
		/// <param name="filter">The Filter object used for querying the database</param>
		/// <param name="orderBy">Object used for defining the query's sorting order</param>
		/// <param name="parameters"></param>
		/// <param name="loadMode">Defines what type of data (main table columns, extension tables' columns or both) to be returned in the DataSet</param>
		/// <param name="startRecord">Integer representing the starting record to be returned</param>
		/// <param name="maxRecordNr">Integer representing the maximum number of records to be returned</param>
		/// <param name="virtualCount">Output parameter that returns the total number of records</param>
		/// <returns>A DataSet with the results of the query</returns>
		/// <exception cref="FindException">Thrown when the error occurs while querying the database</exception>
		DataSet IFindOperations.Find(ICRMUser user, FilterBase filter, OrderBy orderBy, Parameters parameters, LoadMode loadMode, int startRecord, int maxRecordNr, out int virtualCount)
		{
			Filters andedDeletedFilter = new Filters();
			if(filter != null)
			{
				andedDeletedFilter.Add(filter);
			}
			andedDeletedFilter.Add(new Filter(Columns.IsDeleted, Operator.Equal, false));

			// Paged variant. virtualCount comes back from FindOperations.Find.
			return FindOperations.Find(user, andedDeletedFilter, orderBy, parameters, loadMode, Table, new string[]{Columns.UniqueID}, "AccountsGUIDs", startRecord, maxRecordNr, out virtualCount);
		}
		#endregion IFindOperations implementation

        #region IActivityOperations Members

        /// <summary>
        /// The activity and attachment lookups ignore user and go by id alone.
        /// </summary>
        DataSet IActivityOperations.GetCompletedActivities(ICRMUser user, string id)
        {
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
        #endregion IActivityOperations Members

        #region IAttachmentsSupport Members

        System.Data.DataSet IAttachmentsSupport.GetAttachments(mivilio.CRM.Security.ICRMUser user, string id)
        {
            return AttachmentsSupport.GetAttachments(id);
        }

        #endregion
    }
}
