/*
 * Reads and writes case records in the Cases table and returns them as DataSets. Queries are built
 * as SQL text, with single quotes doubled and table names bracketed. Create stamps the audit
 * columns and inserts without an explicit transaction, then reloads the row through GetData.
 * Update locks the row in a RepeatableRead transaction, rejects the write if updateDate changed
 * since the caller loaded it, and returns the new updateDate for the caller's next Update. Remove
 * deletes the case and its bo2bo links together.
 */
using System;
using System.Data;

using mivilio.CRM.Common;
using mivilio.CRM.Common.EnumWrappers;
using mivilio.CRM.Data.DAO.Exceptions;
using mivilio.CRM.Data.Utilities;
using mivilio.CRM.Data.View;
using mivilio.CRM.Security;

namespace mivilio.CRM.Data.DAO
{
	internal class CaseDAO : ICaseDAO, IDataObject, IFindOperations, IActivityOperations, IAttachmentsSupport
	{
		protected Database _database;
		protected ICRMUser _user;

		/// <summary>
		/// Leaves _database and _user null; a subclass using this constructor must set them before
		/// any method runs.
		/// </summary>
		protected CaseDAO() { }

		/// <summary>
		/// Both arguments are required; a null database or user throws NoNullAllowedException.
		/// </summary>
		internal CaseDAO( Database database, ICRMUser user )
		{
			if ( null == database )
				throw new NoNullAllowedException();
			_database = database;
			if ( null == user )
				throw new NoNullAllowedException();
			_user = user;
		}

		/// <summary>
		/// Doubles single quotes so the value fits inside a '...' literal, e.g. a'b becomes a''b;
		/// null stays null.
		/// </summary>
		private static string EscapeSql( string value )
		{
			return null == value ? null : value.Replace( "'", "''" );
		}

		/// <summary>
		/// Brackets a table name and doubles any closing bracket inside it; null gives [].
		/// </summary>
		private static string QuoteIdentifier( string name )
		{
			return "[" + ( null == name ? string.Empty : name.Replace( "]", "]]" ) ) + "]";
		}

		/// <summary>
		/// Stamps the first row of the first table with a new GUID, the current user as owner,
		/// creator and updater, and the current time, then inserts it.
		/// </summary>
		public DataSet Create( DataSet data )
		{
			// guid for new Case
			string uniqueID = Guid.NewGuid().ToString();
						
			try
			{
				// user who is creating the new Case
				string userID = _user.UniqueID;

				DataTable caseTable = data.Tables[ 0 ];
				DataRow caseRow = caseTable.Rows[ 0 ];
				caseRow[ "uniqueID" ] = uniqueID;
				caseRow[ "ownerID" ] = userID;
				caseRow[ "createDate" ] = DateTime.Now;
				caseRow[ "createdByID" ] = userID;
				caseRow[ "updateDate" ] = DateTime.Now;
				caseRow[ "updatedByID" ] = userID;

				// caseID is excluded from the insert column list; GetData reads the stored value
				// back.
				DBCommandWrapper insertCaseCommand = CommandBuilder.GetInsertCommand( caseTable, new string[] { "caseID" } );
				_database.UpdateDataSet( data, caseTable.TableName, insertCaseCommand, null, null, UpdateBehavior.Standard );
			}
			catch ( Exception ex )
			{
				throw ex;
			}

			// Reloads by the generated GUID, so the caller gets the row as stored.
			return GetData( uniqueID );
		}

		public DateTime Update( DataSet data )
		{
			string userID = _user.UniqueID;
			DataTable caseTable = data.Tables[ 0 ];
			DataRow caseRow = caseTable.Rows[ 0 ];
			// The updatedByID stamp lands on the caller's row before the transaction, so it stays
			// set even if the date check fails.
			caseRow[ "updatedByID" ] = userID;
			string uniqueID = ( string ) caseRow[ "uniqueID" ];
			DateTime updateDate = ( DateTime ) caseRow[ "updateDate" ];
			// The update and row lock hints hold the row until commit, so updateDate cannot change
			// between this check and the write.
			string selectUpdateDateQuery = string.Format( "select {0} from {1} with (updlock, rowlock, repeatableread) where {2} = '{3}'", "updateDate", QuoteIdentifier( caseTable.TableName ), "uniqueID", EscapeSql( uniqueID ) );
			IDbConnection connection = null;
			IDbTransaction transaction = null;
			try
			{
				connection = _database.OpenConnection();
				transaction = connection.BeginTransaction( IsolationLevel.RepeatableRead );
				using ( DataSet db = _database.ExecuteDataSet( transaction, CommandType.Text, selectUpdateDateQuery ) )
				{
					if ( 1 != db.Tables.Count )
						throw new Exception( string.Format( "Unexpected exception. DataSet contains {0} tables and 1 expected.", db.Tables.Count ) );
					using ( DataTable dbContact = db.Tables[ 0 ] )
					{
						// Exactly one row must match; zero or several rows abort with a plain
						// Exception before anything is written.
						if ( 1 != dbContact.Rows.Count )
							throw new Exception( string.Format( "Unexpected exception. The object {0} to be updated doesn't exist or is persisted multiple times {1}.", uniqueID, dbContact.Rows.Count ) );
						DateTime dbUpdateDate = ( DateTime )dbContact.Rows[ 0 ][ 0 ];
						// If the stored date differs from the one the caller loaded, the exception
						// carries the stored date so the caller can reload.
						if ( !Utils.RoughlyEquals( dbUpdateDate, updateDate ) )
						{
							InvalidUpdateDateFoundException iuexc = new InvalidUpdateDateFoundException( "update date column has a mismatching value" );
							iuexc.UpdateDate = dbUpdateDate;
							throw iuexc;
						}
					}
				}
				DateTime newUpdateDateValue = DateTime.Now;
				// The new timestamp is stored by the update command and returned to the caller.
				caseRow[ "updateDate" ] = newUpdateDateValue;
				// uniqueID and caseID are excluded from the SET list, and uniqueID is the WHERE
				// key.
				DBCommandWrapper updateCaseCommand = CommandBuilder.GetUpdateCommand( caseTable, new string[] { "uniqueID", "caseID" }, "uniqueID" );
				_database.UpdateDataSet( data, caseTable.TableName, null, updateCaseCommand, null, transaction );
				transaction.Commit();
				return newUpdateDateValue;
			}
			catch ( Exception ex )
			{
				throw ex;
			}
			finally
			{
				if ( null != connection && connection.State == ConnectionState.Open )
					connection.Close();
			}
		}

