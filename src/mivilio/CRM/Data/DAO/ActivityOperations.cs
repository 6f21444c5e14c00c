/*
 * Builds and runs the SQL that lists the tasks, events and notes linked to one business object,
 * and stamps an object's last activity date. Each lookup comes in two forms. One takes a
 * connection string, joins the tasks2bo, events2bo or notes2bo link tables, runs through
 * QueryRunner over OleDb and compares dates with Access Format(). The other takes a Database,
 * joins bo2bo with the object as masterBOGUID, compares dates with SQL Server CONVERT and loads
 * through the Database's command wrapper. Activity rows go to a table named ActivitiesGUIDs with
 * uniqueID and a boType of 'Task' or 'Event'; notes go to NotesGUIDs.
 */
using System;
using System.Data;
using System.Text;

using mivilio.CRM.Data;
using mivilio.CRM.Data.Utilities;

namespace mivilio.CRM.Data.DAO
{
	/// <summary>
	/// Summary description for ActivityOperations.
	/// </summary>
	internal class ActivityOperations
	{
		#region BackEnd Methods

		/// <summary>
		/// A completed activity is a linked task with isCompleted = 1, or a linked event whose
		/// dateDue has already passed; no completion flag is read for events. The id is escaped and
		/// quoted once for each SELECT.
		/// </summary>
		internal static DataSet GetCompletedActivities(string id, string connectionString)
		{
			try
			{
				StringBuilder sbQuery = new StringBuilder();
				sbQuery.Append("SELECT tsk.uniqueID, 'Task' AS 'boType' FROM tasks tsk ");
				sbQuery.Append("INNER JOIN tasks2bo t2b ON tsk.uniqueID = t2b.taskGUID ");
				sbQuery.Append("WHERE t2b.boGUID = '" + Utils.EscapeLiteral(id) + "' AND tsk.isCompleted = 1 ");
				// UNION puts the task and event rows into one result and drops duplicate rows, so
				// both SELECTs must return the same columns in the same order.
				sbQuery.Append("UNION ");
				sbQuery.Append("SELECT evt.uniqueID, 'Event' AS 'boType' FROM events ");
				sbQuery.Append("evt INNER JOIN events2bo e2b ON evt.uniqueID = e2b.eventGUID ");
				sbQuery.Append("WHERE e2b.boGUID = '" + Utils.EscapeLiteral(id) + "' AND ");
				// DateTime.Now.ToString() gives the local time in the current culture's default
				// format. Access Format turns both it and dateDue into text of the same year-first
				// pattern, and the less-than compares those strings.
				sbQuery.Append("Format(evt.dateDue, \"yy:mm:dd hh:mm:ss\") < Format('" + DateTime.Now.ToString() + "', \"yy:mm:dd hh:mm:ss\")");

                return QueryRunner.ExecuteBatch(connectionString, sbQuery.ToString(), "ActivitiesGUIDs");
			}
			catch(Exception e)
			{
				throw e;
			}
		}

