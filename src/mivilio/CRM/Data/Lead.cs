/*
 * Wraps one lead record held in the data row DR behind typed properties. Each getter turns DBNull
 * into a fixed fallback: an empty string, -1, int.MinValue, DateTime.MinValue, true or false
 * depending on the field. Setters write straight back into the row. Related activities, notes,
 * attachments and user references are fetched on first read and cached in fields. Every database
 * call goes through one static ILeadDAO shared by all instances. Static Find overloads turn DAO
 * result sets into LeadsCollection objects, and the Convert overloads ask the DAO to turn the lead
 * into a Contact and, optionally, an Account.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Text;

using mivilio.CRM.Data.Collections;
using mivilio.CRM.Data.DAO;
using mivilio.CRM.Data.DAO.Exceptions;
using mivilio.CRM.Data.Exceptions;
using mivilio.CRM.Data.MetaData;
using mivilio.CRM.Data.View;
using mivilio.CRM.Security;

namespace mivilio.CRM.Data
{
    /// <summary>
    /// Column names used below (for example "telefon" behind Phone) must match the row layout that
    /// the DAO returns; a mismatched name fails only when that property is read or written.
    /// </summary>
    public class Lead: BusinessObject, IContactInformation
    {
        /// <summary>
        /// Static, so one DAO reference is cached for the whole process and reused by every Lead;
        /// it is filled lazily by the LeadDAO property, not here.
        /// </summary>
        protected static ILeadDAO _leadDAO;
        /// <summary>
        /// Cache for Owner; SetOwner replaces it directly, and while it is non-null the getter does
        /// not rebuild it from ownerID.
        /// </summary>
        protected ICRMUser _owner;
        /// <summary>
        /// Cache for CreatedBy, built at most once from createdByID.
        /// </summary>
        protected ICRMUser _createdBy;
        protected ICRMUser _updatedBy;
        /// <summary>
        /// The four collection fields start null and are filled by their properties on first read;
        /// after that they are never reloaded, so later database changes are not seen through the
        /// same instance.
        /// </summary>
        protected ActivitiesCollection _completedActivities;
        protected ActivitiesCollection _openActivities;
        protected NotesCollection _notes;
        protected DocumentsCollection _attachments;

        /// <summary>
        /// Creates an instance without loading anything; with no leadID in the row, ID is -1 and
        /// IsNew is true.
        /// </summary>
        public Lead(ICRMUser user): base(user)
        {
        }
        /// <summary>
        /// Chains to the user constructor first, then fills the row from the database by unique id.
        /// </summary>
        public Lead(ICRMUser user, string id): this(user)
        {
            Load(id);
        }

        #region Properties

        /// <summary>
        /// Returns -1 when the row has no leadID, and IsNew relies on that negative value to tell
        /// unsaved leads apart.
        /// </summary>
        internal int ID
		{
			get
			{
				object value = DR["leadID"];
				
				return value == DBNull.Value ? -1 : (int) value;
			}
		}

		/// <summary>
		/// Empty when the row has no uniqueID; the collection properties pass this value to the
		/// DAO, so on a new lead they query with an empty id.
		/// </summary>
		public override string UniqueID
		{
			get
			{
				object value = DR["uniqueID"];
				
				return value == DBNull.Value ? string.Empty : (string) value;
			}
		}

        [StaticPropertyMaxLength(225)]
        [StaticPropertyDatatype(MetaData.DatatypeCodes.Text)]
        public override string DisplayName
        {
            get
            {
                return this.Name;
            }
        }

        [StaticPropertyDatatype(MetaData.DatatypeCodes.Text)]
        [StaticPropertyIsEnumeration(typeof(SalutationsValuesManager))]
        [StaticPropertyFieldName("salutation")]
        [StaticPropertyMaxLength(25)]
        public string Salutation
        {
            get
            {
                object Value = DR["salutation"];
                
                return Value == DBNull.Value ? string.Empty : (string) Value;
            }
            set
            {
                DR["salutation"] = value;
            }
        }

        [StaticPropertyDatatype(MetaData.DatatypeCodes.Text)]
        [StaticPropertyFieldName("firstName")]
        [StaticPropertyMaxLength(100)]
        public string FirstName
        {
            get
            {
                object value = DR["firstName"];
                
                return value == DBNull.Value ? string.Empty : (string) value;
            }
            set
            {
                DR["firstName"] = value;
            }
        }

        /// <summary>
        /// LastName is the only property in this class marked mandatory.
        /// </summary>
        [StaticPropertyDatatype(MetaData.DatatypeCodes.Text)]
        [StaticPropertyFieldName("lastName")]
        [StaticPropertyIsMandatory]
        [StaticPropertyMaxLength(100)]
        public string LastName
        {
            get
            {
                object value = DR["lastName"];
                
                return value == DBNull.Value ? string.Empty : (string) value;
            }
            set
            {
                DR["lastName"] = value;
            }
        }

        [StaticPropertyDatatype(MetaData.DatatypeCodes.Text)]
        [StaticPropertyFieldName("companyName")]
        [StaticPropertyMaxLength(150)]
        public string CompanyName
        {
            get
            {
                object value = DR["companyName"];
                
                return value == DBNull.Value ? string.Empty : (string) value;
            }
            set
            {
                DR["companyName"] = value;
            }
        }
        /// <summary>
        /// Builds the name from salutation, first and last name, skipping any part that is empty or
        /// only whitespace, and appends a space after each part it keeps. "Mr", "John" and "Smith"
        /// give "Mr John Smith " with a trailing space, and all three empty give "".
        /// </summary>
        public string Name
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                // Trim is used only for the test; the appended text keeps its original surrounding
                // spaces.
                if(this.Salutation.Trim().Length > 0)
                    sb.Append(this.Salutation).Append(" ");
                if(this.FirstName.Trim().Length > 0)
                    sb.Append(this.FirstName).Append(" ");
                if(this.LastName.Trim().Length > 0)
				    sb.Append(this.LastName).Append(" ");

                return sb.ToString();
            }
        }

        [StaticPropertyDatatype(MetaData.DatatypeCodes.Text)]
        [StaticPropertyFieldName("title")]
        [StaticPropertyMaxLength(50)]
        public string Title
        {
            get
            {
                object value = DR["title"];
                
                return value == DBNull.Value ? string.Empty : (string) value;
            }
            set
            {
                DR["title"] = value;
            }
        }

        [StaticPropertyDatatype(MetaData.DatatypeCodes.Text)]
        [StaticPropertyFieldName("email")]
        [StaticPropertyIsEmail()]
        [StaticPropertyMaxLength(100)]
        public string Email
        {
            get
            {
                object value = DR["email"];
                
                return value == DBNull.Value ? string.Empty : (string) value;
            }
            set
            {
                DR["email"] = value;
            }
        }

        [StaticPropertyDatatype(MetaData.DatatypeCodes.Text)]
        [StaticPropertyFieldName("webpage")]
        [StaticPropertyIsUrl()]
        [StaticPropertyMaxLength(100)]
        public string WebPage
        {
            get
            {
                object value = DR["webpage"];
                
                return value == DBNull.Value ? string.Empty : (string) value;
            }
            set
            {
                DR["webpage"] = value;
            }
        }

        [StaticPropertyDatatype(MetaData.DatatypeCodes.Text)]
        [StaticPropertyFieldName("address")]
        [StaticPropertyMaxLength(200)]
        public string Address
        {
            get
            {
                object value = DR["address"];
                
                return value == DBNull.Value ? string.Empty : (string) value;
            }
            set
            {
                DR["address"] = value;
            }
        }

        [StaticPropertyDatatype(MetaData.DatatypeCodes.Text)]
        [StaticPropertyFieldName("city")]
        [StaticPropertyMaxLength(100)]
        public string City
        {
            get
            {
                object value = DR["city"];
                
                return value == DBNull.Value ? string.Empty : (string) value;
            }
            set
            {
                DR["city"] = value;
            }
        }

        [StaticPropertyDatatype(MetaData.DatatypeCodes.Text)]
        [StaticPropertyFieldName("country")]
        [StaticPropertyMaxLength(100)]
        public string Country
        {
            get
            {
                object value = DR["country"];
                
                return value == DBNull.Value ? string.Empty : (string) value;
            }
            set
            {
                DR["country"] = value;
            }
        }

        /// <summary>
        /// The getter reports a missing value as int.MinValue rather than 0, so callers must test
        /// for that value before using the number in arithmetic.
        /// </summary>
        [StaticPropertyDatatype(MetaData.DatatypeCodes.Integer)]
        [StaticPropertyFieldName("noOfEmployees")]
        public int NoOfEmployees
        {
            get
            {
                object value = DR["noOfEmployees"];
                
                // int.MinValue stands in for DBNull here, and AnnualRevenue uses the same rule.
                return value == DBNull.Value ? int.MinValue : (int) value;
            }
            set
            {
                DR["noOfEmployees"] = value;
            }
        }

        [StaticPropertyDatatype(MetaData.DatatypeCodes.Text)]
        [StaticPropertyFieldName("postcode")]
        [StaticPropertyMaxLength(20)]
        public string Postcode
        {
            get
            {
                object value = DR["postcode"];
                
                return value == DBNull.Value ? string.Empty : (string) value;
            }
            set
            {
                DR["postcode"] = value;
            }
        }

        [StaticPropertyDatatype(MetaData.DatatypeCodes.Text)]
        [StaticPropertyFieldName("state")]
        [StaticPropertyMaxLength(100)]
        public string State
        {
            get
            {
                object value = DR["state"];
                
                return value == DBNull.Value ? string.Empty : (string) value;
            }
            set
            {
                DR["state"] = value;
            }
        }

        /// <summary>
        /// The property is named Phone but reads and writes the column "telefon".
        /// </summary>
        [StaticPropertyDatatype(MetaData.DatatypeCodes.Text)]
        [StaticPropertyFieldName("telefon")]
        [StaticPropertyIsPhone()]
        [StaticPropertyMaxLength(50)]
        public string Phone
        {
            get
            {
                object value = DR["telefon"];
                
                return value == DBNull.Value ? string.Empty : (string) value;
            }
            set
            {
                DR["telefon"] = value;
            }
        }

        [StaticPropertyDatatype(MetaData.DatatypeCodes.Text)]
        [StaticPropertyFieldName("cellphone")]
        [StaticPropertyIsPhone()]
        [StaticPropertyMaxLength(50)]
        public string Cellphone
        {
            get
            {
                object value = DR["cellphone"];
                
                return value == DBNull.Value ? string.Empty : (string) value;
            }
            set
            {
                DR["cellphone"] = value;
            }
        }

        [StaticPropertyDatatype(MetaData.DatatypeCodes.Text)]
        [StaticPropertyFieldName("fax")]
        [StaticPropertyIsPhone()]
        [StaticPropertyMaxLength(50)]
        public string Fax
        {
            get
            {
                object value = DR["fax"];
                
                return value == DBNull.Value ? string.Empty : (string) value;
            }
            set
            {
                DR["fax"] = value;
            }
        }

        [StaticPropertyDatatype(MetaData.DatatypeCodes.Text)]
        [StaticPropertyFieldName("status")]
        [StaticPropertyMaxLength(50)]
        [StaticPropertyIsEnumeration(typeof(LeadStatusValuesManager))]
        public string Status
        {
            get
            {
                object value = DR["status"];
                
                return value == DBNull.Value ? string.Empty : (string) value;
            }
            set
            {
                DR["status"] = value;
            }
        }

        /// <summary>
        /// An unset value reads as true, so a lead with no stored preference counts as accepting
        /// email; AcceptsPhoneCall follows the same rule.
        /// </summary>
        [StaticPropertyDatatype(MetaData.DatatypeCodes.Boolean)]
        [StaticPropertyFieldName("acceptsEmail")]
        public bool AcceptsEmail
        {
            get
            {
                object value = DR["acceptsEmail"];
                
                return value == DBNull.Value ? true : (bool) value;
            }
            set
            {
                DR["acceptsEmail"] = value;
            }
        }

        [StaticPropertyDatatype(MetaData.DatatypeCodes.Boolean)]
        [StaticPropertyFieldName("acceptsCall")]
        public bool AcceptsPhoneCall
        {
            get
            {
                object value = DR["acceptsCall"];
                
                return value == DBNull.Value ? true : (bool) value;
            }
            set
            {
                DR["acceptsCall"] = value;
            }
        }

        [StaticPropertyDatatype(MetaData.DatatypeCodes.Text)]
        [StaticPropertyIsEnumeration(typeof(LeadSourceValuesManager))]
        [StaticPropertyFieldName("leadSource")]
        [StaticPropertyMaxLength(255)]
        public string LeadSource
        {
            get
            {
                object value = DR["leadSource"];
                
                return value == DBNull.Value ? string.Empty : (string) value;
            }
            set
            {
                DR["leadSource"] = value;
            }
        }

        [StaticPropertyDatatype(MetaData.DatatypeCodes.Text)]
        [StaticPropertyIsEnumeration(typeof(IndustryValuesManager))]
        [StaticPropertyFieldName("industry")]
        [StaticPropertyMaxLength(255)]
        public string Industry
        {
            get
            {
                object value = DR["industry"];
                
                return value == DBNull.Value ? string.Empty : (string) value;
            }
            set
            {
                DR["industry"] = value;
            }
        }

        /// <summary>
        /// Like NoOfEmployees, an unset value reads as int.MinValue.
        /// </summary>
        [StaticPropertyDatatype(MetaData.DatatypeCodes.Integer)]
        [StaticPropertyFieldName("annualRevenue")]
        public int AnnualRevenue
        {
            get
            {
                object value = DR["annualRevenue"];
                
                return value == DBNull.Value ? int.MinValue : (int) value;
            }
            set
            {
                DR["annualRevenue"] = value;
            }
        }

        [StaticPropertyDatatype(MetaData.DatatypeCodes.Text)]
        [StaticPropertyFieldName("rating")]
        [StaticPropertyIsEnumeration(typeof(RatingValuesManager))]
        [StaticPropertyMaxLength(50)]
        public string Rating
        {
            get
            {
                object value = DR["rating"];
                
                return value == DBNull.Value ? string.Empty : (string) value;
            }
            set
            {
                DR["rating"] = value;
            }
        }

        /// <summary>
        /// The max length of 3999 is the largest limit declared on any text property here.
        /// </summary>
        [StaticPropertyDatatype(MetaData.DatatypeCodes.Text)]
        [StaticPropertyFieldName("description")]
        [StaticPropertyMaxLength(3999)]
        public string Description
        {
            get
            {
                object value = DR["description"];
                
                return value == DBNull.Value ? string.Empty : (string) value;
            }
            set
            {
                DR["description"] = value;
            }
        }

        /// <summary>
        /// On first read this fetches the completed activities for this UniqueID and caches them,
        /// so later reads return the same collection without asking the DAO again.
        /// </summary>
        [StaticPropertyDatatype(MetaData.DatatypeCodes.Object)]
        [StaticPropertyIsCollection()]
        public ActivitiesCollection CompletedActivities
        {
			get
			{
                if(_completedActivities == null)
                {
                    // load from database
                    DataSet ds = LeadDAO.GetCompletedActivities(this.User, this.UniqueID);
                    _completedActivities = new ActivitiesCollection(this.User);

                    // Each row supplies its uniqueID together with the value in its second column,
                    // and both are cast to string before they go into the collection.
                    foreach(DataRow dr in ds.Tables["ActivitiesGUIDs"].Rows)                
                        _completedActivities.Add((string) dr["uniqueID"], (string) dr[1]);
                }

                return _completedActivities;
            }
        }

        /// <summary>
        /// Loads and caches like CompletedActivities, but through GetOpenActivities; both
        /// properties read the table named "ActivitiesGUIDs".
        /// </summary>
        [StaticPropertyDatatype(MetaData.DatatypeCodes.Object)]
        [StaticPropertyIsCollection()]
        public ActivitiesCollection OpenActivities
        {
			get
			{
                if(_openActivities == null)
                {
                    // load from database
                    DataSet ds = LeadDAO.GetOpenActivities(this.User, this.UniqueID);
                    _openActivities = new ActivitiesCollection(this.User);

                    foreach(DataRow dr in ds.Tables["ActivitiesGUIDs"].Rows)                
                        _openActivities.Add((string) dr["uniqueID"], (string) dr[1]);
                }

                return _openActivities;
            }
        }

        /// <summary>
        /// Collects only the uniqueID of each note row and hands that id list to NotesCollection;
        /// the note data itself is not read here.
        /// </summary>
        [StaticPropertyDatatype(MetaData.DatatypeCodes.Object)]
        [StaticPropertyIsCollection()]
        public NotesCollection Notes
        {
			get
			{
                if(_notes == null)
                {
                    // load from database
                    DataSet ds = LeadDAO.GetNotes(this.User, this.UniqueID);
                    ArrayList notes = new ArrayList();

                    foreach(DataRow dr in ds.Tables["NotesGUIDs"].Rows)
                        notes.Add(dr["uniqueID"]);

                    _notes = new NotesCollection(this.User, notes);
                }

                return _notes;
            }
        }

        /// <summary>
        /// Same pattern as Notes, using the "DocumentsGUIDs" table and DocumentsCollection.
        /// </summary>
        [StaticPropertyDatatype(MetaData.DatatypeCodes.Object)]
        [StaticPropertyIsCollection()]
        public DocumentsCollection Attachments
        {
			get
			{
                if(_attachments == null)
                {
                    // load from database
                    DataSet ds = LeadDAO.GetAttachments(this.User, this.UniqueID);
                    ArrayList attachments = new ArrayList();

                    foreach(DataRow dr in ds.Tables["DocumentsGUIDs"].Rows)
                        attachments.Add(dr["uniqueID"]);

                    _attachments = new DocumentsCollection(this.User, attachments);
                }

                return _attachments;
            }
        }

        /// <summary>
        /// CreateDate, UpdateDate and LastActivity are read-only here and return DateTime.MinValue
        /// when the column is DBNull.
        /// </summary>
        [StaticPropertyDatatype(MetaData.DatatypeCodes.DateTime)]
        [StaticPropertyFieldName("createDate")]
        public DateTime CreateDate
        {
            get
            {
                object value = DR["createDate"];
                
                return value == DBNull.Value ? DateTime.MinValue : (DateTime) value;
            }
        }

        [StaticPropertyDatatype(MetaData.DatatypeCodes.DateTime)]
        [StaticPropertyFieldName("updateDate")]
        public DateTime UpdateDate
        {
            get
            {
                object value = DR["updateDate"];
                
                return value == DBNull.Value ? DateTime.MinValue : (DateTime) value;
            }
        }

        /// <summary>
        /// Reads lastActivityDate but, unlike the other date properties, declares no
        /// StaticPropertyFieldName.
        /// </summary>
        [StaticPropertyDatatype(MetaData.DatatypeCodes.DateTime)]
        public DateTime LastActivity
        {
            get
            {
                object value = DR["lastActivityDate"];
                
                return value == DBNull.Value ? DateTime.MinValue : (DateTime) value;
            }
        }

        /// <summary>
        /// When ownerID is DBNull, the current User is reported as owner and written into the cache
        /// on every such read. Otherwise a CRMUser is built from the id once and cached. A stored
        /// empty string leaves the cache null, so the getter returns null.
        /// </summary>
        [StaticPropertyDatatype(MetaData.DatatypeCodes.Object)]
        [StaticPropertyFieldName("ownerID")]
        public ICRMUser Owner
        {
			get
			{
                object value = DR["ownerID"];

                if(value == DBNull.Value)
                    this._owner = this.User;

                // Once _owner is set, by an earlier read or by SetOwner, the getter returns it
                // without comparing it to the current ownerID.
                if(this._owner == null) // if the property was not loaded 
                {
                    if(((string) value).Length > 0)
                        this._owner = new CRMUser(this.User,(string) value);
                }

                return this._owner;
            }
        }
        /// <summary>
        /// Rejects a null owner or one with an empty UniqueID. It then caches the given instance
        /// and writes its id to ownerID, so a later Owner read returns this same object.
        /// </summary>
        public void SetOwner(ICRMUser user, ICRMUser newOwner)
        {
            if(newOwner == null)
                throw new NoNullAllowedException();

            if(newOwner.UniqueID.Length == 0)
                throw new Exception("Invalid CRMUser!");

            // here we mark the new CRMUser
            this._owner = newOwner;
            DR["ownerID"] = this._owner.UniqueID;
        }

        /// <summary>
        /// Returns null when createdByID is DBNull and does not cache anything in that case;
        /// otherwise it builds a CRMUser on first use and caches it.
        /// </summary>
        [StaticPropertyDatatype(MetaData.DatatypeCodes.Object)]
        public ICRMUser CreatedBy
        {
			get
			{
                object value = DR["createdByID"];

                if(value == DBNull.Value)
                    return null;

                if(this._createdBy == null) // if the property was not loaded 
                {
                    if(((string) value).Length > 0)
                        this._createdBy = new CRMUser(this.User,(string) value);
                }

                return this._createdBy;
            }
        }

        /// <summary>
        /// Uses the same DBNull and caching rules as CreatedBy, applied to updatedByID.
        /// </summary>
        [StaticPropertyDatatype(MetaData.DatatypeCodes.Object)]
        public ICRMUser UpdatedBy
        {
			get
			{
                object value = DR["updatedByID"];

                if(value == DBNull.Value)
                    return null;

                if(this._updatedBy == null) // if the property was not loaded 
                {
                    if(((string) value).Length > 0)
                        this._updatedBy = new CRMUser(this.User,(string) value);
                }

                return this._updatedBy;
            }
        }

        /// <summary>
        /// A missing isDeleted value counts as not deleted. Reactivate is the only code in this
        /// class that writes the flag.
        /// </summary>
        [StaticPropertyFieldName("isDeleted")]
		public override bool IsDeleted
        {
            get
            {
                object value = DR["isDeleted"];
                
                return value == DBNull.Value ? false : (bool) value;
            }
        }

		#endregion

        #region Properties

        /// <summary>
        /// Looks up the schema by runtime type, so a subclass of Lead gets its own schema and not
        /// Lead's.
        /// </summary>
        protected override Stream ObjectSchema
        {
            get
            {
                return CRMMetaDataManager.GetObjectSchema(this.GetType());
            }
        }

        /// <summary>
        /// Gives the base class the same shared DAO that the static helpers use.
        /// </summary>
        protected override IDataObject DataObject
        {
            get
            {
                return LeadDAO;
            }
        }

        /// <summary>
        /// Fetches the DAO from the DAOManager instance on first use and keeps it in the static
        /// field; later reads return the cached reference without going back to DAOManager.
        /// </summary>
        protected static ILeadDAO LeadDAO
        {
            get
            {
                if(_leadDAO == null)
                    _leadDAO = DAOManager.GetInstance().LeadDAO;

                return _leadDAO;
            }
        }

        /// <summary>
        /// Depends only on ID: a row without leadID (ID -1) is new, and any loaded row with a
        /// non-negative id is not.
        /// </summary>
        public override bool IsNew
        {
            get
            {                
                return ID < 0;
            }
        }

        #endregion

        /// <summary>
        /// Turns a DAO result into a LeadsCollection by collecting the uniqueID of each row in the
        /// "LeadsGUIDs" table; the collection receives only these ids.
        /// </summary>
        internal static LeadsCollection FillLeads(ICRMUser user, DataSet ds)
        {
            try
            {
                ArrayList leads = new ArrayList();

                foreach(DataRow dr in ds.Tables["LeadsGUIDs"].Rows)
                    leads.Add(dr["uniqueID"]);

                LeadsCollection coll = new LeadsCollection(user, leads);
                return coll;
            }
            catch(Exception ex)
            {
                throw ex;
            }
        }

        #region Public Methods

        /// <summary>
        /// Lists leads with no filter, ordering or parameters, in DataOnly load mode; unlike the
        /// XML overloads, it does not check user for null.
        /// </summary>
        public static LeadsCollection Find(ICRMUser user)
        {
            try
            {
                DataSet ds = LeadDAO.Find(user, (FilterBase) null, (OrderBy) null, (Parameters) null, LoadMode.DataOnly);
                return FillLeads(user, ds);
            }
            catch(Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Shorthand for the XML search with deleted leads left out.
        /// </summary>
        public static LeadsCollection Find(ICRMUser user, string findXml)
        {
            return Find(user, findXml, false);
        }

        /// <summary>
        /// Checks user and findXml for null before doing any work. It then parses the XML into a
        /// Query and passes its Where, OrderBy and Parameters parts to the DAO, along with
        /// includeDeleted.
        /// </summary>
        public static LeadsCollection Find(ICRMUser user, string findXml, bool includeDeleted)
        {
            if(user == null)
                throw new ArgumentNullException("Null 'user'!");

            if(findXml == null)
                throw new ArgumentNullException("Null 'findXml'!");

            try
            {
                Query query = Query.LoadFromXml(findXml);
                DataSet ds = LeadDAO.Find(user, query.Where, query.OrderBy, query.Parameters, LoadMode.DataOnly, includeDeleted);

                return FillLeads(user, ds);
            }
            catch(Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Sets the in-memory isDeleted flag to false without calling the DAO; the user argument is
        /// not read.
        /// </summary>
        public override void Reactivate(ICRMUser user)
		{
            DR["isDeleted"] = false;
        }

        /// <summary>
        /// Static, so a lead can be removed by id without loading it; it simply delegates to the
        /// DAO.
        /// </summary>
        public static void Remove(ICRMUser user, string id)
        {
            try
            {
                LeadDAO.Remove(user, id);
            }
            catch(Exception ex)
            {
                throw ex;
            }
        }
		#endregion

        #region CustomProperties

        /// <summary>
        /// Calls GetCustomProperties on every read; nothing is cached in this class.
        /// </summary>
        public CustomPropertyCollection CustomProperties
        {
            get
            {
                return this.GetCustomProperties();
            }
        }

        #endregion

        #region Convert Lead To Contact

        /// <summary>
        /// The DAO converts the lead by UniqueID and fills dsContact, and dsAccount when one is
        /// made. The contact ref is set only after the new Contact loads successfully. The account
        /// ref changes only when createAccount is true and the DAO returned an account data set;
        /// otherwise the caller's value is left as it was.
        /// </summary>
        public void Convert(ref Contact contact, bool createAccount, string accountName, ref Account account)
        {
            try
            {
                DataSet dsAccount = null;
                DataSet dsContact = null;

                LeadDAO.Convert(this.User, this.UniqueID, ref dsContact, createAccount, accountName, ref dsAccount);

                Contact tmpContact = new Contact(this.User);
                tmpContact.Load(dsContact);

                contact = tmpContact;

                if(createAccount && dsAccount != null)
                {
                    Account tmpAccount = new Account(this.User);
                    tmpAccount.Load(dsAccount);

                    account = tmpAccount;
                }
            }
            catch(DuplicateObjectException ex)
            {
                throw new InvalidAccountNameException(ex.BOID);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Converts to a contact only; the local account exists just to fill the ref parameter and
        /// is discarded afterwards.
        /// </summary>
        public void Convert(ref Contact contact)
        {
            Account account = null;
            this.Convert(ref contact, false, string.Empty, ref account);
        }
        /// <summary>
        /// Always asks for an account to be created under accountName; if the DAO returns no
        /// account data set, the account ref keeps its previous value.
        /// </summary>
        public void Convert(ref Contact contact, string accountName, ref Account account)
        {
            this.Convert(ref contact, true, accountName, ref account);
        }
        #endregion
    }
}
