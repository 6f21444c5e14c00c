/*
 * Builds the quick-create panel. On the first request, Page_Load points each entity link at its
 * add page and each icon at its button image. It then asks UserActions.CanAdd about the current
 * user and hides the row of each entity type that user may not add. A flag set along the way
 * decides whether the three header rows stay visible. Nothing runs on postback, so links, images
 * and row visibility rely on view state carried over from the first request.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using mivilio.CRM.Data;
using mivilio.CRM.Security;
using mivilio.CRM.Web.UI;
using mivilio.CRM.Web.utils;

namespace mivilio.CRM.Web.UserControls
{
	/// <summary>
	/// Summary description for Toolbox.
	/// </summary>
	public class Toolbox : System.Web.UI.UserControl
	{
		/// <summary>
		/// Fields come in row, icon and link groups, one group per entity type; Page_Load fills the
		/// icon and link and may hide the row. The three _rowCreateNr rows frame the list and are
		/// switched on or off together.
		/// </summary>
		protected System.Web.UI.WebControls.Label lblCreate;
		protected System.Web.UI.HtmlControls.HtmlTableRow _rowCreateNr1;
		protected System.Web.UI.HtmlControls.HtmlTableRow _rowCreateNr2;
		protected System.Web.UI.HtmlControls.HtmlTableRow _rowCreateNr3;
		protected System.Web.UI.HtmlControls.HtmlTableRow _rowAccount;
		protected System.Web.UI.WebControls.Image _imgAccountIcon;
		protected System.Web.UI.WebControls.HyperLink _hlkNewAccount;
		protected System.Web.UI.HtmlControls.HtmlTableRow _rowContact;
		protected System.Web.UI.WebControls.Image _imgContactIcon;
		protected System.Web.UI.WebControls.HyperLink _hlkNewContact;
		protected System.Web.UI.HtmlControls.HtmlTableRow _rowLead;
		protected System.Web.UI.WebControls.Image _imgLeadIcon;
		protected System.Web.UI.WebControls.HyperLink _hlkNewLead;
		protected System.Web.UI.HtmlControls.HtmlTableRow _rowCampaign;
		protected System.Web.UI.WebControls.Image _imgCampaignIcon;
		protected System.Web.UI.WebControls.HyperLink _hlkNewCampaign;
		protected System.Web.UI.HtmlControls.HtmlTableRow _rowTask;
		protected System.Web.UI.WebControls.Image _imgTaskIcon;
		protected System.Web.UI.WebControls.HyperLink _hlkNewTask;
		protected System.Web.UI.HtmlControls.HtmlTableRow _rowOpportunity;
		protected System.Web.UI.WebControls.Image _imgOpportunityIcon;
		protected System.Web.UI.WebControls.HyperLink _hlkNewOpportunity;
		protected System.Web.UI.HtmlControls.HtmlTableRow _rowOrder;
		protected System.Web.UI.WebControls.Image _imgOrderIcon;
		protected System.Web.UI.WebControls.HyperLink _hlkNewOrder;
		protected System.Web.UI.HtmlControls.HtmlTableRow _rowCase;
		protected System.Web.UI.WebControls.Image _imgCaseIcon;
		protected System.Web.UI.WebControls.HyperLink _hlkNewCase;
		protected System.Web.UI.HtmlControls.HtmlTableRow _rowProduct;
		protected System.Web.UI.WebControls.Image _imgProductIcon;
		protected System.Web.UI.WebControls.HyperLink _hlkNewProduct;
		protected System.Web.UI.HtmlControls.HtmlTableRow _rowDocument;
		protected System.Web.UI.WebControls.Image _imgDocumentIcon;
		protected System.Web.UI.WebControls.HyperLink _hlkNewDocument;

		private void Page_Load(object sender, System.EventArgs e)
		{
			// Everything below is set only on the first load; on postback the control keeps
			// whatever view state restored from that request.
			if (!IsPostBack)
			{
                // Most types share the generic add page and pass the type name in bot; Task and
                // Document use their own pages and carry no bot value.
                _hlkNewAccount.NavigateUrl = Page.ResolveUrl("~/aebo.aspx?bot=Account");
                _hlkNewContact.NavigateUrl = Page.ResolveUrl("~/aebo.aspx?bot=Contact");
                _hlkNewLead.NavigateUrl = Page.ResolveUrl("~/aebo.aspx?bot=Lead");
                _hlkNewCampaign.NavigateUrl = Page.ResolveUrl("~/aebo.aspx?bot=Campaign");
                _hlkNewTask.NavigateUrl = Page.ResolveUrl("~/addedittask.aspx");
                _hlkNewOpportunity.NavigateUrl = Page.ResolveUrl("~/aebo.aspx?bot=Opportunity");
                _hlkNewOrder.NavigateUrl = Page.ResolveUrl("~/aebo.aspx?bot=Order");
                _hlkNewCase.NavigateUrl = Page.ResolveUrl("~/aebo.aspx?bot=Case");
                _hlkNewProduct.NavigateUrl = Page.ResolveUrl("~/aebo.aspx?bot=Product");
                _hlkNewDocument.NavigateUrl = Page.ResolveUrl("~/doc/documentupload.aspx");

                // Icon paths are fixed to the default style folder and are resolved from the
                // application root.
                _imgAccountIcon.ImageUrl = Page.ResolveUrl("~/styles/default/media/but_account.gif");
                _imgContactIcon.ImageUrl = Page.ResolveUrl("~/styles/default/media/but_contact.gif");
                _imgLeadIcon.ImageUrl = Page.ResolveUrl("~/styles/default/media/but_lead.gif");
                _imgCampaignIcon.ImageUrl = Page.ResolveUrl("~/styles/default/media/but_campaign.gif");
                _imgTaskIcon.ImageUrl = Page.ResolveUrl("~/styles/default/media/but_task.gif");
                _imgOpportunityIcon.ImageUrl = Page.ResolveUrl("~/styles/default/media/but_opportunity.gif");
                _imgOrderIcon.ImageUrl = Page.ResolveUrl("~/styles/default/media/but_order.gif");
                _imgCaseIcon.ImageUrl = Page.ResolveUrl("~/styles/default/media/but_case.gif");
                _imgProductIcon.ImageUrl = Page.ResolveUrl("~/styles/default/media/but_product.gif");
                _imgDocumentIcon.ImageUrl = Page.ResolveUrl("~/styles/default/media/but_document.gif");

                // The cast needs the hosting page to be an alsaLixPage; any other page type makes
                // it throw.
                ICRMUser user = ((alsaLixPage)Page).User as ICRMUser;
                // Starts true and is cleared by the first type the user can add, so it stays true
                // only if each of the nine checks below fails.
                bool areAllRowsHidden = true;

                // Each line either hides its row or clears the flag, so their order does not
                // matter. Example: a user allowed only Lead and Case keeps those two rows, the
                // other seven are hidden, and the flag ends false.
                if (!UserActions.CanAdd(user, "Account")) _rowAccount.Visible = false; else areAllRowsHidden = false;
                if (!UserActions.CanAdd(user, "Contact")) _rowContact.Visible = false; else areAllRowsHidden = false;
                if (!UserActions.CanAdd(user, "Lead")) _rowLead.Visible = false; else areAllRowsHidden = false;
                if (!UserActions.CanAdd(user, "Campaign")) _rowCampaign.Visible = false; else areAllRowsHidden = false;
                if (!UserActions.CanAdd(user, "Opportunity")) _rowOpportunity.Visible = false; else areAllRowsHidden = false;
                if (!UserActions.CanAdd(user, "Order")) _rowOrder.Visible = false; else areAllRowsHidden = false;
                if (!UserActions.CanAdd(user, "Case")) _rowCase.Visible = false; else areAllRowsHidden = false;
                if (!UserActions.CanAdd(user, "Product")) _rowProduct.Visible = false; else areAllRowsHidden = false;
                if (!UserActions.CanAdd(user, "Document")) _rowDocument.Visible = false; else areAllRowsHidden = false;

                // The header rows are shown when at least one checked row remains, and hidden
                // together when none of the nine types can be added.
                _rowCreateNr1.Visible = !areAllRowsHidden;
                _rowCreateNr2.Visible = !areAllRowsHidden;
                _rowCreateNr3.Visible = !areAllRowsHidden;
            }
		}

		#region Web Form Designer generated code
		/// <summary>
		/// InitializeComponent attaches Page_Load to Load; without it the toolbox keeps its markup
		/// defaults and no permission filtering takes place.
		/// </summary>
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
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

		private void _lnkSignOut_Click(object sender, System.EventArgs e)
		{
			((alsaLixPage) Page).Logout();
			Response.Redirect("./user/logon.aspx");
		}
	}
}
