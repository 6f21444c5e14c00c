/*
 * Reads and writes the lookup tables behind BaseMetaDataDAO by table and column name. It also
 * answers whether a named case status, opportunity stage, task status or task type carries a given
 * flag. The generic methods build SQL from the names passed in; add and update take a DataSet with
 * exactly one table holding one row. The flag queries return true when any row matches, and the
 * two Get...Value methods return the name of the first flagged row or null.
 */
using System;
using System.Data;
using mivilio.CRM.Data.Utilities;

namespace mivilio.CRM.Data.DAO
{
	internal class MetaDataDAO : BaseMetaDataDAO 
	{
		/// <summary>
		/// Every query in the class goes through this object.
		/// </summary>
		protected Database _database;

		/// <summary>
		/// Leaves _database null; a subclass using it must set it before calling any method.
		/// </summary>
		protected MetaDataDAO(){}

		/// <summary>
		/// Rejects a null database, so the methods can use the field without checking.
		/// </summary>
		internal MetaDataDAO(Database database)
		{
			if(database == null) 
				throw new ArgumentNullException("user");
			_database = database;
		}

		/// <summary>
		/// Doubles each single quote so the value can sit inside a quoted SQL literal; null stays
		/// null.
		/// </summary>
		private static string SqlEscape(string value)
		{
			return value == null ? null : value.Replace("'", "''");
		}
		
		#region Implemented Abstracts

		/// <summary>
		/// Table and column names go into the SQL text unescaped, so they must be valid
		/// identifiers. The result table is named after tableName.
		/// </summary>
		protected override DataSet GetValues(string tableName, string orderByColumn)
		{
			string commandText = string.Format("SELECT * FROM {0} ORDER BY {1}", tableName, orderByColumn);
			DBCommandWrapper command = this._database.GetDBStringCommandWrapper(commandText);
			DataSet ds = new DataSet();
			this._database.LoadDataSet(command, ds, tableName);

			return ds;
		}

		protected override DataSet GetValue(string tableName, string idCol, string idValue)
		{
			// Only idValue is escaped and quoted. E.g. ("metaTaskTypes", "taskTypeID", "3") gives
			// "SELECT * FROM metaTaskTypes WHERE taskTypeID = '3'".
			string commandText = string.Format("SELECT * FROM {0} WHERE {1} = '{2}'", tableName, idCol, SqlEscape(idValue));
			DBCommandWrapper command = this._database.GetDBStringCommandWrapper(commandText);
			DataSet ds = new DataSet();
			this._database.LoadDataSet(command, ds, tableName);

			return ds;
		}
		
		protected override void AddValue(string tableName, string idCol, System.Data.DataSet data)
		{
			// Empty names are rejected like null. The DataSet must hold exactly one table with
			// exactly one row, otherwise nothing is written.
			if(tableName == null || tableName == string.Empty) 
				throw new ArgumentNullException("tableName");
			if(idCol == null || idCol == string.Empty) 
				throw new ArgumentNullException("idCol");
			if(data == null) 
				throw new ArgumentNullException("data");
			if(data.Tables.Count != 1) 
				throw new ArgumentException("Invalid number of tables", "data");
			if(data.Tables[0].Rows.Count != 1) 
				throw new ArgumentException("Invalid number of rows", "data");
			
			// The table is renamed so UpdateDataSet finds it under tableName; this changes the
			// caller's DataSet.
			data.Tables[0].TableName = tableName;
			
			DBCommandWrapper insertcommand = CommandBuilder.GetInsertCommand(data.Tables[0], idCol);
			
			// This runs without a transaction, unlike the lead and event writes.
			this._database.UpdateDataSet(data, tableName, insertcommand, null, null, UpdateBehavior.Standard);
		}
		
		protected override void UpdateValue(string tableName, string idCol, System.Data.DataSet data)
		{
			// The same checks as AddValue apply: non-empty names and exactly one table with one
			// row.
			if(tableName == null || tableName == string.Empty) 
				throw new ArgumentNullException("tableName");
			if(idCol == null || idCol == string.Empty) 
				throw new ArgumentNullException("idCol");
			if(data == null) 
				throw new ArgumentNullException("data");
			if(data.Tables.Count != 1) 
				throw new ArgumentException("Invalid number of tables", "data");
			if(data.Tables[0].Rows.Count != 1) 
				throw new ArgumentException("Invalid number of rows", "data");
			
			// Renamed so UpdateDataSet finds the table under tableName.
			data.Tables[0].TableName = tableName;
			
			DBCommandWrapper updatecommand = CommandBuilder.GetUpdateCommand(data.Tables[0], new string[] {idCol}, idCol);
			
			this._database.UpdateDataSet(data, tableName, null, updatecommand, null, UpdateBehavior.Standard);
		}
		
