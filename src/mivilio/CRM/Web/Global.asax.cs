/*
 * Holds application-wide settings, request helpers and the application and session event handlers.
 * Static fields are read from appSettings when the type is first used, and properties expose them;
 * two of these properties re-read config on each get. Session_Start gives each session a list for
 * recent business objects and a URL history. The PreRequestHandlerExecute handler wired in
 * InitializeComponent records each request's URL into that history and recreates it if it is
 * missing. AuthenticateRequest rebuilds the user principal from the forms ticket, and
 * Application_Error stores the last error in the session for the error page.
 */
#region Using
using System;
using System.Web;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Security.Principal;
using System.Threading;

using System.Resources;
using System.Reflection;
using System.IO;
using System.Configuration;

using System.Web.Security;
using System.Web.Caching;
using mivilio.CRM.Data;
using mivilio.CRM.Security;
using mivilio.CRM.Web.UI;
using mivilio.CRM.Web.utils;
#endregion

namespace mivilio.CRM.Web
{
	public class Global : System.Web.HttpApplication
	{
        /// <summary>
        /// These are key names for session or application entries. They are static fields, not
        /// constants, so they can be reassigned at run time.
        /// </summary>
        public static string ImportDataKey = "ImportData";
        public static string ImportDataTypeKey = "ImportDataType";
        public static string AttachedFilesKey = "AttachedFiles";
        public static string ValidAttachments = "ValidAttachments";
        public static string DataSourceKey = "DataSource";
        public static string TempFolderArrayKey = "TempFolderArray";
        public static string OpenActivitiesKey = "OpenActivities";
        public static string HistoryActivitiesKey = "HistoryActivities";

		#region Parameters
		/// <summary>
		/// This is the default when MaxRecentVisitedBOs is not set in config. The property
		/// overwrites it each time it reads a valid setting.
		/// </summary>
		private static int _maxRecentVisitedBOs = 5;
		/// <summary>
		/// These initializers run once, when the type is first touched. If int.Parse throws on a
		/// missing or non-numeric key, the type initializer fails and every later use of Global
		/// throws a TypeInitializationException.
		/// </summary>
		private static int _maxNoOfExternalAttachments = int.Parse(ConfigurationSettings.AppSettings["MaxNoOfExternalAttachments"]);
		private static int _maxAttachmentSize = int.Parse(ConfigurationSettings.AppSettings["MaxAttachmentSizeMB"]);
		private static string _emailAttachmentsFolder = ConfigurationSettings.AppSettings["EmailAttachmentsFolder"];
		private static string _temporaryUploadsFolder = ConfigurationSettings.AppSettings["TemporaryUploads"];
		private static string _connectionString = ConfigurationSettings.AppSettings["ConnectionString"];
		private static string _dateFormat = ConfigurationSettings.AppSettings["DateFormat"];
		/// <summary>
		/// The comparison is case-insensitive, so True or TRUE enables extended info. A missing key
		/// makes ToLower throw inside the initializer.
		/// </summary>
		private static bool _displayExtendedExceptionInfo = (ConfigurationSettings.AppSettings["DisplayExtendedExceptionInfo"].ToLower()=="true");
		private static string _documentsStore = ConfigurationSettings.AppSettings["DocumentsStore"];
		private static int _pageSizeReportGrid = 25;
		#endregion

		#region constants
		public const string NONE = "--- None --- ";		
		public const string YES = "yes";
		public const int MaxDataImportRows = 350;
		
		public const string RecentVisitedBOsKey = "RecentVisitedBOsKey";
		public const string ResourceManagerKey = "ResourceManager";
		public const string RESOURCE_MANAGER = "RESOURCE_MANAGER";		
		public const string URL_HISTORY = "UrlHistory";
		public const int URL_HISTORY_CAPACITY = 10;

		public const string REPORT_PARAM = "ReportParam";
		public const string CLONE_ROLE = "CloneRole";

		public const string EXPORT_CSV_TEMP_FILE = "ExportCSVTempFile";
		public const string EXPORT_CSV_NAME = "ExportCSVName";
		#endregion

		private System.ComponentModel.IContainer components = null;

		public Global()
		{
			InitializeComponent();
		}

