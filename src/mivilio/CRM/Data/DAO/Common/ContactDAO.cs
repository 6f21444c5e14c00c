/*
 * Stores contacts in the contacts table and serves them through several data-access interfaces,
 * with each explicit interface member forwarding to a static method. Create stamps owner and audit
 * columns, inserts the row and its custom properties, commits, and then reloads the record through
 * GetData. Update runs an optimistic concurrency check on updateDate before writing, and Remove
 * sets isDeleted only after CheckCanDelete finds no open cases. Each write runs inside the thread
 * transaction: a DAOException is rethrown after rollback, and any other exception is wrapped in a
 * new DAOException.
 */
using System;
using System.Data;

using log4net;
using System.Reflection;

using mivilio.CRM.Data.View;
using mivilio.CRM.Data.DAO.Exceptions;
using mivilio.CRM.Security;

namespace mivilio.CRM.Data.DAO.Common
{
	internal class ContactDAO : IContactDAO, IDataObject, IActivityOperations, IAttachmentsSupport, IFindOperations
	{
		/// <summary>
		/// Only Create, Update and GetData write to this log; Remove rolls back without logging.
		/// </summary>
		private static readonly ILog _log = 
			LogManager.GetLogger( System.Reflection.MethodBase.GetCurrentMethod().DeclaringType );

		/// <summary>
		/// Table name used by every query here, including the subqueries in GetCases and GetOrders
		/// that map a contact key to its uniqueID.
		/// </summary>
		internal const string Table = "contacts";

		#region Columns Nested Class
		/// <summary>
		/// Database column names for the contacts table, used both as DataRow indexers and in query
		/// filters.
		/// </summary>
		internal class Columns
		{
			public const string Key = "contactID";
			public const string UniqueID = "uniqueID";
			public const string AccountID = "accountID";
			public const string FirstName = "firstName";
			public const string LastName = "lastName";
			public const string Email = "email";
			public const string Phone = "telefon";
			public const string Fax = "fax";
			public const string Handy = "handy";
			public const string Address = "address";
			public const string City = "city";
			public const string Postcode = "postcode";
			public const string State = "state";
			public const string Country = "country";
			public const string IsDeleted = "isDeleted";
			public const string OwnerID = "ownerID";
			public const string CreateDate = "createDate";
			public const string CreatedByID = "createdByID";
			public const string UpdateDate = "updateDate";
			public const string UpdatedByID = "updatedByID";
		}
		#endregion

		#region IDataObject Members

		/// <summary>
		/// Expects data.Tables[0] to hold the new contact, and stamps the audit fields on its first
		/// row only. The return value is a fresh read of the stored record, not the DataSet that
		/// was passed in.
		/// </summary>
		internal static DataSet Create( ICRMUser user, DataSet data )
		{
			string uniqueID = Guid.NewGuid().ToString();

			DataTable dtContact = data.Tables[0];
			DataRow dr = dtContact.Rows[ 0 ];
			
			try
			{
				TransactionManager.BeginThreadTransaction();

				string userId = user.UniqueID;

				dr[Columns.UniqueID] = uniqueID;
				dr[Columns.OwnerID] = userId;
				dr[Columns.CreateDate] = DateTime.Now;
				dr[Columns.CreatedByID] = userId;
				dr[Columns.UpdateDate] = DateTime.Now;
				dr[Columns.UpdatedByID] = userId;
				
				// Passing Key as an ignored column leaves contactID as a null entry in the column
				// list, so DataObject.Insert does not write that column.
				DataObject.Insert( dtContact, Table, new string[]{Columns.Key} );

				DAOManager.GetInstance().CustomProperties.CreateCustomProperties(user, data, 
					"contact", Table, Columns.UniqueID, uniqueID );

				TransactionManager.CommitThreadTransaction();
			}
			catch( DAOException ex )
			{
				TransactionManager.RollbackThreadTransaction();
				_log.Error("Error creating Contact object!", ex);
				throw;
			}
			catch( Exception ex )
			{
				TransactionManager.RollbackThreadTransaction();
				_log.Error("Error creating Contact object!", ex);
				throw new DAOException(ex);
			}
			
			// Runs after the commit and outside the try block, so a failed reload raises GetData's
			// own DAOException and does not undo the insert.
			return GetData(user, uniqueID);
		}

