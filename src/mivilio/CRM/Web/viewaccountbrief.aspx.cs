/*
 * Shows a compact, read-only summary of one account, with a Close button that calls window.close()
 * on the browser window. All the work is done in Page_Load on the first request. After the sign-in
 * and access checks it loads the account named by the "id" request value, checks view rights and
 * fills the labels, HTML-encoding each text value. Unlike the full account page it has no related
 * lists and no edit or delete actions, and it shows the parent as plain text.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using mivilio.CRM.Security;
using mivilio.CRM.Data;
using System.Collections;
using mivilio.CRM.Web.utils;

namespace mivilio.CRM.Web
{
	public class ViewAccountBrief : mivilio.CRM.Web.UI.alsaLixPage
	{
		protected System.Web.UI.WebControls.Literal ltLastName;
		protected System.Web.UI.WebControls.Label lbStatus;
		protected System.Web.UI.WebControls.Label _lblAccountName;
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
		protected System.Web.UI.WebControls.Label _lblBillingAddress;
		protected System.Web.UI.WebControls.Label _lblShippingAddress;
		protected System.Web.UI.WebControls.Label _lblNoOfEmployees;
		protected System.Web.UI.WebControls.Label _lblAccountCode;
		protected System.Web.UI.WebControls.Label _lblAccount;
		protected System.Web.UI.WebControls.Label _lblParent;
		protected System.Web.UI.WebControls.HyperLink _hlkAccountUrl;
		protected System.Web.UI.WebControls.Label _lblAccountDetail;
		protected System.Web.UI.WebControls.Button btnClose;

		protected SortedList _sl = null;

		

		private void Page_Load(object sender, System.EventArgs e)
		{
			// Anonymous users are redirected to the logon page, and the redirect ends the response
			// before the access check.
			if (!User.Identity.IsAuthenticated)
				Response.Redirect("./user/logon.aspx");
			UserActions.CheckCanAccess(User, "Account");

			if (!IsPostBack)
			{
				// The script returns false, so clicking Close never posts back; it only asks the
				// browser to close the window.
				btnClose.Attributes.Add("onclick", "javascript:window.close();return false;");
				string _accountId = Request["id"];
				// A missing id falls through to the else branch and throws a plain Exception; an
				// empty string still goes on to the Account constructor.
				if ( _accountId != null)
				{
					this.ViewState["ID"] = _accountId;
					Account _account = new Account(User, _accountId);
					UserActions.CheckCanView(User, _account);
					_lblViewAccount.Text = Server.HtmlEncode(_account.Name);
					_lblAccountName.Text = Server.HtmlEncode(_account.Name);

					// The parent is shown as plain text here, not as a link.
					if (_account.Parent != null)
						_lblParent.Text = Server.HtmlEncode(_account.Parent.Name);
					_lblAccountCode.Text = Server.HtmlEncode(_account.Code);
					// The stored WebPage value goes into NavigateUrl unencoded and only the
					// displayed text is encoded; target _blank opens the link in a new window.
					if (_account.WebPage.Length> 0)
					{
						_hlkAccountUrl.NavigateUrl = "http://" + _account.WebPage;
						_hlkAccountUrl.Text = Server.HtmlEncode(_hlkAccountUrl.NavigateUrl);
						_hlkAccountUrl.Target = "_blank";
					}
					
					if (_account.NoOfEmployees > 0)
						_lblNoOfEmployees.Text = _account.NoOfEmployees.ToString();

			
					//Label-address
					_lblBillingAddress.Text = Server.HtmlEncode(_account.Address) + "<br>"
						+ Server.HtmlEncode(_account.Postcode) + "&nbsp;" 
						+ Server.HtmlEncode(_account.City) + "<br>"
						+ Server.HtmlEncode(_account.Country);
					// Both address blocks render as three lines: street, then postcode and city
					// joined by a non-breaking space, then country, with no state line.
					_lblShippingAddress.Text = Server.HtmlEncode(_account.SecondAddress) + "<br>"
						+ Server.HtmlEncode(_account.SecondPostcode) + "&nbsp;" 
						+ Server.HtmlEncode(_account.SecondCity) + "<br>"
						+ Server.HtmlEncode(_account.SecondCountry);

					
					_lblAccountType.Text = Server.HtmlEncode(_account.Type);
					_lblIndustry.Text = Server.HtmlEncode(_account.Industry);
					_lblPhone.Text = Server.HtmlEncode(_account.Phone);
					_lblFax.Text = Server.HtmlEncode(_account.Fax);
					// Encoding before replacing newlines keeps the added <br> tags as markup
					// rather than text.
					_lblDescription.Text = Server.HtmlEncode(_account.Description).Replace("\n", "<br>");
					// Dates equal to DateTime.MinValue count as unset and leave their labels
					// empty.
					if ( _account.UpdateDate.CompareTo(DateTime.MinValue) > 0 )
						_lblLastModifiedDate.Text = _account.UpdateDate.ToString();
					if ( _account.CreateDate.CompareTo(DateTime.MinValue ) > 0)
						_lblCreateDate.Text = _account.CreateDate.ToString();

					// Owner, CreatedBy and UpdatedBy are dereferenced directly, so each must be
					// non-null.
					_lblOwner.Text = Server.HtmlEncode(_account.Owner.Name);
					_lblCreatedBy.Text = Server.HtmlEncode(_account.CreatedBy.Name);
					_lblLastModifiedBy.Text = Server.HtmlEncode(_account.UpdatedBy.Name);
				}
				else
					throw new Exception("You should specify an account ID!");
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
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion
	}

}
