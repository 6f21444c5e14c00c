using System;

namespace mivilio.CRM.Data.DAO.Exceptions
{
	/// <summary>
	/// Names a database object (its type and ID) in a DAO exception.
	/// </summary>
	[Serializable]
	public class DBObject
	{
		private string _type;
		private string _id;

		/// <summary>
		/// type is the business object name the DAOs pass, such as "Task". Neither value is
		/// checked.
		/// </summary>
		public DBObject(string type, string id)
		{
			_type = type;
			_id = id;
		}

		public string Type
		{
			get {return _type;}
		}

		public string ID
		{
			get {return _id;}
		}
	}

	/// <summary>
	/// The DAO operation an InvalidDAOOperationException reports.
	/// </summary>
	public enum DAOOperation
	{
		Create,
		Update,
		Remove
	}
}
