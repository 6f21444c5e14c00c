using System;
using System.Data;
using log4net;
using mivilio.CRM.Data.View;
using mivilio.CRM.Data.DAO.Common;
using mivilio.CRM.Data.DAO.Exceptions;
using mivilio.CRM.Security;

namespace mivilio.CRM.Data.DAO.Common
{
	/// <summary>
	/// Data access object for email templates.
	/// </summary>
	internal class EmailTemplateDAO : IEmailTemplateDAO
	{
		#region Constructor & member variables

		#region Constants

		internal const string Table = "MSCRMEMAILTEMPLATES";

		#endregion	

		#endregion

		#region Helper methods

		#region Columns

		internal class Columns
		{
			public const string TemplateID = "templateID";
			public const string TemplateName = "templateName";
			public const string TemplateDescription = "templateDescription";
			public const string OwnerID = "ownerID";
			public const string CreateDate = "createDate";
			public const string CreatedByID = "createdByID";
			public const string UpdateDate = "updateDate";
			public const string UpdatedByID = "updatedByID";
		}

		#endregion

		/// <summary>
		/// Returns only the template IDs, not full rows. A template is listed when the user owns it
		/// or when it has no owner, where both a NULL ownerID and an empty one count as no owner.
		/// </summary>
		private DataSet GetEmailTemplates(ICRMUser user)
		{
			Query query = new Query();

			query.Select.Add(new SelectColumn(Table, Columns.TemplateID));

			// The operator is set to Or before the filters are added, so any one of the three
			// owner filters is enough for a row to match.
			query.Where.Operator = mivilio.CRM.Data.View.Operator.Or;
			query.Where.Add(new Filter(Columns.OwnerID, mivilio.CRM.Data.View.Operator.Equal, user.UniqueID));
			query.Where.Add(new Filter(Columns.OwnerID, mivilio.CRM.Data.View.Operator.IsNull, null));
			query.Where.Add(new Filter(Columns.OwnerID, mivilio.CRM.Data.View.Operator.Equal, String.Empty));
			
			return DAOManager.GetInstance().Database.ExecuteQuery(query, "EmailTemplates");
		}

		/// <summary>
		/// Uses only the first row of the first table. The ID and both audit stamps are overwritten
		/// here, but OwnerID is left as the caller set it. A template saved with a null or empty
		/// owner is therefore listed for every user by GetEmailTemplates.
		/// </summary>
		private static DataSet Create(ICRMUser user, DataSet data)
		{		
			string guid = Guid.NewGuid().ToString();
			DataTable table = data.Tables[0];
			DataRow row = table.Rows[0];

			/* Fill in neccessary data */
			try
			{
				// Every exit from the try either commits or rolls back. DAOException passes
				// through unchanged and anything else is wrapped, so callers only ever see
				// DAOException.
				TransactionManager.BeginThreadTransaction();			
				
				string userGUID = user.UniqueID;
				row[Columns.TemplateID] = guid;
				row[Columns.CreateDate] = DateTime.Now;
				row[Columns.CreatedByID] = userGUID;
				row[Columns.UpdateDate] = DateTime.Now;
				row[Columns.UpdatedByID] = userGUID;

				/* Insert record */
				DataObject.Insert(table, Table, null);

				TransactionManager.CommitThreadTransaction();		
			}
			catch (DAOException)
			{
				TransactionManager.RollbackThreadTransaction();			
				throw;
			}
			catch (Exception ex)
			{
				TransactionManager.RollbackThreadTransaction();
				throw new DAOException(ex);
			}

			// The template is read back only after the commit, so the result holds the stored
			// values. It fails if the new row cannot be found again by its GUID.
			return GetData(user, guid);
		}
		
