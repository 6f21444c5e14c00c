using System.Data;

namespace mivilio.CRM.Data.DAO
{
	/// <summary>
	/// Summary description for IContactDAO.
	/// </summary>
	public interface IContactDAO : IDataObject, IFindOperations, IActivityOperations, IAttachmentsSupport
	{
		DataSet GetCases(string id);
	}
}
