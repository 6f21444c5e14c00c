using System;
using System.Data;

using mivilio.CRM.Security;
using mivilio.CRM.Data.DAO.Data.InsertStrategies;
using mivilio.CRM.Data.DAO.Data.UpdateStrategies;
using mivilio.CRM.Data.DAO.Data.DeleteStrategies;
using mivilio.CRM.Data.DAO.Data.FindStrategies;
using mivilio.CRM.Data.DAO.Exceptions;
using mivilio.CRM.Data.Utilities;

namespace mivilio.CRM.Data.DAO 
{
	internal class NoteDAO : INoteDAO
	{
		protected mivilio.CRM.Data.Utilities.Database _database;
		protected ICRMUser _user;
		protected NoteDAO() { }

		internal NoteDAO(Database database, ICRMUser user)
		{
			// Both dependencies are required. Null for either throws before the object is used.
			if(database == null)
				throw new NoNullAllowedException();
			_database = database;

			if(user == null)
				throw new NoNullAllowedException();
			_user = user;
		}

		private static string EscapeSql(string value)
		{
			// Doubles single quotes so the value can sit inside a quoted SQL literal, e.g. O'Brien
			// becomes O''Brien. Null stays null and concatenates as empty.
			return value == null ? null : value.Replace("'", "''");
		}

		private static string QuoteIdentifier(string name)
		{
			// Wraps the name in brackets and doubles any closing bracket, e.g. a]b becomes [a]]b].
			// A null name throws.
			return "[" + name.Replace("]", "]]") + "]";
		}

		#region IDataObject

		/// <summary> Persists a DataSet in the DB </summary>
		/// <param name="data"> DataSet represenation of the Note </param>
		/// <returns> Newly persisted DataSet of the Note </returns> 
		public DataSet Create(DataSet data)
		{
			string uniqueID = System.Guid.NewGuid().ToString();
			IDbConnection connection = null;
			IDbTransaction transaction = null;
			string curUser, sqlString, slaveTableName, slaveGUID;
			DataTable table;
			DataRow row;
			DBCommandWrapper insertCommand;

			try
			{
				// create fake row
				curUser = _user.UniqueID;
				table = data.Tables[0];
				row = table.Rows[0];
				// Only the first row of the first table gets IDs and audit fields. Any uniqueID
				// passed in is replaced by a fresh GUID.
				row["uniqueID"] = uniqueID;
				row["ownerID"] = curUser;
				row["createDate"] = DateTime.Now;
				row["createdByID"] = curUser;
				row["updateDate"] = DateTime.Now;
				row["updatedByID"] = curUser;

				connection = _database.OpenConnection();
				transaction = connection.BeginTransaction();
				insertCommand = CommandBuilder.GetInsertCommand(table, new string[]{"noteID"});
				_database.UpdateDataSet(data, table.TableName, insertCommand,
					null, null, transaction);

				sqlString = string.Empty;
				uniqueID = (string) row["uniqueID"];
				foreach(DataRow relRow in data.Tables["RelatedTo"].Rows)
				{
					slaveTableName = (string) relRow["boType"];
					slaveGUID = (string) relRow["boGUID"];
					// Each related object is stored as the master and the note as the slave, with
					// the fixed type name for notes.
					sqlString = 
						"INSERT INTO bo2bo " +
						"( masterBOGUID, masterBOType, slaveBOGUID, slaveBOType ) " +
						"VALUES ( '" + EscapeSql(slaveGUID) + "', '" + EscapeSql(slaveTableName) + "', '" + 
						EscapeSql(uniqueID) + "', 'mivilio.CRM.Data.Note' )";
					_database.ExecuteNonQuery(transaction, CommandType.Text, sqlString);
				}

				transaction.Commit();
			}	
			catch (Exception daoExp)
			{
				if (transaction != null) transaction.Rollback();
				throw daoExp;
			}
			finally
			{
				if(connection != null && connection.State == ConnectionState.Open)
					connection.Close();
			}

			// The note is reloaded after commit, so the caller gets the stored row and its
			// RelatedTo table rather than the input DataSet.
			return GetData(uniqueID);
		}
		
