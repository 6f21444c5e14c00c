/*
 * Runs the query model (Query, NonQuery, filters, joins, ordering and parameters) through
 * DAOManager's database and checks the rows that come back. Each test marks names or cities with a
 * 12-character GUID fragment from NewTag and filters on it, so rows from earlier runs or other
 * tests are not counted. The helpers insert accounts and contacts directly, with "test" in the
 * owner and audit columns. PagedFind reaches the internal paged find by reflection and returns the
 * total through its out parameter.
 */
using System;
using System.Data;
using System.Reflection;
using mivilio.CRM.Data.DAO;
using mivilio.CRM.Data.DAO.Exceptions;
using mivilio.CRM.Data.View;
using Xunit;

namespace mivilio.CRM.Tests
{
	/// <summary>
	/// The query model turned into T-SQL by the 008 MSSQL Database, run on the SQL Server stand-in.
	/// Every test writes rows marked with its own tag, so the tests do not see each other's rows.
	/// </summary>
	[Collection("Database")]
	public class QueryTests
	{
		static IDatabase Db
		{
			get { return DAOManager.GetInstance().Database; }
		}

		static string NewTag()
		{
			// A GUID in "N" format is 32 hex digits without dashes; the first 12 make the tag.
			return Guid.NewGuid().ToString("N").Substring(0, 12);
		}

		static string InsertAccount(string name, string city)
		{
			return InsertAccount(name, city, DateTime.Now);
		}

		/// <summary>
		/// The created date can be set, so that date filters have rows on other days.
		/// </summary>
		static string InsertAccount(string name, string city, DateTime created)
		{
			string id = Guid.NewGuid().ToString();
			NonQuery q = new NonQuery();
			q.Insert = "accounts";
			q.Values.Add("uniqueID", id);
			q.Values.Add("name", name);
			q.Values.Add("city", city);
			// isDeleted is written as false, so filters on that column keep these rows.
			q.Values.Add("isDeleted", false);
			q.Values.Add("ownerID", "test");
			q.Values.Add("createDate", created);
			q.Values.Add("createdByID", "test");
			q.Values.Add("updateDate", DateTime.Now);
			q.Values.Add("updatedByID", "test");
			Db.ExecuteNonQuery(q);
			return id;
		}

		static void InsertContact(string accountID, string lastName)
		{
			NonQuery q = new NonQuery();
			q.Insert = "contacts";
			q.Values.Add("uniqueID", Guid.NewGuid().ToString());
			q.Values.Add("accountID", accountID);
			q.Values.Add("firstName", "Test");
			q.Values.Add("lastName", lastName);
			q.Values.Add("isDeleted", false);
			q.Values.Add("ownerID", "test");
			q.Values.Add("createDate", DateTime.Now);
			q.Values.Add("createdByID", "test");
			q.Values.Add("updateDate", DateTime.Now);
			q.Values.Add("updatedByID", "test");
			Db.ExecuteNonQuery(q);
		}

		/// <summary>
		/// Looks up by exact name and returns the table named "found", with name and city.
		/// </summary>
		static DataTable AccountsNamed(string name)
		{
			Query q = new Query();
			q.Select.Add(new SelectColumn("accounts", "name"));
			q.Select.Add(new SelectColumn("accounts", "city"));
			q.Where.Add(new Filter("name", Operator.Equal, name));
			return Db.ExecuteQuery(q, "found").Tables["found"];
		}

		[Fact]
		public void FilterJoinAndOrderReturnTheRightRows()
		{
			string tag = NewTag();
			string acme = InsertAccount("Acme " + tag, "Berlin");
			string other = InsertAccount("Other " + tag, "Berlin");
			InsertContact(acme, "Adams " + tag);
			InsertContact(acme, "Zorn " + tag);
			InsertContact(acme, "Meyer " + tag);
			InsertContact(other, "Brown " + tag);

			Query q = new Query();
			q.Select.Add(new SelectColumn("contacts", "lastName"));
			q.Select.Add(new SelectColumn("accounts", "name", "accountName"));
			// Joins contacts.accountID to accounts.uniqueID; the filter on the Acme name leaves
			// out Brown, who belongs to the other account.
			q.Join.Add(new JoinKey("contacts", "accountID", "accounts", "uniqueID"));
			q.Where.Add(new Filter("accounts", "name", Operator.Equal, "Acme " + tag));
			q.Where.Add(new Filter("contacts", "isDeleted", Operator.Equal, false));
			// Descending by last name gives Zorn, Meyer, Adams, which the row assertions rely on.
			q.OrderBy.Add(new OrderByColumn("lastName", OrderType.Descending));

			DataTable t = Db.ExecuteQuery(q, "contacts").Tables["contacts"];

			Assert.Equal(3, t.Rows.Count);
			Assert.Equal("Zorn " + tag, t.Rows[0]["lastName"]);
			Assert.Equal("Meyer " + tag, t.Rows[1]["lastName"]);
			Assert.Equal("Adams " + tag, t.Rows[2]["lastName"]);
			Assert.Equal("Acme " + tag, t.Rows[0]["accountName"]);
		}

