/*
 * Implements the metadata table primitives and flag queries as SQL text, run through QueryRunner
 * on a stored connection string. Table and column names arrive from BaseMetaDataDAO and go into
 * the SQL as given. Key values and names pass through EscapeValue and are then wrapped in single
 * quotes. Add and Update require exactly one table holding one row. The flag queries look for a
 * row whose name matches and whose flag column equals 1.
 */
using System;
using System.Data;


namespace mivilio.CRM.Data.DAO
{
	internal class MetaDataMSADAO : BaseMetaDataDAO
	{
		protected string _connectionStr;

		public MetaDataMSADAO()
		{
		}

		public MetaDataMSADAO( string connectionString )
		{
			_connectionStr = connectionString;
		}

		/// <summary>
		/// Doubles each single quote so the value fits inside a quoted SQL literal, e.g. O'Brien
		/// becomes O''Brien; non-string values go through ToString first and null stays null.
		/// </summary>
		private static string EscapeValue( object value )
		{
			return value == null ? null : value.ToString().Replace( "'", "''" );
		}

		protected override DataSet GetValues( string tableName, string orderByColumn )
		{
			string sqlStr = string.Format( "SELECT * FROM {0} ORDER BY {1}",
				tableName, orderByColumn );

			// The result table takes the database table's name, so callers read it as
			// ds.Tables[tableName].
			return QueryRunner.ExecuteBatch( _connectionStr, sqlStr, tableName ); 
		}

		protected override DataSet GetValue( string tableName, string idCol, string idValue )
		{
			// The id is always quoted, so even a numeric key column is compared against a text
			// literal such as '5'.
			string sqlStr = string.Format( "SELECT * FROM {0} WHERE {1} = '{2}'",
				tableName, idCol, EscapeValue( idValue ) );

			return QueryRunner.ExecuteBatch( _connectionStr, sqlStr, tableName );
		}

		protected override void AddValue( string tableName, string idCol, DataSet data )
		{
			// Empty strings count as missing, just like null, and both are reported with
			// ArgumentNullException.
			if( tableName == null || tableName == string.Empty )
				throw new ArgumentNullException( "tableName" );

			if( idCol == null || idCol == string.Empty )
				throw new ArgumentNullException( "idCol" );

			if( data == null )
				throw new ArgumentNullException( "data" );

			// Exactly one table with exactly one row is required; an empty or multi-row DataSet is
			// rejected before any SQL is built.
			if( data.Tables.Count != 1 )
				throw new ArgumentException( "Invalid number of tables", "data" );

			if( data.Tables[0].Rows.Count != 1 )
				throw new ArgumentException( "Invalid number of rows", "data" );

			// The key column goes to QueryBuilder wrapped in # marks, as "#ratingID#" for ratings.
			QueryRunner.ExecuteBatch( _connectionStr, 
				QueryBuilder.BuildInsertString( tableName, data.Tables[0].Rows[0], "#" + idCol + "#" ) );
		}

		protected override void UpdateValue( string tableName, string idCol, DataSet data )
		{
			if( tableName == null || tableName == string.Empty )
				throw new ArgumentNullException( "tableName" );

			if( idCol == null || idCol == string.Empty )
				throw new ArgumentNullException( "idCol" );

			if( data == null )
				throw new ArgumentNullException( "data" );

			if( data.Tables.Count != 1 )
				throw new ArgumentException( "Invalid number of tables", "data" );

			if( data.Tables[0].Rows.Count != 1 )
				throw new ArgumentException( "Invalid number of rows", "data" );

			System.Text.StringBuilder sb = new System.Text.StringBuilder( 
				QueryBuilder.BuildUpdateString( tableName, data.Tables[0].Rows[0], "#" + idCol + "#" ) );

			// The key value is read from the row itself; for a rating row with ratingID 5 this
			// appends WHERE ratingID = '5' to the update.
			sb.AppendFormat( " WHERE {0} = '{1}' ", idCol, EscapeValue( data.Tables[0].Rows[0][idCol] ) );
			
			QueryRunner.ExecuteBatch( _connectionStr, sb.ToString() );
			
		}

		protected override void RemoveValue( string tableName, string idCol, string idValue )
		{
			if( tableName == null || tableName == string.Empty )
				throw new ArgumentNullException( "tableName" );

			if( idCol == null || idCol == string.Empty )
				throw new ArgumentNullException( "idCol" );

			if( idValue == null )
				throw new ArgumentNullException( "idValue" );

			string sqlStr = string.Format( "DELETE FROM {0} WHERE {1} = '{2}'",
										 tableName, idCol, EscapeValue( idValue ) );
			
			QueryRunner.ExecuteBatch( _connectionStr, sqlStr );
		}

