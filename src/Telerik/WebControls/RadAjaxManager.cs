/*
 * Turns ordinary postbacks into partial-page (AJAX) updates by rewriting rendered markup and, on
 * AJAX requests, sending back only the controls tied to the control that raised the postback.
 * During OnInit, each manager registers itself in a per-request Hashtable kept in
 * HttpContext.Items and keyed by its NamingContainer. OnLoad then elects one master manager, and
 * only that manager hooks Page.PreRender. There, AJAX_Page_PreRender saves the page's original
 * render delegate and installs AJAX_Page_Render. On a normal request the whole page is rendered to
 * a string, and every registered manager's configured controls are rewritten through
 * PrepareHTMLForAJAXMode. On an AJAX request the form's child rendering is replaced by RenderForm,
 * which renders only the matching setting's UpdatedControls and fills controlsToUpdate.
 * RenderAjaxifiedControls reads that list once the form has rendered.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;

using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using Telerik.WebControls.Design.Ajax;
using Telerik.WebControls.RadAjaxUtils;

namespace Telerik.WebControls
{
	/// <summary>
	/// The RadAjaxManager enables partial-page postback (AJAX) functionality which is transparent to the server code of the Web application.
	/// </summary>
	[
	DefaultEvent("AjaxRequest"),
	Description("Telerik RadAjax"),
	ToolboxBitmap(typeof(System.Drawing.Bitmap), "AJAXManager.bmp"),
	PersistChildren(false),
	Designer(typeof(RadAjaxManagerDesigner)),
	ParseChildren(true)
	]
	public class RadAjaxManager : RadAJAXControl, IPostBackEventHandler
	{
		/// <summary>
		/// Signature of ResolveUpdatedControls handlers. GetAjaxSettings builds e over the chosen
		/// setting's own UpdatedControls collection, so controls a handler adds there are rendered
		/// and reported.
		/// </summary>
		public delegate void ResolveUpdatedControlsDelegate(object sender, UpdatedControlsEventArgs e);
		/// <summary>
		/// Signature of AjaxRequest handlers. The AjaxRequestEventArgs carries the postback event
		/// argument string passed to RaisePostBackEvent.
		/// </summary>
		public delegate void AsyncRequestDelegate(object sender, AjaxRequestEventArgs e);

		#region Private variables

		/// <summary>
		/// This event is raised when RadAjaxManager needs to reveal the controls that should be updated.
		/// </summary>
		private ResolveUpdatedControlsDelegate resolveUpdatedControls;

		/// <summary>
		/// This event is raised when an asynchornous request is made.
		/// </summary>
		private AsyncRequestDelegate asyncRequest;

		/// <summary>
		/// Created on first access to ClientEvents, on top of this control's ViewState.
		/// </summary>
		AjaxClientEvents clientEvents;

		/// <summary>
		/// Created once in the constructor and never replaced, so the AjaxSettings getter always
		/// returns this same instance.
		/// </summary>
		AjaxSettingsCollection ajaxSettings;

		#endregion

		#region Protected Properties

		/// <summary>
		/// The base script list with RadAjax.js appended last, so it loads after the base scripts.
		/// </summary>
		protected internal override string[] JavaScriptFiles
		{
			get
			{
				// The base array is copied into an ArrayList because arrays cannot grow.
				ArrayList files = new ArrayList((string[])base.JavaScriptFiles);
				files.Add("RadAjax.js");
				return (string[])files.ToArray(typeof(string));
			}
		}

		#endregion

		#region Internal Fields

		/// <summary>
		/// A flag which indicates whether the RadAjaxManager is the one responsible for initializing the AJAX request.
		/// </summary>
		internal bool IsMasterManager = false;

		// ControlsToUpdate is used for reporting the control to client
		private ArrayList controlsToUpdate = new ArrayList();

		// Storing result stream
		private string result = string.Empty;

		// String for swiching by regular expression
		private readonly string searchViewStateString = "__VIEWSTATE\" value=\"";

		/// <summary>
		/// Holds the page's render delegate as it was before AJAX_Page_Render replaced it.
		/// AJAX_Page_Render puts it back on the container. It stays null if the reflection read in
		/// ReadOriginalRenderMethod fails.
		/// </summary>
		private RenderMethod originalRenderDelegate = null;

		#endregion

		#region Constructor and Initialization

		/// <summary>
		/// Initializes a new instance of the <see cref="RadAjaxManager"/> class.
		/// </summary>
		public RadAjaxManager()
		{
			this.ajaxSettings = new AjaxSettingsCollection();
			// Back-reference from the collection to its owning manager.
			this.ajaxSettings.parentManager = this;
		}


		/// <summary>
		/// The manager renders as a div wrapper around the version stamp, scripts and init script.
		/// </summary>
		protected override HtmlTextWriterTag TagKey
		{
			get { return HtmlTextWriterTag.Div; }
		}

		/// <summary>
		/// Script includes are emitted only when EnableAJAX is true.
		/// </summary>
		internal override void RenderScriptFiles(HtmlTextWriter output)
		{
			if (EnableAJAX)
			{
				base.RenderScriptFiles(output);
			}
		}

		/// <summary>
		/// Script files are written only on non-AJAX requests, and the init script is skipped in
		/// the designer. The version stamp is always written.
		/// </summary>
		protected override void RenderContents(HtmlTextWriter writer)
		{
			RenderVersionStamp(writer);
			if (!this.IsAjaxRequest) RenderScriptFiles(writer);
			if (!this.IsDesignMode) writer.Write(this.InitScript);
		}

		/// <summary>
		/// Registers this manager in the request-wide table under its NamingContainer. The same
		/// UniqueID registering again simply replaces its own entry. A second manager with a
		/// different UniqueID in the same container causes an exception that names the existing
		/// one. Nothing happens when EnableAJAX is false.
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			if (EnableAJAX)
			{
			    Hashtable managers = GetAjaxManagers();
			    if (managers != null)
			    {
			        // The table values are RadAjaxManager instances; the cast to Control is only
			        // used for the UniqueID comparison.
			        var ctlMgr = managers[NamingContainer] as Control;
			        if (ctlMgr == null || ctlMgr.UniqueID == UniqueID)
			        {
			            managers[NamingContainer] = this;
			        }
			        else
			        {
			            string s = "Only one instance of RadAjaxManager per NamingContainer is allowed.  This naming container already has a RadAjaxManager instance: {0}";
			            throw new InvalidOperationException(string.Format(s, ctlMgr.UniqueID));
			        }
			    }

			    AttachRedirectEvent();
			}
		}

		/// <summary>
		/// Returns the one Hashtable that all managers share for this request. It is stored in
		/// Context.Items under the RadAjaxManager type and created on first use. The method returns
		/// null when there is no Context.
		/// </summary>
		private Hashtable GetAjaxManagers()
		{
			if (Context == null) { return null; }
			Hashtable managers;
			if (Context.Items[typeof(RadAjaxManager)] == null)
			{
				managers = new Hashtable();
				Context.Items.Add(typeof(RadAjaxManager), managers);
			}
			else
			{
				managers = (Hashtable)Context.Items[typeof(RadAjaxManager)];
			}

			return managers;
		}
		/// <summary>
		/// Runs the master election each time a manager loads. Only the manager that ends up master
		/// at that moment subscribes to Page.PreRender, which drives every later rendering step.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			if (EnableAJAX)
			{
				ElectMasterManager();

				// When Items holds a true "httprequest" flag, the election result is overridden:
				// this manager is master exactly when IsAjaxRequest is true.
				if (HttpContext.Current.Items["httprequest"] != null && (bool)HttpContext.Current.Items["httprequest"])
				{
					this.IsMasterManager = this.IsAjaxRequest;
				}
				if (IsMasterManager)
				{
					this.Page.PreRender += new EventHandler(AJAX_Page_PreRender);
				}
			}
		}
		/// <summary>
		/// Clears every manager's master flag. The first manager, in the table's enumeration order
		/// (which a Hashtable does not fix), that reports IsAjaxRequest becomes master. If none
		/// does, the manager that called this method becomes master. It returns at once when no
		/// table exists yet.
		/// </summary>
		private void ElectMasterManager()
		{
		    Hashtable managers = (Hashtable)Context.Items[typeof(RadAjaxManager)];
		    if (managers == null)
		    {
		        return;
		    }

		    ResetMasterManagers();

		    bool managerFound = false;
		    foreach (DictionaryEntry entry in managers)
		    {
		        var manager = (RadAjaxManager)entry.Value;
		        if (manager.IsAjaxRequest)
		        {
		            managerFound = true;
		            manager.IsMasterManager = true;
		            break;
		        }
		        if (manager.IsMasterManager)
		        {
		            managerFound = true;
		        }
		    }

		    if (!managerFound)
		    {
		        IsMasterManager = true;
		    }
		}

		/// <summary>
		/// Assumes the table exists; ElectMasterManager returns before this call when it is null.
		/// </summary>
		private void ResetMasterManagers()
		{
		    Hashtable managers = (Hashtable)Context.Items[typeof(RadAjaxManager)];
		    foreach (RadAjaxManager manager in managers.Values)
		    {
		        manager.IsMasterManager = false;
		    }
		}
		#endregion

		#region Render Methods

		/// <summary>
		/// When CheckWorkingConditions fails, only its message is written and no wrapper div or
		/// script is emitted.
		/// </summary>
		protected override void Render(HtmlTextWriter writer)
		{
		    string message;
		    if (!CheckWorkingConditions(out message))
		    {
		        writer.Write(message);
		        return;
		    }

		    // An Html32TextWriter is wrapped in a plain HtmlTextWriter so the div and script
		    // render with standard HTML output.
		    if (writer is Html32TextWriter)
		    {
		        // Create custom writer
		        writer = new HtmlTextWriter(writer);
		    }

		    RenderBeginTag(writer);
		    RenderContents(writer);
		    RenderEndTag(writer);
		}

		#region AJAX Events

		/// <summary>
		/// Occurs when the RadAjaxManager resolves the collection of controls that should be updated on the current Ajax request.
		/// </summary>
		[
		Description("Occurs when the RadAjaxManager resolves the collection of controls that should be updated on the current Ajax request.")
		]
		public event ResolveUpdatedControlsDelegate ResolveUpdatedControls
		{
			// Synchronized accessors lock on this instance while the handler list is combined or
			// removed.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				resolveUpdatedControls += value;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				resolveUpdatedControls -= value;
			}
		}

		/// <summary>
		/// Occurs whenever the client-side method AjaxRequest(arguments) is called (or AjaxRequestWithTarget(eventTarget, eventArgument) when the eventTarget is the UniqueID of the RadAjaxManager
		/// </summary>
		[
		Description("Occurs whenever the client-side method AjaxRequest(arguments) is called (or AjaxRequestWithTarget(eventTarget, eventArgument) when the eventTarget is the UniqueID of the RadAjaxManager")
		]
		public event AsyncRequestDelegate AjaxRequest
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				asyncRequest += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				asyncRequest -= value;
			}
		}

		/// <summary>
		/// Raised when a postback targets this manager's UniqueID. The raw event argument string
		/// becomes AjaxRequestEventArgs. OnPreRender registers the postback reference that makes
		/// this possible.
		/// </summary>
		void IPostBackEventHandler.RaisePostBackEvent(string eventArgument)
		{
			OnAjaxRequest(new AjaxRequestEventArgs(eventArgument));
		}

		#endregion AJAX Events

		/// <summary>
		/// Raises the OnAjaxRequest event.
		/// </summary>
		/// <param name="args"></param>
		protected virtual void OnAjaxRequest(AjaxRequestEventArgs args)
		{
			// With no subscribers the request is silently ignored.
			if (asyncRequest != null)
			{
				asyncRequest(this, args);
			}
		}

		/// <summary>
		/// Builds a standalone script block that assigns Url to RadAjaxNamespace.CallbackUrl, with
		/// Url inserted between double quotes.
		/// </summary>
		internal string GetCommonAjaxSettingsScript()
		{
			StringBuilder buf = new StringBuilder();
			buf.Append("<script type=\"text/javascript\">");
			buf.AppendFormat("{0}.CallbackUrl=\"{1}\";", "RadAjaxNamespace", Url);
			buf.Append("</script>");
            return buf.ToString();
		}

		/// <summary>
		/// Gets the Client-Server AJAX events of type <see cref="AjaxClientEvents"/>.
		/// </summary>
		[
		Category("Client"),
		PersistenceMode(PersistenceMode.InnerProperty),
		NotifyParentProperty(true),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
		]
		public AjaxClientEvents ClientEvents
		{
			// Backed by ViewState, so values set on the client events persist across postbacks
			// with the rest of this control's state.
			get
			{
				if (clientEvents == null)
				{
					clientEvents = new AjaxClientEvents(ViewState);
				}
				return clientEvents;
			}
		}

		/// <summary>
		/// Same search as SafeGetForm, except that a manager outside any server-side form throws
		/// instead of returning null.
		/// </summary>
		internal static System.Web.UI.HtmlControls.HtmlForm GetForm(Control control)
		{
			var form = SafeGetForm(control);
			if (form == null)
			{
				throw new Exception("RadAjax Manager must be placed inside a <form> tag with runat=server.");
			}
			return form;
		}

		/// <summary>
		/// Walks up the Parent chain starting at the control's parent, so the control itself is
		/// never returned. The result is the nearest HtmlForm ancestor, or null at the root.
		/// </summary>
		private static System.Web.UI.HtmlControls.HtmlForm SafeGetForm(Control control)
		{
			System.Web.UI.HtmlControls.HtmlForm form = null;
			Control parent = control.Parent;
			while (parent != null)
			{
				if (parent is System.Web.UI.HtmlControls.HtmlForm)
				{
					break;
				}
				parent = parent.Parent;
			}
			if (parent != null)
			{
				form = (System.Web.UI.HtmlControls.HtmlForm)parent;
			}
			return form;
		}

      /// <summary>
      /// The postback event reference is registered only when there is something to handle: at
      /// least one setting or an AjaxRequest subscriber. RegisterNonAjaxResponseScript runs in
      /// every case.
      /// </summary>
      protected override void OnPreRender(EventArgs e)
      {
        if (AjaxSettings.Count > 0 || asyncRequest != null)
        {
          //Register the postback event reference, in case other controls are performing funky operations to the page.
          Page.GetPostBackEventReference(this, "");
        }
        RegisterNonAjaxResponseScript();
      }

		/// <summary>
		/// Runs once per request on the master manager. It saves the original render delegate
		/// before replacing it; crawlers keep normal page rendering. On AJAX requests the enclosing
		/// form's child rendering is also routed to RenderForm.
		/// </summary>
		internal void AJAX_Page_PreRender(object sender, EventArgs e)
		{
			// Removing a new delegate instance works because delegate equality compares target and
			// method. This keeps the handler from running twice.
			Page.PreRender -= new EventHandler(AJAX_Page_PreRender);
			ReadOriginalRenderMethod();

			if (!this.Page.Request.Browser.Crawler)
			{
				Page.SetRenderMethodDelegate(new RenderMethod(AJAX_Page_Render));
			}

			if (IsMasterManager)
			{
				System.Web.UI.HtmlControls.HtmlForm form = SafeGetForm(this);
				if (form != null && IsAjaxRequest)
				{
					form.SetRenderMethodDelegate(new RenderMethod(RenderForm));
				}
			}
		}

		/// <summary>
		/// Reads the page's current render delegate from the non-public _renderMethod field of
		/// System.Web.UI.Control. Any exception is swallowed, leaving originalRenderDelegate
		/// unchanged.
		/// </summary>
		private void ReadOriginalRenderMethod()
		{
			try
			{
				FieldInfo field = typeof(Control).GetField("_renderMethod", BindingFlags.Instance | BindingFlags.NonPublic);
				originalRenderDelegate = (RenderMethod)field.GetValue(Page);
			}
			catch (Exception) { }
		}

		/// <summary>
		/// Here container is the page, whose render delegate points back to this method. AJAX
		/// requests render only the form's AJAX output plus the page head. Normal requests render
		/// the full page into a buffer and rewrite the configured controls' markup.
		/// </summary>
		internal void AJAX_Page_Render(HtmlTextWriter output, Control container)
		{
			//If this is an async updated request
			if (IsAjaxRequest)
			{
				//Render only the Ajaxified zones
				RenderAjaxifiedControls(container, output);
				//Render the page head
				RenderPageHead(output);
			}
			else
			{
				// Ajaxify all buttons if their corresponding ajax settings are on the page.
				AjaxifyAllSubmitButtons();

				//Render the page completely, and look for controls that need Ajaxification
				HtmlTextWriter tempOutput = new HtmlTextWriter(new StringWriter());
				// Restoring the saved delegate makes the next RenderControl render the children
				// normally instead of calling this method again recursively.
				container.SetRenderMethodDelegate(originalRenderDelegate);
				container.RenderControl(tempOutput);
				string pageDOM = tempOutput.InnerWriter.ToString();
				AjaxifyControls(ref pageDOM);
				output.Write(pageDOM);
			}
		}

		/// <summary>
		/// Clears any buffered response and sets no-cache headers. It then renders the form, whose
		/// RenderForm delegate fills controlsToUpdate, and ajaxifies the result. Last, it appends a
		/// script fragment between marker comments. The list must be read after form.RenderControl,
		/// or it would be empty.
		/// </summary>
		private void RenderAjaxifiedControls(Control container, HtmlTextWriter output)
		{
			if (this.Page == null) return;
			ConfigureAjaxResponse();

			System.Web.UI.HtmlControls.HtmlForm form = GetForm(this);
			HtmlTextWriter writer = GetHtmlWriter();
			form.RenderControl(writer);
			string formHTML = writer.InnerWriter.ToString();

			AjaxifyControls(ref formHTML);

			output.Write(formHTML);
			string[] array = (string[])controlsToUpdate.ToArray(typeof(string));
			// Entries are already single-quoted, so two updated controls give "ControlsToUpdate =
			// ['Panel1', 'Grid1']". A null PostbackControlID is formatted as an empty string.
			output.Write(string.Format("/*_telerik_ajaxScript_*/window[\"{0}\"].ControlsToUpdate = [{1}]; window[\"{0}\"].PostbackControlIDServer = \"{2}\"/*_telerik_ajaxScript_*/", ClientID, string.Join(", ", array), EncodeJsString(PostbackControlID)));
		}

		private static string EncodeJsString(string value)
		{
			if (value == null) return null;
			StringBuilder sb = new StringBuilder(value.Length);
			foreach (char c in value)
			{
				if (char.IsLetterOrDigit(c) || c == '_' || c == '$' || c == '-' || c == '.' || c == ':')
				{
					sb.Append(c);
				}
				else
				{
					sb.AppendFormat("\\u{0:x4}", (int)c);
				}
			}
			return sb.ToString();
		}

        /// <summary>
        /// The client ID of the control named in the posted __eventTarget. If it does not resolve,
        /// colons are turned into underscores, so "ctl00:Button1" becomes "ctl00_Button1". Returns
        /// null when nothing was posted.
        /// </summary>
        private string PostbackControlID
        {
            get
            {
                string id = Context.Request.Form["__eventTarget"];
                if (id == null) return null;
                Control control = GetControlByUniqueID(id, NamingContainer);

                if (control != null) return control.ClientID;
                return string.Join("_", id.Split(':'));
            }
        }

		/// <summary>
		/// Skipped for crawlers. Otherwise it discards output already buffered so only the AJAX
		/// payload is sent, and marks the response as uncacheable.
		/// </summary>
		private void ConfigureAjaxResponse()
		{
			if (!this.Page.Request.Browser.Crawler)
			{
				this.Page.Response.Clear();
				this.Page.Response.Cache.SetCacheability(HttpCacheability.NoCache);
				this.Page.Response.ExpiresAbsolute = System.DateTime.Now.AddDays(-1);
				// Expires is in minutes, so -1500 is 25 hours in the past, in line with
				// ExpiresAbsolute one day back.
				this.Page.Response.Expires = -1500;
				this.Page.Response.CacheControl = "no-cache";
				// The posted "browser" field is compared case-insensitively through ToLower;
				// "Opera" also selects text/xml.
				if (this.Page.Request.Form["browser"] != null && this.Page.Request.Form["browser"].ToLower() == "opera")
				{
					this.Page.Response.ContentType = "text/xml";
				}
				else
				{
					this.Page.Response.ContentType = "text/javascript";
				}
			}
		}

		/// <summary>
		/// Same rewrite as the non-AJAX branch of AJAX_Page_Render, applied to a single form:
		/// buttons are ajaxified first, then the form's markup is rendered, rewritten and written
		/// out.
		/// </summary>
		internal void AjaxifyForm(HtmlForm form, HtmlTextWriter output)
		{
			AjaxifyAllSubmitButtons();

			HtmlTextWriter formOutput = new HtmlTextWriter(new StringWriter());
			form.RenderControl(formOutput);
			string formHTML = formOutput.InnerWriter.ToString();

			AjaxifyControls(ref formHTML);

			output.Write(formHTML);
		}

		/// <summary>
		/// For every registered manager, resolves each setting's AjaxControlID in that manager's
		/// naming container. Submit buttons inside that control are then set up with that manager
		/// as the owner. Settings whose control does not resolve are skipped.
		/// </summary>
		private void AjaxifyAllSubmitButtons()
		{
			Hashtable managers = GetAjaxManagers();
			foreach (RadAjaxManager manager in managers.Values)
			{
				foreach (AjaxSetting setting in manager.AjaxSettings)
				{
					Control ControlToLoad = GetControlByUniqueID(setting.AjaxControlID, manager.NamingContainer);
					if (ControlToLoad != null)
					{
						AjaxifySubmitButtons(ControlToLoad, manager);
					}
				}
			}
		}

		/// <summary>
		/// Matches settings whose control has controlID as its ID or UniqueID. The first matching
		/// control fixes commonContainer, and only settings that resolve to that same instance are
		/// merged. MergeSettings appends into the first matching setting's own collection: two
		/// settings for Button1 updating Panel1 and Panel2 leave the first one holding both.
		/// </summary>
		private AjaxSetting GetAjaxSettingsByControlID(string controlID)
		{
			//find all series of settings that apply to the set of controls - merge these into one set
			AjaxSetting setting = null;
			Control commonContainer = null;
			foreach (AjaxSetting curSetting in this.AjaxSettings)
			{
				Control ctl = GetControlByUniqueID(curSetting.AjaxControlID, this.NamingContainer);
				if (ctl != null)
				{
					if (ctl.ID.Equals(controlID) || ctl.UniqueID.Equals(controlID))
					{
						if (commonContainer == null)
							commonContainer = ctl;
						if (ctl == commonContainer)
							setting = MergeSettings(setting, curSetting);
					}
				}
			}
			return setting;
		}

		/// <summary>
		/// Tries FindControl in each naming container from the starting one outward, and also
		/// accepts a container whose own ID equals the value. Returns null when the root is passed
		/// without a match.
		/// </summary>
		private static Control SearchControlByUniqueID(string uniqueID, Control initialNamingContainer)
		{
			if (uniqueID == null)
				return null;

			Control parent = initialNamingContainer;
			Control child = null;
			while (parent != null)
			{
				child = parent.FindControl(uniqueID);
				if (child != null)
				{
					break;
				}
				if (parent.ID == uniqueID)
				{
					child = parent;
					break;
				}
				parent = parent.NamingContainer;
			}
			return child;
		}

		/// <summary>
		/// Falls back in two steps when the direct lookup fails. For "ctl00_Panel1_wrapper", the
		/// suffix after the last underscore is dropped and "ctl00_Panel1" is tried. Then the
		/// underscores are turned into colons and "ctl00:Panel1" is tried.
		/// </summary>
		internal static Control GetControlByUniqueID(string uniqueID, Control initialNamingContainer)
		{
			if (uniqueID == null)
				return null;

			Control child = SearchControlByUniqueID(uniqueID, initialNamingContainer);
			if (child == null)
			{
				int index = uniqueID.LastIndexOf("_");
				if (index > -1)
				{
					string controlUniqueID = uniqueID.Substring(0, index);
					child = SearchControlByUniqueID(controlUniqueID, initialNamingContainer);

					if (child == null)
					{
						controlUniqueID = string.Join(":", controlUniqueID.Split('_'));
						child = SearchControlByUniqueID(controlUniqueID, initialNamingContainer);
					}
				}
			}
			return child;
		}

		private Control GetAjaxControl()
		{
			return GetControlByUniqueID(Context.Request.Form["__eventTarget"], NamingContainer);
		}

		/// <summary>
		/// Trims trailing colon segments until a control resolves, so "Grid1:ctl05:btn" tries
		/// "Grid1:ctl05" and then "Grid1". The setting comes from that control or its nearest
		/// Parent that has one. The ResolveUpdatedControls event is always raised. Callers pass a
		/// non-null ID; AjaxFormRender returns earlier on null.
		/// </summary>
		private AjaxSetting GetAjaxSettings(string uniqueID)
		{
			var initialUniqueID = uniqueID;

			Control ControlToLoad = null;
			while (uniqueID != string.Empty)
			{
				ControlToLoad = GetControlByUniqueID(uniqueID, NamingContainer);
				if (ControlToLoad != null)
				{
					break;
				}

				int position = uniqueID.LastIndexOf(":");
				if (position > -1)
				{
					uniqueID = uniqueID.Substring(0, position);
				}
				else
				{
					uniqueID = string.Empty;
				}
			}
			AjaxSetting setting = null;

			if (ControlToLoad != null)
			{
				//now check AjaxSettings for the closest match
				setting = GetAjaxSettingsByControlID(ControlToLoad.UniqueID);
				if (setting == null)
				{
					// Climbs the Parent chain (not naming containers) until some ancestor has a
					// setting.
					while (ControlToLoad.Parent != null)
					{
						AjaxSetting newSetting = GetAjaxSettingsByControlID(ControlToLoad.Parent.UniqueID);
						if (newSetting != null)
						{
							setting = newSetting; break;
						}
						ControlToLoad = ControlToLoad.Parent;
					}
				}
			}

			// Decides the default of SuppressError: an error is raised only when neither a control
			// nor a setting was found.
			var controlPresent = setting != null || ControlToLoad != null;

			//We need a setting for raising the event :\
			if(setting == null) setting = new AjaxSetting();

			//Raise event to get updated controls from page developer
			var args = new UpdatedControlsEventArgs(setting.UpdatedControls, initialUniqueID);
			// Handlers may change this; when true, a result with no updated controls returns
			// quietly instead of throwing.
			args.SuppressError = controlPresent;

			OnResolveUpdatedControls(args);

			if (setting.UpdatedControls.Count > 0)
			{
				//Hack!! preserve the parsing of the controls by string...
				setting.UpdatedControls.Insert(0, new AjaxUpdatedControl(UniqueID, string.Empty, this));

				return setting;
			}

			if (!args.SuppressError)
			{
				throw new ArgumentException(string.Format("The raising postback control with ID {0} cannot be found.  Please handle the ResolveUpdatedControls event and set args.SuppressError to 'true' if the control has been unloaded.", initialUniqueID));
			}

			// Reached with an empty list when the error is suppressed, so only the manager is
			// updated.
			setting.UpdatedControls.Insert(0, new AjaxUpdatedControl(UniqueID, string.Empty, this));
			return setting;
		}

		protected virtual void OnResolveUpdatedControls(UpdatedControlsEventArgs args)
		{
			if (resolveUpdatedControls != null)
			{
				resolveUpdatedControls(this, args);
			}
		}


		/// <summary>
		/// Null on either side returns the other, and the same instance is never merged into
		/// itself. Otherwise source's controls are appended to destination, which is changed in
		/// place and returned.
		/// </summary>
		private AjaxSetting MergeSettings(AjaxSetting destination, AjaxSetting source)
		{
			if (destination == null) return source;
			if (source == null) return destination;
			if (destination == source) return destination;
			destination.UpdatedControls.AddRange(source.UpdatedControls);
			return destination;
		}

		/// <summary>
		/// Replaces the form's child rendering. It first sets up submit buttons inside each of this
		/// manager's configured controls. A normal request then gets all children rendered; an AJAX
		/// request gets only AjaxFormRender output.
		/// </summary>
		private void RenderForm(HtmlTextWriter output, Control container)
		{
			foreach (AjaxSetting setting in this.AjaxSettings)
			{
				Control ControlToLoad = GetControlByUniqueID(setting.AjaxControlID, this.NamingContainer);
				if (ControlToLoad != null)
				{
					AjaxifySubmitButtons(ControlToLoad);
				}
			}
			if (!IsAjaxRequest)
			{
				InitialFormRender(container, output);
				return;
			}
			AjaxFormRender(output);
		}

		private void CleanAjaxSettings()
		{
			foreach (AjaxSetting ajaxSetting in ajaxSettings)
			{
				CleanAjaxSetting(ajaxSetting);
			}
		}

		/// <summary>
		/// Drops entries whose control lies inside another entry's control, so a region is rendered
		/// once within its ancestor. For [Panel1, Label1 inside Panel1], Label1 is removed. The i--
		/// keeps the index on the element that moved into the freed slot.
		/// </summary>
		private void CleanAjaxSetting(AjaxSetting setting)
		{
			for (int i = 0; i < setting.UpdatedControls.Count; i++)
			{
				AjaxUpdatedControl control = setting.UpdatedControls[i];
				if (IsChildOfAny(control, setting.UpdatedControls))
				{
					setting.UpdatedControls.Remove(control);
					i--;
				}
			}
		}

		/// <summary>
		/// Both IDs are resolved on every comparison; an entry that does not resolve never counts
		/// as a child.
		/// </summary>
		private bool IsChildOfAny(AjaxUpdatedControl updatedControl, AjaxUpdatedControlsCollection updatedControls)
		{
			foreach (AjaxUpdatedControl updateControl in updatedControls)
			{
			    if (IsChildOf(GetControlByUniqueID(updatedControl.ControlID, NamingContainer), GetControlByUniqueID(updateControl.ControlID, NamingContainer)))
			    {
			        return true;
			    }
			}
			return false;
		}

		/// <summary>
		/// Depth-first search through possibleParent's Controls tree. A control is not its own
		/// child, and either argument being null gives false.
		/// </summary>
		private bool IsChildOf(Control child, Control possibleParent)
		{
			if (child == null || possibleParent == null) return false;
			if (child == possibleParent) return false;
			foreach (Control subparent in possibleParent.Controls)
			{
				if (subparent == child) return true;
				if (subparent.Controls.Count > 0)
				{
				    if (IsChildOf(child, subparent)) return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Renders nothing at all when no __eventTarget was posted. Otherwise it removes nested
		/// entries, finds the setting for the sender and renders those controls with the response
		/// script into a buffer. It then records their client IDs for RenderAjaxifiedControls.
		/// </summary>
		private void AjaxFormRender(HtmlTextWriter output)
		{
			string senderID = this.Context.Request.Form["__eventTarget"];
			if (senderID == null) return;

			this.CleanAjaxSettings();

			AjaxSetting setting = GetAjaxSettings(senderID);
			if (setting != null)
			{
				Control ajaxControl = this.GetAjaxControl();
				// For these list controls the list itself is added to the updated controls, so all
				// of its items are re-rendered together.
				if (ajaxControl is System.Web.UI.WebControls.RadioButtonList || ajaxControl is System.Web.UI.WebControls.CheckBoxList)
				{
					//# Hack the RadioButtonLists and CheckBoxLists so that they update all associated items
					setting.UpdatedControls.Add(new AjaxUpdatedControl(ajaxControl.ID, string.Empty, this));
				}
			}

			HtmlTextWriter tempOutput = this.GetHtmlWriter();

			if (setting != null)
			{
				AjaxRenderFormControls(setting, tempOutput);
			}
			this.RenderAjaxResponseScript(tempOutput);
			string outputString = tempOutput.InnerWriter.ToString();
			output.Write(outputString);

			if (setting != null)
			{
				// Runs after rendering, so only controls that still resolve are reported.
				PrepareControlsToUpdateList(setting);
			}
		}

		/// <summary>
		/// In the first pass, every resolved invisible control gets a hidden div holding the
		/// RADAJAX_HIDDENCONTROL marker. In the second pass, visible controls are rendered, and
		/// invisible ones get an empty hidden div with the same client ID.
		/// </summary>
		private void AjaxRenderFormControls(AjaxSetting currentSettings, HtmlTextWriter writer)
		{
			if (writer is Html32TextWriter)
				writer = new HtmlTextWriter(writer);

			foreach (AjaxUpdatedControl control in currentSettings.UpdatedControls)
			{
				Control ControlToLoad = GetControlByUniqueID(control.ControlID, NamingContainer);
			    if (ControlToLoad != null && !ControlToLoad.Visible)
			    {
			        writer.Write(string.Format("<div id=\"{0}\" style=\"display:none\">RADAJAX_HIDDENCONTROL</div>", ControlToLoad.ClientID));
			    }
			}

			foreach (AjaxUpdatedControl control in currentSettings.UpdatedControls)
			{
				Control ControlToLoad = GetControlByUniqueID(control.ControlID, NamingContainer);
				if (ControlToLoad == null)
				{
					// Covers entries that name this manager's naming container by ID or UniqueID
					// when the lookup did not return it.
					if (control.ControlID == NamingContainer.ID || control.ControlID == NamingContainer.UniqueID)
					{
						ControlToLoad = NamingContainer;
					}
				}
				if (ControlToLoad != null)
				{
					if (ControlToLoad.Visible)
					{
						// Submit buttons are set up again before each visible control renders, so
						// the markup reflects every manager's settings.
						AjaxifyAllSubmitButtons();
						ControlToLoad.RenderControl(writer);
					}
					else
					{
						writer.Write(string.Format("<div id=\"{0}\" style=\"display:none\"></div>", ControlToLoad.ClientID));
					}
				}
			}
		}
		/// <summary>
		/// Appends each resolvable control's ClientID wrapped in single quotes, ready to join into
		/// a JavaScript array literal; unresolved entries are skipped.
		/// </summary>
		private void PrepareControlsToUpdateList(AjaxSetting currentSettings)
		{
			foreach (AjaxUpdatedControl control in currentSettings.UpdatedControls)
			{
				Control ControlToLoad = GetControlByUniqueID(control.ControlID, NamingContainer);
				if (ControlToLoad != null)
				{
					controlsToUpdate.Add(string.Format("'{0}'", ControlToLoad.ClientID));
				}
			}
		}

		/// <summary>
		/// Renders all of the container's children, in order, into a buffer and then writes them to
		/// output in one piece.
		/// </summary>
		private void InitialFormRender(Control container, HtmlTextWriter output)
		{
			HtmlTextWriter writer = GetHtmlWriter();
			int max = container.Controls.Count;
			for (int i = 0; i < max; i++)
			{
				container.Controls[i].RenderControl(writer);
			}
			string resultString = writer.InnerWriter.ToString();
			output.Write(resultString);
		}

		/// <summary>
		/// Matches the browser's TagWriter: exactly HtmlTextWriter gives a plain writer, and
		/// anything else gives Html32TextWriter. Both write to a StringWriter, so
		/// InnerWriter.ToString() returns the markup.
		/// </summary>
		private HtmlTextWriter GetHtmlWriter()
		{
			HtmlTextWriter writer;
			if (this.Page.Request.Browser.TagWriter == typeof(HtmlTextWriter))
			{
				writer = new HtmlTextWriter(new StringWriter());
			}
			else
			{
				writer = new Html32TextWriter(new StringWriter());
			}
			return writer;
		}
		#endregion

		/// <summary>
		/// Returns the text between __VIEWSTATE" value=" and the next double quote; for
		/// ...value="abc"... that is "abc". Returns an empty string when the marker is absent.
		/// </summary>
		private string GetViewState(string s)
		{
			string result = string.Empty;
			int pos = s.IndexOf(this.searchViewStateString);
			if (pos > -1)
			{
				int endPos = s.IndexOf("\"", pos + this.searchViewStateString.Length);
				result = s.Substring(pos + this.searchViewStateString.Length, endPos - pos - this.searchViewStateString.Length);
			}
			return result;
		}

		#region obsolote code for tooltip and contextmenu
		protected override void CreateChildControls()
		{
			base.CreateChildControls();
		}

		#endregion

		#region Render AjaxManager client object
		/// <summary>
		/// Null or empty becomes the JavaScript empty string literal ''; any other value is
		/// returned unchanged for direct insertion as code.
		/// </summary>
		private string GetClientEventsParamValue(string val)
		{
		    if (val == null || val.Length == 0)
		    {
		        return "''";
		    }
		    return val;
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		internal string ClientObjectCreationString
		{
			get
			{
				// Creates the client object under window[ClientID], so the script fragment from
				// RenderAjaxifiedControls can find it by the same key.
				return string.Format("window[\"{0}\"] = new RadAjaxManager({1});", ClientID, ClientObjectString);
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		protected internal override string InitScript
		{
			get
			{
                if (EnableAJAX)
                {
                    // Wrapped in a CDATA comment pair so the inline script also stays valid in
                    // XHTML. Returns an empty string when AJAX is disabled.
                    return string.Format("<script type=\"text/javascript\">/*<![CDATA[*/\r\n{0}{1}\r\n/*]]>*/</script>\r\n", ClientObjectCreationString, GetAjaxRequestErrorScript());
                }

				return String.Empty;
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		internal string ClientObjectString
		{
			get
			{
				// Builds an object literal for the client constructor. Only Url is HTML-encoded;
				// the other strings are inserted as they are. DefaultLoadingPanelID is converted
				// to a client ID with ResolveClientID.
				StringBuilder sb = new StringBuilder();
				sb.Append("{");
				sb.AppendFormat("ClientID:\"{0}\"", ClientID);
				sb.Append(",");
				// bool.ToString() gives "True" or "False", so lowercasing yields the JavaScript
				// literals true and false.
				sb.AppendFormat("EnableOutsideScripts:{0}", EnableOutsideScripts.ToString().ToLower());
				sb.Append(",");
				sb.AppendFormat("EnablePageHeadUpdate:{0}", EnablePageHeadUpdate.ToString().ToLower());
				sb.Append(",");
				sb.AppendFormat("Url:\"{0}\"", HttpUtility.HtmlEncode(Url));
				sb.Append(",");
				sb.AppendFormat("UniqueID:\"{0}\"", UniqueID);
				sb.Append(",");
				sb.AppendFormat("FormID:\"{0}\"", this.GetForm().ClientID);
				sb.Append(",");
				sb.AppendFormat("EnableAjax:{0}", EnableAJAX.ToString().ToLower());
				sb.Append(",");
				sb.AppendFormat("DefaultLoadingPanelID:\"{0}\"", ResolveClientID(DefaultLoadingPanelID));
				sb.Append(",");
				sb.AppendFormat("ClientEvents:{0}", ClientEvents.ClientObjectString);
				sb.Append(",");
				sb.AppendFormat("AjaxSettings:{0}", ajaxSettings.SerializeToJavascript(this));
				sb.Append("}");
				return sb.ToString();
			}
		}
		#endregion

		#region Other properties
		/// <summary>
		/// The collection in which the RadAjaxManager stores all AJAX settings for the page
		/// </summary>
		[
		Editor(typeof(AjaxSettingsTypeEditor), typeof(UITypeEditor)),
		Category("Data"),
		PersistenceMode(PersistenceMode.InnerProperty),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		Description("Control Configuration")
		]
		public AjaxSettingsCollection AjaxSettings
		{
			get { return ajaxSettings; }
		}

		#region Hidden properties for RadAjaxManager
		/// <summary>
		/// A flag indicating whether the RadAjaxManager is visible
		/// </summary>
		public override bool Visible
		{
			// Assignments are ignored, so the value always comes from the base.
			get
			{
				return base.Visible;
			}
			set
			{ // does nothing
			}
		}

		/// <summary>
		/// A flag indicating the tabindex of the RadAjaxManager.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never), Bindable(false)]
		public override short TabIndex
		{
			// These overrides return fixed values and hide the members from the designer, so the
			// manager's wrapper div never carries styling or focus settings.
			get { return 0; }
		}

		/// <summary>
		/// A flag that indicates whether the RadAjaxManager is enabled.
		/// </summary>
		[Browsable(false), Bindable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public override bool Enabled
		{
			get { return true; }
		}

		[Browsable(false), Bindable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public override string AccessKey
		{
			get { return String.Empty; }
		}

		[Browsable(false), Bindable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public override Color BackColor
		{
			get { return Color.Empty; }
		}

		[Browsable(false), Bindable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public override Color BorderColor
		{
			get { return Color.Empty; }
		}

		[Browsable(false), Bindable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public override string CssClass
		{
			get { return String.Empty; }
		}

		[Browsable(false), Bindable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public override BorderStyle BorderStyle
		{
			get { return BorderStyle.NotSet; }
		}

		[Browsable(false), Bindable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public override Unit BorderWidth
		{
			get { return Unit.Empty; }
		}

		[Browsable(false), Bindable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public override FontInfo Font
		{
			get { return base.Font; }
		}

		[Browsable(false), Bindable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public override Color ForeColor
		{
			get { return Color.Empty; }
		}

		[Browsable(false), Bindable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public override string ToolTip
		{
			get { return String.Empty; }
		}

		[Browsable(false), Bindable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public override Unit Width
		{
			get { return Unit.Empty; }
		}

		[Browsable(false), Bindable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public override Unit Height
		{
			get { return Unit.Empty; }
		}

		#endregion

		#endregion

		#region Non Public methods

		/// <summary>
		/// Walks outward through naming containers and returns the first manager registered for one
		/// of them, or null at the root.
		/// </summary>
		private RadAjaxManager GetAjaxManagerByNamingContainer(Control namingContainer)
		{
			Hashtable managers = GetAjaxManagers();
			Control namingContainerParent = namingContainer;
			RadAjaxManager resultManager = null;

			while (namingContainerParent != null)
			{
				resultManager = (RadAjaxManager)managers[namingContainerParent];
				if (resultManager != null)
				{
					break;
				}
				else
				{
					namingContainerParent = namingContainerParent.NamingContainer;
				}
			}
			return resultManager;
		}

		/// <summary>
		/// True when control, or any of its Parent ancestors, is the control resolved for one of
		/// the manager's settings. A null manager gives false.
		/// </summary>
		private bool HasToBeAjaxified(RadAjaxManager manager, Control control)
		{
			if (manager != null)
			{
				foreach (AjaxSetting setting in manager.AjaxSettings)
				{
					Control ControlToLoad = GetControlByUniqueID(setting.AjaxControlID, manager.NamingContainer);
					Control item = control;
					while (item != null)
					{
						if (item == ControlToLoad) return true;
						item = item.Parent;
					}
				}
			}
			return false;
		}

		private void AjaxifySubmitButtons(Control control, RadAJAXControl ajaxifyingControl)
		{
			// Delegates to the base SetPostBackToSubmitButtons with ajaxifyingControl as the
			// owner.
			base.SetPostBackToSubmitButtons(control, ajaxifyingControl);
		}

		private void AjaxifySubmitButtons(Control control)
		{
			this.AjaxifySubmitButtons(control, this);
		}

		/// <summary>
		/// Finds the element carrying id="controlClientID". It scans back to its '&lt;', toggling
		/// at each quote so a '&lt;' inside an attribute value is skipped, and reads the tag name
		/// up to the first whitespace. It then counts nested same-name tags to find the matching
		/// close tag. Returns the markup from '&lt;' through the closing '&gt;', or empty when the
		/// id or close tag is missing.
		/// </summary>
		private string GetControlHtml(string formHtml, string controlClientID)
		{
			string tagName = string.Empty;
			try
			{
				int position = formHtml.IndexOf("id=\"" + controlClientID + "\"", 0);
				if (position > -1)
				{
					bool isProcessed = false;
					int startPosition = position;
					int endPosition = 0;
					bool searchedWhenQuoted = false;

					//find the open tag that corresponds with this control
					while (formHtml[startPosition] != '<' || searchedWhenQuoted)
					{
						startPosition--;
						if (formHtml[startPosition] == '"')
						{
							searchedWhenQuoted = !searchedWhenQuoted;
						}
					}

					//now parse the tag name
					int tagPosition = startPosition + 1;
					int tagEndPosition = tagPosition;

					char symbol = formHtml[tagEndPosition];
					while (!char.IsWhiteSpace(symbol))
					{
						tagEndPosition++;
						symbol = formHtml[tagEndPosition];
					}

					tagName = formHtml.Substring(tagPosition, tagEndPosition - tagPosition);

					int selfClosedPosition = formHtml.IndexOf('>', position);

					//found self-closed tag :)
					if (formHtml[selfClosedPosition - 1] == '/')
					{
						endPosition = selfClosedPosition;
						isProcessed = true;
					}
					//the tag was not self-closed...we must look for the close tag
					if (!isProcessed)
					{
						int openTag = 1;

						position = selfClosedPosition;

						while (!isProcessed)
						{
							// Look for the next open tag with the same name, like <div
							int openTagPosition = formHtml.IndexOf('<' + tagName, position + 1);

							// Look for the next close tag with the same name, like </div
							int closeTagPosition = formHtml.IndexOf("</" + tagName, position + 1);

							// Equal positions can only mean both are -1. A missing close tag also
							// counts as coming first here, which then ends the search below.
							bool closeTagComesFirst = openTagPosition == closeTagPosition
								|| (closeTagPosition > -1 && openTagPosition == -1)
								|| closeTagPosition < openTagPosition;
							if (closeTagComesFirst)
							{
								openTag--;
								if (closeTagPosition < 0)
								{
									return string.Empty;  //can't do much here
								}
								position = formHtml.IndexOf(">", closeTagPosition);

								if (openTag == 0)
								{
									isProcessed = true;
									endPosition = position;
								}
							}
							else
							{
								int selfClosingPosition = formHtml.IndexOf("/>", position + 1);
								int tagClosePosition = formHtml.IndexOf('>', position + 1);
								// A same-name tag ending in "/>" opens nothing, so depth is
								// unchanged. For <div id="A"><div>x</div></div>, the inner open
								// raises the depth to 2, then the two close tags bring it to 1 and
								// then 0.
								if (selfClosingPosition != -1 && tagClosePosition - selfClosingPosition == 1)
								{
									//it's the case <input />
									position = tagClosePosition;
								}
								else
								{
									openTag++;
									if (openTagPosition < closeTagPosition && openTagPosition > -1)
									{
										position = openTagPosition;
									}
									else
									{
										position = tagClosePosition;
									}
								}
							}
						}
					}
					if (isProcessed)
					{
						string originalString = formHtml.Substring(startPosition, endPosition - startPosition + 1);
						return originalString;
					}
				}
			}
			catch (ArgumentOutOfRangeException ex)
			{
				throw new ArgumentOutOfRangeException(controlClientID + ": " + ex.Message);
			}
			return string.Empty;
		}

		/// <summary>
		/// Same tag matching as GetControlHtml, plus a start-of-string check during the backward
		/// scan. The matched element's markup goes to the given manager's PrepareHTMLForAJAXMode.
		/// Returns false when the id or close tag is not found.
		/// </summary>
		private bool AjaxifyControl(ref string formHtml, string controlClientID, RadAjaxManager manager)
		{
			string tagName = string.Empty;
			try
			{
				int position = formHtml.IndexOf("id=\"" + controlClientID + "\"", 0);
				if (position > -1)
				{
					bool isProcessed = false;
					int startPosition = position;
					int endPosition = 0;
					bool searchedWhenQuoted = false;

					//find the open tag that corresponds with this control
					while (formHtml[startPosition] != '<' || searchedWhenQuoted)
					{
						startPosition--;
						if (startPosition < 0)
						{
							throw new ArgumentException("Could not ajaxify the rendered HTML for control: " + controlClientID);
						}
						if (formHtml[startPosition] == '"')
						{
							searchedWhenQuoted = !searchedWhenQuoted;
						}
					}

					//now parse the tag name
					int tagPosition = startPosition + 1;
					int tagEndPosition = tagPosition;

					char symbol = formHtml[tagEndPosition];
					while (!char.IsWhiteSpace(symbol))
					{
						tagEndPosition++;
						symbol = formHtml[tagEndPosition];
					}

					tagName = formHtml.Substring(tagPosition, tagEndPosition - tagPosition);

					int selfClosedPosition = formHtml.IndexOf('>', position);

					//found self-closed tag :)
					if (formHtml[selfClosedPosition - 1] == '/')
					{
						endPosition = selfClosedPosition;
						isProcessed = true;
					}
					//the tag was not self-closed...we must look for the close tag
					if (!isProcessed)
					{
						int openTag = 1;

						position = selfClosedPosition;

						while (!isProcessed)
						{
							// Look for the next open tag with the same name, like <div
							int openTagPosition = formHtml.IndexOf('<' + tagName, position + 1);

							// Look for the next close tag with the same name, like </div
							int closeTagPosition = formHtml.IndexOf("</" + tagName, position + 1);

							bool closeTagComesFirst = openTagPosition == closeTagPosition
								|| (closeTagPosition > -1 && openTagPosition == -1)
								|| closeTagPosition < openTagPosition;
							if (closeTagComesFirst)
							{
								openTag--;
								if (closeTagPosition < 0)
								{
									return false;  //can't do much here
								}
								position = formHtml.IndexOf(">", closeTagPosition);

								if (openTag == 0)
								{
									isProcessed = true;
									endPosition = position;
								}
							}
							else
							{
								int selfClosingPosition = formHtml.IndexOf("/>", position + 1);
								int tagClosePosition = formHtml.IndexOf('>', position + 1);
								if (selfClosingPosition != -1 && tagClosePosition - selfClosingPosition == 1)
								{
									//it's the case <input />
									position = tagClosePosition;
								}
								else
								{
									openTag++;
									if (openTagPosition < closeTagPosition && openTagPosition > -1)
									{
										position = openTagPosition;
									}
									else
									{
										position = tagClosePosition;
									}
								}
							}
						}
					}
					if (isProcessed)
					{
						string originalString = formHtml.Substring(startPosition, endPosition - startPosition + 1);
						string ajaxifiedString = manager.PrepareHTMLForAJAXMode(originalString);

						// String.Replace swaps every occurrence of the exact original markup, not
						// only the matched one.
						formHtml = formHtml.Replace(originalString, ajaxifiedString);
						return true;
						//now the rendering is enabled for ajax postback
					}
				}
			}
			catch (ArgumentOutOfRangeException ex)
			{
				throw new ArgumentOutOfRangeException(controlClientID + ": " + ex.Message);
			}
			return false;
		}

		/// <summary>
		/// For every manager's settings, the element with id "&lt;ClientID&gt;_wrapper" is
		/// rewritten if present; otherwise the element with the ClientID itself is. Settings whose
		/// control does not resolve are skipped.
		/// </summary>
		private void AjaxifyControls(ref string formHtml)
		{
			Hashtable managers = GetAjaxManagers();
			foreach (DictionaryEntry entry in managers)
			{
				RadAjaxManager manager = (RadAjaxManager)entry.Value;
				foreach (AjaxSetting setting in manager.AjaxSettings)
				{
					Control ControlToLoad = GetControlByUniqueID(setting.AjaxControlID, manager.NamingContainer);
					if (ControlToLoad != null)
					{
						string clientID = ControlToLoad.ClientID;
						if (!AjaxifyControl(ref formHtml, clientID + "_wrapper", manager))
						{
							AjaxifyControl(ref formHtml, clientID, manager);
						}
					}
				}
			}
		}
		#endregion
		/// <summary>
		/// The loading panel which is displayed witn AjaxSetting elements that do not have their own loading panels.
		/// </summary>
		[
		TypeConverter(typeof(LoadingPanelIDConverter)),
		Category("Client"),
		DefaultValue(""),
		Description("Sets or gets the default loading panel for every ajax setting")
		]
		public string DefaultLoadingPanelID
		{
			// Stored in ViewState under "_dlp"; an empty string when unset.
			get
			{
				object s = this.ViewState["_dlp"];
				return s == null ? "" : (string)s;
			}
			set
			{
				this.ViewState["_dlp"] = value;
			}
		}

		/// <summary>
		/// Concatenating with an empty string turns null into empty, which is returned at once. A
		/// resolvable ID becomes that control's ClientID; anything else is returned unchanged.
		/// </summary>
		public string ResolveClientID(string controlID)
		{
			controlID = controlID + string.Empty;
		    if (controlID == string.Empty)
		    {
		        return string.Empty;
		    }

		    Control loadingPanel = GetControlByUniqueID(controlID, this.NamingContainer);
			if (loadingPanel != null)
			{
				controlID = loadingPanel.ClientID;
			}

			return controlID;
		}
	}
}
