using System;
using System.IO;
using System.Data;

namespace mivilio.CRM.Utilities.CSV
{
	/// <summary>
	/// Reads a text file by copying it into a temporary folder beside a freshly written Schema.ini.
	/// The format settings passed in then apply, and the source folder is not written to.
	/// </summary>
	public class TextFileReader
	{
		#region Protected atributes

		/// <summary>
		/// Working directory.
		/// </summary>
		protected string m_WorkingDirectory;

		#endregion //Protected atributes

		public TextFileReader(string WorkingDirectory)
		{
			// A null or empty working directory falls back to the user's temp path; a non-empty
			// one must already exist.
			if (WorkingDirectory != null && WorkingDirectory.Length != 0)
			{
				if (!Directory.Exists(WorkingDirectory))
					throw new DirectoryNotFoundException(WorkingDirectory);

				m_WorkingDirectory = WorkingDirectory;
			}
			else
			{
				m_WorkingDirectory = Path.GetTempPath();
			}
		}

		#region Public Functions

		/// <summary>
		/// This function return all data from the text file.
		/// </summary>
		/// <param name="reader">Reader to process the text file.</param>
		/// <param name="FilePath">File Path.</param>
		/// <param name="parseHeader">Flag that indicates if parse the header column.</param>
		/// <param name="delimiter">Delimiter character.</param>
		/// <param name="DecimalSymbol">Decimal character separator.</param>
		/// <returns>Return DataSet with data from the text file.</returns>
		public DataSet GetDataSet(SQLCSVReader reader, string FilePath, bool parseHeader, char delimiter, char DecimalSymbol)
		{
			DataSet ds = new DataSet();
			FillData(ds, reader, FilePath, parseHeader, delimiter, DecimalSymbol);
			return ds;
		}

		/// <summary>
		/// This function return all data from the text file.
		/// </summary>
		/// <param name="reader">Reader to process the text file.</param>
		/// <param name="FilePath">File Path.</param>
		/// <param name="parseHeader">Flag that indicates if parse the header column.</param>
		/// <returns>Return DataSet with data from the text file.</returns>
		public DataSet GetDataSet(SQLCSVReader reader, string FilePath, bool parseHeader)
		{
			return GetDataSet(reader, FilePath, parseHeader, ',', '.');
		}

		/// <summary>
		/// This function return all data from the text file.
		/// </summary>
		/// <param name="reader">Reader to process the text file.</param>
		/// <param name="FilePath">File Path.</param>
		/// <param name="parseHeader">Flag that indicates if parse the header column.</param>
		/// <param name="delimiter">Delimiter character.</param>
		/// <param name="DecimalSymbol">Decimal character separator.</param>
		/// <param name="NrRows">How many rows will be read.</param>
		/// <returns>Return DataSet with data from the text file.</returns>
		public DataSet GetDataSet(SQLCSVReader reader, string FilePath, bool parseHeader, char delimiter, char DecimalSymbol, int NrRows)
		{
			DataSet ds = new DataSet();
			FillData(ds, reader, FilePath, parseHeader, delimiter, DecimalSymbol, NrRows);
			return ds;
		}

		/// <summary>
		/// This function return all data from the text file.
		/// </summary>
		/// <param name="reader">Reader to process the text file.</param>
		/// <param name="FilePath">File Path.</param>
		/// <param name="parseHeader">Flag that indicates if parse the header column.</param>
		/// <param name="NrRows">How many rows will be read.</param>
		/// <returns>Return DataSet with data from the text file.</returns>
		public DataSet GetDataSet(SQLCSVReader reader, string FilePath, bool parseHeader, int NrRows)
		{
			return GetDataSet(reader, FilePath, parseHeader, ',', '.', NrRows);
		}