		/// <summary>
		/// Returns the new updateDate, which the caller needs to keep: the next Update compares the
		/// row's updateDate against the stored value.
		/// </summary>
		private static DateTime Update( ICRMUser user, DataSet data )
		{
			string userId = user.UniqueID;

			DataTable dtContact = data.Tables[0];
			DataRow dr = dtContact.Rows[ 0 ];
			dr[Columns.UpdatedByID] = userId;
			string uniqueID = (string)dr[Columns.UniqueID];

			// The caller's last-known timestamp for the optimistic check below. This cast throws
			// if the row has no updateDate, and the error surfaces as a wrapped DAOException.
			DateTime dt = (DateTime)dr[Columns.UpdateDate];
            
			Query q = new Query();
			q.Select.Add( new SelectColumn(Table, Columns.UpdateDate) );
			q.Where.Add( new Filter(Columns.UniqueID, Operator.Equal, uniqueID) );
          
			try
			{
				TransactionManager.BeginThreadTransaction();

				using( DataSet ds = DAOManager.GetInstance().Database.ExecuteQuery(q, Table ) )
				{
					if( ds.Tables.Count != 1 )
						throw new Exception( string.Format( "Unexpected exception. DataSet contains {0} tables and 1 expected.", ds.Tables.Count ) );

					using( DataTable dtContactDate = ds.Tables[0] )
					{
						if( dtContactDate.Rows.Count != 1 )
							throw new Exception( string.Format( 
								"Unexpected exception. The object {0} to be updated doesn't exist or is persisted multiple times {1}.", uniqueID, dtContactDate.Rows.Count ) );

						DateTime dtRow = (DateTime)dtContactDate.Rows[0][0];

						// Allows 50 ms of slack. With a held value of 10:00:00.000, a stored value
						// of .040 passes, while a stored value of .060 throws
						// ObjectOutOfDateException and rolls back.
						if( dt.AddMilliseconds(50) < dtRow )
							throw new ObjectOutOfDateException( new DBObject("Contact", dr[Columns.UniqueID].ToString()), dtRow );
					}
				}

				DAOManager.GetInstance().CustomProperties.UpdateCustomProperties(user, data, 
					"contact", Table, Columns.UniqueID, uniqueID);
      
				// Set only after the concurrency check passes, so a rejected update leaves the
				// caller's row unchanged.
				DateTime now = DateTime.Now;
				dr[Columns.UpdateDate] = now;
      
				// DataObject.Update adds the key columns to the ignored set, so uniqueID appears
				// only in the WHERE clause and contactID is never written.
				DataObject.Update( dtContact, Table, new string[]{Columns.Key}, new string[]{Columns.UniqueID} );

				TransactionManager.CommitThreadTransaction();

				return now;
			}
			catch( DAOException ex )
			{
				TransactionManager.RollbackThreadTransaction();
				_log.Error("Error updating Contact object!", ex);
				throw;
			}
			catch( Exception ex )
			{
				TransactionManager.RollbackThreadTransaction();
				_log.Error("Error updating Contact object!", ex);
				throw new DAOException(ex);
			}
		}

		/// <summary>
		/// Soft delete: the row stays in the table with isDeleted set to true. Running
		/// CheckCanDelete inside the transaction means a RemoveException rolls back before any
		/// write.
		/// </summary>
		internal static void Remove( ICRMUser user, string id )
		{
			try
			{
				TransactionManager.BeginThreadTransaction();

				CheckCanDelete( user, id );

				string[] columns = new string[]{Columns.IsDeleted};
				object[] values = new object[]{true};

				DataObject.Update( Table, columns, values, Columns.UniqueID, id );

				TransactionManager.CommitThreadTransaction();
			}
			catch( DAOException )
			{
				TransactionManager.RollbackThreadTransaction();
				throw;
			}
			catch( Exception ex )
			{
				TransactionManager.RollbackThreadTransaction();
				throw new DAOException(ex);
			}
		}
		
		#endregion

		#region Private methods

