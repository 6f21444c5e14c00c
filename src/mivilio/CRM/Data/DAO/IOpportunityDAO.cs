#region Using directives

using System;
using System.Data;
using mivilio.CRM.Security;

#endregion

namespace mivilio.CRM.Data.DAO
{
	/// <summary>
	/// Opportunity Data Access Object Interface.
	/// </summary>
	public interface IOpportunityDAO : IDataObject, IFindOperations, IActivityOperations, IAttachmentsSupport
	{
		/// <summary>
		/// Gets the opportunity's products line items.
		/// </summary>
		/// <param name="user">The user</param>
		/// <param name="id">The opportunity's ID</param>
		/// <returns>A DataSet with the opportunity's products line items</returns>
		DataSet GetProducts(ICRMUser user, string id);
	}
}
