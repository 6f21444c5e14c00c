/*
 * Stores calendar events and their links to other business objects in a SQL database, using one
 * transaction per write. Create and Update take a DataSet whose first table holds one event row
 * and whose "RelatedTo" table lists boGUID/boType pairs. Each pair becomes a bo2bo row with the
 * event as slave, and the related object's last activity date is refreshed in the same
 * transaction. GetData returns the same two-table shape, so its output can be edited and passed to
 * Update, whose updateDate check rejects stale copies. The Find overloads load an "EventsGUIDs"
 * table of event uniqueIDs.
 */
using System;
using System.Data; 
using mivilio.CRM.Data.Utilities;
using mivilio.CRM.Data.View;
using mivilio.CRM.Security;

namespace mivilio.CRM.Data.DAO
{
	internal class EventDAO : IEventDAO 
	{
		/// <summary>
		/// Every query and transaction goes through this object.
		/// </summary>
		protected Database _database;
		/// <summary>
		/// Its UniqueID is stamped into the owner, created-by and updated-by columns, and it limits
		/// Find() and the date-range Find to the user's own events.
		/// </summary>
		protected ICRMUser _user;

		/// <summary>
		/// Leaves both fields null; a subclass using it must set them before calling any method.
		/// </summary>
		protected EventDAO() {}

		/// <summary>
		/// Rejects null for either argument, so the methods can use both fields without checking.
		/// </summary>
		internal EventDAO(Database database, ICRMUser user)
		{
			if(database == null) 
				throw new NoNullAllowedException();
			_database = database;
			
			if(user == null) 
				throw new NoNullAllowedException();
			_user = user;		
		}

		/// <summary>
		/// Doubles each single quote so the value can sit between quotes in a SQL literal, e.g.
		/// it's becomes it''s. Null stays null and concatenates as empty text.
		/// </summary>
		private static string SqlEscape(string value)
		{
			return value == null ? null : value.Replace("'", "''");
		}

		#region IDataObject Members

