/*
 * Maps task priority records from MetaDataDAO to plain EnumValue objects keyed by the
 * taskPriorityID and taskPriority columns. Static members answer priority questions for any id.
 * The medium value is read once and held in a static field shared by every instance and user.
 */
using System.Data;
using mivilio.CRM.Security;

namespace mivilio.CRM.Data.MetaData
{
	public class TaskPriorityValuesManager : PropertyEnumValuesManager
	{
		private const string IDCOL = "taskPriorityID";
		private const string NAMECOL = "taskPriority";

		public TaskPriorityValuesManager(ICRMUser user)
			: base(user)
		{}

		public override EnumValue[] GetValues()
		{
			DataSet ds = MetaDataDAO.GetTaskPriorities();

			// Null, not empty, when no DataSet, table or rows come back.
			EnumValue[] values = null;
			if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
			{
				values = new EnumValue[ds.Tables[0].Rows.Count];
				for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
					values[i] = new EnumValue(User, ds, i, IDCOL, NAMECOL);
			}
			return values;
		}
		public override EnumValue GetValue(string id)
		{
			DataSet ds = MetaDataDAO.GetTaskPriority(id);
			if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
				return new EnumValue(User, ds, 0, IDCOL, NAMECOL);
			else
				return null;
		}
		public override void RemoveValue(string id)
		{
			MetaDataDAO.RemoveTaskPriority(id);
		}
		public override EnumValue NewValue()
		{
			return new EnumValue(User, IDCOL, NAMECOL);
		}
		protected override void AddValue(EnumValue val)
		{
			MetaDataDAO.AddTaskPriority(val.DS);
		}
		protected override void UpdateValue(EnumValue val)
		{
			MetaDataDAO.UpdateTaskPriority(val.DS);
		}


		/// <summary>
		/// Filled on the first PriorityMediumValue read and not cleared here, so later changes to
		/// priorities are not reflected in it.
		/// </summary>
		private static string _mediumPriorityValue = null;

		public static string PriorityMediumValue
		{
			get
			{
				// If the DAO returns null, the field stays null and the next read queries again.
				if (_mediumPriorityValue == null)
					_mediumPriorityValue = MetaDataDAO.GetTaskPriorityMediumValue();
				return _mediumPriorityValue;
			}
		}
		public static bool MeansHigh(string priority)
		{
			// Checks the DAO on every call, uncached.
			return MetaDataDAO.TaskPriorityMeansHigh(priority);
		}

		public static bool MeansLow(string priority)
		{
			return MetaDataDAO.TaskPriorityMeansLow(priority);
		}
	}
}
