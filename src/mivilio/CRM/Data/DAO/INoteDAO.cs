using System.Data;

namespace mivilio.CRM.Data.DAO
{
	/// <summary>
	/// Note Data Access Object Interface.
	/// </summary>
	public interface INoteDAO : IDataObject, IFindOperations
	{
	}
}
