/*
 * Provides the shared base for CRM business objects, holding each object's data as a DataSet read
 * against the subclass's XML schema and exposing its first row as the working record. Loading and
 * saving go through the subclass's data object: data sets it returns are adopted through
 * Load(DataSet), and Save packs custom property values into a "customProperties" table before
 * calling Create or Update. Custom properties are built lazily from metadata, take their values
 * from that table and then remove it, so the collection holds the values between load and save.
 * Static helpers resolve a type name to a class and use reflection to construct, remove or find
 * objects and to read or write properties by name, sending custom fields to the collection
 * instead.
 */
using System;
using System.Collections;
using System.Data;
using System.Reflection;
using System.IO;
using System.Text;
using mivilio.CRM.Data.DAO;
using mivilio.CRM.Data.DAO.Exceptions;
using mivilio.CRM.Data.MetaData;
using mivilio.CRM.Data.MetaData.Collections;
using mivilio.CRM.Data.Collections;
using mivilio.CRM.Security;
using mivilio.CRM.Data.Exceptions;
using mivilio.CRM.Licensing.Exceptions;

namespace mivilio.CRM.Data
{
	/// <summary>
	/// This Class is the base class for all Business Objects.
	/// It contains different common methods for all business objects.
	/// </summary>
	public abstract class BusinessObject : IBusinessObject
	{
		/// <summary>
		/// Cached data set and row; the row is reset whenever a new data set is assigned so DR
		/// re-derives it.
		/// </summary>
		private DataSet _ds;
		private DataRow _dr;
		
		/// <summary>
		/// Built on first call to GetCustomProperties; while null, Save sends no custom property
		/// table.
		/// </summary>
		private CustomPropertyCollection cpc = null;
		private ICRMUser _user = null;


		#region Abstract Methods



		/// <summary>
		/// Gets The Schema 'ObjectSchema'
		/// </summary>
		protected abstract Stream ObjectSchema
		{
			get;
		}

		protected abstract IDataObject DataObject
		{
			get;
		}

		
		public abstract bool IsNew
		{
			get;
		}

		public abstract bool IsDeleted
		{
			get;
		}

		public abstract string UniqueID
		{
			get;
		}

		public abstract string DisplayName
		{
			get;
		}

		public abstract void Reactivate(ICRMUser user);

		#endregion


		#region Constructors

		/// <summary>
		/// Constructor, stores the user the object works for.
		/// </summary>
		protected BusinessObject(ICRMUser user)
		{
			// Every data access and metadata lookup passes this user, so it is required up front.
			if (user == null)
				throw new NoNullAllowedException("You should provide a valid user!");
			_user = user;
		}

		#endregion

		#region public properties
		/// <summary>
		/// contains all the data sets returned by the data objects Read() method
		/// </summary>
		protected DataSet DS
		{
			get
			{
				if (_ds == null)
				{
					// Created lazily from the schema, so an object that was never loaded still has
					// typed, empty tables.
					_ds = new DataSet();
					_ds.ReadXmlSchema(this.ObjectSchema);
				}
				return _ds;
			}
			set
			{
				// to set the column update to synchronize
				value.ReadXmlSchema(this.ObjectSchema);
				_ds = value;
				_dr = null;
			}
		}

		/// <summary>
		/// first <see cref="System.Data.DataRow"/> of the first table of the
		/// <see cref="DS"/>; a new row is added if the table doesn't have any rows.
		/// </summary>
		protected DataRow DR
		{
			get
			{
				if (_dr == null)
				{
					try
					{
						// If the element contain a single row
						if (DS.Tables[0].Rows.Count > 0)
							_dr = DS.Tables[0].Rows[0];
						// If the element does not contain a single row
						else
						{
							// Reading DR on an empty table adds a blank row, which is how a new
							// object gets a record to fill.
							_dr = DS.Tables[0].NewRow();
							DS.Tables[0].Rows.Add(_dr);
						}
					}
					catch (Exception ex)
					{
						throw ex;
					}
				}
				return _dr;
			}
		}

