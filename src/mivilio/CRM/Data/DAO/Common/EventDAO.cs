using System;
using System.Data;
using System.Reflection;
using log4net;
using mivilio.CRM.Data.DAO.Exceptions;
using mivilio.CRM.Data.View;
using mivilio.CRM.Security;
using Filter=mivilio.CRM.Data.View.Filter;

namespace mivilio.CRM.Data.DAO.Common {
	/// <summary>
	/// Defines methods for accessing the Event entity stored in database.
	/// </summary>
	internal class EventDAO: IEventDAO, IDataObject, IFindOperations
	{
		// Logger instance
		private static readonly ILog _log=
			LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

		/// <summary>
		/// Events are removed only by setting isDeleted, so rows stay in this table after Remove.
		/// </summary>
		internal const string Table ="events";
		/// <summary>
		/// Name of the DataSet table that carries links to other objects. GetData fills it from
		/// bo2bo, and Create and Update read it back from the caller's DataSet.
		/// </summary>
		internal const string RelatedToTable="RelatedTo";
        
		internal class Columns {
			public const string Key= "eventID";
			public const string UniqueID="uniqueID";
			public const string IsCompleted="isCompleted";	
			public const string DateDue="dateDue";
			public const string IsDeleted="isDeleted";
			public const string OwnerID="ownerID";
			public const string CreateDate="createDate";
			public const string CreatedByID="createdByID";
			public const string UpdateDate="updateDate";
			public const string UpdatedByID="updatedByID";
		}

		#region Object methods
        
		/// <summary>
		/// Creates a new Event object in database.
		/// </summary>
		/// <param name="user">Current user</param>
		/// <param name="data">Event data to be saved in database</param>
		/// <returns>Event data saved in database</returns>
        private static DataSet Create(ICRMUser user, DataSet data) {
		// Compute the new unique ID
			string id= Guid.NewGuid().ToString();
			
			DataTable dataTable=data.Tables[0];
			DataRow row=dataTable.Rows[0];

			string userUID;
		
			try {
				TransactionManager.BeginThreadTransaction();
                
				// Get current user's UID
				userUID=user.UniqueID;

				// Assign the values for uniqueID, ownerID, createDate, createdBy, updated, updatedBy
				row[Columns.UniqueID]=id;
				// The owner defaults to the current user only when the caller left it DBNull, so
				// an explicitly set owner is kept.
				if (row[Columns.OwnerID]==DBNull.Value)
					row[Columns.OwnerID]=userUID;
				row[Columns.CreateDate]=DateTime.Now;
				row[Columns.CreatedByID]=userUID;
				row[Columns.UpdateDate]=DateTime.Now;
				row[Columns.UpdatedByID]=userUID;

				// Insert the event object into database
				DataObject.Insert(dataTable, Table, new string[]{Columns.Key});

				// Create custom fields
                DAOManager.GetInstance().CustomProperties.CreateCustomProperties(user, data, "event", Table,
				                                                                 Columns.UniqueID, id);

				// Save the references to other objects
				DataObject.InsertRelatedTo(data.Tables[RelatedToTable], id, "mivilio.CRM.Data.Event");
				
				TransactionManager.CommitThreadTransaction();
			}	catch(DAOException exception) {
				TransactionManager.RollbackThreadTransaction();
				_log.Error("Error creating Event object!", exception);
				throw;
			}	catch(Exception exception) {
				TransactionManager.RollbackThreadTransaction();
				_log.Error("Error creating Event object!", exception);
				throw new DAOException(exception);
			}

			// The event is read back after the commit, which also returns its links and custom
			// properties.
			return GetData(user, id);
		}

