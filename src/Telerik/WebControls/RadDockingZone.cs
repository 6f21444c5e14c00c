using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Design;
using System.Drawing;
using System.Security.Permissions;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;


namespace Telerik.WebControls
{
   #region Enums
    
	    /// <summary>
	    /// The type of <see cref="RadDockingZone"/>.
	    /// </summary>
	    [Flags]
        [Serializable()]
	    public enum RadDockingZoneTypeFlags
	    {
		    /// <summary>
		    /// Vertical docking zone.
		    /// </summary>
		    Vertical = 0x1,			// 0001
    		
		    /// <summary>
		    /// Horizontal docking zone.
		    /// </summary>
		    Horizontal = 0x2,		// 0010

		    /// <summary>
		    /// Top docking zone.
		    /// </summary>
		    Top = Horizontal | 0x10,
    		
		    /// <summary>
		    /// Bottom docking zone.
		    /// </summary>
		    Bottom = Horizontal | 0x20,
    		
		    /// <summary>
		    /// Left docking zone.
		    /// </summary>
		    Left = Vertical | 0x30,

		    /// <summary>
		    /// Right docking zone.
		    /// </summary>
		    Right = Vertical | 0x40,
    		
		    /// <summary>
		    /// All docking zone.
		    /// </summary>
		    All = Top | Bottom | Left | Right,			// 0111 0011
    		
		    /// <summary>
		    /// Custom docking zone.
		    /// </summary>
		    Custom = 0xFF,		// 1111 1111

		    /// <summary>
		    /// A horizontal strip of docked objects (015's layout editor).
		    /// </summary>
		    Slider = Horizontal,
	    };
    	
	    /// <summary>
	    /// The docking mode of <see cref="RadDockableObject"/>.
	    /// </summary>
	    [Flags]
        [Serializable()]
	    public enum RadDockingModeFlags
	    {
		    /// <summary>
		    /// The <see cref="RadDockableObject"/> can no be docked or undocked.
		    /// </summary>
		    Disabled = 0,

		    /// <summary>
		    /// The <see cref="RadDockableObject"/> is always docked.
		    /// </summary>
		    AlwaysDock = 1,

		    /// <summary>
		    /// The <see cref="RadDockableObject"/> can never be docked.
		    /// </summary>
		    NeverDock = 2,	

		    /// <summary>
		    /// The <see cref="RadDockableObject"/> can be docked and undocked.
		    /// </summary>
		    Dockable = 3,

		    /// <summary>
		    /// The <see cref="RadDockableObject"/> moves between strip zones and is always docked.
		    /// </summary>
		    Slider = AlwaysDock,
	    };
    	
	    /// <summary>
	    /// The button to display on the title bar.
	    /// </summary>
	    [Flags]
        [Serializable()]
	    public enum RadDockableObjectBehaviorFlags
	    {
		    /// <summary>
		    /// Display none button on the title bar.
		    /// </summary>
            None = 0,

		    /// <summary>
		    /// Display resize button on the title bar.
		    /// </summary>
            Resize = 1,

		    /// <summary>
		    /// Display collapse button on the title bar.
		    /// </summary>
            Collapse = 2,

		    /// <summary>
		    /// Display close button on the title bar.
		    /// </summary>
            Close = 4,

		    /// <summary>
		    /// Display pin button on the title bar.
		    /// </summary>
            Pin = 8,

		    /// <summary>
		    /// Display resize and collapse buttons on the title bar.
		    /// </summary>
			Resizable = Resize | Collapse,
    		
    	}
    	
	    /// <summary>
	    /// The handles to display on a window.
	    /// </summary>
	    [Flags]
        [Serializable()]
	    public enum RadDockableObjectGripFlags
	    {
		    /// <summary>
		    /// None grip to display on a window.
		    /// </summary>
		    None = 0,

		    /// <summary>
		    /// Title bar grip to display on a window.
		    /// </summary>
		    TitleBar = 0x01,

		    /// <summary>
		    /// Top grip to display on a window.
		    /// </summary>
		    Top = 0x02,

		    /// <summary>
		    /// Bottom grip to display on a window.
		    /// </summary>
		    Bottom = 0x04,

		    /// <summary>
		    /// Left grip to display on a window.
		    /// </summary>
		    Left = 0x08,

		    /// <summary>
		    /// Right grip to display on a window.
		    /// </summary>
		    Right = 0x10,

