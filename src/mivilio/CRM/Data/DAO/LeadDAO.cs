/*
 * Stores sales leads together with their custom properties, under a license limit on the total
 * number of leads. Create checks that limit through IsLeadsLimitReached, then inserts the first
 * row of the DataSet's first table and its custom properties in one transaction. Update does the
 * same kind of write after an updateDate check that rejects stale copies, and Remove also deletes
 * bo2bo links and custom properties. GetData accepts a GUID or an integer id and appends a
 * custom-property table only when one exists. Activity and attachment reads are handed to shared
 * helpers.
 */
using System;
using System.Data;
using mivilio.CRM.Data.Utilities;
using mivilio.CRM.Data.View;
using mivilio.CRM.Security;
using mivilio.CRM.Licensing;
using mivilio.CRM.Licensing.Exceptions;

namespace mivilio.CRM.Data.DAO
{
	internal class LeadDAO :  ILeadDAO
	{
		protected Database _database;
		protected ICRMUser _user;
		/// <summary>
		/// Fetched when each instance is constructed; its LeadsLimit drives IsLeadsLimitReached and
		/// the message Create throws.
		/// </summary>
		protected mivilio.CRM.Licensing.CRMWebLicense _license = CRMWebLicenseProvider.GetLicense();


		/// <summary>
		/// Leaves all fields except the license null; a subclass using it must set them before
		/// calling any method.
		/// </summary>
		protected LeadDAO() {}

		/// <summary>
		/// Rejects null for either argument, so the methods can use both fields without checking.
		/// </summary>
		internal LeadDAO(Database database, ICRMUser user)
		{
			if(database == null) 
				throw new NoNullAllowedException();
			_database = database;
			
			if(user == null) 
				throw new NoNullAllowedException();
			_user = user;		
		}

		/// <summary>
		/// Doubles each single quote so the value can sit inside a quoted SQL literal; null stays
		/// null.
		/// </summary>
		private static string SqlEscape(string value)
		{
			return value == null ? null : value.Replace("'", "''");
		}

		#region IDataObject Members

		/// <summary>
		/// The limit check runs before any connection opens, so a full license fails without
		/// touching the database. The result is a fresh read through GetData after commit.
		/// </summary>
		public DataSet Create(DataSet data)
		{
			string new_id = Guid.NewGuid().ToString();
			IDbConnection connection = null;
			IDbTransaction transaction = null;
			string user_id;
			DataTable serializeddatatable;
			DataRow currentrow;

			
			try
			{
                if(this.IsLeadsLimitReached())
                    throw new LimitReachedException(string.Format("The Leads limit of {0} was reached!", this._license.LeadsLimit));
              
                connection = this._database.OpenConnection();
				//start a transaction
                transaction = connection.BeginTransaction(IsolationLevel.ReadUncommitted);
						
				//setting up values for row
				user_id = this._user.UniqueID;
				//get current row
				serializeddatatable = data.Tables[0];
				currentrow = serializeddatatable.Rows[0];
				//setting up values for row
				currentrow["uniqueID"] = new_id;
                // Unlike events, any owner set by the caller is replaced by the current user.
                currentrow["ownerID"] = user_id;
				currentrow["createDate"] = System.DateTime.Now;
				currentrow["createdByID"] = user_id;
				currentrow["updateDate"] = System.DateTime.Now;
				currentrow["updatedByID"] = user_id;
				
				//get insert command
				// the "instert" will ignore the RelatedTo
				DBCommandWrapper insertcommand = CommandBuilder.GetInsertCommand(serializeddatatable, "leadID");
				//update the data store
				this._database.UpdateDataSet(data, serializeddatatable.TableName, insertcommand, null, null, transaction);
                //update custom properties
				CustomPropertyDataAccess cpdao = new CustomPropertyDataAccess(this._user);
                    // business object name
                string boname = "lead";
                // Custom properties are written in the same transaction and keyed by the new
                // uniqueID, so they commit together with the lead row.
                cpdao.CreateCustomProperties(data, this._database, transaction, boname, "leadID", "leads", "uniqueID", new_id);
               
                
				//commit
				transaction.Commit();
			}
			catch(Exception exp)
			{
				throw exp;
			}
			finally 
			{
				if(connection != null && connection.State == ConnectionState.Open)
					connection.Close();
			}
			//return the stored data
			return this.GetData(new_id);
		}

