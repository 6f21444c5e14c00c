// Stand-in for Telerik's RadGrid and GridTableView (Telerik.WebControls), written from their callers in
// 015 (CRMWebGrid derives from RadGrid; pages bind through NeedDataSource/DataSource, Rebind, paging and
// ItemDataBound). A plain HTML table: header, data rows from template columns, footer and pager. The rows
// are rebuilt on each request before Load ends, so their controls get post data and events: from the data
// source when NeedDataSource gives one, else (a page that bound once) from view state without binding.
// Client calls RadGridNamespace.AsyncRequest(target, argument, gridID) become __doPostBack(target, argument).
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.WebControls
{
	/// <summary>
	/// The table of a grid.
	/// </summary>
	public class GridTableView : Table
	{
		private RadGrid _owner;
		private ITemplate _noRecordsTemplate;
		private bool _showHeadersWhenNoRecords = true;
		internal int _dataSourceCount;

		public GridTableView(RadGrid owner)
		{
			_owner = owner;
			ID = "MasterTableView";
		}

		/// <summary>
		/// The grid's columns.
		/// </summary>
		public GridColumnCollection Columns
		{
			get { return _owner.Columns; }
		}

		[PersistenceMode(PersistenceMode.InnerProperty), TemplateContainer(typeof(GridItem))]
		public ITemplate NoRecordsTemplate
		{
			get { return _noRecordsTemplate; }
			set { _noRecordsTemplate = value; }
		}

		public bool ShowHeadersWhenNoRecords
		{
			get { return _showHeadersWhenNoRecords; }
			set { _showHeadersWhenNoRecords = value; }
		}

		/// <summary>
		/// The number of records in the data source (all pages).
		/// </summary>
		public int DataSourceCount
		{
			get { return _dataSourceCount; }
		}

		public int CurrentPageIndex
		{
			get { return _owner.CurrentPageIndex; }
			set { _owner.CurrentPageIndex = value; }
		}

		public int PageCount
		{
			get
			{
				if (!_owner.AllowPaging || _owner.PageSize <= 0)
					return 1;
				return Math.Max(1, (_dataSourceCount + _owner.PageSize - 1) / _owner.PageSize);
			}
		}

		/// <summary>
		/// The column with this UniqueName, or null.
		/// </summary>
		public GridTemplateColumn GetColumnSafe(string uniqueName)
		{
			foreach (GridTemplateColumn column in Columns)
			{
				if (column.UniqueName == uniqueName)
					return column;
			}
			return null;
		}

		public GridItem[] GetItems(GridItemType itemType)
		{
			ArrayList items = new ArrayList();
			foreach (TableRow row in Rows)
			{
				if (row is GridItem && ((GridItem)row).ItemType == itemType)
					items.Add(row);
			}
			return (GridItem[])items.ToArray(typeof(GridItem));
		}

		public void Rebind()
		{
			_owner.Rebind();
		}
	}

	/// <summary>
	/// A data grid.
	/// </summary>
	[ParseChildren(true), PersistChildren(false)]
	public class RadGrid : WebControl, IPostBackDataHandler, INamingContainer
	{
		private static readonly object EventNeedDataSource = new object();
		private static readonly object EventItemDataBound = new object();

		private GridColumnCollection _columns = new GridColumnCollection();
		private GridTableView _masterTableView;
		private GridPagerStyle _pagerStyle = new GridPagerStyle();
		private TableItemStyle _headerStyle = new TableItemStyle();
		private GridClientSettings _clientSettings = new GridClientSettings();
		private object _dataSource;
		private bool _itemsCreated;
		private ArrayList _items = new ArrayList();

		public RadGrid() : base(HtmlTextWriterTag.Div)
		{
			_masterTableView = new GridTableView(this);
		}

		#region Properties

		public GridTableView MasterTableView
		{
			get { return _masterTableView; }
		}

		public GridColumnCollection Columns
		{
			get { return _columns; }
		}

		/// <summary>
		/// The data rows of the current page.
		/// </summary>
		public GridDataItem[] Items
		{
			get { return (GridDataItem[])_items.ToArray(typeof(GridDataItem)); }
		}

		public object DataSource
		{
			get { return _dataSource; }
			set { _dataSource = value; }
		}

		public bool DataSourceIsAssigned
		{
			get { return _dataSource != null; }
		}

		public GridPagerStyle PagerStyle
		{
			get { return _pagerStyle; }
		}

		public TableItemStyle HeaderStyle
		{
			get { return _headerStyle; }
		}

		public GridClientSettings ClientSettings
		{
			get { return _clientSettings; }
		}

		public GridLines GridLines
		{
			get { return _masterTableView.GridLines; }
			set { _masterTableView.GridLines = value; }
		}

		public bool AllowPaging
		{
			get { return GetBool("AllowPaging", false); }
			set { ViewState["AllowPaging"] = value; }
		}

		public int PageSize
		{
			get
			{
				object o = ViewState["PageSize"];
				return o == null ? 10 : (int)o;
			}
			set { ViewState["PageSize"] = value; }
		}

		public int CurrentPageIndex
		{
			get
			{
				object o = ViewState["CurrentPageIndex"];
				return o == null ? 0 : (int)o;
			}
			set { ViewState["CurrentPageIndex"] = value; }
		}

		/// <summary>
		/// Make a text column for each field when no columns are given (DataTable/DataView sources).
		/// </summary>
		public bool AutoGenerateColumns
		{
			get { return GetBool("AutoGenerateColumns", true); }
			set { ViewState["AutoGenerateColumns"] = value; }
		}

		public bool ShowHeader
		{
			get { return GetBool("ShowHeader", true); }
			set { ViewState["ShowHeader"] = value; }
		}

		public bool ShowFooter
		{
			get { return GetBool("ShowFooter", false); }
			set { ViewState["ShowFooter"] = value; }
		}

		/// <summary>
		/// Kept for the callers; the grid always works through plain postbacks.
		/// </summary>
		public bool EnableAJAX
		{
			get { return GetBool("EnableAJAX", false); }
			set { ViewState["EnableAJAX"] = value; }
		}

		public bool EnableAJAXLoadingTemplate
		{
			get { return GetBool("EnableAJAXLoadingTemplate", false); }
			set { ViewState["EnableAJAXLoadingTemplate"] = value; }
		}

		/// <summary>
		/// Always false: there are no asynchronous requests.
		/// </summary>
		public bool IsAjaxRequest
		{
			get { return false; }
		}

		public string Skin
		{
			get
			{
				object o = ViewState["Skin"];
				return o == null ? "Default" : (string)o;
			}
			set { ViewState["Skin"] = value; }
		}

		private bool GetBool(string key, bool defaultValue)
		{
			object o = ViewState[key];
			return o == null ? defaultValue : (bool)o;
		}

		#endregion

		#region Events

		public event GridNeedDataSourceEventHandler NeedDataSource
		{
			add { Events.AddHandler(EventNeedDataSource, value); }
			remove { Events.RemoveHandler(EventNeedDataSource, value); }
		}

		public event GridItemEventHandler ItemDataBound
		{
			add { Events.AddHandler(EventItemDataBound, value); }
			remove { Events.RemoveHandler(EventItemDataBound, value); }
		}

		protected virtual void OnNeedDataSource(GridNeedDataSourceEventArgs e)
		{
			GridNeedDataSourceEventHandler handler = (GridNeedDataSourceEventHandler)Events[EventNeedDataSource];
			if (handler != null)
				handler(this, e);
		}

		protected virtual void OnItemDataBound(GridItemEventArgs e)
		{
			GridItemEventHandler handler = (GridItemEventHandler)Events[EventItemDataBound];
			if (handler != null)
				handler(this, e);
		}

		/// <summary>
		/// Raised for rows being made; for the pager row (EventInfo GridInitializePagerItem) a handler may set
		/// Canceled and fill PagerContentCell itself, else the grid writes page links.
		/// </summary>
		protected virtual void OnItemEvent(GridItemEventArgs e)
		{
			if (e.EventInfo is GridInitializePagerItem && !e.Canceled)
				CreateDefaultPager((GridPagerItem)e.Item, ((GridInitializePagerItem)e.EventInfo).PagingManager);
		}

		#endregion

		#region Binding

		/// <summary>
		/// Asks for the data again (NeedDataSource) and remakes the rows.
		/// </summary>
		public void Rebind()
		{
			_dataSource = null;
			OnNeedDataSource(new GridNeedDataSourceEventArgs());
			CreateItems(true);
		}

		public override void DataBind()
		{
			OnDataBinding(EventArgs.Empty);
			if (_dataSource == null)
				OnNeedDataSource(new GridNeedDataSourceEventArgs());
			CreateItems(true);
		}

		/// <summary>
		/// Makes the rows if the page has not: from the data source NeedDataSource gives, else on a postback
		/// from view state.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			if (!_itemsCreated)
			{
				if (_dataSource == null)
					OnNeedDataSource(new GridNeedDataSourceEventArgs());
				if (_dataSource != null || ViewState["DataSourceCount"] == null)
					CreateItems(true);
				else
					CreateItems(false);
			}
		}

		private ArrayList GetData()
		{
			ArrayList data = new ArrayList();
			object source = _dataSource;
			if (source is DataSet)
				source = ((DataSet)source).Tables.Count > 0 ? ((DataSet)source).Tables[0] : null;
			if (source is DataTable)
				source = ((DataTable)source).DefaultView;
			if (source is IEnumerable)
			{
				foreach (object dataItem in (IEnumerable)source)
					data.Add(dataItem);
			}
			return data;
		}

		private void AutoGenerate(ArrayList data)
		{
			if (!AutoGenerateColumns || Columns.Count > 0 || data.Count == 0 || !(data[0] is DataRowView))
				return;
			foreach (DataColumn dataColumn in ((DataRowView)data[0]).Row.Table.Columns)
			{
				GridTemplateColumn column = new GridTemplateColumn();
				column.UniqueName = dataColumn.ColumnName;
				column.HeaderTemplate = new TextTemplate(dataColumn.ColumnName, null);
				column.ItemTemplate = new TextTemplate(null, dataColumn.ColumnName);
				Columns.Add(column);
			}
		}

		/// <summary>
		/// Makes the rows: header, the current page's data rows (or the no-records row), footer and pager.
		/// With bind, the data rows come from the data source and are bound; without, as many rows as last
		/// time are made and their controls take their state from view state.
		/// </summary>
		private void CreateItems(bool bind)
		{
			_itemsCreated = true;
			if (!Controls.Contains(_masterTableView))
				Controls.AddAt(0, _masterTableView);
			_masterTableView.Rows.Clear();
			_items.Clear();

			ArrayList data = null;
			int count;
			if (bind)
			{
				data = GetData();
				AutoGenerate(data);
				count = data.Count;
				ViewState["DataSourceCount"] = count;
			}
			else
				count = (int)ViewState["DataSourceCount"];
			_masterTableView._dataSourceCount = count;
			int pageCount = _masterTableView.PageCount;
			if (CurrentPageIndex >= pageCount)
				CurrentPageIndex = pageCount - 1;
			if (CurrentPageIndex < 0)
				CurrentPageIndex = 0;
			int first = AllowPaging ? CurrentPageIndex * PageSize : 0;
			int last = AllowPaging ? Math.Min(count, first + PageSize) : count;

			if (ShowHeader && (count > 0 || _masterTableView.ShowHeadersWhenNoRecords))
			{
				GridHeaderItem header = new GridHeaderItem(_masterTableView);
				header.ID = "Header";
				header.MergeStyle(HeaderStyle);
				foreach (GridTemplateColumn column in Columns)
					AddCell(header, new GridTableHeaderCell(), column.HeaderTemplate, column.HeaderStyle);
				BindItem(header, bind);
			}

			for (int i = first; i < last; i++)
			{
				int index = i - first;
				GridDataItem item = new GridDataItem(_masterTableView, index % 2 == 0 ? GridItemType.Item : GridItemType.AlternatingItem, index);
				item.ID = "Item" + index.ToString();
				foreach (GridTemplateColumn column in Columns)
					AddCell(item, new GridTableCell(), column.ItemTemplate, column.ItemStyle);
				if (bind)
					item.DataItem = data[i];
				_items.Add(item);
				BindItem(item, bind);
			}

			if (count == 0 && _masterTableView.NoRecordsTemplate != null)
			{
				GridItem noRecords = new GridItem(_masterTableView, GridItemType.NoRecordsItem, -1);
				noRecords.ID = "NoRecords";
				GridTableCell cell = AddCell(noRecords, new GridTableCell(), _masterTableView.NoRecordsTemplate, null);
				cell.ColumnSpan = Math.Max(1, Columns.Count);
				BindItem(noRecords, bind);
			}

			if (ShowFooter)
			{
				GridItem footer = new GridItem(_masterTableView, GridItemType.Footer, -1);
				footer.ID = "Footer";
				foreach (GridTemplateColumn column in Columns)
					AddCell(footer, new GridTableCell(), column.FooterTemplate, column.FooterStyle);
				BindItem(footer, bind);
			}

			if (AllowPaging && PagerStyle.Visible && (pageCount > 1 || PagerStyle.AlwaysVisible))
			{
				GridPagerItem pager = new GridPagerItem(_masterTableView);
				pager.ID = "Pager";
				pager.PagerContentCell.ColumnSpan = Math.Max(1, Columns.Count);
				pager.MergeStyle(PagerStyle);
				_masterTableView.Rows.Add(pager);
				OnItemEvent(new GridItemEventArgs(pager, new GridInitializePagerItem(new GridPagingManager(pageCount, CurrentPageIndex))));
			}
		}

		private GridTableCell AddCell(GridItem item, TableCell cell, ITemplate template, TableItemStyle style)
		{
			if (style != null)
				cell.MergeStyle(style);
			if (template != null)
				template.InstantiateIn(cell);
			item.Cells.Add(cell);
			return cell as GridTableCell;
		}

		/// <summary>
		/// Adds the row; with bind, binds its controls, then raises ItemDataBound.
		/// </summary>
		private void BindItem(GridItem item, bool bind)
		{
			_masterTableView.Rows.Add(item);
			if (!bind)
				return;
			item.DataBind();
			OnItemDataBound(new GridItemEventArgs(item));
		}

		private void CreateDefaultPager(GridPagerItem pager, GridPagingManager paging)
		{
			for (int i = 0; i < paging.PageCount; i++)
			{
				if (i == paging.CurrentPageIndex)
				{
					pager.PagerContentCell.Controls.Add(new LiteralControl(string.Format("<b>{0}</b> ", i + 1)));
					continue;
				}
				LinkButton link = new LinkButton();
				link.ID = "Page" + i.ToString();
				link.Text = (i + 1).ToString();
				link.CommandArgument = i.ToString();
				link.CausesValidation = false;
				link.Command += new CommandEventHandler(PageLink_Command);
				pager.PagerContentCell.Controls.Add(link);
				pager.PagerContentCell.Controls.Add(new LiteralControl(" "));
			}
		}

		private void PageLink_Command(object sender, CommandEventArgs e)
		{
			CurrentPageIndex = int.Parse((string)e.CommandArgument);
			Rebind();
		}

		#endregion

		#region Postback

		public bool LoadPostData(string postDataKey, NameValueCollection postCollection)
		{
			return false;
		}

		public virtual void RaisePostDataChangedEvent()
		{
		}

		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);
			Page.RegisterRequiresPostBack(this);
			Page.ClientScript.GetPostBackEventReference(this, string.Empty);
			Page.ClientScript.RegisterClientScriptBlock(typeof(RadGrid), "RadGridNamespace",
				"if (!window.RadGridNamespace) window.RadGridNamespace = { AsyncRequest: function(target, argument, gridID) { __doPostBack(target, argument); } };\r\n", true);
		}

		#endregion

		/// <summary>
		/// Template of generated columns: a text, or the value of a field of the row.
		/// </summary>
		private class TextTemplate : ITemplate
		{
			private string _text;
			private string _field;

			public TextTemplate(string text, string field)
			{
				_text = text;
				_field = field;
			}

			public void InstantiateIn(Control container)
			{
				Literal literal = new Literal();
				literal.Text = _text;
				if (_field != null)
					literal.DataBinding += new EventHandler(Literal_DataBinding);
				container.Controls.Add(literal);
			}

			private void Literal_DataBinding(object sender, EventArgs e)
			{
				Literal literal = (Literal)sender;
				DataRowView row = (DataRowView)((GridItem)literal.NamingContainer).DataItem;
				literal.Text = System.Web.HttpUtility.HtmlEncode(Convert.ToString(row[_field]));
			}
		}
	}
}