		/// <summary>
		/// Selects the same rows as the connection-string overload, but reads links from bo2bo,
		/// where the activity is the slave. dateDue is also returned so that the union can be
		/// sorted.
		/// </summary>
		internal static DataSet GetCompletedActivities(string id, Database database)
		{
			try
			{
				StringBuilder sbQuery = new StringBuilder();
				sbQuery.Append("SELECT tsk.uniqueID, 'Task' AS 'boType', tsk.dateDue FROM tasks tsk ");
				sbQuery.Append("INNER JOIN bo2bo b2b1 ON tsk.uniqueID = b2b1.slaveBOGUID ");
				sbQuery.Append("WHERE b2b1.masterBOGUID = '" + Utils.EscapeLiteral(id) + "' AND tsk.isCompleted = 1 ");
				sbQuery.Append("UNION ");
				sbQuery.Append("SELECT evt.uniqueID, 'Event' AS 'boType', evt.dateDue FROM events evt ");
				sbQuery.Append("INNER JOIN bo2bo b2b2 ON evt.uniqueID = b2b2.slaveBOGUID ");
				sbQuery.Append("WHERE b2b2.masterBOGUID = '" + Utils.EscapeLiteral(id) + "' AND ");
				// The local time is written down to milliseconds and converted by SQL Server with
				// style 21, so dateDue is compared as a datetime, not as text.
				sbQuery.Append("evt.dateDue < CONVERT( datetime, '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:fff") + "', 21 ) ");
				// ORDER BY sorts the whole union, which works because both SELECTs name the column
				// dateDue; the latest due date comes first.
				sbQuery.Append("ORDER BY dateDue DESC");

				DBCommandWrapper cmdWrapper = database.GetDBStringCommandWrapper(sbQuery.ToString());
				DataSet retVal = new DataSet();

				database.LoadDataSet(cmdWrapper, retVal, "ActivitiesGUIDs");
				return retVal;
			}
			catch(Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// Mirrors the completed query: tasks with isCompleted = 0, plus events due now or later,
		/// the complement of the completed test for events.
		/// </summary>
		internal static DataSet GetOpenActivities(string id, string connectionString)
		{
			try
			{
				StringBuilder sbQuery = new StringBuilder();
				sbQuery.Append("SELECT tsk.uniqueID, 'Task' AS 'boType' FROM tasks tsk ");
				sbQuery.Append("INNER JOIN tasks2bo t2b ON tsk.uniqueID = t2b.taskGUID ");
				sbQuery.Append("WHERE t2b.boGUID = '" + Utils.EscapeLiteral(id) + "' AND tsk.isCompleted = 0 ");
				sbQuery.Append("UNION ");
				sbQuery.Append("SELECT evt.uniqueID, 'Event' AS 'boType' FROM events ");
				sbQuery.Append("evt INNER JOIN events2bo e2b ON evt.uniqueID = e2b.eventGUID ");
				sbQuery.Append("WHERE e2b.boGUID = '" + Utils.EscapeLiteral(id) + "' AND ");
				sbQuery.Append("Format(evt.dateDue, \"yy:mm:dd hh:mm:ss\") >= Format('" + DateTime.Now.ToString() + "', \"yy:mm:dd hh:mm:ss\") ");
				
				return QueryRunner.ExecuteBatch(connectionString, sbQuery.ToString(), "ActivitiesGUIDs");
			}
			catch(Exception e)
			{
				throw e;
			}
		}

		internal static DataSet GetOpenActivities(string id, Database database)
		{
			try
			{
				StringBuilder sbQuery = new StringBuilder();
				sbQuery.Append("SELECT tsk.uniqueID, 'Task' AS 'boType', tsk.dateDue FROM tasks tsk ");
				sbQuery.Append("INNER JOIN bo2bo b2b1 ON tsk.uniqueID = b2b1.slaveBOGUID ");
				sbQuery.Append("WHERE b2b1.masterBOGUID = '" + Utils.EscapeLiteral(id) + "' AND tsk.isCompleted = 0 ");
				sbQuery.Append("UNION ");
				sbQuery.Append("SELECT evt.uniqueID, 'Event' AS 'boType', evt.dateDue FROM events evt ");
				sbQuery.Append("INNER JOIN bo2bo b2b2 ON evt.uniqueID = b2b2.slaveBOGUID ");
				sbQuery.Append("WHERE b2b2.masterBOGUID = '" + Utils.EscapeLiteral(id) + "' AND ");
				sbQuery.Append("evt.dateDue >= CONVERT( datetime, '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:fff") + "', 21 )");
				sbQuery.Append("ORDER BY dateDue ASC");

				DBCommandWrapper cmdWrapper = database.GetDBStringCommandWrapper(sbQuery.ToString());
				DataSet retVal = new DataSet();

				database.LoadDataSet(cmdWrapper, retVal, "ActivitiesGUIDs");
				return retVal;
			}
			catch(Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// Writes the current local time to lastActivityDate on the object's row inside the
		/// caller's transaction, so it commits or rolls back with the rest of that work. Any null
		/// argument throws NoNullAllowedException before anything runs.
		/// </summary>
		internal static void SetLastActivityDate(string boType, string boID, Database database, IDbTransaction trans)
		{
			if (boType == null || boID == null || database == null || trans == null)
				throw new NoNullAllowedException();

			// {0} is left for the table name, which string.Format fills below; the time and the
			// escaped id are already part of the text.
			string query = "UPDATE {0} SET lastActivityDate = CONVERT( datetime, '" + 
				DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:fff") + "', 21 ) WHERE uniqueID = '"
				+ Utils.EscapeLiteral(boID) + "'";
			
			// boType is matched case-insensitively against full type names, so
			// "mivilio.CRM.Data.Lead" selects the leads table. Any other type falls to default and
			// no row is updated.
			switch(boType.ToLower())
			{
				case "mivilio.crm.data.account":
					database.ExecuteNonQuery(trans, CommandType.Text, string.Format(query, "accounts"));
					break;

				case "mivilio.crm.data.lead":
					database.ExecuteNonQuery(trans, CommandType.Text, string.Format(query, "leads"));
					break;

				case "mivilio.crm.data.case":
					database.ExecuteNonQuery(trans, CommandType.Text, string.Format(query, "cases"));
					break;

				case "mivilio.crm.data.contact":
					database.ExecuteNonQuery(trans, CommandType.Text, string.Format(query, "contacts"));
					break;

				case "mivilio.crm.data.opportunity":
					database.ExecuteNonQuery(trans, CommandType.Text, string.Format(query, "opportunities"));
					break;

				default:
					break;
			}
		}

		internal static DataSet GetNotes(string id, string connectionString)
		{
			try
			{
				StringBuilder sbQuery = new StringBuilder();
				sbQuery.Append("SELECT nt.uniqueID FROM notes nt ");
				sbQuery.Append("INNER JOIN notes2bo n2b ON nt.uniqueID = n2b.noteGUID ");
				sbQuery.Append("WHERE n2b.boGUID = '" + Utils.EscapeLiteral(id) + "'");

                return QueryRunner.ExecuteBatch(connectionString, sbQuery.ToString(), "NotesGUIDs");
			}
			catch(Exception e)
			{
				throw e;
			}
		}

		/// <summary>
		/// Joining notes to bo2bo keeps only the slave rows that are notes, even though bo2bo also
		/// links other kinds of object.
		/// </summary>
		internal static DataSet GetNotes(string id, Database database)
		{
			try
			{
				StringBuilder sbQuery = new StringBuilder();
				sbQuery.Append("SELECT nt.uniqueID FROM notes nt ");
				sbQuery.Append("INNER JOIN bo2bo b2b ON nt.uniqueID = b2b.slaveBOGUID ");
				sbQuery.Append("WHERE b2b.masterBOGUID = '" + Utils.EscapeLiteral(id) + "'");
				
				DBCommandWrapper cmdWrapper = database.GetDBStringCommandWrapper(sbQuery.ToString());
				DataSet retVal = new DataSet();

				database.LoadDataSet(cmdWrapper, retVal, "NotesGUIDs");
				return retVal;
			}
			catch(Exception ex)
			{
				throw ex;
			}
		}

		#endregion
	}
}
