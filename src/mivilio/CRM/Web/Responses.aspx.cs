/*
 * Lists survey responses for the signed-in user through a saved view picked from a drop-down,
 * binds them to a paged DataGrid, and deletes either single records or all checked rows on the
 * page. Page_Load fills the view list and binds the grid only on the first request; on postbacks,
 * each event handler rebuilds the list itself. The chosen view key is kept in session state under
 * a key used only by this page, so returning to the page reopens the same view. Every change to
 * the data or the view ends with LoadResponsesList, which runs the current view's query again.
 */
using System;
using System.Data;
using System.Text;
using System.Xml.XPath;
using System.Xml.Xsl;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using mivilio.CRM.Data;
using mivilio.CRM.Data.View;
using mivilio.CRM.Web.UI;
using mivilio.CRM.Data.Collections;

namespace mivilio.CRM.Web
{
	public class Responses : mivilio.CRM.Web.UI.alsaLixPage
	{
		// tools panel
		protected System.Web.UI.WebControls.Label _lblViewResponses;
		protected System.Web.UI.WebControls.Label _lblSelectView;
		protected System.Web.UI.WebControls.DropDownList _ddlViews;
		protected System.Web.UI.WebControls.LinkButton _btnEditView;
		protected System.Web.UI.WebControls.LinkButton _btnCreateView;

		//reports panel
		protected System.Web.UI.WebControls.Label _lblResponsesCount;
		protected System.Web.UI.WebControls.DataGrid _dgResponses;
		protected System.Web.UI.WebControls.HyperLink _hlkCheckAll;
		protected System.Web.UI.WebControls.HyperLink _hlkClearAll;
		protected System.Web.UI.WebControls.LinkButton _lbtDeleteSelected;
		protected System.Web.UI.WebControls.Label _lblTools;
		protected System.Web.UI.WebControls.HyperLink _hlkMassEmail;
		protected System.Web.UI.WebControls.HyperLink _hlkNewTool;
				
		/// <summary>
		/// Sends unauthenticated users to the logon page. On the first request it then fills the
		/// view list, picks the view to show and binds the grid.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
            if (!this.User.Identity.IsAuthenticated) 
                Response.Redirect("./user/logon.aspx");

			// The confirm prompt is attached on every request, so the bulk delete posts back only
			// if the user accepts it.
			_lbtDeleteSelected.Attributes.Add("onclick","return window.confirm('Are you sure?')");			

			if (!IsPostBack)
			{
				_hlkMassEmail.NavigateUrl = Page.ResolveUrl("~/admin/email/massemail.aspx") + "?bot=SurveyResponse";

				//load the saved searches for this BO
				UIHelpers._LoadDDL(ref _ddlViews, mivilio.CRM.Data.View.Report.Find(this.User, "mivilio.CRM.Data.SurveyResponse", false));
				
				// At least one saved view is required; with none, the page fails here instead of
				// running an empty query.
				if (_ddlViews.Items.Count == 0) throw new Exception("The user should have at least one View defined for this BO type!");

				//show the active User view
				if (ActiveUserView.Length > 0 &&
					_ddlViews.Items.FindByValue(ActiveUserView) != null)
					_ddlViews.SelectedValue = ActiveUserView;

				// Only an empty session value is replaced by the list's current selection; a
				// non-empty value is kept even when the list did not contain it.
				if (ActiveUserView.Length == 0)
					ActiveUserView = _ddlViews.SelectedItem.Value;

				//check to see if we have to open a new search criteria, or we already have it computed
				String src = Request["src"];
				// When the request carries an src value, the view is not loaded here and the grid
				// uses whatever CurrentView already holds.
				if (src == null) //view from the database
					CurrentView.Load(_ddlViews.SelectedItem.Value);

				this.LoadResponsesList();	
			}
		}

		#region List Handling

		/// <summary>
		/// Runs the current view's query for the user, shows the count and binds the grid; binding
		/// uses the grid's CurrentPageIndex, so callers set it before calling this.
		/// </summary>
		private void LoadResponsesList()
		{
			SurveyResponsesCollection responses = mivilio.CRM.Data.SurveyResponse.Find(this.User, this.CurrentView.FindXml(), false);
			_lblResponsesCount.Text = responses.Count.ToString() + " Responses found.";
			_dgResponses.DataSource = responses;
			_dgResponses.DataBind();
		}
		#endregion

		#region Events

		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			
			this._ddlViews.SelectedIndexChanged += new System.EventHandler(this._ddlViews_SelectedIndexChanged);
			
			this._btnEditView.Click += new System.EventHandler(this._btnEditView_Click);
			this._btnCreateView.Click += new System.EventHandler(this._btnCreateView_Click);			
			
