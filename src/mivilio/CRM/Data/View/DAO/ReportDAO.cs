/*
 * Stores report definitions in MSCRMREPORTS and runs report queries described in XML. Create
 * stamps a new GUID and audit fields on the first row, inserts it and rereads it. Update locks the
 * stored row inside a serializable transaction, compares its updateDate with the caller's copy,
 * and writes only on a match. The Find overloads return uniqueID and name pairs, filtered by
 * owner, by isDataReport and optionally by boType. Reports with a NULL or empty owner are included
 * for every user. ExecuteReport builds a command from an XML query and returns whatever rows it
 * yields.
 */
using System;
using System.Data;
using mivilio.CRM.Security;
using mivilio.CRM.Data.Utilities;
using mivilio.CRM.Data.DAO;
using mivilio.CRM.Data.DAO.Exceptions;

namespace mivilio.CRM.Data.View.DAO
{	
	public class ReportDAO :  IReportDAO
	{
		#region Constructors
		/// <summary>
		/// Both fields start null and are set only by the internal constructor.
		/// </summary>
		protected	Database	_database	= null;
		protected	ICRMUser	_user		= null;

		/// <summary>
		/// Members that reach _database or _user throw NullReferenceException on an object built
		/// this way.
		/// </summary>
		protected ReportDAO()
		{
			_database = null;
			_user = null;
		}

		/// <summary>
		/// Both arguments are checked before either field is assigned, and a null throws
		/// ArgumentNullException naming the parameter.
		/// </summary>
		internal ReportDAO( Database database, ICRMUser user  )
		{
			if ( database == null )
				throw new ArgumentNullException( "database" );

			if ( user == null )
				throw new ArgumentNullException( "user" );

			_database = database;
			_user = user;
		}
		#endregion
		#region IDataObject members

		/// <summary>
		/// data.Tables[0] needs at least one row. Only that row receives the fresh GUID and the
		/// audit stamps, and the result is a fresh read by the new uniqueID.
		/// </summary>
		public DataSet Create( DataSet data )
		{
			string uniqueID = Guid.NewGuid( ).ToString( );
			try {

				string userID = _user.UniqueID;

				DataTable table = data.Tables[0];

				DataRow entryRow	= table.Rows[0];
				entryRow["uniqueID"]      = uniqueID;
				entryRow["createDate"]    = DateTime.Now;
				entryRow["createdByID"]   = userID;
				entryRow["updateDate"]    = DateTime.Now;
				entryRow["updatedByID"]   = userID;

				DBCommandWrapper insertCommand = CommandBuilder.GetInsertCommand( table, "reportID" );

				_database.UpdateDataSet( data, table.TableName, insertCommand, null, null, 
					UpdateBehavior.Standard );
			} 
			catch ( Exception e )
			{
				throw e;
			}
			return GetData( uniqueID );
		}

		/// <summary>
		/// Brackets each dot-separated part and doubles closing brackets, so "dbo.MSCRMREPORTS"
		/// becomes "[dbo].[MSCRMREPORTS]".
		/// </summary>
		private static string QuoteName( string name )
		{
			string[] parts = name.Split( '.' );
			for ( int i = 0; i < parts.Length; i++ )
				parts[i] = "[" + parts[i].Replace( "]", "]]" ) + "]";
			return string.Join( ".", parts );
		}

