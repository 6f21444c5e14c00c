/*
 * Coordinates docking for one page: a single manager per page holds the docking zones and dockable
 * objects that register with it, keeps drag and effect settings in ViewState, and renders hidden
 * drag helper elements plus an init script that builds the browser-side manager from those
 * settings. The layout can be saved as a string of ID and state pairs for objects and zones, then
 * restored by looking each ID up in those lists. Dockable objects taken out of their zones go into
 * a separate list and are rendered inside the manager's wrapper instead.
 */
namespace Telerik.WebControls
{
    using System;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Text;
    using System.Drawing;
    using System.Globalization;
    using System.Threading;
    using System.IO;

    /// <summary>Specifies the default, unstyled RadDockingManager.</summary>
    [ToolboxData("<{0}:RadDockingManager runat=\"server\"></{0}:RadDockingManager>")]
    [DefaultProperty("DockEnabled")]
    [Designer(typeof(RadDockingManagerDesigner))]
    [DescriptionAttribute("RadDockingManager")]
    [ToolboxBitmap(typeof(RadDockingManager), "RadDockingManager.bmp")]
    public class RadDockingManager : RadDockUtils.RadSkinnableControl
	{
		private static string SCRIPTS_KEY = "RAD_DOCK_SCRIPTS";
		/// <summary>
		/// Key passed to RenderScriptOnce when the init script is written in Render.
		/// </summary>
		private static string INIT_SCRIPT_KEY = "RAD_DOCKINGMANAGER_INIT";

		/// <summary>
		/// Set at the end of OnInit, after the singleton check has passed, and read through
		/// IsInitialized.
		/// </summary>
		private bool _initialized = false;

		// the docking zones belonging to the control
        private RadDockingZoneList _dockingZones = new RadDockingZoneList();

		// the dock controls belonging to the control
        private RadDockableObjectList _dockableObjects = new RadDockableObjectList();

        // error handling
        internal string _errorMessage = string.Empty;
        /// <summary>
        /// Set in OnPreRender from CheckWorkingConditions; when true, Render writes _errorMessage
        /// and nothing else.
        /// </summary>
        internal bool _errorOccured = false;

        // a list of DockableObject controls which are rendered inside the manager but outside their
        // zones. Mainly used for windows-style docking
		internal RadDockableObjectList _dockableObjectsToRender = null;

		#region private members
		/// <summary>
		/// The ID of the hidden drag helper element, also passed to the client script, e.g.
		/// ClientID "dm1" gives "dm1_DragHelper".
		/// </summary>
		private string DragHelperClientID
		{
			get
			{
				return ClientID + "_DragHelper";
			}
		}

		/// <summary>
		/// The ID of the hidden tooltip element, e.g. "dm1_DragHelperTooltip"; it must match the
		/// one passed in InitScript.
		/// </summary>
		private string DragHelperTooltipClientID
		{
			get
			{
				return  ClientID + "_DragHelperTooltip";
			}
		}
		#endregion

        // Singleton implementation
        private const string MultipleInstancesErrorMessage = "Only one instance of RadDockingManager is allowed on the page. Please remove {0} control.";
        private const string ImageDir = "img/";

        /// <summary>
        /// Without an HTTP context, as at design time, the page's control tree is searched for a
        /// control of this exact type. Otherwise the instance stored by EnsureSingleInstanceOnPage
        /// is read from the request Items. That returns null until a manager has run OnInit.
        /// </summary>
        public static RadDockingManager GetCurrentRadDockingManager(Page page)
        {
            if (HttpContext.Current == null)
            {
                return (RadDockingManager)FindControlType(page, typeof(RadDockingManager));
            }
            else
            {
                return (RadDockingManager)HttpContext.Current.Items[GetUniqueRadDockingManagerSingletonID(page)];
            }
        }

        /// <summary>
        /// The key includes the page's hash code, so pages sharing one request get separate
        /// entries, e.g. hash 12345 gives "RadDockingManagerSingleton12345".
        /// </summary>
        internal static string GetUniqueRadDockingManagerSingletonID(Page page)
        {
            return ("RadDockingManagerSingleton" + page.GetHashCode());
        }

