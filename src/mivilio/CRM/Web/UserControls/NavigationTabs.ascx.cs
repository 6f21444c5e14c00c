/*
 * Builds a tab strip for moving between the CRM's main areas and redirects the browser when a tab
 * is clicked. On the first request Page_Load adds eleven tabs in a fixed order, Home at index 0
 * through Documents at index 10. It captions them from the application-wide resource manager and
 * hides each business-object tab the user may not access. SelectTab and SelectedTabIndex work
 * purely by index, so they depend on that build order. Hidden tabs still take up their index,
 * which keeps the mapping the same whatever the user's rights.
 */
namespace mivilio.CRM.Web.UserControls
{
    using System;
    using System.ComponentModel;
    using System.Data;

    using System.Web;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;

    using mivilio.CRM.Data;
    using mivilio.CRM.Data.View;
    using mivilio.CRM.Web.UI;
    using mivilio.CRM.Web.utils;
    using mivilio.CRM.Security;

    public class NavigationTabs : System.Web.UI.UserControl
    {
        #region Web Form Designer generated variables
        /// <summary>
        /// Resource manager taken from application state on each load, unlike the footer, which
        /// reads the page's Resources. It is only used while the tabs are built.
        /// </summary>
        private mivilio.CRM.Web.UI.CRMWebResourceManager Res;

        /// <summary>
        /// Tab strip filled in Page_Load; SelectTab relies on the index positions of its tabs.
        /// </summary>
        protected Telerik.WebControls.RadTabStrip _radTabStrip;

        #endregion Web Form Designer generated variables

        private void Page_Load(object sender, System.EventArgs e)
        {
            // Fetched outside the IsPostBack guard. If nothing is stored under ResourceManager,
            // Res is null and the first GetString call below throws.
            Res = Application["ResourceManager"] as mivilio.CRM.Web.UI.CRMWebResourceManager;
            if (!IsPostBack)
            {
                // The hosting page must be an alsaLixPage. The user is later checked against the
                // short type name of each data class, for example "Account".
                ICRMUser user = (Page as alsaLixPage).User as ICRMUser;

                // Home is index 0 and gets no rights check.
                Telerik.WebControls.Tab tab = new Telerik.WebControls.Tab(Res.GetString("Navigation.Home"), "home");
                tab.NavigateUrl = Page.ResolveUrl("~/default.aspx");
                _radTabStrip.Tabs.Add(tab);

                tab = new Telerik.WebControls.Tab(Res.GetString("Navigation.Accounts"), "accounts");
                tab.NavigateUrl = Page.ResolveUrl("~/vbos.aspx?bot=Account");
                _radTabStrip.Tabs.Add(tab);
                // Visible is set after Add, so a denied tab still occupies index 1 and the later
                // indexes do not shift.
                tab.Visible = UserActions.CanAccess(user, typeof(mivilio.CRM.Data.Account).Name);

                tab = new Telerik.WebControls.Tab(Res.GetString("Navigation.Contacts"), "contacts");
                tab.NavigateUrl = Page.ResolveUrl("~/vbos.aspx?bot=Contact");
                _radTabStrip.Tabs.Add(tab);
                tab.Visible = UserActions.CanAccess(user, typeof(mivilio.CRM.Data.Contact).Name);

                tab = new Telerik.WebControls.Tab(Res.GetString("Navigation.Leads"), "leads");
                tab.NavigateUrl = Page.ResolveUrl("~/vbos.aspx?bot=Lead");
                _radTabStrip.Tabs.Add(tab);
                tab.Visible = UserActions.CanAccess(user, typeof(mivilio.CRM.Data.Lead).Name);

                tab = new Telerik.WebControls.Tab(Res.GetString("Navigation.Campaigns"), "campaigns");
                tab.NavigateUrl = Page.ResolveUrl("~/vbos.aspx?bot=Campaign");
                _radTabStrip.Tabs.Add(tab);
                tab.Visible = UserActions.CanAccess(user, typeof(mivilio.CRM.Data.Campaign).Name);

                tab = new Telerik.WebControls.Tab(Res.GetString("Navigation.Opportunities"), "opportunities");
                tab.NavigateUrl = Page.ResolveUrl("~/vbos.aspx?bot=Opportunity");
                _radTabStrip.Tabs.Add(tab);
                tab.Visible = UserActions.CanAccess(user, typeof(mivilio.CRM.Data.Opportunity).Name);

                tab = new Telerik.WebControls.Tab(Res.GetString("Navigation.Orders"), "orders");
                tab.NavigateUrl = Page.ResolveUrl("~/vbos.aspx?bot=Order");
                _radTabStrip.Tabs.Add(tab);
                tab.Visible = UserActions.CanAccess(user, typeof(mivilio.CRM.Data.Order).Name);

                tab = new Telerik.WebControls.Tab(Res.GetString("Navigation.Cases"), "cases");
                tab.NavigateUrl = Page.ResolveUrl("~/vbos.aspx?bot=Case");
                _radTabStrip.Tabs.Add(tab);
                tab.Visible = UserActions.CanAccess(user, typeof(mivilio.CRM.Data.Case).Name);

                tab = new Telerik.WebControls.Tab(Res.GetString("Navigation.Products"), "products");
                tab.NavigateUrl = Page.ResolveUrl("~/vbos.aspx?bot=Product");
                _radTabStrip.Tabs.Add(tab);
                tab.Visible = UserActions.CanAccess(user, typeof(mivilio.CRM.Data.Product).Name);

                // Reports, at index 9, gets no rights check here, unlike its neighbours.
                tab = new Telerik.WebControls.Tab(Res.GetString("Navigation.Reports"), "reports");
                tab.NavigateUrl = Page.ResolveUrl("~/rep/reports.aspx");
                _radTabStrip.Tabs.Add(tab);

                tab = new Telerik.WebControls.Tab(Res.GetString("Navigation.Documents"), "documents");
                tab.NavigateUrl = Page.ResolveUrl("~/doc/documents.aspx");
                _radTabStrip.Tabs.Add(tab);
                tab.Visible = UserActions.CanAccess(user, typeof(mivilio.CRM.Data.Document).Name);
            }
        }
        #region Web Form Designer generated code
        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            // InitializeComponent wires TabClick and Load before base initialization runs.
            base.OnInit(e);
        }

