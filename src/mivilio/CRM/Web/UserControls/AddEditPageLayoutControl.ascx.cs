/*
 * Hosts an editor where a user arranges the properties of a business object type into titled
 * groups of one or two columns. The layout being edited is kept in session state, so every
 * postback works on the same object. On each request OnInit rebuilds the group repeaters from that
 * layout, first replacing cells whose property no longer exists in the type's metadata. Page_Load
 * then binds a paged grid of properties, where placed ones show as labels and free ones as
 * draggable objects. Client script sends AJAX arguments split on '?' that are dispatched to Edit,
 * Dock or Delete, which change the layout through 1-based group|column|row cell addresses and
 * re-render.
 */
using System;
using System.Collections;
using System.Web;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.SessionState;
using Telerik.WebControls;
using mivilio.CRM.Data;
using mivilio.CRM.Data.MetaData;
using mivilio.CRM.Data.MetaData.Collections;
using mivilio.CRM.UO;
using mivilio.CRM.Security;
using mivilio.CRM.Web.UI;

namespace mivilio.CRM.Web.UserControls
{
	/// <summary>
	/// Editor for arranging business object properties into page layout groups.
	/// </summary>
	public class AddEditPageLayoutControl : System.Web.UI.UserControl
	{
		#region Events

		/// <summary>
		/// Raised from the Save button click with the layout held in session; this control stores
		/// nothing itself.
		/// </summary>
		public event AddEditPageLayoutEventHandler Save;
		/// <summary>
		/// Same payload as Save, raised from the Save and New button.
		/// </summary>
		public event AddEditPageLayoutEventHandler SaveAndNew;
		/// <summary>
		/// Raised from the Cancel button with empty arguments; the layout in session is left as
		/// edited.
		/// </summary>
		public event EventHandler Cancel;

		#endregion Events

		#region Controls

		protected Telerik.WebControls.RadDockingManager _radDockingManager;
		protected Telerik.WebControls.RadWindowManager _radWindowManager;
		protected Telerik.WebControls.RadAjaxPanel _editorAjaxPanel;

		protected HtmlTable _layoutNameTable;
		protected System.Web.UI.WebControls.Label _lblLayoutName;
		protected Telerik.WebControls.RadTextBox _txtLayoutName;

		protected HtmlTable _layoutTable;
		protected System.Web.UI.WebControls.Panel _layoutPanel;
		protected System.Web.UI.WebControls.Panel _propertiesPanel;
		protected System.Web.UI.WebControls.DataGrid _propertiesGrid;
		protected System.Web.UI.WebControls.Label _propertiesGridHeader;

		/// <summary>
		/// Looked up by this name with FindControl inside each grid row by
		/// _propertiesGrid_ItemDataBound, which fills it with either a used-property label or a
		/// docking zone.
		/// </summary>
		protected System.Web.UI.WebControls.PlaceHolder	_itemHolder;

		protected HtmlInputButton _btnAdd;
		protected System.Web.UI.WebControls.Button _btnSave;
		protected System.Web.UI.WebControls.Button _btnSaveAndNew;
		protected System.Web.UI.WebControls.Button _btnCancel;

		#endregion Controls

		#region Classes

		/// <summary>
		/// Builds the header of one group repeater: the HTML-encoded title, an edit link that hands
		/// the group index, title, row count and column count to the editGroup script function, and
		/// a delete link except for the related-lists group.
		/// </summary>
		public class LayoutGroupHeaderTemplate: ITemplate
		{
			#region Instance vars

			AddEditPageLayoutControl _parent;
			LayoutGroup _group;
			/// <summary>
			/// 1-based position among rendered groups; it goes into link IDs and script calls, and
			/// the server handlers subtract one from it to reach PageLayout.Groups.
			/// </summary>
			int _group_index;

			#endregion Instance vars

			#region Constructor

			public LayoutGroupHeaderTemplate(AddEditPageLayoutControl parent, LayoutGroup group, int group_index)
			{
				if (parent == null)
					throw new ArgumentNullException("parent");
				if (group == null)
					throw new ArgumentNullException("group");
                if (group_index < 1)
					throw new ArgumentException("group_index is not valid");

				_parent = parent;
				_group = group;
				_group_index = group_index;
			}

			#endregion Constructor

			#region ITemplate members

			public void InstantiateIn(Control container)
			{
				if (container == null)
					throw new ArgumentNullException("container");

				Control header = container;

				// Compute number of rows
				int rows = 0;
				// The row count is the length of the longest column, the same figure
				// RenderLayoutGroup uses, e.g. columns of 3 and 5 items give 5.
				foreach (LayoutColumn column in _group.Columns)
					if (column.ColumnItems.Count > rows)
						rows = column.ColumnItems.Count;

				HyperLink deleteHyperLink = new HyperLink();
				// The ID ends in the group index so each group's links stay unique on the page.
				deleteHyperLink.ID = "LayoutGroupDeleteHyperLink" + _group_index;
				deleteHyperLink.ImageUrl = "~/styles/default/media/but_delete.gif";
				deleteHyperLink.ToolTip = "Delete";
				deleteHyperLink.NavigateUrl = "javascript:deleteGroup(" + _group_index + ")";

				HyperLink group_edit = new HyperLink();
				group_edit.ID = "LayoutGroupEditHyperLink" + _group_index;
				group_edit.ImageUrl = "~/styles/default/media/but_edit.gif";
				group_edit.ToolTip = "Edit";
				// The title passes through ScriptArgument so quotes and percent signs survive
				// inside the javascript: URL, e.g. a title containing a double quote reaches the
				// script with that quote escaped as \".
				group_edit.NavigateUrl = "javascript:editGroup(" + _group_index + ", \"" + ScriptArgument(_group.Title) + "\", " + rows + ", " + _group.Columns.Count + ")";

				Table table = new Table();
				table.Width = Unit.Percentage(100);
				TableRow groupRow = new TableRow();
				TableCell groupHeaderCell = new TableCell();
				groupHeaderCell.Text = HttpUtility.HtmlEncode(_group.Title);
				groupHeaderCell.CssClass = "mainAreaSectionHeader";
				TableCell groupEditCell = new TableCell();
				groupEditCell.Controls.Add(group_edit);
				groupEditCell.Width = Unit.Pixel(7);
				groupEditCell.HorizontalAlign = HorizontalAlign.Right;
				TableCell groupDeleteCell = new TableCell();
				groupDeleteCell.Controls.Add(deleteHyperLink);
				groupDeleteCell.Width = Unit.Pixel(7);
				groupDeleteCell.HorizontalAlign = HorizontalAlign.Right;
				groupRow.Cells.Add(groupHeaderCell);
				groupRow.Cells.Add(groupEditCell);
				// Related-lists groups get no delete cell, so their header offers editing only.
				if (!_group.IsRelatedListsGroup)
					groupRow.Cells.Add(groupDeleteCell);
				table.Rows.Add(groupRow);
				TableRow sectionRow = new TableRow();
				TableCell sectionCell = new TableCell();
				sectionCell.CssClass = "sectionSeparator";
				// The span equals the header row's cell count, 2 without the delete cell and 3
				// with it, so the separator runs the full width.
				sectionCell.ColumnSpan = _group.IsRelatedListsGroup ? 2 : 3;
				sectionRow.Cells.Add(sectionCell);
				table.Rows.Add(sectionRow);

				header.Controls.Add(table);
			}

			#endregion ITemplate members

		} // end LayoutGroupHeaderTemplate


