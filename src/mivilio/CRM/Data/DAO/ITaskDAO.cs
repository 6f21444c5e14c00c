using System.Data;
using mivilio.CRM.Security;
using mivilio.CRM.Data.View;

namespace mivilio.CRM.Data.DAO
{
	/// <summary>
	/// Task Data Access Object Interface.
	/// </summary>
	public interface ITaskDAO : IDataObject, IFindOperations
	{
		/// <summary>
		/// This overload takes no loadMode. The inherited Find overloads still require one.
		/// </summary>
		DataSet Find(ICRMUser user, FilterBase filter, OrderBy orderBy, Parameters parameters);
	}
}
