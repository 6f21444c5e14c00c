using System;
using System.Data;
using System.Data.OleDb;

using mivilio.CRM.Security;
using mivilio.CRM.Data.DAO;

namespace mivilio.CRM.UserUtilities.DAO
{
	/// <summary>
	/// Data access for saved reports.
	/// </summary>
	public class ReportMSADAO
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
		protected ReportMSADAO() {}

		#region DAO Constructor
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="connectionString">Connection String.</param>
		/// <param name="user">User.</param>
		internal ReportMSADAO(string connectionString, ICRMUser user)
		{
			if (connectionString == null)
				throw new ArgumentNullException("connectionString");

			if (user == null)
				throw new ArgumentNullException("user");

			this._connectionStr = connectionString;
			this._user = user;
		}
		#endregion

		/// <summary>
		/// Doubles single quotes so the value can sit inside a '...' SQL literal: O'Hara becomes
		/// O''Hara. Null stays null.
		/// </summary>
		private static string EscapeQuotes(string value)
		{
			return value == null ? null : value.Replace("'", "''");
		}

		#region IReportDAO Members

		/// <summary>
		/// Creates a report.
		/// </summary>
		/// <param name="data">DataSet containing the report to be created.</param>
		/// <returns>DataSet containing the report created.</returns>
		public DataSet Create(DataSet data)
		{
			// Chosen before the insert so GetData can read the new row back by it.
			string uniqueID = Guid.NewGuid().ToString();
			try
			{
				string ownerID = this._user.UniqueID;
				DataRow row = data.Tables[0].Rows[0];
				row["uniqueID"] = uniqueID;
				// createDate and updateDate come from separate DateTime.Now calls and can differ
				// slightly.
				row["createDate"] = DateTime.Now;
				row["createdByID"] = ownerID;
				row["updateDate"] = DateTime.Now;
				row["updatedByID"] = ownerID;

				QueryRunner.ExecuteBatch(_connectionStr, QueryBuilder.BuildInsertString("Reports", row));
			}
			catch(Exception ex)
			{
				throw ex;
			}
			// Re-reads the stored row, and throws unless exactly one row has this uniqueID.
			return GetData(uniqueID);
		}

		/// <summary>
		/// Updates an existing report.
		/// </summary>
		/// <param name="data">DataSet containing the new report.</param>
		/// <returns>Time when the report was updated.</returns>
		public DateTime Update(DataSet data)
		{
			try
			{
				DataRow row = data.Tables[0].Rows[0];
				row["updateDate"] = DateTime.Now;
				row["updatedByID"] = this._user.UniqueID;
				System.Text.StringBuilder query = new System.Text.StringBuilder(QueryBuilder.BuildUpdateString("Reports", row, "#reportID#"));
				// The row to update is chosen by its uniqueID.
				query.Append(" WHERE uniqueID = '");
				query.Append(EscapeQuotes(row["uniqueID"].ToString()));
				query.Append("'");
				QueryRunner.ExecuteBatch(this._connectionStr, query.ToString());
			}
			catch(Exception ex)
			{
				throw ex;
			}
			// This time is taken after the batch, so it is a little later than the updateDate
			// written to the row.
			return DateTime.Now;
		}

		/// <summary>
		/// Removes a report.
		/// </summary>
		/// <param name="id">Report Unique ID or ID.</param>
		public void Remove(string id)
		{
			if (id == null)
				throw new ArgumentNullException("id");
			try
			{
				string query;
				try
				{
					// A Guid-shaped id matches uniqueID. Any other id must parse as a number and
					// then matches reportID, e.g. "42" deletes reportID 42. Anything else throws
					// from long.Parse.
					Guid g = new Guid(id);
					query = String.Format("DELETE FROM Reports WHERE uniqueID = '{0}'", g);
				}
				catch
				{
					query = String.Format("DELETE FROM Reports WHERE reportID = {0}", long.Parse(id));
				}
				QueryRunner.ExecuteBatch(this._connectionStr, query);
			}
			catch(Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// Gets a report.
		/// </summary>
		/// <param name="id">Report Unique ID or ID.</param>
		/// <returns>DataSet containing the report.</returns>
		public DataSet GetData(string id)
		{
			try
			{
				string query = "SELECT * FROM Reports WHERE uniqueID = '" + EscapeQuotes(id) + "'";
				DataSet ds = QueryRunner.ExecuteBatch(_connectionStr, query, "Reports");
				// A missing row and duplicate rows both raise the same exception.
				if(ds.Tables["Reports"].Rows.Count != 1)
					throw new Exception("Invalid Report ID!");
				return ds;
			}
			catch(Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// Gets all the reports readable by the current user.
		/// </summary>
		/// <returns>DataSet containing the unique IDs of the reports readable by the current user.</returns>
		public DataSet Find()
		{
			return null;
		}

		/// <summary>
		/// Gets all the reports readable by the current user that match the search criteria.
		/// </summary>
		/// <param name="findXml">Xml string containing the search criteria.</param>
		/// <returns>DataSet containing the unique ID of the reports that match the search criteria.</returns>
		public DataSet Find(string findXml)
		{
			return null;
		}

		/// <summary>
		/// Gets the reports owend by a specified user.
		/// </summary>
		/// <param name="userID">Owner's unique ID.</param>
		/// <param name="boType">Business object type the reports apply to.</param>
		/// <returns>DataSet containing the unique IDs of the matching reports.</returns>
		public DataSet Find(string userID, Type boType)
		{
			try
			{
				// boType is formatted with Type.ToString, which gives the namespace-qualified name
				// without the assembly part that Layout.BOTypeAsString adds. A null boType gives
				// an empty string.
				string query = String.Format("SELECT uniqueID FROM reports WHERE ownerID = '{0}' AND boType = '{1}'", EscapeQuotes(userID), boType);
				DataSet ds = QueryRunner.ExecuteBatch(_connectionStr, query, "ReportsGUIDs");
				return ds;
			}
			catch(Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// Execute an ad-hoc report and returns the dataset resulting from tthe query.
		/// </summary>
		/// <param name="report">Xml string containing the report defintion.</param>
		/// <returns>DataSet containing the result of the query specified in the XML</returns>
		public DataSet ExecuteReport(string report)
		{
			return null;
		}
		#endregion
	}
}
