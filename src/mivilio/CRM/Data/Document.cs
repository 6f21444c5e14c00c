/*
 * Represents a stored document as a business object whose values live in a data row (DR) and data
 * set (DS) held by BusinessObject. Most properties read one column and map DBNull to an empty
 * string, zero, MinValue or false. Related business objects are rebuilt by reflection from the
 * RelatedTo table on first access, and Save writes them back before the base class persists the
 * row. The static Find methods call a shared, lazily fetched DAO, gather the uniqueID values of
 * the matching rows and hand them to DocumentsCollection.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Reflection;
using System.Security;
using log4net;
using mivilio.CRM.Security;
using mivilio.CRM.Data.DAO;
using mivilio.CRM.Data.View;
using mivilio.CRM.Data.Collections;
using mivilio.CRM.Data.MetaData;

namespace mivilio.CRM.Data
{
	/// <summary>
	/// The DAO is reached through DataObject, and the metadata schema through ObjectSchema.
	/// </summary>
	public class Document : BusinessObject
	{
		/// <summary>
		/// Shared by every Document instance. It stays null until DocumentDAO is first read.
		/// </summary>
		protected static IDocumentDAO _documentDAO;
		/// <summary>
		/// The user caches below are built once from their id column. A later change to that column
		/// does not rebuild an object already cached.
		/// </summary>
		protected ICRMUser _owner;
		protected ICRMUser _createdBy;
		protected ICRMUser _updatedBy;
		/// <summary>
		/// Stays null until RelatedTo is first read. Save depends on that first read.
		/// </summary>
		protected RelatedToCollection _relatedTo;

		public Document(ICRMUser user) : base(user){ }
		/// <summary>
		/// The base Load fills DR and DS for the given id, so every property reads loaded data.
		/// </summary>
		public Document(ICRMUser user, string id) : this(user) { Load(id); }

		#region InternalProperties
		internal int ID
		{
			get
			{
				object id = DR["documentID"];
				// -1 stands for "no id yet". IsNew relies on this value.
				return id == DBNull.Value ? -1 : (int)id;
			}
		}
		#endregion

		#region BusinessObject overrides

		public override string UniqueID
		{
			get
			{
				object id = DR["uniqueID"];
				return id == DBNull.Value ? string.Empty : (string)id;
			}
		}

		[StaticPropertyDatatype(DatatypeCodes.String)]
		public override string DisplayName
		{
			// The display name is the document name, so an unnamed row shows an empty string.
			get{ return Name; }
		}

		#endregion

		#region Public Properties
		[StaticPropertyDatatype(DatatypeCodes.String),
		StaticPropertyFieldName("name"),
		StaticPropertyIsMandatory]
		public string Name
		{
			get
			{
				object name = DR["name"];
				return name == DBNull.Value ? string.Empty : (string)name;
			}
			set{ DR["name"] = value; }
		}

		public string MIMEType
		{
			get
			{
				object type = DR["MIMEType"];
				return type == DBNull.Value ? string.Empty : (string)type;
			}
			set{ DR["MIMEType"] = value; }
		}

		[StaticPropertyDatatype(DatatypeCodes.String),
		StaticPropertyFieldName("keywords")]
		public string Keywords
		{
			get
			{
				object keywords = DR["keywords"];
				return keywords == DBNull.Value ? string.Empty : (string)keywords;
			}
			set{ DR["keywords"] = value; }
		}

		[StaticPropertyDatatype(DatatypeCodes.String),
		StaticPropertyIsEnumeration(typeof(DocumentCategoryValuesManager)),
		StaticPropertyFieldName("category"),
		StaticPropertyMaxLength(150)]
		public string Category
		{
			get
			{
				object category = DR["category"];
				return category == DBNull.Value ? string.Empty : (string)category;
			}
			set{ DR["category"] = value; }
		}

		[StaticPropertyFieldName("description"),
		StaticPropertyDatatype(DatatypeCodes.String)]
		public string Description
		{
			get
			{
				object description = DR["description"];
				return description == DBNull.Value ? string.Empty : (string)description;
			}
			set{ DR["description"] = value; }
		}

		public int Size
		{
			get
			{
				object size = DR["size"];
				// A null size reads as 0.
				return size == DBNull.Value ? 0 : (int)size;
			}
			set{ DR["size"] = value; }
		}
		
		[StaticPropertyFieldName("extension"),
		StaticPropertyDatatype(DatatypeCodes.String)]
		public string Extension
		{
			get
			{
				object extension = DR["extension"];
				return extension == DBNull.Value ? string.Empty : (string)extension;
			}
			set { DR["extension"] = value; }
		}

		public RelatedToCollection RelatedTo
		{
			get
			{
				// Built only on the first call. After that, the cached collection is returned, and
				// changes to the RelatedTo rows are not picked up.
				if(_relatedTo == null)
				{
					_relatedTo = new RelatedToCollection();
					DataRowCollection rows = DS.Tables["RelatedTo"].Rows;
					
					string boType;
					string boGUID;
					Type type;
					object[] parameters;
					BusinessObject o;
					foreach(DataRow dr in rows)
					{
						boType = (string)dr["boType"];
						boGUID = (string)dr["boGUID"];

						// boType holds the type name that Save wrote with FullName, and it is
						// resolved with Type.GetType.
						type = Type.GetType(boType);
						parameters = new object[2] {User, boGUID};
						// Calls a public or non-public constructor taking (user, guid), so each
						// related type needs one. Each related object is loaded as it is created.
						o = (BusinessObject)type.InvokeMember(null, BindingFlags.CreateInstance |
							BindingFlags.OptionalParamBinding | BindingFlags.Public | 
							BindingFlags.NonPublic | BindingFlags.Instance, 
							null, null,
							parameters);

						_relatedTo.Add(o);
					}
				}
				return _relatedTo;
			}
		}		

		[StaticPropertyDatatype(DatatypeCodes.DateTime)]
		public DateTime CreateDate
		{
			get
			{
				object cd = DR["createDate"];
				return cd == DBNull.Value ? DateTime.MinValue : (DateTime)cd;
			}
		}
		
		[StaticPropertyDatatype(DatatypeCodes.DateTime)]
		public DateTime UpdateDate
		{
			get
			{
				object ud = DR["updateDate"];
				return ud == DBNull.Value ? DateTime.MinValue : (DateTime)ud;
			}
		}

		[StaticPropertyFieldName("ownerID"),
		StaticPropertyDatatype(DatatypeCodes.BusinessObject)]
		public ICRMUser Owner
		{
			get
			{
				object ownerID = DR["ownerID"];
				// If there is no ownerID, the current User becomes the owner. Otherwise a CRMUser
				// is built once from the id and reused afterwards.
				if(ownerID == DBNull.Value) _owner = User;
				if(_owner == null && ((string)ownerID).Length > 0)
					_owner = new CRMUser(User, (string)ownerID);

				return _owner;
			}
		}

		[StaticPropertyDatatype(DatatypeCodes.BusinessObject)]
		public ICRMUser CreatedBy
		{
			get
			{
				object createdBy = DR["createdByID"];
				// Unlike Owner, this returns null when the column is null.
				if(createdBy == DBNull.Value) return null;

				if(_createdBy == null && ((string)createdBy).Length > 0)
					_createdBy = new CRMUser(User, (string)createdBy);

				return _createdBy;
			}
		}

		[StaticPropertyDatatype(DatatypeCodes.BusinessObject)]
		public ICRMUser UpdatedBy
		{
			get
			{
				object updatedByID = DR["updatedByID"];
				if(updatedByID == DBNull.Value) return null;

				if(_updatedBy == null && ((string)updatedByID).Length > 0)
					_updatedBy = new CRMUser(User, (string)updatedByID);

				return _updatedBy;
			}
		}

		[StaticPropertyFieldName("isDeleted")]
		public override bool IsDeleted
		{
			get
			{
				object b = DR["isDeleted"];
				return (b != DBNull.Value) && (bool)b;
			}
		}
		#endregion

		protected override Stream ObjectSchema
		{
			get
			{
				// The schema is looked up by runtime type, so a subclass gets its own schema.
				return CRMMetaDataManager.GetObjectSchema(GetType());
			}
		}

		protected override IDataObject DataObject
		{
			get
			{
				return DocumentDAO;
			}
		}

		protected static IDocumentDAO DocumentDAO
		{
			get
			{
				// Fetched once from the DAOManager instance and then reused by all instances.
				if(_documentDAO == null)
					_documentDAO = DAOManager.GetInstance().DocumentDAO;

				return _documentDAO;
			}
		}

		public override bool IsNew
		{
			get
			{
				// True while documentID is null, that is, before the store has assigned an id.
				return ID < 0;
			}
		}

		#region Public Methods
		public override void Save()
		{
			//make sure RelatedTo has loaded from the DataSet
			RelatedToCollection coll = RelatedTo;
			//remove old values
			DS.Tables["RelatedTo"].Rows.Clear();

			object[] values;
			//push new values into the DataSet
			foreach(BusinessObject bo in RelatedTo)
			{
				// Rows.Add assigns values by column position, so the GUID goes into the first
				// column and the type name into the second.
				values = new object[2] {bo.UniqueID, bo.GetType().FullName};
				DS.Tables["RelatedTo"].Rows.Add(values);
			}
			// The base class persists DS, including the RelatedTo rows rebuilt above.
			base.Save();
		}
		
		#endregion

		#region Static Methods

		#region Internal Methods
		internal static DocumentsCollection FillDocuments(
			ICRMUser user, DataSet ds)
		{
			try
			{
				ArrayList l = new ArrayList();
				// The uniqueID of each row in DocumentsGUIDs is collected in result order. The
				// collection is built from these ids only.
				foreach(DataRow r in ds.Tables["DocumentsGUIDs"].Rows)
					l.Add(r["uniqueID"]);
				DocumentsCollection coll = new DocumentsCollection(user, l);
				return coll;
			}
			catch(Exception ex)
			{
				throw ex;
			}
		}
		#endregion

		public static DocumentsCollection Find(ICRMUser user)
		{
			try
			{
				// Passing null for where, order and parameters returns documents without any
				// filter.
				DataSet ds = DocumentDAO.Find(user, null, null, null, LoadMode.PropertiesList);
				return FillDocuments(user, ds);
			}
			catch(Exception ex)
			{
				throw ex;
			}
		}

		
		public static DocumentsCollection Find(ICRMUser user, string findXml)
		{
			// Deleted documents are left out by default.
			return Find(user, findXml, false);
		}

		public static DocumentsCollection Find(ICRMUser user, string findXml, 
			bool includeDeleted)
		{
			if(user == null) throw new ArgumentNullException("Null 'user'!");
			if(findXml == null) throw new ArgumentNullException("Null 'findXml'!");

			try
			{
				// The XML is parsed into the where clause, the order and the parameters that the
				// DAO receives.
				Query q = Query.LoadFromXml(findXml);

				DataSet ds = DocumentDAO.Find(user, q.Where, q.OrderBy, q.Parameters, LoadMode.PropertiesList, includeDeleted);
				
				return FillDocuments(user, ds);
			}
			catch(Exception ex)
			{
				throw ex;
			}
		}
		#endregion

		public override void Reactivate(ICRMUser user)
		{
			// Only clears the flag in the row. Nothing is stored until Save is called.
			DR["isDeleted"] = false;
		}

		public static void Remove(ICRMUser user, string id)
		{
			try
			{
				// Static, so a document can be removed by id without loading it first.
				DocumentDAO.Remove(user, id);
			}
			catch(Exception ex)
			{
				throw ex;
			}
		}
	}
}
