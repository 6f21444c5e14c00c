/*
 * Task type value that adds an isEmail flag to the shared id/name record. New values get the
 * column from CreateSchema; loaded values take it from the source data.
 */
using System;
using System.Data;

namespace mivilio.CRM.Data.MetaData
{
	public class TaskTypeEnumValue : EnumValue
	{
		private const string IDCOL = "taskTypeID";
		private const string NAMECOL = "taskTypeName";

		protected internal TaskTypeEnumValue(mivilio.CRM.Security.ICRMUser user) : base(user, IDCOL, NAMECOL)
		{}
		protected internal TaskTypeEnumValue(mivilio.CRM.Security.ICRMUser user, DataSet ds, int rowIndex) : base(user, ds, rowIndex, IDCOL, NAMECOL)
		{}

		public bool IsEmail 
		{
			get 
			{
				object o = DR["isEmail"]; 
				// A DBNull cell reads as false.
				return (o == System.DBNull.Value) ? false : (bool) o; 
			}
			set {DR["isEmail"] = value;}
		}

		protected override void CreateSchema(ref DataSet ds)
		{
			// The base table is created first, so the flag column can be added to Tables[0].
			base.CreateSchema(ref ds);
			
			ds.Tables[0].Columns.Add("isEmail", typeof(bool)).DefaultValue = 0;
		}
	}
}
