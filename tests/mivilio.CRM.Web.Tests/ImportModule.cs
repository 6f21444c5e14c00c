// Test-only: lives in the test copy of the site (build/out/site-test, made by build/test.sh, which adds it to that copy's
// web.config beside LicenceModule), never in the product, its start or its web.config. The import page reads an uploaded CSV file through
// the ODBC text driver (OdbcCSVReader), which Mono does not have. While the file App_Data/import.csv exists, the next
// post of the page's Next button on its upload step finds in the session what a read upload leaves there: the file's
// lines as rows of text columns F1, F2, ... (the header line too, ColNameHeader=False) and the chosen record type.
// The file is then taken away.
using System;
using System.Data;
using System.IO;
using System.Web;

namespace mivilio.CRM.Web.Tests
{
	public class ImportModule : IHttpModule
	{
		public static string Marker
		{
			get { return Path.Combine(HttpRuntime.AppDomainAppPath, Path.Combine("App_Data", "import.csv")); }
		}

		public void Init(HttpApplication application)
		{
			application.PostAcquireRequestState += new EventHandler(PostAcquireRequestState);
		}

		public void Dispose()
		{
		}

		static void PostAcquireRequestState(object sender, EventArgs e)
		{
			HttpContext context = ((HttpApplication)sender).Context;
			if (context.Session == null || context.Request.Form["btnNextSelectProperties"] == null || !File.Exists(Marker))
				return;
			string[] lines = File.ReadAllLines(Marker);
			File.Delete(Marker);

			DataSet ds = new DataSet();
			DataTable table = ds.Tables.Add("import");
			foreach (string line in lines)
			{
				string[] values = line.Split(',');
				while (table.Columns.Count < values.Length)
					table.Columns.Add("F" + (table.Columns.Count + 1), typeof(string));
				table.Rows.Add(values);
			}
			context.Session["ImportData"] = ds;
			context.Session["ImportDataType"] = context.Request.Form["ddlBOTypes"];
		}
	}
}
