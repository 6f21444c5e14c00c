using System.Data;

namespace mivilio.CRM.Data.DAO
{
	/// <summary>
	/// Summary description for IAttachmentsSupport.
	/// </summary>
	public interface IAttachmentsSupport
	{
		DataSet GetAttachments(string id);
	}
}
