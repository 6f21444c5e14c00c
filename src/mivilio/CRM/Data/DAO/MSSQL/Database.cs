/*
 * Turns the query objects of mivilio.CRM.Data.View (Query, QueryUnion and NonQuery, with their
 * Select, Join, Filter, GroupBy and OrderBy parts) into SQL Server command text with parameters,
 * then runs it as a DataSet fill or as a non-query. Every run takes the same path:
 * TransactionManager begins a thread transaction, a SqlCommand is attached to it, CreateCommand
 * and the ToSQL methods append text and add parameters to that one command's collection, and the
 * command runs before commit. Any failure rolls back and reaches callers as DAOException or
 * DuplicateObjectException. The query's named parameters, including date keywords such as Today or
 * ThisWeek, are added before the filters are rendered, so filter values can refer to them by name.
 */
using System;
using System.Collections;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

using mivilio.CRM.Data.View;
using mivilio.CRM.Data.DAO.Exceptions;
using System.Collections.Specialized;
using log4net;




namespace mivilio.CRM.Data.DAO.MSSQL
{
	/// <summary>
	/// Every member is static; an instance exists only to be handed out as an IDatabase, whose
	/// explicit members forward to the static methods of the same shape.
	/// </summary>
	sealed internal class Database : IDatabase
	{
		#region Fields

		/// <summary>
		/// Prefix of every SQL Server parameter name; InsertParameter adds it to ids that lack it,
		/// and the keyword checks in ToSQL(Filter) compare against it.
		/// </summary>
		private const char PARAMETER_TOKEN = '@';
		/// <summary>
		/// Earliest value a SQL Server datetime column accepts; in AddParameter a StartDate or
		/// EndDate earlier than this, such as DateTime.MinValue, counts as unset and is replaced by
		/// a default.
		/// </summary>
		private static readonly DateTime MIN_DATE_TIME = new DateTime(1753, 1, 1);
		#endregion

		#region Properties

		private static string ConnectionString
		{
			// Read from the appSettings entry ConnectionString on each call; the indexer gives
			// null when the entry is absent.
			get {return ConfigurationSettings.AppSettings["ConnectionString"]; }
		}

		#endregion

		#region Methods

		/// <summary>
		/// Opens a new connection and starts a transaction on it; the connection is reachable only
		/// through the returned transaction's Connection property, so the caller must commit or
		/// roll back and then close it.
		/// </summary>
		private static IDbTransaction CreateTransaction()
		{
			SqlConnection conn = new SqlConnection(ConnectionString);
			conn.Open();

			return conn.BeginTransaction();
		}

		/// <summary>
		/// Runs raw SQL text that has no parameters and fills a new DataSet under resultTableName.
		/// A DAOException is rethrown unchanged after rollback, and any other exception is rolled
		/// back and wrapped, so callers only ever see DAOException.
		/// </summary>
		internal static DataSet ExecuteQuery(string sql, string resultTableName)
		{
			DataSet ds = new DataSet();

			try
			{
				TransactionManager.BeginThreadTransaction();
				SqlCommand command = new SqlCommand(sql);
				TransactionManager.AttachCommandToTransaction(command);

				SqlDataAdapter ad = new SqlDataAdapter( command);
				ad.Fill(ds, resultTableName);

				TransactionManager.CommitThreadTransaction();
			}
			catch (DAOException)
			{
				TransactionManager.RollbackThreadTransaction();
				throw;
			}
			catch (Exception ex)
			{
				TransactionManager.RollbackThreadTransaction();
				throw new DAOException(ex);
			}
			return ds;
		}

		/// <summary>
		/// Same transaction bracket as the raw ExecuteQuery, for SQL text that returns no rows; the
		/// command is executed directly rather than through an adapter.
		/// </summary>
		internal static void ExecuteNonQuery(string sql)
		{
			try
			{
				TransactionManager.BeginThreadTransaction();
				SqlCommand command = new SqlCommand(sql);
				TransactionManager.AttachCommandToTransaction(command);

                command.ExecuteNonQuery();

				TransactionManager.CommitThreadTransaction();
			}
			catch (DAOException)
			{
				TransactionManager.RollbackThreadTransaction();
				throw;
			}
			catch (Exception ex)
			{
				TransactionManager.RollbackThreadTransaction();
				throw new DAOException(ex);
			}
		}

		/// <summary>
		/// Each single-query overload wraps its query in a one-member QueryUnion, so every query
		/// path ends in the five-argument union overload.
		/// </summary>
		private static DataSet ExecuteQuery(Query query, string resultTableName)
		{
			QueryUnion union = new QueryUnion();
			union.Add(query);
			return ExecuteQuery(union, resultTableName);
		}

		private static DataSet ExecuteQuery(Query query, string resultTableName, DataSet data)
		{
			QueryUnion union = new QueryUnion();
			union.Add(query);
			return ExecuteQuery(union, resultTableName, data);
		}

		private static DataSet ExecuteQuery(Query query, int startRecord, int maxRecordNr, string resultTableName)
		{
			QueryUnion union = new QueryUnion();
			union.Add(query);
			return ExecuteQuery(union, startRecord, maxRecordNr, resultTableName);
		}

