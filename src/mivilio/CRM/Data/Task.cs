/*
 * Keeps one task as a set of named columns read and written through DR. A DBNull column reads back
 * as a default value: empty string, false, -1, DateTime.MinValue or null. The user and
 * related-object properties build their objects on first read and cache them. Save writes
 * RelatedTo and ownerID back into DS before handing off to base.Save. The static Find methods use
 * one shared DAO and turn the "TasksGUIDs" table they get back into a TasksCollection via
 * FillTasks.
 */
using System;
using System.Collections;
using System.Data;
using System.Reflection;
using System.Security.Principal;

using mivilio.CRM.Security;
using mivilio.CRM.Data.MetaData;
using mivilio.CRM.Data.Collections;
using mivilio.CRM.Data.DAO;
using mivilio.CRM.Data.View;

namespace mivilio.CRM.Data
{
	/// <summary>
	/// Data class for the Task. All BusinessObject derived classes must follow the defined pattern for successfull access to the business and data layers.
	/// </summary>
	public class Task : BusinessObject, IActivity
	{
		/// <summary>
		/// Shared by every Task instance; the TaskDAO getter fills it on first use and reuses it
		/// after that.
		/// </summary>
		protected static ITaskDAO _taskDAO;
		/// <summary>
		/// Each of these three caches is filled on the first read of its property from the stored
		/// user id, and is not refreshed afterwards.
		/// </summary>
		protected ICRMUser        _createdBy;
		protected ICRMUser        _updatedBy;
		protected ICRMUser        _assignedTo;
		/// <summary>
		/// Stays null until RelatedTo is first read; Save rebuilds the RelatedTo table from this
		/// collection.
		/// </summary>
		protected RelatedToCollection _relatedTo;

		/// <summary>
		/// This constructor must exist.
		/// </summary>
		/// <param name="user">The opoerator of the business.</param>
		public Task(ICRMUser user) : base(user)
		{
		}
		
		/// <summary>
		/// This constructor must exist and must be defined as follows.
		/// </summary>
		/// <param name="user">The opoerator of the business.</param>
		/// <param name="id">Identification of the object.</param>
		public Task(ICRMUser user, string id) : this(user)
		{
			// The chained constructor runs first, so User is set before Load runs.
			Load(id);
		}
		
		/// <summary>
		/// Identification.
		/// This is for internal use only, as the common identification attribute is uniqueID.
		/// All logic that addresses the data objects is addressing them through the uniqueID attribute. 
		/// The id attribute addressed data directly in the persistance and we should not allow this access strategy.
		/// </summary>
		internal int ID
		{
            get
            {
                // If taskID is DBNull this returns -1, which IsNew treats as an unsaved task.
                object tmp = this.DR["taskID"];
                if (tmp == DBNull.Value)
                    return -1;
                else
                    return (int)tmp;
            }
		}
		/// <summary>
		/// Unique identification.
		/// This is the business identification attribute. Persistance layer uses this attribute to create relations with other objects in the business layer.
		/// </summary>
		public override string UniqueID
		{
			get 
            {
                object tmp = this.DR["uniqueID"];
                if (tmp == DBNull.Value)
                    return string.Empty;
                else
                    return (string)tmp;
            }
		}

		public override string DisplayName
		{
			// Because it returns Subject, a DBNull subject shows as an empty display name.
			get { return Subject; }
		}

		[StaticPropertyFieldName("subject")]
		[StaticPropertyDatatype(DatatypeCodes.Text)]
        [StaticPropertyIsMandatory]
        [StaticPropertyMaxLength(150)]
		public string Subject
		{
            get 
            { 
                object tmp = this.DR["subject"];
                if (tmp == DBNull.Value)
                    return string.Empty;
                else
                    return (string)tmp;
            }
            set { DR["subject"] = value;}				
		}


		[StaticPropertyIsEnumeration(typeof(TaskStatusValuesManager))]
		[StaticPropertyDatatype(DatatypeCodes.Text)]
		[StaticPropertyMaxLength(50)]
		[StaticPropertyFieldName("status")]
		public string Status
		{
            // DBNull.Value.ToString() returns an empty string, so a DBNull status reads as "" and
            // needs no cast.
            get { return DR["status"].ToString();}
			set { DR["status"] = value;
                  // Setting Status also overwrites isCompleted with MeansCompleted(value). A later
                  // IsCompleted assignment can therefore leave the two columns out of step.
                  DR["isCompleted"] = TaskStatusValuesManager.MeansCompleted(value); }
		}