		/// <summary>
		/// Deletes the case row, then every bo2bo link where the case is master or slave, in one
		/// transaction that rolls back if either step fails.
		/// </summary>
		public void Remove( string id )
		{
			IDbConnection containerDb = null;
			IDbTransaction transaction = null;
			try
			{
				containerDb = _database.OpenConnection();
				transaction = containerDb.BeginTransaction();

				string sqlString = string.Empty;
				
				// delete case
				sqlString = "DELETE FROM cases WHERE uniqueID = '" + EscapeSql( id ) + "'";
				_database.ExecuteNonQuery( transaction, CommandType.Text, sqlString );

				// delete bo2bo records
				sqlString = "DELETE FROM bo2bo WHERE masterBOGUID = '" + EscapeSql( id ) + "' OR slaveBOGUID = '" + EscapeSql( id ) + "'";
				_database.ExecuteNonQuery( transaction, CommandType.Text, sqlString );

				transaction.Commit();
			}
			catch ( Exception ex )
			{
				if ( null != transaction )
					transaction.Rollback();
				throw ex;
			}
			finally
			{
				if ( null != containerDb && containerDb.State == ConnectionState.Open )
					containerDb.Close();
			}
		}

		/// <summary>
		/// A GUID is matched on uniqueID, otherwise the integer is matched on caseID, so "15"
		/// queries caseID = 15. A value that is neither makes int.Parse throw.
		/// </summary>
		public DataSet GetData( string id )
		{
			string query = string.Empty;

			try
			{
				Guid guidUniqueID = new Guid( id );
				query = "SELECT * FROM Cases WHERE uniqueID = '" + guidUniqueID.ToString() + "'";
			}
			catch ( FormatException )
			{
				query = "SELECT * FROM Cases WHERE caseID = " + int.Parse( id ).ToString();
			}

			try
			{
				DBCommandWrapper dbCommand = _database.GetDBStringCommandWrapper( query );
				DataSet caseDataSet = new DataSet();
				_database.LoadDataSet( dbCommand, caseDataSet, "Cases" );
				// Exactly one row must come back, otherwise "Invalid Case ID!" is thrown.
				if ( 1 != caseDataSet.Tables[ "Cases" ].Rows.Count )
					throw new Exception( "Invalid Case ID!" );
				return caseDataSet;
			}
			catch ( Exception ex )
			{
				throw ex;
			}
		}
		
		public DataSet Find()
		{			
			try
			{
				// Returns every case uniqueID in descending caseID order, in a table named
				// CasesGUIDs.
				string query = QueryBuilder.Select().Column( "uniqueID" ).From( "Cases" ).OrderBy( "caseID DESC" ).QueryString;
				DBCommandWrapper dbCmd = _database.GetDBStringCommandWrapper( query );		
				DataSet casesDS = new DataSet();
				_database.LoadDataSet( dbCmd, casesDS, "CasesGUIDs" );			
				return casesDS;
			}
			catch ( Exception ex )
			{
				throw ex;
			}
		}
		
		public DataSet Find( string findXml )
		{
			try
			{
				Query query = Query.LoadFromXml( findXml );
				// uniqueID is appended to the XML query's select list so the results always carry
				// it.
				query.Select.Add( new SelectColumn( "Cases", "uniqueID" ) );
				DBCommandWrapper dbCmd = QueryBuilder.CreateCommand( _database, query );		
				DataSet casesDS = new DataSet();
				_database.LoadDataSet( dbCmd, casesDS, "CasesGUIDs" );			
				return casesDS;
			}
			catch ( Exception ex )
			{
				throw ex;
			}
		}

		#region IActivityOperations Members

		/// <summary>
		/// Activity and attachment lookups delegate to shared helpers with this DAO's database; the
		/// user is not passed.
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
			return AttachmentsHelper.GetAttachments( id, this._database );
		}

		#endregion
	}
}
