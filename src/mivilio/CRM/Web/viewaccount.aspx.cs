/*
 * Renders a read-only detail page for one account, chosen by the "id" request value. Page_Load
 * first requires a signed-in user and an access check. On the first request it then loads the
 * account, checks view rights, puts a confirm prompt on the delete button, fills the labels and
 * related lists through PopulateForm and hides buttons through HideControls. On every request,
 * postbacks included, the ChangeOwner control gets the same id and the parameterless PopulateForm
 * as its reload callback, so the form can be refilled after an owner change. The edit and delete
 * handlers read the id straight from the request rather than from view state.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Security.Principal;
using mivilio.CRM.Security;
using mivilio.CRM.Data;
using System.Collections;
using mivilio.CRM.Web.UserControls;
using mivilio.CRM.Web.utils;

namespace mivilio.CRM.Web
{
	/// <summary>
	/// Derives from alsaLixPage, whose AddRecentVisitedBO and RemoveRecentVisitedBO are called by
	/// PopulateForm and the delete handler.
	/// </summary>
	public class ViewAccountPage : mivilio.CRM.Web.UI.alsaLixPage
	{
		protected System.Web.UI.WebControls.Literal ltLastName;
		protected System.Web.UI.WebControls.ImageButton linkEdit;
		protected System.Web.UI.WebControls.Label lbStatus;
		protected System.Web.UI.WebControls.DataGrid _dgOpportunities;
		protected System.Web.UI.WebControls.Label _lblAccountName;
		protected System.Web.UI.WebControls.Button _btnEdit;
		protected System.Web.UI.WebControls.Button _btnDelete;
		protected System.Web.UI.WebControls.Label _lblCreateDate;
		protected System.Web.UI.WebControls.Label _lblPhone;
		protected System.Web.UI.WebControls.Label _lblFax;

		protected System.Web.UI.WebControls.Label _lblDescription;
		protected System.Web.UI.WebControls.Label _lblLastModifiedBy;
		protected System.Web.UI.WebControls.Label _lblCreatedBy;
		protected System.Web.UI.WebControls.Label _lblLastModifiedDate;

		protected System.Web.UI.WebControls.Label _lblAccountType;
		protected System.Web.UI.WebControls.Label _lblIndustry;
		
		protected System.Web.UI.WebControls.Label _lblViewAccount;
		protected System.Web.UI.WebControls.Label _lblOwner;
		protected System.Web.UI.WebControls.Button _btnAddOpportunity;
		protected System.Web.UI.WebControls.Button _btnAddAppoiment;
		protected System.Web.UI.WebControls.Label _lblBillingAddress;
		protected System.Web.UI.WebControls.Label _lblShippingAddress;
		protected System.Web.UI.WebControls.Label _lblNoOfEmployees;
		protected System.Web.UI.WebControls.Label _lblAccountCode;
		protected System.Web.UI.WebControls.HyperLink _hlkParent;
		protected System.Web.UI.WebControls.HyperLink _hlkAccountUrl;
		protected System.Web.UI.WebControls.Label _lblAccount;

		
		protected System.Web.UI.WebControls.Literal _ltOpportunities;
		protected System.Web.UI.WebControls.Label lblSicCode;
		protected System.Web.UI.WebControls.Label lblOwnership;
		protected System.Web.UI.WebControls.Label lblRating;
		protected System.Web.UI.WebControls.Label lblAnnualRevenue;

		protected System.Web.UI.WebControls.Label lblInfoAccountOwner;
		protected System.Web.UI.WebControls.Label lblInfoRating;
		protected System.Web.UI.WebControls.Label lblInfoAccountName;
		protected System.Web.UI.WebControls.Label lblInfoPhone;
		protected System.Web.UI.WebControls.Label lblInfoParentAccount;
		protected System.Web.UI.WebControls.Label lblInfoFax;
		protected System.Web.UI.WebControls.Label lblInfoAccountCode;
		protected System.Web.UI.WebControls.Label lblInfoWebSite;
		protected System.Web.UI.WebControls.Label lblInfoType;
		protected System.Web.UI.WebControls.Label lblInfoAnnualRevenue;
		protected System.Web.UI.WebControls.Label lblInfoIndustry;
		protected System.Web.UI.WebControls.Label lblInfoNoOfEmployees;
		protected System.Web.UI.WebControls.Label lblInfoOwnership;
		protected System.Web.UI.WebControls.Label lblInfoSicCode;
		protected System.Web.UI.WebControls.Label lblInfoBillingAddress;
		protected System.Web.UI.WebControls.Label lblInfoShippingAddress;
		protected System.Web.UI.WebControls.Label lblInfoCreatedBy;
		protected System.Web.UI.WebControls.Label lblInfoLastModified;
		protected System.Web.UI.WebControls.Label lblInfoDescription;
		
		protected System.Web.UI.WebControls.Label _lblAccountDetails;

		//UserControls
		protected mivilio.CRM.Web.UserControls.ActivityHistory _activityHistory;
		protected mivilio.CRM.Web.UserControls.ActivityOpen _activityOpen;
		protected mivilio.CRM.Web.UserControls.AssignedContacts _assignedContacts;
		protected mivilio.CRM.Web.UserControls.AssignedOpportunities _assignedOpportunities;
		protected mivilio.CRM.Web.UserControls.Notes _notes;
		protected mivilio.CRM.Web.UserControls.AssignedDocuments _assignedDocuments;
		protected System.Web.UI.WebControls.Label _lblAccountDetail;
		/// <summary>
		/// Owner-change control; Page_Load gives it this account's id, the type name "Account" and
		/// a reload callback on every request.
		/// </summary>
		protected mivilio.CRM.Web.UserControls.ChangeOwner changeOwner;
		protected SortedList _sl = null;

		

		private void Page_Load(object sender, System.EventArgs e)
		{
			// Without an authenticated identity the browser is sent to the logon page;
			// Response.Redirect(string) ends the current response, so nothing below runs for
			// anonymous users.
			if (!User.Identity.IsAuthenticated)
				Response.Redirect("./user/logon.aspx");
			
			UserActions.CheckCanAccess(User, "Account");

			// Loading and binding happen only on the first request; on postbacks the labels keep
			// their text from view state, so button handlers run without the account being
			// reloaded here.
			if (!IsPostBack)
			{
				
				// A missing id stops the page with ArgumentNullException naming "id"; an empty
				// string passes this check and goes on to the Account constructor.
				string _accountId = Request["id"];
				if (_accountId == null)
					throw new ArgumentNullException("id", "You should specify a valid account ID!");

				Account _account = new Account(User, Request["id"]);
				// View rights are checked against the loaded account before any of its fields
				// reach the page.
				UserActions.CheckCanView(User, _account);
				// The {0} placeholder is replaced with the display name after
				// JavaScriptStringEncode has escaped quotes and similar characters; the encoded
				// name has no surrounding quotes, so any quoting needed inside window.confirm(...)
				// must come from the resource text.
				string msg = Resources.GetString("DeleteButton.Confirm").Replace("{0}", HttpUtility.JavaScriptStringEncode(_account.DisplayName));
				// Returning the confirm result from onclick cancels the postback when the user
				// picks Cancel, so _btnDelete_Click only runs after confirmation.
				_btnDelete.Attributes.Add("onclick", "return window.confirm(" + msg +")" );
				PopulateForm(_account);
				HideControls(User, _account);

			}
			
			// These assignments and the handler subscription run on every request, so the control
			// has its target and callback on postbacks, when its own events fire.
			changeOwner.BOID = Request["id"];
			changeOwner.BOType = "Account";
			// ReloadInfo is satisfied by the parameterless PopulateForm overload, which re-reads
			// the account by id.
			changeOwner.ReloadInfoHandler += new mivilio.CRM.Web.UserControls.ChangeOwner.ReloadInfo(PopulateForm);
		}

		/// <summary>
		/// Hide and doesn't show the button which the current user doesn't have the permissions
		/// </summary>
		private void HideControls(ICRMUser _user, Account _account)
		{
			// Each button is hidden on its own, so a user may keep edit but lose delete, or the
			// reverse; Visible is kept in view state, which is why this only runs on the first
			// request.
			if (!UserActions.CanEdit(_user, _account))
				_btnEdit.Visible = false;
			if(!UserActions.CanDelete(_user, _account))
				_btnDelete.Visible = false;
		}
		/// <summary>
		/// Populate the form
		/// </summary>
		private void PopulateForm()
		{
			string _accountId = Request["id"];
			// A missing id leaves the form as it is instead of throwing.
			if ( _accountId != null)
			{
				this.ViewState["ID"] = _accountId;
				// A new Account is built from the id, so the labels show the account as loaded
				// when the callback runs, not the one from the first request.
				Account _account = new Account(User, _accountId);
				PopulateForm(_account);

			}
		}
		/// <summary>
		/// Populate form with data of an account
		/// </summary>
		/// <param name="_account">The account whose data will be used to populate the form</param>

		private void PopulateForm(Account _account)
		{
			// Label.Text is rendered as raw HTML, so each text value is HTML-encoded before it is
			// assigned; this matters most where markup such as <br> is added afterwards.
			_lblViewAccount.Text = Server.HtmlEncode(_account.Name);
			_lblAccountName.Text = Server.HtmlEncode(_account.Name);

			// Without a parent the hyperlink keeps the text and URL from the markup.
			if (_account.Parent != null)
			{
				_hlkParent.Text = Server.HtmlEncode(_account.Parent.Name);
				// The link leads back to this same page with the parent's UniqueID, so the user
				// can walk up the account hierarchy.
				_hlkParent.NavigateUrl = "./viewaccount.aspx?id=" + _account.Parent.UniqueID;
				
			}
			_lblAccountCode.Text = Server.HtmlEncode(_account.Code);
			if (_account.WebPage.Length> 0)
			{
				_hlkAccountUrl.NavigateUrl = "http://" + Server.HtmlEncode(_account.WebPage);
				_hlkAccountUrl.Text = _hlkAccountUrl.NavigateUrl;
			}
			
			// Zero or negative counts leave the label blank.
			if (_account.NoOfEmployees > 0)
				_lblNoOfEmployees.Text = _account.NoOfEmployees.ToString();
			//Label-address
			_lblBillingAddress.Text = Server.HtmlEncode(_account.Address) + "<br>"
					+ Server.HtmlEncode(_account.Postcode) + "&nbsp;" 
					+ Server.HtmlEncode(_account.City) + "<br>"
					+ Server.HtmlEncode(_account.State) + "<br>"
					+ Server.HtmlEncode(_account.Country);
			// Each part is encoded on its own and joined with <br> and &nbsp;, so only these
			// separators render as markup; unlike the billing block above, this block has no state
			// line.
			_lblShippingAddress.Text = Server.HtmlEncode(_account.SecondAddress) + "<br>"
				+ Server.HtmlEncode(_account.SecondPostcode) + "&nbsp;" 
				+ Server.HtmlEncode(_account.SecondCity) + "<br>"
				+ Server.HtmlEncode(_account.SecondCountry);

			
			_lblAccountType.Text = Server.HtmlEncode(_account.Type);
			_lblIndustry.Text = Server.HtmlEncode(_account.Industry);
			_lblPhone.Text = Server.HtmlEncode(_account.Phone);
			_lblFax.Text = Server.HtmlEncode(_account.Fax);
			// Encoding comes before the newline replacement; in the other order the inserted <br>
			// tags would be encoded too and shown as text.
			_lblDescription.Text = Server.HtmlEncode(_account.Description).Replace("\n", "<br>");
			// int.MinValue and int.MaxValue both count as no value and leave the label blank; any
			// other number, 0 included, is shown.
			if (_account.AnnualRevenue != int.MinValue && _account.AnnualRevenue != int.MaxValue)
				lblAnnualRevenue.Text = Server.HtmlEncode(_account.AnnualRevenue.ToString());
			lblSicCode.Text = Server.HtmlEncode(_account.SICCode);
			lblOwnership.Text = Server.HtmlEncode(_account.Ownership);
			lblRating.Text = Server.HtmlEncode(_account.Rating);

			// DateTime.MinValue marks an unset date; only later dates are printed, in the server's
			// current culture format.
			if ( _account.UpdateDate.CompareTo(DateTime.MinValue) > 0 )
				_lblLastModifiedDate.Text = _account.UpdateDate.ToString();
			if ( _account.CreateDate.CompareTo(DateTime.MinValue ) > 0)
				_lblCreateDate.Text = _account.CreateDate.ToString();

			// Owner, CreatedBy and UpdatedBy are dereferenced directly, so each must be non-null
			// for the page to render.
			_lblOwner.Text = Server.HtmlEncode(_account.Owner.Name);
			_lblCreatedBy.Text = Server.HtmlEncode(_account.CreatedBy.Name);
			_lblLastModifiedBy.Text = Server.HtmlEncode( _account.UpdatedBy.Name);
			

			//Assigned Contact, Opportunities, Open Activities and Closed-Activities
			_assignedContacts.LoadData(_account);
			_assignedOpportunities.LoadData(_account);
			// The activity, note and attachment controls get both a collection read from the
			// account and the account itself, while the two controls above get only the account.
			_activityOpen.LoadData(_account.OpenActivities, _account);
			_activityHistory.LoadData(_account.CompletedActivities, _account);
			_notes.LoadData(_account.Notes, _account);
			_assignedDocuments.LoadData(_account.Attachments, _account);
			// Records the account in the base page's recently visited list under its UniqueID and
			// name; the delete handler removes the entry by the same id.
			AddRecentVisitedBO(_account.UniqueID, typeof(Account), _account.Name);
		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// Handlers are attached during Init, which comes before the Load event that one of
			// them handles.
			base.OnInit(e);
		}

	
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			_btnEdit.Click += new System.EventHandler(_btnEdit_Click);
			_btnDelete.Click += new EventHandler(_btnDelete_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("accounts.aspx");
		}

		private void _btnEdit_Click(object sender, System.EventArgs e)
		{
			// The edit page gets the same id from the request, not from view state.
			Response.Redirect("addeditaccount.aspx?id=" + Request["id"]);
		}

		private void _btnDelete_Click(object sender, System.EventArgs e)
		{
			// Removes the account, drops it from the recently visited list, then redirects to the
			// account list, because this id can no longer be loaded.
			Account.Remove(User, Request["id"]);
			RemoveRecentVisitedBO(Request["id"], typeof(Account));
			Response.Redirect("accounts.aspx");
		}

	}



	 

}
