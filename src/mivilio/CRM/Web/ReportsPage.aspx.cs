/*
 * Lists the reports the signed-in user may run, grouped by business object type into seven
 * sections. Page_Load redirects anonymous users and calls HideControls, which sets each section's
 * visibility from the user's access rights. It then routes each report found by its BOType to one
 * section's table. InsertReport appends a row there that links to vrep.aspx with the report's ID.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using mivilio.CRM.Data;
using mivilio.CRM.Data.View;
using mivilio.CRM.Security;
using mivilio.CRM.Web.UI;
using mivilio.CRM.Web.utils;

namespace mivilio.CRM.Web
{
	public class ReportsPage : alsaLixPage
	{
		protected mivilio.CRM.Web.UserControls.NavigationTabs _navTabs;
		protected System.Web.UI.WebControls.Label _lblReports;
		/// <summary>
		/// Each section is a table row that holds a caption label and a table that InsertReport
		/// fills; hiding the row also hides every report inside it.
		/// </summary>
		protected System.Web.UI.HtmlControls.HtmlTableRow _accountReports;
		protected System.Web.UI.WebControls.Label _lblAccountsRPT;
		protected System.Web.UI.WebControls.Table _tblAccountReports;
		protected System.Web.UI.HtmlControls.HtmlTableRow _contactReports;
		protected System.Web.UI.WebControls.Label _lblContactsRPT;
		protected System.Web.UI.WebControls.Table _tblContactReports;
		protected System.Web.UI.HtmlControls.HtmlTableRow _leadReports;
		protected System.Web.UI.WebControls.Label _lblLeadsRPT;
		protected System.Web.UI.WebControls.Table _tblLeadReports;
		protected System.Web.UI.HtmlControls.HtmlTableRow _opportunityReports;
		protected System.Web.UI.WebControls.Label _lblOpportunityRPT;
		protected System.Web.UI.WebControls.Table _tblOpportunityReports;
		protected System.Web.UI.HtmlControls.HtmlTableRow _orderReports;
		protected System.Web.UI.WebControls.Label _lblOrderRPT;
		protected System.Web.UI.WebControls.Table _tblOrderReports;
		protected System.Web.UI.HtmlControls.HtmlTableRow _caseReports;
		protected System.Web.UI.WebControls.Label _lblCaseRPT;
		protected System.Web.UI.WebControls.Table _tblCaseReports;
		protected System.Web.UI.HtmlControls.HtmlTableRow _activityReports;
		protected System.Web.UI.WebControls.Label _lblActivityRPT;
		protected System.Web.UI.WebControls.Table _tblActivityReports;

		private void Page_Load(object sender, EventArgs e)
		{
			// Response.Redirect ends the response, so nothing below runs for anonymous users.
			if(!this.User.Identity.IsAuthenticated)
				this.Response.Redirect("../user/logon.aspx");
			
			this.HideControls(this.User);

			var reports = Report.Find(this.User, true);
			foreach(Report rept in reports)
			{
				// Reports whose BOType matches none of the cases below are not placed in any
				// section.
				switch(rept.BOType)
				{
					case "mivilio.CRM.Data.Account":
						this.InsertReport(this._tblAccountReports, rept);
						break;
					case "mivilio.CRM.Data.Contact":
						this.InsertReport(this._tblContactReports, rept);
						break;
					case "mivilio.CRM.Data.Lead":
						this.InsertReport(this._tblLeadReports, rept);
						break;
					case "mivilio.CRM.Data.Opportunity":
						this.InsertReport(this._tblOpportunityReports, rept);
						break;
					case "mivilio.CRM.Data.Order":
						this.InsertReport(this._tblOrderReports, rept);
						break;
					case "mivilio.CRM.Data.Case":
						this.InsertReport(this._tblCaseReports, rept);
						break;
					// Task reports go into the activity section, which HideControls shows only to
					// team leaders and administrators.
					case "mivilio.CRM.Data.Task":
						this.InsertReport(this._tblActivityReports, rept);
						break;
				}
			}

			if(!this.IsPostBack)
				this._navTabs.SelectTab(typeof(Report));
		}

		private void HideControls(ICRMUser user)
		{
			this._leadReports.Visible = UserActions.CanAccess(user, "Lead");
			this._accountReports.Visible = UserActions.CanAccess(user, "Account");
			this._contactReports.Visible = UserActions.CanAccess(user, "Contact");
			this._opportunityReports.Visible =  UserActions.CanAccess(user, "Opportunity");
			this._caseReports.Visible = UserActions.CanAccess(user, "Case");
			this._orderReports.Visible = UserActions.CanAccess(user, "Order");
			// Activity access depends on role, not on CanAccess, which matches the Task/Event rule
			// checked on the report viewer page.
			this._activityReports.Visible = this.User.IsTeamLeader || this.User.IsAdministrator;
		}

		private void InsertReport(Table table, Report report)
		{
			TableCell tdImage = new TableCell();
			tdImage.Width = Unit.Pixel(8);
			HtmlImage image = new HtmlImage();
			image.Border = 0;
			// ResolveUrl maps the application-relative path, so the image resolves wherever the
			// page sits.
			image.Src = this.Page.ResolveUrl("~/styles/default/media/arrow.gif");
			tdImage.Controls.Add(image);

			TableCell tdName = new TableCell();
			HyperLink link = new HyperLink();
			// The UniqueID is URL-encoded so it stays a single query string value.
			link.NavigateUrl = "vrep.aspx?id="+this.Server.UrlEncode(report.UniqueID);
			// HyperLink and Label render Text without encoding, so the name and description are
			// HTML-encoded here.
			link.Text = this.Server.HtmlEncode(report.Name);
			link.CssClass = "linkContent";

			tdName.Controls.Add(link);

			Label lbl = new Label();
			lbl.Text=" - "+this.Server.HtmlEncode(report.Description);
			lbl.CssClass = "content";
			tdName.Controls.Add(lbl);

			// Each report adds one two-cell row: an 8-pixel arrow column, then the name link
			// followed by " - " and the description.
			TableRow tr = new TableRow();
			tr.Cells.Add(tdImage);
			tr.Cells.Add(tdName);
			table.Rows.Add(tr);
		}

		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// InitializeComponent runs first so the Load handler is attached before base
			// initialisation continues.
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.Load += new System.EventHandler(this.Page_Load);
		}
	}
}