		/// <summary>
		/// Returns quietly when the contact has no non-deleted cases. Otherwise it throws a
		/// RemoveException that lists every blocking case as a Case DBObject.
		/// </summary>
		private static void CheckCanDelete( ICRMUser user, string id )
		{
			DataSet dsCases = GetCases( user, id );

			// GetCases names its result table CasesGUIDs, which is why that name is looked up
			// here.
			if( dsCases == null || dsCases.Tables.Count == 0 || dsCases.Tables["CasesGUIDs"].Rows.Count == 0 )
				return;

			DBObject[] objects = new DBObject[dsCases.Tables[0].Rows.Count];
			
			DataTable dt = dsCases.Tables[0];
			for( int j = 0; j < dt.Rows.Count; j++ )
				objects[j] = new DBObject( "Case", dt.Rows[j]["uniqueID"].ToString() );

			throw new RemoveException( new DBObject("Contact", id), objects );
		}

		/// <summary>
		/// The id may be either form: text that parses as a Guid is matched against uniqueID, and
		/// anything else is matched against contactID.
		/// </summary>
		private static DataSet GetData( ICRMUser user, string id )
		{
			Query q = new Query();
			q.Select.Add( new SelectTable(Table) );

			try
			{
				Guid guid = new Guid( id );
				q.Where.Add( new Filter(Table, Columns.UniqueID, Operator.Equal, guid) );
			}
			catch( FormatException )
			{
				q.Where.Add( new Filter(Table, Columns.Key, Operator.Equal, id) );
			}

			try
			{
				TransactionManager.BeginThreadTransaction();

				DataSet ds = DAOManager.GetInstance().Database.ExecuteQuery(q, Table );

				// Anything other than exactly one match, zero or several, is reported as an
				// invalid id and reaches the caller as a DAOException.
				if( ds.Tables[Table].Rows.Count != 1 )
					throw new Exception( "Invalid Contact ID!" );

				String objectID = (String)ds.Tables[Table].Rows[0][Columns.UniqueID];
				
				// Custom properties are read by the row's uniqueID even when the lookup used
				// contactID, and the table is added only when it has rows.
				DataTable dt = DAOManager.GetInstance().CustomProperties.ReadCustomProperties(user, "contact", objectID);
				if( dt.Rows.Count > 0 )
					ds.Tables.Add( dt );

				TransactionManager.CommitThreadTransaction();

				return ds;
			}
			catch( DAOException ex)
			{
				TransactionManager.RollbackThreadTransaction();
				_log.Error("Error getting Contact object!", ex);
				throw;
			}
			catch( Exception ex)
			{
				TransactionManager.RollbackThreadTransaction();
				_log.Error("Error getting Contact object!", ex);
				throw new DAOException(ex);
			}
		}

		/// <summary>
		/// Returns the uniqueIDs of non-deleted cases whose contactID equals id, in a table named
		/// CasesGUIDs.
		/// </summary>
		private static DataSet GetCases( ICRMUser user, string id )
		{
			Query q = new Query();
			
			q.Select.Add( new SelectColumn( "cases", "uniqueID" ) );

			try
			{
				// If building these filters throws a FormatException, the catch block compares
				// contactID with a subquery that resolves the contact key to its uniqueID.
				q.Where.Add( new Filter("cases", "contactID", Operator.Equal, id ) );
				q.Where.Add( new Filter("cases", "isDeleted", Operator.Equal, false ) );
			}
			catch( FormatException )
			{
				// The ID is the contact key.
				Query sq = new Query( SubqueryCondition.None );
				sq.Select.Add( new SelectColumn(Table, ContactDAO.Columns.UniqueID) );
				sq.Where.Add( new Filter(ContactDAO.Columns.Key, Operator.Equal, id) );

				q.Where.Add( new Filter("cases", "contactID", Operator.Equal, sq ) );
				q.Where.Add( new Filter("cases", "isDeleted", Operator.Equal, false ) );
			}

			return DAOManager.GetInstance().Database.ExecuteQuery( q, "CasesGUIDs" );
		}

		/// <summary>
		/// Same shape as GetCases, but reads MSCRMORDERS and names its result table OrdersGUIDs.
		/// </summary>
		private static DataSet GetOrders( ICRMUser user, string id )
		{
			Query q = new Query();
			
			q.Select.Add( new SelectColumn( "MSCRMORDERS", "uniqueID" ) );

			try
			{
				q.Where.Add( new Filter("MSCRMORDERS", "contactID", Operator.Equal, id ) );
				q.Where.Add( new Filter("MSCRMORDERS", "isDeleted", Operator.Equal, false ) );
			}
			catch( FormatException )
			{
				// The ID is the contact key.
				Query sq = new Query( SubqueryCondition.None );
				sq.Select.Add( new SelectColumn(Table, ContactDAO.Columns.UniqueID) );
				sq.Where.Add( new Filter(ContactDAO.Columns.Key, Operator.Equal, id) );

				q.Where.Add( new Filter("MSCRMORDERS", "contactID", Operator.Equal, sq ) );
				q.Where.Add( new Filter("MSCRMORDERS", "isDeleted", Operator.Equal, false ) );
			}

			return DAOManager.GetInstance().Database.ExecuteQuery( q, "OrdersGUIDs" );
		}