		/// <summary> Updates a DataSet in the DB </summary>
		/// <param name="data"> DataSet represenation of the Note </param>
		/// <returns> The system time when the DataSet was persisted </returns> 
		/// <exception cref="InvalidUpdateDateFoundException"> The UpdateDate is out of sync. Retrieve an
		/// updated version of the data and try persisting again. </exception>
		public DateTime Update(DataSet data)
		{
			IDbConnection connection = null;
			IDbTransaction transaction = null;

			string curUser = _user.UniqueID;
			DataTable table = data.Tables[0];
			DataRow row = table.Rows[0];
			row["updatedByID"] = curUser;
			string uniqueID = (string) row["uniqueID"];
			DateTime curUpDate = (DateTime) row["updateDate"];

			// The updlock, rowlock and repeatableread hints, inside a RepeatableRead transaction,
			// hold the note's row from this check until commit, so no other writer can change
			// updateDate between the comparison and the update.
			string sqlSynchString = "select {0} from {1} with (updlock, rowlock, repeatableread) where {2} = '{3}'";
			sqlSynchString = String.Format(sqlSynchString, 
				new object[]{"updateDate", QuoteIdentifier(table.TableName), 
								"uniqueID", EscapeSql(uniqueID)});

			try
			{
				connection = _database.OpenConnection();
				transaction = connection.BeginTransaction(IsolationLevel.RepeatableRead);

				using(DataSet dbUpDate = _database.ExecuteDataSet(transaction, 
							CommandType.Text, sqlSynchString))
				{
					if(dbUpDate.Tables.Count != 1)
						throw new Exception(String.Format(
							"Unexpected exception. DataSet contains {0} tables and 1 expected."
							, dbUpDate.Tables.Count));

					using(DataTable tab = dbUpDate.Tables[0])
					{
						if(tab.Rows.Count != 1)
							throw new Exception(String.Format(
								"Unexpected exception. The object {0} to be updated doesn't exist or is persisted multiple times {1}."
								, uniqueID, tab.Rows.Count));
	       
						DateTime upDateInDB = (DateTime) tab.Rows[0][0];
						if(!Utils.RoughlyEquals(upDateInDB, curUpDate)) // database milliseconds get truncated/rounded to zero so can't compare directly, see RoughlyEquals notes
						{
							// The exception carries the stored updateDate so the caller can see
							// which version it is out of step with, reload the data and try again.
							InvalidUpdateDateFoundException ire = new InvalidUpdateDateFoundException(
								"update date column has a mismatching value");
							ire.UpdateDate = upDateInDB;
							throw ire;
						}
					}
				}

				// The new updateDate is set only after the check passes. It is returned so the
				// caller can keep it for its next Update.
				DateTime newUpDate = DateTime.Now; 
				row["updateDate"] = newUpDate;
				DBCommandWrapper updateCommand = CommandBuilder.GetUpdateCommand(table, 
					new string[]{"uniqueID","noteID"}, "uniqueID");
				_database.UpdateDataSet(data, table.TableName, null, updateCommand, null, transaction);

				// remove old new related to row set for this note and insert new one
				uniqueID = (string) row["uniqueID"];
				// The note's relation set is replaced rather than merged. An empty Relatedo table
				// leaves the note with no links, and a missing RelatedTo table throws a
				// NullReferenceException inside the transaction, which rolls it back.
				string sqlString = "DELETE FROM bo2bo WHERE slaveBOGUID = '" + EscapeSql(uniqueID) + "'";
				_database.ExecuteNonQuery(transaction, CommandType.Text, sqlString);
				
				string slaveTableName, slaveGUID;
				foreach(DataRow relRow in data.Tables["RelatedTo"].Rows)
				{
					slaveTableName = (string) relRow["boType"];
					slaveGUID = (string) relRow["boGUID"];
					sqlString = 
						"INSERT INTO bo2bo " +
						"( masterBOGUID, masterBOType, slaveBOGUID, slaveBOType ) " +
						"VALUES ( '" + EscapeSql(slaveGUID) + "', '" + EscapeSql(slaveTableName) + "', '" + 
						EscapeSql(uniqueID) + "', 'mivilio.CRM.Data.Note' )";
					_database.ExecuteNonQuery(transaction, CommandType.Text, sqlString);
				}

				transaction.Commit();

				return newUpDate;
			}
			catch (Exception daoExp)
			{
				if (transaction != null) 
					transaction.Rollback();
				throw daoExp;
			}
			finally
			{
				if(connection != null && connection.State == ConnectionState.Open)
					connection.Close();
			}
		}
		
