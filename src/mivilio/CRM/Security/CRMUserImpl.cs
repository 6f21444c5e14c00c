/*
 * Models an application user and that user's profile, each backed by a data row and a DataSet from
 * the SecurityObject base. Every check is made against an acting user held in m_authUser.
 * GetCRMUser hashes the password, asks the authenticator DAO for a matching user, marks the result
 * authenticated and makes it its own acting user. Roles are read lazily from the user-role link
 * table in the same DataSet, and administrator and team-leader status follow from those roles. A
 * user's profile is loaded on first access and saved after the user, and a newly created user
 * passes its unique ID to the profile first.
 */
using System;
using System.Data;
using System.Text;
using System.Resources;
using System.Collections;
using System.Security.Cryptography;

using mivilio.CRM.Security.Exceptions;
using mivilio.CRM.Security.Collections;

namespace mivilio.CRM.Security
{
	public class CRMUser  : SecurityObject, System.Security.Principal.IPrincipal, System.Security.Principal.IIdentity, ICRMUser
	{
		#region Constructors

		/// <summary>
		/// The acting user whose rights CanBeModified and CanBeAdministrated consult; for a user
		/// returned by GetCRMUser it is the user itself.
		/// </summary>
		protected ICRMUser m_authUser = null;
		/// <summary>
		/// Only GetCRMUser sets this to true, so a CRMUser built by any constructor fails
		/// CanBeModified when used as an acting user.
		/// </summary>
		protected bool	m_bAuthenticated = false;
		/// <summary>
		/// Stays null until RolesEx builds it from the link table, except in the creating
		/// constructor, which starts with an empty collection.
		/// </summary>
		protected CRMRoleCollection m_Roles = null;
		protected CRMUserProfile m_Profile = null;

		/// <summary>
		/// Throws NotEnoughRightsException unless authUser is an administrator, before any state is
		/// set; the new user starts out active.
		/// </summary>
		public CRMUser( ICRMUser authUser )
		{
			CheckIsAdministrator( authUser );

			m_bAuthenticated = false;
			m_authUser = authUser;
			m_Roles = new CRMRoleCollection( authUser );
			IsActive = true;
		}

		/// <summary>
		/// Used by GetCRMUser; m_authUser stays null here until the caller sets it.
		/// </summary>
		protected CRMUser(DataSet ds)
		{
			Load(ds);
		}

		/// <summary>
		/// Constructor to load the User
		/// </summary>
		/// <param name="authUser">The user that is doing the requesting</param>
		/// <param name="id">The UserID to retrieve</param>
		public CRMUser( ICRMUser authUser, string id)
		{
			// Loads by unique ID without checking the acting user's rights; the rights checks run
			// when the user is modified or saved.
			m_bAuthenticated = false;
			m_authUser = authUser;
			Load(id);
		}

		public CRMUser( ICRMUser authUser, long id)
		{
			m_bAuthenticated = false;
			m_authUser = authUser;
			Load(id);
		}

		/// <summary>
		/// Leaves m_authUser null, so any check that reads the acting user would dereference null
		/// until it is set.
		/// </summary>
		public CRMUser()
		{
			m_bAuthenticated = false;
		}

		public static ICRMUser GetCRMUser(string Logon, string Password)
		{
			// The lookup compares against the same hash the Password setter stores, so a password
			// set through either path can be matched here.
			ICRMUserAuthenticatorDAO crmUserAuthenDAO = new CRMSecurityDAOManager().GetCRMUserAuthenticatorDAO();
			DataSet ds = crmUserAuthenDAO.GetUser(Logon, HashPassword(Password));
			// A null DataSet means the logon and hash did not match, and the method returns null
			// instead of throwing.
			if (ds == null)
				return null;

			CRMUser user = new CRMUser(ds);
			user.m_bAuthenticated = true;
			// The user becomes its own acting user, so its own roles decide what it may change.
			user.m_authUser = user;
			return user;
		}

		#endregion

		#region Properties

