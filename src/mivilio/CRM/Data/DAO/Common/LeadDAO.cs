/*
 * Stores and reads leads in the leads table and turns a lead into a contact and, if asked, an
 * account. Writes run inside a thread transaction through TransactionManager that is committed on
 * success and rolled back on failure; other exceptions are wrapped in DAOException, while
 * DAOExceptions are rethrown unchanged. Create checks the license limit, stamps owner and audit
 * columns, then re-reads the new row through GetData. Update compares update dates before it
 * writes, and Remove only sets the deleted flag. Conversion reads the lead, builds account and
 * contact rows from its fields, records their IDs and a convert date on the lead, then copies its
 * bo2bo links.
 */
using System;
using System.Data;
using System.Reflection;

using log4net;

using mivilio.CRM.Data.DAO;
using mivilio.CRM.Data.View;
using mivilio.CRM.Data.DAO.Exceptions;
using mivilio.CRM.Security;
using mivilio.CRM.Licensing.Exceptions;

namespace mivilio.CRM.Data.DAO.Common {
	/// <summary>
	/// Database access operations for Lead object
	/// </summary>
	internal class LeadDAO : ILeadDAO, IDataObject, IActivityOperations, IAttachmentsSupport, IFindOperations {
		/// <summary>
		/// Name of the table used by every query and write in this class.
		/// </summary>
		internal const string Table = "leads";

		/// <summary>
		/// Column names of the leads table, shared by queries, filters and row access; each
		/// constant must match the stored column name exactly.
		/// </summary>
		internal class Columns {
			public const string Key = "leadID";
			public const string UniqueID = "uniqueID";
			public const string CompanyName = "companyName";
			public const string FirstName = "firstName";
			public const string LastName = "lastName";
			public const string Industry = "industry";
			public const string Address = "address";
			public const string City = "city";
			public const string Postcode = "postcode";
			public const string State = "state";
			public const string Country = "country";
			/// <summary>
			/// The phone column is stored as "telefon", so this constant and the name used here
			/// differ.
			/// </summary>
			public const string Phone = "telefon";
			public const string Fax = "fax";
			public const string Email = "email";
			public const string WebPage = "webpage";
			public const string Cellphone = "cellphone";
			public const string IsDeleted = "isDeleted";
			public const string ConvertDate = "convertDate";
			public const string AccountID = "accountID";
			public const string ContactID = "contactID";
			public const string OwnerID = "ownerID";
			public const string CreateDate = "createDate";
			public const string CreatedByID = "createdByID";
			public const string UpdateDate = "updateDate";
			public const string UpdatedByID = "updatedByID";
		}

		/// <summary>
		/// Logger named after the declaring type, used to record failures before they are rethrown.
		/// </summary>
		static readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		/// <summary>
		/// Read Lead object
		/// </summary>
		/// <param name="user">The current logged-in user</param>
		/// <param name="id">Lead ID or UniqueID</param>
		/// <returns>Dataset containing Lead info</returns>
		private static DataSet GetData(ICRMUser user, string id) {
			// Selects every column of the leads table; which rows are selected depends on whether
			// id parses as a GUID.
			Query query = new Query();

			query.Select.Add(new SelectTable(Table));

			// If id parses as a GUID, it is matched against uniqueID and converted leads are
			// excluded. Otherwise the FormatException branch matches id against the leadID key
			// column, where converted leads are not excluded.
			try	{
				//id is GUID meaning is uniqueID
				Guid guid = new Guid(id);

				// For example, a new lead's GUID string selects its row, but after DoConvert sets
				// convertDate the same GUID no longer matches.
				query.Where.Add(new Filter(Table, Columns.UniqueID, Operator.Equal, guid));

				//Converted Leads are accesible only by AccountDAO or ContactDAO
				query.Where.Add(
					new Filter(
					Table,
					Columns.ConvertDate,
					Operator.IsNull,
					null
					)
					);
			} catch	(FormatException) {
				//Id is lead.ID
				query.Where.Add(
					new Filter(
					Table, 
					Columns.Key, 
					Operator.Equal, 
					id
					)
					);
			}

			// The query and the custom property read share one thread transaction, so a failure in
			// either rolls back both.
			try	{
				TransactionManager.BeginThreadTransaction();
				DataSet dsLead = DAOManager.GetInstance().Database.ExecuteQuery(
					query,
					Table
					);

				//Only one object expected to be returned
				if(dsLead.Tables[Table].Rows.Count != 1)
					throw new Exception("Invalid Lead ID!");

				// The stored uniqueID links the lead to its custom properties, even when the lead
				// was looked up by its numeric key.
				string uniqueID = (string)dsLead.Tables[Table].Rows[0][Columns.UniqueID];

				//Read custom properties
				DataTable dtCustomProperties = DAOManager.GetInstance().CustomProperties.ReadCustomProperties(user, "lead", uniqueID);
				// The custom property table is added only when it has rows, so callers must not
				// expect it to be present.
				if(dtCustomProperties.Rows.Count > 0)
					dsLead.Tables.Add(dtCustomProperties);

				TransactionManager.CommitThreadTransaction();
				return dsLead;
			} catch(DAOException dao) {
				TransactionManager.RollbackThreadTransaction();
				_log.Error("Error getting Lead object!", dao);
				throw;
			} catch(Exception ex) {
				TransactionManager.RollbackThreadTransaction();
				_log.Error("Error getting Lead object!", ex);
				throw new DAOException(ex);
			}
		}

