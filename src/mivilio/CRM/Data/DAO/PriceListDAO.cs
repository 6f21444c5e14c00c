using System;
using System.Data;
using mivilio.CRM.Security;
using mivilio.CRM.Data.DAO.Data.InsertStrategies;
using mivilio.CRM.Data.DAO.Data.UpdateStrategies;
using mivilio.CRM.Data.DAO.Data.DeleteStrategies;
using mivilio.CRM.Data.DAO.Data.FindStrategies;
using mivilio.CRM.Data.DAO.Exceptions;
using mivilio.CRM.Data.Utilities;
using mivilio.CRM.Data.View;

namespace mivilio.CRM.Data.DAO
{
	public class PriceListDAO : IPriceListDAO
	{
		protected Database _database;
		protected ICRMUser _user;
		protected PriceListDAO() { }

		/// <summary>
		/// Both arguments are checked before either is stored.
		/// </summary>
		internal PriceListDAO(Database database, ICRMUser user)
		{
			if(database == null)
				throw new ArgumentNullException("database");
			if(user == null)
				throw new ArgumentNullException("user");
			_database = database;
			_user = user;
		}

		private static string EscapeSql(string value)
		{
			return value == null ? null : value.Replace("'", "''");
		}

		private static string QuoteIdentifier(string name)
		{
			return "[" + name.Replace("]", "]]") + "]";
		}

		#region IDataObject

		/// <summary> Persists a DataSet in the DB </summary>
		/// <param name="data"> DataSet represenation of the price list </param>
		/// <returns> Newly persisted DataSet of the price list </returns> 
		public DataSet Create(DataSet data)
		{
			string uniqueID = System.Guid.NewGuid().ToString();

			try
			{
				// create fake row
				string curUser = _user.UniqueID;
				// Precondition: at least one table with at least one row. Only Rows[0] is stamped.
				DataTable table = data.Tables[0];
				DataRow row = table.Rows[0];
				row["uniqueID"] = uniqueID;
				row["ownerID"] = curUser;
				row["createDate"] = DateTime.Now;
				row["createdByID"] = curUser;
				row["updateDate"] = DateTime.Now;
				row["updatedByID"] = curUser;

				DBCommandWrapper insertCommand = CommandBuilder.GetInsertCommand(table, new string[]{"pricelistID"});
				_database.UpdateDataSet(data, table.TableName, insertCommand, null, null, UpdateBehavior.Standard);
			}
			catch (Exception daoExp)
			{
				throw daoExp;
			}

			// The row is reread by the GUID made here, so the result carries pricelistID and any
			// other values the database fills in.
			return GetData(uniqueID);
		}
		