		protected override bool IsNew
		{
			// ID returns -1 for a null key, so a row that has never been saved counts as new.
			get { return this.ID <= 0; }
		}

		public string AuthenticationType
		{
			get { return UniqueID;}
		}

		public bool IsAuthenticated
		{
			get	{ return m_bAuthenticated; }
		}

		public string Name
		{
			get
			{
				// With both names empty this yields a single space, not an empty string.
				return String.Format("{0} {1}", FirstName, LastName);
			}
		}

		public System.Security.Principal.IIdentity Identity
		{
			get { return this; }
		}


		public override string UniqueID
		{
			get
			{
				return DR[ UniqueKeyName ].ToString();
			}
		}

		public override long ID
		{
			get
			{
				object _id = DR[ PrimaryKeyName ];
				// The unboxing cast needs the column to hold a boxed Int32; the value is then
				// widened to long.
				return (  _id == DBNull.Value ) ? -1 : (int)_id;
			}
		}

		public string FirstName
		{
			get
			{
				return DR["firstName"].ToString();
			}
			set
			{
				DR["firstName"] = value;
			}
		}
		
		public string LastName
		{
			get
			{
				return DR["lastName"].ToString();
			}
			set
			{
				DR["lastName"] = value;
			}
		}
		
		public bool IsActive
		{
			get
			{
				object objValue = DR["isActive"];
				// A null column reads as inactive.
				return (objValue != DBNull.Value ) && (bool)objValue;
			}
			set
			{
				DR["isActive"] = value;
			}
		}
		
		public string Password
		{
			get
			{
				// The stored value is a hash, so the getter returns an empty string and never
				// exposes it.
				return string.Empty;
			}
			set
			{
				// Only changes the in-memory row; it is written on the next Save, unlike
				// SetPassword.
				DR["password"] = CRMUser.HashPassword( value );
			}
		}

		/// <summary>
		/// Gets the profile information for this user, loading it if not already retrieved
		/// </summary>
		public ICRMUserProfile Profile
		{
			get
			{
				// Throws UnauthorizedAccessException unless the acting user is authenticated and
				// is either an administrator or this same user.
				this.CheckCanBeModified();

				if (m_Profile == null)
				{
					// A user that has not been saved gets a blank profile, and Save later stamps
					// it with the user's new unique ID.
					if (IsNew)
						m_Profile = new CRMUserProfile( m_authUser );
					else
						m_Profile = new CRMUserProfile( m_authUser, this.UniqueID);
				}
				return m_Profile;
			}
		}
		
		public void SetPassword( string Password )
		{
			this.CheckCanBeModified();
			
			string password = CRMUser.HashPassword( Password );
			// Writes at once through the DAO, keyed on LogonID, without going through Save.
			CRMUserDAO.SetPassword( LogonID, password );
		}
		
		public string Email
		{
			get
			{
				return DR["email"].ToString();
			}
			set
			{
				DR["email"] = value;
			}
		}
		
		public string LogonID
		{
			get
			{
				return DR["logonID"].ToString();
			}
			set
			{
				DR["logonID"] = value;
			}
		}

		#endregion
        		
		public override bool Equals(object obj)
		{
			if ( obj == null || ! (obj is CRMUser) )
				return false;

			CRMUser user = obj as CRMUser;
			// Two users are equal when their UniqueID strings match, whatever their other fields.
			return UniqueID.Equals( user.UniqueID );
		}

		public override int GetHashCode()
		{
			return base.GetHashCode ();
		}
		
		#region role properties & methods

		protected void LoadRoles( DataSet ds )
		{
			ArrayList ids = new ArrayList();
			// Deleted link rows are skipped, so roles removed by RemoveFromRole are left out even
			// before the change is saved.
			foreach ( DataRow dr in ds.Tables[ rolesLinkTable ].Rows )
				if ( dr.RowState != DataRowState.Deleted )
					ids.Add( dr["RoleGUID"] );

			m_Roles = new CRMRoleCollection( m_authUser, ids );
		}

