// Stand-in for Telerik's grid rows, cells, columns and event data (Telerik.WebControls: GridItem,
// GridDataItem, GridHeaderItem, GridPagerItem, GridEditFormItem, GridItemType, GridTableCell,
// GridTableHeaderCell, GridTemplateColumn, GridColumnCollection, GridItemEventArgs, GridItemEventHandler,
// GridNeedDataSourceEventArgs, GridNeedDataSourceEventHandler, GridInitializePagerItem, GridPagingManager,
// GridPagerStyle, GridClientSettings), written from their callers in 015 (CRMWebGrid, CRMWebGridPager,
// CRMWebGridColumnItem, ImportData, ViewRelatedList, MassEmailPage, LayoutsPage ...). The column base is not
// named GridColumn: 015 has its own mivilio.CRM.Data.View.GridColumn beside "using Telerik.WebControls".
using System;
using System.Collections;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.WebControls
{
	public delegate void GridNeedDataSourceEventHandler(object source, GridNeedDataSourceEventArgs e);

	public delegate void GridItemEventHandler(object sender, GridItemEventArgs e);

	/// <summary>
	/// Kinds of grid rows.
	/// </summary>
	public enum GridItemType
	{
		Header,
		Item,
		AlternatingItem,
		Footer,
		Pager,
		NoRecordsItem
	}

	/// <summary>
	/// A grid row; the naming container of the controls its templates create.
	/// </summary>
	public class GridItem : TableRow, INamingContainer
	{
		private GridTableView _ownerTableView;
		private GridItemType _itemType;
		private int _itemIndex;
		private object _dataItem;

		public GridItem(GridTableView ownerTableView, GridItemType itemType, int itemIndex)
		{
			_ownerTableView = ownerTableView;
			_itemType = itemType;
			_itemIndex = itemIndex;
		}

		public GridTableView OwnerTableView
		{
			get { return _ownerTableView; }
		}

		public GridItemType ItemType
		{
			get { return _itemType; }
		}

		/// <summary>
		/// The index of the row among the data rows of the page.
		/// </summary>
		public int ItemIndex
		{
			get { return _itemIndex; }
		}

		public object DataItem
		{
			get { return _dataItem; }
			set { _dataItem = value; }
		}
	}

	/// <summary>
	/// A data row; its cells are found by column UniqueName.
	/// </summary>
	public class GridDataItem : GridItem
	{
		public GridDataItem(GridTableView ownerTableView, GridItemType itemType, int itemIndex) : base(ownerTableView, itemType, itemIndex)
		{
		}

		public TableCell this[string uniqueName]
		{
			get
			{
				// Unlike Telerik's RadGrid, which throws when no column has the given UniqueName,
				// this stub gives null for such a name.
				int index = OwnerTableView.Columns.IndexOf(OwnerTableView.GetColumnSafe(uniqueName));
				return index == -1 ? null : Cells[index];
			}
		}
	}

	/// <summary>
	/// The header row.
	/// </summary>
	public class GridHeaderItem : GridItem
	{
		public GridHeaderItem(GridTableView ownerTableView) : base(ownerTableView, GridItemType.Header, -1)
		{
		}
	}

	/// <summary>
	/// The pager row: one cell spanning the columns.
	/// </summary>
	public class GridPagerItem : GridItem
	{
		private GridTableCell _pagerContentCell = new GridTableCell();

		public GridPagerItem(GridTableView ownerTableView) : base(ownerTableView, GridItemType.Pager, -1)
		{
			Cells.Add(_pagerContentCell);
		}

		public GridTableCell PagerContentCell
		{
			get { return _pagerContentCell; }
		}
	}

	/// <summary>
	/// An edit form row (the grid stand-in does not edit rows).
	/// </summary>
	public class GridEditFormItem : GridItem
	{
		/// <summary>
		/// The row type here is Item, whereas Telerik gives edit form rows their own GridItemType,
		/// EditFormItem, which this stub's enum does not have.
		/// </summary>
		public GridEditFormItem(GridTableView ownerTableView) : base(ownerTableView, GridItemType.Item, -1)
		{
		}
	}

	/// <summary>
	/// A grid cell.
	/// </summary>
	public class GridTableCell : TableCell
	{
	}

	/// <summary>
	/// A grid header cell.
	/// </summary>
	public class GridTableHeaderCell : TableHeaderCell
	{
	}

	/// <summary>
	/// A column whose cells are made by templates.
	/// </summary>
	public class GridTemplateColumn
	{
		private string _uniqueName = string.Empty;
		private ITemplate _itemTemplate;
		private ITemplate _headerTemplate;
		private ITemplate _footerTemplate;
		private TableItemStyle _itemStyle = new TableItemStyle();
		private TableItemStyle _headerStyle = new TableItemStyle();
		private TableItemStyle _footerStyle = new TableItemStyle();

		public string UniqueName
		{
			get { return _uniqueName; }
			set { _uniqueName = value; }
		}

		[PersistenceMode(PersistenceMode.InnerProperty), TemplateContainer(typeof(GridItem))]
		public ITemplate ItemTemplate
		{
			get { return _itemTemplate; }
			set { _itemTemplate = value; }
		}

		[PersistenceMode(PersistenceMode.InnerProperty), TemplateContainer(typeof(GridItem))]
		public ITemplate HeaderTemplate
		{
			get { return _headerTemplate; }
			set { _headerTemplate = value; }
		}

		[PersistenceMode(PersistenceMode.InnerProperty), TemplateContainer(typeof(GridItem))]
		public ITemplate FooterTemplate
		{
			get { return _footerTemplate; }
			set { _footerTemplate = value; }
		}

		public TableItemStyle ItemStyle
		{
			get { return _itemStyle; }
		}

		public TableItemStyle HeaderStyle
		{
			get { return _headerStyle; }
		}

		public TableItemStyle FooterStyle
		{
			get { return _footerStyle; }
		}
	}

	/// <summary>
	/// The columns of a grid.
	/// </summary>
	public class GridColumnCollection : CollectionBase
	{
		public GridTemplateColumn this[int index]
		{
			get { return (GridTemplateColumn)List[index]; }
		}

		public int Add(GridTemplateColumn column)
		{
			return List.Add(column);
		}

		public int IndexOf(GridTemplateColumn column)
		{
			return List.IndexOf(column);
		}
	}

	/// <summary>
	/// Data of RadGrid.NeedDataSource.
	/// </summary>
	public class GridNeedDataSourceEventArgs : EventArgs
	{
	}

	/// <summary>
	/// Data of the grid's item events: the row and what happens to it.
	/// </summary>
	public class GridItemEventArgs : EventArgs
	{
		private GridItem _item;
		private object _eventInfo;
		private bool _canceled;

		public GridItemEventArgs(GridItem item) : this(item, null)
		{
		}

		public GridItemEventArgs(GridItem item, object eventInfo)
		{
			_item = item;
			_eventInfo = eventInfo;
		}

		public GridItem Item
		{
			get { return _item; }
		}

		public object EventInfo
		{
			get { return _eventInfo; }
		}

		/// <summary>
		/// Set by a handler that did the work itself (e.g. made its own pager).
		/// </summary>
		public bool Canceled
		{
			get { return _canceled; }
			set { _canceled = value; }
		}
	}

	/// <summary>
	/// Event info of the pager row being made.
	/// </summary>
	public class GridInitializePagerItem
	{
		private GridPagingManager _pagingManager;

		public GridInitializePagerItem(GridPagingManager pagingManager)
		{
			_pagingManager = pagingManager;
		}

		public GridPagingManager PagingManager
		{
			get { return _pagingManager; }
		}
	}

	/// <summary>
	/// The page count and current page of a grid.
	/// </summary>
	public class GridPagingManager
	{
		private int _pageCount;
		private int _currentPageIndex;

		public GridPagingManager(int pageCount, int currentPageIndex)
		{
			_pageCount = pageCount;
			_currentPageIndex = currentPageIndex;
		}

		public int PageCount
		{
			get { return _pageCount; }
		}

		public int CurrentPageIndex
		{
			get { return _currentPageIndex; }
		}
	}

	/// <summary>
	/// Style of the pager row.
	/// </summary>
	public class GridPagerStyle : TableItemStyle
	{
		private bool _alwaysVisible;
		private bool _visible = true;

		/// <summary>
		/// Show the pager even when there is one page.
		/// </summary>
		public bool AlwaysVisible
		{
			get { return _alwaysVisible; }
			set { _alwaysVisible = value; }
		}

		public bool Visible
		{
			get { return _visible; }
			set { _visible = value; }
		}
	}

	/// <summary>
	/// Client-side settings of a grid. The stand-in has no client scripts: they are kept, not used.
	/// </summary>
	public class GridClientSettings
	{
		private bool _applyStylesOnClient;
		private GridResizing _resizing = new GridResizing();
		private GridScrolling _scrolling = new GridScrolling();
		private GridClientEvents _clientEvents = new GridClientEvents();

		public bool ApplyStylesOnClient
		{
			get { return _applyStylesOnClient; }
			set { _applyStylesOnClient = value; }
		}

		public GridResizing Resizing
		{
			get { return _resizing; }
		}

		public GridScrolling Scrolling
		{
			get { return _scrolling; }
		}

		public GridClientEvents ClientEvents
		{
			get { return _clientEvents; }
		}
	}

	public class GridResizing
	{
		private bool _allowRowResize;
		private bool _clipCellContentOnResize;
		private bool _allowColumnResize;

		public bool AllowRowResize
		{
			get { return _allowRowResize; }
			set { _allowRowResize = value; }
		}

		public bool ClipCellContentOnResize
		{
			get { return _clipCellContentOnResize; }
			set { _clipCellContentOnResize = value; }
		}

		public bool AllowColumnResize
		{
			get { return _allowColumnResize; }
			set { _allowColumnResize = value; }
		}
	}

	public class GridScrolling
	{
		private bool _allowScroll;
		private bool _useStaticHeaders;

		public bool AllowScroll
		{
			get { return _allowScroll; }
			set { _allowScroll = value; }
		}

		public bool UseStaticHeaders
		{
			get { return _useStaticHeaders; }
			set { _useStaticHeaders = value; }
		}
	}

	public class GridClientEvents
	{
		private string _onRowMouseOver;
		private string _onRowMouseOut;

		public string OnRowMouseOver
		{
			get { return _onRowMouseOver; }
			set { _onRowMouseOver = value; }
		}

		public string OnRowMouseOut
		{
			get { return _onRowMouseOut; }
			set { _onRowMouseOut = value; }
		}
	}
}
