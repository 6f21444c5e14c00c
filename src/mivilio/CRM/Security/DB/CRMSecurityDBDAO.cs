/*
 * Abstract base for the security data-access classes. Subclasses supply TableName and COLUMNS. The
 * ExecuteQuery overloads all end in Database.LoadDataSet and fill a DataTable named TableName
 * unless a tableName is passed. The RowCommand overloads build selects keyed on one or several
 * columns. The static checks read the principal's IsAuthenticated, IsAdministrator and UniqueID,
 * and the Check methods throw UnauthorizedAccessException when a check fails.
 */
using mivilio.CRM.Data.Utilities;
using System;
using System.Data;

namespace mivilio.CRM.Security.DB
{
    public abstract class CRMSecurityDBDAO
    {
        /// <summary>
        /// This is the DataTable name that every ExecuteQuery overload without a tableName fills,
        /// and the table that RowCommand selects from.
        /// </summary>
        protected abstract string TableName { get;  }
        /// <summary>
        /// A comma-separated column list that RowCommand splits on ','. The value "*" becomes a
        /// single-element array.
        /// </summary>
        protected abstract string COLUMNS { get;  }

        #region Query methods

        /// <summary>
        /// Each call returns a new DataSet. A null or empty query throws ArgumentNullException.
        /// </summary>
        protected virtual DataSet ExecuteQuery(string Query)
        {
            if (Query == null || Query.Length == 0) throw new ArgumentNullException ("Query");
            DataSet ds = new DataSet();
            ExecuteQuery (Query, ds);
            return ds;
        }

        protected virtual DataSet ExecuteQuery(DBCommandWrapper cmd)
        {
            DataSet ds = new DataSet();
            ExecuteQuery (cmd, ds);
            return ds;
        }

        protected virtual void ExecuteQuery(DBCommandWrapper cmd, DataSet data)
        {
            ExecuteQuery(cmd, data, TableName);
        }

        /// <summary>
        /// The SQL text runs as given, so the caller builds the whole statement.
        /// </summary>
        protected virtual void ExecuteQuery(string Query, DataSet data)
        {
            if (Query == null || Query.Length == 0) throw new ArgumentNullException("Query");
            if (data == null) throw new ArgumentNullException("data");

            Database db = this.SecurityDB;
            DBCommandWrapper cmd = db.GetDBStringCommandWrapper(Query);
            db.LoadDataSet(cmd, data, TableName);
        }

        /// <summary>
        /// Same as the overload above, but it runs inside the caller's transaction, which must not
        /// be null.
        /// </summary>
        protected virtual void ExecuteQuery(string Query, DataSet data, IDbTransaction tran)
        {
            if (Query == null || Query.Length == 0) throw new ArgumentNullException("Query");
            if (data == null) throw new ArgumentNullException("data");
            if (tran == null) throw new ArgumentNullException("tran");

            Database db = this.SecurityDB;
            DBCommandWrapper cmd = db.GetDBStringCommandWrapper(Query);
            db.LoadDataSet(cmd, data, TableName, tran);
        }

        protected virtual void ExecuteQuery(DBCommandWrapper cmd, DataSet data, IDbTransaction tran)
        {
            this.SecurityDB.LoadDataSet(cmd, data, this.TableName, tran);
        }

        protected virtual DataSet ExecuteQuery(DBCommandWrapper cmd, IDbTransaction tran)
        {
            DataSet ds = new DataSet();
            ExecuteQuery (cmd, ds, tran);
            return ds;
        }

        protected virtual DataSet ExecuteQuery(string Query, IDbTransaction tran)
        {
            DataSet ds = new DataSet();
            ExecuteQuery (Query, ds, tran);
            return ds;
        }

        /// <summary>
        /// The result goes into the named table instead of TableName.
        /// </summary>
        protected virtual DataSet ExecuteQuery(DBCommandWrapper cmd, string tableName)
        {
            DataSet ds = new DataSet();
            ExecuteQuery (cmd, ds, tableName);
            return ds;
        }

