/*
 * Serves the account ownership picklist through the PropertyEnumValuesManager contract: each
 * override forwards to the matching MetaDataDAO call, and rows come back as EnumValue objects
 * reading the accountOwnershipID and accountOwnershipName columns.
 */
using System.Data;
using mivilio.CRM.Security;

namespace mivilio.CRM.Data.MetaData
{
	public class AccountOwnershipValuesManager : PropertyEnumValuesManager
	{
		private const string IDCOL = "accountOwnershipID";
		private const string NAMECOL = "accountOwnershipName";

		public AccountOwnershipValuesManager(ICRMUser user)
			: base(user)
		{}

		public override EnumValue[] GetValues()
		{
			DataSet ds = MetaDataDAO.GetAccountOwnerships();

			EnumValue[] values = null;
			// A missing DataSet, a missing table or zero rows gives null rather than an empty
			// array; CRMProperty's enumeration loading checks for null.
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
			DataSet ds = MetaDataDAO.GetAccountOwnership(id);
			// Only the first row is used; an id with no row yields null.
			if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
				return new EnumValue(User, ds, 0, IDCOL, NAMECOL);
			else
				return null;
		}
		public override void RemoveValue(string id)
		{
			MetaDataDAO.RemoveAccountOwnership(id);
		}
		public override EnumValue NewValue()
		{
			return new EnumValue(User, IDCOL, NAMECOL);
		}
		/// <summary>
		/// The DAO receives the DataSet the EnumValue carries, so new and changed values are
		/// written from it.
		/// </summary>
		protected override void AddValue(EnumValue val)
		{
			MetaDataDAO.AddAccountOwnership(val.DS);
		}
		protected override void UpdateValue(EnumValue val)
		{
			MetaDataDAO.UpdateAccountOwnership(val.DS);
		}
	}
}
