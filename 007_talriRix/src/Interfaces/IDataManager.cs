using System;
using System.Data;

namespace mivilio.CRM.Data.DAO
{
	/// <summary>
	/// Summary description for IDataObject.
	/// </summary>
	public interface IDataObject : IFindOperations
	{
		DataSet Create(DataSet data);
		DateTime Update (DataSet data);
		void Remove(string id);
		DataSet GetData (string id);
	}
}
