#region Using directives

using System;
using System.Data;

#endregion

namespace mivilio.CRM.Data.DAO
{
	/// <summary>
	/// Defines the supported operations against the Meta-Data layer for CRM
	/// </summary>
	public interface IMetaDataDAO
	{
		/// <summary>
		/// Gets the Account Types
		/// </summary>
		/// <returns>A DataSet containing the Account Types</returns>
		DataSet GetAccountTypes();

		/// <summary>
		/// Gets the Account Type by the id
		/// </summary>
		/// <param name="id">Account Type id</param>
		/// <returns>A DataSet containing the Account Type</returns>
		DataSet GetAccountType(string id);

		/// <summary>
		/// Adds an Account Type
		/// </summary>
		/// <param name="data">DataSet containing the Account Type fields to modify</param>
		void AddAccountType(DataSet data);

		/// <summary>
		/// Updates an Account Type
		/// </summary>
		/// <param name="data">DataSet containing the Account Type fields to modify</param>
		void UpdateAccountType(DataSet data);

		/// <summary>
		/// Removes an Account Type.
		/// </summary>
		/// <param name="id">Account Type id</param>
		void RemoveAccountType(string id);

		/// <summary>
		/// Gets the Industries
		/// </summary>
		/// <returns>A DataSet containing the Industries</returns>
		DataSet GetIndustries();

		/// <summary>
		/// Gets the Industry by the id
		/// </summary>
		/// <param name="id">Industry id</param>
		/// <returns>A DataSet containing the Industry</returns>
		DataSet GetIndustry(string id);

		/// <summary>
		/// Adds an Industry
		/// </summary>
		/// <param name="data">DataSet containing the Industry fields to modify</param>
		void AddIndustry(DataSet data);

		/// <summary>
		/// Updates an Industry
		/// </summary>
		/// <param name="data">DataSet containing the Industry fields to modify</param>
		void UpdateIndustry(DataSet data);

		/// <summary>
		/// Removes an Industry.
		/// </summary>
		/// <param name="id">Industry id</param>
		void RemoveIndustry(string id);

		/// <summary>
		/// Gets the Account Ownerships
		/// </summary>
		/// <returns>DataSet containing the Account Ownerships</returns>
		DataSet GetAccountOwnerships();

		/// <summary>
		/// Gets the Account Ownership by the id
		/// </summary>
		/// <param name="id">Account Ownership id</param>
		/// <returns>A DataSet containing the Account Ownership</returns>
		DataSet GetAccountOwnership(string id);

		/// <summary>
		/// Adds an Account Ownership
		/// </summary>
		/// <param name="data">DataSet containing the Account Ownership fields to modify</param>
		void AddAccountOwnership(DataSet data);

		/// <summary>
		/// Updates an Account Ownership
		/// </summary>
		/// <param name="data">DataSet containing the Account Ownership fields to modify</param>
		void UpdateAccountOwnership (DataSet data);

		/// <summary>
		/// Removes an Account Ownership.
		/// </summary>
		/// <param name="id">Account Ownership id</param>
		void RemoveAccountOwnership(string id);

		/// <summary>
		/// Gets the Ratings
		/// </summary>
		/// <returns>DataSet containing the Ratings</returns>
		DataSet GetRatings();

		/// <summary>
		/// Gets the Rating by the id
		/// </summary>
		/// <param name="id">Rating id</param>
		/// <returns>A DataSet containing the Rating</returns>
		DataSet GetRating(string id);

		/// <summary>
		/// Adds a Rating
		/// </summary>
		/// <param name="data">DataSet containing the Rating fields to modify</param>
		void AddRating(DataSet data);

		/// <summary>
		/// Updates a Rating
		/// </summary>
		/// <param name="data">DataSet containing the Rating fields to modify</param>
		void UpdateRating (DataSet data);

		/// <summary>
		/// Removes a Rating.
		/// </summary>
		/// <param name="id">Rating id</param>
		void RemoveRating(string id);

		/// <summary>
		/// Gets the Salutations
		/// </summary>
		/// <returns>DataSet containing the Salutations</returns>
		DataSet GetSalutations();

		/// <summary>
		/// Gets the Salutation by the id
		/// </summary>
		/// <param name="id">Salutation id</param>
		/// <returns>A DataSet containing the Salutation</returns>
		DataSet GetSalutation(string id);