		/// <summary>
		/// Create a new Lead object
		/// </summary>
		/// <param name="user">The current logged-in user</param>
		/// <param name="data">Dataset containing the Lead info to be created</param>
		/// <returns>Dataset containing the newly created Lead</returns>
		private static DataSet Create(ICRMUser user, DataSet data) {
			// A new GUID becomes the lead's uniqueID and is later used to re-read the stored row.
			string uniqueID = Guid.NewGuid().ToString();
			// Only the first row of the first table is written; any other rows are ignored.
			DataTable dt = data.Tables[0];
			DataRow dr = dt.Rows[0];
			string ownerID;

			try {
				TransactionManager.BeginThreadTransaction();

				// The limit check runs inside the same transaction as the insert.
				if(IsLeadsLimitReached(user))
					throw new LimitReachedException(String.Format("The Leads limit of {0} was reached!", DAOManager.GetInstance().License.LeadsLimit));

				// The current user becomes owner, creator and updater, and both dates are set to
				// the current time. Any values the caller supplied for these columns are
				// overwritten.
				ownerID = user.UniqueID;
				dr[Columns.UniqueID] = uniqueID;
				dr[Columns.OwnerID] = ownerID;
				dr[Columns.CreateDate] = DateTime.Now;
				dr[Columns.CreatedByID] = ownerID;
				dr[Columns.UpdateDate] = DateTime.Now;
				dr[Columns.UpdatedByID] = ownerID;

				DataObject.Insert(dt, Table, new string[] { Columns.Key });
				// Custom properties are stored under the same uniqueID, so they commit or roll
				// back together with the lead row.
				DAOManager.GetInstance().CustomProperties.CreateCustomProperties(user, data, "lead", Table, Columns.UniqueID, uniqueID);

				TransactionManager.CommitThreadTransaction();
			} catch(DAOException dao) {
				TransactionManager.RollbackThreadTransaction();
				_log.Error("Error creating Lead object!", dao);
				throw;
			} catch(LimitReachedException) {
				TransactionManager.RollbackThreadTransaction();
				throw;
			} catch(Exception ex) {
				TransactionManager.RollbackThreadTransaction();
				_log.Error("Error creating Lead object!", ex);
				throw new DAOException(ex);
			}

			//Read newly created object
			return GetData(user, uniqueID);
		}

