/*
 * Checks the licence provider's refusals: with no licence file, GetLicense throws
 * InvalidLicenseException with a fixed message. A file whose signature cannot be verified is
 * refused on two calls in a row, so the first refusal is not cached as a pass, and the finally
 * block removes that file again.
 */
using System.IO;
using mivilio.CRM.Licensing;
using mivilio.CRM.Licensing.Exceptions;
using Xunit;

namespace mivilio.CRM.Tests
{
	[Collection("Licence")]
	public class LicensingTests
	{
		[Fact]
		public void NoLicenceFileIsRefused()
		{
			LicenceState.None();
			InvalidLicenseException ex = Assert.Throws<InvalidLicenseException>(delegate { CRMWebLicenseProvider.GetLicense(); });
			Assert.Equal("No license available!", ex.Message);
		}

		[Fact]
		public void UnverifiedLicenceFileIsRefusedOnEveryCall()
		{
			LicenceState.None();
			File.WriteAllText(LicenceState.LicenceFile,
				"<LICENSE><ITEM name=\"UsersLimit\" value=\"\"/><ITEM name=\"Signature\" value=\"AAAA\"/></LICENSE>");
			try
			{
				Assert.Throws<InvalidLicenseException>(delegate { CRMWebLicenseProvider.GetLicense(); });
				Assert.Throws<InvalidLicenseException>(delegate { CRMWebLicenseProvider.GetLicense(); });
			}
			finally
			{
				LicenceState.None();
			}
		}
	}
}
