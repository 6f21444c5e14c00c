/*
 * Reads and writes user accounts in the table named by GetTableName, and hands role links to
 * CRMUserRolesDBDAO. The public constructor stores the principal used by the permission checks.
 * The internal parameterless constructor leaves it null, which suits only methods that do not read
 * m_principal, such as GetUserByLogon and GetPassword. A license read when the object is built
 * caps the number of users that Create allows. Single-user reads add the user's roles to the same
 * data set through FillRolesID. Create and Update write roles only when the data set holds the
 * user-role table, and Update does so only for administrators.
 */
using System;
using System.Data;
using System.Security.Principal;
using mivilio.CRM.Data.Utilities;
using mivilio.CRM.Licensing;
using mivilio.CRM.Licensing.Exceptions;

namespace mivilio.CRM.Security.DB
{
    public class CRMUserDBDAO : CRMSecurityDBDAO, ICRMUserDAO, IObjectDAO
    {

        #region Construction
        /// <summary>
        /// This chains to the parameterless constructor, so the field initializers, including the
        /// license lookup, run before the principal is stored.
        /// </summary>
        public CRMUserDBDAO(ICRMUser principal) : this ()
        {
            if (principal == null) throw new ArgumentNullException("principal");

            m_principal = principal;
        }
        #endregion

        #region Private variables
        protected ICRMUser m_principal = null;
        /// <summary>
        /// The license is fetched once for each instance.
        /// </summary>
        protected CRMWebLicense _license = CRMWebLicenseProvider.GetLicense();
        #endregion
        #region Internal construction

        /// <summary>
        /// This constructor is used by the authenticator, where no principal exists.
        /// </summary>
        internal CRMUserDBDAO() { }

        #endregion

        #region ICRMUserDAO Members

        public DataSet Create(DataSet dsUser)
        {
            if (dsUser == null) 
                throw new ArgumentNullException("dsUser");

            // check if we reached the limit of users for this license
            if (IsUsersLimitReached())
                throw new LimitReachedException(string.Format("The Users limit of {0} was reached!", _license.UsersLimit));
            

            CheckIsAdministrator(m_principal);

            DataTable dtUser = dsUser.Tables[TableName];
            // Exactly one user row is accepted.
            if (dtUser.Rows.Count == 0 || dtUser.Rows.Count > 1) throw new ArgumentException("dsUser");


            #region Assign unique identification

            // The GUID lets the new row be found again to read its generated userID.
            Guid uniqueId = Guid.NewGuid();

            DataRow row  = dtUser.Rows[0];
            row["uniqueID"] = uniqueId.ToString();

            #endregion

            Database db = SecurityDB;
            // userID is left out of the insert, and its value is read back below.
            DBCommandWrapper cmd = CommandBuilder.GetInsertCommand(dsUser.Tables[TableName], 
                                                                   new string[] {"userID"});
            using (IDbConnection conn = db.OpenConnection())
            {
                // The insert and the read-back share one transaction, and a failure rolls back
                // both.
                IDbTransaction tran = conn.BeginTransaction();
                try
                {
                    db.UpdateDataSet(dsUser, TableName, cmd, null, null, tran);

                    DBCommandWrapper cmdGetID = CommandBuilder.GetSelectCommand(TableName, new string[] { "userID" }, "uniqueID", uniqueId.ToString());
                    row["userID"] = (int)db.ExecuteScalar(cmdGetID, tran);

                    tran.Commit();
                }
                catch
                {
                    tran.Rollback();
                    throw;
                }
            }

            // Roles are written after the commit and outside that transaction, so if writing roles
            // fails, the user row stays created.
            if (dsUser.Tables.Contains(CRMUserRolesDBDAO.GetTableName()))
                UserRolesDBDAO.UpdateUserRoles(dsUser);

            return dsUser;
        }

