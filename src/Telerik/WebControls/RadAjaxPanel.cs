/*
 * A div container that can render in AJAX mode. In AJAX mode it writes a hidden post-data input,
 * script file references and a client-side `RadAjaxPanel` constructor call built from its
 * properties. Outside design mode and for non-crawler browsers, its rendered markup is buffered
 * and passed through `PrepareHTMLForAJAXMode`. On postback, `LoadPostData` reads the hidden field
 * to restore the active element ID, and `RaisePostBackEvent` raises `AjaxRequest` with the event
 * argument. Command events bubbling from children raise `Command` and are then re-bubbled from
 * this panel. Most settings live in ViewState under short keys such as "_lp" and "_ae".
 */
using System;
using System.IO;
using System.Web;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Collections.Specialized;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Text;
using System.Security;
using Telerik.WebControls.RadAjaxUtils;
using Microsoft.Win32;
using System.Web.Security;
using System.Web.Configuration;

namespace Telerik.WebControls
{		
	/// <summary>
	/// RadAjax control width AJAX technology for ASP.NET.
	/// </summary>
	[ParseChildren(false), PersistChildren(true), 
	Description("Telerik RadAjax"),
	DefaultProperty(""), 
	ToolboxData("<{0}:RadAjaxPanel runat=\"server\" width=\"300px\" height=\"200px\"></{0}:RadAjaxPanel>"), 
	DefaultEvent(""),
	ToolboxBitmap(typeof(Bitmap)),
	Designer(typeof(Telerik.RadAjaxPanelDesign.AjaxPanelDesigner))
	]
	public class RadAjaxPanel : RadMultipleUpdateAjaxControl, IPostBackDataHandler, IPostBackEventHandler
	{
		#region AjaxPanelRequestEventHandler event definition
		public delegate void AjaxPanelRequestEventHandler (object source, AjaxRequestEventArgs e);
		#endregion AjaxPanelRequestEventHandler event definition

		#region Events		
        /// <summary>
        /// Handlers are stored in the control's Events list under the static key objects, rather
        /// than in delegate fields.
        /// </summary>
        [Description("AJAXPanel Request"), Category("Action")]
		public event AjaxPanelRequestEventHandler AjaxRequest
		{
			add
			{
				Events.AddHandler(EventRequest, value);
			}
			remove
			{
				Events.RemoveHandler(EventRequest, value);
			}
		}

		[Category("Action"), Description("AJAXPanel Command")]
		public event CommandEventHandler Command
		{
			add
			{
				Events.AddHandler(EventCommand, value);
			}
			remove
			{
				Events.RemoveHandler(EventCommand, value);
			}
		}

		#endregion
        
		#region .ctor, private fields, event invokators
		/// <summary>
		/// The keys only need to be unique references; the same two objects are shared by every
		/// instance.
		/// </summary>
		static RadAjaxPanel()
		{
			EventRequest = new object();
			EventCommand = new object();
		}

		protected virtual void OnRequest(AjaxRequestEventArgs e)
		{
			AjaxPanelRequestEventHandler handler = (AjaxPanelRequestEventHandler) Events[RadAjaxPanel.EventRequest];
			if (handler != null) handler(this, e);
		}

		protected virtual void OnCommand(CommandEventArgs e)
		{
			// Local handlers run first, then RaiseBubbleEvent passes the same arguments to the
			// parent controls, so outer containers still see the command.
			CommandEventHandler handler = (CommandEventHandler)Events[EventCommand];
			if (handler != null) handler(this, e);

			RaiseBubbleEvent(this,e);
		}

		private static readonly object EventRequest;
		private static readonly object EventCommand;
		#endregion
		#region Overrided methods (System.Web.UI.Control)
		protected override void OnInit(EventArgs e)
		{
			base.OnInit (e);
			// Makes ASP.NET call `LoadPostData` on postback even though no form field is named
			// after this control's UniqueID.
			if (Page != null)
				Page.RegisterRequiresPostBack(this);
		}		
		#endregion

		
		private AjaxClientEvents clientEvents;