		/// <summary>
		/// Optimistic concurrency check. The row must carry the TemplateID and the UpdateDate the
		/// caller last read. The new UpdateDate is returned, and the caller must keep it for its
		/// next update, or that update is rejected as out of date.
		/// </summary>
		private static DateTime Update(ICRMUser user, DataSet data)
		{
			string userGUID = user.UniqueID;
			DataTable table = data.Tables[0];
			DataRow row = table.Rows[0];

			/* Fill in neccessary data */
			row[Columns.UpdatedByID] = userGUID;

			string objGUID = (string)row[Columns.TemplateID];
			DateTime oldUpdateDate = (DateTime)row[Columns.UpdateDate];

			/* Check whether the object has been updated from another session*/
			Query query = new Query();
			// Only the stored update date is read for the comparison.
			query.Select.Add(new SelectColumn(Table, Columns.UpdateDate));
			query.Where.Add(new Filter(Columns.TemplateID, mivilio.CRM.Data.View.Operator.Equal, objGUID));

			try
			{
				TransactionManager.BeginThreadTransaction();
			
				DateTime objOldUpdateDate;

				using (DataSet dsOld = DAOManager.GetInstance().Database.ExecuteQuery(query, Table))
				{	
					// The check needs exactly one table and one row. Zero rows means the template
					// is gone and more than one means the ID is duplicated. Both cases end as a
					// DAOException after rollback.
					if (dsOld.Tables.Count != 1)
						throw new Exception(String.Format("Unexpected exception. DataSet contains {0} tables and 1 expected.", dsOld.Tables.Count));

					using (DataTable t = dsOld.Tables[0])
					{
						if (t.Rows.Count != 1)
							throw new Exception(String.Format("Unexpected exception. The object {0} to be updated doesn't exist or is persisted multiple times {1}.", objGUID, t.Rows.Count));

						// The stored date may be up to 50 ms later than the caller's copy and
						// still pass. For example, a copy at 10:00:00.000 against a stored
						// 10:00:00.040 passes, while a stored 10:00:00.060 throws
						// ObjectOutOfDateException.
						objOldUpdateDate = (DateTime)t.Rows[0][0];

						/* If the database contains a greater update date throw an ObjectOutOfDateException exception */
						if (oldUpdateDate.AddMilliseconds(50) < objOldUpdateDate)
							throw new ObjectOutOfDateException(new DBObject("EmailTemplate", row[Columns.TemplateID].ToString()), objOldUpdateDate);
					}
				}

				/* Update the object if the update date matches  */
				DateTime newUpdateDate = DateTime.Now;
				// The new date is written into the row before the update so that the same value is
				// persisted and returned.
				row[Columns.UpdateDate] = newUpdateDate;
				DataObject.Update(table, Table, new string[] {Columns.TemplateID}, new string[] {Columns.TemplateID});

				TransactionManager.CommitThreadTransaction();

				return newUpdateDate;
			}
			catch (DAOException)
			{
				TransactionManager.RollbackThreadTransaction();
				throw;
			}
			catch (Exception ex)
			{
				TransactionManager.RollbackThreadTransaction();			
				throw new DAOException(ex);
			}		
		}

		/// <summary>
		/// Templates are deleted physically here, not flagged, so there is nothing for a later find
		/// to filter out.
		/// </summary>
		internal static void Remove(ICRMUser user, string id)
		{
			try
			{
				TransactionManager.BeginThreadTransaction();

				DataObject.Delete(Table, Columns.TemplateID, id);

				TransactionManager.CommitThreadTransaction();
			}
			catch (DAOException)
			{
				TransactionManager.RollbackThreadTransaction();
				throw;
			}
			catch (Exception ex)
			{
				TransactionManager.RollbackThreadTransaction();			
				throw new DAOException(ex);
			}		
		}

		/// <summary>
		/// An id that parses as a GUID is matched as a Guid value. Any other string is matched as
		/// raw text against the same templateID column. Exactly one row must match, or a
		/// DAOException is thrown.
		/// </summary>
		private static DataSet GetData(ICRMUser user, string id)
		{
			/* Create main query */
			Query query = new Query();
			query.Select.Add(new SelectTable(Table));

			try
			{
				// A non-GUID string throws FormatException, which selects the fallback filter. A
				// null id throws ArgumentNullException from here, outside the transaction.
				Guid uniqueIDGuid = new Guid(id);
				query.Where.Add(new Filter(Table, Columns.TemplateID, mivilio.CRM.Data.View.Operator.Equal, uniqueIDGuid));
			}
			catch (FormatException)
			{
				query.Where.Add(new Filter(Table, Columns.TemplateID, mivilio.CRM.Data.View.Operator.Equal, id));
			}

			try
			{
				TransactionManager.BeginThreadTransaction();

				/* Execute the query and add to the returning data set */			
				DataSet ds = DAOManager.GetInstance().Database.ExecuteQuery(query, Table);

				/* Simple validation */
				if (ds.Tables[Table].Rows.Count != 1)
					throw new Exception("Invalid EmailTemplate ID!");

				TransactionManager.CommitThreadTransaction();

				return ds;
			}
			catch (DAOException)
			{
				TransactionManager.RollbackThreadTransaction();			
				throw;
			}
			catch (Exception ex)
			{
				TransactionManager.RollbackThreadTransaction();			
				throw new DAOException(ex);
			}		
		}
		#endregion

		#region IEmailTemplateDAO Members

		DataSet IEmailTemplateDAO.GetEmailTemplates(ICRMUser user)
		{
			return GetEmailTemplates(user);
		}

		#endregion

		#region IDataObject Members

		DataSet IDataObject.Create(ICRMUser user, DataSet data)
		{
			return Create(user, data);
		}

