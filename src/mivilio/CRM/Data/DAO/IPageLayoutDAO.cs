using System;
using System.Data;
using mivilio.CRM.Security;

namespace mivilio.CRM.Data.DAO
{
	/// <summary>
	/// Page Layout Data Access Object Interface.
	/// </summary>
	public interface IPageLayoutDAO : IDataObject
	{
		string GetLayoutID(ICRMUser user, Type boType, string layoutType);
		/// <summary>
		/// Not IFindOperations.Find; this interface does not extend IFindOperations.
		/// </summary>
		DataSet Find(ICRMUser user, Type boType);
	}
}
