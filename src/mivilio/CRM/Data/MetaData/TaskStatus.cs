/*
 * Task status value that adds a meansCompleted flag to the shared id/name record. A new value gets
 * the column from CreateSchema; a loaded value takes it from the source schema.
 */
using System;
using System.Data;

namespace mivilio.CRM.Data.MetaData
{
	public class TaskStatusEnumValue : EnumValue
	{
		private const string IDCOL = "taskStatusID";
		private const string NAMECOL = "taskStatusName";

		protected internal TaskStatusEnumValue(mivilio.CRM.Security.ICRMUser user) : base(user, IDCOL, NAMECOL)
		{}
		protected internal TaskStatusEnumValue(mivilio.CRM.Security.ICRMUser user, DataSet ds, int rowIndex) : base(user, ds, rowIndex, IDCOL, NAMECOL)
		{}

		public bool MeansCompleted
		{
			get
			{
				object obj = DR["meansCompleted"];
				// A DBNull cell reads as false.
				return obj != System.DBNull.Value ? (bool)obj : false;
			}
			set {DR["meansCompleted"] = value;}
		}

		protected override void CreateSchema(ref DataSet ds)
		{
			// The base schema is built first, so Tables[0] exists for the extra column.
			base.CreateSchema(ref ds);
			
			ds.Tables[0].Columns.Add("meansCompleted", typeof(bool)).DefaultValue = 0;
		}
	}
}
