/*
 * Reads and writes Opportunity records as DataSets whose first table's first row is the record.
 * Create stamps the owner and audit columns, inserts the row and reads it back through GetData.
 * Update checks the stored updateDate inside a locked transaction before writing. Remove and
 * DoRemove delete the record and its bo2bo relationship rows together. The Find methods return
 * lists of uniqueIDs, and SetProducts replaces an opportunity's product links as a whole.
 */
using System;
using System.Data;
using System.Data.Common;

using mivilio.CRM.Security;
using mivilio.CRM.Data.DAO.Data.InsertStrategies;
using mivilio.CRM.Data.DAO.Data.UpdateStrategies;
using mivilio.CRM.Data.DAO.Data.DeleteStrategies;
using mivilio.CRM.Data.DAO.Data.FindStrategies;
using mivilio.CRM.Data.DAO.Exceptions;
using mivilio.CRM.Data.DAO.Data;
using mivilio.CRM.Data.Utilities;

namespace mivilio.CRM.Data.DAO 
{
	internal class OpportunityDAO : IOpportunityDAO
	{
		protected mivilio.CRM.Data.Utilities.Database _database;
		protected ICRMUser _user;
		/// <summary>
		/// GetData and both Find methods build their SQL from _tableName and _pKey, while DoRemove
		/// and GetProducts use literal table names.
		/// </summary>
		protected string _tableName = "Opportunities", _pKey = "opportunityID", _boType = "Opportunity";
		protected OpportunityDAO() { }

		/// <summary>
		/// Both dependencies are required, and a null for either throws NoNullAllowedException.
		/// </summary>
		internal OpportunityDAO(Database database, ICRMUser user)
		{
			if(database == null)
				throw new NoNullAllowedException();
			_database = database;
			if(user == null)
				throw new NoNullAllowedException();
			_user = user;
		}

		/// <summary>
		/// Doubles single quotes so the value can sit inside a '...' SQL literal, so O'Brien
		/// becomes O''Brien. A null value stays null.
		/// </summary>
		private static string EscapeSql(string value)
		{
			return value == null ? null : value.Replace("'", "''");
		}

		/// <summary>
		/// Wraps a name in brackets and doubles any closing bracket, so a]b becomes [a]]b].
		/// </summary>
		private static string QuoteIdentifier(string name)
		{
			return "[" + name.Replace("]", "]]") + "]";
		}

		#region IDataObject

		/// <summary> Persists a DataSet in the DB </summary>
		/// <param name="data"> DataSet represenation of the Opportunity </param>
		/// <returns> Newly persisted DataSet of the Opportunity </returns> 
		public DataSet Create(DataSet data)
		{
			// The GUID is made before the try block so that it is still in scope for the GetData
			// reload after the insert.
			string uniqueID = System.Guid.NewGuid().ToString();

			try
			{
				// create fake row
				string curUser = _user.UniqueID;
				DataTable table = data.Tables[0];
				DataRow row = table.Rows[0];
				row["uniqueID"] = uniqueID;
				row["ownerID"] = curUser;
				row["createDate"] = DateTime.Now;
				row["createdByID"] = curUser;
				row["updateDate"] = DateTime.Now;
				row["updatedByID"] = curUser;

				DBCommandWrapper insertCommand = CommandBuilder.GetInsertCommand(table, new string[]{"opportunityID"});
				// The insert runs with UpdateBehavior.Standard and no explicit transaction.
				_database.UpdateDataSet(data, table.TableName, insertCommand, null, null, UpdateBehavior.Standard);
			}
			catch (Exception daoExp)
			{
				throw daoExp;
			}

			// Reloads the row by its new GUID, so the caller gets the row as stored, including any
			// columns the insert did not set.
			return GetData(uniqueID);
		}
		
