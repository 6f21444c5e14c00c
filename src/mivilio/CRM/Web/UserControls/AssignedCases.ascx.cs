/*
 * Lists the cases of one owner business object in a grid of CompactDataGridSize rows, showing or
 * hiding parts according to the current user's rights from UserActions. LoadData records the owner
 * in _ownerBO and ViewState, applies control-level rights, sets ViewAll and binds. ItemDataBound
 * then applies per-row rights, which need _ownerBO, sets up delete confirmation, and takes header
 * titles from CRMMetaDataManager for Case properties. DeleteCase_Command removes a case and
 * reloads the URL.
 */
namespace mivilio.CRM.Web.UserControls
{
    using System;
    using System.ComponentModel;
    using System.Data;
    using System.Web;
    using System.Web.SessionState;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;

    using mivilio.CRM.Data;
    using mivilio.CRM.Data.Collections;
    using mivilio.CRM.Data.MetaData;
    using mivilio.CRM.Security;
    using mivilio.CRM.Web.UI;
    using mivilio.CRM.Web.utils;

	public class AssignedCases : UserControl
	{
		protected Label _lblCases;
		
		protected Button _btnAddCase;
		protected DataGrid _dgCases;
		protected Label _lblNoItems;
		protected HyperLink _hlkViewAll;

		#region Page lifecycle
		private void Page_Load(object sender, EventArgs e)
		{
			if(!Page.IsPostBack)
			{
				_hlkViewAll.Text = ((alsaLixPage)Page).Resources.GetString("_lblViewAll.Text");
				_lblNoItems.Text = "&nbsp;&nbsp;" + ((alsaLixPage)Page).Resources.GetString("_lblNoItems.Text");
			}
		}

		/// <summary>
		/// Handlers are attached before base.OnInit, and the paging setup runs only on the first
		/// request.
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
			if(!Page.IsPostBack)
				InitDataGrid();
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this._btnAddCase.Click += new EventHandler(_btnAddCase_Click);
			this._dgCases.ItemDataBound += new DataGridItemEventHandler(_dgCases_ItemDataBound);
			this.Load += new EventHandler(this.Page_Load);
		}
		#endregion

		/// <summary>
		/// The grid is limited to a first page of 5 rows, and no pager is rendered.
		/// </summary>
		private void InitDataGrid()
		{
			_dgCases.PageSize = CompactDataGridSize;
			_dgCases.AllowPaging = true;
			_dgCases.PagerStyle.Visible = false;
		}

		private void _btnAddCase_Click(object sender, EventArgs e)
		{
			// The query key is built from the owner type name, so owner Account with id 12
			// redirects to addeditcase.aspx?AccountID=12.
			Response.Redirect("addeditcase.aspx?" + (string)ViewState["CTRL_BOT"] + "ID=" + (string)ViewState["CTRL_BOID"]);
		}

		/// <summary>
		/// The whole CommandArgument is passed to Case.Remove as the case id, with no type prefix,
		/// and then the same URL is reloaded.
		/// </summary>
		public void DeleteCase_Command(Object sender, CommandEventArgs e)
		{					
			try
			{
				alsaLixPage page = Page as alsaLixPage;
				ICRMUser user = page.User as ICRMUser;
				
				Case.Remove(user, e.CommandArgument.ToString());
			}
			catch(Exception ex)
			{
				throw ex;
			}

			Response.Redirect(Request.Url.ToString(), true);
		}

