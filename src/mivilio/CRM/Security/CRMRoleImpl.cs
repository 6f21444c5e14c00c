using System;
using System.Xml;
using System.Data;
using System.IO;
using System.Text;
using System.Security;
using System.Collections;

using mivilio.CRM.Security.Collections;

namespace mivilio.CRM.Security
{
	/// <summary>
	/// A security role whose permissions are stored as XML in the permissions column and parsed on
	/// first use. Changes needing administrator rights are checked against the user the role was
	/// loaded for.
	/// </summary>
	public class CRMRole : SecurityObject, ICRMRole 
	{
		#region Constructors

		private ICRMUser m_authUser = null;
		
		public CRMRole( ICRMUser authUser)
		{
			if ( authUser == null )
				throw new ArgumentNullException("authUser");

			m_authUser = authUser;
		}
		
		public CRMRole( ICRMUser authUser, long id)
		{
			if ( authUser == null )
				throw new ArgumentNullException("authUser");

			m_authUser = authUser;
			Load( id );
		}

		public CRMRole( ICRMUser authUser, string id )
		{
			if ( authUser == null )
				throw new ArgumentNullException("authUser");
			
			if ( id == null || id == String.Empty )
				throw new ArgumentNullException("id");

			if ( id == null || id.Length == 0 )
				throw new ArgumentNullException("id");
			
			m_authUser = authUser;
			Load( id );
		}

		#endregion

		#region Properties
		
		public override long ID
		{
			get
			{
				object _id = DR[PrimaryKeyName];
				// -1 for a row never stored; IsNew treats anything up to 0 as new.
				return (  _id == DBNull.Value ) ? (long)(-1) : Convert.ToInt64(_id);
			}
		}

		
		public override string UniqueID
		{
			get
			{
				// ToString turns DBNull into an empty string; Name and Description read the same
				// way.
				return DR[ UniqueKeyName ].ToString();
			}
		}

		/// <summary>
		/// Gets or sets the name of the role.
		/// </summary>
		/// <value>
		/// A <see cref="string" /> that represents the role name. 
		/// The default value is an empty <see cref="string" />.
		/// </value>
		public string Name
		{
			get
			{
				return DR["name"].ToString();
			}
			set
			{
				// Only administrators may rename; anyone may read.
				m_authUser.CheckIsAdministrator();
				DR["name"] = value;
			}
		}

