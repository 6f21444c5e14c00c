/*
 * Builds the footer bar of a grid: a record count, a page-number drop-down,
 * first/previous/next/last buttons and an optional menu for bulk delete and export. CreatePager
 * calls EnsureChildControls, which runs CreateChildControls to build everything from the paging
 * state read from _paging and _tableView. Page changes from the drop-down or buttons set
 * _tableView.CurrentPageIndex and rebind. Menu clicks go through a registered client script, which
 * asks for confirmation or posts back, and then reach MenuItemClicked, which calls the parent
 * grid's MassDelete or MassExport.
 */
using System;
using System.Data;
using System.Drawing;
using System.Text;
using System.Web;
using System.Web.Caching;

using Telerik.WebControls;

namespace mivilio.CRM.Web.ServerControls {
	/// <summary>
	/// Summary description for CRMWebGridPager.
	/// </summary>
	public class CRMWebGridPager : System.Web.UI.Control
	{		
		#region Private members and initialization

		/// <summary>
		/// Read only while building, for the page count and the current page index that the
		/// controls show.
		/// </summary>
		private GridPagingManager _paging;
		/// <summary>
		/// Receives all page changes and rebinds; its DataSourceCount decides whether the pager
		/// shows at all.
		/// </summary>
		private GridTableView     _tableView;
		/// <summary>
		/// Supplies the resource strings and the bulk delete and export actions.
		/// </summary>
		private CRMWebGrid _parent;
		private System.Web.UI.WebControls.DropDownList	_cmbPageNr;
		private System.Web.UI.WebControls.Label			_lblLeftPageNr;
		private System.Web.UI.WebControls.Label			_lblRightPageNr;

		/// <summary>
		/// The four link buttons are created only when their direction is enabled, so each can stay
		/// null, and ItemCommand identifies the clicked one by reference.
		/// </summary>
		private System.Web.UI.WebControls.LinkButton	_lbtFirst;
		private System.Web.UI.WebControls.LinkButton	_lbtPrevious;
		private System.Web.UI.WebControls.LinkButton	_lbtNext;
		private System.Web.UI.WebControls.LinkButton	_lbtLast;

		private bool _showExportMenu;
		private bool _showDeleteMenu;

		public CRMWebGridPager(GridPagingManager paging, GridTableView tableView, CRMWebGrid parent)
		{
			_paging = paging;
			_tableView = tableView;
			_parent = parent;
		}
		/// <summary>
		/// Sets the two menu flags up front; the first constructor leaves both false, so no menu is
		/// built unless the properties are set before CreatePager.
		/// </summary>
		public CRMWebGridPager(GridPagingManager paging, GridTableView tableView, CRMWebGrid parent, bool showDeleteMenu, bool showExportMenu)
		{
			_paging = paging;
			_tableView = tableView;
			_parent = parent;
			_showDeleteMenu = showDeleteMenu;
			_showExportMenu = showExportMenu;
		}

		/// <summary>
		/// Creates paging controls .
		/// </summary>
		public void CreatePager() 
		{
			// EnsureChildControls builds the controls only once per request, so repeated calls do
			// not add a second set.
			EnsureChildControls();
		}//CreatePager()

		/// <summary>
		/// If this property is checked, show contextual menu for deleting
		/// </summary>
		public bool ShowDeleteMenu
		{
			get { return this._showDeleteMenu; }
			set { this._showDeleteMenu = value; }
		}//ShowDeleteMenu

		/// <summary>
		/// If this property is checked, show contextual menu for exporting
		/// </summary>
		public bool ShoExportMenu
		{
			get { return this._showExportMenu; }
			set { this._showExportMenu = value; }
		}//ShowExportMenu

		protected mivilio.CRM.Web.UI.CRMWebResourceManager Resources { get { return this._parent.Resources; } }

		#endregion

