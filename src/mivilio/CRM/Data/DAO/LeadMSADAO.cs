/*
 * Stores and reads lead records in a Leads table through OLE DB, stamping the current user's
 * UniqueID into ownership and audit columns on writes. Create and Update change the caller's first
 * DataSet row in place before running SQL built by QueryBuilder, and Create then re-reads the
 * stored row through GetData. A lead is found either by its GUID uniqueID or by its numeric
 * leadID. Remove deletes the lead with its task links inside one transaction, and activity queries
 * go to ActivityOperations with the same connection string.
 */
using System;
using System.Data;
using System.Data.OleDb;


namespace mivilio.CRM.Data.DAO
{
	internal class LeadMSADAO : ILeadDAO
	{
		#region protected members
	
		protected string _connectionStr;
		protected mivilio.CRM.Security.ICRMUser _user;

		#endregion protected members

		#region ctor
		
		protected LeadMSADAO()
		{
		}

		/// <summary>
		/// Both arguments are required; a null for either throws NoNullAllowedException.
		/// </summary>
		internal LeadMSADAO( string connectionString, mivilio.CRM.Security.ICRMUser user )
		{
			if( connectionString == null )
				throw new NoNullAllowedException();
			_connectionStr = connectionString;
			
			if( user == null )
				throw new NoNullAllowedException();
			_user = user;
		}

		#endregion ctor

		#region public methods

		/// <summary>
		/// Expects the lead in the first row of the first table; that row is changed in place, so
		/// the caller's DataSet also receives the new uniqueID and audit stamps, while the return
		/// value is a fresh read through GetData.
		/// </summary>
		public System.Data.DataSet Create( System.Data.DataSet data )
		{
			//get a new guid to be used for the PK for the tables
			string uniqueID = System.Guid.NewGuid().ToString();
			try
			{
				string tempOwnerID = _user.UniqueID;
				//set values
				DataRow row = data.Tables[0].Rows[0];
				
				//set guid, ownerID, createDate, updateDate
				row["uniqueID"] = uniqueID;
				row["ownerID"] = tempOwnerID;
				// createDate and updateDate come from separate clock reads and can differ
				// slightly.
				row["createDate"] = System.DateTime.Now;
				row["createdByID"] = tempOwnerID;
				row["updateDate"] = System.DateTime.Now;
				row["updatedByID"] = tempOwnerID;
	
				QueryRunner.ExecuteBatch( _connectionStr, QueryBuilder.BuildInsertString( "Leads", row ) );
			}
			catch( Exception ex )
			{
				throw ex;
			}
			return this.GetData( uniqueID );
		}

		/// <summary>
		/// Requires leadID in the row; it is converted to Int64 with the invariant culture, so "42"
		/// yields WHERE leadID = 42, and a non-numeric value throws before any SQL runs.
		/// </summary>
		public System.DateTime Update( System.Data.DataSet data )
		{
			try
			{
				string tempOwnerID = _user.UniqueID;
				DataRow row = data.Tables[0].Rows[0];
				
				row["updateDate"] = System.DateTime.Now;
				row["updatedByID"] = tempOwnerID;
	
				System.Text.StringBuilder sb = new System.Text.StringBuilder( 
					QueryBuilder.BuildUpdateString( "Leads", row, "#leadID#" ) );

				sb.Append( " WHERE leadID = " );
				sb.Append( Convert.ToInt64( row["leadID"], System.Globalization.CultureInfo.InvariantCulture ) );

				QueryRunner.ExecuteBatch( _connectionStr, sb.ToString() );
			}
			catch( Exception ex )
			{
				throw ex;
			}
			// A new clock read taken after the write, so it can be slightly later than the
			// updateDate stored in the row.
			return System.DateTime.Now;
		}

