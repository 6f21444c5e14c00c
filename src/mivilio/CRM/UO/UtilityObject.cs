using System;
using System.Data;
using System.IO;
using mivilio.CRM.Data.DAO;
using mivilio.CRM.Security;

namespace mivilio.CRM.UO
{
	/// <summary>
	/// Base class for objects backed by a single data row.
	/// </summary>
	public abstract class UtilityObject
	{
		private DataSet _ds;
		private DataRow _dr;
		private ICRMUser _user;

		/// <summary>
		/// Abstract UtilityObject DataObject
		/// </summary>
		protected abstract IDataObject DataObject{get;}

		/// <summary>
		/// Abstract IsNew
		/// </summary>
		protected abstract bool IsNew{get;}

		/// <summary>
		/// Abstract UtilityObject ObjectSchema
		/// </summary>
		protected abstract Stream ObjectSchema{get;}
		
		/// <summary>
		/// Abstract UtilityObject ID
		/// </summary>
		public abstract string UniqueID{get;}

		/// <summary>
		/// Abstract UtilityObject DisplayName
		/// </summary>
		public abstract string DisplayName{get;}

		//  Protected Constructors
		protected UtilityObject(ICRMUser user)
		{
			if(user == null)
				throw new ArgumentNullException("You should provide a valid user!");
			_user = user;
		}

		///<summary>
		/// Current user
		///</summary>
		protected ICRMUser CurrentUser
		{
			get
			{
				return _user;
			}
		}

		/// <summary>
		/// One dataset for one UO
		/// </summary>
		protected DataSet DS
		{
			get
			{
				// The schema is read on first access only.
				if(_ds == null)
				{
					_ds = new DataSet();
					_ds.ReadXmlSchema(ObjectSchema);
				}
				return _ds;
			}
			set
			{
				// Applies the object's schema to the incoming DataSet before it replaces DS, and a
				// null value throws here. The cached row is dropped so that DR reads from the new
				// data.
				value.ReadXmlSchema(ObjectSchema);
				_ds = value;
				_dr = null;
			}
		}

		/// <summary>
		/// One row from First table in DS
		/// </summary>
		protected DataRow DR
		{
			// Uses Tables[0], so the schema's first table must be the object's table.
			get
			{
				//  Take it from DS if it is not taken
				if(_dr == null)
					//  STEP 1: Reload from DataBase if not new object
					if(DS.Tables[0].Rows.Count > 0)
						_dr = DS.Tables[0].Rows[0];
					else //  STEP 2: else create new one (it is a new object)
					{
						// Reading DR on an empty table adds a row for a new object.
						_dr = DS.Tables[0].NewRow();
						DS.Tables[0].Rows.Add(_dr);
					}
				return _dr;
			}
		}

		/// <summary>
		/// Reload from Database
		/// </summary>
		/// <param name="id"></param>
		public virtual void Load(string id)
		{
			Load(DataObject.GetData(CurrentUser, id));
		}

		/// <summary>
		/// Give it a new dataset, DS.
		/// </summary>
		/// <param name="ds"></param>
		private void Load(DataSet ds)
		{
			DS = ds;
		}

		/// <summary>
		/// Save current UO to Database
		/// </summary>
		public virtual void Save()
		{
			// Create's result goes through the DS setter, which reapplies the schema and clears
			// the cached row. On update, the returned time becomes the row's updateDate.
			if(IsNew)
				//  CREATE
				Load(DataObject.Create(CurrentUser, DS));
			else 
				//  UPDATE
				DR["updateDate"] = DataObject.Update(CurrentUser, DS);
		}
	}
}
