/*
 * Signals a create that found the object already in the database. BOType and BOID return an empty
 * string instead of null when the object or its field is missing.
 */
namespace mivilio.CRM.Data.DAO.Exceptions
{
	public class DuplicateObjectException : InvalidDAOOperationException
	{
		public DuplicateObjectException() : this(null)
		{
		}

		private DBObject _obj = null;
		public DuplicateObjectException(DBObject obj) : base (DAOOperation.Create, obj, "The object already exists in the database")
		{
			if (obj != null)
				_obj = obj;
		}

		public string BOType
		{
			get
			{
				if (_obj != null && _obj.Type != null)
					return _obj.Type;
				else
					return string.Empty;
			}
		}

		public string BOID
		{
			get
			{
				if (_obj != null && _obj.ID != null)
					return _obj.ID;
				else
					return string.Empty;
			}
		}

	}
}