		/// <summary> Updates a DataSet in the DB </summary>
		/// <param name="data"> DataSet represenation of the price list </param>
		/// <returns> The system time when the DataSet was persisted </returns> 
		/// <exception cref="InvalidUpdateDateFoundException"> The UpdateDate is out of sync. Retrieve an
		/// updated version of the data and try persisting again. </exception>
		public DateTime Update(DataSet data)
		{
			string curUser = _user.UniqueID;
			DataTable table = data.Tables[0];
			DataRow row = table.Rows[0];
			row["updatedByID"] = curUser;
			// This throws if uniqueID is DBNull, so the row must come from a prior read.
			string uniqueID = (string) row["uniqueID"];

			IDbConnection connection = null;
			IDbTransaction transaction = null;
			try
			{
				connection = _database.OpenConnection();
				transaction = connection.BeginTransaction(IsolationLevel.RepeatableRead);

				// The concurrency check runs only when updateDate holds a DateTime. A DBNull or
				// any other value skips it, and the row is written unchecked.
				if (row["updateDate"] is DateTime)
				{
					DateTime curUpDate = (DateTime)row["updateDate"];

					// The update lock is kept until commit, so concurrent updates of the same
					// price list queue here and cannot slip in between the check and the write.
					string sqlString = "select {0} from {1} with (updlock, rowlock, repeatableread) where {2} = '{3}'";
					sqlString = string.Format(sqlString,
						new object[]{"updateDate", QuoteIdentifier(table.TableName), 
										"uniqueID", EscapeSql(uniqueID)});
					using(DataSet dbUpDate = _database.ExecuteDataSet(transaction, 
								CommandType.Text, sqlString))
					{
						if(dbUpDate.Tables.Count != 1)
							throw new Exception(String.Format(
								"Unexpected exception. DataSet contains {0} tables and 1 expected."
								, dbUpDate.Tables.Count));

						using(DataTable tab = dbUpDate.Tables[0])
						{
							if(tab.Rows.Count != 1)
								throw new Exception(string.Format(
									"Unexpected exception. The object {0} to be updated doesn't exist or is persisted multiple times {1}."
									, uniqueID, tab.Rows.Count));

							DateTime upDateInDB = (DateTime) tab.Rows[0][0];
							if(!Utils.RoughlyEquals(upDateInDB, curUpDate)) // database milliseconds get truncated/rounded to zero so can't compare directly, see RoughlyEquals notes
							{
								InvalidUpdateDateFoundException ire = new InvalidUpdateDateFoundException(
									"update date column has a mismatching value");
								ire.UpdateDate = upDateInDB;
								throw ire;
							}
						}
					}
				}

				// This is set only after the check, and the caller keeps the returned value for
				// its next Update.
				DateTime newUpDate = DateTime.Now;
				row["updateDate"] = newUpDate;
				DBCommandWrapper updateCommand = CommandBuilder.GetUpdateCommand(table, 
					new string[]{"uniqueID","pricelistID"}, "uniqueID");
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
		
		/// <summary> Removes a persisted price list from the DB </summary>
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
				
				// remote the pricelist
				sqlString = "DELETE FROM MSCRMPRICELISTS WHERE uniqueID = '" + EscapeSql(id) + "' AND isDefault = 0";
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
		/// <returns> DataSet represenation of the price list </returns> 
		public DataSet GetData(string id)
		{
			string sqlString = null;
			try
			{
				// ToString normalises a GUID in any accepted form. Otherwise id must parse as a
				// long, e.g. "7" selects pricelistID 7, and anything else throws FormatException.
				Guid guid = new Guid(id); 
				// throws an exception if id is not in the correct guid format
				sqlString = "SELECT * FROM MSCRMPRICELISTS WHERE uniqueID = '" + guid.ToString() + "'";
			}
			catch (FormatException)
			{
				sqlString = "SELECT * FROM MSCRMPRICELISTS WHERE pricelistID = " + long.Parse(id);
			}

			try
			{
				DBCommandWrapper command = _database.GetDBStringCommandWrapper(sqlString);
				DataSet ds = new DataSet();

				_database.LoadDataSet(command, ds, "MSCRMPRICELISTS");
                
				// Create relies on this to return exactly the inserted row.
				if(ds.Tables[0].Rows.Count != 1)
					throw new Exception("Invalid Pricelist ID!");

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
		/// <returns> DataSet containing the GUIDs(DataTable name = PriceListGUIDs) </returns> 
		public DataSet Find() 
		{
			try
			{
				string sqlString = QueryBuilder.Select().Column("uniqueID").From("MSCRMPRICELISTS")
					.OrderBy("pricelistID DESC").QueryString;
				
				DBCommandWrapper getAccountsCommand = _database.GetDBStringCommandWrapper(sqlString);
				DataSet ds = new DataSet();

				_database.LoadDataSet(getAccountsCommand, ds, "PriceListGUIDs");
				return ds;
			}
			catch(Exception e)
			{
				throw e;
			}
		}

		/// <summary> Conditional Find </summary>
		/// <param name="findXml"> Conditional Find criteria </param>
		/// <returns> DataSet of GUIDS(DataTable Name = PriceListsGUIDs) </returns> 
		public DataSet Find(string findXml) 
		{
			try
			{
				Query xmlfind = Query.LoadFromXml(findXml);
				// uniqueID is added to the caller's query so the result always has the GUID
				// column.
				xmlfind.Select.Add(new SelectColumn("MSCRMPRICELISTS", "uniqueID"));

				DBCommandWrapper findCommand = QueryBuilder.CreateCommand(_database, xmlfind);
				DataSet ds = new DataSet();

				_database.LoadDataSet(findCommand, ds, "PriceListsGUIDs");
				return ds;
			}
			catch(Exception e)
			{
				throw e;
			}
		}

		#endregion

		#region IPriceListDAO-specific

		public string GetDefaultPriceListID()
		{
			string sqlString = "SELECT uniqueID FROM MSCRMPRICELISTS WHERE isDefault = 1";

			try
			{
				DBCommandWrapper command = _database.GetDBStringCommandWrapper(sqlString);
				DataSet ds = new DataSet();

				_database.LoadDataSet(command, ds, "PriceListGUIDs");
                
				// Exactly one row must be flagged isDefault = 1; zero or several throw.
				if(ds.Tables[0].Rows.Count != 1)
					throw new Exception("There are none or to many default pricelists!");

				// as yields null, not an exception, if the column doesn't hold a string.
				return ds.Tables[0].Rows[0]["uniqueID"] as string;
			}
			catch(Exception e)
			{
				throw e;
			}
		}

		public DataSet GetProducts(string id)
		{
			string sqlString = string.Format(
				"SELECT * FROM [MSCRMPRICE2PRODUCT] WHERE [pricelistID] = '{0}'", EscapeSql(id));
            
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

				// Delete and insert share one transaction, so a failed insert keeps the old list.
				// The rows are inserted as given and must already carry pricelistID.
				DBCommandWrapper deleteProducts = CommandBuilder.GetDeleteCommand("MSCRMPRICE2PRODUCT", "pricelistID", id);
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