		protected string rolesLinkTable
		{
			get
			{
				return "securityUserRoles";
			}
		}

		protected DataTable UserRolesTable
		{
			get
			{
				return DS.Tables[ rolesLinkTable ];
			}
		}

		public override void Save()
		{
			// Fails with UnauthorizedAccessException before any DAO call if the acting user may
			// not modify this user.
			CheckCanBeModified();
			ICRMUserDAO crmUserDAO = new CRMSecurityDAOManager().GetCRMUserDAO( m_authUser );
			if( IsNew )
			{
				try
				{
					// The DataSet returned by Create is loaded back, which gives the object its
					// database-assigned keys. A licensing limit is rethrown as
					// UsersLimitReachedException.
					Load(crmUserDAO.Create( DS ));
				}
				catch ( mivilio.CRM.Licensing.Exceptions.LimitReachedException lrexc )
				{
					throw new UsersLimitReachedException(lrexc.Message, lrexc);
				}

				if ( m_Profile != null )
					m_Profile.UserID = this.UniqueID;
			}
			else
			{
				try 
				{
					crmUserDAO.Update( DS );
					// AcceptChanges runs only after a successful update. On failure, RejectChanges
					// rolls back the in-memory edits and the original exception is rethrown.
					DS.AcceptChanges();
				}
				catch
				{
					DS.RejectChanges();
					throw;
				}
			}

			if ( m_Profile != null )
				m_Profile.Save();
		}

		/// <summary>
		/// Gets a value indicating whether this CRMUser is in the specified role.
		/// </summary>
		/// <param name="roleName">The name of the role for which to check membership.</param>
		/// <returns>
		/// <see langword="true"/> if the CRMUser is a member of the specified role; otherwise,
		/// <see langword="false"/>.
		/// </returns>
		/// <remarks>
		/// <para>The <see cref="IsInRole"/> method is used to determine whether this CRMUser
		/// is a member of the specified role. If this CRMUser is a member, this 
		/// method returns <see langword="true"/>; otherwise, <see langword="false"/> is returned.
		/// </para>
		/// </remarks>
		/// <seealso cref="ICRMUser.IsInRole"/>
		/// <example>
		/// The following example allows the user to enter a role (could have used a select of valid Roles, but this was simpler and just as functional)
		/// and will place the Role in permanent storage.  Once the role has been entered, use the
		/// Authentication and Authorization module to modify the access rights of the given role
		/// <code>
		/// // **Note:  To use the following sample, run it from a page that already has authentication and authorization
		/// //          functionality.
		/// //
		/// bool bIsInRole = System.Threading.Thread.CurrentPrincipal.IsInRole( this.RoleDropDownList.SelectedItem.Value.ToString() );
		/// if ( bIsInRole )
		/// {
		///		System.Web.HttpContext.Current.Response.Write("Current CRMUser is in Role " + 
		///														   this.RoleDropDownList.SelectedItem.Value.ToString() );
		///		return;
		/// }
		/// System.Web.HttpContext.Current.Response.Write("Current CRMUser is not in Role " + 
		/// 														   this.RoleDropDownList.SelectedItem.Value.ToString() );
		/// 
		/// </code>
		/// </example>
		/// <overloads>
		/// Gets a value indicating whether this CRMUser is in the specified role.
		/// </overloads>
		/// 
		public bool IsInRole(string roleName)
		{
			// Role names are compared case-sensitively, and the first call loads the roles lazily.
			foreach ( ICRMRole role in Roles )
				if ( role.Name.Equals( roleName ) )
					return true;
			return false;
		}

		protected CRMRoleCollection RolesEx
		{
			get
			{
				// Built from the current DataSet on first use, then cached for the life of the
				// object.
				if ( m_Roles == null )
					LoadRoles( DS );

				return m_Roles;
			}
		}

		public ICRMRoleCollection Roles 
		{
			get
			{
				return this.RolesEx;
			}
		}

