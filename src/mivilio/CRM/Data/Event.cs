/*
 * Represents a calendar event as a business object and as an IActivity, with its values kept in
 * the base class data row (DR) and data set (DS). Properties map DBNull to defaults. A due date of
 * MinValue is written back as DBNull, the duration is stored as a tick count, and the description
 * format is stored as "html" or "text". Related objects are rebuilt by reflection from the
 * RelatedTo table and written back on Save. The static Find methods build queries for the shared
 * EventDAO, which is either filtered by XML or restricted to the caller's events in a date range.
 * The matching uniqueIDs are then turned into an EventsCollection.
 */
using System;
using System.Collections;
using System.IO;
using System.Security;
using System.Data;
using System.Reflection;
using log4net;
using mivilio.CRM.Data.DAO;
using mivilio.CRM.Security;
using mivilio.CRM.Data.View;
using mivilio.CRM.Data.Collections;
using mivilio.CRM.Data.MetaData;

namespace mivilio.CRM.Data
{
	/// <summary>
	/// Owner is an alias of AssignedTo, and both read the ownerID column.
	/// </summary>
	public class Event : BusinessObject, IActivity
	{
		#region Fields
		/// <summary>
		/// Shared by all Event instances and filled when EventDAO is first read.
		/// </summary>
		protected static IEventDAO _eventDAO;
		protected ICRMUser _createdBy;
		protected ICRMUser _updatedBy;
		/// <summary>
		/// Set both by the AssignedTo getter and by its setter, so the cache and ownerID stay in
		/// step.
		/// </summary>
		protected ICRMUser _assignedTo;
		protected RelatedToCollection _relatedTo;
		#endregion

		public Event(ICRMUser user) : base(user){ }
		public Event(ICRMUser user, string id) : this(user) { Load(id); }

