/*
 * Renders one marketing campaign, chosen by the id request value, as a read-only page with edit
 * and delete actions. Page_Load checks sign-in and page access, loads the campaign to decide which
 * buttons to show and to build the delete confirmation, and then wires the change-owner control so
 * it can ask the page to repaint. PopulateForm fills the labels and child lists only on the first
 * request and stores the id in view state. The button handlers read that stored id on postback to
 * redirect or to remove the record.
 */
using System;
using System.Data;
using System.Drawing;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using mivilio.CRM.Data;
using mivilio.CRM.Web.utils;
using mivilio.CRM.Security;

namespace mivilio.CRM.Web
{
	/// <summary>
	/// 			格式化 Campaign 类的数据
	/// </summary>
	public class ViewCampaignPage  : mivilio.CRM.Web.UI.alsaLixPage
	{
		/// <summary>
		/// Controls are matched to the markup by id; the underscored labels receive data in
		/// PopulateForm, while the labels without an underscore are not assigned in this class.
		/// </summary>
		protected System.Web.UI.WebControls.Label _lblViewCampaign;
		protected System.Web.UI.WebControls.Button _btnEdit;
		protected System.Web.UI.WebControls.Button _btnDelete;
		protected System.Web.UI.WebControls.Label lblCampaignOwner;
		protected System.Web.UI.WebControls.Label _lblOwner;
		protected System.Web.UI.WebControls.Label lblStartDate;
		protected System.Web.UI.WebControls.Label _lblStartDate;
		protected System.Web.UI.WebControls.Label lblName;
		protected System.Web.UI.WebControls.Label _lblCampaignName;
		protected System.Web.UI.WebControls.Label lblEndDate;
		protected System.Web.UI.WebControls.Label _lblEndDate;
		protected System.Web.UI.WebControls.Label lblType;
		protected System.Web.UI.WebControls.Label _lblType;
		protected System.Web.UI.WebControls.Label lblIsActive;
		protected System.Web.UI.WebControls.Image _imgIsActive;
		protected System.Web.UI.WebControls.Label lblStatus;
		protected System.Web.UI.WebControls.Label _lblStatus;
		protected System.Web.UI.WebControls.Label lblBudget;
		protected System.Web.UI.WebControls.Label _lblBudget;
		protected System.Web.UI.WebControls.Label lblExpectedCost;
		protected System.Web.UI.WebControls.Label lblExpectedRevenue;
		protected System.Web.UI.WebControls.Label _lblExpectedRevenue;
		protected System.Web.UI.WebControls.Label lblActualCost;
		protected System.Web.UI.WebControls.Label _lblActualCost;
		protected System.Web.UI.WebControls.Label lblCreatedBy;
		protected System.Web.UI.WebControls.Label _lblCreatedBy;
		protected System.Web.UI.WebControls.Label lblModifiedBy;
		protected System.Web.UI.WebControls.Label _lblLastModifiedBy;
		protected System.Web.UI.WebControls.Label lblObjectives;
		protected System.Web.UI.WebControls.Label _lblObjectives;
		protected System.Web.UI.WebControls.Label lblDescription;
		protected System.Web.UI.WebControls.Label _lblExpectedCost;
		protected System.Web.UI.WebControls.Label _lblDescription;
		protected mivilio.CRM.Web.UserControls.ChangeOwner changeOwner;
		protected mivilio.CRM.Web.UserControls.ActivityHistory _activityHistory;
		protected mivilio.CRM.Web.UserControls.ActivityOpen _activityOpen;
		protected System.Web.UI.WebControls.Label lblCampaign;
		protected System.Web.UI.WebControls.Label lblCampaignDetail;
		protected mivilio.CRM.Web.UserControls.AssignedDocuments _assignedDocuments;

		#region Web Form Designer generated code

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
			this._btnEdit.Click += new System.EventHandler(this._btnEdit_Click);
			this._btnDelete.Click += new System.EventHandler(this._btnDelete_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}

		#endregion

		private void Page_Load(object sender, System.EventArgs e)
		{
			// Response.Redirect with only a URL ends the response, so an anonymous visitor gets no
			// further processing.
			if(!User.Identity.IsAuthenticated)
				Response.Redirect("./user/logon.aspx");

			// check if current user can access this page
			UserActions.CheckCanAccess((ICRMUser)User,"Campaign");

			if(Request["id"]!=null)
			{
				Campaign campaign = new Campaign((ICRMUser)User,Request["id"]);
				HideControls((ICRMUser)User,campaign);
				// The display name is escaped for a JavaScript string before it replaces the {0}
				// marker; when the user declines the confirm dialog, onclick returns false and the
				// delete postback is cancelled.
				string confirmDelete = Resources.GetString("DeleteButton.Confirm").Replace("{0}",HttpUtility.JavaScriptStringEncode(campaign.DisplayName));
				_btnDelete.Attributes.Add("onclick","return window.confirm("+confirmDelete+")");
			}

			// Event subscriptions do not survive between requests, so the control is given the id,
			// the type and the PopulateForm callback on every load, postbacks included.
			changeOwner.BOID = Request["id"];
			changeOwner.BOType = "Campaign";
			changeOwner.ReloadInfoHandler +=new UserControls.ChangeOwner.ReloadInfo(PopulateForm);

			// On postbacks the labels keep their text from view state, so the form is filled only
			// once unless the change-owner control calls back.
			if(!IsPostBack)
				PopulateForm();
		}