        private static Control FindControlType(Control control, Type type)
        {
            return FindControlType(control, type, int.MaxValue);
        }

        /// <summary>
        /// Depth-first search that compares exact types, so subclasses do not match. It returns the
        /// first match in child order, and each recursion lowers depth by one.
        /// </summary>
        private static Control FindControlType(Control control, Type type, int depth)
        {
            if(control.GetType() == type)
            {
                return control;
            }
            if (depth <= 0)
            {
                return null;
            }
            foreach(Control child in control.Controls)
            {
                Control result = FindControlType(child, type, depth-1);
                if (result != null)
                {
                    return result;
                }
            }
            return null;
        }

		/// <summary>
		/// Gets or sets a value indicating whether the docking is enabled.
		/// </summary>
		[Category("Behavior")]
		[DefaultValue(true)]
		[Description("Gets or sets a value indicating whether the docking is enabled.")]
		public bool DockEnabled
		{
			get
			{
				// A missing entry means the value was never set, so it reads as the default true;
				// the other ViewState-backed properties below follow the same pattern.
				object o = ViewState["DockEnabled"];
				return (o != null ? (bool)o : true);
			}
			set
			{
				// Compares with the old value before storing, so the follow-up work runs only when
				// the value actually changes.
				bool updateControl = (DockEnabled != value);
				ViewState["DockEnabled"] = value;

				if (updateControl)
				{
					// In the designer, every dockable object and zone is reported as changed so
					// the design surface redraws them.
					if (this.DesignMode)
					{
						// notify that designer that we need to update the controls
						IComponentChangeService changeService = null;
						if (Site != null)
						{
							changeService = (IComponentChangeService)Site.GetService(typeof(IComponentChangeService));
						}

						if (changeService != null)
						{
							foreach(Control c in DockableObjects)
							{
								changeService.OnComponentChanged(c, null, null, null);
							}
							foreach(Control c in DockingZones)
							{
								changeService.OnComponentChanged(c, null, null, null);
							}
						}
					}
					else
					{
						// At run time only the dockable objects are told to update; zones are not
						// touched here.
						RebuildDockControls();
					}
				}
			}
		}

		#region Docking Zones and Docked Controls
		/// <summary>
		/// Gets all the DockingZones which are currently inside the DockingManager.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public RadDockingZoneList DockingZones 
		{
			get
			{
				return _dockingZones;
			}
		}

		/// <summary>
		/// Gets the docked controls currently inside the RadDockingManager.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public RadDockableObjectList DockableObjects
		{
			get
			{
				return _dockableObjects;
			}
		}

		#endregion

		#region Behavior properties