		/// <summary> Updates a DataSet in the DB </summary>
		/// <param name="data"> DataSet represenation of the Opportunity </param>
		/// <returns> The system time when the DataSet was persisted </returns> 
		/// <exception cref="InvalidUpdateDateFoundException"> The UpdateDate is out of sync. Retrieve an
		/// updated version of the data and try persisting again. </exception>
		public DateTime Update(DataSet data)
		{
			string curUser = _user.UniqueID;
			DataTable table = data.Tables[0];
			DataRow row = table.Rows[0];
			row["updatedByID"] = curUser;
			// Both casts throw if the caller's row has DBNull in uniqueID or updateDate, so the
			// row must have been loaded from the database first.
			string uniqueID = (string) row["uniqueID"];
			DateTime curUpDate = (DateTime) row["updateDate"];

			// The updlock and rowlock hints hold the row until commit, so no other writer can
			// change it between the timestamp check and the update.
			string sqlSynchString = "select {0} from {1} with (updlock, rowlock, repeatableread) where {2} = '{3}'";
			sqlSynchString = String.Format(sqlSynchString, 
				new object[]{"updateDate", QuoteIdentifier(table.TableName), 
								"uniqueID", EscapeSql(uniqueID)});

			IDbConnection connection = null;
			IDbTransaction transaction = null;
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
						// Zero rows means the record no longer exists, and more than one means the
						// uniqueID is duplicated. Either case stops the update.
						if(tab.Rows.Count != 1)
							throw new Exception(String.Format(
								"Unexpected exception. The object {0} to be updated doesn't exist or is persisted multiple times {1}."
								, uniqueID, tab.Rows.Count));
	       
						DateTime upDateInDB = (DateTime) tab.Rows[0][0];
						if(!Utils.RoughlyEquals(upDateInDB, curUpDate)) // database milliseconds get truncated/rounded to zero so can't compare directly, see RoughlyEquals notes
						{
							InvalidUpdateDateFoundException ire = new InvalidUpdateDateFoundException(
								"update date column has a mismatching value");
							// Carries the stored timestamp so the caller can see that a newer
							// version exists and reload it.
							ire.UpdateDate = upDateInDB;
							throw ire;
						}
					}
				}

				// The new timestamp goes into the row before the update command runs, so the
				// database and the returned value match. The caller must pass this value back on
				// its next Update.
				DateTime newUpDate = DateTime.Now; 
				row["updateDate"] = newUpDate;

				DBCommandWrapper updateCommand = CommandBuilder.GetUpdateCommand(table, 
					new string[]{"uniqueID","opportunityID"}, "uniqueID");
				// The update runs on the same transaction that holds the lock from the timestamp
				// check.
				_database.UpdateDataSet(data, table.TableName, null, updateCommand, null, transaction);
				transaction.Commit();

