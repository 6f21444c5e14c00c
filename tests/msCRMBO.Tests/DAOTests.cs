/*
 * Runs the record data-access objects end to end against the database as the seeded administrator,
 * behind a licence check that passes. The constructor puts a passing licence in the provider's
 * cache before logging on, and Dispose clears it again, so xUnit's fresh instance per test starts
 * licensed and leaves nothing behind. The helpers build a new record's DataSet from the schema
 * embedded in the data assembly, add RelatedTo rows, create records and return their IDs, and
 * search through IFindOperations. The theory reaches each DAO family through the DAOManager
 * property named after the type. The facts cover related lists, lead conversion, custom
 * properties, and the licence and account-limit refusals.
 */
using System;
using System.Data;
using mivilio.CRM.Data.DAO;
using mivilio.CRM.Data.MetaData;
using mivilio.CRM.Data.DAO.Exceptions;
using mivilio.CRM.Data.View;
using mivilio.CRM.Licensing.Exceptions;
using mivilio.CRM.Security;
using Xunit;

namespace mivilio.CRM.Tests
{
	/// <summary>
	/// The record DAOs (007 interfaces, 008 classes, DAOManager) against the SQL Server stand-in,
	/// behind the licence check, as the seeded administrator.
	/// </summary>
	[Collection("Licence")]
	public class DAOTests : IDisposable
	{
		/// <summary>
		/// The user returned by logging on as admin; every DAO call in this class passes it as the
		/// acting user.
		/// </summary>
		ICRMUser _admin;

		public DAOTests()
		{
			// The licence goes into the cache before the logon, so that everything from here on
			// runs behind a passed check.
			LicenceState.Passed();
			_admin = CRMUser.GetCRMUser("admin", "admin");
		}

		public void Dispose()
		{
			// Deletes the licence file and empties the cache, so the next test, here or in another
			// class, starts unlicensed.
			LicenceState.None();
		}

		#region Helpers

		/// <summary>
		/// Calls GetInstance on every read instead of holding the manager in a field.
		/// </summary>
		static DAOManager DAO
		{
			get { return DAOManager.GetInstance(); }
		}

		/// <summary>A new object's DataSet as the business objects build it (the type's embedded schema), with the given column values.</summary>
		static DataSet NewData(string type, params object[] nameValues)
		{
			DataSet ds = new DataSet();
			// The resource name is built from the type: "Account" reads the resource ending in
			// Schema.AccountSchema.xml, and the first table of that schema receives the row.
			ds.ReadXmlSchema(typeof(DAOManager).Assembly.GetManifestResourceStream("mivilio.CRM.Data.Schema." + type + "Schema.xml"));
			DataRow row = ds.Tables[0].NewRow();
			// nameValues alternates column name and value, so ("name", "Acme") sets row["name"] to
			// "Acme"; an odd count makes nameValues[i + 1] throw IndexOutOfRangeException.
			for (int i = 0; i < nameValues.Length; i += 2)
				row[(string)nameValues[i]] = nameValues[i + 1];
			ds.Tables[0].Rows.Add(row);
			return ds;
		}

		/// <summary>Relates a new activity or attachment to the object it belongs to.</summary>
		static DataSet RelatedTo(DataSet ds, string masterID, string masterType)
		{
			// Values go in the RelatedTo table's column order: the master's ID, then its full type
			// name, as in "mivilio.CRM.Data.Account" below.
			ds.Tables["RelatedTo"].Rows.Add(new object[] { masterID, masterType });
			return ds;
		}

		static string IDColumn(DataSet ds)
		{
			// Record tables key on uniqueID; any table without that column is taken to key on
			// templateID.
			return ds.Tables[0].Columns.Contains("uniqueID") ? "uniqueID" : "templateID";
		}

		string Create(IDataObject dao, DataSet data)
		{
			DataSet created = dao.Create(_admin, data);
			// Create hands back the stored record, and its ID is read from the first row of the
			// returned first table.
			return (string)created.Tables[0].Rows[0][IDColumn(created)];
		}

		static bool Contains(DataSet ds, string column, string id)
		{
			foreach (DataRow row in ds.Tables[0].Rows)
				if (id.Equals(row[column]))
					return true;
			return false;
		}

		bool Found(IDataObject dao, string column, object value, string id)
		{
			// A single equality filter, with only unique IDs loaded; the ID is then looked for in
			// whatever the result's first column is called.
			DataSet ds = ((IFindOperations)dao).Find(_admin, new Filter(column, Operator.Equal, value), null, null, LoadMode.UniqueIDs);
			return Contains(ds, ds.Tables[0].Columns[0].ColumnName, id);
		}

