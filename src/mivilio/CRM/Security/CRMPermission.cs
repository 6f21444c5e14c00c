using System;
using System.Collections;

namespace mivilio.CRM.Security
{
	/// <summary>
	/// A permission of a role: an object name (Account, Contact, isAdmin, ...) and a value (Access, ViewAll, true, ...)
	/// </summary>
	public class CRMPermission : ICRMPermission
	{
		private string _name;
		private string _value;

		public CRMPermission(string name, string value)
		{
			_name = name;
			_value = value;
		}

		public string Name
		{
			get { return _name; }
		}

		public string Value
		{
			get { return _value; }
		}

		/// <summary>
		/// Two permissions are equal when their names and values are
		/// </summary>
		public override bool Equals(object obj)
		{
			ICRMPermission p = obj as ICRMPermission;
			// Matches any ICRMPermission with the same name and value, case-sensitive. Collections
			// rely on this to find a freshly built permission.
			return p != null && string.Equals(_name, p.Name) && string.Equals(_value, p.Value);
		}

		public override int GetHashCode()
		{
			// Consistent with Equals, since equal names and values give equal text; null parts
			// count as empty.
			return (_name + "#" + _value).GetHashCode();
		}
	}

	/// <summary>
	/// The permissions of a role
	/// </summary>
	public class CRMPermissionCollection : CollectionBase
	{
		public void Add(ICRMPermission permission)
		{
			List.Add(permission);
		}

		public bool Contains(ICRMPermission permission)
		{
			// Uses Equals, so a new CRMPermission("isAdmin", "true") finds the loaded one.
			return List.Contains(permission);
		}

		public void Remove(ICRMPermission permission)
		{
			// Removes only the first equal entry, and Add allows duplicates, so others may remain.
			// InnerList bypasses the OnRemove hooks.
			InnerList.Remove(permission);
		}
	}
}
