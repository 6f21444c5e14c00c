/*
 * Reads and writes tasks together with their links to other business objects, which are kept in
 * tasks2bo. Create and Update write the task row from the first table of the DataSet and the links
 * from its "RelatedTo" table in a single OleDb transaction, so the row and its links succeed or
 * roll back together. GetData returns the task in table "Task" plus its links in "RelatedTo", the
 * same shape that Create and Update read. Create reads its result back through GetData after the
 * transaction closes.
 */
using System;
using System.Data;

using mivilio.CRM.Security;

namespace mivilio.CRM.Data.DAO
{
	/// <summary>
	/// Data access for tasks.
	/// </summary>
	internal class TaskMSADAO : ITaskDAO
	{
		protected string _connectionStr;
		protected ICRMUser _user;

		protected TaskMSADAO() {}

		#region DAO Constructor
		/// <summary>
		/// Initialization.
		/// </summary>
		/// <param name="connectionString">Connection string.</param>
		/// <param name="user">User.</param>
		internal TaskMSADAO(string connectionString, ICRMUser user)
		{
			if (connectionString == null)
				throw new System.Data.NoNullAllowedException();
			_connectionStr = connectionString;
			if (user == null)
				throw new System.Data.NoNullAllowedException();
			_user = user;
		}
		#endregion

		/// <summary>
		/// Doubles single quotes for use inside quoted SQL literals; null passes through.
		/// </summary>
		private static string EscapeQuotes(string value)
		{
			return value == null ? null : value.Replace("'", "''");
		}

		#region ITaskDAO Members

		public System.Data.DataSet Create(System.Data.DataSet data)
		{
			string uniqueID = Guid.NewGuid().ToString();

			System.Data.OleDb.OleDbConnection cn = null;
			System.Data.OleDb.OleDbTransaction transRmv = null;

			try
			{
				string userID = _user.UniqueID;
				System.Data.DataRow row = data.Tables[0].Rows[0];
				row["uniqueID"] = uniqueID;
				// A caller-supplied owner is kept, and only an empty ownerID falls back to the
				// current user, while the creator and updater fields are always overwritten.
				if (row["ownerID"] == DBNull.Value)
					row["ownerID"] = userID;
				row["createDate"] = System.DateTime.Now;
				row["createdByID"] = userID;
				row["updateDate"] = System.DateTime.Now;
				row["updatedByID"] = userID;

				string query = QueryBuilder.BuildInsertString("Tasks", row);

				cn = new System.Data.OleDb.OleDbConnection(_connectionStr);
				cn.Open();
				transRmv = cn.BeginTransaction();
				QueryRunner.ExecuteBatch(cn, transRmv, query);
				
				string taskGUID = (string)row["uniqueID"];
				// Each RelatedTo row adds one tasks2bo link. DataTableCollection returns null for
				// a missing table, so a DataSet without RelatedTo fails here and the task insert
				// is rolled back.
				foreach(System.Data.DataRow row2 in data.Tables["RelatedTo"].Rows)
				{
					string boType = EscapeQuotes((string)row2["boType"]);
					string boGUID = EscapeQuotes((string)row2["boGUID"]);
					// taskGUID needs no escaping because it was set to a GUID string above.
					query = "INSERT INTO tasks2bo ( taskGUID, boGUID, boType ) VALUES ( '" + taskGUID + "', '" + boGUID + "', '" + boType + "' )";
					QueryRunner.ExecuteBatch(cn, transRmv, query);
				}

				transRmv.Commit();
			}
			catch(Exception ex)
			{
				if(transRmv != null)
					transRmv.Rollback();
				throw ex;
			}
			finally
			{
				if(cn != null && cn.State == System.Data.ConnectionState.Open)
					cn.Close();
			}

			return GetData(uniqueID);
		}

