#region Using directives

using System;
using System.Data;
using mivilio.CRM.Security;

#endregion

namespace mivilio.CRM.Data.DAO
{
	/// <summary>
	/// Price List Data Access Object Interface.
	/// </summary>
	public interface IPriceListDAO : IDataObject, IFindOperations
	{
		/// <summary>
		/// Identifies what the default Price List should be.
		/// </summary>
		string GetDefaultPriceListID(ICRMUser user);

		/// <summary>
		/// Gets the price list's products.
		/// </summary>
		/// <param name="user">The user</param>
		/// <param name="id">The price list's ID</param>
		/// <returns>A DataSet with the price list's products</returns>
		DataSet GetProducts(ICRMUser user, string id);
	}
}
