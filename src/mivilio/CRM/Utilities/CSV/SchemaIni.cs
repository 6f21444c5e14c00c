using System;
using System.IO;

namespace mivilio.CRM.Utilities.CSV
{
	/// <summary>
	/// This is schema.ini header class and generator.
	/// 
	/// [dw20150124.csv]
	/// ColNameHeader=False
	/// Format=CSVDelimited
	/// DecimalSymbol=.
	/// MaxScanRows=25
	/// </summary>
	public class SchemaIni
	{
		/// <summary>
		/// This constructor will generate schema.ini file into the FolderPath
		/// with the default ',' delimiter for CSV and '.' for the Decimal symbol.
		/// </summary>
		/// <param name="FolderPath">Folder path into create file.</param>
		/// <param name="FileName">Name of the schema file.</param>
		/// <param name="bColNameHeader">Flag that indicates if there exist column header (if parse the header values).</param>
		public SchemaIni(string FolderPath, string FileName, bool bColNameHeader)
			: this(FolderPath, FileName, bColNameHeader, ',', '.')
		{
		}
		/// <summary>
		///  This constructor will generate schema.ini file into the FolderPath.
		/// </summary>
		/// <param name="FolderPath">Folder path into create file.</param>
		/// <param name="FileName">Name of the schema file.</param>
		/// <param name="bColNameHeader">Flag that indicates if there exist column header (if parse the header values).</param>
		/// <param name="delimiter">Delimiter character.</param>
		/// <param name="DecimalSymbol">Decimal character separator.</param>
		public SchemaIni(string FolderPath, string FileName, bool bColNameHeader, char delimiter, char DecimalSymbol)
		{
			if (FolderPath == null || FolderPath.Length == 0)
				throw new ArgumentNullException("FolderPath");

			if (!Directory.Exists(FolderPath))
				throw new DirectoryNotFoundException(FolderPath);

			// The text driver looks for Schema.ini in the folder that holds the data file, so it
			// is written there. Each data file gets its own section, named by FileName.
			string fullFileName = Path.Combine(FolderPath, @"Schema.ini");
			IniFile ini = new IniFile(fullFileName);

			// ColNameHeader
			string bNameHeader = "False";
			if (bColNameHeader)
				bNameHeader = "True";
			// Writing creates Schema.ini if it is absent and replaces a key that already exists in
			// the section. Running this again on the same folder therefore overwrites values
			// instead of adding duplicates.
			ini.IniWriteString(FileName, "ColNameHeader", bNameHeader);

			// Format
			string delimiterFormat = "Delimited(" + delimiter + ")";
			// Comma and tab have their own format names. Any other delimiter is written as
			// Delimited(x), so a semicolon gives Delimited(;).
			if (delimiter == ',')
				delimiterFormat = "CSVDelimited";
			else if (delimiter == '\t')
				delimiterFormat = "TabDelimited";

			// The section name must equal the data file's name exactly, or the driver will not
			// apply these settings to it.
			ini.IniWriteString(FileName, "Format", delimiterFormat);
			
			// DecimalSymbol
			ini.IniWriteString(FileName, "DecimalSymbol", new string(DecimalSymbol, 1));

			// MaxScanRows
			ini.IniWriteString(FileName, "MaxScanRows", "25");
		}
	}
}
