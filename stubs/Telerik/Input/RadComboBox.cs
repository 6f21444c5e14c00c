// Stand-in for Telerik's RadComboBox, RadComboBoxItem, RadComboBoxItemCollection and
// RadComboBoxSelectedIndexChanged* (Telerik.WebControls), written from their callers in 015 (AddEditViewPage,
// UserViews, AddEditEvent, AddEditTask, LogActivity, ImportData, alsaLixPage ...). A plain <select>
// named by UniqueID whose items are kept in view state; AutoPostBack posts back on change.
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.WebControls
{
	/// <summary>
	/// Telerik's event data carries the item's text and value and the old text and value, but the
	/// RadComboBoxSelectedIndexChangedEventArgs this delegate passes in this stub has no members,
	/// so handlers must read SelectedValue or SelectedItem from the combo itself.
	/// </summary>
	public delegate void RadComboBoxSelectedIndexChangedEventHandler(object o, RadComboBoxSelectedIndexChangedEventArgs e);

	/// <summary>
	/// Data of RadComboBox.SelectedIndexChanged.
	/// </summary>
	public class RadComboBoxSelectedIndexChangedEventArgs : EventArgs
	{
	}

	/// <summary>
	/// An entry of a RadComboBox.
	/// </summary>
	public class RadComboBoxItem
	{
		private string _text;
		private string _value;

		public RadComboBoxItem() : this(string.Empty, string.Empty)
		{
		}

		public RadComboBoxItem(string text, string value)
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
	}

	/// <summary>
	/// The items of a RadComboBox.
	/// </summary>
	public class RadComboBoxItemCollection : CollectionBase
	{
		public RadComboBoxItem this[int index]
		{
			get { return (RadComboBoxItem)List[index]; }
		}

		public int Add(RadComboBoxItem item)
		{
			return List.Add(item);
		}
	}

	/// <summary>
	/// A drop-down list.
	/// </summary>
	[ValidationProperty("SelectedValue")]
	public class RadComboBox : WebControl, IPostBackDataHandler
	{
		private static readonly object EventSelectedIndexChanged = new object();
		private RadComboBoxItemCollection _items = new RadComboBoxItemCollection();

		/// <summary>
		/// This stub renders a plain select element with option children. Telerik's RadComboBox
		/// renders its own scripted input box and drop-down list, so styles and client script
		/// written for that markup do not apply here.
		/// </summary>
		public RadComboBox() : base(HtmlTextWriterTag.Select)
		{
		}

		#region Properties

		public RadComboBoxItemCollection Items
		{
			get { return _items; }
		}

		public bool AutoPostBack
		{
			get
			{
				object o = ViewState["AutoPostBack"];
				return o == null ? false : (bool)o;
			}
			set { ViewState["AutoPostBack"] = value; }
		}

		/// <summary>
		/// The selected item's index; the first item when none was chosen, -1 when there are no items.
		/// </summary>
		public int SelectedIndex
		{
			get
			{
				object o = ViewState["SelectedIndex"];
				int index = o == null ? -1 : (int)o;
				if (index >= Items.Count)
					index = -1;
				if (index == -1 && Items.Count > 0)
					index = 0;
				return index;
			}
			set { ViewState["SelectedIndex"] = value; }
		}

		public RadComboBoxItem SelectedItem
		{
			get
			{
				int index = SelectedIndex;
				return index == -1 ? null : Items[index];
			}
		}

		/// <summary>
		/// The selected item's value; setting it selects the item with that value.
		/// </summary>
		public string SelectedValue
		{
			get
			{
				RadComboBoxItem item = SelectedItem;
				return item == null ? string.Empty : item.Value;
			}
			set
			{
				int index = FindItemIndexByValue(value);
				if (index != -1)
					SelectedIndex = index;
			}
		}

		/// <summary>
		/// The value of the combo: the selected item's value.
		/// </summary>
		public string Value
		{
			get { return SelectedValue; }
		}

		#endregion

		#region Methods

		public RadComboBoxItem FindItemByValue(string value)
		{
			int index = FindItemIndexByValue(value);
			return index == -1 ? null : Items[index];
		}

		public int FindItemIndexByValue(string value)
		{
			for (int i = 0; i < Items.Count; i++)
			{
				if (Items[i].Value == value)
					return i;
			}
			return -1;
		}

		#endregion

		#region Events

		public event RadComboBoxSelectedIndexChangedEventHandler SelectedIndexChanged
		{
			add { Events.AddHandler(EventSelectedIndexChanged, value); }
			remove { Events.RemoveHandler(EventSelectedIndexChanged, value); }
		}

		protected virtual void OnSelectedIndexChanged(RadComboBoxSelectedIndexChangedEventArgs e)
		{
			RadComboBoxSelectedIndexChangedEventHandler handler = (RadComboBoxSelectedIndexChangedEventHandler)Events[EventSelectedIndexChanged];
			if (handler != null)
				handler(this, e);
		}

		#endregion

		#region View state

		protected override object SaveViewState()
		{
			string[] texts = new string[Items.Count];
			string[] values = new string[Items.Count];
			for (int i = 0; i < Items.Count; i++)
			{
				texts[i] = Items[i].Text;
				values[i] = Items[i].Value;
			}
			return new object[] { base.SaveViewState(), texts, values };
		}

		protected override void LoadViewState(object savedState)
		{
			object[] state = (object[])savedState;
			base.LoadViewState(state[0]);
			string[] texts = (string[])state[1];
			string[] values = (string[])state[2];
			Items.Clear();
			for (int i = 0; i < texts.Length; i++)
				Items.Add(new RadComboBoxItem(texts[i], values[i]));
		}

		#endregion

		#region Postback

		public bool LoadPostData(string postDataKey, NameValueCollection postCollection)
		{
			string posted = postCollection[postDataKey];
			if (posted == null)
				return false;
			int index = FindItemIndexByValue(posted);
			if (index == -1 || index == SelectedIndex)
				return false;
			SelectedIndex = index;
			return true;
		}

		public void RaisePostDataChangedEvent()
		{
			OnSelectedIndexChanged(new RadComboBoxSelectedIndexChangedEventArgs());
		}

		#endregion

		#region Rendering

		protected override void AddAttributesToRender(HtmlTextWriter writer)
		{
			writer.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID);
			string onchange = Attributes["onchange"];
			if (AutoPostBack && Page != null)
			{
				string postBack = Page.ClientScript.GetPostBackEventReference(this, string.Empty);
				writer.AddAttribute(HtmlTextWriterAttribute.Onchange, onchange == null ? postBack : onchange.TrimEnd(';') + ";" + postBack);
				Attributes.Remove("onchange");
			}
			base.AddAttributesToRender(writer);
			if (onchange != null)
				Attributes["onchange"] = onchange;
		}

		protected override void RenderContents(HtmlTextWriter writer)
		{
			int selected = SelectedIndex;
			for (int i = 0; i < Items.Count; i++)
			{
				writer.AddAttribute(HtmlTextWriterAttribute.Value, Items[i].Value);
				if (i == selected)
					writer.AddAttribute(HtmlTextWriterAttribute.Selected, "selected");
				writer.RenderBeginTag(HtmlTextWriterTag.Option);
				writer.WriteEncodedText(Items[i].Text);
				writer.RenderEndTag();
			}
		}

		#endregion
	}
}