		/// <summary>
		/// Gets or sets the description of the role.
		/// </summary>
		/// <value>
		/// A <see cref="string" /> that represents the role description. 
		/// The default value is an empty <see cref="string" />.
		/// </value>
		public string Description
		{
			get
			{
				return DR["description"].ToString();
					
			}
			set
			{
				m_authUser.CheckIsAdministrator();
				DR["description"] = value;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this instance is a built-in role.
		/// </summary>
		/// <value>True if this instance is builtin; otherwise, false.</value>
		public bool BuiltIn
		{
			get
			{
				object objValue = DR["builtin"];
				// A missing builtin value reads as false; Save sets 0 for new roles.
				return (objValue != DBNull.Value ) && (bool)objValue;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this instance is a new object.
		/// </summary>
		/// <value>True if this instance is a new object; otherwise, false. False
		/// for a role loaded from the database.</value>
		protected override bool IsNew
		{
			get { return this.ID <= 0; }
		}

		private string _isAdministrative = null;
		/// <summary>
		/// Gets or sets a value indicating whether people with this role have administrative 
		/// rights.
		/// </summary>
		/// <value>True if this instance is administrative; otherwise, false.</value>
		public bool IsAdministrative 
		{
			get
			{
				// Cached as "True" or "False" from the permission list and compared ignoring case
				// and surrounding spaces. The setter keeps the cache in step.
				if( _isAdministrative == null)
					_isAdministrative = Permissions.Contains( new CRMPermission("isAdmin", "true")).ToString();

				if( _isAdministrative != null )
					return _isAdministrative.Trim().ToLower().Equals("true");
				else
					return false;
						
			}
			// Requires the authorising user to be a CRMUser (the cast throws InvalidCastException
			// otherwise) and an administrator.
			set 
			{
				// only an administrator may change this setting
				( (CRMUser)m_authUser).CheckIsAdministrator();

				CRMPermission admin = new CRMPermission("isAdmin", "true");

				_isAdministrative = value.ToString().ToLower();

				if (value)
				{
					// Added only once; clearing removes the one entry equal to isAdmin=true.
					if ( !Permissions.Contains( admin ) )
						Permissions.Add( admin );
				}
				else 
					Permissions.Remove( admin );
					
			}
		}

		private string _isTeamLeader = null;
		/// <summary>
		/// Gets or sets a value indicating whether people with this role are team leaders.
		/// </summary>
		/// <value>True if this instance is a team leader role; otherwise, false.</value>
		public bool IsTeamLeader 
		{
			get
			{
				// Works like IsAdministrative, for the isTeamLeader=true permission.
				if( _isTeamLeader == null)
					_isTeamLeader = Permissions.Contains( new CRMPermission("isTeamLeader", "true")).ToString();

				if( _isTeamLeader != null )
					return _isTeamLeader.Trim().ToLower().Equals("true");
				else
					return false;
						
			}
			set 
			{
				// only an administrator may change this setting
				( (CRMUser)m_authUser).CheckIsAdministrator();

				CRMPermission admin = new CRMPermission("isTeamLeader", "true");

				_isTeamLeader = value.ToString().ToLower();

				if (value)
				{
					if ( !Permissions.Contains( admin ) )
						Permissions.Add( admin );
				}
				else 
					Permissions.Remove( admin );
					
			}
		}
		#endregion

		#region Methods

		/// <summary>
		/// For administrators only; the roles come from the unique ids in securityRoles.
		/// </summary>
		public static ICRMRoleCollection GetRoles( ICRMUser user )
		{
			if ( user == null )
				throw new ArgumentNullException("user");

			((CRMUser)user).CheckIsAdministrator();

			try
			{
				ICRMRoleDAO crmRoleDAO = new CRMSecurityDAOManager().GetCRMRoleDAO( user );
				DataSet ds = crmRoleDAO.GetRoles();
				return CRMRole.FillRoles( user, ds );
			}
			catch ( Exception exc )
			{
				throw exc;
			}
		}

		public static void Remove( ICRMUser user, string id )
		{
			ICRMRoleDAO crmRoleDAO = new CRMSecurityDAOManager().GetCRMRoleDAO(user);
			crmRoleDAO.Remove( id );
		}

		#endregion

		#region Internals

		internal static string GetTableName()
		{
			return "securityRoles";
		}

		protected override string TableName
		{
			get
			{
				return CRMRole.GetTableName();
			}
		}

		protected override string PrimaryKeyName
		{
			get
			{
				return CRMRole.GetPrimaryKeyName();
			}
		}

		protected override string UniqueKeyName
		{
			get
			{
				return CRMRole.GetUniqueKeyName();
			}
		}

		internal static string GetPrimaryKeyName()	{ return "roleID"; }
		internal static string GetUniqueKeyName()	{ return "uniqueID"; }

		internal static CRMRoleCollection FillRoles( ICRMUser authUser, DataSet ds )
		{
			if ( authUser == null )
				throw new ArgumentNullException("authUser");
			
			if ( ds == null )
				throw new ArgumentNullException("ds");

			try
			{
				ArrayList ids = new ArrayList();
				// Only the unique ids are taken from each row.
				foreach ( DataRow dr in ds.Tables[CRMRole.GetTableName()].Rows )
					ids.Add( dr[CRMRole.GetUniqueKeyName()] );

				CRMRoleCollection roles = new CRMRoleCollection(authUser, ids);

				return roles;
			}
			catch ( Exception exc )
			{
				throw exc;
			}
		}

		#endregion

		#region Implementation
		
		protected override DataSet ObjectSchema
		{
			get
			{
				return new RoleDataSet();
			}
		}

		protected override IObjectDAO ObjectDAO
		{
			get
			{
				return CRMRoleDAO;
			}
		}
		
		protected ICRMRoleDAO CRMRoleDAO
		{
			get
			{
				// A new DAO for the authorising user is created on each access.
				return new CRMSecurityDAOManager().GetCRMRoleDAO( m_authUser );
			}
		}

		
		private CRMPermissionCollection _permissions = null;
		private CRMPermissionCollection Permissions
		{
			get
			{
				// Parsed once from the stored XML. Later edits live only in this list until Save
				// writes it back.
				if ( _permissions == null )
				{
					_permissions = new CRMPermissionCollection();
					try
					{
						// Expects PERMISSION elements with NAME and VALUE attributes; a missing
						// attribute gives a null part. No resolver, so no external entities are
						// fetched.
						XmlTextReader textReader = new XmlTextReader(new StringReader(DR["permissions"].ToString() ));
						textReader.XmlResolver = null;
						XmlReader reader = textReader;
						// Malformed XML ends the loop quietly; permissions read before the error
						// are kept and the rest dropped.
						while( reader.Read() )
							if( reader.IsStartElement("PERMISSION"))
								_permissions.Add( new CRMPermission( 
									reader.GetAttribute("NAME"), 
									reader.GetAttribute("VALUE") ) );
					}
					catch ( XmlException )
					{
					}
				}
				return _permissions;
			}
		}

		#endregion

		#region CRM Role's Methods

		// administrators always return true irrespective of the permission being checked
		public bool HasPermission( ICRMPermission permission )
		{
			// An administrative role grants every permission.
			if ( IsAdministrative )
				return true;
			
			return Permissions.Contains( permission );
		}

		public void AddPermission( ICRMPermission permission )
		{
			((CRMUser)m_authUser).CheckIsAdministrator();
			// No duplicate check here, unlike the IsAdministrative setter.
			Permissions.Add( permission );
		}

		public void RemovePermission( ICRMPermission permission )
		{
			((CRMUser)m_authUser).CheckIsAdministrator();
			Permissions.Remove( permission );
		}

		public void ClearPermissions()
		{
			((CRMUser)m_authUser).CheckIsAdministrator();
			Permissions.Clear();
		}

		public override void Save()
		{
			// The XML is rewritten only when the permissions were loaded; otherwise the stored XML
			// is kept as it is.
			if ( _permissions != null )
			{
				StringBuilder output = new StringBuilder();
				XmlWriter writer = new XmlTextWriter( new StringWriter(output) );

				writer.WriteStartElement("MSCRMROLE");
				writer.WriteAttributeString("STRUCTURE_VERSION", "1.0");
				// The description stays in its own column; DESCRIPTION gets an empty VALUE.
				writer.WriteAttributeString("NAME", this.Name);

				writer.WriteStartElement("DESCRIPTION");
				writer.WriteAttributeString("VALUE", null);
				writer.WriteEndElement();

				// Every entry must be a CRMPermission or the loop throws InvalidCastException.
				// CLASS is written but never read back.
				foreach (CRMPermission p in _permissions)
				{
					writer.WriteStartElement("PERMISSION");
					writer.WriteAttributeString("CLASS", p.GetType().FullName);
					writer.WriteAttributeString("NAME", p.Name);
					writer.WriteAttributeString("VALUE", p.Value);
					writer.WriteEndElement();
				}

				writer.WriteEndElement();
				writer.Close();
				// Set before base.Save so the column is saved with the row.
				DR["permissions"] = output.ToString();
			}
			// New roles are never built-in.
			if ( IsNew )
				DR["builtin"] = 0;
			base.Save (); //perform the internal logic
		}

		#endregion
	}
}
