// Stand-in for Telerik's RadAJAXControl (Telerik.WebControls.RadAjaxUtils), the base of RadAjaxManager,
// RadAjaxPanel (through RadMultipleUpdateAjaxControl) and LoadingPanelRadControl. Written from those
// callers and from 015 (alsaLixPage.goToLastPage calls Redirect). Without Telerik's client scripts the
// controls run with EnableAJAX off (the default here): they render their content as plain HTML and
// post back normally; window["<ClientID>"].AjaxRequest(arg) becomes __doPostBack(UniqueID, arg).
using System;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;

namespace Telerik.WebControls.RadAjaxUtils
{
	/// <summary>
	/// Base of the controls that update parts of a page.
	/// </summary>
	public abstract class RadAJAXControl : RadControl
	{
		internal bool isRendering = false;

		public RadAJAXControl()
		{
		}

		#region Properties

		/// <summary>
		/// Whether the control works through asynchronous requests; off by default (no client scripts here).
		/// </summary>
		public bool EnableAJAX
		{
			get
			{
				object o = ViewState["EnableAJAX"];
				return o == null ? false : (bool)o;
			}
			set { ViewState["EnableAJAX"] = value; }
		}

		public bool EnableOutsideScripts
		{
			get
			{
				object o = ViewState["EnableOutsideScripts"];
				return o == null ? false : (bool)o;
			}
			set { ViewState["EnableOutsideScripts"] = value; }
		}

		public bool EnablePageHeadUpdate
		{
			get
			{
				object o = ViewState["EnablePageHeadUpdate"];
				return o == null ? true : (bool)o;
			}
			set { ViewState["EnablePageHeadUpdate"] = value; }
		}

		/// <summary>
		/// True when the current request was sent by the client scripts of an AJAX control.
		/// </summary>
		public bool IsAjaxRequest
		{
			get { return EnableAJAX && Context != null && Context.Request.Form["RadAJAXControlID"] != null; }
		}

		/// <summary>
		/// The address the requests go to: the current page.
		/// </summary>
		public string Url
		{
			get { return Context == null ? string.Empty : Context.Request.RawUrl; }
		}

		protected internal override string[] JavaScriptFiles
		{
			get { return new string[] { "RadAjaxNamespace.js" }; }
		}

		internal override bool UsesScripts
		{
			get { return EnableAJAX; }
		}

		#endregion

		#region Methods

		/// <summary>
		/// Sends the browser to another page.
		/// </summary>
		public void Redirect(string url)
		{
			if (IsAjaxRequest)
			{
				Context.Response.Clear();
				Context.Response.Write(string.Format("/*_telerik_ajaxScript_*/window.location.href=\"{0}\";/*_telerik_ajaxScript_*/", HttpUtility.JavaScriptStringEncode(ResolveUrl(url))));
				Context.Response.End();
			}
			else
			{
				Context.Response.Redirect(url);
			}
		}

		public virtual void FocusControl(Control controlToFocus)
		{
			Page.SetFocus(controlToFocus);
		}

		public virtual void FocusControl(string controlToFocusID)
		{
			Page.SetFocus(controlToFocusID);
		}

		/// <summary>
		/// The server form that holds the control.
		/// </summary>
		internal HtmlForm GetForm()
		{
			for (Control parent = Parent; parent != null; parent = parent.Parent)
			{
				if (parent is HtmlForm)
					return (HtmlForm)parent;
			}
			return Page.Form;
		}

		internal string GetAjaxRequestErrorScript()
		{
			return string.Empty;
		}

		/// <summary>
		/// Redirects during a request need no extra handling: requests are plain postbacks.
		/// </summary>
		internal void AttachRedirectEvent()
		{
		}

		/// <summary>
		/// Plain postbacks: submit buttons are left as they are.
		/// </summary>
		internal void SetPostBackToSubmitButtons(Control control, RadAJAXControl ajaxifyingControl)
		{
		}

		/// <summary>
		/// Plain postbacks: the rendered HTML is left as it is.
		/// </summary>
		internal string PrepareHTMLForAJAXMode(string html)
		{
			return html;
		}

		/// <summary>
		/// Without AJAX, defines window["ClientID"] with AjaxRequest(arg) and AjaxRequestWithTarget(target, arg)
		/// that post the page back to this control.
		/// </summary>
		internal void RegisterNonAjaxResponseScript()
		{
			if (EnableAJAX || Page == null)
				return;
			Page.ClientScript.GetPostBackEventReference(this, string.Empty);
			string script = string.Format("window[\"{0}\"] = {{ AjaxRequest: function(arg) {{ __doPostBack(\"{1}\", arg); }}, AjaxRequestWithTarget: function(target, arg) {{ __doPostBack(target, arg); }} }};\r\n", ClientID, UniqueID);
			Page.ClientScript.RegisterStartupScript(typeof(RadAJAXControl), ClientID, script, true);
		}

		/// <summary>
		/// Writes the page head into the answer to an AJAX request.
		/// </summary>
		internal void RenderPageHead(HtmlTextWriter writer)
		{
			if (IsAjaxRequest && EnablePageHeadUpdate && Page.Header != null)
			{
				writer.Write("/*_telerik_ajaxScript_*/");
				Page.Header.RenderControl(writer);
				writer.Write("/*_telerik_ajaxScript_*/");
			}
		}

		/// <summary>
		/// Writes the additional controls and the list of updated controls into the answer to an AJAX request.
		/// </summary>
		internal void RenderAjaxResponseScript(HtmlTextWriter writer)
		{
			if (!IsAjaxRequest)
				return;
			RenderAdditionalControls(writer);
			RenderControlsToUpdate(writer);
		}

		protected virtual void RenderControlsToUpdate(HtmlTextWriter writer)
		{
			writer.Write(string.Format("/*_telerik_ajaxScript_*/window[\"{0}\"].ControlsToUpdate = [\"{0}\"];/*_telerik_ajaxScript_*/", ClientID));
		}

		protected virtual void RenderAdditionalControls(HtmlTextWriter writer)
		{
		}

		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);
			RegisterNonAjaxResponseScript();
		}

		#endregion
	}
}