		/// <summary>
		/// A null idValue is rejected, but an empty one passes through to the delete command.
		/// </summary>
		protected override void RemoveValue(string tableName, string idCol, string idValue)
		{
			if(tableName == null || tableName == string.Empty) 
				throw new ArgumentNullException("tableName");
			if(idCol == null || idCol == string.Empty) 
				throw new ArgumentNullException("idCol");
			if(idValue == null) 
				throw new ArgumentNullException("idValue");

			this._database.ExecuteNonQuery(CommandBuilder.GetDeleteCommand(tableName, idCol, idValue));		
		}

        #endregion	

        #region Meta Data Update Methods

        /// <summary>
        /// True when at least one case status with this name has meansClosed = 1; an unknown name
        /// gives false.
        /// </summary>
        public override bool CaseStatusMeansClosed(string status)
        {
            string command_text = string.Format("SELECT caseStatusID FROM metaCaseStatuses " + 
                "WHERE caseStatus = '{0}' AND meansClosed = 1", SqlEscape(status));

            DBCommandWrapper command = this._database.GetDBStringCommandWrapper(command_text);
           
            DataSet ds = new DataSet();

            this._database.LoadDataSet(command, ds, "metaCaseStatuses");
            
            if(ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                return true;
            else 
                return false;
        }

        /// <summary>
        /// True when any stage with this name has meansClosed = 1.
        /// </summary>
        public override bool OpportunityStageMeansClosed(string stage)
        {
            string command_text = string.Format("SELECT opportunityStageID FROM metaOpportunityStages " + 
                "WHERE opportunityStageName = '{0}' AND meansClosed = 1", SqlEscape(stage));

            DBCommandWrapper command = this._database.GetDBStringCommandWrapper(command_text);
           
            DataSet ds = new DataSet();

            this._database.LoadDataSet(command, ds, "metaOpportunityStages");
            
            if(ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                return true;
            else 
                return false;

        }

        /// <summary>
        /// Same pattern as above, but tests the meansWon flag.
        /// </summary>
        public override bool OpportunityStageMeansWon(string stage)
        {
            string command_text = string.Format("SELECT opportunityStageID FROM metaOpportunityStages " + 
                "WHERE opportunityStageName = '{0}' AND meansWon = 1", SqlEscape(stage));

            DBCommandWrapper command = this._database.GetDBStringCommandWrapper(command_text);
           
            DataSet ds = new DataSet();

            this._database.LoadDataSet(command, ds, "metaOpportunityStages");
            
            if(ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                return true;
            else 
                return false;
        }

        /// <summary>
        /// True when any status with this name has meansCompleted = 1.
        /// </summary>
        public override bool TaskStatusMeansCompleted(string status)
        {
            string command_text = string.Format("SELECT taskStatusID FROM metaTaskStatuses " + 
                "WHERE taskStatusName = '{0}' AND meansCompleted = 1", SqlEscape(status));

            DBCommandWrapper command = this._database.GetDBStringCommandWrapper(command_text);
           
            DataSet ds = new DataSet();

            this._database.LoadDataSet(command, ds, "metaTaskStatuses");
            
            if(ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                return true;
            else 
                return false;
        }

        /// <summary>
        /// True when any task type with this name has isEmail = 1.
        /// </summary>
        public override bool TaskTypeIsEmail(string type)
        {
            string command_text = string.Format("SELECT taskTypeID FROM metaTaskTypes " + 
                "WHERE taskTypeName = '{0}' AND isEmail = 1", SqlEscape(type));

            DBCommandWrapper command = this._database.GetDBStringCommandWrapper(command_text);
           
            DataSet ds = new DataSet();

            this._database.LoadDataSet(command, ds, "metaTaskTypes");
            
            if(ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                return true;
            else 
                return false;
        }

        /// <summary>
        /// The query has no ORDER BY, so with several flagged rows the database decides which name
        /// comes first. No flagged row gives null.
        /// </summary>
        public override string GetTaskTypeEmailValue()
        {
            string command_text = "SELECT taskTypeName FROM metaTaskTypes WHERE isEmail = 1";

            DBCommandWrapper command = this._database.GetDBStringCommandWrapper(command_text);
           
            DataSet ds = new DataSet();

            this._database.LoadDataSet(command, ds, "metaTaskTypes");
            
            // there should be only one
            if(ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                return ds.Tables[0].Rows[0][0].ToString();
            else 
                return null;
        }

        /// <summary>
        /// Follows GetTaskTypeEmailValue: the first completed-status name, or null when none is
        /// flagged.
        /// </summary>
        public override string GetTaskStatusCompletedValue()
        {
            string command_text = "SELECT taskStatusName FROM metaTaskStatuses WHERE meansCompleted = 1";

            DBCommandWrapper command = this._database.GetDBStringCommandWrapper(command_text);
           
            DataSet ds = new DataSet();

            this._database.LoadDataSet(command, ds, "metaTaskStatuses");
            
            // there should be only one
            if(ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                return ds.Tables[0].Rows[0][0].ToString();
            else 
                return null;
        }

        #endregion

    }
}
