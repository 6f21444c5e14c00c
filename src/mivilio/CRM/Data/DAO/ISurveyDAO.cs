#region Using directives

using System.Data;
using mivilio.CRM.Security;

#endregion

namespace mivilio.CRM.Data.DAO
{
	/// <summary>
	/// Summary description for ISurveyDAO.
	/// </summary>
	public interface ISurveyDAO : IDataObject, IFindOperations
	{
		/// <summary>
		/// Gets the Survey's Questions
		/// </summary>
		/// <param name="user">The user</param>
		/// <param name="id">The Survey's ID</param>
		/// <returns>A DataSet containing the Questions</returns>
		DataSet GetQuestions(ICRMUser user, string id);

		/// <summary>
		/// Gets the Survey's Responses
		/// </summary>
		/// <param name="user">The user</param>
		/// <param name="id">The Survey's ID</param>
		/// <returns>A DataSet containing the Responses</returns>
		DataSet GetResponses(ICRMUser user, string id);
	}
}
