/*
 * Persists surveys in the Surveys table through the shared Database helper and lists the question
 * IDs of a survey. Create stamps a new GUID uniqueID and makes the current user owner, creator and
 * updater. It then inserts the row and rereads it through GetData. Update applies optimistic
 * concurrency: within a serializable transaction it locks the stored row, compares its updateDate
 * with the caller's copy, and only then writes the row with a fresh updateDate that it also
 * returns. GetData accepts a GUID uniqueID or a numeric surveyID, whereas Remove accepts only a
 * GUID.
 */
namespace mivilio.CRM.Data.DAO
{
	using System;
	using System.Data;
	using System.Data.SqlClient;

	using mivilio.CRM.Data.View;
	using mivilio.CRM.Security;
	using mivilio.CRM.Data.DAO.Exceptions;
	using mivilio.CRM.Data.Utilities;		
	using mivilio.CRM.Framework.Utilities;

	internal class SurveyDAO : ISurveyDAO
	{
		/// <summary>
		/// The connection source for every query that the members run.
		/// </summary>
		protected Database _database;
		/// <summary>
		/// Its UniqueID becomes ownerID, createdByID and updatedByID.
		/// </summary>
		protected ICRMUser _user;

		/// <summary>
		/// Leaves both fields null, so members that reach them throw NullReferenceException unless
		/// a derived class assigns them.
		/// </summary>
		protected SurveyDAO()
		{}

		/// <summary>
		/// Either argument being null throws NoNullAllowedException.
		/// </summary>
		internal SurveyDAO( Database database, ICRMUser user )
		{
			if ( database == null ) throw new NoNullAllowedException( );
			_database = database;
			if ( user == null ) throw new NoNullAllowedException( );
			_user = user;
		}

		public DataSet GetQuestions( string id )
		{
			try 
			{
				// Quotes in id are doubled. A null id becomes an empty string, so it matches only
				// rows whose surveyID is ''.
				string sql = "SELECT uniqueID FROM SurveyQuestions WHERE surveyID = '" + ( id == null ? null : id.Replace( "'", "''" ) ) + "'";

				DBCommandWrapper dbCommandWrapper = _database.GetDBStringCommandWrapper( sql );

				DataSet data = new DataSet();
				// The result holds only uniqueIDs, in a table named SurveyQuestionsGUIDs.
				_database.LoadDataSet( dbCommandWrapper, data, "SurveyQuestionsGUIDs" );
				return data;
			} 
			catch( Exception ex )
			{
				throw ex;
			}
		}

		public DataSet GetResponses( string id )
		{
			try 
			{
				return null;
			} 
			catch( Exception ex )
			{
				throw ex;
			}
		}

		/// <summary>
		/// Only the first row of data.Tables[0] is stamped, and that row must exist. Besides the
		/// audit columns, ownerID is set to the creating user.
		/// </summary>
		public DataSet Create( DataSet data )
		{
			string uniqueID = Guid.NewGuid( ).ToString( );
			try 
			{
				string userID = _user.UniqueID;
				DataTable table = data.Tables[0];	

				DataRow entryRow	= table.Rows[0];
				entryRow["uniqueID"]      = uniqueID;
				entryRow["ownerID"]       = userID;
				entryRow["createDate"]    = DateTime.Now;
				entryRow["createdByID"]   = userID;
				entryRow["updateDate"]    = DateTime.Now;
				entryRow["updatedByID"]   = userID;

				DBCommandWrapper insertCommand = CommandBuilder.GetInsertCommand( table, "surveyID" );

				_database.UpdateDataSet( data, table.TableName, insertCommand, null, null, UpdateBehavior.Standard );
			} 
			catch ( Exception e )
			{
				throw e;
			}
			// Rereading by the new uniqueID returns the row as stored, not the DataSet that was
			// passed in.
			return GetData( uniqueID );
		}

		/// <summary>
		/// Brackets each dot-separated part and doubles closing brackets, so "Sales.Surveys"
		/// becomes "[Sales].[Surveys]" before it is spliced into the lock query.
		/// </summary>
		private static string QuoteName( string name )
		{
			string[] parts = name.Split( '.' );
			for ( int i = 0; i < parts.Length; i++ )
				parts[i] = "[" + parts[i].Replace( "]", "]]" ) + "]";
			return string.Join( ".", parts );
		}

