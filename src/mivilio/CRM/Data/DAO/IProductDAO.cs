#region Using directives

using System;
using System.Data;
using mivilio.CRM.Security;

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
		/// <param name="user">The user</param>
		/// <param name="id">The Product ID</param>
		/// <returns>A DataSet containing the Product's Price List in the column "PRICELISTID"</returns>
		DataSet GetPriceLists(ICRMUser user, string id);
	}
}
