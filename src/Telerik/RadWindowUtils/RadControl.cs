/*
 * Base web control that turns the RadControls folder setting into script, skin and resource URLs,
 * checks that the versioned scripts folder exists, and writes script tags so each block or file
 * appears at most once per request. RadControlsDir comes from view state, then app settings, then
 * a default. ApplicationPath, ControlHelper.ControlTitle and the assembly version from
 * ControlVersion are appended to it to build ScriptsUrl, for example
 * /App/RadControls/Window/Scripts/1_2_3/. In design mode, URLs are resolved against the project
 * folder reached through the control's own Site or the nearest parent's Site. The rendering
 * helpers share a Hashtable kept in HttpContext.Items, so every control in one request sees the
 * same registered keys.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Text.RegularExpressions;
using Telerik.RadControlUtils;

namespace Telerik.RadWindowUtils
{
	[Telerik.WebControls.Ide.IntelliSense.RadWindow.RadControlAutoIntelliSense("http://schemas.telerik.com/Intellisense/RadWindow")]
	public abstract class RadControl : System.Web.UI.WebControls.WebControl
	{
		/// <summary>
		/// Default for RadControlsDir; the leading "~/" is later swapped for the application path
		/// or, in design mode, for the project folder.
		/// </summary>
		const string DefaultRadControlsDir = "~/RadControls/";
		/// <summary>
		/// Error text that CheckWorkingConditions wraps in a red, version-prefixed span when the
		/// scripts folder cannot be found.
		/// </summary>
		const string MessageRadControlsNotPresent = 
			"You have not copied the RadControls folder to the root folder of your " +
			"web-application or you have applied an update incorrectly. To resolve " +
			"the problem, review <a href='http://www.vendor.example/support/knowledge-base/kb-article.aspx?b454K=BhB&amp;b454T=YKj'>this link</a>.";


		/// <summary>
		/// Exposes the DesignMode rule below (no HttpContext, or a site in design mode) to other
		/// types in the assembly.
		/// </summary>
		internal bool IsDesignMode
		{
			get
			{
				return DesignMode;
			}
		}

		public delegate void RadControlsDirChangedHandler(RadControl control);

		/// <summary>
		/// Raised by the RadControlsDir setter after the new value is stored, so handlers already
		/// read the slash-terminated path.
		/// </summary>
		protected event RadControlsDirChangedHandler RadControlsDirChanged;
		

		#region Properties

		/// <summary>
		/// Lookup order is a value set on this control (kept in view state, so it survives
		/// postbacks), then the Telerik.WebControls.RadControlsDir app setting, then
		/// ~/RadControls/. Only the setter adds a trailing slash; an app setting is returned as
		/// written, and RadControlsUrl adds the slash when building URLs.
		/// </summary>
		[
		Category("Behavior"),
		Description("Relative path to RadControls folder."),
		NotifyParentProperty(true),
		DefaultValue(RadControl.DefaultRadControlsDir)
		]
		public string RadControlsDir
		{
			get
			{
				string url = (string)ViewState["RadControlsDir"];
				if (url == null)
				{
					if(ConfigurationSettings.AppSettings["Telerik.WebControls.RadControlsDir"] != null)
					{
						url = ConfigurationSettings.AppSettings["Telerik.WebControls.RadControlsDir"];
					}
					else
					{
						url = DefaultRadControlsDir;
					}
				}
				return url;
			}
			set
			{
				ViewState["RadControlsDir"] = EndWithSlash(value);
				if(RadControlsDirChanged != null)
				{
					RadControlsDirChanged(this);
				}
			}
		}

        /// <summary>
        /// One ControlVersion shared by all controls, built once from the executing assembly's full
        /// name.
        /// </summary>
        [
        Browsable(true),
        Category("Misc"),
        Description("Gets component's current version"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
        ]
        public static ControlVersion Version
        {
            get
            {
                return _version;
            }
        }
        private static ControlVersion _version = new ControlVersion();

		#endregion // Properties

		#region Internal Helper Methods

		private string _siteDomain = "www.vendor.example";
		private string _applicationPath = string.Empty;

		/// <summary>
		/// Lazily caches the request's application path with a trailing slash, so "/App" becomes
		/// "/App/" and "/" stays "/". string.Concat turns a null field into an empty string, so
		/// null and empty both trigger the lookup; with no HttpContext the field stays empty and
		/// the lookup is retried on the next read.
		/// </summary>
		[
		Browsable(false),
		Description("This property provides the Application Path data. "
        + "Could be used in user scenarios requiring  such type of data, "
        + "like URI building or resources (navigation links and images). "
        + "Appends the \"/\" character at the end of the path automatically."),
		]
		internal string ApplicationPath
		{
			get
			{
				if((string.Concat("",_applicationPath))==string.Empty)
				{                
					if (HttpContext.Current != null)
					{
						_applicationPath = EndWithSlash(
							HttpContext.Current.Request.ApplicationPath);
					}
					else
					{
						_applicationPath = string.Empty;
					}
				}
				return _applicationPath;
			}
		}
		internal bool IsLocalhost
		{
			get
			{
                // True when the server name is localhost in any letter case or the local address
                // is the IPv4 loopback 127.0.0.1.
                return GetServerVariable("SERVER_NAME").ToLower() == "localhost" || GetServerVariable("LOCAL_ADDR") == "127.0.0.1";
			}
		}

		internal string SiteDomain
		{
			get
			{
				// A per-request value stored in Context.Items under TelerikSiteDomain takes
				// precedence over the field, and the setter changes only the field.
				if(Context.Items["TelerikSiteDomain"] != null)
				{
					return (string)Context.Items["TelerikSiteDomain"];
				}

				return _siteDomain;
			}
			set
			{
				_siteDomain = value;
			}
		}

		internal string RadControlsUrl
		{
			get
			{
				// Trace with RadControlsDir ~/RadControls and application path /App/: the "~/" is
				// replaced to give /App/RadControls, then EndWithSlash yields /App/RadControls/.
				return EndWithSlash(ResolveAbsoluteUrl(RadControlsDir));
			}
		}

		internal string ControlUrl
		{
			get
			{
				// Adds the capitalized control name, so /App/RadControls/ becomes
				// /App/RadControls/Window/.
				return RadControlsUrl + EndWithSlash(ControlHelper.ControlTitle);
			}
		}

		internal virtual string ScriptsUrl
		{
			get
			{
				return ControlUrl + EndWithSlash("Scripts") + EndWithSlash(Version.ToString("$m_$n_$b"));
			}
		}

		#endregion // Internal Helper Methods

		#region Private Helper Functions

		internal string GetServerVariable(string name)
		{
			// Outside a request there is no ServerVariables collection, so an empty string is
			// returned instead.
			if (HttpContext.Current != null)
			{
				return HttpContext.Current.Request.ServerVariables[name];
			}
			return string.Empty;
		}

		/// <summary>
		/// Hides the inherited DesignMode: a control with no HttpContext is treated as being in a
		/// designer, and otherwise the site's own DesignMode flag decides.
		/// </summary>
		internal bool DesignMode
		{
			get
			{
				if (Context == null)
					return true;
				return (Site != null && Site.DesignMode);
			}
		}

		internal string ResolvePhysicalLocation(string path)
		{
			// Uses the design-time project folder to map an app-relative path onto disk, so
			// ~/RadControls/ with project folder C:\Site becomes C:\Site\RadControls/. Without a
			// site or a project folder, the path is returned unchanged.
			ISite site = GetSite();
			if (site == null)
				return path;

			string projectPath = Telerik.WebControls.Ide.Common.RadWindow.ProjectManagement.GetProjectFolder(site);
			if (projectPath != null)
			   return path.Replace("~/", EndWithSlash(projectPath));

			return path;
		}

        internal ISite GetSite()
        {
            // A control nested in other controls may have no Site of its own, so the parent chain
            // is walked up to the first ancestor that has one; null means none was found.
            if (Site != null)
                return Site;

            for (Control current = this.Parent; current != null; current = current.Parent)
                if (current.Site != null)
                    return current.Site;

            return null;
        }

		internal virtual string ResolveAbsoluteUrl(string url)
		{
			// In the designer, the physical path is returned when it exists on disk; otherwise
			// "~/" is mapped onto the project's virtual folder. At run time "~/" becomes
			// ApplicationPath, and string.Replace swaps every occurrence, not only a leading one.
			if (DesignMode)
			{
				string path = ResolvePhysicalLocation(url);
				if (Directory.Exists(path) || File.Exists(path))
				{
					return path;
				}
				return url.Replace("~/", EndWithSlash(Telerik.WebControls.Ide.Common.RadWindow.ProjectManagement.GetProjectVirtualFolder(this.GetSite())));
			}

			return url.Replace("~/",ApplicationPath);
		}

		/// <summary>
		/// Picks the separator already used in the path: if the path contains the platform's
		/// DirectorySeparatorChar (a backslash on Windows), that character is appended, otherwise a
		/// forward slash. So "~/Skins" becomes "~/Skins/", "C:\Site" becomes "C:\Site\", and a path
		/// already ending with the chosen separator is returned as is.
		/// </summary>
		internal static string EndWithSlash(string path)
		{
			string specialSymbol = (path.IndexOf(System.IO.Path.DirectorySeparatorChar) >= 0) ? System.IO.Path.DirectorySeparatorChar.ToString() : System.IO.Path.AltDirectorySeparatorChar.ToString();

			// Append with a slash if necessary.
			if (!path.EndsWith(specialSymbol))
			{
				path += specialSymbol;
			}
			return path;
		}

		/// <summary>
		/// With showVersion the message is prefixed like "RadWindow v1.2.3: ", using
		/// ControlVersion's format tokens through its IFormattable overload; the result is an
		/// inline span in the given text color.
		/// </summary>
		protected string FormatControlMessage(string message, string color, bool showVersion)
		{
			string version = string.Empty;
			if(showVersion)
			{
				version = string.Format("Rad{0} v{1:$m.$n.$b}: ",ControlHelper.ControlTitle, Version);
			}
			return string.Format("<span style=\"display: inline; font:normal 8pt MS Sans Serif;background-color:white;color:{0}\">{1}{2}</span>",color,version,message);
		}

		internal void RenderVersionStamp(HtmlTextWriter output)
		{
            // Writes the version as an HTML comment, for example <!-- 1.2.3 -->.
            output.Write("<!-- {0:$m.$n.$b} -->", Version);
		}

		/// <summary>
		/// Shortcut overloads: both add the version prefix, and the one-argument form uses red.
		/// </summary>
		private string FormatControlMessage(string message, string color)
		{
			return FormatControlMessage(message, color, true);
		}

		private string FormatControlMessage(string message)
		{
			return FormatControlMessage(message, "red", true);
		}

		#endregion // Private Helper Functions

		#region Verification
		protected bool CheckIfScriptsFolderExists()
		{
			// Scripts served from an absolute http or https URL cannot be checked on the local
			// disk, so they count as present; otherwise the URL is mapped to a server path, which
			// needs a current HttpContext.
			if(IsRemoteUrl(ScriptsUrl))
			{
				return true;
			}
			return Directory.Exists(HttpContext.Current.Server.MapPath(ScriptsUrl));
		}

		private static Regex remoteUrlMatcher = new Regex("^https?://", RegexOptions.IgnoreCase);
		protected internal bool IsRemoteUrl(string url)
		{
			return remoteUrlMatcher.IsMatch(url);
		}

		#endregion // Verification

		#region JavaScript Generation

		/// <summary>
		/// This member and the two below default to empty strings; derived controls supply the
		/// actual script text and language.
		/// </summary>
		protected internal virtual string InitScript
		{
			get{return String.Empty;}
		}

		protected virtual string LocalizationLanguage
		{
			get {return String.Empty;}
		}

		protected virtual string LocalizationScript
		{
			get {return String.Empty;}
		}
		#endregion


		#region Embedded Scripts

		/// <summary>
		/// RenderScriptFiles(HtmlTextWriter) emits one script tag for each name listed here; the
		/// base list is empty, so nothing is written unless a derived control overrides it.
		/// </summary>
		protected internal virtual string[] JavaScriptFiles
		{
			get {return new string[]{};}
		}

		protected virtual string[] ControlCssFiles
		{
			get {return new string[]{};}
		}

		#endregion // Embedded Scripts

        #region .NET 2.0 specific
        override protected void OnInit(EventArgs e)
        {
            base.OnInit(e);
        }
        #endregion

        #region CLS Workarounds
        internal string GetPostBackEventReference(Control control, string argument)
        {
            return this.Page.GetPostBackEventReference(control, argument);
        }

        internal static string GetPostBackEventReference(System.Web.UI.Page page, Control control, string argument)
        {
            return page.GetPostBackEventReference(control, argument);
        }
        #endregion

        #region Working Conditions Helpers

        /// <summary>
        /// Bit flags combined with OR, so All is 0x3; CheckWorkingConditions tests bits with AND,
        /// so None requests no checks.
        /// </summary>
        protected enum WorkingConditionFlags
        {
            None = 0x0,
            ScriptsFolder = 0x1,
            LicenseKey = 0x2,
            All = WorkingConditionFlags.ScriptsFolder | WorkingConditionFlags.LicenseKey
        }

        /// <summary>
        /// Design mode always passes, since there is no request to map paths against. Only the
        /// ScriptsFolder flag leads to a test in this method; when that folder is missing, the
        /// formatted error goes out through errorMessage and false is returned. errorMessage is
        /// empty whenever true is returned.
        /// </summary>
        protected bool CheckWorkingConditions(WorkingConditionFlags workingConditionFlags, out string errorMessage)
        {
            errorMessage = string.Empty;
            if (DesignMode)
                return true;

            if ((workingConditionFlags & WorkingConditionFlags.ScriptsFolder) == WorkingConditionFlags.ScriptsFolder)
            {
                if (!CheckIfScriptsFolderExists())
                {
                    errorMessage = FormatControlMessage(MessageRadControlsNotPresent);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns false, so callers take the file-based path: working conditions are checked and
        /// script tags get a src attribute under ScriptsUrl.
        /// </summary>
        protected bool IsUsingWebResourceScripts()
        {
            return false;
        }

        /// <summary>
        /// Runs every check in WorkingConditionFlags.All unless web-resource scripts are in use.
        /// </summary>
        protected bool CheckWorkingConditions(out string errorMessage)
        {
            if (IsUsingWebResourceScripts())
            {
                errorMessage = String.Empty;
                return true;
            }
            return CheckWorkingConditions(WorkingConditionFlags.All, out errorMessage);
        }

        #endregion

        #region Rendering Helpers

        protected RadControl()
        {
        }

        /// <summary>
        /// Returns the request-wide registry of rendered keys, creating it and storing it in
        /// HttpContext.Items on first use. Without a HttpContext, a new empty table is returned on
        /// each call, so nothing is remembered between calls and every block is rendered.
        /// </summary>
        private static Hashtable GetRegisterHashtable()
        {
            Hashtable registeredScripts = null;

            if (HttpContext.Current != null && HttpContext.Current.Items.Contains("RadControlsScripts"))
            {
                registeredScripts = (Hashtable)HttpContext.Current.Items["RadControlsScripts"];
            }
            else
            {
                registeredScripts = new System.Collections.Hashtable();
                if (HttpContext.Current != null)
                    HttpContext.Current.Items["RadControlsScripts"] = registeredScripts;
            }
            return registeredScripts;
        }

        internal static bool IsClientScriptBlockRegistered(string scriptKey)
        {
            Hashtable registeredScripts = GetRegisterHashtable();
            return registeredScripts.Contains(scriptKey);
        }

        /// <summary>
        /// Hashtable.Add throws on a key that is already present, so callers check
        /// IsClientScriptBlockRegistered first.
        /// </summary>
        internal static void RegisterClientScriptBlock(string scriptKey)
        {
            Hashtable registeredScripts = GetRegisterHashtable();
            registeredScripts.Add(scriptKey, true);
        }

        /// <summary>
        /// The key is registered before writing, so a second call with the same key in the same
        /// request writes nothing.
        /// </summary>
        internal static void RenderOnce(HtmlTextWriter output, string htmlKey, string htmlBlock)
        {
            if (!IsClientScriptBlockRegistered(htmlKey))
            {
                RegisterClientScriptBlock(htmlKey);
                output.Write(htmlBlock);
            }
        }

        /// <summary>
        /// Same once-per-request rule as RenderOnce, but the block is wrapped in a script element
        /// by RenderScript.
        /// </summary>
        internal static void RenderScriptOnce(HtmlTextWriter output, string scriptKey, string scriptBlock)
        {
            if (!IsClientScriptBlockRegistered(scriptKey))
            {
                RegisterClientScriptBlock(scriptKey);
                RenderScript(output, scriptBlock);
            }
        }

        /// <summary>
        /// Writes &lt;script type="text/javascript"&gt;scriptBlock&lt;/script&gt;; the block is
        /// written unescaped, so it must already be valid script.
        /// </summary>
        internal static void RenderScript(HtmlTextWriter output, string scriptBlock)
        {
            output.WriteBeginTag("script");
            output.WriteAttribute("type", "text/javascript");
            output.Write('>');
            output.Write(scriptBlock);
            output.WriteEndTag("script");
        }

		/// <summary>
		/// The scriptKey argument is replaced by AssemblyName.name, the same key
		/// RenderScriptFiles(HtmlTextWriter) builds, so a file requested through either method is
		/// written once per request. The key is registered before the web-resource check, so it
		/// counts as used even when no tag is written.
		/// </summary>
		internal virtual void RenderScriptFile(HtmlTextWriter output, string scriptKey, string name)
		{
			scriptKey = string.Format("{0}.{1}", Version.AssemblyName, name);
			if(!IsClientScriptBlockRegistered(scriptKey))
			{
				RegisterClientScriptBlock(scriptKey);
			}
			else
			{
	            return;
			}

			if(IsUsingWebResourceScripts())
			{
				return;
			}

			RenderScriptFile(output, name);
		}

		/// <summary>
		/// Writes a script tag whose src is ScriptsUrl plus the path, for example
		/// /App/RadControls/Window/Scripts/1_2_3/a.js for "a.js"; no key is checked here, so
		/// callers handle de-duplication.
		/// </summary>
		internal virtual void RenderScriptFile(HtmlTextWriter output, string relativeFilePath)
		{
			output.WriteBeginTag("script");
			output.WriteAttribute("type", "text/javascript");
			if(!IsUsingWebResourceScripts())
			{
				output.WriteAttribute("src", string.Format("{0}{1}", ScriptsUrl, relativeFilePath));
			}
			output.Write('>');

			output.WriteEndTag("script");
		}

		/// <summary>
		/// Each file gets its own key, AssemblyName.file, so a file shared with other controls from
		/// the same assembly is emitted only once per request.
		/// </summary>
		internal virtual void RenderScriptFiles(HtmlTextWriter output)
		{
			foreach(string file in JavaScriptFiles)
			{
				string scriptKey = string.Format("{0}.{1}", Version.AssemblyName, file);
				if(!IsClientScriptBlockRegistered(scriptKey))
				{
					RegisterClientScriptBlock(scriptKey);
					this.RenderScriptFile(output, file);
				}
			}
		}

		/// <summary>
		/// One key guards the whole group: the first call with scriptsKey writes every listed file,
		/// and later calls with that key write none, even if the list differs. The files are not
		/// registered one by one, so the per-file methods can still write them again.
		/// </summary>
		internal virtual void RenderScriptFiles(HtmlTextWriter output, string scriptsKey, params string[] relativeFilePaths)
		{
			if(!IsClientScriptBlockRegistered(scriptsKey))
			{
				RegisterClientScriptBlock(scriptsKey);
				foreach(string file in relativeFilePaths)
				{
					this.RenderScriptFile(output, file);
				}
			}
		}

		#endregion // Rendering Helpers
	}

	internal class ControlHelper
	{
		internal const string ControlName = "window";
		private ControlHelper(){}
		private static string _controlUpper = String.Empty;
		/// <summary>
		/// Builds the title from ControlName by upper-casing its first letter with the invariant
		/// culture, giving "Window", and caches it; String.Empty marks the not-yet-built state.
		/// </summary>
		internal static string ControlTitle
		{
			get
			{
				if(_controlUpper == String.Empty)
				{
					_controlUpper = ControlName.Substring(0,1).ToUpper(CultureInfo.InvariantCulture) + ControlName.Substring(1);
				}
				return _controlUpper;
			}
		}
	}

	/// <summary>
	/// Format strings use $m, $n, $b and $r for major, minor, build and revision, matched in any
	/// letter case, and all other text is copied unchanged; the format provider is ignored.
	/// </summary>
	public class ControlVersion : IFormattable
	{
		Version assemblyVersion;
		string assemblyName;
		Regex _regex = new Regex(@"(\$[mnbr])", RegexOptions.IgnoreCase);

		public ControlVersion()
		{
			System.Reflection.Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();
			string fullName = assembly.FullName;
			this.assemblyVersion = new Version(Regex.Match(fullName, @"(?<=Version=)(\d+\.\d+\.\d+\.\d+)").Value);
			this.assemblyName = Regex.Match(fullName, @"([\.\w]+)(?=,)").Value;
		}

		public string AssemblyName
		{
			get
			{
				return this.assemblyName;
			}
		}

		public string MajorMinor
		{
			get
			{
				return this.ToString("$m.$n");
			}
		}

		public string MajorMinorBuild
		{
			get
			{
				return this.ToString("$m.$n.$b");
			}
		}

		public string MajorMinorAsUrl
		{
			get
			{
				return this.ToString("$m_$n");
			}
		}

		public string MajorMinorBuildAsUrl
		{
			get
			{
				return this.ToString("$m_$n_$b");
			}
		}

		public override string ToString() 
		{
			// Full four-part form, for example 1.2.3.4.
			return this.ToString("$m.$n.$b.$r", null);
		}

		public string ToString(string format)
		{
			return this.ToString(format, null);
		}

		public string ToString(string format, IFormatProvider formatProvider)
		{
			return this._regex.Replace(format, new MatchEvaluator(this.MatchEval));
		}

		private string MatchEval(Match m)
		{
			switch (m.Value.ToLower())
			{
				case "$m":
					return this.assemblyVersion.Major.ToString();
				case "$n":
					return this.assemblyVersion.Minor.ToString();
				case "$b":
					return this.assemblyVersion.Build.ToString();
				case "$r":
					return this.assemblyVersion.Revision.ToString();
			}

			return m.Value;
		}
	}
}
