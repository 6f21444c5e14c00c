using System.Data;

namespace mivilio.CRM.Data.DAO
{
	/// <summary>
	/// Summary description for IFindOperations.
	/// </summary>
	public interface IFindOperations
	{
		DataSet Find();
		DataSet Find(string findXml);
	}
}