		    /// <summary>
		    /// All grips to display on a window.
		    /// </summary>
		    All = TitleBar | Top | Bottom | Left | Right,

		    /// <summary>
		    /// 	Auto grips to display on a window.
		    /// </summary>
		    Auto = 0x20,
    		
    	}
    	
	    /// <summary>
	    /// The supported docking zones type to be dcoked by floating elements (DockableElements).
	    /// </summary>
	    [EditorBrowsable(EditorBrowsableState.Never)]
	    [Flags()]
        [Serializable()]
        [Browsable(false)]
	    public enum RadDockingZoneFixedSizeFlags
	    {
		    /// <summary>
		    /// None fixed docking zone.
		    /// </summary>
		    None = 0x0,

		    /// <summary>
		    /// Fixed by width docking zone.
		    /// </summary>
		    ByWidth = 0x1,

		    /// <summary>
		    /// Fixed by height docking zone.
		    /// </summary>
		    ByHeight = 0x2,

		    /// <summary>
		    /// Fixed by width and height docking zone.
		    /// </summary>
		    ByWidthHeight = ByWidth | ByHeight,
	    }
    	
        #endregion

    /// <summary>
    /// Zone for docking various RadDockableObject controls. The zone can be fixed by width or height depending on the docked objects.
    /// </summary>
	[ToolboxBitmap(typeof(RadDockingZone), "RadDockingZone.bmp")]
	[ToolboxData("<{0}:RadDockingZone runat=server>Zone</{0}:RadDockingZone>")]
	[Description("RadDockingZone")]
	[Designer(typeof(RadDockingZoneDesigner))]
	[PersistChildren(true), ParseChildren(false)]
	public class RadDockingZone : RadDockControl, INamingContainer
	{
		#region RadDockControl overrides

		/// <summary>
		/// The name of the Register function on the client side.
		/// </summary>
		protected override string RegisterFunctionName
		{
			get { return "RegisterDockingZone"; }
		}

		#endregion

		#region Fields
        
		private RadDockableObjectList _dockableObjectsToRender = null;
		private RadDockableObjectList _dockableObjects = null;
        private RadDockingZoneHighlightedStyle _highlightedStyle = null;

		#endregion
    	
		#region Constructors
        
		/// <summary>
		/// Initialize a new instance of the <see cref="RadDockingZone"/> class.
		/// </summary>
		public RadDockingZone() : base(HtmlTextWriterTag.Table)
		{
			// Initialize
			this.Width = new Unit("200px");
			this.Height = new Unit("20px");
		}
    	
		#endregion
        
		#region Properties
    	
		/// <summary>
		/// Gets or sets a value indicating the type of this docking zone.
		/// </summary>
		/// <value>The <see cref="RadDockingZoneTypeFlags"/> the this docking zone.</value>
		[DefaultValue(RadDockingZoneTypeFlags.Vertical)]
		[Category("Behavior")]
		[Description("Gets or sets a value indicating the type of this docking zone.")]
		public RadDockingZoneTypeFlags Type
		{
			get
			{
				object type = ViewState["RadDockingZoneType"];
				if (type == null)
				{
					// With no stored value the zone is Vertical, matching the DefaultValue
					// attribute.
					return RadDockingZoneTypeFlags.Vertical;
				}
				else
				{
					return (RadDockingZoneTypeFlags)(type);
				}
			}
			set	{ ViewState["RadDockingZoneType"] = value;}
		}
        
		/// <summary>
		/// Gets or sets a value indicating whether the zone will resize according the size of the docked objects. This property is obsolete, please use FixedByWidth.
		/// </summary>
		/// <value>A <see cref="RadDockingZoneFixedSizeFlags"/> value specifing the fixed mode of this docking zone.</value>
		[DefaultValue(RadDockingZoneFixedSizeFlags.None)]
		[Category("Behavior")]
		[Description("Gets or sets a value indicating whether the zone will resize according the size of the docked objects.")]
		[Obsolete("This property is obsolete, please use FixedByWidth.", false), Browsable(false)]
		public RadDockingZoneFixedSizeFlags FixedSizeMode
		{
			get
			{
				object fixedSizeMode = ViewState["FixedSizeMode"];
				if (fixedSizeMode == null)
				{
					return RadDockingZoneFixedSizeFlags.None;
				}
				else
				{
					return (RadDockingZoneFixedSizeFlags)(fixedSizeMode);
				}
			}
			set { ViewState["FixedSizeMode"] = value; }
		}
    	
