/*
 * Represents a CRM account as a wrapper over the data row `DR` inherited from `BusinessObject`:
 * each property reads or writes one column, and database nulls become empty strings,
 * `DateTime.MinValue`, `Int32.MinValue`, -1, false or null. Related users, the parent account and
 * the child collections are fetched lazily through one static `IAccountDAO`, keyed by this
 * account's `UniqueID`, and cached in instance fields after the first read. The static `Find`
 * overloads and `Remove` work without an instance: `Find` gets a `DataSet` of unique IDs from the
 * DAO, and `FillAccounts` turns that set into an `AccountsCollection`. The attributes on each
 * property name its column, datatype, length limit and enumeration source for metadata-driven
 * code; the setters themselves write values straight into the row without checking them.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using mivilio.CRM.Data.Collections;
using mivilio.CRM.Data.DAO;
using mivilio.CRM.Data.Exceptions;
using mivilio.CRM.Data.MetaData;
using mivilio.CRM.Security;

namespace mivilio.CRM.Data
{
	public class Account : BusinessObject
	{
		/// <summary>
		/// Shared by every `Account` instance and by the static methods; it stays null until the
		/// `AccountDAO` property first fetches it from `DAOManager`.
		/// </summary>
		protected static IAccountDAO _accountDAO;
		/// <summary>
		/// Caches for the user objects built from the `ownerID`, `createdByID` and `updatedByID`
		/// columns. Once a cache is set, `CreatedBy` and `UpdatedBy` return it without reading the
		/// column again, so later changes to those columns are not seen by this instance.
		/// </summary>
		protected ICRMUser _owner = null;
		protected ICRMUser _createdBy = null;
		protected ICRMUser _updatedBy = null;
		protected Account _parent = null;

		/// <summary>
		/// Lazy caches for the related collections: null means not loaded yet. Each one is filled
		/// by its property on first access and is then reused for the rest of this object's life.
		/// </summary>
		protected ActivitiesCollection _completedActivities = null;
		protected ActivitiesCollection _openActivities = null;
		protected ContactsCollection _contacts = null;
		protected NotesCollection _notes = null;
		protected OpportunitiesCollection _opportunities = null;
		protected DocumentsCollection _attachments = null;
		protected OrdersCollection _orders = null;

		#region Construction
		public Account(ICRMUser user) : base(user)
		{
		}

		/// <summary>
		/// Loads an existing account by its string unique ID through the base class `Load`.
		/// </summary>
		public Account(ICRMUser user, string id) : this(user)
		{ 
			this.Load(id); 
		}

		/// <summary>
		/// Loads by the numeric database key, which is only reachable from inside the assembly.
		/// </summary>
		internal Account(ICRMUser user, int id) : this(user)
		{
			this.Load(id);
		}

		/// <summary>
		/// Returns -1 when `accountID` is null; `IsNew` relies on this sentinel to tell unsaved
		/// rows apart.
		/// </summary>
		internal int ID
		{
			get { 
				object val = this.DR["accountID"]; 
				if(val == System.DBNull.Value)
					return -1;
				return (int)val;
			}
		}
		#endregion

		#region Properties
		
		/// <summary>
		/// Read-only here; an empty string means the row has no unique ID yet, which the `Parent`
		/// setter checks for.
		/// </summary>
		[StaticPropertyFieldName("uniqueID")]
		public override string UniqueID
		{
			get
			{ 
				object val = this.DR["uniqueID"];
				if(val == System.DBNull.Value)
					return string.Empty;
				return (string)DR["uniqueID"]; 
			}
		}

		[StaticPropertyMaxLength(150)]
		[StaticPropertyDatatype(DatatypeCodes.String)]
		public override string DisplayName
		{
			get
			{
				return this.Name;
			}
		}
	
		[StaticPropertyFieldName("name")]
		[StaticPropertyMaxLength(150)]
		[StaticPropertyDatatype(DatatypeCodes.String)]
		[StaticPropertyIsMandatory]
		public string Name
		{
			get
			{
				object val = this.DR["name"];
				if(val == System.DBNull.Value)
					return string.Empty;
				return (string)DR["name"]; 
			}
			set{ DR["name"] = value; }
		}

		[StaticPropertyFieldName("code")]
		[StaticPropertyMaxLength(100)]
		[StaticPropertyDatatype(DatatypeCodes.String)]
		public string Code
		{
			get
			{
				object val = this.DR["code"];
				if(val == System.DBNull.Value)
					return string.Empty;
				return (string)DR["code"]; 
			}
			set{ DR["code"] = value; }
		}

		/// <summary>
		/// The parent is loaded from `parentID` on first read and then cached. When the column is
		/// null, the getter returns null without caching, so a later read checks the column again.
		/// </summary>
		[StaticPropertyFieldName("parentID")]
		[StaticPropertyDatatype(DatatypeCodes.Link)]
		public Account Parent
		{
			get
			{
				if(_parent == null)
				{
					object parentID = this.DR["parentID"];
					if(parentID == System.DBNull.Value)
						return null;
					_parent = new Account(User, (string)parentID);
				}
				return _parent;
			}
			set 
			{ 
				// The object is cached even when the column is cleared. For example, assigning an
				// unsaved account whose `UniqueID` is "" keeps that object in `_parent` but stores
				// `DBNull` in `parentID`, so a reload of this account will have no parent.
				_parent = value; 
				if(_parent != null && _parent.UniqueID.Length > 0)
					this.DR["parentID"] = _parent.UniqueID;
				else
					this.DR["parentID"] = System.DBNull.Value;
			}
		}
				
		[StaticPropertyMaxLength(100)]
		[StaticPropertyDatatype(DatatypeCodes.String)]
		[StaticPropertyFieldName("webpage")]
		[StaticPropertyIsUrl]
		public string WebPage
		{
			get
			{
				object val = this.DR["webpage"];
				if(val == System.DBNull.Value)
					return string.Empty;
				return (string)DR["webpage"]; 
			}
			set{ DR["webpage"] = value; }
		}

		/// <summary>
		/// Read-only; `DateTime.MinValue` means the column is null, for example on a new unsaved
		/// account.
		/// </summary>
		[StaticPropertyDatatype(DatatypeCodes.DateTime)]
		[StaticPropertyFieldName("createDate")]
		public DateTime CreateDate
		{
			get
			{
				object val = this.DR["createDate"];
				if(val == System.DBNull.Value)
					return DateTime.MinValue;
				return (DateTime)val; 
			}
		}

		[StaticPropertyDatatype(DatatypeCodes.DateTime)]
		[StaticPropertyFieldName("updateDate")]
		public DateTime UpdateDate
		{
			get
			{
				object val = this.DR["updateDate"];
				if(val == System.DBNull.Value)
					return DateTime.MinValue;
				return (DateTime)val;
			}
		}
		
		[StaticPropertyFieldName("lastActivityDate")]
		[StaticPropertyDatatype(DatatypeCodes.DateTime)]
		public DateTime LastActivity
		{
			get
			{
				object val = this.DR["lastActivityDate"];
				if(val == System.DBNull.Value)
					return DateTime.MinValue;
				return (DateTime)val;
			}
		}
		#region Contact info
		
		[StaticPropertyFieldName("address")]
		[StaticPropertyMaxLength(200)]
		[StaticPropertyDatatype(DatatypeCodes.String)]
		public string Address
		{
			get
			{
				object val = this.DR["address"];
				if(val == System.DBNull.Value)
					return string.Empty;
				return (string)DR["address"]; 
			}
			set{ DR["address"] = value; }
		}

		[StaticPropertyFieldName("city")]
		[StaticPropertyMaxLength(100)]
		[StaticPropertyDatatype(DatatypeCodes.String)]
		public string City
		{
			get
			{
				object val = this.DR["city"];
				if(val == System.DBNull.Value)
					return string.Empty;
				return (string)DR["city"]; 
			}
			set{ DR["city"] = value; }
		}
				
		[StaticPropertyFieldName("state")]
		[StaticPropertyMaxLength(100)]
		[StaticPropertyDatatype(DatatypeCodes.String)]
		public string State
		{
			get
			{
				object val = this.DR["state"];
				if(val == System.DBNull.Value)
					return string.Empty;
				return (string)DR["state"]; 
			}
			set{ DR["state"] = value; }
		}
				
		[StaticPropertyFieldName("postcode")]
		[StaticPropertyMaxLength(20)]
		[StaticPropertyDatatype(DatatypeCodes.String)]
		public string Postcode
		{
			get
			{
				object val = this.DR["postcode"];
				if(val == System.DBNull.Value)
					return string.Empty;
				return (string)DR["postcode"]; 
			}
			set{ DR["postcode"] = value; }
		}

		[StaticPropertyFieldName("country")]
		[StaticPropertyMaxLength(100)]
		[StaticPropertyDatatype(DatatypeCodes.String)]
		public string Country
		{
			get
			{
				object val = this.DR["country"];
				if(val == System.DBNull.Value)
					return string.Empty;
				return (string)DR["country"]; 
			}
			set{ DR["country"] = value; }
		}

		#region Second Metadata
		[StaticPropertyFieldName("address2")]
		[StaticPropertyDatatype(DatatypeCodes.String)]
		[StaticPropertyMaxLength(200)]
		public string SecondAddress
		{
			get
			{
				object val = this.DR["address2"];
				if(val == System.DBNull.Value)
					return string.Empty;
				return (string)DR["address2"]; 
			}
			set{ DR["address2"] = value; }
		}

		[StaticPropertyFieldName("city2")]
		[StaticPropertyDatatype(DatatypeCodes.String)]
		[StaticPropertyMaxLength(100)]
		public string SecondCity
		{
			get
			{
				object val = this.DR["city2"];
				if(val == System.DBNull.Value)
					return string.Empty;
				return (string)DR["city2"]; 
			}
			set{ DR["city2"] = value; }
		}
				
		[StaticPropertyFieldName("state2")]
		[StaticPropertyDatatype(DatatypeCodes.String)]
		[StaticPropertyMaxLength(100)]
		public string SecondState
		{
			get
			{
				object val = this.DR["state2"];
				if(val == System.DBNull.Value)
					return string.Empty;
				return (string)DR["state2"]; 
			}
			set{ DR["state2"] = value; }
		}
				
		[StaticPropertyFieldName("postcode2")]
		[StaticPropertyDatatype(DatatypeCodes.String)]
		[StaticPropertyMaxLength(20)]
		public string SecondPostcode
		{
			get
			{
				object val = this.DR["postcode2"];
				if(val == System.DBNull.Value)
					return string.Empty;
				return (string)DR["postcode2"]; 
			}
			set{ DR["postcode2"] = value; }
		}

		[StaticPropertyFieldName("country2")]
		[StaticPropertyDatatype(DatatypeCodes.String)]
		[StaticPropertyMaxLength(100)]
		public string SecondCountry
		{
			get
			{
				object val = this.DR["country2"];
				if(val == System.DBNull.Value)
					return string.Empty;
				return (string)DR["country2"]; 
			}
			set{ DR["country2"] = value; }
		}

		#endregion

		#endregion

		#region Infos

		/// <summary>
		/// `Int32.MinValue` stands for a null column, so callers must check for it before doing
		/// arithmetic or showing the value.
		/// </summary>
		[StaticPropertyFieldName("noOfEmployees")]
		[StaticPropertyDatatype(DatatypeCodes.Integer)]
		public int NoOfEmployees
		{
			get
			{
				object val = this.DR["noOfEmployees"];
				if(val == System.DBNull.Value)
					return Int32.MinValue;
				return (int)val; 
			}
			set{ DR["noOfEmployees"] = value; }
		}

		[StaticPropertyFieldName("telefon")]
		[StaticPropertyMaxLength(50)]
		[StaticPropertyDatatype(DatatypeCodes.String)]
		[StaticPropertyIsPhone]
		public string Phone
		{
			get
			{
				object val = this.DR["telefon"];
				if(val == System.DBNull.Value)
					return string.Empty;
				return (string)DR["telefon"]; 
			}
			set{ DR["telefon"] = value; }
		}
				
		[StaticPropertyFieldName("fax")]
		[StaticPropertyMaxLength(50)]
		[StaticPropertyDatatype(DatatypeCodes.String)]
		[StaticPropertyIsPhone]
		public string Fax
		{
			get
			{
				object val = this.DR["fax"];
				if(val == System.DBNull.Value)
					return string.Empty;
				return (string)DR["fax"]; 
			}
			set{ DR["fax"] = value; }
		}
		
		/// <summary>
		/// The enumeration attribute names `AccountTypeValuesManager` as the source of allowed
		/// values, but the setter accepts any string.
		/// </summary>
		[StaticPropertyFieldName("type")]
		[StaticPropertyMaxLength(255)]
		[StaticPropertyDatatype(DatatypeCodes.String)]
		[StaticPropertyIsEnumeration(typeof(AccountTypeValuesManager))]
		public string Type
		{
			get
			{
				object val = this.DR["type"];
				if(val == System.DBNull.Value)
					return string.Empty;
				return (string)DR["type"]; 
			}
			set{ DR["type"] = value; }
		}
		
		[StaticPropertyFieldName("industry")]
		[StaticPropertyMaxLength(255)]
		[StaticPropertyDatatype(DatatypeCodes.String)]
		[StaticPropertyIsEnumeration(typeof(IndustryValuesManager))]
		public string Industry
		{
			get
			{
				object val = this.DR["industry"];
				if(val == System.DBNull.Value)
					return string.Empty;
				return (string)DR["industry"]; 
			}
			set{ DR["industry"] = value; }
		}
				
		/// <summary>
		/// Uses the same `Int32.MinValue` null sentinel as `NoOfEmployees`.
		/// </summary>
		[StaticPropertyFieldName("annualRevenue")]
		[StaticPropertyDatatype(DatatypeCodes.Integer)]
		public int AnnualRevenue
		{
			get
			{
				object val = this.DR["annualRevenue"];
				if(val == System.DBNull.Value)
					return Int32.MinValue;
				return (int)val; 
			}
			set{ DR["annualRevenue"] = value; }
		}
				
		[StaticPropertyFieldName("sicCode")]
		[StaticPropertyMaxLength(20)]
		[StaticPropertyDatatype(DatatypeCodes.String)]
		public string SICCode
		{
			get
			{
				object val = this.DR["sicCode"];
				if(val == System.DBNull.Value)
					return string.Empty;
				return (string)DR["sicCode"]; 
			}
			set{ DR["sicCode"] = value; }
		}
				
		[StaticPropertyFieldName("rating")]
		[StaticPropertyMaxLength(50)]
		[StaticPropertyDatatype(DatatypeCodes.String)]
		[StaticPropertyIsEnumeration(typeof(RatingValuesManager))]
		public string Rating
		{
			get
			{
				object val = this.DR["rating"];
				if(val == System.DBNull.Value)
					return string.Empty;
				return (string)DR["rating"]; 
			}
			set{ DR["rating"] = value; }
		}
				
		[StaticPropertyFieldName("ownership")]
		[StaticPropertyMaxLength(50)]
		[StaticPropertyDatatype(DatatypeCodes.String)]
		[StaticPropertyIsEnumeration(typeof(AccountOwnershipValuesManager))]
		public string Ownership
		{
			get
			{
				object val = this.DR["ownership"];
				if(val == System.DBNull.Value)
					return string.Empty;
				return (string)DR["ownership"]; 
			}
			set{ DR["ownership"] = value; }
		}
				
		[StaticPropertyFieldName("description")]
		[StaticPropertyMaxLength(3999)]
		[StaticPropertyDatatype(DatatypeCodes.String)]
		public string Description
		{
			get
			{
				object val = this.DR["description"];
				if(val == System.DBNull.Value)
					return string.Empty;
				return (string)DR["description"]; 
			}
			set{ DR["description"] = value; }
		}
		#endregion

		#region Owner and CreatedBy, UpdatedBy
		/// <summary>
		/// Fetched once on first read: the DAO returns a `DataSet`, and its `OrdersGUIDs` table
		/// supplies one `uniqueID` per order. If that table is missing, the `Tables` indexer
		/// returns null and the loop throws.
		/// </summary>
		[StaticPropertyDatatype(DatatypeCodes.Link)]
		[StaticPropertyIsCollection]
		public OrdersCollection Orders
		{
			get
			{
				if(_orders == null)
				{
					DataSet ds = AccountDAO.GetOrders(User, this.UniqueID);
					ArrayList al = new ArrayList();
					foreach(DataRow r in ds.Tables["OrdersGUIDs"].Rows)
						al.Add(r["uniqueID"]);
					_orders = new OrdersCollection(User, al);
				}
				return _orders;
			}
		}

		/// <summary>
		/// Falls back to the current `User` when `ownerID` is null. In that case `_owner` is
		/// reassigned on every read, and the `&amp;&amp;` short-circuits before the string cast.
		/// For example, with a `DBNull` column `_owner` becomes `User`, the next test fails at
		/// `_owner == null`, and `User` is returned.
		/// </summary>
		[StaticPropertyFieldName("ownerID")]
		[StaticPropertyDatatype(DatatypeCodes.Link)]
		public ICRMUser Owner
		{
			get
			{
				object val = this.DR["ownerID"];
				if(val == System.DBNull.Value)
					_owner = User;
				if(_owner == null && ((string) val).Length > 0)
					_owner = new CRMUser(User, (string) val);
				
				return _owner;
			}
		}

		/// <summary>
		/// Null raises `NoNullAllowedException`, and an owner whose `UniqueID` is empty raises a
		/// plain `Exception`. On success the cache and the `ownerID` column are updated together,
		/// so the `Owner` getter returns the new owner.
		/// </summary>
		public void SetOwner(ICRMUser user, ICRMUser newOwner)
		{
			if(newOwner == null)
				throw new NoNullAllowedException();
			if(newOwner.UniqueID.Length == 0)
				throw new Exception("Invalid CRMUser!");

			_owner = newOwner;
			DR["ownerID"] = _owner.UniqueID;
		}

		/// <summary>
		/// Returns null both for a null column and for an empty string. With "" the length test
		/// fails, `_createdBy` stays null and null is returned.
		/// </summary>
		[StaticPropertyDatatype(DatatypeCodes.Link)]
		public ICRMUser CreatedBy
		{
			get
			{
				object val = this.DR["createdByID"];
				if(val == System.DBNull.Value)
					return null;
				if(_createdBy == null && ((string) val).Length > 0)
					_createdBy = new CRMUser(User, (string) val);
				
				return _createdBy;
			}
		}

		/// <summary>
		/// Same rules as `CreatedBy`, applied to `updatedByID`.
		/// </summary>
		[StaticPropertyDatatype(DatatypeCodes.Link)]
		public ICRMUser UpdatedBy
		{
			get
			{
				object val = this.DR["updatedByID"];
				if(val == System.DBNull.Value)
					return null;
				if(_updatedBy == null && ((string) val).Length > 0)
					_updatedBy = new CRMUser(User, (string) val);

				return _updatedBy;
			}
		}
		#endregion

		#region Collections

		/// <summary>
		/// The DAO is cast to `IActivityOperations`, so it must implement that interface or an
		/// `InvalidCastException` is thrown on first access.
		/// </summary>
		[StaticPropertyDatatype(DatatypeCodes.Link)]
		[StaticPropertyIsCollection]
		public ActivitiesCollection CompletedActivities
		{
			get
			{
				if(this._completedActivities == null)
				{					
					DataSet ds = ((IActivityOperations) AccountDAO).GetCompletedActivities(User, this.UniqueID);
					this._completedActivities = new ActivitiesCollection(User);
					foreach(DataRow r in ds.Tables["ActivitiesGUIDs"].Rows)
						this._completedActivities.Add((string) r["uniqueID"], (string) r[1]);
				}
				return this._completedActivities;
				
			}
		}

		/// <summary>
		/// Mirrors `CompletedActivities`, but asks the DAO for open activities; both read the
		/// `ActivitiesGUIDs` table.
		/// </summary>
		[StaticPropertyDatatype(DatatypeCodes.Link)]
		[StaticPropertyIsCollection]
		public ActivitiesCollection OpenActivities
		{
			get
			{
				if(this._openActivities == null)
				{
					DataSet ds = ((IActivityOperations) AccountDAO).GetOpenActivities(User, this.UniqueID);
					this._openActivities = new ActivitiesCollection(User);
					foreach(DataRow r in ds.Tables["ActivitiesGUIDs"].Rows)
						this._openActivities.Add((string) r["uniqueID"], (string) r[1]);
				}
				return this._openActivities;
			}
		}
		
		/// <summary>
		/// Reads contact IDs from the `AccountContactsGUIDs` table of the returned `DataSet`.
		/// </summary>
		[StaticPropertyDatatype(DatatypeCodes.Link)]
		[StaticPropertyIsCollection]
		public ContactsCollection Contacts
		{
			get
			{
				if(this._contacts == null)
				{
					DataSet ds = AccountDAO.GetContacts(User, this.UniqueID);
					ArrayList al = new ArrayList();
					foreach(DataRow r in ds.Tables["AccountContactsGUIDs"].Rows)
						al.Add(r["uniqueID"]);
					_contacts = new ContactsCollection(User, al);
				}
				return this._contacts;
			}
		}

		/// <summary>
		/// Requires the DAO to implement `IActivityOperations`, as the activity collections do.
		/// </summary>
		[StaticPropertyDatatype(DatatypeCodes.Link)]
		[StaticPropertyIsCollection]
		public NotesCollection Notes
		{
			get
			{
				if(this._notes == null)
				{
					DataSet ds = ((IActivityOperations) AccountDAO).GetNotes(User, this.UniqueID);
					ArrayList al = new ArrayList();
					foreach(DataRow r in ds.Tables["NotesGUIDs"].Rows)
						al.Add(r["uniqueID"]);
					_notes = new NotesCollection(User, al);
				}
				return this._notes;
			}
		}

		/// <summary>
		/// The DAO is cast to `IAttachmentsSupport`; document IDs come from the `DocumentsGUIDs`
		/// table.
		/// </summary>
		[StaticPropertyDatatype(DatatypeCodes.Link)]
		[StaticPropertyIsCollection]
		public DocumentsCollection Attachments
		{
			get
			{
				if(this._attachments == null)
				{
					DataSet ds = ((IAttachmentsSupport) AccountDAO).GetAttachments(User, this.UniqueID);
					ArrayList al = new ArrayList();
					foreach(DataRow r in ds.Tables["DocumentsGUIDs"].Rows)
						al.Add(r["uniqueID"]);
					_attachments = new DocumentsCollection(User, al);
				}
				return this._attachments;
			}
		}

		/// <summary>
		/// Reads opportunity IDs from the `AccountOpportunitiesGUIDs` table.
		/// </summary>
		[StaticPropertyDatatype(DatatypeCodes.Link)]
		[StaticPropertyIsCollection]
		public OpportunitiesCollection Opportunities
		{
			get
			{
				if(this._opportunities == null)
				{
					DataSet ds = AccountDAO.GetOpportunities(User, this.UniqueID);
					ArrayList al = new ArrayList();
					foreach(DataRow r in ds.Tables["AccountOpportunitiesGUIDs"].Rows)
						al.Add(r["uniqueID"]);
					_opportunities = new OpportunitiesCollection(User, al);
				}
				return this._opportunities;
			}
		}
		#endregion
		#endregion

        /// <summary>
        /// A null `isDeleted` column counts as not deleted.
        /// </summary>
        [StaticPropertyFieldName("isDeleted")]
        public override bool IsDeleted
        {
            get
            {
                object val = this.DR["isDeleted"];

                if (val == System.DBNull.Value)
                    return false;

                return (bool)val;
            }
        }


		#region Data operations
		/// <summary>
		/// Looks up the schema by the runtime type, so a subclass gets the schema registered for
		/// its own type rather than for `Account`.
		/// </summary>
		protected override Stream ObjectSchema
		{
			get{ return CRMMetaDataManager.GetObjectSchema(GetType()); }
		}
		/// <summary>
		/// Hands the shared static DAO to the base class for its data operations.
		/// </summary>
		protected override IDataObject DataObject
		{
			get{ return AccountDAO; }
		}
		/// <summary>
		/// Fetched from `DAOManager` on first use and then reused by all instances and static
		/// methods.
		/// </summary>
		protected static IAccountDAO AccountDAO
		{
			get
			{
				if(_accountDAO == null)
					_accountDAO = DAOManager.GetInstance().AccountDAO;

				return _accountDAO;
			}
		}

		/// <summary>
		/// True while `accountID` is null, because `ID` then returns -1.
		/// </summary>
		public override bool IsNew
		{
			get{ return ID < 0; }
		}

		/// <summary>
		/// Collects the `uniqueID` of each row in the `AccountsGUIDs` table and passes the list to
		/// `AccountsCollection`. Any exception is rethrown to the caller.
		/// </summary>
		internal static AccountsCollection FillAccounts(ICRMUser user, DataSet ds)
		{
			try
			{
				ArrayList al = new ArrayList();
				foreach(DataRow r in ds.Tables["AccountsGUIDs"].Rows)
					al.Add(r["uniqueID"]);
				AccountsCollection accounts = new AccountsCollection(user, al); 
				
				return accounts;
			}
			catch(Exception e)
			{
				throw e;
			}
		}

		public CustomPropertyCollection CustomProperties
		{
			get{ return GetCustomProperties(); }
		}

		/// <summary>
		/// Returns every account the DAO finds with no filter, ordering or parameters. It loads
		/// unique IDs only, and it reaches `Find` through the `IFindOperations` interface.
		/// </summary>
		public static AccountsCollection Find(ICRMUser user)
		{
			try
			{
				DataSet ds = ((IFindOperations) AccountDAO).Find(user, null, null, null, LoadMode.UniqueIDOnly);
				return FillAccounts(user, ds);
			}
			catch(Exception e)
			{
				throw e;
			}
		}

		/// <summary>
		/// Deleted accounts are left out by default.
		/// </summary>
		public static AccountsCollection Find(ICRMUser user, string findXml)
		{
			return Find(user, findXml, false);
		}

		/// <summary>
		/// Both arguments must be non-null. The XML is parsed into a `Query`, whose `Where`,
		/// `OrderBy` and `Parameters` go to the DAO unchanged; parse and DAO errors are rethrown to
		/// the caller.
		/// </summary>
		public static AccountsCollection Find(ICRMUser user, string findXml, bool includeDeleted) 
		{ 
			if(user == null)
				throw new ArgumentNullException("Null 'user'!");
			if(findXml == null)
				throw new ArgumentNullException("Null 'findXml'!");
			try
			{
				mivilio.CRM.Data.View.Query q = mivilio.CRM.Data.View.Query.LoadFromXml(findXml);
				DataSet ds = AccountDAO.Find(user, q.Where, q.OrderBy, q.Parameters, LoadMode.UniqueIDOnly, includeDeleted);
				return FillAccounts(user, ds);
			}
			catch(Exception e)
			{
				throw e;
			}
		}

        /// <summary>
        /// Only sets the `isDeleted` flag in the in-memory row; nothing is written to the database
        /// in this method.
        /// </summary>
        public override void Reactivate(ICRMUser user)
        {
            this.DR["isDeleted"] = false;
        }

		/// <summary>
		/// Deletes by unique ID straight through the DAO, without loading an `Account` instance;
		/// any error is rethrown.
		/// </summary>
		public static void Remove(ICRMUser user, string id)
		{
			try
			{
				AccountDAO.Remove(user, id);
			}
			catch(Exception e)
			{
				throw e;
			}
		}
		#endregion
	}
}
