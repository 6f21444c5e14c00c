#region Using directives

using System;
using System.Data;

#endregion

namespace mivilio.CRM.Data.DAO
{
	/// <summary>
	/// Product Data Access Object Interface.
	/// </summary>
	public interface IProductDAO : IDataObject, IFindOperations, IAttachmentsSupport
	{
		/// <summary>
		/// Gets the Price List associated to the Product
		/// </summary>
		/// <param name="id">The Product ID</param>
		/// <returns>A DataSet containing the Product's Price List in the column "PRICELISTID"</returns>
		DataSet GetPriceLists(string id);
	}
}
