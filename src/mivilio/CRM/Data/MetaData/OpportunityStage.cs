/*
 * Opportunity stage value that adds meansClosed and meansWon flags to the shared id/name record. A
 * new value gets both columns from CreateSchema; a loaded value must find them in the source data.
 */
using System;
using System.Data;

namespace mivilio.CRM.Data.MetaData
{
	public class OpportunityStageEnumValue : EnumValue
	{
		private const string IDCOL = "opportunityStageID";
		private const string NAMECOL = "opportunityStageName";

		protected internal OpportunityStageEnumValue(mivilio.CRM.Security.ICRMUser user) : base(user, IDCOL, NAMECOL)
		{}
		protected internal OpportunityStageEnumValue(mivilio.CRM.Security.ICRMUser user, DataSet ds, int rowIndex) : base(user, ds, rowIndex, IDCOL, NAMECOL)
		{}

		public bool MeansClosed
		{
			get
			{
				object obj = DR["meansClosed"];
				// A DBNull cell reads as false, so an unset stage counts as neither closed nor
				// won.
				return obj != System.DBNull.Value ? (bool)obj : false;
			}
			set {DR["meansClosed"] = value;}
		}

		public bool MeansWon
		{
			get
			{
				object obj = DR["meansWon"];
				return obj != System.DBNull.Value ? (bool)obj : false;
			}
			set {DR["meansWon"] = value;}
		}

		protected override void CreateSchema(ref DataSet ds)
		{
			// The base call creates the table and its five shared columns before the two flags are
			// appended.
			base.CreateSchema(ref ds);
			
			ds.Tables[0].Columns.Add("meansClosed", typeof(bool)).DefaultValue = 0;
			ds.Tables[0].Columns.Add("meansWon", typeof(bool)).DefaultValue = 0;
		}
	}
}
