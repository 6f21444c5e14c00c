/*
 * Creates, updates, removes and reads one business object for the acting user. Data travels as
 * DataSets, and Update returns a DateTime.
 */
using System;
using System.Data;
using mivilio.CRM.Security;

namespace mivilio.CRM.Data.DAO
{
	/// <summary>
	/// Summary description for IDataObject.
	/// </summary>
	public interface IDataObject
	{
		DataSet Create(ICRMUser user, DataSet data);
		DateTime Update (ICRMUser user, DataSet data);
		void Remove(ICRMUser user, string id);
		DataSet GetData (ICRMUser user, string id);
	}
}
