using System;
using System.Data.Common;

namespace mivilio.CRM.Utilities.CSV
{
	public class OdbcCSVReader : SQLCSVReader
	{
		#region Protected SQL Calculate atributes

		/// <summary>
		/// This method return the sql connection string.
		/// </summary>
		/// <param name="FilePath">File path.</param>
		/// <param name="parseHeader">Flag that indicates if parse the header column.</param>
		/// <param name="delimiter">Delimiter character.</param>
		/// <returns>Return connection string.</returns>
		protected internal override string GetSqlConnection(string FilePath, bool parseHeader, char delimiter)
		{
			if (FilePath == null)
				throw new ArgumentNullException("FilePath");
			if (FilePath.Length == 0)
				throw new ArgumentNullException("FilePath");
			if (delimiter == '\0')
				throw new ArgumentNullException("delimiter");

			// The text driver treats the DBQ folder as the database and each file in it as a
			// table. That is why only the folder goes here and the file name is chosen by the
			// query.
			return "Driver={Microsoft Text Driver (*.txt; *.csv)};DBQ=" + GetFolderPath(FilePath) + ";Extended Properties=\"text;ColNameHeader=False;HDR=NO\"";
		}

		/// <summary>
		/// This method Get Data Adapter.
		/// </summary>
		/// <param name="FilePath">File path.</param>
		/// <param name="parseHeader">Flag that indicates if parse the header column.</param>
		/// <param name="delimiter">Delimiter character.</param>
		/// <returns>Data Adapter for specific sql connection provider.</returns>
		protected internal override DbDataAdapter GetDataAdapter(string FilePath, bool parseHeader, char delimiter)
		{
			if (FilePath == null || FilePath.Length == 0)
				throw new ArgumentNullException("FilePath");
			if (delimiter == '\0')
				throw new ArgumentNullException("delimiter");

			// The query and connection string are built from the same FilePath, so the table name
			// in the query matches a file inside the DBQ folder.
			string sqlQuery = GetSqlQuery(FilePath);
			string sqlConnection = GetSqlConnection(FilePath, parseHeader, delimiter);

			// The adapter builds its own connection from the string and opens and closes it during
			// Fill, so the caller has no connection to dispose.
			return new System.Data.Odbc.OdbcDataAdapter(sqlQuery, sqlConnection);
		}

		/// <summary>
		/// This method Get Data Adapter.
		/// </summary>
		/// <param name="FilePath">File path.</param>
		/// <param name="parseHeader">Flag that indicates if parse the header column.</param>
		/// <param name="delimiter">Delimiter character.</param>
		/// <param name="NrRows">How many rows will be read.</param>
		/// <returns>Data Adapter for specific sql connection provider.</returns>
		protected internal override DbDataAdapter GetDataAdapter(string FilePath, bool parseHeader, char delimiter, int NrRows)
		{
			if (FilePath == null || FilePath.Length == 0)
				throw new ArgumentNullException("FilePath");
			if (delimiter == '\0')
				throw new ArgumentNullException("delimiter");
			// The row count is checked here as well as in GetSqlQuery, so a bad value is rejected
			// before the query and connection strings are built.
			if (NrRows <= 0)
				throw new ArgumentException("Nr rows must be great then 0.", "NrRows");

			string sqlQuery = GetSqlQuery(FilePath, NrRows);
			string sqlConnection = GetSqlConnection(FilePath, parseHeader, delimiter);

			return new System.Data.Odbc.OdbcDataAdapter(sqlQuery, sqlConnection);
		}

		#endregion //Protected SQL Calculate atributes
	}
}