		public System.DateTime Update(System.Data.DataSet data)
		{
			System.Data.OleDb.OleDbConnection cn = null;
			System.Data.OleDb.OleDbTransaction transRmv = null;

			try
			{
				string ownerID = _user.UniqueID;
				System.Data.DataRow row = data.Tables[0].Rows[0];
				row["updateDate"] = System.DateTime.Now;
				row["updatedByID"] = ownerID;
				System.Text.StringBuilder query = new System.Text.StringBuilder(QueryBuilder.BuildUpdateString("Tasks", row, "#taskID#"));
				query.Append(" WHERE taskID = ");
				// The task is matched by its numeric taskID, while the links below are keyed by
				// its uniqueID string.
				query.Append(Convert.ToInt64(row["taskID"]));

				cn = new System.Data.OleDb.OleDbConnection(_connectionStr);
				cn.Open();
				transRmv = cn.BeginTransaction();
				QueryRunner.ExecuteBatch(cn, transRmv, query.ToString());
				
				string taskGUID = EscapeQuotes((string)row["uniqueID"]);
				// Links are replaced wholesale: every existing link is deleted before the
				// RelatedTo rows are re-inserted, so an empty RelatedTo table leaves the task with
				// no links.
				string removeQuery = "DELETE FROM tasks2bo WHERE taskGUID = '" + taskGUID + "'";
				QueryRunner.ExecuteBatch(cn, transRmv, removeQuery);

				foreach(System.Data.DataRow row2 in data.Tables["RelatedTo"].Rows)
				{
					string boType = EscapeQuotes((string)row2["boType"]);
					string boGUID = EscapeQuotes((string)row2["boGUID"]);
					removeQuery = "INSERT INTO tasks2bo ( taskGUID, boGUID, boType ) VALUES ( '" + taskGUID + "', '" + boGUID + "', '" + boType + "' )";
					QueryRunner.ExecuteBatch(cn, transRmv, removeQuery);
				}

				transRmv.Commit();
			}
			catch(Exception ex)
			{
				if(transRmv != null)
					transRmv.Rollback();
				throw ex;
			}
			finally
			{
				if(cn != null && cn.State == System.Data.ConnectionState.Open)
					cn.Close();
			}

			return System.DateTime.Now;
		}

		public void Remove(string id)
		{
		}

		public System.Data.DataSet GetData(string id)
		{
			string query = string.Empty;
			try
			{
				// GUID text selects by uniqueID; anything else must parse as a long taskID, e.g.
				// "9" gives WHERE taskID = 9.
				Guid g = new Guid(id);
				query = "SELECT * FROM Tasks WHERE uniqueID = '" + g.ToString() + "'";
			}
			catch(FormatException)
			{
				query = "SELECT * FROM Tasks WHERE taskID = " + long.Parse(id);
			}
			try
			{
				System.Data.DataSet data = QueryRunner.ExecuteBatch(_connectionStr, query, "Task");
				if(data.Tables["Task"].Rows.Count != 1)
					throw new System.Exception("Invalid Task ID!");

				// Uses the stored uniqueID of the row just read, so a lookup by taskID still finds
				// links keyed by GUID.
				query = "SELECT boGUID, boType FROM tasks2bo WHERE taskGUID = '" + (string)data.Tables["Task"].Rows[0]["uniqueID"] + "'";
				// The target DataSet is passed in, so the links arrive as a RelatedTo table beside
				// Task.
				QueryRunner.ExecuteBatch(_connectionStr, query, "RelatedTo", data);

				return data;
			}
			catch(Exception ex)
			{
				throw ex;
			}
		}

		public System.Data.DataSet Find()
		{
			// Lists only tasks owned by the current user, newest taskID first; the findXml
			// overload applies no owner filter of its own.
			string query = "SELECT uniqueID FROM Tasks WHERE ownerID='" + _user.UniqueID + "' ORDER BY taskID DESC";
			try
			{
				return QueryRunner.ExecuteBatch(_connectionStr, query, "TasksGUIDs");
			}
			catch(Exception ex)
			{
				throw ex;
			}
 		}

		public System.Data.DataSet Find(string findXml)
		{
			try
			{
				string whereXml = Utils.FindXMLToWhereXML(findXml);
				string orderByXml = Utils.FindXMLToOrderByXML(findXml);
				string query = QueryBuilder.Select().Column("uniqueID").From("Tasks").Where(Utils.FindXML2SQMLWhereClause(whereXml)).OrderBy(Utils.FindXML2SQMLOrderByClause(orderByXml)).QueryString;
				return QueryRunner.ExecuteBatch(_connectionStr, query, "TasksGUIDs");
			}
			catch(Exception ex)
			{
				throw ex;
			}
		}
		#endregion
	}
}
