using System;
using System.Data;

namespace mivilio.CRM.Security
{
	/// <summary>
	/// Base of the security objects (users, roles, profiles): keeps the object's data
	/// in a DataSet shaped by <see cref="ObjectSchema"/> and loads and saves it through <see cref="ObjectDAO"/>.
	/// </summary>
	public abstract class SecurityObject
	{
		#region Private variables
		protected DataSet _ds = null;
		private DataRow _dr = null;
		#endregion

		#region Construction
		/// <summary>
		/// Calls the abstract ObjectSchema before the derived constructor body runs, so
		/// ObjectSchema must not rely on fields that constructor sets.
		/// </summary>
		protected SecurityObject()
		{
			_ds = ObjectSchema;
		}
		#endregion

		#region Abstract members
		/// <summary>
		/// A new, empty DataSet with the tables and columns of the object
		/// </summary>
		protected abstract DataSet ObjectSchema { get; }

		protected abstract IObjectDAO ObjectDAO { get; }

		protected abstract string TableName { get; }

		protected abstract string PrimaryKeyName { get; }

		protected abstract string UniqueKeyName { get; }

		protected abstract bool IsNew { get; }

		public abstract long ID { get; }

		public abstract string UniqueID { get; }
		#endregion

		#region Data
		/// <summary>
		/// The object's data
		/// </summary>
		protected DataSet DS
		{
			get { return _ds; }
		}

		/// <summary>
		/// First row of the object's table; a new row is added if the table doesn't have any rows.
		/// </summary>
		protected DataRow DR
		{
			get
			{
				// The row is cached. Load clears it so that the row always belongs to the current
				// DataSet.
				if (_dr == null)
				{
					DataTable table = _ds.Tables[TableName];
					if (table.Rows.Count > 0)
						_dr = table.Rows[0];
					else
					{
						// Reading DR on an empty table adds a row, which gives a new object the
						// single row that Create works on.
						_dr = table.NewRow();
						table.Rows.Add(_dr);
					}
				}
				return _dr;
			}
		}
		#endregion

		#region Load and Save
		/// <summary>
		/// Takes the data read by the DAO, completed with the tables and columns of the schema it lacks
		/// (names compared as the database does, without case)
		/// </summary>
		protected virtual void Load(DataSet ds)
		{
			foreach (DataTable schema in ObjectSchema.Tables)
			{
				DataTable table = ds.Tables[schema.TableName];
				if (table == null)
					ds.Tables.Add(schema.Clone());
				else
					foreach (DataColumn column in schema.Columns)
						if (!table.Columns.Contains(column.ColumnName))
							table.Columns.Add(column.ColumnName, column.DataType);
			}
			_ds = ds;
			_dr = null;
		}

		protected virtual void Load(string id)
		{
			Load(ObjectDAO.GetData(id));
		}

		protected virtual void Load(long id)
		{
			Load(ObjectDAO.GetData(id));
		}

		/// <summary>
		/// Creates the object when new, else updates it
		/// </summary>
		public virtual void Save()
		{
			if (IsNew)
				Load(ObjectDAO.Create(DS));
			else
			{
				ObjectDAO.Update(DS);
				// Marks every row unchanged once the update has been sent, so the next Save starts
				// from the saved state.
				DS.AcceptChanges();
			}
		}
		#endregion
	}
}