		/// <summary>
		/// Update a Lead object
		/// </summary>
		/// <param name="user">The current logged-in user</param>
		/// <param name="data">Dataset containing the Lead info to be updated</param>
		private static DateTime Update(ICRMUser user, DataSet data) {
			string ownerID = user.UniqueID;
			DataTable dt = data.Tables[0];
			DataRow dr = dt.Rows[0];
			// The updater column is set on the caller's row before any check runs.
			dr[Columns.UpdatedByID] = ownerID;

			string uniqueID = (string)dr[Columns.UniqueID];
			// The caller's row must still hold the update date it was read with; this is the
			// baseline for the check below.
			DateTime oldUpdatedDate = (DateTime)dr[Columns.UpdateDate];
			Query query = new Query();
			query.Select.Add(new SelectColumn(Table, Columns.UpdateDate));
			query.Where.Add(new Filter(Columns.UniqueID, Operator.Equal, uniqueID));

			try {
				TransactionManager.BeginThreadTransaction();
				using(DataSet ds = DAOManager.GetInstance().Database.ExecuteQuery(query, Table)) {
					// Exactly one table with exactly one row is required; no match or duplicate
					// uniqueIDs throw before anything is written.
					if(ds.Tables.Count != 1)
						throw new Exception(String.Format("Unexpected exception. DataSet contains {0} tables and 1 expected.",
							ds.Tables.Count));
					using(DataTable t = ds.Tables[0]) {
						if(t.Rows.Count != 1)
							throw new Exception(String.Format(
								"Unexpected exception. The object {0} to be updated doesn't exist or is persisted multiple times {1}.",
								uniqueID,
								t.Rows.Count)
								);
						// A gap of up to 50 ms is tolerated. For example, with a caller date of
						// 10:00:00.000, a stored date of 10:00:00.040 passes, while 10:00:00.060
						// throws ObjectOutOfDateException because someone else saved in between.
						if(oldUpdatedDate.AddMilliseconds(50) < (DateTime)t.Rows[0][0])
							throw new ObjectOutOfDateException(new DBObject("Lead", dr[Columns.UniqueID].ToString()), (DateTime)t.Rows[0][0]);
					}
				}

				// Custom properties are written before the lead row, within the same transaction.
				DAOManager.GetInstance().CustomProperties.UpdateCustomProperties(user, data, "lead", Table, Columns.UniqueID, uniqueID);

				// The new date is written into the row and also returned, so the caller's next
				// update compares against it.
				DateTime newDate = DateTime.Now;
				dr[Columns.UpdateDate] = newDate;
				DataObject.Update(dt, Table, new string[] { Columns.Key }, new string[] { Columns.UniqueID });

				TransactionManager.CommitThreadTransaction();
				return newDate;
			} catch(DAOException dao) {
				TransactionManager.RollbackThreadTransaction();
				_log.Error("Error updating Lead object!", dao);
				throw;
			} catch(Exception ex) {
				TransactionManager.RollbackThreadTransaction();
				_log.Error("Error updating Lead object!", ex);
				throw new DAOException(ex);
			}
		}

		/// <summary>
		/// Delete Lead object
		/// </summary>
		/// <param name="user">The current logged-in user</param>
		/// <param name="id">Lead unique ID</param>
		internal static void Remove(ICRMUser user, string id) {
			try {
				TransactionManager.BeginThreadTransaction();
				DataObject.Update(Table, new string[]{Columns.IsDeleted}, new object[]{true}, Columns.UniqueID, id);
				TransactionManager.CommitThreadTransaction();
			} catch(DAOException dao) {
				TransactionManager.RollbackThreadTransaction();
				_log.Error("Error deleting Lead object!", dao);
				throw;
			} catch(Exception ex) {
				TransactionManager.RollbackThreadTransaction();
				_log.Error("Error deleting Lead object!", ex);
				throw new DAOException(ex);
			}
		}

		/// <summary>
		/// Returns true when the leads table already holds at least as many rows as the license
		/// allows. A negative limit means unlimited.
		/// </summary>
		internal static bool IsLeadsLimitReached(ICRMUser user) {
			//Unlimited leads
			if(DAOManager.GetInstance().License.LeadsLimit  < 0)
				return false;

			Query query = new Query();

			//Count all leads
			query.Select.Add(
				new SelectColumn(
				AggregateFunc.Count,
				Table,
				Columns.UniqueID,
				"LEADS_COUNT"
				)
				);

			DataSet ds = DAOManager.GetInstance().Database.ExecuteQuery(query, "LeadsCount");

			// For example, with a limit of 100, 99 rows return false and 100 rows return true, so
			// the 101st Create fails. A limit of 0 makes every Create fail.
			int accNumber = (int)ds.Tables[0].Rows[0][0];
			return accNumber >= DAOManager.GetInstance().License.LeadsLimit;
		}

