/*
 * Manages task types through MetaDataDAO, wrapping rows in TaskTypeEnumValue so the isEmail flag
 * is reachable by cast. Static members check that flag for an id, and the email value is cached
 * once in a static field shared by all instances.
 */
using System.Data;
using mivilio.CRM.Security;

namespace mivilio.CRM.Data.MetaData
{
	public class TaskTypeValuesManager : PropertyEnumValuesManager
	{
		public TaskTypeValuesManager(ICRMUser user)
			: base(user)
		{}

		public override EnumValue[] GetValues()
		{
			DataSet ds = MetaDataDAO.GetTaskTypes();

			// Null, not empty, when the DAO returns no DataSet, table or rows.
			EnumValue[] values = null;
			if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
			{
				values = new EnumValue[ds.Tables[0].Rows.Count];
				for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
					values[i] = new TaskTypeEnumValue(User, ds, i);
			}
			return values;
		}
		public override EnumValue GetValue(string id)
		{
			DataSet ds = MetaDataDAO.GetTaskType(id);
			if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
				return new TaskTypeEnumValue(User, ds, 0);
			else
				return null;
		}
		public override void RemoveValue(string id)
		{
			MetaDataDAO.RemoveTaskType(id);
		}
		public override EnumValue NewValue()
		{
			return new TaskTypeEnumValue(User);
		}
		protected override void AddValue(EnumValue val)
		{
			MetaDataDAO.AddTaskType(val.DS);
		}
		protected override void UpdateValue(EnumValue val)
		{
			MetaDataDAO.UpdateTaskType(val.DS);
		}


		/// <summary>
		/// Set on the first EmailValue read and not cleared by saves or removals here.
		/// </summary>
		private static string _emailValue = null;

		public static bool IsEmail(string type)
		{
			// Queries the DAO on every call; only EmailValue is cached.
			return MetaDataDAO.TaskTypeIsEmail(type);
		}

		public static string EmailValue
		{
			get
			{
				// A null DAO result is not cached, so the next read queries again.
				if (_emailValue == null)
					_emailValue = MetaDataDAO.GetTaskTypeEmailValue();
				return _emailValue;
			}
		}
	}
}
