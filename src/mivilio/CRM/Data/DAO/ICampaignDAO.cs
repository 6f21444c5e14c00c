using System.Data;

namespace mivilio.CRM.Data.DAO
{
	/// <summary>
	/// Campaign Data Access Object Interface.
	/// </summary>
	public interface ICampaignDAO : IDataObject, IFindOperations, IActivityOperations, IAttachmentsSupport
	{
	}
}