		/// <summary>
		/// One repeater row: the items at the same row index in the first and second column, where
		/// null means that column has no cell at this row; single-column groups always pass null as
		/// the second.
		/// </summary>
		public class LayoutGroupData
		{
			#region Instance vars

			ColumnItem _first_column;
			ColumnItem _second_column;

			#endregion Instance vars

			#region Constructor

			public LayoutGroupData(ColumnItem first_column, ColumnItem second_column)
			{
				_first_column = first_column;
				_second_column = second_column;
			}

			#endregion Constructor

			#region Properties

			public ColumnItem FirstLayoutGroupColumn
			{
				get
				{
					return _first_column;
				}
				set
				{
					_first_column = value;
				}
			}

			public ColumnItem SecondLayoutGroupColumn
			{
				get
				{
					return _second_column;
				}
				set
				{
					_second_column = value;
				}
			}

			#endregion Properties

		}	// end LayoutGroupData

		/// <summary>
		/// Builds the one-row table used for each layout cell: a fixed-width title label, a slider
		/// docking zone that takes dropped properties, and edit and delete image links. The parts
		/// are exposed so the repeater can give them cell-specific IDs and DefineDockChild can fill
		/// them; the constructor fills none of them.
		/// </summary>
		public class LayoutItemContent
		{
			#region Instance variables

			private Label _lblTitleCell = null;
			private RadDockingZone _dkzDockingCell = null;
			private HyperLink _hlkEditCell = null;
			private HyperLink _hlkDeleteCell = null;

			private Table _tblItemContent = null;

			#endregion Instance variables

			#region Constructor

			public LayoutItemContent()
			{
				_tblItemContent = new Table();
				_tblItemContent.CellSpacing = 0;
				_tblItemContent.CellPadding = 0;
				_tblItemContent.Width = Unit.Percentage(100);

				TableRow tr = new TableRow();

				TableCell titleCell = new TableCell();
				titleCell.Width = Unit.Pixel(100);
				titleCell.Wrap = false;
				titleCell.CssClass = "fieldLabel";
				_lblTitleCell = new Label();
				titleCell.Controls.Add(_lblTitleCell);

				TableCell dockCell = new TableCell();
				dockCell.Width = Unit.Percentage(95);
				_dkzDockingCell = new RadDockingZone();
				// Same Slider setting as the dockable objects built in DefineDockChild and in the
				// properties grid.
				_dkzDockingCell.Type = RadDockingZoneTypeFlags.Slider;
				_dkzDockingCell.Height = Unit.Pixel(15);
				_dkzDockingCell.Width = Unit.Percentage(100);
				dockCell.Controls.Add(_dkzDockingCell);

				TableCell editCell = new TableCell();
				editCell.Width = Unit.Pixel(7);
				_hlkEditCell = new HyperLink();
				_hlkEditCell.ImageUrl = "~/styles/default/media/but_edit.gif";
				_hlkEditCell.ToolTip = "Edit";
				editCell.Controls.Add(_hlkEditCell);

				TableCell deleteCell = new TableCell();
				deleteCell.Width = Unit.Pixel(7);
				_hlkDeleteCell = new HyperLink();
				_hlkDeleteCell.ImageUrl = "~/styles/default/media/but_delete.gif";
				_hlkDeleteCell.ToolTip = "Delete";
				deleteCell.Controls.Add(_hlkDeleteCell);

				tr.Cells.Add(titleCell);
				tr.Cells.Add(dockCell);
				tr.Cells.Add(editCell);
				tr.Cells.Add(deleteCell);

				_tblItemContent.Rows.Add(tr);
			}

			#endregion Constructor

			#region Properties

			public Label TitleCell
			{
				get
				{
					return _lblTitleCell;
				}
				set
				{
					_lblTitleCell = value;
				}
			}

			public RadDockingZone DockingCell
			{
				get
				{
					return _dkzDockingCell;
				}
				set
				{
					_dkzDockingCell = value;
				}
			}

			public HyperLink EditCell
			{
				get
				{
					return _hlkEditCell;
				}
				set
				{
					_hlkEditCell = value;
				}
			}
			
			public HyperLink DeleteCell
			{
				get
				{
					return _hlkDeleteCell;
				}
				set
				{
					_hlkDeleteCell = value;
				}
			}

			public Table ItemContent
			{
				get
				{
					return _tblItemContent;
				}
				set
				{
					_tblItemContent = value;
				}
			}

			#endregion Properties
		}	// end LayoutItemContent

		/// <summary>
		/// Carries the layout to Save and SaveAndNew subscribers; it is the same object the
		/// PageLayout property returned for this request.
		/// </summary>
		public class AddEditPageLayoutEventArgs: EventArgs
		{
			private readonly PageLayout pageLayout = null;

			public AddEditPageLayoutEventArgs(PageLayout pageLayout)
			{
				this.pageLayout = pageLayout;
			}

			public PageLayout PageLayout
			{
				get
				{
					return this.pageLayout;
				}
			}
		}

		public delegate void AddEditPageLayoutEventHandler(object sender, AddEditPageLayoutEventArgs e);

		#endregion Classes

		#region Instance Variables

		/// <summary>
		/// Property list for the current control instance, filled lazily by BOProperties and
		/// cleared by LoadData when a layout is loaded.
		/// </summary>
		CRMPropertyCollection _boProperties = null;

		#endregion Instance Variables

		#region Private

		#region Setup control

		private void SetupGridProperties()
		{
			// Subscribed from OnInit on every request, since event subscriptions on a page control
			// are not kept between requests and must exist before the AJAX event is raised.
			_editorAjaxPanel.AjaxRequest+=new Telerik.WebControls.RadAjaxPanel.AjaxPanelRequestEventHandler(_editorAjaxPanel_AjaxRequest);

			if (IsPostBack)
			{
				_propertiesGrid.DataBind();
			}
		}

		#endregion Setup control

		#region Data Binding

		/// <summary>
		/// Entry point for the host page: stores the layout in session, drops the cached property
		/// list because the business object type may differ, and rebuilds the group controls.
		/// Throws on a null layout.
		/// </summary>
		public void LoadData(PageLayout layout)
		{
			if (layout == null)
				throw new ArgumentNullException("layout");

			this.PageLayout	= layout;
			this._boProperties = null;

			RenderPageLayout();
		}

		internal CRMPropertyCollection BOProperties
		{
			get
			{
				// On first use the type's properties, static ones included, are loaded through the
				// metadata manager for the current user; the result is null while no layout or
				// type is set. ParentPage must be an alsaLixPage, or reading its User fails on a
				// null page.
				if (_boProperties == null && PageLayout != null && PageLayout.BOType != null)
				{
					CRMMetaDataManager mdm = new CRMMetaDataManager((ICRMUser)ParentPage.User);
					_boProperties = mdm.FindPropertiesIncludingStatic(PageLayout.BOType.Name, PageLayout.BOType.FullName);
				}

				return _boProperties;
			}
		}

		/// <summary>
		/// bind data to the list
		/// </summary>

		private void BindData()
		{
			//
			// bind data to the list
			//
			ArrayList props = new ArrayList();
			// View layouts list every property; AddEdit layouts skip collection properties, so
			// collections are never offered for dragging there.
			if (BOProperties != null && PageLayout != null)
			{
				foreach (CRMProperty property in BOProperties)
				{
					if (PageLayout.LayoutType == PageLayoutType.AddEdit && property.IsCollection)
						continue;
					props.Add(property);
					
				}
			}
			//
			// re-bind to unblock pagging
			//
			this._propertiesGrid.DataSource		= props;
			// Page_Load runs before postback and AJAX events, so the later DataBind calls in the
			// handlers reuse the data source set here.
			this._propertiesGrid.DataBind();
		}

