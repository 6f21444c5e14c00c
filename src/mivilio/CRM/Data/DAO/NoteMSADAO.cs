/*
 * Stores and reads notes in a Notes table and links each note to business objects through rows in
 * notes2bo. Create stamps the current user's id and audit times on the caller's first row. It then
 * inserts the note and one link per RelatedTo row inside a single transaction and re-reads the
 * result through GetData. GetData loads the note as table Note and asks QueryRunner to load its
 * links as RelatedTo into that same DataSet, matching the layout Create consumes.
 */
using System;
using System.Data;
using System.Data.OleDb;


namespace mivilio.CRM.Data.DAO
{
	internal class NoteMSADAO : INoteDAO
	{
		#region protected members
	
		protected string _connectionStr;
		protected mivilio.CRM.Security.ICRMUser _user;

		#endregion protected members

		#region ctor
		
		protected NoteMSADAO()
		{
		}

		/// <summary>
		/// Both arguments are required; a null for either throws NoNullAllowedException.
		/// </summary>
		internal NoteMSADAO( string connectionString, mivilio.CRM.Security.ICRMUser user )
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

		public System.Data.DataSet Create( System.Data.DataSet data )
		{
			//get a new guid to be used for the PK for the tables
			string uniqueID = System.Guid.NewGuid().ToString();
			OleDbConnection conn = null;
			OleDbTransaction tran = null;
			try
			{
				string tempOwnerID = _user.UniqueID;
				//set values
				DataRow row = data.Tables[0].Rows[0];
				
				//set guid, ownerID, createDate, updateDate
				row["uniqueID"] = uniqueID;
				row["ownerID"] = tempOwnerID;
				row["createDate"] = System.DateTime.Now;
				row["createdByID"] = tempOwnerID;
				row["updateDate"] = System.DateTime.Now;
				row["updatedByID"] = tempOwnerID;
	
				// The SQL is built before the connection opens, so an insert that cannot be built
				// fails without starting a transaction.
				string queryStr = QueryBuilder.BuildInsertString( "Notes", row );

				conn = new OleDbConnection( _connectionStr );
				conn.Open();
				tran = conn.BeginTransaction();
				QueryRunner.ExecuteBatch( conn, tran, queryStr );
				
				string ntGUID = (string)row["uniqueID"];
				string bo = null;
				string boType = null;
				
				// The DataSet must contain a RelatedTo table with string boType and boGUID
				// columns; an empty table stores the note with no links.
				foreach( DataRow relatedToRow in data.Tables["RelatedTo"].Rows )
				{
					boType = (string)relatedToRow["boType"];
					bo = (string)relatedToRow["boGUID"]; 
					queryStr = 
						"INSERT INTO notes2bo ( noteGUID, boGUID, boType ) VALUES ( '" + ntGUID +
													"', '" + EscapeValue( bo ) +
													"', '" + EscapeValue( boType ) +"' )";
					QueryRunner.ExecuteBatch( conn, tran, queryStr );
				}

				// One commit covers the note and all its links, so a failed link insert also rolls
				// back the note.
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
				if( conn != null )
					if( conn.State == System.Data.ConnectionState.Open )
						conn.Close();
			}

			return GetData( uniqueID );
		}

		public System.DateTime Update( System.Data.DataSet data )
		{
			return System.DateTime.Now;
		}

		public void Remove( string id )
		{
		}

		/// <summary>
		/// Like the lead lookup, accepts a GUID (uniqueID) or a numeric noteID and requires exactly
		/// one matching row.
		/// </summary>
		public System.Data.DataSet GetData( string id )
		{	
			string sqlStr = string.Empty;
			
			try
			{
				
				Guid testID = new Guid(id);
				sqlStr = "SELECT * FROM Notes WHERE uniqueID = '" + testID.ToString()+ "'";
			}

			catch( System.FormatException )
			{
				long noteID;
				if( !long.TryParse( id, out noteID ) )
					throw new Exception( "Invalid Note ID!" );
				sqlStr = "SELECT * FROM Notes WHERE noteID = " + noteID;
			
			}

			
			try
			{
				DataSet noteDataSet = QueryRunner.ExecuteBatch( _connectionStr, sqlStr, "Note" );
				if( noteDataSet.Tables["Note"].Rows.Count != 1 )
					throw new Exception( "Invalid Note ID!" );

				
				// Links are looked up by the note's uniqueID even when the note was found by
				// noteID.
				sqlStr = "SELECT boGUID, boType FROM notes2bo WHERE noteGUID = '" + 
						EscapeValue( (string)noteDataSet.Tables["Note"].Rows[0]["uniqueID"] ) + "'";
				
				// noteDataSet is passed in so the links load under the name RelatedTo beside the
				// Note table.
				QueryRunner.ExecuteBatch( _connectionStr, sqlStr, "RelatedTo", noteDataSet );

				return noteDataSet;
			}
			catch( Exception ex )
			{
				throw ex;
			}
		}

		public System.Data.DataSet Find()
		{
			
			// Unlike the lead listing, only notes owned by the current user are returned, highest
			// noteID first.
			string sqlStr = "SELECT uniqueID FROM Notes WHERE ownerID='"+_user.UniqueID+"' ORDER BY noteID DESC";
			
			try
			{
			
				return QueryRunner.ExecuteBatch( _connectionStr, sqlStr, "NotesGUIDs" );
			
			}
			catch( Exception ex )
			{
			
				throw ex;
			
			}
		}

		public System.Data.DataSet Find( string findXml )
		{
			try
			{
				// No owner filter applies here; the find XML alone decides which note ids come
				// back.
				string whereXML = Utils.FindXMLToWhereXML( findXml );
				string orderByXML = Utils.FindXMLToOrderByXML( findXml );

				string sqlStr = QueryBuilder.Select().
				Column("uniqueID").From("Notes").
					Where(Utils.FindXML2SQMLWhereClause(whereXML)  ).
					OrderBy(Utils.FindXML2SQMLOrderByClause(orderByXML)).
					QueryString;

				return QueryRunner.ExecuteBatch( _connectionStr, sqlStr, "NotesGUIDs" );
			}
			catch( Exception ex )
			{
				throw ex;
			}
		}

		#endregion public methods

		/// <summary>
		/// Doubles each single quote so a value can sit inside a quoted SQL literal; null stays
		/// null.
		/// </summary>
		private static string EscapeValue( string value )
		{
			return value == null ? null : value.Replace( "'", "''" );
		}
	}
}
