using System;
using System.Data;

namespace mivilio.CRM.Data.DAO
{
	/// <summary>
	/// Summary description for IEventDAO.
	/// </summary>
	public interface IEventDAO : IDataObject, IFindOperations
	{
		DataSet Find(DateTime date);
		DataSet Find(DateTime beginDate, DateTime endDate);
	}
}