		public void Remove( string id )
		{
			try
			{	
				// Only a GUID is accepted here, unlike GetData; a numeric leadID fails this parse
				// and is reported as an invalid lead ID.
				Guid testid = new Guid( id );
			}
			catch( System.FormatException )
			{
				throw new Exception( "Invalid Lead ID!" );
			}

			string sqlStr = string.Empty;

			OleDbConnection conn = null;
			OleDbTransaction tran = null;

			try
			{
				conn = new OleDbConnection( _connectionStr );
				conn.Open();
				// All three deletes share one transaction, so a failure partway rolls back to the
				// lead, its tasks and its links as they were.
				tran = conn.BeginTransaction();

				//perform the query to delete the row from the Leads table
				sqlStr = "DELETE FROM Leads WHERE uniqueID = '" + id + "'";
				QueryRunner.ExecuteBatch( conn, tran, sqlStr );


				//get the GUIDs for the tasks to remove
				sqlStr = 
					"SELECT taskGUID, COUNT(taskGUID) as countTasks " + 
					"FROM tasks2bo WHERE taskGUID IN " + 
					"(SELECT taskGUID FROM tasks2bo WHERE boGUID = '" + id + "') " + 
					"GROUP BY taskGUID";

				// The inner SELECT finds tasks linked to this lead; the outer query counts every
				// link each of those tasks has to any object, so a task linked to this lead and to
				// an account gets countTasks 2.
				DataSet tasks = QueryRunner.ExecuteBatch( conn, tran, sqlStr, "TaskGUIDs" );

				
				string taskID = null;
				int taskIDCount = -1;
				foreach( DataRow row in tasks.Tables["TaskGUIDs"].Rows )
				{
					taskID = (string)row["taskGUID"];
					taskIDCount = (int)row["countTasks"];

					//perform the query to delete the row from the Tasks table
					if( taskIDCount == 1 )
					{
						// Only a task whose single link is this lead is deleted; a shared task
						// stays and just loses its link below.
						sqlStr = "DELETE FROM Tasks WHERE uniqueID = '" + taskID + "'";
						QueryRunner.ExecuteBatch( conn, tran, sqlStr );
					}
				}

				//perform the query to delete the row from the tasks2bo table
				sqlStr = "DELETE FROM tasks2bo WHERE boGUID = '" + id + "'";

				// Runs after the task loop because the count query above depends on these link
				// rows still existing.
				QueryRunner.ExecuteBatch( conn, tran, sqlStr );

				tran.Commit();
			}
			catch( Exception ex )
			{
				if( tran != null )
					tran.Rollback();
				throw ex;
			}
			finally
			{
				// Closes only when Open succeeded, since a failed Open leaves the connection
				// closed.
				if( conn != null )
					if( conn.State == System.Data.ConnectionState.Open )
						conn.Close();
			}
		}

		/// <summary>
		/// A GUID string selects by uniqueID; otherwise the text must parse as a long, so "42"
		/// selects WHERE leadID = 42. Zero or several matching rows are both reported as an invalid
		/// lead ID.
		/// </summary>
		public System.Data.DataSet GetData( string id )
		{	
			string sqlStr = string.Empty;
			
			try
			{
				
				Guid testID = new Guid(id);
				sqlStr = "SELECT * FROM Leads WHERE uniqueID = '" + testID.ToString()+ "'";
			}

			catch( System.FormatException )
			{
				long leadID;
				if( !long.TryParse( id, out leadID ) )
					throw new Exception( "Invalid Lead ID!" );
				sqlStr = "SELECT * FROM Leads WHERE leadID = " + leadID;
			
			}

			
			try
			{
				DataSet leadDataSet = QueryRunner.ExecuteBatch( _connectionStr, sqlStr, "Lead" );
				if( leadDataSet.Tables["Lead"].Rows.Count != 1 )
					throw new Exception( "Invalid Lead ID!" );
				return leadDataSet;
			}
			catch( Exception ex )
			{
				throw ex;
			}
		}

		public System.Data.DataSet Find() 
		{
			
			// Returns only uniqueID values, most recently updated first, in a table named
			// LeadsGUIDs.
			string sqlStr = "SELECT uniqueID FROM Leads ORDER BY updateDate DESC";
			
			try
			{
			
				return QueryRunner.ExecuteBatch( _connectionStr, sqlStr, "LeadsGUIDs" );
			
			}
			catch( Exception ex )
			{
			
				throw ex;
			
			}
		}

		public System.Data.DataSet Find( string findXml )
		{
			// The find XML is split into its filter and sort parts, each turned into SQL by Utils,
			// and only uniqueID is selected.
			string whereXML = Utils.FindXMLToWhereXML( findXml );
			string orderByXML = Utils.FindXMLToOrderByXML( findXml );
			try
			{
				
				string sqlStr = QueryBuilder.Select().
				Column("uniqueID").From("Leads").
					Where(Utils.FindXML2SQMLWhereClause(whereXML)  ).
					OrderBy(Utils.FindXML2SQMLOrderByClause(orderByXML)).QueryString;

				return QueryRunner.ExecuteBatch( _connectionStr, sqlStr, "LeadsGUIDs" );
			}
			catch( Exception ex )
			{
				throw ex;
			}
		}

		#endregion public methods

		#region IActivityOperations Members

		public DataSet GetCompletedActivities( string id )
		{
			// ActivityOperations receives the lead id and this instance's connection string.
			return ActivityOperations.GetCompletedActivities( id, _connectionStr );
		}

		public DataSet GetOpenActivities( string id )
		{
			return ActivityOperations.GetOpenActivities( id, _connectionStr );
		}

		public DataSet GetNotes( string id )
		{
			return ActivityOperations.GetNotes( id, _connectionStr );
		}

		#endregion

		#region IAttachmentsSupport Members

		public DataSet GetAttachments(string id)
		{
			return null;
		}

		#endregion
	}
}
