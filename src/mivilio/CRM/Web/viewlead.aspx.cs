/*
 * Shows one lead, picked by the "id" query value, on a read-only page with edit, delete, convert
 * and clone buttons. Page_Load checks sign-in and access rights. It then loads the lead to decide
 * which buttons stay visible and to build the delete confirmation, and it hooks the owner-change
 * control to PopulateForm. PopulateForm loads the lead again, fills every label and sub-control,
 * and stores the id in ViewState. The button handlers read that id on postback to redirect or to
 * remove the lead.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI.WebControls;
using mivilio.CRM.Security;
using mivilio.CRM.Data;
using mivilio.CRM.Web.UI;
using mivilio.CRM.Web.utils;
using mivilio.CRM.Web.UserControls;

namespace mivilio.CRM.Web
{
	/// <summary>
	/// Summary description for ViewLeadPage.
	/// </summary>
	public class ViewLeadPage : alsaLixPage
	{
		protected Label _lblLeadName;
		protected Label _lblOwner;
		protected Label _lblCompanyName;
		protected Label _lblDescription;
		protected HyperLink _hlkEmail;
		protected HyperLink _hlkWebPage;
		protected Label _lblPhone;
		protected Label _lblCreateDate;
		protected Label _lblLastModifiedDate;
		protected Label _lblCreatedBy;
		protected Label _lblLastModifiedBy;
		protected HyperLink _hlkContactAccount;
		protected System.Web.UI.WebControls.Label _lblContactName;
		protected System.Web.UI.WebControls.Label _lblViewLead;
		protected System.Web.UI.WebControls.Label _lblAddress;
		protected System.Web.UI.WebControls.Label _lblStatus;
		protected System.Web.UI.WebControls.Label _lblCellphone;
		protected System.Web.UI.WebControls.Label _lblFax;
		protected System.Web.UI.WebControls.Image _imgEmailOptOut;
		protected System.Web.UI.WebControls.Image _imgPhoneCallOptOut;
		protected System.Web.UI.WebControls.Label _lblLeadSource;
		protected System.Web.UI.WebControls.Label _lblIndustry;
		protected System.Web.UI.WebControls.Label _lblTitle;
		protected System.Web.UI.WebControls.Label _lblNoOfEmployees;
		protected System.Web.UI.WebControls.Button _btnEdit;
		protected System.Web.UI.WebControls.Button _btnDelete;
		protected System.Web.UI.WebControls.Button _btnConvert;
		protected System.Web.UI.WebControls.Button _btnClone;
		protected ActivityHistory _activityHistory;
		protected ActivityOpen _activityOpen;
		protected Notes _notes;
		protected AssignedDocuments _assignedDocuments;
		protected System.Web.UI.WebControls.Label lblDescription;
		protected System.Web.UI.WebControls.Label lblAddress;
		protected System.Web.UI.WebControls.Label lblDoNotCall;
		protected System.Web.UI.WebControls.Label lblEmailOptOut;
		protected System.Web.UI.WebControls.Label lblWebsite;
		protected System.Web.UI.WebControls.Label lblEmail;
		protected System.Web.UI.WebControls.Label lblFax;
		protected System.Web.UI.WebControls.Label lblMobile;
		protected System.Web.UI.WebControls.Label lblPhone;
		protected System.Web.UI.WebControls.Label lblRating;
		protected System.Web.UI.WebControls.Label lblLeadStatus;
		protected System.Web.UI.WebControls.Label lblNoOfEmployees;
		protected System.Web.UI.WebControls.Label lblAnnualRevenue;
		protected System.Web.UI.WebControls.Label lblIndustry;
		protected System.Web.UI.WebControls.Label lblLeadSource;
		protected System.Web.UI.WebControls.Label lblTitle;
		protected System.Web.UI.WebControls.Label lblCompany;
		protected System.Web.UI.WebControls.Label lblName;
		protected System.Web.UI.WebControls.Label lblLeadOwner;
		protected System.Web.UI.WebControls.Label lblModifiedBy;
		protected System.Web.UI.WebControls.Label lblCreatedBy;
		protected System.Web.UI.WebControls.Label _lblLead;
		protected System.Web.UI.WebControls.Label _lblAnnualRevenue;
		protected System.Web.UI.WebControls.Label _lblRating;
		protected System.Web.UI.WebControls.Label _lblLeadDetail;
		protected ChangeOwner changeOwner;
		/// <summary>
		/// Runs on every request, postbacks included. The access checks and button setup come
		/// before any field is filled, so a user who fails CheckCanView never reaches PopulateForm.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			// Response.Redirect with only a URL ends the response, so nothing below runs for a
			// user who is not signed in.
			if (!User.Identity.IsAuthenticated)
				Response.Redirect("./user/logon.aspx");

			// A check on the Lead type as a whole. The per-record CheckCanView can only follow
			// once a lead has been loaded from the id.
			UserActions.CheckCanAccess(User, "Lead");

			if (Request["id"] != null)
			{
				Lead lead = new Lead(User,Request["id"]);

				UserActions.CheckCanView(User, lead);
				
				//hide the controls
				HideControls(User, lead);

				// JavaScriptStringEncode escapes quotes and control characters in the name but
				// adds no surrounding quotes. The resource text must therefore form a valid
				// JavaScript string expression around {0}, because it is pasted straight into the
				// confirm call.
				string alertScript = Resources.GetString("DeleteButton.Confirm").Replace("{0}",HttpUtility.JavaScriptStringEncode(lead.DisplayName));
				// When the user cancels, confirm returns false, which stops the button's submit.
				// _btnDelete_Click then never runs.
				_btnDelete.Attributes.Add("onclick","return window.confirm(" + alertScript + ")");
			}
			// Evaluated even when no id is given. When an id is present it repeats the Contact
			// check that HideControls has already applied.
			_btnConvert.Visible = UserActions.CanAdd(User, "Contact");
			
			// Event subscriptions do not survive between requests, so this wiring is redone on
			// every load. It lets the owner control call PopulateForm and show the new owner. BOID
			// stays null when the query has no id.
			changeOwner.BOID = Request["id"];
			changeOwner.BOType = "Lead";
			changeOwner.ReloadInfoHandler += new ChangeOwner.ReloadInfo(PopulateForm);

			// Fields are filled only on the first request; button postbacks redirect away instead.
			// The ChangeOwner handler above can still refill them on a postback.
			if (!IsPostBack)
				PopulateForm();
		}

		/// <summary>
		/// Only ever sets Visible to false, never back to true, so each button keeps whatever
		/// visibility it had unless a permission check fails.
		/// </summary>
		private void HideControls(ICRMUser _user, Lead _lead)
		{
			if (!UserActions.CanEdit(_user, _lead))
				_btnEdit.Visible = false;
			if (!UserActions.CanDelete(_user, _lead))
				_btnDelete.Visible = false;
			if (!UserActions.CanAdd(_user, "Contact"))
				_btnConvert.Visible = false;
			if (!UserActions.CanAdd(_user, "Lead"))
				_btnClone.Visible = false;
		}
		/// <summary>
		/// Loads a fresh Lead instead of reusing the one from Page_Load, so a call through the
		/// ChangeOwner handler shows the current owner. A missing id throws instead of rendering an
		/// empty page.
		/// </summary>
		private void PopulateForm()
		{
			string _leadID = Request["id"];
			if (_leadID != null)
			{
				// The Edit, Delete, Convert and Clone handlers read the id back from ViewState on
				// postback, so it must be stored here on the first request.
				ViewState["ID"] = _leadID;
				Lead _lead = new Lead(User,_leadID);

				//details info
				_lblOwner.Text = Server.HtmlEncode(_lead.Owner.Name);
				_lblViewLead.Text = Server.HtmlEncode(_lead.Name);
				_lblLeadName.Text = Server.HtmlEncode(_lead.Name);
				_lblCompanyName.Text = Server.HtmlEncode(_lead.CompanyName);
				_lblTitle.Text = Server.HtmlEncode(_lead.Title);
				_lblPhone.Text = Server.HtmlEncode(_lead.Phone);
				_lblCellphone.Text = Server.HtmlEncode(_lead.Cellphone);
				_lblFax.Text = Server.HtmlEncode(_lead.Fax);
				_lblLeadSource.Text = Server.HtmlEncode(_lead.LeadSource);
				_lblIndustry.Text = Server.HtmlEncode(_lead.Industry);
				_lblStatus.Text = Server.HtmlEncode(_lead.Status);
				_lblRating.Text = Server.HtmlEncode(_lead.Rating);
				// DateTime.ToString uses the current culture's general date and time format. Dates
				// are not HTML-encoded.
				_lblLastModifiedDate.Text = _lead.UpdateDate.ToString();
				_lblCreateDate.Text = _lead.CreateDate.ToString();
				_lblCreatedBy.Text = Server.HtmlEncode(_lead.CreatedBy.Name);
				_lblLastModifiedBy.Text = Server.HtmlEncode(_lead.UpdatedBy.Name);
				// Encoding comes first so that the lead's own text is shown literally. If the
				// order were swapped, the added <br> tags would be escaped and the line breaks
				// would appear as text.
				_lblDescription.Text = Server.HtmlEncode(_lead.Description).Replace("\n","<br>");

				// Email and Phone Opt Out
				_imgEmailOptOut.Visible = ! _lead.AcceptsEmail;
				_imgPhoneCallOptOut.Visible = ! _lead.AcceptsPhoneCall;

				//Address Info
				_lblAddress.Text = Server.HtmlEncode(_lead.Address) + "<br>" + Server.HtmlEncode(_lead.Postcode) + "&nbsp;" + 
									Server.HtmlEncode(_lead.City) + "<br>" + Server.HtmlEncode(_lead.State) + "<br>" +
									Server.HtmlEncode(_lead.Country);

				// int.MinValue marks "no value". For example, 250 employees shows "250", while an
				// unset count leaves the label untouched.
				if (_lead.NoOfEmployees != int.MinValue)
					_lblNoOfEmployees.Text = _lead.NoOfEmployees.ToString();
					
				// An empty address leaves the hyperlink with no text and no target.
				if (_lead.Email.Length>0)
				{
					_hlkEmail.Text = Server.HtmlEncode(_lead.Email);
					// The visible text is encoded, but the mailto target uses the raw address.
					_hlkEmail.NavigateUrl = "mailto:" + _lead.Email;
				}
				if (_lead.WebPage.Length>0)
				{
					_hlkWebPage.Text = Server.HtmlEncode(_lead.WebPage);
					_hlkWebPage.NavigateUrl = "http://" + _lead.WebPage;
				}
				
				// Uses the same int.MinValue rule for "no value" as the employee count.
				if (_lead.AnnualRevenue != int.MinValue)
					_lblAnnualRevenue.Text = _lead.AnnualRevenue.ToString();

				//Activites
				_activityOpen.LoadData(_lead.OpenActivities,_lead);
				_activityHistory.LoadData(_lead.CompletedActivities,_lead);

				//Notes
				_notes.LoadData(_lead.Notes,_lead);

				//Attachments
				_assignedDocuments.LoadData(_lead.Attachments,_lead);

				// Adds this lead's id, type and name to the base page's recently visited list.
				// _btnDelete_Click removes the same id and type pair.
				AddRecentVisitedBO(_lead.UniqueID,typeof(Lead),_lead.Name);
			}
			else
				throw new Exception("You should specify a contact ID!");
		}

		#region Web Form Designer generated code
		/// <summary>
		/// InitializeComponent attaches the click handlers and Page_Load. It must run on every
		/// request because event subscriptions are not persisted, and it runs before the base Init
		/// so that all handlers are in place before Load fires.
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
			this._btnConvert.Click += new System.EventHandler(this._btnConvert_Click);
			this._btnClone.Click += new System.EventHandler(this._btnClone_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void _btnEdit_Click(object sender, System.EventArgs e)
		{
			// Sends the stored id to the shared add/edit page.
			Response.Redirect("addeditlead.aspx?id=" + (string)ViewState["ID"]);
		}

		private void _btnDelete_Click(object sender, System.EventArgs e)
		{
			// Uses the id from ViewState, not the query string. The lead is removed before its
			// recent-list entry is dropped and the browser goes back to the list.
			Lead.Remove(User, (string)ViewState["ID"]);
			// Without this, the recently visited list would keep an entry pointing at the deleted
			// lead.
			RemoveRecentVisitedBO((string)ViewState["ID"],typeof(Lead));
			Response.Redirect("leads.aspx");
		}
		private void _btnConvert_Click(object sender, System.EventArgs e)
		{
			// Hands the lead to the conversion page; the Contact add right was already required
			// for this button to be visible.
			Response.Redirect("convertlead.aspx?id=" + ViewState["ID"].ToString());
		}
		private void _btnClone_Click(object sender, System.EventArgs e)
		{
			// Opens the same add/edit page as Edit, with clone=yes added to the query.
			Response.Redirect("addeditlead.aspx?id="+(string)ViewState["ID"]+"&clone=yes");
		}
	
	}
}