		#endregion Data Binding

		#region Layout Manipulation

		/// <summary>
		/// Remove fields that were deleted from current BO
		/// </summary>
		/// <param name="group"></param>
		private void PurgeLayoutGroup(LayoutGroup group, int group_index)
		{
			if (group == null)
				throw new ArgumentNullException("group");
			if (group_index < 1)
				throw new ArgumentException("group_index is not valid");
			
			// Called on every render, so a property gone from the type's metadata drops out of the
			// session layout the next time its group is drawn. Finding first and removing
			// afterwards keeps the column collections unchanged while they are enumerated.
			ArrayList obsoleteFields = FindObsoleteFields(group, group_index);

			RemoveObsoleteFields(group_index, obsoleteFields);
		}

		/// <summary>
		/// Returns one string[4] per missing property: [0] is "true" for a child of a LayoutItem
		/// and "false" otherwise, [1] column and [2] row are 1-based, and [3] is the 1-based child
		/// position or "-1". Entries come out in column, row, child order, which
		/// RemoveObsoleteFields depends on by walking them backwards.
		/// </summary>
		private ArrayList FindObsoleteFields(LayoutGroup group, int group_index)
		{
			if (group == null)
				throw new ArgumentNullException("group");
			if (group_index < 1)
				throw new ArgumentException("group_index is not valid");

			ArrayList obsoleteElements = new ArrayList();
			string[] element_location = new string[4];

			int column_index = 0, row_index = 0;
			foreach (LayoutColumn col in group.Columns)
			{
				column_index++;
				row_index = 0;
				foreach (ColumnItem column_item in col.ColumnItems)
				{
					row_index++;
					if (column_item is LayoutProperty)
					{
						LayoutProperty tmp = column_item as LayoutProperty;
						if (tmp != null)
						{
							// A null lookup by name means the property is no longer part of the
							// business object type.
							CRMProperty layoutProperty = BOProperties[tmp.Name];
							if (layoutProperty == null)
							{
								element_location = new string[4];
								element_location.SetValue("false", 0);
								element_location.SetValue(column_index.ToString(), 1);
								element_location.SetValue(row_index.ToString(), 2);
								element_location.SetValue("-1", 3);
								obsoleteElements.Add(element_location);
							}
						}
					}
					else if (column_item is LayoutItem)
					{
						LayoutItem tmp = column_item as LayoutItem;
						if (tmp != null)
						{
							int child_index = 0;
							// Children are taken as LayoutProperty, and child_index counts them
							// from 1 so it matches the position removed later.
							foreach (LayoutProperty child_column_item in tmp.Children)
							{
								child_index++;
								CRMProperty layoutProperty = BOProperties[child_column_item.Name];
								if (layoutProperty == null)
								{
									element_location = new string[4];
									element_location.SetValue("true", 0);
									element_location.SetValue(column_index.ToString(), 1);
									element_location.SetValue(row_index.ToString(), 2);
									element_location.SetValue(child_index.ToString(), 3);
									obsoleteElements.Add(element_location);
								}
							}
						}
					}
				}
			}

			return obsoleteElements;
		}

		/// <summary>
		/// Applies the locations found by FindObsoleteFields to PageLayout.Groups[group_index - 1],
		/// turning the 1-based strings into list positions. Missing simple properties become
		/// LayoutEmpty so the column keeps its row count; missing children leave their LayoutItem.
		/// </summary>
		private void RemoveObsoleteFields(int group_index, ArrayList obsoleteElements)
		{
			if (group_index < 1)
				throw new ArgumentException("group_index is not valid");
			if (obsoleteElements == null)
				throw new ArgumentNullException("obsoleteElements");

			if (obsoleteElements.Count != 0)
			{
				string[] location = null;
				// Walking backwards removes later children of an item before earlier ones, so
				// stored positions stay valid, e.g. obsolete children 1 and 3 of one item go as 3
				// then 1; going forwards, child 3 would have shifted to position 2.
				for (int i = obsoleteElements.Count - 1; i >= 0; i--)
				{
					location = obsoleteElements[i] as string[];
					// A child entry is handled as a simple field when its cell no longer holds a
					// LayoutItem, which happens after an earlier pass of this loop collapsed that
					// item into a single property.
					if (location[0] == "false" || !(PageLayout.Groups[group_index - 1].Columns[Convert.ToInt32(location[1]) - 1].ColumnItems[Convert.ToInt32(location[2]) - 1] is LayoutItem))
					{	// remove simple field
						PageLayout.Groups[group_index - 1].Columns[Convert.ToInt32(location[1]) - 1].ColumnItems.Remove(Convert.ToInt32(location[2]) - 1);
						// insert empty field
						LayoutEmpty le = new LayoutEmpty();
						PageLayout.Groups[group_index - 1].Columns[Convert.ToInt32(location[1]) - 1].ColumnItems.InsertAt(Convert.ToInt32(location[2]) - 1, le);
					}
					else
					{	// remove item field
						LayoutItem li = PageLayout.Groups[group_index - 1].Columns[Convert.ToInt32(location[1]) - 1].ColumnItems[Convert.ToInt32(location[2]) - 1] as LayoutItem;
						if (li != null)
						{
							li.Children.Remove(Convert.ToInt32(location[3]) - 1);
							// An item left with one child is replaced in its cell by that child's
							// property, and one left with none becomes an empty cell, so this step
							// never leaves an item with fewer than two children.
							if (li.Children.Count == 1)
							{
								LayoutProperty lp = new LayoutProperty();
								lp = li.Children[0] as LayoutProperty;
								PageLayout.Groups[group_index - 1].Columns[Convert.ToInt32(location[1]) - 1].ColumnItems.Remove(Convert.ToInt32(location[2]) - 1);
								PageLayout.Groups[group_index - 1].Columns[Convert.ToInt32(location[1]) - 1].ColumnItems.InsertAt(Convert.ToInt32(location[2]) - 1, lp);
							}
							if (li.Children.Count == 0)
							{
								PageLayout.Groups[group_index - 1].Columns[Convert.ToInt32(location[1]) - 1].ColumnItems.Remove(Convert.ToInt32(location[2]) - 1);
								LayoutEmpty le = new LayoutEmpty();
								PageLayout.Groups[group_index - 1].Columns[Convert.ToInt32(location[1]) - 1].ColumnItems.InsertAt(Convert.ToInt32(location[2]) - 1, le);
							}
						}
					}
				}
			}
		}

		#endregion Layout Manipulation

		#region Layout Rendering

		/// <summary>
		/// Rebuilds every group repeater from the session layout; called from OnInit and again
		/// after each change. Only groups with one or two columns are drawn, and group_index counts
		/// from 1 over those groups only.
		/// </summary>
		private void RenderPageLayout()
		{
			if (PageLayout == null)
				return;

			// Old repeaters are cleared first so their IDs, which embed the group index, are not
			// added twice when the layout is drawn again in the same request.
			if (_layoutPanel.Controls.Count != 0)
				_layoutPanel.Controls.Clear();

			int group_index = 1;
			foreach (LayoutGroup group in PageLayout.Groups)
			{
				if (group.Columns.Count == 1 || group.Columns.Count == 2)
				{
					PurgeLayoutGroup(group, group_index);
					if (group_index > 1)
					{
						// A line break separates each group from the one before; the first group
						// gets none.
						Literal litDock = new Literal();
						litDock.Text = "<br>";
						_layoutPanel.Controls.Add(litDock);
					}
					RenderLayoutGroup(_layoutPanel, group, group_index);
					group_index++;
				}
			}	
		}