		[Fact]
		public void SubqueryFilterWithPagedFindGivesPageAndTotal()
		{
			string tag = NewTag();
			string city = "Town " + tag;
			string a1 = InsertAccount("A1 " + tag, city);
			string a2 = InsertAccount("A2 " + tag, city);
			string a3 = InsertAccount("A3 " + tag, "Elsewhere");
			InsertContact(a1, tag + " 1");
			InsertContact(a2, tag + " 2");
			InsertContact(a1, tag + " 3");
			InsertContact(a3, tag + " 4");

			// contacts of the accounts in the city: a subquery that returns more than one row
			Query inCity = new Query();
			// The subquery returns both a1 and a2, so the In filter must work as set membership
			// over several rows.
			inCity.Select.Add(new SelectColumn("accounts", "uniqueID"));
			inCity.Where.Add(new Filter("city", Operator.Equal, city));
			Filters filter = new Filters();
			filter.Add(new Filter("contacts", "accountID", Operator.In, inCity));
			// The contacts "tag 1" and "tag 3" (a1) and "tag 2" (a2) match, while "tag 4" belongs
			// to a3 in another city; sorted ascending that gives 1, 2, 3.
			filter.Add(new Filter("contacts", "lastName", Operator.StartsWith, tag));
			OrderBy order = new OrderBy();
			order.Add(new OrderByColumn("lastName", OrderType.Asc));

			int total;
			// Start 1 with count 1 returns "tag 2", so start is zero-based, and the total still
			// counts all 3 matches.
			DataSet ds = PagedFind(filter, order, LoadMode.UniqueIDOnly, "contacts", new string[] { "uniqueID", "lastName" }, "ContactsGUIDs", 1, 1, out total);

			Assert.Equal(3, total);
			DataTable page = ds.Tables["ContactsGUIDs"];
			Assert.Equal(1, page.Rows.Count);
			Assert.Equal(tag + " 2", page.Rows[0]["lastName"]);
		}

		[Fact]
		public void NotEqualToTodayKeepsTheOtherDays()
		{
			string city = "Day " + NewTag();
			InsertAccount("Today " + city, city);
			// Created at midnight seven days ago, so only this row differs from today's date.
			InsertAccount("Last week " + city, city, DateTime.Today.AddDays(-7));

			Query q = new Query();
			q.Select.Add(new SelectColumn("accounts", "name"));
			// The TODAY parameter is referred to as "[TODAY]" in the filter value; the test
			// expects NotEqual to drop the row created now, time of day included, and keep the
			// week-old one.
			q.Parameters.Add(new Parameter("TODAY", typeof(DateTime)));
			q.Where.Add(new Filter("city", Operator.Equal, city));
			q.Where.Add(new Filter("createDate", Operator.NotEqual, "[TODAY]"));

			DataTable t = Db.ExecuteQuery(q, "found").Tables["found"];

			Assert.Equal(1, t.Rows.Count);
			Assert.Equal("Last week " + city, t.Rows[0]["name"]);
		}

		[Fact]
		public void NonQueryInsertsUpdatesAndDeletes()
		{
			string name = "NQ " + NewTag();
			InsertAccount(name, "Paris");
			Assert.Equal("Paris", AccountsNamed(name).Rows[0]["city"]);

			NonQuery update = new NonQuery();
			update.Update = "accounts";
			update.Values.Add("city", "Rome");
			update.Where.Add(new Filter("name", Operator.Equal, name));
			// The update and the delete both select by the tagged name, so only this account
			// changes.
			Db.ExecuteNonQuery(update);
			Assert.Equal("Rome", AccountsNamed(name).Rows[0]["city"]);

			NonQuery delete = new NonQuery();
			delete.Delete = "accounts";
			delete.Where.Add(new Filter("name", Operator.Equal, name));
			Db.ExecuteNonQuery(delete);
			Assert.Equal(0, AccountsNamed(name).Rows.Count);
		}

		[Fact]
		public void FailureInsideThreadTransactionRollsEverythingBack()
		{
			string name = "TX " + NewTag();
			// An insert into a table that does not exist, which forces a DAOException after the
			// account has been inserted.
			NonQuery bad = new NonQuery();
			bad.Insert = "noSuchTable";
			bad.Values.Add("x", 1);

			Assert.Throws<DAOException>(delegate
			{
				try
				{
					TransactionManager.BeginThreadTransaction();
					InsertAccount(name, "Oslo");
					Db.ExecuteNonQuery(bad);
					TransactionManager.CommitThreadTransaction();
				}
				catch (DAOException)
				{
					// Rolls the thread's transaction back, then rethrows so that Assert.Throws
					// still sees the exception.
					TransactionManager.RollbackThreadTransaction();
					throw;
				}
			});

			// The account inserted inside the transaction must be gone as well.
			Assert.Equal(0, AccountsNamed(name).Rows.Count);
		}

		/// <summary>
		/// The paged Find of the 008 DAOs (FindOperations is internal to msCRMBO).
		/// </summary>
		static DataSet PagedFind(FilterBase filter, OrderBy orderBy, LoadMode mode, string table, string[] columns,
			string resultName, int start, int count, out int total)
		{
			// Finds the internal FindOperations type by name and takes the public static Find with
			// 11 parameters; if several matched, the last one would win.
			Type findOperations = typeof(DAOManager).Assembly.GetType("mivilio.CRM.Data.DAO.Common.FindOperations");
			MethodInfo find = null;
			foreach (MethodInfo m in findOperations.GetMethods(BindingFlags.Public | BindingFlags.Static))
				if (m.Name == "Find" && m.GetParameters().Length == 11)
					find = m;
			// The last slot stands for the out total; Invoke writes the result back into args[10],
			// and it is read from there.
			object[] args = new object[] { null, filter, orderBy, null, mode, table, columns, resultName, start, count, 0 };
			try
			{
				DataSet ds = (DataSet)find.Invoke(null, args);
				total = (int)args[10];
				return ds;
			}
			catch (TargetInvocationException ex)
			{
				// Rethrows the inner exception so that callers see the DAOException, or whatever
				// Find threw, instead of TargetInvocationException.
				throw ex.InnerException;
			}
		}
	}
}
