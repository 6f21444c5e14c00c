/*
 * Wraps one survey record from the base data row DR as typed properties, with DBNull read as -1,
 * an empty string, DateTime.MinValue or null. A survey links to its questions and responses. Each
 * of those lists is fetched from the shared ISurveyDAO the first time it is asked for, built from
 * the uniqueIDs of a named result table, and kept for the life of the object. The static Find
 * overloads query the same DAO and wrap the SurveysGUIDs ids in a SurveysCollection, while Remove
 * deletes by id. IsDeleted is always false and Reactivate does nothing.
 */
using System;
using System.Data;
using System.IO;
using System.Collections;

using mivilio.CRM.Security;
using mivilio.CRM.Data.DAO;
using cola=mivilio.CRM.Data.Collections;
using mivilio.CRM.Data.MetaData;

namespace mivilio.CRM.Data
{
	/// <summary>
	/// Survey entity representation
	/// </summary>
	public class Survey : BusinessObject
	{
		public Survey(ICRMUser user) : base(user)
		{}

		public Survey(ICRMUser user, String id) : this(user)
		{
			this.Load(id);
		}

		#region Entity Properties

		internal int ID
		{
			get {object o = this.DR["surveyID"]; return o == DBNull.Value ? -1 : (int)o;}
		}

		/// <summary>
		/// Unique identifier (GUID)
		/// </summary>
		[StaticPropertyFieldName("uniqueID")]
		public override String UniqueID
		{
			get {object o = this.DR["uniqueID"]; return o == DBNull.Value ? String.Empty : (String)o;}
		}

		public override String DisplayName
		{
			get {return this.Name;}
		}

		[StaticPropertyFieldName("name")]
		public String Name
		{
			get {object o = this.DR["name"]; return o == DBNull.Value ? String.Empty : (String)o;}
			set {this.DR["name"] = value;}
		}

		[StaticPropertyFieldName("description")]
		public String Description
		{
			get {object o = this.DR["description"]; return o == DBNull.Value ? String.Empty : (String)o;}
			set {this.DR["description"] = value;}
		}

		[StaticPropertyFieldName("createDate")]
		public DateTime CreateDate
		{
			get {object o = this.DR["createDate"]; return o == DBNull.Value ? DateTime.MinValue : (DateTime)o;}
		}

		[StaticPropertyFieldName("updateDate")]
		public DateTime UpdateDate
		{
			get {object o = this.DR["updateDate"]; return o == DBNull.Value ? DateTime.MinValue : (DateTime)o;}
		}

		public String OwnerID
		{
			get {object o = this.DR["ownerID"]; return o == DBNull.Value ? String.Empty : (String)o;}
		}

		/// <summary>
		/// UserID of the user that created the Survey
		/// </summary>
		public ICRMUser CreatedBy
		{
			get 
			{
				object o = this.DR["createdByID"];
				if (o == DBNull.Value)
					return null;
				else
				{
					// Caches the user on first read; an empty id string leaves the result null on
					// every read.
					if (this._createdBy == null && ((String)o).Length > 0)
						this._createdBy = new CRMUser(this.User, (String)o);
					return this._createdBy;
				}
			}
		}

		public ICRMUser UpdatedBy
		{
			get 
			{
				object o = this.DR["updatedByID"];
				if (o == DBNull.Value)
					return null;
				else
				{
					if (this._updatedBy == null && ((String)o).Length > 0)
						this._updatedBy = new CRMUser(this.User, (String)o);
					return this._updatedBy;
				}
			}
		}

		public cola.SurveyQuestionsCollection Questions
		{
			get
			{
				// Loaded only once, so questions added to storage afterwards are not seen by this
				// instance.
				if (this._questions == null)
				{
					// Uses UniqueID as the key, so for a survey with no uniqueID the DAO receives
					// an empty string.
					DataSet ds = SurveyDAO.GetQuestions(this.User, this.UniqueID);
					ArrayList lids = new ArrayList();
					foreach(DataRow dr in ds.Tables["SurveyQuestionsGUIDs"].Rows)
						lids.Add(dr["uniqueID"]);
					// The survey itself is passed to the collection along with the ids.
					this._questions = new cola.SurveyQuestionsCollection(this.User, lids, this);
				}
				return this._questions;
			}
		}

