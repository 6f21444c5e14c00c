/*
 * Keeps the list of case statuses. Unlike the other value managers, it wraps rows in
 * CaseStatusEnumValue, which takes no column names here. It also answers, through the DAO, whether
 * a status counts as closed. GetManager finds it by the name "CaseStatus".
 */
using System.Data;
using mivilio.CRM.Security;

namespace mivilio.CRM.Data.MetaData
{
	public class CaseStatusValuesManager : PropertyEnumValuesManager
	{
		public CaseStatusValuesManager(ICRMUser user)
			: base(user)
		{}

		public override EnumValue[] GetValues()
		{
			DataSet ds = MetaDataDAO.GetCaseStatuses();

			EnumValue[] values = null;
			if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
			{
				values = new EnumValue[ds.Tables[0].Rows.Count];
				for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
					values[i] = new CaseStatusEnumValue(User, ds, i);
			}
			return values;
		}
		public override EnumValue GetValue(string id)
		{
			DataSet ds = MetaDataDAO.GetCaseStatus(id);
			if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
				return new CaseStatusEnumValue(User, ds, 0);
			else
				return null;
		}
		public override void RemoveValue(string id)
		{
			MetaDataDAO.RemoveCaseStatus(id);
		}
		public override EnumValue NewValue()
		{
			return new CaseStatusEnumValue(User);
		}
		protected override void AddValue(EnumValue val)
		{
			MetaDataDAO.AddCaseStatus(val.DS);
		}
		protected override void UpdateValue(EnumValue val)
		{
			MetaDataDAO.UpdateCaseStatus(val.DS);
		}

		/// <summary>
		/// Static, so no user or manager instance is needed. The answer comes entirely from the
		/// DAO.
		/// </summary>
		public static bool MeansClosed(string status)
		{
			return MetaDataDAO.CaseStatusMeansClosed(status);
		}
	}
}
