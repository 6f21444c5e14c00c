/*
 * Keeps the list of industries. Rows read through the DAO become EnumValues over the industryID
 * and industryName columns, and saves and removals go back to the DAO. GetManager finds this class
 * by the name "Industry".
 */
using System.Data;
using mivilio.CRM.Security;

namespace mivilio.CRM.Data.MetaData
{
	public class IndustryValuesManager : PropertyEnumValuesManager
	{
		private const string IDCOL = "industryID";
		private const string NAMECOL = "industryName";

		public IndustryValuesManager(ICRMUser user)
			: base(user)
		{}

		public override EnumValue[] GetValues()
		{
			DataSet ds = MetaDataDAO.GetIndustries();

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
			DataSet ds = MetaDataDAO.GetIndustry(id);
			// A missing DataSet, table or row means the id is unknown, and null is returned.
			if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
				return new EnumValue(User, ds, 0, IDCOL, NAMECOL);
			else
				return null;
		}
		public override void RemoveValue(string id)
		{
			MetaDataDAO.RemoveIndustry(id);
		}
		public override EnumValue NewValue()
		{
			return new EnumValue(User, IDCOL, NAMECOL);
		}
		protected override void AddValue(EnumValue val)
		{
			MetaDataDAO.AddIndustry(val.DS);
		}
		protected override void UpdateValue(EnumValue val)
		{
			MetaDataDAO.UpdateIndustry(val.DS);
		}
	}
}
