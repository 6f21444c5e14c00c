using System;
using System.Reflection;

using mivilio.CRM.Data;
using mivilio.CRM.Security;

namespace mivilio.CRM.Web.utils
{
	/// <summary>
	/// What a user may do with a type of business object, from the permissions of the user's roles
	/// (Access, ViewAll/ViewOwn, Add, EditAll/EditOwn, DeleteAll/DeleteOwn, Export, Import; administrative roles may do everything).
	/// The Check methods throw a NotEnoughRightsException where the Can methods return false.
	/// </summary>
	public class UserActions
	{
		/// <summary>The object names of the role permissions.</summary>
		private static readonly string[] _boTypes = new string[] {"Account", "Contact", "Lead", "Campaign", "Opportunity", "Order", "Case", "Product", "Document"};

		/// <summary>
		/// Static members only.
		/// </summary>
		private UserActions()
		{
		}

		#region Helpers
		/// <summary>
		/// Permission names join type and action, e.g. "Contact" with "EditOwn".
		/// </summary>
		private static bool Has(ICRMUser user, string boType, string action)
		{
			return user.HasPermission(new CRMPermission(boType, action));
		}

		/// <summary>All, or Own when the user owns the object.</summary>
		private static bool HasAllOrOwn(ICRMUser user, string boType, string action, bool isOwner)
		{
			// An All permission suffices. An Own permission counts only when isOwner is true.
			if (Has(user, boType, action + "All")) return true;
			return isOwner && Has(user, boType, action + "Own");
		}

		/// <summary>The user is the object's owner (objects without an owner have none).</summary>
		private static bool IsOwner(ICRMUser user, BusinessObject bo)
		{
			// Types without a public instance Owner property never have an owner, so only the All
			// permissions apply to them.
			PropertyInfo owner = bo.GetType().GetProperty("Owner", BindingFlags.Instance | BindingFlags.Public);
			if (owner == null) return false;
			return user.Equals(owner.GetValue(bo, null));
		}

		private static void Check(bool allowed)
		{
			if (!allowed) throw new NotEnoughRightsException();
		}
		#endregion

		#region Can
		public static bool CanAccess(ICRMUser user, string boType)
		{
			return Has(user, boType, "Access");
		}

		public static bool CanAdd(ICRMUser user, string boType)
		{
			return Has(user, boType, "Add");
		}

		public static bool CanExport(ICRMUser user, string boType)
		{
			return Has(user, boType, "Export");
		}

		public static bool CanImport(ICRMUser user, string boType)
		{
			return Has(user, boType, "Import");
		}

		/// <summary>The user may import some type of object.</summary>
		public static bool CanImport(ICRMUser user)
		{
			// Only the types in _boTypes are tried. With none importable, the result is false.
			foreach (string boType in _boTypes)
				if (CanImport(user, boType)) return true;
			return false;
		}

		public static bool CanView(ICRMUser user, string boType, bool isOwner)
		{
			return HasAllOrOwn(user, boType, "View", isOwner);
		}

		public static bool CanView(ICRMUser user, BusinessObject bo)
		{
			// The runtime type's short name must match the permission object name, e.g. "Account".
			return CanView(user, bo.GetType().Name, IsOwner(user, bo));
		}

		public static bool CanEdit(ICRMUser user, string boType, bool isOwner)
		{
			return HasAllOrOwn(user, boType, "Edit", isOwner);
		}

		public static bool CanEdit(ICRMUser user, BusinessObject bo)
		{
			return CanEdit(user, bo.GetType().Name, IsOwner(user, bo));
		}

		public static bool CanDelete(ICRMUser user, string boType, bool isOwner)
		{
			return HasAllOrOwn(user, boType, "Delete", isOwner);
		}

		public static bool CanDelete(ICRMUser user, BusinessObject bo)
		{
			return CanDelete(user, bo.GetType().Name, IsOwner(user, bo));
		}
		#endregion

		#region Check
		public static void CheckCanAccess(ICRMUser user, string boType)
		{
			Check(CanAccess(user, boType));
		}

		public static void CheckCanAdd(ICRMUser user, string boType)
		{
			Check(CanAdd(user, boType));
		}

		public static void CheckCanImport(ICRMUser user, string boType)
		{
			Check(CanImport(user, boType));
		}

		public static void CheckCanImport(ICRMUser user, Type boType)
		{
			// Uses Type.Name, not the namespace-qualified name.
			CheckCanImport(user, boType.Name);
		}

		public static void CheckCanView(ICRMUser user, string boType, bool isOwner)
		{
			Check(CanView(user, boType, isOwner));
		}

		public static void CheckCanView(ICRMUser user, BusinessObject bo)
		{
			Check(CanView(user, bo));
		}

		public static void CheckCanEdit(ICRMUser user, string boType, bool isOwner)
		{
			Check(CanEdit(user, boType, isOwner));
		}

		public static void CheckCanEdit(ICRMUser user, BusinessObject bo)
		{
			Check(CanEdit(user, bo));
		}
		#endregion
	}
}
