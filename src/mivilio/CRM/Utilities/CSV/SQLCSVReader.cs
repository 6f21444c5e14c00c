using System;
using System.Data.Common;
using System.Data;
using System.IO;

namespace mivilio.CRM.Utilities.CSV
{
	/// <summary>
	/// Base for readers that query a text file through a data provider. Subclasses supply only the
	/// connection string and adapter. The public methods check their input first, then fill a table
	/// named after the file.
	/// </summary>
	public abstract class SQLCSVReader
	{
		#region Protected SQL Calculate atributes

		/// <summary>
		/// This method return the sql connection string.
		/// </summary>
		/// <param name="FilePath">File path.</param>
		/// <param name="parseHeader">Flag that indicates if parse the header column.</param>
		/// <param name="delimiter">Delimiter character.</param>
		/// <returns>Return connection string.</returns>
		protected internal abstract string GetSqlConnection(string FilePath, bool parseHeader, char delimiter);

		/// <summary>
		/// This method Get Data Adapter.
		/// </summary>
		/// <param name="FilePath">File path.</param>
		/// <param name="parseHeader">Flag that indicates if parse the header column.</param>
		/// <param name="delimiter">Delimiter character.</param>
		/// <returns>Data Adapter for specific sql connection provider.</returns>
		protected internal abstract DbDataAdapter GetDataAdapter(string FilePath, bool parseHeader, char delimiter);

		/// <summary>
		/// This method Get Data Adapter.
		/// </summary>
		/// <param name="FilePath">File path.</param>
		/// <param name="parseHeader">Flag that indicates if parse the header column.</param>
		/// <param name="delimiter">Delimiter character.</param>
		/// <param name="Rows">This indicates how many rows will be read.</param>
		/// <returns>Data Adapter for specific sql connection provider.</returns>
		protected internal abstract DbDataAdapter GetDataAdapter(string FilePath, bool parseHeader, char delimiter, int Rows);

		/// <summary>
		/// This method return the sql query.
		/// </summary>
		/// <param name="FilePath">File path.</param>
		/// <returns>Return the sql query.</returns>
		protected internal static string GetSqlQuery(string FilePath)
		{
			if (FilePath == null)
				throw new ArgumentNullException("FilePath");
			if (FilePath.Length == 0)
				throw new ArgumentNullException("FilePath");

			// The brackets keep a file name that contains dots or spaces as one table name. For
			// example, C:\data\dw.csv gives Select * from [dw.csv].
			return "Select * from [" + GetFileName(FilePath) + "]";
		}

		/// <summary>
		/// This method return the sql query.
		/// </summary>
		/// <param name="FilePath">File path.</param>
		/// <param name="NrRows">How many rows will be read.</param>
		/// <returns>Return the sql query.</returns>
		protected internal static string GetSqlQuery(string FilePath, int NrRows)
		{
			if (FilePath == null || FilePath.Length == 0)
				throw new ArgumentNullException("FilePath");
			if (NrRows <= 0)
				throw new ArgumentException("Nr rows must be great then 0", "NrRows");

			// With NrRows 25 and C:\data\dw.csv this gives Select top 25 * from [dw.csv].
			return "Select top " + NrRows.ToString() + " * from [" + GetFileName(FilePath) + "]";
		}

		#endregion //Protected SQL Calculate atributes

		#region Public functions

		/// <summary>
		/// This method return all data from the text file for the specific separator string.
		/// </summary>
		/// <param name="FilePath">File path.</param>
		/// <param name="parseHeader">Flag that indicates if parse the header column.</param>
		/// <param name="delimiter">Delimiter character.</param>
		/// <returns>Return DataSet.</returns>
		public DataSet GetDataSet(string FilePath, bool parseHeader, char delimiter)
		{
			DataSet ds = new DataSet();
			FillData(ds, FilePath, parseHeader, delimiter);
			return ds;
		}

		/// <summary>
		/// This method return all data from the text file with default ',' separator character.
		/// </summary>
		/// <param name="FilePath">File path.</param>
		/// <param name="parseHeader">Flag that indicates if parse the header column.</param>
		/// <returns>Return DataSet.</returns>
		public DataSet GetDataSet(string FilePath, bool parseHeader)
		{
			// Comma is the delimiter when none is given.
			return GetDataSet(FilePath, parseHeader, ',');
		}

		/// <summary>
		/// This method return all data from the text file for the specific separator character.
		/// </summary>
		/// <param name="FilePath">File path.</param>
		/// <param name="parseHeader">Flag that indicates if parse the header column.</param>
		/// <param name="delimiter">Delimiter character.</param>
		/// <param name="NrRows">How many rows will be read.</param>
		/// <returns>Return DataSet.</returns>
		public DataSet GetDataSet(string FilePath, bool parseHeader, char delimiter, int NrRows)
		{
			DataSet ds = new DataSet();
			FillData(ds, FilePath, parseHeader, delimiter, NrRows);

			return ds;
		}

