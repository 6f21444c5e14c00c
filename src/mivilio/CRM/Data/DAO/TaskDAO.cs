/*
 * Stores tasks in the Tasks table together with their links to other business objects in bo2bo,
 * where the task is the slave and the related object the master. Data moves as a DataSet whose
 * first table holds the task row and whose RelatedTo table lists boGUID and boType pairs; GetData
 * builds that same shape, so its result can be edited and passed back to Update. Create, Update
 * and Remove each run their statements in one transaction and roll it back on failure, and Create
 * and Update also refresh the last activity date of each related object. Update checks updateDate
 * as a concurrency token and returns the new stamp.
 */
using System;
using System.Data;
using mivilio.CRM.Data.DAO;
using mivilio.CRM.Data.Utilities;
using mivilio.CRM.Security;
using mivilio.CRM.Data.View;
using mivilio.CRM.MetaData;
 
namespace mivilio.CRM.Data.DAO
{
	internal class TaskDAO : ITaskDAO
	{
		/// @brief Database property.
		protected Database _database;

		/// @brief User property.
		protected ICRMUser _user;

		/// @brief No-args constructor.
		protected TaskDAO()
		{
		}

		/// @brief Custom constructor
		internal TaskDAO(Database database, ICRMUser user)
		{
			if (database == null)
			{
				throw new NoNullAllowedException();
			}

			_database = database;

			if (user == null)
			{
				throw new NoNullAllowedException();
			}

			_user = user;
		}

		/// @brief Doubles single quotes for use inside a SQL string literal.
		private static string EscapeSql(string value)
		{
			return value == null ? null : value.Replace("'", "''");
		}

		/// @brief create method.
		public DataSet Create(DataSet data)
		{
			string guidValue = Guid.NewGuid().ToString();

			IDbConnection cn = null;
			IDbTransaction tr  = null;

			try
			{
				string currentUserID = _user.UniqueID;
				DataTable table = data.Tables[0];
				DataRow row = table.Rows[0];
				row["uniqueID"] = guidValue;
				// A caller-supplied ownerID is kept, so a task can be created for another user;
				// only a null owner defaults to the current user.
				if (row["ownerID"] == System.DBNull.Value) row["ownerID"] = currentUserID;
				row["createDate"] = DateTime.Now;
				row["createdByID"] = currentUserID;
				row["updateDate"] = DateTime.Now;
				row["updatedByID"] = currentUserID;

				// The connection opens only after the row is stamped; the insert, every link and
				// every activity date update share transaction tr, so a failure leaves no partial
				// task.
				cn = _database.OpenConnection();
				tr = cn.BeginTransaction();


				DBCommandWrapper command = CommandBuilder.GetInsertCommand(table, new String[] { "taskID" });
				_database.UpdateDataSet(data, table.TableName, command, null, null, tr);

				//Handle the 'RelatedTo' table
				string query = String.Empty;
				string myUniqueId = (string)row["uniqueID"];

				// data must contain a table named RelatedTo; an empty table creates the task with
				// no links. Each row adds one bo2bo link with the related object as master and
				// this task as slave.
				foreach (DataRow relatedToRow in data.Tables["RelatedTo"].Rows)
				{
					string boType = (string)relatedToRow["boType"];
					string boGUID = (string)relatedToRow["boGUID"];

					query = "INSERT INTO bo2bo ( masterBOGUID, masterBOType, slaveBOGUID, slaveBOType ) VALUES ( '" +
							EscapeSql(boGUID) + "', '" + EscapeSql(boType) + "', '" +	EscapeSql(myUniqueId) + "', 'mivilio.CRM.Data.Task' )";
					
					_database.ExecuteNonQuery(tr, CommandType.Text, query);
					
					// Runs inside the same transaction, so the related object's activity date
					// changes only if the whole create commits.
					ActivityOperations.SetLastActivityDate(boType, boGUID, _database, tr);
				}
				
				//End of 'Handle the 'RelatedTo' table'

				tr.Commit();
			}
			catch (Exception ex)
			{

				if (tr != null) tr.Rollback();
				throw ex;
			}
			finally
			{
				if (cn != null && cn.State == ConnectionState.Open)
				{
					cn.Close();
				}
			}

			// Called after commit and connection close, so it reads back the committed task and
			// its RelatedTo rows.
			return GetData(guidValue);
		}

