/*
 * Reads and writes account records and returns them as DataSets. Queries are built as SQL text,
 * with single quotes doubled and table names bracketed. Create, Update and Remove each open their
 * own connection and transaction, send every write through it, and close the connection in a
 * finally block. Create and Update also write custom properties in that same transaction, and
 * Create then reloads the stored row through GetData on a fresh connection. Update uses the row's
 * updateDate as a concurrency check and returns the new value, which the caller must send back on
 * its next Update.
 */
using System;
using System.Data;
using System.Data.SqlClient;

using mivilio.CRM.Common.EnumWrappers;
using mivilio.CRM.Data.DAO.Exceptions;
using mivilio.CRM.Data.Utilities;
using mivilio.CRM.Data.View;
using mivilio.CRM.Security;
using mivilio.CRM.Licensing.Exceptions;

namespace mivilio.CRM.Data.DAO
{
	internal class AccountDAO : IAccountDAO, IDataObject, IFindOperations, IActivityOperations, IAttachmentsSupport
	{
		protected Database _database;
		protected ICRMUser _user;

		/// <summary>
		/// The license is fetched when each instance is constructed; IsAccountsLimitReached and the
		/// Create error message both read its AccountsLimit.
		/// </summary>
		protected Licensing.CRMWebLicense _license = Licensing.CRMWebLicenseProvider.GetLicense();

		/// <summary>
		/// Leaves _database and _user null, so a subclass using this constructor must set them
		/// before calling any method here.
		/// </summary>
		protected AccountDAO()
		{
		}

		/// <summary>
		/// Both arguments are required; a null database or user throws NoNullAllowedException, and
		/// the database is checked first.
		/// </summary>
		internal AccountDAO( Database database, ICRMUser user )
		{
			if ( null == database )
				throw new NoNullAllowedException();
			_database = database;
			if ( null == user )
				throw new NoNullAllowedException();
			_user = user;
		}

		/// <summary>
		/// Doubles single quotes so the value can sit inside a '...' SQL literal, e.g. O'Neil
		/// becomes O''Neil; null stays null, which string concatenation then turns into an empty
		/// literal.
		/// </summary>
		private static string EscapeSql( string value )
		{
			return null == value ? null : value.Replace( "'", "''" );
		}

		/// <summary>
		/// Wraps a table name in square brackets and doubles any closing bracket inside it, so a]b
		/// becomes [a]]b]; null gives [].
		/// </summary>
		private static string QuoteIdentifier( string name )
		{
			return "[" + ( null == name ? string.Empty : name.Replace( "]", "]]" ) ) + "]";
		}

		/// <summary>
		/// Returns one table, AccountContactsGUIDs, holding the uniqueID of each contact whose
		/// accountID equals id; an unknown id yields an empty table.
		/// </summary>
		public DataSet GetContacts( string id )
		{
			try
			{
				string query = "SELECT uniqueID FROM Contacts WHERE accountID = '" + EscapeSql( id ) + "'";
				DBCommandWrapper dbCommand = _database.GetDBStringCommandWrapper( query );
				DataSet contacts = new DataSet();
				_database.LoadDataSet( dbCommand, contacts, "AccountContactsGUIDs" );
				return contacts;
			}
			catch ( Exception ex )
			{
				throw ex;
			}
		}

		/// <summary>
		/// Same pattern for Opportunities; Remove uses the result to find the opportunities it must
		/// delete.
		/// </summary>
		public DataSet GetOpportunities( string id )
		{
			try
			{
				string query = "SELECT uniqueID FROM Opportunities WHERE accountID = '" + EscapeSql( id ) + "'";
				DBCommandWrapper dbCommand = _database.GetDBStringCommandWrapper( query );
				DataSet opportunities = new DataSet();
				_database.LoadDataSet( dbCommand, opportunities, "AccountOpportunitiesGUIDs" );
				return opportunities;
			}
			catch ( Exception ex )
			{
				throw ex;
			}
		}