		private static DataSet ExecuteQuery(Query query, int startRecord, int maxRecordNr, string resultTableName, DataSet data)
		{
			QueryUnion union = new QueryUnion();
			union.Add(query);
			return ExecuteQuery(union, startRecord, maxRecordNr, resultTableName, data);
		}

		/// <summary>
		/// Creates the DataSet to be filled; the overloads that take a DataSet fill the caller's
		/// set instead and return that same object.
		/// </summary>
		private static DataSet ExecuteQuery(QueryUnion union, string resultTableName)
		{
			DataSet ds = new DataSet();
			return ExecuteQuery(union, resultTableName, ds);
		}

		private static DataSet ExecuteQuery(QueryUnion union, string resultTableName, DataSet data)
		{
			// A maxRecordNr of -1 selects the unpaged Fill in the core overload.
			return ExecuteQuery(union, 0, -1, resultTableName, data);
		}

		private static DataSet ExecuteQuery(QueryUnion union, int startRecord, int maxRecordNr, string resultTableName)
		{
			DataSet ds = new DataSet();
			return ExecuteQuery(union, startRecord, maxRecordNr, resultTableName, ds);
		}

		/// <summary>
		/// Core of every query path. A null or empty table name becomes TemporaryTable. The command
		/// is attached to the thread transaction before CreateCommand fills its text and
		/// parameters. When startRecord and maxRecordNr are both zero or more, the adapter fills
		/// one page: startRecord 20 and maxRecordNr 10 load the rows at zero-based positions 20 to
		/// 29. With maxRecordNr 0, Fill returns every row from startRecord on. A negative value in
		/// either argument loads all rows.
		/// </summary>
		private static DataSet ExecuteQuery(QueryUnion union, int startRecord, int maxRecordNr, string resultTableName, DataSet data)
		{
			if (resultTableName == null || resultTableName == string.Empty) resultTableName = "TemporaryTable";
            string sql = string.Empty;
            try
            {
                TransactionManager.BeginThreadTransaction();
                SqlCommand command = new SqlCommand();
                TransactionManager.AttachCommandToTransaction(command);
                CreateCommand(command, union);

                SqlDataAdapter ad = new SqlDataAdapter(command);

                if (maxRecordNr >= 0 && startRecord >= 0)
                    ad.Fill(data, startRecord, maxRecordNr, resultTableName);
                else
                    ad.Fill(data, resultTableName);

                TransactionManager.CommitThreadTransaction();
            }
            catch (DAOException)
			{
				TransactionManager.RollbackThreadTransaction();
				throw;
			}
            catch (SqlException ex)
            {
                // SQL errors get their own message text. Other exceptions are wrapped by the last
                // handler, among them the FormatException for a missing FROM clause and the
                // NotImplementedException for an unsupported parameter type.
                TransactionManager.RollbackThreadTransaction();
                throw new DAOException("Error executing query " + sql, ex);
            }
            catch (Exception ex)
			{
				TransactionManager.RollbackThreadTransaction();
				throw new DAOException(ex);
			}
			return data;
		}

		/// <summary>
		/// Runs the INSERT, UPDATE or DELETE built from a NonQuery inside the same begin, attach,
		/// commit and rollback bracket as the queries.
		/// </summary>
		private static void ExecuteNonQuery(NonQuery query)
		{
			string sql = string.Empty;
			try
			{
				TransactionManager.BeginThreadTransaction();
				SqlCommand command = new SqlCommand();
				TransactionManager.AttachCommandToTransaction(command);
				CreateCommand(command, query);
				
				command.ExecuteNonQuery();

				TransactionManager.CommitThreadTransaction();
			}
			catch (DAOException)
			{
				TransactionManager.RollbackThreadTransaction();
				throw;
			}
			catch (SqlException e)
			{
				TransactionManager.RollbackThreadTransaction();
				// SQL Server error number 2601 reaches callers as DuplicateObjectException instead
				// of a general DAOException.
				if (e.Number == 2601)
					throw new DuplicateObjectException();
				throw new DAOException("Error executing query " + sql, e);
			}
			catch (Exception ex)
			{
				TransactionManager.RollbackThreadTransaction();
				throw new DAOException(ex);
			}
		}

		/// <summary>
		/// Joins the SQL of each member query into one command text, putting UNION or UNION ALL
		/// between them according to UnionType. All members add their parameters to the same
		/// collection, so a named parameter used by two members is added once and shared.
		/// </summary>
		private static void CreateCommand(SqlCommand command, QueryUnion union)
		{
			bool first = true;
			foreach (Query query in union)
			{
				if (!first)
				{
					switch (union.UnionType)
					{
						case UnionType.Union:
							command.CommandText += " UNION ";
							break;
						case UnionType.UnionAll:
							command.CommandText += " UNION ALL ";
							break;
					}
				}
				CreateCommand(command, query);
				first = false;
			}
		}

		private static void CreateCommand(SqlCommand command, Query query)
		{
			// Appends rather than assigns, which is what lets the union overload concatenate
			// several SELECT statements into one command.
			command.CommandText += ToSQL( query, command.Parameters);
		}

