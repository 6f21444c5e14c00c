/*
 * Case status value that adds a meansClosed flag to the shared id/name record. A new value gets
 * the column from CreateSchema; a loaded value takes it from the source data's schema.
 */
using System;
using System.Data;

namespace mivilio.CRM.Data.MetaData
{
	public class CaseStatusEnumValue : EnumValue
	{
		private const string IDCOL = "caseStatusID";
		private const string NAMECOL = "caseStatus";

		protected internal CaseStatusEnumValue(mivilio.CRM.Security.ICRMUser user) : base(user, IDCOL, NAMECOL)
		{}
		protected internal CaseStatusEnumValue(mivilio.CRM.Security.ICRMUser user, DataSet ds, int rowIndex) : base(user, ds, rowIndex, IDCOL, NAMECOL)
		{}

		public bool MeansClosed
		{
			get
			{
				object obj = DR["meansClosed"];
				// A DBNull cell reads as false.
				return obj != System.DBNull.Value ? (bool)obj : false;
			}
			set {DR["meansClosed"] = value;}
		}

		protected override void CreateSchema(ref DataSet ds)
		{
			// The base call builds the table first, so Tables[0] exists when the extra column is
			// added.
			base.CreateSchema(ref ds);
			
			ds.Tables[0].Columns.Add("meansClosed", typeof(bool)).DefaultValue = 0;
		}
	}
}