				return newUpDate;
			}
			catch (Exception daoExp)
			{
				throw daoExp;
			}
			finally
			{
				if(connection != null && connection.State == ConnectionState.Open)
					connection.Close();
			}
		}
		
		/// <summary> Removes a persisted Opportunity from the DB </summary>
		/// <param name="id"> The ID of the object </param>
		public void Remove(string id)
		{
			IDbConnection connection = null;
			IDbTransaction transaction = null;

			try
			{
				connection = _database.OpenConnection();
				transaction = connection.BeginTransaction();

				// Runs the shared delete logic inside this transaction, so the record and its
				// relationship rows are removed together or not at all.
				DoRemove(_database, transaction, id);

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

		/// <summary>
		/// Deletes any number of opportunities using the caller's transaction. For ids a and b, the
		/// joined text is a', 'b, which the format turns into IN ( 'a', 'b' ). The bo2bo rows are
		/// removed whether the id is the master or the slave of a link.
		/// </summary>
		internal static void DoRemove(Database database, IDbTransaction transaction, params string[] ids)
		{
			string uniqueIDs = string.Join("', '", Array.ConvertAll(ids, EscapeSql));

			// remove all
			string sqlString = string.Format("DELETE FROM Opportunities WHERE uniqueID IN ( '{0}' );", uniqueIDs);
			database.ExecuteNonQuery(transaction, CommandType.Text, sqlString);

			// remove id from the relatonship table
			sqlString = string.Format("DELETE FROM bo2bo WHERE masterBOGUID IN ( '{0}' ) OR slaveBOGUID IN ( '{0}' );", uniqueIDs);
			database.ExecuteNonQuery(transaction, CommandType.Text, sqlString);
		}

		/// <summary> Retrieves a persisted DataSet object from the DB </summary>
		/// <param name="id"> The ID of the object </param>
		/// <returns> DataSet represenation of the Opportunity </returns> 
		public DataSet GetData(string id)
		{
			string sqlString = string.Empty;
			try
			{
				// The id may be a GUID or a numeric key. If it is neither, long.Parse throws a
				// FormatException out of the catch block.
				Guid guid = new Guid(id); 
				// throws an exception if id is not in the correct guid format
				sqlString = "SELECT * FROM " + _tableName + " WHERE uniqueID = '" + guid.ToString() + "'";
			}
			catch (FormatException)
			{
				sqlString = "SELECT * FROM " + _tableName + " WHERE " + _pKey + " = " + long.Parse(id);
			}

			try
			{
				DBCommandWrapper command = _database.GetDBStringCommandWrapper(sqlString);
				DataSet ds = new DataSet();

				_database.LoadDataSet(command, ds, "Opportunities");
                
				// Exactly one row is expected, so a missing or duplicated record throws.
				if(ds.Tables[0].Rows.Count != 1)
					throw new Exception("Invalid Opportunity ID!");

				return ds;
			}
			catch(Exception e)
			{
				throw e;
			}
		}
		#endregion

		#region IFindOperations
		/// <summary> Returns the GUIDs of all entities.</summary>
		/// <returns> DataSet containing the GUIDs(DataTable name = OpportunitiesGUIDs) </returns> 
		public DataSet Find() 
		{
			try
			{
				// Returns the uniqueIDs of all rows with no owner filter, in descending order of
				// the numeric key.
				string sqlString = QueryBuilder.Select().Column("uniqueID").From(_tableName)
					.OrderBy(_pKey + " DESC").QueryString;
				
				DBCommandWrapper getAccountsCommand = _database.GetDBStringCommandWrapper(sqlString);
				DataSet ds = new DataSet();

				_database.LoadDataSet(getAccountsCommand, ds, "OpportunitiesGUIDs");
				return ds;
			}
			catch(Exception e)
			{
				throw e;
			}
		}

		/// <summary> Conditional Find </summary>
		/// <param name="findXml"> Conditional Find criteria </param>
		/// <returns> DataSet of GUIDS(DataTable Name = OpportunitiesGUIDs) </returns> 
		public DataSet Find(string findXml) 
		{
			try
			{
				mivilio.CRM.Data.View.Query xmlfind = mivilio.CRM.Data.View.Query.LoadFromXml(findXml);
				// Adds uniqueID to the select list, so the result always carries the GUID column
				// whatever columns the XML query asks for.
				xmlfind.Select.Add(new mivilio.CRM.Data.View.SelectColumn(_tableName, "uniqueID"));

				DBCommandWrapper findCommand = QueryBuilder.CreateCommand(_database, xmlfind);
				DataSet ds = new DataSet();
				_database.LoadDataSet(findCommand, ds, "OpportunitiesGUIDs");
				return ds;
			}
			catch(Exception e)
			{
				throw e;
			}
		}
		#endregion
		#region IActivityOperations

		/// <summary>
		/// These delegate to ActivityOperations with this DAO's database.
		/// </summary>
		public DataSet GetCompletedActivities(string id)
		{
			return ActivityOperations.GetCompletedActivities(id, _database);
		}

		public DataSet GetOpenActivities(string id)
		{
			return ActivityOperations.GetOpenActivities(id, _database);
		}

		public DataSet GetNotes(string id)
		{
			return ActivityOperations.GetNotes(id, _database);
		}

		#endregion

		#region IAttachmentsSupport Members

		public DataSet GetAttachments(string id)
		{

			// Delegates to AttachmentsHelper with this DAO's database.
			return AttachmentsHelper.GetAttachments(id, _database);
		}

		#endregion

		#region IOpportunityDAO-specific

		public DataSet GetProducts(string id)
		{
			// Reads the product link rows whose opportunityID equals the given id.
			string sqlString = string.Format(
				"SELECT * FROM [MSCRMPRODUCT2OPPORTUNITY] WHERE [opportunityID] = '{0}'", EscapeSql(id));
            
			try
			{
				DBCommandWrapper command = _database.GetDBStringCommandWrapper(sqlString);
				DataSet ds = new DataSet();
				_database.LoadDataSet(command, ds, "ProductGUIDs");
				return ds;
			}
			catch(Exception e)
			{
				throw e;
			}
		}

		public void SetProducts(string id, DataSet data)
		{
			IDbConnection connection = null;
			IDbTransaction transaction = null;
			try
			{
				connection = _database.OpenConnection();
				transaction = connection.BeginTransaction();

				// Replaces the links as a whole: every existing link for the id is deleted, then
				// every row of data.Tables[0] is inserted. An empty table leaves the opportunity
				// with no products.
				DBCommandWrapper deleteProducts = CommandBuilder.GetDeleteCommand("MSCRMPRODUCT2OPPORTUNITY", "opportunityID", id);
				_database.ExecuteNonQuery(deleteProducts, transaction);

				if(data.Tables[0].Rows.Count > 0)
				{
					DBCommandWrapper insertProducts = CommandBuilder.GetDataTableInsertCommand(data.Tables[0], new string[]{});
					_database.ExecuteNonQuery(insertProducts, transaction);
				}

				transaction.Commit();
			}
			catch(Exception e)
			{
				// Rolling back here undoes the delete if the insert fails, so the old links are
				// kept.
				if (transaction != null) transaction.Rollback();
				throw e;
			}
			finally
			{
				if(connection != null && connection.State == ConnectionState.Open)
					connection.Close();
			}
		}
		#endregion
	}
}
