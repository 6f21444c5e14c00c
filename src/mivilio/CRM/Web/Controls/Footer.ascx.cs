/*
 * Fills a footer navigation bar on the first request. Link captions come from the hosting page's
 * resource manager, link targets are resolved from app-relative paths, and each business-object
 * cell is shown or hidden by the current user's access rights. After every cell's visibility is
 * decided, the visible cells of the row are counted and that count becomes the column span of the
 * about cell, so the layout follows the user's rights. The hosting page must be an alsaLixPage,
 * because both the resources and the user are read through that cast.
 */
namespace mivilio.CRM.Web.Controls
{
    using System;
    using System.Data;
    using System.Web;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    
    using mivilio.CRM.Security;
    
    using mivilio.CRM.Web.UI;
    using mivilio.CRM.Web.utils;
    using mivilio.CRM.Web.Controls;
    
    public class Footer : System.Web.UI.UserControl
    {
        /// <summary>
        /// Footer links. Page_Load sets each one's caption and URL, while the enclosing cells below
        /// decide whether the link shows at all.
        /// </summary>
        protected System.Web.UI.WebControls.HyperLink _hlkHome;
        protected System.Web.UI.WebControls.HyperLink _hlkAccounts;
        protected System.Web.UI.WebControls.HyperLink _hlkContacts;
        protected System.Web.UI.WebControls.HyperLink _hlkLeads;
        protected System.Web.UI.WebControls.HyperLink _hlkOpportunities;
        protected System.Web.UI.WebControls.HyperLink _hlkOrders;
        protected System.Web.UI.WebControls.HyperLink _hlkCases;
        protected System.Web.UI.WebControls.HyperLink _hlkProducts;
        protected System.Web.UI.WebControls.HyperLink _hlkReports;
        protected System.Web.UI.WebControls.HyperLink _hlkDocuments;
        protected System.Web.UI.WebControls.HyperLink _hlkCampaigns;
        protected System.Web.UI.WebControls.Label _lblRightsReserved;
        /// <summary>
        /// Cells wrapping the links, whose Visible flag Page_Load sets from the user's rights.
        /// _cellReports and _cellAbout are never hidden by this code, so they keep whatever the
        /// markup gives them.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlTableCell _cellAccounts;
        protected System.Web.UI.HtmlControls.HtmlTableCell _cellContacts;
        protected System.Web.UI.HtmlControls.HtmlTableCell _cellLeads;
        protected System.Web.UI.HtmlControls.HtmlTableCell _cellCampaigns;
        protected System.Web.UI.HtmlControls.HtmlTableCell _cellOpportunities;
        protected System.Web.UI.HtmlControls.HtmlTableCell _cellOrders;
        protected System.Web.UI.HtmlControls.HtmlTableCell _cellCases;
        protected System.Web.UI.HtmlControls.HtmlTableCell _cellProducts;
        protected System.Web.UI.HtmlControls.HtmlTableCell _cellReports;
        protected System.Web.UI.HtmlControls.HtmlTableCell _cellDocuments;
        protected System.Web.UI.HtmlControls.HtmlTableCell _cellAbout;
        /// <summary>
        /// Row whose visible cells are counted to size _cellAbout.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlTableRow _boRow;
        protected System.Web.UI.WebControls.HyperLink _hlkMivilioSystems;
		

		
		/// <summary>
		/// All work sits behind the IsPostBack guard, so it runs only on the first request. Order
		/// matters: the cell count must come after every Visible assignment.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			if (!IsPostBack)
			{
                // Language
                CRMWebResourceManager Res = (Page as alsaLixPage).Resources;
                // If the page is not an alsaLixPage the cast yields null and this line throws.
                _hlkHome.Text = Res.GetString("Navigation.Home");
                _hlkAccounts.Text = Res.GetString("Navigation.Accounts");
                _hlkContacts.Text = Res.GetString("Navigation.Contacts");
                _hlkLeads.Text = Res.GetString("Navigation.Leads");
                _hlkCampaigns.Text = Res.GetString("Navigation.Campaigns");
                _hlkOpportunities.Text = Res.GetString("Navigation.Opportunities");
                _hlkOrders.Text = Res.GetString("Navigation.Orders");
                _hlkCases.Text = Res.GetString("Navigation.Cases");
                _hlkProducts.Text = Res.GetString("Navigation.Products");
                _hlkReports.Text = Res.GetString("Navigation.Reports");
                _hlkDocuments.Text = Res.GetString("Navigation.Documents");

				// ResolveUrl turns the ~ prefix into a path from the application root, so the
				// links work from pages in subfolders such as rep or doc.
				_hlkHome.NavigateUrl = Page.ResolveUrl("~/default.aspx");
				_hlkAccounts.NavigateUrl = Page.ResolveUrl("~/vbos.aspx?bot=Account");
				_hlkContacts.NavigateUrl = Page.ResolveUrl("~/vbos.aspx?bot=Contact");
				_hlkLeads.NavigateUrl = Page.ResolveUrl("~/vbos.aspx?bot=Lead");
                _hlkCampaigns.NavigateUrl = Page.ResolveUrl("~/vbos.aspx?bot=Campaign");
				_hlkOpportunities.NavigateUrl = Page.ResolveUrl("~/vbos.aspx?bot=Opportunity");
                _hlkOrders.NavigateUrl = Page.ResolveUrl("~/vbos.aspx?bot=Order");
                _hlkCases.NavigateUrl = Page.ResolveUrl("~/vbos.aspx?bot=Case");
                _hlkProducts.NavigateUrl = Page.ResolveUrl("~/vbos.aspx?bot=Product");
                _hlkReports.NavigateUrl = Page.ResolveUrl("~/rep/reports.aspx");
                _hlkDocuments.NavigateUrl = Page.ResolveUrl("~/doc/documents.aspx");

                // Rights are checked by passing the user together with the short type name of each
                // data class, for example "Account". The user is null if the page's User is not an
                // ICRMUser, and it is passed on unchanged.
                ICRMUser user = (Page as alsaLixPage).User as ICRMUser;
                // Set visibility depending on user rights
                _cellAccounts.Visible = UserActions.CanAccess(user, typeof(mivilio.CRM.Data.Account).Name);
                // _cellReports has no line here, so reports stay governed by the markup alone.
                _cellContacts.Visible = UserActions.CanAccess(user, typeof(mivilio.CRM.Data.Contact).Name);
                _cellLeads.Visible = UserActions.CanAccess(user, typeof(mivilio.CRM.Data.Lead).Name);
                _cellCampaigns.Visible = UserActions.CanAccess(user, typeof(mivilio.CRM.Data.Campaign).Name);
                _cellOpportunities.Visible = UserActions.CanAccess(user, typeof(mivilio.CRM.Data.Opportunity).Name);
                _cellOrders.Visible = UserActions.CanAccess(user, typeof(mivilio.CRM.Data.Order).Name);
                _cellCases.Visible = UserActions.CanAccess(user, typeof(mivilio.CRM.Data.Case).Name);
                _cellProducts.Visible = UserActions.CanAccess(user, typeof(mivilio.CRM.Data.Product).Name);
                _cellDocuments.Visible = UserActions.CanAccess(user, typeof(mivilio.CRM.Data.Document).Name);

                // Count visible controls
                int visibleControls = 0;
                // The count runs after all Visible assignments. For example, if the row holds six
                // cells and the user lacks rights to two, visibleControls ends at 4 and _cellAbout
                // spans 4 columns.
                for (int i = 0; i < _boRow.Cells.Count; i++)
                    if (_boRow.Cells[i].Visible)
                        visibleControls++;

                // Set colspan
                _cellAbout.ColSpan = visibleControls;
			}			
		}
		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// InitializeComponent runs first so Page_Load is attached to Load before base
			// initialization continues.
			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
            this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

	}
}