		/// <summary>
		/// Writes the edited lead only if its updateDate still matches the stored one, and returns
		/// the new updateDate for the caller's next Update. updatedByID is set on the caller's row
		/// before any check.
		/// </summary>
		public System.DateTime Update(DataSet data)
		{
			string user_id = this._user.UniqueID;
			DataTable table = data.Tables[0];
			DataRow row = table.Rows[0];

			row["updatedByID"] = user_id;

			string selectid = (string) row["uniqueID"];

			System.DateTime updatedate = (System.DateTime) row["updateDate"];

			string updatecheckcommand = "select {0} " 
										+ "from {1} with (updlock, rowlock, repeatableread) "
									    + "where {2} = '{3}'";
			// Only the id is escaped; the table name comes from the DataSet as is. The locking
			// hints hold the row between the check and the write.
			updatecheckcommand = string.Format(updatecheckcommand, new object [] {"updateDate", table.TableName, "uniqueID", SqlEscape(selectid)});
			
			IDbConnection connection = null;
			IDbTransaction transaction = null;

			try
			{
				connection = this._database.OpenConnection();

				transaction = connection.BeginTransaction(IsolationLevel.ReadUncommitted);

				//lock + validate
				using(DataSet updatedata = this._database.ExecuteDataSet(transaction, CommandType.Text, updatecheckcommand))
				{
					if(updatedata.Tables.Count != 1)
						throw new Exception(string.Format("Unexpected exception. DataSet contains {0} tables and 1 expected.", updatedata.Tables.Count));

					using(DataTable validationtable = updatedata.Tables[0])
					{
						// Zero rows means the lead is gone; more than one means uniqueID is
						// duplicated.
						if(validationtable.Rows.Count != 1)
							throw new Exception(string.Format("Unexpected exception. The object {0} to be updated doesn't exist or is persisted multiple times {1}.", selectid, validationtable.Rows.Count));
					
						System.DateTime databaseupdatedate = (System.DateTime) validationtable.Rows[0][0];

						// On a mismatch the exception carries the stored date.
						if(!Utils.RoughlyEquals(databaseupdatedate, updatedate))
						{
							Exceptions.InvalidUpdateDateFoundException exp = new Exceptions.InvalidUpdateDateFoundException("update date column has a mismatching value");
							exp.UpdateDate = databaseupdatedate;
							throw exp;
						}
					}
				}
				//update custom field
				
				CustomPropertyDataAccess cpdao = new CustomPropertyDataAccess(this._user);
				 // business object name
				string boname = "lead";
				// Custom properties are updated after validation and before the main row, inside
				// the same transaction.
				cpdao.UpdateCustomProperties(data, this._database, transaction, boname, "leadID", "leads", "uniqueID", selectid);
				//update

				System.DateTime updatedby = System.DateTime.Now;
				// Stamped before the update command runs, so the written value and the returned
				// value are the same.
				row["updateDate"] = updatedby;

				DBCommandWrapper updatecommand = 
					CommandBuilder.GetUpdateCommand(table, new string [] {"uniqueID", "leadID"}, "uniqueID");
				
				this._database.UpdateDataSet(data, table.TableName, null, updatecommand, null, transaction);
				//commit
				transaction.Commit();

				return updatedby;
			}
			catch(Exception exp)
			{
				throw exp;
			}
			finally 
			{
				if(connection != null && connection.State == ConnectionState.Open)
					connection.Close();
			}
		}

		/// <summary>
		/// Only a GUID is accepted here, unlike GetData; any other text fails with "Invalid Lead
		/// ID!" before the database is touched.
		/// </summary>
		public void Remove(string id)
		{
			// attempt to create a Guid
			Guid guid;
			try
			{
				guid = new Guid(id);
			}
			catch(FormatException)
			{
				throw new Exception("Invalid Lead ID!");
			}
			
			string commandText = string.Empty;
			
			IDbConnection connection = null;
			IDbTransaction transaction = null;
			
			try
			{
				connection = this._database.OpenConnection();
				transaction = connection.BeginTransaction();
				
				commandText = "DELETE FROM Leads WHERE uniqueID = '" + SqlEscape(id) + "'";
				this._database.ExecuteNonQuery(transaction, CommandType.Text, commandText);
				// Drops links in both directions, so objects related to the lead lose that link
				// too.
				commandText = "DELETE FROM bo2bo WHERE masterBOGUID = '" + SqlEscape(id) + "' OR slaveBOGUID = '" + SqlEscape(id) + "'";
				this._database.ExecuteNonQuery(transaction, CommandType.Text, commandText);
				
				//remove custom fields
				CustomPropertyDataAccess cpdao = new CustomPropertyDataAccess(this._user);
				//business object name
				string boname = "lead";
				// Deleted in the same transaction, so the lead, its links and its custom
				// properties go together or not at all.
				cpdao.DeleteCustomProperties(this._database, transaction, boname, "leadID", "leads", "uniqueID", id);				
				
				transaction.Commit();
			}
			catch(Exception exp)
			{
				if(transaction != null)
					transaction.Rollback();
				throw exp;
			}
			finally 
			{
				if(connection != null && connection.State == ConnectionState.Open)
					connection.Close();
			}
		}

