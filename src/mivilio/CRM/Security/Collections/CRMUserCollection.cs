/*
 * Holds the CRMUser objects built for the requesting user from a list of unique IDs, and loads
 * each one in the constructor. GetEnumerator returns the inner list's enumerator. The IEnumerator
 * members move a separate cursor, which starts at -1.
 */
using System;
using System.Collections;

namespace mivilio.CRM.Security.Collections
{
	/// <summary>
	/// Users, loaded for the user that is doing the requesting
	/// </summary>
	public class CRMUserCollection : ICRMUserCollection
	{
		#region Private variables
		private ArrayList m_Users = new ArrayList();
		private int m_Position = -1;
		#endregion

		#region Constructors
		/// <summary>
		/// Loads the users with the given unique IDs
		/// </summary>
		public CRMUserCollection(ICRMUser authUser, ArrayList guids)
		{
			// Each ID is turned into a string with ToString, giving one CRMUser per entry; a
			// repeated ID gives a repeated user.
			foreach (object guid in guids)
				m_Users.Add(new CRMUser(authUser, guid.ToString()));
		}
		#endregion

		#region Methods
		public ICRMUser this[int index]
		{
			get { return (ICRMUser)m_Users[index]; }
		}
		#endregion

		#region ICollection Members
		public int Count
		{
			get { return m_Users.Count; }
		}

		public bool IsSynchronized
		{
			get { return false; }
		}

		public object SyncRoot
		{
			get { return this; }
		}

		public void CopyTo(Array array, int index)
		{
			m_Users.CopyTo(array, index);
		}

		public IEnumerator GetEnumerator()
		{
			return m_Users.GetEnumerator();
		}
		#endregion

		#region IEnumerator Members
		public object Current
		{
			// This is valid only after MoveNext has returned true; before that the cursor is -1.
			get { return m_Users[m_Position]; }
		}

		public bool MoveNext()
		{
			m_Position++;
			return m_Position < m_Users.Count;
		}

		public void Reset()
		{
			m_Position = -1;
		}
		#endregion
	}
}
