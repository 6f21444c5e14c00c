/*
 * Creates, reads, updates, deletes and searches rows of the Surveys table, and lists the uniqueIDs
 * of a survey's questions and responses from their own tables. A record is the first row of a
 * DataSet's first table. Create and Update stamp audit columns on it and write inside
 * TransactionManager's per-thread transaction; on failure they roll back, log and rethrow, with
 * non-DAO errors wrapped in DAOException. Create re-reads the inserted row through GetData. Update
 * refuses to write when the stored updateDate is more than 50 ms newer than the fetched one.
 * Remove deletes the row rather than flagging it.
 */
using System;
using System.Data;
using System.Reflection;

using log4net;

using mivilio.CRM.Security;
using mivilio.CRM.Data.DAO.Exceptions;

using mivilio.CRM.Data.View;

namespace mivilio.CRM.Data.DAO.Common
{
	/// <summary>
	/// Data Access Object for the Survey business object.
	/// </summary>
	internal class SurveyDAO : ISurveyDAO
	{
		#region Private Constants

		/// <summary>
		/// Logger named after the declaring type, used by Create, Update and GetData.
		/// </summary>
		private static readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		internal const string Table = "Surveys";
		internal class Columns
		{
			public const string Key = "surveyID";
			public const string UniqueID = "uniqueID";
			public const string OwnerID = "ownerID";
			public const string CreateDate = "createDate";
			public const string CreatedByID = "createdByID";
			public const string UpdateDate = "updateDate";
			public const string UpdatedByID = "updatedByID";
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Selects only the uniqueID column of SurveyQuestions rows whose surveyID equals id. The
		/// id is compared as given, with no GUID/key switch like GetData's. There is no transaction
		/// call, try block or logging, so database errors reach the caller as thrown.
		/// </summary>
		private static DataSet GetQuestions(ICRMUser user, string id)
		{
			Query query = new Query();
			query.Select.Add(new SelectColumn(SurveyQuestionDAO.Table, SurveyQuestionDAO.Columns.UniqueID));
			query.Where.Add(new Filter(SurveyQuestionDAO.Table, SurveyQuestionDAO.Columns.SurveyID, Operator.Equal, id));

			return DAOManager.GetInstance().Database.ExecuteQuery(query, "SurveyQuestionsGUIDs");
		}

		/// <summary>
		/// Same shape as GetQuestions, but over SurveyResponses, with the result table named
		/// SurveyResponsesGUIDs.
		/// </summary>
		private static DataSet GetResponses(ICRMUser user, string id)
		{
			Query query = new Query();
			query.Select.Add(new SelectColumn(SurveyResponseDAO.Table, SurveyResponseDAO.Columns.UniqueID));
			query.Where.Add(new Filter(SurveyResponseDAO.Table, SurveyResponseDAO.Columns.SurveyID, Operator.Equal, id));

			return DAOManager.GetInstance().Database.ExecuteQuery(query, "SurveyResponsesGUIDs");
		}

		/// <summary>
		/// Stamps a fresh GUID and makes the acting user owner, creator and updater before
		/// inserting. The two DateTime.Now reads can give createDate and updateDate slightly
		/// different values.
		/// </summary>
		private static DataSet Create(ICRMUser user, DataSet data)
		{
			string guid = Guid.NewGuid().ToString();
			DataTable table = data.Tables[0];
			DataRow row = table.Rows[0];

			try
			{
				TransactionManager.BeginThreadTransaction();

				string userID = user.UniqueID;
				row[Columns.UniqueID] = guid;
				row[Columns.OwnerID] = userID;
				row[Columns.CreateDate] = DateTime.Now;
				row[Columns.CreatedByID] = userID;
				row[Columns.UpdateDate] = DateTime.Now;
				row[Columns.UpdatedByID] = userID;

				DataObject.Insert(table, Table, Columns.Key);

				TransactionManager.CommitThreadTransaction();
			}
			catch (DAOException ex)
			{
				TransactionManager.RollbackThreadTransaction();
				_log.Error("Error creating Survey object!", ex);
				throw;
			}
			catch (Exception ex)
			{
				TransactionManager.RollbackThreadTransaction();
				_log.Error("Error creating Survey object!", ex);
				throw new DAOException(ex);
			}
			// Runs outside the try after the commit, so the insert stays even if this lookup by
			// the new GUID throws.
			return GetData(user, guid);
		}

