/*
 * Stores and loads contact records in the Contacts table through the shared Database wrapper,
 * stamping the ownerID, createdByID and updatedByID audit columns with the current user's
 * UniqueID. Create inserts the caller's first row under a newly generated GUID and then re-reads
 * it through GetData. Update guards against lost updates: inside a transaction it locks the stored
 * row, compares its updateDate with the caller's copy, and only then writes. Lookups accept either
 * the GUID or the numeric contactID. Activity, note and attachment queries are handed to shared
 * helpers.
 */
using System;
using System.Data;
using mivilio.CRM.Data.DAO;
using mivilio.CRM.Data.Utilities;
using mivilio.CRM.Data.View;
using mivilio.CRM.Security;

namespace mivilio.CRM.Data.DAO
{
	/// <summary>
	/// Summary description for ContactDAO.
	/// </summary>
	internal class ContactDAO : IContactDAO
	{
		/// <summary>
		/// Database wrapper that every query, transaction and data-set update below goes through;
		/// the constructor sets it once and it is never null afterwards.
		/// </summary>
		protected Database _database;
		/// <summary>
		/// Current user; its UniqueID fills the ownerID, createdByID and updatedByID columns on
		/// writes.
		/// </summary>
		protected ICRMUser _user;

		/// <summary>
		/// Hides the default constructor
		/// </summary>
		protected ContactDAO()
		{
		}

		/// <summary>
		/// Initializes an instance of the ContactDAO class.
		/// </summary>
		/// <param name="database">database connection</param>
		/// <param name="user">user information</param>
		internal ContactDAO( Database database, ICRMUser user )
		{
			// A null for either argument throws NoNullAllowedException, so no other method checks
			// these fields for null.
			if( database == null )
				throw new NoNullAllowedException();
			_database = database;
			if( user == null )
				throw new NoNullAllowedException();
			_user = user;
		}

		/// <summary>
		/// Doubles single quotes so a value can sit inside a '...' SQL literal; for example O'Neil
		/// becomes O''Neil, and null stays null.
		/// </summary>
		private static string EscapeSql( string value )
		{
			return value == null ? null : value.Replace( "'", "''" );
		}

		/// <summary>
		/// Wraps a table name in square brackets and doubles any closing bracket, so a]b becomes
		/// [a]]b].
		/// </summary>
		private static string QuoteIdentifier( string name )
		{
			return "[" + name.Replace( "]", "]]" ) + "]";
		}

		#region IContactDAO Members

		/// <summary>
		/// Only the first row of the first table gets the new GUID and audit values before the
		/// insert runs, so the caller passes a one-row data set without those columns filled.
		/// </summary>
		public DataSet Create( DataSet data )
		{
			//Generates an GUID for the future BO
			string objectID = Guid.NewGuid().ToString();
			string userID;

			DataTable table;
			DataRow row;
			DBCommandWrapper insertCommand; 
			try
			{
				//get the user ID
				userID = _user.UniqueID;

				//get the table
				table = data.Tables[ 0 ];
				row = table.Rows[ 0 ];

				row[ "uniqueID" ] = objectID; 
				row[ "ownerID" ] = userID; 
				row[ "createDate" ] = DateTime.Now;
				row[ "createdByID" ] = userID; 
				row[ "updateDate" ] = DateTime.Now;
				row[ "updatedByID" ] = userID; 

				//Get insert command
				insertCommand = CommandBuilder.GetInsertCommand( table, "contactID" );

				//1.3 - Update
				_database.UpdateDataSet( data, table.TableName, insertCommand, null, null, UpdateBehavior.Standard );
			}
			catch( Exception e )
			{
				//throw the exception
				throw e;
			}
			// The stored row is re-read by its new GUID, so the caller gets the values as
			// persisted, and GetData throws unless exactly one row matches.
			return this.GetData( objectID );
		}

		/// <summary>
		/// The row's updateDate must be the stamp the caller last read; it is checked against the
		/// database before anything is written, and the new stamp is returned for the next Update.
		/// </summary>
		public DateTime Update( DataSet data )
		{
			//get the user ID
			string userID = _user.UniqueID;

			//get the table
			DataTable table = data.Tables[ 0 ];
			DataRow row = table.Rows[ 0 ];
			row[ "updatedByID" ] = userID;

			string objectID = (string)row[ "uniqueID" ];

			DateTime updateDate = (DateTime)row[ "updateDate" ];

			// The updlock, rowlock and repeatableread hints keep the row locked from this read
			// until the commit, so no other writer can change updateDate between the check and the
			// write.
			string sql = "select {0} from {1} with (updlock, rowlock, repeatableread) where {2} = '{3}'";

			sql = String.Format( sql, "updateDate", QuoteIdentifier( table.TableName ), "uniqueID", EscapeSql( objectID ) );

			IDbConnection connection = null;
			IDbTransaction transaction = null;

			try
			{
				connection = _database.OpenConnection();
				//Start a new transaction
				transaction = connection.BeginTransaction( IsolationLevel.RepeatableRead );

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
						// For example, if another user saved after this caller loaded the row, the
						// two stamps differ and InvalidUpdateDateFoundException is thrown with the
						// stored stamp in UpdateDate, and nothing is written.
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

				// The new stamp goes into the row before the update command is built so it is
				// saved, and the same value is returned to the caller.
				DateTime updateDateValue = DateTime.Now;
				row[ "updateDate" ] = updateDateValue;

				DBCommandWrapper updateCommand = CommandBuilder.GetUpdateCommand( table, new string[] { "uniqueID", "contactID" }, "uniqueID" );

				//1.2 - Update
				_database.UpdateDataSet( data, table.TableName, null, updateCommand, null, transaction );

				//Commit the transaction
				transaction.Commit();
				return updateDateValue;
			}
			catch( Exception e )
			{
				//throw the exception
				throw e;
			}
			finally
			{
				// Runs on both success and failure, so the connection is released whether or not
				// the commit happened.
				if( connection != null && connection.State == ConnectionState.Open )
					connection.Close();
			}
		}