		/// <summary>
		/// Updates an event object into database.
		/// </summary>
		/// <param name="user">Current user</param>
		/// <param name="data">Event data to be updated in database</param>
		/// <returns>The new update date</returns>
		private static DateTime Update(ICRMUser user, DataSet data) {
			// Get current user's UID
			string curUserUID=user.UniqueID;

			DataTable dataTable=data.Tables[0];
			DataRow row=dataTable.Rows[0];
			

			// Assign the values for updated and updatedBy
			row[Columns.UpdatedByID]=curUserUID;

			// Get the DateUpdate of the object
			string id=(string)row[Columns.UniqueID];
			// This must be the UpdateDate the caller last read. It is compared against the stored
			// value with the same 50 ms tolerance as in the other DAOs.
			DateTime dateUpdate=(DateTime) row[Columns.UpdateDate];

			Query query= new Query();
			query.Select.Add(new SelectColumn(Table,Columns.UpdateDate));
			query.Where.Add(new Filter(Columns.UniqueID, Operator.Equal, id));

			// Update the event object from database
			try {
				TransactionManager.BeginThreadTransaction();

				// Check if the row has been updated in the meantime
				DateTime dbDateUpdate;
                using (DataSet dataSet = DAOManager.GetInstance().Database.ExecuteQuery(query, Table))
                {
                    if (dataSet.Tables.Count != 1)
                        throw new Exception(string.Format(
                                                "Unexpected exception. DataSet contains {0} tables and 1 expected.",
                                                dataSet.Tables.Count));


                    using (DataTable _dataTable = dataSet.Tables[0])
                    {
                        if (_dataTable.Rows.Count != 1)
                            throw new Exception(string.Format(
                                                    "Unexpected exception. The object {0} to be updated doesn't exist or is persisted multiple times {1}.",
                                                    id, _dataTable.Rows.Count));

                        dbDateUpdate = (DateTime)_dataTable.Rows[0][0];
                        // For example, a caller copy of 10:00:00.000 and a stored 10:00:00.070
                        // fail, while a stored 10:00:00.030 passes.
                        if (dateUpdate.AddMilliseconds(50) < dbDateUpdate)
                            throw new ObjectOutOfDateException(new DBObject("Event", row[Columns.UniqueID].ToString()),
                                                               dbDateUpdate);
                    }
                }

				// Update custom fields
                DAOManager.GetInstance().CustomProperties.UpdateCustomProperties(user, data, "event", Table,
				                                                                 Columns.UniqueID, id);

				//Change dateupdate
				DateTime newDateUpdate=DateTime.Now;
				// The new date is set on the row before the update, so the persisted value and the
				// returned value are the same.
				row[Columns.UpdateDate]=newDateUpdate;

				DataObject.Update(dataTable, Table,new string[]{Columns.Key},new string[]{Columns.UniqueID});

				// Update references to other objects
				id=(string)row[Columns.UniqueID];
				// All existing links are dropped and then rebuilt from the caller's RelatedTo
				// table. The caller must therefore send the complete set, or the links it omits
				// are lost. Because this runs in the same transaction, a failure keeps the old
				// links.
				DataObject.DeleteRelations(id);
				DataObject.InsertRelatedTo(data.Tables[RelatedToTable], id, "mivilio.CRM.Data.Event");

				TransactionManager.CommitThreadTransaction();

				return newDateUpdate;	// return new date update
			}	catch(DAOException exception) {
				TransactionManager.RollbackThreadTransaction();
				_log.Error("Error updating Event object!", exception);
				throw;
			}	catch(Exception exception) {
				TransactionManager.RollbackThreadTransaction();
				_log.Error("Error updating Event object!", exception);
				throw new DAOException(exception);
			}
		}

		/// <summary>
		/// Removes (logically) an event.
		/// </summary>
		/// <param name="id">Event UID whose data is to be removed</param>
		/// <param name="user">Current User instance</param>
		internal static void Remove(ICRMUser user, string id) {

			try {
				TransactionManager.BeginThreadTransaction();

				// Logical delete. The row stays and finds skip it unless includeDeleted is set,
				// but GetData does not check the flag, so a removed event is still readable by its
				// ID.
				DataObject.Update(Table, new string[]{Columns.IsDeleted},new object[]{true},Columns.UniqueID,id);

				TransactionManager.CommitThreadTransaction();
			}	catch(DAOException ) {
			        TransactionManager.RollbackThreadTransaction();
				throw;
			}	catch(Exception exception) {
				TransactionManager.RollbackThreadTransaction();
				throw new DAOException(exception);
			}
		}

