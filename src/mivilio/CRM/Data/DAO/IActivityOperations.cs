/*
 * Each call takes the acting ICRMUser and an object's id and returns that object's completed
 * activities, open activities or notes as a DataSet.
 */
using System.Data;
using mivilio.CRM.Security;

namespace mivilio.CRM.Data.DAO
{
	/// <summary>
	/// Summary description for IActivityOperations.
	/// </summary>
	public interface IActivityOperations
	{
		DataSet GetCompletedActivities(ICRMUser user, string id);
		DataSet GetOpenActivities(ICRMUser user, string id);
		DataSet GetNotes(ICRMUser user, string id);
	}
}