		/// <summary>
		/// Gets or sets a value indicating whether the zone will resize according the width of the docked objects.
		/// </summary>
		/// <value>A boolean value specifing the mode of this docking zone.</value>
		[DefaultValue(false)]
		[Category("Behavior")]
		[Description("Specifies whether a docking zone will resize according to the width of the docked objects inside it.")]
		public bool FixedByWidth
		{
			get
			{
				object fixedByWidth = ViewState["FixedByWidth"];
				if (fixedByWidth == null)
				{
					return false;
				}
				else
				{
					return (bool)(fixedByWidth);
				}
			}
			set
			{
				bool
					firstTime = FixedByWidth;
				// Set new Value
				ViewState["FixedByWidth"] = value;

				if (value)
				{
					// Keeps the obsolete FixedSizeMode in step, because that is the value
					// ToJsString sends to the client. Setting false clears a ByHeight set directly
					// as well.
					FixedSizeMode = RadDockingZoneFixedSizeFlags.ByWidth;
				}
				else
				{
					FixedSizeMode = RadDockingZoneFixedSizeFlags.None;
				}
			}
		}
    	
		/// <summary>
		/// Gets or sets a value indicating whether the docking is ebabled for this zone.
		/// </summary>
		/// <value><b>true</b> if the docking is enabled for this zone, otherwise <b>false</b>.</value>
		[Category("Behavior")]
		[Description("Gets or sets a value indicating whether the docking is ebabled for this zone.")]
		[DefaultValue(true)]
		public bool DockEnabled
		{
			get
			{
				object dockEnabled = ViewState["DockEnabled"];
				if (dockEnabled == null)
				{
					return true;
				}
				else
				{
					return (bool)(dockEnabled);
				}
			}
			set
			{
				bool dockEnabled = DockEnabled;
				// Set new Value
				ViewState["DockEnabled"] = value;

				// Children are refreshed only when the value actually changes.
				if (value != dockEnabled) RebuildChildDockableObjects();
			}
		}
        
		/// <summary>
		/// Gets the current collection of dockable objects.
		/// </summary>
		/// <value>A <see cref="RadDockableObjectList"/> object holding all docked objects.</value>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public RadDockableObjectList DockableObjects
		{
			get
			{
				// Once AddDockableObject has built the render list, it takes precedence over the
				// control-tree scan below. The scanned list is built once and cached, so children
				// added afterwards do not show up in it.
				if(_dockableObjectsToRender != null)
					return _dockableObjectsToRender;
				if (_dockableObjects == null)
				{
					this._dockableObjects = new RadDockableObjectList();
					RadDockableObject dockableObject = null;
					for (int i = 0; i < this.Controls.Count; i++)
					{
						dockableObject = this.Controls[i] as RadDockableObject;
						// Only children that name this zone as ParentDockingZone count. A dockable
						// child assigned to another zone is left out.
						if ((dockableObject != null) && (dockableObject.ParentDockingZone == this))
						{
							this._dockableObjects.Add(dockableObject);
						}
					}
				}
				return this._dockableObjects;
			}
		}

        /// <summary>
        /// Gets the style of the highlighted zone.
        /// </summary>
        /// <value>A <see cref="RadDockingZoneHighlightedStyle"/> instance specifing the Highlighted docking zone style.</value>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Description("Gets the style of the highlighted zone.")]
        [Category("Appearance")]
        [NotifyParentProperty(true)]
        public RadDockingZoneHighlightedStyle HighlightedStyle
        {
            get
            {
                if (_highlightedStyle == null)
                {
                    // The style is created on first access. If tracking has already begun, the new
                    // style starts tracking at once so later changes reach view state.
                    _highlightedStyle = new RadDockingZoneHighlightedStyle();
                    if (IsTrackingViewState)
                        ((IStateManager)_highlightedStyle).TrackViewState();
                }
                return _highlightedStyle;
            }
        }