		/// <summary> Removes a persisted Note from the DB </summary>
		/// <param name="id"> The ID of the object </param>
		public void Remove(string id)
		{
			IDbConnection connection = null;
			IDbTransaction transaction = null;

			try
			{
				connection = _database.OpenConnection();
				transaction = connection.BeginTransaction();

				string sqlString = string.Empty;

              sqlString = "DELETE FROM notes WHERE uniqueID = '" + EscapeSql(id) + "'";
              _database.ExecuteNonQuery(transaction, CommandType.Text, sqlString);

				// remove note id from the relatonships table
				sqlString = 
					"DELETE FROM bo2bo " + 
					"WHERE masterBOGUID = '" + EscapeSql(id) + "' OR slaveBOGUID = '" + EscapeSql(id) + "'";
              _database.ExecuteNonQuery(transaction, CommandType.Text, sqlString);

				transaction.Commit();
			}	
			catch (Exception daoExp)
			{
				if (transaction != null) transaction.Rollback();
				throw daoExp;
			}
			finally
			{
				if(connection != null && connection.State == ConnectionState.Open)
					connection.Close();
			}
		}

		/// <summary> Retrieves a persisted DataSet object from the DB </summary>
		/// <param name="id"> The ID of the object </param>
		/// <returns> DataSet represenation of the Note </returns> 
		public DataSet GetData(string id)
		{
			string sqlString = string.Empty;
			try
			{
				// id may be either a GUID string or a numeric noteID. ToString gives the GUID in
				// its standard hyphenated form.
				Guid guid = new Guid(id); 
				// throws an exception if id is not in the correct guid format
              sqlString = "SELECT * FROM Notes WHERE uniqueID = '" + guid.ToString() + "'";
			}
			catch (FormatException)
			{
              // A value that is neither a GUID nor a number throws FormatException here, and one
              // too large for a long throws OverflowException.
              sqlString = "SELECT * FROM Notes WHERE noteID = " + long.Parse(id);
			}

            try
            {
                DBCommandWrapper getNote = _database.GetDBStringCommandWrapper(sqlString);
                DataSet ds = new DataSet();

                _database.LoadDataSet(getNote, ds, "Notes");
                
                // Zero or several matching rows both count as an invalid ID.
                if(ds.Tables["Notes"].Rows.Count != 1)
                    throw new Exception("Invalid Note ID!");
                
                // Relations are looked up by the uniqueID in the loaded row, so this works even
                // when the note was found by noteID.
                sqlString = 
					"SELECT masterBOGUID AS boGUID, masterBOType AS boType FROM bo2bo " +
					"WHERE slaveBOGUID = '" + EscapeSql((string) ds.Tables["Notes"].Rows[0]["uniqueID"]) + 
					"'";

                getNote = _database.GetDBStringCommandWrapper(sqlString);
                _database.LoadDataSet(getNote, ds, "RelatedTo");

                return ds;
			}
			catch(Exception e)
			{
				throw e;
			}
		}
		#endregion

		#region IFindOperations
		/// <summary> Returns the GUIDs of all entities owned by the user.</summary>
		/// <returns> DataSet containing the GUIDs(DataTable name = NotesGUIDs) </returns> 
		public DataSet Find() 
		{
			try
			{
				// Only notes owned by the current user are returned, highest noteID first.
				string sqlString = "SELECT uniqueID FROM Notes WHERE " +
					"ownerID='" + EscapeSql(_user.UniqueID) + "' ORDER BY noteID DESC";
				
				DBCommandWrapper getAccountsCommand = _database.GetDBStringCommandWrapper(sqlString);
				DataSet ds = new DataSet();

				_database.LoadDataSet(getAccountsCommand, ds, "NotesGUIDs");
				return ds;
			}
			catch(Exception e)
			{
				throw e;
			}
		}

		/// <summary> Conditional Find </summary>
		/// <param name="findXml"> Conditional Find criteria </param>
		/// <returns> DataSet of GUIDS(DataTable Name = NotesGUIDs) </returns> 
		public DataSet Find(string findXml) 
		{
			try
			{
				mivilio.CRM.Data.View.Query xmlfind = mivilio.CRM.Data.View.Query.LoadFromXml(findXml);
				// The Notes uniqueID column is always added to the selection, so the result holds
				// GUIDs whatever the criteria select.
				xmlfind.Select.Add(new mivilio.CRM.Data.View.SelectColumn("Notes", "uniqueID"));

				DBCommandWrapper findCommand = QueryBuilder.CreateCommand(_database, xmlfind);
				DataSet ds = new DataSet();
				_database.LoadDataSet(findCommand, ds, "NotesGUIDs");
				return ds;
			}
			catch(Exception e)
			{
				throw e;
			}
		}
		#endregion
	}
}