			this._dgResponses.PageIndexChanged += new DataGridPageChangedEventHandler(this._dgResponses_PageIndexChanged);
			this._dgResponses.ItemDataBound += new DataGridItemEventHandler(this._dgResponses_ItemDataBound);
			
			this._lbtDeleteSelected.Click += new EventHandler(_lbtDeleteSelected_Click);

			this.Load += new System.EventHandler(this.Page_Load);
		}
		
		/// <summary>
		/// Stores the requested page and rebinds, because the DataGrid does not move to the new
		/// page by itself.
		/// </summary>
		private void _dgResponses_PageIndexChanged(Object sender, DataGridPageChangedEventArgs e)
		{
			_dgResponses.CurrentPageIndex = e.NewPageIndex;
			LoadResponsesList();
		}

		private void _dgResponses_ItemDataBound(object sender, DataGridItemEventArgs e)
		{
			if ((e.Item.ItemType == ListItemType.Item) ||
				(e.Item.ItemType == ListItemType.AlternatingItem))
			{
				// The delete link is taken as control index 5 of the first cell; the checkbox read
				// by the bulk delete sits at index 1 of the same cell.
				LinkButton lnkDelete = (LinkButton)((TableCell)e.Item.Cells[0]).Controls[5];

				if (lnkDelete != null)
				{
					string _strDel = ((alsaLixPage)this.Page).Resources.GetString("DeleteButton.Confirm");
					// The display name is escaped for a JavaScript string before it replaces {0}
					// in the localized confirm text, so quotes in a name are escaped inside the
					// script.
					_strDel = _strDel.Replace("{0}", HttpUtility.JavaScriptStringEncode(((IBusinessObject)e.Item.DataItem).DisplayName));
					lnkDelete.Attributes.Add("onclick","return window.confirm(" + _strDel + ")");
				}
			}
		}
		
		/// <summary>
		/// Key of the view last chosen on this page, stored per session; an unset value reads as an
		/// empty string.
		/// </summary>
		private string ActiveUserView
		{
			get
			{
				object _stored = (object)Session["ResponseS_ACTIVE_USERVIEW"];
				return _stored == null 
					? string.Empty 
					: (string)_stored;
			}
			set
			{
				Session["ResponseS_ACTIVE_USERVIEW"] = value;
			}
		}
		
		/// <summary>
		/// Saves the new choice, loads that view and resets to the first page, since the old page
		/// index may not exist in the new result set.
		/// </summary>
		private void _ddlViews_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			DropDownList _ddlViews = (DropDownList)sender;
			ActiveUserView = _ddlViews.SelectedItem.Value;

			//should load from cache...
			CurrentView.Load(ActiveUserView);

			_dgResponses.CurrentPageIndex = 0;
			LoadResponsesList();
		}

		/// <summary>
		/// Removes the record whose key is the command argument, then rebuilds the list so the
		/// removed row disappears.
		/// </summary>
		public void DeleteItem_Command(object sender, CommandEventArgs e)
		{
			try
			{
				mivilio.CRM.Data.SurveyResponse.Remove(this.User, e.CommandArgument.ToString());
			}
			catch (Exception ee)
			{
				throw ee;
			}
			LoadResponsesList();
		}

		private void _btnEditView_Click(object sender, System.EventArgs e)
		{
			// Opens the view editor on the view now loaded, passing this page in bopage.
			Response.Redirect("addeditview.aspx?bopage=Responses.aspx&id=" + CurrentView.UniqueID);
		}

		private void _btnCreateView_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("addeditview.aspx?bopage=Responses.aspx&bot=mivilio.CRM.Data.SurveyResponse");
		}
		/// <summary>
		/// Removes each checked row on the current page; each checkbox value goes through
		/// UrlDecrypt to give the key that Remove needs.
		/// </summary>
		private void _lbtDeleteSelected_Click(object sender, System.EventArgs e)
		{
			try
			{

				foreach (DataGridItem dgi in _dgResponses.Items)
				{
					HtmlInputCheckBox cb = (HtmlInputCheckBox)(((TableCell)dgi.Cells[0]).Controls[1]);
					if (cb.Checked)
						mivilio.CRM.Data.SurveyResponse.Remove(this.User, this.UrlDecrypt(cb.Value));
				}
			}
			catch (Exception ee)
			{
				throw ee;
			}
			// PageCount still reflects the list from before the delete. On the last page, past the
			// first, the index steps back by one: with 3 pages and index 2 it becomes 1, so the
			// reload does not request a page that may no longer exist.
			if(_dgResponses.CurrentPageIndex > 0 && _dgResponses.CurrentPageIndex >= _dgResponses.PageCount-1) 
				_dgResponses.CurrentPageIndex -= 1;
			LoadResponsesList();
		}
		#endregion
	}
}
