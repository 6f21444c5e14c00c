/*
 * Reports an update refused because the stored row changed after it was read, and carries the
 * stored updateDate as CurrentVersion.
 */
using System;

namespace mivilio.CRM.Data.DAO.Exceptions
{
	[Serializable]
	public class ObjectOutOfDateException : InvalidDAOOperationException
	{
		private DateTime _currentVersion;
		
		public ObjectOutOfDateException(DBObject obj, DateTime currentVersion): base(DAOOperation.Update, obj, "The object has already been updated by someone else")
		{
			_currentVersion = currentVersion; 
		}

		public DateTime CurrentVersion
		{
			get {return _currentVersion;}
		}
	}
}
