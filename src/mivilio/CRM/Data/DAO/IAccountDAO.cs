/*
 * Account data access: the shared create, read, update, remove, find, activity and attachment
 * operations, plus the account's contacts, opportunities and orders and the creation of an
 * opportunity.
 */
using System;
using System.Data;
using mivilio.CRM.Security;

namespace mivilio.CRM.Data.DAO
{
	/// <summary>
	/// Summary description for IAccountDAO.
	/// </summary>
	public interface IAccountDAO : IDataObject, IFindOperations, IActivityOperations, IAttachmentsSupport
	{
		DataSet GetContacts(ICRMUser user, string id);
		DataSet GetOpportunities(ICRMUser user, string id);
		DataSet CreateOpportunity(ICRMUser user, string accountID, string name, DateTime closeDate, double amount, string stage);
		DataSet GetOrders(ICRMUser user, string id);
	}
}
