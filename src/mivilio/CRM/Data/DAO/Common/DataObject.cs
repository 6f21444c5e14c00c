using System;
using System.Data;
using System.Collections.Specialized;

using mivilio.CRM.Data.View;
using mivilio.CRM.Data.DAO.Exceptions;
using mivilio.CRM.Security;

namespace mivilio.CRM.Data.DAO.Common
{
	/// <summary>
	/// Exposes basic methods to insert, update or delete dataset records into database.
	/// </summary>
	internal sealed class DataObject
	{
		/// <summary>
		/// Insert new record into table.
		/// </summary>
		/// <param name="tableName">Target table name</param>
		/// <param name="columns">Target column names</param>
		/// <param name="values">Column values</param>
		public static void Insert( string tableName, string[] columns, object[] values )
		{
			// An empty string is rejected the same way as null, with ArgumentNullException.
			if( tableName == null || tableName == string.Empty )
				throw new ArgumentNullException( "tableName" );
			if( columns == null || columns.Length == 0 )
				throw new ArgumentNullException( "columns" );
			if( values == null || values.Length == 0 )
				throw new ArgumentNullException( "values" );

			NonQuery q = new NonQuery();

			q.Insert = tableName;
			// Null or empty entries in columns skip their value at the same index. This keeps
			// columns and values index-aligned, which lets the DataTable overloads drop ignored
			// columns. values must be at least as long as columns.
			for( int i = 0; i < columns.Length; i++ )
				if( columns[i] != null && columns[i] != string.Empty )
					q.Values.Add( columns[i], values[i] );

			DAOManager.GetInstance().Database.ExecuteNonQuery( q );
		}

		/// <summary>
		/// Insert a collection of records into table.
		/// </summary>
		/// <param name="dt">Source data table</param>
		/// <param name="tableName">Target table name</param>
		/// <param name="ignoreColumns">These columns are not written in database.</param>
		public static void Insert( DataTable dt, String tableName, params string[] ignoreColumns )
		{
			// Inserts every row of dt into tableName in one transaction, writing all columns
			// except ignoreColumns.
			if( dt == null )
				throw new ArgumentNullException( "dt" );

			// StringDictionary keys are case-insensitive. Add throws ArgumentException if a name
			// repeats in ignoreColumns.
			StringDictionary ignore = new StringDictionary();

			if( ignoreColumns != null )
				for( int i = 0; i < ignoreColumns.Length; i++ )
					ignore.Add( ignoreColumns[i], ignoreColumns[i] );

			// Ignored columns stay null at their index, so each dr.ItemArray can be passed through
			// whole.
			String[] columns = new string[dt.Columns.Count];
			for( int i = 0; i < dt.Columns.Count; i++ )
				if( !ignore.ContainsKey(dt.Columns[i].ColumnName) )
					columns[i] = dt.Columns[i].ColumnName;

			try
			{
				TransactionManager.BeginThreadTransaction();

				foreach( DataRow dr in dt.Rows )
					Insert( tableName, columns, dr.ItemArray );

				TransactionManager.CommitThreadTransaction();
			}
			catch( DAOException )
			{
				TransactionManager.RollbackThreadTransaction();
				throw;
			}
			catch( Exception ex )
			{
				TransactionManager.RollbackThreadTransaction();
				throw new DAOException(ex);
			}
		}

		/// <summary>
		/// Links each row's boGUID/boType, as master, to one slave object. Every row must have
		/// boGUID and boType columns.
		/// </summary>
		public static void InsertRelatedTo( DataTable dt, string slaveID, string slaveType )
		{
			if( dt == null )
				throw new ArgumentNullException( "dt" );

			try
			{
				TransactionManager.BeginThreadTransaction();

				foreach( DataRow dr in dt.Rows )
				{
					NonQuery q = new NonQuery();
					q.Insert = "bo2bo";
					q.Values.Add( "masterBOGUID", dr["boGUID"].ToString() );
					q.Values.Add( "masterBOType", dr["boType"].ToString() );
					q.Values.Add( "slaveBOGUID", slaveID );
					q.Values.Add( "slaveBOType", slaveType );

					DAOManager.GetInstance().Database.ExecuteNonQuery( q );
				}

				TransactionManager.CommitThreadTransaction();
			}
			catch( DAOException )
			{
				TransactionManager.RollbackThreadTransaction();
				throw;
			}
			catch( Exception ex )
			{
				TransactionManager.RollbackThreadTransaction();
				throw new DAOException(ex);
			}
		}

