/*
 * Reads and writes survey question rows in the SurveyQuestions table for one user through a shared
 * Database object, exchanging each record as the first row of a DataSet's first table. Create
 * stamps a new uniqueID, owner and audit columns, inserts, then re-reads the stored row through
 * GetData. Update treats updateDate as a concurrency token checked inside a locked transaction and
 * returns the new stamp, which the caller needs for its next Update. Find returns only uniqueID
 * values, and the XML Find always includes them; GetData accepts those values.
 */
using System;
using System.Data;
using mivilio.CRM.Data.DAO;
using mivilio.CRM.Data.Utilities;
using mivilio.CRM.Security;
using mivilio.CRM.Data.View;
 
namespace mivilio.CRM.Data.DAO
{
	internal class SurveyQuestionDAO : ISurveyQuestionDAO
	{
		/// @brief Database property.
		protected Database _database;

		/// @brief User property.
		protected ICRMUser _user;

		/// @brief No-args constructor.
		protected SurveyQuestionDAO()
		{
		}

		/// @brief Custom constructor
		internal SurveyQuestionDAO(Database database, ICRMUser user)
		{
			if (database == null)
			{
				throw new NoNullAllowedException();
			}

			_database = database;

			if (user == null)
			{
				throw new NoNullAllowedException();
			}

			_user = user;
		}

		/// @brief Doubles single quotes for use inside a SQL string literal.
		private static string EscapeSql(string value)
		{
			// Example: O'Brien becomes O''Brien, which the server reads back as O'Brien inside a
			// quoted literal; null stays null.
			return value == null ? null : value.Replace("'", "''");
		}

		/// @brief create method.
		public DataSet Create(DataSet data)
		{
			// The key is made here so the method can re-read the new row by it after the insert.
			string guidValue = Guid.NewGuid().ToString();

			try
			{
				string currentUserID = _user.UniqueID;
				DataTable table = data.Tables[0];
				DataRow row = table.Rows[0];
				row["uniqueID"] = guidValue;
				row["ownerID"] = currentUserID;
				row["createDate"] = DateTime.Now;
				row["createdByID"] = currentUserID;
				row["updateDate"] = DateTime.Now;
				row["updatedByID"] = currentUserID;
				// surveyQuestionID is left out of the inserted columns; its stored value reaches
				// the caller through the GetData call below.
				DBCommandWrapper command = CommandBuilder.GetInsertCommand(table, new String[] { "surveyQuestionID" });
				_database.UpdateDataSet(data, table.TableName, command, null, null, UpdateBehavior.Standard);
			}
			catch (Exception ex)
			{
				throw ex;
			}

			return GetData(guidValue);
		}

