/*
 * Checks logon credentials by comparing the stored password value of a user with the supplied
 * string, reading both through CRMUserDBDAO. GetUser opens its own connection and transaction,
 * loads the active user with its roles, and returns that data set only when the password matches.
 */
using System;
using System.Data;
using System.Data.Common;
using mivilio.CRM.Data.Utilities;

namespace mivilio.CRM.Security.DB
{
    public class CRMUserDBAuthenticatorDAO : ICRMUserAuthenticatorDAO
    {

        public CRMUserDBAuthenticatorDAO()
        {
        }

        #region ICRMUserAuthenticatorDAO Members

        /// <summary>
        /// This overload reads the password outside any transaction.
        /// </summary>
        public bool PasswordsMatch(string userName, string password)
        {
            if (userName == null || userName.Length == 0) 
                throw new ArgumentNullException("userName");

            CRMUserDBDAO dbData = new CRMUserDBDAO();

            string hashedPassword = dbData.GetPassword(userName);
            // A missing stored value gives false. Otherwise the strings must be exactly equal,
            // case included.
            if (hashedPassword == null || !hashedPassword.Equals(password))
                return false;
            else
                return true;
        }

        public bool PasswordsMatch(string userName, string password, IDbTransaction transaction)
        {
            if (userName == null || userName.Length == 0)
                throw new ArgumentNullException("userName");
            if (transaction == null) throw new ArgumentNullException("transaction");

            CRMUserDBDAO dbData = new CRMUserDBDAO();

            string hashedPassword = dbData.GetPassword(userName, transaction);
            // string.Compare with ignoreCase false is a case-sensitive, culture-aware comparison.
            if (string.Compare(hashedPassword, password, false) == 0)
                return true;
            else
                return false;
        }

        public DataSet GetUser(string LogonID, string Password)
        {
            if (LogonID == null || LogonID.Length == 0)
                throw new ArgumentNullException("LogonID");

            using (IDbConnection conn = SecurityDB.OpenConnection())
            {
                // The user lookup and the password read share this transaction.
                IDbTransaction tran = conn.BeginTransaction();
                try
                {
                    CRMUserDBDAO dbData = new CRMUserDBDAO();
                    DataSet ds = dbData.GetUserByLogon(LogonID, true, tran);

                    // Null means no user with this logon has isActive set to true, because the
                    // transactional GetUserByLogon returns null when it finds no rows.
                    if (ds == null || ds.Tables[CRMUserDBDAO.GetTableName()].Rows.Count == 0)
                    {
                        return null;
                    }

                    // The data set is returned as soon as the password matches.
                    if (PasswordsMatch(LogonID, Password, tran))
                    {
                        return ds;
                    }

                    tran.Commit();
                }
                catch (Exception)
                {
                    tran.Rollback();
                    throw;
                }
            }

            // A wrong password ends here with null.
            return null;
        }

        #endregion

        protected Database SecurityDB
        {
            get { return DatabaseProviderFactory.GetDatabase(); }
        }
    }
}
