/*
 * Represents a contact as a view over a single data row (DR) held by the base business object.
 * Each column property maps DBNull to a default on read (empty string, DateTime.MinValue, -1, true
 * or false) and writes values straight back to the row. Linked records (account, reports-to
 * contact, owner, creator, updater) are built on demand from ID columns and cached in fields.
 * Child collections are loaded once on first access through a contact DAO that all instances share
 * and that is fetched lazily from DAOManager. The static Find overloads query that DAO and hand
 * the resulting ID table to FillContacts, which builds a ContactsCollection.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Text;

using mivilio.CRM.Security;

using mivilio.CRM.Data.Collections;
using mivilio.CRM.Data.DAO;
using mivilio.CRM.Data.MetaData;
using mivilio.CRM.Data.View;
using mivilio.CRM.Data.Exceptions;

namespace mivilio.CRM.Data
{
	/// <summary>
	/// Contact class.
	/// </summary>
	public class Contact : BusinessObject, IContactInformation
	{
		#region Members

		// Helper members
		protected static IContactDAO _contactDAO = null;

		// Persistent members
		protected ICRMUser _owner;
		/// <summary>
		/// Caches for CreatedBy and UpdatedBy; each stays null until its getter first finds a
		/// non-empty ID in the row.
		/// </summary>
		protected ICRMUser _createdBy;
		protected ICRMUser _updatedBy;
		/// <summary>
		/// Cached related objects, set either by their setters or on the first get from the
		/// accountID or reportsToID column. Once cached, the getter no longer rereads the column,
		/// so a later direct write to that column is not reflected until a new Contact is built.
		/// </summary>
		protected Account _account;
		protected Contact _reportsTo;
		/// <summary>
		/// Child collections start as null and are filled once, on first access, from the DAO;
		/// nothing in this class reloads them afterwards.
		/// </summary>
		protected ActivitiesCollection _completedActivities;
		protected ActivitiesCollection _openActivities;
		protected NotesCollection _notes;
		protected DocumentsCollection _attachments;
		protected CasesCollection _cases;
		protected OrdersCollection _orders;
		
		#endregion

		#region Static methods

		/// <summary>
		/// Contact ContactDAO property.
		/// </summary>
		protected static IContactDAO ContactDAO 
		{
			// Every Contact instance and every static method share one DAO, fetched from the
			// DAOManager instance on first use.
			get 
			{
				// The lookup runs only while the static field is null, so later calls reuse the
				// same DAO.
				if (_contactDAO == null)
					_contactDAO = DAOManager.GetInstance().ContactDAO;
				return _contactDAO;
			}
		}
		
		/// <summary>
		/// Fills a contact collection.
		/// </summary>
		/// <param name="user">The user requesting the access.</param>
		/// <param name="ds">Data set</param>
		/// <returns>A new instance of Contact class.</returns>
		internal static ContactsCollection FillContacts(ICRMUser user, DataSet ds)
		{
			try
			{
				// The DataSet must contain a table named ContactsGUIDs with a uniqueID column;
				// only that column is read, and row order is kept in the list.
				ArrayList contactIDs = new ArrayList();
				foreach (DataRow row in ds.Tables["ContactsGUIDs"].Rows)
					contactIDs.Add(row["uniqueID"]);

				// The collection receives only the identifiers; no contact rows are loaded here.
				ContactsCollection returnValue = new ContactsCollection(user, contactIDs);

				return returnValue;
			}
			catch(Exception ex)
			{
				throw ex;
			}
		}
		
		/// <summary>
		/// Finds contacts for a given CRMUser.
		/// </summary>
		/// <param name="user">The CRMUser to be used.</param>
		/// <returns>A ContactsCollection of contacts available to the CRMUser.</returns>
		public static ContactsCollection Find(ICRMUser user)
		{
			try
			{
				// No filter, ordering or parameters are passed, so the result is whatever the DAO
				// returns for the user alone, in minimal load mode.
				DataSet ds = ContactDAO.Find(user, (FilterBase)null, (OrderBy)null, (Parameters)null, LoadMode.Minimal);
				return FillContacts(user, ds);
			}
			catch(Exception ex)
			{
				throw ex;
			}
		}
		
		/// <summary>
		/// Finds Contacts for a given CRMUser and xml with filter.
		/// </summary>
		/// <param name="user">Current CRMUser</param>
		/// <param name="findXml">xml with filter</param>
		/// <returns>ContactsCollection</returns>
		public static ContactsCollection Find(ICRMUser user, string findXml)
		{
			// Passing false keeps deleted contacts out of the result.
			return Find(user, findXml, false);
		}
		
		/// <summary>
		/// Finds Contacts for a given CRMUser and xml with filter.
		/// </summary>
		/// <param name="user">Current CRMUser</param>
		/// <param name="findXml">xml with filter</param>
		/// <param name="includeDeleted">Include deleted objects in the result?</param>
		/// <returns>ContactsCollection</returns>
		public static ContactsCollection Find(ICRMUser user, string findXml, bool includeDeleted)
		{
			// Both arguments are checked before the XML is parsed or the DAO is called.
			if (user == null)
				throw new ArgumentNullException("Null 'user'!");
			if (findXml == null)
				throw new ArgumentNullException("Null 'findXml'!");
			
			try
			{
				// The XML is parsed into a query whose Where, OrderBy and Parameters parts are
				// passed unchanged to the DAO, together with the includeDeleted flag.
				Query query = Query.LoadFromXml(findXml);
				DataSet ds = ContactDAO.Find(user, query.Where, query.OrderBy, query.Parameters, LoadMode.Minimal, includeDeleted);

				return FillContacts(user, ds);
			}
			catch(Exception ex)
			{
				throw ex;
			}
		}

		#endregion
		
		/// <summary>
		/// Contact default constructor.
		/// </summary>
		/// <param name="user">The user requesting the access.</param>
		public Contact(ICRMUser user) : base(user) {}

		/// <summary>
		/// Contact constructor.
		/// </summary>
		/// <param name="user">The user requesting the access.</param>
		/// <param name="id">GUID string that identifies the Contact in the DB.</param>
		public Contact(ICRMUser user, string id) : this(user)
		{
			// The contact's own row is loaded right away, while linked objects and collections
			// wait until they are first read.
			Load(id);
		}

		#region Attributes
		
		/// <summary>
		/// The Contact ID.
		/// </summary>
		internal int ID
		{
			get
			{
				// A DBNull contactID reads as -1, which IsNew relies on to recognise a contact
				// that has no database ID yet.
				object test = DR["contactID"];
				return (test == DBNull.Value) ? -1 : (int)test;
			}
		}

		/// <summary>
		/// Contact UniqueID property.
		/// </summary>
		public override string UniqueID
		{
			get
			{
				object test = DR["uniqueID"];
				// A missing uniqueID reads as an empty string, and the Account and ReportsTo
				// setters test that length before storing a reference.
				return (test == DBNull.Value) ? String.Empty : (string) test;
			}
		}

		/// <summary>
		/// Returns the DisplayName for the business object.
		/// </summary>
		[StaticPropertyDatatype(DatatypeCodes.STRING)]
		[StaticPropertyMaxLength(225)]
		public override string DisplayName
		{
			get
			{
				// Reuses Name, so the display name keeps Name's trailing space.
				return this.Name;
			}
		}

		/// <summary>
		/// Contact Account property.
		/// </summary>
		[StaticPropertyDatatype(DatatypeCodes.CUSTOMER)]
		public Account Account
		{
			get
			{
				// When accountID is DBNull the getter returns null without caching anything, so
				// each later read checks the column again.
				if (_account == null) {
					object x = DR["accountID"];

					if (x == DBNull.Value)
						return null;

					// The stored ID string is used to build the Account, which is then cached for
					// later reads.
					_account = new Account(User, (string)x);
				}
				return _account;
			}
			set
			{
				_account = value;

				// If the new account's UniqueID is empty, the column is set to DBNull while the
				// object stays cached. For example, assigning an unsaved account makes this getter
				// return that account, but the row holds no link to it.
				if (_account != null && _account.UniqueID.Length > 0)
					DR["accountID"] = _account.UniqueID;
				else
					DR["accountID"] = DBNull.Value;
			}
		}

		/// <summary>
		/// Contact ReportsTo property.
		/// </summary>
		[StaticPropertyDatatype(DatatypeCodes.CUSTOMER)]
		public Contact ReportsTo
		{
			get
			{
				if (_reportsTo == null) {
					object x = DR["reportsToID"];

					if (x == DBNull.Value)
						return null;

					// Because the Contact(user, id) constructor calls Load, reading this property
					// loads the manager's row. The manager's own ReportsTo stays lazy, so the
					// chain does not cascade further.
					_reportsTo = new Contact(User, (string)x);
				}
				return _reportsTo;
			}
			set
			{
				_reportsTo = value;

				// Uses the same rule as the Account setter: an empty or null target writes DBNull,
				// yet the object is still cached.
				if (_reportsTo != null && _reportsTo.UniqueID.Length > 0)
					DR["reportsToID"] = _reportsTo.UniqueID;
				else
					DR["reportsToID"] = DBNull.Value;
			}
		}

		/// <summary>
		/// Contact Salutation property.
		/// </summary>
		[StaticPropertyFieldName("salutation")]
		[StaticPropertyIsEnumeration(typeof(SalutationsValuesManager))]
		[StaticPropertyDatatype(DatatypeCodes.STRING)]
		[StaticPropertyMaxLength(25)]
		public string Salutation
		{
			get
			{
				// The allowed values come from the SalutationsValuesManager enumeration named in
				// the attributes; the setter itself writes the value unchecked.
				object test = DR["salutation"];
				return (test == DBNull.Value) ? String.Empty : (String)test;
			}
			set
			{
				DR["salutation"] = value;
			}
		}

		/// <summary>
		/// Contact FirstName property.
		/// </summary>
		[StaticPropertyDatatype(DatatypeCodes.STRING), StaticPropertyMaxLength(100), StaticPropertyFieldName("firstName")]
		public string FirstName
		{
			get
			{
				object test = DR["firstName"];
				return (test == DBNull.Value) ? String.Empty : (String)test;
			}
			set
			{
				DR["firstName"] = value;
			}
		}

		/// <summary>
		/// Contact LastName property.
		/// </summary>
		[StaticPropertyDatatype(DatatypeCodes.STRING), StaticPropertyMaxLength(100), StaticPropertyFieldName("lastName"), StaticPropertyIsMandatory]
		public string LastName
		{
			get
			{
				object test = DR["lastName"];
				return (test == DBNull.Value) ? String.Empty : (String)test;
			}
			set
			{
				// This is the only property here marked mandatory by attribute, and the setter
				// does not check it.
				DR["lastName"] = value;
			}
		}

		/// <summary>
		/// Contact Birthdate property.
		/// </summary>
		[StaticPropertyDatatype(DatatypeCodes.DATETIME), StaticPropertyFieldName("birthdate")]
		public DateTime Birthdate
		{
			get
			{
				object test = DR["birthdate"];
				return (test == DBNull.Value) ? DateTime.MinValue : (DateTime)test;
			}
			set
			{
				// DateTime.MinValue stands for "no birthdate" in both directions. The setter
				// stores DBNull for it and the getter returns MinValue for DBNull, so clearing and
				// reading agree.
				if (value == DateTime.MinValue)
					DR["birthdate"] = DBNull.Value;
				else
					DR["birthdate"] = value;
			}
		}

		/// <summary>
		/// Contact Position property.
		/// </summary>
		[StaticPropertyDatatype(DatatypeCodes.STRING), StaticPropertyMaxLength(100), StaticPropertyFieldName("position")]
		public string Position
		{
			get
			{
				object test = DR["position"];
				return (test == DBNull.Value) ? String.Empty : (String)test;
			}
			set
			{
				DR["position"] = value;
			}
		}

		/// <summary>
		/// Contact Name property.
		/// Composes the complete name of the contact.
		/// </summary>
		public string Name
		{
			get
			{
				// Each part that is not blank is appended untrimmed and followed by a space. For
				// example, salutation "Mr", first name "" and last name "Smith" give "Mr Smith "
				// with a trailing space, and all blank parts give "".
				StringBuilder builder = new StringBuilder();

				if (Salutation.Trim().Length > 0)
					builder.Append(Salutation).Append(" ");

				if (FirstName.Trim().Length > 0)
					builder.Append(FirstName).Append(" ");

				if (LastName.Trim().Length > 0)
					builder.Append(LastName).Append(" ");

				return builder.ToString();
			}
		}

		/// <summary>
		/// Contact Email property.
		/// </summary>
		[StaticPropertyDatatype(DatatypeCodes.STRING), StaticPropertyMaxLength(100), StaticPropertyIsEmail, StaticPropertyFieldName("email")]
		public string Email
		{
			get
			{
				object test = DR["email"];
				return (test == DBNull.Value) ? String.Empty : (String)test;
			}
			set
			{
				DR["email"] = value;
			}
		}

		/// <summary>
		/// Contact AcceptsEmail property.
		/// </summary>
		[StaticPropertyDatatype(DatatypeCodes.BOOL), StaticPropertyFieldName("acceptsEmail")]
		public bool AcceptsEmail
		{
			get
			{
				object test = DR["acceptsEmail"];
				// An unset acceptsEmail column reads as true, not false.
				return (test == DBNull.Value) ? true : (bool)test;
			}
			set
			{
				DR["acceptsEmail"] = value;
			}
		}

		/// <summary>
		/// Contact AcceptsPhoneCall property.
		/// </summary>
		[StaticPropertyDatatype(DatatypeCodes.BOOL), StaticPropertyFieldName("acceptsCall")]
		public bool AcceptsPhoneCall
		{
			get
			{
				object test = DR["acceptsCall"];
				// As with AcceptsEmail, a DBNull acceptsCall value reads as true.
				return (test == DBNull.Value) ? true : (bool)test;
			}
			set
			{
				DR["acceptsCall"] = value;
			}
		}

		/// <summary>
		/// Contact Phone property.
		/// </summary>
		[StaticPropertyDatatype(DatatypeCodes.STRING), StaticPropertyMaxLength(50), StaticPropertyIsPhone, StaticPropertyFieldName("telefon")]
		public string Phone
		{
			get
			{
				// The backing column is named "telefon", matching the field-name attribute rather
				// than the property name.
				object test = DR["telefon"];
				return (test == DBNull.Value) ? String.Empty : (String)test;
			}
			set
			{
				DR["telefon"] = value;
			}
		}

		/// <summary>
		/// Contact Handy property.
		/// </summary>
		[StaticPropertyDatatype(DatatypeCodes.STRING), StaticPropertyMaxLength(50), StaticPropertyIsPhone, StaticPropertyFieldName("handy")]
		public string Handy
		{
			get
			{
				object test = DR["handy"];
				return (test == DBNull.Value) ? String.Empty : (String)test;
			}
			set
			{
				DR["handy"] = value;
			}
		}

		/// <summary>
		/// Contact Fax property.
		/// </summary>
		[StaticPropertyDatatype(DatatypeCodes.STRING), StaticPropertyMaxLength(50), StaticPropertyIsPhone, StaticPropertyFieldName("fax")]
		public string Fax
		{
			get
			{
				object test = DR["fax"];
				return (test == DBNull.Value) ? String.Empty : (String)test;
			}
			set
			{
				DR["fax"] = value;
			}
		}

		/// <summary>
		/// Contact Address property.
		/// </summary>
		[StaticPropertyDatatype(DatatypeCodes.STRING), StaticPropertyMaxLength(200), StaticPropertyFieldName("address")]
		public string Address
		{
			get
			{
				object test = DR["address"];
				return (test == DBNull.Value) ? String.Empty : (String)test;
			}
			set
			{
				DR["address"] = value;
			}
		}

		/// <summary>
		/// Contact City property.
		/// </summary>
		[StaticPropertyDatatype(DatatypeCodes.STRING), StaticPropertyMaxLength(100), StaticPropertyFieldName("city")]
		public string City
		{
			get
			{
				object test = DR["city"];
				return (test == DBNull.Value) ? String.Empty : (String)test;
			}
			set
			{
				DR["city"] = value;
			}
		}

		/// <summary>
		/// Contact State property.
		/// </summary>
		[StaticPropertyDatatype(DatatypeCodes.STRING), StaticPropertyMaxLength(100), StaticPropertyFieldName("state")]
		public string State
		{
			get
			{
				object test = DR["state"];
				return (test == DBNull.Value) ? String.Empty : (String)test;
			}
			set
			{
				DR["state"] = value;
			}
		}

		/// <summary>
		/// Contact Postcode property.
		/// </summary>
		[StaticPropertyDatatype(DatatypeCodes.STRING), StaticPropertyMaxLength(20), StaticPropertyFieldName("postcode")]
		public string Postcode
		{
			get
			{
				object test = DR["postcode"];
				return (test == DBNull.Value) ? String.Empty : (String)test;
			}
			set
			{
				DR["postcode"] = value;
			}
		}

		/// <summary>
		/// Contact Country property.
		/// </summary>
		[StaticPropertyDatatype(DatatypeCodes.STRING), StaticPropertyMaxLength(100), StaticPropertyFieldName("country")]
		public string Country
		{
			get
			{
				object test = DR["country"];
				return (test == DBNull.Value) ? String.Empty : (String)test;
			}
			set
			{
				DR["country"] = value;
			}
		}

		/// <summary>
		/// Contact SecondAddress property.
		/// </summary>
		[StaticPropertyDatatype(DatatypeCodes.STRING), StaticPropertyMaxLength(200), StaticPropertyFieldName("address2")]
		public string SecondAddress
		{
			get
			{
				object test = DR["address2"];
				return (test == DBNull.Value) ? String.Empty : (String)test;
			}
			set
			{
				DR["address2"] = value;
			}
		}

		/// <summary>
		/// Contact SecondCity property.
		/// </summary>
		[StaticPropertyDatatype(DatatypeCodes.STRING), StaticPropertyMaxLength(100), StaticPropertyFieldName("city2")]
		public string SecondCity
		{
			get
			{
				object test = DR["city2"];
				return (test == DBNull.Value) ? String.Empty : (String)test;
			}
			set
			{
				DR["city2"] = value;
			}
		}

		/// <summary>
		/// Contact SecondState property.
		/// </summary>
		[StaticPropertyDatatype(DatatypeCodes.STRING), StaticPropertyMaxLength(100), StaticPropertyFieldName("state2")]
		public string SecondState
		{
			get
			{
				object test = DR["state2"];
				return (test == DBNull.Value) ? String.Empty : (String)test;
			}
			set
			{
				DR["state2"] = value;
			}
		}

		/// <summary>
		/// Contact SecondPostcode property.
		/// </summary>
		[StaticPropertyDatatype(DatatypeCodes.STRING), StaticPropertyMaxLength(20), StaticPropertyFieldName("postcode2")]
		public string SecondPostcode
		{
			get
			{
				object test = DR["postcode2"];
				return (test == DBNull.Value) ? String.Empty : (String)test;
			}
			set
			{
				DR["postcode2"] = value;
			}
		}

		/// <summary>
		/// Contact SecondCountry property.
		/// </summary>
		[StaticPropertyDatatype(DatatypeCodes.STRING), StaticPropertyMaxLength(100), StaticPropertyFieldName("country2")]
		public string SecondCountry
		{
			get
			{
				object test = DR["country2"];
				return (test == DBNull.Value) ? String.Empty : (String)test;
			}
			set
			{
				DR["country2"] = value;
			}
		}

		/// <summary>
		/// Contact Assistant property.
		/// </summary>
		[StaticPropertyDatatype(DatatypeCodes.STRING), StaticPropertyMaxLength(100), StaticPropertyFieldName("assistant")]
		public string Assistant
		{
			get
			{
				object test = DR["assistant"];
				return (test == DBNull.Value) ? String.Empty : (String)test;
			}
			set
			{
				DR["assistant"] = value;
			}
		}

		/// <summary>
		/// Contact AssistantPhone property.
		/// </summary>
		[StaticPropertyDatatype(DatatypeCodes.STRING), StaticPropertyMaxLength(50), StaticPropertyIsPhone, StaticPropertyFieldName("assistantPhone")]
		public string AssistantPhone
		{
			get
			{
				object test = DR["assistantPhone"];
				return (test == DBNull.Value) ? String.Empty : (String)test;
			}
			set
			{
				DR["assistantPhone"] = value;
			}
		}
		
		/// <summary>
		/// Contact LeadSource property.
		/// </summary>
		[StaticPropertyIsEnumeration(typeof(LeadSourceValuesManager))]
		[StaticPropertyDatatype(DatatypeCodes.STRING), StaticPropertyMaxLength(255), StaticPropertyFieldName("leadSource")]
		public string LeadSource
		{
			get
			{
				object test = DR["leadSource"];
				return (test == DBNull.Value) ? String.Empty : (String)test;
			}
			set
			{
				DR["leadSource"] = value;
			}
		}

		/// <summary>
		/// Contact HomePhone property.
		/// </summary>
		[StaticPropertyIsPhone]
		[StaticPropertyDatatype(DatatypeCodes.STRING), StaticPropertyMaxLength(50), StaticPropertyFieldName("homePhone")]
		public string HomePhone
		{
			get
			{
				object test = DR["homePhone"];
				return (test == DBNull.Value) ? String.Empty : (String)test;
			}
			set
			{
				DR["homePhone"] = value;
			}
		}

		/// <summary>
		/// Contact Description property.
		/// </summary>
		[StaticPropertyDatatype(DatatypeCodes.STRING), StaticPropertyMaxLength(3999), StaticPropertyFieldName("description")]
		public string Description
		{
			get
			{
				object test = DR["description"];
				return (test == DBNull.Value) ? String.Empty : (String)test;
			}
			set
			{
				DR["description"] = value;
			}
		}

		/// <summary>
		/// Contact Department property.
		/// </summary>
		[StaticPropertyDatatype(DatatypeCodes.STRING), StaticPropertyMaxLength(150), StaticPropertyFieldName("department")]
		public string Department
		{
			get
			{
				object test = DR["department"];
				return (test == DBNull.Value) ? String.Empty : (String)test;
			}
			set
			{
				DR["department"] = value;
			}
		}

		/// <summary>
		/// Contact CreateDate property.
		/// </summary>
		[StaticPropertyDatatype(DatatypeCodes.DATETIME), StaticPropertyFieldName("createDate")]
		public DateTime CreateDate
		{
			get
			{
				object test = DR["createDate"];
				// CreateDate has no setter, so this class only reads it; a null column gives
				// DateTime.MinValue.
				return (test == DBNull.Value) ? DateTime.MinValue : (DateTime)test;
			}
		}

		/// <summary>
		/// Contact UpdateDate property.
		/// </summary>
		[StaticPropertyDatatype(DatatypeCodes.DATETIME), StaticPropertyFieldName("updateDate")]
		public DateTime UpdateDate
		{
			get
			{
				object test = DR["updateDate"];
				return (test == DBNull.Value) ? DateTime.MinValue : (DateTime)test;
			}
		}

		/// <summary>
		/// Contact Owner property.
		/// </summary>
		[StaticPropertyDatatype(DatatypeCodes.CUSTOMER), StaticPropertyFieldName("ownerID")]
		public ICRMUser Owner
		{
			get
			{
				// The getter has three cases. A DBNull ownerID sets the cache to the current user
				// on every read. A non-empty ID builds a CRMUser only when nothing is cached yet.
				// An empty ID leaves the cache as it is, possibly null.
				object test = DR["ownerID"];

				if (test == DBNull.Value)
					_owner = this.User;

				if (_owner == null && ((string)test).Length > 0)
					_owner = new CRMUser(User, (string)test);

				return _owner;
			}
		}

		/// <summary>
		/// Validates the new owner, then updates the cache and the ownerID column together so that
		/// Owner returns the same object afterwards. A null owner raises NoNullAllowedException,
		/// and an owner with an empty UniqueID raises a plain Exception.
		/// </summary>
		public void SetOwner(ICRMUser user, ICRMUser newOwner) 
		{
			if (newOwner == null)
				throw new NoNullAllowedException();

			if (newOwner.UniqueID.Length == 0)
				throw new Exception("Invalid CRMUser!");

			_owner = newOwner;
			DR["ownerID"] = _owner.UniqueID;
		}

		/// <summary>
		/// Contact CreatedBy property.
		/// </summary>
		[StaticPropertyDatatype(DatatypeCodes.CUSTOMER)]
		public ICRMUser CreatedBy
		{
			get
			{
				object test = DR["createdByID"];

				// Returns null while createdByID is DBNull and has no setter here. An empty-string
				// ID also yields null unless a user was cached before.
				if (test == DBNull.Value)
					return null;

				if (_createdBy == null && ((string)test).Length > 0)
					_createdBy = new CRMUser(User, (string)test);

				return _createdBy;
			}
		}

		/// <summary>
		/// Contact UpdatedBy property.
		/// </summary>
		[StaticPropertyDatatype(DatatypeCodes.CUSTOMER)]
		public ICRMUser UpdatedBy
		{
			get
			{
				object test = DR["updatedByID"];

				if (test == DBNull.Value)
					return null;

				if (_updatedBy == null && ((string)test).Length > 0)
					_updatedBy = new CRMUser(User, (string)test);

				return _updatedBy;
			}
		}

		/// <summary>
		/// Contact CompletedActivities property.
		/// </summary>
		[StaticPropertyDatatype(DatatypeCodes.CUSTOMER), StaticPropertyIsCollection]
		public ActivitiesCollection CompletedActivities
		{
			get
			{
				if (_completedActivities == null)
				{
					// Rows come from the ActivitiesGUIDs table; each adds its uniqueID together
					// with the second column read by position, so the DAO's column order matters.
					DataSet ds = ContactDAO.GetCompletedActivities(User, this.UniqueID);
					_completedActivities = new ActivitiesCollection(this.User);

					foreach(DataRow row in ds.Tables["ActivitiesGUIDs"].Rows)
						_completedActivities.Add((string)row["uniqueID"], (string)row[1]);
				}

				return _completedActivities;
			}
		}

		/// <summary>
		/// Contact OpenActivities property.
		/// </summary>
		[StaticPropertyDatatype(DatatypeCodes.CUSTOMER), StaticPropertyIsCollection]
		public ActivitiesCollection OpenActivities
		{
			get
			{
				if (_openActivities == null)
				{
					// Builds the list the same way as CompletedActivities, but from the DAO's
					// open-activities query.
					DataSet ds = ContactDAO.GetOpenActivities(User, UniqueID);
					_openActivities = new ActivitiesCollection(User);

					foreach(DataRow row in ds.Tables["ActivitiesGUIDs"].Rows)
						_openActivities.Add((string)row["uniqueID"], (string)row[1]);

				}

				return _openActivities;
			}
		}

		/// <summary>
		/// Contact Cases property.
		/// </summary>
		[StaticPropertyDatatype(DatatypeCodes.CUSTOMER), StaticPropertyIsCollection]
		public CasesCollection Cases
		{
			get
			{
				if (_cases == null)
				{
					DataSet ds = ContactDAO.GetCases(User, UniqueID);
					// The list is pre-sized to the row count, and only uniqueID values are kept.
					ArrayList guids = new ArrayList(ds.Tables["CasesGUIDs"].Rows.Count);

					foreach(DataRow row in ds.Tables["CasesGUIDs"].Rows)
						guids.Add(row["uniqueID"]);

					_cases = new CasesCollection(User, guids);
				}

				return _cases;
			}
		}

		/// <summary>
		/// Contact Notes property.
		/// </summary>
		[StaticPropertyDatatype(DatatypeCodes.CUSTOMER), StaticPropertyIsCollection]
		public NotesCollection Notes
		{
			get
			{
				if (_notes == null)
				{
					// Reads the NotesGUIDs table and keeps only the uniqueID values for the
					// collection to resolve.
					DataSet ds = ContactDAO.GetNotes(User, UniqueID);
					ArrayList guids = new ArrayList();

					foreach(DataRow row in ds.Tables["NotesGUIDs"].Rows)
						guids.Add(row["uniqueID"]);

					_notes = new NotesCollection(User, guids);
				}

				return _notes;
			}
		}

		/// <summary>
		/// Contact Attachments property.
		/// </summary>
		[StaticPropertyDatatype(DatatypeCodes.CUSTOMER), StaticPropertyIsCollection]
		public DocumentsCollection Attachments
		{
			get
			{
				if (_attachments == null)
				{
					// Reads the attachments from the DocumentsGUIDs table, passing only their
					// identifiers on.
					DataSet ds = ContactDAO.GetAttachments(User, UniqueID);
					ArrayList guids = new ArrayList();

					foreach(DataRow row in ds.Tables["DocumentsGUIDs"].Rows)
						guids.Add(row["uniqueID"]);

					_attachments = new DocumentsCollection(User, guids);
				}

				return _attachments;
			}
		}

		/// <summary>
		/// Contact Orders property.
		/// </summary>
		[StaticPropertyDatatype(DatatypeCodes.CUSTOMER), StaticPropertyIsCollection]
		public OrdersCollection Orders
		{
			get
			{
				if (_orders == null)
				{					
					// Reads the OrdersGUIDs table; as with the other collections, the result is
					// cached and not refreshed.
					DataSet ds = ContactDAO.GetOrders(User, UniqueID);
					ArrayList guids = new ArrayList();

					foreach(DataRow row in ds.Tables["OrdersGUIDs"].Rows)
						guids.Add(row["uniqueID"]);
					
					_orders = new OrdersCollection(User, guids);
				}

				return _orders;
			}
		}
		
		/// <summary>
		/// Contact IsDeleted property
		/// </summary>
		[StaticPropertyFieldName("isDeleted")]
		public override bool IsDeleted
		{
			get
			{
				object test = DR["isDeleted"];
				// A null isDeleted column counts as not deleted.
				return (test == DBNull.Value) ? false : (bool) test;
			}
		}

		/// <summary>
		/// Contact ObjectSchema abstract property overriden.
		/// </summary>
		protected override Stream ObjectSchema
		{
			get
			{
				// The schema is looked up by the runtime type, so a subclass gets its own schema
				// rather than Contact's.
				return CRMMetaDataManager.GetObjectSchema(GetType());
			}
		}

		/// <summary>
		/// Contact DataObject abstract property overriden.
		/// </summary>
		protected override IDataObject DataObject
		{
			get
			{
				// Gives the base class the same shared DAO that the static methods use.
				return ContactDAO;
			}
		}

		#endregion
		
		#region Service methods

		/// <summary>
		/// IsNew intenal property.
		/// </summary>
		public override bool IsNew
		{
			get
			{
				// A contact counts as new until its row has a contactID; DBNull maps to -1 through
				// ID.
				return ID < 0;
			}
		}
		
		/// <summary>
		/// Removes a Contact.
		/// </summary>
		/// <param name="user">The user requesting the access.</param>
		/// <param name="id">GUID string that identifies the Contact to be deleted.</param>
		public static void Remove(ICRMUser user, string id)
		{
			try
			{
				// Removes by ID through the DAO without touching any Contact instance already
				// loaded in memory.
				ContactDAO.Remove(user, id);
			}
			catch(DAO.Exceptions.RemoveException drex)
			{
				// A DAO RemoveException becomes a RemoveNotAllowedException with an empty message,
				// keeping the DAO error as the inner exception.
				throw new RemoveNotAllowedException("", drex);
			}
			catch(Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// Restore the Contact from the Recycle Bin.
		/// </summary>
		/// <param name="user">CRMUser object</param>
		public override void Reactivate(ICRMUser user)
		{
			// Only clears the flag in the in-memory row; this method writes nothing to the
			// database itself.
			DR["isDeleted"] = false;
		}

		#endregion
	}
}
