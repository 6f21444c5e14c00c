/*
 * Backs a form that creates or edits a lead. On the first request, Page_Load checks sign-in and
 * permissions and fills the drop-down lists. If an "id" query value is present, it copies that
 * lead into the controls and, unless a non-empty "clone" value is also given, keeps the lead in
 * session through the Lead property. SaveLead then updates the lead from session, or creates a new
 * one when the session holds none. Both save buttons go through SaveLead and redirect only when it
 * returns a non-empty ID. Cancel picks its return page from the ID kept in view state.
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
	public class AddEditLeadPage : mivilio.CRM.Web.UI.alsaLixPage
	{
		protected System.Web.UI.WebControls.Label _lblOwner;
		protected System.Web.UI.WebControls.TextBox _txtLastName;
		protected System.Web.UI.WebControls.RequiredFieldValidator _vldLastName;
		protected System.Web.UI.WebControls.TextBox _txtCompanyName;
		protected System.Web.UI.WebControls.TextBox _txtWebPage;
		protected System.Web.UI.WebControls.TextBox _txtEmail;
		protected System.Web.UI.WebControls.TextBox _txtFirstName;
		protected System.Web.UI.WebControls.CheckBox _chkEmailOptOut;
		protected System.Web.UI.WebControls.CheckBox _chkPhoneCallOptOut;
		protected System.Web.UI.WebControls.TextBox _txtNoOfEmployees;
		protected System.Web.UI.WebControls.TextBox _txtStreet;
		protected System.Web.UI.WebControls.TextBox _txtCity;
		protected System.Web.UI.WebControls.TextBox _txtPostcode;
		protected System.Web.UI.WebControls.TextBox _txtState;
		protected System.Web.UI.WebControls.TextBox _txtPhone;
		protected System.Web.UI.WebControls.TextBox _txtCellphone;
		protected System.Web.UI.WebControls.TextBox _txtFax;
		protected System.Web.UI.WebControls.TextBox _txtCountry;
		protected System.Web.UI.WebControls.DropDownList _ddlLeadSources;
		protected System.Web.UI.WebControls.DropDownList _ddlIndustries;
		protected System.Web.UI.WebControls.TextBox _txtTitle;
		protected System.Web.UI.WebControls.DropDownList _ddlSalutation;
		protected System.Web.UI.WebControls.DropDownList _ddlLeadStatuses;
		protected System.Web.UI.WebControls.DropDownList _ddlRating;
		protected System.Web.UI.WebControls.Label _ltLeadName;
		protected System.Web.UI.WebControls.Label _lblLead;
		protected System.Web.UI.WebControls.Label _lblLeadName;
		protected System.Web.UI.WebControls.TextBox _txtAnnualRevenue;
		protected System.Web.UI.WebControls.CompareValidator vldNoOfEmployees;
		protected System.Web.UI.WebControls.Label lblLeadOwner;
		protected System.Web.UI.WebControls.Label lblLastName;
		protected System.Web.UI.WebControls.Label lblCompany;
		protected System.Web.UI.WebControls.Label lblTitle;
		protected System.Web.UI.WebControls.Label lblLeadSource;
		protected System.Web.UI.WebControls.Label lblIndustry;
		protected System.Web.UI.WebControls.Label lblAnnualRevenue;
		protected System.Web.UI.WebControls.Label lblNoOfEmployees;
		protected System.Web.UI.WebControls.Label lblLeadStatus;
		protected System.Web.UI.WebControls.Label lblRating;
		protected System.Web.UI.WebControls.Label lblPhone;
		protected System.Web.UI.WebControls.Label lblMobile;
		protected System.Web.UI.WebControls.Label lblFax;
		protected System.Web.UI.WebControls.Label lblEmail;
		protected System.Web.UI.WebControls.Label lblWebsite;
		protected System.Web.UI.WebControls.Label lblEmailOptOut;
		protected System.Web.UI.WebControls.Label lblDoNotCall;
		protected System.Web.UI.WebControls.Label lblStreet;
		protected System.Web.UI.WebControls.Label lblCity;
		protected System.Web.UI.WebControls.Label lblState;
		protected System.Web.UI.WebControls.Label lblZip;
		protected System.Web.UI.WebControls.Label lblCountry;
		protected System.Web.UI.WebControls.Label lblDescription;
		protected System.Web.UI.WebControls.Label lblLeadInformation;
		protected System.Web.UI.WebControls.Label lblAddressInformation;
		protected System.Web.UI.WebControls.Label lblDescriptionInformation;
		protected System.Web.UI.WebControls.Label lblFirstName;
		protected System.Web.UI.WebControls.TextBox _txtDescription;
		protected System.Web.UI.WebControls.Button _btnSave;
		protected System.Web.UI.WebControls.Button _btnSaveAndNew;
		protected System.Web.UI.WebControls.Button _btnCancel;
		protected System.Web.UI.WebControls.CompareValidator vldAnnualRevenue;

		/// <summary>
		/// Receives the validation output from ValidatePage and the messages SaveLead sets when
		/// Save throws.
		/// </summary>
		protected Error errControl;
	
		private void Page_Load(object sender, System.EventArgs e)
		{
			// Response.Redirect with only a URL ends the response, so nothing below runs for a
			// user who is not signed in.
			if( !User.Identity.IsAuthenticated ) Response.Redirect( "./user/logon.aspx" );

		   UserActions.CheckCanAccess(User, "Lead");

			// The setup runs only on the first request, because reloading the lists on a postback
			// would discard what the user selected and typed before the click handlers read it.
			if(!IsPostBack)
			{
				
				// This is the heading for a new lead; it is replaced by the lead's encoded name
				// when an id is given.
				_lblLeadName.Text = Resources.GetString( "AddEditLeadPage.NewLead.Text" );
				// Set up default values for Status and LeadSource
				UIHelpers._LoadDDL(_ddlLeadStatuses, new LeadStatusValuesManager(User).GetValues());
				UIHelpers._LoadDDL(_ddlLeadSources, new LeadSourceValuesManager(User).GetValues());
				UIHelpers._LoadDDL(_ddlIndustries, new IndustryValuesManager(User).GetValues());
				UIHelpers._LoadDDL(_ddlSalutation, new SalutationsValuesManager(User).GetValues());

				_lblOwner.Text = User.Name;
              
				
				// Save-and-New ends on an empty add form, so the button is shown only to users
				// allowed to add leads.
				_btnSaveAndNew.Visible = UserActions.CanAdd(User, "Lead");
				// Clears the session entry for this request's id, so a lead stored by an earlier
				// visit is not saved over by mistake; it is set again only for a plain edit.
				Lead = null;


				string id = Request["id"];
								

				if( id != null )
				{
					// Load the existing Lead
					Lead lead = new Lead(User, id);
					// Set for both edits and clones; Cancel uses it to return to this lead's view
					// page.
					ViewState["ID"] = id;

               UserActions.CheckCanEdit(User, lead);

					string clone = Request[ "clone" ];
					// With a non-empty clone value, the lead only prefills the form and Lead stays
					// null. For example, "?id=X&clone=1" shows X's data, but saving creates a new
					// lead.
					if( clone == null || clone.Length == 0 ) Lead = lead;

					// Labels render their text as given, so values shown in them are encoded here;
					// text boxes encode their own values.
					_lblLeadName.Text = Server.HtmlEncode( lead.Name );
					_lblOwner.Text = Server.HtmlEncode( lead.Owner.Name );

					_txtFirstName.Text = lead.FirstName;
					_txtLastName.Text = lead.LastName;
					_txtCompanyName.Text = lead.CompanyName;
					
					_txtTitle.Text = lead.Title;
					_txtWebPage.Text = lead.WebPage;
					_txtEmail.Text = lead.Email;
					_txtPhone.Text = lead.Phone;
					_txtCellphone.Text = lead.Cellphone;
					_txtFax.Text = lead.Fax;
					_txtStreet.Text = lead.Address;
					_txtCity.Text = lead.City;
					_txtState.Text = lead.State;
					_txtPostcode.Text = lead.Postcode;				
					_txtCountry.Text = lead.Country;
					_txtDescription.Text = lead.Description;

					// The check boxes show opt-outs, so they hold the inverse of the Accepts
					// flags, and SaveLead inverts them back.
					_chkEmailOptOut.Checked = !lead.AcceptsEmail;
					_chkPhoneCallOptOut.Checked = !lead.AcceptsPhoneCall;

					
					// A selection is made only when the stored value is in the list; setting
					// SelectedValue to an absent value would throw, and here it just leaves the
					// default item selected.
					if( _ddlSalutation.Items.FindByValue( lead.Salutation ) != null  )
						_ddlSalutation.SelectedValue = lead.Salutation;
					
					// Int32.MinValue marks "no value" and leaves the box empty; SaveLead writes
					// the same marker back for an empty box.
					if (lead.NoOfEmployees!=Int32.MinValue)
					_txtNoOfEmployees.Text = lead.NoOfEmployees.ToString();

					if( _ddlLeadSources.Items.FindByValue( lead.LeadSource ) != null  )
						_ddlLeadSources.SelectedValue = lead.LeadSource;

					if( _ddlIndustries.Items.FindByValue( lead.Industry ) != null  )
						_ddlIndustries.SelectedValue = lead.Industry;
					
					if( _ddlRating.Items.FindByValue( lead.Rating ) != null  )
						_ddlRating.SelectedValue = lead.Rating;
					
					// Statuses are compared after trimming, so padded stored values still match; a
					// blank status keeps the list's default item.
					if ( lead.Status.Trim().Length>0 && _ddlLeadStatuses.Items.FindByValue( lead.Status.Trim() ) != null  )
						_ddlLeadStatuses.SelectedValue = lead.Status.Trim();
					
					if (lead.AnnualRevenue!=Int32.MinValue)
					_txtAnnualRevenue.Text = lead.AnnualRevenue.ToString();

					AddRecentVisitedBO(lead.UniqueID, typeof(Lead), lead.Name );
				}
            else
               UserActions.CheckCanAdd(User, "Lead");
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
		/// Returns the saved lead's unique ID, or an empty string when validation fails or Save
		/// throws a version or limit exception; callers redirect only on a non-empty result.
		/// </summary>
		private string SaveLead()
		{
			ValidatePage(errControl);

			if(Page.IsValid)
			{
				// The session lead is present only for a plain edit; a new lead or a clone gets a
				// fresh object, so the save inserts rather than updates.
				Lead lead = Lead;
				if( lead == null ) lead = new Lead(User);

				lead.Salutation = _ddlSalutation.SelectedValue;
				lead.FirstName = _txtFirstName.Text.Trim();
				lead.LastName = _txtLastName.Text.Trim();
				lead.CompanyName = _txtCompanyName.Text.Trim();
				lead.Title = _txtTitle.Text.Trim();
				lead.WebPage = _txtWebPage.Text.Trim();
				lead.Email = _txtEmail.Text.Trim();
				lead.Phone = _txtPhone.Text.Trim();
				lead.Cellphone = _txtCellphone.Text.Trim();
				lead.Fax = _txtFax.Text.Trim();
				lead.AcceptsEmail = !_chkEmailOptOut.Checked;
				lead.AcceptsPhoneCall = !_chkPhoneCallOptOut.Checked;
				// An empty box stores Int32.MinValue, the no-value marker Page_Load checks for.
				// For example, "25" stores 25 and "" stores Int32.MinValue.
				if (_txtNoOfEmployees.Text.Trim().Length>0)
					lead.NoOfEmployees = Convert.ToInt32(_txtNoOfEmployees.Text);
				else
					lead.NoOfEmployees = Int32.MinValue;
				lead.Address = _txtStreet.Text.Trim();
				lead.City = _txtCity.Text.Trim();
				lead.State = _txtState.Text.Trim();
				lead.Postcode = _txtPostcode.Text.Trim();				
				lead.Country = _txtCountry.Text.Trim();
				lead.LeadSource = _ddlLeadSources.SelectedValue;
				lead.Industry = _ddlIndustries.SelectedValue;
				lead.Status = _ddlLeadStatuses.SelectedValue;
				lead.Rating = _ddlRating.SelectedValue;
				// Unlike the other text fields, the description is stored untrimmed.
				lead.Description = _txtDescription.Text;
				// Uses the same empty-to-Int32.MinValue rule as the employee count.
				if (_txtAnnualRevenue.Text.Trim().Length>0)
					lead.AnnualRevenue = Convert.ToInt32(_txtAnnualRevenue.Text);
				else  lead.AnnualRevenue = Int32.MinValue;

				try
				{
					lead.Save();
				}
				catch( InvalidVersionException )
				{
					// The message is filled with the typed name and the current URL; returning
					// empty keeps the user on the form with the message shown.
					errControl.ErrorMessage = 
						String.Format( Resources.GetString( "ErrorMessage.VersionAltered.Text" ),
									   _txtFirstName.Text + " " + _txtLastName.Text,
									   this.Request.Url );

					return String.Empty;
				}
				catch( BusinessObjectsLimitReachedException )
				{
					// This handles the BusinessObjectsLimitReachedException case; the empty result
					// again suppresses the redirect.
					errControl.ErrorMessage =
						Resources.GetString( "ErrorMessage.LicenseLimitReached.Text" );

					return String.Empty;
				}

				AddRecentVisitedBO( lead.UniqueID, typeof( Lead ), lead.Name );

				return lead.UniqueID;
			}
			else
				return String.Empty;
		}


		/// <summary>
		/// The session key joins "OPENED_LEAD" with the current "id" query value, so forms for
		/// different leads keep separate entries. With no id, the key is just "OPENED_LEAD". The id
		/// is read on every access, so the key stays the same only while postbacks keep the same
		/// query string.
		/// </summary>
		private Lead Lead
		{
			get
			{ 
				return this.Session["OPENED_LEAD" + Request["id"]] as Lead;
			}

			set
			{
				this.Session["OPENED_LEAD" + Request["id"]] = value;
			}
		}

		/// <summary>
		/// On failure, SaveLead has already set the error text, and the page re-renders without
		/// redirecting.
		/// </summary>
		private void _btnSave_Click(object sender, System.EventArgs e)
		{
			string id = SaveLead();

			if (id.Length > 0)
			{
				Response.Redirect("viewlead.aspx?id=" + id);
			}
		}




		/// <summary>
		/// After a save, this opens an empty add form instead of the lead's view page.
		/// </summary>
		private void _btnSaveAndNew_Click(object sender, System.EventArgs e)
		{
			string id = SaveLead();

			if(id.Length > 0)
			{
				// redirect on new page
				Response.Redirect("addeditlead.aspx",false);
			}

		}

		/// <summary>
		/// The view-state ID exists when editing or cloning; otherwise the fallback is the lead
		/// list. goToLastPage receives that target.
		/// </summary>
		private void _btnCancel_Click(object sender, System.EventArgs e)
		{
			if(this.ViewState["ID"]!=null)
				goToLastPage("viewlead.aspx?id=" + (string)this.ViewState["ID"]);
			else
				goToLastPage("leads.aspx");
		}
	}
}