		#region InternalProperties
		internal int ID
		{
			get
			{
				object id = DR["eventID"];
				// -1 means the row has no id yet. IsNew checks for this.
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

		public override string DisplayName
		{
			// The subject serves as the display name.
			get{ return Subject; }
		}

		#endregion

		#region Public Properties
		
		[StaticPropertyDatatype(DatatypeCodes.String),
		StaticPropertyMaxLength(150),
		StaticPropertyFieldName("subject"),
		StaticPropertyIsMandatory]
		public string Subject
		{
			get
			{
				object subject = DR["subject"];
				return subject == DBNull.Value ? string.Empty : (string)subject;
			}
			set{ DR["subject"] = value; }
		}

		[StaticPropertyIsEnumeration(typeof(TaskTypeValuesManager)),
		StaticPropertyDatatype(DatatypeCodes.String),
		StaticPropertyFieldName("type")]
		public string Type
		{
			get
			{
				object type = DR["type"];
				return type == DBNull.Value ? string.Empty : (string)type;
			}
			set{ DR["type"] = value; }
		}

		[StaticPropertyDatatype(DatatypeCodes.String),
		StaticPropertyMaxLength(150),
		StaticPropertyFieldName("location")]
		public string Location
		{
			get
			{
				object location = DR["location"];
				return location == DBNull.Value ? string.Empty : (string)location;
			}
			set { DR["location"] = value; }
		}
	
		[StaticPropertyFieldName("isPrivate"),
		StaticPropertyDatatype(DatatypeCodes.Boolean)]
		public bool IsPrivate
		{
			get 
			{ 
				object b = DR["isPrivate"];
				return (b != DBNull.Value) && (bool)b;
			}
			set{ DR["isPrivate"] = value; }
		}

		[StaticPropertyFieldName("is24hEvent"),
		StaticPropertyDatatype(DatatypeCodes.Boolean)]
		public bool IsAllDayEvent
		{
			get 
			{
				object b = DR["is24hEvent"];
				return ( b != DBNull.Value) && (bool)b;
			}
			set{ DR["is24hEvent"] = value; }
		}
				
		[StaticPropertyFieldName("description"),
		StaticPropertyDatatype(DatatypeCodes.String),
		StaticPropertyMaxLength(3999)]
		public string Description
		{
			get
			{
				object description = DR["description"];
				return description == DBNull.Value ? string.Empty : (string)description;
			}
			set{ DR["description"] = value; }
		}

		[StaticPropertyFieldName("descriptionFormat")]
		public DescriptionFormat DescriptionFormat
		{
			get
			{
				object df = DR["descriptionFormat"];
				// A null column reads as Text.
				if(df == DBNull.Value) return DescriptionFormat.Text;
				
				// The comparison ignores case. For example, "Html" gives Html, while "rtf" or an
				// empty string gives Text.
				return ((string)df).ToUpper().Equals("HTML") ? DescriptionFormat.Html : DescriptionFormat.Text;
			}
			set
			{
				// Always written in lower case.
				DR["descriptionFormat"] = (value == DescriptionFormat.Html) ? "html" : "text";
			}
		}
		
		[StaticPropertyFieldName("RelatedTo")]
		public RelatedToCollection RelatedTo
		{
			get
			{
				// Built only once. Later reads return the cached collection, even if the rows
				// change.
				if(_relatedTo == null)
				{
					_relatedTo = new RelatedToCollection();
					DataRowCollection rows = DS.Tables["RelatedTo"].Rows;
					
					string boType;
					string boGUID;
					System.Type type;
					object[] parameters;
					BusinessObject o;
					foreach(DataRow dr in rows)
					{
						boType = (string)dr["boType"];
						boGUID = (string)dr["boGUID"];

						// Resolves the type name that Save stored with FullName.
						type = System.Type.GetType(boType);
						parameters = new object[2] {User, boGUID};
						// Every related type needs a constructor taking (user, guid). Public or
						// non-public is allowed.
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

		[StaticPropertyFieldName("dateDue"),
		StaticPropertyDatatype(DatatypeCodes.DateTime)]
		public DateTime DateDue
		{
			get
			{
				object dd = DR["dateDue"];
				return dd == DBNull.Value ? DateTime.MinValue : (DateTime)dd;
			}
			set
			{
				// MinValue is stored as DBNull, and the getter turns DBNull back into MinValue, so
				// MinValue means "no due date" in both directions.
				if(value == DateTime.MinValue) DR["dateDue"] = DBNull.Value;
				else DR["dateDue"] = value;
			}
		}

		[StaticPropertyFieldName("duration")]
		public TimeSpan Duration
		{
			get
			{
				object d = DR["duration"];
				// Convert.ToInt64 accepts whatever numeric type the column holds. For example,
				// 36000000000 ticks gives one hour.
				return d == DBNull.Value ? new TimeSpan(0) : new TimeSpan(Convert.ToInt64(d));
			}
			set
			{
				// Stored as ticks, so one hour is written as 36000000000.
				DR["duration"] = value.Ticks;
			}
		}

		[StaticPropertyFieldName("createDate"),
		StaticPropertyDatatype(DatatypeCodes.DateTime)]
		public DateTime CreateDate
		{
			get
			{
				object cd = DR["createDate"];
				return cd == DBNull.Value ? DateTime.MinValue : (DateTime)cd;
			}
		}
		
		[StaticPropertyDatatype(DatatypeCodes.DateTime),
		StaticPropertyFieldName("updateDate")]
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
		public ICRMUser AssignedTo
		{
			get
			{
				object assignedTo = DR["ownerID"];
				// Returns null when the column is null, unlike Document.Owner, which falls back to
				// the current user.
				if(assignedTo == DBNull.Value) return null;

				if(_assignedTo == null && ((string)assignedTo).Length > 0)
					_assignedTo = new CRMUser(User, (string)assignedTo);

				return _assignedTo;
			}
			set
			{
				// Rejects null and any user whose UniqueID is empty. This happens before the row
				// changes, so a failed call leaves ownerID as it was.
				if(value == null) throw new NoNullAllowedException();
				if(value.UniqueID.Length == 0) throw new Exception("Invalid CRMUser!");

				_assignedTo = value;
				DR["ownerID"] = _assignedTo.UniqueID;
			}
		}

		public ICRMUser Owner
		{
			// Reads ownerID through AssignedTo, so there is no separate owner column.
			get{ return AssignedTo; }
		}

		[StaticPropertyFieldName("createdByID"),
		StaticPropertyDatatype(DatatypeCodes.BusinessObject)]
		public ICRMUser CreatedBy
		{
			get
			{
				object createdBy = DR["createdByID"];
				if(createdBy == DBNull.Value) return null;

				if(_createdBy == null && ((string)createdBy).Length > 0)
					_createdBy = new CRMUser(User, (string)createdBy);

				return _createdBy;
			}
		}

		[StaticPropertyFieldName("updatedByID"),
		StaticPropertyDatatype(DatatypeCodes.BusinessObject)]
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
				return CRMMetaDataManager.GetObjectSchema(GetType());
			}
		}

		protected override IDataObject DataObject
		{
			get
			{
				return EventDAO;
			}
		}

		protected static IEventDAO EventDAO
		{
			get
			{
				if(_eventDAO == null)
					_eventDAO = DAOManager.GetInstance().EventDAO;

				return _eventDAO;
			}
		}

		public override bool IsNew
		{
			get
			{
				return ID < 0;
			}
		}

		#region Public Methods
		/// <summary>
		/// Rewrites the RelatedTo table from the collection and then persists. The collection must
		/// be read before the rows are cleared, or links that were never loaded would be lost.
		/// </summary>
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
				// The values go in by column position: GUID first, then the full type name.
				values = new object[2] {bo.UniqueID, bo.GetType().FullName};
				DS.Tables["RelatedTo"].Rows.Add(values);
			}
			base.Save();
		}
		
		#endregion

		#region Static Methods

		#region Internal Methods
		internal static EventsCollection FillEvents(
			ICRMUser user, DataSet ds)
		{
			try
			{
				ArrayList l = new ArrayList();
				// Collects the uniqueID of each row in EventsGUIDs, in the order the DAO returned
				// them.
				foreach(DataRow r in ds.Tables["EventsGUIDs"].Rows)
					l.Add(r["uniqueID"]);
				EventsCollection coll = new EventsCollection(user, l);
				return coll;
			}
			catch(Exception ex)
			{
				throw ex;
			}
		}
		#endregion
		public static EventsCollection Find(ICRMUser user)
		{
			try
			{
				// With no where clause, order or parameters, the DAO is asked for all events.
				DataSet ds = EventDAO.Find(user, null, null, null, LoadMode.PropertiesList);
				return FillEvents(user, ds);
			}
			catch(Exception ex)
			{
				throw ex;
			}
		}

		
		public static EventsCollection Find(ICRMUser user, string findXml)
		{
			return Find(user, findXml, false);
		}

		public static EventsCollection Find(ICRMUser user, string findXml, 
			bool includeDeleted)
		{
			if(user == null) throw new ArgumentNullException("Null 'user'!");
			if(findXml == null) throw new ArgumentNullException("Null 'findXml'!");

			try
			{
				// Parses the XML into the where clause, the order and the parameters that the DAO
				// receives.
				Query q = Query.LoadFromXml(findXml);

				DataSet ds = EventDAO.Find(user, q.Where, q.OrderBy, q.Parameters, LoadMode.PropertiesList, includeDeleted);
				
				return FillEvents(user, ds);
			}
			catch(Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// Covers the whole calendar day of date. Because Date already has a zero time part, the
		/// hour, minute and second steps leave it as it is. For example, 14:35 gives a start of
		/// 00:00 that day and an end of 00:00 the next day.
		/// </summary>
		public static EventsCollection Find(ICRMUser user, DateTime date)
		{
			try
			{
				//trim start date
				DateTime sDate = date.Date;
				sDate = sDate.AddHours(-sDate.Hour);
				sDate = sDate.AddMinutes(-sDate.Minute);
				sDate = sDate.AddSeconds(-sDate.Second);
				//trim end date
				DateTime eDate = date.Date.AddDays(1);
				eDate = eDate.AddHours(-eDate.Hour);
				eDate = eDate.AddMinutes(-eDate.Minute);
				eDate = eDate.AddSeconds(-eDate.Second);
				
				// The range is half-open, so an event due exactly at the next midnight belongs to
				// the next day.
				return Find(user, sDate, eDate);
			}
			catch(Exception ex)
			{
				throw ex;
			}
		}
		
		public static EventsCollection Find(ICRMUser user, DateTime beginDate, DateTime endDate)
		{
			try
			{
				// The filters ask for dateDue at or after beginDate, dateDue before endDate, and
				// ownerID equal to the caller's UniqueID. Events assigned to other users are
				// therefore not requested.
				Filters f = new Filters();
				f.Add(new Filter("dateDue", Operator.GreaterThanEqual, beginDate));
				f.Add(new Filter("dateDue", Operator.LessThan, endDate));
				f.Add(new Filter("ownerID", Operator.Equal, user.UniqueID));

				OrderBy orderBy = new OrderBy();
				// Results come back earliest due date first.
				orderBy.Add(new OrderByColumn("dateDue", OrderType.Ascending));

				DataSet ds = EventDAO.Find(user, f, orderBy, null, LoadMode.PropertiesList);
				return FillEvents(user, ds);
			}
			catch(Exception ex)
			{
				throw ex;
			}
		}
		#endregion

		public override void Reactivate(ICRMUser user)
		{
			// Only clears the flag in the row. Save must be called to store it.
			DR["isDeleted"] = false;
		}

		public static void Remove(ICRMUser user, string id)
		{
			try
			{
				// Static, so an event can be removed by id without loading an instance.
				EventDAO.Remove(user, id);
			}
			catch(Exception ex)
			{
				throw ex;
			}
		}
	}
}