		/// <summary>
		/// This method return all data from the text file with default ',' separator character.
		/// </summary>
		/// <param name="FilePath">File path.</param>
		/// <param name="parseHeader">Flag that indicates if parse the header column.</param>
		/// <param name="NrRows">How many rows will be read.</param>
		/// <returns>Return DataSet.</returns>
		public DataSet GetDataSet(string FilePath, bool parseHeader, int NrRows)
		{
			return GetDataSet(FilePath, parseHeader, ',', NrRows);
		}

		/// <summary>
		/// Fill the dataset with the requested data.
		/// </summary>
		/// <param name="ds">DataSet.</param>
		/// <param name="FilePath">File path.</param>
		/// <param name="parseHeader">Flag that indicates if parse the header column.</param>
		/// <param name="delimiter">Delimiter character.</param>
		public void FillData(DataSet ds, string FilePath, bool parseHeader, char delimiter)
		{
			if (ds == null)
				throw new ArgumentNullException("ds");
			if (FilePath == null)
				throw new ArgumentNullException(FilePath);
			if (FilePath.Length == 0)
				throw new ArgumentNullException(FilePath);
			// Checking that the file exists before the adapter is built makes a missing file fail
			// with FileNotFoundException naming the path, rather than with an error from the
			// provider.
			if (!File.Exists(FilePath))
				throw new FileNotFoundException("", FilePath);
			if(delimiter == '\0')
				throw new ArgumentNullException("delimiter");

			// Validation above must stay ahead of this call, because subclasses build the query
			// and connection from these same arguments.
			DbDataAdapter adapter = GetDataAdapter(FilePath, parseHeader, delimiter);
			// A subclass may return no adapter; the DataSet is then left unchanged and no error is
			// raised.
			if (adapter != null)
				adapter.Fill(ds, GetFileNameWithoutExtension(FilePath));
		}

		/// <summary>
		/// Fill the dataset with the requested data.
		/// </summary>
		/// <param name="ds">DataSet.</param>
		/// <param name="FilePath">File path.</param>
		/// <param name="parseHeader">Flag that indicates if parse the header column.</param>
		public void FillData(DataSet ds, string FilePath, bool parseHeader)
		{
			FillData(ds, FilePath, parseHeader, ',');
		}

		/// <summary>
		/// Fill the dataset with the requested data.
		/// </summary>
		/// <param name="ds">DataSet.</param>
		/// <param name="FilePath">File path.</param>
		/// <param name="parseHeader">Flag that indicates if parse the header column.</param>
		/// <param name="delimiter">Delimiter character.</param>
		/// <param name="NrRows">How many rows will be read.</param>
		public void FillData(DataSet ds, string FilePath, bool parseHeader, char delimiter, int NrRows)
		{
			if (ds == null)
				throw new ArgumentNullException("ds");
			if (FilePath == null || FilePath.Length == 0)
				throw new ArgumentNullException(FilePath);
			if (!File.Exists(FilePath))
				throw new FileNotFoundException("", FilePath);
			if (delimiter == '\0')
				throw new ArgumentNullException("delimiter");
			// The row count must be at least 1, because it becomes the TOP value in the query.
			if (NrRows <= 0)
				throw new ArgumentException("Nr rows must be great then 0", "NrRows");

			DbDataAdapter adapter = GetDataAdapter(FilePath, parseHeader, delimiter, NrRows);
			if (adapter != null)
				adapter.Fill(ds, GetFileNameWithoutExtension(FilePath));
		}

		/// <summary>
		/// Fill the dataset with the requested data.
		/// </summary>
		/// <param name="ds">DataSet.</param>
		/// <param name="FilePath">File path.</param>
		/// <param name="parseHeader">FLag that indicates if teh parse header.</param>
		/// <param name="NrRows">How many rows will be read.</param>
		public void FillData(DataSet ds, string FilePath, bool parseHeader, int NrRows)
		{
			FillData(ds, FilePath, parseHeader, ',', NrRows);
		}

		#endregion //Public functions

		#region Protected static functions

		/// <summary>
		/// Get Folder path.
		/// </summary>
		/// <param name="FilePath">File path.</param>
		/// <returns>Return folder path.</returns>
		protected static string GetFolderPath(string FilePath)
		{
			if (FilePath == null || FilePath.Length == 0)
				throw new ArgumentNullException("FilePath");

			// For a bare name such as dw.csv this returns an empty string, which then becomes the
			// DBQ folder.
			return Path.GetDirectoryName(FilePath);
		}

		/// <summary>
		/// Get File Name.
		/// </summary>
		/// <param name="FilePath">File path.</param>
		/// <returns>String with name of the file.</returns>
		protected static string GetFileName(string FilePath)
		{
			if (FilePath == null || FilePath.Length == 0)
				throw new ArgumentNullException("FilePath");

			return Path.GetFileName(FilePath);
		}

		/// <summary>
		/// This function return file name without extension.
		/// </summary>
		/// <param name="FilePath">File path.</param>
		/// <returns>Return file name without Extension.</returns>
		protected static string GetFileNameWithoutExtension(string FilePath)
		{
			if (FilePath == null || FilePath.Length == 0)
				throw new ArgumentNullException("FilePath");

			return Path.GetFileNameWithoutExtension(FilePath);
		}

		#endregion //Protected static functions
	}
}