		[StaticPropertyFieldName("isCompleted")]
		[StaticPropertyDatatype(DatatypeCodes.BooleanDotNetBool)]
		public bool IsCompleted
		{
            get 
            { 
                object tmp = this.DR["isCompleted"];
                if (tmp== DBNull.Value)
                    return false;
                else
                    return (bool)tmp;
            }
            // This setter changes only isCompleted and leaves status as it is.
            set { DR["isCompleted"] = value;}
		}

		[StaticPropertyDatatype(DatatypeCodes.Text)]
		[StaticPropertyIsEnumeration(typeof(TaskPriorityValuesManager))]
        [StaticPropertyIsMandatory]
        [StaticPropertyMaxLength(100)]
		[StaticPropertyFieldName("priority")]
		public string Priority
		{
            get 
            { 
                object tmp = this.DR["priority"];
                if (tmp == DBNull.Value)
                    return string.Empty;
                else
                    return (string)tmp;
            }
            set { DR["priority"] = value;}
		}

		[StaticPropertyDatatype(DatatypeCodes.Text)]
		[StaticPropertyIsEnumeration(typeof(TaskTypeValuesManager))]
		[StaticPropertyFieldName("type")]
		[StaticPropertyMaxLength(50)]
		public string Type
		{
			get 
            {
                object tmp = DR["type"];
				if (tmp == DBNull.Value)
					return string.Empty;
				else
					return (string)tmp;
            }
			set { DR["type"] = value;}
		}

		[StaticPropertyMaxLength(3999)]
		[StaticPropertyDatatype(DatatypeCodes.Text)]
		[StaticPropertyFieldName("description")]
		public string Description
		{
			get 
            {
                object tmp = DR["description"];
                if (tmp == DBNull.Value)
                    return string.Empty;
                else
                    return (string)tmp;
            }
			set { DR["description"] = value;}
		}

        [StaticPropertyFieldName("descriptionFormat")]
        public DescriptionFormat DescriptionFormat
        {
            get
            {
                object tmp = DR["descriptionFormat"];
                if (tmp == DBNull.Value)
                    return DescriptionFormat.Text;
                else
                {
                    // The comparison ignores case, so "Html" and "HTML" both give Html. Any other
                    // text, such as "rtf", gives Text.
                    if (((string)tmp).ToUpper().Equals("HTML"))
                        return DescriptionFormat.Html;
                    else
                        return DescriptionFormat.Text;
                }
            }
            set
            {
                // The setter stores the lowercase strings "html" or "text", which the getter above
                // reads back.
                if (value == DescriptionFormat.Html)
                    DR["descriptionFormat"] = "html";
                else
                    DR["descriptionFormat"] = "text";
            }
        }

		public RelatedToCollection RelatedTo
		{
			get 
            {
                // The collection is built once from the RelatedTo rows and cached for the life of
                // this object.
                if (_relatedTo == null)
                {
                    _relatedTo = new RelatedToCollection();
                    string boType, boGUID;
                    Type type;
                    object[] args;
                    BusinessObject bo;

                    foreach (DataRow dr in DS.Tables["RelatedTo"].Rows)
                    {
                        boType = (string)dr["boType"];
                        boGUID = (string)dr["boGUID"];

                        // Save stores the type's FullName, so the type has to be found by
                        // Type.GetType from that name alone.
                        type = System.Type.GetType(boType);
                        args = new object[] {User, boGUID};
                        bo=null;
                        try
                        {
                            // CreateInstance with args {User, boGUID} runs the (ICRMUser, string)
                            // constructor, which is why related types must have one. The catch
                            // rethrows, so a failure ends the whole build and leaves _relatedTo
                            // partly filled.
                            bo = (BusinessObject)type.InvokeMember(null, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.CreateInstance, null, null, args);
                        }
                        catch(Exception)
                        {
                            throw;
                        }
                        if (bo!=null)
                            _relatedTo.Add(bo);
                    }
                }
                return _relatedTo;
            }
		}

		[StaticPropertyFieldName("dateDue")]
		[StaticPropertyDatatype(DatatypeCodes.DateTime)]
		public DateTime DateDue
		{
            get 
            { 
                object tmp = this.DR["dateDue"];
                // DateTime.MinValue stands for "no due date". The setter below turns it back into
                // DBNull, so the value round-trips.
                if (tmp == DBNull.Value)
                    return DateTime.MinValue;
                else
                    return (DateTime)tmp;
            }
            set 
            {
                if (value==DateTime.MinValue)
                    DR["dateDue"] = System.DBNull.Value;
                else        
                    DR["dateDue"] = value;
            }
		}