		#region XRM Web
		/// <summary>
		/// Returns the named request value, optionally HTML- or URL-decoded. Any exception is
		/// swallowed and the default is returned, including the one from calling ToString on a null
		/// value when the parameter is absent. HttpRequest's indexer searches the query string,
		/// form, cookies and server variables in that order.
		/// </summary>
		public string GetWebRequestParameter(string parameterName, ParameterDecodeMethod parameterDecodeMethod, string defaultValue)
		{
			string sOut = defaultValue;
			try
			{
				sOut = this.Request[parameterName].ToString();
				if( parameterDecodeMethod == ParameterDecodeMethod.HtmlDecode)
					sOut = this.Server.HtmlDecode(sOut);
				if(parameterDecodeMethod == ParameterDecodeMethod.UrlDecode)
					sOut = this.Server.UrlDecode(sOut);
			}
			catch {}
			return sOut;
		}

		/// <summary>
		/// Any parse failure gives the default. For example, "12" gives 12, while "12a" or
		/// "99999999999" (overflow) gives defaultValue.
		/// </summary>
		public int GetWebRequestParameter(string parameterName, int defaultValue)
		{
			int iOut = defaultValue;
			try
			{
				iOut = int.Parse(this.Request[parameterName]);
			}
			catch {}
			return iOut;
		}

		/// <summary>
		/// DateTime.Parse uses the current thread culture, so the same string can read as different
		/// days under different cultures. Unparsable or missing input returns the default.
		/// </summary>
		public DateTime GetWebRequestParameter(string parameterName, DateTime defaultValue)
		{
			DateTime sOut = defaultValue;
			try
			{
				sOut = DateTime.Parse(this.Request[parameterName]);
			}
			catch {}
			return sOut;
		}
		
		/// <summary>
		/// Only a case-insensitive "true" gives true, and any other present value such as "yes"
		/// gives false rather than the default. Only a missing parameter keeps the default, because
		/// ToLower on null throws.
		/// </summary>
		public bool GetWebRequestParameter(string parameterName, bool defaultValue)
		{
			bool sOut = defaultValue;
			try
			{
				sOut = bool.TrueString.ToLower() == this.Request[parameterName].ToLower();
			}
			catch {}
			return sOut;
		}

		/// <summary>
		/// These static overloads parse a given string rather than a request value and follow the
		/// same rule of returning the default on any exception.
		/// </summary>
		public static DateTime Parse(string dateValue, DateTime defaultValue)
		{
			DateTime sOut = defaultValue;
			try
			{
				sOut = DateTime.Parse(dateValue);
			}
			catch {}
			return sOut;
		}
		public static int Parse(string intValue, int defaultValue)
		{
			int iOut = defaultValue;
			try
			{
				iOut = int.Parse(intValue);
			}
			catch {}
			return iOut;
		}

		public static void PublishException(Exception ex)
		{
			try
			{
			}
			catch {}
		}
		#endregion

		#region Helper Functions
		public static System.Globalization.CultureInfo GetCurrentCulture()
		{
			return Thread.CurrentThread.CurrentCulture;
		}
		public static System.Globalization.CultureInfo GetCurrentUICulture()
		{
			return Thread.CurrentThread.CurrentUICulture;
		}
		/// <summary>
		/// Re-reads the setting on each get and caches it in the field. A non-numeric value keeps
		/// the previous value, but an overflowing one throws OverflowException, which is not
		/// caught.
		/// </summary>
		public static int MaxRecentVisitedBOs
		{
			get
			{
				try
				{
					if(ConfigurationSettings.AppSettings["MaxRecentVisitedBOs"] != null)
						_maxRecentVisitedBOs = int.Parse(ConfigurationSettings.AppSettings["MaxRecentVisitedBOs"]);
				}
				catch (FormatException) { }
				return _maxRecentVisitedBOs;
			}
		}
		public static int MaxNoOfExternalAttachments
		{
			get { return _maxNoOfExternalAttachments; }
		}
		public static int MaxAttachmentSize
		{
			// Converts megabytes to bytes; for example, 5 becomes 5*1024*1024 = 5242880. The int
			// result stays in range only for settings below 2048.
			get { return _maxAttachmentSize*1024*1024; }
		}
		public static int MaxAttachmentSizeMB
		{
			get { return _maxAttachmentSize; }
		}	
		public static string EmailAttachmentsFolder
		{
			get { return _emailAttachmentsFolder; }
		}
		public static string TemporaryUploadsFolder
		{
			get 
			{ 
				// An unset or blank setting falls back to the system temp folder, and the field
				// keeps that value for later calls.
				if (_temporaryUploadsFolder == null || _temporaryUploadsFolder.Trim().Length == 0)
					_temporaryUploadsFolder = Path.GetTempPath();
				return _temporaryUploadsFolder;
			}
		}
		public static string ConnectionString
		{
			get { return _connectionString; }
		}
		public static string DateFormat
		{
			get { return _dateFormat; }
		}
		public static bool DisplayExtendedExceptionInfo
		{
			get { return _displayExtendedExceptionInfo; }
		}
		public static string DocumentsStore
		{
			// The setting is taken as relative to the application root. If it is an absolute path,
			// Path.Combine returns it unchanged.
			get { return Path.Combine(HttpRuntime.AppDomainAppPath, _documentsStore); }
		}
		public static int PageSizeReportGrid
		{
			// Uses the same re-read-and-cache rule as MaxRecentVisitedBOs, starting from 25.
			get 
			{
				try
				{
					if(ConfigurationSettings.AppSettings["PageSizeReportGrid"] != null)
						_pageSizeReportGrid = int.Parse(ConfigurationSettings.AppSettings["PageSizeReportGrid"]);
				}
				catch (FormatException) { }
				return _pageSizeReportGrid; 
			}
		}
		#endregion