		/// <summary>
		/// _ownerBO is set here and read during ItemDataBound, so it must be assigned before
		/// DataBind. Because it is not kept in view state, it is null on later requests unless
		/// LoadData runs again.
		/// </summary>
		public void LoadData(CasesCollection cases, BusinessObject bo)
		{
			try
			{
				_ownerBO = bo;
				// If HideControls hides the whole control, binding still continues below.
				HideControls((ICRMUser) ((alsaLixPage)this.Page).User, bo);
				this.ViewState["CTRL_BOT"] = bo.GetType().Name;
				this.ViewState["CTRL_BOID"] = bo.UniqueID;
				// prepare the url for ViewAll Hyperlink
				_hlkViewAll.NavigateUrl =  "../ViewAssignedBOs.aspx?bot=" +
					bo.GetType().Name + "&boid=" + bo.UniqueID + "&at=" + "cases";

				// advanced check whether we should show the ViewAll link
				if(cases.Count <= CompactDataGridSize)
					_hlkViewAll.Visible = false;

				// if there are no items, show the no items label
				if(cases.Count > 0)
				{
					_dgCases.DataSource = cases;
					_dgCases.DataBind();
				}
				else
				{
					_dgCases.Visible = false;
					_lblNoItems.Visible = true;
				}
			}
			catch(Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// Without access to cases the entire control is hidden. Otherwise the Add button stays
		/// visible only if the user can edit the owner and can add a Case.
		/// </summary>
		private void HideControls(ICRMUser _user, BusinessObject _bo)
		{
			if(!UserActions.CanAccess(_user, "Case"))
			{
				this.Visible = false;
				return;
			}

			if(!(UserActions.CanEdit(_user, _bo) && UserActions.CanAdd(_user, "Case")))
				_btnAddCase.Visible = false;
		}

		/// <summary>
		/// Without view rights, the view link is hidden and the case's encoded display name is
		/// added as plain text. Without edit rights, the edit link is hidden. Delete requires edit
		/// rights on _ownerBO as well as delete rights on the case.
		/// </summary>
		private void HideControls(ICRMUser _user, DataGridItem _item)
		{
			Control control = null;
			BusinessObject bo = (BusinessObject)_item.DataItem;
			
			if(!UserActions.CanView(_user, bo))
			{
				control = _item.FindControl("_hlkViewCase");
				if(control != null)
				{
					control.Visible = false;
					// The text goes into the same parent, so the name still appears in that cell.
					control.Parent.Controls.Add(new LiteralControl(System.Web.HttpUtility.HtmlEncode(bo.DisplayName)));
				}
			}

			if(!(UserActions.CanEdit(_user, bo)))
			{
				control = _item.FindControl("_hlkEdit");
				if ( control != null)
					control.Visible = false;
			}

			// only delete grandchild related BO(nested)
			if(!(UserActions.CanEdit(_user, _ownerBO) && UserActions.CanDelete(_user, bo)))
			{
				control = _item.FindControl("_ibtDel");
				if ( control != null)
					control.Visible = false;
			}
		}

		private void _dgCases_ItemDataBound(object sender, DataGridItemEventArgs e)
		{
			if(e.Item.ItemType == ListItemType.AlternatingItem || e.Item.ItemType == ListItemType.Item)
			{
				// Rights are applied first. A delete button hidden here still receives its script
				// and image but is not rendered.
				HideControls((ICRMUser) ((alsaLixPage)this.Page).User, e.Item);

				// pre-config the delete button for confirmation before execution
				ImageButton ibtDel = (ImageButton)e.Item.FindControl("_ibtDel");
				if(ibtDel!=null)
				{
					string strScript = ((alsaLixPage)Page).Resources.GetString("DeleteButton.Confirm").Replace("{0}",
					System.Web.HttpUtility.JavaScriptStringEncode(((IBusinessObject)e.Item.DataItem).DisplayName));
					ibtDel.Attributes.Add("onclick","return window.confirm(" + strScript + ")");
					ibtDel.ImageUrl = Page.ResolveUrl("~/styles/default/media/but_delete.gif");
				}
            }
		    else if(e.Item.ItemType == ListItemType.Header) // Display Header Item
			{
				// Subject, Status, Type and CreateDate titles come from the metadata display names
				// for the current user; only cell 0 uses the resource file.
				CRMMetaDataManager fields = new CRMMetaDataManager((ICRMUser) ((alsaLixPage)this.Page).User);
				TableCell cell = null;
				CRMWebResourceManager resource = (Page as alsaLixPage).Resources;

				cell = ((DataGridItem)e.Item).Cells[0];
				if(cell!=null)
					cell.Text = "&nbsp;" + resource.GetString("Header.Action");
				cell = ((DataGridItem)e.Item).Cells[1];
				if(cell!=null)
					cell.Text = "&nbsp;" + fields.FindPropertyIncludingStatic(typeof(Case).FullName, "Subject").DisplayName;
				cell = ((DataGridItem)e.Item).Cells[2];
				if(cell!=null)
					cell.Text = "&nbsp;" + fields.FindPropertyIncludingStatic(typeof(Case).FullName, "Status").DisplayName;
				cell = ((DataGridItem)e.Item).Cells[3];
				if(cell!=null)
					cell.Text = "&nbsp;" + fields.FindPropertyIncludingStatic(typeof(Case).FullName, "Type").DisplayName;
				cell = ((DataGridItem)e.Item).Cells[4];
				if(cell!=null)
					cell.Text = "&nbsp;" + fields.FindPropertyIncludingStatic(typeof(Case).FullName, "CreateDate").DisplayName;
			}
		}

		private int CompactDataGridSize = 5;
		/// <summary>
		/// This is the owner passed to LoadData, whose edit rights decide whether per-row delete
		/// buttons stay visible.
		/// </summary>
		protected BusinessObject _ownerBO = null; // to indicate who is the owner
	}
}
