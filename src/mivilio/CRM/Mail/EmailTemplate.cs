/*
 * Stores an e-mail template as a business object whose values sit in the base class's data row DR.
 * Each getter turns a DBNull column into a neutral value: an empty string, MailFormat.Text, a null
 * owner or DateTime.MinValue. Loading and saving go through one IEmailTemplateDAO that all
 * instances share. The DAO is fetched on first use. Find and Remove work from a user and an ID
 * without an existing instance.
 */
#region Using directives

using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Web.Mail;

using mivilio.CRM.Data;
using mivilio.CRM.Data.DAO;
using mivilio.CRM.Data.MetaData;
using mivilio.CRM.Security;

#endregion

namespace mivilio.CRM.Mail
{
	#region EmailTemplate

	/// <summary>
	/// An e-mail template (table MSCRMEMAILTEMPLATES): name, description, subject, body and its format.
	/// A template with an owner is seen only by its owner; one without by all users.
	/// </summary>
	public class EmailTemplate : BusinessObject
	{
		#region Fields

		/// <summary>
		/// Static, so every template and the static methods share one DAO, taken from DAOManager by
		/// the EmailTemplateDAO property.
		/// </summary>
		protected static IEmailTemplateDAO _emailTemplateDAO;
		/// <summary>
		/// Caches the user built from ownerID, so that Owner creates it only once; the Owner setter
		/// replaces it.
		/// </summary>
		protected ICRMUser _owner;

		#endregion

		#region Constructors

		public EmailTemplate(ICRMUser user) : base(user) { }
		/// <summary>
		/// Fills the data row from the DAO's data for the ID through the base class's Load.
		/// </summary>
		public EmailTemplate(ICRMUser user, string id) : this(user) { Load(id); }

		#endregion

		#region BusinessObject overrides

		public override string UniqueID
		{
			get
			{
				// A row not yet saved has no templateID, so this returns an empty string, and
				// IsNew depends on that.
				object id = DR["templateID"];
				return id == DBNull.Value ? string.Empty : (string)id;
			}
		}

		public override string DisplayName
		{
			get { return Name; }
		}

		public override bool IsNew
		{
			get { return UniqueID.Length == 0; }
		}

		public override bool IsDeleted
		{
			// Templates are never marked deleted, which is why Reactivate below has nothing to
			// undo.
			get { return false; }
		}

		public override void Reactivate(ICRMUser user)
		{
		}

		protected override Stream ObjectSchema
		{
			// The schema is looked up by the runtime type, so a subclass gets its own schema.
			get { return CRMMetaDataManager.GetObjectSchema(GetType()); }
		}

		protected override IDataObject DataObject
		{
			get { return EmailTemplateDAO; }
		}

		protected static IEmailTemplateDAO EmailTemplateDAO
		{
			get
			{
				// The first call to reach here fetches the DAO; later calls reuse the cached one.
				if (_emailTemplateDAO == null)
					_emailTemplateDAO = DAOManager.GetInstance().EmailTemplateDAO;
				return _emailTemplateDAO;
			}
		}

		#endregion

		#region Public properties

		public string Name
		{
			get
			{
				object name = DR["templateName"];
				return name == DBNull.Value ? string.Empty : (string)name;
			}
			set { DR["templateName"] = value; }
		}

		public string Description
		{
			get
			{
				object description = DR["templateDescription"];
				return description == DBNull.Value ? string.Empty : (string)description;
			}
			set { DR["templateDescription"] = value; }
		}

		public string MailSubject
		{
			get
			{
				object subject = DR["mailSubject"];
				return subject == DBNull.Value ? string.Empty : (string)subject;
			}
			set { DR["mailSubject"] = value; }
		}

		public string MailBody
		{
			get
			{
				object body = DR["mailBody"];
				return body == DBNull.Value ? string.Empty : (string)body;
			}
			set { DR["mailBody"] = value; }
		}

		/// <summary>
		/// Whether the body is HTML or plain text.
		/// </summary>
		public MailFormat MailType
		{
			get
			{
				object type = DR["mailType"];
				// Convert.ToInt32 accepts whatever numeric type the database returns; for example,
				// a stored 1 casts to MailFormat.Html.
				return type == DBNull.Value ? MailFormat.Text : (MailFormat)Convert.ToInt32(type);
			}
			set { DR["mailType"] = (int)value; }
		}

		/// <summary>
		/// The user who alone sees the template; null when all users see it.
		/// </summary>
		public ICRMUser Owner
		{
			get
			{
				object ownerID = DR["ownerID"];
				// Both a DBNull and an empty ownerID mean a template that every user sees.
				if (ownerID == DBNull.Value || ((string)ownerID).Length == 0)
					return null;
				if (_owner == null)
					_owner = new CRMUser(User, (string)ownerID);
				return _owner;
			}
			set
			{
				_owner = value;
				// Clearing the owner writes DBNull, which turns the template into one that every
				// user sees.
				if (value == null)
					DR["ownerID"] = DBNull.Value;
				else
					DR["ownerID"] = value.UniqueID;
			}
		}

		public DateTime CreateDate
		{
			get
			{
				object cd = DR["createDate"];
				// DateTime.MinValue stands for a missing date, and CRMMail.FillOutPlaceholders
				// prints it as an empty string.
				return cd == DBNull.Value ? DateTime.MinValue : (DateTime)cd;
			}
		}

		public DateTime UpdateDate
		{
			get
			{
				object ud = DR["updateDate"];
				return ud == DBNull.Value ? DateTime.MinValue : (DateTime)ud;
			}
		}

		#endregion

		#region Static methods

		/// <summary>
		/// The templates the user sees: his own and those of all users.
		/// </summary>
		public static ArrayList Find(ICRMUser user)
		{
			ArrayList templates = new ArrayList();
			// The DAO picks the rows the user may see; each row is then loaded again by its ID,
			// with one data request per template.
			DataSet ds = EmailTemplateDAO.GetEmailTemplates(user);
			foreach (DataRow row in ds.Tables[0].Rows)
				templates.Add(new EmailTemplate(user, (string)row["templateID"]));
			return templates;
		}

		public static void Remove(ICRMUser user, string id)
		{
			// Deletes through the DAO by ID without loading the template first.
			EmailTemplateDAO.Remove(user, id);
		}

		#endregion
	}

	#endregion
}