		/// <summary>
		/// The first row must hold the uniqueID and the updateDate read earlier. A stale date
		/// throws InvalidUpdateDateFoundException carrying the stored date, and a missing or
		/// duplicated row throws a plain Exception.
		/// </summary>
		public DateTime Update ( DataSet data )
		{
			string userID = _user.UniqueID;

			DataTable table = data.Tables[0];

			DataRow entryRow = table.Rows[0];
			entryRow["updatedByID"] = userID;

			string uniqueID = (string) entryRow["uniqueID"];
			DateTime lastUpdateDate=(DateTime)entryRow["updateDate"];
			// Under SQL Server, updlock held by the serializable transaction keeps the row locked
			// from this read to the commit, so no other writer can change it between check and
			// write.
			string sql = "select {0} from {1} with (updlock, rowlock, repeatableread) where {2} = '{3}'";			
			sql = string.Format( sql, "updateDate", QuoteName( table.TableName ), "uniqueID", uniqueID.Replace( "'", "''" ) );
			IDbConnection cnn = null;
			IDbTransaction trans = null;
			try
			{	
				cnn = _database.OpenConnection();	
				trans = cnn.BeginTransaction(IsolationLevel.Serializable);
				using(DataSet isolatedDataSet = _database.ExecuteDataSet( trans, CommandType.Text, sql))
				{
					if (isolatedDataSet.Tables.Count != 1)
						throw new Exception(string.Format("Unexpected exception. DataSet contains {0} tables and 1 expected.", isolatedDataSet.Tables.Count));
					using(DataTable upDateTable = isolatedDataSet.Tables[0])
					{	
						if (upDateTable.Rows.Count != 1)
						{
							throw new Exception(string.Format("Unexpected exception. The object {0} to be updated doesn't exist or is persisted multiple times {1}.", uniqueID, upDateTable.Rows.Count));
						}
						DateTime currentUpdateDate = (DateTime) upDateTable.Rows[0][0];
						// The comparison uses Utils.RoughlyEquals instead of exact equality.
						if (!Utils.RoughlyEquals(currentUpdateDate,lastUpdateDate))
						{							
							InvalidUpdateDateFoundException ex = new InvalidUpdateDateFoundException("update date column has a mismatching value");
							ex.UpdateDate = currentUpdateDate;
							throw ex;
						}
					}
				}

				// The new stamp is placed in the caller's row before the write, so the same value
				// is stored and returned.
				DateTime now = DateTime.Now;
				entryRow["updateDate"] = now;

				DBCommandWrapper updateCommand = CommandBuilder.GetUpdateCommand( table, new string[] { "uniqueID", "reportID" }, "uniqueID" );			

				// This runs on the transaction that holds the lock, so the check and the write
				// commit together.
				_database.UpdateDataSet( data, table.TableName, null, updateCommand, null, trans );
				
				trans.Commit();

				return now;
			} 
			catch ( Exception e )
			{
				throw e;
			} 
			finally
			{
				if(cnn != null && cnn.State == ConnectionState.Open)
				{
					cnn.Close();
				}				
			}
		}

		/// <summary>
		/// The delete runs without an explicit transaction, and the number of affected rows is not
		/// checked.
		/// </summary>
		public void Remove( string id )
		{		
			if ( id == null )
				throw new ArgumentNullException("id");

			try 
			{
				string sql;
				// A GUID id deletes by uniqueID. If parsing fails for any reason, the id is read
				// as a number and deletes by reportID, so "7" gives reportID = 7. A non-numeric
				// string then throws FormatException from Convert.ToInt64.
				try 
				{
					Guid guid = new Guid( id );
					// Formatting the parsed Guid means only its normalized hyphenated text reaches
					// the SQL.
					sql =  string.Format( "DELETE FROM MSCRMREPORTS WHERE uniqueID = '{0}'", guid );
				}
				catch
				{
					sql = string.Format( "DELETE FROM MSCRMREPORTS WHERE reportID = {0}", Convert.ToInt64( id ) );
				}
				_database.ExecuteNonQuery( CommandType.Text, sql );
			} 
			catch ( Exception e )
			{
				throw e;
			}
		}

		/// <summary>
		/// Looks up by uniqueID only, unlike Remove, which also accepts a numeric reportID.
		/// Anything other than exactly one row throws "Invalid Report ID!".
		/// </summary>
		public DataSet GetData( string id )
		{
			try 
			{
				DataSet data = new DataSet();
				DBCommandWrapper dbCommandWrapper = CommandBuilder.GetSelectCommand( "MSCRMREPORTS", "uniqueID", id );
				_database.LoadDataSet( dbCommandWrapper, data, "MSCRMREPORTS" );
				if ( data.Tables["MSCRMREPORTS"].Rows.Count != 1 )
					throw new Exception( "Invalid Report ID!" );

				return data;
			} 
			catch( Exception e )
			{
				throw e;
			}
		}
		#endregion
		#region IFindOperations members
		public DataSet Find()
		{
			try 
			{
				// Orders by boType only, so reports that share a boType come back in no defined
				// order.
				string sql = "SELECT uniqueID, name FROM MSCRMREPORTS ORDER BY boType";

				DBCommandWrapper dbCommandWrapper = _database.GetDBStringCommandWrapper( sql );

				DataSet data = new DataSet();
				_database.LoadDataSet( dbCommandWrapper, data, "ReportsGUIDs" );
				return data;
			} 
			catch( Exception ex )
			{
				throw ex;
			}
		}