		/// <summary>
		/// Binds one Repeater whose header is a LayoutGroupHeaderTemplate and whose rows are
		/// LayoutGroupData pairs; the row cells are built in LayoutGroupRepeater_ItemDataBound.
		/// </summary>
		private void RenderLayoutGroup(Control container, LayoutGroup group, int group_index)
		{
			if (container == null)
				throw new ArgumentNullException("container");
			if (group == null)
				throw new ArgumentNullException("group");
			if (group_index < 1)
				throw new ArgumentException("group_index is not valid");

			// New repeater for current layout group
			Repeater group_repeater = new Repeater();
			// ItemDataBound reads the group index back from this ID by splitting on '_', e.g.
			// LayoutGroup_3 gives "3".
			group_repeater.ID = "LayoutGroup_" + group_index;
			group_repeater.ItemDataBound += new RepeaterItemEventHandler(LayoutGroupRepeater_ItemDataBound);

			// Compute number of rows
			int rows = 0;
			// Rows equal the longest column, e.g. columns with 4 and 2 items give 4 repeater rows.
			foreach (LayoutColumn column in group.Columns)
				if (column.ColumnItems.Count > rows)
					rows = column.ColumnItems.Count;
			
			// Instantiate and add header template
			group_repeater.HeaderTemplate = new LayoutGroupHeaderTemplate(this, group, group_index);

			// Add datasource to the repeater
			ArrayList ds = new ArrayList();
			ColumnItem item;
			if (group.Columns.Count == 1)
			{
				item = null;
				// Single column: one row per item and no second cell.
				for (int i = 0; i <= rows - 1; i++)
				{
					item = group.Columns[0].ColumnItems[i];
					ds.Add(new LayoutGroupData(item, null));
				}
			}
			if (group.Columns.Count == 2)
			{
				ColumnItem column1_item = null;
				ColumnItem column2_item = null;
				// Where one column is shorter, an exception from the lookup is caught and gives
				// null, e.g. with 4 and 2 items, rows 3 and 4 carry (item, null) and draw only the
				// first cell.
				for (int i = 0; i <= rows - 1; i++)
				{
					try
					{
						column1_item = group.Columns[0].ColumnItems[i];
					}
					catch
					{
						column1_item = null;
					}
					try
					{
						column2_item = group.Columns[1].ColumnItems[i];
					}
					catch
					{
						column2_item = null;
					}
					ds.Add(new LayoutGroupData(column1_item, column2_item));
				}
			}

			group_repeater.DataSource = ds;
			// DataBind raises ItemDataBound for each row here, so the cells exist before the
			// repeater is added to the container.
			group_repeater.DataBind();

			container.Controls.Add(group_repeater);
		}

		/// <summary>
		/// Fills one cell's LayoutItemContent for a placed property: a dockable object keyed by the
		/// property key, the title label, and edit and delete script links carrying the cell's
		/// group|column|row ID. A property missing from BOProperties leaves the cell unfilled. For
		/// a LayoutItem this runs once per child, adding each child's object to the same zone under
		/// the item's title.
		/// </summary>
		private void DefineDockChild(LayoutItemContent itemCtrl, LayoutProperty layoutProperty, string cellIndex, string cellTitle, string cellType)
		{
			CRMProperty property = BOProperties[layoutProperty.Name];
			if (property != null)
			{
				RadDockableObject ro = new RadDockableObject();
				// Same key suffix as the grid's objects, so Dock recovers the property key from
				// either by splitting the ID at its first '_'.
				ro.ID = "LayoutGroupDock_" + property.Key;
				ro.DockingMode = RadDockingModeFlags.Slider;
				ro.Behavior = RadDockableObjectBehaviorFlags.None;
				ro.Commands.Clear();
				ro.Attributes.Add("key", property.Key);
				ro.Text = property.DisplayName;
				ro.ToolTip = property.DisplayName;
				ro.Expanded = false;
				ro.OnClientDock = "onClientDock";

				// An empty title, or one equal to the key, is shown as the display name instead.
				if (cellTitle == null || cellTitle == string.Empty || cellTitle == property.Key)
					cellTitle = property.DisplayName;

                itemCtrl.DeleteCell.Visible = true;
				itemCtrl.DeleteCell.NavigateUrl = "javascript:deleteCell(\"" + cellIndex + "\")";
				itemCtrl.EditCell.Visible = true;
				if (cellType == "property")
				{	// for simple properties
					// View layouts carry no mandatory or read-only flags here, so both flag slots
					// hold the text "default".
					if (PageLayout.LayoutType == PageLayoutType.View)
					{
						string regular = "default";
						itemCtrl.EditCell.NavigateUrl = "javascript:editCell(\"" + cellIndex + "\", \"" + ScriptArgument(cellTitle) + "\", \"" + regular + "\", \"" + regular + "\")";
					}
						
					if (PageLayout.LayoutType == PageLayoutType.AddEdit)
					{
						bool local_mandatory = false, local_readonly = false;
						// Mandatory and read-only from the metadata are copied onto the layout
						// property in session and passed again as the last two script arguments.
						// Booleans concatenate as "True" or "False", which Edit later parses with
						// Convert.ToBoolean.
						if (property.IsMandatory == true)
						{
							layoutProperty.IsMandatory = true;
							local_mandatory = true;
						}
						if (property.IsReadOnly == true)
						{
							layoutProperty.IsReadOnly = true;
							local_readonly = true;
						}
						itemCtrl.EditCell.NavigateUrl = "javascript:editCell(\"" + cellIndex + "\", \"" + ScriptArgument(cellTitle) + "\", \"" + layoutProperty.IsMandatory + "\", \"" + layoutProperty.IsReadOnly + "\", \"" + local_mandatory + "\", \"" + local_readonly + "\")";
					}
				}

				if (cellType == "item")
				{	// for tab boxes
					// Tab box cells edit only the item title, so the four flag slots stay empty
					// strings; each child's call rewrites this link with the same values.
					itemCtrl.EditCell.NavigateUrl = "javascript:editCell(\"" + cellIndex + "\", \"" + ScriptArgument(cellTitle) + "\", \"\", \"\", \"\", \"\")";
				}

				// The label gets HTML-encoded text, while the script arguments above are encoded
				// separately by ScriptArgument.
				itemCtrl.TitleCell.Text = HttpUtility.HtmlEncode(cellTitle);
				itemCtrl.TitleCell.Visible = true;
				itemCtrl.DockingCell.Controls.Add(ro);
			}
		}

		/// <summary>
		/// Encodes a value as the content of a quoted string argument inside a javascript: URL.
		/// </summary>
		private static string ScriptArgument(string value)
		{
			// JavaScript string encoding covers quotes, backslashes and control characters. '%' is
			// then written as %25 because a javascript: URL is percent-decoded before its script
			// runs, e.g. 50% becomes 50%25 and reaches the script as 50%.
			return HttpUtility.JavaScriptStringEncode(value ?? string.Empty).Replace("%", "%25");
		}

		#endregion Layout Rendering

		#region Dynamic function

