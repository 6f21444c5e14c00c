/*
 * Remove-operation forms of InvalidDAOOperationException that can name the object and, through
 * params, any related objects listed in the message.
 */
using System;

namespace mivilio.CRM.Data.DAO.Exceptions
{
	[Serializable]
	public class RemoveException : InvalidDAOOperationException
	{
		public RemoveException(): base(DAOOperation.Remove)
		{
		}

		public RemoveException(DBObject obj): base (DAOOperation.Remove, obj)
		{
		}
		
		public RemoveException(DBObject obj, params DBObject[] relatedObjs) : base(DAOOperation.Remove, obj, relatedObjs)
		{
		}

	}
}
