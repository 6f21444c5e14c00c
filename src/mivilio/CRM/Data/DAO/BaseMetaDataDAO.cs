/*
 * Maps each CRM lookup list, such as account types, industries, ratings and the lead, case and
 * task statuses, onto one metadata table, so every list gets the same get-all, get-one, add,
 * update and remove operations. Each public method only fixes a table name, a key column and, for
 * listing, a sort column. It then forwards to one of five protected primitives that a
 * storage-specific subclass implements. The class also declares abstract flag queries, such as
 * whether a status means closed, which subclasses answer from flag columns on the same tables. A
 * new lookup list needs its own table plus five forwarding methods that keep the same table and
 * key names.
 */
using System.Data;

namespace mivilio.CRM.Data.DAO
{
	/// <summary>
	/// Holds no state of its own; everything beyond picking table and column names comes from the
	/// subclass, which must override every abstract member before it can be instantiated.
	/// </summary>
	internal abstract class BaseMetaDataDAO : IMetaDataDAO
	{
		protected BaseMetaDataDAO()
		{
		}

		#region IMetaDataDAO Members

		/// <summary>
		/// Returns all rows of tableName sorted by orderByColumn; every list method below passes a
		/// table and sort column fixed in this class.
		/// </summary>
		protected abstract DataSet GetValues( string tableName, string orderByColumn );
		/// <summary>
		/// The id always arrives as a string, whatever the column type, so the subclass decides how
		/// it is compared.
		/// </summary>
		protected abstract DataSet GetValue( string tableName, string idCol, string idValue );
		/// <summary>
		/// idCol tells the subclass which column of the row in data is the table's key.
		/// </summary>
		protected abstract void AddValue( string tableName, string idCol, DataSet data );
		/// <summary>
		/// The subclass reads the key value from the row's own idCol column to choose which stored
		/// row to change.
		/// </summary>
		protected abstract void UpdateValue( string tableName, string idCol, DataSet data );
		protected abstract void RemoveValue( string tableName, string idCol, string idValue );

		#region AccountTypes methods

		/// <summary>
		/// Every group below follows one pattern, and all five methods of a group must pass the
		/// same table and key column, or an update or delete would target a different key than the
		/// one rows were added under.
		/// </summary>
		public DataSet GetAccountTypes()
		{
			return GetValues( "metaAccountTypes", "accountTypeName" );
		}

		/// <summary>
		/// The id is passed through as text; for example GetAccountType("3") becomes a lookup of
		/// accountTypeID against "3" in the subclass.
		/// </summary>
		public DataSet GetAccountType( string id )
		{
			return GetValue( "metaAccountTypes", "accountTypeID", id );
		}

		/// <summary>
		/// This class does not inspect the DataSet; its layout is checked, if at all, by the
		/// subclass.
		/// </summary>
		public void AddAccountType( DataSet data )
		{
			AddValue( "metaAccountTypes", "accountTypeID", data );
		}

		/// <summary>
		/// The row in data must already hold its accountTypeID, since that value, not a separate
		/// argument, identifies the stored row to change.
		/// </summary>
		public void UpdateAccountType( DataSet data )
		{
			UpdateValue( "metaAccountTypes", "accountTypeID", data );
		}

		public void RemoveAccountType( string id )
		{
			RemoveValue( "metaAccountTypes", "accountTypeID", id );
		}

		#endregion AccountTypes methods

		#region Industries methods

		public DataSet GetIndustries()
		{
			return GetValues( "metaIndustries", "industryName" );
		}

		public DataSet GetIndustry( string id )
		{
			return GetValue( "metaIndustries", "industryID", id );
		}

		public void AddIndustry( DataSet data )
		{
			AddValue( "metaIndustries", "industryID", data );
		}

		public void UpdateIndustry( DataSet data )
		{
			UpdateValue( "metaIndustries", "industryID", data );
		}

		public void RemoveIndustry( string id )
		{
			RemoveValue( "metaIndustries", "industryID", id );		
		}

		#endregion Industries methods