		/// <summary>
		/// Handles Edit requests. args[1] is either "newGroup" or a kind and a 1-based location
		/// joined by '_', e.g. Property_2|1|3 for group 2, column 1, row 3. args[2] is the new
		/// title, and the meaning of args[3] and args[4] depends on the kind.
		/// </summary>
		private void Edit(string[] args)
		{
			string editType = args[1];
			if (editType == "newGroup")	// new group
			{
                string title = args[2].Trim();
                // Rows arrive before columns in the arguments, while AddGroup takes columns first,
                // so they swap places in the call.
                int rows = Convert.ToInt32(args[3].Trim());
                int cols = Convert.ToInt32(args[4]);

                AddGroup(title, cols, rows);
			}	// end if
			else // the other three types of edit
			{
				string[] local_arg = editType.Split('_');
				string[] element_location = local_arg[1].Split('|');
				if (local_arg[0] == "Group")
				{
					int groupIndex = Convert.ToInt32(element_location[0]);
                    string title = args[2].Trim();
                    int rows = Convert.ToInt32(args[3].Trim());
                    int cols = Convert.ToInt32(args[4]);

                    EditGroup(groupIndex, title, cols, rows);
				}
				if (local_arg[0] == "Property")
				{
					int groupIndex = Convert.ToInt32(element_location[0]);
					int colIndex = Convert.ToInt32(element_location[1]);
					int rowIndex = Convert.ToInt32(element_location[2]);
                    string title = args[2].Trim();
					// The flags arrive as "True" or "False" text as written by DefineDockChild;
					// any other text makes Convert.ToBoolean throw.
					bool mandatory = System.Convert.ToBoolean(args[3]);
					bool readOnly = System.Convert.ToBoolean(args[4]);

					EditProperty(groupIndex, colIndex, rowIndex, title, mandatory, readOnly);
				}
				if (local_arg[0] == "Item")
				{
					int groupIndex = Convert.ToInt32(element_location[0]);
					int colIndex = Convert.ToInt32(element_location[1]);
					int rowIndex = Convert.ToInt32(element_location[2]);
                    string title = args[2].Trim();

					EditItem(groupIndex, colIndex, rowIndex, title);
				}
			}	// end else
		}

		/// <summary>
		/// Builds a grid of columns × rows LayoutEmpty cells, e.g. 2 columns and 3 rows give two
		/// columns of three empty cells, then re-renders.
		/// </summary>
		private void AddGroup(string title, int columns, int rows)
		{
			// creat new group
			LayoutGroup lg = new LayoutGroup();
			lg.Title = title;

			LayoutColumn lc = null;
			LayoutEmpty le = null;
			for (int cur_col = 1; cur_col <= columns; cur_col++)
			{
				lc = new LayoutColumn();
				for (int cur_row = 1; cur_row <= rows; cur_row++)
				{
					le = new LayoutEmpty();
					lc.ColumnItems.Add(le);
				}
				lg.Columns.Add(lc);
			}
			// In view layouts the new group goes in before the current last group, so that group
			// stays last; with no groups it is added at position 0. AddEdit layouts append the new
			// group.
			if (PageLayout.LayoutType == PageLayoutType.View)
				if (PageLayout.Groups.Count > 0)
					PageLayout.Groups.AddAt(PageLayout.Groups.Count - 1, lg);
				else
					PageLayout.Groups.AddAt(PageLayout.Groups.Count, lg);
			else
				PageLayout.Groups.Add(lg);
			RenderPageLayout();
		}

		/// <summary>
		/// Applies the group edit dialog: a new title, one column added or removed at the end, and
		/// rows grown or trimmed to new_rows. The grid is rebound at the end so each property's
		/// placed or free display is worked out again from the edited layout.
		/// </summary>
		private void EditGroup(int group_index, string new_title, int new_columns, int new_rows)
		{
			LayoutGroup lg = PageLayout.Groups[group_index - 1];

			// old values for group
			string old_title = lg.Title;
			int old_columns = lg.Columns.Count;
			int max_rows = 0;
			foreach (LayoutColumn col in lg.Columns)
				if (col.ColumnItems.Count > max_rows)
					max_rows = col.ColumnItems.Count;

			#region Sets new title

			if (new_title != old_title)
				lg.Title = new_title;

			#endregion

			#region Sets new columns

			// Only one column is added, however large new_columns is, and it starts with new_rows
			// empty cells.
			if (new_columns > old_columns)
			{	// add new warps and a new column at the end
				LayoutColumn lc = new LayoutColumn();
				LayoutEmpty le = null;
				for (int cur_row = 1; cur_row <= new_rows; cur_row++)
				{
					le = new LayoutEmpty();
					lc.ColumnItems.Add(le);
				}
				lg.Columns.Add(lc);
			}

			// Only the last column is removed, together with whatever it held.
			if (new_columns < old_columns)
			{	// removes last column
				lg.Columns.Remove(lg.Columns.Count - 1);
			}

			#endregion

			#region Sets new rows

			// Columns shorter than new_rows get the difference to the old maximum, e.g. two
			// columns of 3 and new_rows 5 get two empty cells each. A column just added already
			// holds 5 and is skipped.
			if (new_rows > max_rows)
			{
				int rows_to_add = new_rows - max_rows;
				foreach (LayoutColumn col in lg.Columns)
				{
					if (col.ColumnItems.Count < new_rows)
					{
						for (int i = 1; i <= rows_to_add; i++)
						{
							LayoutEmpty le = new LayoutEmpty();
							col.ColumnItems.Add(le);
						}
					}
				}
			}

			if (new_rows < max_rows)
			{
				int rows_to_remove = max_rows - new_rows;
				foreach (LayoutColumn col in lg.Columns)
				{
					// Cells are trimmed from the end until the column reaches new_rows, e.g. a
					// maximum of 4 and new_rows 2 take two cells from a 4-item column but only one
					// from a 3-item column.
					for (int i = 1; i <= rows_to_remove && col.ColumnItems.Count > new_rows; i++)
						col.ColumnItems.Remove(col.ColumnItems.Count - 1);
				}
			}

			#endregion

			RenderPageLayout();
			_propertiesGrid.DataBind();
		}

		private void EditProperty(int group_index, int column_index, int row_index, string new_title, bool new_mandatory, bool new_readonly)
		{
			LayoutProperty lp = new LayoutProperty();
			// The cell must hold a LayoutProperty, otherwise the as-cast yields null.
			lp = PageLayout.Groups[group_index - 1].Columns[column_index - 1].ColumnItems[row_index - 1] as LayoutProperty;

			// old values for current LayoutProperty
			string old_title = lp.Title;
			bool old_mandatory = lp.IsMandatory;
			bool old_readOnly = lp.IsReadOnly;

			#region Sets new title

			if (new_title != old_title)
				lp.Title = new_title;

			#endregion

			#region Sets new mandatory

			if (new_mandatory != old_mandatory)
				lp.IsMandatory = new_mandatory;

			#endregion

			#region Sets new read-only

			if (new_readonly != old_readOnly)
				lp.IsReadOnly = new_readonly;

			#endregion

            // removes old LayoutProperty and insert the new one
			PageLayout.Groups[group_index - 1].Columns[column_index - 1].ColumnItems.Remove(row_index - 1);
			PageLayout.Groups[group_index - 1].Columns[column_index - 1].ColumnItems.InsertAt(row_index - 1, lp);
 
			RenderPageLayout();
		}

		private void EditItem(int group_index, int column_index, int row_index, string new_title)
		{
			LayoutItem li = new LayoutItem();
			// Same pattern as EditProperty for a LayoutItem (tab box): only the title changes, and
			// the cell must hold a LayoutItem.
			li = PageLayout.Groups[group_index - 1].Columns[column_index - 1].ColumnItems[row_index - 1] as LayoutItem;

			// old values for current LayoutItem (tab box)
			string old_title = li.Title;
    
			#region Sets new title

			if (new_title != old_title)
				li.Title = new_title;

			#endregion
            
			// removes old LayoutItem and insert the new one
			PageLayout.Groups[group_index - 1].Columns[column_index - 1].ColumnItems.Remove(row_index - 1);
			PageLayout.Groups[group_index - 1].Columns[column_index - 1].ColumnItems.InsertAt(row_index - 1, li);
 
			RenderPageLayout();
		}

