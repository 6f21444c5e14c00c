/*
 * Represents a note as a business object whose fields live in the base class's DR row and DS data
 * set. Getters map DBNull to an empty string, DateTime.MinValue, -1, false or null. The RelatedTo
 * collection is built by reflection from the "RelatedTo" table, and Save writes that table back
 * from the collection before calling base.Save. Static Find overloads query the shared DAO and
 * wrap the returned GUID rows in a NotesCollection.
 */
using System;
using System.Collections;
using System.Data;
using System.Reflection;
using System.IO;

using log4net;

using mivilio.CRM.Data;
using mivilio.CRM.Data.Collections;
using mivilio.CRM.Data.View;
using mivilio.CRM.Data.DAO;
using mivilio.CRM.Data.MetaData;
using mivilio.CRM.Security;


namespace mivilio.CRM.Data
{
	public class Note : BusinessObject
	{
		/// <summary>
		/// Shared by all Note instances; filled on first use by the NoteDAO property.
		/// </summary>
		protected static INoteDAO _noteDAO;

		protected ICRMUser _owner;
		protected ICRMUser _createdBy;
		protected ICRMUser _updatedBy;
		protected RelatedToCollection _relatedTo;

		public Note(ICRMUser user) : base(user)
		{
		}

		public Note(ICRMUser user, string id) : this(user)
		{
			Load(id);
		}

		/// <summary>
		/// Returns -1 while noteID is DBNull, which is what IsNew tests for.
		/// </summary>
		internal int ID
		{
			get
			{
				object o = DR["noteID"];
				return o == DBNull.Value ? -1 : (int) o;
			}
		}

		public override String UniqueID
		{
			get
			{
				object o = DR["uniqueID"];
				return o == DBNull.Value ? string.Empty : (string) o;
			}
		}

		public override string DisplayName
		{
			get { return Subject; }
		}

		[StaticPropertyDatatype(DatatypeCodes.String)]
		[StaticPropertyFieldName("subject")]
		[StaticPropertyMaxLength(150)]
		[StaticPropertyIsMandatory()]
		public string Subject
		{
			get
			{
				object o = DR["subject"];
				return o == DBNull.Value ? string.Empty : (string) o;
			}
			set { DR["subject"] = value; }
		}

		[StaticPropertyDatatype(DatatypeCodes.String)]
		[StaticPropertyMaxLength(3999)]
		public string Description
		{
			get
			{
				object o = DR["description"];
				return o == DBNull.Value ? string.Empty : (string) o;
			}
			set { DR["description"] = value; }
		}