		private static void CreateCommand(SqlCommand command, NonQuery query)
		{
			StringBuilder sb = new StringBuilder();

			bool first;

			// The WHERE text is built first, so its parameters are already in the collection
			// before the value parameters are added; the Insert branch does not use it.
			string filter = ToSQL(query.Where, command.Parameters);

			if (query.Insert != null)
			{
				sb.AppendFormat("INSERT INTO [{0}] (", query.Insert);

				first = true;

				// The first pass lists the column names and the second the matching parameter
				// names, so the positions only line up if Values enumerates in the same order both
				// times.
				foreach (DictionaryEntry v in query.Values)
				{
					if (!first) sb.Append(", ");
					sb.AppendFormat("[{0}]", v.Key);
					first = false;
				}
				sb.Append(") VALUES (");

				first = true;

				foreach (DictionaryEntry v in query.Values)
				{
					if (!first) sb.Append(", ");
					sb.Append(PARAMETER_TOKEN + (string)v.Key);

					InsertParameter((string)v.Key, v.Value, command.Parameters);

					first = false;
				}
				sb.Append(")");
			}
			else if (query.Update != null)
			{
				sb.AppendFormat("UPDATE [{0}] SET ", query.Update);

				first = true;

				foreach (DictionaryEntry v in query.Values)
				{
					if (!first) sb.Append(", ");
					// Index 1 is used twice, so key Status gives [Status] = @Status.
					sb.AppendFormat("[{1}] = {0}{1}", PARAMETER_TOKEN, v.Key);

					InsertParameter((string)v.Key, v.Value, command.Parameters);

					first = false;
				}

				if (filter != null && filter != string.Empty)
					sb.AppendFormat(" WHERE {0} ", filter);
			}
			else if (query.Delete != null)
			{
				// The Delete value is written without brackets, unlike the Insert and Update table
				// names.
				sb.AppendFormat("DELETE {0} ", query.Delete);

				if (filter != null && filter != string.Empty)
					sb.AppendFormat(" WHERE {0} ", filter);
			}

			// Assigns rather than appends, replacing any text the command already had.
			command.CommandText = sb.ToString();
		}

		/// <summary>
		/// Adds one parameter whose name starts with @, adding the prefix when it is missing; an
		/// empty id throws IndexOutOfRangeException at paramID[0]. Null and DBNull become a DBNull
		/// value typed NVarChar, and any other value gets the SqlDbType that CLRType2DBType picks
		/// for its runtime type.
		/// </summary>
		private static void InsertParameter(string paramID, object paramValue, SqlParameterCollection parameters)
		{
            if (!paramID[0].Equals(PARAMETER_TOKEN))
                paramID = Convert.ToString(PARAMETER_TOKEN) + paramID;

			SqlParameter paramTarget;

			if (paramValue == null || paramValue == DBNull.Value)
			{
				paramTarget = parameters.Add(paramID, SqlDbType.NVarChar);
				paramTarget.Value = DBNull.Value;
			}
			else
			{
				paramTarget = parameters.Add(paramID, CLRType2DBType(paramValue.GetType()));
				paramTarget.Value = paramValue;
			}
		}