		/// @brief update method.
		public DateTime Update(DataSet data)
		{
			IDbConnection cn = null;
			IDbTransaction tr  = null;

			string currentUserID = _user.UniqueID;
			DataTable table = data.Tables[0];
			DataRow row = table.Rows[0];
			row["updatedByID"] = currentUserID;
			string id = (string)row["uniqueID"];
			DateTime oldUpdate = (DateTime)row["updateDate"];
			// The lock hints hold the task row until commit, so updateDate cannot change between
			// the comparison below and the write.
			string sql = "select {0} from {1} with (updlock, rowlock, repeatableread) where {2} = '{3}'";
			sql = string.Format(sql, "updateDate", "Tasks", "uniqueID", EscapeSql(id));

			try
			{
				cn = _database.OpenConnection();
				tr = cn.BeginTransaction(IsolationLevel.RepeatableRead);
				DataSet ds = _database.ExecuteDataSet(tr, CommandType.Text, sql);
				using (ds)
				{
					if (ds.Tables.Count != 1)
					{
						throw new Exception(String.Format("Unexpected exception. DataSet contains {0} tables and 1 expected.", ds.Tables.Count));
					}

					DataTable updateDateTable = ds.Tables[0];
					using (updateDateTable)
					{
						if (updateDateTable.Rows.Count != 1)
						{
							throw new Exception(String.Format("Unexpected exception. The object {0} to be updated doesn't exist or is persisted multiple times {1}.", 
							                              	id, updateDateTable.Rows.Count));
						}

						DateTime dbUpdate = (DateTime)updateDateTable.Rows[0][0];

						// A mismatch throws with the stored date attached; the catch below rolls
						// back, leaving the row and its links untouched.
						if (!Utils.RoughlyEquals(dbUpdate, oldUpdate))
						{
							mivilio.CRM.Data.DAO.Exceptions.InvalidUpdateDateFoundException up =
							new mivilio.CRM.Data.DAO.Exceptions.InvalidUpdateDateFoundException("update date column has a mismatching value");
							up.UpdateDate = dbUpdate;
							throw up;
						}
					}
				}

				DateTime updateDate = DateTime.Now;
				row["updateDate"] = updateDate;
				// uniqueID and taskID are left out of the SET list and uniqueID keys the WHERE
				// clause.
				DBCommandWrapper command = CommandBuilder.GetUpdateCommand(table, new String[] { "uniqueID", "taskID" }, "uniqueID");
				_database.UpdateDataSet(data, table.TableName, null, command, null, tr);

				string query = String.Empty;
				string myUniqueId = (string)row["uniqueID"];
				
				//Remove old 'RelatedTo' relationship
				query = "DELETE FROM bo2bo WHERE slaveBOGUID = '" + EscapeSql(myUniqueId) + "'";
				// Every existing link where this task is slave is deleted first, so RelatedTo is a
				// full replacement: an empty table leaves the task with no related objects. Links
				// where the task is master are not touched here.
				_database.ExecuteNonQuery(tr, CommandType.Text, query);
				//End of 'Remove old 'RelatedTo' relationship'

				//Handle the 'RelatedTo' table
				foreach (DataRow relatedToRow in data.Tables["RelatedTo"].Rows)
				{
					// Each row re-inserts one link and refreshes that object's activity date
					// within the same transaction.
					string boType = (string)relatedToRow["boType"];
					string boGUID = (string)relatedToRow["boGUID"];

					query = "INSERT INTO bo2bo ( masterBOGUID, masterBOType, slaveBOGUID, slaveBOType ) VALUES ( '" +
							EscapeSql(boGUID) + "', '" + EscapeSql(boType) + "', '" +	EscapeSql(myUniqueId) + "', 'mivilio.CRM.Data.Task' )";
					
					_database.ExecuteNonQuery(tr, CommandType.Text, query);
					
					ActivityOperations.SetLastActivityDate(boType, boGUID, _database, tr);
				}
				//End of 'Handle the 'RelatedTo' table'

				tr.Commit();
				// The new stamp is returned only after commit; the caller must keep it in its row
				// for the next Update or the check above fails.
				return updateDate;
			}
			catch (Exception ex)
			{
				if (tr != null) tr.Rollback();
				throw ex;
			}
			finally
			{
				if (cn != null && cn.State == ConnectionState.Open)
				{
					cn.Close();
				}
			}
		}

		
		public void Remove(string id)
		{
			IDbConnection cn = null;
			IDbTransaction tr  = null;
			
			try
			{
				cn = _database.OpenConnection();
				tr = cn.BeginTransaction();
				
				string query = string.Empty;
				
				// The task row and every link naming it as master or slave are removed together;
				// if either statement fails both are rolled back.
				query = "DELETE FROM tasks WHERE uniqueID = '" + EscapeSql(id) + "'";
				_database.ExecuteNonQuery(tr, CommandType.Text, query);
				
				query = "DELETE FROM bo2bo WHERE masterBOGUID = '" + EscapeSql(id) + "' OR slaveBOGUID = '" + EscapeSql(id) + "'";
				_database.ExecuteNonQuery(tr, CommandType.Text, query);
				
				tr.Commit();
			}
			catch (Exception e)
			{
				
				if (tr != null) tr.Rollback();
				throw e;
			}
			finally
			{
				if (cn != null && cn.State == ConnectionState.Open)
				{
					cn.Close();
				}
			}
		}