		/// <summary>
		/// Gets or sets a value indicating whether to show the contents of the RadDockableObject while dragging. 
		/// </summary>
		[Category("Behavior")]
		[DefaultValue(true)]
		[Description("Gets or sets a value indicating whether to show the contents of the RadDockableObject while dragging.")]
		public bool ShowContentWhileDragging
		{
			get
			{
				object o = ViewState["ShowContentWhileDragging"];
				return (o != null ? (bool)o : true);
			}
			set
			{
				ViewState["ShowContentWhileDragging"] = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether to show a tool tip with current top-left position or 
		/// width/heigth of the <see cref="RadDockableObject"/> while dragging.
		/// </summary>
		[Category("Behavior")]
		[DefaultValue(true)]
		[Description("Gets or sets a value indicating whether to show a tool tip with current top-left position or width/heigth of the RadDockableObject while dragging.")]
		public bool ShowToolTipWhileDragging
		{
			get
			{
				object o = ViewState["ShowToolTipWhileDragging"];
				return (o != null ? (bool)o : true);
			}
			set
			{
				ViewState["ShowToolTipWhileDragging"] = value;
			}
		}

		#endregion

        #region Appearance

        /// <summary>Gets or sets the name of the skin used.</summary>
        [Category("Appearance")]
        [DefaultValue("Default")]
        [Description("Gets or sets the name of the skin used.")]
        public override string Skin
        {
            get
            {
                return base.Skin;
            }
            set
            {
                base.Skin = value;
            }
        }

        /// <summary>
        /// Gets or sets the relative path to the Skin folder.
        /// </summary>
        [Category("Appearance")]
        [DefaultValue("~/RadControls/Dock/Skins")]
        [Description("Gets or sets the relative path to the Skin folder.")]
		public override string SkinsPath
		{
			get
			{
				return base.SkinsPath;
			}
			set
			{
				base.SkinsPath = value;
			}
		}

		#endregion

		#region Effect properties

		/// <summary>
        /// Gets or sets a value indicating whether to use animation effects for move, resize, etc.
        /// </summary>
        [Category("Effects")]
        [DefaultValue(true)]
        [Description("Gets or sets a value indicating whether to use animation effects for move, resize, etc.")]
        public bool EffectsEnabled
        {
            get
            {
                object o = ViewState["EffectsEnabled"];
                return o == null ? true : (bool)o;
            }
            set
            {
				ViewState["EffectsEnabled"] = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating the frequence of animated object updates per second (1-100).
        /// </summary>
        [Category("Effects")]
        [DefaultValue(50)]
        [Description("Gets or sets a value indicating the frequence of animated object updates per second (1-100).")]
        public int EffectsUpdateRate
        {
            get
            {
                object o = ViewState["EffectsUpdateRate"];
                return o == null ? 50 : (int)o;
            }
            set
            {
                ViewState["EffectsUpdateRate"] = value;
            }
        }
        /// <summary>
        /// Gets or sets a value indicating duration of the animated effects.
        /// </summary>
        [Category("Effects")]
        [DefaultValue((float)0.33)]
        [Description("Gets or sets a value indicating duration of the animated effects.")]
        public float EffectsDuration
        {
            get
            {
                object o = ViewState["EffectsDuration"];
                return o == null ? (float)0.33 : (float)o;
            }
            set
            {
                ViewState["EffectsDuration"] = value;
            }
        }

		#endregion

		/// <summary>
		/// Writes each dockable object as "ID:state;", then a newline, then each zone the same way,
		/// and passes the result through RadStringCodec. For example, objects A and B and zone Z
		/// give "A:sa;B:sb;\nZ:sz;" before encoding.
		/// </summary>
		public string SaveState()
		{
			StringBuilder sb = new StringBuilder();

			foreach(RadDockableObject dock in DockableObjects)
			{
				sb.AppendFormat("{0}:{1};", dock.ID , dock.SaveToString());
			}
			// This newline is the only divider between the two sections; LoadState splits on it.
			sb.Append('\n');
			foreach (RadDockingZone zone in DockingZones)
			{
				sb.AppendFormat("{0}:{1};", zone.ID, zone.SaveToString());
			}
			return RadStringCodec.CoDec(sb.ToString());
		}

		/// <summary>
		/// A null state does nothing. Any other state must be a SaveState result, since it is
		/// decoded with the same codec and expects both newline-separated sections.
		/// </summary>
		public void LoadState(string state)
		{
			if (state == null)
			{
				return;
			}
			state = RadStringCodec.CoDec(state);
			string[] sections = state.Split(new char[]{'\n'});

			// Objects are loaded before zones, in the same order that SaveState writes them.
			LoadDockableObjectsState(sections[0]);
			LoadDockingZonesState(sections[1]);
		}

		#region Rendering

		protected override void OnInit(EventArgs e)
		{
            base.OnInit(e);
            // Runs before _initialized is set, so a second manager on the page throws before it is
            // ever marked initialized.
            EnsureSingleInstanceOnPage();
            _initialized = true;
        }

        protected override void OnPreRender(EventArgs e)
        {
            // some basic error checking
            string errorMessage;
            // Runs every request before rendering; a failed check makes Render write only the
            // message.
            bool result = CheckWorkingConditions(out errorMessage);
            _errorOccured = !result;
            _errorMessage = errorMessage;

            base.OnPreRender(e);
        }

        protected override void Render(HtmlTextWriter writer)
        {
            if (Page != null) 
            {
                // Throws unless the control is inside a server-side form.
                Page.VerifyRenderingInServerForm(this);
            }
            // A message is written even when the checks passed, provided it is not empty.
            if (string.Empty != _errorMessage)
            {
                writer.Write(_errorMessage);
            }

            if (_errorOccured)
            {
                return;
            }

			// The helper elements are rendered only when docking is on. Otherwise the IDs in the
			// init script point to nothing.
			if (DockEnabled)
			{
				RenderDragHelper(writer);
			}
		
            // Render the Control
            if (!DesignMode)
            {
                // The runtime wrapper div encloses the version stamp, scripts, init script, skin
                // and the objects held by the manager. Its end tag is written only outside design
                // mode, to match.
                writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientID + "_wrapper");
                writer.RenderBeginTag(HtmlTextWriterTag.Div);
				RenderVersionStamp(writer); 
                RenderScriptFiles(writer);
                RadDockUtils.RadControl.RenderScriptOnce(writer, INIT_SCRIPT_KEY, InitScript);
                RenderRuntimeSkin(writer);
            }
            else
            {
                // In the designer only a stylesheet is written, with no wrapper and no scripts.
                RenderDesignTimeStyleSheet(writer);
            }

			// Let all the objects being render themselves - some of them may have been 
			// 'persisted' inside the manager itself and not inside their zones
            if (_dockableObjectsToRender != null)
            {
                // These objects were taken from their zones by AddDockableObject and had their
                // normal rendering suppressed, so this is the only place they are drawn.
                foreach (RadDockableObject dockableObject in _dockableObjectsToRender)
                {
                    dockableObject.RenderDockableObject(writer);
                }
            }

            if (!DesignMode)
            {
                writer.RenderEndTag();
            }
        }

		#endregion

        /// <summary>
        /// The first manager to get here stores itself under the page's key. Running again on the
        /// same instance is harmless, but a different instance throws InvalidOperationException
        /// naming its own ID.
        /// </summary>
        internal void EnsureSingleInstanceOnPage()
        {
            RadDockingManager instance = RadDockingManager.GetCurrentRadDockingManager(Page);
            if (instance == null)
            {
                HttpContext.Current.Items[RadDockingManager.GetUniqueRadDockingManagerSingletonID(Page)] = this;
            }
            else if (instance != this)
            {
                throw new InvalidOperationException(String.Format(MultipleInstancesErrorMessage, this.ID));
            }
        }

        /// <summary>
        /// Resolved SkinsPath and Skin, each ending in a slash. The defaults
        /// "~/RadControls/Dock/Skins" and "Default" give the resolved path ending in
        /// "Skins/Default/".
        /// </summary>
        internal string SkinFolderUrl
        {
            get
            {
                return Telerik.RadDockUtils.RadControl.EndWithSlash(ResolveAbsoluteUrl(SkinsPath)) + Telerik.RadDockUtils.RadControl.EndWithSlash(Skin);
            }
        }


        internal override string CssFileName
        {
            get
            {
                return "RadDockableObject.css";
            }
        }
        internal bool IsInitialized
		{
			get
			{
				return _initialized;
			}
        }

        /// <summary>
        /// Returns a URL under the current skin's "Img/" folder, e.g. "dock.gif" gives
        /// SkinFolderUrl + "Img/dock.gif".
        /// </summary>
        internal string GetSkinImage(string fileName)
        {
            string url;
            url = SkinFolderUrl + "Img/" + fileName;
            return url;
        }

        /// <summary>
        /// Null values and zones already in the list are ignored, so each zone appears only once.
        /// </summary>
        internal void RegisterDockingZone(RadDockingZone dockingZone)
        {
            if (dockingZone != null && !DockingZones.Contains(dockingZone))
            {
                DockingZones.Add(dockingZone);
            }
        }

        internal void UnregisterDockingZone(RadDockingZone dockingZone)
        {
            if (dockingZone != null)
            {
                DockingZones.Remove(dockingZone);
            }
        }

        /// <summary>
        /// Works like RegisterDockingZone: null values and objects already in the list are ignored.
        /// </summary>
        internal void RegisterDockableObject(RadDockableObject dockableObject)
        {
            if (dockableObject != null && !DockableObjects.Contains(dockableObject))
            {
                DockableObjects.Add(dockableObject);
            }
        }

        internal void UnregisterDockableObject(RadDockableObject dockableObject)
        {
            if (dockableObject != null)
            {
                DockableObjects.Remove(dockableObject);
            }
        }

		/// <summary>
		/// Dispatches on the runtime type; a RadDockControl that is neither a zone nor a dockable
		/// object is ignored.
		/// </summary>
		internal void Register(RadDockControl dockControl)
		{
            if (dockControl is RadDockingZone)
            {
                RegisterDockingZone((RadDockingZone)dockControl);
            }
            else if (dockControl is RadDockableObject)
            {
                RegisterDockableObject((RadDockableObject)dockControl);
            }
		}

		internal void Unregister(RadDockControl dockControl)
		{
            if (dockControl is RadDockingZone)
            {
                UnregisterDockingZone((RadDockingZone)dockControl);
            }
            else if (dockControl is RadDockableObject)
            {
                UnregisterDockableObject((RadDockableObject)dockControl);
            }
		}

        internal void AddDockableObject(RadDockableObject dockableObject)
        {
            // Add a DockableObject to *this* list of controls to render. Some objects may
            // not stay in their zone so we save it here and render it after the zone itself has been rendered.
            if (_dockableObjectsToRender == null)
            {
                _dockableObjectsToRender = new RadDockableObjectList();
            }
            // Detaching the object from its zone marks it as owned by the manager rather than by
            // any zone.
            dockableObject._parentDockingZone = null;

            // Prevent the DockableObject from rendering when its turn comes
            dockableObject.PreventDefaultRender();

            // Make sure the DockableObject isn't already in the list
            RemoveDockableObjectToRender(dockableObject);
            
            // Add the object to render
            _dockableObjectsToRender.Add(dockableObject);
        }

        /// <summary>
        /// Matches by ID rather than by reference, scans from the end and removes only the first
        /// match. Because AddDockableObject removes before it adds, each ID is kept at most once.
        /// </summary>
        internal void RemoveDockableObjectToRender(RadDockableObject dockableObjectToRemove)
        {
            // remove a DockableObject from the list of controls to render. usually because
            // it already has been moved back to its zone and we'll need to be removed from there

            if (_dockableObjectsToRender == null)
            {
                return;
            }
            for (int i = _dockableObjectsToRender.Count - 1; i >= 0; i--)
            {
                RadDockableObject dockableObject = _dockableObjectsToRender[i];
                if (dockableObject.ID == dockableObjectToRemove.ID)
                {
                    _dockableObjectsToRender.RemoveAt(i);
                    return;
                }
            }
        }

		#region Drag Helper
		/// <summary>
		/// Renders two hidden, absolutely positioned divs that the client script uses while
		/// dragging.
		/// </summary>
		private void RenderDragHelper(HtmlTextWriter htmlWriter)
		{
			HtmlTextWriter writer = htmlWriter;
			// For an Html32TextWriter the markup goes to a plain HtmlTextWriter over a
			// StringWriter and is then copied across, so the display and position styles are
			// written as they are and do not pass through the HTML 3.2 writer's style handling.
			bool isHtml32 = htmlWriter is System.Web.UI.Html32TextWriter;
			StringWriter sw = null;
			if (isHtml32)
			{
				sw = new StringWriter();
				writer = new HtmlTextWriter(sw);
			}

			writer.AddAttribute("id", DragHelperClientID);
			writer.AddAttribute("class", "RadDragHelper");
			writer.AddStyleAttribute("display","none");
			writer.AddStyleAttribute("position","absolute");
			writer.RenderBeginTag("DIV");
			writer.RenderEndTag();

			writer.AddAttribute("id", DragHelperTooltipClientID);
			writer.AddStyleAttribute("display","none");
			writer.AddStyleAttribute("position","absolute");
			writer.AddAttribute("class", "RadDragHelperTooltip");
			writer.RenderBeginTag("DIV");
			writer.RenderEndTag();
			
			if (isHtml32)
			{
				htmlWriter.Write(sw.GetStringBuilder().ToString());
			}
		}
		#endregion
		#region styles and scripts
		protected internal override string[] JavaScriptFiles
		{
			get
			{
				return new string[] {"RadDock.js"};
			}
		}

		protected override string[] ControlCssFiles
		{
			get
			{
				return new string[] { SkinUrl };
			}
		}

		/// <summary>
		/// Builds the JavaScript call that creates the client-side manager. It is empty in the
		/// designer.
		/// </summary>
		protected internal override string InitScript
		{
			get
			{
				if (DesignMode)
					return string.Empty;
					
				StringBuilder sb = new StringBuilder ();	  
				CultureInfo oldCulture = Thread.CurrentThread.CurrentCulture;	
				// Switches to the invariant culture so numbers format with a dot, e.g.
				// EffectsDuration 0.33 prints as 0.33 and not 0,33. The old culture is put back
				// after formatting.
				Thread.CurrentThread.CurrentCulture = new CultureInfo(string.Empty);
				// With defaults, ClientID "dm1" and three objects, this gives window['dm1'] = new
				// RadDockNamespace.RadDockingManager(true,[],[],'dm1_DragHelper','dm1_DragHelperTooltip',true,true,50,0.33,true,3);
				// the two empty arrays are fixed literals.
				sb.AppendFormat("window['{0}'] = new RadDockNamespace.RadDockingManager({1},{2},{3},'{4}','{5}',{6},{7},{8},{9},{10},{11});\n"
					, ClientID
					, (DockEnabled ? "true" : "false")
					, "[]"
					, "[]"
					, DragHelperClientID
					, DragHelperTooltipClientID
					, (ShowContentWhileDragging ? "true" : "false")
					, (EffectsEnabled ? "true" : "false")
					, (int)EffectsUpdateRate
					, (float)EffectsDuration
					, (ShowToolTipWhileDragging ? "true" : "false")
					, (int)DockableObjects.Count
					);
				Thread.CurrentThread.CurrentCulture = oldCulture;	
				
				return  sb.ToString();
			}
		}
		#endregion

		/// <summary>
		/// Splits on ';' and then ':'. Only entries with exactly two parts are used, so the empty
		/// text after the last ';' and any state containing ':' are skipped.
		/// </summary>
		private void LoadDockingZonesState(string zonesState)
		{
			string[] lines = zonesState.Split(new char[]{';'});
			
			string[] parts = null;
			for(int i = 0; i < lines.Length; i++)
			{
				parts = lines[i].Split(new char[]{':'});
				if (2 == parts.Length)
				{
					string id = parts[0];
					string state = parts[1];

					// IDs with no matching zone are ignored. A matching zone's list of objects to
					// render is cleared before its state is loaded.
					RadDockingZone zone = DockingZones[id];
					if (zone != null) 
					{
						zone.ClearDockableObjectsToRender();
						zone.LoadFromString(state);
					}
				}
			}
		}
		/// <summary>
		/// Parses the same way as LoadDockingZonesState. Each known object loads its own state, and
		/// unknown IDs are skipped.
		/// </summary>
		private void LoadDockableObjectsState(string objectsState)
		{
			string[] lines = objectsState.Split(new char[]{';'});
			
			string[] parts = null;
			for(int i = 0; i < lines.Length; i++)
			{
				parts = lines[i].Split(new char[]{':'});
				if (2 == parts.Length)
				{
					string id = parts[0];
					string state = parts[1];

					RadDockableObject dock = DockableObjects[id];
					if (dock != null) 
					{
						dock.LoadFromString(state);
					}
				}
			}
		}
	
		/// <summary>
		/// Asks every registered dockable object to update after DockEnabled changes at run time.
		/// </summary>
		private void RebuildDockControls()
		{
			foreach (RadDockableObject dockableObject in _dockableObjects)
			{
				dockableObject.UpdateControl();
			}
		}

    }
}
