using System;
using System.Data;
using System.Data.OleDb;

using mivilio.CRM.Security;
using mivilio.CRM.Data.DAO;

namespace mivilio.CRM.UserUtilities.DAO
{
	/// <summary>
	/// Data access for saved views.
	/// </summary>
	internal class ViewMSADAO : IViewDAO
	{
		/// <summary>
		/// Connection string.
		/// </summary>
		protected string _connectionStr;

		/// <summary>
		/// User.
		/// </summary>
		protected ICRMUser _user;

		/// <summary>
		/// Protected Constructor.
		/// </summary>
		protected ViewMSADAO() {}

		#region DAO Constructor
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="connectionString">Connection String.</param>
		/// <param name="user">User.</param>
		internal ViewMSADAO(string connectionString, ICRMUser user)
		{
			if (connectionString == null)
				throw new System.Data.NoNullAllowedException();
			this._connectionStr = connectionString;
			
			if (user == null)
				throw new System.Data.NoNullAllowedException();
			this._user = user;
		}
		#endregion

		/// <summary>
		/// Doubles single quotes for use inside a quoted SQL literal; null stays null.
		/// </summary>
		private static string EscapeQuotes(string value)
		{
			return value == null ? null : value.Replace("'", "''");
		}

		#region IViewDAO Members

		/// <summary>
		/// Create a new view.
		/// </summary>
		/// <param name="data">DataSet containing the new view's data.</param>
		/// <returns>DataSet containing the view after the creation.</returns>
		public System.Data.DataSet Create(System.Data.DataSet data)
		{
			// No ownerID is stamped, so the caller's value is kept. A view left with a null owner
			// is returned by GetUserViews for every user.
			string uniqueID = Guid.NewGuid().ToString();
			try
			{
				string ownerID = this._user.UniqueID;
				System.Data.DataRow row = data.Tables[0].Rows[0];
				row["uniqueID"] = uniqueID;
				row["createDate"] = System.DateTime.Now;
				row["createdByID"] = ownerID;
				row["updateDate"] = System.DateTime.Now;
				row["updatedByID"] = ownerID;

				QueryRunner.ExecuteBatch(_connectionStr, QueryBuilder.BuildInsertString("Views", row));
			}
			catch(Exception ex)
			{
				throw ex;
			}
			return GetData(uniqueID);
		}

		/// <summary>
		/// Updates the view.
		/// </summary>
		/// <param name="data">DataSet containing the view's new data.</param>
		public System.DateTime Update(System.Data.DataSet data)
		{
			try
			{
				System.Data.DataRow row = data.Tables[0].Rows[0];
				row["updateDate"] = System.DateTime.Now;
				row["updatedByID"] = this._user.UniqueID;
				// The view is matched on its uniqueID string, not on a numeric key, so the row
				// must carry uniqueID.
				System.Text.StringBuilder query = new System.Text.StringBuilder(QueryBuilder.BuildUpdateString("Views", row, "#viewID#"));
				query.Append(" WHERE uniqueID = '");
				query.Append(EscapeQuotes(row["uniqueID"].ToString()));
				query.Append("'");
				QueryRunner.ExecuteBatch(this._connectionStr, query.ToString());
			}
			catch(Exception ex)
			{
				throw ex;
			}
			return System.DateTime.Now;
		}

		/// <summary>
		/// Removes a view.
		/// </summary>
		/// <param name="id">View Unique ID or ID.</param>
		public void Remove(string id)
		{
			// Matches on uniqueID only, outside any transaction; a numeric ID matches no row.
			string query = "DELETE FROM Views WHERE uniqueID = '" + EscapeQuotes(id) + "'";
			try
			{
				QueryRunner.ExecuteBatch(_connectionStr, query);
			}
			catch(Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// Gets a view from an existing view.
		/// </summary>
		/// <param name="id">View Unique ID or ID.</param>
		/// <returns>DataSet containing the view.</returns>
		public System.Data.DataSet GetData(string id)
		{
			try
			{
				// Only uniqueID is searched, so a numeric ID finds nothing and is reported as
				// invalid.
				string query = "SELECT * FROM Views WHERE uniqueID = '" + EscapeQuotes(id) + "'";
				System.Data.DataSet ds = QueryRunner.ExecuteBatch(_connectionStr, query, "Views");
				// Exactly one row is required.
				if(ds.Tables["Views"].Rows.Count != 1)
					throw new System.Exception("Invalid View ID!");
				return ds;
			}
			catch(Exception ex)
			{
				throw ex;
			}
		}

		public System.Data.DataSet GetUserViews(string userID, string boType)
		{
			// Returns the user's own views plus views with no owner, limited to one boType and
			// sorted by Name.
			string statement = "SELECT * FROM Views WHERE ( ownerID = '" + EscapeQuotes(userID) + "' OR ownerID IS NULL ) AND boType = '" + EscapeQuotes(boType) + "' ORDER BY Name ASC";
			try
			{
				return QueryRunner.ExecuteBatch(_connectionStr, statement, "Views");
			}
			catch(Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// Gets all the views readable by the current user.
		/// </summary>
		/// <returns>DataSet containing the unique IDs of the views readable by the current user.</returns>
		public System.Data.DataSet Find()
		{
			return null;
		}

		/// <summary>
		/// Gets all the views readable by the current user that match the search criteria.
		/// </summary>
		/// <param name="findXml">Xml string containing the search criteria.</param>
		/// <returns>DataSet containing the unique ID of the views that match the search criteria.</returns>
		public System.Data.DataSet Find(string findXml)
		{
			return null;
		}
		#endregion
	}
}
