using System;
using System.Collections;

namespace mivilio.CRM.Security.Collections
{
	/// <summary>
	/// Roles of a user, or all the roles, loaded for the user that is doing the requesting
	/// </summary>
	public class CRMRoleCollection : ICRMRoleCollection
	{
		#region Private variables
		/// <summary>
		/// Roles are held untyped; the indexer and FindRoleByName cast each entry to ICRMRole, so
		/// only ICRMRole instances may be added.
		/// </summary>
		private ArrayList m_Roles = new ArrayList();
		/// <summary>
		/// Cursor for the collection's own IEnumerator members; starts at -1 so the first MoveNext
		/// lands on index 0. It is separate from the enumerator that GetEnumerator returns.
		/// </summary>
		private int m_Position = -1;
		#endregion

		#region Constructors
		public CRMRoleCollection(ICRMUser authUser)
		{
		}

		/// <summary>
		/// Loads the roles with the given unique IDs
		/// </summary>
		public CRMRoleCollection(ICRMUser authUser, ArrayList guids)
		{
			foreach (object guid in guids)
				m_Roles.Add(new CRMRole(authUser, guid.ToString()));
		}
		#endregion

		#region Methods
		public void Add(ICRMRole role)
		{
			m_Roles.Add(role);
		}

		/// <summary>
		/// Removes the role with the given unique ID
		/// </summary>
		public void Remove(string guid)
		{
			// Walks backwards so RemoveAt does not shift entries not yet visited. Removes every
			// role whose UniqueID matches, using case-sensitive comparison.
			for (int i = m_Roles.Count - 1; i >= 0; i--)
				if (((ICRMRole)m_Roles[i]).UniqueID.Equals(guid))
					m_Roles.RemoveAt(i);
		}

		public ICRMRole this[int index]
		{
			get { return (ICRMRole)m_Roles[index]; }
		}

		public ICRMRole FindRoleByName(string role)
		{
			// Case-sensitive name match; returns the first match, or null when none matches.
			foreach (ICRMRole r in m_Roles)
				if (r.Name.Equals(role))
					return r;
			return null;
		}
		#endregion

		#region ICollection Members
		public int Count
		{
			get { return m_Roles.Count; }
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
			m_Roles.CopyTo(array, index);
		}

		/// <summary>
		/// Enumerates a copy, so that roles may be removed while enumerating
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			// The clone is shallow: only the list is copied, and the role objects are shared.
			return ((ArrayList)m_Roles.Clone()).GetEnumerator();
		}
		#endregion

		#region IEnumerator Members
		public object Current
		{
			get { return m_Roles[m_Position]; }
		}

		public bool MoveNext()
		{
			m_Position++;
			return m_Position < m_Roles.Count;
		}

		public void Reset()
		{
			m_Position = -1;
		}
		#endregion
	}
}