		/// <summary>
		/// Adds a Salutation
		/// </summary>
		/// <param name="data">DataSet containing the Salutation fields to modify</param>
		void AddSalutation(DataSet data);

		/// <summary>
		/// Updates a Salutation
		/// </summary>
		/// <param name="data">DataSet containing the Salutation fields to modify</param>
		void UpdateSalutation(DataSet data);

		/// <summary>
		/// Removes a Salutation.
		/// </summary>
		/// <param name="id">Salutation id</param>
		void RemoveSalutation(string id);

		/// <summary>
		/// Gets the Lead Sources
		/// </summary>
		/// <returns>DataSet containing the Lead Sources</returns>
		DataSet GetLeadSources();

		/// <summary>
		/// Gets the Lead Source by the id
		/// </summary>
		/// <param name="id">Lead Source id</param>
		/// <returns>A DataSet containing the Lead Source</returns>
		DataSet GetLeadSource(string id);

		/// <summary>
		/// Adds a Lead Source
		/// </summary>
		/// <param name="data">DataSet containing the Lead Source fields to modify</param>
		void AddLeadSource(DataSet data);

		/// <summary>
		/// Updates a Lead Source
		/// </summary>
		/// <param name="data">DataSet containing the Lead Source fields to modify</param>
		void UpdateLeadSource(DataSet data);

		/// <summary>
		/// Removes a Lead Source.
		/// </summary>
		/// <param name="id">Lead Source id</param>
		void RemoveLeadSource(string id);

		/// <summary>
		/// Gets the Lead Statuses
		/// </summary>
		/// <returns>DataSet containing the Lead Statuses</returns>
		DataSet GetLeadStatuses();

		/// <summary>
		/// Gets the Lead Status by the id
		/// </summary>
		/// <param name="id">Lead Status id</param>
		/// <returns>A DataSet containing the Lead Status</returns>
		DataSet GetLeadStatus(string id);

		/// <summary>
		/// Adds a Lead Status
		/// </summary>
		/// <param name="data">DataSet containing the Lead Status fields to modify</param>
		void AddLeadStatus(DataSet data);

		/// <summary>
		/// Updates a Lead Status
		/// </summary>
		/// <param name="data">DataSet containing the Lead Status fields to modify</param>
		void UpdateLeadStatus(DataSet data);

		/// <summary>
		/// Removes a Lead Status.
		/// </summary>
		/// <param name="id">Lead Status id</param>
		void RemoveLeadStatus(string id);

		/// <summary>
		/// Gets the Campaign Types
		/// </summary>
		/// <returns>DataSet containing the Campaign Types</returns>
		DataSet GetCampaignTypes();

		/// <summary>
		/// Gets the Campaign Type by the id
		/// </summary>
		/// <param name="id">Campaign Type id</param>
		/// <returns>A DataSet containing the Campaign Type</returns>
		DataSet GetCampaignType(string id);

		/// <summary>
		/// Adds a Campaign Type
		/// </summary>
		/// <param name="data">DataSet containing the Campaign Type fields to modify</param>
		void AddCampaignType(DataSet data);

		/// <summary>
		/// Updates a Campaign Type
		/// </summary>
		/// <param name="data">DataSet containing the Campaign Type fields to modify</param>
		void UpdateCampaignType(DataSet data);

		/// <summary>
		/// Removes a Campaign Type.
		/// </summary>
		/// <param name="id">Campaign Type id</param>
		void RemoveCampaignType(string id);

		/// <summary>
		/// Gets the Campaign Statuses
		/// </summary>
		/// <returns>DataSet containing the Campaign Statuses</returns>
		DataSet GetCampaignStatuses();

		/// <summary>
		/// Gets the Campaign Status by the id
		/// </summary>
		/// <param name="id">Campaign Status id</param>
		/// <returns>A DataSet containing the Campaign Status</returns>
		DataSet GetCampaignStatus(string id);

		/// <summary>
		/// Adds a Campaign Status
		/// </summary>
		/// <param name="data">DataSet containing the Campaign Status fields to modify</param>
		void AddCampaignStatus(DataSet data);

		/// <summary>
		/// Updates a Campaign Status
		/// </summary>
		/// <param name="data">DataSet containing the Campaign Status fields to modify</param>
		void UpdateCampaignStatus(DataSet data);

		/// <summary>
		/// Removes a Campaign Status.
		/// </summary>
		/// <param name="id">Campaign Status id</param>
		void RemoveCampaignStatus(string id);

