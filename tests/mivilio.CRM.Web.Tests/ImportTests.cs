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
			foreach (Match m in Regex.Matches(site.Html, "<input type=\"hidden\" name=\"([^\"]+)\" id=\"[^\"]*\" value=\"([^\"]*)\""))
				form[m.Groups[1].Value] = HttpUtility.HtmlDecode(m.Groups[2].Value);
			form["ddlBOTypes"] = boType;
			form["btnUpload"] = "Upload";
			string boundary = "----import" + Guid.NewGuid().ToString("N");
			StringBuilder body = new StringBuilder();
			foreach (string key in form.Keys)
				body.Append("--").Append(boundary).Append("\r\nContent-Disposition: form-data; name=\"").Append(key).Append("\"\r\n\r\n").Append(form[key]).Append("\r\n");
			body.Append("--").Append(boundary).Append("\r\nContent-Disposition: form-data; name=\"impFile\"; filename=\"").Append(fileName)
				.Append("\"\r\nContent-Type: text/csv\r\n\r\n").Append(content).Append("\r\n--").Append(boundary).Append("--\r\n");

			HttpWebRequest request = (HttpWebRequest)WebRequest.Create(site.Url);
			request.CookieContainer = (CookieContainer)typeof(SiteClient).GetField("_cookies", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(site);
			request.Method = "POST";
			request.ContentType = "multipart/form-data; boundary=" + boundary;
			byte[] bytes = Encoding.UTF8.GetBytes(body.ToString());
			using (Stream s = request.GetRequestStream()) s.Write(bytes, 0, bytes.Length);
			using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
			using (StreamReader reader = new StreamReader(response.GetResponseStream()))
			{
				site.Url = response.ResponseUri;
				site.Html = reader.ReadToEnd();
			}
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

		[Fact]
		public void FileThatIsNotCsvIsRefused()
		{
			SiteClient site = CRMSite.Administrator();
			site.Get("/admin/data/import.aspx?bot=Contact");
			Upload(site, "Contact", "contacts.txt", "First name,Last name\r\nAnna,Smith\r\n");

			Assert.Contains("Please choose a .csv file.", site.Html);
			Assert.Contains("id=\"pwUpload\"", site.Html);
		}

		[Fact]
		public void NextWithoutUploadedFileIsRefused()
		{
			SiteClient site = CRMSite.Administrator();
			site.Get("/admin/data/import.aspx?bot=Contact");
			CRMSite.Submit(site, CRMSite.Form("btnNextSelectProperties", "Next"));

			Assert.Contains("You must first upload a file!", site.Html);
			Assert.Contains("id=\"pwUpload\"", site.Html);
		}

		/// <summary>
		/// The page reads the file through the ODBC text driver (OdbcCSVReader and a Schema.ini written through kernel32),
		/// which Mono does not have: the upload ends with the page's own error and the wizard stays on its first step.
		/// </summary>
		[Fact]
		public void CsvFileStopsAtTheOdbcTextDriver()
		{
			SiteClient site = CRMSite.Administrator();
			site.Get("/admin/data/import.aspx?bot=Contact");
			Upload(site, "Contact", "contacts.csv", "First name,Last name\r\nAnna,Smith\r\n");

			Assert.Contains("An error occured importing data. Please verify that .csv file is valid.", site.Html);
			Assert.Contains("id=\"pwUpload\"", site.Html);
		}
	}
}
