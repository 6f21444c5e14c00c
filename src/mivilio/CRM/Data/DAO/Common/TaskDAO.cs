/*
 * Persists tasks in the tasks table together with their custom properties and their RelatedTo
 * links, with one thread transaction per operation. Create and Update write the task row and its
 * custom properties, then rebuild the links from the incoming RelatedTo table. GetData puts the
 * same three parts together into one DataSet. Remove only sets isDeleted, and the Find overloads
 * hide flagged rows unless includeDeleted is true. On failure the transaction is rolled back, the
 * error is logged and the caller receives a DAOException.
 */
using System;
using System.Data;
using System.Reflection;

using log4net;

using mivilio.CRM.Security;
using mivilio.CRM.Data.DAO.Exceptions;

using mivilio.CRM.Data.View;

namespace mivilio.CRM.Data.DAO.Common
{
	internal class TaskDAO : ITaskDAO
	{
		#region Private Constants
		
		private static readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
			
		internal const string Table = "tasks";
		/// <summary>
		/// Name of the DataSet table that carries links to other business objects. Create and
		/// Update read it from the incoming DataSet, and GetData fills it in the result.
		/// </summary>
		internal const string RelatedToTable = "RelatedTo";
		internal class Columns
		{
			public const string Key = "taskID";
			public const string UniqueID = "uniqueID";
			public const string IsCompleted = "isCompleted";
			public const string DateDue = "dateDue";
			public const string IsDeleted = "isDeleted";
				
			public const string OwnerID = "ownerID";
			public const string CreateDate = "createDate";
			public const string CreatedByID = "createdByID";
			public const string UpdateDate = "updateDate";
			public const string UpdatedByID = "updatedByID";
		}
		internal class IsCompleted
		{
			public const bool True = true;
			public const bool False = false;
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// The user must not be null. Its UniqueID becomes creator and updater, and also owner when
		/// the incoming owner is null or empty; an owner that is already set is kept. Only the
		/// first row of the first table gets the new GUID and audit values. The row, custom
		/// properties and links are written under one transaction, and the task is then read back
		/// through GetData.
		/// </summary>
		private static DataSet Create(ICRMUser user, DataSet data)
		{
			string guid = Guid.NewGuid().ToString();
			DataTable table = data.Tables[0];
			DataRow customer = table.Rows[0];

			try
			{
				TransactionManager.BeginThreadTransaction();

				string userID = user.UniqueID;

				customer[Columns.UniqueID] = guid;
				// IsNull is checked before the cast, because casting DBNull to string would throw.
				if (customer.IsNull(Columns.OwnerID) || (string)customer[Columns.OwnerID] == string.Empty)
					customer[Columns.OwnerID] = userID;

				customer[Columns.CreateDate] = DateTime.Now;
				customer[Columns.CreatedByID] = userID;
				customer[Columns.UpdateDate] = DateTime.Now;
				customer[Columns.UpdatedByID] = userID;

				DataObject.Insert(table, Table, Columns.Key);
				DAOManager.GetInstance().CustomProperties.CreateCustomProperties(user, data, "task", Table, Columns.UniqueID, guid);
				// The links are tied to the new GUID under the type name mivilio.CRM.Data.Task.
				DataObject.InsertRelatedTo(data.Tables[RelatedToTable], guid, "mivilio.CRM.Data.Task");

				TransactionManager.CommitThreadTransaction();
			}
			catch (DAOException ex)
			{
				TransactionManager.RollbackThreadTransaction();
                _log.Error("Error creating Task object!", ex);
				throw;
			}
			catch (Exception ex)
			{
				TransactionManager.RollbackThreadTransaction();
				_log.Error("Error creating Task object!", ex);
				throw new DAOException(ex);
			}
			return GetData(user, guid);
		}

