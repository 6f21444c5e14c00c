/*
 * Shows one opportunity, picked by the "id" query value, with edit and delete buttons. It also
 * shows its account link, attachments, open and completed activities, products and notes.
 * Page_Load checks sign-in and the type-level and record-level rights, hides the buttons the user
 * may not use, and builds the delete confirmation. PopulateForm runs on the first request, or when
 * the owner-change control calls back. It loads the opportunity, fills the page and keeps the id
 * in ViewState for the edit and delete handlers.
 */
namespace mivilio.CRM.Web
{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using mivilio.CRM.Security;
	using mivilio.CRM.Data;
	using mivilio.CRM.Web.utils;
	using mivilio.CRM.Web.UserControls;

	/// <summary>
	/// Summary description for ViewOpportunityPage.
	/// </summary>
	public class ViewOpportunityPage : mivilio.CRM.Web.UI.alsaLixPage
	{
		protected System.Web.UI.WebControls.Label _lblViewAccount;
		protected System.Web.UI.WebControls.Label _lblOwner;
		protected System.Web.UI.WebControls.Label _lblCreatedBy;
		protected System.Web.UI.WebControls.Label _lblCreateDate;
		protected System.Web.UI.WebControls.Label _lblLastModifiedBy;
		protected System.Web.UI.WebControls.Label _lblLastModifiedDate;
		protected System.Web.UI.WebControls.Label _lblDescription;
		protected System.Web.UI.WebControls.Button _btnEdit;
		protected System.Web.UI.WebControls.Button _btnDelete;
		protected System.Web.UI.WebControls.Label _lblViewOpportunity;
		protected System.Web.UI.WebControls.Label _lblName;
		protected System.Web.UI.WebControls.HyperLink _hlkOpportunityAccount;
		protected System.Web.UI.WebControls.Label _lblCloseDate;
		protected System.Web.UI.WebControls.Label _lblNextStep;
		protected System.Web.UI.WebControls.Label _lblAmount;
		protected System.Web.UI.WebControls.Label _lblProbability;
		protected System.Web.UI.WebControls.Label _lblCampaignSource;
		protected System.Web.UI.WebControls.Label _lblLeadSource;
		protected System.Web.UI.WebControls.Label _lblOpportunityStage;
		protected System.Web.UI.WebControls.Label _lblOpportunityType;
		protected System.Web.UI.WebControls.Label lblDescription;
		protected System.Web.UI.WebControls.Label lblNextStep;
		protected System.Web.UI.WebControls.Label lblProbability;
		protected System.Web.UI.WebControls.Label lblStage;
		protected System.Web.UI.WebControls.Label lblCloseDate;
		protected System.Web.UI.WebControls.Label lblAmount;
		protected System.Web.UI.WebControls.Label lblLeadSource;
		protected System.Web.UI.WebControls.Label lblType;
		protected System.Web.UI.WebControls.Label lblAccountName;
		protected System.Web.UI.WebControls.Label lblOpportunityName;
		protected System.Web.UI.WebControls.Label lblOpportunityOwner;
		protected System.Web.UI.WebControls.Label lblCreatedBy;
		protected System.Web.UI.WebControls.Label lblModifiedBy;
		protected System.Web.UI.WebControls.Label _lblOpportunityDetail;
		protected AssignedProducts _products;
		protected AssignedDocuments _assignedDocuments;
		protected ActivityHistory _activityHistory;
		protected ActivityOpen _activityOpen;
		protected Notes _notes;
		protected System.Web.UI.WebControls.Label _lblOpportunity;
		protected ChangeOwner changeOwner;
		/// <summary>
		/// Runs on every request. The rights checks come before PopulateForm so that fields are
		/// only filled for a viewable record.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			// With only a URL, Response.Redirect ends the response, so an anonymous request goes
			// no further.
			if (!User.Identity.IsAuthenticated)
				Response.Redirect("./user/logon.aspx");

			UserActions.CheckCanAccess(User, "Opportunity");

			if (Request["id"] != null)
			{
				Opportunity opportunity = new Opportunity(User,Request["id"]);
				UserActions.CheckCanView(User, opportunity);

				//hide the controls
				HideControls(User, opportunity);

				// The name is escaped for JavaScript but not quoted; the resource text has to
				// supply the string syntax around {0}. When the user cancels the dialog, onclick
				// returns false and the delete postback never happens.
				string alertScript = Resources.GetString("DeleteButton.Confirm").Replace("{0}",System.Web.HttpUtility.JavaScriptStringEncode(opportunity.DisplayName));
				_btnDelete.Attributes.Add("onclick","return window.confirm(" + alertScript + ")");
			}

			// This wiring is redone on every load because handler subscriptions are not kept
			// between requests. It lets the owner control refresh the page through PopulateForm
			// after an owner change.
			changeOwner.BOID = Request["id"];
			changeOwner.BOType = "Opportunity";
			changeOwner.ReloadInfoHandler += new ChangeOwner.ReloadInfo(PopulateForm);