			/// <summary>
			/// Gets or sets the minimal width of this RadDockingZone when it does not contain any docked objects.
			/// </summary>
			/// <value>The minimum width of this RadDockingZone.</value>		
			[Category("Appearance")]
			[Description("Gets or sets the minimal width of this RadDockingZone when it does not contain any docked objects.")]
			[DefaultValue(typeof(Unit), "5px")]
       		public Unit MinimumWidth
			{
				get
				{
					object minimumWidth = ViewState["MinimumWidth"];
					if(minimumWidth == null)
					{
						return new Unit("5px");
					}
					else
					{
						return (Unit)minimumWidth;
					}
				}
				set { ViewState["MinimumWidth"] = value; }
			}
        
			/// <summary>
			/// Gets or sets the minimal height of this RadDockingZone when it does not contain docked objects.
			/// </summary>
			/// <value>The minimum height of this RadDockingZone.</value>
			[Description("Gets or sets the minimal height of this RadDockingZone when it does not contain any docked objects.")]
			[Category("Appearance")]
			[DefaultValue(typeof(Unit), "5px")]
			public Unit MinimumHeight
			{
				get
				{
					object minimumHeight = ViewState["MinimumHeight"];
					if(minimumHeight == null)
					{
						return new Unit("5px");
					}
					else
					{
						return (Unit)minimumHeight;
					}
				}
				set { ViewState["MinimumHeight"] = value; }
			}
    	
		/// <summary>
		/// Gets a value indicating whether this docking zone is horizontal.
		/// </summary>
		/// <value><b>true</b> if this docking zone is horizontal, otherwise <b>false</b>.</value>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IsHorizontal
		{
			get
			{
				// Top (0x12), Bottom (0x22) and Slider carry the Horizontal bit. Left (0x31) and
				// Right (0x41) carry the Vertical bit.
				return ((Type & RadDockingZoneTypeFlags.Horizontal) > 0);
			}
		}
    	
		/// <summary>
		/// Gets a value indicating whether this docking zone is vertical.
		/// </summary>
		/// <value><b>true</b> if this docking zone is vertical, otherwise <b>false</b>.</value>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IsVertical
		{
			get
			{
				return ((Type & RadDockingZoneTypeFlags.Vertical) > 0);
			}
		}
    	
		#endregion
    	
		#region Methods
        
		internal override void LoadFromString(string state)
		{
			if (state == null) return ;
			// State is the comma-separated ID list written by SaveToString. IDs are added in
			// order, and that order becomes the render order. AddDockableObject skips a null
			// lookup result.
			string[] objectIds = state.Split(',');
			ArrayList dockableObjects = new ArrayList();
			RadDockingManager dockingManage = Manager;
			string objectId = null;
			for (int i = 0; i < objectIds.Length; i++)
			{
				objectId = (string)objectIds[i];
				AddDockableObject(dockingManage.DockableObjects[objectId]);
			}
		}
    	
		internal override string SaveToString()
		{
			// Having no render list and having an empty one both give an empty string. Objects
			// with IDs "a" and "b" give "a,b".
			if ((_dockableObjectsToRender == null) || (_dockableObjectsToRender.Count == 0)) return string.Empty;
			string[] ids = new string[_dockableObjectsToRender.Count];
			for (int i = 0; i < _dockableObjectsToRender.Count; i++)
			{
				ids[i] = _dockableObjectsToRender[i].ID;
			}
			return string.Join(",", ids);
		}

		internal void ClearDockableObjectsToRender()
		{
			// The list instance is kept and only emptied, so DockableObjects then returns this
			// empty list instead of rescanning Controls.
			if (_dockableObjectsToRender == null) return;
			_dockableObjectsToRender.Clear();
		}

		internal void AddDockableObject(RadDockableObject dockableObject)
		{
			if (dockableObject == null) return;
			if (_dockableObjectsToRender == null)
			{
				_dockableObjectsToRender = new RadDockableObjectList();
			}
			// The order matters: default rendering is suppressed first, so the object is not also
			// drawn in its original place. Then this zone becomes its parent, and it is taken off
			// the manager's render list. The IndexOf check keeps one entry per object at its first
			// position, even if the same object is added again.
			dockableObject.PreventDefaultRender();
			dockableObject._parentDockingZone = this;
			// Manager is dereferenced here without a check, so a zone must have a manager before
			// objects are added.
			Manager.RemoveDockableObjectToRender(dockableObject);
			if (_dockableObjectsToRender.IndexOf(dockableObject) == -1)
			{
				_dockableObjectsToRender.Add(dockableObject);
			}
		}
        
		#endregion
        
