/*
 * Searches for business objects by FilterBase, OrderBy, Parameters and LoadMode. One overload adds
 * includeDeleted; another takes startRecord and maxRecordNr and reports virtualCount through an
 * out parameter.
 */
using System.Data;
using mivilio.CRM.Data.View;
using mivilio.CRM.Security;

namespace mivilio.CRM.Data.DAO
{
	/// <summary>
	/// Summary description for IFindOperations.
	/// </summary>
	public interface IFindOperations
	{
		DataSet Find(ICRMUser user, FilterBase filter, OrderBy orderBy, Parameters parameters, LoadMode loadMode);
		DataSet Find(ICRMUser user, FilterBase filter, OrderBy orderBy, Parameters parameters, LoadMode loadMode, bool includeDeleted);
		DataSet Find(ICRMUser user, FilterBase filter, OrderBy orderBy, Parameters parameters, LoadMode loadMode, int startRecord, int maxRecordNr, out int virtualCount);
	}
}