		private void Dock(string[] args)
		{
			// args[1] is the client ID of the dragged object. Its server ID is split at the first
			// '_' to get the property key, e.g. PropertiesGridDock_Account_Name gives
			// Account_Name.
			string dkType = args[1];
			// Get the dockable Object's location
			string [] location = null;
			foreach (RadDockableObject r in _radDockingManager.DockableObjects)
			{
				if (r.ClientID.Equals(dkType))
				{
					location = r.ID.Split(new char[] { '_' }, 2);
					break;
				}
			}

			// Get the docking zone id
			RadDockingZone dkz = null;
			foreach (RadDockableObject r in _radDockingManager.DockableObjects)
			{
				if (r.ClientID.Equals(dkType))
				{
					dkz = r.ParentDockingZone;
					break;
				}
			}

			// A null zone means the object sits in no docking zone, so only the grid is rebound. A
			// zone whose ID does not start with DockingCell, such as the grid's PropertiesZone,
			// changes nothing.
			if (dkz != null)
			{
				// The zone ID splits on '_' and then '|' into 1-based group, column and row, e.g.
				// DockingCell_2|1|3; these become 0-based positions.
				string[] dkz_location = dkz.ID.Split('_');
				if (dkz_location[0].Equals("DockingCell"))
				{
					string [] dkz_info = dkz_location[1].Split('|');
					int new_group_index = Convert.ToInt32(dkz_info[0]) - 1;
					int new_column_index = Convert.ToInt32(dkz_info[1]) - 1;
					int new_row_index = Convert.ToInt32(dkz_info[2]) - 1;

					string property_name = location[1];

					// Placement rule: collection properties go only into the related-lists group
					// and other properties only into regular groups. Any other drop just redraws,
					// so the object shows again where the layout has it.
					CRMProperty property = BOProperties[property_name];
					// Rejects the collections or regular properties in Dynamic layout and also collection in Regular layout
					// and Dynamic layout
					if (((PageLayout.Groups[new_group_index].IsRelatedListsGroup == true) && (property.IsCollection == true))
						|| (PageLayout.Groups[new_group_index].IsRelatedListsGroup == false) && (property.IsCollection == false))
					{
						PropertyLocation old_pl = new PropertyLocation();
						// A placed property is moved together with its existing LayoutProperty,
						// keeping its title and flags; dropping it on its own cell only redraws.
						if (PageLayout.IsPropertyUsed(property_name, ref old_pl))
						{
							int old_group_index = old_pl.groupIndex;
							int old_column_index = old_pl.columnIndex;
							int old_row_index = old_pl.cellIndex;

							if (new_group_index == old_group_index && new_column_index == old_column_index && new_row_index == old_row_index)
							{	// the property stay in the same location
								RenderPageLayout();
								return;
							}
							else
							{	// the property is moving from one location to another
								ChangeLocation(property_name, old_group_index, new_group_index, old_column_index, new_column_index, old_row_index, new_row_index);
							}
						}
						else
						{
							// A property new to the layout gets a fresh LayoutProperty titled with
							// its display name.
							LayoutProperty lp = new LayoutProperty();
							lp.Name = property_name;
							// if no title was provided he default will be the display name
							if (lp.Title == null || lp.Title == string.Empty)
								lp.Title = property.DisplayName;
							InsertIntoLocation(lp, new_group_index, new_column_index, new_row_index);
						}					
						// Re-render and rebind so both the layout and the grid's used markers show
						// the change.
						RenderPageLayout();
						_propertiesGrid.DataBind();
					}	// end if
					else
					{
						RenderPageLayout();
						_propertiesGrid.DataBind();
					}	// end else
				}
			}
			else
			{
				_propertiesGrid.DataBind();
			}
		}

		/// <summary>
		/// Moves the existing LayoutProperty object, taken either straight from the old cell or as
		/// the child of a LayoutItem whose Name equals key, so edited titles and flags travel with
		/// it.
		/// </summary>
		private void ChangeLocation(string key, int old_group_index, int new_group_index, int old_column_index, int new_column_index, int old_row_index, int new_row_index)
		{
			LayoutProperty property = null;
			if (PageLayout.Groups[old_group_index].Columns[old_column_index].ColumnItems[old_row_index] is LayoutProperty)
			{
				property = new LayoutProperty();
				property = PageLayout.Groups[old_group_index].Columns[old_column_index].ColumnItems[old_row_index] as LayoutProperty;
			}
			if (PageLayout.Groups[old_group_index].Columns[old_column_index].ColumnItems[old_row_index] is LayoutItem)
			{
				LayoutItem tmp = PageLayout.Groups[old_group_index].Columns[old_column_index].ColumnItems[old_row_index] as LayoutItem;
				if (tmp != null)
				{
					property = new LayoutProperty();
					foreach (LayoutProperty child_column_item in tmp.Children)
					{
						if (child_column_item.Name == key)
						{
							property = child_column_item;
							break;
						}
					}
				}
			}
			// Removal runs before insertion, using 0-based indices taken before either step.
			RemoveFromLocation(key, old_group_index, old_column_index, old_row_index);
			InsertIntoLocation(property, new_group_index, new_column_index, new_row_index);
		}

		/// <summary>
		/// Frees a property's old cell. A direct property becomes LayoutEmpty; a child is taken out
		/// of its LayoutItem, and an item left with one child collapses into that property. The
		/// second check looks at the cell after the first may have replaced it, and then finds a
		/// LayoutEmpty.
		/// </summary>
		private void RemoveFromLocation(string key, int old_group_index, int old_column_index, int old_row_index)
		{
			if (PageLayout.Groups[old_group_index].Columns[old_column_index].ColumnItems[old_row_index] is LayoutProperty)
			{
				// Replacing the LayoutProperty with an empty LayoutEmpty object
				LayoutEmpty empty_ld = new LayoutEmpty();
				PageLayout.Groups[old_group_index].Columns[old_column_index].ColumnItems.Remove(old_row_index);
				PageLayout.Groups[old_group_index].Columns[old_column_index].ColumnItems.InsertAt(old_row_index, empty_ld);
			}
			if (PageLayout.Groups[old_group_index].Columns[old_column_index].ColumnItems[old_row_index] is LayoutItem)
			{
				LayoutItem tmp = PageLayout.Groups[old_group_index].Columns[old_column_index].ColumnItems[old_row_index] as LayoutItem;
				if (tmp != null)
				{
					// old_child_index ends as the 1-based position of the child named key, because
					// the break stops the count there.
					int old_child_index = 0;
					foreach (LayoutProperty child_column_item in tmp.Children)
					{
						old_child_index++;
						if (child_column_item.Name == key)
						{
							break;
						}
					}
					tmp.Children.Remove(old_child_index - 1);
					if (tmp.Children.Count == 1)
					{
						LayoutProperty lp = new LayoutProperty();
						lp = tmp.Children[0] as LayoutProperty;
						PageLayout.Groups[old_group_index].Columns[old_column_index].ColumnItems.Remove(old_row_index);
						PageLayout.Groups[old_group_index].Columns[old_column_index].ColumnItems.InsertAt(old_row_index, lp);
					}
				}
			}
		}

