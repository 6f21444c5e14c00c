/*
 * Drives the document pages of the test site over HTTP. Each result is checked three ways: the
 * page reached and its HTML, the rows in the documents and bo2bo tables, and the stored file under
 * App_Data/documents, which is named by the document's id. Upload posts the form of whatever page
 * was opened last, so callers must open documentupload.aspx first. They do this either directly
 * through AddDocument or through a record's new-attachment button. Upload then reads the new id
 * back by the name it was given. The site folder comes from the CRM_TEST_SITE environment
 * variable.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace mivilio.CRM.Web.Tests
{
	/// <summary>
	/// Documents through the running test copy of the site: upload (to a record), view, download, replace,
	/// edit, delete, the documents list and the documents of a record. The files go to the DocumentsStore folder.
	/// </summary>
	public class DocumentsTests
	{
		/// <summary>
		/// Root folder of the site under test. If CRM_TEST_SITE is unset this is null, and
		/// Path.Combine in StoredFile then throws ArgumentNullException.
		/// </summary>
		static readonly string SiteFolder = Environment.GetEnvironmentVariable("CRM_TEST_SITE");

		#region Helpers
		/// <summary>The stored file of a document.</summary>
		static string StoredFile(string id)
		{
			// The nested Combine calls build SiteFolder/App_Data/documents/<id>. The file name is
			// the bare id with no extension, so the path stays the same when a replacement file
			// changes the extension.
			return Path.Combine(SiteFolder, Path.Combine("App_Data", Path.Combine("documents", id)));
		}

		/// <summary>Uploads a document through documentupload.aspx (the page last opened) and returns its id.</summary>
		static string Upload(SiteClient site, string name, string fileName, string content)
		{
			site.PostBackFile(CRMSite.Form("_txtName", name, "_txtKeywords", "prices", "_txtDescription", "Our prices",
				"_cbxCategory", "General", "_btnSave", "Save"), "_inpFile", fileName, content);
			// The id is looked up by name, so callers pass names made by CRMSite.Unique to make
			// sure only one row matches.
			return (string)CRMSite.Scalar("SELECT uniqueID FROM documents WHERE name = @p", name);
		}

		static string AddDocument(SiteClient site, string name)
		{
			// The page must be opened first because Upload posts back whatever page the client
			// holds. After saving, the site shows vdoc.aspx, which the tests calling this rely on.
			site.Get("/doc/documentupload.aspx");
			return Upload(site, name, "prices.txt", "hello prices");
		}
		#endregion

		[Fact]
		public void DocumentIsUploadedToARecordAndListedThere()
		{
			SiteClient site = CRMSite.Administrator();
			string account = CRMSite.AddAccount(site, CRMSite.Unique("Docs"));
			site.Get("/viewaccount.aspx?id=" + account);
			// The account's attachment button leads to the upload page for that record, as the
			// next assertion confirms. The upload then links the new document to this account.
			site.Click("_assignedDocuments$_btnNewAttachment", new NameValueCollection());
			Assert.Equal("/doc/documentupload.aspx", site.Url.AbsolutePath);

			string name = CRMSite.Unique("Contract");
			string id = Upload(site, name, "contract.txt", "signed");

			Assert.NotNull(id);
			Assert.Equal("signed", File.ReadAllText(StoredFile(id)));
			Assert.Equal(".txt", CRMSite.Scalar("SELECT extension FROM documents WHERE uniqueID = @p", id));
			Assert.Equal("General", CRMSite.Scalar("SELECT category FROM documents WHERE uniqueID = @p", id));
			// In bo2bo the account is the master and the document is the slave.
			Assert.Equal(account, CRMSite.Scalar("SELECT masterBOGUID FROM bo2bo WHERE slaveBOGUID = @p", id));
			// back on the record, which lists it and downloads it
			Assert.Equal("/viewaccount.aspx", site.Url.AbsolutePath);
			Assert.Contains("doc/vdoc.aspx?id=" + id + "\">" + name + "</a>", site.Html);
			// The grid renders each download link as a __doPostBack call with HTML-encoded quotes.
			// [^&]* stops at the closing &#39;, so group 1 holds the event target of the row's
			// download button.
			Match download = Regex.Match(site.Html, "__doPostBack\\(&#39;(_assignedDocuments\\$_dgAttachments\\$[^&]*_lbtDownload)&#39;");
			site.Click(download.Groups[1].Value, new NameValueCollection());
			// The download response is the raw file content, so the whole HTML equals the uploaded
			// text.
			Assert.Equal("signed", site.Html);
		}

		[Fact]
		public void DocumentWithoutNameIsRefused()
		{
			SiteClient site = CRMSite.Administrator();
			site.Get("/doc/documentupload.aspx");
			site.PostBackFile(CRMSite.Form("_txtName", "", "_txtDescription", "no name", "_btnSave", "Save"), "_inpFile", "a.txt", "a");

			Assert.Equal("/doc/documentupload.aspx", site.Url.AbsolutePath);
			Assert.Contains("Please enter the document name.", site.Html);
			// The description is the only distinctive value posted, so it is what proves that no
			// document row was written.
			Assert.Null(CRMSite.Scalar("SELECT uniqueID FROM documents WHERE description = @p", "no name"));
		}

		[Fact]
		public void DocumentIsShownAndDownloaded()
		{
			SiteClient site = CRMSite.Administrator();
			string name = CRMSite.Unique("Price list");
			string id = AddDocument(site, name);

			Assert.Equal("/doc/vdoc.aspx", site.Url.AbsolutePath);
			Assert.Contains("<span id=\"_lblName\">" + name + "</span>", site.Html);
			Assert.Contains("<span id=\"_lblCategory\">General</span>", site.Html);
			Assert.Contains("<span id=\"_lblType\">.txt</span>", site.Html);

			// the view page's link sends the file and nothing else
			site.Click("_lnkDownload", new NameValueCollection());
			Assert.Equal("hello prices", site.Html);
			// getdoc.aspx, called directly by id, serves the same content without the view page's
			// postback.
			site.Get("/doc/getdoc.aspx?id=" + id);
			Assert.Equal("hello prices", site.Html);
		}

		[Fact]
		public void DocumentFileIsReplaced()
		{
			SiteClient site = CRMSite.Administrator();
			string id = AddDocument(site, CRMSite.Unique("Replaced"));

			site.Get("/doc/repdoc.aspx?id=" + id);
			// Only the update button and a new file are posted. The .csv name checks that the
			// stored extension follows the new file, while the id and the stored path stay the
			// same.
			site.PostBackFile(CRMSite.Form("_btnUpdate", "Update"), "_inpFile", "prices.csv", "a,b");

			Assert.Equal("/doc/vdoc.aspx", site.Url.AbsolutePath);
			Assert.Equal("a,b", File.ReadAllText(StoredFile(id)));
			Assert.Equal(".csv", CRMSite.Scalar("SELECT extension FROM documents WHERE uniqueID = @p", id));
		}

		[Fact]
		public void DocumentPropertiesAreEdited()
		{
			SiteClient site = CRMSite.Administrator();
			string id = AddDocument(site, CRMSite.Unique("Edited"));
			string name = CRMSite.Unique("Renamed");

			site.Get("/doc/epdoc.aspx?id=" + id);
			CRMSite.Submit(site, CRMSite.Form("_txtName", name, "_cbxCategory", "Contract", "_btnSave", "Save"));

			Assert.Equal("/doc/vdoc.aspx", site.Url.AbsolutePath);
			Assert.Equal(name, CRMSite.Scalar("SELECT name FROM documents WHERE uniqueID = @p", id));
			Assert.Equal("Contract", CRMSite.Scalar("SELECT category FROM documents WHERE uniqueID = @p", id));

			site.Get("/doc/epdoc.aspx?id=" + id);
			// An empty name is refused on the edit page too, and the name saved by the first edit
			// stays in place.
			CRMSite.Submit(site, CRMSite.Form("_txtName", "", "_btnSave", "Save"));
			Assert.Equal("/doc/epdoc.aspx", site.Url.AbsolutePath);
			Assert.Contains("Please enter the document name.", site.Html);
			Assert.Equal(name, CRMSite.Scalar("SELECT name FROM documents WHERE uniqueID = @p", id));
		}

		[Fact]
		public void DocumentIsDeletedWithItsFile()
		{
			SiteClient site = CRMSite.Administrator();
			string id = AddDocument(site, CRMSite.Unique("Deleted"));

			// AddDocument leaves the client on vdoc.aspx, so this posts that page's Delete button.
			CRMSite.Submit(site, CRMSite.Form("_btnDelete", "Delete"));

			// Deletion sets the isDeleted flag on the row, yet the stored file itself is removed.
			Assert.True(Convert.ToBoolean(CRMSite.Scalar("SELECT isDeleted FROM documents WHERE uniqueID = @p", id)));
			Assert.False(File.Exists(StoredFile(id)));
			Assert.Equal("/doc/documents.aspx", site.Url.AbsolutePath);
		}

		[Fact]
		public void DocumentsListShowsAndDeletes()
		{
			SiteClient site = CRMSite.Administrator();
			string name = CRMSite.Unique("Listed");
			string id = AddDocument(site, name);

			site.Get("/doc/documents.aspx");
			Assert.Contains("/doc/vdoc.aspx?id=" + id + "\">" + name + "</a>", site.Html);
			// The list's delete button calls AsyncRequest with its control name and the argument
			// "<id>|Document". Both are captured so the call can be replayed as a postback.
			Match delete = Regex.Match(site.Html, "AsyncRequest\\(&#39;([^&]*_ibtnDelete)&#39;,&#39;(" + id + "\\|Document)&#39;");
			Assert.True(delete.Success);

			// The selected-ids field is posted empty, so the event argument alone names the row to
			// delete.
			site.PostBack(CRMSite.Form("__EVENTTARGET", delete.Groups[1].Value, "__EVENTARGUMENT", delete.Groups[2].Value, "_dgDocuments__SelectedIDs", ""));
			Assert.True(Convert.ToBoolean(CRMSite.Scalar("SELECT isDeleted FROM documents WHERE uniqueID = @p", id)));
			Assert.False(File.Exists(StoredFile(id)));
			// The name is gone from the returned list, which shows the list is rebuilt after the
			// delete.
			Assert.DoesNotContain(name, site.Html);
		}
	}
}
