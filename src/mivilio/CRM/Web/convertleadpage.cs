/*
 * Turns a lead, named by the "id" query value, into a contact. When asked, it also creates a new
 * account and, only together with that account, an opportunity. Page_Load checks the sign-in and
 * the add rights, hides the sections the user may not create, and fills the form from the lead on
 * the first request. btnConvert_Click enables only the validators for the chosen sections and
 * validates. It then calls Lead.Convert and saves each new object with the edited values. A
 * duplicate account name produces an error message; success sends the user to the new contact.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using mivilio.CRM.Web.UI;
using mivilio.CRM.Web.UI.Controls;
using mivilio.CRM.Data;
using mivilio.CRM.Data.Exceptions;
using mivilio.CRM.Data.MetaData;
using mivilio.CRM.Security;
using mivilio.CRM.Web.utils;

namespace mivilio.CRM.Web 
{
	/// <summary>
	/// Summary description for ConvertLeadPage.
	/// </summary>
	public class ConvertLeadPage : alsaLixPage
	{
		/// <summary>
		/// Set from the query string on every Page_Load. PopulateForm and btnConvert_Click read it,
		/// so they depend on Page_Load running first.
		/// </summary>
		private string leadID = "";
	
		protected System.Web.UI.WebControls.CheckBox chkNewAccount;
		protected System.Web.UI.WebControls.CheckBox chkNewOpportunity;
		protected System.Web.UI.WebControls.TextBox txtFirstName;
		protected System.Web.UI.WebControls.TextBox txtLastName;
		protected System.Web.UI.WebControls.TextBox txtEmail;
		protected System.Web.UI.WebControls.TextBox txtAccountName;
		protected System.Web.UI.WebControls.TextBox txtPhone;
		protected System.Web.UI.WebControls.TextBox txtWebsite;
		protected System.Web.UI.WebControls.TextBox txtOpportunityName;
		protected System.Web.UI.WebControls.TextBox txtAmmount;
		protected System.Web.UI.WebControls.Label _lblLead;
		protected System.Web.UI.WebControls.Label _lblNewContact;
		protected System.Web.UI.WebControls.Label lblFirstNameInfo;
		protected System.Web.UI.WebControls.Label lblLastName;
		protected System.Web.UI.WebControls.Label lblNewAccountInfo;
		protected System.Web.UI.WebControls.Label lblAccountNameInfo;
		protected System.Web.UI.WebControls.Label lblPhoneInfo;
		protected System.Web.UI.WebControls.Label lblWebsite;
		protected System.Web.UI.WebControls.Label lblHttpHeader;
		protected System.Web.UI.WebControls.Label lblNewOpportunity;
		protected System.Web.UI.WebControls.Label lblOpportunityNameInfo;
		protected System.Web.UI.WebControls.Label lblCloseDateInfo;
		protected System.Web.UI.WebControls.Label lblAmmountInfo;
		protected System.Web.UI.WebControls.Label lblEmailInfo;
		protected System.Web.UI.WebControls.Label lblStage;
		protected System.Web.UI.WebControls.Panel pnlContactData;
		protected System.Web.UI.WebControls.Panel pnlAccountData;
		protected System.Web.UI.WebControls.Panel pnlOpportunityData;
		protected System.Web.UI.WebControls.Button btnConvert;
		protected System.Web.UI.WebControls.Button _btnCancel;
		protected System.Web.UI.WebControls.RequiredFieldValidator vldAccountName;
		protected System.Web.UI.WebControls.RequiredFieldValidator vldOpportunityName;
		protected System.Web.UI.WebControls.CompareValidator vldAmmount;
		protected System.Web.UI.WebControls.RequiredFieldValidator vldFirstName;
		protected mivilio.CRM.Web.UI.Controls.DatePicker closeDate;
		protected System.Web.UI.HtmlControls.HtmlGenericControl divAccount;
		protected System.Web.UI.HtmlControls.HtmlGenericControl divOpportunity;
		protected System.Web.UI.WebControls.DropDownList ddlOpportunityStages;
		protected mivilio.CRM.Web.UI.Controls.Error _errControl;

		
		private void Page_Load(object sender, System.EventArgs e)
		{
			if(!User.Identity.IsAuthenticated)
				Response.Redirect("./user/logon.aspx");

			// Creating a contact is the core of any conversion, so this right is checked before
			// anything else.
			UserActions.CheckCanAdd(this.User,"Contact");

			leadID = Request.QueryString["id"];

			if(leadID == null || leadID.Trim().Length == 0)
				throw new Exception("You should specify a lead ID.");

			divAccount.Visible = UserActions.CanAdd(this.User,"Account");
			// The opportunity section is shown only with the account section, because an
			// opportunity is created only alongside a new account.
			divOpportunity.Visible = divAccount.Visible && UserActions.CanAdd(this.User,"Opportunity");

			if (!IsPostBack)
			{
				// Unchecking the box means a user without the account right never asks Convert for
				// a new account.
				if (!UserActions.CanAdd(this.User,"Account"))
				{
					pnlAccountData.Visible = false;
					chkNewAccount.Checked = false;
				}
				if (!UserActions.CanAdd(this.User,"Opportunity"))
				{
					pnlOpportunityData.Visible = false;
					chkNewOpportunity.Visible = false;
				}

				// Wires the checkboxes to client-side functions that show or hide their sections
				// without a postback.
				chkNewAccount.Attributes.Add("onclick", "NewAccountCheck()");
				chkNewOpportunity.Attributes.Add("onclick", "NewOpportunityCheck()");
				// Cancel works in the browser only: it goes back to the lead's view page and
				// returns false so no postback happens.
				_btnCancel.Attributes.Add("onclick","document.location.href='vbo.aspx?bot=Lead&id=" + Server.UrlEncode(leadID) + "';return false;");
				

				UIHelpers._LoadDDL(this.ddlOpportunityStages,new mivilio.CRM.Data.MetaData.OpportunityStageValuesManager(this.User).GetValues());

				PopulateForm();
			}
			// After a postback with both boxes checked, removing the inline display style keeps
			// the opportunity panel visible.
			if (chkNewAccount.Checked && chkNewOpportunity.Checked)
				pnlOpportunityData.Style.Remove("display");
		}

		/// <summary>
		/// Loads the lead and checks the view right before copying its fields into the form. The
		/// lead's company name seeds the new account name.
		/// </summary>
		private void PopulateForm()
		{
			Lead lead = new mivilio.CRM.Data.Lead(User,this.leadID);

			UserActions.CheckCanView(this.User,lead);

			txtFirstName.Text = lead.FirstName;
			txtLastName.Text = lead.LastName;
			txtEmail.Text = lead.Email;
			txtAccountName.Text = lead.CompanyName;

			txtPhone.Text = lead.Phone;

			txtWebsite.Text = lead.WebPage;

		
		}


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
			this.btnConvert.Click += new System.EventHandler(this.btnConvert_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		private void btnConvert_Click(object sender, EventArgs e)
		{
			// Validators for sections that will not be created are turned off, so their empty
			// fields cannot block the conversion. The opportunity checks apply only when both
			// boxes are checked, which matches the condition for creating one.
			this.ToogleAccountValidators(this.chkNewAccount.Checked);
			this.ToogleOpportunityValidators((this.chkNewAccount.Checked && this.chkNewOpportunity.Checked));

			// Validate is called after the toggles so that the new enabled states take effect.
			this.Page.Validate();

			if (this.Page.IsValid)
			{
				
				Lead lead = null;
				Contact contact = null;
				Account account = null;

				try
				{

					lead = new mivilio.CRM.Data.Lead(this.User,leadID);
						
					// Convert fills contact, and account when a new account is requested, through
					// the ref arguments. The form values are then applied on top and saved.
					lead.Convert(ref contact,this.chkNewAccount.Checked,txtAccountName.Text,ref account);
						
					contact.FirstName = txtFirstName.Text.Trim();
					contact.LastName = txtLastName.Text.Trim();
					contact.Email = txtEmail.Text.Trim();
					contact.Save();
						
						
					if (chkNewAccount.Checked)
					{
						account.Phone = txtPhone.Text.Trim();
						account.WebPage = txtWebsite.Text.Trim();
						account.Save();
						

						if (chkNewOpportunity.Checked)
						{
							mivilio.CRM.Data.Opportunity opportunity = new mivilio.CRM.Data.Opportunity(this.User);
							opportunity.Account = account;
							opportunity.Name = txtOpportunityName.Text.Trim();
							opportunity.CloseDate = this.closeDate.SelectedDate;
							// The amount is optional; a blank box leaves the opportunity's default
							// amount. Convert.ToDecimal parses the text using the current culture.
							if (txtAmmount.Text.Trim().Length > 0)
								opportunity.Amount = Convert.ToDecimal(txtAmmount.Text.Trim());
							opportunity.Stage = this.ddlOpportunityStages.SelectedValue;
							opportunity.Save();
						}
					}

				}
				catch(InvalidAccountNameException iaex)
				{
					// The duplicate's name is looked up only to word the message. Any failure is
					// swallowed, so the message then shows an empty name.
					mivilio.CRM.Data.Account existingAccount = null;
					try
					{
						if (iaex.ExistingAccountID.Length > 0)
							existingAccount = new mivilio.CRM.Data.Account(this.User,iaex.ExistingAccountID);
					}
					catch{}

					this._errControl.Errors.Add(new mivilio.CRM.Web.UI.Controls.ErrorMessage(string.Format(Resources.GetString("ErrorMessage.DuplicateAccountName.Text"),((existingAccount != null)?existingAccount.Name:string.Empty))));
					// Returning here skips the redirect, so the user stays on the form with the
					// error shown.
					return;

				}

				catch
				{
					throw ;
				}


				// The converted lead is removed from the user's recently visited list.
				if (lead != null)
					RemoveRecentVisitedBO(lead.UniqueID,lead.GetType());
				
				// The redirect happens only when the contact was actually saved, which the code
				// tests by it no longer being new.
				if (contact != null && !contact.IsNew)
					Response.Redirect(ResolveUrl("~/vbo.aspx?bot=Contact&id=" + Server.UrlEncode(contact.UniqueID)));
			}
		}

		/// <summary>
		/// Turns the required check on the account name on or off.
		/// </summary>
		private void ToogleAccountValidators(bool enable)
		{
			this.vldAccountName.Enabled = enable;
		}

		/// <summary>
		/// Turns the opportunity checks on or off together: the name, the amount and the close
		/// date.
		/// </summary>
		private void ToogleOpportunityValidators(bool enable)
		{
			this.vldOpportunityName.Enabled = enable;
			this.vldAmmount.Enabled= enable;
			this.closeDate.IsRequired = enable;
		}
		
	}
}
