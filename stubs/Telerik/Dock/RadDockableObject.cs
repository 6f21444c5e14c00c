// Stand-in for Telerik's RadDockableObject and RadDockableObjectList (Telerik.WebControls), written from
// their callers: 004 RadDockingManager/RadDockingZone and 015 AddEditPageLayoutControl. A titled box
// that sits in a RadDockingZone; its content shows when Expanded.
using System;
using System.Collections;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.WebControls
{
	/// <summary>
	/// A box with a title bar that is docked in a RadDockingZone.
	/// </summary>
	public class RadDockableObject : RadDockControl
	{
		internal RadDockingZone _parentDockingZone;
		private bool _preventDefaultRender;
		private ArrayList _commands = new ArrayList();

		public RadDockableObject() : base(HtmlTextWriterTag.Div)
		{
		}

		#region Properties

		public RadDockingModeFlags DockingMode
		{
			get
			{
				object o = ViewState["DockingMode"];
				return o == null ? RadDockingModeFlags.Dockable : (RadDockingModeFlags)o;
			}
			set { ViewState["DockingMode"] = value; }
		}

		public RadDockableObjectBehaviorFlags Behavior
		{
			get
			{
				object o = ViewState["Behavior"];
				return o == null ? RadDockableObjectBehaviorFlags.None : (RadDockableObjectBehaviorFlags)o;
			}
			set { ViewState["Behavior"] = value; }
		}

		/// <summary>
		/// The title bar commands.
		/// </summary>
		public ArrayList Commands
		{
			get { return _commands; }
		}

		/// <summary>
		/// The title.
		/// </summary>
		public string Text
		{
			get
			{
				object o = ViewState["Text"];
				return o == null ? string.Empty : (string)o;
			}
			set { ViewState["Text"] = value; }
		}

		/// <summary>
		/// Whether the content below the title shows.
		/// </summary>
		public bool Expanded
		{
			get
			{
				object o = ViewState["Expanded"];
				return o == null ? true : (bool)o;
			}
			set { ViewState["Expanded"] = value; }
		}

		/// <summary>
		/// The client function called when the box is docked.
		/// </summary>
		public string OnClientDock
		{
			get
			{
				object o = ViewState["OnClientDock"];
				return o == null ? string.Empty : (string)o;
			}
			set { ViewState["OnClientDock"] = value; }
		}

		/// <summary>
		/// The zone the box is docked in.
		/// </summary>
		public RadDockingZone ParentDockingZone
		{
			get
			{
				if (_parentDockingZone != null)
					return _parentDockingZone;
				return Parent as RadDockingZone;
			}
		}

		internal bool IsDockingEnabled
		{
			get { return Manager != null && Manager.DockEnabled && DockingMode != RadDockingModeFlags.Disabled; }
		}

		protected override string RegisterFunctionName
		{
			get { return "RegisterDockableObject"; }
		}

		#endregion

		#region Rendering

		/// <summary>
		/// A box made after the zones read their posted state (one a grid binds in Load) joins the zone whose state
		/// names it, as it does when it is there before.
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);
			if (Page == null || !Page.IsPostBack || Manager == null || _parentDockingZone != null)
				return;
			foreach (RadDockingZone zone in Manager.DockingZones)
			{
				string state = Page.Request.Form[zone.HiddenInputName];
				if (state != null && Array.IndexOf(state.Split(','), ID) >= 0)
					zone.AddDockableObject(this);
			}
		}

		/// <summary>
		/// The box is rendered by its zone or manager from now on.
		/// </summary>
		internal void PreventDefaultRender()
		{
			_preventDefaultRender = true;
		}

		/// <summary>
		/// Nothing is cached between renders, so there is nothing to refresh.
		/// </summary>
		internal void UpdateControl()
		{
		}

		protected internal override string ToJsString()
		{
			return string.Format("['{0}','{1}','{2}','{3}']", ClientID, ID, HiddenInputID, OnClientDock);
		}

		internal void RenderDockableObject(HtmlTextWriter writer)
		{
			base.Render(writer);
		}

		protected override void Render(HtmlTextWriter writer)
		{
			if (!_preventDefaultRender)
				RenderDockableObject(writer);
		}

		protected override void AddAttributesToRender(HtmlTextWriter writer)
		{
			if (CssClass.Length == 0)
				CssClass = "RadDockableObject";
			base.AddAttributesToRender(writer);
		}

		protected override void RenderContents(HtmlTextWriter writer)
		{
			writer.AddAttribute(HtmlTextWriterAttribute.Class, "RadDockableObjectTitle");
			writer.RenderBeginTag(HtmlTextWriterTag.Div);
			writer.WriteEncodedText(Text);
			writer.RenderEndTag();
			if (!Expanded)
				writer.AddStyleAttribute(HtmlTextWriterStyle.Display, "none");
			writer.RenderBeginTag(HtmlTextWriterTag.Div);
			RenderChildren(writer);
			writer.RenderEndTag();
			RenderStateField(writer);
			RenderRegisterScript(writer);
		}

		#endregion
	}

	/// <summary>
	/// A list of RadDockableObject, found by index or ID.
	/// </summary>
	public class RadDockableObjectList : CollectionBase
	{
		public RadDockableObject this[int index]
		{
			get { return (RadDockableObject)List[index]; }
		}

		public RadDockableObject this[string id]
		{
			get
			{
				foreach (RadDockableObject dockableObject in List)
				{
					if (dockableObject.ID == id)
						return dockableObject;
				}
				return null;
			}
		}

		public int Add(RadDockableObject dockableObject)
		{
			return List.Add(dockableObject);
		}

		public void Remove(RadDockableObject dockableObject)
		{
			List.Remove(dockableObject);
		}

		public bool Contains(RadDockableObject dockableObject)
		{
			return List.Contains(dockableObject);
		}

		public int IndexOf(RadDockableObject dockableObject)
		{
			return List.IndexOf(dockableObject);
		}
	}
}
