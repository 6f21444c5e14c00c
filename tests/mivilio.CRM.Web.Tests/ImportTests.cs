/*
 * Drives the CSV import wizard of the test site through its steps: upload, column mapping with row
 * selection, options, and the import result. Each step is recognised by the id of the visible
 * panel: pwUpload, pwSelectProperties, pwSelectOptions or pwImport. Upload builds the multipart
 * request itself, reuses the client's cookies so the post belongs to the same session, and leaves
 * the response as the client's current page. UploadedFile chains the upload with the page's Next
 * button, and MapAndCheck fills in the mapping step. The tests then check the page's messages and
 * whether rows reached the contacts or accounts tables.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using Xunit;

namespace mivilio.CRM.Web.Tests
{
	/// <summary>
	/// Importing records from a CSV file (admin/data/import.aspx) through the running test copy of the site.
	/// </summary>
	public class ImportTests
	{
		/// <summary>Posts the import page's form as multipart/form-data with a file in impFile, as a browser uploads.</summary>
		static void Upload(SiteClient site, string boType, string fileName, string content)
		{
			NameValueCollection form = new NameValueCollection();
			// Only hidden inputs written with attributes in the order type, name, id, value are
			// picked up, and their values are HTML-decoded before posting.
			foreach (Match m in Regex.Matches(site.Html, "<input type=\"hidden\" name=\"([^\"]+)\" id=\"[^\"]*\" value=\"([^\"]*)\""))
				form[m.Groups[1].Value] = HttpUtility.HtmlDecode(m.Groups[2].Value);
			form["ddlBOTypes"] = boType;
			form["btnUpload"] = "Upload";
			// A random boundary separates the parts. Every form field becomes one part, and the
			// file goes last, followed by the closing boundary with its trailing "--". For
			// example, btnUpload becomes "--<boundary>", then the Content-Disposition header with
			// name="btnUpload", a blank line and "Upload".
			string boundary = "----import" + Guid.NewGuid().ToString("N");
			StringBuilder body = new StringBuilder();
			foreach (string key in form.Keys)
				body.Append("--").Append(boundary).Append("\r\nContent-Disposition: form-data; name=\"").Append(key).Append("\"\r\n\r\n").Append(form[key]).Append("\r\n");
			body.Append("--").Append(boundary).Append("\r\nContent-Disposition: form-data; name=\"impFile\"; filename=\"").Append(fileName)
				.Append("\"\r\nContent-Type: text/csv\r\n\r\n").Append(content).Append("\r\n--").Append(boundary).Append("--\r\n");

			HttpWebRequest request = (HttpWebRequest)WebRequest.Create(site.Url);
			// The private _cookies field of SiteClient is read by reflection, so this request
			// carries the same session cookies as the client's own requests.
			request.CookieContainer = (CookieContainer)typeof(SiteClient).GetField("_cookies", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(site);
			request.Method = "POST";
			request.ContentType = "multipart/form-data; boundary=" + boundary;
			byte[] bytes = Encoding.UTF8.GetBytes(body.ToString());
			using (Stream s = request.GetRequestStream()) s.Write(bytes, 0, bytes.Length);
			using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
			using (StreamReader reader = new StreamReader(response.GetResponseStream()))
			{
				// ResponseUri is the address after any redirect, so later posts go to the page
				// actually shown.
				site.Url = response.ResponseUri;
				site.Html = reader.ReadToEnd();
			}
		}

		/// <summary>Opens the import of the given type, uploads the lines as a CSV file and goes on to the mapping step.</summary>
		static void UploadedFile(SiteClient site, string boType, string lines)
		{
			site.Get("/admin/data/import.aspx?bot=" + boType);
			Upload(site, boType, "import.csv", lines);
			// After the upload the client is still on import.aspx, whose Next button moves to the
			// mapping step.
			CRMSite.Submit(site, CRMSite.Form("btnNextSelectProperties", "Next"));
		}

		/// <summary>Maps the file's columns to the given fields (in column order), checks the given rows (0 = the file's first line) and goes on.</summary>
		static void MapAndCheck(SiteClient site, string[] fields, params int[] rows)
		{
			NameValueCollection form = CRMSite.Form("btnNextSelectOptions", "Next");
			// Column i of the file maps to the header dropdown ddlProps_(i+1): {"FirstName",
			// "LastName"} sets ddlProps_1 to FirstName and ddlProps_2 to LastName. Row r is
			// checked through Item<r>$chkItem, and when no rows are given nothing is checked.
			for (int i = 0; i < fields.Length; i++)
				form["rgrSelectProperties$Header$ddlProps_" + (i + 1)] = fields[i];
			foreach (int row in rows)
				form["rgrSelectProperties$Item" + row + "$chkItem"] = "on";
			CRMSite.Submit(site, form);
		}

		[Fact]
		public void ContactsOfTheCheckedRowsAreImported()
		{
			SiteClient site = CRMSite.Administrator();
			string anna = CRMSite.Unique("Smith"), bob = CRMSite.Unique("Jones");
			// Three lines: a header, then two data rows. Anna's last name is quoted because it
			// holds a comma. Checking rows 1 and 2 leaves out the header, hence "2 of 3" and no
			// contact with the last name "Last name".
			UploadedFile(site, "Contact", "First name,Last name,E-mail\r\nAnna,\"" + anna + ", Jr.\",anna@example.com\r\nBob," + bob + ",bob@example.com\r\n");
			// The quoted field is shown whole, comma included, in the preview cell's title.
			Assert.Contains("title=\"" + anna + ", Jr.\"", site.Html);
			MapAndCheck(site, new string[] { "FirstName", "LastName", "Email" }, 1, 2);

			Assert.Contains("id=\"pwImport\"", site.Html);
			Assert.Contains("2 of 3 rows were selected for import.", site.Html);
			Assert.Contains("Rows with errors: 0", site.Html);
			Assert.Equal("anna@example.com", CRMSite.Scalar("SELECT email FROM contacts WHERE lastName = @p", anna + ", Jr."));
			Assert.Equal("Bob", CRMSite.Scalar("SELECT firstName FROM contacts WHERE lastName = @p", bob));
			Assert.Null(CRMSite.Scalar("SELECT uniqueID FROM contacts WHERE lastName = @p", "Last name"));
		}

		[Fact]
		public void ImportWithoutTheMandatoryFieldIsRefused()
		{
			SiteClient site = CRMSite.Administrator();
			string first = CRMSite.Unique("Nameless");
			// With LastName not mapped, the wizard stays on the mapping step and stores nothing.
			UploadedFile(site, "Contact", first + ",nobody@example.com");
			MapAndCheck(site, new string[] { "FirstName", "Email" }, 0);

			Assert.Contains("id=\"pwSelectProperties\"", site.Html);
			Assert.Contains("must be selected for import!", site.Html);
			Assert.Null(CRMSite.Scalar("SELECT uniqueID FROM contacts WHERE firstName = @p", first));
		}

		[Fact]
		public void RefusalsShowOnSeparateLines()
		{
			SiteClient site = CRMSite.Administrator();
			UploadedFile(site, "Contact", "Una,Nobody");
			MapAndCheck(site, new string[] { "FirstName" });

			// The two refusals are joined by a single <br> with nothing else between them.
			Assert.Contains("LastName must be selected for import!<br>You must select at least one row for import!", site.Html);
		}

		[Fact]
		public void ImportWithoutCheckedRowsIsRefused()
		{
			SiteClient site = CRMSite.Administrator();
			string last = CRMSite.Unique("Unchecked");
			UploadedFile(site, "Contact", "Una," + last);
			MapAndCheck(site, new string[] { "FirstName", "LastName" });

			Assert.Contains("You must select at least one row for import!", site.Html);
			Assert.Null(CRMSite.Scalar("SELECT uniqueID FROM contacts WHERE lastName = @p", last));
		}

		/// <summary>A row whose date the contact does not take (the text goes to the property as it is) is reported; the other row is imported.</summary>
		[Fact]
		public void RowsThatCannotBeStoredAreReportedAndTheOthersImported()
		{
			SiteClient site = CRMSite.Administrator();
			string good = CRMSite.Unique("Born"), bad = CRMSite.Unique("Unborn");
			// The Birthdate column gets an empty value in the first row and the text "yesterday"
			// in the second. The second row, reported as row 2, fails while the first is stored.
			UploadedFile(site, "Contact", good + ",\n" + bad + ",yesterday");
			MapAndCheck(site, new string[] { "LastName", "Birthdate" }, 0, 1);

			Assert.Contains("Rows with errors: 1", site.Html);
			Assert.Contains("Some rows could not be imported.", site.Html);
			Assert.Contains(" at row 2", site.Html);
			Assert.NotNull(CRMSite.Scalar("SELECT uniqueID FROM contacts WHERE lastName = @p", good));
			Assert.Null(CRMSite.Scalar("SELECT uniqueID FROM contacts WHERE lastName = @p", bad));
		}

		/// <summary>Creating an account reads the licence: without a valid one the row is reported and nothing is stored.</summary>
		[Fact]
		public void AccountRowsStopAtTheLicenceCheck()
		{
			SiteClient site = CRMSite.Administrator();
			string name = CRMSite.Unique("Unlicensed company");
			UploadedFile(site, "Account", "Name\n" + name);
			// The licence marker file is removed after the upload but before mapping, so account
			// creation at import time runs without it. Row 1 is the first data line after the
			// header.
			File.Delete(Path.Combine(Environment.GetEnvironmentVariable("CRM_TEST_SITE"), Path.Combine("App_Data", "licence.passed")));
			MapAndCheck(site, new string[] { "Name" }, 1);

			Assert.Contains("Rows with errors: 1", site.Html);
			Assert.Contains("No license available! at row 1", site.Html);
			Assert.Null(CRMSite.Scalar("SELECT uniqueID FROM accounts WHERE name = @p", name));
		}

		[Fact]
		public void ContactsAccountIsCreatedOnTheOptionsStep()
		{
			SiteClient site = CRMSite.Administrator();
			string last = CRMSite.Unique("Worker"), company = CRMSite.Unique("Imported company");
			UploadedFile(site, "Contact", last + "," + company);
			MapAndCheck(site, new string[] { "LastName", "Account" }, 0);

			Assert.Contains("id=\"pwSelectOptions\"", site.Html);
			Assert.Contains("Create [" + company + "]", site.Html);
			Match combo = Regex.Match(site.Html, "<select name=\"([^\"]*rcbContent_1)\"");
			// Choosing "CREATE_" + company in the row's account combo creates that account on
			// import, and the contact is linked to it through accountID.
			CRMSite.Submit(site, CRMSite.Form(combo.Groups[1].Value, "CREATE_" + company, "btnNextImportResults", "Import"));

			Assert.Contains("id=\"pwImport\"", site.Html);
			string account = (string)CRMSite.Scalar("SELECT uniqueID FROM accounts WHERE name = @p", company);
			Assert.NotNull(account);
			Assert.Equal(account, CRMSite.Scalar("SELECT accountID FROM contacts WHERE lastName = @p", last));
		}

		[Fact]
		public void BackFromTheOptionsStepShowsTheFieldsOnce()
		{
			SiteClient site = CRMSite.Administrator();
			UploadedFile(site, "Contact", "Una," + CRMSite.Unique("Company"));
			MapAndCheck(site, new string[] { "LastName", "Account" }, 0);
			// Going back from the options step must rebuild the mapping grid only once, with the
			// file's first value still shown.
			CRMSite.Submit(site, CRMSite.Form("btnBackSelectProperties", "Back"));

			Assert.Contains("id=\"pwSelectProperties\"", site.Html);
			Assert.Equal(1, Regex.Matches(site.Html, "id=\"rgrSelectProperties\"").Count);
			Assert.Contains("title=\"Una\"", site.Html);
		}

		[Fact]
		public void ImportPageOpensOnTheTypeOfTheLink()
		{
			SiteClient site = CRMSite.Administrator();
			site.Get("/admin/data/import.aspx?bot=Contact");

			Assert.Contains("<option value=\"Contact\" selected=\"selected\">", site.Html);
			Assert.Contains("<option value=\"Lead\">", site.Html);
			Assert.Contains("name=\"impFile\"", site.Html);
		}

		/// <summary>The type chosen on the first step gives the fields of the second, though the page opened on Account.</summary>
		[Fact]
		public void FieldsOfTheChosenTypeAreOffered()
		{
			SiteClient site = CRMSite.Administrator();
			site.Get("/admin/data/import.aspx");
			// The page opens without a type. The Contact type posted with the upload decides the
			// mapping fields, so LastName is offered.
			Upload(site, "Contact", "import.csv", "Anna,Smith");
			CRMSite.Submit(site, CRMSite.Form("btnNextSelectProperties", "Next"));

			Assert.Contains("<option value=\"LastName\">", site.Html);
		}

		[Fact]
		public void FileThatIsNotCsvIsRefused()
		{
			SiteClient site = CRMSite.Administrator();
			site.Get("/admin/data/import.aspx?bot=Contact");
			// A .txt name is refused even though its content is CSV, and the wizard stays on the
			// upload panel.
			Upload(site, "Contact", "contacts.txt", "First name,Last name\r\nAnna,Smith\r\n");

			Assert.Contains("Please choose a .csv file.", site.Html);
			Assert.Contains("id=\"pwUpload\"", site.Html);
		}

		[Fact]
		public void NextWithoutUploadedFileIsRefused()
		{
			SiteClient site = CRMSite.Administrator();
			site.Get("/admin/data/import.aspx?bot=Contact");
			// Next with no file uploaded keeps the wizard on the upload panel.
			CRMSite.Submit(site, CRMSite.Form("btnNextSelectProperties", "Next"));

			Assert.Contains("You must first upload a file!", site.Html);
			Assert.Contains("id=\"pwUpload\"", site.Html);
		}
	}
}
