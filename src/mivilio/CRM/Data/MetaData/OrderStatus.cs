/*
 * Order status value that adds a meansDelivered flag to the shared id/name record. A new value
 * gets the column from CreateSchema; a loaded value must find it in the source data.
 */
using System;
using System.Data;

namespace mivilio.CRM.Data.MetaData
{
	public class OrderStatusEnumValue : EnumValue
	{
		private const string IDCOL = "orderStatusID";
		private const string NAMECOL = "orderStatus";

		protected internal OrderStatusEnumValue(mivilio.CRM.Security.ICRMUser user) : base(user, IDCOL, NAMECOL)
		{}
		protected internal OrderStatusEnumValue(mivilio.CRM.Security.ICRMUser user, DataSet ds, int rowIndex) : base(user, ds, rowIndex, IDCOL, NAMECOL)
		{}

		public bool MeansDelivered
		{
			get
			{
				object obj = DR["meansDelivered"];
				// A DBNull cell reads as false.
				return obj != System.DBNull.Value ? (bool)obj : false;
			}
			set {DR["meansDelivered"] = value;}
		}

		protected override void CreateSchema(ref DataSet ds)
		{
			// The base schema is built first so that Tables[0] exists.
			base.CreateSchema(ref ds);
			
			ds.Tables[0].Columns.Add("meansDelivered", typeof(bool)).DefaultValue = 0;
		}
	}
}