		// Gets the Event object from database
		private static DataSet GetData(ICRMUser user, string id) {

			Query query=new Query();
			query.Select.Add(new SelectTable(Table));

			// A GUID string is matched against uniqueID. Anything else is treated as the eventID
			// key.
			try {
				// uniqueID
				Guid uid=new Guid(id);
				query.Where.Add(new Filter(Table, Columns.UniqueID, Operator.Equal, uid));
			}	catch(FormatException ) {
				// eventID
				query.Where.Add(new Filter(Table, Columns.Key, Operator.Equal, id));
			}

			try {
				TransactionManager.BeginThreadTransaction();
				
				DataSet dataSet=DAOManager.GetInstance().Database.ExecuteQuery(query,Table);

				if(dataSet.Tables[Table].Rows.Count!=1)
					throw new Exception("Invalid Event ID!");

				// The links and custom properties are keyed by uniqueID, so when the lookup was by
				// eventID the uniqueID is read from the row found.
				string eventuid= (string)dataSet.Tables[Table].Rows[0][Columns.UniqueID];
				// Get references to other objects

				Query queryRelated= new Query();
				// Selects the links where this event is the slave, and aliases the master columns
				// to boGUID and boType in the RelatedTo table.
				queryRelated.Select.Add(new SelectColumn("bo2bo","masterBOGUID","boGUID"));
				queryRelated.Select.Add(new SelectColumn("bo2bo","masterBOType","boType"));

				queryRelated.Where.Add(new Filter("slaveBOGUID", Operator.Equal, eventuid));

                DAOManager.GetInstance().Database.ExecuteQuery(queryRelated, RelatedToTable, dataSet);

				// Get custom fields
                DataTable customDataTable = DAOManager.GetInstance().CustomProperties.ReadCustomProperties(user,
				                                                                                           "event",
				                                                                                           eventuid);
				// The custom property table is added only when it has rows, so callers must not
				// assume it is present.
				if(customDataTable.Rows.Count>0)
					dataSet.Tables.Add(customDataTable);


                TransactionManager.CommitThreadTransaction();
				
				return dataSet;
			}	catch(DAOException exception) {
				TransactionManager.RollbackThreadTransaction();
				_log.Error("Error getting Event object!", exception);
				throw;
			}	catch(Exception exception) {
				TransactionManager.RollbackThreadTransaction();
				_log.Error("Error getting Event object!", exception);
				throw new DAOException(exception);
			}
		}

		#region Generic methods

		/// <summary>
		/// Creates the Event object.
		/// </summary>
		/// <param name="user">Current user</param>
		/// <param name="data">Event data to be saved in database</param>
		/// <returns>Event data saved in database</returns>
		DataSet IDataObject.Create(ICRMUser user, DataSet data) {
			return Create(user, data);
		}

		/// <summary>
		/// Returns the event object.
		/// </summary>
		/// <param name="user">Current user</param>
		/// <param name="id">Unique ID of the event object</param>
		/// <returns>Event data saved in database</returns>
		DataSet IDataObject.GetData(ICRMUser user, string id) {
			return GetData(user, id);
		}

		/// <summary>
		/// Removes the specified object.
		/// </summary>
		/// <param name="user">Current user</param>
		/// <param name="id">Unique ID of the specified object</param>
		void IDataObject.Remove(ICRMUser user, string id) {
			Remove(user, id);
		}

		/// <summary>
		/// Updates the event object.
		/// </summary>
		/// <param name="user">Current user</param>
		/// <param name="data">Event data to be updated in database</param>
		/// <returns>The new update date</returns>
		DateTime IDataObject.Update(ICRMUser user, DataSet data) {
			return Update(user, data);
		}

		#endregion

		#endregion

		#region FindOperations methods

		DataSet IFindOperations.Find(ICRMUser user, FilterBase filter, OrderBy orderBy,
		                             Parameters parameters, LoadMode loadMode) {
			Filters filters=new Filters();
			if(filter!=null)
				filters.Add(filter);
			// The isDeleted filter is always added next to the caller's filter. A null filter
			// leaves it as the only condition.
			filters.Add(new Filter(Columns.IsDeleted, Operator.Equal, false));
			return FindOperations.Find(user, filters, orderBy, parameters, loadMode, Table, new string[]{Columns.UniqueID}, "EventsGUIDs");
		}
		
		DataSet IFindOperations.Find(ICRMUser user, FilterBase filter, OrderBy orderBy,
									 Parameters parameters, LoadMode loadMode, bool includeDeleted) {
			Filters filters=new Filters();
			if(filter!=null)
				filters.Add(filter);
			// This is the only overload that can return logically deleted events.
			if (!includeDeleted)
				filters.Add(new Filter(Columns.IsDeleted, Operator.Equal, false));
			return FindOperations.Find(user, filters, orderBy, parameters, loadMode, Table, new string[]{Columns.UniqueID}, "EventsGUIDs");
		}
		
		DataSet IFindOperations.Find(ICRMUser user, FilterBase filter, OrderBy orderBy,
		                             Parameters parameters, LoadMode loadMode, 
		                             int startRecord, int maxRecordNr, out int virtualCount) {
			Filters filters=new Filters();
			if(filter!=null)
				filters.Add(filter);
			filters.Add(new Filter(Columns.IsDeleted, Operator.Equal, false));
			return FindOperations.Find(user, filters, orderBy, parameters, loadMode, Table, 
			                           new string[]{Columns.UniqueID}, "EventsGUIDs", startRecord,
			                           maxRecordNr, out virtualCount);
		}

		#endregion
	}
}