		#endregion

		#region public methods

		/// <summary>
		/// Loads the element from the Database
		/// </summary>
		/// <param name="id">The element id Unique ID</param>
		public virtual void Load(string id)
		{
			try
			{
				// The data object returns a whole DataSet, which Load(DataSet) adopts and from
				// which it pulls custom property values.
				Load(this.DataObject.GetData(this.User, id));
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// Ensures a "customProperties" table with a string key column and a CRMValue value column
		/// exists on DS; with clearOldValues the old rows are dropped so only the values written
		/// next remain.
		/// </summary>
		private DataTable PrepareCustomPropertiesTable(bool clearOldValues)
		{
			DataTable table = DS.Tables["customProperties"];
			if (table == null)
			{
				table = DS.Tables.Add("customProperties");
				table.Columns.Add("propertyKey", typeof(string));
				table.Columns.Add("propertyValue", typeof(CRMValue));
			}
			else
			{
				if (clearOldValues)
					table.Rows.Clear();

				if (!table.Columns.Contains("propertyKey"))
					table.Columns.Add("propertyKey", typeof(string));
				if (!table.Columns.Contains("propertyValue"))
					table.Columns.Add("propertyValue", typeof(CRMValue));
			}
			return table;
		}
 
		/// <summary>
		/// Adds one key/value row per property that passes all the enabled filters; a null table or
		/// collection adds nothing.
		/// </summary>
		private void FillCustomPropertiesTable(DataTable table, CustomPropertyCollection cpc, bool onlyDirty, bool onlyNonNull, bool onlyValid)
		{
			if (table == null || cpc == null)
				return;
			 
			foreach (CustomProperty cp in cpc)
			{
				// test for dirty flag
				if (onlyDirty && !cp.IsDirty)
					continue;

				// test for null value
				if (onlyNonNull && cp.IsNull())
					continue;

				if (onlyValid && !cp.IsValid())
					continue;
 
				// add the row
				table.Rows.Add(new object[] {cp.Property.Key, cp.ToCRMValue()});
 
			}
		}

		/// <summary>
		/// Returns the value of the first row whose key matches, or null when the key is missing,
		/// empty or not found; columns of the wrong type throw instead of returning null.
		/// </summary>
		private CRMValue GetCustomPropertyValue(DataTable table, string key)
		{
			if (table == null || key == null || key.Length == 0)
				return null;

			DataColumn keyColumn = table.Columns["propertyKey"];
			if (keyColumn == null || keyColumn.DataType != typeof(string))
				throw new ArgumentException("invalid table format");
			DataColumn valueColumn = table.Columns["propertyValue"];
			if (valueColumn == null || valueColumn.DataType != typeof(CRMValue))
				throw new ArgumentException("invalid table format returned by DAO");

			string s;
			foreach (DataRow row in table.Rows)
			{
				s = row[keyColumn] as string;
				if (key.Equals(s))
					return row[valueColumn] as CRMValue;
			}
			return null;
		}

		/// <summary>
		/// Stops at the first property that is mandatory but null, or non-null but rejected by its
		/// metadata; the message names its key.
		/// </summary>
		private void ValidateCustomProperties(CustomPropertyCollection cpc)
		{
			if (cpc == null)
				return;

			foreach (CustomProperty cp in cpc)
			{
				if (cp.Property.IsMandatory && cp.IsNull())
					throw new ArgumentException(String.Format("property {0} is mandatory and has no value", cp.Property.Key));
				if (!cp.IsNull() && !cp.Property.IsValid(cp.ToCRMValue()))
					throw new ArgumentException(String.Format("property {0} has an invalid value", cp.Property.Key));
			}
		}

		/// <summary>
		/// Save The BO in Database.
		/// </summary>
		public virtual void Save()
		{
			try
			{
				if (cpc != null)
				{
					ValidateCustomProperties(cpc);
					// New objects send only non-null values and existing objects send only changed
					// ones, so clearing a value on an existing object still sends a row. Example:
					// on update, a property changed to null passes because onlyNonNull is false.
					FillCustomPropertiesTable(PrepareCustomPropertiesTable(true), cpc, !this.IsNew, this.IsNew, true);
				} 
				else if (DS.Tables.Contains("customProperties"))
					DS.Tables.Remove("customProperties");

				// Insert Data Base is New Element is getted else Update
				if (IsNew)
					Load(DataObject.Create(this.User, DS));
				else //change updateDate after each update -- the DAO should NOT update a BO' updateDate
					DR["updateDate"] = DataObject.Update(this.User, DS);
			}
			catch (ObjectOutOfDateException ex)
			{
				// A version conflict is reported with the version held by the database and the ID
				// of this object.
				InvalidVersionException ive = new InvalidVersionException("the object has a new version in the database");
				ive.CurrentVersion = ex.CurrentVersion;
				ive.UniqueID = this.DR["uniqueID"] as string;
				throw ive;
			}
			catch (DuplicateObjectException)
			{
				// A duplicate reported by the data layer surfaces as an invalid account name.
				throw new InvalidAccountNameException();
			}			
			catch (LimitReachedException ex)
			{
				throw new BusinessObjectsLimitReachedException(ex.Message, ex);
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// Follows the same steps as Save, but creates or updates on behalf of the given owner
		/// instead of the object's own user.
		/// </summary>
		public virtual void SaveOwnerBO(ICRMUser Owner)
		{
			try
			{
				if (cpc != null)
				{
					ValidateCustomProperties(cpc);
					FillCustomPropertiesTable(PrepareCustomPropertiesTable(true), cpc, !this.IsNew, this.IsNew, true);
				} 
				else if (DS.Tables.Contains("customProperties"))
					DS.Tables.Remove("customProperties");

				// Insert Data Base is New Element is getted else Update
				if (IsNew)
					Load(DataObject.Create(Owner, DS));
				else //change updateDate after each update -- the DAO should NOT update a BO' updateDate
					DR["updateDate"] = DataObject.Update(Owner, DS);
			}
			catch (ObjectOutOfDateException ex)
			{
				InvalidVersionException ive = new InvalidVersionException("the object has a new version in the database");
				ive.CurrentVersion = ex.CurrentVersion;
				ive.UniqueID = this.DR["uniqueID"] as string;
				throw ive;
			}
			catch (DuplicateObjectException)
			{
				throw new InvalidAccountNameException();
			}			
			catch (LimitReachedException ex)
			{
				throw new BusinessObjectsLimitReachedException(ex.Message, ex);
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}
		#endregion
		
		#region Internal Use Methods

		/// <summary>
		/// Loads the element in Database  based on the numeric id !
		/// </summary>
		/// <param name="id">The element ID</param>
		internal void Load(int id)
		{
			Load(id.ToString());
		}
		
		internal void Load(DataSet ds)
		{
			this.DS = ds;
			
			// When the loaded set has custom values, GetCustomProperties may consume and remove
			// the table from DS; the local reference keeps the rows readable for the loop below.
			DataTable table = ds.Tables["customProperties"];
			if (table != null)
			{
				CustomPropertyCollection cpc = GetCustomProperties();
				if (table.Columns.Contains("propertyKey") && table.Columns.Contains("propertyValue"))
				{
					// Every property is overwritten, so a key absent from the table becomes null.
					foreach (CustomProperty cp in cpc)
						cp.Value = GetCustomPropertyValue(table, cp.Property.Key);
				}
			}
		}			
		#endregion
		
		#region Helpers
		/// <summary>
		/// Resolves the type name through GetBOType, then loads the object by ID.
		/// </summary>
		public static BusinessObject GetBusinessObject(ICRMUser user, string type, string id)
		{
			Type t = GetBOType(type);
			return GetBusinessObject(user, t, id);
		}
		
		public static BusinessObject GetBusinessObject(ICRMUser user, System.Type type, string id)
		{
			if (user == null) throw new ArgumentNullException("Null 'user'!"); 
			if (type == null) throw new ArgumentNullException("Null 'type'!");
			if (id == null) throw new ArgumentNullException("Null 'id'!");
			if (id.Trim().Length == 0) throw new ApplicationException("Invalid id!");

			Object[] args = 
							   {
								   user,
								   id
							   };
			// Calls the constructor taking (user, id) on the concrete type, including non-public
			// ones, so each loadable subclass needs such a constructor.
			BusinessObject busObj = (BusinessObject) type.InvokeMember(
				null,
				BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.IgnoreCase | BindingFlags.CreateInstance,
				null,
				null,
				args);

			return busObj;
		}
		
		/// <summary>
		/// Creates an unsaved object by calling the type's constructor that takes only the user.
		/// </summary>
		public static BusinessObject CreateBusinessObject(ICRMUser user, string type)
		{
			Type t = GetBOType(type);
			return CreateBusinessObject(user, t);
		}
		
		
		public static BusinessObject CreateBusinessObject(ICRMUser user, System.Type type)
		{
			if (user == null) throw new ArgumentNullException("Null 'user'!");
			if (type == null) throw new ArgumentNullException("Null 'type'!");

			Object[] args = 
							   {
								   user
							   };
			BusinessObject busObj = (BusinessObject) type.InvokeMember(
				null,
				BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.IgnoreCase | BindingFlags.CreateInstance,
				null,
				null,
				args);

			return busObj;
		}
		

		public static void Remove(ICRMUser user, string type, string id)
		{
			Remove(user, GetBOType(type), id);
		}

		public static void Remove(ICRMUser user, System.Type type, string id)
		{
			if (user == null) throw new ArgumentNullException("Null 'user'!");
			if (type == null) throw new ArgumentNullException("Null 'type'!");
			if (id == null) throw new ArgumentNullException("Null 'id'!");
			if (id.Trim().Length == 0) throw new ApplicationException("Invalid id!");

			Object[] args = {user, id};
			// Calls a public static method named Remove(user, id) on the concrete type; the base
			// class offers no such method itself.
			type.InvokeMember("Remove", BindingFlags.InvokeMethod | BindingFlags.Static | BindingFlags.Public | BindingFlags.IgnoreCase, null, null, args);
		}

		public static ICollection Find(ICRMUser user, string type, string findXml)
		{
			return Find(user, BusinessObject.GetBOType(type), findXml);
		}

		public static ICollection Find(ICRMUser user, System.Type type, string findXml)
		{
			return Find(user, type, findXml, false);
		}

		public static ICollection Find(ICRMUser user, System.Type type, string findXml, bool includeDeleted)
		{
			if (user == null) throw new ArgumentNullException("Null 'user'!");
			if (type == null) throw new ArgumentNullException("Null 'type'!");
			if (findXml == null) throw new ArgumentNullException("Null 'findXml'!");
			Object[] args = {user, findXml, includeDeleted};
			// Calls a public static Find(user, findXml, includeDeleted) on the concrete type and
			// returns its collection unchanged.
			ICollection result = (ICollection) type.InvokeMember("Find", BindingFlags.InvokeMethod | BindingFlags.Static | BindingFlags.Public | BindingFlags.IgnoreCase, null, null, args);
			return result;
		}
		
		/// <summary>
		/// Accepts a full or short class name. Example: "Contact" becomes
		/// "mivilio.CRM.Data.Contact", while a name already starting with that prefix is used as
		/// is.
		/// </summary>
		public static Type GetBOType(string type)
		{
			System.Type t = null;
			if (type.StartsWith("mivilio.CRM.Data."))
				t = System.Type.GetType(type);
			else
				t = System.Type.GetType("mivilio.CRM.Data." + type);
			
			if (t == null) throw new InvalidBusinessObjectType();
			return t;
		}
		#endregion

		#region InvokeProperty/WriteProperty

		public static object InvokeProperty(BusinessObject bo, string field)
		{
			if (bo == null) throw new ArgumentNullException("Null 'bo'!");
			if (field == null) throw new ArgumentNullException("Null 'field'!");
			if (field.Trim().Length == 0) throw new ApplicationException("Invalid 'field'!");

			// use the dataManager to find the property; search hierarchically;
			CRMMetaDataManager dataMan = new CRMMetaDataManager(bo.User);
			// The metadata lookup decides whether the field is read by reflection or from the
			// custom property collection.
			CRMProperty prop = dataMan.FindPropertyIncludingStatic(bo.GetType().FullName, field);
			if (prop == null)
				throw new ArgumentException(String.Format("The property '{0}' doest not exist on {1}", field, bo.GetType().FullName), field);

			return InvokeProperty(bo, field, prop.Scope == CRMPropertyScope.Custom);
		}
		
		public static object InvokeProperty(BusinessObject bo, CRMProperty prop)
		{
			return InvokeProperty(bo, prop.Key, prop.Scope == CRMPropertyScope.Custom);
		}

		public static object InvokeProperty(BusinessObject bo, string field, bool isCustomField)
		{
			if (bo == null) throw new ArgumentNullException("Null 'bo'!");
			if (field == null || field == String.Empty) throw new ArgumentNullException("Null 'field'!");

			Type type = bo.GetType();
 
			if (!isCustomField)
			{
				try
				{
					// Reads a public or non-public instance property, matched without regard to
					// case.
					return type.InvokeMember(
						field,
						BindingFlags.GetProperty | BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
						null,
						bo,
						null);

				}
				catch (Exception ex)
				{
					throw ex;
				}
			}
			else
			{
				// Custom fields are looked up by key in the collection; an unknown key throws
				// rather than returning null.
				CustomPropertyCollection cpc = bo.GetCustomProperties();
				if (cpc != null)
				{
					CustomProperty cp = cpc[field];
					if (cp != null)
						return cp.Value;
				}
				throw new Exception(String.Format("The custom field '{0}' does not exist on {1}", field, bo.GetType().FullName));
			}
		}

		public static void SetProperty(BusinessObject bo, string field, object newValue)
		{
			if (bo == null) throw new ArgumentNullException("Null 'bo'!");
			if (field == null) throw new ArgumentNullException("Null 'field'!");
			if (field.Trim().Length == 0) throw new ApplicationException("Invalid 'field'!");
 
 			// use the dataManager to find the property; search hierarchically;
			CRMMetaDataManager dataMan = new CRMMetaDataManager(bo.User);
			// Resolves the field's scope from metadata in the same way as InvokeProperty, then
			// delegates.
			CRMProperty prop = dataMan.FindPropertyIncludingStatic(bo.GetType().FullName, field);
			if (prop == null)
				throw new ArgumentException(String.Format("The property '{0}' doest not exist on {1}", field, bo.GetType().FullName), field);

			SetProperty(bo, field, prop.Scope == CRMPropertyScope.Custom, newValue);
		}

		public static void SetProperty(BusinessObject bo, CRMProperty property, object newValue)
		{
			SetProperty(bo, property.Key, property.Scope == CRMPropertyScope.Custom, newValue);
		}

		public static void SetProperty(BusinessObject bo, string field, bool isCustomField, object newValue)
		{
			if (bo == null) throw new ArgumentNullException("Null 'bo'!");
			if (field == null || field == String.Empty) throw new ArgumentNullException("Null 'field'!");

			Type type = bo.GetType();
 
			if (!isCustomField)
			{
				try
				{
					type.InvokeMember(
						field,
						BindingFlags.SetProperty | BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
						null,
						bo,
						new object[]{newValue});
				}
				catch (Exception ex)
				{
					throw ex;
				}
			}
			else
			{
				CustomPropertyCollection cpc = bo.GetCustomProperties();
				if (cpc != null)
				{
					CustomProperty cp = cpc[field];
					if (cp != null)
					{
						// A DateTime.MinValue written to a date custom property is stored as an
						// empty value rather than as that date.
						if (cp.Property.IsDateTime && newValue is DateTime && ((DateTime)newValue) == DateTime.MinValue)
							cp.Value = CRMValue.Empty;
						else
							cp.Value = newValue;
						return;
					}
				}
				throw new Exception(String.Format("The custom field '{0}' does not exist on {1}", field, bo.GetType().FullName));
			}
		}
		
		[Obsolete("Use one of the SetProperty functions instead.")]
		public static void WriteProperty(IBusinessObject bo, Type t, string field, object newValue)
		{
			try
			{
				Object[] Args = {newValue};
				// Writes only public instance properties; custom fields cannot be reached this
				// way.
				t.InvokeMember(field, BindingFlags.SetProperty | BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase,
				               null,
				               bo,
				               Args);
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}
		#endregion
		
		#region object overrides
		/// <summary>
		/// Builds one CSV line from the first row's values in column order, with a comma after
		/// every value including the last.
		/// </summary>
		public string ToCSV()
		{
			StringBuilder sb = new StringBuilder();

			// Both getters create their objects on demand, so the test passes whenever the schema
			// has a first table, and an empty table gains a blank row.
			if (this.DS != null && this.DR != null)
			{
				foreach (object o in DR.ItemArray)
				{
				string name;
					switch (name = o.GetType().FullName)
					{
						case "System.String":
							// Strings holding a comma, quote or line break are quoted with inner
							// quotes doubled. Example: He said "hi" becomes "He said ""hi""".
							if (((string)o).IndexOfAny(new char[] {',', '"', '\r', '\n'}) > -1)
								sb.Append('"').Append(((string)o).Replace("\"", "\"\"")).Append('"').Append(",");
							else
								sb.Append(o).Append(",");
							break;
						case "System.DateTime":
							// Dates are converted to UTC and formatted with the current culture's
							// default format.
							sb.Append(((DateTime)o).ToUniversalTime()).Append(",");
							break;
						case "System.DBNull":
							// Database nulls become empty fields so the column count stays
							// aligned.
							sb.Append(string.Empty).Append(",");
							break;
						default:
							sb.Append(o.ToString()).Append(",");
							break;
					}
				}
			}
			return sb.ToString();
		}
		#endregion

		#region protected properties
		/// <summary>
		/// The user instance
		/// <see cref="mivilio.CRM.Security.ICRMUser"/>
		/// </summary>
		protected ICRMUser User
		{
			get { return _user; }
			set { _user = value; }
		}
		#endregion

		#region custom properties
		protected CustomPropertyCollection GetCustomProperties()
		{
			if (cpc == null)
			{
				// The second null check inside the lock keeps two threads from building the
				// collection twice.
				lock (this)
				{
					if (cpc == null)
					{
						cpc = new CustomPropertyCollection();
						CRMMetaDataManager dataMan = new CRMMetaDataManager(this.User);
						// Metadata is looked up by the short class name, unlike InvokeProperty,
						// which passes the full name.
						string reflectedType = GetType().Name;
						CRMPropertyCollection properties = dataMan.FindProperties(reflectedType);
						DataTable table = null;
						if (DS != null)
							table = DS.Tables["customProperties"];
						foreach (CRMProperty p in properties)
						{
							CustomProperty cp = new CustomProperty(p);
							if (table != null)
								cp.Value = GetCustomPropertyValue(table, p.Key);
							cpc.Add(p.Key, cp);
						}

						if (table != null)
							DS.Tables.Remove("customProperties");
						// Marks the collection read-only after it is filled with one entry per
						// metadata property.
						cpc.InternalSetReadonly(true);
					}
				}
			}
			return cpc;
		}
		#endregion
		
		public override string ToString()
		{
			// The display name comes from the subclass.
			return this.DisplayName;
		}
	}
}