		DataSet IDataObject.GetData(ICRMUser user, string id)
		{
			return GetData(user, id);
		}

		void IDataObject.Remove(ICRMUser user, string id)
		{
			Remove(user, id);
		}

		DateTime IDataObject.Update(ICRMUser user, DataSet data)
		{
			return Update(user, data);
		}

		#endregion

		#region IFindOperations Members
		/// <summary>
		/// Performs a find operation that retrieves all the records matched by the filter.
		/// </summary>
		/// <param name="user">The currently logged-in user.</param>
		/// <param name="filter">The filter to be applied on the main query.</param>
		/// <param name="orderBy">The ordering options.</param>
		/// <param name="parameters">The parameters used to create joined record sets.</param>
		/// <param name="loadMode">The load mode used to create joined record sets.</param>
		/// <returns>A data set with all records matched by the filter.</returns>
		/// <exception cref="mivilio.CRM.Data.DAO.Exceptions.DatabaseUnavailableException">Thrown to indicate that database is unavailable.</exception>
		/// <exception cref="mivilio.CRM.Data.DAO.Exceptions.DAOException">Thrown to indicate that a generic error has been raised inside the DAO layer.</exception>
		/// <remarks>Method perform a multi-table inner-joined query in which the first record set represents the list of templates.</remarks>
		DataSet IFindOperations.Find(ICRMUser user, FilterBase filter, OrderBy orderBy, Parameters parameters, LoadMode loadMode)
		{			
			return FindOperations.Find(user, filter, orderBy, parameters, loadMode, Table, new string[] {Columns.TemplateID}, "EmailTemplatesGUIDs");
		}

		/// <summary>
		/// Performs a find operation that retrieves all the records matched by the filter.
		/// </summary>
		/// <param name="user">The currently logged-in user.</param>
		/// <param name="filter">The filter to be applied on the main query.</param>
		/// <param name="orderBy">The ordering options.</param>
		/// <param name="parameters">The parameters used to create joined record sets.</param>
		/// <param name="loadMode">The load mode used to create joined record sets.</param>
		/// <returns>A data set with all records matched the filter.</returns>
		/// <exception cref="mivilio.CRM.Data.DAO.Exceptions.DatabaseUnavailableException">Thrown to indicate that database is unavailable.</exception>
		/// <exception cref="mivilio.CRM.Data.DAO.Exceptions.DAOException">Thrown to indicate that a generic error has been raised inside the DAO layer.</exception>
		/// <remarks>Method perform a multi-table inner-joined query in which the first record set represents the list of templates.</remarks>
		DataSet IFindOperations.Find(ICRMUser user, FilterBase filter, OrderBy orderBy, Parameters parameters, LoadMode loadMode, bool includeDeleted)
		{			
			// includeDeleted has no effect, because templates carry no deleted flag and are
			// removed physically.
			return FindOperations.Find(user, filter, orderBy, parameters, loadMode, Table, new string[] {Columns.TemplateID}, "EmailTemplatesGUIDs");
		}		

		/// <summary>
		/// Performs a find operation that retrieves all the records matched by the filter.
		/// </summary>
		/// <param name="user">The currently logged-in user.</param>
		/// <param name="filter">The filter to be applied on the main query.</param>
		/// <param name="orderBy">The ordering options.</param>
		/// <param name="parameters">The parameters used to create joined record sets.</param>
		/// <param name="loadMode">The load mode used to create joined record sets.</param>
		/// <param name="startRecord">The first record in the main query to be returned.</param>
		/// <param name="maxRecordNr">The count of maximum records returned in the main query.</param>
		/// <param name="virtualCount">An information parameter identifying the total number of records retrieved by the main query.</param>
		/// <returns>A data set with the requested records.</returns>
		/// <exception cref="mivilio.CRM.Data.DAO.Exceptions.DatabaseUnavailableException">Thrown to indicate that database is unavailable.</exception>
		/// <exception cref="mivilio.CRM.Data.DAO.Exceptions.DAOException">Thrown to indicate that a generic error has been raised inside the DAO layer.</exception>
		/// <remarks>Method perform a multi-table inner-joined query in which the first record set represents the list of templates.</remarks>
		DataSet IFindOperations.Find(ICRMUser user, FilterBase filter, OrderBy orderBy, Parameters parameters, LoadMode loadMode, int startRecord, int maxRecordNr, out int virtualCount)
		{
			// Paging, the total count and the null-on-empty-page rules all come from
			// FindOperations.
			return FindOperations.Find(user, filter, orderBy, parameters, loadMode, Table, new string[] {Columns.TemplateID}, "EmailTemplatesGUIDs", startRecord, maxRecordNr, out virtualCount);
		}

		#endregion		
	}
}