		/// <summary>
		/// Accepts either the GUID uniqueID or the integer leadID as text. E.g. "7" queries leadID
		/// = 7; text that is neither makes int.Parse throw.
		/// </summary>
		public DataSet GetData(string id)
		{
			string command_text = string.Empty;
			// attempt to create a Guid
			Guid guid;
			try
			{
				guid = new Guid(id);
				command_text = "SELECT * FROM Leads WHERE uniqueID = '" + guid.ToString() + "'";
			}
			catch(FormatException)
			{
				command_text = "SELECT * FROM Leads WHERE leadID = " + int.Parse(id);
			}
			
			IDbConnection connection = null;
			IDbTransaction transaction = null;
			
			try
			{
				connection = this._database.OpenConnection();
				transaction = connection.BeginTransaction(IsolationLevel.ReadUncommitted);
				
				DBCommandWrapper command = this._database.GetDBStringCommandWrapper(command_text);
				DataSet ds = new DataSet();
			
				this._database.LoadDataSet(command, ds, "Leads", transaction);

				if(ds.Tables["Leads"].Rows.Count != 1)
					throw new Exception("Invalid Lead ID!");

				// The integer leadID from the stored row keys the custom-property read, so a
				// lookup by GUID finds them too.
				int leadID = (int) ds.Tables["Leads"].Rows[0]["leadID"];
			
				//get custom fields
				CustomPropertyDataAccess cpdao = new CustomPropertyDataAccess(this._user);
				//business object name
				string boname = "lead";
				DataTable cptable = cpdao.ReadCustomProperties(this._database, transaction, boname, leadID);
				// The table is added only when it has rows, so callers must check whether it
				// exists rather than expect an empty one.
				if(cptable.Rows.Count > 0)
					ds.Tables.Add(cptable);

				transaction.Commit();

				return ds;
			}
			catch(Exception exp)
			{
				throw exp;
			}
			finally 
			{
				if(connection != null && connection.State == ConnectionState.Open)
					connection.Close();
			}
		}

		#endregion

		#region IFindOperations Members

		public DataSet Find() 
		{
			try
			{
				// Returns all leads regardless of owner, most recently updated first.
				string commandText = "SELECT uniqueID FROM Leads ORDER BY updateDate DESC";
				DBCommandWrapper command = this._database.GetDBStringCommandWrapper(commandText);
				DataSet ds = new DataSet();

				this._database.LoadDataSet(command, ds, "LeadsGUIDs");

				return ds;
			}
			catch(Exception exp)
			{
				throw exp;
			}
		}


		public DataSet Find(string findXml) 
		{
			try
			{
				
				Query query = Query.LoadFromXml(findXml);
				// uniqueID is added to the parsed query's select list so the result carries the
				// key.
				query.Select.Add(new SelectColumn("Leads", "uniqueID"));
				DBCommandWrapper command = QueryBuilder.CreateCommand(this._database, query);
				
				DataSet ds = new DataSet();

				this._database.LoadDataSet(command, ds, "LeadsGUIDs");

				return ds;				
			}
			catch(Exception exp)
			{
				throw exp;
			}
		}

		#endregion

		#region IActivityOperations Members

		/// <summary>
		/// This and the next two methods pass the lead id and database straight to
		/// ActivityOperations.
		/// </summary>
		public DataSet GetCompletedActivities(string id)
		{
			return ActivityOperations.GetCompletedActivities(id, this._database);
		}

		public DataSet GetOpenActivities(string id)
		{
			return ActivityOperations.GetOpenActivities(id, this._database);
		}

		public DataSet GetNotes(string id)
		{
			return ActivityOperations.GetNotes(id, this._database);
		}

		#endregion

		#region IAttachmentsSupport Members

		public DataSet GetAttachments(string id)
		{
			return AttachmentsHelper.GetAttachments(id, this._database);
		}

		#endregion

        /// <summary>
        /// A negative LeadsLimit means no limit. Otherwise every lead is counted: a limit of 100
        /// with 100 stored returns true, so Create refuses the 101st, and a limit of 0 refuses
        /// every lead.
        /// </summary>
        internal bool IsLeadsLimitReached()
        {
            // no limit
            if(this._license.LeadsLimit < 0)
                return false;
            try
            {
                string commandText = "SELECT COUNT(*) AS LEADS_COUNT FROM Leads";
                DBCommandWrapper command = this._database.GetDBStringCommandWrapper(commandText);
                DataSet ds = new DataSet();

                this._database.LoadDataSet(command, ds, "LeadsCount");

                // The cast assumes COUNT(*) comes back as an int in the first cell.
                int leadsCount = (int) ds.Tables[0].Rows[0][0];

                return (leadsCount >= this._license.LeadsLimit); 
            }
            catch(Exception exp)
            {
                throw exp;
            }
        }
	}
}
