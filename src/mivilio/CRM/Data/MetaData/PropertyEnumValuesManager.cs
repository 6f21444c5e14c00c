using System;
using mivilio.CRM.Security;
using mivilio.CRM.Data.DAO;

namespace mivilio.CRM.Data.MetaData
{
	/// <summary>
	/// Base of the managers of the value lists that the enumeration properties take their values from
	/// </summary>
	public abstract class PropertyEnumValuesManager
	{
		private readonly ICRMUser _user;

		/// <summary>
		/// The user is kept for subclasses to scope their value lists.
		/// </summary>
		protected PropertyEnumValuesManager(ICRMUser user)
		{
			_user = user;
		}

		protected ICRMUser User
		{
			get {return _user;}
		}

		protected static IMetaDataDAO MetaDataDAO
		{
			get {return DAOManager.GetInstance().MetaDataDAO;}
		}

		public abstract EnumValue[] GetValues();
		public abstract EnumValue GetValue(string id);
		public abstract void RemoveValue(string id);
		public abstract EnumValue NewValue();
		protected abstract void AddValue(EnumValue val);
		protected abstract void UpdateValue(EnumValue val);

		/// <summary>
		/// Adds a new value or updates an existing one
		/// </summary>
		public virtual void SaveValue(EnumValue val)
		{
			// IsNew alone decides between insert and update, so a value must report it correctly
			// before it is saved.
			if (val.IsNew)
				AddValue(val);
			else
				UpdateValue(val);
		}

		/// <summary>
		/// Returns the manager named by its class name without "ValuesManager" (e.g. "LeadSource")
		/// </summary>
		public static PropertyEnumValuesManager GetManager(ICRMUser user, string name)
		{
			// Looks only in this assembly and namespace, e.g. "LeadSource" becomes
			// mivilio.CRM.Data.MetaData.LeadSourceValuesManager. An unknown name throws, because
			// throwOnError is true.
			Type type = typeof(PropertyEnumValuesManager).Assembly.GetType(typeof(PropertyEnumValuesManager).Namespace + "." + name + "ValuesManager", true);
			// The manager must have a public constructor that takes the user as its only argument,
			// or CreateInstance throws.
			return (PropertyEnumValuesManager)Activator.CreateInstance(type, new object[] {user});
		}
	}
}
