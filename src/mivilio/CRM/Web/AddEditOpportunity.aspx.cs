/*
 * Backs a form that creates or edits an opportunity linked to an account. On the first request it
 * checks permissions, fills the lists, takes an optional "accid" into a hidden field and, when
 * "id" is given, loads the opportunity into the controls. If the opportunity has products, the
 * amount is shown read-only. Nothing is kept in session: SaveOpportunity builds a new object and
 * reloads it from the ID in view state, then copies the form onto it and saves. The save buttons
 * redirect only when it returns an ID.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using mivilio.CRM.Security;
using mivilio.CRM.Data;
using mivilio.CRM.Data.Exceptions;
using mivilio.CRM.Data.MetaData;
using mivilio.CRM.Web.UI.Controls;
using mivilio.CRM.Web.UI;
using mivilio.CRM.Web.utils;


namespace mivilio.CRM.Web
{
	public class AddEditOpportunityPage : mivilio.CRM.Web.UI.alsaLixPage
	{
		protected System.Web.UI.WebControls.Literal ltLastName;
		protected System.Web.UI.WebControls.ImageButton linkEdit;
		protected System.Web.UI.WebControls.Label lbStatus;
		protected System.Web.UI.WebControls.Label _lblOwner;
		protected System.Web.UI.WebControls.TextBox _txtName;
		protected System.Web.UI.WebControls.TextBox _txtAmount;
		protected System.Web.UI.WebControls.TextBox _txtNextStep;
		protected System.Web.UI.WebControls.DropDownList _ddlLeadSources;
		protected System.Web.UI.WebControls.DropDownList _ddlOpportunityStages;
		protected System.Web.UI.WebControls.TextBox _txtProbability;
		protected System.Web.UI.WebControls.TextBox _txtDescription;
		protected System.Web.UI.WebControls.DropDownList _ddlOpportunityTypes;
		protected System.Web.UI.WebControls.TextBox _txtAccount;
		protected System.Web.UI.WebControls.RangeValidator RangeValidator1;
		protected System.Web.UI.WebControls.RequiredFieldValidator _vldAccount;
		/// <summary>
		/// Holds the selected account's unique ID. It is filled from "accid" or from the loaded
		/// opportunity, and SaveOpportunity reads it to set the account.
		/// </summary>
		protected System.Web.UI.HtmlControls.HtmlInputHidden _hdnaccID;
		protected System.Web.UI.WebControls.RequiredFieldValidator _vldReqOpportunityName;
		protected System.Web.UI.WebControls.Button _btnSave;
		protected System.Web.UI.WebControls.Button _btnSaveAndNew;
		protected System.Web.UI.WebControls.Label _lblOpportunityName;
		protected System.Web.UI.WebControls.Button _btnCancel;
		protected mivilio.CRM.Web.UI.Controls.DatePicker _datePicker;
		protected System.Web.UI.WebControls.CompareValidator vldAmmount;
		protected System.Web.UI.WebControls.Label lblOpportunityOwner;
		protected System.Web.UI.WebControls.Label lblOpportunityName;
		protected System.Web.UI.WebControls.Label lblAccountName;
		protected System.Web.UI.WebControls.Label lblType;
		protected System.Web.UI.WebControls.Label lblLeadSource;
		protected System.Web.UI.WebControls.Label lblAmount;
		protected System.Web.UI.WebControls.Label lblCloseDate;
		protected System.Web.UI.WebControls.Label lblStage;
		protected System.Web.UI.WebControls.Label Probability;
		protected System.Web.UI.WebControls.Label lblNextStep;
		protected System.Web.UI.WebControls.Label lblDescription;
		protected System.Web.UI.WebControls.Label _lblOpportunityInformation;
		protected System.Web.UI.WebControls.Label _lblOpportunity;
		protected System.Web.UI.WebControls.Label lblProbability;
		protected System.Web.UI.WebControls.Label lblDescriptionInformation;
		protected Error errControl;
		protected System.Web.UI.WebControls.Panel _pnlEditableAmount;
		protected System.Web.UI.WebControls.Label _lblStaticAmount;
		protected mivilio.CRM.Web.UI.Controls.DatePicker _CloseDate;

		private void Page_Load(object sender, System.EventArgs e)
		{
			if( !User.Identity.IsAuthenticated ) Response.Redirect( "./user/logon.aspx" );

         UserActions.CheckCanAccess(User, "Opportunity");

			if(!IsPostBack)
			{
				_lblOpportunityName.Text = Resources.GetString( "AddEditOpportunityPage.NewOpportunity.Text" );

				string accid = Request["accid"];
				// Preselects an account for a new opportunity; when editing, the opportunity's own
				// account replaces it if it has one.
				if( accid != null ) _hdnaccID.Value = accid ;

				_lblOwner.Text = User.Name;

				UIHelpers._LoadDDL(_ddlLeadSources, new LeadSourceValuesManager(User).GetValues());
				UIHelpers._LoadDDL(_ddlOpportunityStages, new OpportunityStageValuesManager(User).GetValues());
				UIHelpers._LoadDDL(_ddlOpportunityTypes, new OpportunityTypeValuesManager(User).GetValues());

             
				_btnSaveAndNew.Visible = UserActions.CanAdd(User, "Opportunity");

				string id = Request["id"];
			

				if( id != null  ) 
				{	
					// SaveOpportunity uses this ID to reload the record, and Cancel uses it to
					// choose its target.
					this.ViewState["ID"]= id ;
					Opportunity opportunity = new Opportunity(User, id);

               UserActions.CheckCanEdit(User, opportunity);

					_lblOpportunityName.Text = Server.HtmlEncode( opportunity.DisplayName );
               _lblOwner.Text = Server.HtmlEncode( opportunity.Owner.Name );

					_txtName.Text = opportunity.Name;

					// Disallow the editing of value until all the products are deleted
					string strAmount = null;
					// decimal.MinValue means no amount, so strAmount stays null and the box or
					// label shows empty.
					if (opportunity.Amount != decimal.MinValue) strAmount = opportunity.Amount.ToString();
					// Is there any line item (product) on the opportunity
					if (opportunity.Products != null && opportunity.Products.Count > 0)
					{
						// Opportunities with products show the amount only as a label. The panel's
						// Visible value persists across postbacks, and SaveOpportunity checks it
						// to decide whether to write the amount.
						_pnlEditableAmount.Visible = false;
						_lblStaticAmount.Visible = true;
						//value read from Db and displayed on static label
						_lblStaticAmount.Text = strAmount;
					}
					else
					{
						_pnlEditableAmount.Visible = true;
						_lblStaticAmount.Visible = false;
						_txtAmount.Text = strAmount;
					}
					_CloseDate.SelectedDate = opportunity.CloseDate;
					_txtNextStep.Text = opportunity.NextStep;					
					// Int32.MinValue marks an unset probability and leaves the box empty.
					if(opportunity.Probability!=Int32.MinValue)
					_txtProbability.Text = opportunity.Probability.ToString();
					_txtDescription.Text = opportunity.Description;	
					
					
					if( _ddlLeadSources.Items.FindByValue( opportunity.LeadSource ) != null  )
						_ddlLeadSources.SelectedValue = opportunity.LeadSource;

					if( _ddlOpportunityTypes.Items.FindByValue( opportunity.Type ) != null  )
						_ddlOpportunityTypes.SelectedValue = opportunity.Type;
					
					if( _ddlOpportunityStages.Items.FindByValue( opportunity.Stage ) != null  )
						_ddlOpportunityStages.SelectedValue = opportunity.Stage;

					// set the account
					Account account = opportunity.Account;
					if( account != null )
					{
						_txtAccount.Text = account.Name;
						_hdnaccID.Value = account.UniqueID;
					}		
					
					AddRecentVisitedBO( opportunity.UniqueID, typeof( Opportunity ), opportunity.Name );
				}		
            else
               UserActions.CheckCanAdd(User, "Opportunity");	

				// Runs after both branches and fills the account box from the hidden ID. For
				// example, a new form opened with "accid=A" shows account A's name. An edit loads
				// the account again here.
				if( _hdnaccID.Value.Trim().Length > 0 )
				{
			 
					Account account = new Account( User,_hdnaccID.Value );

					_txtAccount.Text = account.Name;
				}
			}	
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
			this._btnSave.Click += new System.EventHandler(this._btnSave_Click);
			this._btnSaveAndNew.Click += new System.EventHandler(this._btnSaveAndNew_Click);
			this._btnCancel.Click += new System.EventHandler(this._btnCancel_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		/// <summary>
		/// Returns the saved opportunity's unique ID, or an empty string when validation fails or
		/// Save throws InvalidVersionException.
		/// </summary>
		private string SaveOpportunity()
		{
			ValidatePage(errControl);

			if(Page.IsValid)
			{
				// Edits reload the stored record by the view-state ID on every save, so fields the
				// form does not set keep their stored values. Without an ID, the fresh object is
				// saved as a new opportunity.
				Opportunity opp = new Opportunity(User);
				
				if( ViewState["ID"] != null ) 
					opp.Load( ViewState["ID"].ToString() );

				opp.Name = _txtName.Text.Trim();

				// The account is replaced only when there is none or its ID differs from the
				// trimmed hidden value; otherwise the loaded account object is kept.
				if (opp.Account ==null || !opp.Account.UniqueID.Equals(_hdnaccID.Value.Trim()) )
					opp.Account = new Account(User,_hdnaccID.Value );

				
				// Disallow the editing of value until all the products are deleted
				if (_pnlEditableAmount.Visible) //Only update amount if the field is editable
				{
				// An empty box stores Decimal.MinValue, the marker Page_Load treats as no amount;
				// for example, "1500.50" stores 1500.50.
				if (_txtAmount.Text.Trim().Length>0)
					opp.Amount = Convert.ToDecimal( _txtAmount.Text );
				else opp.Amount = Decimal.MinValue;

				}
				opp.CloseDate = _CloseDate.SelectedDate;
				opp.NextStep = _txtNextStep.Text.Trim();
				// An empty box stores Int32.MinValue; otherwise the text is converted to an
				// integer.
				if (_txtProbability.Text.Trim().Length>0)
					opp.Probability = Convert.ToInt32( _txtProbability.Text );
				else opp.Probability = Int32.MinValue;
				opp.LeadSource = _ddlLeadSources.SelectedValue;
				opp.Type = _ddlOpportunityTypes.SelectedValue;
				opp.Stage = _ddlOpportunityStages.SelectedValue;
				opp.Description = _txtDescription.Text;

				try
				{
					opp.Save();
				}
				catch( InvalidVersionException )
				{
					// Shows the version message with the typed name and current URL; the empty
					// result keeps the user on the form.
					errControl.ErrorMessage = 
						String.Format( Resources.GetString( "ErrorMessage.VersionAltered.Text" ), 
						_txtName.Text,
						this.Request.Url );
					return String.Empty;
				}

				AddRecentVisitedBO( opp.UniqueID, typeof( Opportunity ), opp.Name );

				return opp.UniqueID;
			}
			else
				return String.Empty;
		}


		private void _btnSave_Click(object sender, System.EventArgs e)
		{
			string id = SaveOpportunity();

			if (id.Length > 0)
			{
				// Only reached when SaveOpportunity returned an ID.
				Response.Redirect("viewopportunity.aspx?id=" + id);
			}
		}

		private void _btnSaveAndNew_Click(object sender, System.EventArgs e)
		{
			string id = SaveOpportunity();

			if(id.Length > 0)
			{
				// redirect on new page
				Response.Redirect("addeditopportunity.aspx",false);
			}

		}

		private void _btnCancel_Click(object sender, System.EventArgs e)
		{
			// With no stored ID the form was for a new opportunity, so the fallback is the
			// opportunity list.
			if(this.ViewState["ID"]!=null)
				goToLastPage("viewopportunity.aspx?id=" + (string)this.ViewState["ID"]);
			else
				goToLastPage("opportunities.aspx");
		}
	}
}
