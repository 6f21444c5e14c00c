/*
 * Reads and writes security roles in the table named by GetTableName, using the query helpers and
 * permission checks of CRMSecurityDBDAO. Every public operation first checks the principal given
 * at construction. Reading a single role needs an authenticated principal, while listing,
 * creating, updating and removing roles need an administrator. Create gives the row a fresh GUID
 * as uniqueID, inserts it and reads back the database-assigned roleID, all inside one transaction.
 * Remove refuses to delete a role while the user-role link table still has a row that names it.
 */
using System;
using System.Data;
using mivilio.CRM.Data.Utilities;

namespace mivilio.CRM.Security.DB
{
    internal class CRMRoleDBDAO : CRMSecurityDBDAO, ICRMRoleDAO, IObjectDAO
    {
        protected ICRMUser m_principal = null;
        
        #region Construction

        /// <summary>
        /// The principal is required, and every permission check in this class runs against it.
        /// </summary>
        public CRMRoleDBDAO(ICRMUser principal)
        {
            if (principal == null) throw new ArgumentNullException("principal");

            m_principal = principal;
        }

        #endregion

        #region Query properties

        protected override string TableName
        {
            get { return GetTableName();  }
        }

        public static string GetTableName()
        {
            return "securityRoles";
        }

        protected override string COLUMNS
        {
            // RowCommand splits this on commas, so row queries here select every column.
            get { return "*"; }
        }

        #endregion

        #region ICRMRoleDAO Members

        public DataSet GetData(long ID)
        {
            CheckIsAuthenticated(m_principal);

            return ExecuteQuery(RowCommand("roleID", ID));
        }

        public DataSet GetData(string ID)
        {
            // An empty ID is rejected the same way as null.
            if (ID == null ||ID.Length==0) throw new ArgumentNullException("ID");

            CheckIsAuthenticated(m_principal);
            
            return ExecuteQuery(RowCommand("uniqueID", ID));
        }

        protected DBCommandWrapper AllRolesIDSCmd
        {
            get 
            {
                // Only the uniqueID column is selected, for every role row.
                return CommandBuilder.GetSelectCommand(TableName, new string[] { "uniqueID" });
            }
        }

        public DataSet GetRoles()
        {
            CheckIsAdministrator(m_principal);

            return ExecuteQuery(AllRolesIDSCmd);
        }

        public DataSet Create(DataSet dsRole)
        {
            CheckIsAdministrator(m_principal);

            if (dsRole==null) throw new ArgumentNullException("dsRole");

            DataTable dtRole = dsRole.Tables[TableName];
            // Exactly one row is accepted; an empty table or a table with several rows throws.
            if (dtRole.Rows.Count == 0 || dtRole.Rows.Count > 1) throw new ArgumentException("dsUser");

            #region Assign unique identification

            // The GUID is made on the client so that the inserted row can be found again to read
            // its generated roleID.
            Guid uniqueId = Guid.NewGuid();

            DataRow row  = dtRole.Rows[0];
            row["uniqueID"] = uniqueId.ToString();

            #endregion

            Database db = SecurityDB;
            // roleID is left out of the insert, and its value is read back after the insert.
            DBCommandWrapper cmd = CommandBuilder.GetInsertCommand(dsRole.Tables[TableName],
                                                                   new string[] { "roleID" });
            using (IDbConnection conn = db.OpenConnection())
            {
                // The insert and the read-back share one transaction, so the select can see the
                // uncommitted row. Any failure rolls back both steps.
                IDbTransaction tran = conn.BeginTransaction();
                try
                {
                    db.UpdateDataSet(dsRole, TableName, cmd, null, null, tran);

                    DBCommandWrapper cmdGetID = CommandBuilder.GetSelectCommand(TableName, new string[] { "roleID" }, "uniqueID", uniqueId.ToString());
                    // The unboxing cast needs the scalar to be a boxed int, so any other type
                    // throws here.
                    row["roleID"] = (int)db.ExecuteScalar(cmdGetID, tran);

                    tran.Commit();
                }
                catch
                {
                    tran.Rollback();
                    // The bare throw rethrows the original exception after the rollback.
                    throw;
                }
            }

            return dsRole;
        }

        public void Update(DataSet dsRole)
        {
            CheckIsAdministrator(m_principal);

            if (dsRole == null) throw new ArgumentNullException("dsRole");

            DataTable dtRole = dsRole.Tables[TableName];
            // When the roles table is absent, the row-count check is skipped.
            if (dtRole != null)
                if (dtRole.Rows.Count == 0 || dtRole.Rows.Count > 1) throw new ArgumentException("dsRole");

            Database db = SecurityDB;
            DBCommandWrapper cmd = CommandBuilder.GetUpdateCommand(dtRole,
                                                                   new string[] { "roleID", "BuiltIn", "uniqueID" },
                                                                   "roleID");
            db.UpdateDataSet(dsRole, TableName, null, cmd, null, UpdateBehavior.Standard);
        }

        public void Remove(string id)
        {
            CheckIsAdministrator(m_principal);

            Database db = SecurityDB;

            // Looks up user-role rows whose roleGUID equals id, so id must be the role's GUID
            // string. Any non-null scalar means at least one user still holds the role.
            DBCommandWrapper cmd = CommandBuilder.GetSelectCommand(CRMUserRolesDBDAO.GetTableName(), "roleGUID", id);
            object result = db.ExecuteScalar(cmd);
            if (result != DBNull.Value && result != null)
                throw new ApplicationException("Cannot delete a non empty role");

            // The delete is keyed by uniqueID, not by the numeric roleID.
            cmd = CommandBuilder.GetDeleteCommand(TableName, "uniqueID", id);
            db.ExecuteNonQuery(cmd);
        }

        #endregion
    }
}
