// Stand-in for Telerik's RadTabStrip, Tab, TabCollection, TabStripEventHandler and TabStripEventArgs
// (Telerik.WebControls), written from their caller 015 NavigationTabs (tabs added once, kept in view state;
// TabClick redirects to the tab's NavigateUrl). A row of links; a tab without NavigateUrl posts back and
// raises TabClick.
using System;
using System.Collections;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.WebControls
{
	public delegate void TabStripEventHandler(object sender, TabStripEventArgs e);

	/// <summary>
	/// Data of TabClick: the tab clicked.
	/// </summary>
	public class TabStripEventArgs : EventArgs
	{
		private Tab _tab;

		public TabStripEventArgs(Tab tab)
		{
			_tab = tab;
		}

		public Tab Tab
		{
			get { return _tab; }
		}
	}

	/// <summary>
	/// A tab of a RadTabStrip.
	/// </summary>
	public class Tab
	{
		private string _text;
		private string _value;
		private string _navigateUrl = string.Empty;
		private bool _visible = true;

		public Tab(string text, string value)
		{
			_text = text;
			_value = value;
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

		public string NavigateUrl
		{
			get { return _navigateUrl; }
			set { _navigateUrl = value; }
		}

		public bool Visible
		{
			get { return _visible; }
			set { _visible = value; }
		}
	}

	/// <summary>
	/// The tabs of a RadTabStrip.
	/// </summary>
	public class TabCollection : CollectionBase
	{
		public Tab this[int index]
		{
			get { return (Tab)List[index]; }
		}

		public int Add(Tab tab)
		{
			return List.Add(tab);
		}
	}

	/// <summary>
	/// A row of tabs.
	/// </summary>
	public class RadTabStrip : WebControl, IPostBackEventHandler
	{
		private static readonly object EventTabClick = new object();
		private TabCollection _tabs = new TabCollection();

		public RadTabStrip() : base(HtmlTextWriterTag.Div)
		{
		}

		public TabCollection Tabs
		{
			get { return _tabs; }
		}

		/// <summary>
		/// The selected tab; -1 for none.
		/// </summary>
		public int SelectedIndex
		{
			get
			{
				object o = ViewState["SelectedIndex"];
				return o == null ? -1 : (int)o;
			}
			set { ViewState["SelectedIndex"] = value; }
		}

		public event TabStripEventHandler TabClick
		{
			add { Events.AddHandler(EventTabClick, value); }
			remove { Events.RemoveHandler(EventTabClick, value); }
		}

		public void RaisePostBackEvent(string eventArgument)
		{
			int index = int.Parse(eventArgument);
			SelectedIndex = index;
			TabStripEventHandler handler = (TabStripEventHandler)Events[EventTabClick];
			if (handler != null)
				handler(this, new TabStripEventArgs(Tabs[index]));
		}

		protected override object SaveViewState()
		{
			object[] tabs = new object[Tabs.Count];
			for (int i = 0; i < Tabs.Count; i++)
				tabs[i] = new object[] { Tabs[i].Text, Tabs[i].Value, Tabs[i].NavigateUrl, Tabs[i].Visible };
			return new object[] { base.SaveViewState(), tabs };
		}

		protected override void LoadViewState(object savedState)
		{
			object[] state = (object[])savedState;
			base.LoadViewState(state[0]);
			Tabs.Clear();
			foreach (object[] saved in (object[])state[1])
			{
				Tab tab = new Tab((string)saved[0], (string)saved[1]);
				tab.NavigateUrl = (string)saved[2];
				tab.Visible = (bool)saved[3];
				Tabs.Add(tab);
			}
		}

		protected override void RenderContents(HtmlTextWriter writer)
		{
			for (int i = 0; i < Tabs.Count; i++)
			{
				Tab tab = Tabs[i];
				if (!tab.Visible)
					continue;
				string href = tab.NavigateUrl.Length > 0 ? ResolveUrl(tab.NavigateUrl) : "javascript:" + Page.ClientScript.GetPostBackEventReference(this, i.ToString());
				writer.AddAttribute(HtmlTextWriterAttribute.Href, href);
				writer.AddAttribute(HtmlTextWriterAttribute.Class, i == SelectedIndex ? "tab selectedTab" : "tab");
				writer.RenderBeginTag(HtmlTextWriterTag.A);
				writer.WriteEncodedText(tab.Text);
				writer.RenderEndTag();
				writer.Write(" ");
			}
		}
	}
}