		#region IPostBackDataHandler Members
		public bool LoadPostData(string postDataKey, NameValueCollection postCollection)
		{
			// The hidden field holds ';'-separated entries, each of them comma-separated with part
			// 1 as the kind and part 2 as the value. For example, "Panel1,ActiveElement,TextBox1"
			// sets ActiveElementID to "TextBox1".
			if(postCollection != null && postCollection[this.ClientID + "PostDataValue"] != null)
			{
				string postDataValue = postCollection[this.ClientID + "PostDataValue"];
				
				string[] strEvents = postDataValue.Split(';');

				for(int i = 0; i < strEvents.Length; i++)
				{
					// Only entries containing this panel's ClientID are processed; an empty
					// trailing entry after the last ';' is skipped here.
					if(strEvents[i].IndexOf(this.ClientID) != -1)
					{
						string[] strEventParts;
						string strEvent = strEvents[i];
						
						strEventParts = strEvent.Split(',');
							
						switch(strEventParts[1])
						{
							case "ActiveElement":
								this.ActiveElementID = strEventParts[2];
								break;
						}
					}
				}
			}

			// Always false, so `RaisePostDataChangedEvent` is never triggered by this handler.
			return false;
		}

		public void RaisePostBackEvent(string eventArgument)
		{
			// The raw postback argument is passed unchanged to `AjaxRequest` handlers.
			this.OnRequest(new AjaxRequestEventArgs(eventArgument));
		}

		public void RaisePostDataChangedEvent()
		{			
		}

		#endregion

		protected override bool OnBubbleEvent(object source, EventArgs e)
		{			
			// Returning true stops the child's event at this level; `OnCommand` then raises it
			// again from this panel. Any other event type returns false and keeps bubbling.
			if (e is CommandEventArgs)
			{
				OnCommand(e as CommandEventArgs);
				return true;
			}
			
			return false;
		}

		#region Control Properties
		[
		TypeConverter(typeof(LoadingPanelIDConverter))
		]
		public string LoadingPanelID
		{
			get
			{
				// Unset reads as "", which `GetLoadingPanelClientID` treats as having no loading
				// panel.
				object o = ViewState["_lp"];
				if (o != null)
					return (string) o;
				else
					return "";
			}
			set
			{
				ViewState["_lp"] = value;
			}
		}
		