		/// <summary>
		/// Maps a CLR type to the SqlDbType of its parameter. Unsigned types map to the signed type
		/// of the same width: ushort to SmallInt, uint to Int, ulong to BigInt. Any type not listed
		/// here, such as char or an enum, throws NotImplementedException.
		/// </summary>
		private static SqlDbType CLRType2DBType(Type _type)
		{
			if (_type.Equals(typeof(bool))) return SqlDbType.Bit;
			else if (_type.Equals(typeof(byte))) return SqlDbType.TinyInt;
			else if (_type.Equals(typeof(byte[]))) return SqlDbType.Binary;
			else if (_type.Equals(typeof(DateTime))) return SqlDbType.DateTime;
			else if (_type.Equals(typeof(decimal))) return SqlDbType.Decimal;
			else if (_type.Equals(typeof(double))) return SqlDbType.Float;
			else if (_type.Equals(typeof(float))) return SqlDbType.Real;
			else if (_type.Equals(typeof(Guid))) return SqlDbType.UniqueIdentifier;
			else if (_type.Equals(typeof(short))) return SqlDbType.SmallInt;
			else if (_type.Equals(typeof(int))) return SqlDbType.Int;
			else if (_type.Equals(typeof(long))) return SqlDbType.BigInt;
			else if (_type.Equals(typeof(string))) return SqlDbType.NVarChar;
            else if (_type.Equals(typeof(TimeSpan))) return SqlDbType.Time;
            else if (_type.Equals(typeof(ushort))) return SqlDbType.SmallInt;
            else if (_type.Equals(typeof(uint))) return SqlDbType.Int;
            else if (_type.Equals(typeof(ulong))) return SqlDbType.BigInt;
            else throw new NotImplementedException(string.Format("Conversion of type {0} not implemented", _type));
		}
		/// <summary>
		/// Adds a named query parameter once, filling in date values for the keyword names, which
		/// are matched case-insensitively through ToUpper. A range keyword such as Today first adds
		/// its Start and End pair by recursion and then still adds itself with whatever Value it
		/// had. A name already in the collection is skipped, so the first value added under that
		/// name wins.
		/// </summary>
		private static void AddParameter(Parameter param, SqlParameterCollection parameters)
		{
			if (parameters.Contains(param.ID)) return;

			string paramValue = param.ID.ToUpper();

			switch (paramValue)
			{
				case "TODAY":
					AddParameter(new Parameter("TodayStart", typeof(DateTime)), parameters);
					AddParameter(new Parameter("TodayEnd", typeof(DateTime)), parameters);
					break;
				case "TODAYSTART":
					// TodayStart is today at midnight and TodayEnd today at 23:59:59, the bounds
					// of the range that ToSQL(Filter) writes for Today.
					param.Value = DateTime.Today.Add(new TimeSpan(0, 0, 0));
					break;
				case "TODAYEND":
					param.Value = DateTime.Today.Add(new TimeSpan(23, 59, 59));
					break;
				case "TOMORROW":
					AddParameter(new Parameter("TomorrowStart", typeof(DateTime)), parameters);
					AddParameter(new Parameter("TomorrowEnd", typeof(DateTime)), parameters);
					break;
				case "TOMORROWSTART":
					// The Tomorrow pair is the Today pair shifted by one day.
					param.Value = DateTime.Today.Add(new TimeSpan(1, 0, 0, 0));
					break;
				case "TOMORROWEND":
					param.Value = DateTime.Today.Add(new TimeSpan(1, 23, 59, 59));
					break;
				case "THISWEEK":
					AddParameter(new Parameter("WeekStart", typeof(DateTime)), parameters);
					AddParameter(new Parameter("WeekEnd", typeof(DateTime)), parameters);
					break;
				case "WEEKSTART":
					// diff counts the days today lies after the first day of the week of the
					// current UI culture, wrapping across the end of the week. With Monday first
					// (1) and today a Wednesday (3), diff is 2 and WeekStart is Monday at
					// midnight; with today a Sunday (0), diff is 7 - (1 - 0) = 6, which goes back
					// to the previous Monday.
					int firstDow = (int)CultureInfo.CurrentUICulture.DateTimeFormat.FirstDayOfWeek;
					int current = (int)DateTime.Today.DayOfWeek;					
					
					int diff;
					
					if (firstDow <= current)
						diff = current - firstDow;
					else diff = 7 - (firstDow - current);

					param.Value = DateTime.Today.AddDays(-diff);
					break;
				case "WEEKEND":
					int firstDow2 = (int)CultureInfo.CurrentUICulture.DateTimeFormat.FirstDayOfWeek;
					int current2 = (int)DateTime.Today.DayOfWeek;					
					
					int diff2;
					
					if (firstDow2 <= current2)
						diff2 = current2 - firstDow2;
					else diff2 = 7 - (firstDow2 - current2);

					// WeekEnd repeats the diff calculation and lands six days after WeekStart at
					// 23:59:59: in the Wednesday example, -2 + 6 = 4 days ahead, which is Sunday
					// at 23:59:59.
					param.Value = DateTime.Today.Add(new TimeSpan(-diff2 + 6, 23, 59, 59));
					break;
				case "THISMONTH":
					AddParameter(new Parameter("MonthStart", typeof(DateTime)), parameters);
					AddParameter(new Parameter("MonthEnd", typeof(DateTime)), parameters);
					break;
				case "MONTHSTART":
					int year = DateTime.Today.Year;
					int month = DateTime.Today.Month;
					int day = 1;
					// First day of the current month at midnight.
					param.Value = new DateTime(year, month, day);
					break;
				case "MONTHEND":
					int year2 = DateTime.Today.Year;
					int month2 = DateTime.Today.Month;
					// DaysInMonth gives the last day, so in a 30-day month MonthEnd is day 30 at
					// 23:59:59.
					int day2 = DateTime.DaysInMonth(year2, month2);
					param.Value = new DateTime(year2, month2, day2).Add(new TimeSpan(23, 59, 59));
					break;
                case "STARTDATE":
                    // StartDate and EndDate keep a supplied value and get a default only when
                    // unset, that is null or earlier than MIN_DATE_TIME. The value must be a
                    // DateTime, since DateTime.CompareTo(object) throws ArgumentException for any
                    // other non-null type. The defaults are 30 days before today at midnight and
                    // today at 23:59:59.
                    if (param.Value == null || MIN_DATE_TIME.CompareTo(param.Value) > 0)
                        param.Value = DateTime.Today.AddDays(-30);
                    break;
                case "ENDDATE":
                    if (param.Value == null || MIN_DATE_TIME.CompareTo(param.Value) > 0)
                        param.Value = DateTime.Today.Add(new TimeSpan(23, 59, 59));
                    break;
			}


			// Every parameter, keyword or not, is added here once its value is settled.
			InsertParameter(param.ID, param.Value, parameters);
		}