		/// <summary>
		/// Puts property into a 0-based cell, with three checks run in turn on the cell's current
		/// content. A single property is first wrapped in a new LayoutItem titled "New Title",
		/// which the next check sees and appends to, so dropping B onto A gives a tab box with
		/// children A and B. An existing item gains a child, and an empty cell is replaced by the
		/// property.
		/// </summary>
		private void InsertIntoLocation(LayoutProperty property, int new_group_index, int new_column_index, int new_row_index)
		{
			if (PageLayout.Groups[new_group_index].Columns[new_column_index].ColumnItems[new_row_index] is LayoutProperty)
			{
				// Creating a LayoutItem with an subordonated LayoutProperty
				LayoutItem li = new LayoutItem();
				LayoutProperty tmp_lp = PageLayout.Groups[new_group_index].Columns[new_column_index].ColumnItems[new_row_index] as LayoutProperty;
				li.Children.Add(tmp_lp);
				li.Title = "New Title";

				// Replacing the LayoutProperty with the created LayoutItem
				PageLayout.Groups[new_group_index].Columns[new_column_index].ColumnItems.Remove(new_row_index);
				PageLayout.Groups[new_group_index].Columns[new_column_index].ColumnItems.InsertAt(new_row_index, li);
			}
			if (PageLayout.Groups[new_group_index].Columns[new_column_index].ColumnItems[new_row_index] is LayoutItem)
			{
				LayoutItem li = PageLayout.Groups[new_group_index].Columns[new_column_index].ColumnItems[new_row_index] as LayoutItem;

				// if no title was provided he default will be the display name
				if (property.Title == null || property.Title == string.Empty)
					property.Title = property.Name;

				if (li != null)
				{
					li.Children.Add(property);
					if (li.Title == null || li.Title == string.Empty)
						li.Title = "New Title";
				}
			}
			if (PageLayout.Groups[new_group_index].Columns[new_column_index].ColumnItems[new_row_index] is LayoutEmpty)
			{
				// if no title was provided he default will be the display name
				if (property.Title == null || property.Title == string.Empty)
					property.Title = property.Name;
				PageLayout.Groups[new_group_index].Columns[new_column_index].ColumnItems.Remove(new_row_index);
				PageLayout.Groups[new_group_index].Columns[new_column_index].ColumnItems.InsertAt(new_row_index, property);
			}
		}

		/// <summary>
		/// Delete?Group?n removes the nth group, counted from 1. Delete?Cell?g|c|r replaces that
		/// cell with LayoutEmpty so the column keeps its row count. Both re-render and rebind so
		/// the grid's used markers are worked out again.
		/// </summary>
		private void Delete(string[] args)
		{
			if (args[1] == "Group")
			{
				int group_index = Convert.ToInt32(args[2]);
				PageLayout.Groups.Remove(group_index - 1);
				RenderPageLayout();
				_propertiesGrid.DataBind();
			}

			if (args[1] == "Cell")
			{
				string[] cell_location;
				string local_cell_location = args[2];
				cell_location = local_cell_location.Split('|');

				int group_index = Convert.ToInt32(cell_location[0]);
				int column_index = Convert.ToInt32(cell_location[1]);
				int row_index = Convert.ToInt32(cell_location[2]);

                PageLayout.Groups[group_index - 1].Columns[column_index - 1].ColumnItems.Remove(row_index - 1);

				LayoutEmpty le = new LayoutEmpty();
				PageLayout.Groups[group_index - 1].Columns[column_index - 1].ColumnItems.InsertAt(row_index - 1, le);
				RenderPageLayout();
				_propertiesGrid.DataBind();
			}
		}
		#endregion Dynamic function

		#region Disable controls

		/// <summary>
		/// Switches the editor buttons; the save buttons stay disabled while the layout has no
		/// groups, whatever status is. Does nothing without a layout.
		/// </summary>
		private void EnableControls(bool status)
		{
			if (PageLayout == null)
				return;
			
			_btnAdd.Disabled = !status;
			if (PageLayout.Groups.Count == 0)
			{
				_btnSave.Enabled = false;
				_btnSaveAndNew.Enabled = false;
			}
			else
			{
				_btnSave.Enabled = status;
				_btnSaveAndNew.Enabled = status;
			}
			_btnCancel.Enabled = status;
		}

		#endregion Disable controls

		#endregion Private

		#region Properties

		/// <summary>
		/// The host page, or null when it is not an alsaLixPage.
		/// </summary>
		public alsaLixPage ParentPage
		{
			get
			{
				return this.Page as alsaLixPage;
			}
		}

		/// <summary>
		/// The layout under edit lives in session under one fixed key, so it outlasts postbacks and
		/// is shared by every instance of this control in the same session. The getter returns null
		/// when nothing, or something else, is stored there.
		/// </summary>
		public PageLayout PageLayout
		{
			get
			{
                return Session["PageLayoutObject"] as PageLayout;
			}
			set
			{
                Session["PageLayoutObject"] = value;
			}
		}

		#endregion Properties

		#region Event Handlers

		/// <summary>
		/// On the first request only, fills the label and the layout's name; a layout must already
		/// be in session. The properties grid is bound on every request.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			//
			// turn On/Off some UI elements
			//
			if (!IsPostBack)
			{
				_lblLayoutName.Text = "Layout Name:";
				_txtLayoutName.Text = PageLayout.Name;
			}

			//
			// fill bo props
			//
			BindData();
		}
		#region _boPropertiesGrid

		/// <summary>
		/// For each data row, a property already placed in the layout becomes a label indented by
		/// two non-breaking spaces with the usedProperty style. A free property becomes a dockable
		/// object in its own docking zone, and that object is what gets dragged into layout cells.
		/// </summary>
		protected void _propertiesGrid_ItemDataBound(object sender, DataGridItemEventArgs e)
		{
			if (e.Item.ItemType == ListItemType.Item || 
				e.Item.ItemType == ListItemType.AlternatingItem) 
			{
				DataGridItem item						   = e.Item;
				PlaceHolder placeHolder				= (item.FindControl("_itemHolder") as PlaceHolder);
				CRMProperty property				= item.DataItem as CRMProperty;

				if (property == null || placeHolder == null)
					return;

				PropertyLocation pl = new PropertyLocation();
				if (PageLayout.IsPropertyUsed(property.Key, ref pl))
				{
					StringBuilder sb = new StringBuilder();
					for (int i = 0; i < 2; i++)
						sb.Append("&nbsp;");
					sb.Append(property.DisplayName);

					Label lblContent = new Label();
					lblContent.Text = sb.ToString();
					lblContent.CssClass = "usedProperty";
					lblContent.Height = Unit.Percentage(100);
					lblContent.Width = Unit.Percentage(100);
					placeHolder.Controls.Add(lblContent);
				}
				else
				{
					RadDockingZone dockingZone = new RadDockingZone();
					dockingZone.ID = "PropertiesZone";
					dockingZone.Type = RadDockingZoneTypeFlags.Slider;

					RadDockableObject ro = new RadDockableObject();

					// Dock cuts this prefix off at the first '_' to get the key back.
					ro.ID = "PropertiesGridDock_" + property.Key;
					ro.DockingMode = RadDockingModeFlags.Slider;
					ro.Behavior = RadDockableObjectBehaviorFlags.None;
					ro.Commands.Clear ();
					ro.Attributes.Add ("key", property.Key);
					ro.Text = property.DisplayName;
					ro.ToolTip = property.DisplayName;
					ro.Expanded = false;
					ro.OnClientDock = "onClientDock";

					dockingZone.Controls.Add(ro);

					placeHolder.Controls.Add(dockingZone);
				}
			}
		}

		/// <summary>
		/// A page change needs a data source again, so BindData rebuilds the list after the page
		/// index is set.
		/// </summary>
		protected void _propertiesGrid_PageIndexChanged(object source, DataGridPageChangedEventArgs e)
		{
			this._propertiesGrid.CurrentPageIndex = e.NewPageIndex;
			this.BindData();
		}

