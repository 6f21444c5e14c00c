using System.Data;

namespace mivilio.CRM.Data.DAO
{
	/// <summary>
	/// Survey Response Data Access Object Interface.
	/// </summary>
	public interface ISurveyResponseDAO : IDataObject, IFindOperations
	{
	}
}
