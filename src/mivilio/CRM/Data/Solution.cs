/*
 * Wraps one solution record held in the inherited DR row and exposes its columns as typed
 * properties, with fallback values for database nulls. It also offers static helpers to find and
 * remove solutions. The instance DataObject property and the static helpers share one DAO, fetched
 * lazily from DAOManager. The finders get a DataSet from the DAO, and FillSolutions reads only the
 * uniqueID values of its "SolutionsGUIDs" table into a SolutionsCollection built for the same
 * user. Creator and updater users are built on first read and then cached on the instance.
 */
using System;
using System.Data;
using System.IO;
using System.Collections;

using mivilio.CRM.Security;
using mivilio.CRM.Data.DAO;
using cola = mivilio.CRM.Data.Collections;
using mivilio.CRM.Data.MetaData;

namespace mivilio.CRM.Data
{
	/// <summary>
	/// Solution entity representation
	/// </summary>
	public class Solution : BusinessObject
	{
		public Solution(ICRMUser user) : base(user)
		{}

		public Solution(ICRMUser user, String id) : this(user)
		{
			// The row is loaded right after the chained constructor has attached the user, so this
			// constructor returns an object already filled for the given id.
			this.Load(id);
		}

		#region Entity Properties

		/// <summary>
		/// Solution identifier
		/// </summary>
		internal int ID
		{
			// A null key maps to -1, and IsNew depends on this value being negative.
			get {object o = this.DR["solutionID"]; return o == DBNull.Value ? -1 : (int)o;}
		}

		/// <summary>
		/// Unique identifier (GUID)
		/// </summary>
		public override String UniqueID
		{
			get {object o = this.DR["uniqueID"]; return o == DBNull.Value ? String.Empty : (String)o;}
		}

		/// <summary>
		/// Source: solutions.name
		/// </summary>
		public override String DisplayName
		{
			get {return this.Name;}
		}

		/// <summary>
		/// Solution name 
		/// </summary>
		public String Name
		{
			get {object o = this.DR["name"]; return o == DBNull.Value ? String.Empty : (String)o;}
			set {this.DR["name"] = value;}
		}

		/// <summary>
		/// Free Text 
		/// </summary>
		public String Description
		{
			get {object o = this.DR["description"]; return o == DBNull.Value ? String.Empty : (String)o;}
			set {this.DR["description"] = value;}
		}

		/// <summary>
		/// Date-time that indicates when the Solution was created
		/// </summary>
		public DateTime CreateDate
		{
			get {object o = this.DR["createDate"]; return o == DBNull.Value ? DateTime.MinValue : (DateTime)o;}
		}

		/// <summary>
		/// Date-time that indicates when the Solution was last updated
		/// </summary>
		public DateTime UpdateDate
		{
			get {object o = this.DR["updateDate"]; return o == DBNull.Value ? DateTime.MinValue : (DateTime)o;}
		}

		/// <summary>
		/// UserID of the user that created the Solution
		/// </summary>
		public ICRMUser CreatedBy
		{
			get 
			{
				object o = this.DR["createdByID"];
				if (o == DBNull.Value)
					return null;
				else
				{
					// The user is built and cached only for a non-empty id, so an empty id returns
					// null on every read. The cache is not refreshed if createdByID changes later.
					if (this._createdBy == null && ((String)o).Length > 0)
						this._createdBy = new CRMUser(this.User, (String)o);
					return this._createdBy;
				}
			}
		}

		/// <summary>
		/// UserID of the user that updated the Solution
		/// </summary>
		public ICRMUser UpdatedBy
		{
			get 
			{
				object o = this.DR["updatedByID"];
				if (o == DBNull.Value)
					return null;
				else
				{
					// Same caching rule as CreatedBy, applied to updatedByID.
					if (this._updatedBy == null && ((String)o).Length > 0)
						this._updatedBy = new CRMUser(this.User, (String)o);
					return this._updatedBy;
				}
			}
		}

		[StaticPropertyFieldName("isDeleted")]
		public override Boolean IsDeleted
		{
			// A null flag counts as not deleted.
			get {object o = this.DR["isDeleted"]; return o != DBNull.Value && (Boolean)o;}
		}

		#endregion

		#region Object state

		protected static ISolutionDAO _solutionDAO;
		protected ICRMUser _createdBy;
		protected ICRMUser _updatedBy;

		protected override Stream ObjectSchema
		{
			get {return CRMMetaDataManager.GetObjectSchema(this.GetType());}
		}

		protected override IDataObject DataObject
		{
			get {return SolutionDAO;}
		} 

		protected static ISolutionDAO SolutionDAO
		{
			get
			{
				// The DAO is fetched once and then shared by every instance and by the static
				// finders.
				if (_solutionDAO == null)
					_solutionDAO = DAOManager.GetInstance().SolutionDAO;
				return _solutionDAO;
			}
		}

		#endregion

		#region Interface implementation

		public override bool IsNew
		{
			// For example, a row whose solutionID is null gives ID -1, so IsNew is true.
			get {return ID < 0;}
		}

		#endregion

		#region Collection methods

		internal static cola.SolutionsCollection FillSolutions(ICRMUser user, DataSet ds)
		{
			try
			{
				ArrayList lids = new ArrayList();
				// Only the GUIDs are collected here; every other column and table in the DataSet
				// is ignored.
				foreach(DataRow dr in ds.Tables["SolutionsGUIDs"].Rows)
					lids.Add(dr["uniqueID"]);
				cola.SolutionsCollection solutions = new cola.SolutionsCollection(user, lids);
				return solutions;
			}
			catch(Exception exc)
			{
				throw exc;
			}
		}

		public static cola.SolutionsCollection Find(ICRMUser user)
		{
			try
			{
				// Null where, order-by and parameters ask the DAO for all solutions in normal load
				// mode.
				DataSet ds = SolutionDAO.Find(user, null, null, null, mivilio.CRM.Data.DAO.LoadMode.Normal);
				return FillSolutions(user, ds);
			}
			catch(Exception exc)
			{
				throw exc;
			}
		}

		public static cola.SolutionsCollection Find(ICRMUser user, String findXml)
		{
			// Deleted solutions are left out unless the three-argument overload is called with
			// true.
			return Find(user, findXml, false);
		}

		public static cola.SolutionsCollection Find(ICRMUser user, String findXml, Boolean includeDeleted)
		{
			if (user == null)
				throw new ArgumentNullException("Null 'user'!");
			if (findXml == null)
				throw new ArgumentNullException("Null 'findXml'!");
			try
			{
				// The XML is parsed into a where clause, an order-by and parameters, which go
				// straight to the DAO together with includeDeleted.
				View.Query q = View.Query.LoadFromXml(findXml);
				DataSet ds = SolutionDAO.Find(user, q.Where, q.OrderBy, q.Parameters, mivilio.CRM.Data.DAO.LoadMode.Normal, includeDeleted);
				return FillSolutions(user, ds);
			}
			catch(Exception exc)
			{
				throw exc;
			}
		}

		#endregion

		#region Removing methods

		public override void Reactivate(ICRMUser user)
		{
			// Only the flag on the in-memory row changes; nothing here calls the DAO.
			this.DR["isDeleted"] = false;
		}

		public static void Remove(ICRMUser user, String id)
		{
			try
			{
				// Removes by id through the DAO without loading a Solution object first.
				SolutionDAO.Remove(user, id);
			}
			catch(Exception exc)
			{
				throw exc;
			}
		}

		#endregion
	}
}
