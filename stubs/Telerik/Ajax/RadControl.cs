// Stand-in for Telerik's RadAjax base control (Telerik.WebControls.RadAjaxUtils.RadControl, ControlHelper,
// ControlVersion), which the tree does not hold. Written from its callers in 002 (RadAjaxManager,
// RadAjaxPanel, RadAjaxTimer, RadAjaxServiceManager, AjaxLoadingPanel). Scripts are only needed when a
// control runs with EnableAJAX on; the stand-in renders plain HTML otherwise.
using System;
using System.Collections;
using System.Configuration;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.WebControls.RadAjaxUtils
{
	/// <summary>
	/// Base of the RadAjax controls: the RadControls folder, the script files and the version stamp.
	/// </summary>
	public abstract class RadControl : WebControl
	{
		#region Properties

		private static ControlVersion _version = new ControlVersion();

		/// <summary>
		/// The version of this assembly, as used in the scripts folder name.
		/// </summary>
		public static ControlVersion Version
		{
			get { return _version; }
		}

		/// <summary>
		/// Relative path to the RadControls folder (appSetting Telerik.WebControls.RadControlsDir, else ~/RadControls/).
		/// </summary>
		public string RadControlsDir
		{
			get
			{
				string dir = (string)ViewState["RadControlsDir"];
				if (dir == null)
					dir = ConfigurationSettings.AppSettings["Telerik.WebControls.RadControlsDir"];
				return dir == null ? "~/RadControls/" : dir;
			}
			set { ViewState["RadControlsDir"] = EndWithSlash(value); }
		}

		internal bool IsDesignMode
		{
			get { return Context == null || DesignMode; }
		}

		internal string ControlUrl
		{
			get { return EndWithSlash(ResolveUrl(RadControlsDir)) + EndWithSlash(ControlHelper.ControlTitle); }
		}

		internal virtual string ScriptsUrl
		{
			get { return ControlUrl + EndWithSlash("Scripts") + EndWithSlash(Version.ToString("$m_$n_$b")); }
		}

		protected internal virtual string[] JavaScriptFiles
		{
			get { return new string[0]; }
		}

		protected internal virtual string InitScript
		{
			get { return string.Empty; }
		}

		/// <summary>
		/// True when the control needs its client scripts (a RadAJAXControl with EnableAJAX off does not).
		/// </summary>
		internal virtual bool UsesScripts
		{
			get { return true; }
		}

		#endregion

		#region Helpers

		internal static string EndWithSlash(string path)
		{
			return path.EndsWith("/") ? path : path + "/";
		}

		internal void RenderVersionStamp(HtmlTextWriter writer)
		{
			writer.Write("<!-- {0} -->", Version.ToString("$m.$n.$b"));
		}

		/// <summary>
		/// Checks that the scripts folder exists when the control uses scripts.
		/// </summary>
		protected bool CheckWorkingConditions(out string errorMessage)
		{
			errorMessage = string.Empty;
			if (IsDesignMode || !UsesScripts || Directory.Exists(Context.Server.MapPath(ScriptsUrl)))
				return true;
			errorMessage = string.Format("<span style=\"color:red\">Rad{0}: the scripts folder {1} is missing.</span>", ControlHelper.ControlTitle, ScriptsUrl);
			return false;
		}

		/// <summary>
		/// Writes a script tag for each of JavaScriptFiles, once per request.
		/// </summary>
		internal virtual void RenderScriptFiles(HtmlTextWriter writer)
		{
			Hashtable rendered = (Hashtable)Context.Items["RadAjaxScripts"];
			if (rendered == null)
			{
				rendered = new Hashtable();
				Context.Items["RadAjaxScripts"] = rendered;
			}
			foreach (string file in JavaScriptFiles)
			{
				if (rendered.Contains(file))
					continue;
				rendered[file] = true;
				writer.Write("<script type=\"text/javascript\" src=\"{0}{1}\"></script>", ScriptsUrl, file);
			}
		}

		#endregion
	}

	/// <summary>
	/// The product title used in folder names.
	/// </summary>
	internal class ControlHelper
	{
		private ControlHelper()
		{
		}

		internal static string ControlTitle
		{
			get { return "Ajax"; }
		}
	}

	/// <summary>
	/// The assembly version, formatted with $m (major), $n (minor), $b (build), $r (revision).
	/// </summary>
	public class ControlVersion : IFormattable
	{
		private Version _assemblyVersion = typeof(ControlVersion).Assembly.GetName().Version;

		public string ToString(string format)
		{
			return ToString(format, null);
		}

		public string ToString(string format, IFormatProvider formatProvider)
		{
			if (format == null)
				format = "$m.$n.$b.$r";
			return format.Replace("$m", _assemblyVersion.Major.ToString()).Replace("$n", _assemblyVersion.Minor.ToString())
				.Replace("$b", _assemblyVersion.Build.ToString()).Replace("$r", _assemblyVersion.Revision.ToString());
		}

		public override string ToString()
		{
			return ToString(null, null);
		}
	}
}