		public void RemoveFromRole( ICRMRole Role )
		{
			if ( Role == null )
				throw new ArgumentNullException("Role");
			
			// Only an administrator acting user may change role membership; otherwise
			// UnauthorizedAccessException.
			CheckCanBeAdministrated();

			DataTable tableUserRoles = UserRolesTable;
			// Every matching link row is marked deleted and the role leaves the cached collection;
			// the database changes only when Save runs.
			DataRow[] rows = tableUserRoles.Select( string.Format("roleGUID = '{0}'", Role.UniqueID) );
			foreach ( DataRow dr in rows )			
				dr.Delete();

			RolesEx.Remove( Role.UniqueID );
		}

		public void AddToRole( ICRMRole Role )
		{
			if ( Role == null )
				throw new ArgumentNullException("Role");
			
			this.CheckCanBeAdministrated();
			DataTable tableUserRoles = UserRolesTable;
			DataRow[] rows = tableUserRoles.Select(string.Format("roleGUID ='{0}'", Role.UniqueID));

			// If a link row already exists, the call does nothing, so adding a role twice leaves a
			// single link row.
			if ( rows == null || rows.Length == 0)
			{
				DataRow dr = tableUserRoles.NewRow(); 
				dr["RoleGUID"] = Role.UniqueID;
				tableUserRoles.Rows.Add(dr);
				RolesEx.Add( Role );
			}
		}

		#endregion





		#region Implementation

		// called by the constructor
		protected override DataSet ObjectSchema
		{
			get
			{
				return new UserDataSet();
			}
		}

		protected override IObjectDAO ObjectDAO
		{
			get
			{
				return CRMUserDAO;
			}
		}

		protected ICRMUserDAO CRMUserDAO
		{
			get
			{
				// A new DAO is created on each access, bound to the acting user.
				return new CRMSecurityDAOManager().GetCRMUserDAO( m_authUser );
			}
		}

		protected static ICRMUserDAO GetCRMUserDAO( ICRMUser principal )
		{
			return new CRMSecurityDAOManager().GetCRMUserDAO( principal );
		}

		internal static string GetTableName()
		{
			return "securityUsers";
		}

		protected override string TableName
		{
			get
			{
				return CRMUser.GetTableName();
			}
		}

		protected override string PrimaryKeyName
		{
			get
			{
				return CRMUser.GetPrimaryKeyName();
			}
		}

		protected override string UniqueKeyName
		{
			get
			{
				return CRMUser.GetUniqueKeyName();
			}
		}

		internal static string GetPrimaryKeyName()	{ return "userID"; }
		internal static string GetUniqueKeyName()	{ return "uniqueID"; }

		internal static CRMUserCollection FillUsers( ICRMUser user, DataSet ds )
		{
			try
			{
				ArrayList ids = new ArrayList();
				// Collects the unique key of each row in the users table; the collection is then
				// built from those IDs.
				foreach (DataRow dr in ds.Tables[CRMUser.GetTableName()].Rows)
					ids.Add( dr[CRMUser.GetUniqueKeyName()] );

				CRMUserCollection users = new CRMUserCollection(user, ids);

				return users;
			}
			catch( Exception exc )
			{
				throw exc;
			}
		}

		public static ICRMUserCollection GetUsers( ICRMUser user )
		{
			try
			{
				ICRMUserDAO crmUserDAO = new CRMSecurityDAOManager().GetCRMUserDAO( user );
				DataSet ds = crmUserDAO.GetUsers();
				return CRMUser.FillUsers( user, ds );
			}
			catch ( Exception exc )
			{
				throw exc;
			}
		}

		public static ICRMUserCollection GetActivBasedUsers( ICRMUser user, bool Active )
		{
			try
			{
				// Loads every user visible to the acting user and keeps those whose IsActive
				// equals Active. For example, with A active and B inactive, passing false gives
				// [B].
				ICRMUserCollection users = GetUsers( user );
				ArrayList ids = new ArrayList();
		
				foreach( CRMUser u in users ) 
					if ( u.IsActive == Active )
						ids.Add( u.UniqueID );
				
				return new CRMUserCollection(user, ids);

			}
			catch ( Exception exc )
			{
				throw exc;
			}
		}

