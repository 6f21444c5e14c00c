/*
 * Base web control for the dock controls: it resolves URLs for the RadControls folder and its
 * version-specific scripts folder, and it renders script tags and messages. RadControlsDir feeds
 * RadControlsUrl, ControlUrl and ScriptsUrl. ResolveAbsoluteUrl turns these into an
 * application-relative URL at run time or a project path in a designer. Script rendering goes
 * through a per-request table kept in HttpContext.Items and shared by every control in that
 * request, so each script key is written at most once per page. CheckWorkingConditions reports a
 * formatted error when the local scripts folder is missing.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Text.RegularExpressions;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Collections;
using System.IO;
using System.Xml.Serialization;
using System.Drawing.Design;
using System.Configuration;
using System.Web;

using Telerik.WebControls.Ide.Common.RadDock;

namespace Telerik.RadDockUtils
{
	/// <summary>
	/// Abstract class with same layout as Control class.
	/// Overrides Control class behavior to better comply with RadControls and .NET 1.1
	/// </summary>

	[Telerik.WebControls.Ide.IntelliSense.RadDock.RadControlAutoIntelliSense("http://schemas.telerik.com/Intellisense/RadDock")]
	public abstract class RadControl : WebControl
	{
		#region Fields

		internal bool IsDesignMode
		{
			get
			{
				return DesignMode;
			}
		}

		#region Constants
		
		private const string DefaultRadControlsDir = "~/RadControls/";
        /// <summary>
        /// This message is HTML and is shown through FormatControlMessage when the scripts folder
        /// check fails.
        /// </summary>
        private const string MessageRadControlsNotPresent = "You have not copied the RadControls folder to the root folder of your web-application or you have applied an update incorrectly. To resolve the problem, review <a href='http://www.vendor.example/support/knowledge-base/kb-article.aspx?b454K=BhB&amp;b454T=YKj'>this link</a>.";
        
		#endregion

		#endregion

		#region Change event

		public delegate void RadControlsDirChangedHandler(RadControl control);
		/// <summary>
		/// Raised from the RadControlsDir setter after the new value is stored.
		/// </summary>
		protected event RadControlsDirChangedHandler RadControlsDirChanged;
		#endregion

		#region Properties

		[Category("Behavior")]
		[NotifyParentProperty(true)]
		[Description("Relative path to RadControls folder.")]
		[DefaultValue(DefaultRadControlsDir)]
		public string RadControlsDir
		{
			get
			{
				// Lookup order is the value set on this control, then the
				// Telerik.WebControls.RadControlsDir app setting, then the default. Only a value
				// set on the control is forced to end in a slash.
				string result = (string)this.ViewState["RadControlsDir"];

				if( result == null )
				{
					if( ConfigurationSettings.AppSettings["Telerik.WebControls.RadControlsDir"] != null )
					{
						result = ConfigurationSettings.AppSettings["Telerik.WebControls.RadControlsDir"];
					}
					else
					{
						result = DefaultRadControlsDir;
					}
				} 

				return result;
			}
			set 
			{
				// EndWithSlash throws on null, so assigning null fails before any state changes.
				ViewState["RadControlsDir"] = EndWithSlash(value);
				if( RadControlsDirChanged != null) 
				{
					RadControlsDirChanged(this);
				}
			}
		}

		[Category("Misc")]
		[Description("Gets component's current version")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(true)]
		public static ControlVersion Version
		{
			get
			{
				return _version;
			}
		}

		[Description("This property provides the Application Path data. Could be used in user scenarios requiring  such type of data, like URI building or resources (navigation links and images). Appends the \"/\" character at the end of the path automatically.")]
		[Browsable(false)]
		internal string ApplicationPath
		{
			get
			{
				// Concatenating with an empty string treats null and empty alike. The value is
				// cached per instance once a request exists: Request.ApplicationPath "/app"
				// becomes "/app/", and "/" stays "/". Without a request it stays empty and is
				// recomputed on the next read.
				if( _applicationPath + "" == string.Empty )
				{
					if( HttpContext.Current != null )
					{
						_applicationPath = EndWithSlash( HttpContext.Current.Request.ApplicationPath );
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
				// Without a request both variables read as empty, so this is false.
				return GetServerVariable("SERVER_NAME").ToLower() == "localhost"
					|| GetServerVariable("LOCAL_ADDR") == "127.0.0.1";
			}
		}

		private string _applicationPath = string.Empty;

		private string _siteDomain = "www.vendor.example";

		internal string SiteDomain
		{
			get
			{
				// A string placed in Context.Items under TelerikSiteDomain overrides the field for
				// the current request only.
				if( Context.Items["TelerikSiteDomain"] != null )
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
				// EndWithSlash is applied again because a RadControlsDir taken from the app
				// setting is not slash-terminated by its getter.
				return EndWithSlash( ResolveAbsoluteUrl(RadControlsDir) );
			}
		}

		internal string ControlUrl
		{
			get
			{
				return RadControlsUrl  + EndWithSlash(ControlHelper.ControlTitle);
			}
		}

		internal virtual string ScriptsUrl
		{
			get
			{
				// Example: RadControlsDir "~/RadControls/", application path "/app/" and version
				// 1.2.3 give "/app/RadControls/Dock/Scripts/1_2_3/".
				return ControlUrl + EndWithSlash("Scripts") + EndWithSlash(Version.ToString("$m_$n_$b"));
			}
		}

		#endregion

		#region Methods

		internal string GetServerVariable(string name)
		{
			if( HttpContext.Current != null )
			{
				return HttpContext.Current.Request.ServerVariables[name];
			}
			else
			{
				return string.Empty;
			}
		}

		internal bool DesignMode
		{
			get
			{
				// This hides the inherited DesignMode. With no Context it counts as design time;
				// otherwise the control must be sited in a designer.
				return ( Context == null ) ? true : ( Site is ISite && Site.DesignMode );
			}
		}


        internal string ResolvePhysicalLocation(string path)
        {
            ISite site = GetSite();
            if (site == null)
            {
                return path;
            }

            // The project folder replaces every "~/" in the path, not only a leading one. With no
            // site or no folder, the path comes back unchanged.
            string projectFolder = ProjectManagement.GetProjectFolder(site);
            if (projectFolder != null)
            {
                return path.Replace("~/", EndWithSlash(projectFolder) );
            }
            else
            {
                return path;
            }
        }

		internal ISite GetSite()
		{
            // Returns the first sited control found while walking up from this one, or null when
            // none is sited.
            if (Site is ISite)
            {
                return Site;
            }

			Control parent = this.Parent;

			while( parent != null)
			{
                if (parent.Site is ISite)
                {
                    return  parent.Site;
                }

                parent = parent.Parent;
			}

			return null;
		}

		internal virtual string ResolveAbsoluteUrl(string url)
		{
			if( DesignMode )
			{
				string physicalLocation = ResolvePhysicalLocation(url);
				
				// At design time an existing physical file or folder wins. Otherwise "~/" maps to
				// the project's virtual folder.
				if( Directory.Exists( physicalLocation ) || File.Exists(physicalLocation ) )
				{
					return physicalLocation;
				}

				return url.Replace("~/", EndWithSlash( ProjectManagement.GetProjectVirtualFolder(GetSite())) );
			}
			else
			{
				// Example: "~/RadControls/" with ApplicationPath "/app/" gives
				// "/app/RadControls/". A URL without "~/" is returned as is.
				return url.Replace("~/", ApplicationPath );
			}
		}

		internal static string EndWithSlash(string path)
		{
			string slash;

			// The slash style follows the path. A path containing the platform separator, such as
			// C:\proj on Windows, gets that separator; anything else gets '/', so "Scripts"
			// becomes "Scripts/". Null input throws.
			if(path.IndexOf(System.IO.Path.DirectorySeparatorChar) >= 0)
			{
				slash = System.IO.Path.DirectorySeparatorChar.ToString();
			}
			else
			{
				slash = System.IO.Path.AltDirectorySeparatorChar.ToString();
			}


			if( !path.EndsWith(slash) )
			{
				path = path + slash;
			}

			return path;
		}

		protected string FormatControlMessage(string message, string color, bool showVersion)
		{
			string versionString = string.Empty;
			if( showVersion )
			{
				// Relies on ControlVersion's IFormattable support, so version 1.2.3 gives "RadDock
				// v1.2.3: ".
				versionString = string.Format("Rad{0} v{1:$m.$n.$b}: ", ControlHelper.ControlTitle, Version);
			}

			// The message and color are inserted as they are, not HTML-encoded, so the message can
			// carry markup such as the link in the missing-folder text.
			return string.Format("<span style=\"display: inline; font:normal 8pt MS Sans Serif;background-color:white;color:{0}\">{1}{2}</span>", color, versionString, message);
		}

		internal void RenderVersionStamp(HtmlTextWriter output)
		{
			output.Write("<!-- {0:$m.$n.$b} -->", Version );
		}

		private string FormatControlMessage(string message, string color)
		{
			return FormatControlMessage(message, color, true);
		}


		
		private string FormatControlMessage(string message)
		{
			return FormatControlMessage(message, "red", true);
		}
		
		
		protected bool CheckIfScriptsFolderExists()
		{
			// Remote http(s) script URLs can't be checked on disk and count as present. Local ones
			// are mapped through the current request, which must exist.
			if( IsRemoteUrl(ScriptsUrl) )
			{
				return true;
			}

			return Directory.Exists( HttpContext.Current.Server.MapPath(ScriptsUrl) );
		}

		static Regex remoteUrlMatcher = new Regex(@"^https?://", RegexOptions.IgnoreCase);

		internal protected bool IsRemoteUrl(string url)
		{
            return remoteUrlMatcher.IsMatch(url);
		}
		
		#endregion

		#region Protected voids

		internal protected virtual string InitScript
		{
			get
			{
				return string.Empty;
			}
		}

		protected virtual string LocalizationLanguage
		{
			get
			{
				return string.Empty;
			}
		}

		protected virtual string LocalizationScript
		{
			get
			{
				return string.Empty;
			}
		}
		
		internal protected virtual string[] JavaScriptFiles
		{
			get
			{
				string[] files = new string[0];
				return files;
			}
		}
		
		protected virtual string[] ControlCssFiles
		{
			get
			{
				string[] files = new string[0];
				return files;
			}
		}

		#endregion

		#region Methods

		protected override void OnInit(EventArgs e)
		{
            base.OnInit(e);
		}
		
		private static ControlVersion _version = new ControlVersion();

		internal string GetPostBackEventReference(Control control, String argument)
		{
			return Page.GetPostBackEventReference(control, argument);
		}

		internal static string GetPostBackEventReference(Page page, Control control, String argument)
		{
			return page.GetPostBackEventReference(control, argument);
		}
		#endregion

		#region Condition

		protected enum WorkingConditionFlags
		{
			None = 0x0,
			ScriptsFolder = 0x1,
			LicenseKey = 0x2,
			All = ScriptsFolder | LicenseKey
		}

		protected bool CheckWorkingConditions(WorkingConditionFlags workingConditionFlags, out string errorMessage)
		{
			errorMessage = string.Empty;

			// In a designer no check runs, and the call succeeds with an empty message.
			if(DesignMode)
			{
				return true;
			}

			// Example: with All requested and a missing local scripts folder, the red message with
			// the version prefix is returned and the call fails.
			if( ((workingConditionFlags & WorkingConditionFlags.ScriptsFolder ) == WorkingConditionFlags.ScriptsFolder)  && !CheckIfScriptsFolderExists() )
			{
				errorMessage = FormatControlMessage(MessageRadControlsNotPresent);
				return false;
			}


			return true;
		}

		protected bool IsUsingWebResourceScripts()
		{
			return false;
		}

		protected bool CheckWorkingConditions(out string errorMessage)
		{
			if( IsUsingWebResourceScripts() ) 
			{
				errorMessage = string.Empty;
				return true;
			}

			return CheckWorkingConditions(WorkingConditionFlags.All, out errorMessage );
		}

		#endregion
		
		#region Methods
		
		private static Hashtable GetRegisterHashtable()
		{
			Hashtable registerHashtable = null;
			
			// The table lives in HttpContext.Items, so one request shares it across every control
			// and it is dropped afterwards. With no request, a new empty table is returned on each
			// call, so nothing is remembered and every block renders.
			if( HttpContext.Current != null && HttpContext.Current.Items.Contains("RadControlsScripts") )
			{
				registerHashtable = (Hashtable)HttpContext.Current.Items["RadControlsScripts"];
			}
			else
			{
				registerHashtable = new Hashtable();
				if( HttpContext.Current != null )
				{
					HttpContext.Current.Items["RadControlsScripts"] = registerHashtable;
				}
			}
			
			return registerHashtable;
		}

		internal static bool IsClientScriptBlockRegistered(string scriptKey)
		{
			Hashtable registerHashtable = GetRegisterHashtable();
			return registerHashtable.Contains(scriptKey);
		}
		
		internal static void RegisterClientScriptBlock(string scriptKey)
		{
			Hashtable registerHashtable = GetRegisterHashtable();
			// Hashtable.Add throws on a duplicate key, so callers test
			// IsClientScriptBlockRegistered first.
			registerHashtable.Add(scriptKey, true);
		}

		internal static void RenderOnce(HtmlTextWriter output, string htmlKey, string htmlBlock)
		{
			if( !IsClientScriptBlockRegistered(htmlKey) )
			{
				// The key is registered before writing, so a later call with the same key in this
				// request writes nothing.
				RegisterClientScriptBlock(htmlKey);
				output.Write( htmlBlock );
			}
		}
		
		internal static void RenderScriptOnce(HtmlTextWriter output, string scriptKey, string scriptBlock)
		{
			if( !IsClientScriptBlockRegistered(scriptKey) )
			{
				RegisterClientScriptBlock(scriptKey);
				RenderScript(output, scriptBlock);
			}
		}

		internal static void RenderScript(HtmlTextWriter output, string scriptBlock)
		{
			// The block is written raw inside the tag, with no escaping.
			output.WriteBeginTag("script");
			output.WriteAttribute("type", "text/javascript");
			output.Write('>');
			output.Write(scriptBlock);
			output.WriteEndTag("script");
		}

		internal virtual void RenderScriptFile(HtmlTextWriter output, string scriptKey, string name)
		{
			// The key is rebuilt from the assembly name and the file name, the same form
			// RenderScriptFiles(output) uses. A file is therefore emitted once per request,
			// whichever of the two renders it first.
			scriptKey = string.Format("{0}.{1}", Version.AssemblyName, name);

			if( !IsClientScriptBlockRegistered(scriptKey) )
			{
				RegisterClientScriptBlock(scriptKey);
			}
			else
			{
				return;
			}

			if( IsUsingWebResourceScripts() )
			{
				return;
			}

			RenderScriptFile(output, name);
		}
		
		internal virtual void RenderScriptFile(HtmlTextWriter output, string relativeFilePath)
		{
			output.WriteBeginTag("script");
			output.WriteAttribute("type", "text/javascript");
			if( !IsUsingWebResourceScripts() )
			{
				output.WriteAttribute("src", string.Format("{0}{1}", ScriptsUrl, relativeFilePath ));
			}
			output.Write('>');
			output.WriteEndTag("script");
		}

		internal virtual void RenderScriptFiles(HtmlTextWriter output)
		{
			foreach(string filePath in this.JavaScriptFiles)
			{
				string scriptKey = string.Format("{0}.{1}", Version.AssemblyName, filePath );

				if( !IsClientScriptBlockRegistered(scriptKey) )
				{
					RegisterClientScriptBlock(scriptKey);
					RenderScriptFile(output, filePath);
				}
			}
		}

		internal virtual void RenderScriptFiles(HtmlTextWriter output, string scriptsKey, params string[] relativeFilePaths)
		{
			// One key guards the whole group: all files are written on the first call and none on
			// later calls, and no file's own key is checked.
			if( !IsClientScriptBlockRegistered(scriptsKey) ) 
			{
				RegisterClientScriptBlock(scriptsKey);

				foreach(string filePath in relativeFilePaths)
				{
					RenderScriptFile(output, filePath);
				}
			}
		}
		#endregion
	}
}
