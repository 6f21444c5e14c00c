using System.Data;

namespace mivilio.CRM.Data.DAO
{
	/// <summary>
	/// Summary description for IActivityOperations.
	/// </summary>
	public interface IActivityOperations
	{
		DataSet GetCompletedActivities(string id);
		DataSet GetOpenActivities(string id);
		DataSet GetNotes(string id);
	}
}
