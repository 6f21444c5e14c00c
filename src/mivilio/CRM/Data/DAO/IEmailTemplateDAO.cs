#region Using directives

using System.Data;
using mivilio.CRM.Security;

#endregion

namespace mivilio.CRM.Data.DAO
{
	/// <summary>
	/// Summary description for IEmailTemplateDAO.
	/// </summary>
	public interface IEmailTemplateDAO : IDataObject, IFindOperations
	{
		/// <summary>
		/// Gets all the E-mail Templates owned by the user and those owned by the team the user belongs to.
		/// </summary>
		/// <param name="user">The user</param>
		/// <returns>A DataSet with all the E-mail Templates owned by the user sorted alphabetically first and then all the E-mail Templates owned by the user's team</returns>
		DataSet GetEmailTemplates(ICRMUser user);
	}
}