		#region AccountOwnerships methods

		public DataSet GetAccountOwnerships()
		{
			return GetValues( "metaAccountOwnerships", "accountOwnershipName" );
		}

		public DataSet GetAccountOwnership( string id )
		{
			return GetValue( "metaAccountOwnerships", "accountOwnershipID", id );
		}

		public void AddAccountOwnership( DataSet data )
		{
			AddValue( "metaAccountOwnerships", "accountOwnershipID", data );
		}

		public void UpdateAccountOwnership( DataSet data )
		{
			UpdateValue( "metaAccountOwnerships", "accountOwnershipID", data );
		}

		public void RemoveAccountOwnership( string id )
		{
			RemoveValue( "metaAccountOwnerships", "accountOwnershipID", id );
		}

		#endregion AccountOwnerships methods

		#region Ratings methods

		public DataSet GetRatings()
		{
			return GetValues( "metaRatings", "ratingName" );
		}

		public DataSet GetRating( string id )
		{
			return GetValue( "metaRatings", "ratingID", id );
		}

		public void AddRating( DataSet data )
		{
			AddValue( "metaRatings", "ratingID", data );
		}

		public void UpdateRating( DataSet data )
		{
			UpdateValue( "metaRatings", "ratingID", data );
		}

		public void RemoveRating( string id )
		{
			RemoveValue( "metaRatings", "ratingID", id );
		}

		#endregion Ratings methods

		#region Salutations methods

		public DataSet GetSalutations()
		{
			return GetValues( "metaSalutations", "salutationName" );
		}

		public DataSet GetSalutation( string id )
		{
			return GetValue( "metaSalutations", "salutationID", id );
		}

		public void AddSalutation( DataSet data )
		{
			AddValue( "metaSalutations", "salutationID", data );
		}

		public void UpdateSalutation( DataSet data )
		{
			UpdateValue( "metaSalutations", "salutationID", data );
		}

		public void RemoveSalutation( string id )
		{
			RemoveValue( "metaSalutations", "salutationID", id );
		}

		#endregion Salutations methods

		#region LeadSources methods

		public DataSet GetLeadSources()
		{
			return GetValues( "metaLeadSources", "leadSourceName" );
		}

		public DataSet GetLeadSource( string id )
		{
			return GetValue( "metaLeadSources", "leadSourceID", id );
		}

		public void AddLeadSource( DataSet data )
		{
			AddValue( "metaLeadSources", "leadSourceID", data );
		}

		public void UpdateLeadSource( DataSet data )
		{
			UpdateValue( "metaLeadSources", "leadSourceID", data );
		}

		public void RemoveLeadSource( string id )
		{
			RemoveValue( "metaLeadSources", "leadSourceID", id );
		}

		#endregion LeadSources methods

		#region LeadStatuses methods

		public DataSet GetLeadStatuses()
		{
			// Lead statuses sort by the leadStatus column itself rather than by a separate name
			// column, so the shown value and the sort key are the same field.
			return GetValues( "metaLeadStatuses", "leadStatus" );
		}

		public DataSet GetLeadStatus( string id )
		{
			return GetValue( "metaLeadStatuses", "leadStatusID", id );
		}

		public void AddLeadStatus( DataSet data )
		{
			AddValue( "metaLeadStatuses", "leadStatusID", data );
		}

		public void UpdateLeadStatus( DataSet data )
		{
			UpdateValue( "metaLeadStatuses", "leadStatusID", data );
		}

		public void RemoveLeadStatus( string id )
		{
			RemoveValue( "metaLeadStatuses", "leadStatusID", id );
		}

		#endregion LeadStatuses methods

		#region CampaignTypes methods

		public DataSet GetCampaignTypes()
		{
			return GetValues( "metaCampaignTypes", "campaignTypeName" );
		}

		public DataSet GetCampaignType( string id )
		{
			return GetValue( "metaCampaignTypes", "campaignTypeID", id );
		}

		public void AddCampaignType( DataSet data )
		{
			AddValue( "metaCampaignTypes", "campaignTypeID", data );
		}

