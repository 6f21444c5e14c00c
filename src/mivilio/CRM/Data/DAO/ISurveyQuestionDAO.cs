using System.Data;

namespace mivilio.CRM.Data.DAO
{
	/// <summary>
	/// Survey Question Data Access Object Interface.
	/// </summary>
	public interface ISurveyQuestionDAO : IDataObject, IFindOperations
	{
	}
}
