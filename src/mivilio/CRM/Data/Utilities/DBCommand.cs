using System.Data;
using System.Data.Common;
using System.Data.SqlClient;

namespace mivilio.CRM.Data.Utilities
{
	/// <summary>
	/// Tipi di aggiornamento di datatables
	/// </summary>
	public enum UpdateBehavior{
		/// <summary>
		/// Updates all or none of the records in the DataTable
		/// </summary>
		Standard,
		/// <summary>
		/// Updates all records in the DataTable even if a concurrency violation occurs.
		/// </summary>
		Continue,
		/// <summary>
		/// Updates all records in the DataTable using a transaction and ensures all data is best available data. 
		/// If a concurrency violation occurs during the transaction then rollback and try the update again.
		/// </summary>
		Transactional
	};
		
		
	
}