        public void Update(DataSet dsUser)
        {
            if (dsUser == null) throw new ArgumentNullException("dsUser");
            if (!m_principal.IsAuthenticated) throw new UnauthorizedAccessException();

            DataTable dtUser = dsUser.Tables[TableName];
            if (dtUser != null)
                if (dtUser.Rows.Count == 0 || dtUser.Rows.Count > 1) throw new ArgumentException("dsUser");

            // The single row's uniqueID must be a string, and it decides whose record is being
            // edited.
            string uniqueId = (string)dtUser.Rows[0]["uniqueID"];

            // A user who is not an administrator may update only their own row.
            CheckHaveRights(m_principal, uniqueId);

            Database db = SecurityDB;
            // userID, password and uniqueID are passed as columns to leave out, and uniqueID is
            // passed as the key. Passwords change through the SetPassword methods instead.
            DBCommandWrapper cmd = CommandBuilder.GetUpdateCommand(dtUser,
                                                                   new string[] { "userID", "password", "uniqueID" },
                                                                   "uniqueID");
            db.UpdateDataSet(dsUser, TableName, null, cmd, null, UpdateBehavior.Standard);

            // Only administrators change roles. For other users, a roles table in the data set is
            // ignored.
            if (!IsAdministrator(m_principal)) return;

            if (dsUser.Tables.Contains(CRMUserRolesDBDAO.GetTableName()))
                UserRolesDBDAO.UpdateUserRoles(dsUser);
        }

        public DataSet GetUsers()
        {
            // There is no permission check here. The query returns the uniqueID of every user.
            return ExecuteQuery(AllUsersIDsCmd);
        }

        protected void FillRolesID(string userID, DataSet data)
        {
            if (userID == null || userID.Length == 0) throw new ArgumentNullException("userID");
            if (data == null) throw new ArgumentNullException("data");

            // Role rows are added to the caller's data set next to the user row.
            UserRolesDBDAO.GetUserRoles(userID, data);
        }

        public DataSet GetData(string ID)
        {
            if (ID == null || ID.Length == 0) throw new ArgumentNullException("Logon");

            DataSet ds = ExecuteQuery(RowCommand("uniqueID", ID));
            FillRolesID(ID, ds);
            return ds;
        }

        public DataSet GetData(long ID)
        {
            // If no user has this userID, Rows[0] throws instead of returning an empty result.
            DataSet ds = ExecuteQuery(RowCommand("userID", ID));
            string uniqueId = (string)ds.Tables[TableName].Rows[0]["uniqueID"];
            FillRolesID(uniqueId, ds);
            return ds;
        }

        internal virtual DataSet GetUserByLogon(string Logon, bool bMustBeValid)
        {
            if (Logon == null || Logon.Length == 0) throw new ArgumentNullException("Logon");

            DBCommandWrapper cmd = null;

            // With bMustBeValid, the query also requires isActive to be true, so inactive accounts
            // are not found.
            if (bMustBeValid)
                cmd = RowCommand(new string[]{"LogonID", "isActive"}, 
                                 new DbType[] {DbType.String, DbType.Boolean},
                                 new object[] {Logon, true});
            else 
                cmd = RowCommand("LogonID", Logon);

            DataSet data = ExecuteQuery(cmd);

            // An unknown logon makes Rows[0] throw in this overload.
            string uniqueId = (string)data.Tables[TableName].Rows[0]["uniqueID"];
            FillRolesID(uniqueId, data);
            return data;
        }

        internal virtual DataSet GetUserByLogon(string Logon, bool bMustBeValid, IDbTransaction tran)
        {
            if (Logon == null || Logon.Length == 0) throw new ArgumentNullException("Logon");
            if (tran == null) throw new ArgumentNullException("tran");

            DBCommandWrapper cmd = null;

            if (bMustBeValid)
                cmd = RowCommand(new string[] { "LogonID", "isActive" },
                                 new DbType[] { DbType.String, DbType.Boolean },
                                 new object[] { Logon, true });
            else
                cmd = RowCommand("LogonID", Logon);

            // Unlike the overload above, this one returns null when no row matches, and GetUser
            // relies on that.
            DataSet data = ExecuteQuery(cmd, tran);
            if (data == null || data.Tables[TableName].Rows.Count == 0)
                return null;
            else
            {
                string uniqueId = (string)data.Tables[TableName].Rows[0]["uniqueID"];
                FillRolesID(uniqueId, data);
                return data;
            }
        }

        #endregion