		/// <summary>
		/// 根据用户权限指名显示的操作按钮
		/// </summary>
		/// <param name="_user"></param>
		/// <param name="_campaign"></param>
		private void HideControls(ICRMUser _user,Campaign _campaign)
		{
			// if user can not edit the campaign,hide the edit button
			if(!UserActions.CanEdit(_user,_campaign))
				_btnEdit.Visible=false;
			// if user can not delete the campaign,hide the delete button
			if(!UserActions.CanDelete(_user,_campaign))
				_btnDelete.Visible=false;
		}

		/// <summary>
		/// Loads the campaign again from the id request value, writes HTML-encoded text into the
		/// labels, fills the open activity, history and document lists, and records the visit; with
		/// no id it throws instead of showing an empty page.
		/// </summary>
		protected void PopulateForm()
		{
			string campId=Request["id"];
			if(campId!=null)
			{
				// Kept in view state because the edit and delete handlers run on postbacks and
				// read the id from here.
				this.ViewState["ID"] = campId;

				Campaign campaign = new Campaign((ICRMUser)User,campId);

				_lblViewCampaign.Text = Server.HtmlEncode(campaign.Name);

				// Campaign tab
				_lblOwner.Text = Server.HtmlEncode(campaign.Owner.Name);
				_lblCampaignName.Text = Server.HtmlEncode(campaign.Name);
				_lblType.Text = Server.HtmlEncode(campaign.Type);
				_lblStatus.Text = Server.HtmlEncode(campaign.Status);
				// DateTime.MinValue marks an unset date, so such a date leaves its label blank
				// instead of showing the earliest possible day.
				if(campaign.StartDate>DateTime.MinValue)
					_lblStartDate.Text = campaign.StartDate.ToShortDateString();
				if(campaign.EndDate>DateTime.MinValue)
					_lblEndDate.Text = campaign.EndDate.ToShortDateString();
				_imgIsActive.Visible = campaign.IsActive;

				// Campaign details tab
				if(campaign.Budget>0)
					_lblBudget.Text = campaign.Budget.ToString();
				// Money fields, like the budget above, are shown only when greater than zero; a
				// value of 0 leaves the label empty.
				if(campaign.ExpectedRevenue>0)
					_lblExpectedRevenue.Text = campaign.ExpectedRevenue.ToString();
				if(campaign.ExpectedCost>0)
					_lblExpectedCost.Text = campaign.ExpectedCost.ToString();
				if(campaign.ActualCost>0)
					_lblActualCost.Text = campaign.ActualCost.ToString();
				// About tab
				_lblCreatedBy.Text = 
					Server.HtmlEncode(campaign.CreatedBy.Name+", "+campaign.CreateDate);						
				// The name, a comma and a space, and the date's default ToString text are joined
				// first and then encoded as one string.
				_lblLastModifiedBy.Text = 
					Server.HtmlEncode(campaign.UpdatedBy.Name+", "+campaign.UpdateDate);			
				_lblObjectives.Text = Server.HtmlEncode(campaign.Objectives);
				_lblDescription.Text = Server.HtmlEncode(campaign.Description);

				// Activity Open history
				_activityOpen.LoadData(campaign.OpenActivities,campaign);

				// Activity History 
				_activityHistory.LoadData(campaign.CompletedActivities,campaign);

				// Documents history
				_assignedDocuments.LoadData(campaign.Attachments,campaign);

				// add to recently viewed
				AddRecentVisitedBO(campaign.UniqueID,typeof(Campaign),campaign.Name);
			}
			else
				throw new Exception("You should specify a campaign ID!");
		}

		/// <summary>
		/// The id comes from view state, not the request, so it is the one saved when the form was
		/// first filled.
		/// </summary>
		private void _btnEdit_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("addeditcampaign.aspx?id="+(string)ViewState["ID"]);		
		}

		/// <summary>
		/// The record is removed before it is dropped from the recently visited list, and then the
		/// user is sent to the campaign list.
		/// </summary>
		private void _btnDelete_Click(object sender, System.EventArgs e)
		{
			Campaign.Remove((ICRMUser)User,(string)ViewState["ID"]);
			RemoveRecentVisitedBO((string)ViewState["ID"], typeof(Campaign));
			Response.Redirect("campaigns.aspx");
		}
	}
}
