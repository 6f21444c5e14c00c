using System.Data;

namespace mivilio.CRM.Data.DAO
{
	/// <summary>
	/// Summary description for IAccountDAO.
	/// </summary>
	public interface IAccountDAO : IDataObject, IFindOperations, IActivityOperations, IAttachmentsSupport
	{
		DataSet GetContacts(string id);
		DataSet GetOpportunities(string id);
	}
}