		/// <summary>
		/// Fill the dataset with the requested data.
		/// This function will create schema.ini in temporary folder.
		/// Then it will copy him's self (without schema.ini) and read 
		/// data from him.
		/// </summary>
		/// <param name="ds">Data Set to be filled with the CSV data.</param>
		/// <param name="reader">Reader to process the text file.</param>
		/// <param name="FilePath">File path to the CSV data.</param>
		/// <param name="parseHeader">Flag that indicates if parse the header column.</param>
		/// <param name="delimiter">Delimiter character.</param>
		/// <param name="DecimalSymbol">Decimal character separator.</param>
		public void FillData(DataSet ds, SQLCSVReader reader, string FilePath, bool parseHeader, char delimiter, char DecimalSymbol)
		{
			// The reader is checked before any temporary folder is created.
			if (reader == null)
				throw new ArgumentNullException("reader");

			// The using block ends the temporary folder's lifetime even when writing the schema,
			// copying, or reading throws.
			using (TempFolder temp = new TempFolder(m_WorkingDirectory))
			{
				// Schema.ini must be written before the read, since the driver reads it when it
				// opens the folder. Its section is named after the source file, so the copy below
				// must keep that same file name for the settings to apply.
				SchemaIni ini = new SchemaIni(temp.FolderPath, Path.GetFileName(FilePath), parseHeader, delimiter, DecimalSymbol);
				string newFileName = temp.CopyFile(FilePath);
				// The read goes against the copy in the temporary folder, never against FilePath
				// itself.
				reader.FillData(ds, newFileName, parseHeader, delimiter);
			}
		}

		/// <summary>
		/// Fill the dataset with the requested data.
		/// This function will create schema.ini in temporary folder.
		/// Then it will copy him's self (without schema.ini) and read 
		/// data from him.
		/// </summary>
		/// <param name="ds">Data Set to be filled with the CSV data.</param>
		/// <param name="reader">Reader to process the text file.</param>
		/// <param name="FilePath">File path to the CSV data.</param>
		/// <param name="parseHeader">Flag that indicates if parse the header column.</param>
		public void FillData(DataSet ds, SQLCSVReader reader, string FilePath, bool parseHeader)
		{
			// Defaults are a comma delimiter and a dot as the decimal symbol.
			FillData(ds, reader, FilePath, parseHeader, ',', '.');
		}

		/// <summary>
		/// Fill the dataset with the requested data.
		/// This function will create schema.ini in temporary folder.
		/// Then it will copy him's self (without schema.ini) and read 
		/// data from him.
		/// </summary>
		/// <param name="ds">Data Set to be filled with the CSV data.</param>
		/// <param name="reader">Reader to process the text file.</param>
		/// <param name="FilePath">File path to the CSV data.</param>
		/// <param name="parseHeader">Flag that indicates if parse the header column.</param>
		/// <param name="delimiter">Delimiter character.</param>
		/// <param name="DecimalSymbol">Decimal character separator.</param>
		/// <param name="NrRows">How many rows will be read.</param>
		public void FillData(DataSet ds, SQLCSVReader reader, string FilePath, bool parseHeader, char delimiter, char DecimalSymbol, int NrRows)
		{
			if (reader == null)
				throw new ArgumentNullException("reader");

			using (TempFolder temp = new TempFolder(m_WorkingDirectory))
			{
				// As in the overload above, the schema goes in first and its section name must
				// match the copied file's name.
				SchemaIni ini = new SchemaIni(temp.FolderPath, Path.GetFileName(FilePath), parseHeader, delimiter, DecimalSymbol);
				string newFileName = temp.CopyFile(FilePath);
				// The row limit is checked by the reader only at this point, after the schema has
				// been written and the file copied.
				reader.FillData(ds, newFileName, parseHeader, delimiter, NrRows);
			}
		}

		/// <summary>
		///  Fill the dataset with the requested data.
		/// </summary>
		/// <param name="ds">Data Set to be filled with the CSV data.</param>
		/// <param name="reader">Reader to process the text file.</param>
		/// <param name="FilePath">File path to the CSV data.</param>
		/// <param name="parseHeader">Flag that indicates if parse the header column.</param>
		/// <param name="NrRows">How many rows will be read.</param>
		public void FillData(DataSet ds, SQLCSVReader reader, string FilePath, bool parseHeader, int NrRows)
		{
			FillData(ds, reader, FilePath, parseHeader, ',', '.', NrRows);
		}

		#endregion //Public Functions
	}
}
