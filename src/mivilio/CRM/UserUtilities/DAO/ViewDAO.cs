/*
 * Stores saved views in the Views table for one user through a shared Database object, each view
 * tied to a boType. Create stamps a new uniqueID and audit columns but leaves ownerID as given,
 * then re-reads the row with GetData. Update compares the caller's updateDate with the stored one
 * inside a locked transaction and returns the new stamp for the caller's next Update. GetUserViews
 * gives a user their own views for a boType plus those with no owner.
 */
using System;
using System.Data;
using mivilio.CRM.Data.DAO;
using mivilio.CRM.Data.Utilities;
using mivilio.CRM.Security;

 
namespace mivilio.CRM.UserUtilities.DAO
{
	internal class ViewDAO : IViewDAO
	{
		/// @brief Database property.
		protected Database _database;

		/// @brief User property.
		protected ICRMUser _user;

		/// @brief No-args constructor.
		protected ViewDAO()
		{
		}

		/// @brief Custom constructor
		internal ViewDAO(Database database, ICRMUser user)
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
			return value == null ? null : value.Replace("'", "''");
		}

		/// @brief create method.
		public DataSet Create(DataSet data)
		{
			string guidValue = Guid.NewGuid().ToString();

			try
			{
				string currentUserID = _user.UniqueID;
				DataTable table = data.Tables[0];
				DataRow row = table.Rows[0];
				// ownerID is not set here; whatever the caller put in the row is inserted,
				// including null, which GetUserViews treats as a view shown to every user.
				row["uniqueID"] = guidValue;
				row["createDate"] = DateTime.Now;
				row["createdByID"] = currentUserID;
				row["updateDate"] = DateTime.Now;
				row["updatedByID"] = currentUserID;
				// viewID is left out of the inserted columns; its stored value comes back through
				// the GetData call below.
				DBCommandWrapper command = CommandBuilder.GetInsertCommand(table, new String[] { "viewID" });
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
			string sql = "select {0} from {1} with (updlock, rowlock, repeatableread) where {2} = '{3}'";
			sql = string.Format(sql, "updateDate", "Views", "uniqueID", EscapeSql(id));
			IDbConnection cn = null;
			IDbTransaction tr = null;
			try
			{
				cn = _database.OpenConnection();
				tr = cn.BeginTransaction(IsolationLevel.RepeatableRead);
				// The lock hints hold the row until the transaction ends, so updateDate cannot
				// change between this read and the write below.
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

						// If the stored updateDate differs from the caller's copy, the exception
						// carries the stored value and no change is written.
						if (!Utils.RoughlyEquals(dbUpdate, oldUpdate))
						{
							mivilio.CRM.Data.DAO.Exceptions.InvalidUpdateDateFoundException up =
							new mivilio.CRM.Data.DAO.Exceptions.InvalidUpdateDateFoundException("update date column has a mismatching value");
							up.UpdateDate = dbUpdate;
							throw up;
						}
					}
				}

				DateTime updateDate = DateTime.Now;
				row["updateDate"] = updateDate;
				// uniqueID and viewID are excluded from the SET list and uniqueID keys the WHERE
				// clause.
				DBCommandWrapper command = CommandBuilder.GetUpdateCommand(table, new String[] { "uniqueID", "viewID" }, "uniqueID");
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
			string query = String.Empty;
			try
			{
				
				query = "DELETE FROM Views WHERE uniqueID = '" + EscapeSql(id) + "'";
				// A single statement runs without an explicit transaction; deleting an id that
				// matches no row is not reported.
				_database.ExecuteNonQuery(CommandType.Text, query);

			}
			catch (Exception e)
			{
				
				throw e;
			}
		}

		/// @brief get object DataSet.
		public DataSet GetData(string id)
		{
			try
			{
				DataSet data = new DataSet();
				// Lookup is by uniqueID only, with no numeric viewID fallback; zero or several
				// matches both raise an invalid id exception.
				DBCommandWrapper cmd = CommandBuilder.GetSelectCommand("Views", "uniqueID", id);
				_database.LoadDataSet(cmd, data, "Views");

				if (data.Tables["Views"].Rows.Count != 1)
				{
					throw new Exception("Invalid View ID!");
				}

				return data;
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		/// @brief Returns user's views for a given boType
		public DataSet GetUserViews(string userID, string boType)
		{
			try
			{
				// Example: userID U and boType T return U's own views for T plus every ownerless
				// view for T, sorted by Name.
				string sql = "SELECT * FROM Views WHERE ( ownerID = '" + EscapeSql(userID) + "' OR ownerID IS NULL ) AND boType = '" + EscapeSql(boType) + "' ORDER BY Name ASC";
				DBCommandWrapper cmd = _database.GetDBStringCommandWrapper(sql);
				DataSet data = new DataSet();
				_database.LoadDataSet(cmd, data, "Views");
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
			return null;
		}

		/// @brief Find using xml.
		public DataSet Find(string findXml)
		{
			return null;
		}
		
		
		
		
		
	}
}