		[StaticPropertyFieldName("createDate")]
		public DateTime CreateDate
		{
            get 
            { 
                // Read-only here, with no setter on this class.
                object tmp = this.DR["createDate"];
                if (tmp == DBNull.Value)
                    return DateTime.MinValue;
                else
                    return (DateTime)tmp;
            }
		}

        [StaticPropertyFieldName("updateDate")]
        public DateTime UpdateDate
        {
            get
            {
                object tmp = this.DR["updateDate"];
                if (tmp == DBNull.Value)
                    return DateTime.MinValue;
                else
                    return (DateTime)tmp;
            }
        }

		[StaticPropertyFieldName("ownerID")]
		[StaticPropertyDatatype(DatatypeCodes.CRMUser)]
		public ICRMUser AssignedTo
		{
			get 
            { 
                object tmp = this.DR["ownerID"];
                if (tmp == DBNull.Value)
                    return null;
                else
                {
                    // An empty ownerID gives null and caches nothing. Once created, the user is
                    // reused even if ownerID is later changed directly in DR.
                    if (_assignedTo == null && ((string)tmp).Length>0)
                        _assignedTo = new CRMUser(User, (string)tmp);
                    return _assignedTo;
                }
            }
			set 
			{
				// Null is rejected, and so is a user whose UniqueID is empty, so ownerID never
				// receives an empty id from this setter.
				if (value == null)
					throw new NoNullAllowedException();
				if (value.UniqueID.Length == 0)
					throw new Exception("Invalid CRMUser!");
				_assignedTo = value;
                DR["ownerID"] = _assignedTo.UniqueID;
			}
		}
        /// <summary>
        /// Save reads this alias to decide which ownerID to store.
        /// </summary>
        public ICRMUser Owner
        {
            get { return this.AssignedTo; }
        }

		[StaticPropertyFieldName("createdByID")]
		public ICRMUser CreatedBy
		{
			get 
            { 
                object tmp = this.DR["createdByID"];
                if (tmp == DBNull.Value)
                    return null;
                else
                {
                    if (_createdBy == null && ((string)tmp).Length>0)
                         _createdBy = new CRMUser(User, (string)tmp);
                    return _createdBy;
                }
            }
		}

		[StaticPropertyFieldName("updatedByID")]
		public ICRMUser UpdatedBy
		{
			get 
            { 
                object tmp = this.DR["updatedByID"];
                if (tmp == DBNull.Value)
                    return null;
                else
                {  
                    if (_updatedBy == null && ((string)tmp).Length>0)
                        _updatedBy = new CRMUser(User, (string)tmp);
                    return _updatedBy;
                }
            }
		}
		[StaticPropertyFieldName("isDeleted")]
        public override bool IsDeleted
		{
			get { 
                // Read-only; Reactivate is the method here that clears the flag.
                object tmp = this.DR["isDeleted"];
                if (tmp == DBNull.Value)
                    return false;
                else
                    return (bool)tmp;
                  }
		}
		protected override System.IO.Stream ObjectSchema
		{
			// Uses the runtime type, so a subclass gets its own schema.
			get { return CRMMetaDataManager.GetObjectSchema(this.GetType()); }
		}

		protected override IDataObject DataObject
		{
			get { return TaskDAO; }
		}

		protected static ITaskDAO TaskDAO
		{
			get 
			{
                // DAOManager is asked for the DAO only once; every later call returns the same
                // instance.
                if (_taskDAO == null)
                    _taskDAO = DAOManager.GetInstance().TaskDAO;
                return _taskDAO;
            }
		}

		public override bool IsNew
		{
			// The -1 that ID gives for a DBNull taskID makes a task new until it has an id.
			get { return this.ID < 0;}
		}
	