		/// <summary>
		/// Update columns in a table. Only record identified by primary key will be updated
		/// </summary>
		/// <param name="tableName">Target table name</param>
		/// <param name="columns">Column names to be updated</param>
		/// <param name="values">Column values</param>
		/// <param name="keyColumn">Primary key column name</param>
		/// <param name="keyValue">Primary key column value</param>
		public static void Update( string tableName, string[] columns, object[] values, string keyColumn, object keyValue)
		{
			// Wraps the single key in arrays for the multi-key overload.
			Update( tableName, columns, values, new string[] {keyColumn}, new object[] {keyValue} );
		}

		/// <summary>
		/// Update columns in a table. Only record identified by primary key will be updated
		/// </summary>
		/// <param name="tableName">Target table name</param>
		/// <param name="columns">Column names to be updated</param>
		/// <param name="values">Column values</param>
		/// <param name="keyColumns">Primary key column names</param>
		/// <param name="keyValues">Primary key column values</param>
		public static void Update( string tableName, string[] columns, object[] values, string[] keyColumns, object[] keyValues )
		{
			if( tableName == null || tableName == string.Empty )
				throw new ArgumentNullException( "tableName" );
			if( columns == null || columns.Length == 0 )
				throw new ArgumentNullException( "columns" );
			if( values == null || values.Length == 0 )
				throw new ArgumentNullException( "values" );

			NonQuery q = new NonQuery();

			q.Update = tableName;
			// Same skipping rule as Insert: null or empty column names drop their value.
			for( int i = 0; i < columns.Length; i++ )
				if( columns[i] != null && columns[i] != string.Empty )
					q.Values.Add( columns[i], values[i] );

			// With keyColumns null, no filter is added and every row of the table is updated.
			// keyValues must be at least as long as keyColumns.
			if( keyColumns != null )
				for( int i = 0; i < keyColumns.Length; i++ )
					q.Where.Add( new Filter( keyColumns[i], Operator.Equal, keyValues[i] ) );
			
			DAOManager.GetInstance().Database.ExecuteNonQuery( q );
		}

		/// <summary>
		/// Insert a collection of records into table.
		/// </summary>
		/// <param name="dt">Source data table</param>
		/// <param name="tableName">Target table name</param>
		/// <param name="ignoreColumns">These columns are not written in database.</param>
		/// <param name="keyColumns">Update rows with this key columns values.</param>
		public static void Update( DataTable dt, string tableName, string[] ignoreColumns, string[] keyColumns )
		{
			if( dt == null )
				throw new ArgumentNullException( "dt" );

			StringDictionary ignore = new StringDictionary();

			if( ignoreColumns != null )
				for( int i = 0; i < ignoreColumns.Length; i++ )
					ignore.Add( ignoreColumns[i], ignoreColumns[i] );

			object[] keyValues = null;
			// Key columns are added to the ignore set, so they appear only in the WHERE clause and
			// are never rewritten. The ContainsKey check avoids a duplicate-key exception when a
			// key is also listed in ignoreColumns.
			if( keyColumns != null )
			{
				keyValues = new object[keyColumns.Length];
				for( int i = 0; i < keyColumns.Length; i++ )
					if( !ignore.ContainsKey( keyColumns[i] ) )
						ignore.Add( keyColumns[i], keyColumns[i] );
			}

			String[] columns = new string[dt.Columns.Count];
			for( int i = 0; i < dt.Columns.Count; i++ )
				if( !ignore.ContainsKey(dt.Columns[i].ColumnName) )
					columns[i] = dt.Columns[i].ColumnName;

			try
			{
				TransactionManager.BeginThreadTransaction();

				foreach( DataRow dr in dt.Rows )
				{
					// keyValues is one array reused across rows, refilled from the current row
					// before each call.
					if( keyColumns != null )
						for( int j = 0; j < keyColumns.Length; j++ )
							keyValues[j] = dr[keyColumns[j]];

					Update( tableName, columns, dr.ItemArray, keyColumns, keyValues );
				}

				TransactionManager.CommitThreadTransaction();
			}
			catch( DAOException )
			{
				TransactionManager.RollbackThreadTransaction();
				throw;
			}
			catch( Exception ex )
			{
				TransactionManager.RollbackThreadTransaction();
				throw new DAOException(ex);
			}
		}

