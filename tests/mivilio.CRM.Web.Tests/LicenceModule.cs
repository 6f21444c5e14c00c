// Test-only: lives in the test copy of the site (build/out/site-test, made by build/test.sh), never in the product,
// its start or its web.config. While the marker App_Data/licence.passed exists, it puts into CRMWebLicenseProvider's
// cache the state that a passed licence check leaves (LicenceState.Passed; a number in the marker is the licence's
// users limit); while it does not, it takes it away (LicenceState.None), so the site runs as on a machine without a licence.
using System;
using System.IO;
using System.Web;
using mivilio.CRM.Tests;

namespace mivilio.CRM.Web.Tests
{
	public class LicenceModule : IHttpModule
	{
		static readonly object Lock = new object();
		static string _passed;

		public static string Marker
		{
			get { return Path.Combine(HttpRuntime.AppDomainAppPath, Path.Combine("App_Data", "licence.passed")); }
		}

		public void Init(HttpApplication application)
		{
			application.BeginRequest += new EventHandler(BeginRequest);
		}

		public void Dispose()
		{
		}

		static void BeginRequest(object sender, EventArgs e)
		{
			// Requests run at once, and the lock keeps the read of the marker and the update of
			// _passed together.
			lock (Lock)
			{
				// Trim ignores a trailing newline in the marker.
				string passed = File.Exists(Marker) ? File.ReadAllText(Marker).Trim() : null;
				int usersLimit;
				// Passed is set again only when the marker's text changes, and text that is not a
				// number gives -1 as the users limit. With no marker, the state is cleared on the
				// request after it goes, and on every request while LicenceState.LicenceFile
				// exists.
				if (passed != null && passed != _passed) LicenceState.Passed(int.TryParse(passed, out usersLimit) ? usersLimit : -1, -1, -1, false);
				else if (passed == null && (_passed != null || File.Exists(LicenceState.LicenceFile))) LicenceState.None();
				_passed = passed;
			}
		}
	}
}