		public RelatedToCollection RelatedTo
		{
			get
			{
				// Built at most once per instance; later changes to the RelatedTo table are not
				// seen until a new Note is created.
				if (_relatedTo == null)
				{
					_relatedTo = new RelatedToCollection();
				
					string boType, boGUID;
					Type type;
					object[] paramsArray;

					BusinessObject relatedBO;
					foreach (DataRow dr in DS.Tables["RelatedTo"].Rows)
					{
						boType = (string)dr["boType"];
						boGUID = (string)dr["boGUID"];

						// boType holds a type name; its constructor taking (ICRMUser, string GUID)
						// is invoked, and it may be non-public because NonPublic is in the flags.
						type = Type.GetType(boType);
						paramsArray = new object[2];
						paramsArray[0] = User;
						paramsArray[1] = boGUID;

						relatedBO = (BusinessObject) type.InvokeMember(null,
							BindingFlags.CreateInstance | 
							BindingFlags.DeclaredOnly |
							BindingFlags.Public | 
							BindingFlags.NonPublic |
							BindingFlags.Instance,
							null,   // Binder
							null,   // Target
							paramsArray);

						_relatedTo.Add(relatedBO);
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
				object o = DR["createDate"];
				return o == DBNull.Value ? DateTime.MinValue : (DateTime)o;
			}
		}

		[StaticPropertyDatatype(DatatypeCodes.DateTime)]
		public DateTime UpdateDate
		{
			get
			{
				object o = DR["updateDate"];
				return o == DBNull.Value ? DateTime.MinValue : (DateTime)o;
			}
		}

		[StaticPropertyDatatype(DatatypeCodes.UserInfo)]
		[StaticPropertyFieldName("ownerID")]
		public ICRMUser Owner
		{
			get
			{
				object o = DR["ownerID"];
				// A DBNull owner falls back to the current user; the && then skips the string cast
				// because _owner is set. An empty ownerID string leaves the result null.
				if (o==DBNull.Value)	_owner = User;
				if (_owner == null && ((string) o).Length > 0) _owner = new CRMUser(User, (string) o);
				return _owner;
			}
		}

		[StaticPropertyDatatype(DatatypeCodes.UserInfo)]
		public ICRMUser CreatedBy
		{
			get
			{
				object o = DR["createdByID"];
				// Both DBNull and an empty ID string yield null; a non-empty ID builds a CRMUser
				// once and caches it.
				if (o == DBNull.Value) return null;
				if (_createdBy == null && ((string) o).Length > 0) _createdBy = new CRMUser(User, (string) o);
				return _createdBy;
			}
		}

		[StaticPropertyDatatype(DatatypeCodes.UserInfo)]
		public ICRMUser UpdatedBy
		{
			get
			{
				object o = DR["updatedByID"];
				if (o == DBNull.Value) return null;
				if (_updatedBy == null && ((string) o).Length > 0) _updatedBy = new CRMUser(User, (string) o);
				return _updatedBy;
			}
		}

		[StaticPropertyFieldName("isDeleted")]
		public override bool IsDeleted
		{
			get
			{
				object o = DR["isDeleted"];
				return  o != DBNull.Value && (bool)o;
			}
		}
		
		protected override Stream ObjectSchema
		{
			get { return CRMMetaDataManager.GetObjectSchema(GetType()); }
		}


		protected override IDataObject DataObject
		{
			get { return NoteDAO; }
		}


		protected static INoteDAO NoteDAO
		{
			get
			{
				// Fetched from the DAOManager instance on first access and then reused.
				if (_noteDAO==null) _noteDAO = DAOManager.GetInstance().NoteDAO;
				return _noteDAO;
			}
		}


		public override bool IsNew
		{
			get { return ID < 0; }
		}


		/// <summary>
		/// Collects each uniqueID from the "NotesGUIDs" table, in row order, and hands the list
		/// with the user to NotesCollection.
		/// </summary>
		internal static NotesCollection FillNotes(ICRMUser user, DataSet ds)
		{
			try
			{
				ArrayList status = new ArrayList();
				foreach (DataRow dr in ds.Tables["NotesGUIDs"].Rows)
				{
					status.Add(dr["uniqueID"]);
				}
				NotesCollection col = new NotesCollection(user, status);
				return col;
			}
			catch(Exception ex) { throw ex; }
		}


		public CustomPropertyCollection CustomProperties
		{
			get { return GetCustomProperties(); }
		}


		public static NotesCollection Find(ICRMUser user)
		{
			try
			{
				// Null where, order-by and parameters mean no query filter is passed to the DAO.
				DataSet ds = NoteDAO.Find(user, null, null, null, LoadMode.FullLoad);
				return FillNotes(user, ds);
			}
			catch (Exception ex) { throw ex; }
		}


		public static NotesCollection Find(ICRMUser user, string findXml)
		{
			return Find(user, findXml, false);
		}


		public static NotesCollection Find(ICRMUser user, string findXml, bool includeDeleted)
		{
			// Both arguments are checked before any XML parsing.
			if (user == null)		throw new ArgumentNullException("Null 'user'!");
			if (findXml == null)	throw new ArgumentNullException("Null 'findXml'!");
			try
			{
				// The parsed query supplies the where clause, order by and parameters passed to
				// the DAO.
				Query query = Query.LoadFromXml(findXml);
				DataSet ds = NoteDAO.Find(user, query.Where, query.OrderBy, query.Parameters, LoadMode.FullLoad, includeDeleted);
				return FillNotes(user, ds);
			}
			catch (Exception ex) { throw ex; }

		}


		public override void Save()
		{
			// Save all relations to related objects.
			object x = RelatedTo; // Load collection from the DS in the DAO!

			// Clearing must come after RelatedTo has been built; otherwise the lazy getter would
			// read the emptied table and every relation would be lost.
			DS.Tables["RelatedTo"].Rows.Clear();
			
			object[] paramsArray;
			foreach (BusinessObject bo in RelatedTo)
			{
				// Rows are added positionally, so the table's first column must take the GUID and
				// its second the full type name. For example, a related object yields (its
				// UniqueID, its type's FullName).
				paramsArray = new object[2];
				paramsArray[0] = bo.UniqueID;
				paramsArray[1] = bo.GetType().FullName;

				DS.Tables["RelatedTo"].Rows.Add(paramsArray);
			}

			base.Save();
		}


		public override void Reactivate(ICRMUser user)
		{
			// Only the in-memory row changes here.
			DR["isDeleted"] = false;
		}
		
		public static void Remove(ICRMUser user, string id)
		{
			try
			{
				// Passes the id straight to the DAO.
				NoteDAO.Remove(user, id);		
			}
			catch (Exception ex) { throw ex; }
		}
	}
}
