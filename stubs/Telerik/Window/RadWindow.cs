// Stand-in for Telerik's RadWindow (Telerik.WebControls), written from its callers: 017 RadWindowManager
// and WindowCollection, 015 BOPicker and ViewBOControl. A window's settings, kept by its manager: it
// renders only a client record that window.radopen(url, ID) reads (RadWindowClient.js).
using System;
using System.Web;
using System.Web.UI;

namespace Telerik.WebControls
{
	/// <summary>
	/// Settings of a popup window opened with window.radopen(url, ID).
	/// </summary>
	public class RadWindow : RadWindowBase
	{
		public RadWindow()
		{
		}

		/// <summary>
		/// Whether the window is a splash screen.
		/// </summary>
		public bool Splash
		{
			get { return (bool)GetValueFromViewState("Splash", false); }
			set { ViewState["Splash"] = value; }
		}

		protected override void Render(HtmlTextWriter writer)
		{
			writer.Write("<script type=\"text/javascript\">RadWindowNamespace.RegisterWindow({{Name:\"{0}\",Title:\"{1}\",Width:\"{2}\",Height:\"{3}\",Modal:{4},OnClientClose:\"{5}\",OnClientShow:\"{6}\"}});</script>",
				HttpUtility.JavaScriptStringEncode(ID), HttpUtility.JavaScriptStringEncode(Title), Width.ToString(), Height.ToString(),
				Modal.ToString().ToLower(), HttpUtility.JavaScriptStringEncode(OnClientClose), HttpUtility.JavaScriptStringEncode(OnClientShow));
		}
	}
}