		/// <summary>
		/// returns the user's reports without grouping by data type
		/// </summary>
		public DataSet Find( string userID, bool dataReports )
		{
			try 
			{
				// Convert.ToSByte maps true to 1 and false to 0, so isDataReport is compared with
				// '1' or '0'. A null userID formats as empty, which leaves only reports whose
				// ownerID is NULL or empty.
				string sql =                 
					string.Format(
					"SELECT uniqueID, name FROM MSCRMREPORTS WHERE ( ownerID = '{0}' OR "+
					" ( ownerID IS NULL ) OR ownerID = '' )  AND isDataReport = '{1}' ORDER BY name ASC", 
					userID == null ? null : userID.Replace( "'", "''" ), Convert.ToSByte( dataReports ) );

				DBCommandWrapper dbCommandWrapper = _database.GetDBStringCommandWrapper( sql );

				DataSet data = new DataSet();
				_database.LoadDataSet( dbCommandWrapper, data, "ReportsGUIDs" );
				return data;
			} 
			catch( Exception ex )
			{
				throw ex;
			}
		}


		/// <summary>
		/// returns the user's reports with type boType 
		/// </summary>
		public DataSet Find( string userID, string boType, bool dataReports )
		{
			try 
			{
				// Quotes are doubled once here, and both query branches reuse the result.
				string safeUserID = userID == null ? null : userID.Replace( "'", "''" );
				string sql = null;
				// A null or empty boType selects only reports with no boType, not reports of every
				// type. Otherwise boType must match exactly, so "Contact" gives boType =
				// 'Contact'.
				if( boType == null || boType == string.Empty)
					sql = string.Format( 
							"SELECT uniqueID, name FROM MSCRMREPORTS "+
							"WHERE ( ownerID = '{0}' OR "+
							" ( ownerID IS NULL ) OR ownerID = '' ) AND ( (boType IS NULL) OR (boType = '') ) "+
                            "AND isDataReport = '{1}' ORDER BY name ASC", safeUserID, Convert.ToSByte( dataReports ) );
				else
					sql = string.Format( "SELECT uniqueID, name FROM MSCRMREPORTS "+
						"WHERE ( ownerID = '{0}' OR "+
						" ( ownerID IS NULL ) OR ownerID = '' ) AND boType = '{1}' "+
						"AND isDataReport = '{2}' ORDER BY name ASC", safeUserID, boType.Replace( "'", "''" ), Convert.ToSByte( dataReports ) );
				DBCommandWrapper dbCommandWrapper = _database.GetDBStringCommandWrapper( sql );

				DataSet data = new DataSet();
				_database.LoadDataSet( dbCommandWrapper, data, "ReportsGUIDs" );
				return data;
			} 
			catch( Exception ex )
			{
				throw ex;
			}
		}

		public DataSet Find( string findXml )
		{
			return null;
		}
		#endregion
		#region IReportDAO members
		/// <summary>
		/// Legacy Support.
		/// Execute Report.
		/// </summary>
		public DataSet ExecuteReport( string report )
		{
			try 
			{
				// No column is added to the parsed query, so the XML alone decides what the result
				// contains. Rows land in a table named ReportResult.
				Query q = Query.LoadFromXml( report );
				DBCommandWrapper dbCommandWrapper = QueryBuilder.CreateCommand( _database, q );
				DataSet data = new DataSet ();

				_database.LoadDataSet(dbCommandWrapper, data, "ReportResult");
				return data;
			} 
			catch( Exception ex )
			{
				throw ex;
			}
		}
		#endregion
	}
}