		public cola.SurveyResponsesCollection Responses
		{
			get
			{
				// Same once-only loading as Questions, here from the SurveyResponsesGUIDs table.
				if (this._responses == null)
				{
					DataSet ds = SurveyDAO.GetResponses(this.User, this.UniqueID);
					ArrayList lids = new ArrayList();
					foreach(DataRow dr in ds.Tables["SurveyResponsesGUIDs"].Rows)
						lids.Add(dr["uniqueID"]);
					this._responses = new cola.SurveyResponsesCollection(this.User, lids, this);
				}
				return this._responses;
			}
		}

		public override Boolean IsDeleted
		{
			// Fixed at false: no deletion flag is read from the row.
			get {return false;}
		}

		#endregion

		#region Object state

		/// <summary>
		/// Shared by every Survey and filled on first use of SurveyDAO.
		/// </summary>
		protected static ISurveyDAO _surveyDAO;
		protected ICRMUser _createdBy;
		protected ICRMUser _updatedBy;
		protected cola.SurveyQuestionsCollection _questions;
		protected cola.SurveyResponsesCollection _responses;

		protected override Stream ObjectSchema
		{
			get {return CRMMetaDataManager.GetObjectSchema(this.GetType());}
		}

		protected override IDataObject DataObject
		{
			get {return SurveyDAO;}
		} 

		protected static ISurveyDAO SurveyDAO
		{
			get
			{
				if (_surveyDAO == null)
					_surveyDAO = DAOManager.GetInstance().SurveyDAO;
				return _surveyDAO;
			}
		}

		#endregion

		#region Interface implementation

		#region Property attributes

		public override Boolean IsNew
		{
			// True while surveyID is DBNull, since ID then reads -1.
			get {return this.ID < 0;}
		}

		#endregion

		#region Collection methods

		/// <summary>
		/// Builds the collection from the uniqueID column of the SurveysGUIDs table, keeping row
		/// order; an empty table yields an empty id list.
		/// </summary>
		internal static cola.SurveysCollection FillSurveys(ICRMUser user, DataSet ds)
		{
			try
			{
				ArrayList lids = new ArrayList();
				foreach(DataRow dr in ds.Tables["SurveysGUIDs"].Rows)
					lids.Add(dr["uniqueID"]);
				cola.SurveysCollection Surveys = new cola.SurveysCollection(user, lids);
				return Surveys;
			}
			catch(Exception exc)
			{
				throw exc;
			}
		}

		public static cola.SurveysCollection Find(ICRMUser user)
		{
			try
			{
				DataSet ds = SurveyDAO.Find(user, null, null, null, mivilio.CRM.Data.DAO.LoadMode.Normal);
				return FillSurveys(user, ds);
			}
			catch(Exception exc)
			{
				throw exc;
			}
		}

		public static cola.SurveysCollection Find(ICRMUser user, String findXml)
		{
			if (user == null)
				throw new ArgumentNullException("Null 'user'!");
			if (findXml == null)
				throw new ArgumentNullException("Null 'findXml'!");
			try
			{
				View.Query q = View.Query.LoadFromXml(findXml);
				// Where, order-by and parameters all come from the parsed query XML.
				DataSet ds = SurveyDAO.Find(user, q.Where, q.OrderBy, q.Parameters, LoadMode.Normal);
				return FillSurveys(user, ds);
			}
			catch(Exception exc)
			{
				throw exc;
			}
		}

		/// <summary>
		/// Delegates to the two-argument overload, so the result does not depend on includeDeleted.
		/// </summary>
		public static cola.SurveysCollection Find(ICRMUser user, String findXml, Boolean includeDeleted)
		{
			return Find(user, findXml);
		}

		#endregion

		#region Removing methods

		/// <summary>
		/// Empty because IsDeleted never reports a deleted survey.
		/// </summary>
		public override void Reactivate(ICRMUser user)
		{}

		public static void Remove(ICRMUser user, String id)
		{
			try
			{
				SurveyDAO.Remove(user, id);
			}
			catch(Exception exc)
			{
				throw exc;
			}
		}

		#endregion

		#endregion
	}
}
