/*
 * Runs the add/edit form for a campaign: the first request checks access, fills the type and
 * status lists and, with an ID in the query string, loads that campaign into the controls and
 * keeps it in session. Save and Save-and-New call SaveCampaign, which copies the controls onto the
 * session campaign, or onto a new one, saves it and returns its UniqueID. An empty string means
 * validation or saving failed, and the handlers then leave the user on the form.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using mivilio.CRM.Data;
using mivilio.CRM.Data.MetaData;
using mivilio.CRM.Security;
using Utils = mivilio.CRM.Web.utils;

namespace mivilio.CRM.Web {
	public class AddEditCampaignPage : UI.alsaLixPage {
		protected Label _lblCampaign;
		protected Label _lblCampaignName;
		protected Label _lblOwner;
		protected TextBox _txtName;
		protected Label lblInfoDescriptionInformation;
		protected Label lblInfoDescription;
		protected TextBox _txtDescription;
		protected Button _btnSave;
		protected Button _btnSaveAndNew;
		protected Button _btnCancel;
		protected Label lblInfoCampaignInformation;
		protected Label lblInfoCampaignOwner;
		protected Label lblInfoObjectives;
		protected TextBox _txtObjectives;
		protected Label lblInfoMoneyInformation;
		protected Label lblInfoBudget;
		protected TextBox _txtBudget;
		protected Label lblInfoExpectedCost;
		protected TextBox _txtExpectedCost;
		protected Label lblInfoExpectedRevenue;
		protected TextBox _txtExpectedRevenue;
		protected Label lblInfoActualCost;
		protected TextBox _txtActualCost;
		protected Label lblInfoStatus;
		protected DropDownList _ddlCampaignStatus;
		protected Label lblInfoType;
		protected DropDownList _ddlCampaignType;
		protected CheckBox _chkIsActive;
		protected Label lblInfoStartDate;
		protected Label lblInfoEndDate;
		protected Label lblInfoIsActive;
		protected Label lblInfoCampaignName;
		protected RequiredFieldValidator _vldCampaignName;
		protected RequiredFieldValidator vldCampaignName;
		protected CompareValidator vldBudget;
		protected CompareValidator vldExpectedCost;
		protected CompareValidator vldExpectedRevenue;
		protected CompareValidator vldActualCost;
		protected UI.Controls.Error errControl;
		protected UI.Controls.DatePicker _startDate;
		protected UI.Controls.DatePicker _endDate;

		#region Page_Load
		private void Page_Load(object sender, System.EventArgs e) {
			if(!User.Identity.IsAuthenticated)
				Response.Redirect("./user/logon.aspx");

			Utils.UserActions.CheckCanAccess(User,"Campaign");
			
			if(!IsPostBack) {
				_lblCampaignName.Text = Resources.GetString("AddEditCampaignPage.NewCampaign.Text");
				_lblOwner.Text = Server.HtmlEncode(User.Name);
				UIHelpers._LoadDDL(_ddlCampaignType,new CampaignTypeValuesManager(User).GetValues());
				UIHelpers._LoadDDL(_ddlCampaignStatus,new CampaignStatusValuesManager(User).GetValues());
				
				_btnSaveAndNew.Visible = Utils.UserActions.CanAdd(User,"Campaign");

				// Clears this ID's session slot before the optional load, so no earlier campaign
				// is picked up as the edited one.
				Campaign = null;

				string id = Request["ID"];
				if(id != null) {
					Campaign c = new Campaign(User,id);
					Campaign = c;
					Utils.UserActions.CheckCanEdit(User,c);

					_lblCampaignName.Text = Server.HtmlEncode(c.Name);
					_lblOwner.Text = Server.HtmlEncode(c.Owner.Name);
					_txtName.Text = c.Name;
					if(_ddlCampaignType.Items.FindByValue(c.Type) != null)
						_ddlCampaignType.SelectedValue = c.Type;
					if(_ddlCampaignStatus.Items.FindByValue(c.Status) != null)
						_ddlCampaignStatus.SelectedValue = c.Status;
					// DateTime.MinValue means no date, so such a date leaves the picker unset.
					if(c.StartDate > DateTime.MinValue)
						_startDate.SelectedDate = c.StartDate;
					if(c.EndDate > DateTime.MinValue)
						_endDate.SelectedDate = c.EndDate;
					_chkIsActive.Checked = c.IsActive;
					// A value of 0 or less shows as blank; for example a budget of 0 opens as an
					// empty field.
					if(c.Budget > 0)
						_txtBudget.Text = c.Budget.ToString();
					if(c.ExpectedRevenue > 0)
						_txtExpectedRevenue.Text = c.ExpectedRevenue.ToString();
					if(c.ExpectedCost > 0)
						_txtExpectedCost.Text = c.ExpectedCost.ToString();
					if(c.ActualCost > 0)
						_txtActualCost.Text = c.ActualCost.ToString();
					_txtObjectives.Text = c.Objectives;
					_txtDescription.Text = c.Description;
					AddRecentVisitedBO(c.UniqueID,typeof(Campaign),c.Name);
				}
				else
					Utils.UserActions.CheckCanAdd(User,"Campaign");
			}
		}
		#endregion
		#region On Init
		override protected void OnInit(EventArgs e) {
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
		private void InitializeComponent() {
			this._btnSave.Click += new System.EventHandler(this._btnSave_Click);
			this._btnSaveAndNew.Click += new System.EventHandler(this._btnSaveAndNew_Click);
			this._btnCancel.Click += new System.EventHandler(this._btnCancel_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
		#region SaveCampaign
		/// <summary>
		/// Validates the page and, when valid, fills and saves the session campaign or a new one.
		/// Returns its UniqueID, or an empty string when the page is invalid or Save raises
		/// InvalidVersionException.
		/// </summary>
		private string SaveCampaign() {
			
			ValidatePage(errControl);

			if(IsValid) {
				Campaign c = Campaign;
				if(c == null) {
					c = new Campaign(User);
				}
				c.Name = _txtName.Text.Trim();
				c.Type = _ddlCampaignType.SelectedValue;
				c.Status = _ddlCampaignStatus.SelectedValue;
				// The date is copied only when the picker reports a value other than
				// DateTime.MinValue; otherwise the campaign keeps its current date.
				if(_startDate.SelectedDate != DateTime.MinValue)
					c.StartDate = _startDate.SelectedDate;
				if(_endDate.SelectedDate != DateTime.MinValue)
					c.EndDate = _endDate.SelectedDate;
				c.IsActive = _chkIsActive.Checked;
				// Money fields are parsed only when non-blank and have no else branch, so clearing
				// a field keeps the old value: a saved budget of 500 stays 500 if the box is
				// emptied.
				if(_txtBudget.Text.Trim().Length > 0)
					c.Budget = int.Parse(_txtBudget.Text.Trim());
				if(_txtExpectedRevenue.Text.Trim().Length > 0)
					c.ExpectedRevenue = int.Parse(_txtExpectedRevenue.Text.Trim());
				if(_txtExpectedCost.Text.Trim().Length > 0)
					c.ExpectedCost = int.Parse(_txtExpectedCost.Text.Trim());
				if(_txtActualCost.Text.Trim().Length > 0)
					c.ActualCost = int.Parse(_txtActualCost.Text.Trim());
				c.Objectives = _txtObjectives.Text.Trim();
				c.Description = _txtDescription.Text.Trim();
				
				// Only InvalidVersionException is caught here; its message uses the header label,
				// which holds the encoded name or the new-campaign text.
				try {
					c.Save();
				}
				catch (mivilio.CRM.Data.Exceptions.InvalidVersionException) {
					errControl.ErrorMessage = string.Format(Resources.GetString("ErrorMessage.VersionAltered.Text"),_lblCampaignName.Text,Request.Url);
					return string.Empty;
				}
				AddRecentVisitedBO(c.UniqueID,typeof(Campaign),c.Name);
				return c.UniqueID;
			}
			else
				return string.Empty;
		}
		#endregion
		/// <summary>
		/// Session slot keyed by "OPENED_CAMPAIGN" plus the ID query value, so each ID has its own
		/// slot, and a request with no ID uses the prefix alone.
		/// </summary>
		private Campaign Campaign {
			get	{
				return Session["OPENED_CAMPAIGN" + Request["ID"]] as Campaign;
			}
			set {
				Session["OPENED_CAMPAIGN" + Request["ID"]] = value;
			}
		}
		#region _btnSave_Click
		private void _btnSave_Click(object sender, System.EventArgs e) {
			string id = SaveCampaign();
			if(id.Length > 0)
				Response.Redirect("viewcampaign.aspx?id=" + id);
		}
		#endregion
		#region _btnSaveAndNew_Click
		/// <summary>
		/// The redirect carries no ID, so Page_Load resets the prefix-only slot and the form opens
		/// empty.
		/// </summary>
		private void _btnSaveAndNew_Click(object sender, System.EventArgs e) {
			string id = SaveCampaign();
			if(id.Length > 0)
				Response.Redirect("addeditcampaign.aspx");
		}
		#endregion
		#region _btnCancel_Click
		/// <summary>
		/// Returns toward the open campaign's view page when one is loaded, otherwise toward the
		/// campaign list.
		/// </summary>
		private void _btnCancel_Click(object sender, System.EventArgs e) {
			if(Campaign != null)
				goToLastPage("viewcampaign.aspx?id="+Campaign.UniqueID);
			else
				goToLastPage("campaigns.aspx");

		}
		#endregion
	}
}