		/// <summary>
		/// Builds one SELECT statement. The query's parameters are added first, so filter values
		/// written as [Name] refer to parameters already in the collection. Each clause is
		/// rendered, and only the non-empty ones are emitted, in SELECT, FROM, WHERE, GROUP BY,
		/// HAVING, ORDER BY order.
		/// </summary>
		private static string ToSQL(Query query, SqlParameterCollection parameters)
		{
			foreach (Parameter param in query.Parameters)
				AddParameter(param, parameters);

            StringBuilder sb = new StringBuilder();

            string select = ToSQL(query.Select);
            // Without joins the FROM text comes from the projection's table names, so a projection
            // whose columns carry no table name, with no joins, leaves FROM empty and throws
            // below.
            string from = ToSQL(query.Select, query.Join);
            string where = ToSQL(query.Where, parameters);
            string groupby = ToSQL(query.GroupBy);
            string having = ToSQL(query.Having, parameters);
            string orderby = ToSQL(query.OrderBy);

            // An empty projection becomes SELECT *. Column Name of table Contacts with no join and
            // no filter gives SELECT [Contacts].[Name] FROM [Contacts].
            if (select != null && select != string.Empty)
                sb.AppendFormat(" SELECT {0} ", select);
            else
                sb.Append("SELECT * ");

            if (from != null && from != string.Empty)
                sb.AppendFormat("FROM {0} ", from);
            else
                throw new FormatException("You must specify a FROM clause for this query");

            if (where != null && where != string.Empty)
                sb.AppendFormat("WHERE {0} ", where);

            if (groupby != null && groupby != string.Empty)
                sb.AppendFormat("GROUP BY {0} ", groupby);

            if (having != null && having != string.Empty)
                sb.AppendFormat("HAVING {0} ", having);

            if (orderby != null && orderby != string.Empty)
                sb.AppendFormat("ORDER BY {0} ", orderby);

            return sb.ToString();
		}

		/// <summary>
		/// Comma-separated projection list built from SelectColumn, SelectTable and SelectValue
		/// items; items of any other type add no text of their own.
		/// </summary>
		private static string ToSQL(Select select)
		{
            //Projections
            StringBuilder sb = new StringBuilder();
           
            foreach (ISelectObject s in select)
            {
                if (sb.Length > 0) sb.Append(", ");

                if (s is SelectColumn)
                    sb.Append(ToSQL(s as SelectColumn));
                else if (s is SelectTable)
                    sb.Append(ToSQL(s as SelectTable));
                else if (s is SelectValue)
                    sb.Append(ToSQL(s as SelectValue));
            }

            return sb.ToString();

        }

		/// <summary>
		/// Renders [table].[column], or just [column] when there is no table name, then wraps it in
		/// the aggregate if one is set and appends the alias unbracketed. Count over uniqueID of
		/// Cases with alias Total gives COUNT( [Cases].[uniqueID] ) AS Total.
		/// </summary>
		private static string ToSQL(SelectColumn col)
		{
            string str = null;
            if (col.TableName != null && col.TableName != string.Empty)
                str = string.Format("[{0}].[{1}]", col.TableName, col.ColumnName);
            else
                str = string.Format("[{0}]", col.ColumnName);


            switch (col.Aggregate)
            {
                case AggregateFunc.Avg:
                    str = string.Format("AVG( {0} )", str);
                    break;
                case AggregateFunc.DistinctAvg:
                    str = string.Format("AVG( DISTINCT {0} )", str);
                    break;
                case AggregateFunc.Count:
                    str = string.Format("COUNT( {0} )", str);
                    break;
                case AggregateFunc.DistinctCount:
                    str = string.Format("COUNT( DISTINCT {0} )", str);
                    break;
                case AggregateFunc.Max:
                    str = string.Format("MAX( {0} )", str);
                    break;
                case AggregateFunc.Min:
                    str = string.Format("MIN( {0} )", str);
                    break;
                case AggregateFunc.Sum:
                    str = string.Format("SUM( {0} )", str);
                    break;
                case AggregateFunc.DistinctSum:
                    str = string.Format("SUM( DISTINCT {0} )", str);
                    break;
            }

            if (col.Alias != null && col.Alias != string.Empty)
                str = string.Format("{0} AS {1}", str, col.Alias);

            return str;
		}
        private static string ToSQL(SelectTable table)
        {
            return string.Format("[{0}].*", table.TableName);
        }
        private static string ToSQL(SelectValue val)
        {
            // A constant column: the value and the alias are both written as quoted literals, with
            // embedded quotes doubled by QuoteLiteral.
            return string.Format("'{0}' AS '{1}'", QuoteLiteral(val.Value), QuoteLiteral(val.Alias));
        }

        private static string QuoteLiteral(object value)
        {
            // Doubling single quotes keeps the text inside the literal, so O'Brien becomes
            // O''Brien; Convert.ToString turns null into an empty string.
            return Convert.ToString(value).Replace("'", "''");
        }