		#region Draw To HTML
		/// <summary>
		/// Add the attributes to render.
		/// </summary>
		/// <param name="writer">The writer stream to use.</param>
		protected override void AddAttributesToRender(HtmlTextWriter writer)
		{
			// Custom (0xFF) and All (0x73) carry both the Vertical and Horizontal bits, so such a
			// zone gets both min-width and min-height.
			if (IsVertical)
				this.Style.Add("min-width", MinimumWidth.ToString());

			if (IsHorizontal)
				this.Style.Add("min-height", MinimumHeight.ToString());

			// CssClass is assigned on every render, replacing any class set on the control.
			this.CssClass = "RadDockingZone";
			this.Attributes.Add("cellpadding", "0");
			this.Attributes.Add("cellspacing", "0");
			this.Attributes.Add("border", "0");

			// The base call comes last so the style, class and table attributes set above are
			// written.
			base.AddAttributesToRender(writer);
		}
		#endregion
        
		#region Events
        
		/// <summary>
		/// Handle the OnPreRender event.
		/// </summary>
		/// <param name="e">Contains event data.</param>
		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);
			// Registers the RadDockingZone for postback handling
			this.Page.RegisterRequiresPostBack(this);
		}
        
		/// <summary>
		/// Renders the RadDockingZone.
		/// </summary>
		/// <param name="writer">The writer stream to use.</param>
		protected override void Render(HtmlTextWriter writer)
		{
			if (Page != null)
				Page.VerifyRenderingInServerForm(this);
			RadDockingManager radDockingManage = this.Manager;
			// When the manager reports an error, the zone writes only the message instead of its
			// table. The message is cleared after it is written, so only the first zone to render
			// shows it.
			if ((radDockingManage != null) && (radDockingManage._errorOccured))
			{
				if (radDockingManage._errorMessage != string.Empty)
				{
					writer.Write("<span style=\"width:300px\">" + radDockingManage._errorMessage + "</span>");
					radDockingManage._errorMessage = string.Empty;
				}
			}
			else
			{
				base.Render(writer);
			}
		}
    	
		/// <summary>
		/// Render the children controls directly
		/// </summary>
		/// <param name="writer">The writer to use.</param>
		protected override void RenderChildren(HtmlTextWriter writer)
		{
			RadDockingManager radDockingManager = Manager;
			if ((!this.DesignMode) && (radDockingManager != null) && (this._dockableObjectsToRender != null))
			{
				if (this.Controls != null)
				{
					Control child = null;
					for (int i = 0; i < this.Controls.Count; i++)
					{
						child = this.Controls[i];
						// Plain children and dockable children with docking disabled render first,
						// in control-tree order. Docked objects follow after all of them, in
						// render-list order, regardless of where they sit in Controls.
						if (!(child is RadDockableObject))
						{
							child.RenderControl(writer);
						}
						else if (!((RadDockableObject)child).IsDockingEnabled)
						{
							child.RenderControl(writer);
						}
					}
					for (int j = 0; j < this._dockableObjectsToRender.Count; j++)
					{
						this._dockableObjectsToRender[j].RenderDockableObject(writer);
					}
				}
			}
			else
			{
				// In design mode, without a manager, or before anything was added to the render
				// list, children render in plain control order.
				base.RenderChildren(writer);
			}
		}
    	
		/// <summary>
		/// Renders the opening tags in HTML of the RadDockableObject.
		/// </summary>
		/// <param name="writer">The writer stream to use.</param>
		public override void RenderBeginTag(HtmlTextWriter writer)
		{
			base.RenderBeginTag(writer);
			// Opens the single row and cell that wrap all content. RenderEndTag closes them, so
			// the two must stay paired. The state field and register script go inside the cell,
			// ahead of the children.
			writer.Write("<tr><td valign='top'>");
			RenderStateField(writer);
			RenderRegisterScript(writer);
		}
    	
		/// <summary>
		/// Renders the closing tags in HTML of the RadDockingZone.
		/// </summary>
		/// <param name="writer">The writer stream to use.</param>
		public override void RenderEndTag(HtmlTextWriter writer)
		{
			writer.Write("</td></tr>");
			base.RenderEndTag(writer);
		}
        
		/// <summary>
		/// Event called when a new child control is added.
		/// </summary>
		/// <param name="control">The control added.</param>
		/// <param name="index">The index where the control is inserted.</param>
		protected override void AddedControl(Control control, int index)
		{
			base.AddedControl (control, index);
			// Only once post data is loaded does a newly added dockable child go straight into the
			// render list. Before that it is just a child control.
			if ((this.PostDataLoaded) && (control is RadDockableObject))
			{
				this.AddDockableObject(((RadDockableObject) control));
			}
		}

        /// <summary>
        /// Marks the starting point at which to track changes to the view state.
        /// </summary>
        protected override void TrackViewState()
        {
            // A style created before tracking began is switched to tracking here. One created
            // later starts tracking in the HighlightedStyle getter.
            base.TrackViewState(); if (_highlightedStyle != null) ((IStateManager)_highlightedStyle).TrackViewState();
        }

        /// <summary>
        /// Saves any server control view state changes that have occurred since the time the page was posted back to
        /// the server.
        /// </summary>
        /// <returns>Returns the server control's current view state. If there is no view state associated with the
        ///     control, this method returns null.
        /// </returns>
        protected override object SaveViewState()
        {
            // Slot 0 holds the base state and slot 1 the style state or null. LoadViewState reads
            // this same two-slot layout.
            object[] state = new Object[2];
            state[0] = base.SaveViewState(); state[1] = null;
            if (_highlightedStyle != null) state[1] = ((IStateManager)_highlightedStyle).SaveViewState();
            return state;
        }

        /// <summary>
        /// Restores view-state information from a previous user control request that was saved by the 
        /// <see cref="SaveViewState"/> method.
        /// </summary>
        /// <param name="savedState">The saved view state.</param>
        protected override void LoadViewState(object savedState)
        {
            object[] myState = (object[])savedState;
            base.LoadViewState(myState[0]);
            // Going through HighlightedStyle creates the style if nothing has touched it yet in
            // this request.
            if (myState[1] != null) ((IStateManager)HighlightedStyle).LoadViewState(myState[1]);
        }
		#endregion
    	
		#region Utils
        
		internal bool IsDockingEnabled
		{
			get
			{
				RadDockingManager manager = Manager;
				// Docking needs a manager, docking enabled on that manager, and docking enabled on
				// this zone.
				return ((manager != null) && (manager.DockEnabled) && (DockEnabled));
			}
		}
    	
		private void RebuildChildDockableObjects()
		{
			System.ComponentModel.Design.IComponentChangeService ccs = null;
			if (DesignMode)
				ccs = (IComponentChangeService)this.Site.GetService(typeof(IComponentChangeService));
			if (_dockableObjectsToRender != null)
			{
				RadDockableObject dockableObject = null;
				for (int i = 0; i < _dockableObjectsToRender.Count; i++)
				{
					dockableObject = _dockableObjectsToRender[i];
					if (dockableObject != null)
					{
						if (ccs != null)
							ccs.OnComponentChanged(dockableObject, null, null, null);
						else
							dockableObject.UpdateControl();
					}
				}
			}
			else
			{
				// With no render list, every RadDockableObject child is refreshed, including ones
				// whose ParentDockingZone is another zone.
				foreach(Control dockableObject in Controls)
				{
					if (dockableObject is RadDockableObject)
					{
						if (ccs != null)
							ccs.OnComponentChanged(dockableObject, null, null, null);
						else
							((RadDockableObject)dockableObject).UpdateControl();
					}
				}
			}
		}

		#endregion
    	
		#region Extensibility overriden metods
        
		/// <summary>
		/// A string representing the current RadDockingZone properties in JavaScript format, passed to the ClientScriptManager for registration. Overriden by derived classes.
		/// </summary>
		/// <returns>A string representing the current RadDockingZone properties in JavaScript format.</returns>
		protected internal override string ToJsString()
		{
			EnsureChildControls();
			// Values are positional: client ID, numeric type, dock flag, highlighted style, server
			// ID, hidden input ID, numeric fixed-size mode. For example, a Top zone sends 18 and a
			// FixedByWidth zone sends 1 as the last value.
			string format = "['{0}',{1},{2},'{3}','{4}','{5}',{6}]";
			string[] values = new string[] 
				{
					this.ClientID,
					((int)(this.Type)).ToString(),
					(this.DockEnabled ? "true" : "false"),
					this.HighlightedStyle.ToHtmlString(),
					this.ID,
					this.HiddenInputID,
					((int)(this.FixedSizeMode)).ToString(),
				};
			return string.Format(format, values);
		}
		#endregion
    }
}
