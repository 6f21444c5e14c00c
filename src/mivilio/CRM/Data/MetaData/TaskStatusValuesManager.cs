/*
 * Manages task statuses through MetaDataDAO, wrapping rows in TaskStatusEnumValue. A static
 * CompletedValue is cached across all instances and is cleared whenever a value is saved through
 * this manager, so the next read re-queries the DAO.
 */
using System.Data;
using mivilio.CRM.Security;

namespace mivilio.CRM.Data.MetaData
{
	public class TaskStatusValuesManager : PropertyEnumValuesManager
	{
		public TaskStatusValuesManager(ICRMUser user)
			: base(user)
		{}

		public override EnumValue[] GetValues()
		{
			DataSet ds = MetaDataDAO.GetTaskStatuses();

			// Null when the DAO yields no DataSet, table or rows.
			EnumValue[] values = null;
			if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
			{
				values = new EnumValue[ds.Tables[0].Rows.Count];
				for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
					values[i] = new TaskStatusEnumValue(User, ds, i);
			}
			return values;
		}
		public override EnumValue GetValue(string id)
		{
			DataSet ds = MetaDataDAO.GetTaskStatus(id);
			if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
				return new TaskStatusEnumValue(User, ds, 0);
			else
				return null;
		}
		public override void RemoveValue(string id)
		{
			MetaDataDAO.RemoveTaskStatus(id);
		}
		public override EnumValue NewValue()
		{
			return new TaskStatusEnumValue(User);
		}
		protected override void AddValue(EnumValue val)
		{
			MetaDataDAO.AddTaskStatus(val.DS);
		}
		protected override void UpdateValue(EnumValue val)
		{
			MetaDataDAO.UpdateTaskStatus(val.DS);
		}
		public override void SaveValue(EnumValue val)
		{
			// The cache is cleared only after the base save returns. If the save throws, the old
			// cached value stays.
			base.SaveValue(val);
			_completedValue = null;
		}


		private static string _completedValue = null;

		public static string CompletedValue
		{
			get
			{
				// A null DAO result leaves the field null, so the next read queries again.
				if (_completedValue == null)
					_completedValue = MetaDataDAO.GetTaskStatusCompletedValue();
				return _completedValue;
			}
		}
		public static bool MeansCompleted(string status)
		{
			return MetaDataDAO.TaskStatusMeansCompleted(status);
		}
	}
}