		[Browsable(false), 
		DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
		public string ActiveElementID
		{
			get
			{
				object o = ViewState["_ae"];
				if (o != null)
					return (string) o;
				else
					return "";
			}
			set
			{
				ViewState["_ae"] = value;
			}
		}
		#endregion

		#region Control Properties
		internal override string ScriptsUrl
		{
			get
			{
				// Builds ControlUrl + "Scripts/" + the version formatted with the "$m_$n_$b"
				// pattern, plus a trailing slash.
				return ControlUrl + RadControl.EndWithSlash("Scripts") + RadControl.EndWithSlash(Version.ToString("$m_$n_$b"));
			}
		}

		[Description("AJAXPanel Skin"), DefaultValue("Default"), NotifyParentProperty(true), Category("Appearance")]
		internal virtual string Skin
		{
			get
			{
				object o = ViewState["_sk"];
				if (o != null)
					return (string) o;
				else
					return "Default";
			}
			set
			{
				ViewState["_sk"] = value;
			}
		}

		#endregion

		#region Layout Properties
		
		[Category("Layout"), NotifyParentProperty(true), DefaultValue(true), 
		Description("AJAXPanel Wrap")]
		public virtual bool Wrap
		{
			get
			{
				object wrap = ViewState["_wp"];
				if (wrap == null) 
					return true;
				else
					return (bool) wrap;
			}
			set
			{
				ViewState["_wp"] = value;
			}
		}

		[Category("Layout"), NotifyParentProperty(true), DefaultValue(HorizontalAlign.NotSet), 
		Description("AJAXPanel HorizontalAlign")]
		public virtual HorizontalAlign HorizontalAlign
		{
			get
			{
				object ha = ViewState["_ha"];
				if (ha == null) 
					return HorizontalAlign.NotSet;
				else
					return (HorizontalAlign) ha;
			}
			set
			{
				ViewState["_ha"] = value;
			}
		}
		#endregion

		#region Appearance

		[Category("Appearance"), NotifyParentProperty(true), DefaultValue(""), 
		Description("AJAXPanel BackImageUrl"),
		Editor("System.Web.UI.Design.ImageUrlEditor, System.Design, Version=1.0.3300.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(UITypeEditor))]
		public virtual string BackImageUrl
		{
			get
			{				
				object o = ViewState["_bi"];
				if (o != null)
					return (string)o;
				return string.Empty;
			}
			set
			{
				ViewState["_bi"] = value;
			}
		}
		#endregion

		#region Internal methods/propertie
		internal string GetSkinFolderName()
		{
			// Collapses doubled slashes: with RadControlsDir "~/RadControls/" and Skin "Default"
			// the raw "~/RadControls//AJAX/Skins/Default/" becomes
			// "~/RadControls/AJAX/Skins/Default/".
			return (this.RadControlsDir + "/AJAX/Skins/" + this.Skin + "/").Replace("//", "/");
		}

		internal string ClientObjectString
		{
			get
			{
				if (!this.DesignMode)
				{
					// Builds a JavaScript object literal for the client constructor, with booleans
					// lower-cased. Url is HTML-encoded and ActiveElementID is
					// JavaScript-string-encoded; ClientID, FormID and UniqueID are inserted as
					// they are. In design mode the result is "".
					StringBuilder scriptBuilder = new StringBuilder();
					scriptBuilder.Append("{");
					scriptBuilder.AppendFormat("ClientID:\"{0}\"",this.ClientID);
					scriptBuilder.Append(",");
					scriptBuilder.AppendFormat("EnableOutsideScripts:{0}", this.EnableOutsideScripts.ToString().ToLower());
					scriptBuilder.Append(",");
					scriptBuilder.AppendFormat("EnablePageHeadUpdate:{0}", this.EnablePageHeadUpdate.ToString().ToLower());
					scriptBuilder.Append(",");
					scriptBuilder.AppendFormat("Url:\"{0}\"", HttpUtility.HtmlEncode(this.Url));
					scriptBuilder.Append(",");
					// Resolves the server ID to a client ID at render time, so an unknown loading
					// panel ID throws while the panel renders.
					scriptBuilder.AppendFormat("LoadingPanelID:\"{0}\"", GetLoadingPanelClientID(this.LoadingPanelID));
					scriptBuilder.Append(",");
					scriptBuilder.AppendFormat("ActiveElementID:\"{0}\"", HttpUtility.JavaScriptStringEncode(this.ActiveElementID));
					scriptBuilder.Append(",");
					scriptBuilder.AppendFormat("ClientEvents:{0}", this.ClientEvents.ClientObjectString);
					scriptBuilder.Append(",");
					scriptBuilder.AppendFormat("FormID:\"{0}\"", this.GetForm().ClientID);
					scriptBuilder.Append(",");
					scriptBuilder.AppendFormat("UniqueID:\"{0}\"", this.UniqueID);
					scriptBuilder.Append("}");
			
					return scriptBuilder.ToString();
				}
				else
					return "";
			}
		}

		internal string ClientObjectCreationString
		{
			get
			{
				// Stores the client object on window under the panel's ClientID, e.g.
				// window["Panel1"] = new RadAjaxPanelNamespace.RadAjaxPanel({...});
				return String.Format("window[\"{0}\"] = new RadAjaxPanelNamespace.RadAjaxPanel({1});", this.ClientID, this.ClientObjectString);
			}
		}

		[Browsable(false), DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
		internal string InitScripts 
		{				
			get 
			{
				// The CDATA markers sit inside script comments so XHTML parsers do not treat the
				// code as markup; with EnableAJAX false nothing is emitted.
				if (this.EnableAJAX)
				{
					return string.Format("<script type=\"text/javascript\">/*<![CDATA[*/{0}" +
						"{1}" +
						"/*]]>*/</script>\r\n" , ClientObjectCreationString, GetAjaxRequestErrorScript());
				}
				else
					return string.Empty;
			}
		}

		[Browsable(false), DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
		internal string HiddenInputsHtml
		{
			get
			{
				// The value is always written empty; the name and id match the key that
				// `LoadPostData` reads back (ClientID + "PostDataValue").
				return string.Format("<input type=\"hidden\" name=\"{0}PostDataValue\" id=\"{0}PostDataValue\" value=\"{1}\" />\r\n", this.ClientID, "");
			}
		}
		#endregion

		#region Client Events

		[Category("Client"),
		DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content),
		NotifyParentProperty(true),
		PersistenceMode(PersistenceMode.Attribute)]
		public AjaxClientEvents ClientEvents
		{
			get
			{
				// Created lazily over this control's ViewState, so client event settings are saved
				// with the panel's state.
				if (this.clientEvents == null)
					this.clientEvents = new AjaxClientEvents(this.ViewState);
				return this.clientEvents;
			}
		}
		#endregion

		#region Overrided methods (RadControl)
		public override void FocusControl(Control controlToFocus)
		{
			// Clearing the restored active element means the control focused explicitly is not
			// replaced by it; the getter then returns "".
			this.ActiveElementID = null;
			base.FocusControl(controlToFocus);
		}

		public override void FocusControl(string controlToFocusID)
		{
			this.ActiveElementID = null;
			base.FocusControl(controlToFocusID);
		}

		protected internal override string[] JavaScriptFiles
		{
			get
			{
				// Appends "RadAjax.js" after the base class's script list.
				return (new ArrayList(base.JavaScriptFiles) {"RadAjax.js"}).ToArray(typeof(string)) as string[]; 
			}
		}

		protected internal override string InitScript
		{
			get
			{
				return this.ClientObjectCreationString;
			}
		}

		protected override void AddAttributesToRender(HtmlTextWriter writer)
		{
			base.AddAttributesToRender(writer);
				
			// With no ID set, ASP.NET would not write an id, so the generated ClientID is added to
			// give the client object an element to find.
			if (this.ID == null)
				writer.AddAttribute(HtmlTextWriterAttribute.Id, this.ClientID);
			
			string backImageURL = this.BackImageUrl;
			// Whitespace-only URLs are ignored; ResolveUrl turns "~/" paths into paths relative to
			// the application.
			if (backImageURL.Trim().Length > 0)				
				writer.AddStyleAttribute(HtmlTextWriterStyle.BackgroundImage, "url(" + ResolveUrl(backImageURL) + ")");
			
			HorizontalAlign ha = HorizontalAlign;
			if (ha != HorizontalAlign.NotSet)
			{
				// The enum converter gives the member name, so HorizontalAlign.Center becomes
				// text-align:center.
				TypeConverter cnvrtr = TypeDescriptor.GetConverter(typeof(HorizontalAlign));				
				writer.AddStyleAttribute("text-align", cnvrtr.ConvertToInvariantString(ha).ToLower());
			}

			if (!Wrap)
			{
				writer.AddStyleAttribute("white-space", "nowrap");
			}
		}
		
		protected override HtmlTextWriterTag TagKey
		{
			get
			{
				return HtmlTextWriterTag.Div;
			}
		}		

		protected override void RenderContents(HtmlTextWriter writer)
		{						
			RenderVersionStamp(writer);						

			base.RenderContents (writer);
		}

		protected override void Render(HtmlTextWriter writer)
		{
			// Returns without output while the isRendering flag is set.
			if (this.isRendering)
				return;

			string errorMessage;			
			// A failed check writes only the error message; no div and no response script follow.
			bool bWorkingConditionsOK = CheckWorkingConditions(out errorMessage);

			if(!bWorkingConditionsOK)
			{
				writer.Write(errorMessage);
				return;
			}
			
			// In AJAX mode the whole div is rendered into a string first so
			// `PrepareHTMLForAJAXMode` can rewrite it; design mode, crawlers and EnableAJAX false
			// get a plain render.
			if (!this.IsDesignMode && EnableAJAX && !this.Page.Request.Browser.Crawler)
			{
				StringWriter sw = new StringWriter();
				HtmlTextWriter htmlWriter = new HtmlTextWriter(sw);
				base.Render(htmlWriter);

				writer.Write(PrepareHTMLForAJAXMode(htmlWriter.InnerWriter.ToString()));				
			}
			
			else
				base.Render(writer);

			// Runs after the markup in both branches.
			this.RenderAjaxResponseScript(writer);			
		}
		
		protected override void RenderChildren(HtmlTextWriter writer)
		{
			// Inside the div, the order is: hidden input, then script file references (skipped on
			// AJAX requests), then the init script, then the child controls.
			if (EnableAJAX)
			{
				writer.Write(this.HiddenInputsHtml);
				
				if (!this.IsAjaxRequest)
					this.RenderScriptFiles(writer);				

				writer.Write(this.InitScripts);
			}
			    
			base.RenderChildren(writer);
		}
		#endregion

		private string GetLoadingPanelClientID(string panelID)
		{
			// An empty ID means no loading panel and yields an empty client ID.
			if (panelID == "")
				return "";

			// Only the panel's own NamingContainer is searched, so a loading panel inside another
			// naming container is not found and ArgumentException is thrown.
			Control panelControl = this.NamingContainer.FindControl(panelID);
			if (panelControl == null)
				throw new ArgumentException(string.Format("Cannot find AjaxLoadingPanel with ID:\"{0}\" in current NamingContainer", panelID));
			
			return panelControl.ClientID;
		}
	}
}
