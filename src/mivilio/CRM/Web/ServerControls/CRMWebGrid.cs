/*
 * Extends a Telerik RadGrid so it builds template columns from a View definition, keeps a
 * ';'-separated list of selected row IDs across post-backs, and turns row deletes and mass actions
 * into Delete and Export events. Setting DataView runs CreateColumns, which attaches the header,
 * footer and empty-data templates defined below; those templates read Resources and User back from
 * the grid. On post-back, LoadPostData reads the hidden selection field and any single-row delete
 * request. RaisePostDataChangedEvent then raises the delete events, and OnPreRender writes the
 * updated selection back to the page. MassDelete and MassExport act on the selection or on the ALL
 * marker, and both then clear the selection.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Collections.Specialized;
using Telerik.WebControls;
using mivilio.CRM.Web.UI;
using mivilio.CRM.Data.View;
using mivilio.CRM.Data.MetaData;
using mivilio.CRM.Security;
using GridColumn = mivilio.CRM.Data.View.GridColumn;
using GridColumnType = mivilio.CRM.Data.View.GridColumnType;
using View = mivilio.CRM.Data.View.View;

namespace mivilio.CRM.Web.ServerControls
{
    /// <summary>
    /// Reimplements IPostBackDataHandler, so the page calls this class's LoadPostData, which
    /// handles delete requests before it falls back to RadGrid's own post-data handling.
    /// </summary>
    public class CRMWebGrid : RadGrid, IPostBackDataHandler
    {
        /// <summary>
        /// Passed as the only ID when MassDelete or MassExport target every row rather than the
        /// selection, so Delete and Export handlers must check for it.
        /// </summary>
        public const string ALL = "__All__";
        /// <summary>
        /// Both DeleteIDs and Delete are raised together from OnDeleteIDs with the same IDs; only
        /// DeleteIDs also receives the sender and the business-object type name.
        /// </summary>
        public event CRMWebGridDeleteIDs DeleteIDs;
        public event IDsDelegate Export;
        public event IDsDelegate Delete;

        // DataGrid definition
        protected View _view = null;
        /// <summary>
        /// Holds IDs joined by ';', possibly with a leading ';'. It is filled from the hidden field
        /// by LoadPostData and written back in OnPreRender; it stays null until the first
        /// post-back, and SelectedIDs returns an empty string in that case.
        /// </summary>
        protected string _selectedIDs = null;
        protected HtmlInputCheckBox _selectAll = null;
        /// <summary>
        /// Set only by LoadPostData for a row delete button; a non-null value makes
        /// RaisePostDataChangedEvent raise the delete events instead of deferring to the base
        /// class.
        /// </summary>
        protected string[] _idsToDelete = null;
        protected bool _showExportMenu = false;
        protected bool _showDeleteMenu = false;
        protected bool _isPrintMode = false;

        /// <summary>
        /// Taken from the part after '|' in the delete argument; it is empty when no type was
        /// posted and for mass deletes.
        /// </summary>
        protected string _BOTypeNameToDelete = string.Empty;

        public CRMWebGrid()
            : base()
        {
            _view = null;
            EnableAJAX = true;
            EnableAJAXLoadingTemplate = true;
            Width = Unit.Percentage(100);
            Skin = "Default";
        }

        /// <summary>
        /// Rebind runs after the handlers, so the grid reloads its data once the rows have been
        /// removed.
        /// </summary>
        protected virtual void OnDeleteIDs(string[] uniqueIDs,string BOTypeName)
        {
            if (DeleteIDs != null)
                DeleteIDs(this, new CRMWebGridDeleteIDsEventArgs(BOTypeName, uniqueIDs));
            if (Delete != null)
                Delete(uniqueIDs);
            Rebind();
        }

        protected virtual void OnExport(string[] uniqueIDs)
        {
            if (Export != null)
                Export(uniqueIDs);
        }


        /// <summary>
        /// CreateColumns reads this flag, so set it before DataView; changing it afterwards has no
        /// effect until the columns are rebuilt.
        /// </summary>
        public bool IsPrintMode
        {
            get
            {
                return _isPrintMode;
            }

            set
            {
                _isPrintMode = value;
            }
        }
        public bool ShowDeleteMenu
        {
            get { return _showDeleteMenu; }
            set { _showDeleteMenu = value; }
        }

        public bool ShowExportMenu
        {
            get { return _showExportMenu; }
            set { _showExportMenu = value; }
        }

        public View DataView
        {
            get { return _view; }
            set
            {
                _view = value;
                CreateColumns();
            }
        }
        public string SelectedIDs
        {
            get
            {
                if (_selectedIDs == null)
                    return string.Empty;
                else
                    return _selectedIDs;
            }
        }

        public HtmlInputCheckBox SelectAll
        {
            get { return _selectAll; }
            set { _selectAll = value; }
        }

        /// <summary>
        /// The resource manager is looked up in application state on every access; the property
        /// returns null when there is no Page or when the stored object is another type.
        /// </summary>
        public CRMWebResourceManager Resources
        {
            get { return (Page != null) ? (Page.Application["ResourceManager"] as CRMWebResourceManager) : null; }
        }

        /// <summary>
        /// Casts the hosting Page to alsaLixPage, which throws InvalidCastException on any other
        /// page type; the header template uses this user for metadata lookups.
        /// </summary>
        public ICRMUser User
        {
            get { return (ICRMUser)(((alsaLixPage)Page).User); }
        }

        protected void CreateColumns()
        {
            // Both column collections are cleared so that assigning DataView more than once does
            // not add the columns again.
            this.Columns.Clear();
			MasterTableView.Columns.Clear();

			if (_view != null)
            {
                AutoGenerateColumns = false;
				MasterTableView.NoRecordsTemplate = new CRMWebGridEmpty(this);
				
				// When ShowMessageOnEmpty is set, headers are hidden for an empty result, so only
				// the no-items template is shown.
				if (_view.Grid.ShowMessageOnEmpty)
                    MasterTableView.ShowHeadersWhenNoRecords = false;

                PagerStyle.AlwaysVisible = true;

				GridTemplateColumn col = null;
				int counter = 0;
                foreach (GridColumn column in _view.Grid)
                {
                    // Operation columns are left out in print mode, and counter is not advanced
                    // for them.
                    if (this.IsPrintMode && column.DisplayType == GridColumnType.Operation)
                        continue;

                    col = new GridTemplateColumn();
					col.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
                    col.ItemTemplate = new CRMWebGridColumnItem(column, this, col);

                    // UniqueName is BindTo if that name is free, otherwise ColumnName, otherwise
                    // RadGrid's default. A name is also taken when MasterTableView.Columns.Count
                    // equals counter; for example, the first column has counter 0 and an empty
                    // collection, so it always gets its BindTo.
                    if (column.IsBinded())
                    {
                        if (MasterTableView.GetColumnSafe(column.BindTo) == null || MasterTableView.Columns.Count == counter)
                            col.UniqueName = column.BindTo;
                        else if (column.ColumnName != null)
                        {
                            if (MasterTableView.GetColumnSafe(column.ColumnName) == null || MasterTableView.Columns.Count == counter)
                                col.UniqueName = column.ColumnName;
                        }
                    }
                    else if (column.ColumnName != null)
                    {
                        if (MasterTableView.GetColumnSafe(column.ColumnName) == null || MasterTableView.Columns.Count == counter)
                            col.UniqueName = column.ColumnName;
                    }

                    // Header and footer templates are attached only when the view enables them;
                    // otherwise those cells stay empty.
                    if (_view.Grid.ShowHeader)
                    {
						col.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
                        col.HeaderTemplate = new CRMWebGridColumnHeader(column, this);
                    }
                    if (_view.Grid.ShowFooter)
                    {
						col.FooterStyle.HorizontalAlign = HorizontalAlign.Center;
                        col.FooterTemplate = new CRMWebGridColumnFooter(column, this);
                    }

                    Columns.Add(col);

					counter++;
				}
                ShowFooter = _view.Grid.ShowFooter;
                ShowHeader = _view.Grid.ShowHeader;
                ShowDeleteMenu = _view.Grid.ShowDeleteMenu;
                ShowExportMenu = _view.Grid.ShowExportMenu;
                // Paging follows the view's ShowPager, while the pager row itself is forced
                // visible above unless the empty template hides it.
                if (_view.Grid.ShowPager)
                    AllowPaging = true;
                else
                    AllowPaging = false;
            }
            else
                AutoGenerateColumns = true;
        }

        protected override void OnPreRender(EventArgs e)
        {
            // The hidden input is named UniqueID + "__SelectedIDs", the same key LoadPostData
            // reads, so the selection makes a round trip. It is added at pre-render, so it carries
            // any changes made by LoadPostData or the mass actions during this request,
            // HTML-attribute-encoded.
            this.Controls.Add(new LiteralControl(string.Format( "<script language=\"javascript\" type=\"text/javascript\" src=\"{0}\" ></script><input type=\"hidden\" name=\"{1}\" value=\"{2}\" />", ResolveUrl("~/include/belnoNiaGrid.js"), UniqueID + "__SelectedIDs", _selectedIDs == null ? string.Empty : HttpUtility.HtmlAttributeEncode(_selectedIDs))));
            base.OnPreRender(e);
        }

        protected override void OnItemEvent(GridItemEventArgs e)
        {
            if (e.EventInfo is GridInitializePagerItem)
            {
                GridInitializePagerItem pagerItem = e.EventInfo as GridInitializePagerItem;
                // Cancelling suppresses RadGrid's default pager content, which CRMWebGridPager
                // replaces; when there is no view, both the delete and export menus are offered.
                e.Canceled = true;
                CRMWebGridPager control = new CRMWebGridPager(
                    pagerItem.PagingManager,
                    e.Item.OwnerTableView,
                    this,
                    _view != null ? ShowDeleteMenu : true,
                    _view != null ? ShowExportMenu : true);
                (e.Item as GridPagerItem).PagerContentCell.Controls.Add(control);
                // CreatePager is called only after the control has been added to the pager cell.
                control.CreatePager();
            }
            else
            {
                // Delegate to base class
                base.OnItemEvent(e);
            }
        }

        /// <summary>
        /// The page calls this only when LoadPostData returned true, which happens after a row
        /// delete request has been parsed.
        /// </summary>
        public override void RaisePostDataChangedEvent()
        {
            if (_idsToDelete != null)
                OnDeleteIDs(_idsToDelete, _BOTypeNameToDelete);
            else
                base.RaisePostDataChangedEvent();
        }

        /// <summary>
        /// A row delete is recognised when __EVENTTARGET starts with this grid's UniqueID and ends
        /// with "_ibtnDelete"; __EVENTARGUMENT is then "id" or "id|TypeName".
        /// </summary>
        public bool LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            string eventTarget = postCollection["__EVENTTARGET"];
            _selectedIDs = postCollection[this.UniqueID + "__SelectedIDs"];
            if (eventTarget.StartsWith(this.UniqueID) && eventTarget.EndsWith("_ibtnDelete"))
            {
                _idsToDelete = new string[] { postCollection["__EVENTARGUMENT"] };

                string[] tmp = _idsToDelete[0].Split('|');
                // For example, "42|Contact" gives ID "42" and type "Contact", "42" gives an empty
                // type, and "a|b|c" throws.
                switch (tmp.Length)
                {
                    case 1:
                        _BOTypeNameToDelete = string.Empty;
                        break;
                    case 2:
                        _idsToDelete[0] = tmp[0];
                        _BOTypeNameToDelete = tmp[1];
                        break;
                    default:
                        throw new Exception("Cannot perform delete. Wrong number of parameters received.");
                }

                // If in the selected ids string there is present the item we want to delete
                // we have to remove it from there too. 
                int pos = _selectedIDs.IndexOf(_idsToDelete[0]);
                // Trace: with a selection of ";12;42;7" and ID "42", pos is 4; the preceding ';'
                // moves pos to 3 and len to 3, leaving ";12;7". For "42;7", pos is 0 and the
                // result is ";7", the leading-';' form that the mass actions strip.
                int len = _idsToDelete[0].Length;
                if (pos >= 0)
                {
                    if (pos > 0 && _selectedIDs[pos - 1] == ';')
                    {
                        pos--;
                        len++;
                    }
                    string first = _selectedIDs.Substring(0, pos);
                    string second = _selectedIDs.Substring(pos + len);
                    _selectedIDs = first + second;
                }

                // Returning true makes the page call RaisePostDataChangedEvent, which raises the
                // delete.
                return true;
            }
            else
                return base.LoadPostData(postDataKey, postCollection);
        }

        /// <summary>
        /// When selected is true, a leading ';' is removed before splitting, so ";12;7" gives
        /// {"12","7"} with no empty first entry. An empty selection still raises the delete with an
        /// empty array and rebinds. When selected is false, only ALL is sent.
        /// </summary>
        public void MassDelete(bool selected)
        {
            if (selected)
            {
                string[] ids = new string[] { };
                if (_selectedIDs != null && _selectedIDs.Length > 0)
                {
                    if (_selectedIDs[0] == ';')
                        ids = _selectedIDs.Substring(1).Split(';');
                    else
                        ids = _selectedIDs.Split(';');
                }
                _BOTypeNameToDelete = string.Empty;
                OnDeleteIDs(ids, _BOTypeNameToDelete);
                // Clearing the selection makes OnPreRender write an empty hidden field, so deleted
                // IDs are not posted again.
                _selectedIDs = "";
                
            }
            else
            {
                _BOTypeNameToDelete = string.Empty;

                OnDeleteIDs(new string[] { ALL }, _BOTypeNameToDelete);
                _selectedIDs = "";
            }
        }
        
        /// <summary>
        /// Splits the selection the same way as MassDelete, but raises only Export and does not
        /// rebind the grid.
        /// </summary>
        public void MassExport(bool selected)
        {

            if (selected)
            {
                string[] ids = new string[] { };
                if (_selectedIDs != null && _selectedIDs.Length > 0)
                {
                    if (_selectedIDs[0] == ';')
                        ids = _selectedIDs.Substring(1).Split(';');
                    else
                        ids = _selectedIDs.Split(';');

                }
                OnExport(ids);
                
                _selectedIDs = string.Empty;
            }
            else
            {
                OnExport(new string[] { ALL });
                
                _selectedIDs = string.Empty;
            }
        }
    }

    /// <summary>
    /// Template used when the grid has no records; it shows a localized message and hides the
    /// pager.
    /// </summary>
    public class CRMWebGridEmpty : ITemplate
    {
        private Label _label;
        private CRMWebGrid _parent;

        public CRMWebGridEmpty(CRMWebGrid parent)
        {
            if (parent == null)
                throw new ArgumentNullException("parent");
            _label = null;
            _parent = parent;
        }
        void ITemplate.InstantiateIn(Control container)
        {
            _label = new Label();
			// The message comes from the "_lblNoItems.Text" resource and is placed inside italic
			// markup.
			_label.Text = string.Format("<i><span class=\"labelNoItems\">&nbsp;&nbsp;{0}</span></i>", _parent.Resources.GetString("_lblNoItems.Text"));
			container.Controls.Add(_label);
            // Turns off the AlwaysVisible setting that CreateColumns applied, so an empty grid
            // shows no pager.
            _parent.PagerStyle.AlwaysVisible = false;
        }
    }

    /// <summary>
    /// The column argument is only checked for null and is not stored; each footer renders as an
    /// empty label.
    /// </summary>
    public class CRMWebGridColumnFooter : ITemplate
    {
        private Label _cell;
        private CRMWebGrid _parent;

        public CRMWebGridColumnFooter(GridColumn column, CRMWebGrid parent)
        {
            if (column == null)
                throw new ArgumentNullException("column");
            if (parent == null)
                throw new ArgumentNullException("parent");

            _parent = parent;
            _cell = null;
        }
        /// <summary>
        /// Runs on the label's DataBinding and only sets a 30-pixel height on it.
        /// </summary>
        private void Render(Object sender, EventArgs e)
        {
            // Only render when attached to the parent table
            if (_cell == null)
                throw new InvalidOperationException("The header has not been attached to a table");

            _cell.Height = Unit.Pixel(30);
        }
        void ITemplate.InstantiateIn(Control container)
        {
            _cell = new Label();
            _cell.DataBinding += new EventHandler(Render);
            container.Controls.Add(_cell);
        }
    }

    /// <summary>
    /// Works out the header text once at construction and fills the cell when it is data-bound.
    /// </summary>
    public class CRMWebGridColumnHeader : ITemplate
    {
        private Label cell;
        private CRMWebGrid _parent;
        private string _headerText;
        private GridColumnType _displayType;
        private string _displayFlags;

        public CRMWebGridColumnHeader(GridColumn column, CRMWebGrid parent)
        {
            if (column == null)
                throw new ArgumentNullException("column");
            if (parent == null)
                throw new ArgumentNullException("parent");

            cell = null;
            _parent = parent;
            if (column.IsBinded())
            {
                // BindTo must be exactly "Type.Property". For example, "Contact.Name" looks up
                // property "Name" on "mivilio.CRM.Data.Contact", and its DisplayName becomes the
                // header text.
                string[] bindTo = column.BindTo.Split('.');
                if (bindTo == null || bindTo.Length != 2)
                    throw new ArgumentException("The BindTo property has an invalid value", "column");
                CRMMetaDataManager metadata = new CRMMetaDataManager(_parent.User);
                CRMProperty prop = metadata.FindPropertyIncludingStatic("mivilio.CRM.Data." + bindTo[0], bindTo[1]);
                if (prop == null)
                    throw new ArgumentException(string.Format("Error binding to '{0}'. The specified field is not defined", column.BindTo), "column");
                _headerText = prop.DisplayName;
                // Bound columns get type None, so they never show the select-all checkbox or get
                // the fixed operation width, and their null flags are never read.
                _displayType = GridColumnType.None;
                _displayFlags = null;
            }
            else
            {
                _displayType = column.DisplayType;
                // Null flags are replaced with an empty string so that the IndexOf call in Render
                // works for unbound columns.
                _displayFlags = column.DisplayFlags == null ? string.Empty : column.DisplayFlags;
                // DisplayName is tried as a resource key first, and the raw text is used when no
                // resource is found.
                _headerText = _parent.Resources.GetString(column.DisplayName);
                if (_headerText == null)
                    _headerText = column.DisplayName;
            }
        }
        private void Render(Object sender, EventArgs e)
        {
            // Only render when attached to the parent table
            if (cell == null)
                throw new InvalidOperationException("The header has not been attached to a table");

            // The select-all checkbox appears only for Operation columns whose flags contain
            // "Select"; because bound columns have type None, this condition fails before
            // _displayFlags is read.
            if (_displayType == GridColumnType.Operation && _displayFlags.IndexOf("Select") >= 0)
            {
                HtmlInputCheckBox selAll = new HtmlInputCheckBox();
                selAll.ID = "selectAll";
				// The onclick handler passes the grid's hidden selection field and the "_chkSel"
				// checkbox name prefix, both built from the grid's UniqueID, to
				// SelectAllCheckBoxes.
				selAll.Attributes.Add("onclick", string.Format("javascript:SelectAllCheckBoxes(document.forms['frmData'],document.forms['frmData'].{0}__SelectedIDs,'{0}_chkSel', this.checked);", _parent.UniqueID));
				// The checkbox starts checked whenever the data source has any rows, and the grid
				// keeps a reference to it through SelectAll.
				selAll.Checked = _parent.MasterTableView.DataSourceCount > 0;
				_parent.SelectAll = selAll;
                Label lbl = new Label();
                lbl.Text = _headerText;

                // Vertical alignment
                lbl.Style.Add("position", "relative");
                lbl.Style.Add("top", "-3px");

                this.cell.Controls.Add(new LiteralControl("<nobr>&nbsp;"));
                this.cell.Controls.Add(selAll);
                this.cell.Controls.Add(new LiteralControl("&nbsp;"));
                this.cell.Controls.Add(lbl);
                this.cell.Controls.Add(new LiteralControl("</nobr>"));
            }
            else
                cell.Text = _headerText;

            // Operation columns are fixed at 110 pixels on the enclosing cell; this cast throws
            // InvalidCastException if the label's parent is not a TableCell.
            if (_displayType == GridColumnType.Operation)
                ((TableCell)this.cell.Parent).Width = Unit.Pixel(110);

            
        }
        /// <summary>
        /// Only an empty label is created here; its content is added later in Render, during data
        /// binding, once the label is in the table.
        /// </summary>
        void ITemplate.InstantiateIn(Control container)
        {
            cell = new Label();
            cell.DataBinding += new EventHandler(Render);
            container.Controls.Add(cell);
        }
    }
}
