#region Using directives

using System;
using System.Data;
using mivilio.CRM.Data.DAO;

#endregion

namespace mivilio.CRM.Data.View.DAO
{
	/// <summary>
	/// Defines the operations for the Report entity
	/// </summary>
	public interface IReportDAO : mivilio.CRM.Data.DAO.IDataObject, mivilio.CRM.Data.DAO.IFindOperations
	{
		/// <summary>
		/// Finds the Reports for the specified user.
		/// </summary>
		/// <param name="userID">The user's id. This cannot be NULL.</param>
		/// <returns>A DataSet with the resulting Reports, the specified user's Reports first, then the rest of Reports. No security is applied</returns>
		DataSet Find (string userID, bool dataReports);

		/// <summary>
		/// Finds the Reports for the specified user.
		/// </summary>
		/// <param name="userID">The user's id. This cannot be NULL.</param>
		/// <param name="boType">The BO Type, to be used to restrict the query to finding reports only for that BO type.</param>
		/// <returns>A DataSet with the resulting Reports, the specified user's Reports first, then the rest of Reports. No security is applied</returns>
		DataSet Find (string userID, string boType, bool dataReports);

		/// <summary>
		/// Executes a Report.
		/// </summary>
		/// <param name="report">The report ID</param>
		/// <returns>A DataSet containing the Report's data</returns>
		DataSet ExecuteReport(string report);
	}
}
