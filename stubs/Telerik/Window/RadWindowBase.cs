// Stand-in for Telerik's RadWindowBase and RadWindowBehaviorFlags (Telerik.WebControls), written from
// their callers: 017 RadWindowManager.cs (view state helper, embedded resources, the settings its init
// script passes to the client) and 015 (BOPicker, ViewBOControl). The client side is
// ~/RadControls/Window/Scripts/<version>/RadWindowClient.js: window.radopen(url, name) opens a browser
// popup sized from the RadWindow named name and runs its OnClientClose when the popup closes.
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using Telerik.RadWindowUtils;

namespace Telerik.WebControls
{
	/// <summary>
	/// Buttons and states of a window.
	/// </summary>
	[Flags]
	public enum RadWindowBehaviorFlags
	{
		None = 0,
		Close = 1,
		Pin = 2
	}

	/// <summary>
	/// The settings shared by RadWindowManager and RadWindow.
	/// </summary>
	public abstract class RadWindowBase : RadSkinnableControl
	{
		/// <summary>Markup the manager writes after its templates (an embedded resource).</summary>
		internal const string WINDOW_MANAGER_RESOURCE_NAME = "WindowManager.html";

		/// <summary>The manager's client init script, a string.Format template (an embedded resource).</summary>
		internal const string WINDOW_MANAGER_INITIALIZE_RESOURCE_NAME = "WindowManagerInitialize.js";

		#region Helpers

		internal string GetResourcePath(string name)
		{
			return "Telerik.WebControls.Window." + name;
		}

		internal object GetValueFromViewState(string key, object defaultValue)
		{
			object o = ViewState[key];
			return o == null ? defaultValue : o;
		}

		/// <summary>
		/// No icons are shipped: the windows are browser popups.
		/// </summary>
		internal string GetIconUrl()
		{
			return string.Empty;
		}

		internal string GetMinimizeIconUrl()
		{
			return string.Empty;
		}

		#endregion

		#region Properties

		public string Title
		{
			get { return (string)GetValueFromViewState("Title", string.Empty); }
			set { ViewState["Title"] = value; }
		}

		public Unit Left
		{
			get { return (Unit)GetValueFromViewState("Left", Unit.Empty); }
			set { ViewState["Left"] = value; }
		}

		public Unit Top
		{
			get { return (Unit)GetValueFromViewState("Top", Unit.Empty); }
			set { ViewState["Top"] = value; }
		}

		public RadWindowBehaviorFlags InitialBehavior
		{
			get { return (RadWindowBehaviorFlags)GetValueFromViewState("InitialBehavior", RadWindowBehaviorFlags.None); }
			set { ViewState["InitialBehavior"] = value; }
		}

		public RadWindowBehaviorFlags Behavior
		{
			get { return (RadWindowBehaviorFlags)GetValueFromViewState("Behavior", RadWindowBehaviorFlags.Close); }
			set { ViewState["Behavior"] = value; }
		}

		public int MinimizeMode
		{
			get { return (int)GetValueFromViewState("MinimizeMode", 0); }
			set { ViewState["MinimizeMode"] = value; }
		}

		public string MinimizeZoneId
		{
			get { return (string)GetValueFromViewState("MinimizeZoneId", string.Empty); }
			set { ViewState["MinimizeZoneId"] = value; }
		}

		public bool Modal
		{
			get { return (bool)GetValueFromViewState("Modal", false); }
			set { ViewState["Modal"] = value; }
		}

		public bool VisibleStatusbar
		{
			get { return (bool)GetValueFromViewState("VisibleStatusbar", true); }
			set { ViewState["VisibleStatusbar"] = value; }
		}

		public bool VisibleTitlebar
		{
			get { return (bool)GetValueFromViewState("VisibleTitlebar", true); }
			set { ViewState["VisibleTitlebar"] = value; }
		}

		public bool VisibleOnPageLoad
		{
			get { return (bool)GetValueFromViewState("VisibleOnPageLoad", false); }
			set { ViewState["VisibleOnPageLoad"] = value; }
		}

		public string OffsetElementId
		{
			get { return (string)GetValueFromViewState("OffsetElementId", string.Empty); }
			set { ViewState["OffsetElementId"] = value; }
		}

		public string OpenerElementId
		{
			get { return (string)GetValueFromViewState("OpenerElementId", string.Empty); }
			set { ViewState["OpenerElementId"] = value; }
		}

		public bool DestroyOnClose
		{
			get { return (bool)GetValueFromViewState("DestroyOnClose", false); }
			set { ViewState["DestroyOnClose"] = value; }
		}

		public bool ReloadOnShow
		{
			get { return (bool)GetValueFromViewState("ReloadOnShow", false); }
			set { ViewState["ReloadOnShow"] = value; }
		}

		public bool ShowContentDuringLoad
		{
			get { return (bool)GetValueFromViewState("ShowContentDuringLoad", true); }
			set { ViewState["ShowContentDuringLoad"] = value; }
		}

		public string ClientCallBackFunction
		{
			get { return (string)GetValueFromViewState("ClientCallBackFunction", string.Empty); }
			set { ViewState["ClientCallBackFunction"] = value; }
		}

		public string OnClientShow
		{
			get { return (string)GetValueFromViewState("OnClientShow", string.Empty); }
			set { ViewState["OnClientShow"] = value; }
		}

		/// <summary>
		/// Client code run when the window closes: a function name or a "javascript:" statement.
		/// </summary>
		public string OnClientClose
		{
			get { return (string)GetValueFromViewState("OnClientClose", string.Empty); }
			set { ViewState["OnClientClose"] = value; }
		}

		public string OnClientPageLoad
		{
			get { return (string)GetValueFromViewState("OnClientPageLoad", string.Empty); }
			set { ViewState["OnClientPageLoad"] = value; }
		}

		#endregion
	}
}
