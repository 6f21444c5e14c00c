/*
 * Declares a child control that groups targets to be refreshed together. Its target list,
 * ControlsToUpdate, is persisted as inner markup and created lazily with this group as its owner.
 * The owner property keeps, in ViewState, the multiple-update control that refers to this group.
 * Visible and EnableViewState are overridden only to hide them from the designer and the property
 * grid.
 */
namespace Telerik.WebControls
{
	using System.Web;
	using System.ComponentModel;
	using System.Web.SessionState;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using Telerik.WebControls;
	using System.Drawing.Design;

	[
		PersistChildren(false),
		ParseChildren(true),
		ToolboxItem(false),
		ToolboxData("<{0}:AJAXUpdateGroup runat=\"server\"></{0}:AJAXUpdateGroup>"),
		TypeConverter(typeof(ExpandableObjectConverter)),
	]

	public class AjaxUpdateGroup : Control
	{
		/// <summary>
		/// Backing field for ControlsToUpdate; it stays null until the getter first runs.
		/// </summary>
		internal PanelControlsToUpdate _panelControlsToUpdate;
		
		public AjaxUpdateGroup()
		{
		}

		internal RadMultipleUpdateAjaxControl owner
		{
			get
			{
				RadMultipleUpdateAjaxControl _owner = (RadMultipleUpdateAjaxControl) this.ViewState["owner"];
				return (_owner != null) ? _owner : null;
			}
			set {this.ViewState["owner"] = value ; }
		}

		[
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		Browsable(false),
		Bindable(false),
		]
		public override bool Visible
		{
			get
			{
				return base.Visible;
			}
			set
			{
				base.Visible = value;
			}
		}

		[
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		Browsable(false),
		Bindable(false),
		]
		public override bool EnableViewState
		{
			get
			{
				return base.EnableViewState;
			}
			set
			{
				base.EnableViewState = value;
			}
		}
				
		[
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		PersistenceMode(PersistenceMode.InnerProperty),
		NotifyParentProperty(true),
		MergableProperty(false),
		DefaultValue(null),
		]
		public PanelControlsToUpdate ControlsToUpdate
		{
			get
			{
				// Because the collection is created on first access, the getter never returns
				// null.
				if (_panelControlsToUpdate == null)
				{
					_panelControlsToUpdate = new PanelControlsToUpdate(this);
				}
				return _panelControlsToUpdate;
			}
		}
		
		
	}
}