		/// <summary>
		/// Converts a lead into a new contact and, when createAccount is set, a new account, all
		/// inside one thread transaction. The ref parameters are assigned only after commit, so on
		/// failure they keep their previous values.
		/// </summary>
		private void DoConvert(ICRMUser user, string leadID, ref DataSet contactDS, bool createAccount, string accountName, ref DataSet accountDS) {
			try {
				TransactionManager.BeginThreadTransaction();

				//Get lead data
				DataSet ds = GetData(user, leadID);
				if(ds.Tables[Table].Rows.Count == 0)
					return;

				DataRow drLead = ds.Tables[Table].Rows[0];

				// accountID stays null when no account is created; the contact then gets no
				// account and no account links are copied.
				string accountID = null;
				DataSet newAccountDS = null;
				//create account
				if(createAccount) {
					newAccountDS = new DataSet();
					DataTable dtAccount = newAccountDS.Tables.Add("accounts");
					dtAccount.Columns.Add("name", typeof(string));
					dtAccount.Columns.Add("telefon", typeof(string));
					dtAccount.Columns.Add("webpage", typeof(string));
					dtAccount.Columns.Add("industry", typeof(string));
					dtAccount.Columns.Add("address", typeof(string));
					dtAccount.Columns.Add("city", typeof(string));
					dtAccount.Columns.Add("postcode", typeof(string));
					dtAccount.Columns.Add("state", typeof(string));
					dtAccount.Columns.Add("country", typeof(string));

					//system group
					dtAccount.Columns.Add("uniqueID", typeof(string));
					dtAccount.Columns.Add("ownerID", typeof(string));
					dtAccount.Columns.Add("createDate", typeof(DateTime));
					dtAccount.Columns.Add("createdByID", typeof(string));
					dtAccount.Columns.Add("updateDate", typeof(DateTime));
					dtAccount.Columns.Add("updatedByID", typeof(string));

					// Chooses the account name. A non-blank accountName is used as given, without
					// trimming; otherwise a non-blank company name is used; otherwise the last
					// name. For example, an accountName of "  " with company "Acme" gives "Acme".
					// A DBNull company converts to an empty string and falls through to the last
					// name.
					string name = (accountName != null && accountName.Trim().Length > 0) ? accountName : string.Empty;
					if(name.Length == 0) {
						if(drLead[Columns.CompanyName] != null && drLead[Columns.CompanyName].ToString().Trim().Length > 0)
							name = drLead[Columns.CompanyName].ToString();
						else
							name = drLead[Columns.LastName].ToString();
					}

					// Values are given in column order; the six system columns that are not
					// supplied get default values in the DataRow.
					dtAccount.Rows.Add(
						name,
						drLead[Columns.Phone],
						drLead[Columns.WebPage],
						drLead[Columns.Industry],
						drLead[Columns.Address],
						drLead[Columns.City],
						drLead[Columns.Postcode],
						drLead[Columns.State],
						drLead[Columns.Country]
						);
					newAccountDS = AccountDAO.Create(user, newAccountDS);
					// The account's uniqueID is taken from the dataset returned by
					// AccountDAO.Create and is stored on both the contact and the lead.
					accountID = newAccountDS.Tables[0].Rows[0]["uniqueID"].ToString();
				}

				//create contact
				DataSet newContactDS = new DataSet();
				DataTable dtContact = newContactDS.Tables.Add("contacts");
				dtContact.Columns.Add("accountID", typeof(string));
				dtContact.Columns.Add("firstName", typeof(string));
				dtContact.Columns.Add("lastName", typeof(string));
				dtContact.Columns.Add("email", typeof(string));
				dtContact.Columns.Add("telefon", typeof(string));
				dtContact.Columns.Add("fax", typeof(string));
				// The contact's "handy" column receives the lead's cellphone value.
				dtContact.Columns.Add("handy", typeof(string));
				dtContact.Columns.Add("address", typeof(string));
				dtContact.Columns.Add("city", typeof(string));
				dtContact.Columns.Add("postcode", typeof(string));
				dtContact.Columns.Add("state", typeof(string));
				dtContact.Columns.Add("country", typeof(string));

				//system group
				dtContact.Columns.Add("uniqueID", typeof(string));
				dtContact.Columns.Add("ownerID", typeof(string));
				dtContact.Columns.Add("createDate", typeof(DateTime));
				dtContact.Columns.Add("createdByID", typeof(string));
				dtContact.Columns.Add("updateDate", typeof(DateTime));
				dtContact.Columns.Add("updatedByID", typeof(string));

				// The value order must match the column order above; accountID goes first.
				dtContact.Rows.Add(
					accountID,
					drLead[Columns.FirstName],
					drLead[Columns.LastName],
					drLead[Columns.Email],
					drLead[Columns.Phone],
					drLead[Columns.Fax],
					drLead[Columns.Cellphone],
					drLead[Columns.Address],
					drLead[Columns.City],
					drLead[Columns.Postcode],
					drLead[Columns.State],
					drLead[Columns.Country]
					);

				newContactDS = ContactDAO.Create(user, newContactDS);
				string contactID = newContactDS.Tables[0].Rows[0]["uniqueID"].ToString();

				//mark lead as converted
				DataObject.Update(
					Table, 
					new string[]{Columns.ConvertDate, Columns.AccountID, Columns.ContactID},
					new object[]{DateTime.Now, accountID, contactID}, 
					Columns.UniqueID, 
					leadID 
					);

				// Runs after the lead is marked, so any failure in copying the links rolls back
				// the whole conversion.
				CopyRelatedToObjects(user, leadID, contactID, accountID);

				TransactionManager.CommitThreadTransaction();
				// accountDS is left unchanged when no account was created.
				if(createAccount)
					accountDS = newAccountDS;
				contactDS = newContactDS;
			} catch(DAOException dao) {
				TransactionManager.RollbackThreadTransaction();
				_log.Error("Error converting Lead object!", dao);
				throw;
			} catch(Exception ex) {
				TransactionManager.RollbackThreadTransaction();
				_log.Error("Error converting Lead object!", ex);
				throw new DAOException(ex);
			}
		}

