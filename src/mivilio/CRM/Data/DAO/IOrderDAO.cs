using System.Data;
using mivilio.CRM.Security;

namespace mivilio.CRM.Data.DAO
{
	/// <summary>
	/// Order Data Access Object Interface.
	/// </summary>
	public interface IOrderDAO : IDataObject, IFindOperations, IActivityOperations, IAttachmentsSupport
	{
		/// <summary>
		/// IOpportunityDAO and IPriceListDAO declare the same signature, but no shared interface
		/// covers all three.
		/// </summary>
		DataSet GetProducts(ICRMUser user, string id);
	}
}
