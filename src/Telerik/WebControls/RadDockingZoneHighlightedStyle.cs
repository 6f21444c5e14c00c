using System.Drawing;
using System.Drawing.Design;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;


namespace Telerik.WebControls
{
    /// <summary>
    /// The highlighted style for a RadDockingZone.
    /// </summary>
	[TypeConverterAttribute(typeof(ExpandableObjectConverter))]
	public class RadDockingZoneHighlightedStyle : IStateManager
	{
		#region Private fields
		
		/// <summary>
		/// Every property lives in this bag. A key that was never set reads back as the property's
		/// default, so nothing is stored until a setter runs.
		/// </summary>
		private StateBag _viewState = new StateBag();
		
		#endregion
		
		#region Constructors
		
		/// <summary>
		/// Initializes a new intance of the <see cref="RadDockingZoneHighlightedStyle"/> class.
		/// </summary>
		public RadDockingZoneHighlightedStyle()
		{
		}
		
		#endregion
		
		#region Properties
		
		/// <summary>
		/// Gets or sets the background color of a highlighted RadDockingZone.
		/// </summary>
		/// <value>A <see cref="Color"/> that represents the background color of a highlighted RadDockingZone.</value>
		[DefaultValue(typeof(Color), "")]
		[Description("Gets or sets the background color of a highlighted RadDockingZone.")]
		[NotifyParentProperty(true)]
		public Color BackColor
		{
			get
			{
				object color = _viewState["BackColor"];
				if(color == null)
				{
					return Color.Empty;
				}
				else
				{
					return (Color)(color);
				}
			}
			set
			{
				_viewState["BackColor"] = value;
				// Marking the item dirty makes SaveViewState include it even when the value was
				// set before tracking started.
				_viewState.SetItemDirty("BackColor", true);
			}
		}
		
		/// <summary>
		/// Gets or sets the border color of a highlighted RadDockingZone.
		/// </summary>
		/// <value>A <see cref="Color"/> that representing the border of a highlighted RadDockingZone.</value>
		[DefaultValue(typeof(Color), "DarkBlue")]
		[Description("Gets or sets the border color of a highlighted RadDockingZone.")]
		[NotifyParentProperty(true)]
		public Color BorderColor
		{
			get
			{
				object color = _viewState["BorderColor"];
				if(color == null)
				{
					// This fallback must match the DefaultValue attribute above, or the designer
					// treats the real default as a change and persists it.
					return Color.DarkBlue;
				}
				else
				{
					return (Color)(color);
				}
			}
			set
			{
				_viewState["BorderColor"] = value;
				_viewState.SetItemDirty("BorderColor", true);
			}
		}
		
		/// <summary>
		/// Gets or sets the border width of a highlighted RadDockingZone.
		/// </summary>
		/// <value>A <see cref="Unit"/> value representing the border width of a highlighted RadDockingZone.</value>
		[DefaultValue(typeof(Unit), "")]
		[Description("Gets or sets the border width of a highlighted RadDockingZone.")]
		[NotifyParentProperty(true)]
		public Unit BorderWidth
		{
			get
			{
				object unit = _viewState["BorderWidth"];
				if(unit == null)
				{
					return Unit.Empty;
				}
				else
				{
					return (Unit)(unit);
				}
			}
			set
			{
				_viewState["BorderWidth"] = value;
				_viewState.SetItemDirty("BorderWidth", true);
			}
		}
		
		/// <summary>
		/// Gets or sets the border style of a highlighted RadDockingZone.
		/// </summary>
		/// <value>A <see cref="BorderStyle"/> value representing the border style of a highlighted RadDockingZone.</value>
		[DefaultValue(BorderStyle.Dashed)]
		[Description("Gets or sets the border style of a highlighted RadDockingZone.")]
		[NotifyParentProperty(true)]
		public BorderStyle BorderStyle
		{
			get
			{
				object style = _viewState["BorderStyle"];
				if(style == null)
				{
					// Keep this equal to the DefaultValue attribute, as with BorderColor.
					return BorderStyle.Dashed;
				}
				else
				{
					return (BorderStyle)(style);
				}
			}
			set
			{
				_viewState["BorderStyle"] = value;
				_viewState.SetItemDirty("BorderStyle", true);
			}
		}
		
		#endregion
        
		#region Methods
		
		/// <summary>
		/// Builds inline CSS declarations, each ending in ';'. With nothing set, border-color and
		/// border-style are still written because their defaults are not empty. Setting BorderColor
		/// to Color.Empty or BorderStyle to NotSet leaves them out. A 2px width adds
		/// "border-width:2px;".
		/// </summary>
		internal string ToHtmlString()
		{
			System.Text.StringBuilder strBuilder = new System.Text.StringBuilder();
			if (!this.BackColor.IsEmpty)
				strBuilder.AppendFormat("background-color:{0};", System.Drawing.ColorTranslator.ToHtml(this.BackColor));
			if (!this.BorderColor.IsEmpty)
				strBuilder.AppendFormat("border-color:{0};", System.Drawing.ColorTranslator.ToHtml(this.BorderColor));
			if (this.BorderStyle != BorderStyle.NotSet)
				strBuilder.AppendFormat("border-style:{0};", this.BorderStyle);
			if (this.BorderWidth != Unit.Empty)
				strBuilder.AppendFormat("border-width:{0};", this.BorderWidth);
			return strBuilder.ToString();
		}
		#endregion
        
		#region IStateManager Members

		/// <summary>
		/// These explicit implementations hand the whole state cycle to the bag. The owner must
		/// cast to IStateManager and call TrackViewState, SaveViewState and LoadViewState in
		/// lifecycle order.
		/// </summary>
		void IStateManager.TrackViewState()
		{
			((IStateManager)_viewState).TrackViewState();
		}

		bool IStateManager.IsTrackingViewState
		{
			get
			{
				return ((IStateManager)_viewState).IsTrackingViewState;
			}
		}

		object IStateManager.SaveViewState()
		{
			return ((IStateManager)_viewState).SaveViewState();
		}

		void IStateManager.LoadViewState(object state)
		{
			((IStateManager)_viewState).LoadViewState(state);
		}
		#endregion   //IStateManager member
	}
}