		static IDataObject Family(string type)
		{
			// Reads the DAOManager property named type + "DAO", so "Task" gives TaskDAO; a type
			// without such a property makes GetProperty return null and the call throw.
			return (IDataObject)typeof(DAOManager).GetProperty(type + "DAO").GetValue(DAO, null);
		}

		#endregion

		/// <summary>
		/// Each DAO family: create, read, find with a filter, update with the version check, remove (or mark deleted).
		/// </summary>
		[Theory]
		[InlineData("Account", "name")]
		[InlineData("Contact", "lastName")]
		[InlineData("Lead", "lastName")]
		[InlineData("Task", "subject")]
		[InlineData("Event", "subject")]
		[InlineData("Note", "subject")]
		[InlineData("Document", "name")]
		[InlineData("Opportunity", "name")]
		[InlineData("Order", "name")]
		[InlineData("Campaign", "name")]
		[InlineData("Case", "subject")]
		[InlineData("Product", "name")]
		[InlineData("PriceList", "name")]
		[InlineData("Report", "name")]
		[InlineData("PageLayout", "name")]
		[InlineData("EmailTemplate", "templateName")]
		[InlineData("Survey", "name")]
		[InlineData("SurveyQuestion", "subject")]
		[InlineData("SurveyResponse", "surveyID")]
		[InlineData("Solution", "name")]
		public void RecordRoundTrip(string type, string column)
		{
			IDataObject dao = Family(type);
			// A fresh value per run, such as "Account 3f2a…", so that finds cannot match rows left
			// by earlier runs.
			string value = type + " " + Guid.NewGuid().ToString("N");
			DataSet data = NewData(type, column, value);

			string id = Create(dao, data);
			DataSet read = dao.GetData(_admin, id);
			Assert.Equal(value, read.Tables[0].Rows[0][column]);
			if (dao is IFindOperations)
			{
				Assert.True(Found(dao, column, value, id));
				// Searching for the value with "x" appended must miss, which shows that Find
				// matches exactly rather than by prefix.
				Assert.False(Found(dao, column, value + "x", id));
			}

			// A second copy is read before the update, so it still carries the old updateDate.
			DataSet stale = dao.GetData(_admin, id);
			read.Tables[0].Rows[0][column] = value + " changed";
			// Update returns the new timestamp that the stale copy is measured against.
			DateTime updated = dao.Update(_admin, read);
			Assert.Equal(value + " changed", dao.GetData(_admin, id).Tables[0].Rows[0][column]);
			// One second before the stored timestamp makes the copy older than the row, so its
			// update must be refused with ObjectOutOfDateException.
			stale.Tables[0].Rows[0]["updateDate"] = updated.AddSeconds(-1);
			Assert.Throws<ObjectOutOfDateException>(delegate { dao.Update(_admin, stale); });

			// After removal, searchable families must no longer find the changed value; the others
			// must throw DAOException when the record is read.
			dao.Remove(_admin, id);
			if (dao is IFindOperations)
				Assert.False(Found(dao, column, value + " changed", id));
			else
				Assert.Throws<DAOException>(delegate { dao.GetData(_admin, id); });
		}

		/// <summary>An event created for another user (addeditevent.aspx's Assigned to) keeps that owner.</summary>
		[Fact]
		public void EventKeepsTheOwnerItIsCreatedFor()
		{
			// A random GUID that cannot be the administrator, so the assertion fails if Create
			// replaces ownerID with the acting user.
			string owner = Guid.NewGuid().ToString();
			string id = Create(Family("Event"), NewData("Event", "subject", "Assigned " + owner, "ownerID", owner));
			Assert.Equal(owner, Family("Event").GetData(_admin, id).Tables[0].Rows[0]["ownerID"]);
		}