        /// <summary>
        ///		Required method for Designer support - do not modify
        ///		the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this._radTabStrip.TabClick += new Telerik.WebControls.TabStripEventHandler(this._radTabStrip_TabClick);
            this.Load += new System.EventHandler(this.Page_Load);

        }
        #endregion

        private void _radTabStrip_TabClick(object sender, Telerik.WebControls.TabStripEventArgs e)
        {
            // Redirects with endResponse true, so the rest of the page's processing for this
            // postback is stopped once the tab is clicked.
            Response.Redirect(e.Tab.NavigateUrl, true);
        }

        /// <summary>
        /// Gets or sets the selected RadTab index
        /// </summary>
        [Browsable(true)]
        public int SelectedTabIndex
        {
            // Writes straight through to the strip. A meaningful value is an index from the build
            // order, 0 for Home up to 10 for Documents, or -1 as SelectTab uses for an unknown
            // type.
            set
            {
                _radTabStrip.SelectedIndex = value;
            }

            get
            {
                return _radTabStrip.SelectedIndex;
            }
        }


        /// <summary>
        /// Selects the nav tab that corresponds to the supplied business object type.
        /// </summary>
        public void SelectTab(Type boType)
        {
            // Maps a data class to its tab index. For example, typeof(Order) gives 6, the seventh
            // tab added in Page_Load, and Report gives 9. Any type not listed, including null,
            // falls through to -1.
            if (boType == typeof(mivilio.CRM.Data.Account))
                _radTabStrip.SelectedIndex = 1;
            else if (boType == typeof(mivilio.CRM.Data.Contact))
                _radTabStrip.SelectedIndex = 2;
            else if (boType == typeof(mivilio.CRM.Data.Lead))
                _radTabStrip.SelectedIndex = 3;
            else if (boType == typeof(mivilio.CRM.Data.Campaign))
                _radTabStrip.SelectedIndex = 4;
            else if (boType == typeof(mivilio.CRM.Data.Opportunity))
                _radTabStrip.SelectedIndex = 5;
            else if (boType == typeof(mivilio.CRM.Data.Order))
                _radTabStrip.SelectedIndex = 6;
            else if (boType == typeof(mivilio.CRM.Data.Case))
                _radTabStrip.SelectedIndex = 7;
            else if (boType == typeof(mivilio.CRM.Data.Product))
                _radTabStrip.SelectedIndex = 8;
            else if (boType == typeof(mivilio.CRM.Data.View.Report))
                _radTabStrip.SelectedIndex = 9;
            else if (boType == typeof(mivilio.CRM.Data.Document))
                _radTabStrip.SelectedIndex = 10;
            else
                _radTabStrip.SelectedIndex = -1;
        }
	}
}
