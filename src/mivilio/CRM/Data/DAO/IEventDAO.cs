using System;
using System.Data;

namespace mivilio.CRM.Data.DAO
{
	/// <summary>
	/// Summary description for IEventDAO.
	/// </summary>
	public interface IEventDAO : IDataObject, IFindOperations
	{
	}
}