		[Fact]
		public void AccountReadsItsContactsOpportunitiesOrdersActivitiesNotesAndAttachments()
		{
			string account = Create(DAO.AccountDAO, NewData("Account", "name", "Related " + Guid.NewGuid().ToString("N")));
			string contact = Create(DAO.ContactDAO, NewData("Contact", "lastName", "Doe", "accountID", account));
			string opportunity = Create(DAO.OpportunityDAO, NewData("Opportunity", "name", "Deal", "accountID", account));
			DataSet order = NewData("Order", "name", "Order", "accountID", account);
			string orderID = Create(DAO.OrderDAO, order);
			// The open and the done task differ only in isCompleted, so the open and completed
			// lists must split on that flag.
			string open = Create(DAO.TaskDAO, RelatedTo(NewData("Task", "subject", "Call", "isCompleted", false, "dateDue", DateTime.Now),
				account, "mivilio.CRM.Data.Account"));
			string done = Create(DAO.TaskDAO, RelatedTo(NewData("Task", "subject", "Mail", "isCompleted", true, "dateDue", DateTime.Now),
				account, "mivilio.CRM.Data.Account"));
			string note = Create(DAO.NoteDAO, RelatedTo(NewData("Note", "subject", "Note"), account, "mivilio.CRM.Data.Account"));
			string document = Create(DAO.DocumentDAO, RelatedTo(NewData("Document", "name", "offer.pdf"), account, "mivilio.CRM.Data.Account"));

			Assert.True(Contains(DAO.AccountDAO.GetContacts(_admin, account), "uniqueID", contact));
			Assert.True(Contains(DAO.AccountDAO.GetOpportunities(_admin, account), "uniqueID", opportunity));
			Assert.True(Contains(DAO.AccountDAO.GetOrders(_admin, account), "uniqueID", orderID));
			DataSet openActivities = DAO.AccountDAO.GetOpenActivities(_admin, account);
			Assert.True(Contains(openActivities, "uniqueID", open));
			Assert.False(Contains(openActivities, "uniqueID", done));
			Assert.True(Contains(DAO.AccountDAO.GetCompletedActivities(_admin, account), "uniqueID", done));
			Assert.True(Contains(DAO.AccountDAO.GetNotes(_admin, account), "uniqueID", note));
			Assert.True(Contains(DAO.AccountDAO.GetAttachments(_admin, account), "uniqueID", document));

			// The removed contact must drop out of the account's contact list.
			DAO.ContactDAO.Remove(_admin, contact);
			Assert.False(Contains(DAO.AccountDAO.GetContacts(_admin, account), "uniqueID", contact));
		}

		[Fact]
		public void SurveyReadsItsQuestionsAndResponses()
		{
			string survey = Create(DAO.SurveyDAO, NewData("Survey", "name", "Satisfaction"));
			// The question and the response point to the survey through surveyID, and that column
			// is what GetQuestions and GetResponses are checked against.
			string question = Create(DAO.SurveyQuestionDAO, NewData("SurveyQuestion", "subject", "Happy?", "type", 0, "surveyID", survey));
			string response = Create(DAO.SurveyResponseDAO, NewData("SurveyResponse", "surveyID", survey));

			Assert.True(Contains(DAO.SurveyDAO.GetQuestions(_admin, survey), "uniqueID", question));
			Assert.True(Contains(DAO.SurveyDAO.GetResponses(_admin, survey), "uniqueID", response));
		}

		[Fact]
		public void LeadConversionCreatesAccountAndContactAndMovesTheActivities()
		{
			string company = "Lead Co " + Guid.NewGuid().ToString("N");
			string lead = Create(DAO.LeadDAO, NewData("Lead", "firstName", "Ann", "lastName", "Lee", "companyName", company, "email", "ann@example.com"));
			string task = Create(DAO.TaskDAO, RelatedTo(NewData("Task", "subject", "Follow up", "isCompleted", false, "dateDue", DateTime.Now),
				lead, "mivilio.CRM.Data.Lead"));

			// Both DataSets start as null and are filled by Convert through its ref parameters.
			DataSet contactDS = null;
			DataSet accountDS = null;
			DAO.LeadDAO.Convert(_admin, lead, ref contactDS, true, null, ref accountDS);

			// The account takes its name from the lead's companyName and the contact its email;
			// the contact's accountID must point to the new account.
			DataRow account = accountDS.Tables[0].Rows[0];
			DataRow contact = contactDS.Tables[0].Rows[0];
			Assert.Equal(company, account["name"]);
			Assert.Equal("ann@example.com", contact["email"]);
			Assert.Equal(account["uniqueID"], contact["accountID"]);
			// The converted lead can neither be read nor found by its last name.
			Assert.Throws<DAOException>(delegate { DAO.LeadDAO.GetData(_admin, lead); });
			Assert.False(Found(DAO.LeadDAO, "lastName", "Lee", lead));
			Assert.True(Found(DAO.AccountDAO, "name", company, (string)account["uniqueID"]));
			Assert.True(Contains(DAO.AccountDAO.GetContacts(_admin, (string)account["uniqueID"]), "uniqueID", (string)contact["uniqueID"]));
			// The task that was related to the lead must now be among the contact's open
			// activities.
			Assert.True(Contains(DAO.ContactDAO.GetOpenActivities(_admin, (string)contact["uniqueID"]), "uniqueID", task));
		}

