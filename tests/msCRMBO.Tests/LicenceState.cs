// Test-only: puts into CRMWebLicenseProvider's cache the state that a passed licence check
// leaves behind (DESIGN.md 5). Never part of the product, its start or its web.config.
using System;
using System.IO;
using System.Reflection;
using System.Xml;
using mivilio.CRM.Licensing;

namespace mivilio.CRM.Tests
{
	/// <summary>
	/// Works only through the provider's private static fields, so renaming them breaks every test
	/// that uses this class.
	/// </summary>
	public static class LicenceState
	{
		static readonly Type Provider = typeof(CRMWebLicenseProvider);

		/// <summary>The licence file's place, beside msCRMBO.dll.</summary>
		public static string LicenceFile
		{
			get
			{
				// CodeBase is a file URI. LocalPath turns it into a directory path the file calls
				// accept.
				string dir = Path.GetDirectoryName(new Uri(Provider.Assembly.CodeBase).LocalPath);
				return Path.Combine(dir, "mivilio.crmweb.lic");
			}
		}

		/// <summary>Behind the check: a licence with the given limits (-1 = none) is cached for the file beside the assembly.</summary>
		public static void Passed(int usersLimit, int accountsLimit, int leadsLimit, bool isDemo)
		{
			// A bool is formatted as "True" or "False". -1 means no limit.
			string xml = string.Format("<LICENSE><ITEM name=\"IsDemo\" value=\"{0}\"/><ITEM name=\"UsersLimit\" value=\"{1}\"/>" +
				"<ITEM name=\"AccountsLimit\" value=\"{2}\"/><ITEM name=\"LeadsLimit\" value=\"{3}\"/></LICENSE>",
				isDemo, usersLimit, accountsLimit, leadsLimit);
			// The file is written first, so the write time and length stored in the cache are read
			// from the file that actually exists.
			File.WriteAllText(LicenceFile, xml);
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(xml);
			// CRMWebLicense is built through its non-public constructor that takes an XmlDocument.
			object licence = typeof(CRMWebLicense).GetConstructor(BindingFlags.Instance | BindingFlags.NonPublic, null,
				new Type[] { typeof(XmlDocument) }, null).Invoke(new object[] { doc });
			FileInfo file = new FileInfo(LicenceFile);
			Set("_license", licence);
			Set("_fileCreateDate", file.LastWriteTime);
			Set("_fileSize", file.Length);
		}

		public static void Passed()
		{
			Passed(-1, -1, -1, false);
		}

		/// <summary>Back to a machine without a licence file.</summary>
		public static void None()
		{
			if (File.Exists(LicenceFile)) File.Delete(LicenceFile);
			Set("_license", null);
			Set("_fileCreateDate", DateTime.MinValue);
			Set("_fileSize", 0L);
		}

		static void Set(string field, object value)
		{
			Provider.GetField(field, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, value);
		}
	}
}
