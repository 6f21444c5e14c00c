/*
 * Reads and writes campaign records in the alsaLixCampaigns table and returns them as DataSets.
 * Queries are built as SQL text, with single quotes doubled and table names bracketed. Create
 * inserts through UpdateBehavior.Standard without an explicit transaction, then reloads the row
 * through GetData. Update opens a transaction, locks the row and compares its updateDate with the
 * caller's copy, then writes and returns a new updateDate. Remove accepts only a GUID id and
 * deletes just the campaign row.
 */
using System;
using System.Data;

using mivilio.CRM.Common.EnumWrappers;
using mivilio.CRM.Data.DAO.Exceptions;
using mivilio.CRM.Data.Utilities;
using mivilio.CRM.Data.View;
using mivilio.CRM.Security;

namespace mivilio.CRM.Data.DAO
{
	internal class CampaignDAO : ICampaignDAO, IDataObject, IFindOperations, IActivityOperations, IAttachmentsSupport
	{
		protected Database _database;
		protected ICRMUser _user;

		/// <summary>
		/// A null database or user throws NoNullAllowedException; the fields are assigned only
		/// after both checks pass.
		/// </summary>
		internal CampaignDAO( Database database, ICRMUser user )
		{
			if ( null == database )
				throw new NoNullAllowedException();
			if ( null == user )
				throw new NoNullAllowedException();
			_database = database;
			_user = user;
		}

		/// <summary>
		/// Doubles single quotes for use inside '...' SQL literals; null stays null.
		/// </summary>
		private static string EscapeSql( string value )
		{
			return null == value ? null : value.Replace( "'", "''" );
		}

		private static string QuoteIdentifier( string name )
		{
			return "[" + ( null == name ? string.Empty : name.Replace( "]", "]]" ) ) + "]";
		}

		/// <summary>
		/// Stamps the first row of the first table with a new GUID, the current user as owner,
		/// creator and updater, and the current time. It then inserts the row and reloads it by
		/// that GUID.
		/// </summary>
		public DataSet Create( DataSet data )
		{
			// guid for new campaign
			string uniqueID = Guid.NewGuid().ToString();
						
			try
			{
				// user who is creating the new campaign
				string userID = _user.UniqueID;

				DataTable campaignTable = data.Tables[ 0 ];
				DataRow campaignRow = campaignTable.Rows[ 0 ];
				campaignRow[ "uniqueID" ] = uniqueID;
				campaignRow[ "ownerID" ] = userID;
				campaignRow[ "createDate" ] = DateTime.Now;
				campaignRow[ "createdByID" ] = userID;
				campaignRow[ "updateDate" ] = DateTime.Now;
				campaignRow[ "updatedByID" ] = userID;

				// campaignID is excluded from the insert column list; GetData reads the stored
				// value back.
				DBCommandWrapper insertCampaignCommand = CommandBuilder.GetInsertCommand( campaignTable, new string[] { "campaignID" } );
				// No explicit transaction is used here; UpdateBehavior.Standard is passed to the
				// database layer instead.
				_database.UpdateDataSet( data, campaignTable.TableName, insertCampaignCommand, null, null, UpdateBehavior.Standard );
			}
			catch ( Exception ex )
			{
				throw ex;
			}

			return GetData( uniqueID );
		}

		public DateTime Update( DataSet data )
		{
			DataTable campaignTable = data.Tables[ 0 ];

			DataRow campaignRow = campaignTable.Rows[ 0 ];
			string uniqueID = ( string ) campaignRow[ "uniqueID" ];
			string userID = _user.UniqueID;
			DateTime updateDate = ( DateTime ) campaignRow[ "updateDate" ];

			// throws exception if update date out of date
			// expires the lock at the end of the transaction
			string query = "SELECT updateDate FROM " + QuoteIdentifier( campaignTable.TableName ) + " WITH (updlock, rowlock, repeatableread) WHERE uniqueID = '" + EscapeSql( uniqueID ) + "'";
			IDbConnection containerDb = null;
			IDbTransaction transaction = null;
			try
			{
				containerDb = _database.OpenConnection();
				// Uses the default isolation level; the row locking comes from the query hints.
				transaction = containerDb.BeginTransaction();
				DataSet db = _database.ExecuteDataSet( transaction, CommandType.Text, query );
				if ( 1 != db.Tables.Count )
					throw new Exception( string.Format( "Unexpected exception. DataSet contains {0} tables and 1 expected.", db.Tables.Count ) );
				DataTable dbCampaignTable = db.Tables[ 0 ];
				// Zero or several matching rows abort with a plain Exception before any write.
				if ( 1 != dbCampaignTable.Rows.Count )
					throw new Exception( string.Format( "Unexpected exception. The object {0} to be updated doesn't exist or is persisted multiple times {1}.", uniqueID, dbCampaignTable.Rows.Count ) );
				DateTime dbUpdateDate = ( DateTime )dbCampaignTable.Rows[ 0 ][ "updateDate" ];
				// If the stored date differs from the one the caller loaded, the exception carries
				// the stored date so the caller can reload.
				if ( !Utils.RoughlyEquals( updateDate, dbUpdateDate ) )
				{
					throw new InvalidUpdateDateFoundException( "'updateDate' column has a mismatching value", dbUpdateDate );
				}
				
				DateTime newUpdateDateValue = DateTime.Now;

				// updatedByID is set only after the date check passes, so a rejected update leaves
				// the caller's row unchanged.
				campaignRow[ "updatedByID" ] = userID;
				campaignRow[ "updateDate" ] = newUpdateDateValue;
				// uniqueID and campaignID are excluded from the SET list, and uniqueID is the
				// WHERE key.
				DBCommandWrapper updateAccountCommand = CommandBuilder.GetUpdateCommand( campaignTable, new string[] { "uniqueID", "campaignID" }, "uniqueID" );
				_database.UpdateDataSet( data, campaignTable.TableName, null, updateAccountCommand, null, transaction );
				transaction.Commit();
				return newUpdateDateValue;
			}
			catch ( Exception ex )
			{
				throw ex;
			}
			finally
			{
				if ( null != containerDb && ConnectionState.Open == containerDb.State )
					containerDb.Close();
			}
		}