		public static void Remove( ICRMUser authUser, string id )
		{
			GetCRMUserDAO( authUser ).Remove(id);
		}

		internal static void CheckIsAuthenticated(ICRMUser user)
		{
			if ( ! user.IsAuthenticated )
				throw new UnauthorizedAccessException();
		}

		public void CheckIsAdministrator()
		{
			CheckIsAdministrator( this );
		}

		public void CheckIsTeamLeader()
		{
			CheckIsTeamLeader( this );
		}

		internal static void CheckIsAdministrator( ICRMUser user )
		{
			// The exception carries a permission descriptor naming what was missing.
			if ( ! user.IsAdministrator )
				throw new NotEnoughRightsException( new CRMPermission("Administrator", "god"));
		}

		internal static void CheckIsTeamLeader( ICRMUser user )
		{
			if ( ! user.IsTeamLeader )
				throw new NotEnoughRightsException( new CRMPermission("TeamLeader", "half-god"));
		}

		protected bool CanBeAdministrated()
		{
			return this.m_authUser.IsAdministrator;
		}

		protected void CheckCanBeAdministrated()
		{
			if ( ! this.CanBeAdministrated() )
				throw new UnauthorizedAccessException();
		}

		protected bool CanBeModified()
		{
			return CanBeModified( this.m_authUser, this.UniqueID );
		}
		
		internal static bool CanBeModified(ICRMUser authUser, string UserIDTobeModify)
		{
			// For example, an authenticated non-administrator u1 may modify u1 but not u2, and an
			// unauthenticated administrator may modify neither.
			return authUser.IsAuthenticated && 
				( authUser.IsAdministrator || authUser.UniqueID.Equals(UserIDTobeModify) );
		}

		protected void CheckCanBeModified()
		{
			if ( ! this.CanBeModified() )
				throw new UnauthorizedAccessException();
		}

		internal static void CheckCanBeModified(ICRMUser authUser, string UserIDTobeModify)
		{
			if ( ! CanBeModified(authUser, UserIDTobeModify) )
				throw new UnauthorizedAccessException();
		}

		internal static string HashPassword(string password)
		{
			// The password is encoded as UTF-16 little-endian and hashed with SHA-1. The 20-byte
			// digest is returned as a 28-character Base64 string, and a null password throws in
			// GetBytes.
			SHA1 hashAlgorithm = new SHA1CryptoServiceProvider();
			UnicodeEncoding unicodeEncoding = new UnicodeEncoding();
			return Convert.ToBase64String( hashAlgorithm.ComputeHash( unicodeEncoding.GetBytes( password ) ) );
		}

		#endregion 
		
		#region Security Methods

		public bool IsAdministrator
		{
			get 
			{
				bool toRet = false;
				// True as soon as any role is administrative; a user with no roles is never an
				// administrator.
				foreach (ICRMRole r in Roles)
					if (r.IsAdministrative)
					{
						toRet = true;
						break;
					}
				return toRet;
			}
		}

		public bool IsTeamLeader
		{
			get 
			{
				bool toRet = false;
				foreach (ICRMRole r in Roles)
					if (r.IsTeamLeader)
					{
						toRet = true;
						break;
					}
				return toRet;
			}
		}

		public bool HasPermission( ICRMPermission permission )
		{
			// True if any role grants the permission, so an administrative role passes every
			// check.
			foreach ( ICRMRole role in Roles )
				if ( role.HasPermission( permission ) )
					return true;

			return false;
		}

		public void CheckHasPermission( ICRMPermission permission )
		{
			if ( !this.HasPermission( permission ) )
				throw new NotEnoughRightsException( permission );
		}

		#endregion 

		public override string ToString()
		{
			return this.Name;
		}
		
	}