		/// <summary>
		/// Delete row from a table. Only record identified by primary key will be deleted
		/// </summary>
		/// <param name="tableName">Target table name</param>
		/// <param name="keyColumn">Primary key column name</param>
		/// <param name="keyValue">Primary key column value</param>
		public static void Delete( string tableName, string keyColumn, object keyValue )
		{
			Delete( tableName, new string[]{keyColumn}, new object[]{keyValue} );
		}

		/// <summary>
		/// Delete row from a table. Only record identified by primary key will be deleted
		/// </summary>
		/// <param name="tableName">Target table name</param>
		/// <param name="keyColumns">Primary key column names</param>
		/// <param name="keyValues">Primary key column values</param>
		public static void Delete( string tableName, string[] keyColumns, object[] keyValues )
		{
			// Without keyColumns the statement has no filter and removes every row.
			if( tableName == null || tableName == string.Empty )
				throw new ArgumentNullException( "tableName" );

			NonQuery q = new NonQuery();

			q.Delete = tableName;

			if( keyColumns != null )
				for( int i = 0; i < keyColumns.Length; i++ )
					q.Where.Add( new Filter( keyColumns[i], Operator.Equal, keyValues[i] ) );
			
			DAOManager.GetInstance().Database.ExecuteNonQuery( q );
		}

		/// <summary>
		/// Removes the slaves of masterID that are linked to no other object. The subquery keeps
		/// slave GUIDs with exactly one bo2bo row. For example, a note linked to both an account
		/// and a contact has a count of 2 and is kept. The bo2bo rows themselves are not deleted
		/// here.
		/// </summary>
		public static void DeleteSlaveObjects( ICRMUser user, string masterID )
		{
			Query qMasterQuery = new Query();
			qMasterQuery.Select.Add( new SelectColumn( "bo2bo", "slaveBOGUID" ) );
			qMasterQuery.GroupBy.Add( new GroupByColumn( "slaveBOGUID" ) );
			qMasterQuery.Having.Add( new Filter(AggregateFunc.Count, "slaveBOGUID", Operator.Equal, 1) );

			Query q = new Query();
			q.Select.Add( new SelectColumn( "bo2bo", "slaveBOGUID") );
			q.Select.Add( new SelectColumn( "bo2bo", "slaveBOType") );
			q.Where.Add( new Filter("slaveBOGUID", Operator.In, qMasterQuery) );
			q.Where.Add( new Filter("masterBOGUID", Operator.Equal, masterID) );

			try
			{
				TransactionManager.BeginThreadTransaction();

				DataSet data = DAOManager.GetInstance().Database.ExecuteQuery( q, "RelatedGUIDs" );

				if( data.Tables.Count > 0 )
				{
					for( int i = 0; i < data.Tables[0].Rows.Count; i++ )
					{
						DataRow dr = data.Tables[0].Rows[i];

						// Slave types other than these four are skipped.
						switch( dr["slaveBOType"].ToString() )
						{
							case "mivilio.CRM.Data.Task":
								TaskDAO.Remove( user, dr["slaveBOGUID"].ToString() );
								break;
							case "mivilio.CRM.Data.Event":
								EventDAO.Remove( user, dr["slaveBOGUID"].ToString() );
								break;
							case "mivilio.CRM.Data.Note":
								NoteDAO.Remove( user, dr["slaveBOGUID"].ToString() );
								break;
							case "mivilio.CRM.Data.Document":
								DocumentDAO.Remove( user, dr["slaveBOGUID"].ToString() );
								break;
						}
					}
				}

				TransactionManager.CommitThreadTransaction();
			}
			catch( DAOException )
			{
				TransactionManager.RollbackThreadTransaction();
				throw;
			}
			catch( Exception ex )
			{
				TransactionManager.RollbackThreadTransaction();
				throw new DAOException(ex);
			}
		}

		/// <summary>
		/// Or joins the two filters, so links where objectID is either master or slave are all
		/// removed.
		/// </summary>
		public static void DeleteRelations( string objectID )
		{
			NonQuery q = new NonQuery();

			q.Delete = "bo2bo";

			q.Where.Operator = Operator.Or;
			q.Where.Add( new Filter("masterBOGUID", Operator.Equal, objectID) );
			q.Where.Add( new Filter("slaveBOGUID", Operator.Equal, objectID) );

			DAOManager.GetInstance().Database.ExecuteNonQuery( q );
		}
	}
}
