using System.Data;

namespace mivilio.CRM.Data.DAO
{
	/// <summary>
	/// Document Data Access Object Interface.
	/// </summary>
	public interface IDocumentDAO : IDataObject, IFindOperations
	{
	}
}
