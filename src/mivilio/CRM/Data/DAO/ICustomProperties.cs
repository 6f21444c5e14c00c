/*
 * Declares reading, creating, updating and deleting a business object's custom properties, each
 * call taking the acting user.
 */
using System.Data;
using mivilio.CRM.Security;

namespace mivilio.CRM.Data.DAO
{
	/// <summary>
	/// Reads and writes the custom properties of a business object.
	/// </summary>
	public interface ICustomProperties
	{
		/// <summary>
		/// The only member returning data, as a DataTable.
		/// </summary>
		DataTable ReadCustomProperties(ICRMUser user, string type, string uniqueID);
		void CreateCustomProperties(ICRMUser user, DataSet data, string type, string table, string uniqueIDColumn, string instUniqueID);
		void UpdateCustomProperties(ICRMUser user, DataSet data, string type, string table, string uniqueIDColumn, string instUniqueID);
		/// <summary>
		/// Takes no DataSet, only identifying strings.
		/// </summary>
		void DeleteCustomProperties(ICRMUser user, string type, string uniqueIDTableKey, string table, string uniqueIDColumn, string instUniqueID);
	}
}
