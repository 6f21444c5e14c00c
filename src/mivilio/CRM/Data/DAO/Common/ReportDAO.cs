/*
 * Reads and writes report rows in MSCRMREPORTS through explicit IReportDAO, IDataObject and
 * IFindOperations members that forward to static helpers. Create stamps a new GUID and audit
 * columns, inserts the row, then reads it back through GetData. Update compares the stored
 * updateDate with the caller's copy before writing. Remove and GetData accept either a GUID or a
 * key value. Each helper runs in a thread transaction and rolls back on any exception; a
 * DAOException is rethrown as it is and any other exception is wrapped in one.
 */
using System;
using System.Data;

using log4net;

using mivilio.CRM.Security;
using mivilio.CRM.Data.DAO.Exceptions;
using mivilio.CRM.Data.View;

namespace mivilio.CRM.Data.DAO.Common
{
	public class ReportDAO : IReportDAO
	{
		#region Private Constants
		
		internal const string Table = "MSCRMREPORTS";
		internal class Columns
		{
			public const string Key = "reportID";
			public const string UniqueID = "uniqueID";
			public const string Name = "name";
			public const string OwnerID = "ownerID";
			public const string CreateDate = "createDate";
			public const string CreatedByID = "createdByID";
			public const string UpdateDate = "updateDate";
			public const string UpdatedByID = "updatedByID";
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Only the first row of the first table gets the GUID and audit values. A null user is
		/// allowed and records an empty owner, creator and updater. After the commit, the row is
		/// read back by its new GUID in a transaction of its own.
		/// </summary>
		private static DataSet Create(ICRMUser user, DataSet data)
		{
			string guid = Guid.NewGuid().ToString();
			DataTable table = data.Tables[0];
			DataRow customer = table.Rows[0];

			try
			{
				TransactionManager.BeginThreadTransaction();

				string ownerID;
				if (user != null)
					ownerID = user.UniqueID;
				else 
					ownerID = string.Empty;

				customer[Columns.UniqueID] = guid;
				customer[Columns.OwnerID] = ownerID;

				customer[Columns.CreateDate] = DateTime.Now;
				customer[Columns.CreatedByID] = ownerID;
				customer[Columns.UpdateDate] = DateTime.Now;
				customer[Columns.UpdatedByID] = ownerID;

				DataObject.Insert(table, Table, Columns.Key);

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
			return GetData(user, guid);
		}

		/// <summary>
		/// Optimistic concurrency: the caller's row must still carry the updateDate it was read
		/// with, and the stored value is read inside the same transaction that writes.
		/// </summary>
		private static DateTime Update(ICRMUser user, DataSet data)
		{
			string userID = (user == null) ? null : user.UniqueID;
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
						// Anything other than exactly one table with exactly one row means the
						// GUID is missing or duplicated. The plain Exception thrown here is
						// wrapped into a DAOException below.
						if (existingTable.Rows.Count != 1)
							throw new Exception(string.Format("Unexpected exception. The object {0} to be updated doesn't exist or is persisted multiple times {1}.", uniqueID, existingTable.Rows.Count));

						DateTime currentValue = (DateTime)existingTable.Rows[0][0];
						// The stored stamp may be up to 50 ms newer than the fetched one. A
						// fetched value of 10:00:00.000 passes against a stored 10:00:00.040 and
						// throws ObjectOutOfDateException against 10:00:00.060.
						if (fetchedValue.AddMilliseconds(50) < currentValue)
							throw new ObjectOutOfDateException(new DBObject("Report", customer[Columns.UniqueID].ToString()), currentValue);
					}
				}

				// The new stamp goes into the caller's row and is returned, so the caller can pass
				// it on its next update.
				DateTime now = DateTime.Now;
				customer[Columns.UpdateDate] = now;
				DataObject.Update(table, Table, new string[] {Columns.Key}, new string[] { Columns.UniqueID});

				TransactionManager.CommitThreadTransaction();
				return now;
			}
			catch (DAOException)
			{
				// ObjectOutOfDateException derives from DAOException, so it reaches the caller
				// unwrapped after the rollback.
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
		/// An id that parses as a GUID deletes by uniqueID. The bare catch sends any failure of
		/// that attempt, such as a FormatException for "42", to a delete by reportID with the raw
		/// id.
		/// </summary>
		internal static void Remove(ICRMUser user, string id)
		{
			try
			{
				TransactionManager.BeginThreadTransaction();

				try
				{
					Guid guid = new Guid(id);
					DataObject.Delete(Table, "uniqueID", guid.ToString());
				}
				catch {
					DataObject.Delete(Table, "reportID", id);
				}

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
		/// The form of the id picks the filter: a parseable GUID matches uniqueID and anything
		/// else, such as "42", matches reportID. Exactly one row must come back, or "Invalid Report
		/// ID!" is raised as a DAOException after the rollback.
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
					throw new Exception("Invalid Report ID!");

				TransactionManager.CommitThreadTransaction();

				return customerData;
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
		
		#region IReportDAO Implementations

		/// <summary>
		/// Runs a caller-built Query without opening a thread transaction of its own and names the
		/// result table ReportResult.
		/// </summary>
		DataSet IReportDAO.ExecuteReport(ICRMUser user, Query report)
		{
			return DAOManager.GetInstance().Database.ExecuteQuery(report, "ReportResult");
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

		/// <summary>
		/// Every overload hands FindOperations.Find this table, the uniqueID and name columns and
		/// the ReportGUIDs name. The paged overload also passes the record range and the
		/// virtualCount out parameter.
		/// </summary>
		DataSet IFindOperations.Find(ICRMUser user, FilterBase filter, OrderBy orderBy, Parameters parameters, LoadMode loadMode)
		{
			return FindOperations.Find(user, filter, orderBy, parameters, loadMode, Table, new string[] { "uniqueID", "name" }, "ReportGUIDs");
		}
		DataSet IFindOperations.Find(ICRMUser user, FilterBase filter, OrderBy orderBy, Parameters parameters, LoadMode loadMode, bool includeDeleted)
		{
			return FindOperations.Find(user, filter, orderBy, parameters, loadMode, Table, new string[] { "uniqueID", "name" }, "ReportGUIDs");
		}
		DataSet IFindOperations.Find(ICRMUser user, FilterBase filter, OrderBy orderBy, Parameters parameters, LoadMode loadMode, int startRecord, int maxRecordNr, out int virtualCount)
		{
		  return FindOperations.Find(user, filter, orderBy, parameters, loadMode, Table, new string[] { "uniqueID", "name" }, "ReportGUIDs", startRecord, maxRecordNr, out virtualCount);
		}		
		#endregion
		
	}
}
