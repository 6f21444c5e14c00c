/*
 * Stores a report definition as a business object. Its View, a query definition, is kept as XML in
 * the xml column. The View is parsed on first access and cached, then turned back into XML on Save
 * or SaveOwnerReport, but only if it was touched. Before the query is handed out or run,
 * parameters named ME are set to the current user's ID. The static Find overloads build a filter
 * tree that picks the reports visible to a user, sorted by name, and turn the rows into a
 * ReportsCollection of IDs and names.
 */
using System;
using System.Data;
using System.IO;
using System.Xml.Xsl;

using mivilio.CRM.Data.DAO;
using mivilio.CRM.Data.MetaData;
using mivilio.CRM.Security;
using mivilio.CRM.Data.Collections;

namespace mivilio.CRM.Data.View
{
	public class Report:BusinessObject
	{

		#region Fields
		private static IReportDAO _reportDAO;

		/// <summary>
		/// Cached parsed form of the xml column; it stays null until View is read or set.
		/// </summary>
		private View _view;

		private ICRMUser _owner=null;
		private ICRMUser _createdBy = null;
		private ICRMUser _updatedBy = null;

		#endregion Fields
		#region Constructors
		public Report(ICRMUser user):base(user)
		{
		}
		public Report(ICRMUser user,string id):this(user)
		{
			Load(id);
		}
		#endregion Constructors
		#region Methods

		/// <summary>
		/// The caches are cleared after the base load, so a reused object does not show the view or
		/// users of the record loaded before.
		/// </summary>
		public override void Load(string id)
		{
			base.Load (id);

			_view = null;
			_owner=null;
			_createdBy = null;
			_updatedBy = null;
		}

		/// <summary>
		/// Serializes the view only if it was read or assigned; otherwise the stored xml is left as
		/// it is.
		/// </summary>
		public override void Save()
		{
			if(_view != null)
				DR["xml"] = _view.ToString();

			base.Save ();
		}

		/// <summary>
		/// Same serialization as Save, but saves through SaveOwnerBO with the current Owner, which
		/// may be null.
		/// </summary>
		public void SaveOwnerReport()
		{
			if(_view != null)
				DR["xml"] = _view.ToString();

			base.SaveOwnerBO(this.Owner);
		}
		/// <summary>
		/// The match ignores case, so "me" and "Me" both get the current user's UniqueID. This
		/// changes the cached View itself, so a later Save stores the substituted values.
		/// </summary>
		private void SetParameters()
		{
			foreach(Parameter par in this.View.Query.Parameters)
				if(par.ID.ToUpper().Equals("ME"))
					par.Value = User.UniqueID;
		}
		public string FindXml()
		{
			SetParameters();
			return View.Query.ToString();
		}

		/// <summary>
		/// Only data reports may run. The view's query goes to the DAO after the ME parameters are
		/// filled in.
		/// </summary>
		public DataSet Execute()
		{
			if(!IsDataReport)
				throw new InvalidOperationException("You cannot execute a view. Use BO.Find() instead");

			SetParameters();
			
			DataSet ret = ReportDAO.ExecuteReport(User,View.Query);
			
			return ret;
		}
		#endregion Methods

		#region BO Implementation
		/// <summary>
		/// Does nothing, since IsDeleted for a report is always false.
		/// </summary>
		public override void Reactivate(ICRMUser user)
		{
		}
		#endregion	

		#region Properties
		public override string UniqueID
		{
			get 
			{
				string v = DR["uniqueID"] as string;
				return v == null ? string.Empty : v;
			}
		}

		internal int ID
		{
			get
			{
				object id = DR["reportID"];
				return id == DBNull.Value ? -1 : (int)id; 
			}
		}

		public override string DisplayName
		{
			get 
			{ 
				return Name; 
			}
		}
		public string Name
		{
			get
			{
				string v = DR["name"] as string;
				return v == null ? string.Empty : v;
			}
			set
			{
				DR["name"] = value;
			}
		}

		public string Description
		{
			get
			{
				string v = DR["description"] as string;
				return v == null ? string.Empty : v;
			}
			set
			{
				DR["description"] = value;
			}
		}

		/// <summary>
		/// An xml column that is null yields a new empty View, not null.
		/// </summary>
		public View View
		{
			get
			{
				if(_view == null)
				{
					string v = DR["xml"] as string;
					if(v == null)
						_view = new View();
					else
						_view = mivilio.CRM.Data.View.View.LoadFromXml(v);
				}

				return _view;
			}
			set
			{
				_view = value;
			}
		}
		/// <summary>
		/// Null or empty is stored as DBNull, and reading DBNull back gives null.
		/// </summary>
		public string BOType
		{
			get
			{
				return (DR["boType"] as string);
			}
			set
			{
				if(value == null || value == string.Empty)
					DR["boType"] = DBNull.Value;
				else
					DR["boType"] = value;
			}
		}

		public bool IsDataReport
		{
			get
			{
				object v = DR["isDataReport"];
				return (v != DBNull.Value && Convert.ToBoolean(v));
			}
			set
			{
				DR["isDataReport"] = value;
			}
		}
		
		/// <summary>
		/// A stored ownerID is turned into a CRMUser once and cached. Setting null writes DBNull.
		/// </summary>
		public ICRMUser Owner
		{
			get
			{
				if(_owner==null)
				{
					string id=DR["ownerID"] as string;
					if(id!=null && id.Length>0)
						_owner=new CRMUser(User,id);
				}

				return _owner;
			}
			set
			{
				_owner=value;
				if(_owner==null)
					DR["ownerID"]=DBNull.Value;
				else
					DR["ownerID"]=_owner.UniqueID;
			}
		}
		public DateTime CreateDate
		{
			get
			{
				object val=DR["createDate"];
				return val==DBNull.Value ? DateTime.MinValue : (DateTime)val;
			}
		}

