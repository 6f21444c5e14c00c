/*
 * Builds SQL text for select, insert, update and delete commands, and wraps each one in a
 * DBCommandWrapper obtained from the shared Database returned by DB. Column names are put in
 * square brackets. Values travel as parameters whose placeholder is DB.ParameterToken followed by
 * the column name, except in the overloads taking a long key, which write the key straight into
 * the SQL text. Most short overloads fill in defaults and forward to a fuller overload of the same
 * verb. The DataTable-based builders pick columns by binary search in sorted name lists and map
 * column types through CLRType2DBType.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;

using System.Collections;

namespace mivilio.CRM.Data.Utilities
{
	/// <summary>
	/// Class for automatically building database commands.
	/// </summary>
	public class CommandBuilder
	{
		#region private vars
		/// <summary>
		/// Cached Database shared by every builder; it stays null until the DB property is first
		/// read.
		/// </summary>
		private static Database m_DB = null;
		#endregion

		#region Public Methods
		
		/// <summary>
		/// Selects every column by passing "*" as the only column.
		/// </summary>
		public static DBCommandWrapper GetSelectCommand(string TableName)
		{
			return GetSelectCommand(TableName, new string[]{"*"});
		}
		public static DBCommandWrapper GetSelectCommand(string TableName, string[] Columns)
		{
			// Empty key arrays leave whereSQL empty in the general overload, so the command
			// selects every row with no where clause.
			return GetSelectCommand(TableName, Columns, new string[0], new DbType[0], new object[0]);
		}
		public static DBCommandWrapper GetSelectCommand(string TableName, string KeyName, long KeyValue)
		{
			return GetSelectCommand(TableName, new string[]{"*"} ,KeyName, KeyValue);
		}
		/// <summary>
		/// The long key is formatted into the SQL text itself, so the returned command carries no
		/// parameters.
		/// </summary>
		public static DBCommandWrapper GetSelectCommand(string TableName, string[] Columns, string KeyName, long KeyValue)
		{
			if(TableName==null || TableName.Length==0)				throw new ArgumentNullException("TableName");
			if(Columns==null)										throw new ArgumentNullException("Columns");
			if(KeyName==null || KeyName.Length==0)					throw new ArgumentNullException("KeyName");
				
			StringBuilder			columnsSQL = new StringBuilder();
			for(int i=0; i<Columns.Length; i++)
			{
				// Adds a comma only between items, so no leading or trailing comma is written.
				if(columnsSQL.Length!=0)							columnsSQL.Append(',');
				
				// "*" is passed through without brackets while other names are trimmed and
				// bracketed; for example, {"*"} gives "*" and {" Name ","Id"} gives "[Name],[Id]".
				if(Columns[i].Trim().Equals("*"))											columnsSQL.AppendFormat(Columns[i]);
				else											columnsSQL.AppendFormat("[{0}]",Columns[i].Trim());
			}

			// For table Clients, key Id and value 42 this yields "select * from Clients where [Id]
			// = 42".
			string					select = "select {0} from {1} where [{2}] = {3}";
			string					sSQL = string.Format(select,
				columnsSQL.ToString(),
				TableName,
				KeyName.Trim(),
				KeyValue);

			return  DB.GetDBStringCommandWrapper(sSQL);
		}
		public static DBCommandWrapper GetSelectCommand(string TableName, string KeyName, string KeyValue)
		{
			return GetSelectCommand(TableName, new string[]{"*"} ,KeyName, KeyValue);
		}
		public static DBCommandWrapper GetSelectCommand(string TableName, string[] Columns, string KeyName, string KeyValue)
		{
			if(KeyName==null || KeyName.Length==0)					throw new ArgumentNullException("KeyName");
			// An empty key string is rejected here because the forwarded overload would otherwise
			// bind it as a string parameter.
			if(KeyValue==null || KeyValue.Length==0)				throw new ArgumentNullException("KeyValue");
				
			// Sends the single key through the parameterised overload, typed as DbType.String.
			return GetSelectCommand(TableName, Columns, new string[]{KeyName}, new DbType[]{DbType.String},  new object[]{KeyValue});
		}
		public static DBCommandWrapper GetSelectCommand(string TableName, string[] KeysName, DbType[] DBTypes, object[] values)
		{
			return GetSelectCommand(TableName, new string[]{"*"}, KeysName, DBTypes, values);
		}
		public static DBCommandWrapper GetSelectCommand(string TableName, string[] Columns, string[] KeysName, DbType[] DBTypes, object[] values)
		{
			if(TableName==null || TableName.Length==0)				throw new ArgumentNullException("TableName");
			if(Columns==null)										throw new ArgumentNullException("Columns");
			if(DBTypes==null)										throw new ArgumentNullException("DBTypes");
			if(values==null)										throw new ArgumentNullException("values");
			

			StringBuilder			columnsSQL = new StringBuilder();
			StringBuilder			whereSQL = new StringBuilder();
			
			for(int i=0; i<Columns.Length; i++)
			{
				if(columnsSQL.Length!=0)							columnsSQL.Append(',');
				
				if(Columns[i].Trim().Equals("*"))											columnsSQL.AppendFormat(Columns[i]);
				else											columnsSQL.AppendFormat("[{0}]",Columns[i].Trim());
			}

			// KeysName, DBTypes and values are matched by index, so DBTypes and values need at
			// least KeysName.Length entries or the loop at the parameter step fails with an index
			// error.
			for(int i=0; i<KeysName.Length; i++)
			{
				if(whereSQL.Length!=0)								whereSQL.Append(" AND ");
				// The placeholder reuses the trimmed key name; if ParameterToken were "@", keys
				// {"Id","Code"} would give "[Id] = @Id AND [Code] = @Code".
				whereSQL.AppendFormat("[{0}] = {1}{0}",KeysName[i].Trim(),DB.ParameterToken);
			}


			string					sSQL;
			// With no keys the where clause is dropped entirely, so the command reads the whole
			// table.
			if (whereSQL.Length==0)									sSQL = string.Format("select {0} from {1}",columnsSQL.ToString(),TableName);
			else													sSQL = string.Format("select {0} from {1} where {2}",columnsSQL.ToString(),TableName,whereSQL.ToString());
			
			
			DBCommandWrapper	cmd  =  DB.GetDBStringCommandWrapper(sSQL);

			// Parameter names equal the trimmed key names, matching the placeholders written into
			// whereSQL.
			for(int i=0; i<KeysName.Length; i++)					cmd.AddInParameter(KeysName[i].Trim(),DBTypes[i],values[i]);

			return cmd;
		}

		/// <summary>
		/// Produces one batch holding an INSERT per row, each with its own parameter set, whose
		/// values are read from the rows when this method runs.
		/// </summary>
		public static DBCommandWrapper GetDataTableInsertCommand(DataTable table, string[] AutoColumns)
		{
			if(table==null)											throw new ArgumentNullException("table");
			if(AutoColumns==null)									throw new ArgumentNullException("AutoColumns");
		
			// The command starts without text; the text is assigned only after every row has been
			// walked and its parameters added.
			DBCommandWrapper		cmd = DB.GetDBStringCommandWrapper(null);

			// Sorting is required for the BinarySearch calls below, and it reorders the caller's
			// array in place.
			Array.Sort(AutoColumns);
			StringBuilder			columnsSQL = new StringBuilder();
			// The column list is built once and reused for every row's INSERT; columns named in
			// AutoColumns, compared case-insensitively, are left out.
			foreach(DataColumn col in table.Columns)
			if(Array.BinarySearch(AutoColumns,col.ColumnName,System.Collections.CaseInsensitiveComparer.Default)<0)
			{
				if(columnsSQL.Length!=0)							columnsSQL.Append(',');
				columnsSQL.AppendFormat("[{0}]",col.ColumnName);

			}

			StringBuilder			sSQL = new StringBuilder();
			for (int i=0; i<table.Rows.Count; i++)
			{
				DataRow				row = table.Rows[i];
				
				StringBuilder			valuesSQL = new StringBuilder();
				foreach(DataColumn col in table.Columns)
				if(Array.BinarySearch(AutoColumns,col.ColumnName,System.Collections.CaseInsensitiveComparer.Default)<0)
				{
					if (valuesSQL.Length!=0)						valuesSQL.Append(',');
					// The row index suffix keeps parameter names unique across rows; column Name
					// in row 2 becomes the token followed by "Name_2".
					valuesSQL.AppendFormat("{0}{1}_{2}",DB.ParameterToken,col.ColumnName,i);

					// Passes the row's value as it is at this moment, so later edits to the
					// DataTable do not reach this command.
					cmd.AddInParameter(col.ColumnName + "_" + i.ToString(), CLRType2DBType(col.DataType), row[col]);
				}

				// Unlike the other builders, this one brackets the table name.
				sSQL.AppendFormat("INSERT INTO [{0}] ({1}) VALUES ({2}); ",table.TableName,columnsSQL.ToString(),valuesSQL.ToString());
			}
			
		
			// A table with no rows leaves the command text empty.
			cmd.Command.CommandText =  sSQL.ToString();
			return cmd;	
		
		}
		/// <summary>
		/// Builds a single INSERT whose table-column parameters are tied to column names rather
		/// than fixed values, followed by caller-supplied extra columns with fixed values.
		/// </summary>
		public static DBCommandWrapper GetInsertCommand(DataTable table, string[] AutoColumns, string[] AdditionalParams, DbType[] DBTypes, object[] values)
		{
			if(table==null)											throw new ArgumentNullException("table");
			if(AutoColumns==null)									throw new ArgumentNullException("AutoColumns");
			if(AdditionalParams==null)								throw new ArgumentNullException("AdditionalParams");
			if(DBTypes==null)										throw new ArgumentNullException("DBTypes");
			if(values==null)										throw new ArgumentNullException("values");

			StringBuilder			columnsSQL = new StringBuilder();
			StringBuilder			valuesSQL = new StringBuilder();
			
			Array.Sort(AutoColumns);
			foreach(DataColumn col in table.Columns)
				if(Array.BinarySearch(AutoColumns,col.ColumnName,System.Collections.CaseInsensitiveComparer.Default)<0)
				{
					if(columnsSQL.Length!=0)						columnsSQL.Append(',');
					columnsSQL.AppendFormat("[{0}]",col.ColumnName);

					if(valuesSQL.Length!=0)							valuesSQL.Append(',');
					// The placeholder is the token plus the untrimmed column name, without
					// brackets, matching the parameter name added later.
					valuesSQL.Append(DB.ParameterToken);
					valuesSQL.Append(col.ColumnName);


				}
			// Extra columns are appended after the table columns, so their order in both lists
			// stays aligned.
			for(int i=0; i<AdditionalParams.Length; i++)
			{
				if(columnsSQL.Length!=0)							columnsSQL.Append(',');
				columnsSQL.AppendFormat("[{0}]",AdditionalParams[i].Trim());

				if(valuesSQL.Length!=0)								valuesSQL.Append(',');
				valuesSQL.Append(DB.ParameterToken);
				valuesSQL.Append(AdditionalParams[i].Trim());

			}

			// For table Orders with columns Id (auto) and Note, plus extra Owner, this gives
			// "insert into Orders ([Note],[Owner]) values (<token>Note,<token>Owner)".
			string					insert = "insert into {0} ({1}) values ({2})";
			string					sSQL = string.Format(insert,
				table.TableName,
				columnsSQL.ToString(),
				valuesSQL.ToString());

			DBCommandWrapper		cmd = DB.GetDBStringCommandWrapper(sSQL);
			
			foreach(DataColumn col in table.Columns)
				if(Array.BinarySearch(AutoColumns,col.ColumnName,System.Collections.CaseInsensitiveComparer.Default)<0)
					cmd.AddInParameter(col.ColumnName,CLRType2DBType(col.DataType),col.ColumnName,DataRowVersion.Current);
							
			
			// DBTypes and values must be at least as long as AdditionalParams, indexed in the same
			// order.
			for(int i=0; i<AdditionalParams.Length; i++)			cmd.AddInParameter(AdditionalParams[i].Trim(),DBTypes[i],values[i]);

			return cmd;	
		}
		public static DBCommandWrapper GetInsertCommand(DataTable table, string[] AutoColumns)
		{
			return GetInsertCommand(table, AutoColumns, new string[0], new DbType[0], new object[0]);
		}


		/// <summary>
		/// The new value is always sent as DbType.String, while the long key is formatted into the
		/// SQL text.
		/// </summary>
		public static DBCommandWrapper GetUpdateCommand(string TableName, string Column, string NewValue, string ColumnKey, long KeyValue)
		{
			if(Column==null || Column.Length==0)				throw new ArgumentNullException("Column");
			return GetUpdateCommand(TableName, new string[]{Column}, new DbType[]{DbType.String}, new object[]{NewValue}, ColumnKey, KeyValue);		
		}
		
		public static DBCommandWrapper GetUpdateCommand(string TableName, string[] Columns, DbType[] ColumnTypes, object[] NewValues, string ColumnKey, long KeyValue)
		{
			if(TableName==null || TableName.Length==0)			throw new ArgumentNullException("TableName");
			if(Columns==null)									throw new ArgumentNullException("Columns");
			if(ColumnTypes==null)								throw new ArgumentNullException("ColumnTypes");
			if(NewValues==null)									throw new ArgumentNullException("NewValues");
			if(ColumnKey==null || ColumnKey.Length==0)			throw new ArgumentNullException("ColumnKey");
			
			StringBuilder			columnsSQL = new StringBuilder();
			for(int i=0; i<Columns.Length; i++)
			{
				if(columnsSQL.Length!=0)						columnsSQL.Append(',');
				// Each SET item uses the column name as its placeholder, so column names must be
				// unique within Columns.
				columnsSQL.AppendFormat("[{0}] = {1}{0}",Columns[i].Trim(),DB.ParameterToken);
			}
						
			// For table T, column Name and key Id = 5 this gives "UPDATE T SET [Name] =
			// <token>Name where [Id] =5".
			string Update = "UPDATE {0} SET {1} where [{2}] ={3}";
			string sSQL = string.Format(Update,
				TableName,
				columnsSQL.ToString(),
				ColumnKey.Trim(),
				KeyValue);

			DBCommandWrapper cmd= DB.GetDBStringCommandWrapper(sSQL);
			for(int i=0; i<Columns.Length; i++)					cmd.AddInParameter(Columns[i].Trim(),ColumnTypes[i],NewValues[i]);

			return cmd;	
		}
		public static DBCommandWrapper GetUpdateCommand(DataTable table, string[] NotUpdatableColumns, string KeyColumn)
		{
			if(KeyColumn==null || KeyColumn.Length==0)			throw new ArgumentNullException("KeyColumn");

			return GetUpdateCommand(table, NotUpdatableColumns, new string[]{KeyColumn});	
		}

		public static DBCommandWrapper GetUpdateCommand(string TableName, string Column, string NewValue, string ColumnKey, string KeyValue)
		{
			if(Column==null || Column.Length==0)				throw new ArgumentNullException("Column");
			return GetUpdateCommand(TableName, new string[]{Column}, new DbType[]{DbType.String}, new object[]{NewValue}, ColumnKey, KeyValue);		
		}
		public static DBCommandWrapper GetUpdateCommand(string TableName, string[] Columns, DbType[] ColumnTypes, object[] NewValues, string ColumnKey, string KeyValue)
		{
			if(ColumnKey==null || ColumnKey.Length==0)			throw new ArgumentNullException("ColumnKey");
			if(KeyValue==null || KeyValue.Length==0)			throw new ArgumentNullException("KeyValue");
			
			// The string key becomes a one-item key array typed DbType.String for the fully
			// parameterised overload.
			return GetUpdateCommand(TableName, Columns, ColumnTypes, NewValues, new string[]{ColumnKey}, new DbType[]{DbType.String}, new object[]{KeyValue});	
		}


		public static DBCommandWrapper GetUpdateCommand(string TableName, string[] Columns, DbType[] ColumnTypes, object[] NewValues, string[] ColumnsKeys, DbType[] KeyTypes, object[] KeyValues)
		{
			if(TableName==null || TableName.Length==0)			throw new ArgumentNullException("TableName");
			if(Columns==null)									throw new ArgumentNullException("Columns");
			if(ColumnTypes==null)								throw new ArgumentNullException("ColumnTypes");
			if(NewValues==null)									throw new ArgumentNullException("NewValues");
			if(ColumnsKeys==null)								throw new ArgumentNullException("ColumnsKeys");
			if(KeyTypes==null)									throw new ArgumentNullException("KeyTypes");
			if(KeyValues==null)									throw new ArgumentNullException("KeyValues");
			
			StringBuilder			columnsSQL = new StringBuilder();
			for(int i=0; i<Columns.Length; i++)
			{
				if(columnsSQL.Length!=0)						columnsSQL.Append(',');
				columnsSQL.AppendFormat("[{0}] = {1}{0}",Columns[i].Trim(),DB.ParameterToken);
			}
			
			StringBuilder			keysSQL = new StringBuilder();
			for(int i=0; i<ColumnsKeys.Length; i++)
			{
				if(keysSQL.Length!=0)							keysSQL.Append(" AND ");
				// Key conditions are joined with AND and use the key name as the placeholder, just
				// like the SET items.
				keysSQL.AppendFormat("[{0}] = {1}{0}",ColumnsKeys[i].Trim(),DB.ParameterToken);
			}
						
			string Update = "UPDATE {0} SET {1} where {2} ";
			string sSQL = string.Format(Update,
				TableName,
				columnsSQL.ToString(),
				keysSQL.ToString());

			DBCommandWrapper cmd= DB.GetDBStringCommandWrapper(sSQL);
			// SET parameters are added before key parameters, each list in its own index order.
			for(int i=0; i<Columns.Length; i++)					cmd.AddInParameter(Columns[i].Trim(),ColumnTypes[i],NewValues[i]);
			for(int i=0; i<ColumnsKeys.Length; i++)				cmd.AddInParameter(ColumnsKeys[i].Trim(),KeyTypes[i],KeyValues[i]);
			
			return cmd;	
		}

		/// <summary>
		/// SET covers every table column not listed in NotUpdatableColumns, and WHERE covers every
		/// table column listed in KeyColumns. Both are bound to each row's current values.
		/// </summary>
		public static DBCommandWrapper GetUpdateCommand(DataTable table, string[] NotUpdatableColumns, string[] KeyColumns)
		{
			if(table==null)										throw new ArgumentNullException("table");
			if(NotUpdatableColumns==null)						throw new ArgumentNullException("NotUpdatableColimns");
			if(KeyColumns==null)								throw new ArgumentNullException("KeyColumns");
						

			StringBuilder			changesSQL = new StringBuilder();
			StringBuilder			selectorSQL = new StringBuilder();
			// Both lists are sorted in place for the binary searches, which changes the order of
			// the caller's arrays.
			Array.Sort(NotUpdatableColumns);
			Array.Sort(KeyColumns);
			// The two checks are independent, so a key column that is also updatable appears in
			// both SET and WHERE under the same placeholder name.
			foreach(DataColumn col in table.Columns)
			{
				if( Array.BinarySearch(NotUpdatableColumns,col.ColumnName,System.Collections.CaseInsensitiveComparer.Default)<0)
				{
					if(changesSQL.Length!=0)						changesSQL.Append(',');
					changesSQL.AppendFormat("[{0}] = {1}{0}",col.ColumnName,DB.ParameterToken);
				}
				if( Array.BinarySearch(KeyColumns,col.ColumnName,System.Collections.CaseInsensitiveComparer.Default)>=0)
				{
					if(selectorSQL.Length!=0)						selectorSQL.Append(" AND ");
					selectorSQL.AppendFormat("[{0}] = {1}{0}",col.ColumnName,DB.ParameterToken);
				}

			}

			string					Update = "UPDATE {0} SET {1} where {2} ";
			string					sSQL = string.Format(Update,
				table.TableName,
				changesSQL.ToString(),
				selectorSQL.ToString());

			DBCommandWrapper		cmd = DB.GetDBStringCommandWrapper(sSQL);
			
			// Gives a parameter to every column that appears in the SET clause.
			foreach(DataColumn col in table.Columns)
				if( Array.BinarySearch(NotUpdatableColumns,col.ColumnName,System.Collections.CaseInsensitiveComparer.Default)<0)
					cmd.AddInParameter(col.ColumnName,CLRType2DBType(col.DataType),col.ColumnName,DataRowVersion.Current);
							
			// Adds parameters only for key columns that were left out of SET, since updatable keys
			// already got one above; for example, key Id listed as not updatable yields "where
			// [Id] = <token>Id" with its parameter added here.
			foreach(DataColumn col in table.Columns)
				if(Array.BinarySearch(KeyColumns,col.ColumnName,System.Collections.CaseInsensitiveComparer.Default)>=0 && Array.BinarySearch(NotUpdatableColumns,col.ColumnName,System.Collections.CaseInsensitiveComparer.Default)>=0)
					cmd.AddInParameter(col.ColumnName,CLRType2DBType(col.DataType),col.ColumnName,DataRowVersion.Current);

			return cmd;	
		}
		
		/// <summary>
		/// The int key is bound as a DbType.Int32 parameter.
		/// </summary>
		public static DBCommandWrapper GetDeleteCommand(string TableName, string DataSetKey, int KeyValue)
		{
			if(DataSetKey==null || DataSetKey.Length==0)		throw new ArgumentNullException("DataSetKey");
			

			// Forwards to the array overload with one key, so the SQL reads "DELETE FROM T WHERE
			// [Key] =<token>Key".
			return GetDeleteCommand(TableName, new string[]{DataSetKey},new DbType[]{DbType.Int32},  new object[]{KeyValue});
		}
		public static DBCommandWrapper GetDeleteCommand(string TableName, string DataSetKey, string KeyValue)
		{
			if(DataSetKey==null || DataSetKey.Length==0)		throw new ArgumentNullException("DataSetKey");
			if(KeyValue==null || KeyValue.Length==0)			throw new ArgumentNullException("KeyValue");
			

			return GetDeleteCommand(TableName, new string[]{DataSetKey},new DbType[]{DbType.String},  new object[]{KeyValue});
		}

		public static DBCommandWrapper GetDeleteCommand(string TableName, string[] DataSetKeys, DbType[] DBTypes, object[] values)
		{
			if(TableName==null || TableName.Length==0)			throw new ArgumentNullException("TableName");
			if(DataSetKeys==null)								throw new ArgumentNullException("DataSetKeys");
			if(DBTypes==null)									throw new ArgumentNullException("DBTypes");
			if(values==null)									throw new ArgumentNullException("values");
			
			StringBuilder			keysSQL = new StringBuilder();
			for(int i=0; i<DataSetKeys.Length; i++)
			{
				if(keysSQL.Length!=0)							keysSQL.Append(" AND ");
				// For keys {"Id","Code"} this builds "[Id] =<token>Id AND [Code] =<token>Code".
				keysSQL.AppendFormat("[{0}] ={1}{0}",DataSetKeys[i].Trim(),DB.ParameterToken);
			} 

			string					Delete = "DELETE FROM {0} WHERE {1}";
			string					sSQL = string.Format(Delete,TableName,keysSQL.ToString());

			DBCommandWrapper		cmd = DB.GetDBStringCommandWrapper(sSQL);
			
			for(int i=0; i<DataSetKeys.Length; i++)				cmd.AddInParameter(DataSetKeys[i].Trim(),DBTypes[i],values[i]);
		
			return cmd;	
		}
		
		/// <summary>
		/// Deletes by the given key columns only, with no extra conditions.
		/// </summary>
		public static DBCommandWrapper GetDeleteCommand(DataTable table, string[] DataSetKeys)
		{
			return GetDeleteCommand(table, DataSetKeys, new string[0], new DbType[0],  new object[0]);
		}

		
		public static DBCommandWrapper GetDeleteCommand(DataTable table, string[] DataSetKeys, string[] AdditionalParams, DbType[] DBTypes, object[] values)
		{
			if(table==null)										throw new ArgumentNullException("table");
			if(DataSetKeys==null)								throw new ArgumentNullException("DataSetKeys");
			if(AdditionalParams==null)							throw new ArgumentNullException("AdditionalParams");
			if(DBTypes==null)									throw new ArgumentNullException("DBTypes");
			if(values==null)									throw new ArgumentNullException("values");
			
			StringBuilder			keysSQL = new StringBuilder();
			
			// Sorts the caller's array in place. Only names that match a table column, compared
			// case-insensitively, end up in the WHERE clause; unmatched names are ignored.
			Array.Sort(DataSetKeys);
			foreach(DataColumn col in table.Columns)
				if(Array.BinarySearch(DataSetKeys,col.ColumnName,System.Collections.CaseInsensitiveComparer.Default)>=0)
				{
					if(keysSQL.Length!=0)							keysSQL.Append(" AND ");
					keysSQL.AppendFormat("[{0}] ={1}{0}",col.ColumnName,DB.ParameterToken);
				}

			// Extra conditions follow the key columns, joined with AND, and carry fixed values
			// instead of row bindings.
			for(int i=0; i<AdditionalParams.Length; i++)
			{
				if(keysSQL.Length!=0)							keysSQL.Append(" AND ");
				keysSQL.AppendFormat("[{0}] ={1}{0}",AdditionalParams[i].Trim(),DB.ParameterToken);
			} 

			
									


			string					Delete = "DELETE FROM {0} WHERE {1}";
			string					sSQL = string.Format(Delete,
				table.TableName,
				keysSQL.ToString());

			DBCommandWrapper		cmd = DB.GetDBStringCommandWrapper(sSQL);
	
			
			// Key parameters are bound to the current row values of the matching columns, in table
			// column order.
			foreach(DataColumn col in table.Columns)
				if(Array.BinarySearch(DataSetKeys,col.ColumnName,System.Collections.CaseInsensitiveComparer.Default)>=0)
					cmd.AddInParameter(col.ColumnName,CLRType2DBType(col.DataType),col.ColumnName,DataRowVersion.Current);

			for(int i=0; i<AdditionalParams.Length; i++)			cmd.AddInParameter(AdditionalParams[i].Trim(),DBTypes[i],values[i]);
		
			return cmd;	
		}
		#endregion
		

		#region Proprietà interne
		/// <summary>
		/// Ritorna il database client utilizzato dal componente
		/// </summary>
		internal static Database DB
		{
			// The first read asks DatabaseProviderFactory for a Database and caches it in m_DB, so
			// later reads reuse the same instance.
			get { 
				if (m_DB == null) m_DB = DatabaseProviderFactory.GetDatabase();
				return m_DB; 
			}
		}

		/// <summary>
		/// Converte il CLR Type nel DbType utilizzato dal Database server
		/// </summary>
		/// <param name="_type">Il CLR Type in input</param>
		/// <returns>Il DbType corrispondente</returns>
		public static DbType CLRType2DBType(Type  _type)
		{
			// Checks for exact type equality, one case at a time; any type not listed, such as
			// char or an enum type, falls through to ArgumentException.
			if(_type.Equals(typeof(bool)))				return DbType.Boolean;
			else if(_type.Equals(typeof(byte)))			return DbType.Byte;
			else if(_type.Equals(typeof(byte[])))		return DbType.Binary;
			else if(_type.Equals(typeof(DateTime)))		return DbType.DateTime;
			else if(_type.Equals(typeof(decimal)))		return DbType.Decimal;
			else if(_type.Equals(typeof(double)))		return DbType.Double;
			else if(_type.Equals(typeof(float)))		return DbType.Single;
			else if(_type.Equals(typeof(Guid)))			return DbType.Guid;
			else if(_type.Equals(typeof(short)))		return DbType.Int16;
			else if(_type.Equals(typeof(int)))			return DbType.Int32;
			else if(_type.Equals(typeof(long)))			return DbType.Int64;
			else if(_type.Equals(typeof(object)))		return DbType.Object;
			else if(_type.Equals(typeof(string)))		return DbType.String;
			else if(_type.Equals(typeof(TimeSpan)))		return DbType.Time;
			else if(_type.Equals(typeof(ushort)))		return DbType.UInt16;
			else if(_type.Equals(typeof(uint)))			return DbType.UInt32;
			else if(_type.Equals(typeof(ulong)))		return DbType.UInt64;
	
			else										throw new ArgumentException("_type");
		}
		#endregion

	}
}
