using System;
using System.Data.Common;
using System.Data.SqlClient;
using System.Configuration;
using mivilio.CRM.Data.Utilities.Access;
using mivilio.CRM.Data.Utilities.MSSQL;

namespace mivilio.CRM.Data.Utilities
{
	public class DatabaseProviderFactory
	{

		/// <summary>
		/// Gets the database server type from the config file and returns the matching database object
		/// </summary>
		/// <returns>
		/// Concrete impementation of Database
		/// </returns>
		public static Database GetDatabase()
		{
			string dbServer = ConfigurationSettings.AppSettings["Database"];

			// A missing or blank Database setting selects Access.
			if ( dbServer == null || dbServer.Trim().Length==0)
				return new AccessDatabase();
			
			// Matching ignores case but not surrounding spaces, so " MSSQL " falls through to the
			// Access default.
			switch ( dbServer.ToUpper() )
			{
				case "MSSQL":
					return new SQLDatabase();
				default:
					return new AccessDatabase();
			}
		}
	
	}
	
}
