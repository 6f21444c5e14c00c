/*
 * Persists support cases in the cases table with their custom properties, behind explicitly
 * implemented interfaces whose members call static methods. Create fills in a new GUID, owner and
 * audit stamps on the first row of the first table. It writes that row and its custom properties
 * in one thread transaction, then returns a fresh read from GetData. Update rejects a write when
 * the stored updateDate is more than 50 ms newer than the row's, then stores a new stamp and
 * returns it for the caller's next update. Remove marks the row as deleted, and searches exclude
 * such rows unless includeDeleted is true.
 */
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
	/// The class has no instance fields. Every interface member calls a static method, so the same
	/// logic is shared by all instances.
	/// </summary>
	internal class CaseDAO : ICaseDAO, IDataObject, IActivityOperations, IAttachmentsSupport, IFindOperations
	{
		private static readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
		internal const string Table = "cases";
		/// <summary>
		/// Update reads uniqueID and updateDate from the incoming row, so those columns must be
		/// present and filled.
		/// </summary>
		internal class Columns
		{
			public const string Key = "caseID";
			public const string ContactID = "contactID";
			public const string IsDeleted = "isDeleted";
			public const string UniqueID = "uniqueID";
			public const string OwnerID = "ownerID";
			public const string CreateDate = "createDate";
			public const string CreatedByID = "createdByID";
			public const string UpdateDate = "updateDate";
			public const string UpdatedByID = "updatedByID";
			public Columns()
			{}
		}

		/// <summary>
		/// Later rows in the DataSet are ignored. The return value is a new DataSet loaded by
		/// GetData, not the argument.
		/// </summary>
		private static DataSet Create(ICRMUser user, DataSet data)
		{
			// The GUID is generated up front so the insert, the custom properties and the final
			// reload all use the same value.
			string uniqueId = Guid.NewGuid().ToString();
			DataTable table = data.Tables[0];
			DataRow row = table.Rows[0];
			string userId;

			try
			{
				TransactionManager.BeginThreadTransaction();

				userId = user.UniqueID;

				row[Columns.UniqueID] = uniqueId;
				row[Columns.OwnerID] = userId;
				row[Columns.CreateDate] = DateTime.Now;
				row[Columns.CreatedByID] = userId;
				row[Columns.UpdateDate] = DateTime.Now;
				row[Columns.UpdatedByID] = userId;

				// The insert happens before the custom properties are written under the "case"
				// entity name, so both go in or neither does.
				DataObject.Insert(table, Table, new[] {Columns.Key});
				DAOManager.GetInstance().CustomProperties.CreateCustomProperties(user, data, "case", Table, Columns.UniqueID, uniqueId);
                
				TransactionManager.CommitThreadTransaction();
			}
			catch (DAOException dbEx)
			{
				// A DAOException keeps its own type, and any other error is turned into a
				// DAOException after the rollback.
				TransactionManager.RollbackThreadTransaction();
				_log.Error("Error creating Case object!", dbEx);
				throw;
			}
			catch (Exception ex)
			{
				TransactionManager.RollbackThreadTransaction();
				_log.Error("Error creating Case object!", ex);
				throw new DAOException(ex);
			}

			// This read happens after commit. An exception here means the case was saved, yet
			// Create still fails.
			return GetData(user, uniqueId);
		}

		/// <summary>
		/// The caller's row must hold the updateDate it last received; a stale stamp makes the
		/// check below throw ObjectOutOfDateException.
		/// </summary>
		private static DateTime Update(ICRMUser user, DataSet data)
		{
			string userId = user.UniqueID;
			DataTable table = data.Tables[0];
			DataRow row = table.Rows[0];

			// The updatedByID write happens outside the try block, so the row is modified even if
			// the transaction never starts.
			row[Columns.UpdatedByID] = userId;
			string uniqueId = (string) row[Columns.UniqueID];
			DateTime updateDate = (DateTime) row[Columns.UpdateDate];
			Query verifyQuery = new Query();
			verifyQuery.Select.Add(new SelectColumn(Table, Columns.UpdateDate));
			verifyQuery.Where.Add(new Filter(Columns.UniqueID, Operator.Equal, uniqueId));

			try
			{
				TransactionManager.BeginThreadTransaction();

				using (DataSet verifyDataSet = DAOManager.GetInstance().Database.ExecuteQuery(verifyQuery, Table))
				{
					// Table-count or row-count surprises raise a plain Exception, which ends up
					// wrapped in DAOException.
					if (verifyDataSet.Tables.Count != 1)
						throw new Exception(string.Format("Unexpected exception. DataSet contains {0} tables and 1 expected.", verifyDataSet.Tables.Count));

					using (DataTable verifyTable = verifyDataSet.Tables[0])
					{
						if (verifyTable.Rows.Count != 1)
							throw new Exception(string.Format("Unexpected exception. The object {0} to be updated doesn't exist or is persisted multiple times {1}.", uniqueId, verifyTable.Rows.Count));

						var serverUpdateDate = (DateTime) verifyTable.Rows[0][0];
						// Worked example: a row stamp of 09:30:00.200 plus 50 ms is 09:30:00.250.
						// A stored stamp of 09:30:00.240 passes, but 09:30:00.300 throws. A row
						// stamp newer than the stored one never throws.
						if (updateDate.AddMilliseconds(50) < serverUpdateDate)
							throw new ObjectOutOfDateException(new DBObject("Case", row[Columns.UniqueID].ToString()), serverUpdateDate);
					}
				}


				// Custom properties change before the main row is written, and a later failure
				// rolls them back.
				DAOManager.GetInstance().CustomProperties.UpdateCustomProperties(user, data, "case", Table, Columns.UniqueID, uniqueId);
				
				// The new stamp comes from DateTime.Now. It goes into the row before the write and
				// is returned so the caller keeps the current version.
				DateTime utcNow = DateTime.Now;
				row[Columns.UpdateDate] = utcNow;

				DataObject.Update(table, Table, new[] {Columns.Key}, new[] {Columns.UniqueID});

				TransactionManager.CommitThreadTransaction();

				return utcNow;
			}
			catch (DAOException dbEx)
			{
				TransactionManager.RollbackThreadTransaction();
				_log.Error("Error updating Case object!", dbEx);
				throw;
			}
			catch (Exception ex)
			{
				TransactionManager.RollbackThreadTransaction();
				_log.Error("Error updating Case object!", ex);
				throw new DAOException(ex);
			}
		}

		/// <summary>
		/// Instead of deleting the row, this sets isDeleted for the matching uniqueID. Errors are
		/// rolled back but not logged.
		/// </summary>
		internal static void Remove(ICRMUser user, string id)
		{
			try
			{
				TransactionManager.BeginThreadTransaction();
				
				DataObject.Update(Table, new[] {Columns.IsDeleted}, new object[] {true}, Columns.UniqueID, id);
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

		private static DataSet GetData(ICRMUser user, string id)
		{
			Query query = new Query();
			query.Select.Add(new SelectTable(Table));
			try
			{
				// A value that parses as a GUID is looked up by uniqueID. A value that does not,
				// such as "17", is looked up by the caseID key. A null id is not covered by this
				// FormatException fallback.
				Guid guid = new Guid(id);
				query.Where.Add(new Filter(Table, Columns.UniqueID, Operator.Equal, guid));
			}
			catch (FormatException)
			{
				query.Where.Add(new Filter(Table, Columns.Key, Operator.Equal, id));
			}

			try
			{
				TransactionManager.BeginThreadTransaction();

				DataSet resultSet = DAOManager.GetInstance().Database.ExecuteQuery(query, Table);
				// Anything other than exactly one matching row is treated as an invalid id.
				if (resultSet.Tables[Table].Rows.Count != 1)
					throw new Exception("Invalid Case ID!");

                // Custom properties are keyed by the stored GUID, which is read here because the
                // search may have used caseID.
                string caseId = (string)resultSet.Tables[Table].Rows[0][Columns.UniqueID];

                DataTable customPropertiesData = DAOManager.GetInstance().CustomProperties.ReadCustomProperties(user, "case", caseId);
                // The table is added only when it is non-empty, so the result can hold one table
                // or two.
                if (customPropertiesData.Rows.Count > 0)
                    resultSet.Tables.Add(customPropertiesData);

				TransactionManager.CommitThreadTransaction();

				return resultSet;
			}
			catch (DAOException dbEx)
			{
				TransactionManager.RollbackThreadTransaction();
				_log.Error("Error getting Case object!", dbEx);
				throw;
			}
			catch (Exception ex)
			{
				TransactionManager.RollbackThreadTransaction();
				_log.Error("Error getting Case object!", ex);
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
		/// The isDeleted = false filter is always added, and the caller's filter joins it only when
		/// one is given.
		/// </summary>
		DataSet IFindOperations.Find(ICRMUser user, FilterBase filter, OrderBy orderBy, Parameters parameters, LoadMode loadMode)
		{
			Filters filters = new Filters();
			if (!(filter is null))
				filters.Add(filter);
			filters.Add(new Filter(Columns.IsDeleted, Operator.Equal, false));

			return FindOperations.Find(user, filters, orderBy, parameters, loadMode, Table, new[] {Columns.UniqueID}, "CasesGUIDs");
		}

		/// <summary>
		/// Setting includeDeleted to true returns soft-deleted cases as well.
		/// </summary>
		DataSet IFindOperations.Find(ICRMUser user, FilterBase filter, OrderBy orderBy, Parameters parameters, LoadMode loadMode, bool includeDeleted)
		{
			Filters filters = new Filters();
			if (!(filter is null))
				filters.Add(filter);
			if (!includeDeleted)
				filters.Add(new Filter(Columns.IsDeleted, Operator.Equal, false));

			return FindOperations.Find(user, filters, orderBy, parameters, loadMode, Table, new[] {Columns.UniqueID}, "CasesGUIDs");
		}

		/// <summary>
		/// Paging values pass through to FindOperations unchanged. This overload has no
		/// includeDeleted switch.
		/// </summary>
		DataSet IFindOperations.Find(ICRMUser user, FilterBase filter, OrderBy orderBy, Parameters parameters, LoadMode loadMode, int startRecord,
		                             int maxRecordNr, out int virtualCount)
		{
			Filters filters = new Filters();
			if (!(filter is null))
				filters.Add(filter);
			filters.Add(new Filter(Columns.IsDeleted, Operator.Equal, false));

			return FindOperations.Find(user, filters, orderBy, parameters, loadMode, Table, new[] {Columns.UniqueID}, "CasesGUIDs", startRecord,
			                           maxRecordNr, out virtualCount);
		}

		#endregion

		#region IActivityOperations Members

		/// <summary>
		/// ActivityOperations receives only the id; the user argument is not forwarded.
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

		#endregion

		#region IAttachmentsSupport Members

		/// <summary>
		/// Attachments are looked up by id alone.
		/// </summary>
		DataSet IAttachmentsSupport.GetAttachments(ICRMUser user, string id)
		{
            return AttachmentsSupport.GetAttachments(id);
		}

		#endregion
	}
}
