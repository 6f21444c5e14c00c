/*
 * Describes a role with a read-only identity and flags, and a permission set that callers can
 * query, add to, remove from or empty.
 */
namespace mivilio.CRM.Security
{
    public interface ICRMRole
    {
        string Name { get; }

        bool BuiltIn { get; }

        string UniqueID { get; }

        bool IsAdministrative { get; }

        bool IsTeamLeader { get; }

        #region Permissions
        bool HasPermission(ICRMPermission permission);
        void AddPermission(ICRMPermission permission);
        void RemovePermission(ICRMPermission permission);
        void ClearPermissions();
        #endregion
    }
}