		/// <summary>
		/// Uses the same optimistic check as ReportDAO.Update. The user must not be null, because
		/// its UniqueID is read before the try block, where no rollback or wrapping applies.
		/// </summary>
		private static DateTime Update(ICRMUser user, DataSet data)
		{
			string userID = user.UniqueID;
			DataTable table = data.Tables[0];
			DataRow customer = table.Rows[0];
			customer[Columns.UpdatedByID] = userID;
			
			// Detect updates in the middle
			string uniqueID = (string)customer[Columns.UniqueID];
			DateTime fetchedValue = (DateTime)customer[Columns.UpdateDate];
			
			Query query = new Query();
			query.Select.Add(new SelectColumn(Table, Columns.UpdateDate));
			query.Where.Add(new Filter(Columns.UniqueID, Operator.Equal, uniqueID));
			DataSet existingData;

			try
			{
				TransactionManager.BeginThreadTransaction();
				using (existingData = DAOManager.GetInstance().Database.ExecuteQuery(query, Table))
				{
					if (existingData.Tables.Count != 1)
						throw new Exception(string.Format("Unexpected exception. DataSet contains {0} tables and 1 expected.", existingData.Tables.Count));

					using (DataTable existingTable = existingData.Tables[0])
					{
						if (existingTable.Rows.Count != 1)
							throw new Exception(string.Format("Unexpected exception. The object {0} to be updated doesn't exist or is persisted multiple times {1}.", uniqueID, existingTable.Rows.Count));

						DateTime currentValue = (DateTime)existingTable.Rows[0][0];
						// A stored stamp more than 50 ms newer than the one the caller read means
						// someone else saved first. A fetched value of 09:30:00.000 passes against
						// a stored 09:30:00.045 and throws ObjectOutOfDateException against
						// 09:30:00.051.
						if (fetchedValue.AddMilliseconds(50) < currentValue)
							throw new ObjectOutOfDateException(new DBObject("Task", customer[Columns.UniqueID].ToString()), currentValue);
					}
				}

				// Custom properties are written before the task row; both are part of the same
				// transaction.
				DAOManager.GetInstance().CustomProperties.UpdateCustomProperties(user, data, "task", Table, Columns.UniqueID, uniqueID);

				DateTime now = DateTime.Now;
				customer[Columns.UpdateDate] = now;
				
				DataObject.Update(table, Table, new string[] {Columns.Key}, new string[] { Columns.UniqueID});

				uniqueID = (string)customer[Columns.UniqueID];
				// DeleteRelations runs before InsertRelatedTo, so the incoming RelatedTo table is
				// expected to hold the full set of links to keep.
				DataObject.DeleteRelations(uniqueID);
				DataObject.InsertRelatedTo(data.Tables[RelatedToTable], uniqueID, "mivilio.CRM.Data.Task");
					
				TransactionManager.CommitThreadTransaction();
				return now;
			}
			catch (DAOException ex)
			{
				TransactionManager.RollbackThreadTransaction();
                _log.Error("Error updating Task object!", ex);

				throw;
			}
			catch (Exception ex)
			{
				TransactionManager.RollbackThreadTransaction();
				_log.Error("Error updating Task object!", ex);
				throw new DAOException(ex);
			}
		}