		/// @brief get object DataSet.
		public DataSet GetData(string id)
		{
			string sql = string.Empty;

			try
			{
				//the id is the GUID one		
				Guid guid = new Guid(id);
				sql = "SELECT * FROM Tasks WHERE uniqueID = '" + guid.ToString() + "'";
			}
			catch (FormatException)
			{
				//the id is the integer one		
				long numericID;
				// Example: "17" is not a Guid, parses as 17 and selects taskID = 17; text that is
				// neither is rejected as an invalid id.
				if (!long.TryParse(id, out numericID))
				{
					throw new Exception("Invalid Task ID!");
				}
				sql = "SELECT * FROM Tasks WHERE taskID = " + numericID.ToString();
			}

			try
			{
				DBCommandWrapper cmd = _database.GetDBStringCommandWrapper(sql);
				DataSet data = new DataSet();
				_database.LoadDataSet(cmd, data, "Tasks");

				if (data.Tables["Tasks"].Rows.Count != 1)
				{
					throw new Exception("Invalid Task ID!");
				}

				//Handle the 'RelatedTo' table

				sql = "SELECT masterBOGUID AS boGUID, masterBOType AS boType FROM bo2bo WHERE slaveBOGUID = '" + EscapeSql((string)data.Tables["Tasks"].Rows[0]["uniqueID"]) + "'";
				// The related objects come back with their columns aliased to boGUID and boType in
				// a RelatedTo table, the same shape Create and Update read.
				cmd = _database.GetDBStringCommandWrapper(sql);
				_database.LoadDataSet(cmd, data, "RelatedTo");

				//End of 'Handle the 'RelatedTo' table'

				return data;
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}





		/// @brief Find all.
		public DataSet Find()
		{
			try
			{
				// Lists only tasks owned by the current user, highest taskID first, returning just
				// uniqueID in a table named TasksGUIDs.
				string sql = "SELECT uniqueID FROM Tasks WHERE ownerID='" + _user.UniqueID + "' ORDER BY taskID DESC";
				DBCommandWrapper cmd = _database.GetDBStringCommandWrapper(sql);
				DataSet data = new DataSet();
				_database.LoadDataSet(cmd, data, "TasksGUIDs");
				return data;
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		/// @brief Find using xml.
		public DataSet Find(string findXml)
		{
			try
			{
				Query query = Query.LoadFromXml(findXml);
				// uniqueID is appended to the XML query's select list so each result row carries a
				// key GetData accepts.
				query.Select.Add(new SelectColumn("Tasks", "uniqueID"));
				
				DBCommandWrapper cmd = QueryBuilder.CreateCommand(_database, query);
				DataSet data = new DataSet();
				_database.LoadDataSet(cmd, data, "TasksGUIDs");
				return data;
			}
			catch (Exception ex)
			{
				throw ex;
			}

		}
		
	}
}
