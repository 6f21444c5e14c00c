/*
 * Manages order statuses through MetaDataDAO, wrapping rows in OrderStatusEnumValue so the
 * meansDelivered flag is reachable by cast. A static helper checks that flag for a status id
 * straight from the DAO.
 */
using System.Data;
using mivilio.CRM.Security;

namespace mivilio.CRM.Data.MetaData
{
	public class OrderStatusValuesManager : PropertyEnumValuesManager
	{
		public OrderStatusValuesManager(ICRMUser user)
			: base(user)
		{}

		public override EnumValue[] GetValues()
		{
			DataSet ds = MetaDataDAO.GetOrderStatuses();

			// Null, not empty, when the DAO yields no DataSet, table or rows. Otherwise there is
			// one independent one-row copy per fetched row.
			EnumValue[] values = null;
			if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
			{
				values = new EnumValue[ds.Tables[0].Rows.Count];
				for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
					values[i] = new OrderStatusEnumValue(User, ds, i);
			}
			return values;
		}
		public override EnumValue GetValue(string id)
		{
			DataSet ds = MetaDataDAO.GetOrderStatus(id);
			if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
				return new OrderStatusEnumValue(User, ds, 0);
			else
				return null;
		}
		public override void RemoveValue(string id)
		{
			MetaDataDAO.RemoveOrderStatus(id);
		}
		public override EnumValue NewValue()
		{
			return new OrderStatusEnumValue(User);
		}
		protected override void AddValue(EnumValue val)
		{
			MetaDataDAO.AddOrderStatus(val.DS);
		}
		protected override void UpdateValue(EnumValue val)
		{
			MetaDataDAO.UpdateOrderStatus(val.DS);
		}

		public static bool MeansDelivered(string status)
		{
			// Goes to the DAO on each call, with no caching.
			return MetaDataDAO.OrderStatusMeansDelivered(status);
		}
	}
}
