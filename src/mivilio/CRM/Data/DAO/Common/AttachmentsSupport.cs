/*
 * Returns the GUIDs of non-deleted documents linked, as slaves in the Bo2Bo table, to the object
 * with the given id. The result is a DataSet table named DocumentsGUIDs.
 */
using System.Data;
using mivilio.CRM.Data.View;
using mivilio.CRM.Data.DAO.Exceptions;

namespace mivilio.CRM.Data.DAO.Common
{
	internal sealed class AttachmentsSupport
	{
		public static DataSet GetAttachments(string id)
		{
			Query query;

			#region Form documents subquery
			query = new Query();
			query.Select.Add(new SelectColumn(DocumentDAO.Table, DocumentDAO.Columns.UniqueID));
			query.Join.Add(new JoinKey(DocumentDAO.Table, DocumentDAO.Columns.UniqueID, Bo2BoDAO.Table, Bo2BoDAO.Columns.SlaveBOGUID));
			query.Where.Add(new Filter(DocumentDAO.Table, DocumentDAO.Columns.IsDeleted, Operator.Equal, false));
			// Only links where id is the master are matched.
			query.Where.Add(new Filter(Bo2BoDAO.Table, Bo2BoDAO.Columns.MasterBOGUID, Operator.Equal, id));
			#endregion Form documents subquery

			return DAOManager.GetInstance().Database.ExecuteQuery(query, "DocumentsGUIDs");
		}
	}
}
