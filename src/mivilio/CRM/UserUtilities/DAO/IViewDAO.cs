#region Using directives

using System.Data;
using mivilio.CRM.Data.DAO;

#endregion

namespace mivilio.CRM.UserUtilities.DAO
{
	/// <summary>
	/// Describes the behavior of the View DAO
	/// </summary>
	public interface IViewDAO : mivilio.CRM.Data.DAO.IDataObject, mivilio.CRM.Data.DAO.IFindOperations
	{
		/// <summary>
		/// Gets the views for a give bo.
		/// </summary>
		/// <param name="userID">The user id to filter views for</param>
		/// <param name="boType">The BaseBO class type name.</param>
		/// <returns>A DataSet with the matching filters</returns>
		DataSet GetUserViews(string userID, string boType);
	}
}
