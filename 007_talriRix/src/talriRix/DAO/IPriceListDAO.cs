#region Using directives

using System;
using System.Data;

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
		string GetDefaultPriceListID();

		/// <summary>
		/// Gets the price list's products.
		/// </summary>
		/// <param name="id">The price list's ID</param>
		/// <returns>A DataSet with the price list's products</returns>
		DataSet GetProducts(string id);

		/// <summary>
		/// Sets the price list's products.
		/// </summary>
		/// <param name="id">The price list's ID</param>
		/// <param name="data">The products</param>
		void SetProducts(string id, DataSet data);
	}
}