		/// <summary>
		/// Builds the FROM text. Without joins it lists each distinct table named by a SelectColumn
		/// or SelectTable, in projection order and separated by commas; StringDictionary compares
		/// keys case-insensitively, so Cases and cases count once. With joins the projection is
		/// ignored: the text starts with the first join's left table, and each join appends its
		/// keyword and ON condition. An Inner join from Cases.contactID to Contacts.uniqueID gives
		/// [Cases] JOIN [Contacts] ON [Cases].[contactID] = [Contacts].[uniqueID].
		/// </summary>
		private static string ToSQL(Select select, Join join)
		{
			//Joins
			StringBuilder sb = new StringBuilder();
            StringDictionary tables = new StringDictionary();
			if (join.Count == 0)
			{
				foreach (ISelectObject s in select)
                    if (s is SelectColumn)
                    {
                        SelectColumn sc = s as SelectColumn;
                        if (sc.TableName != null && sc.TableName != string.Empty && !tables.ContainsKey(sc.TableName))
                        {
                            if (sb.Length > 0) sb.Append(", ");
                            sb.AppendFormat("[{0}]", sc.TableName);
                            tables.Add(sc.TableName, null);
                        }
                    }
                    else if (s is SelectTable)
                    {
                        SelectTable st = s as SelectTable;
                        if (st.TableName != null && st.TableName != string.Empty && !tables.ContainsKey(st.TableName))
                        {
                            if (sb.Length > 0) sb.Append(", ");
                            sb.AppendFormat("[{0}]", st.TableName);
                            tables.Add(st.TableName, null);
                        }
                    }
            }
            else
                sb.AppendFormat(" [{0}] ", join[0].LeftTable);



			foreach (JoinKey j in join)
			{
				switch (j.Type)
				{
					case JoinType.Inner:
						sb.Append(" JOIN ");
						break;
					case JoinType.Full:
						sb.Append(" FULL JOIN ");
						break;
					case JoinType.Left:
						sb.Append(" LEFT JOIN ");
						break;
					case JoinType.Right:
						sb.Append(" RIGHT JOIN ");
						break;
				}
                sb.AppendFormat("[{2}] ON [{0}].[{1}] = [{2}].[{3}]", 
					j.LeftTable, j.LeftColumn, j.RightTable, j.RightColumn);
			}
            
            return sb.ToString();
		}

		/// <summary>
		/// Comma-separated ORDER BY items; an OrderType other than Ascending or Descending adds no
		/// direction keyword, which leaves SQL Server's default ascending order.
		/// </summary>
		private static string ToSQL(OrderBy orderby)
		{
			StringBuilder sb = new StringBuilder();

			foreach (OrderByColumn column in orderby)
			{
				if (sb.Length > 0) sb.Append(", ");
                if (column.Table != null && column.Table != string.Empty)
                    sb.AppendFormat("[{0}].[{1}]", column.Table, column.Column);
                else
                    sb.AppendFormat("[{0}]", column.Column);
				switch (column.OrderType)
				{
					case OrderType.Ascending:
						sb.Append(" ASC");
						break;
					case OrderType.Descending:
						sb.Append(" DESC");
						break;
				}
			}

			return sb.ToString();
		}

		/// <summary>
		/// Comma-separated GROUP BY columns, bracketed the same way as the other column references.
		/// </summary>
		private static string ToSQL(GroupBy groupby)
		{
			StringBuilder sb = new StringBuilder();
			foreach (GroupByColumn col in groupby)
			{
				if (sb.Length > 0) sb.Append(", ");
                if (col.Table != null && col.Table != string.Empty)
				    sb.AppendFormat("[{0}].[{1}]", col.Table, col.Column);
                else
                    sb.AppendFormat("[{0}]", col.Column);
			}
			return sb.ToString();
		}

        /// <summary>
        /// Dispatches on the filter's runtime type; a null filter or any other subclass gives null,
        /// which ToSQL(Query) treats as having no WHERE or HAVING clause.
        /// </summary>
        private static string ToSQL(FilterBase filter, SqlParameterCollection parameters)
        {
            string str = null;
            if (filter is Filter)
                str = ToSQL(filter as Filter, parameters);
            else if (filter is Filters)
                str = ToSQL(filter as Filters, parameters);

            return str;
        }

        /// <summary>
        /// Joins the child filters with the AND or OR given by Operator and wraps the result in
        /// parentheses, so nested groups keep their precedence, as in ( a AND ( b OR c ) ). A group
        /// with no children gives null.
        /// </summary>
        private static string ToSQL(Filters filters, SqlParameterCollection parameters)
        {
            StringBuilder sb = new StringBuilder();
           
            foreach (FilterBase filter in filters)
            {
                if (sb.Length > 0)
                {
                    switch (filters.Operator)
                    {
                        case Operator.And:
                            sb.Append(" AND ");
                            break;
                        case Operator.Or:
                            sb.Append(" OR ");
                            break;
                    }
                }
                
                sb.Append(ToSQL(filter, parameters));
            }
            if (sb.Length > 0)
                return string.Format("( {0} )", sb.ToString());
            else
                return null;
        }

