/*
 * Holds one id/name metadata record, with an isDefault flag and update audit columns, in a private
 * one-row DataSet that its properties read and write by column name. A new value builds its schema
 * lazily through the virtual CreateSchema on first DS access, so subclass columns are included. A
 * loaded value copies the source schema and one row instead. Managers hand DS to the data layer to
 * store the record.
 */
using System;
using System.Data;
using mivilio.CRM.Security;

namespace mivilio.CRM.Data.MetaData
{
	public class EnumValue
	{
		protected internal EnumValue(ICRMUser user, string idCol, string nameCol)
		{
			if (idCol == null || idCol == String.Empty)
				throw new System.ArgumentNullException("idCol");
			if (nameCol == null || nameCol == String.Empty)
				throw new System.ArgumentNullException("nameCol");
			_idCol = idCol;
			_nameCol = nameCol;
			_user = user;
			_isNew = true;
		}
		/// <summary>
		/// Rebuilds the source schema through an XML round trip and imports only the chosen row, so
		/// edits through this value leave the caller's DataSet unchanged. For example, rowIndex 2
		/// of a three-row set yields a one-row copy at index 0. CreateSchema does not run here, so
		/// every column a property reads must exist in the source data.
		/// </summary>
		protected internal EnumValue(ICRMUser user, DataSet ds, int rowIndex, string idCol, string nameCol)
		{
			if (ds == null)
				throw new System.ArgumentNullException("ds");
			if (rowIndex < 0 || rowIndex >= ds.Tables[0].Rows.Count)
				throw new System.IndexOutOfRangeException("rowIndex");
			if (idCol == null || idCol == String.Empty)
				throw new System.ArgumentNullException("idCol");
			if (nameCol == null || nameCol == String.Empty)
				throw new System.ArgumentNullException("nameCol");
			_idCol = idCol;
			_nameCol = nameCol;
			_user = user;
			_isNew = false;

			_ds = new DataSet();

			_ds.ReadXmlSchema(new System.Xml.XmlTextReader(new System.IO.StringReader(ds.GetXmlSchema())));

			_ds.Tables[0].ImportRow(ds.Tables[0].Rows[rowIndex]);

			_dr = _ds.Tables[0].Rows[0];
		}

		public string UniqueID
		{
			// For a new, unsaved value this cell is DBNull, which ToString turns into an empty
			// string.
			get {return DR[_idCol].ToString();}
		}
		public string Name
		{
			get {return DR[_nameCol].ToString();}
			set {DR[_nameCol] = value;}
		}

		public bool IsDefault
		{
			get
			{
				object obj = DR["isDefault"];
				return obj != System.DBNull.Value ? (bool)obj : false;
			}
			set {DR["isDefault"] = value;}
		}

		public bool IsNew
		{
			get {return _isNew;}
		}
		public DateTime UpdateDate
		{
			get
			{
				object obj = DR["updateDate"];
				return obj != DBNull.Value ? (DateTime)obj : DateTime.MinValue;
			}
		}
		public ICRMUser UpdatedBy
		{
			get
			{
				object obj = DR["updatedByID"];
				if (obj == DBNull.Value)
					return null;
				// An empty id returns the user cached earlier, or null if none was cached. Once
				// built, the user is kept and is not rebuilt if updatedByID changes later.
				if (_updatedBy == null && !obj.Equals(String.Empty))
					_updatedBy = new mivilio.CRM.Security.CRMUser(_user, (string) obj);
				return _updatedBy;
			}
		}


		protected virtual void CreateSchema(ref DataSet ds)
		{
			ds = new DataSet();
			DataTable table = ds.Tables.Add();

			table.Columns.Add(_idCol, typeof(string));
			table.Columns.Add(_nameCol, typeof(string));
			table.Columns.Add("isDefault", typeof(bool)).DefaultValue = 0;

			table.Columns.Add("updatedByID", typeof(string));
			table.Columns.Add("updateDate", typeof(DateTime));
		}

		protected internal DataRow DR
		{
			get
			{
				// Gives a new value exactly one row: the first existing row, or a freshly added
				// one.
				if (_dr == null)
					if (DS.Tables[0].Rows.Count > 0)
						_dr = DS.Tables[0].Rows[0];
					else
					{
						_dr = DS.Tables[0].NewRow();
						DS.Tables[0].Rows.Add(_dr);
					}

				return _dr;
			}
		}
		protected internal DataSet DS
		{
			get
			{
				if(_ds == null)
					CreateSchema(ref _ds);
				return _ds;
			}
		}

		public override string ToString()
		{
			return Name;
		}

		private readonly ICRMUser _user;

		private DataSet _ds = null;
		private DataRow _dr = null;
		private string _idCol;
		private string _nameCol;

		private ICRMUser _updatedBy = null;

		protected readonly bool _isNew;
	}
}