		public override void Save()
		{
			// RelatedTo
			RelatedToCollection r = RelatedTo;
			// RelatedTo was read just above, so the collection is already built from the existing
			// rows; clearing first would have lost them. Rows.Add fills columns by position, with
			// the GUID first and the type name second.
			DS.Tables["RelatedTo"].Rows.Clear();
			foreach (BusinessObject bo in RelatedTo)
			{
                object[] values = new object[] {bo.UniqueID, bo.GetType().FullName};
                DS.Tables["RelatedTo"].Rows.Add(values);
			}
			// AssignedTo
			if (Owner != null)
                DS.Tables[0].Rows[0]["ownerID"] = Owner.UniqueID;
			else
				DS.Tables[0].Rows[0]["ownerID"] = this.User.UniqueID;

			// Before base.Save, ownerID is set to the owner's id. If there is no owner, it falls
			// back to the current User's id, so the row is never saved without an owner.
			base.Save();
		}

// Static
		internal static TasksCollection FillTasks(ICRMUser user, DataSet ds)
		{
			try
			{
				ArrayList al = new ArrayList();
                // The DAO result must contain a "TasksGUIDs" table with a uniqueID column. Only
                // the ids are collected, and TasksCollection receives them in row order.
                foreach (DataRow dr in ds.Tables["TasksGUIDs"].Rows)
					al.Add(dr["uniqueID"]);
				TasksCollection c = new TasksCollection(user, al);
				return c;
			}
			catch (Exception e)
			{
				throw e;
			}
		}

		public static TasksCollection Find(ICRMUser user)
		{
			try
			{
				// Passes null filters, order and parameters, so no filtering is added here.
				DataSet ds = TaskDAO.Find(user, null, null, null);
				return FillTasks(user, ds);
			}
			catch (Exception e)
			{
				throw e;
			}
		}

		public static TasksCollection Find(ICRMUser user, string findXml)
		{
            // Deleted tasks are left out.
            return Find(user, findXml, false);
        }

        public static TasksCollection Find(ICRMUser user, string findXml, bool includeDeleted)
		{
			if (user == null)
				throw new ArgumentNullException("Null 'user'!");
			if (findXml == null)
				throw new ArgumentNullException("Null 'findXml'!");
			try
			{
				Query q = Query.LoadFromXml(findXml);
				// Only unique ids are requested (LoadMode.UniqueIDs). TaskDAO must also implement
				// IFindOperations, or the cast throws InvalidCastException.
				DataSet ds = ((IFindOperations)TaskDAO).Find(user, q.Where, q.OrderBy, q.Parameters, LoadMode.UniqueIDs, includeDeleted);
				return FillTasks(user, ds);
			}
			catch (Exception e)
			{
				throw e;
			}
		}

		public static TasksCollection Find(ICRMUser user, DateTime date)
		{
			try
			{
				// Covers the whole calendar day. For example, a value at 15:30 gives a begin of
				// 00:00:00 that day and an end one tick before the next midnight
				// (23:59:59.9999999).
				return Find(user, date.Date, date.Date.AddDays(1).AddTicks(-1));
			}
			catch (Exception e)
			{
				throw e;
			}
		}

		/// <summary>
		/// This method should return all the items, that fall within the begin and end date, i.e. start and end.
		/// </summary>
		/// <param name="beginDate"> Always set to some date. When no specific date filtering is required, should be set to for example 01.01.1900.</param>
		/// <param name="endDate"> Always set to some date. When no specific date filtering is required, should be set to for example 01.01.2200.</param>
		/// <returns></returns>
		public static TasksCollection Find(ICRMUser user, DateTime beginDate, DateTime endDate)
		{
			try
			{
				Filters f = new Filters();
				// Both bounds are inclusive, and the results are further limited to tasks whose
				// ownerID equals this user's UniqueID.
				f.Add(new Filter("dateDue", Operator.GreaterEqualThan, beginDate));
				f.Add(new Filter("dateDue", Operator.LessEqualThan, endDate));
                f.Add(new Filter("ownerID", Operator.Equal, user.UniqueID));

				OrderBy ob = new OrderBy();
				// Results are sorted by due date, earliest first.
				ob.Add(new OrderByColumn("dateDue", OrderType.Ascending));

				DataSet ds = TaskDAO.Find(user, f, ob, null);
				return FillTasks(user, ds);
			}
			catch (Exception e)
			{
				throw e;
			}
		}


		public override void Reactivate(ICRMUser user)
		{
			// Only the flag in DR is changed; Save must be called to store it.
			DR["isDeleted"] = false;
		}

		public static void Remove(ICRMUser user, string id)
		{
			try
			{
                // The task is removed by its id through the shared DAO.
                TaskDAO.Remove(user, id);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
	}

    /// <summary>
    /// Stored in the descriptionFormat column as the strings "html" or "text".
    /// </summary>
    public enum DescriptionFormat
    {
        Html,
        Text
    }

    public enum SurveyQuestionType
    {
        YesNo,
        Edit,
        EditMultiline,
        Choise,
        Multichoise
    }
}