		#region Application events

		protected void Application_Start(Object sender, EventArgs e)
		{
			// Resources are loaded from the base type's assembly because the runtime-generated
			// application type derives from Global.
			ResourceManager rm = new ResourceManager("mivilio.CRM.Web.resources.crmweb", GetType().BaseType.Assembly);
			if (rm != null)
				Application.Add(RESOURCE_MANAGER, rm);
      	}

		protected void Session_Start(Object sender, EventArgs e)
		{
			// Start Session
			Session[ RecentVisitedBOsKey ] = new ArrayList();
			Session[ URL_HISTORY ] = new UrlHistory();

			// put the ResourceManager in the cache, it is need to the logon page even if the user is not authenticated
			if(Application[ResourceManagerKey] == null)
			{				
				ResourceManager rm = new ResourceManager("mivilio.CRM.Web.resources.crmweb", GetType().BaseType.Assembly);
				CRMWebResourceManager crmRM = new CRMWebResourceManager(rm.GetResourceSet(Thread.CurrentThread.CurrentUICulture, true, true));
				Application.Add(ResourceManagerKey, crmRM);
			}
		}

		#region Utils
		private void Global_PreRequestHandlerExecute(object sender, System.EventArgs e)
		{
			// Requests served without session state skip history recording.
			if(Context.Session == null) return;
			UrlHistory his = Session[URL_HISTORY] as UrlHistory;
			if(his == null)
			{
				his = new UrlHistory();
				Session[URL_HISTORY] = his;
			}
			// Strips the application path to get an app-relative path; for example,
			// /crm/user/logon.aspx with application path /crm gives /user/logon.aspx. Replace
			// removes every occurrence, not only the leading one.
			string relUrl = Request.FilePath.Replace(this.Request.ApplicationPath, "");
			his.add(this.Request.RawUrl, relUrl);
		}
		#endregion

		protected void Application_BeginRequest(Object sender, EventArgs e)
		{
		}

		protected void Application_EndRequest(Object sender, EventArgs e)
		{
		}

		protected void Application_AuthenticateRequest(Object sender, EventArgs e)
		{
			// Load the roles into a role array and create security principal.
			string cookieName = FormsAuthentication.FormsCookieName;
			HttpCookie authCookie = Request.Cookies[cookieName];
			// Without the forms cookie, Context.User is left as the runtime set it.
			if(authCookie == null)
				return;
			
			FormsAuthenticationTicket authTicket = null;
			try
			{
				authTicket = FormsAuthentication.Decrypt(authCookie.Value);
			}
			catch(Exception ex)
			{
				// A ticket that cannot be decrypted is handed to PublishException, and this
				// handler sets no principal.
				PublishException(ex);
				return;
			}
			
			if(authTicket == null) return;
			
			string roles = authTicket.UserData;
			// User data is a pipe-separated role list, so "Admin|Sales" becomes two roles. Empty
			// user data yields one empty role name.
			string[] rolesData = roles.Split(new char[]{'|'});
			FormsIdentity id = new FormsIdentity(authTicket);			
			GenericPrincipal genericPrincipal = new GenericPrincipal(id, rolesData );
			Context.User = genericPrincipal;
		}

		protected void Application_Error(Object sender, EventArgs e)
		{
			Exception ex = Server.GetLastError();
			// Kept in the session so ErrorPage can show it. Session access throws if the failing
			// request has no session state.
			Session["APPLICATION_EXCEPTION"] = ex;
		}

		protected void Session_End(Object sender, EventArgs e)
		{

		}

		protected void Application_End(Object sender, EventArgs e)
		{

		}

		#endregion

		#region Web Form Designer generated code
		private void InitializeComponent()
		{
			this.PreRequestHandlerExecute += new System.EventHandler(this.Global_PreRequestHandlerExecute);
		}
		#endregion

	}
}
