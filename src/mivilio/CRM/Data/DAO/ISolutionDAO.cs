using System.Data;

namespace mivilio.CRM.Data.DAO
{
	/// <summary>
	/// Solution Data Access Object Interface.
	/// </summary>
	public interface ISolutionDAO : IDataObject, IFindOperations
	{
	}
}
