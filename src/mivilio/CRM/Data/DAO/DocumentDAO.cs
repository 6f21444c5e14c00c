/*
 * Stores and loads documents in the documents table together with their links to other business
 * objects in bo2bo. In each link the related object is the master and the document is the slave,
 * typed with a fixed class-name string. Create and Update write the document row and its links in
 * one transaction, taking the links from a RelatedTo table in the caller's data set; GetData
 * returns that same table shape so a loaded set can be edited and passed back. Update first checks
 * the stored updateDate against the caller's copy to refuse stale writes. Find without criteria
 * lists only documents not linked to anything.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using mivilio.CRM.Data.Utilities;
using mivilio.CRM.Data.View;
using mivilio.CRM.Security;

namespace mivilio.CRM.Data.DAO
{
	/// <summary>
	/// Summary description for DocumentDAO.
	/// </summary>
	internal class DocumentDAO : IDocumentDAO
	{
		/// <summary>
		/// Database wrapper used for every command and transaction; the constructor sets it and it
		/// is never null afterwards.
		/// </summary>
		protected Database _database;
		/// <summary>
		/// Current user whose UniqueID is written into the owner and audit columns.
		/// </summary>
		protected ICRMUser _user;

		/// <summary>
		/// Hides the default constructor
		/// </summary>
		protected DocumentDAO()
		{}

		/// <summary>
		/// Initializes an instance of the DocumentDAO class.
		/// </summary>
		/// <param name="database">database connection</param>
		/// <param name="user">user information</param>
		internal DocumentDAO( Database database, ICRMUser user )
		{
			// A null for either argument throws NoNullAllowedException.
			if( database == null )
				throw new NoNullAllowedException();
			_database = database;
			if( user == null )
				throw new NoNullAllowedException();
			_user = user;
		}

		/// <summary>
		/// Doubles single quotes for use inside a '...' literal, so a'b becomes a''b; null stays
		/// null.
		/// </summary>
		private static string EscapeSql( string value )
		{
			return value == null ? null : value.Replace( "'", "''" );
		}

		/// <summary>
		/// Brackets a table name and doubles any closing bracket, so x]y becomes [x]]y].
		/// </summary>
		private static string QuoteIdentifier( string name )
		{
			return "[" + name.Replace( "]", "]]" ) + "]";
		}

		#region IDocumentDAO Members

		/// <summary>
		/// The data set must hold the document as the first row of its first table plus a RelatedTo
		/// table with boGUID and boType columns; the insert and every link insert share one
		/// transaction, so a failed link leaves no document behind.
		/// </summary>
		public DataSet Create( DataSet data )
		{
			//Generates an GUID for the future BO
			string objectID = Guid.NewGuid().ToString();
			IDbConnection connection = null;
			IDbTransaction transaction = null;
			try
			{
				string userID;

				DataTable table;
				DataRow row;

				//get the user ID
				userID = _user.UniqueID;

				//get the table
				table = data.Tables[ 0 ];
				// Only this first row gets the generated GUID and audit values.
				row = table.Rows[ 0 ];

				row[ "uniqueID" ] = objectID;
				row[ "ownerID" ] = userID;
				row[ "createDate" ] = DateTime.Now;
				row[ "createdByID" ] = userID;
				row[ "updateDate" ] = DateTime.Now;
				row[ "updatedByID" ] = userID;

				connection = _database.OpenConnection();
				//Start a new transaction
				transaction = connection.BeginTransaction();

				//get the insert command
				DBCommandWrapper insertCommand = CommandBuilder.GetInsertCommand( table, "documentID" );

				//1.3 - Update
				_database.UpdateDataSet( data, table.TableName, insertCommand, null, null, transaction );

				string sql = string.Empty;
				string boGUID = (string)row[ "uniqueID" ];
				// Each RelatedTo row adds one link; an empty table creates a document with no
				// links, which the parameterless Find will then list.
				foreach( DataRow currentRow in data.Tables[ "RelatedTo" ].Rows )
				{
					string boType = (string)currentRow[ "boType" ];
					string currentBoGUID = (string)currentRow[ "boGUID" ];
					// The related object is the master and the new document the slave, with
					// slaveBOType fixed, which is the type that Find's subquery filters on.
					sql = "INSERT INTO bo2bo ( masterBOGUID, masterBOType, slaveBOGUID, slaveBOType ) " + "VALUES ( '" + EscapeSql( currentBoGUID ) + "', '" + EscapeSql( boType ) + "', '" + EscapeSql( boGUID ) + "', 'mivilio.CRM.Data.Document' )";
					_database.ExecuteNonQuery( transaction, CommandType.Text, sql );
				}

				transaction.Commit();
			}
			catch( Exception e )
			{
				if( transaction != null )
					transaction.Rollback();
				throw e;
			}
			finally
			{
				if( connection != null && connection.State == ConnectionState.Open )
					connection.Close();
			}
			// After the commit the document is re-read so the returned set includes the RelatedTo
			// table as stored.
			return this.GetData( objectID );
		}

		/// <summary>
		/// Rejects the write if the stored updateDate no longer matches the caller's copy, then
		/// updates the row and replaces all of the document's links, all inside one transaction
		/// that is rolled back on any failure.
		/// </summary>
		public DateTime Update( DataSet data )
		{
			IDbConnection connection = null;
			IDbTransaction transaction = null;
			try
			{
				//get the user ID
				string userID = _user.UniqueID;

				//get the table
				DataTable table = data.Tables[ 0 ];
				DataRow row = table.Rows[ 0 ];
				row[ "updatedByID" ] = userID;

				string objectID = (string)row[ "uniqueID" ];

				DateTime updateDate = (DateTime)row[ "updateDate" ];

				// The locking hints hold the document row from this check to the commit, so a
				// concurrent writer cannot slip in between.
				string sql = "select {0} from {1} with (updlock, rowlock, repeatableread) where {2} = '{3}'";

				sql = String.Format( sql, "updateDate", QuoteIdentifier( table.TableName ), "uniqueID", EscapeSql( objectID ) );

				connection = _database.OpenConnection();
				//Start a new transaction
				transaction = connection.BeginTransaction();

				//1.1 - Load the update date value from the database
				using( DataSet dataSet = _database.ExecuteDataSet( transaction, CommandType.Text, sql ) )
				{
					if( dataSet.Tables.Count != 1 )
						throw new Exception( String.Format( "Unexpected exception. DataSet contains {0} tables and 1 expected.", dataSet.Tables.Count ) );

					using( DataTable dbUpdateDate = dataSet.Tables[ 0 ] )
					{
						//Verify if the data was not already updated.
						if( dbUpdateDate.Rows.Count != 1 )
							throw new Exception( String.Format( "Unexpected exception. The object {0} to be updated doesn't exist or is persisted multiple times {1}.", objectID, dbUpdateDate.Rows.Count ) );
						// A differing stored stamp throws InvalidUpdateDateFoundException carrying
						// the stored value; the catch below then rolls back, so neither the row
						// nor the links change.
						DateTime dbUpdateDateValue = (DateTime)dbUpdateDate.Rows[ 0 ][ 0 ];
						//Verify the transfered Data Source update date with the data base
						if( !Utils.RoughlyEquals( dbUpdateDateValue, updateDate ) )
						{
							Exceptions.InvalidUpdateDateFoundException invalidUpdateDateException =
								new Exceptions.InvalidUpdateDateFoundException( "update date column has a mismatching value" );
							invalidUpdateDateException.UpdateDate = dbUpdateDateValue;
							throw invalidUpdateDateException;
						}
					}
				}

				// The fresh stamp is written into the row before the update so it is saved with
				// the other changes.
				DateTime updateDateValue = DateTime.Now;
				row[ "updateDate" ] = updateDateValue;

				DBCommandWrapper updateCommand = CommandBuilder.GetUpdateCommand( table, new string[] { "uniqueID", "documentID" }, "uniqueID" );

				//1.2 - Update
				_database.UpdateDataSet( data, table.TableName, null, updateCommand, null, transaction );

				objectID = (string)row[ "uniqueID" ];

				// Links are replaced rather than merged: every link where the document is the
				// slave is deleted, then one is inserted per RelatedTo row, so a relation left out
				// of RelatedTo is dropped.
				string deleteQuery = "DELETE FROM bo2bo WHERE slaveBOGUID = '" + EscapeSql( objectID ) + "'";
				_database.ExecuteNonQuery( transaction, CommandType.Text, deleteQuery );

				string insertQuery = string.Empty;

				foreach( DataRow currentRow in data.Tables[ "RelatedTo" ].Rows )
				{
					string boType = (string)currentRow[ "boType" ];
					string currentGUID = (string)currentRow[ "boGUID" ];
					insertQuery = "INSERT INTO bo2bo ( masterBOGUID, masterBOType, slaveBOGUID, slaveBOType ) " + "VALUES ( '" + EscapeSql( currentGUID ) + "', '" + EscapeSql( boType ) + "', '" + EscapeSql( objectID ) + "', 'mivilio.CRM.Data.Document' )";
					_database.ExecuteNonQuery( transaction, CommandType.Text, insertQuery );
				}

				transaction.Commit();
			}
			catch( Exception ex )
			{
				if( transaction != null )
					transaction.Rollback();
				throw ex;
			}
			finally
			{
				if( connection != null && connection.State == ConnectionState.Open )
					connection.Close();
			}
			return DateTime.Now;
		}

		/// <summary>
		/// Deletes the document row and every bo2bo link naming it as master or slave; both deletes
		/// share one transaction and are rolled back together on failure.
		/// </summary>
		public void Remove( string id )
		{
			IDbConnection connection = null;
			IDbTransaction transaction = null;
			try
			{
				//open the connection
				connection = _database.OpenConnection();
				//Start the transaction
				transaction = connection.BeginTransaction();

				string sql = string.Empty;
				sql = "DELETE FROM documents WHERE uniqueID = '" + EscapeSql( id ) + "'";
				_database.ExecuteNonQuery( transaction, CommandType.Text, sql );

				sql = "DELETE FROM bo2bo WHERE masterBOGUID = '" + EscapeSql( id ) + "' OR slaveBOGUID = '" + EscapeSql( id ) + "'";
				_database.ExecuteNonQuery( transaction, CommandType.Text, sql );

				transaction.Commit();
			}
			catch( Exception e )
			{
				if( transaction != null )
					transaction.Rollback();
				throw e;
			}
			finally
			{
				if( connection != null && connection.State == ConnectionState.Open )
					connection.Close();
			}
		}

		/// <summary>
		/// The id may be a GUID, matched on uniqueID, or a number, matched on documentID; for
		/// example "17" gives WHERE documentID = 17.
		/// </summary>
		public DataSet GetData( string id )
		{
			string sqlQuery = string.Empty;
			try
			{
				#region build the select statements
				Guid oGuid = new Guid( id );
				sqlQuery = @"SELECT * FROM documents WHERE uniqueID = '" + oGuid.ToString() + "'";
			}
			catch( FormatException )
			{
				sqlQuery = @"SELECT * FROM documents WHERE documentID = " + long.Parse( id );
			}
			#endregion

			try
			{
				#region build and run the select commands
				DBCommandWrapper dbCmd = _database.GetDBStringCommandWrapper( sqlQuery );
				DataSet ds = new DataSet();
				_database.LoadDataSet( dbCmd, ds, "Documents" );
				// Missing or duplicate documents throw before the links are loaded.
				if( ds.Tables[ "Documents" ].Rows.Count != 1 )
					throw new Exception( "Invalid Document ID!" );

				// The columns are aliased to boGUID and boType so the loaded RelatedTo table has
				// the column names that Create and Update read.
				sqlQuery = @"SELECT masterBOGUID AS boGUID, masterBOType AS boType FROM bo2bo WHERE slaveBOGUID = '" + EscapeSql( (string)ds.Tables[ "Documents" ].Rows[ 0 ][ "uniqueID" ] ) + "'";
				dbCmd = _database.GetDBStringCommandWrapper( sqlQuery );
				_database.LoadDataSet( dbCmd, ds, "RelatedTo" );
				return ds;
				#endregion
			}
			catch( Exception ex )
			{
				throw ex;
			}
		}

		/// <summary>
		/// Lists only documents that do not appear as the slave of any link, that is, ones not
		/// attached to another business object.
		/// </summary>
		public DataSet Find()
		{
			try
			{
				string sqlQuery = @"SELECT [uniqueID] FROM [documents] " + @"WHERE [uniqueID] NOT IN " + @"( SELECT slaveBOGUID FROM bo2bo WHERE slaveBOType = 'mivilio.CRM.Data.Document' )";

				DBCommandWrapper cmd = _database.GetDBStringCommandWrapper( sqlQuery );
				DataSet ds = new DataSet();
				_database.LoadDataSet( cmd, ds, "DocumentsGUIDs" );
				return ds;
			}
			catch( Exception ex )
			{
				throw ex;
			}
		}

		/// <summary>
		/// Documents.uniqueID is always added to the selected columns, so the result holds document
		/// GUIDs.
		/// </summary>
		public DataSet Find( string findXml )
		{
			try
			{
				// create query object
				Query query = Query.LoadFromXml( findXml );
				query.Select.Add( new SelectColumn( "Documents", "uniqueID" ) );

				// create command
				DBCommandWrapper cmd = QueryBuilder.CreateCommand( _database, query );

				// load ds
				DataSet ds = new DataSet();
				_database.LoadDataSet( cmd, ds, "DocumentsGUIDs" );

				return ds;
			}
			catch( Exception ex )
			{
				throw ex;
			}
		}
		#endregion
	}
}
