using System.Data;
using mivilio.CRM.Security;

namespace mivilio.CRM.Data.DAO
{
	/// <summary>
	/// Summary description for IAttachmentsSupport.
	/// </summary>
	public interface IAttachmentsSupport
	{
		/// <summary>
		/// Implemented by the campaign, case, contact, lead, opportunity, order and product DAOs.
		/// </summary>
		DataSet GetAttachments(ICRMUser user, string id);
	}
}
