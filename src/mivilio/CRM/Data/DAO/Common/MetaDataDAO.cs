/*
 * Reads and maintains the CRM's lookup lists, such as account types, industries, lead sources,
 * task priorities, case origins and order statuses, each kept in its own table with an ID column
 * and a name column. Every explicit interface member picks a table and column pair from the nested
 * constant classes and hands it to one of five shared helpers: list a table sorted by name, fetch
 * one row by ID, or insert, update or delete a row. A second group of private predicates reads
 * flag columns such as meansClosed, meansWon or isEmail, either to test whether a given name
 * carries that meaning or to return the first name that does. All reads go through a Query object
 * run by the database that DAOManager.GetInstance() exposes, and writes go through DataObject. The
 * class keeps no fields, so calls need no particular order.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using mivilio.CRM.Data.View;
using mivilio.CRM.Data;

namespace mivilio.CRM.Data.DAO.Common
{
	/// <summary>
	/// Every interface member is implemented explicitly, so callers reach them only through an
	/// IMetaDataDAO reference, and inside the class the unqualified names resolve to the private
	/// helpers.
	/// </summary>
	internal sealed class MetaDataDAO : IMetaDataDAO
	{
		/// <summary>
		/// Table-name constants, one per lookup list. The same constant feeds the list, fetch,
		/// insert, update and delete paths, and where a predicate exists it is also passed as the
		/// second argument of ExecuteQuery, so changing one value moves every operation on that
		/// list at once.
		/// </summary>
		private class Tables
		{
			/// <summary>
			/// The predicates below use only CaseStatuses, OpportunityStages, TaskPriorities,
			/// TaskTypes, TaskStatuses and OrderStatuses; the other tables are used only through
			/// the five shared helpers.
			/// </summary>
			public const string AccountTypes = "metaAccountTypes";
			public const string Industries = "metaIndustries";
			public const string AccountOwnerships = "metaAccountOwnerships";
			public const string Ratings = "metaRatings";
			public const string Salutations = "metaSalutations";
			public const string LeadSources = "metaLeadSources";
			public const string LeadStatuses = "metaLeadStatuses";
			public const string CampaignTypes = "metaCampaignTypes";
			public const string CampaignStatuses = "metaCampaignStatuses";
			public const string TaskStatuses = "metaTaskStatuses";
			public const string TaskTypes = "metaTaskTypes";
			public const string TaskPriorities = "metaTaskPriorities";
			public const string OpportunityStages = "metaOpportunityStages";
			public const string OpportunityTypes = "metaOpportunityTypes";
			public const string CaseStatuses = "metaCaseStatuses";
			public const string CasePriorities = "metaCasePriorities";
			public const string CaseTypes = "metaCaseTypes";
			public const string CaseOrigins = "metaCaseOrigins";
			//	documents
			public const string DocumentCategories="MSCRMMETADOCUMENTCATEGORIES";
			public const string OrderStatuses = "metaOrderStatuses";
		}

		/// <summary>
		/// ID and name column constants, paired per table. The name constant sets the ORDER BY of
		/// each list and, for the tables with predicates, is also the column matched against the
		/// caller's value. It must equal the real column name even where it lacks a Name suffix,
		/// for example LeadStatusName holds "leadStatus".
		/// </summary>
		private class Columns
		{
			public const string AccountTypeName = "accountTypeName";
			public const string AccountTypeID = "accountTypeID";
			public const string IndustryName = "industryName";
			public const string IndustryID = "industryID";
			public const string AccountOwnershipName = "accountOwnershipName";
			public const string AccountOwnershipID = "accountOwnershipID";
			public const string RatingName = "ratingName";
			public const string RatingID = "ratingID";
			public const string SalutationName = "salutationName";
			public const string SalutationID = "salutationID";
			public const string LeadSourceName = "leadSourceName";
			public const string LeadSourceID = "leadSourceID";
			public const string LeadStatusName = "leadStatus";
			public const string LeadStatusID = "leadStatusID";
			public const string CampaignTypeName = "campaignTypeName";
			public const string CampaignTypeID = "campaignTypeID";
			public const string CampaignStatusName = "campaignStatus";
			public const string CampaignStatusID = "campaignStatusID";
			public const string TaskStatusName = "taskStatusName";
			public const string TaskStatusID = "taskStatusID";
			public const string TaskTypeName = "taskTypeName";
			public const string TaskTypeID = "taskTypeID";
			public const string TaskPriorityName = "taskPriority";
			public const string TaskPriorityID = "taskPriorityID";
			public const string OpportunityStageName = "opportunityStageName";
			public const string OpportunityStageID = "opportunityStageID";
			public const string OpportunityTypeName = "opportunityTypeName";
			public const string OpportunityTypeID = "opportunityTypeID";
			public const string CaseStatusName = "caseStatus";
			public const string CaseStatusID = "caseStatusID";
			public const string CasePriorityName = "casePriority";
			public const string CasePriorityID = "casePriorityID";
			public const string CaseTypeName = "caseType";
			public const string CaseTypeID = "caseTypeID";
			public const string CaseOriginName = "caseOriginName";
			public const string CaseOriginID = "caseOriginID";	
			public const string DocumentCategoryName="documentCategoryName";
			public const string DocumentCategoryID="documentCategoryID";
			public const string OrderStatusName = "orderStatus";
			public const string OrderStatusID = "orderStatusID";
		}

		#region common methods
		/// <summary>
		/// Builds a query that selects the whole table, sorts it ascending and runs it with an
		/// empty second argument, unlike the predicates, which pass the table name. The arguments
		/// are not checked, and the DataSet is returned exactly as ExecuteQuery gives it.
		/// </summary>
		private DataSet GetValues(string tableName,string orderByColumn)
		{
			//
			// create query
			//
			Query query = new Query();

			//
			// Select part
			//
			query.Select.Add(new SelectTable(tableName));
			// Ascending sort on the name column, so each Get...s member returns its list in name
			// order rather than ID order.
			query.OrderBy.Add(new OrderByColumn(orderByColumn,OrderType.Asc));
			
			//
			// Execute Query
			DataSet ds = DAOManager.GetInstance().Database.ExecuteQuery(query,""); 
			return ds;

		}

		/// <summary>
		/// Selects the whole table filtered to rows where idCol equals idValue. Like GetValues it
		/// checks neither its arguments nor the result, so callers must look at the row count
		/// themselves before reading a row.
		/// </summary>
		private DataSet GetValue(string tableName,string idCol,string idValue)
		{
			//
			// create query
			//
			Query query = new Query();

			//
			// Select part
			//
			query.Select.Add(new SelectTable(tableName));

			//
			// Where ID
			//
			query.Where.Add(new Filter(idCol,Operator.Eq,idValue));
			
			//
			// Execute Query
			DataSet ds = DAOManager.GetInstance().Database.ExecuteQuery(query,""); 
			return ds;

		}

		/// <summary>
		/// Guards the insert so that one call adds exactly one lookup row. An empty table or column
		/// name is rejected with ArgumentNullException, the same as null. A DataSet with two
		/// tables, or one table holding 0 or 2 rows, fails with ArgumentException before anything
		/// reaches DataObject.
		/// </summary>
		private void AddValue(string tableName,string idCol,DataSet data)
		{
			//
			// Check Input arguments
			//
			if(tableName == null || tableName == String.Empty) 
				throw new ArgumentNullException("tableName");
			if(idCol == null || idCol == String.Empty) 
				throw new ArgumentNullException("idCol");
			if(data == null)
				throw new ArgumentNullException("data");
			// Only Tables[0] is passed on, so a second table would otherwise be dropped without
			// any error.
			if(data.Tables.Count != 1)
				throw new ArgumentException("Invalid number of tables","data");
			// Exactly one row is allowed. For example, a table holding three new industries is
			// refused here and must be sent as three separate calls.
			if(data.Tables[0].Rows.Count != 1)
				throw new ArgumentException("Invalid number of rows","data");

			// The ID column goes to Insert as a one-element array, next to the target table name.
			DataObject.Insert(data.Tables[0],tableName,new string[]{idCol});
		}

		/// <summary>
		/// Performs the same checks as AddValue and then passes the single-row table to
		/// DataObject.Update. The ID column is given twice, each time as a one-element array, in
		/// the two array parameters of Update.
		/// </summary>
		private void UpdateValue(string tableName,string idCol,DataSet data)
		{
			//
			// Check Input arguments
			//
			if(tableName == null || tableName == String.Empty) 
				throw new ArgumentNullException("tableName");
			if(idCol == null || idCol == String.Empty) 
				throw new ArgumentNullException("idCol");
			if(data == null)
				throw new ArgumentNullException("data");
			if(data.Tables.Count != 1)
				throw new ArgumentException("Invalid number of tables","data");
			if(data.Tables[0].Rows.Count != 1)
				throw new ArgumentException("Invalid number of rows","data");

			// Both arrays hold only idCol, so no other column is named in either array argument.
			DataObject.Update(data.Tables[0],tableName,new string[]{idCol},new string[]{idCol});
		}

		/// <summary>
		/// Deletes rows by ID through DataObject.Delete. Unlike the insert and update paths, it
		/// takes the ID value as a string instead of a DataSet.
		/// </summary>
		private void RemoveValue(string tableName,string idCol,string idValue)
		{
			//
			// Check arguments
			//
			if(tableName == null || tableName == String.Empty)
				throw new ArgumentNullException("tableName");
			// An empty column name is rejected with ArgumentNullException, the same as null.
			if(idCol == null || idCol == String.Empty)
				throw new ArgumentNullException("idCol");
			// Only a null ID is rejected here. An empty string passes the check and goes on to
			// Delete, unlike the table and column names.
			if(idValue == null)
				throw new ArgumentNullException("idValue");

			DataObject.Delete(tableName,idCol,idValue);
		}
		#endregion

		#region MetaData
		//		   
		//
		//		Case Status
		//
		//
		#region Private functions
		private bool CaseStatusMeansClosed(string status)
		{
			// Selects the ID column from case statuses where the name equals status and the
			// meansClosed flag is 1. The result is true only when at least one row comes back. For
			// an unknown name, or a name whose flag is 0, no row matches and the answer is false.
			// Several matching rows still give true.
			Query query = new Query();
			query.Select.Add(new SelectColumn(Tables.CaseStatuses,Columns.CaseStatusID));
			query.Where.Add(new Filter(Columns.CaseStatusName,Operator.Eq,status));
			query.Where.Add(new Filter("meansClosed",Operator.Eq,1));

			// Predicate queries pass the table name as the second argument of ExecuteQuery,
			// whereas GetValues and GetValue pass an empty string.
			DataSet ds = DAOManager.GetInstance().Database.ExecuteQuery(query,Tables.CaseStatuses);
			// A null DataSet, a DataSet with no tables, and an empty table are all read as "flag
			// not set", so this method returns false rather than throwing.
			if(ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
				return true;
			else return false;

		}
		
		/// <summary>
		/// Same pattern as CaseStatusMeansClosed, applied to opportunity stages and their
		/// meansClosed flag.
		/// </summary>
		private bool OpportunityStageMeansClosed(string stage)
		{
			Query query = new Query();
			query.Select.Add(new SelectColumn(Tables.OpportunityStages,Columns.OpportunityStageID));
			query.Where.Add(new Filter(Columns.OpportunityStageName,Operator.Eq,stage));
			query.Where.Add(new Filter("meansClosed",Operator.Eq,1));

			DataSet ds = DAOManager.GetInstance().Database.ExecuteQuery(query,Tables.OpportunityStages);
			if(ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
				return true;
			else return false;

		}
		/// <summary>
		/// Checks meansWon in its own query, separate from meansClosed, so the two answers do not
		/// depend on each other. For example, a stage stored with meansWon=1 and meansClosed=0
		/// returns true here and false from OpportunityStageMeansClosed.
		/// </summary>
		private bool OpportunityStageMeansWon(string stage)
		{
			Query query = new Query();
			query.Select.Add(new SelectColumn(Tables.OpportunityStages,Columns.OpportunityStageID));
			query.Where.Add(new Filter(Columns.OpportunityStageName,Operator.Eq,stage));
			query.Where.Add(new Filter("meansWon",Operator.Eq,1));

			DataSet ds = DAOManager.GetInstance().Database.ExecuteQuery(query,Tables.OpportunityStages);
			if(ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
				return true;
			else return false;

		}
		
		/// <summary>
		/// True when the priority name has its meansHigh flag set to 1.
		/// </summary>
		private bool TaskPriorityMeansHigh(string priority)
		{
			Query query = new Query();
			query.Select.Add(new SelectColumn(Tables.TaskPriorities,Columns.TaskPriorityID));
			query.Where.Add(new Filter(Columns.TaskPriorityName,Operator.Eq,priority));
			query.Where.Add(new Filter("meansHigh",Operator.Eq,1));
			

			DataSet ds = DAOManager.GetInstance().Database.ExecuteQuery(query,Tables.TaskPriorities);
			if(ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
				return true;
			else return false;

		}
		
		/// <summary>
		/// Independent of TaskPriorityMeansHigh. A priority with neither flag set returns false
		/// from both, and one with both flags set returns true from both.
		/// </summary>
		private bool TaskPriorityMeansLow(string priority)
		{
			Query query = new Query();
			query.Select.Add(new SelectColumn(Tables.TaskPriorities,Columns.TaskPriorityID));
			query.Where.Add(new Filter(Columns.TaskPriorityName,Operator.Eq,priority));
			query.Where.Add(new Filter("meansLow",Operator.Eq,1));
			

			DataSet ds = DAOManager.GetInstance().Database.ExecuteQuery(query,Tables.TaskPriorities);
			if(ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
				return true;
			else return false;

		}

		/// <summary>
		/// True when a task type with this name has isEmail set to 1; names that are not found give
		/// false.
		/// </summary>
		private bool TaskTypeIsEmail(string type)
		{
			Query query = new Query();
			query.Select.Add(new SelectColumn(Tables.TaskTypes,Columns.TaskTypeID));
			query.Where.Add(new Filter(Columns.TaskTypeName,Operator.Eq,type));
			query.Where.Add(new Filter("isEmail",Operator.Eq,1));

			DataSet ds = DAOManager.GetInstance().Database.ExecuteQuery(query,Tables.TaskTypes);
			if(ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
				return true;
			else return false;

		}
		/// <summary>
		/// Returns the name of the first task type flagged isEmail, or null when none is flagged.
		/// The query has no ORDER BY, so when several types carry the flag the order returned by
		/// the database decides which one wins.
		/// </summary>
		private string GetTaskTypeEmailValue()
		{
			Query query = new Query();
			query.Select.Add(new SelectColumn(Tables.TaskTypes,Columns.TaskTypeName));
			query.Where.Add(new Filter("isEmail",Operator.Eq,1));


			DataSet ds = DAOManager.GetInstance().Database.ExecuteQuery(query,Tables.TaskTypes);
			if(ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
				return ds.Tables[0].Rows[0][0].ToString();
			else return null;
		}

		/// <summary>
		/// Same approach as GetTaskTypeEmailValue, but it reads the meansCompleted flag of task
		/// statuses and returns the first flagged status name, or null when none is flagged.
		/// </summary>
		private string GetTaskStatusCompletedValue()
		{
			Query query = new Query();
			query.Select.Add(new SelectColumn(Tables.TaskStatuses,Columns.TaskStatusName));
			query.Where.Add(new Filter("meansCompleted",Operator.Eq,1));


			DataSet ds = DAOManager.GetInstance().Database.ExecuteQuery(query,Tables.TaskStatuses);
			if(ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
				return ds.Tables[0].Rows[0][0].ToString();
			else return null;
		}

		/// <summary>
		/// The reverse of GetTaskStatusCompletedValue: it takes a name and reports whether that
		/// status has meansCompleted set to 1.
		/// </summary>
		private bool TaskStatusMeansCompleted(string status)
		{
			Query query = new Query();
			query.Select.Add(new SelectColumn(Tables.TaskStatuses,Columns.TaskStatusID));
			query.Where.Add(new Filter(Columns.TaskStatusName,Operator.Eq,status));
			query.Where.Add(new Filter("meansCompleted",Operator.Eq,1));

			DataSet ds = DAOManager.GetInstance().Database.ExecuteQuery(query,Tables.TaskStatuses);
			if(ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
				return true;
			else return false;
		}
		
		/// <summary>
		/// True when the order status name has meansDelivered set to 1. Unknown names and empty
		/// results give false.
		/// </summary>
		private bool OrderStatusMeansDelivered(string status)
		{
			Query query = new Query();
			query.Select.Add(new SelectColumn(Tables.OrderStatuses,Columns.OrderStatusID));
			query.Where.Add(new Filter(Columns.OrderStatusName,Operator.Eq,status));
			query.Where.Add(new Filter("meansDelivered",Operator.Eq,1));

			DataSet ds = DAOManager.GetInstance().Database.ExecuteQuery(query,Tables.OrderStatuses);
			if(ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
				return true;
			else return false;
		}
		#endregion
		#region IMetaDataDAO Members
		DataSet IMetaDataDAO.GetAccountTypes()
		{
			// Account types come back sorted by accountTypeName. Each group below follows the same
			// five-member pattern, with only the table and column constants changing.
			return GetValues(Tables.AccountTypes,Columns.AccountTypeName);
		}

		DataSet IMetaDataDAO.GetAccountType(string id)
		{
			// Looks up by accountTypeID. The id string is handed to the filter without any check.
			return GetValue(Tables.AccountTypes,Columns.AccountTypeID,id);
		}
		void IMetaDataDAO.AddAccountType(DataSet data)
		{
			// The DataSet must hold exactly one table with one row, or AddValue throws before the
			// insert runs.
			AddValue(Tables.AccountTypes,Columns.AccountTypeID,data);
		}
		void IMetaDataDAO.UpdateAccountType(DataSet data)
		{
			// Updates the row identified by accountTypeID, with the same one-table, one-row rule
			// as the insert.
			UpdateValue(Tables.AccountTypes,Columns.AccountTypeID,data);
		}
		void IMetaDataDAO.RemoveAccountType(string  id)
		{
			// A null id throws ArgumentNullException, while an empty id reaches Delete.
			RemoveValue(Tables.AccountTypes,Columns.AccountTypeID,id);
		}
		//
		//
		// Industry
		//		
		//
		DataSet IMetaDataDAO.GetIndustries()
		{
			// Industries are sorted by industryName.
			return GetValues(Tables.Industries,Columns.IndustryName);
		}

		DataSet IMetaDataDAO.GetIndustry(string id)
		{
			return GetValue(Tables.Industries,Columns.IndustryID,id);
		}
		void IMetaDataDAO.AddIndustry(DataSet data)
		{
			AddValue(Tables.Industries,Columns.IndustryID,data);
		}
		void IMetaDataDAO.UpdateIndustry(DataSet data)
		{
			UpdateValue(Tables.Industries,Columns.IndustryID,data);
		}
		void IMetaDataDAO.RemoveIndustry(string id)
		{
			RemoveValue(Tables.Industries,Columns.IndustryID,id);
		}
		//
		//
		//		Ownership
		//
		//
		DataSet IMetaDataDAO.GetAccountOwnerships()
		{
			// Ownerships are sorted by accountOwnershipName.
			return GetValues(Tables.AccountOwnerships,Columns.AccountOwnershipName);
		}

		DataSet IMetaDataDAO.GetAccountOwnership(string id)
		{
			return GetValue(Tables.AccountOwnerships,Columns.AccountOwnershipID,id);
		}
		void IMetaDataDAO.AddAccountOwnership(DataSet data)
		{
			AddValue(Tables.AccountOwnerships,Columns.AccountOwnershipID,data);
		}
		void IMetaDataDAO.UpdateAccountOwnership(DataSet data)
		{
			UpdateValue(Tables.AccountOwnerships,Columns.AccountOwnershipID,data);
		}
		void IMetaDataDAO.RemoveAccountOwnership(string id)
		{
			RemoveValue(Tables.AccountOwnerships,Columns.AccountOwnershipID,id);
		}
		//
		//
		//		Rating
		//
		//
		DataSet IMetaDataDAO.GetRatings()
		{
			// Ratings are sorted by ratingName.
			return GetValues(Tables.Ratings,Columns.RatingName);
		}

		DataSet IMetaDataDAO.GetRating(string id)
		{
			return GetValue(Tables.Ratings,Columns.RatingID,id);
		}
		void IMetaDataDAO.AddRating(DataSet data)
		{
			AddValue(Tables.Ratings,Columns.RatingID,data);
		}
		void IMetaDataDAO.UpdateRating(DataSet data)
		{
			UpdateValue(Tables.Ratings,Columns.RatingID,data);
		}
		void IMetaDataDAO.RemoveRating(string  id)
		{
			RemoveValue(Tables.Ratings,Columns.RatingID,id);
		}
		//
		//
		//		Salutation
		//
		//
		DataSet IMetaDataDAO.GetSalutations()
		{
			// Salutations are sorted by salutationName.
			return GetValues(Tables.Salutations,Columns.SalutationName);
		}
		DataSet IMetaDataDAO.GetSalutation(string  id)
		{
			return GetValue(Tables.Salutations,Columns.SalutationID,id);
		}
		void IMetaDataDAO.AddSalutation(DataSet data)
		{
			AddValue(Tables.Salutations,Columns.SalutationID,data);
		}
		void IMetaDataDAO.UpdateSalutation(DataSet data)
		{
			UpdateValue(Tables.Salutations,Columns.SalutationID,data);
		}
		void IMetaDataDAO.RemoveSalutation(string  id)
		{
			RemoveValue(Tables.Salutations,Columns.SalutationID,id);
		}
		//
		//
		//		Lead Source
		//
		//
		DataSet IMetaDataDAO.GetLeadSources()
		{
			// Lead sources are sorted by leadSourceName.
			return GetValues(Tables.LeadSources,Columns.LeadSourceName);
		}
		DataSet IMetaDataDAO.GetLeadSource(string  id)
		{
			return GetValue(Tables.LeadSources,Columns.LeadSourceID,id);
		}
		void IMetaDataDAO.AddLeadSource(DataSet data)
		{
			AddValue(Tables.LeadSources,Columns.LeadSourceID,data);
		}
		void IMetaDataDAO.UpdateLeadSource(DataSet data)
		{
			UpdateValue(Tables.LeadSources,Columns.LeadSourceID,data);
		}
		void IMetaDataDAO.RemoveLeadSource(string  id)
		{
			RemoveValue(Tables.LeadSources,Columns.LeadSourceID,id);
		}
		//
		//
		//		Lead Status
		//
		//
		DataSet IMetaDataDAO.GetLeadStatuses()
		{
			// Lead statuses are sorted by the "leadStatus" column, which is the value
			// LeadStatusName holds.
			return GetValues(Tables.LeadStatuses,Columns.LeadStatusName);
		}
		DataSet IMetaDataDAO.GetLeadStatus(string  id)
		{
			return GetValue(Tables.LeadStatuses,Columns.LeadStatusID,id);
		}
		void IMetaDataDAO.AddLeadStatus(DataSet data)
		{
			AddValue(Tables.LeadStatuses,Columns.LeadStatusID,data);
		}
		void IMetaDataDAO.UpdateLeadStatus(DataSet data)
		{
			UpdateValue(Tables.LeadStatuses,Columns.LeadStatusID,data);
		}
		void IMetaDataDAO.RemoveLeadStatus(string  id)
		{
			RemoveValue(Tables.LeadStatuses,Columns.LeadStatusID,id);
		}
		//
		//
		//		Campaign Type
		//
		//
		DataSet IMetaDataDAO.GetCampaignTypes()
		{
			// Campaign types are sorted by campaignTypeName.
			return GetValues(Tables.CampaignTypes,Columns.CampaignTypeName);
		}
		DataSet IMetaDataDAO.GetCampaignType(string  id)
		{
			return GetValue(Tables.CampaignTypes,Columns.CampaignTypeID,id);
		}
		void IMetaDataDAO.AddCampaignType(DataSet data)
		{
			AddValue(Tables.CampaignTypes,Columns.CampaignTypeID,data);
		}
		void IMetaDataDAO.UpdateCampaignType(DataSet data)
		{
			UpdateValue(Tables.CampaignTypes,Columns.CampaignTypeID,data);
		}
		void IMetaDataDAO.RemoveCampaignType(string  id)
		{
			RemoveValue(Tables.CampaignTypes,Columns.CampaignTypeID,id);
		}
		//
		//
		//		Campaign Status
		//
		//
		DataSet IMetaDataDAO.GetCampaignStatuses()
		{
			// Campaign statuses are sorted by the "campaignStatus" column.
			return GetValues(Tables.CampaignStatuses,Columns.CampaignStatusName);
		}
		DataSet IMetaDataDAO.GetCampaignStatus(string  id)
		{
			return GetValue(Tables.CampaignStatuses,Columns.CampaignStatusID,id);
		}
		void IMetaDataDAO.AddCampaignStatus(DataSet data)
		{
			AddValue(Tables.CampaignStatuses,Columns.CampaignStatusID,data);
		}
		void IMetaDataDAO.UpdateCampaignStatus(DataSet data)
		{
			UpdateValue(Tables.CampaignStatuses,Columns.CampaignStatusID,data);
		}
		void IMetaDataDAO.RemoveCampaignStatus(string  id)
		{
			RemoveValue(Tables.CampaignStatuses,Columns.CampaignStatusID,id);
		}
		//
		//
		//		Document category
		//
		//
		DataSet IMetaDataDAO.GetDocumentCategories()
		{
			// Document categories use their own table constant and are sorted by
			// documentCategoryName.
			return GetValues(Tables.DocumentCategories,Columns.DocumentCategoryName);
		}

		DataSet IMetaDataDAO.GetDocumentCategory(string id)
		{
			return GetValue(Tables.DocumentCategories,Columns.DocumentCategoryID,id);
		}
		void IMetaDataDAO.AddDocumentCategory(DataSet data)
		{
			AddValue(Tables.DocumentCategories,Columns.DocumentCategoryID,data);
		}
		void IMetaDataDAO.UpdateDocumentCategory(DataSet data)
		{
			UpdateValue(Tables.DocumentCategories,Columns.DocumentCategoryID,data);
		}
		void IMetaDataDAO.RemoveDocumentCategory(string  id)
		{
			RemoveValue(Tables.DocumentCategories,Columns.DocumentCategoryID,id);
		}
		//
		//
		//		Task Status
		//
		//
		DataSet IMetaDataDAO.GetTaskStatuses()
		{
			// Task statuses are sorted by taskStatusName. The same table also backs
			// TaskStatusMeansCompleted and GetTaskStatusCompletedValue.
			return GetValues(Tables.TaskStatuses,Columns.TaskStatusName);
		}

		DataSet IMetaDataDAO.GetTaskStatus(string id)
		{
			return GetValue(Tables.TaskStatuses,Columns.TaskStatusID,id);
		}
		void IMetaDataDAO.AddTaskStatus(DataSet data)
		{
			AddValue(Tables.TaskStatuses,Columns.TaskStatusID,data);
		}
		void IMetaDataDAO.UpdateTaskStatus(DataSet data)
		{
			UpdateValue(Tables.TaskStatuses,Columns.TaskStatusID,data);
		}
		void IMetaDataDAO.RemoveTaskStatus(string  id)
		{
			RemoveValue(Tables.TaskStatuses,Columns.TaskStatusID,id);
		}
		//
		//
		// Task Type
		//
		//
		DataSet IMetaDataDAO.GetTaskTypes()
		{
			// Task types are sorted by taskTypeName, the column TaskTypeIsEmail matches against.
			return GetValues(Tables.TaskTypes,Columns.TaskTypeName);
		}

		DataSet IMetaDataDAO.GetTaskType(string id)
		{
			return GetValue(Tables.TaskTypes,Columns.TaskTypeID,id);
		}
		void IMetaDataDAO.AddTaskType(DataSet data)
		{
			AddValue(Tables.TaskTypes,Columns.TaskTypeID,data);
		}
		void IMetaDataDAO.UpdateTaskType(DataSet data)
		{
			UpdateValue(Tables.TaskTypes,Columns.TaskTypeID,data);
		}
		void IMetaDataDAO.RemoveTaskType(string id)
		{
			RemoveValue(Tables.TaskTypes,Columns.TaskTypeID,id);
		}
		//
		//
		// Task Priority
		//
		//
		DataSet IMetaDataDAO.GetTaskPriorities()
		{
			// Task priorities are sorted by the "taskPriority" column, which the high, low and
			// medium lookups also read.
			return GetValues(Tables.TaskPriorities,Columns.TaskPriorityName);
		}

		DataSet IMetaDataDAO.GetTaskPriority(string id)
		{
			return GetValue(Tables.TaskPriorities,Columns.TaskPriorityID,id);
		}
		void IMetaDataDAO.AddTaskPriority(DataSet data)
		{
			AddValue(Tables.TaskPriorities,Columns.TaskPriorityID,data);
		}
		void IMetaDataDAO.UpdateTaskPriority(DataSet data)
		{
			UpdateValue(Tables.TaskPriorities,Columns.TaskPriorityID,data);
		}
		void IMetaDataDAO.RemoveTaskPriority(string  id)
		{
			RemoveValue(Tables.TaskPriorities,Columns.TaskPriorityID,id);
		}
		//
		//
		// Opportunity Stage
		//
		//
		DataSet IMetaDataDAO.GetOpportunityStages()
		{
			// Opportunity stages are sorted by opportunityStageName. Stage rows also carry the
			// meansClosed and meansWon flags that the predicates read.
			return GetValues(Tables.OpportunityStages,Columns.OpportunityStageName);
		}

		DataSet IMetaDataDAO.GetOpportunityStage(string id)
		{
			return GetValue(Tables.OpportunityStages,Columns.OpportunityStageID,id);
		}
		void IMetaDataDAO.AddOpportunityStage(DataSet data)
		{
			AddValue(Tables.OpportunityStages,Columns.OpportunityStageID,data);
		}
		void IMetaDataDAO.UpdateOpportunityStage(DataSet data)
		{
			UpdateValue(Tables.OpportunityStages,Columns.OpportunityStageID,data);
		}
		void IMetaDataDAO.RemoveOpportunityStage(string  id)
		{
			RemoveValue(Tables.OpportunityStages,Columns.OpportunityStageID,id);
		}
		//
		//
		// Opportunity Type
		//
		//
		DataSet IMetaDataDAO.GetOpportunityTypes()
		{
			return GetValues(Tables.OpportunityTypes,Columns.OpportunityTypeName);
		}

		DataSet IMetaDataDAO.GetOpportunityType(string id)
		{
			return GetValue(Tables.OpportunityTypes,Columns.OpportunityTypeID,id);
		}
		void IMetaDataDAO.AddOpportunityType(DataSet data)
		{
			AddValue(Tables.OpportunityTypes,Columns.OpportunityTypeID,data);
		}
		void IMetaDataDAO.UpdateOpportunityType(DataSet data)
		{
			UpdateValue(Tables.OpportunityTypes,Columns.OpportunityTypeID,data);
		}
		void IMetaDataDAO.RemoveOpportunityType(string  id)
		{
			RemoveValue(Tables.OpportunityTypes,Columns.OpportunityTypeID,id);
		}
		//
		//
		//		Case Status
		//
		//
		DataSet IMetaDataDAO.GetCaseStatuses()
		{
			// Case statuses are sorted by the "caseStatus" column, the same column that
			// CaseStatusMeansClosed filters on.
			return GetValues(Tables.CaseStatuses,Columns.CaseStatusName);
		}
		DataSet IMetaDataDAO.GetCaseStatus(string  id)
		{
			return GetValue(Tables.CaseStatuses,Columns.CaseStatusID,id);
		}
		void IMetaDataDAO.AddCaseStatus(DataSet data)
		{
			AddValue(Tables.CaseStatuses,Columns.CaseStatusID,data);
		}
		void IMetaDataDAO.UpdateCaseStatus(DataSet data)
		{
			UpdateValue(Tables.CaseStatuses,Columns.CaseStatusID,data);
		}
		void IMetaDataDAO.RemoveCaseStatus(string  id)
		{
			RemoveValue(Tables.CaseStatuses,Columns.CaseStatusID,id);
		}
		//
		//
		//		Case Priority
		//
		//
		DataSet IMetaDataDAO.GetCasePriorities()
		{
			// Case priorities are sorted by the "casePriority" column.
			return GetValues(Tables.CasePriorities,Columns.CasePriorityName);
		}

		DataSet IMetaDataDAO.GetCasePriority(string id)
		{
			return GetValue(Tables.CasePriorities,Columns.CasePriorityID,id);
		}
		void IMetaDataDAO.AddCasePriority(DataSet data)
		{
			AddValue(Tables.CasePriorities,Columns.CasePriorityID,data);
		}
		void IMetaDataDAO.UpdateCasePriority(DataSet data)
		{
			UpdateValue(Tables.CasePriorities,Columns.CasePriorityID,data);
		}
		void IMetaDataDAO.RemoveCasePriority(string  id)
		{
			RemoveValue(Tables.CasePriorities,Columns.CasePriorityID,id);
		}
		//
		//
		//		Case Type
		//
		//
		DataSet IMetaDataDAO.GetCaseTypes()
		{
			// Case types are sorted by the "caseType" column.
			return GetValues(Tables.CaseTypes,Columns.CaseTypeName);
		}

		DataSet IMetaDataDAO.GetCaseType(string id)
		{
			return GetValue(Tables.CaseTypes,Columns.CaseTypeID,id);
		}
		void IMetaDataDAO.AddCaseType(DataSet data)
		{
			AddValue(Tables.CaseTypes,Columns.CaseTypeID,data);
		}
		void IMetaDataDAO.UpdateCaseType(DataSet data)
		{
			UpdateValue(Tables.CaseTypes,Columns.CaseTypeID,data);
		}
		void IMetaDataDAO.RemoveCaseType(string  id)
		{
			RemoveValue(Tables.CaseTypes,Columns.CaseTypeID,id);
		}
		
		//
		//
		// Case Origin
		//
		//
		DataSet IMetaDataDAO.GetCaseOrigins()
		{
			// Case origins are sorted by caseOriginName.
			return GetValues(Tables.CaseOrigins,Columns.CaseOriginName);
		}
		
		DataSet IMetaDataDAO.GetCaseOrigin(string id)
		{
			return GetValue(Tables.CaseOrigins,Columns.CaseOriginID,id);
		}
		void IMetaDataDAO.AddCaseOrigin(DataSet data)
		{
			AddValue(Tables.CaseOrigins,Columns.CaseOriginID,data);
		}
		void IMetaDataDAO.UpdateCaseOrigin(DataSet data)
		{
			UpdateValue(Tables.CaseOrigins,Columns.CaseOriginID,data);
		}
		void IMetaDataDAO.RemoveCaseOrigin(string id)
		{
			RemoveValue(Tables.CaseOrigins,Columns.CaseOriginID,id);
		}
		//
		//
		//		Order Statuses
		//
		//
		DataSet IMetaDataDAO.GetOrderStatuses()
		{
			// Order statuses are sorted by the "orderStatus" column, which
			// OrderStatusMeansDelivered also matches against.
			return GetValues(Tables.OrderStatuses,Columns.OrderStatusName);
		}
		
		DataSet IMetaDataDAO.GetOrderStatus(string id)
		{
			return GetValue(Tables.OrderStatuses,Columns.OrderStatusID,id);
		}

		void IMetaDataDAO.AddOrderStatus(DataSet data)
		{
			AddValue(Tables.OrderStatuses,Columns.OrderStatusID,data);
		}
		
		void IMetaDataDAO.UpdateOrderStatus(DataSet data)
		{
			UpdateValue(Tables.OrderStatuses,Columns.OrderStatusID,data);
		}

		void IMetaDataDAO.RemoveOrderStatus(string id)
		{
			RemoveValue(Tables.OrderStatuses,Columns.OrderStatusID,id);
		}
		//
		//
		//		Functions
		//
		//
		bool IMetaDataDAO.CaseStatusMeansClosed(string status)
		{
			// An unqualified call inside the class binds to the private method of the same name,
			// not back to this explicit member, so it does not recurse.
			return CaseStatusMeansClosed(status);
		}
		bool IMetaDataDAO.OpportunityStageMeansClosed(string stage)
		{
			// Forwards to the private predicate, which reads meansClosed on the opportunity stages
			// table.
			return OpportunityStageMeansClosed(stage);
		}
		bool IMetaDataDAO.OpportunityStageMeansWon(string stage)
		{
			// Forwards to the private predicate, which reads meansWon on the opportunity stages
			// table.
			return OpportunityStageMeansWon(stage);
		}
		bool IMetaDataDAO.TaskPriorityMeansHigh(string priority)
		{
			return TaskPriorityMeansHigh(priority);
		}
		bool IMetaDataDAO.TaskPriorityMeansLow(string priority)
		{
			return TaskPriorityMeansLow(priority);
		}
		bool IMetaDataDAO.TaskTypeIsEmail(string type)
		{
			// Forwards to the private predicate, which reads isEmail on the task types table.
			return TaskTypeIsEmail(type);
		}
		string IMetaDataDAO.GetTaskTypeEmailValue()
		{
			// Forwards to the private lookup. A null result means no task type is flagged isEmail.
			return GetTaskTypeEmailValue();
		}
		string IMetaDataDAO.GetTaskStatusCompletedValue()
		{
			// Forwards to the private lookup. A null result means no task status is flagged
			// meansCompleted.
			return GetTaskStatusCompletedValue();
		}
		bool IMetaDataDAO.TaskStatusMeansCompleted(string status)
		{
			return TaskStatusMeansCompleted(status);
		}
		string IMetaDataDAO.GetTaskPriorityMediumValue()
		{
			// Written inline instead of through a private helper, but it follows the same pattern
			// as GetTaskStatusCompletedValue. It selects the priority name of rows with
			// meansMedium set to 1 and returns the first one, or null when none is flagged. There
			// is no ORDER BY, so the database decides which name comes first if several are
			// flagged.
			Query query = new Query();
			query.Select.Add(new SelectColumn(Tables.TaskPriorities,Columns.TaskPriorityName));
			query.Where.Add(new Filter("meansMedium",Operator.Eq,1));


			DataSet ds = DAOManager.GetInstance().Database.ExecuteQuery(query,Tables.TaskPriorities);
			// Null, a DataSet with no tables, or zero rows all yield null. Callers must therefore
			// handle the case where no priority is marked medium.
			if(ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
				return ds.Tables[0].Rows[0][0].ToString();
			else return null;

		}
		bool IMetaDataDAO.OrderStatusMeansDelivered(string status)
		{
			// Forwards to the private predicate, which reads meansDelivered on the order statuses
			// table.
			return OrderStatusMeansDelivered(status);
		}
		#endregion

		#endregion
	}
}
