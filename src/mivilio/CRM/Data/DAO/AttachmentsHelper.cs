/*
 * Lists the documents attached to one business object. It reads the bo2bo rows whose master is the
 * given id and whose slave type is 'mivilio.CRM.Data.Document', and returns their ids as uniqueID
 * in a DocumentsGUIDs table.
 */
using System;
using System.Data;
using System.Text;

using mivilio.CRM.Data.Utilities;

namespace mivilio.CRM.Data.DAO
{
	/// <summary>
	/// Summary description for AttachmentsHelper.
	/// </summary>
	internal class AttachmentsHelper
	{

		
		#region BackEnd Methods

		internal static DataSet GetAttachments(string id, Database database)
		{
			try
			{
				StringBuilder sbQuery = new StringBuilder();
				sbQuery.Append("SELECT slaveBOGUID AS uniqueID FROM bo2bo ");
				sbQuery.Append("WHERE masterBOGUID = '" + Utils.EscapeLiteral(id) + "' AND slaveBOType = 'mivilio.CRM.Data.Document'");

				DBCommandWrapper cmdWrapper = database.GetDBStringCommandWrapper(sbQuery.ToString());
				DataSet retVal = new DataSet();

				database.LoadDataSet(cmdWrapper, retVal, "DocumentsGUIDs");
				return retVal;
			}
			catch(Exception ex)
			{
				throw ex;
			}
		}

		#endregion
	}
}