	/// <summary>
	/// Holds a user's contact and SMTP settings, keyed on the user's unique ID rather than a
	/// numeric key, so whether it is new is tracked in m_bIsNew.
	/// </summary>
	public class CRMUserProfile : SecurityObject, ICRMUserProfile
	{
		protected ICRMUser m_authUser = null;
		protected bool m_bIsNew = true;

		protected internal CRMUserProfile( ICRMUser authUser )
		{
			// A null acting user and an unauthenticated one are both rejected with
			// ArgumentNullException.
			if ( authUser == null || ! authUser.IsAuthenticated )
				throw new ArgumentNullException("authUser");

			m_authUser = authUser;
		}

		protected internal CRMUserProfile( ICRMUser authUser, string id )
			: this(authUser)
		{
			if ( authUser == null || ! authUser.IsAuthenticated )
				throw new ArgumentNullException("authUser");

			// Only an administrator or the profile's own user may load it; the overridden Load
			// repeats this check.
			if ( !authUser.IsAdministrator && ! authUser.UniqueID.Equals(id) )
				throw new NotEnoughRightsException( new CRMPermission("isAdmin", "true"));

			Load( id );
		}

		protected override void Load(string userID)
		{
			if ( ! m_authUser.IsAdministrator && ! m_authUser.UniqueID.Equals(userID) )
				throw new NotEnoughRightsException( new CRMPermission("isAdmin", "true"));

			base.Load (userID);
			// When no row exists yet, the profile is new and the requested user ID is written into
			// it, so a later Save creates it under that user.
			m_bIsNew = _ds.Tables[TableName].Rows.Count == 0;
			if ( m_bIsNew )
				this.UserID = userID; 
		}
  
		protected override bool IsNew
		{
			get { return m_bIsNew; }
		}

		public string SMTPPassword
		{
			get
			{
				return DR["SMTPPassword"].ToString(); 
			}
			set
			{
				DR["SMTPPassword"] = value;
			}
		}

		public long SMTPPort
		{
			get
			{
				object _value = DR["SMTPPort"];
				// A null port reads as 0.
				return (_value == DBNull.Value ) ? 0L : Convert.ToInt64( _value );
			}
			set
			{
				DR["SMTPPort"] = value;
			}
		}

		public string SMTPServer
		{
			get
			{
				return DR["SMTPServer"].ToString(); 
			}
			set
			{
				DR["SMTPServer"] = value;
			}
		}

		public string SMTPUsername
		{
			get
			{
				return DR["SMTPUsername"].ToString(); 
			}
			set
			{
				DR["SMTPUsername"] = value;
			}
		}

		public bool UseSMTPAuthentication
		{
			get
			{
				object objValue = DR["UseSMTPAuthentication"];
				return ( objValue != DBNull.Value ) && (bool)objValue;
			}
			set
			{
				DR["UseSMTPAuthentication"] = value;
			}
		}

		public string Company
		{
			get
			{
				return DR["company"].ToString();
			}
			set
			{
				DR["company"] = value;
			}
		}

		public string Department
		{
			get
			{
				return DR["department"].ToString();
			}
			set
			{
				DR["department"] = value;
			}
		}

		public DateTime Birthdate
		{
			get
			{
				object _value = DR["birthdate"];
				// DateTime.MinValue stands for a null birthdate in both directions: null reads as
				// MinValue, and setting MinValue writes null.
				return ( _value == DBNull.Value ) ? DateTime.MinValue : (DateTime)_value; 
			}
			set
			{
				if ( value != DateTime.MinValue )
					DR["birthdate"] = value;
				else
					DR["birthdate"] = DBNull.Value;
			}
		}

		/// <summary>
		/// An address is set of fields that are concatenated to reflect address information to the user
		/// Address is in the following format
		/// [street, city, state, zip, country]
		/// </summary>
		public string Address
		{
			get
			{
				// Empty parts keep their separators, so a profile with no address data yields ", ,
				// , , ".
				string s = "{0}, {1}, {2}, {3}, {4}";
				return String.Format( 
					s, 
					Street, 
					City, 
					State, 
					Zip, 
					Country );
			}
		}