		public ICRMUser CreatedBy
		{
			get
			{
				if(_createdBy==null)
				{
					string id=DR["createdByID"] as string;
					if(id!=null && id.Length>0)
						_createdBy=new CRMUser(User,id);
				}

				return _createdBy;
			}
		}

		public DateTime UpdateDate
		{
			get
			{
				object val=DR["updateDate"];
				return val==DBNull.Value ? DateTime.MinValue : (DateTime)val;
			}
		}

		public ICRMUser UpdatedBy
		{
			get
			{
				if(_updatedBy==null)
				{
					string id=DR["updatedByID"] as string;
					if(id!=null && id.Length>0)
						_updatedBy=new CRMUser(User,id);
				}

				return _updatedBy;
			}
		}
		public override bool IsDeleted
		{
			get
			{
				return false; 
			}
		}

		public override bool IsNew
		{
			get
			{
				return ID < 0;
			}
		}
		#endregion Properties


		protected static IReportDAO ReportDAO 
		{
			get 
			{
				if(_reportDAO == null)
					_reportDAO = DAOManager.GetInstance().ReportDAO; 

				return _reportDAO; 
			}
		}

		protected override mivilio.CRM.Data.DAO.IDataObject DataObject
		{
			get {return ReportDAO;}
		}

		protected override Stream ObjectSchema 
		{
			get 
			{	
				return CRMMetaDataManager.GetObjectSchema(this.GetType());
			}
		}
		#region Logical Operations
		public static void Remove(ICRMUser user, string id)
		{
			try
			{
				(ReportDAO as IDataObject).Remove(user,id);
			}
			catch(Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// Builds (ownerID = user OR ownerID = '' OR ownerID IS NULL) AND isDataReport =
		/// dataReports, ordered by name ascending; this overload puts no condition on boType.
		/// </summary>
		public static Collections.ReportsCollection Find(ICRMUser user, bool dataReports)
		{
			try
			{
				Filters filterOwner = new Filters(Operator.Or);
				filterOwner.Add(new Filter("ownerID",Operator.Equal,user.UniqueID));
				filterOwner.Add(new Filter("ownerID",Operator.Equal,string.Empty));
				filterOwner.Add(new Filter("ownerID",Operator.IsNull,null));

				Filters filters = new Filters(Operator.And);
				filters.Add(filterOwner);

				filters.Add(new Filter("isDataReport",Operator.Equal,dataReports));

				OrderBy ob = new OrderBy();
				ob.Add(new OrderByColumn("name",mivilio.CRM.Data.View.OrderType.Asc));

				DataSet ds = ReportDAO.Find(user, filters, ob, null,LoadMode.DataDefinition);

				return FillReports(user, ds);
			}
			catch(Exception ex)
			{
				throw ex;
			}
		}


		/// <summary>
		/// A null or Type.Missing argument means no type; otherwise the type's ToString form, its
		/// full name, is used for the match.
		/// </summary>
		public static Collections.ReportsCollection Find(ICRMUser user, Type boType, bool dataReports)
		{
			return Find(user, ((boType == null || boType == Type.Missing) ? null : boType.ToString()), dataReports);
		}

		/// <summary>
		/// Without a type, only reports whose boType is null or empty match; with a type, only an
		/// exact match does. A null user throws when its UniqueID is read.
		/// </summary>
		public static Collections.ReportsCollection Find(ICRMUser user, string boType, bool dataReports)
		{
			Filters filterOwner = new Filters(Operator.Or);
			filterOwner.Add(new Filter("ownerID",Operator.Equal,user.UniqueID));
			filterOwner.Add(new Filter("ownerID",Operator.Equal,string.Empty));
			filterOwner.Add(new Filter("ownerID",Operator.IsNull,null));

			Filters filters = new Filters(Operator.And);
			filters.Add(filterOwner);
			
			filters.Add(new Filter("isDataReport",Operator.Equal,dataReports));

			Filters filtersBoType;
			if(boType == null || boType == string.Empty)
			{
  				filtersBoType = new Filters(Operator.Or);
				filtersBoType.Add(new Filter("boType",Operator.IsNull,null));
				filtersBoType.Add(new Filter("boType",Operator.Equal,string.Empty));
				
				filters.Add(filtersBoType);
			}
			else
				filters.Add(new Filter("boType",Operator.Equal,boType.ToString()));

			OrderBy ob = new OrderBy();
			ob.Add(new OrderByColumn("name",mivilio.CRM.Data.View.OrderType.Asc));

			DataSet ds = ReportDAO.Find(user, filters, ob, null,LoadMode.DataDefinition);

			return FillReports(user, ds);
		}
		#region Internal
		/// <summary>
		/// Reads the first table only, filling two arrays in row order, so each name stays at the
		/// same index as its uniqueID.
		/// </summary>
		static Collections.ReportsCollection FillReports(ICRMUser user, DataSet ds)
		{
			string [] uniqueIDs = new string[ds.Tables[0].Rows.Count];
			string [] names = new string[ds.Tables[0].Rows.Count];

			int i = 0;
			foreach(DataRow dr in ds.Tables[0].Rows)
			{
				uniqueIDs[i] = dr["uniqueID"] as string;
				names[i]=dr["name"] as string;
				i++;
			}

			Collections.ReportsCollection reports = new Collections.ReportsCollection(user,uniqueIDs,names);

			return reports;
		}
		#endregion Internal
		#endregion Logical Operations
	}
}