		public void UpdateCampaignType( DataSet data )
		{
			UpdateValue( "metaCampaignTypes", "campaignTypeID", data );
		}

		public void RemoveCampaignType( string id )
		{
			RemoveValue( "metaCampaignTypes", "campaignTypeID", id );
		}

		#endregion CampaignTypes methods

		#region CampaignStatuses methods

		public DataSet GetCampaignStatuses()
		{
			// As with lead statuses, the status text is also the sort column.
			return GetValues( "metaCampaignStatuses", "campaignStatus" );
		}

		public DataSet GetCampaignStatus( string id )
		{
			return GetValue( "metaCampaignStatuses", "campaignStatusID", id );
		}

		public void AddCampaignStatus( DataSet data )
		{
			AddValue( "metaCampaignStatuses", "campaignStatusID", data );
		}

		public void UpdateCampaignStatus( DataSet data )
		{
			UpdateValue( "metaCampaignStatuses", "campaignStatusID", data );
		}

		public void RemoveCampaignStatus( string id )
		{
			RemoveValue( "metaCampaignStatuses", "campaignStatusID", id );
		}

		#endregion CampaignStatuses methods

		#region TaskStatuses methods

		/// <summary>
		/// The subclass answers TaskStatusMeansCompleted and GetTaskStatusCompletedValue from this
		/// same table, so removing or editing a row here can change their answers.
		/// </summary>
		public DataSet GetTaskStatuses()
		{
			return GetValues( "metaTaskStatuses", "taskStatusName" );
		}

		public DataSet GetTaskStatus( string id )
		{
			return GetValue( "metaTaskStatuses", "taskStatusID", id );
		}

		public void AddTaskStatus( DataSet data )
		{
			AddValue( "metaTaskStatuses", "taskStatusID", data );
		}

		public void UpdateTaskStatus( DataSet data )
		{
			UpdateValue( "metaTaskStatuses", "taskStatusID", data );
		}

		public void RemoveTaskStatus( string id )
		{
			RemoveValue( "metaTaskStatuses", "taskStatusID", id );
		}

		#endregion TaskStatuses methods

		#region TaskTypes methos

		public DataSet GetTaskTypes()
		{
			return GetValues( "metaTaskTypes", "taskTypeName" );
		}

		public DataSet GetTaskType( string id )
		{
			return GetValue( "metaTaskTypes", "taskTypeID", id );
		}

		public void AddTaskType( DataSet data )
		{
			AddValue( "metaTaskTypes", "taskTypeID", data );
		}

		public void UpdateTaskType( DataSet data )
		{
			UpdateValue( "metaTaskTypes", "taskTypeID", data );
		}

		public void RemoveTaskType( string id )
		{
			RemoveValue( "metaTaskTypes", "taskTypeID", id );
		}

		/// <summary>
		/// Takes the task type's display name, not its taskTypeID.
		/// </summary>
		public abstract bool TaskTypeIsEmail( string type );

		#endregion TaskTypes methods

		#region OpportunityStages methods

		/// <summary>
		/// Opportunity stages carry two separate meanings, won and closed, which are queried by the
		/// abstract methods at the end of the class.
		/// </summary>
		public DataSet GetOpportunityStages()
		{
			return GetValues( "metaOpportunityStages", "opportunityStageName" );
		}

		public DataSet GetOpportunityStage( string id )
		{
			return GetValue( "metaOpportunityStages", "opportunityStageID", id );
		}

		public void AddOpportunityStage( DataSet data )
		{
			AddValue( "metaOpportunityStages", "opportunityStageID", data );
		}

		public void UpdateOpportunityStage( DataSet data )
		{
			UpdateValue( "metaOpportunityStages", "opportunityStageID", data );
		}

		public void RemoveOpportunityStage( string id )
		{
			RemoveValue( "metaOpportunityStages", "opportunityStageID", id );
		}

		#endregion OpportunityStages methods

		#region OpportunityTypes methods