		public string Street
		{
			get
			{
				return DR["street"].ToString();
			}
			set
			{
				DR["street"] = value;
			}
		}
		
		public string City
		{
			get
			{
				return DR["city"].ToString();
			}
			set
			{
				DR["city"] = value;
			}
		}
		
		public string State
		{
			get
			{
				return DR["state"].ToString();
			}
			set
			{
				DR["state"] = value;
			}
		}
		
		public string Zip
		{
			get
			{
				return DR["zip"].ToString();
			}
			set
			{
				DR["zip"] = value;
			}
		}
		
		public string Country
		{
			get
			{
				return DR["country"].ToString();
			}
			set
			{
				DR["country"] = value;
			}
		}

		public string Phone
		{
			get
			{
				return DR["phone"].ToString();
			}
			set
			{
				DR["phone"] = value;
			}
		}

		public string Mobile
		{
			get
			{
				return DR["mobile"].ToString();
			}
			set
			{
				DR["mobile"] = value;
			}
		}
		
		
		public string Fax
		{
			get
			{
				return DR["fax"].ToString();
			}
			set
			{
				DR["fax"] = value;
			}
		}
		
		
		public string EmployeeNr
		{
			get
			{
				return DR["employeeNr"].ToString();
			}
			set
			{
				DR["employeeNr"] = value;
			}
		}

		
		
		public string Title
		{
			get
			{
				return DR["title"].ToString();
			}
			set
			{
				DR["title"] = value;
			}
		}

		internal string UserID
		{
			get
			{
				object _value = DR[ UniqueKeyName ];
				// A null key reads as an empty string; any other value must be a string, or the
				// cast throws.
				return  ( _value == DBNull.Value ) ? string.Empty : (string)_value;
			}
			set
			{
				DR[ UniqueKeyName ] = value;
			}
		}

		public override long ID
		{
			get
			{
				// unused as the profile is keyed on the user's unique id, not on a primary key
				return -1;
			}
		}

		public override string UniqueID
		{
			get
			{
				return UserID;
			}
		}

		protected override DataSet ObjectSchema
		{
			get
			{
				return new UserProfileDataSet();
			}
		}

		protected override IObjectDAO ObjectDAO
		{
			get
			{
				return CRMUserProfileDAO;
			}
		}
		
		protected ICRMUserProfileDAO CRMUserProfileDAO
		{
			get
			{
				return new CRMSecurityDAOManager().GetCRMUserProfileDAO( m_authUser );
			}
		}

		internal static string GetTableName()
		{
			return "securityUserProfile";
		}

		protected override string TableName
		{
			get
			{
				return CRMUserProfile.GetTableName();
			}
		}

		protected override string PrimaryKeyName
		{
			get
			{
				return CRMUserProfile.GetPrimaryKeyName();
			}
		}

		protected override string UniqueKeyName
		{
			get
			{
				return CRMUserProfile.GetUniqueKeyName();
			}
		}

		/// <summary>
		/// The profile has no primary key column and uses userID as its unique key.
		/// </summary>
		internal static string GetPrimaryKeyName()	{ return string.Empty; }
		internal static string GetUniqueKeyName()	{ return "userID"; }

		public override void Save()
		{
			// Only an administrator or the profile's own user may save it.
			if ( ! m_authUser.IsAdministrator && ! m_authUser.UniqueID.Equals(this.UserID) )
				throw new NotEnoughRightsException( new CRMPermission("Administrator", "god"));

			if ( IsNew )
			{
				Load(CRMUserProfileDAO.Create( DS ));
				// The flag is cleared explicitly after creation so later saves take the update
				// path.
				m_bIsNew = false;
			}
			else
			{
				try 
				{
					CRMUserProfileDAO.Update( DS );
					DS.AcceptChanges();
				}
				catch
				{
					// A failed update rolls the in-memory rows back to their last accepted state
					// and rethrows the original exception.
					DS.RejectChanges();
					throw;
				}
			}
		}
	}
}