		#endregion

		#region IContactDAO Members

		DataSet IContactDAO.GetCases(ICRMUser user, string id)
		{
			return GetCases( user, id );
		}

		DataSet IContactDAO.GetOrders(ICRMUser user, string id)
		{
			return GetOrders( user, id );
		}

		#endregion

		#region IDataObject Members

		DataSet IDataObject.Create(ICRMUser user, DataSet data)
		{
			return Create( user, data );
		}

		DataSet IDataObject.GetData(ICRMUser user, string id)
		{
			return  GetData( user, id );
		}

		void IDataObject.Remove(ICRMUser user, string id)
		{
			Remove( user, id );
		}

		DateTime IDataObject.Update(ICRMUser user, DataSet data)
		{
			return Update( user, data );
		}

		#endregion

		#region IFindOperations Members

		/// <summary>
		/// Always hides soft-deleted contacts. The caller's optional filter is added to the same
		/// Filters collection, and results come back as uniqueIDs in ContactsGUIDs.
		/// </summary>
		DataSet IFindOperations.Find(ICRMUser user, FilterBase filter, OrderBy orderBy, Parameters parameters, LoadMode loadMode)
		{
			Filters fc = new Filters();
			if( filter != null )
				fc.Add( filter );
			fc.Add( new Filter("isDeleted", Operator.Equal, false) );

			return FindOperations.Find( user, fc, orderBy, parameters, loadMode, Table, new string[]{"uniqueID"}, "ContactsGUIDs" );
		}

		/// <summary>
		/// Same as the overload above, except that includeDeleted set to true omits the isDeleted
		/// filter so removed contacts are returned too.
		/// </summary>
		DataSet IFindOperations.Find(ICRMUser user, FilterBase filter, OrderBy orderBy, Parameters parameters, LoadMode loadMode, bool includeDeleted)
		{
			Filters fc = new Filters();
			if( filter != null )
				fc.Add( filter );
			if( !includeDeleted )
				fc.Add( new Filter("isDeleted", Operator.Equal, false) );

			return FindOperations.Find( user, fc, orderBy, parameters, loadMode, Table, new string[]{"uniqueID"}, "ContactsGUIDs" );
		}

		/// <summary>
		/// Paged variant that always excludes deleted contacts. FindOperations fills virtualCount
		/// through the out parameter.
		/// </summary>
		DataSet IFindOperations.Find(ICRMUser user, FilterBase filter, OrderBy orderBy, Parameters parameters, LoadMode loadMode, int startRecord, int maxRecordNr, out int virtualCount)
		{
			Filters fc = new Filters();
			if( filter != null )
				fc.Add( filter );
			fc.Add( new Filter("isDeleted", Operator.Equal, false) );

			return FindOperations.Find( user, fc, orderBy, parameters, loadMode, Table, new string[]{"uniqueID"}, "ContactsGUIDs", startRecord, maxRecordNr, out virtualCount );
		}

		#endregion

		#region IActivityOperations Members

		/// <summary>
		/// The user argument is not passed on; activities are looked up by id alone.
		/// </summary>
		DataSet IActivityOperations.GetCompletedActivities(ICRMUser user, string id)
		{
			return ActivityOperations.GetCompletedActivities( id );
		}

		DataSet IActivityOperations.GetOpenActivities(ICRMUser user, string id)
		{
			return ActivityOperations.GetOpenActivities( id );
		}

		DataSet IActivityOperations.GetNotes(ICRMUser user, string id)
		{
			return ActivityOperations.GetNotes( id );
		}
		#endregion

		#region IAttachmentsSupport Members

		/// <summary>
		/// Attachment lookup is also by id alone, with no user check at this level.
		/// </summary>
		DataSet IAttachmentsSupport.GetAttachments(ICRMUser user, string id)
		{
			return AttachmentsSupport.GetAttachments( id );
		}

		#endregion
	}
}
