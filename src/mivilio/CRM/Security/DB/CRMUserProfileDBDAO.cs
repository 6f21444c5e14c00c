/*
 * Stores user profiles in a table whose userID column holds the owner's uniqueID string. Create
 * and Update allow the owner or an administrator through CheckHaveRights, while reads need only an
 * authenticated principal. GetData(long) joins the users table to find a profile from a numeric
 * userID. Remove always throws.
 */
using System;
using System.Data;
using mivilio.CRM.Data.Utilities;

namespace mivilio.CRM.Security.DB
{
    public class CRMUserProfileDBDAO : CRMSecurityDBDAO, ICRMUserProfileDAO, IObjectDAO
    {
        private ICRMUser m_principal = null;

        #region Construction

        public CRMUserProfileDBDAO(ICRMUser principal)
        {
            if (principal == null) throw new ArgumentNullException("principal");
            m_principal = principal;
        }

        #endregion

        #region ICRMUserProfileDAO

        public DataSet Create(DataSet dsProfile)
        {
            if (dsProfile == null) throw new ArgumentNullException("dsProfile");
            DataTable dtProfile = dsProfile.Tables[TableName];
            // Exactly one profile row is accepted.
            if (dtProfile.Rows.Count == 0 || dtProfile.Rows.Count > 1) throw new ArgumentException("dsProfile");

            // The profile's userID is a GUID string, which CheckHaveRights compares with the
            // principal's UniqueID.
            string userID = (string) dtProfile.Rows[0]["userID"];            
            CheckHaveRights(m_principal,userID);

            // insert new profile
            Database db = SecurityDB;

            // The exclusion list is empty, so every column of the row is inserted.
            DBCommandWrapper cmd = CommandBuilder.GetInsertCommand(dsProfile.Tables[TableName],
                                                                   new string[]{});
            db.UpdateDataSet(dsProfile, TableName, cmd, null, null, UpdateBehavior.Standard);
            return dsProfile;
        }

        public void Update(DataSet dsProfile)
        {
            if (dsProfile == null) throw new ArgumentNullException("dsProfile");

            DataTable dtProfile = dsProfile.Tables[TableName];
            if (dtProfile.Rows.Count == 0 || dtProfile.Rows.Count > 1) throw new ArgumentException("dsProfile");

            string userID = (string)dtProfile.Rows[0]["userID"];
            CheckHaveRights(m_principal,userID);

            Database db = SecurityDB;

            // userID is passed as the column to leave out and as the key.
            DBCommandWrapper cmd = CommandBuilder.GetUpdateCommand(dtProfile,
                                                                   new string[] { "userID" },
                                                                   "userID");
            db.UpdateDataSet(dsProfile, TableName, null, cmd, null, UpdateBehavior.Standard);
        }

        public DataSet GetData(string userID)
        {

            CheckIsAuthenticated(m_principal);
            // The lookup is by the user's uniqueID string, stored in the profile's userID column.
            return ExecuteQuery(RowCommand("userID", userID));
        }

        public DataSet GetData(long userID)
        {
            CheckIsAuthenticated(m_principal);
            // The join maps the numeric users.userID to the profile row through uniqueID. Because
            // userID is a long, it formats as digits only; for example, 42 gives [userID]=42.
            string sql = string.Format("SELECT {1}.*" +
                                       "FROM {0} INNER JOIN {1} ON " +
                                       "[{0}].[uniqueID] = [{1}].[userID]" +
                                       "WHERE [{0}].[userID]={2}",
                                       CRMUserDBDAO.GetTableName(),
                                       TableName,
                                       userID);

            // The string overload loads the result into a table named TableName.
            return ExecuteQuery(sql);
        }

        public void Remove(string ID)
        {
            // This always throws, whatever ID is given.
            throw new Exception("Cannot remove. Use User.Role instead");
        }

        #endregion

        #region Query Strings

        protected override string TableName { get { return GetTableName(); } }
        internal static string GetTableName() { return "securityUserProfile"; }
        /// <summary>
        /// "*" makes RowCommand select every profile column.
        /// </summary>
        protected override string COLUMNS { get { return "*"; } }

        #endregion
    }
}
