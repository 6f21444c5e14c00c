/*
 * Builds the message for a refused DAO operation from the operation, the affected DBObject, any
 * related objects and an explanation. The message is built on the first read and cached, for
 * example "Cannot <operation> object Task with id 7. Related objects: Note with id 3, Note with id
 * 4.". No constructor sets both related objects and an explanation.
 */
using System;
using System.Text;

namespace mivilio.CRM.Data.DAO.Exceptions
{
	[Serializable]
	public class InvalidDAOOperationException : DAOException
	{
		private DAOOperation _invalidOperation;
		private string _message = null;
		private DBObject _obj = null;
		private DBObject[] _relatedObjs = null;
		private string _explanation = null;

		public InvalidDAOOperationException(DAOOperation operation)
		{
			_invalidOperation = operation; 
		}

		public InvalidDAOOperationException(DAOOperation operation, DBObject obj) : this(operation)
		{
			_obj = obj;
		}

		public InvalidDAOOperationException(DAOOperation operation, DBObject obj, string message) : this (operation, obj)
		{
			_explanation = message;
		}

		public InvalidDAOOperationException(DAOOperation operation, DBObject obj, DBObject[] relatedObjs) : this(operation, obj)
		{
			_relatedObjs = relatedObjs;
		}

		/// <summary>
		/// The operation's text is lower-cased, and the explanation is skipped when it is null or
		/// empty.
		/// </summary>
		public override string Message
		{
			get
			{
				if (_message == null)
				{
					StringBuilder msg = new StringBuilder();
					msg.AppendFormat("Cannot {0} object", _invalidOperation.ToString().ToLower());
					if (_obj != null)
						msg.AppendFormat (" {0} with id {1}", _obj.Type, _obj.ID);

					if (_relatedObjs != null && _relatedObjs.Length > 0)
					{
						msg.Append(". Related objects: ");
						for (int i = 0; i < _relatedObjs.Length; i ++)
						{
							if (i > 0)
								msg.Append(", ");

							msg.AppendFormat ("{0} with id {1}", _relatedObjs[i].Type, _relatedObjs[i].ID);
						}
					}

					if (_explanation != null && _explanation != string.Empty)
						msg.AppendFormat (". {0}", _explanation);
					
					msg.Append(".");
					_message = msg.ToString();
				}
				return _message;
			}
		}
	}
}