		/// <summary>
		/// Returns the updateDate it wrote, which also stays in the row as the base for the next
		/// check.
		/// </summary>
		private static DateTime Update(ICRMUser user, DataSet data)
		{
			DataTable table = data.Tables[0];
			DataRow row = table.Rows[0];
			row[Columns.UpdatedByID] = user.UniqueID;

			// Detect updates in the middle
			string uniqueID = (string)row[Columns.UniqueID];
			// A DBNull in uniqueID or updateDate throws InvalidCastException here, before any
			// transaction is begun.
			DateTime fetchedValue = (DateTime)row[Columns.UpdateDate];

			Query query = new Query();
			query.Select.Add(new SelectColumn(Table, Columns.UpdateDate));
			query.Where.Add(new Filter(Columns.UniqueID, Operator.Equal, uniqueID));

			try
			{
				TransactionManager.BeginThreadTransaction();
				using (DataSet existingData = DAOManager.GetInstance().Database.ExecuteQuery(query, Table))
				{
					// Missing or duplicated rows raise a plain Exception, which ends up rolled
					// back, logged and wrapped in DAOException.
					if (existingData.Tables[0].Rows.Count != 1)
						throw new Exception(string.Format("Unexpected exception. The object {0} to be updated doesn't exist or is persisted multiple times {1}.", uniqueID, existingData.Tables[0].Rows.Count));

					DateTime currentValue = (DateTime)existingData.Tables[0].Rows[0][0];
					// 50 ms tolerance: fetched 09:30:00.100 against stored 09:30:00.140 proceeds;
					// stored 09:30:00.200 throws ObjectOutOfDateException with the stored value.
					if (fetchedValue.AddMilliseconds(50) < currentValue)
						throw new ObjectOutOfDateException(new DBObject("Survey", uniqueID), currentValue);
				}

				// Set only after the check, inside the same transaction as the write.
				DateTime now = DateTime.Now;
				row[Columns.UpdateDate] = now;
				DataObject.Update(table, Table, new string[] { Columns.Key }, new string[] { Columns.UniqueID });

				TransactionManager.CommitThreadTransaction();
				return now;
			}
			catch (DAOException ex)
			{
				TransactionManager.RollbackThreadTransaction();
				_log.Error("Error updating Survey object!", ex);
				throw;
			}
			catch (Exception ex)
			{
				TransactionManager.RollbackThreadTransaction();
				_log.Error("Error updating Survey object!", ex);
				throw new DAOException(ex);
			}
		}

		private static void Remove(ICRMUser user, string id)
		{
			try
			{
				TransactionManager.BeginThreadTransaction();

				// Deletes the row whose uniqueID equals id. Question and response rows are not
				// touched by this method.
				DataObject.Delete(Table, Columns.UniqueID, id);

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

		private static DataSet GetData(ICRMUser user, string id)
		{
			Query query = new Query();
			query.Select.Add(new SelectTable(Table));

			try
			{
				// A GUID-shaped id filters on uniqueID; any other string raises FormatException
				// and filters on surveyID instead. A null id throws ArgumentNullException, which
				// is not caught and reaches the caller unwrapped.
				Guid guid = new Guid(id);
				query.Where.Add(new Filter(Table, Columns.UniqueID, Operator.Equal, guid));
			}
			catch (FormatException)
			{
				query.Where.Add(new Filter(Table, Columns.Key, Operator.Equal, id));
			}

			try
			{
				DataSet data = DAOManager.GetInstance().Database.ExecuteQuery(query, Table);
				// Zero or several rows become DAOException "Invalid Survey ID!".
				if (data.Tables[Table].Rows.Count != 1)
					throw new Exception("Invalid Survey ID!");
				return data;
			}
			catch (DAOException ex)
			{
				_log.Error("Error getting Survey object!", ex);
				throw;
			}
			catch (Exception ex)
			{
				_log.Error("Error getting Survey object!", ex);
				throw new DAOException(ex);
			}
		}

		#endregion

		#region ISurveyDAO Implementations

		/// <summary>
		/// Explicit implementations forward to the static methods and are reachable only through an
		/// ISurveyDAO reference.
		/// </summary>
		DataSet ISurveyDAO.GetQuestions(ICRMUser user, string id)
		{
			return GetQuestions(user, id);
		}

		DataSet ISurveyDAO.GetResponses(ICRMUser user, string id)
		{
			return GetResponses(user, id);
		}

		#endregion

		#region IDataObject Implementations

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

		#region IFindOperations Implementations

		/// <summary>
		/// The caller's filter goes to FindOperations.Find unchanged, with no deletion condition
		/// added. The result table is named SurveysGUIDs.
		/// </summary>
		DataSet IFindOperations.Find(ICRMUser user, FilterBase filter, OrderBy orderBy, Parameters parameters, LoadMode loadMode)
		{
			return FindOperations.Find(user, filter, orderBy, parameters, loadMode, Table, new string[] { Columns.UniqueID }, "SurveysGUIDs");
		}

		DataSet IFindOperations.Find(ICRMUser user, FilterBase filter, OrderBy orderBy, Parameters parameters, LoadMode loadMode, bool includeDeleted)
		{
			return FindOperations.Find(user, filter, orderBy, parameters, loadMode, Table, new string[] { Columns.UniqueID }, "SurveysGUIDs");
		}

		/// <summary>
		/// startRecord, maxRecordNr and virtualCount pass straight through to FindOperations.Find.
		/// </summary>
		DataSet IFindOperations.Find(ICRMUser user, FilterBase filter, OrderBy orderBy, Parameters parameters, LoadMode loadMode, int startRecord, int maxRecordNr, out int virtualCount)
		{
			return FindOperations.Find(user, filter, orderBy, parameters, loadMode, Table, new string[] { Columns.UniqueID }, "SurveysGUIDs", startRecord, maxRecordNr, out virtualCount);
		}

		#endregion
	}
}