        protected virtual void ExecuteQuery(string Query, DataSet data, string tableName)
        {
            if (Query == null || Query.Length == 0) throw new ArgumentNullException("Query");
            if (tableName == null || tableName.Length == 0) throw new ArgumentNullException("tableName");

            Database db = SecurityDB;
            DBCommandWrapper cmd = db.GetDBStringCommandWrapper(Query);
            db.LoadDataSet(cmd, data, tableName);
        }

        protected virtual void ExecuteQuery(DBCommandWrapper cmd, DataSet data, string tableName)
        {
            this.SecurityDB.LoadDataSet(cmd, data, tableName);
        }

        /// <summary>
        /// The single-key overloads use COLUMNS as the select list.
        /// </summary>
        protected virtual DBCommandWrapper RowCommand(string ColumnName, string Value)
        {
            return RowCommand(COLUMNS, ColumnName, Value);
        }

        protected virtual DBCommandWrapper RowCommand(string ColumnName, long Value)
        {
            return RowCommand(COLUMNS, ColumnName, Value);
        }

        /// <summary>
        /// String.Split does not trim, so entries in ColumnsList must not carry spaces. For
        /// example, "a, b" yields " b".
        /// </summary>
        protected virtual DBCommandWrapper RowCommand(string ColumnsList, string ColumnName, string Value)
        {
            return CommandBuilder.GetSelectCommand(TableName, ColumnsList.Split(','), ColumnName, Value);
        }

        /// <summary>
        /// Used with parallel arrays, where the name, DbType and value at the same index describe
        /// one key column, as in GetUserByLogon.
        /// </summary>
        protected virtual DBCommandWrapper RowCommand(string[] ColumnKeysName, DbType[] ColumnKeysType, object[] ColumnKeysValue)
        {
            return CommandBuilder.GetSelectCommand(TableName, COLUMNS.Split(','), ColumnKeysName, ColumnKeysType, ColumnKeysValue);
        }

        protected virtual DBCommandWrapper RowCommand(string ColumnsList, string ColumnName, long Value)
        {
            return CommandBuilder.GetSelectCommand(TableName, ColumnsList.Split(','), ColumnName, Value);
        }
      
        #endregion

        #region Static accessors

        /// <summary>
        /// Each access asks the factory again, because nothing is cached here.
        /// </summary>
        internal Database SecurityDB
        {
            get { return DatabaseProviderFactory.GetDatabase(); }
        }

        /// <summary>
        /// A null user throws. Administrator rights need both the authenticated flag and the
        /// administrator flag.
        /// </summary>
        internal static bool IsAdministrator(ICRMUser user)
        {
            if (user == null) throw new ArgumentNullException("user");

            return user.IsAuthenticated && user.IsAdministrator;
        }

        /// <summary>
        /// Rights are granted to an authenticated principal who is either an administrator or whose
        /// UniqueID matches UserCheckID ignoring case. For example, UniqueID "ABC" passes for
        /// "abc".
        /// </summary>
        internal static bool HaveRights(ICRMUser principal, string UserCheckID)
        {
            if (principal == null) throw new ArgumentNullException("principal");
            if (UserCheckID == null || UserCheckID.Length == 0) throw new ArgumentNullException("UserCheckID");

            if (!principal.IsAuthenticated) return false;

            return IsAdministrator(principal) || string.Compare(UserCheckID, principal.UniqueID, true) == 0;
        }

        #endregion

        #region Check user rights methods

        /// <summary>
        /// The Check methods turn a false result into UnauthorizedAccessException instead of
        /// returning it.
        /// </summary>
        internal static void CheckHaveRights(ICRMUser authUser, string UserCheckID)
        {
            if (!HaveRights(authUser, UserCheckID)) throw new UnauthorizedAccessException();
        }

        internal static void CheckIsAdministrator(ICRMUser user)
        {
            if (!IsAdministrator(user)) throw new UnauthorizedAccessException();
        }

        internal static void CheckIsAuthenticated(ICRMUser user)
        {
            // Only authentication is tested here, not any role.
            if (!user.IsAuthenticated) throw new UnauthorizedAccessException();
        }
        #endregion

    }
}