		public DataSet GetOpportunityTypes()
		{
			return GetValues( "metaOpportunityTypes", "opportunityTypeName" );
		}

		public DataSet GetOpportunityType( string id )
		{
			return GetValue( "metaOpportunityTypes", "opportunityTypeID", id );
		}

		public void AddOpportunityType( DataSet data )
		{
			AddValue( "metaOpportunityTypes", "opportunityTypeID", data );
		}

		public void UpdateOpportunityType( DataSet data )
		{
			UpdateValue( "metaOpportunityTypes", "opportunityTypeID", data );
		}

		public void RemoveOpportunityType( string id )
		{
			RemoveValue( "metaOpportunityTypes", "opportunityTypeID", id );
		}

		#endregion OpportunityTypes methods

		#region CaseStatuses methods

		public DataSet GetCaseStatuses()
		{
			// The case status text doubles as the sort column.
			return GetValues( "metaCaseStatuses", "caseStatus" );
		}

		public DataSet GetCaseStatus( string id )
		{
			return GetValue( "metaCaseStatuses", "caseStatusID", id );
		}

		public void AddCaseStatus( DataSet data )
		{
			AddValue( "metaCaseStatuses", "caseStatusID", data );
		}

		public void UpdateCaseStatus( DataSet data )
		{
			UpdateValue( "metaCaseStatuses", "caseStatusID", data );
		}

		public void RemoveCaseStatus( string id )
		{
			RemoveValue( "metaCaseStatuses", "caseStatusID", id );
		}

		/// <summary>
		/// Takes the case status text, not its caseStatusID, as the value to test.
		/// </summary>
		public abstract bool CaseStatusMeansClosed( string status );

		#endregion CaseStatuses methods

		#region CaseTypes methods

		public DataSet GetCaseTypes()
		{
			// Case types sort by the caseType text itself.
			return GetValues( "metaCaseTypes", "caseType" );
		}

		public DataSet GetCaseType( string id )
		{
			return GetValue( "metaCaseTypes", "caseTypeID", id );
		}

		public void AddCaseType( DataSet data )
		{
			AddValue( "metaCaseTypes", "caseTypeID", data );
		}

		public void UpdateCaseType( DataSet data )
		{
			UpdateValue( "metaCaseTypes", "caseTypeID", data );
		}

		public void RemoveCaseType( string id )
		{
			RemoveValue( "metaCaseTypes", "caseTypeID", id );
		}

		#endregion CaseTypes methods

		#region CaseOrigins methods

		/// <summary>
		/// Case origins, like most lists here, take part in no flag query; only the case status,
		/// opportunity stage, task status and task type tables do.
		/// </summary>
		public DataSet GetCaseOrigins()
		{
			return GetValues( "metaCaseOrigins", "caseOriginName" );
		}

		public DataSet GetCaseOrigin( string id )
		{
			return GetValue( "metaCaseOrigins", "caseOriginID", id );
		}

		public void AddCaseOrigin( DataSet data )
		{
			AddValue( "metaCaseOrigins", "caseOriginID", data );
		}

		public void UpdateCaseOrigin( DataSet data )
		{
			UpdateValue( "metaCaseOrigins", "caseOriginID", data );
		}

		public void RemoveCaseOrigin( string id )
		{
			RemoveValue( "metaCaseOrigins", "caseOriginID", id );
		}

		#endregion CaseOrigins methods


		/// <summary>
		/// OpportunityStageMeansWon and OpportunityStageMeansClosed are answered separately, so a
		/// stage may answer true to either, both or neither.
		/// </summary>
		public abstract bool OpportunityStageMeansWon( string stage );
		public abstract bool OpportunityStageMeansClosed( string stage );
		public abstract bool TaskStatusMeansCompleted( string status );
		/// <summary>
		/// These two work in the reverse direction of TaskTypeIsEmail and TaskStatusMeansCompleted:
		/// they return the display name of the flagged row instead of testing a given name.
		/// </summary>
		public abstract string GetTaskTypeEmailValue();
		public abstract string GetTaskStatusCompletedValue();

		#endregion

	}
}