		/// <summary>
		/// The first row must carry its uniqueID and the updateDate loaded earlier. A stale
		/// updateDate throws InvalidUpdateDateFoundException with UpdateDate set to the stored
		/// value.
		/// </summary>
		public DateTime Update ( DataSet data )
		{
			string userID = _user.UniqueID;

			DataTable table = data.Tables[0];	

			DataRow entryRow = table.Rows[0];
			entryRow["updatedByID"] = userID;

			string uniqueID = (string) entryRow["uniqueID"];
			DateTime lastUpdateDate=(DateTime)entryRow["updateDate"];
			// Under SQL Server, updlock with rowlock inside a serializable transaction keeps the
			// row locked from this read until commit, so the comparison below stays valid until
			// the write.
			string sql = "select {0} from {1} with (updlock, rowlock, repeatableread) where {2} = '{3}'";     
			sql = string.Format(sql, "updateDate", QuoteName(table.TableName), "uniqueID", uniqueID.Replace("'", "''"));
			IDbConnection cnn = null;
			IDbTransaction trans = null;
			try
			{	
				cnn = _database.OpenConnection();	
				trans = cnn.BeginTransaction(IsolationLevel.Serializable);
				using(DataSet isolatedDataSet = _database.ExecuteDataSet(trans, CommandType.Text, sql))
				{
					if (isolatedDataSet.Tables.Count != 1)
						throw new Exception(string.Format("Unexpected exception. DataSet contains {0} tables and 1 expected.", isolatedDataSet.Tables.Count));
					using(DataTable upDateTable = isolatedDataSet.Tables[0])
					{	
						if (upDateTable.Rows.Count != 1)
						{
							// Both a missing row and a duplicated uniqueID end here.
							throw new Exception(string.Format("Unexpected exception. The object {0} to be updated doesn't exist or is persisted multiple times {1}.", uniqueID, upDateTable.Rows.Count));
						}
						DateTime currentUpdateDate = (DateTime) upDateTable.Rows[0][0];
						// The match is decided by Utils.RoughlyEquals, not exact equality.
						if (!Utils.RoughlyEquals(currentUpdateDate,lastUpdateDate))
						{
							InvalidUpdateDateFoundException ex  = new InvalidUpdateDateFoundException("update date column has a mismatching value");
							ex.UpdateDate = currentUpdateDate;
							throw ex;
						}
					}
				}
				// The fresh stamp is written into the caller's row, so it is both saved and handed
				// back.
				DateTime now = DateTime.Now;
				entryRow["updateDate"] = now;
			
				DBCommandWrapper updateCommand = CommandBuilder.GetUpdateCommand(table, new string[] { "uniqueID", "surveyID" }, "uniqueID");			
			
				// This uses the transaction of the locked read, so the write and the check commit
				// as one unit.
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
		/// Rejects any id that is not a GUID with "Invalid Survey ID!" before opening a connection.
		/// The string that was checked is the one spliced into the delete.
		/// </summary>
		public void Remove( string id )
		{
			Guid guid;
			try
			{
				guid = new Guid(id);
			}
			catch( FormatException )
			{
				throw new Exception( "Invalid Survey ID!" );
			}
			string sql = string.Empty;
			IDbConnection cnn = null;
			IDbTransaction trans = null;
			try 
			{
				cnn = _database.OpenConnection();
				trans = cnn.BeginTransaction();

				sql = "DELETE FROM Surveys WHERE uniqueID = '" + id + "'";			
				_database.ExecuteNonQuery(trans, CommandType.Text, sql);
			
				trans.Commit();
			} 
			catch( Exception e) 
			{
				// Rolls back if the delete or the commit fails, then rethrows.
				if (trans!=null) trans.Rollback();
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
		/// A GUID id selects by its normalized uniqueID, and any other string is parsed as a number
		/// for surveyID, so "15" gives surveyID = 15. Non-numeric text throws FormatException from
		/// Convert.ToInt64.
		/// </summary>
		public DataSet GetData( string id )
		{
			string sql = string.Empty;
			try
			{
				Guid guid = new Guid( id );
				sql = "SELECT * FROM Surveys WHERE uniqueID = '" + guid.ToString() + "'";
			}
			catch(FormatException)
			{
				sql = "SELECT * FROM Surveys WHERE surveyID = " + Convert.ToInt64( id );
			}

			try 
			{
				DBCommandWrapper dbCommandWrapper = _database.GetDBStringCommandWrapper( sql );

				DataSet data = new DataSet();
				_database.LoadDataSet( dbCommandWrapper, data, "Surveys" );			
				// Anything other than exactly one row is treated as an unknown id.
				if ( data.Tables["Surveys"].Rows.Count != 1 )
					throw new Exception( "Invalid Survey ID!" );

				return data;
			} 
			catch( Exception e )
			{
				throw e;
			}
		}

		public DataSet Find()
		{		
			try 
			{
				// Lists uniqueIDs only, newest update first.
				string sql = "SELECT uniqueID FROM Surveys ORDER BY updateDate DESC";

				DBCommandWrapper dbCommandWrapper = _database.GetDBStringCommandWrapper( sql );

				DataSet data = new DataSet();
				_database.LoadDataSet( dbCommandWrapper, data, "SurveysGUIDs" );
				return data;
			} 
			catch( Exception ex )
			{
				throw ex;
			}
		}

		public DataSet Find( string findXml )
		{
			try 
			{
				Query q = Query.LoadFromXml( findXml );
				// Appends Surveys.uniqueID to the XML query's select list before the command is
				// built.
				q.Select.Add( new SelectColumn( "Surveys", "uniqueID" ) );			
				DBCommandWrapper dbCommandWrapper = QueryBuilder.CreateCommand( _database, q );

				DataSet data = new DataSet();
				_database.LoadDataSet( dbCommandWrapper, data, "SurveysGUIDs" );
				return data;
			} 
			catch( Exception ex )
			{
				throw ex;
			}
		}

	}
}