        #region Query Strings

        protected override string COLUMNS
        {
            // The password column is not in this list, so the row queries never return it.
            get { return "userID,firstName,lastName,logonID,email,uniqueID,isActive"; }
        }

        protected DBCommandWrapper AllUsersIDsCmd
        {
            get
            {
                return CommandBuilder.GetSelectCommand(TableName, new string[] { "uniqueID" });
            }
        }

        #endregion

        #region Properties

        protected override string TableName
        {
            get { return GetTableName(); }
        }

        public static string GetTableName()
        {
            return "securityUsers";
        }

        #endregion

        internal string GetPassword(string LogonID)
        {
            DBCommandWrapper cmd = CommandBuilder.GetSelectCommand(TableName, new string[] { "password" }, "LogonID", LogonID);
            // Unlike the transactional overload, this one does not map DBNull to null.
            return (string)SecurityDB.ExecuteScalar(cmd);
        }

        internal string GetPassword(string LogonID, IDbTransaction transaction)
        {
            if (LogonID == null || LogonID.Length == 0) throw new ArgumentNullException("LogonID");
            if (transaction == null) throw new ArgumentNullException("transaction");

            DBCommandWrapper cmd = CommandBuilder.GetSelectCommand(TableName, new string[] { "password" }, "LogonID", LogonID);
            object ret = SecurityDB.ExecuteScalar(cmd, transaction);
            // A NULL password column is reported to callers as null.
            if (ret == DBNull.Value) return null;
            return (string)ret;
        }


        internal void SetPasswordByLogonID(string LogonID, string Password)
        {
            if (LogonID == null || LogonID.Length == 0) throw new ArgumentNullException("LogonID");

            // The new password is matched to the user by logonID.
            DBCommandWrapper cmd = CommandBuilder.GetUpdateCommand(TableName, "password", Password, "logonID", LogonID);
            SecurityDB.ExecuteNonQuery(cmd);
        }

        internal void SetPasswordByID(string userID, string Password)
        {
            if (userID == null || userID.Length == 0) throw new ArgumentNullException("userID");

            // Here the user is matched by uniqueID instead.
            DBCommandWrapper cmd = CommandBuilder.GetUpdateCommand(TableName, "password", Password, "uniqueID", userID);
            SecurityDB.ExecuteNonQuery(cmd);
        }

        public void SetPassword(string LogonID, string Password)
        {
            if (!m_principal.IsAuthenticated) 
                throw new UnauthorizedAccessException();

            // check to see that the user is going to 
            // change its own password or that this is an administrator
            if (!IsAdministrator(m_principal) && string.Compare(LogonID, m_principal.LogonID, true) != 0)
                throw new UnauthorizedAccessException();

            SetPasswordByLogonID(LogonID, Password);
        }

        public void Remove(string ID)
        {
            if (ID == null || ID.Length == 0) throw new ArgumentNullException("LogonID");

            CheckIsAdministrator(m_principal);

            // Only the user row is deleted here.
            DBCommandWrapper cmd = CommandBuilder.GetDeleteCommand(TableName, "uniqueID", ID);
            SecurityDB.ExecuteNonQuery(cmd);
        }

        #region Access Methods

        /// <summary>
        /// Each access creates a new instance.
        /// </summary>
        internal CRMUserRolesDBDAO UserRolesDBDAO { get { return new CRMUserRolesDBDAO(); } }
        #endregion

        internal bool IsUsersLimitReached()
        {
            // A negative limit means no cap. With a limit of 5 and 5 existing users, the check
            // returns true, so a sixth Create throws.
            if (_license.UsersLimit < 0)
                return false;
            try
            {
                string query = string.Format("SELECT COUNT(*) AS USERS_COUNT FROM {0}", TableName);
                Database db = SecurityDB;
                DBCommandWrapper cmd = db.GetDBStringCommandWrapper(query);
                DataSet ds = new DataSet();

                db.LoadDataSet(cmd, ds, "UsersCount");
                // COUNT(*) is unboxed to int from the first cell of the loaded table.
                int usersCount = (int)ds.Tables[0].Rows[0][0];

                return usersCount >= _license.UsersLimit;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