		#endregion _boPropertiesGrid

		#region _boLayoutRepeater

		/// <summary>
		/// Builds the cells of one repeater row: a one-row table with one cell for each column that
		/// has an item at this row. Each cell holds a LayoutItemContent whose control IDs end in
		/// group|column|row, counted from 1, e.g. DockingCell_2|1|3. Header and footer items are
		/// skipped by the item type check.
		/// </summary>
		private void LayoutGroupRepeater_ItemDataBound(object sender, RepeaterItemEventArgs e)
		{
			if (e.Item.ItemType == ListItemType.Item || 
				e.Item.ItemType == ListItemType.AlternatingItem) 
			{
				RepeaterItem item						   = e.Item;
				LayoutGroupData group_data					= item.DataItem as LayoutGroupData;

				if (group_data != null)
				{
					string repeater_ID = (sender as Repeater).ID;

					string[] pos = repeater_ID.Split('_');
					string group_index = pos[1];
					// ItemIndex counts from 0, so one is added to match the 1-based IDs.
					int line_index = item.ItemIndex + 1;

					Table row_table = new Table();
					row_table.Width = Unit.Percentage(100);
					row_table.CellPadding = 0;
					row_table.CellSpacing = 1;

					TableRow row = new TableRow();
					row_table.Rows.Add(row);
					if (group_data.FirstLayoutGroupColumn != null)
					{
						TableCell first_column = new TableCell();
						// The first cell is set to half the width only when a second cell is
						// present.
						if (group_data.SecondLayoutGroupColumn != null)
							first_column.Width = Unit.Percentage(50);

						// ID in this format will be parsed by _editorAjaxPanel_AjaxRequest
						string columnCellId = group_index + "|1|" + line_index.ToString();

						LayoutItemContent childItem = new LayoutItemContent();
						if (childItem != null)
						{
							// These IDs are rebuilt the same way on every render, so a cell keeps
							// its ID across postbacks.
							childItem.TitleCell.ID = "TitleCell_" + columnCellId;
							childItem.DockingCell.ID = "DockingCell_" + columnCellId;
							childItem.EditCell.ID = "EditCell_" + columnCellId;
							childItem.DeleteCell.ID = "DeleteCell_" + columnCellId;

							Table table = childItem.ItemContent;
							table.ID = "LayoutGroupItem_" + columnCellId;

							// A LayoutEmpty cell gets no DefineDockChild call and shows an empty
							// docking zone that can take a drop.
							if (group_data.FirstLayoutGroupColumn is LayoutProperty)
							{
								LayoutProperty column = group_data.FirstLayoutGroupColumn as LayoutProperty;
								if (column != null)
									DefineDockChild(childItem, column, columnCellId, column.Title, "property");
							}
							else 
								if (group_data.FirstLayoutGroupColumn is LayoutItem)
							{
								LayoutItem column = group_data.FirstLayoutGroupColumn as LayoutItem;
								if (column != null)
								{
									foreach (LayoutProperty child_column_item in column.Children) 
										DefineDockChild(childItem, child_column_item, columnCellId, column.Title, "item");
								}
							}
							first_column.Controls.Add(table);
						}
						row.Cells.Add(first_column);
					}
					if (group_data.SecondLayoutGroupColumn != null)
					{
						TableCell second_column = new TableCell();
						second_column.Width = Unit.Percentage(50);

						// ID in this format will be parsed by _editorAjaxPanel_AjaxRequest
						string columnCellId = group_index + "|2|" + line_index.ToString();

						LayoutItemContent childItem = new LayoutItemContent();
						if (childItem != null)
						{
							childItem.TitleCell.ID = "TitleCell_" + columnCellId;
							childItem.DockingCell.ID = "DockingCell_" + columnCellId;
							childItem.EditCell.ID = "EditCell_" + columnCellId;
							childItem.DeleteCell.ID = "DeleteCell_" + columnCellId;

							Table table = childItem.ItemContent;
							table.ID = "LayoutGroupItem_" + columnCellId;

							table.ID = "LayoutGroupItem_" + columnCellId;

							if (group_data.SecondLayoutGroupColumn is LayoutProperty)
							{
								LayoutProperty column = group_data.SecondLayoutGroupColumn as LayoutProperty;
								if (column != null)
									DefineDockChild(childItem, column, columnCellId, column.Title, "property");
							}
							else 
								if (group_data.SecondLayoutGroupColumn is LayoutItem)
							{
								LayoutItem column = group_data.SecondLayoutGroupColumn as LayoutItem;	
								if (column != null)
								{
									foreach (LayoutProperty child_column_item in column.Children) 
										DefineDockChild(childItem, child_column_item, columnCellId, column.Title, "item");
								}
							}
							second_column.Controls.Add(table);
						}
						row.Cells.Add(second_column);
					}
					item.Controls.Add(row_table);
				}
			}
		}

		#endregion _boLayoutRepeater

		private void _editorAjaxPanel_AjaxRequest(object source, Telerik.WebControls.AjaxRequestEventArgs e)
		{
			// Each AJAX call arrives as one string split on '?'; the first part picks the handler,
			// and unknown commands are ignored. The handlers index the parts directly, so a
			// missing part throws.
			string[] local_args = e.Argument.Split('?');
			switch(local_args[0])
			{
				case "Edit":
					Edit(local_args);
					break;
				case "Dock":
					Dock(local_args);
					break;
				case "Delete":
					Delete(local_args);
					break;
			}
		}

		private void _txtLayoutName_TextChanged(object sender, EventArgs e)
		{
			// An empty name is ignored and the previous one kept.
			if (_txtLayoutName.Text != string.Empty)
				this.PageLayout.Name = _txtLayoutName.Text;
		}

		private void _btnSave_Click(object sender, EventArgs e)
		{
            // Raises Save with the session layout, then rebinds the grid when the layout has
            // groups.
            if (Save != null)
                Save(this, new AddEditPageLayoutEventArgs(this.PageLayout));
			if (this.PageLayout.Groups.Count > 0)
				this._propertiesGrid.DataBind();
		}

		private void _btnSaveAndNew_Click(object sender, EventArgs e)
		{
            // Hands the session layout to SaveAndNew subscribers; this control starts no new
            // layout itself.
            if (SaveAndNew != null)
                SaveAndNew(this, new AddEditPageLayoutEventArgs(this.PageLayout));
		}

		private void _btnCancel_Click(object sender, EventArgs e)
		{
			// Cancel carries no layout.
			if (this.Cancel != null)
				this.Cancel(this, EventArgs.Empty);
		}

		#endregion Event Handlers

		#region Initialization

		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();

			// Order matters: events are wired first, then the AJAX handler is subscribed and the
			// grid set up, then the groups are rebuilt. Dynamically created controls must exist
			// again in each request's init stage for their postback events and state to be
			// restored.
			base.OnInit(e);

			SetupGridProperties();

			RenderPageLayout();
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this._txtLayoutName.TextChanged +=	new System.EventHandler(this._txtLayoutName_TextChanged);
			this._btnSave.Click					+= new System.EventHandler(this._btnSave_Click);
			this._btnSaveAndNew.Click			+= new System.EventHandler(this._btnSaveAndNew_Click);
			this._btnCancel.Click				+= new System.EventHandler(this._btnCancel_Click);
			this.Load							+= new System.EventHandler(this.Page_Load);
		}
		#endregion Initialization
	}	// end AddEditPageLayoutControl
}	// end mivilio.CRM.Web.UserControls
