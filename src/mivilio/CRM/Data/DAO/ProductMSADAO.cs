/*
 * Reads and writes product records for one user whose UniqueID fills the audit columns, working on
 * the first row of the first table in the supplied DataSet. Create inserts under a fresh GUID and
 * reads the record back through GetData, which takes either that GUID or the numeric productID.
 * Update leaves the SET list to QueryBuilder and appends its own numeric WHERE clause, while
 * Remove deletes one row by GUID inside a transaction.
 */
using System;
using System.Data;

using mivilio.CRM.Security;

namespace mivilio.CRM.Data.DAO
{
	/// <summary>
	/// Data access for products.
	/// </summary>
	internal class ProductMSADAO : IProductDAO
	{
		protected string _connectionStr;
		protected ICRMUser _user;

		protected ProductMSADAO() {}

		#region DAO Constructor
		/// <summary>
		/// Initialization.
		/// </summary>
		/// <param name="connectionString">Connection string.</param>
		/// <param name="user">User.</param>
		internal ProductMSADAO(string connectionString, ICRMUser user)
		{
			if (connectionString == null)
				throw new System.Data.NoNullAllowedException();
			_connectionStr = connectionString;
			if (user == null)
				throw new System.Data.NoNullAllowedException();
			_user = user;
		}
		#endregion

		#region IProductDAO Members

		public System.Data.DataSet Create(System.Data.DataSet data)
		{
			string uniqueID = Guid.NewGuid().ToString();
			try
			{
				string ownerID = _user.UniqueID;
				// No ownerID is set here; creator and updater both become the current user,
				// overwriting the row's values.
				System.Data.DataRow row = data.Tables[0].Rows[0];
				row["uniqueID"] = uniqueID;
				row["createDate"] = System.DateTime.Now;
				row["createdByID"] = ownerID;
				row["updateDate"] = System.DateTime.Now;
				row["updatedByID"] = ownerID;

				QueryRunner.ExecuteBatch(_connectionStr, QueryBuilder.BuildInsertString("Products", row));
			}
			catch(Exception ex)
			{
				throw ex;
			}
			return GetData(uniqueID);
		}

		public System.DateTime Update(System.Data.DataSet data)
		{
			try
			{
				string ownerID = _user.UniqueID;
				System.Data.DataRow row = data.Tables[0].Rows[0];
				row["updateDate"] = System.DateTime.Now;
				row["updatedByID"] = ownerID;
				// The WHERE clause is appended here, with productID passed through Convert.ToInt64
				// so it goes in unquoted and a non-numeric key throws before the statement runs.
				System.Text.StringBuilder query = new System.Text.StringBuilder(QueryBuilder.BuildUpdateString("Products", row, "#productID#"));
				query.Append(" WHERE productID = ");
				query.Append(Convert.ToInt64(row["productID"]));
				
				QueryRunner.ExecuteBatch(_connectionStr, query.ToString());
			}
			catch(Exception ex)
			{
				throw ex;
			}
			return System.DateTime.Now;
		}

		public void Remove(string id)
		{
			Guid g;
			try
			{
				// Only a parsable GUID is accepted; a numeric ID or any other text ends here with
				// "Invalid Product ID!".
				g = new Guid(id);
			}
			catch(FormatException)
			{
				throw new Exception("Invalid Product ID!");
			}
			string query = string.Empty;

			System.Data.OleDb.OleDbConnection cn = null;
			System.Data.OleDb.OleDbTransaction transRmv = null;

			try
			{
				cn = new System.Data.OleDb.OleDbConnection(_connectionStr);
				cn.Open();
				transRmv = cn.BeginTransaction();
	
				// Uses id exactly as passed rather than the parsed GUID, so the match depends on
				// the stored text form.
				query = "DELETE FROM Products WHERE uniqueID = '" + id + "'";
				QueryRunner.ExecuteBatch(cn, transRmv, query);

				transRmv.Commit();
			}
			catch(Exception ex)
			{
				if(transRmv != null)
					transRmv.Rollback();
				throw ex;
			}
			finally
			{
				if(cn != null && cn.State == System.Data.ConnectionState.Open)
					cn.Close();
			}

		}

		public System.Data.DataSet GetData(string id)
		{
			string query = string.Empty;
			try
			{
				// A GUID id selects by uniqueID; otherwise the text must parse as a long, e.g.
				// "15" gives WHERE productID = 15.
				Guid g = new Guid(id);
				query = "SELECT * FROM Products WHERE uniqueID = '" + g.ToString() + "'";
			}
			catch(FormatException)
			{
				query = "SELECT * FROM Products WHERE productID = " + long.Parse(id);
			}
			try
			{
				System.Data.DataSet ds = QueryRunner.ExecuteBatch(_connectionStr, query, "Product");
				// Zero or several matching rows both count as an invalid ID.
				if(ds.Tables["Product"].Rows.Count != 1)
					throw new System.Exception("Invalid Product ID!");
				return ds;
			}
			catch(Exception ex)
			{
				throw ex;
			}
		}

		public System.Data.DataSet Find()
		{
			try
			{
				// Most recently updated products come first.
				string query = "SELECT uniqueID FROM Products ORDER BY updateDate DESC";
				return QueryRunner.ExecuteBatch(_connectionStr, query, "ProductsGUIDs");
			}
			catch(Exception ex)
			{
				throw ex;
			}
 		}

		public System.Data.DataSet Find(string findXml)
		{
			string whereXml = Utils.FindXMLToWhereXML(findXml);
			string orderByXml = Utils.FindXMLToOrderByXML(findXml);
			try
			{
				string query = QueryBuilder.Select().Column("uniqueID").From("Products").Where(Utils.FindXML2SQMLWhereClause(whereXml)).OrderBy(Utils.FindXML2SQMLOrderByClause(orderByXml)).QueryString;
				return QueryRunner.ExecuteBatch(_connectionStr, query, "ProductsGUIDs");
			}
			catch(Exception ex)
			{
				throw ex;
			}
		}

		public System.Data.DataSet GetAttachments(string id)
		{
			return null;
		}

		public System.Data.DataSet GetPriceLists(string id)
		{
			return null;
		}
		#endregion
	}
}
