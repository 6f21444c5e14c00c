/*
 * Wraps one survey response record from the base data row DR and links it to its survey through
 * the surveyID column, which holds that survey's uniqueID. A response has no display name of its
 * own and is never reported as deleted. One ISurveyResponseDAO, fetched lazily from DAOManager and
 * shared by all instances, serves Load, Find and Remove. Find parses an XML query and wraps the
 * first result table's uniqueIDs in a SurveyResponsesCollection.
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
	/// SurveyResponse entity representation
	/// </summary>
	public class SurveyResponse : BusinessObject
	{
		public SurveyResponse(ICRMUser user) : base(user)
		{}

		public SurveyResponse(ICRMUser user, String id) : this(user)
		{
			this.Load(id);
		}

		#region Entity Properties

		internal int ID
		{
			get {object o = this.DR["surveyResponseID"]; return o == DBNull.Value ? -1 : (int)o;}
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
			// Always empty; no column is read.
			get {return String.Empty;}
		}

		public Survey Survey
		{
			get
			{
				// Lazily loaded and cached; a DBNull surveyID gives null and leaves the cache
				// empty for the next read.
				if (this._survey == null)
				{
					object o = this.DR["surveyID"]; 
					if (o == DBNull.Value)
						return null;
					this._survey = new Survey(this.User, (String)o);
				}
				return this._survey;
			}
			set
			{
				// Null is refused, so the surveyID column is never written from a missing survey.
				if (value == null)
					throw new NoNullAllowedException();
				this._survey = value;
				// Stores the survey's uniqueID, the same form the getter passes back to the Survey
				// constructor.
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

		public ICRMUser CreatedBy
		{
			get 
			{
				object o = this.DR["createdByID"];
				if (o == DBNull.Value)
					return null;
				else
				{
					// Built once; an empty createdByID leaves the result null.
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

		protected static ISurveyResponseDAO _surveyResponseDAO;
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
			get {return SurveyResponseDAO;}
		} 

		protected static ISurveyResponseDAO SurveyResponseDAO
		{
			get
			{
				if (_surveyResponseDAO == null)
					_surveyResponseDAO = DAOManager.GetInstance().SurveyResponseDAO;
				return _surveyResponseDAO;
			}
		}

		#endregion

		#region Interface implementation

		#region Property attributes

		public override Boolean IsNew
		{
			// For example, a freshly made response with a DBNull key reads ID as -1 and is new,
			// while one loaded with surveyResponseID 7 is not.
			get {return this.ID < 0;}
		}

		#endregion

		#region Collection methods

		public static cola.SurveyResponsesCollection Find(ICRMUser user, String findXml)
		{
			// Defaults includeDeleted to false.
			return Find(user, findXml, false);
		}

		public static cola.SurveyResponsesCollection Find(ICRMUser user, String findXml, Boolean includeDeleted)
		{
			if (user == null)
				throw new ArgumentNullException("Null 'user'!");
			if (findXml == null)
				throw new ArgumentNullException("Null 'findXml'!");
			View.Query q = View.Query.LoadFromXml(findXml);
			// includeDeleted is passed through to the DAO along with the parsed where, order-by
			// and parameters.
			DataSet ds = SurveyResponseDAO.Find(user, q.Where, q.OrderBy, q.Parameters, LoadMode.Normal, includeDeleted);
			System.Collections.ArrayList lids = new System.Collections.ArrayList();
			// Reads the first table of the result and keeps row order.
			foreach(DataRow dr in ds.Tables[0].Rows)
				lids.Add(dr["uniqueID"]);
			return new cola.SurveyResponsesCollection(user, lids);
		}

		#endregion

		#region Removing methods

		public override void Reactivate(ICRMUser user)
		{}

		public static void Remove(ICRMUser user, String id)
		{
			try
			{
				SurveyResponseDAO.Remove(user, id);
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