		protected override void CreateChildControls() 
		{
			// With no records the whole pager is hidden and none of the paging or menu controls is
			// created.
			if ( _tableView.DataSourceCount <=0 ) Visible = false;
			else 
			{
				#region Main Table

				// *** MAIN TABLE
				System.Web.UI.WebControls.Table mainTable = new System.Web.UI.WebControls.Table();
				Controls.Add(mainTable);

				mainTable.CssClass = "gridItem";
				mainTable.Width = System.Web.UI.WebControls.Unit.Percentage(100);

				System.Web.UI.WebControls.TableRow Row = new System.Web.UI.WebControls.TableRow();
				mainTable.Rows.Add(Row);

				System.Web.UI.WebControls.TableCell leftCell = new System.Web.UI.WebControls.TableCell();
				leftCell.ID = "_leftCell";
				Row.Cells.Add(leftCell);
				leftCell.HorizontalAlign = System.Web.UI.WebControls.HorizontalAlign.Left;
				leftCell.BorderWidth = 0;
				// Both cells are new and empty here, so the Clear calls find nothing to remove.
				leftCell.Controls.Clear();

				System.Web.UI.WebControls.TableCell pagingCell = new System.Web.UI.WebControls.TableCell();
				Row.Cells.Add(pagingCell);
				pagingCell.HorizontalAlign = System.Web.UI.WebControls.HorizontalAlign.Right;
				pagingCell.BorderWidth = 0;
				pagingCell.Controls.Clear();
				#endregion

				#region Menus

				// Create the RadMenu
				RadMenu myRadMenu = new RadMenu();
				leftCell.Controls.Add(myRadMenu);

				// Create the items
				RadMenuItem firstItem = null;
				RadMenuItem subItem = null;

				// Configure the menu properties
				myRadMenu.Flow = ItemFlow.Horizontal;
				myRadMenu.ClickToOpen = true;
				// The client handler's name ends with this control's ClientID, so several pagers
				// on one page each call their own script function.
				myRadMenu.OnClientItemClicking = "MenuItemAction_" + ClientID;
				string exportDecisionScript = null;
				string exportImmediatelyScript = null;

				// The delete and export branches each put one top item with two sub-items into the
				// menu. firstItem and subItem are reused, so each new item is added to the menu
				// before the variable is overwritten.
				if ( _showDeleteMenu )
				{
					// Set the properties for Delete item - X
					firstItem = new RadMenuItem(Resources.GetString("belnoNiaGrid.DeleteMenu"));
					myRadMenu.Items.Add(firstItem);
					// The top item only opens its sub-menu; only the sub-items post back.
					firstItem.PostBack = false;

					//Set the properties for Selected rows - X -> Selected
					subItem = new RadMenuItem(Resources.GetString("belnoNiaGrid.DeleteMenu.Selected"));
					firstItem.Items.Add(subItem);
					subItem.Value = "DeleteSelected";
					subItem.PostBack = true;

					//Set the properties for View - X -> Current View
					subItem = new RadMenuItem(Resources.GetString("belnoNiaGrid.DeleteMenu.AllFromView"));
					firstItem.Items.Add(subItem);
					subItem.Value = "DeleteAllFromView";
					subItem.PostBack = true;
				}

			
				if ( _showExportMenu )
				{
					//Set the properties export - X
					firstItem = new RadMenuItem(Resources.GetString("belnoNiaGrid.ExportMenu"));
					myRadMenu.Items.Add(firstItem);
					firstItem.PostBack = false;

					//Set the properties for first level - X -> Selected
					subItem = new RadMenuItem(Resources.GetString("belnoNiaGrid.ExportMenu.Selected"));
					firstItem.Items.Add(subItem);
					subItem.Value = "ExportSelected";
					subItem.PostBack = true;
					// The UniqueIDs of the two export sub-items become the event arguments {3} and
					// {4} of __doPostBack in the client script below. When the export menu is off
					// both stay null, and string.Format inserts empty text for them.
					exportDecisionScript = subItem.UniqueID;

					//Set the properties for second level - X -> Current View
					subItem = new RadMenuItem(Resources.GetString("belnoNiaGrid.ExportMenu.AllFromView"));
					firstItem.Items.Add(subItem);
					subItem.Value = "ExportAllFromView";
					subItem.PostBack = true;
					exportImmediatelyScript = subItem.UniqueID;
				}

				// Server-side handler for sub-items that post back on their own. The client script
				// returns true for delete only after the user confirms.
				myRadMenu.ItemClick += new RadMenuEventHandler(MenuItemClicked);

				// Doubled braces are literal braces for string.Format. The function returns the
				// confirm result for the two delete values, so a cancel stops the click. For the
				// two export values it posts back itself and returns false, so the menu's own
				// postback does not run.
				string postbackMenuScript = "<script language=\"javascript\" type=\"text/javascript\" >" +
					"function MenuItemAction_{0}(sender, eventArgs)" +
					"{{" +
						"if ( eventArgs.Item.Value == \"DeleteSelected\" || eventArgs.Item.Value == \"DeleteAllFromView\" ) " +
						"{{" +
						"return window.confirm ( '{1}' );" +
						"}}" +
						"else if ( eventArgs.Item.Value == \"ExportSelected\" )" +
						"{{" +
						"__doPostBack ( '{2}', '{3}' );" +
						"return false;" +
						"}} "+
						"else if ( eventArgs.Item.Value == \"ExportAllFromView\" )" +
						"{{" +
						"__doPostBack ( '{2}', '{4}' );" +
						"return false;" +
						"}} "+
						"return true;" +
					"}}" +
					"</script>";

				// The menu's UniqueID has ':' replaced by '$' to give the postback target; for
				// example, "grid:pager:menu" becomes "grid$pager$menu".
				string script = string.Format(postbackMenuScript, ClientID, 
					_parent.Resources.GetString("belnoNiaGrid.DeleteConfirmation"),
					string.Join ("$", myRadMenu.UniqueID.Split(':')),
					exportDecisionScript, exportImmediatelyScript );

				// The key includes ClientID, so the script is registered once per pager even if
				// this runs twice.
				if ( !Page.IsClientScriptBlockRegistered ( "EXPORT_POSTBACK_SCRIPT_" + ClientID) )
					Page.RegisterClientScriptBlock ( "EXPORT_POSTBACK_SCRIPT_" + ClientID , script);
				
				#endregion


				// The footer resource string gets the total record count as {0}.
				string strFooter = string.Format(Resources.GetString("belnoNiaGrid.Footer"), _tableView.DataSourceCount);
				// The menu and its script are still created when both flags are off; only the cell
				// that holds them is hidden.
				if(!_showDeleteMenu && !_showExportMenu)	//No menu needed
					leftCell.Visible = false;
				
				// Display count of records
				pagingCell.Controls.Add(new System.Web.UI.LiteralControl("<span class=\"labelPageNr\">" + strFooter + "&nbsp;</span>"));

				_cmbPageNr = new System.Web.UI.WebControls.DropDownList();
				_lblLeftPageNr = new System.Web.UI.WebControls.Label();
				_lblRightPageNr = new System.Web.UI.WebControls.Label();
				_lblLeftPageNr.CssClass = "labelPageNr";
				_cmbPageNr.CssClass = "comboPageNr";
				_lblRightPageNr.CssClass = "labelPageNr";
				_lblLeftPageNr.Text =  Resources.GetString("belnoNiaGrid.Page") + " ";
				_lblRightPageNr.Text = " " + Resources.GetString("belnoNiaGrid.of") + " " + _paging.PageCount.ToString();

				// Lists 1-based page numbers; with PageCount 4 the items are "1" to "4".
				for (int i = 0; i < _paging.PageCount; i++) 
					_cmbPageNr.Items.Add(Convert.ToString(i + 1));

				// CurrentPageIndex is 0-based, so it equals the index of the item showing that
				// page; index 2 selects "3".
				_cmbPageNr.SelectedIndex = _paging.CurrentPageIndex;
				// AutoPostBack submits the form as soon as a new page is picked, and
				// SelectedIndexChanged then applies it.
				_cmbPageNr.AutoPostBack = true;
				_cmbPageNr.SelectedIndexChanged += new EventHandler(SelectedIndexChanged);


				pagingCell.Controls.Add(new System.Web.UI.LiteralControl("<nobr>"));

				pagingCell.Controls.Add(this._lblLeftPageNr);
				pagingCell.Controls.Add(this._cmbPageNr);
				pagingCell.Controls.Add(this._lblRightPageNr);
				pagingCell.Controls.Add(new System.Web.UI.LiteralControl("&nbsp;&nbsp;&nbsp;&nbsp;"));

				// On the first page, first and previous show only disabled images with no link, so
				// they cannot be clicked.
				if(_paging.CurrentPageIndex == 0)
				{
					System.Web.UI.WebControls.Image imgFirstDis = new System.Web.UI.WebControls.Image();
					imgFirstDis.BorderWidth = 0;
					imgFirstDis.ImageUrl = ResolveUrl("~/styles/default/media/first_dis.gif");
					imgFirstDis.AlternateText = " |< ";
					pagingCell.Controls.Add(imgFirstDis);
				}
				else
				{
					System.Web.UI.WebControls.Image imgFirst = new System.Web.UI.WebControls.Image();
					imgFirst.BorderWidth = 0;
					imgFirst.ImageUrl = ResolveUrl("~/styles/default/media/but_first.gif");
					imgFirst.AlternateText = " |< ";

					this._lbtFirst = new System.Web.UI.WebControls.LinkButton();
					this._lbtFirst.Controls.Add(imgFirst);
					this._lbtFirst.Command +=new System.Web.UI.WebControls.CommandEventHandler(this.ItemCommand);
					this._lbtFirst.CommandName = "GOTO_FIRST_PAGE";
					// CausesValidation is false so that paging is not blocked by invalid inputs
					// elsewhere on the page.
					this._lbtFirst.CausesValidation = false;

					pagingCell.Controls.Add(this._lbtFirst);
				}

				pagingCell.Controls.Add(new System.Web.UI.LiteralControl("&nbsp;"));
				if (_paging.CurrentPageIndex == 0)
				{
					System.Web.UI.WebControls.Image imgPreviousDis = new System.Web.UI.WebControls.Image();
					imgPreviousDis.BorderWidth = 0;
					imgPreviousDis.ImageUrl = ResolveUrl("~/styles/default/media/previous_dis.gif");
					imgPreviousDis.AlternateText = " << ";
					pagingCell.Controls.Add(imgPreviousDis);
				}
				else
				{
					System.Web.UI.WebControls.Image imgPrevious = new System.Web.UI.WebControls.Image();
					imgPrevious.BorderWidth = 0;
					imgPrevious.ImageUrl = ResolveUrl("~/styles/default/media/but_previous.gif");
					imgPrevious.AlternateText = " << ";

					this._lbtPrevious = new System.Web.UI.WebControls.LinkButton();
					this._lbtPrevious.Controls.Add(imgPrevious);
					this._lbtPrevious.Command += new System.Web.UI.WebControls.CommandEventHandler(this.ItemCommand);
					this._lbtPrevious.CommandName = "GOTO_PREVIOUS_PAGE";
					this._lbtPrevious.CausesValidation = false;

					pagingCell.Controls.Add(this._lbtPrevious);
				}

				pagingCell.Controls.Add(new System.Web.UI.LiteralControl("&nbsp;"));
				// On the last page, next and last are disabled. With a single page both this test
				// and the first-page test are true, so all four buttons are disabled.
				if (_paging.CurrentPageIndex == _paging.PageCount - 1)
				{
					System.Web.UI.WebControls.Image imgNextDis = new System.Web.UI.WebControls.Image();
					imgNextDis.BorderWidth = 0;
					imgNextDis.ImageUrl = ResolveUrl("~/styles/default/media/next_dis.gif");
					imgNextDis.AlternateText = " >> ";
					pagingCell.Controls.Add(imgNextDis);
				}
				else
				{
					System.Web.UI.WebControls.Image imgNext = new System.Web.UI.WebControls.Image();
					imgNext.BorderWidth = 0;
					imgNext.ImageUrl = ResolveUrl("~/styles/default/media/but_next.gif");
					imgNext.AlternateText = " >> ";

					this._lbtNext = new System.Web.UI.WebControls.LinkButton();
					this._lbtNext.Controls.Add(imgNext);
					this._lbtNext.Command += new System.Web.UI.WebControls.CommandEventHandler(this.ItemCommand);
					this._lbtNext.CommandName = "GOTO_NEXT_PAGE";
					this._lbtNext.CausesValidation = false;
	
					pagingCell.Controls.Add(this._lbtNext);
				}

				pagingCell.Controls.Add(new System.Web.UI.LiteralControl("&nbsp;"));
				if (_paging.CurrentPageIndex == _paging.PageCount - 1)
				{
					System.Web.UI.WebControls.Image imgLastDis = new System.Web.UI.WebControls.Image();
					imgLastDis.BorderWidth = 0;
					imgLastDis.ImageUrl = ResolveUrl("~/styles/default/media/last_dis.gif");
					imgLastDis.AlternateText = " >| ";
					pagingCell.Controls.Add(imgLastDis);
				}
				else
				{
					System.Web.UI.WebControls.Image imgLast = new System.Web.UI.WebControls.Image();
					imgLast.BorderWidth = 0;
					imgLast.ImageUrl = ResolveUrl("~/styles/default/media/but_last.gif");
					imgLast.AlternateText = " >| ";

					this._lbtLast = new System.Web.UI.WebControls.LinkButton();
					this._lbtLast.Controls.Add(imgLast);
					this._lbtLast.Command += new System.Web.UI.WebControls.CommandEventHandler(this.ItemCommand);
					this._lbtLast.CommandName = "GOTO_LAST_PAGE";
					this._lbtLast.CausesValidation = false;
					pagingCell.Controls.Add(this._lbtLast);
				}
				pagingCell.Controls.Add(new System.Web.UI.LiteralControl("</nobr>"));

			}//else

		}//CreateChildControls