		/// <summary>
		/// Gets the Task Statuses
		/// </summary>
		/// <returns>DataSet containing the Task Statuses</returns>
		DataSet GetTaskStatuses();

		/// <summary>
		/// Gets the Task Status by the id
		/// </summary>
		/// <param name="id">Task Status id</param>
		/// <returns>A DataSet containing the Task Status</returns>
		DataSet GetTaskStatus(string id);

		/// <summary>
		/// Adds a Task Status
		/// </summary>
		/// <param name="data">DataSet containing the Task Status fields to modify</param>
		void AddTaskStatus(DataSet data);

		/// <summary>
		/// Updates a Task Status
		/// </summary>
		/// <param name="data">DataSet containing the Task Status fields to modify</param>
		void UpdateTaskStatus(DataSet data);

		/// <summary>
		/// Removes a Task Status.
		/// </summary>
		/// <param name="id">Task Status id</param>
		void RemoveTaskStatus(string id);

		/// <summary>
		/// Indicates whether the status means completed.
		/// </summary>
		/// <param name="status">The status</param>
		/// <returns>A boolean indicating whether the status means completed.</returns>
		bool TaskStatusMeansCompleted(string status);

		/// <summary>
		/// Identifies what the default value for completed Task Status.
		/// </summary>
		/// <returns>The default value for completed Task Status.</returns>
		string GetTaskStatusCompletedValue();

		/// <summary>
		/// Gets the Task Types
		/// </summary>
		/// <returns>DataSet containing the Task Types</returns>
		DataSet GetTaskTypes();

		/// <summary>
		/// Gets the Task Type by the id
		/// </summary>
		/// <param name="id">Task Type id</param>
		/// <returns>A DataSet containing the Task Type</returns>
		DataSet GetTaskType(string id);

		/// <summary>
		/// Adds a Task Type
		/// </summary>
		/// <param name="data">DataSet containing the Task Type fields to modify</param>
		void AddTaskType(DataSet data);

		/// <summary>
		/// Updates a Task Type
		/// </summary>
		/// <param name="data">DataSet containing the Task Type fields to modify</param>
		void UpdateTaskType(DataSet data);

		/// <summary>
		/// Removes a Task Type.
		/// </summary>
		/// <param name="id">Task Type id</param>
		void RemoveTaskType(string id);

		/// <summary>
		/// Identifies if the Task Type is E-mail.
		/// </summary>
		/// <param name="type">The type</param>
		/// <returns>A boolean indicating if the Task Type is E-mail</returns>
		bool TaskTypeIsEmail(string type);

		/// <summary>
		/// Identifies what the default value for email tasks is.
		/// </summary>
		/// <returns>The default value for email Task Type.</returns>
		string GetTaskTypeEmailValue();

		/// <summary>
		/// Gets the Opportunity Stages
		/// </summary>
		/// <returns>DataSet containing the Opportunity Stages</returns>
		DataSet GetOpportunityStages();

		/// <summary>
		/// Gets the Opportunity Stage by the id
		/// </summary>
		/// <param name="id">Opportunity Stage id</param>
		/// <returns>A DataSet containing the Opportunity Stage</returns>
		DataSet GetOpportunityStage(string id);

		/// <summary>
		/// Adds a Opportunity Stage
		/// </summary>
		/// <param name="data">DataSet containing the Opportunity Stage fields to modify</param>
		void AddOpportunityStage(DataSet data);

		/// <summary>
		/// Updates a Opportunity Stage
		/// </summary>
		/// <param name="data">DataSet containing the Opportunity Stage fields to modify</param>
		void UpdateOpportunityStage(DataSet data);

		/// <summary>
		/// Removes a Opportunity Stage.
		/// </summary>
		/// <param name="id">Opportunity Stage id</param>
		void RemoveOpportunityStage(string id);

		/// <summary>
		/// Indicates whether the stage means closed.
		/// </summary>
		/// <param name="stage">The stage</param>
		/// <returns>A boolean indicating whether the stage means closed.</returns>
		bool OpportunityStageMeansClosed(string stage);

		/// <summary>
		/// Indicates whether the stage means won.
		/// </summary>
		/// <param name="stage">The stage</param>
		/// <returns>A boolean indicating whether the stage means won.</returns>
		bool OpportunityStageMeansWon(string stage);