		/// <summary>
		/// Copies every bo2bo link in which the lead is master: each one gets a copy with the
		/// contact as master, and another with the account as master when accountID is not empty.
		/// The lead's own links are kept.
		/// </summary>
		private static void CopyRelatedToObjects(ICRMUser user, string leadID, string contactID, string accountID) {
			//Insert related objects
			Query query = new Query();
			query.Select.Add(new SelectColumn("bo2bo", "slaveBOGUID"));
			query.Select.Add(new SelectColumn("bo2bo", "slaveBOType"));
			query.Where.Add(new Filter("bo2bo", "masterBOGUID", Operator.Equal, leadID));

			// The link query runs before this method's transaction begins.
			DataSet dsRelatedTo = DAOManager.GetInstance().Database.ExecuteQuery(query, "RelatedTo");

			// With no result table, nothing is inserted and no transaction is begun.
			if(dsRelatedTo != null && dsRelatedTo.Tables.Count > 0) {
				try {
					TransactionManager.BeginThreadTransaction();

					foreach(DataRow row in dsRelatedTo.Tables[0].Rows) {
						NonQuery nonQuery = new NonQuery();
						nonQuery.Insert = "bo2bo";
						nonQuery.Values.Add("masterBOGUID", contactID);
						nonQuery.Values.Add("masterBOType", "mivilio.CRM.Data.Contact");
						nonQuery.Values.Add("slaveBOGUID", row["slaveBOGUID"].ToString());
						nonQuery.Values.Add("slaveBOType", row["slaveBOType"].ToString());

						DAOManager.GetInstance().Database.ExecuteNonQuery(nonQuery);

						// Both null and empty accountID skip the account copy.
						if(accountID != null && accountID != String.Empty) {
							nonQuery = new NonQuery();
							nonQuery.Insert = "bo2bo";
							nonQuery.Values.Add("masterBOGUID", accountID);
							nonQuery.Values.Add("masterBOType", "mivilio.CRM.Data.Account");
							nonQuery.Values.Add("slaveBOGUID", row["slaveBOGUID"].ToString());
							nonQuery.Values.Add("slaveBOType", row["slaveBOType"].ToString());

							DAOManager.GetInstance().Database.ExecuteNonQuery(nonQuery);
						}
					}

					TransactionManager.CommitThreadTransaction();
				} catch(DAOException) {
					TransactionManager.RollbackThreadTransaction();
					throw;
				} catch(Exception ex) {
					TransactionManager.RollbackThreadTransaction();
					throw new DAOException(ex);
				}
			}
		}

		#region ILeadDAO Members

		/// <summary>
		/// Explicit interface implementation; the conversion work is done in DoConvert.
		/// </summary>
		void ILeadDAO.Convert(ICRMUser user, string leadID, ref DataSet contactDS, bool createAccount, string accountName, ref DataSet accountDS) {
			DoConvert(user, leadID, ref contactDS, createAccount, accountName, ref accountDS);
		}
		#endregion


