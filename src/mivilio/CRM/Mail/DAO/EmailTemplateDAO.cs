/*
 * Stores and loads email templates in the MailTemplates table, keyed by a templateID GUID string.
 * Create stamps a new GUID and the user audit columns on the caller's first row, inserts it and
 * re-reads it. Update uses the same locked updateDate check as the other DAOs to refuse stale
 * writes before saving. GetEmailTemplates lists the templates a user may pick: their own plus
 * those with no owner.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using mivilio.CRM.Data.DAO;
using mivilio.CRM.Data.Utilities;
using mivilio.CRM.Security;

namespace mivilio.CRM.Mail.DAO
{
	/// <summary>
	/// Summary description for EmailTemplateDAO.
	/// </summary>
	internal class EmailTemplateDAO : IEmailTemplateDAO
	{
		/// <summary>
		/// Database wrapper for every command; set once by the constructor and never null
		/// afterwards.
		/// </summary>
		protected Database _database;
		/// <summary>
		/// Current user whose UniqueID fills ownerID and the audit columns.
		/// </summary>
		protected ICRMUser _user;

		/// <summary>
		/// Hides the default constructor
		/// </summary>
		protected EmailTemplateDAO()
		{}

		/// <summary>
		/// Initializes an instance of the EmailTemplateDAO class.
		/// </summary>
		/// <param name="database">database connection</param>
		/// <param name="user">user information</param>
		internal EmailTemplateDAO( Database database, ICRMUser user )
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
		/// Doubles single quotes for a '...' literal, so it's becomes it''s; null stays null.
		/// </summary>
		private static string EscapeSql( string value )
		{
			return value == null ? null : value.Replace( "'", "''" );
		}

		/// <summary>
		/// Brackets a table name and doubles any closing bracket, so a]b becomes [a]]b].
		/// </summary>
		private static string QuoteIdentifier( string name )
		{
			return "[" + name.Replace( "]", "]]" ) + "]";
		}

		#region IEmailTemplateDAO Members

		/// <summary>
		/// The generated GUID goes into templateID, the table's key, and only the first row of the
		/// first table is stamped before the insert.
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

				row[ "templateID" ] = objectID; 
				row[ "ownerID" ] = userID; 
				row[ "createDate" ] = DateTime.Now;
				row[ "createdByID" ] = userID; 
				row[ "updateDate" ] = DateTime.Now;
				row[ "updatedByID" ] = userID; 

				//Get insert command
				insertCommand = CommandBuilder.GetInsertCommand( table );

				//1.3 - Update
				_database.UpdateDataSet( data, table.TableName, insertCommand, null, null, UpdateBehavior.Standard );
			}
			catch( Exception e )
			{
				//throw the exception
				throw e;
			}
			// Re-reads the template by its new GUID; GetData throws unless exactly one row
			// matches.
			return this.GetData( objectID );
		}

		/// <summary>
		/// The caller's row must carry the updateDate it last read; a mismatch with the stored
		/// stamp throws InvalidUpdateDateFoundException with the stored value, and otherwise the
		/// new stamp is saved and returned.
		/// </summary>
		public DateTime Update( DataSet data )
		{
			//get the user ID
			string userID = _user.UniqueID;

			//get the table
			DataTable table = data.Tables[ 0 ];
			DataRow row = table.Rows[ 0 ];
			row[ "updatedByID" ] = userID;

			string objectID = (string)row[ "templateID" ];

			DateTime updateDate = (DateTime)row[ "updateDate" ];

			// The lock hints keep the template row locked from this check until the commit.
			string sql = "select {0} from {1} with (updlock, rowlock, repeatableread) where {2} = '{3}'";

			sql = String.Format( sql, "updateDate", QuoteIdentifier( table.TableName ), "templateID", EscapeSql( objectID ) );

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
						// The stored stamp is compared with the caller's through
						// Utils.RoughlyEquals; when it reports a difference, nothing is written.
						DateTime dbUpdateDateValue = (DateTime)dbUpdateDate.Rows[ 0 ][ 0 ];
						//Verify the transfered Data Source update date with the data base
						if( !mivilio.CRM.Data.DAO.Utils.RoughlyEquals( dbUpdateDateValue, updateDate ) )
						{
							mivilio.CRM.Data.DAO.Exceptions.InvalidUpdateDateFoundException invalidUpdateDateException =
								new mivilio.CRM.Data.DAO.Exceptions.InvalidUpdateDateFoundException( "update date column has a mismatching value" );
							invalidUpdateDateException.UpdateDate = dbUpdateDateValue;
							throw invalidUpdateDateException;
						}
					}
				}

				// The new stamp is set on the row before the update command is built, so it is
				// saved and can be returned for the next Update.
				DateTime updateDateValue = DateTime.Now;
				row[ "updateDate" ] = updateDateValue;

				DBCommandWrapper updateCommand = CommandBuilder.GetUpdateCommand( table, new string[] { "templateID", "createDate", "createdByID" }, "templateID" );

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
				if( connection != null && connection.State == ConnectionState.Open )
					connection.Close();
			}
		}

		/// <summary>
		/// Deletes only the MailTemplates row with this templateID; no bo2bo links are touched, and
		/// on failure the transaction is rolled back.
		/// </summary>
		public void Remove( string id )
		{
			string sql = string.Empty;
			IDbConnection connection = null;
			IDbTransaction transaction = null;
			try
			{
				//open the connection
				connection = _database.OpenConnection();
				//Start the transaction
				transaction = connection.BeginTransaction();
				sql = "DELETE FROM MailTemplates WHERE templateID = '" + EscapeSql( id ) + "'";
				_database.ExecuteNonQuery( transaction, CommandType.Text, sql );
				//commit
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
		/// The id is matched as text against templateID, with no numeric fallback; zero or multiple
		/// rows throw.
		/// </summary>
		public DataSet GetData( string id )
		{
			string sqlQuery = @"SELECT * FROM MailTemplates WHERE templateID = '" + EscapeSql( id ) + "'";
			try
			{
				DBCommandWrapper dbCmd = _database.GetDBStringCommandWrapper( sqlQuery );
				DataSet ds = new DataSet();
				_database.LoadDataSet( dbCmd, ds, "MailTemplates" );
				if( ds.Tables[ "MailTemplates" ].Rows.Count != 1 )
					throw new Exception( "Invalid MailTemplate ID!" );
				return ds;
			}
			catch( Exception ex )
			{
				throw ex;
			}
		}

		/// <summary>
		/// Returns the id, name and description of templates owned by the given user plus any
		/// template whose ownerID is null or empty, so shared templates appear for every user.
		/// </summary>
		public DataSet GetEmailTemplates( string userID )
		{
			//build the query
			string sqlQuery = "SELECT templateID, templateName, templateDescription " +
				string.Format( "FROM MailTemplates WHERE ( ownerID = '{0}' OR " +
				" ( ownerID IS NULL ) OR ownerID = '' )", EscapeSql( userID ) );

			try
			{
				//run the query
				DBCommandWrapper dbCmd = _database.GetDBStringCommandWrapper( sqlQuery );
				//create a dataset and return it
				DataSet ds = new DataSet();
				_database.LoadDataSet( dbCmd, ds, "EmailTemplates" );
				return ds;
			}
			catch( Exception ex )
			{
				throw ex;
			}
		}
		#endregion

		#region IFindOperations Members

		public DataSet Find()
		{
			return null;
		}

		public DataSet Find( string findXml )
		{
			return null;
		}

		#endregion
	}
}
