/*
 * Declares the lead DAO; Convert takes contactDS and accountDS by ref, so an implementation may
 * hand back new DataSets.
 */
using System.Data;
using mivilio.CRM.Security;

namespace mivilio.CRM.Data.DAO
{
	/// <summary>
	/// Lead Data Access Object Interface.
	/// </summary>
	public interface ILeadDAO : IDataObject, IFindOperations, IActivityOperations, IAttachmentsSupport
	{
		void Convert(ICRMUser user, string leadID, ref DataSet contactDS, bool createAccount, string accountName, ref DataSet accountDS);
	}
}