		/// @brief update method.
		public DateTime Update(DataSet data)
		{
			
			string currentUserID = _user.UniqueID;
			DataTable table = data.Tables[0];
			DataRow row = table.Rows[0];
			row["updatedByID"] = currentUserID;
			string id = (string)row["uniqueID"];
			DateTime oldUpdate = (DateTime)row["updateDate"];
			// The update and row lock hints hold the selected row until the transaction ends, so
			// no other writer can change updateDate between this check and the write below.
			string sql = "select {0} from {1} with (updlock, rowlock, repeatableread) where {2} = '{3}'";
			sql = string.Format(sql, "updateDate", "SurveyQuestions", "uniqueID", EscapeSql(id));
			IDbConnection cn = null;
			IDbTransaction tr = null;
			try
			{
				cn = _database.OpenConnection();
				tr = cn.BeginTransaction(IsolationLevel.RepeatableRead);
				DataSet ds = _database.ExecuteDataSet(tr, CommandType.Text, sql);
				using (ds)
				{
					if (ds.Tables.Count != 1)
					{
						throw new Exception(String.Format("Unexpected exception. DataSet contains {0} tables and 1 expected.", ds.Tables.Count));
					}

					DataTable updateDateTable = ds.Tables[0];
					using (updateDateTable)
					{
						if (updateDateTable.Rows.Count != 1)
						{
							throw new Exception(String.Format("Unexpected exception. The object {0} to be updated doesn't exist or is persisted multiple times {1}.", 
							                              	id, updateDateTable.Rows.Count));
						}

						DateTime dbUpdate = (DateTime)updateDateTable.Rows[0][0];

						// A mismatch means the row changed since the caller read it; the exception
						// carries the stored date.
						if (!Utils.RoughlyEquals(dbUpdate, oldUpdate))
						{
							mivilio.CRM.Data.DAO.Exceptions.InvalidUpdateDateFoundException up =
							new mivilio.CRM.Data.DAO.Exceptions.InvalidUpdateDateFoundException("update date column has a mismatching value");
							up.UpdateDate = dbUpdate;
							throw up;
						}
					}
				}

				// The fresh stamp is saved with the row and returned as the caller's token for its
				// next Update.
				DateTime updateDate = DateTime.Now;
				row["updateDate"] = updateDate;
				// uniqueID and surveyQuestionID are excluded from the SET list and uniqueID keys
				// the WHERE clause, so an update never changes either identifier.
				DBCommandWrapper command = CommandBuilder.GetUpdateCommand(table, new String[] { "uniqueID", "surveyQuestionID" }, "uniqueID");
				_database.UpdateDataSet(data, table.TableName, null, command, null, tr);
				tr.Commit();
				return updateDate;
			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				if (cn != null && cn.State == ConnectionState.Open)
				{
					cn.Close();
				}
			}
		}

		
		public void Remove(string id)
		{
			Guid actId;
			
			try
			{
				// Only a Guid is accepted; the numeric surveyQuestionID that GetData takes is
				// rejected here before any connection opens.
				actId = new Guid(id);
			}
			catch (FormatException)
			{
				throw new Exception("Invalid Survey Question ID!");
			}
			
			string query = String.Empty;
			
			IDbConnection cn = null;
			IDbTransaction tr  = null;
			
			try
			{
				cn = _database.OpenConnection();
				tr = cn.BeginTransaction();
				
				query = "DELETE FROM SurveyQuestions WHERE uniqueID = '" + id + "'";
				_database.ExecuteNonQuery(tr, CommandType.Text, query);
				
				
				tr.Commit();
			}
			catch (Exception e)
			{
				
				if (tr != null) tr.Rollback();
				throw e;
			}
			finally
			{
				if (cn != null && cn.State == ConnectionState.Open)
				{
					cn.Close();
				}
			}
		}

		/// @brief get object DataSet.
		public DataSet GetData(string id)
		{
			string sql = string.Empty;

			try
			{
				//the id is the GUID one		
				Guid guid = new Guid(id);
				sql = "SELECT * FROM SurveyQuestions WHERE uniqueID = '" + guid.ToString() + "'";
			}
			catch (FormatException)
			{
				//the id is the integer one		
				long numericID;
				// Example: "42" fails Guid parsing, parses as the long 42 and selects
				// surveyQuestionID = 42; "abc" fails both and is rejected.
				if (!long.TryParse(id, out numericID))
				{
					throw new Exception("Invalid Survey Question ID!");
				}
				sql = "SELECT * FROM SurveyQuestions WHERE surveyQuestionID = " + numericID.ToString();
			}

			try
			{
				DBCommandWrapper cmd = _database.GetDBStringCommandWrapper(sql);
				DataSet data = new DataSet();
				_database.LoadDataSet(cmd, data, "SurveyQuestions");

				// Zero rows and several rows are both reported as an invalid id, so a returned
				// DataSet holds exactly one row.
				if (data.Tables["SurveyQuestions"].Rows.Count != 1)
				{
					throw new Exception("Invalid Survey Question ID!");
				}

				return data;
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		/// @brief Find all.
		public DataSet Find()
		{
			try
			{
				string sql = "SELECT uniqueID FROM SurveyQuestions ORDER BY updateDate DESC";
				DBCommandWrapper cmd = _database.GetDBStringCommandWrapper(sql);
				DataSet data = new DataSet();
				_database.LoadDataSet(cmd, data, "SurveyQuestionsGUIDs");
				return data;
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		/// @brief Find using xml.
		public DataSet Find(string findXml)
		{
			try
			{
				Query query = Query.LoadFromXml(findXml);
				// uniqueID is added to whatever the XML selects so every result row carries a key
				// GetData accepts.
				query.Select.Add(new SelectColumn("SurveyQuestions", "uniqueID"));
				
				DBCommandWrapper cmd = QueryBuilder.CreateCommand(_database, query);
				DataSet data = new DataSet();
				_database.LoadDataSet(cmd, data, "SurveyQuestionsGUIDs");
				return data;
			}
			catch (Exception ex)
			{
				throw ex;
			}

		}
		
		
		
	}
}
