/*
 * Manages opportunity stages through MetaDataDAO, wrapping each fetched row in an
 * OpportunityStageEnumValue so callers can cast results to reach MeansClosed and MeansWon. Static
 * helpers answer those questions for a stage id without loading a value.
 */
using System.Data;
using mivilio.CRM.Security;

namespace mivilio.CRM.Data.MetaData
{
	public class OpportunityStageValuesManager : PropertyEnumValuesManager
	{
		public OpportunityStageValuesManager(ICRMUser user)
			: base(user)
		{}

		public override EnumValue[] GetValues()
		{
			DataSet ds = MetaDataDAO.GetOpportunityStages();

			// Null rather than an empty array when no DataSet, table or row comes back. Otherwise
			// there is one value per row, in row order.
			EnumValue[] values = null;
			if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
			{
				values = new EnumValue[ds.Tables[0].Rows.Count];
				for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
					values[i] = new OpportunityStageEnumValue(User, ds, i);
			}
			return values;
		}
		public override EnumValue GetValue(string id)
		{
			DataSet ds = MetaDataDAO.GetOpportunityStage(id);
			if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
				return new OpportunityStageEnumValue(User, ds, 0);
			else
				return null;
		}
		public override void RemoveValue(string id)
		{
			MetaDataDAO.RemoveOpportunityStage(id);
		}
		public override EnumValue NewValue()
		{
			return new OpportunityStageEnumValue(User);
		}
		protected override void AddValue(EnumValue val)
		{
			MetaDataDAO.AddOpportunityStage(val.DS);
		}
		protected override void UpdateValue(EnumValue val)
		{
			MetaDataDAO.UpdateOpportunityStage(val.DS);
		}

		public static bool MeansClosed(string stage)
		{
			// Queries the DAO on every call; nothing is cached here.
			return MetaDataDAO.OpportunityStageMeansClosed(stage);
		}

		public static bool MeansWon(string stage)
		{
			return MetaDataDAO.OpportunityStageMeansWon(stage);
		}
	}
}