        /// <summary>
        /// Renders one comparison. The left side is the bracketed column wrapped in the optional
        /// aggregate, as in ToSQL(SelectColumn). The right side is either a parenthesized subquery,
        /// optionally prefixed by ALL, ANY or SOME, whose parameters go into the same collection,
        /// or a parameter name from GetParameter.
        /// </summary>
        private static string ToSQL(Filter filter, SqlParameterCollection parameters)
        {
            string str;

            StringBuilder sb = new StringBuilder();

            if (filter.Table != null && filter.Table != string.Empty)
                str = string.Format("[{0}].[{1}]", filter.Table, filter.Column);
            else
                str = string.Format("[{0}]", filter.Column);

            switch (filter.Aggregate)
            {
                case AggregateFunc.Avg:
                    str = string.Format("AVG( {0} )", str);
                    break;
                case AggregateFunc.DistinctAvg:
                    str = string.Format("AVG( DISTINCT {0} )", str);
                    break;
                case AggregateFunc.Count:
                    str = string.Format("COUNT( {0} )", str);
                    break;
                case AggregateFunc.DistinctCount:
                    str = string.Format("COUNT( DISTINCT {0} )", str);
                    break;
                case AggregateFunc.Max:
                    str = string.Format("MAX( {0} )", str);
                    break;
                case AggregateFunc.Min:
                    str = string.Format("MIN( {0} )", str);
                    break;
                case AggregateFunc.Sum:
                    str = string.Format("SUM( {0} )", str);
                    break;
                case AggregateFunc.DistinctSum:
                    str = string.Format("SUM( DISTINCT {0} )", str);
                    break;
            }




            object val = null;
            string paramID = null;
            if (filter.Value != null)
            {
                if (filter.Value is Query)
                {
                    Query q = filter.Value as Query;
                    string sql = ToSQL(q, parameters);
                    switch (q.Condition)
                    {
                        case SubqueryCondition.All:
                            val = string.Format("ALL ( {0} )", sql);
                            break;
                        case SubqueryCondition.Any:
                            val = string.Format("ANY ( {0} )", sql);
                            break;
                        case SubqueryCondition.Some:
                            val = string.Format("SOME ( {0} )", sql);
                            break;
                        case SubqueryCondition.None:
                            val = string.Format("( {0} )", sql);
                            break;
                    }
                    
                }
                else
                {
                    // A literal becomes a new, uniquely named parameter, while a string of the
                    // form [Name] stays a reference @Name to a query parameter.
                    paramID = GetParameter(filter.Value, parameters);
                    val = paramID;
                }
            }
            switch (filter.Operator)
            {
                case Operator.Equals:
                    // For Equals and NotEquals, a reference to one of the range keywords expands
                    // to a closed range between its Start and End parameters: value [ThisWeek] on
                    // column due gives ( [due] >= @WeekStart AND [due] <= @WeekEnd ). Those
                    // parameters exist only if the query's Parameters include the keyword, which
                    // AddParameter expands.
                    if (paramID != null)
                    {
                        string valueID = (val as string).ToUpper();
                        if (valueID.Equals(PARAMETER_TOKEN + "TODAY"))
                            sb.AppendFormat("( {1} >= {0}TodayStart AND {1} <= {0}TodayEnd )", PARAMETER_TOKEN, str);
                        else if (valueID.Equals(PARAMETER_TOKEN + "TOMORROW"))
                            sb.AppendFormat("( {1} >= {0}TomorrowStart AND {1} <= {0}TomorrowEnd )", PARAMETER_TOKEN, str);
                        else if (valueID.Equals(PARAMETER_TOKEN + "THISWEEK"))
                            sb.AppendFormat("( {1} >= {0}WeekStart AND {1} <= {0}WeekEnd )", PARAMETER_TOKEN, str);
                        else if (valueID.Equals(PARAMETER_TOKEN + "THISMONTH"))
                            sb.AppendFormat("( {1} >= {0}MonthStart AND {1} <= {0}MonthEnd )", PARAMETER_TOKEN, str);
                        else
                            sb.AppendFormat("{0} = {1}", str, val);
                    }
                    else
                        sb.AppendFormat("{0} = {1}", str, val);
                    break;
                case Operator.NotEquals:
                    if (paramID != null)
                    {
                        string valueID = (val as string).ToUpper();
                        if (valueID.Equals(PARAMETER_TOKEN + "TODAY"))
                            sb.AppendFormat("NOT ( {1} >= {0}TodayStart AND {1} <= {0}TodayEnd )", PARAMETER_TOKEN, str);
                        else if (valueID.Equals(PARAMETER_TOKEN + "TOMORROW"))
                            sb.AppendFormat("NOT ( {1} >= {0}TomorrowStart AND {1} <= {0}TomorrowEnd )", PARAMETER_TOKEN, str);
                        else if (valueID.Equals(PARAMETER_TOKEN + "THISWEEK"))
                            sb.AppendFormat("NOT ( {1} >= {0}WeekStart AND {1} <= {0}WeekEnd )", PARAMETER_TOKEN, str);
                        else if (valueID.Equals(PARAMETER_TOKEN + "THISMONTH"))
                            sb.AppendFormat("NOT ( {1} >= {0}MonthStart AND {1} <= {0}MonthEnd )", PARAMETER_TOKEN, str);
                        else
                            sb.AppendFormat("{0} != {1}", str, val);
                    }
                    else
                        sb.AppendFormat("{0} != {1}", str, val);
                    break;
                case Operator.GreaterThan:
                    sb.AppendFormat("{0} > {1}", str, val);
                    break;
                case Operator.GreaterThanOrEquals:
                    sb.AppendFormat("{0} >= {1}", str, val);
                    break;
                case Operator.LessThan:
                    sb.AppendFormat("{0} < {1}", str, val);
                    break;
                case Operator.LessThanOrEquals:
                    sb.AppendFormat("{0} <= {1}", str, val);
                    break;
                case Operator.Starts:
                    // The LIKE operators wrap the parameter's current value in %, so Contains
                    // turns abc into %abc%. The change is made on the parameter in the shared
                    // collection, so it also applies to a query parameter referenced as [Name].
                    if (paramID != null) 
                        parameters[paramID].Value = string.Format("{0}%", parameters[paramID].Value);
                    sb.AppendFormat("{0} LIKE {1}", str, val);
                    break;
                case Operator.Contains:
                    if (paramID != null)
                        parameters[paramID].Value = string.Format("%{0}%", parameters[paramID].Value);
                    sb.AppendFormat("{0} LIKE {1}", str, val);
                    break;
                case Operator.Ends:
                    if (paramID != null)
                        parameters[paramID].Value = string.Format("%{0}", parameters[paramID].Value);
                    sb.AppendFormat("{0} LIKE {1}", str, val);
                    break;
                case Operator.In:
                    // A subquery already carries its parentheses. A plain value is one parameter
                    // inside IN ( ), so the test is against that single value.
                    sb.AppendFormat(filter.Value is Query ? "{0} IN {1}" : "{0} IN ({1})", str, val);
                    break;
                case Operator.NotIn:
                    sb.AppendFormat(filter.Value is Query ? "{0} NOT IN {1}" : "{0} NOT IN ({1})", str, val);
                    break;
                case Operator.Null:
                    // Null and NotNull ignore the filter value.
                    sb.AppendFormat("{0} IS NULL", str);
                    break;
                case Operator.NotNull:
                    sb.AppendFormat("{0} IS NOT NULL", str);
                    break;
            }


            return sb.ToString();
        }