		/// <summary>
		/// Returns true when at least one row has the given status text with meansClosed = 1, and
		/// false when none does or no table comes back; the other flag queries below work the same
		/// way on their own table and flag.
		/// </summary>
		public override bool CaseStatusMeansClosed( string status )
		{
			string sqlStr = string.Format( "SELECT caseStatusID FROM metaCaseStatuses WHERE caseStatus = '{0}' AND meansClosed = 1", EscapeValue( status ) );
			DataSet ds = QueryRunner.ExecuteBatch( _connectionStr, sqlStr, "metaCaseStatuses" );
			if( ds != null && ds.Tables.Count > 0 &&
				ds.Tables[0].Rows.Count > 0 )
				return true;
			else
				return false;
		}

		public override bool OpportunityStageMeansClosed( string stage )
		{
			string sqlStr = string.Format( "SELECT opportunityStageID FROM metaOpportunityStages WHERE opportunityStageName = '{0}' AND meansClosed = 1", EscapeValue( stage ) );
			DataSet ds = QueryRunner.ExecuteBatch( _connectionStr, sqlStr, "metaOpportunityStages" );
			if( ds != null && ds.Tables.Count > 0 &&
				ds.Tables[0].Rows.Count > 0 )
				return true;
			else
				return false;
		}

		public override bool OpportunityStageMeansWon( string stage )
		{
			string sqlStr = string.Format( "SELECT opportunityStageID FROM metaOpportunityStages WHERE opportunityStageName = '{0}' AND meansWon = 1", EscapeValue( stage ) );
			DataSet ds = QueryRunner.ExecuteBatch( _connectionStr, sqlStr, "metaOpportunityStages" );
			if( ds != null && ds.Tables.Count > 0 &&
				ds.Tables[0].Rows.Count > 0 )
				return true;
			else
				return false;
		}

		public override bool TaskStatusMeansCompleted( string status )
		{
			string sqlStr = string.Format( "SELECT taskStatusID FROM metaTaskStatuses WHERE taskStatusName = '{0}' AND meansCompleted = 1", EscapeValue( status ) );
			DataSet ds = QueryRunner.ExecuteBatch( _connectionStr, sqlStr, "metaTaskStatuses" );
			if( ds != null && ds.Tables.Count > 0 &&
				ds.Tables[0].Rows.Count > 0 )
				return true;
			else
				return false;
		}

		public override bool TaskTypeIsEmail( string type )
		{
			string sqlStr = string.Format( "SELECT taskTypeID FROM metaTaskTypes WHERE taskTypeName = '{0}' AND isEmail = 1", EscapeValue( type ) );
			DataSet ds = QueryRunner.ExecuteBatch( _connectionStr, sqlStr, "metaTaskTypes" );
			if( ds != null && ds.Tables.Count > 0 &&
				ds.Tables[0].Rows.Count > 0 )
				return true;
			else
				return false;
		}

		/// <summary>
		/// Returns the first flagged row's name, or null when none is flagged; with several flagged
		/// rows the pick depends on the database's row order, since no ORDER BY is given.
		/// </summary>
		public override string GetTaskTypeEmailValue()
		{
			string sqlStr = "SELECT taskTypeName FROM metaTaskTypes WHERE isEmail = 1";
			DataSet ds = QueryRunner.ExecuteBatch( _connectionStr, sqlStr, "metaTaskTypes" );
			if( ds != null && ds.Tables.Count > 0 &&
				ds.Tables[0].Rows.Count > 0 )
				return ds.Tables[0].Rows[0][0].ToString();
			else
				return null;
		}

		public override string GetTaskStatusCompletedValue()
		{
			// The same approach applies to the completed task status.
			string sqlStr = "SELECT taskStatusName FROM metaTaskStatuses WHERE meansCompleted = 1";
			DataSet ds = QueryRunner.ExecuteBatch( _connectionStr, sqlStr, "metaTaskStatuses" );
			if( ds != null && ds.Tables.Count > 0 &&
				ds.Tables[0].Rows.Count > 0 )
				return ds.Tables[0].Rows[0][0].ToString();
			else
				return null;
		}
	}
}