		/// <summary>
		/// Gets the Opportunity Types
		/// </summary>
		/// <returns>DataSet containing the Opportunity Types</returns>
		DataSet GetOpportunityTypes();

		/// <summary>
		/// Gets the Opportunity Type by the id
		/// </summary>
		/// <param name="id">Opportunity Type id</param>
		/// <returns>A DataSet containing the Opportunity Type</returns>
		DataSet GetOpportunityType(string id);

		/// <summary>
		/// Adds a Opportunity Type
		/// </summary>
		/// <param name="data">DataSet containing the Opportunity Type fields to modify</param>
		void AddOpportunityType(DataSet data);

		/// <summary>
		/// Updates a Opportunity Type
		/// </summary>
		/// <param name="data">DataSet containing the Opportunity Type fields to modify</param>
		void UpdateOpportunityType(DataSet data);

		/// <summary>
		/// Removes a Opportunity Type.
		/// </summary>
		/// <param name="id">Opportunity Type id</param>
		void RemoveOpportunityType(string id);

		/// <summary>
		/// Gets the Case Statuses
		/// </summary>
		/// <returns>DataSet containing the Case Statuses</returns>
		DataSet GetCaseStatuses();

		/// <summary>
		/// Gets the Case Status by the id
		/// </summary>
		/// <param name="id">Case Status id</param>
		/// <returns>A DataSet containing the Case Status</returns>
		DataSet GetCaseStatus(string id);

		/// <summary>
		/// Adds a Case Status
		/// </summary>
		/// <param name="data">DataSet containing the Case Status fields to modify</param>
		void AddCaseStatus(DataSet data);

		/// <summary>
		/// Updates a Case Status
		/// </summary>
		/// <param name="data">DataSet containing the Case Status fields to modify</param>
		void UpdateCaseStatus(DataSet data);

		/// <summary>
		/// Removes a Case Status.
		/// </summary>
		/// <param name="id">Case Status id</param>
		void RemoveCaseStatus(string id);

		/// <summary>
		/// Indicates whether the status means closed.
		/// </summary>
		/// <param name="status">The status</param>
		/// <returns>A boolean indicating whether the status means closed.</returns>
		bool CaseStatusMeansClosed(string status);

		/// <summary>
		/// Gets the Case Types
		/// </summary>
		/// <returns>DataSet containing the Case Types</returns>
		DataSet GetCaseTypes();

		/// <summary>
		/// Gets the Case Type by the id
		/// </summary>
		/// <param name="id">Case Type id</param>
		/// <returns>A DataSet containing the Case Type</returns>
		DataSet GetCaseType(string id);

		/// <summary>
		/// Adds a Case Type
		/// </summary>
		/// <param name="data">DataSet containing the Case Type fields to modify</param>
		void AddCaseType(DataSet data);

		/// <summary>
		/// Updates a Case Type
		/// </summary>
		/// <param name="data">DataSet containing the Case Type fields to modify</param>
		void UpdateCaseType(DataSet data);

		/// <summary>
		/// Removes a Case Type.
		/// </summary>
		/// <param name="id">Case Type id</param>
		void RemoveCaseType(string id);

		/// <summary>
		/// Gets the Case Origins
		/// </summary>
		/// <returns>DataSet containing the Case Origins</returns>
		DataSet GetCaseOrigins();

		/// <summary>
		/// Gets the Case Origin by the id
		/// </summary>
		/// <param name="id">Case Origin id</param>
		/// <returns>A DataSet containing the Case Origin</returns>
		DataSet GetCaseOrigin(string id);

		/// <summary>
		/// Adds a Case Origin
		/// </summary>
		/// <param name="data">DataSet containing the Case Origin fields to modify</param>
		void AddCaseOrigin(DataSet data);

		/// <summary>
		/// Updates a Case Origin
		/// </summary>
		/// <param name="data">DataSet containing the Case Origin fields to modify</param>
		void UpdateCaseOrigin(DataSet data);

		/// <summary>
		/// Removes a Case Origin.
		/// </summary>
		/// <param name="id">Case Origin id</param>
		void RemoveCaseOrigin(string id);

		/// <summary>
		/// Gets the Case Priorities
		/// </summary>
		/// <returns>DataSet containing the Case Priorities</returns>
		DataSet GetCasePriorities();

		/// <summary>
		/// Gets the Case Priority by the id
		/// </summary>
		/// <param name="id">Case Priority id</param>
		/// <returns>A DataSet containing the Case Priority</returns>
		DataSet GetCasePriority(string id);