		[Fact]
		public void CustomPropertyIsWrittenWithTheRecordAndChangedByItsUpdate()
		{
			CRMMetaDataManager manager = new CRMMetaDataManager(_admin);
			string key = "udf" + Guid.NewGuid().ToString("N").Substring(0, 8);
			CRMProperty property = manager.CreatePropertyDefinition();
			property.BeginEdit();
			property.Datatype = manager.FindDatatype("string");
			property.Key = key;
			property.DisplayName = "Region";
			property.EndEdit();
			// The definition is made for Contact only; the finally block deletes it even when an
			// assertion fails, so no definition outlives the test.
			manager.CreateProperty(property, new string[] { "Contact" });
			try
			{
				DataSet data = NewData("Contact", "lastName", "Custom");
				// Custom values travel in a table named customProperties, one row per property key
				// with a CRMValue beside it.
				DataTable custom = data.Tables.Add("customProperties");
				custom.Columns.Add("propertyKey", typeof(string));
				custom.Columns.Add("propertyValue", typeof(CRMValue));
				custom.Rows.Add(new object[] { key, CRMValue.CreateInstance(property.Datatype, "North") });
				string id = Create(DAO.ContactDAO, data);

				DataSet read = DAO.ContactDAO.GetData(_admin, id);
				Assert.Equal("North", ((CRMValue)read.Tables["customProperties"].Rows[0]["propertyValue"]).GetValue());
				read.Tables["customProperties"].Rows[0]["propertyValue"] = CRMValue.CreateInstance(property.Datatype, "South");
				DAO.ContactDAO.Update(_admin, read);
				DataTable changed = DAO.ContactDAO.GetData(_admin, id).Tables["customProperties"];
				// Exactly one row after the update shows that the stored value was changed in
				// place rather than a second row added.
				Assert.Equal(1, changed.Rows.Count);
				Assert.Equal("South", ((CRMValue)changed.Rows[0]["propertyValue"]).GetValue());
			}
			finally
			{
				manager.DeleteProperty(key, true);
			}
		}

		[Fact]
		public void AccountAndLeadCreationStopAtTheLicenceCheck()
		{
			// Clears the licence that the constructor set; both DAOs must wrap the resulting
			// InvalidLicenseException in a DAOException.
			LicenceState.None();
			DAOException account = Assert.Throws<DAOException>(delegate { DAO.AccountDAO.Create(_admin, NewData("Account", "name", "No licence")); });
			Assert.IsType<InvalidLicenseException>(account.InnerException);
			DAOException lead = Assert.Throws<DAOException>(delegate { DAO.LeadDAO.Create(_admin, NewData("Lead", "lastName", "No licence")); });
			Assert.IsType<InvalidLicenseException>(lead.InnerException);
		}

		[Fact]
		public void AccountCreationIsRefusedPastTheAccountLimit()
		{
			Query count = new Query();
			count.Select.Add(new SelectColumn(AggregateFunc.Count, "accounts", "uniqueID", "ACCOUNTS_COUNT"));
			// COUNT over accounts.uniqueID gives the number of stored accounts, whatever earlier
			// tests left behind.
			int accounts = Convert.ToInt32(DAO.Database.ExecuteQuery(count, "AccountsCount").Tables[0].Rows[0][0]);

			// The account limit equals the current count, so with 12 accounts the limit is 12 and
			// a 13th is refused.
			LicenceState.Passed(-1, accounts, -1, false);
			// the business objects turn it into BusinessObjectsLimitReachedException, which the pages show
			Assert.Throws<LimitReachedException>(delegate { DAO.AccountDAO.Create(_admin, NewData("Account", "name", "Over " + Guid.NewGuid().ToString("N"))); });

			// With the limit one higher, 13 in that example, the next account is accepted.
			LicenceState.Passed(-1, accounts + 1, -1, false);
			Create(DAO.AccountDAO, NewData("Account", "name", "Last " + Guid.NewGuid().ToString("N")));
		}
	}
}
