#region Using directives

using System;
using System.Data;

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
		/// <param name="id">The opportunity's ID</param>
		/// <returns>A DataSet with the opportunity's products line items</returns>
		DataSet GetProducts(string id);

		/// <summary>
		/// Sets the opportunity's products line items.
		/// </summary>
		/// <param name="id">The opportunity's ID</param>
		/// <param name="data">The opportunity's product line items</param>
		void SetProducts(string id, DataSet data);
	}
}