		public DataSet Create( DataSet data )
		{
			// guid for new account
			string uniqueID = Guid.NewGuid().ToString();
			
			IDbConnection connection = null;
			IDbTransaction transaction = null;
			
			try
			{
				// The limit is checked before any connection opens, so nothing is written when
				// LimitReachedException is thrown.
				if ( this.IsAccountsLimitReached() )
					throw new LimitReachedException( string.Format( "The Accounts limit of {0} was reached!", this._license.AccountsLimit ) );
				connection = _database.OpenConnection();
				transaction = connection.BeginTransaction( IsolationLevel.RepeatableRead );
				// user who is creating the new account
				string userID = _user.UniqueID;
				// Only the first row of the first table is stamped and inserted; the caller
				// supplies the remaining columns.
				DataTable accountTable = data.Tables[ 0 ];
				DataRow accountRow = accountTable.Rows[ 0 ];
				// The GUID generated above is the key GetData uses to reload the account after
				// commit.
				accountRow[ "uniqueID" ] = uniqueID;
				accountRow[ "ownerID" ] = userID;
				accountRow[ "createDate" ] = DateTime.Now;
				accountRow[ "createdByID" ] = userID;
				accountRow[ "updateDate" ] = DateTime.Now;
				accountRow[ "updatedByID" ] = userID;
				// accountID is excluded from the insert column list; GetData later reads the
				// stored value back.
				DBCommandWrapper insertAccountCommand = CommandBuilder.GetInsertCommand( accountTable, new string[] { "accountID" } );
				_database.UpdateDataSet( data, accountTable.TableName, insertAccountCommand, null, null, transaction );
				// Custom properties are written in the same transaction as the account row, so
				// both are committed together.
				new CustomPropertyDataAccess( this._user ).CreateCustomProperties( data, this._database, transaction, "account", "accountID", "accounts", "uniqueID", uniqueID );
				transaction.Commit();
			}
			catch ( SqlException sqlEx )
			{
				// Error number 2601 is reported as DuplicateAccountException; every other SQL
				// error is rethrown.
				if ( 2601 == sqlEx.Number )
					throw new DuplicateAccountException();
				throw sqlEx;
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
			// Runs after the connection is closed and opens its own, so it reads the committed row
			// plus its custom properties table, if any.
			return this.GetData( uniqueID );
		}

		public DateTime Update( DataSet data )
		{
			// The updatedByID stamp lands on the caller's row before the transaction starts, so it
			// stays set even if the date check below fails.
			string userID = _user.UniqueID;
			DataTable accountTable = data.Tables[ 0 ];
			DataRow accountRow = accountTable.Rows[ 0 ];
			accountRow[ "updatedByID" ] = userID;
			string uniqueID = ( string ) accountRow[ "uniqueID" ];
			DateTime updateDate = ( DateTime ) accountRow[ "updateDate" ];
			// The update and row lock hints hold the row until the transaction ends, so no other
			// writer can change updateDate between this check and the write below.
			string selectUpdateDateQuery = string.Format( "select {0} from {1} with (updlock, rowlock, repeatableread) where {2} = '{3}'", "updateDate", QuoteIdentifier( accountTable.TableName ), "uniqueID", EscapeSql( uniqueID ) );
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
						// Exactly one row must match uniqueID; zero or several rows abort with a
						// plain Exception before anything is written.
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
				// Custom properties are written before the main row, inside the same transaction.
				new CustomPropertyDataAccess( this._user ).UpdateCustomProperties( data, this._database, transaction, "account", "accountID", "accounts", "uniqueID", uniqueID );
				DateTime newUpdateDateValue = DateTime.Now;
				// The new timestamp is stored by the update command and the same value is returned
				// to the caller.
				accountRow[ "updateDate" ] = newUpdateDateValue;
				// uniqueID and accountID are excluded from the SET list, and uniqueID is the WHERE
				// key.
				DBCommandWrapper updateAccountCommand = CommandBuilder.GetUpdateCommand( accountTable, new string[] { "uniqueID", "accountID" }, "uniqueID" );
				_database.UpdateDataSet( data, accountTable.TableName, null, updateAccountCommand, null, transaction );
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
		/// Every step below runs in one transaction; if any step fails, all of them are rolled
		/// back.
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

				// null the accountID for contacts owned by this account
				sqlString = "UPDATE contacts SET accountID = NULL WHERE accountID = '" + EscapeSql( id ) + "'";
				_database.ExecuteNonQuery( transaction, CommandType.Text, sqlString );

				// delete opportunities
				DataSet opportunities = GetOpportunities( id );
				if ( 0 < opportunities.Tables.Count && 0 < opportunities.Tables[ 0 ].Rows.Count )
				{
					DataTable opportunitiesTable = opportunities.Tables[ 0 ];
					string[] accountIds = new string[ opportunitiesTable.Rows.Count ];
					for ( int i = 0; i < opportunitiesTable.Rows.Count; ++i )
						accountIds[ i ] = opportunitiesTable.Rows[ i ][ "uniqueID" ].ToString();
					OpportunityDAO.DoRemove( _database, transaction, accountIds );
				}

				// delete account
				sqlString = "DELETE FROM accounts WHERE uniqueID = '" + EscapeSql( id ) + "'";
				_database.ExecuteNonQuery( transaction, CommandType.Text, sqlString );

				// delete bo2bo records
				sqlString = "DELETE FROM bo2bo WHERE masterBOGUID = '" + EscapeSql( id ) + "' OR slaveBOGUID = '" + EscapeSql( id ) + "'";
				_database.ExecuteNonQuery( transaction, CommandType.Text, sqlString );

				// delete custom properties
				new CustomPropertyDataAccess( this._user ).DeleteCustomProperties( this._database, transaction, "account", "accountID", "accounts", "uniqueID", id );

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
		/// Accepts either a GUID matched on uniqueID or an integer matched on accountID: "42" fails
		/// GUID parsing and queries accountID = 42. A value that is neither makes int.Parse throw,
		/// and null makes the Guid constructor throw.
		/// </summary>
		public DataSet GetData( string id )
		{
			string query = string.Empty;

			try
			{
				Guid guidUniqueID = new Guid( id );
				query = "SELECT * FROM Accounts WHERE uniqueID = '" + guidUniqueID.ToString() + "'";
			}
			catch ( FormatException )
			{
				// Only the integer produced by int.Parse reaches the SQL text.
				query = "SELECT * FROM Accounts WHERE accountID = " + int.Parse( id ).ToString();
			}

			IDbConnection connection = null;
			IDbTransaction transaction = null;

			try
			{
				connection = this._database.OpenConnection();
				transaction = connection.BeginTransaction( IsolationLevel.RepeatableRead );
				
				DBCommandWrapper dbCommand = _database.GetDBStringCommandWrapper( query );
				DataSet accountDataSet = new DataSet();
				_database.LoadDataSet( dbCommand, accountDataSet, "Accounts", transaction );
				// Exactly one row must come back, otherwise "Invalid Account ID!" is thrown.
				if ( 1 != accountDataSet.Tables[ "Accounts" ].Rows.Count )
					throw new Exception( "Invalid Account ID!" );
				// The integer accountID, not the GUID, is the key for the custom property lookup.
				int accountGroupId = ( int ) accountDataSet.Tables[ "Accounts" ].Rows[ 0 ][ "accountID" ];
					DataTable customPropertiesTable = new CustomPropertyDataAccess(this._user).ReadCustomProperties( this._database, transaction, "account", accountGroupId );
				// The custom properties table is added only when it has rows, so callers get
				// either one or two tables.
				if ( 0 < customPropertiesTable.Rows.Count )
					accountDataSet.Tables.Add( customPropertiesTable );

				transaction.Commit();

				return accountDataSet;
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
		/// Returns every account uniqueID in descending accountID order, in a table named
		/// AccountsGUIDs.
		/// </summary>
		public DataSet Find()
		{
			try
			{
				string query = QueryBuilder.Select().Column( "uniqueID" ).From( "Accounts" ).OrderBy( "accountID DESC" ).QueryString;
				DBCommandWrapper dbCmd = _database.GetDBStringCommandWrapper( query );		
				DataSet accountsDS = new DataSet();
				_database.LoadDataSet( dbCmd, accountsDS, "AccountsGUIDs" );			
				return accountsDS;
			}
			catch ( Exception ex )
			{
				throw ex;
			}
		}

		/// <summary>
		/// Finds Accounts.
		/// </summary>
		/// <returns>DataSet that contains all values in uniqueID column.</returns>
		public DataSet Find( string findXml )
		{
			try
			{
				Query query = Query.LoadFromXml( findXml );
				// uniqueID is appended to whatever the XML query selects, so the result always
				// carries it.
				query.Select.Add( new SelectColumn( "Accounts", "uniqueID" ) );
				DBCommandWrapper dbCmd = QueryBuilder.CreateCommand( _database, query );
				DataSet accountsDS = new DataSet();
				_database.LoadDataSet( dbCmd, accountsDS, "AccountsGUIDs" );			
				return accountsDS;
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
			return AttachmentsHelper.GetAttachments( id, _database );
		}

		#endregion

		/// <summary>
		/// A negative AccountsLimit means no limit and skips the count query. Otherwise the limit
		/// counts as reached once the row count equals it: with a limit of 100 and 100 accounts,
		/// Create throws, and a limit of 0 blocks every Create.
		/// </summary>
		internal bool IsAccountsLimitReached()
		{
			if ( 0 > this._license.AccountsLimit )
				return false;
			try
			{
				string query = "SELECT COUNT(*) AS ACCOUNTS_COUNT FROM Accounts";
				DBCommandWrapper dbCommand = this._database.GetDBStringCommandWrapper( query );
				DataSet accountsCountDataSet = new DataSet();
				this._database.LoadDataSet( dbCommand, accountsCountDataSet, "AccountsCount" );
				int accountsCount = ( int ) accountsCountDataSet.Tables[ 0 ].Rows[ 0 ][ 0 ];
				return accountsCount >= this._license.AccountsLimit;
			}
			catch ( Exception ex )
			{
				throw ex;
			}
		}
	}
}
