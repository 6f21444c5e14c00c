// Stand-in for Telerik's RadMenu, RadMenuItem, RadMenuItemCollection, RadMenuEventHandler, RadMenuEventArgs
// and ItemFlow (Telerik.WebControls), written from their caller 015 CRMWebGridPager: a menu built in code
// whose items are controls (their UniqueID is the postback argument), a client function
// OnClientItemClicking(sender, eventArgs) that reads eventArgs.Item.Value and may cancel, and ItemClick.
// Nested lists of links; an item with PostBack posts back __doPostBack(menu UniqueID, item UniqueID).
using System;
using System.Collections;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.WebControls
{
	public delegate void RadMenuEventHandler(object sender, RadMenuEventArgs e);

	/// <summary>
	/// Direction of the top items.
	/// </summary>
	public enum ItemFlow
	{
		Vertical,
		Horizontal
	}

	/// <summary>
	/// Data of ItemClick: the item clicked.
	/// </summary>
	public class RadMenuEventArgs : EventArgs
	{
		private RadMenuItem _item;

		public RadMenuEventArgs(RadMenuItem item)
		{
			_item = item;
		}

		public RadMenuItem Item
		{
			get { return _item; }
		}
	}

	/// <summary>
	/// The items of a menu or item; adding one makes it a child control of the owner.
	/// </summary>
	public class RadMenuItemCollection : CollectionBase
	{
		private Control _owner;

		public RadMenuItemCollection(Control owner)
		{
			_owner = owner;
		}

		public RadMenuItem this[int index]
		{
			get { return (RadMenuItem)List[index]; }
		}

		public int Add(RadMenuItem item)
		{
			_owner.Controls.Add(item);
			return List.Add(item);
		}
	}

	/// <summary>
	/// An entry of a RadMenu.
	/// </summary>
	public class RadMenuItem : Control, INamingContainer
	{
		private string _text;
		private string _value = string.Empty;
		private bool _postBack = true;
		private RadMenuItemCollection _items;

		public RadMenuItem(string text)
		{
			_text = text;
			_items = new RadMenuItemCollection(this);
		}

		public string Text
		{
			get { return _text; }
			set { _text = value; }
		}

		public string Value
		{
			get { return _value; }
			set { _value = value; }
		}

		/// <summary>
		/// Whether clicking the item posts back.
		/// </summary>
		public bool PostBack
		{
			get { return _postBack; }
			set { _postBack = value; }
		}

		public RadMenuItemCollection Items
		{
			get { return _items; }
		}

		protected override void Render(HtmlTextWriter writer)
		{
			RadMenu menu = null;
			for (Control parent = Parent; parent != null && menu == null; parent = parent.Parent)
				menu = parent as RadMenu;
			writer.RenderBeginTag(HtmlTextWriterTag.Li);
			if (PostBack && menu != null)
			{
				string click = string.Format("var args = {{ Item: {{ Value: '{0}' }} }}; ", HttpUtility.JavaScriptStringEncode(Value));
				if (menu.OnClientItemClicking.Length > 0)
					click += string.Format("if (window['{0}'] && window['{0}'](this, args) === false) return false; ", menu.OnClientItemClicking);
				click += menu.Page.ClientScript.GetPostBackEventReference(menu, UniqueID) + "; return false;";
				writer.AddAttribute(HtmlTextWriterAttribute.Href, "#");
				writer.AddAttribute(HtmlTextWriterAttribute.Onclick, click);
				writer.RenderBeginTag(HtmlTextWriterTag.A);
				writer.WriteEncodedText(Text);
				writer.RenderEndTag();
			}
			else
				writer.WriteEncodedText(Text);
			if (Items.Count > 0)
			{
				writer.RenderBeginTag(HtmlTextWriterTag.Ul);
				RenderChildren(writer);
				writer.RenderEndTag();
			}
			writer.RenderEndTag();
		}
	}

	/// <summary>
	/// A menu of items built in code.
	/// </summary>
	public class RadMenu : WebControl, IPostBackEventHandler, INamingContainer
	{
		private static readonly object EventItemClick = new object();
		private RadMenuItemCollection _items;

		public RadMenu() : base(HtmlTextWriterTag.Ul)
		{
			_items = new RadMenuItemCollection(this);
		}

		public RadMenuItemCollection Items
		{
			get { return _items; }
		}

		public ItemFlow Flow
		{
			get
			{
				object o = ViewState["Flow"];
				return o == null ? ItemFlow.Vertical : (ItemFlow)o;
			}
			set { ViewState["Flow"] = value; }
		}

		/// <summary>
		/// Kept for the callers: the sub items are always shown.
		/// </summary>
		public bool ClickToOpen
		{
			get
			{
				object o = ViewState["ClickToOpen"];
				return o == null ? false : (bool)o;
			}
			set { ViewState["ClickToOpen"] = value; }
		}

		/// <summary>
		/// Name of a client function(sender, eventArgs) called before an item posts back; false cancels.
		/// </summary>
		public string OnClientItemClicking
		{
			get
			{
				object o = ViewState["OnClientItemClicking"];
				return o == null ? string.Empty : (string)o;
			}
			set { ViewState["OnClientItemClicking"] = value; }
		}

		public event RadMenuEventHandler ItemClick
		{
			add { Events.AddHandler(EventItemClick, value); }
			remove { Events.RemoveHandler(EventItemClick, value); }
		}

		/// <summary>
		/// The argument is the UniqueID of the item clicked.
		/// </summary>
		public void RaisePostBackEvent(string eventArgument)
		{
			RadMenuItem item = FindItem(Items, eventArgument);
			RadMenuEventHandler handler = (RadMenuEventHandler)Events[EventItemClick];
			if (item != null && handler != null)
				handler(this, new RadMenuEventArgs(item));
		}

		private RadMenuItem FindItem(RadMenuItemCollection items, string uniqueID)
		{
			foreach (RadMenuItem item in items)
			{
				if (item.UniqueID == uniqueID)
					return item;
				RadMenuItem found = FindItem(item.Items, uniqueID);
				if (found != null)
					return found;
			}
			return null;
		}

		protected override void AddAttributesToRender(HtmlTextWriter writer)
		{
			writer.AddAttribute(HtmlTextWriterAttribute.Class, Flow == ItemFlow.Horizontal ? "RadMenu horizontal" : "RadMenu");
			base.AddAttributesToRender(writer);
		}
	}
}