        private static string GetParameter(object val, SqlParameterCollection parameters)
        {
            if (val is string)
            {
                string str = (val as string);
                Regex ex = new Regex(@"(?>\[(?<id>\w+)\])", RegexOptions.Compiled);
                
                Match m = ex.Match(str);

                if (m.Success)
                {
                    string innerValue = m.Groups["id"].Value;
                    if (!innerValue.StartsWith("[") && !innerValue.EndsWith("]"))
                        return PARAMETER_TOKEN + innerValue;
                }
            }

            string paramID = PARAMETER_TOKEN + Guid.NewGuid().ToString("N");
            InsertParameter(paramID, val, parameters);
            return paramID;
        }

		#region IDatabase Members

		/// <summary>
		/// The interface members only forward to the static overloads of the same shape.
		/// </summary>
		IDbTransaction IDatabase.CreateTransaction()
		{
			return Database.CreateTransaction();
		}
		DataSet IDatabase.ExecuteQuery(Query query, string resultTableName)
		{
			return Database.ExecuteQuery(query, resultTableName);
		}

		DataSet IDatabase.ExecuteQuery(Query query, string resultTableName, DataSet data)
		{
			return Database.ExecuteQuery(query, resultTableName, data);
		}

		DataSet IDatabase.ExecuteQuery(QueryUnion union, string resultTableName)
		{
			return Database.ExecuteQuery(union, resultTableName);
		}

		DataSet IDatabase.ExecuteQuery(QueryUnion union, string resultTableName, DataSet data)
		{
			return Database.ExecuteQuery(union, resultTableName, data);
		}

		DataSet IDatabase.ExecuteQuery(Query query, int startRecord, int maxRecordNr, string resultTableName)
		{
			return Database.ExecuteQuery(query, startRecord, maxRecordNr, resultTableName);
		}

		DataSet IDatabase.ExecuteQuery(QueryUnion union, int startRecord, int maxRecordNr, string resultTableName)
		{
			return Database.ExecuteQuery(union, startRecord, maxRecordNr, resultTableName);
		}

		DataSet IDatabase.ExecuteQuery(Query query, int startRecord, int maxRecordNr, string resultTableName, DataSet data)
		{
			return Database.ExecuteQuery(query, startRecord, maxRecordNr, resultTableName, data);
		}

		DataSet IDatabase.ExecuteQuery(QueryUnion union, int startRecord, int maxRecordNr, string resultTableName, DataSet data)
		{
			return Database.ExecuteQuery(union, startRecord, maxRecordNr, resultTableName, data);
		}

		void IDatabase.ExecuteNonQuery(NonQuery query)
		{
			Database.ExecuteNonQuery(query);
		}

		#endregion

		#endregion
	}
}