		/// <summary>
		/// The caller's row is stamped in place, so their DataSet shows the new uniqueID and dates
		/// even if the insert later fails. The result is a fresh read through GetData, taken after
		/// commit.
		/// </summary>
		public DataSet Create(DataSet data)
		{
			string new_id = Guid.NewGuid().ToString();
			IDbConnection connection = null;
			IDbTransaction transaction = null;
			string user_id;
			DataTable serializeddatatable;
			DataRow currentrow;
			string command_text;
			
			try
			{
				//setting up values for row
				user_id = this._user.UniqueID;
				//get current row
				serializeddatatable = data.Tables[0];
				currentrow = serializeddatatable.Rows[0];
				//setting up values for row
				currentrow["uniqueID"] = new_id;
				// An owner chosen by the caller is kept; only an empty owner falls back to the
				// current user.
				if(currentrow["ownerID"] == DBNull.Value)
					currentrow["ownerID"] = user_id;
				currentrow["createDate"] = System.DateTime.Now;
				currentrow["createdByID"] = user_id;
				currentrow["updateDate"] = System.DateTime.Now;
				currentrow["updatedByID"] = user_id;
				
				// Everything from the insert to the last link runs in one transaction, so a
				// failing link also undoes the event row.
				connection = this._database.OpenConnection();
				//start a transaction
				transaction = connection.BeginTransaction();
				//get insert command
				// the "instert" will ignore the RelatedTo
				DBCommandWrapper insertcommand = CommandBuilder.GetInsertCommand(serializeddatatable, "eventID");
				//update the data store
				this._database.UpdateDataSet(data, serializeddatatable.TableName, insertcommand, null, null, transaction);
				//update bo2bo
				command_text = string.Empty;
				// The loop needs a "RelatedTo" table with string boType and boGUID columns. An
				// empty table creates no links; a missing one throws, which rolls back the insert.
				string currentUniqueID = (string) currentrow["uniqueID"];
				foreach(DataRow row in data.Tables["RelatedTo"].Rows)
				{
					string boType = (string) row["boType"];
					string boGUID = (string) row["boGUID"];
					// The related object is stored as master and this event as slave, the
					// direction GetData reads back.
					command_text = "INSERT INTO bo2bo ( masterBOGUID, masterBOType, slaveBOGUID, slaveBOType ) " +
						"VALUES ( '" + SqlEscape(boGUID) + "'" + ", " +
						"'" + SqlEscape(boType) + "'" + ", " +
						"'" + SqlEscape(currentUniqueID) + "'" + ", " +
						"'mivilio.CRM.Data.Event' )";
					this._database.ExecuteNonQuery(transaction, CommandType.Text, command_text);
					// Runs inside the transaction, so the activity date rolls back together with
					// the link.
					ActivityOperations.SetLastActivityDate(boType, boGUID, _database, transaction);
				}
				//commit
				transaction.Commit();
			}
			catch(Exception exp)
			{
				// A null transaction means opening failed before anything was written, so only the
				// rethrow is needed.
				if(transaction != null)
					transaction.Rollback();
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
		/// Writes the edited event only if its updateDate still matches the stored one. Replaces
		/// all of its links with the RelatedTo rows and returns the new updateDate, which the
		/// caller must keep for its next Update.
		/// </summary>
		public System.DateTime Update(DataSet data)
		{
			IDbConnection connection = null;
			IDbTransaction transaction = null;

			string user_id = this._user.UniqueID;
			DataTable table = data.Tables[0];
			DataRow row = table.Rows[0];

			// This is set on the caller's row before anything is checked.
			row["updatedByID"] = user_id;

			string selectid = (string) row["uniqueID"];

			// This is the updateDate the caller last read; it is compared with the stored value to
			// detect a concurrent change.
			System.DateTime updatedate = (System.DateTime) row["updateDate"];

			// The updlock and rowlock hints take an update lock on this one row inside the
			// transaction. This keeps other writers out between the check and the write.
			string updatecheckcommand = "select {0} " 
										+ "from {1} with (updlock, rowlock, repeatableread) "
										+ "where {2} = '{3}'";
 
			// Only the id is escaped; the table name comes from the DataSet as is. E.g. table
			// Events and id x give "select updateDate from Events with (...) where uniqueID =
			// 'x'".
			updatecheckcommand = string.Format(updatecheckcommand, new object [] {"updateDate", table.TableName, "uniqueID", SqlEscape(selectid)});
			
			connection = null;
			transaction = null;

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
						// Zero rows means the event is gone; more than one means uniqueID is
						// duplicated. Both abort the update.
						if(validationtable.Rows.Count != 1)
							throw new Exception(string.Format("Unexpected exception. The object {0} to be updated doesn't exist or is persisted multiple times {1}.", selectid, validationtable.Rows.Count));
					
						System.DateTime databaseupdatedate = (System.DateTime) validationtable.Rows[0][0];

						// On a mismatch the exception carries the stored date, so the caller can
						// tell what it is out of date against.
						if(!Utils.RoughlyEquals(databaseupdatedate, updatedate))
						{
							Exceptions.InvalidUpdateDateFoundException exp = new Exceptions.InvalidUpdateDateFoundException("update date column has a mismatching value");
							exp.UpdateDate = databaseupdatedate;
							throw exp;
						}
					}
				}
				//update

				System.DateTime updatedby = System.DateTime.Now;				

				// The new stamp goes into the row before the update command runs, so the same
				// value is written and returned.
				row["updateDate"] = updatedby;
				
				DBCommandWrapper updatecommand = 
						CommandBuilder.GetUpdateCommand(table, new string [] {"uniqueID", "eventID"}, "uniqueID");

				this._database.UpdateDataSet(data, table.TableName, null, updatecommand, null, transaction);
				//update bo2bo
				string slaveUniqueID = (string) row["uniqueID"];
				// Removes every link where this event is the slave before re-inserting. The
				// RelatedTo table therefore fully replaces the stored list, and an empty table
				// removes all links.
				string command_text = "DELETE FROM bo2bo WHERE slaveBOGUID = '" + SqlEscape(slaveUniqueID) + "'";
				this._database.ExecuteNonQuery(transaction, CommandType.Text, command_text);
				foreach(DataRow related in data.Tables["RelatedTo"].Rows)
				{
					string boType = (string) related["boType"];
					string boGUID = (string) related["boGUID"];
					command_text = "INSERT INTO bo2bo ( masterBOGUID, masterBOType, slaveBOGUID, slaveBOType ) " +
						"VALUES ( '" + SqlEscape(boGUID) + "'" + ", " +
						"'" + SqlEscape(boType) + "'" + ", " +
						"'" + SqlEscape(slaveUniqueID) + "'" + ", " +
						"'mivilio.CRM.Data.Event' )";
					this._database.ExecuteNonQuery(transaction, CommandType.Text, command_text);
					ActivityOperations.SetLastActivityDate(boType, boGUID, _database, transaction);
				}
				//commit
				transaction.Commit();

				return updatedby;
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
		/// Deletes the event and every bo2bo link naming it as master or slave, in one transaction.
		/// An unknown id deletes nothing and is not an error.
		/// </summary>
		public void Remove(string id)
		{
			IDbConnection connection = null;
			IDbTransaction transaction = null;
			
			try
			{
				connection = this._database.OpenConnection();
				transaction = connection.BeginTransaction();
				
				string command_text = string.Empty;
				command_text = "DELETE FROM events WHERE uniqueID = '" + SqlEscape(id) + "'";
				this._database.ExecuteNonQuery(transaction, CommandType.Text, command_text);
				command_text = "DELETE FROM bo2bo WHERE masterBOGUID = '" + SqlEscape(id) + "' OR slaveBOGUID = '" + SqlEscape(id) + "'";
				this._database.ExecuteNonQuery(transaction, CommandType.Text, command_text);
				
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
		/// Accepts either the GUID uniqueID or the integer eventID as text. E.g. "42" fails Guid
		/// parsing and queries eventID = 42; text that is neither makes int.Parse throw.
		/// </summary>
		public DataSet GetData(string id)
		{
            string command_text = string.Empty;
            // attempt to pass id
            try
            {
                Guid guid = new Guid(id);
                // The parsed Guid is re-formatted, so only GUID text reaches the SQL.
                command_text = "SELECT * FROM Events WHERE uniqueID = '" + guid.ToString() + "'";
            }
            catch(FormatException)
            {
                command_text = "SELECT * FROM Events WHERE eventID = " + int.Parse(id);
            }
			
			try
			{
				DBCommandWrapper command = this._database.GetDBStringCommandWrapper(command_text);
				DataSet ds = new DataSet();

				this._database.LoadDataSet(command, ds, "Events");

				// Both zero matches and several matches throw.
				if(ds.Tables["Events"].Rows.Count != 1)
					throw new Exception("Invalid Event ID!");

                // Loads the master side of each link as boGUID and boType, the same columns Create
                // and Update read from "RelatedTo".
                command_text = "SELECT masterBOGUID AS boGUID, masterBOType AS boType FROM bo2bo WHERE slaveBOGUID = '" + 
                    SqlEscape((string) ds.Tables["Events"].Rows[0]["uniqueID"]) + "'";

                command = this._database.GetDBStringCommandWrapper(command_text);
                
                this._database.LoadDataSet(command, ds, "RelatedTo");

                return ds;
			}
			catch(Exception exp)
			{
				throw exp;
			}
		}

		#endregion

		#region IFindOperations Members

		/// <summary>
		/// Returns only the current user's events, newest eventID first.
		/// </summary>
		public DataSet Find() 
		{
			try
			{
				string commandText = "SELECT uniqueID FROM Events WHERE ownerID='" + SqlEscape(this._user.UniqueID) + "' ORDER BY eventID DESC";
				DBCommandWrapper command = this._database.GetDBStringCommandWrapper(commandText);
				DataSet ds = new DataSet();

				this._database.LoadDataSet(command, ds, "EventsGUIDs");

				return ds;
			}
			catch(Exception exp)
			{
				throw exp;
			}
		}
		

		/// <summary>
		/// The XML is parsed into a Query, and uniqueID is added to its select list so the result
		/// carries the key.
		/// </summary>
		public DataSet Find(string findXml) 
		{
			try
			{
				
				Query query = Query.LoadFromXml(findXml);
				query.Select.Add(new SelectColumn("Events", "uniqueID"));
				DBCommandWrapper command = QueryBuilder.CreateCommand(this._database, query);
				
				DataSet ds = new DataSet();

				this._database.LoadDataSet(command, ds, "EventsGUIDs");

				return ds;				
			}
			catch(Exception exp)
			{
				throw exp;
			}
		}
		
		/// <summary>
		/// Builds a midnight-to-midnight window by subtracting the hour, minute and second, but not
		/// the milliseconds. E.g. 14:35:20.250 gives a start of 00:00:00.250 that day and an end of
		/// 00:00:00.250 the next day.
		/// </summary>
		public DataSet Find(System.DateTime date) 
		{
			// get start time
			System.DateTime startdate = date;
			startdate = startdate.AddHours(-startdate.Hour);
			startdate = startdate.AddMinutes(-startdate.Minute);
			startdate = startdate.AddSeconds(-startdate.Second);
			
			// get end time
			System.DateTime enddate = date.AddDays(1);
			enddate = enddate.AddHours(-enddate.Hour);
			enddate = enddate.AddMinutes(-enddate.Minute);
			enddate = enddate.AddSeconds(-enddate.Second);
			
			return this.Find(startdate, enddate);
		}

		/// <summary>
		/// Both bounds are exclusive, so an event due exactly at beginDate or endDate is left out.
		/// Dates go into the SQL as text converted with style 21, and results come earliest due
		/// first.
		/// </summary>
		public DataSet Find(DateTime beginDate, DateTime endDate)
		{
			try
			{
                string commandText = "SELECT uniqueID FROM Events WHERE dateDue > CONVERT( datetime, '" + beginDate.ToString("yyyy-MM-dd HH:mm:ss:fff") + "', 21 ) AND dateDue < CONVERT( datetime, '" + endDate.ToString("yyyy-MM-dd HH:mm:ss:fff") + "', 21 ) AND ownerID='" + SqlEscape(this._user.UniqueID) + "' ORDER BY dateDue ASC";
				DBCommandWrapper command = this._database.GetDBStringCommandWrapper(commandText);
				DataSet ds = new DataSet();

				this._database.LoadDataSet(command, ds, "EventsGUIDs");

				return ds;
			}
			catch(Exception exp)
			{
				throw exp;
			}
		}
		#endregion

	}
}
