/*
 * Stores, reads, updates, soft-deletes and searches rows of the Solutions table. Each record
 * travels as a DataSet whose first table's first row is the record. Create and Update stamp audit
 * columns on that row and write it inside TransactionManager's per-thread transaction; on failure
 * they roll back, log and rethrow, wrapping non-DAO errors in DAOException. Create ends by
 * re-reading the new row through GetData. Update checks the stored updateDate before writing, so a
 * change made since the row was fetched is caught. The interface members only forward to the
 * private static methods, so the class holds no state besides its logger.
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
	/// <summary>
	/// Data Access Object for the Solution business object.
	/// </summary>
	internal class SolutionDAO : ISolutionDAO
	{
		#region Private Constants

		/// <summary>
		/// Shared logger named after the declaring type, used by Create, Update and GetData; Remove
		/// logs nothing.
		/// </summary>
		private static readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		internal const string Table = "Solutions";
		/// <summary>
		/// Column names used both as row indexers and in filters. UniqueID receives the GUID string
		/// made in Create; Key is the column name handed to DataObject.Insert.
		/// </summary>
		internal class Columns
		{
			public const string Key = "solutionID";
			public const string UniqueID = "uniqueID";
			public const string IsDeleted = "isDeleted";
			public const string CreateDate = "createDate";
			public const string CreatedByID = "createdByID";
			public const string UpdateDate = "updateDate";
			public const string UpdatedByID = "updatedByID";
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Expects the record in row 0 of table 0. Fills uniqueID with a fresh GUID and sets
		/// creator and updater to the same user, then inserts. DateTime.Now is read twice, so
		/// createDate and updateDate can differ slightly.
		/// </summary>
		private static DataSet Create(ICRMUser user, DataSet data)
		{
			string guid = Guid.NewGuid().ToString();
			DataTable table = data.Tables[0];
			DataRow row = table.Rows[0];

			try
			{
				TransactionManager.BeginThreadTransaction();

				string userID = user.UniqueID;
				row[Columns.UniqueID] = guid;
				row[Columns.CreateDate] = DateTime.Now;
				row[Columns.CreatedByID] = userID;
				row[Columns.UpdateDate] = DateTime.Now;
				row[Columns.UpdatedByID] = userID;

				DataObject.Insert(table, Table, Columns.Key);

				TransactionManager.CommitThreadTransaction();
			}
			catch (DAOException ex)
			{
				TransactionManager.RollbackThreadTransaction();
				_log.Error("Error creating Solution object!", ex);
				throw;
			}
			catch (Exception ex)
			{
				TransactionManager.RollbackThreadTransaction();
				_log.Error("Error creating Solution object!", ex);
				throw new DAOException(ex);
			}
			// Runs after the commit and outside the try, so if this re-read throws, the insert
			// stays committed. The new GUID parses as a Guid, so GetData matches it on uniqueID
			// and returns the stored row.
			return GetData(user, guid);
		}

		/// <summary>
		/// Returns the updateDate it wrote. That value is also left in the row, so a later Update
		/// with the same DataSet compares against it.
		/// </summary>
		private static DateTime Update(ICRMUser user, DataSet data)
		{
			DataTable table = data.Tables[0];
			DataRow row = table.Rows[0];
			row[Columns.UpdatedByID] = user.UniqueID;

			// Detect updates in the middle
			string uniqueID = (string)row[Columns.UniqueID];
			// Both casts need real values; a DBNull throws InvalidCastException here, before the
			// transaction starts and outside the catch blocks.
			DateTime fetchedValue = (DateTime)row[Columns.UpdateDate];

			Query query = new Query();
			query.Select.Add(new SelectColumn(Table, Columns.UpdateDate));
			query.Where.Add(new Filter(Columns.UniqueID, Operator.Equal, uniqueID));

			try
			{
				TransactionManager.BeginThreadTransaction();
				using (DataSet existingData = DAOManager.GetInstance().Database.ExecuteQuery(query, Table))
				{
					// Zero or several rows raise a plain Exception, which the second catch rolls
					// back, logs and wraps in DAOException.
					if (existingData.Tables[0].Rows.Count != 1)
						throw new Exception(string.Format("Unexpected exception. The object {0} to be updated doesn't exist or is persisted multiple times {1}.", uniqueID, existingData.Tables[0].Rows.Count));

					DateTime currentValue = (DateTime)existingData.Tables[0].Rows[0][0];
					// A stored value up to 50 ms later than the fetched one is accepted. Example:
					// fetched 10:00:00.000 with stored 10:00:00.040 passes; stored 10:00:00.060
					// throws ObjectOutOfDateException carrying the stored time.
					if (fetchedValue.AddMilliseconds(50) < currentValue)
						throw new ObjectOutOfDateException(new DBObject("Solution", uniqueID), currentValue);
				}

				// The new timestamp goes into the row only after the check passes, within the same
				// transaction.
				DateTime now = DateTime.Now;
				row[Columns.UpdateDate] = now;
				DataObject.Update(table, Table, new string[] { Columns.Key }, new string[] { Columns.UniqueID });

				TransactionManager.CommitThreadTransaction();
				return now;
			}
			catch (DAOException ex)
			{
				TransactionManager.RollbackThreadTransaction();
				_log.Error("Error updating Solution object!", ex);
				throw;
			}
			catch (Exception ex)
			{
				TransactionManager.RollbackThreadTransaction();
				_log.Error("Error updating Solution object!", ex);
				throw new DAOException(ex);
			}
		}

		private static void Remove(ICRMUser user, string id)
		{
			try
			{
				TransactionManager.BeginThreadTransaction();

				// Soft delete: only isDeleted is set to true. The id is matched against uniqueID
				// alone, unlike GetData, which also accepts a key.
				DataObject.Update(Table, new string[] { Columns.IsDeleted }, new object[] { true }, Columns.UniqueID, id);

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
				// An id that parses as a GUID is looked up by uniqueID; anything else becomes a
				// key filter, e.g. "42" throws FormatException and is matched on solutionID. A
				// null id throws ArgumentNullException instead, which escapes unlogged and
				// unwrapped.
				Guid guid = new Guid(id);
				query.Where.Add(new Filter(Table, Columns.UniqueID, Operator.Equal, guid));
			}
			catch (FormatException)
			{
				query.Where.Add(new Filter(Table, Columns.Key, Operator.Equal, id));
			}

			try
			{
				DataSet data = DAOManager.GetInstance().Database.ExecuteQuery(query, Table);
				// No match and several matches both end as DAOException "Invalid Solution ID!".
				// Rows with isDeleted set are not excluded here.
				if (data.Tables[Table].Rows.Count != 1)
					throw new Exception("Invalid Solution ID!");
				return data;
			}
			catch (DAOException ex)
			{
				_log.Error("Error getting Solution object!", ex);
				throw;
			}
			catch (Exception ex)
			{
				_log.Error("Error getting Solution object!", ex);
				throw new DAOException(ex);
			}
		}

		#endregion

		#region IDataObject Implementations

		/// <summary>
		/// Explicit implementations, reachable only through the interface, forward to the static
		/// methods.
		/// </summary>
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
			// Defaults includeDeleted to false, so soft-deleted rows are hidden.
			return ((IFindOperations)this).Find(user, filter, orderBy, parameters, loadMode, false);
		}

		DataSet IFindOperations.Find(ICRMUser user, FilterBase filter, OrderBy orderBy, Parameters parameters, LoadMode loadMode, bool includeDeleted)
		{
			// Collects the caller's filter, if any, and the isDeleted condition. With a null
			// filter and includeDeleted true, the list stays empty.
			Filters filterlist = new Filters();
			if (filter != null)
				filterlist.Add(filter);
			if (!includeDeleted)
				filterlist.Add(new Filter(Columns.IsDeleted, Operator.Equal, false));
			return FindOperations.Find(user, filterlist, orderBy, parameters, loadMode, Table, new string[] { Columns.UniqueID }, "SolutionsGUIDs");
		}

		DataSet IFindOperations.Find(ICRMUser user, FilterBase filter, OrderBy orderBy, Parameters parameters, LoadMode loadMode, int startRecord, int maxRecordNr, out int virtualCount)
		{
			Filters filterlist = new Filters();
			if (filter != null)
				filterlist.Add(filter);
			// The paged overload has no includeDeleted parameter and always adds the isDeleted
			// condition. virtualCount is set by FindOperations.Find.
			filterlist.Add(new Filter(Columns.IsDeleted, Operator.Equal, false));
			return FindOperations.Find(user, filterlist, orderBy, parameters, loadMode, Table, new string[] { Columns.UniqueID }, "SolutionsGUIDs", startRecord, maxRecordNr, out virtualCount);
		}

		#endregion
	}
}