		#region Private methods

		private void SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Rebinding only when the sender is this pager's own drop-down keeps another control's
			// events from changing the page.
			if (sender == this._cmbPageNr)
			{
				_tableView.CurrentPageIndex =           _cmbPageNr.SelectedIndex;
				_tableView.Rebind();
			}
		}//SelectedIndexChanged

		private void ItemCommand(object sender, System.Web.UI.WebControls.CommandEventArgs e)
		{
			// Previous and next step by one from the current index. Last uses _tableView.PageCount
			// - 1, so with 7 pages it jumps to index 6.
			if (sender == this._lbtFirst) _tableView.CurrentPageIndex = 0;					
			else if (sender == this._lbtPrevious) _tableView.CurrentPageIndex -= 1;
			else if (sender == this._lbtNext) _tableView.CurrentPageIndex += 1;
			else if (sender == this._lbtLast) _tableView.CurrentPageIndex = _tableView.PageCount - 1;
			// Rebind runs for any sender, including one that matched no button.
			_tableView.Rebind();
		}//ItemCommand

		private void MenuItemClicked ( object sender, Telerik.WebControls.RadMenuEventArgs e )
		{
			// The values match the ones set on the sub-items in CreateChildControls. The
			// "Selected" values pass true and the "AllFromView" values pass false; unknown values
			// do nothing.
			switch ( e.Item.Value )
			{
				case "DeleteSelected":
					_parent.MassDelete(true);
					break;
				case "DeleteAllFromView":
					_parent.MassDelete(false);
					break;
				case "ExportSelected":
					_parent.MassExport(true);
					break;
				case "ExportAllFromView":
					_parent.MassExport(false);
					break;
			}
		}//MenuItemClicked

		#endregion

	}//CRMWebGridPager
}