		#region IDataObject Members

		/// <summary>
		/// The interface members below only forward to the static methods above, which lets other
		/// classes call the static Remove directly.
		/// </summary>
		DataSet IDataObject.Create(ICRMUser user, DataSet data) {
			return Create(user, data);
		}

		DataSet IDataObject.GetData(ICRMUser user, string id) {
			return GetData(user, id);
		}

		void IDataObject.Remove(ICRMUser user, string id) {
			Remove(user, id);
		}

		DateTime IDataObject.Update(ICRMUser user, DataSet data) {
			return Update(user, data);
		}

		#endregion

		#region IFindOperations Members
		/// <summary>
		/// The caller's filter, when given, is combined with filters for non-deleted and
		/// unconverted leads; results are keyed by uniqueID under "LeadsGUIDs".
		/// </summary>
		DataSet IFindOperations.Find(ICRMUser user, FilterBase filter, OrderBy orderBy, Parameters parameters, LoadMode loadMode) {
			Filters exFilters = new Filters();
			if(filter != null)
				exFilters.Add(filter);
			exFilters.Add(new Filter(Columns.IsDeleted, Operator.Equal, false));
			exFilters.Add(new Filter(Columns.ConvertDate, Operator.IsNull, null));

			return FindOperations.Find(
				user, 
				exFilters, 
				orderBy, 
				parameters, 
				loadMode, 
				Table, 
				new string[] { Columns.UniqueID },
				"LeadsGUIDs"
				);
		}

		DataSet IFindOperations.Find(ICRMUser user, FilterBase filter, OrderBy orderBy, Parameters parameters, LoadMode loadMode, bool includeDeleted) {
			Filters exFilters = new Filters();
			if(filter != null)
				exFilters.Add(filter);
			// includeDeleted only drops the deleted filter; converted leads are still excluded.
			if(!includeDeleted)
				exFilters.Add(new Filter(Columns.IsDeleted, Operator.Equal, false));
			exFilters.Add(new Filter(Columns.ConvertDate, Operator.IsNull, null));

			return FindOperations.Find(
				user, 
				exFilters, 
				orderBy, 
				parameters, 
				loadMode, 
				Table, 
				new string[] { Columns.UniqueID },
				"LeadsGUIDs"
				);
		}

		/// <summary>
		/// Paged form: startRecord and maxRecordNr select the page and FindOperations reports the
		/// total count in virtualCount; the deleted and converted filters are the same as in the
		/// first overload.
		/// </summary>
		DataSet IFindOperations.Find(ICRMUser user, FilterBase filter, OrderBy orderBy, Parameters parameters, LoadMode loadMode, int startRecord, int maxRecordNr, out int virtualCount) {
			Filters exFilters = new Filters();
			if(filter != null)
				exFilters.Add(filter);
			exFilters.Add(new Filter(Columns.IsDeleted, Operator.Equal, false));
			exFilters.Add(new Filter(Columns.ConvertDate, Operator.IsNull, null));

			return FindOperations.Find(
				user, 
				exFilters, 
				orderBy, 
				parameters, 
				loadMode, 
				Table, 
				new string[] { Columns.UniqueID },
				"LeadsGUIDs",
				startRecord,
				maxRecordNr,
				out virtualCount
				);
		}
		#endregion

		#region IActivityOperations Members

		/// <summary>
		/// The user argument is not passed on; activities, notes and attachments are looked up by
		/// id alone.
		/// </summary>
		DataSet IActivityOperations.GetCompletedActivities(ICRMUser user, string id) {
			return ActivityOperations.GetCompletedActivities(id);
		}

		DataSet IActivityOperations.GetOpenActivities(ICRMUser user, string id) {
			return ActivityOperations.GetOpenActivities(id);
		}

		#endregion

		#region IActivityOperations Members

		DataSet IActivityOperations.GetNotes(ICRMUser user, string id) {
			return ActivityOperations.GetNotes(id);
		}

		#endregion

		#region IAttachmentsSupport Members

		DataSet IAttachmentsSupport.GetAttachments(ICRMUser user, string id) {
			return AttachmentsSupport.GetAttachments(id);
		}

		#endregion
	}
}
