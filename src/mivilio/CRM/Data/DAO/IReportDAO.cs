#region Using directives

using System;
using System.Data;
using mivilio.CRM.Data.View;
using mivilio.CRM.Security;

#endregion

namespace mivilio.CRM.Data.DAO
{
	/// <summary>
	/// Defines the operations for the Report entity
	/// </summary>
	public interface IReportDAO : IDataObject, IFindOperations
	{
		/// <summary>
		/// Executes a Report.
		/// </summary>
		/// <param name="user">The user</param>
		/// <param name="report">The report query</param>
		/// <returns>A DataSet containing the Report's data</returns>
		DataSet ExecuteReport(ICRMUser user, Query report);
	}
}