			// Button postbacks redirect elsewhere, so the fields only need filling on the first
			// request or through the ChangeOwner callback.
			if (!IsPostBack)
				PopulateForm();
		}

		private void PopulateForm()
		{
			string _opportunityID = Request["id"];
			if (_opportunityID != null)
			{
				// _btnEdit_Click and _btnDelete_Click read the id from here on postback.
				ViewState["ID"] = _opportunityID;
				Opportunity opportunity = new Opportunity(User,_opportunityID);

				_lblViewOpportunity.Text = Server.HtmlEncode(opportunity.Name);
				_lblName.Text = Server.HtmlEncode(opportunity.Name);
				_hlkOpportunityAccount.Text = Server.HtmlEncode(opportunity.Account.Name);
				// The link target uses the account's UniqueID unencoded; only the visible name is
				// HTML-encoded.
				_hlkOpportunityAccount.NavigateUrl = "./viewaccount.aspx?id="+opportunity.Account.UniqueID;

				// decimal.MinValue means "no amount". For example, 1500.50 is shown as text
				// formatted by the current culture, and an unset amount leaves the label empty.
				if (opportunity.Amount != decimal.MinValue)
					_lblAmount.Text = Server.HtmlEncode(opportunity.Amount.ToString());

				// Always shown, even if unset, as a culture-dependent short date with no time
				// part.
				_lblCloseDate.Text = Server.HtmlEncode(opportunity.CloseDate.ToShortDateString());
				_lblNextStep.Text = Server.HtmlEncode(opportunity.NextStep);

				// int.MinValue means "no probability"; any other value, for example 75, is shown
				// as "75".
				if (opportunity.Probability != int.MinValue)
					_lblProbability.Text = Server.HtmlEncode(opportunity.Probability.ToString());

				// Encoding before the replacement keeps the user's text literal while the added
				// <br> tags still render as line breaks.
				_lblDescription.Text = Server.HtmlEncode(opportunity.Description).Replace("\n","<br>");
				_lblLeadSource.Text = Server.HtmlEncode(opportunity.LeadSource);
				_lblOpportunityType.Text = Server.HtmlEncode(opportunity.Type);
				_lblOpportunityStage.Text = Server.HtmlEncode(opportunity.Stage);
				
				// Each date is shown only when it is later than DateTime.MinValue, so an unset
				// date leaves the label blank instead of showing the minimum date.
				if (opportunity.UpdateDate.CompareTo(System.DateTime.MinValue) > 0)
					_lblLastModifiedDate.Text = opportunity.UpdateDate.ToString();
				if (opportunity.CreateDate.CompareTo(System.DateTime.MinValue) > 0)
					_lblCreateDate.Text = opportunity.CreateDate.ToString();

				_lblOwner.Text = Server.HtmlEncode(opportunity.Owner.Name);
				_lblCreatedBy.Text = Server.HtmlEncode(opportunity.CreatedBy.Name);
				_lblLastModifiedBy.Text = Server.HtmlEncode(opportunity.UpdatedBy.Name);

				//Attachments
				_assignedDocuments.LoadData(opportunity.Attachments,opportunity);

				//Open Activities
				_activityOpen.LoadData(opportunity.OpenActivities,opportunity);
			
				//Completed Activities
				_activityHistory.LoadData(opportunity.CompletedActivities,opportunity);

				//Products
				_products.LoadData(opportunity.Products,opportunity);

				//Notes
				_notes.LoadData(opportunity.Notes,opportunity);

				// Records the id, type and name in the base page's recent list; the delete handler
				// removes the same id and type pair.
				AddRecentVisitedBO(opportunity.UniqueID,typeof(Opportunity),opportunity.Name);
			}
			else
				throw new Exception("You should specify an opportunity ID!");
		}

		/// <summary>
		/// Hides a button only when its check fails and never makes one visible, so the markup
		/// decides the visible case.
		/// </summary>
		private void HideControls(ICRMUser _user, Opportunity _opportunity)
		{
			if (!UserActions.CanEdit(_user, _opportunity))
				_btnEdit.Visible = false;
			if (!UserActions.CanDelete(_user, _opportunity))
				_btnDelete.Visible = false;
		}
	
		#region Web Form Designer generated code
		/// <summary>
		/// Attaches the click handlers and Page_Load on every request, before the base Init runs.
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
			this._btnEdit.Click += new System.EventHandler(this._btnEdit_Click);
			this._btnDelete.Click += new System.EventHandler(this._btnDelete_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void _btnEdit_Click(object sender, System.EventArgs e)
		{
			// Passes the stored id to the shared add/edit page.
			Response.Redirect("addeditopportunity.aspx?id=" + (string)ViewState["ID"]);
		}

		private void _btnDelete_Click(object sender, System.EventArgs e)
		{
			// The opportunity is removed first. Its recent-list entry is then dropped so the list
			// does not link to a deleted record, and the browser returns to the opportunities
			// list.
			Opportunity.Remove(User, (string)ViewState["ID"]);
			RemoveRecentVisitedBO((string)ViewState["ID"],typeof(Opportunity));
			Response.Redirect("opportunities.aspx");
		}
	}
}
