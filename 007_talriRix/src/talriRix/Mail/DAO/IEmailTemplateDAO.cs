#region Using directives

using System.Data;
using mivilio.CRM.Data.DAO;

#endregion

namespace mivilio.CRM.Mail.DAO
{
	/// <summary>
	/// Summary description for IEmailTemplateDAO.
	/// </summary>
	public interface IEmailTemplateDAO : mivilio.CRM.Data.DAO.IDataObject, mivilio.CRM.Data.DAO.IFindOperations
	{
		/// <summary>
		/// Gets all the E-mail Templates owned by the user and those owned by the team the user belongs to.
		/// </summary>
		/// <param name="userID">The user ID</param>
		/// <returns>A DataSet with all the E-mail Templates owned by the user sorted alphabetically first and then all the E-mail Templates owned by the user's team</returns>
		DataSet GetEmailTemplates(string userID);
	}
}