		/// <summary>
		/// Ids that are not GUIDs, including integer campaignIDs that GetData accepts, are rejected
		/// with "Invalid Campaign ID!" before any connection opens.
		/// </summary>
		public void Remove( string id )
		{
			Guid guidUniqueID;

			try
			{
				guidUniqueID = new Guid( id );
			}
			catch ( FormatException )
			{
				throw new Exception( "Invalid Campaign ID!" );
			}

			string query = string.Empty;
			IDbConnection containerDb = null;
			IDbTransaction transaction = null;
			try
			{
				containerDb = _database.OpenConnection();
				transaction = containerDb.BeginTransaction();

				// Only the campaign row is deleted, and the transaction rolls back if that fails.
				query = "DELETE FROM alsaLixCampaigns WHERE uniqueID = '" + EscapeSql( id ) + "'";
				_database.ExecuteNonQuery( transaction, CommandType.Text, query );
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
				if ( null != containerDb && ConnectionState.Open == containerDb.State )
					containerDb.Close();
			}
		}

		/// <summary>
		/// A GUID is matched on uniqueID, otherwise the integer is matched on campaignID, so "7"
		/// queries campaignID = 7. Exactly one row must come back, otherwise "Invalid Campaign ID!"
		/// is thrown.
		/// </summary>
		public DataSet GetData( string id )
		{
			string query = string.Empty;

			try
			{
				Guid guidUniqueID = new Guid( id );
				query = "SELECT * FROM alsaLixCampaigns WHERE uniqueID = '" + guidUniqueID.ToString() + "'";
			}
			catch ( FormatException )
			{
				query = "SELECT * FROM alsaLixCampaigns WHERE campaignID = " + int.Parse( id ).ToString();
			}

			try
			{
				DBCommandWrapper dbCommand = _database.GetDBStringCommandWrapper( query );
				DataSet campaign = new DataSet();
				_database.LoadDataSet( dbCommand, campaign, "alsaLixCampaigns" );
				if ( 1 != campaign.Tables[ "alsaLixCampaigns" ].Rows.Count )
					throw new Exception( "Invalid Campaign ID!" );
				return campaign;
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
				// Returns every campaign uniqueID in descending campaignID order, in a table named
				// CampaignsGUIDs.
				string query = QueryBuilder.Select().Column( "UniqueID" ).From( "alsaLixCampaigns" ).OrderBy( "campaignID DESC" ).QueryString;
				DBCommandWrapper dbCmd = _database.GetDBStringCommandWrapper( query );		
				DataSet campaignsDS = new DataSet();
				_database.LoadDataSet( dbCmd, campaignsDS, "CampaignsGUIDs" );			
				return campaignsDS;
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
				query.Select.Add( new SelectColumn( "alsaLixCampaigns", "uniqueID" ) );
				DBCommandWrapper dbCmd = QueryBuilder.CreateCommand( _database, query );		
				DataSet accountsDS = new DataSet();
				_database.LoadDataSet( dbCmd, accountsDS, "CampaignsGUIDs" );			
				return accountsDS;
			}
			catch ( Exception ex )
			{
				throw ex;
			}
		}

		#region IActivityOperations Members

		/// <summary>
		/// Activity and attachment lookups delegate to shared helpers with this DAO's database.
		/// </summary>
		public DataSet GetCompletedActivities( string id )
		{
			return ActivityOperations.GetCompletedActivities( id, this._database );
		}

		public DataSet GetOpenActivities( string id )
		{
			return ActivityOperations.GetOpenActivities( id, this._database );
		}

		public DataSet GetNotes( string id )
		{
			return ActivityOperations.GetNotes( id, this._database );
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
