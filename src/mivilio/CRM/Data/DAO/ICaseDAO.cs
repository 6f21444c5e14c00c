using System.Data;

namespace mivilio.CRM.Data.DAO
{
	/// <summary>
	/// Case Data Access Object Interface.
	/// </summary>
	public interface ICaseDAO : IDataObject, IFindOperations, IActivityOperations, IAttachmentsSupport
	{
	}
}