		/// <summary>
		/// Deletes the contact row and every bo2bo link where the contact is the master or the
		/// slave in one transaction; on any failure both deletes are rolled back before the
		/// exception is rethrown.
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
				sql = "DELETE FROM contacts WHERE uniqueID = '" + EscapeSql( id ) + "'";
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
		/// The id is first read as a GUID and matched on uniqueID; if it is not GUID-shaped it is
		/// parsed as a number and matched on contactID, so "42" gives WHERE contactID = 42, and
		/// text that is neither throws FormatException from long.Parse.
		/// </summary>
		public DataSet GetData( string id )
		{
			string sqlQuery = string.Empty;
			try
			{
				#region build the select statements
				Guid oGuid = new Guid( id );
				sqlQuery = @"SELECT * FROM Contacts WHERE uniqueID = '" + oGuid.ToString() + "'";
			}
			catch( FormatException )
			{
				sqlQuery = @"SELECT * FROM Contacts WHERE contactID = " + long.Parse( id );
			}
			#endregion

			try
			{
				#region build and run the select command
				DBCommandWrapper dbCmd = _database.GetDBStringCommandWrapper( sqlQuery );
				DataSet ds = new DataSet();
				_database.LoadDataSet( dbCmd, ds, "Contacts" );
				// Both a missing contact and duplicate matches throw, so callers can always read
				// row 0 of the Contacts table.
				if( ds.Tables[ "Contacts" ].Rows.Count != 1 )
					throw new Exception( "Invalid Contact ID!" );
				return ds;
				#endregion
			}
			catch( Exception ex )
			{
				throw ex;
			}
		}

		/// <summary>
		/// Returns the uniqueIDs of the cases whose contactID column holds this contact's GUID; a
		/// numeric id is turned into the GUID through a subquery on contacts, and no match gives an
		/// empty CasesGUIDs table rather than an error.
		/// </summary>
		public DataSet GetCases( string id )
		{
			string sqlQuery = string.Empty;
			try
			{
				Guid oGuid = new Guid( id );
				sqlQuery = "SELECT uniqueID FROM cases WHERE contactID = '" + oGuid.ToString() + "'";
			}
			catch( FormatException )
			{
				sqlQuery = "SELECT uniqueID FROM cases WHERE contactID = (SELECT uniqueID FROM contacts WHERE contactID = " + long.Parse( id ) + ")";
			}
			try
			{
				DBCommandWrapper dbCmd = _database.GetDBStringCommandWrapper( sqlQuery );
				DataSet ds = new DataSet();
				_database.LoadDataSet( dbCmd, ds, "CasesGUIDs" );
				return ds;
			}
			catch( Exception ex )
			{
				throw ex;
			}
		}

		/// <summary>
		/// Returns every contact's uniqueID, with the highest contactID first.
		/// </summary>
		public DataSet Find()
		{
			try
			{
				string sqlQuery = "SELECT uniqueID FROM Contacts ORDER BY contactID DESC";

				DBCommandWrapper cmd = _database.GetDBStringCommandWrapper( sqlQuery );
				DataSet ds = new DataSet();
				_database.LoadDataSet( cmd, ds, "ContactsGUIDs" );
				return ds;
			}
			catch( Exception ex )
			{
				throw ex;
			}
		}

		/// <summary>
		/// The XML query is always given Contacts.uniqueID as a selected column, so the result
		/// holds contact GUIDs like the parameterless Find.
		/// </summary>
		public DataSet Find( string findXml )
		{
			try
			{
				// create query object
				Query query = Query.LoadFromXml( findXml );
				query.Select.Add( new SelectColumn( "Contacts", "uniqueID" ) );

				// create command
				DBCommandWrapper cmd = QueryBuilder.CreateCommand( _database, query );

				// load ds
				DataSet ds = new DataSet();
				_database.LoadDataSet( cmd, ds, "ContactsGUIDs" );

				return ds;
			}
			catch( Exception ex )
			{
				throw ex;
			}
		}
		#endregion

		#region IActivityOperations Members

		/// <summary>
		/// Lookups by contact id are handed to ActivityOperations with this DAO's database.
		/// </summary>
		public DataSet GetCompletedActivities( string id )
		{
			return ActivityOperations.GetCompletedActivities( id, _database );
		}

		public DataSet GetOpenActivities( string id )
		{
			return ActivityOperations.GetOpenActivities( id, _database );
		}

		public DataSet GetNotes( string id )
		{
			return ActivityOperations.GetNotes( id, _database );
		}

		#endregion

		#region IAttachmentsSupport Members

		public DataSet GetAttachments( string id )
		{
			return AttachmentsHelper.GetAttachments( id, _database );
		}

		#endregion
	}
}