		/// <summary>
		/// Soft delete: sets isDeleted on the row whose uniqueID equals id and keeps the row for
		/// Find calls with includeDeleted. Unlike GetData, id is not tried as a taskID, so only the
		/// GUID form matches.
		/// </summary>
		internal static void Remove(ICRMUser user, string id)
		{
			try
			{
				TransactionManager.BeginThreadTransaction();

				DataObject.Update(Table, new string[] {"isDeleted"}, new object[] {true}, "uniqueID", id);
					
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
		/// A GUID id filters uniqueID and anything else filters taskID; exactly one row is
		/// required, and isDeleted is not checked. The result gains a RelatedTo table with
		/// masterBOGUID and masterBOType from bo2bo, aliased boGUID and boType, for links where
		/// this task is the slave. A custom-properties table is added only when it has rows, so
		/// callers must allow for it to be absent.
		/// </summary>
		private static DataSet GetData(ICRMUser user, string id)
		{
			Query query = new Query();
			query.Select.Add(new SelectTable(Table));
			
			try
			{
				Guid guid = new Guid(id);
				query.Where.Add(new Filter(Table, Columns.UniqueID, Operator.Equal, guid));
			}
			catch(FormatException)
			{
				query.Where.Add(new Filter(Table, Columns.Key, Operator.Equal, id));
			}

			try
			{
				TransactionManager.BeginThreadTransaction();

				DataSet customerData = DAOManager.GetInstance().Database.ExecuteQuery(query, Table);
				if (customerData.Tables[Table].Rows.Count != 1)
					throw new Exception("Invalid Task ID!");

				// Links and custom properties are keyed by GUID, even when the task was found by
				// taskID, so the GUID is read from the fetched row.
				string uniqueID = (string)customerData.Tables[Table].Rows[0][Columns.UniqueID];

				Query related = new Query();
				related.Select.Add(new SelectColumn("bo2bo", "masterBOGUID", "boGUID"));
				related.Select.Add(new SelectColumn("bo2bo", "masterBOType", "boType"));
				related.Where.Add(new Filter("slaveBOGUID", Operator.Equal, uniqueID));

				DAOManager.GetInstance().Database.ExecuteQuery(related, RelatedToTable, customerData);

				DataTable properties = DAOManager.GetInstance().CustomProperties.ReadCustomProperties(user, "task", uniqueID);
				if (properties.Rows.Count > 0)
					customerData.Tables.Add(properties);

				TransactionManager.CommitThreadTransaction();

				return customerData;
			}
			catch (DAOException ex)
			{
				TransactionManager.RollbackThreadTransaction();
				_log.Error("Error getting Task object!", ex);

				throw;
			}
			catch (Exception ex)
			{
				TransactionManager.RollbackThreadTransaction();
				_log.Error("Error getting Task object!", ex);
				throw new DAOException(ex);
			}
		}
		
		#endregion
		
		#region IDataObject Implementations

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
		#region IFindOperations Implementations

		DataSet IFindOperations.Find(ICRMUser user, FilterBase filter, OrderBy orderBy, Parameters parameters, LoadMode loadMode)
		{
			// The caller's filter and the isDeleted = false condition go into one Filters list; a
			// null filter leaves only that condition.
			Filters filterlist = new Filters();
			if (filter != null)
				filterlist.Add(filter);
			filterlist.Add(new Filter("isDeleted", Operator.Equal, false));
			return FindOperations.Find(user, filterlist, orderBy, parameters, loadMode, Table, new string[] { "uniqueID" }, "TasksGUIDs");
		}
		DataSet IFindOperations.Find(ICRMUser user, FilterBase filter, OrderBy orderBy, Parameters parameters, LoadMode loadMode, bool includeDeleted)
		{
			Filters filterlist = new Filters();
			if (filter != null)
				filterlist.Add(filter);

			if (!includeDeleted)
				filterlist.Add(new Filter("isDeleted", Operator.Equal, false));
			return FindOperations.Find(user, filterlist, orderBy, parameters, loadMode, Table, new string[] { "uniqueID" }, "TasksGUIDs");
		}
		DataSet IFindOperations.Find(ICRMUser user, FilterBase filter, OrderBy orderBy, Parameters parameters, LoadMode loadMode, int startRecord, int maxRecordNr, out int virtualCount)
		{
			// The paged overload has no includeDeleted parameter and always hides flagged tasks.
			Filters filterlist = new Filters();
			if (filter != null)
				filterlist.Add(filter);
			filterlist.Add(new Filter("isDeleted", Operator.Equal, false));
			return FindOperations.Find(user, filterlist, orderBy, parameters, loadMode, Table, new string[] { "uniqueID" }, "TasksGUIDs", startRecord, maxRecordNr, out virtualCount);
		}		
		#endregion
		#region ITaskDAO Implementations

		/// <summary>
		/// Asks the first IFindOperations overload for LoadMode.UniqueIDs, so flagged tasks are
		/// left out as well.
		/// </summary>
		DataSet ITaskDAO.Find(ICRMUser user, FilterBase filter, OrderBy orderBy, Parameters parameters)
		{
			return ((IFindOperations)this).Find(user, filter, orderBy, parameters, LoadMode.UniqueIDs);
		}
		#endregion
	}
}
