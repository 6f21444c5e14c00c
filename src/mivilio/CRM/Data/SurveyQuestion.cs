/*
 * Wraps one survey question record from the base data row DR, with its subject, description,
 * question type and parent survey. The parent is stored in the surveyID column as the survey's
 * uniqueID string. On first read it is turned into a Survey object, loaded through that class's
 * own constructor. Storage calls go to one ISurveyQuestionDAO shared by all instances and fetched
 * lazily from DAOManager. Find passes it a parsed XML query and the includeDeleted flag, then
 * wraps the first result table's ids in a SurveyQuestionsCollection.
 */
using System;
using System.Data;
using System.IO;

using mivilio.CRM.Security;
using mivilio.CRM.Data.DAO;
using cola=mivilio.CRM.Data.Collections;
using mivilio.CRM.Data.MetaData;

namespace mivilio.CRM.Data
{
	/// <summary>
	/// SurveyQuestion entity representation
	/// </summary>
	public class SurveyQuestion : BusinessObject
	{
		public SurveyQuestion(ICRMUser user) : base(user)
		{}

		public SurveyQuestion(ICRMUser user, String id) : this(user)
		{
			this.Load(id);
		}

		#region Entity Properties

		internal int ID
		{
			get {object o = this.DR["surveyQuestionID"]; return o == DBNull.Value ? -1 : (int)o;}
		}

		/// <summary>
		/// Unique identifier (GUID)
		/// </summary>
		public override String UniqueID
		{
			get {object o = this.DR["uniqueID"]; return o == DBNull.Value ? String.Empty : (String)o;}
		}

		public override String DisplayName
		{
			get {return this.Subject;}
		}

		[StaticPropertyFieldName("subject")]
		public String Subject
		{
			get {object o = this.DR["subject"]; return o == DBNull.Value ? String.Empty : (String)o;}
			set {this.DR["subject"] = value;}
		}

		[StaticPropertyFieldName("description")]
		public String Description
		{
			get {object o = this.DR["description"]; return o == DBNull.Value ? String.Empty : (String)o;}
			set {this.DR["description"] = value;}
		}

		public SurveyQuestionType Type
		{
			// A DBNull type reads as YesNo; the setter stores the enum as its int value, so the
			// column keeps a plain integer.
			get {object o = this.DR["type"]; return o == DBNull.Value ? SurveyQuestionType.YesNo : (SurveyQuestionType)o;}
			set {this.DR["type"] = (int)value;}
		}

		public Survey Survey
		{
			get
			{
				// Cached after the first read; a DBNull surveyID returns null without caching, so
				// later reads check the column again.
				if (this._survey == null)
				{
					object o = this.DR["surveyID"]; 
					if (o == DBNull.Value)
						return null;
					// The column value is used as the id for a full Survey construction, which
					// runs Survey's Load.
					this._survey = new Survey(this.User, (String)o);
				}
				return this._survey;
			}
			set
			{
				if (value == null)
					throw new NoNullAllowedException();
				// The cache and the column are both updated so the getter and the stored row
				// agree; for example, assigning a survey with uniqueID "A1" writes "A1" to
				// surveyID.
				this._survey = value;
				this.DR["surveyID"] = this._survey.UniqueID;
			}
		}

		public DateTime CreateDate
		{
			get {object o = this.DR["createDate"]; return o == DBNull.Value ? DateTime.MinValue : (DateTime)o;}
		}

		public DateTime UpdateDate
		{
			get {object o = this.DR["updateDate"]; return o == DBNull.Value ? DateTime.MinValue : (DateTime)o;}
		}

		public String OwnerID
		{
			get {object o = this.DR["ownerID"]; return o == DBNull.Value ? String.Empty : (String)o;}
		}

		public ICRMUser CreatedBy
		{
			get 
			{
				object o = this.DR["createdByID"];
				if (o == DBNull.Value)
					return null;
				else
				{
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

		public override Boolean IsDeleted
		{
			get {return false;}
		}

		#endregion

		#region Object state

		protected static ISurveyQuestionDAO _surveyQuestionDAO;
		protected ICRMUser _createdBy;
		protected ICRMUser _updatedBy;
		protected Survey _survey;
		protected cola.RelatedToCollection _relatedTo;

		protected override Stream ObjectSchema
		{
			get {return CRMMetaDataManager.GetObjectSchema(this.GetType());}
		}

		protected override IDataObject DataObject
		{
			get {return SurveyQuestionDAO;}
		} 

		protected static ISurveyQuestionDAO SurveyQuestionDAO
		{
			get
			{
				if (_surveyQuestionDAO == null)
					_surveyQuestionDAO = DAOManager.GetInstance().SurveyQuestionDAO;
				return _surveyQuestionDAO;
			}
		}

		#endregion

		#region Interface implementation

		#region Property attributes

		public override Boolean IsNew
		{
			// True while surveyQuestionID is DBNull and ID reads -1.
			get {return this.ID < 0;}
		}

		#endregion

		#region Collection methods

		public static cola.SurveyQuestionsCollection Find(ICRMUser user, String findXml, Boolean includeDeleted)
		{
			if (user == null)
				throw new ArgumentNullException("Null 'user'!");
			if (findXml == null)
				throw new ArgumentNullException("Null 'findXml'!");
			View.Query q = View.Query.LoadFromXml(findXml);
			DataSet ds = SurveyQuestionDAO.Find(user, q.Where, q.OrderBy, q.Parameters, LoadMode.Normal, includeDeleted);
			System.Collections.ArrayList lids = new System.Collections.ArrayList();
			// Takes ids from the first table of the result rather than a named one; an empty table
			// gives an empty id list.
			foreach(DataRow dr in ds.Tables[0].Rows)
				lids.Add(dr["uniqueID"]);
			// The collection is built without a parent survey, unlike Survey.Questions.
			return new cola.SurveyQuestionsCollection(user, lids);
		}

		#endregion

		#region Removing methods

		public override void Reactivate(ICRMUser user)
		{}

		/// <summary>
		/// Deletes by id through the shared DAO and rethrows anything it throws.
		/// </summary>
		public static void Remove(ICRMUser user, String id)
		{
			try
			{
				SurveyQuestionDAO.Remove(user, id);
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
