/*
 * Contact data access: the shared create, find, activity and attachment operations, plus the
 * contact's cases and orders.
 */
using System.Data;
using mivilio.CRM.Security;

namespace mivilio.CRM.Data.DAO
{
	/// <summary>
	/// Summary description for IContactDAO.
	/// </summary>
	public interface IContactDAO : IDataObject, IFindOperations, IActivityOperations, IAttachmentsSupport
	{
		DataSet GetCases(ICRMUser user, string id);
		DataSet GetOrders(ICRMUser user, string id);
	}
}