		/// <summary>
		/// Adds a Case Priority
		/// </summary>
		/// <param name="data">DataSet containing the Case Priority fields to modify</param>
		void AddCasePriority(DataSet data);

		/// <summary>
		/// Updates a Case Priority
		/// </summary>
		/// <param name="data">DataSet containing the Case Priority fields to modify</param>
		void UpdateCasePriority(DataSet data);

		/// <summary>
		/// Removes a Case Priority.
		/// </summary>
		/// <param name="id">Case Priority id</param>
		void RemoveCasePriority(string id);

		/// <summary>
		/// Gets the Document Categories
		/// </summary>
		/// <returns>DataSet containing the Document Categories</returns>
		DataSet GetDocumentCategories();

		/// <summary>
		/// Gets the Document Category by the id
		/// </summary>
		/// <param name="id">Document Category id</param>
		/// <returns>A DataSet containing the Document Category</returns>
		DataSet GetDocumentCategory(string id);

		/// <summary>
		/// Adds a Document Category
		/// </summary>
		/// <param name="data">DataSet containing the Document Category fields to modify</param>
		void AddDocumentCategory(DataSet data);

		/// <summary>
		/// Updates a Document Category
		/// </summary>
		/// <param name="data">DataSet containing the Document Category fields to modify</param>
		void UpdateDocumentCategory(DataSet data);

		/// <summary>
		/// Removes a Document Category.
		/// </summary>
		/// <param name="id">Document Category id</param>
		void RemoveDocumentCategory(string id);

		/// <summary>
		/// Gets the Order Statuses
		/// </summary>
		/// <returns>DataSet containing the Order Statuses</returns>
		DataSet GetOrderStatuses();

		/// <summary>
		/// Gets the Order Status by the id
		/// </summary>
		/// <param name="id">Order Status id</param>
		/// <returns>A DataSet containing the Order Status</returns>
		DataSet GetOrderStatus(string id);

		/// <summary>
		/// Adds an Order Status
		/// </summary>
		/// <param name="data">DataSet containing the Order Status fields to modify</param>
		void AddOrderStatus(DataSet data);

		/// <summary>
		/// Updates an Order Status
		/// </summary>
		/// <param name="data">DataSet containing the Order Status fields to modify</param>
		void UpdateOrderStatus(DataSet data);

		/// <summary>
		/// Removes an Order Status.
		/// </summary>
		/// <param name="id">Order Status id</param>
		void RemoveOrderStatus(string id);

		/// <summary>
		/// Indicates whether the status means delivered.
		/// </summary>
		/// <param name="status">The status</param>
		/// <returns>A boolean indicating whether the status means delivered.</returns>
		bool OrderStatusMeansDelivered(string status);

		/// <summary>
		/// Gets the Task Priorities
		/// </summary>
		/// <returns>DataSet containing the Task Priorities</returns>
		DataSet GetTaskPriorities();

		/// <summary>
		/// Gets the Task Priority by the id
		/// </summary>
		/// <param name="id">Task Priority id</param>
		/// <returns>A DataSet containing the Task Priority</returns>
		DataSet GetTaskPriority(string id);

		/// <summary>
		/// Adds a Task Priority
		/// </summary>
		/// <param name="data">DataSet containing the Task Priority fields to modify</param>
		void AddTaskPriority(DataSet data);

		/// <summary>
		/// Updates a Task Priority
		/// </summary>
		/// <param name="data">DataSet containing the Task Priority fields to modify</param>
		void UpdateTaskPriority(DataSet data);

		/// <summary>
		/// Removes a Task Priority.
		/// </summary>
		/// <param name="id">Task Priority id</param>
		void RemoveTaskPriority(string id);

		/// <summary>
		/// Indicates whether the priority means high.
		/// </summary>
		/// <param name="priority">The priority</param>
		/// <returns>A boolean indicating whether the priority means high.</returns>
		bool TaskPriorityMeansHigh(string priority);

		/// <summary>
		/// Indicates whether the priority means low.
		/// </summary>
		/// <param name="priority">The priority</param>
		/// <returns>A boolean indicating whether the priority means low.</returns>
		bool TaskPriorityMeansLow(string priority);

		/// <summary>
		/// Gets the value of the medium Task Priority.
		/// </summary>
		/// <returns>The medium Task Priority value</returns>
		string GetTaskPriorityMediumValue();
	}
}
