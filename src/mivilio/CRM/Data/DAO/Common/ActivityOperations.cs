/*
 * Builds queries that return the GUIDs of non-deleted tasks, events and notes attached to one
 * business object, found through the Bo2Bo link table where that object is the master and the
 * activity is the slave. The two activity methods each union a task query with an event query,
 * while GetNotes runs one plain query. The methods hold no state and can be called in any order.
 */
using System;
using System.Data;
using mivilio.CRM.Data.View;
using mivilio.CRM.Data.DAO.Exceptions;

namespace mivilio.CRM.Data.DAO.Common
{
	internal sealed class ActivityOperations
	{
		public static DataSet GetCompletedActivities(string id)
		{
			Query query;
			// Both branches select the same three columns in the same order (uniqueID, a literal
			// type tag, dateDue), since a union pairs columns by position.
			QueryUnion union = new QueryUnion();

			#region Form tasks subquery
			query = new Query();
			query.Select.Add(new SelectColumn(TaskDAO.Table, TaskDAO.Columns.UniqueID));
			// The constant tag is the only way a caller can tell which table each GUID in the
			// merged result came from.
			query.Select.Add(new SelectValue("Task", "boType"));
			query.Select.Add(new SelectColumn(TaskDAO.Table, TaskDAO.Columns.DateDue));
			// Joining on SlaveBOGUID and then filtering on MasterBOGUID keeps only tasks linked
			// under the given id, not objects that id is linked under.
			query.Join.Add(new JoinKey(TaskDAO.Table, TaskDAO.Columns.UniqueID, Bo2BoDAO.Table, Bo2BoDAO.Columns.SlaveBOGUID));
			query.Where.Add(new Filter(TaskDAO.Table, TaskDAO.Columns.IsCompleted, Operator.Equal, TaskDAO.IsCompleted.True));
			query.Where.Add(new Filter(TaskDAO.Table, TaskDAO.Columns.IsDeleted, Operator.Equal, false));
			query.Where.Add(new Filter(Bo2BoDAO.Table, Bo2BoDAO.Columns.MasterBOGUID, Operator.Equal, id));
			union.Add(query);
			#endregion Form tasks subquery

			#region Form events subquery
			query = new Query();
			query.Select.Add(new SelectColumn(EventDAO.Table, EventDAO.Columns.UniqueID));
			query.Select.Add(new SelectValue("Event", "boType"));
			query.Select.Add(new SelectColumn(EventDAO.Table, EventDAO.Columns.DateDue));
			query.Join.Add(new JoinKey(EventDAO.Table, EventDAO.Columns.UniqueID, Bo2BoDAO.Table, Bo2BoDAO.Columns.SlaveBOGUID));
			// Events have no completion flag here, so one counts as completed once its due date
			// has passed; an event due at 09:00 is completed when read at 10:00.
			query.Where.Add(new Filter(EventDAO.Columns.DateDue, Operator.LessThan, DateTime.Now));
			query.Where.Add(new Filter(EventDAO.Table, EventDAO.Columns.IsDeleted, Operator.Equal, false));
			query.Where.Add(new Filter(Bo2BoDAO.Table, Bo2BoDAO.Columns.MasterBOGUID, Operator.Equal, id));
			query.OrderBy.Add(new OrderByColumn(EventDAO.Columns.DateDue, OrderType.DESC));
			union.Add(query);
			#endregion Form events subquery

			return DAOManager.GetInstance().Database.ExecuteQuery(union, "ActivitiesGUIDs");
		}

		public static DataSet GetOpenActivities(string id)
		{
			Query query;
			QueryUnion union = new QueryUnion();

			#region Form tasks subquery
			query = new Query();
			query.Select.Add(new SelectColumn(TaskDAO.Table, TaskDAO.Columns.UniqueID));
			query.Select.Add(new SelectValue("Task", "boType"));
			query.Select.Add(new SelectColumn(TaskDAO.Table, TaskDAO.Columns.DateDue));
			query.Join.Add(new JoinKey(TaskDAO.Table, TaskDAO.Columns.UniqueID, Bo2BoDAO.Table, Bo2BoDAO.Columns.SlaveBOGUID));
			// The mirror of the completed query: the same joins and filters, but with the opposite
			// IsCompleted value.
			query.Where.Add(new Filter(TaskDAO.Table, TaskDAO.Columns.IsCompleted, Operator.Equal, TaskDAO.IsCompleted.False));
			query.Where.Add(new Filter(TaskDAO.Table, TaskDAO.Columns.IsDeleted, Operator.Equal, false));
			query.Where.Add(new Filter(Bo2BoDAO.Table, Bo2BoDAO.Columns.MasterBOGUID, Operator.Equal, id));
			union.Add(query);
			#endregion Form tasks subquery

			#region Form events subquery
			query = new Query();
			query.Select.Add(new SelectColumn(EventDAO.Table, EventDAO.Columns.UniqueID));
			query.Select.Add(new SelectValue("Event", "boType"));
			query.Select.Add(new SelectColumn(EventDAO.Table, EventDAO.Columns.DateDue));
			query.Join.Add(new JoinKey(EventDAO.Table, EventDAO.Columns.UniqueID, Bo2BoDAO.Table, Bo2BoDAO.Columns.SlaveBOGUID));
			// GreaterOrEqual is the complement of the LessThan used for completed events, so an
			// event due at the exact moment of the call counts as open.
			query.Where.Add(new Filter(EventDAO.Columns.DateDue, Operator.GreaterOrEqual, DateTime.Now));
			query.Where.Add(new Filter(EventDAO.Table, EventDAO.Columns.IsDeleted, Operator.Equal, false));
			query.Where.Add(new Filter(Bo2BoDAO.Table, Bo2BoDAO.Columns.MasterBOGUID, Operator.Equal, id));
			query.OrderBy.Add(new OrderByColumn(EventDAO.Columns.DateDue, OrderType.ASC));
			union.Add(query);
			#endregion Form events subquery

			return DAOManager.GetInstance().Database.ExecuteQuery(union, "ActivitiesGUIDs");
		}

		/// <summary>
		/// Notes carry no due date or type tag, so this is one query with no union, and its result
		/// table is named NotesGUIDs.
		/// </summary>
		public static DataSet GetNotes(string id)
		{
			Query query;

			#region Form notes subquery
			query = new Query();
			query.Select.Add(new SelectColumn(NoteDAO.Table, NoteDAO.Columns.UniqueID));
			query.Join.Add(new JoinKey(NoteDAO.Table, NoteDAO.Columns.UniqueID, Bo2BoDAO.Table, Bo2BoDAO.Columns.SlaveBOGUID));
			query.Where.Add(new Filter(NoteDAO.Table, NoteDAO.Columns.IsDeleted, Operator.Equal, false));
			query.Where.Add(new Filter(Bo2BoDAO.Table, Bo2BoDAO.Columns.MasterBOGUID, Operator.Equal, id));
			#endregion Form notes subquery

			return DAOManager.GetInstance().Database.ExecuteQuery(query, "NotesGUIDs");
		}

	}
}
