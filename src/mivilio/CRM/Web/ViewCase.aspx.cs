/*
 * Shows one support case, selected by the id request value, read-only with edit, delete and clone
 * actions. Page_Load checks sign-in and access, loads the case to hide buttons the user may not
 * use and to build the delete confirmation, and hooks the change-owner control to PopulateForm.
 * PopulateForm runs on the first request only, saves the id in view state and fills labels, links
 * and the activity, note and document lists. The three button handlers read that saved id on
 * postback.
 */
using System;
using System.Data;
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
	/// 格式化 Case 类的数据
	/// </summary>
	public class ViewCasePage : mivilio.CRM.Web.UI.alsaLixPage
	{
		/// <summary>
		/// PopulateForm writes case data to the underscored labels and the contact link; the plain
		/// lbl labels, the account link and the contact name label are not set in this class.
		/// </summary>
		protected System.Web.UI.WebControls.Label _lblOwner;
		protected System.Web.UI.WebControls.Label _lblDescription;
		protected System.Web.UI.WebControls.Button _btnEdit;
		protected System.Web.UI.WebControls.Label _lblCreateDate;
		protected System.Web.UI.WebControls.Label _lblLastModifiedDate;
		protected System.Web.UI.WebControls.Label _lblCreatedBy;
		protected System.Web.UI.WebControls.Label _lblLastModifiedBy;
		protected System.Web.UI.WebControls.HyperLink _hlkContactAccount;
		protected System.Web.UI.WebControls.Label _lblContactName;
		protected System.Web.UI.WebControls.Button _btnDelete;
		protected System.Web.UI.WebControls.Button _btnClone;
		protected System.Web.UI.WebControls.Label _lblViewCase;
		protected System.Web.UI.WebControls.Label _lblResolution;
		protected System.Web.UI.WebControls.Label _lblSubject;
		protected System.Web.UI.WebControls.Label _lblStatus;
		protected System.Web.UI.WebControls.Label _lblPriority;
		protected System.Web.UI.WebControls.Label _lblNumber;
		protected System.Web.UI.WebControls.Label _lblType;
		protected System.Web.UI.WebControls.Label _lblOrigin;
		protected System.Web.UI.WebControls.Label _lblProduct;
		protected System.Web.UI.WebControls.Label _lblProductVersion;
		protected System.Web.UI.WebControls.HyperLink _hlkContact;
		protected System.Web.UI.WebControls.Label lblDescription;
		protected System.Web.UI.WebControls.Label lblSubject;
		protected System.Web.UI.WebControls.Label lblVersion;		
		protected System.Web.UI.WebControls.Label lblProduct;
		protected System.Web.UI.WebControls.Label lblCaseOrigin;
		protected System.Web.UI.WebControls.Label lblPriority;
		protected System.Web.UI.WebControls.Label lblStatus;
		protected System.Web.UI.WebControls.Label lblType;
		protected System.Web.UI.WebControls.Label lblContactName;
		protected System.Web.UI.WebControls.Label lblCaseOwner;
		protected System.Web.UI.WebControls.Label lblNumber;
		protected System.Web.UI.WebControls.Label lblResolution;
		protected System.Web.UI.WebControls.Label lblCreatedBy;
		protected System.Web.UI.WebControls.Label lblModifiedBy;
		protected System.Web.UI.WebControls.Label _lblCase;
		protected System.Web.UI.WebControls.Label _lblCaseDetail;
		protected mivilio.CRM.Web.UserControls.ActivityHistory _activityHistory;
		protected mivilio.CRM.Web.UserControls.ActivityOpen _activityOpen;
		protected mivilio.CRM.Web.UserControls.Notes _notes;
		protected mivilio.CRM.Web.UserControls.AssignedDocuments _assignedDocuments;
		protected mivilio.CRM.Web.UserControls.ChangeOwner changeOwner;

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
			this._btnClone.Click += new System.EventHandler(this._btnClone_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void Page_Load(object sender, System.EventArgs e)
		{
			// Response.Redirect with only a URL ends the response, so nothing below runs for an
			// anonymous visitor.
			if(!User.Identity.IsAuthenticated)
				Response.Redirect("./user/logon.aspx");

			// check if current user can access this page
			UserActions.CheckCanAccess((ICRMUser)User,"Case");

			// Without an id the buttons keep their default visibility and no confirmation is
			// added; PopulateForm then throws on the first request.
			if(Request["id"]!=null)
			{
				Case _case = new Case((ICRMUser)User,Request["id"]);
				HideControls((ICRMUser)User,_case);
				// The escaped display name replaces {0}; returning false from onclick when the
				// user cancels stops the delete postback.
				string confirmDelete = Resources.GetString("DeleteButton.Confirm").Replace("{0}",HttpUtility.JavaScriptStringEncode(_case.DisplayName));
				_btnDelete.Attributes.Add("onclick","return window.confirm("+confirmDelete+")");
			}

			// Set on every request, postbacks included, because the callback registration is not
			// kept between requests.
			changeOwner.BOID = Request["id"];
			changeOwner.BOType = "Case";
			changeOwner.ReloadInfoHandler+=new UserControls.ChangeOwner.ReloadInfo(PopulateForm);

			if(!IsPostBack)
				PopulateForm();
		}

		/// <summary>
		/// 根据用户权限指名显示的操作按钮
		/// </summary>
		/// <param name="_user"></param>
		/// <param name="_case"></param>
		private void HideControls(ICRMUser _user,Case _case)
		{
			// if user can not edit the case,hide the edit button
			if(!UserActions.CanEdit(_user,_case))
				_btnEdit.Visible=false;
			// if user can not delete the case,hide the delete button
			if(!UserActions.CanDelete(_user,_case))
				_btnDelete.Visible=false;
		}
		/// <summary>
		/// Reads the case by its id request value and writes it into the page; it throws when the
		/// id is missing.
		/// </summary>
		private void PopulateForm()
		{
			string caseId=Request["id"];
			if(caseId!=null)
			{
				// The button handlers read the id from here on postback.
				this.ViewState["ID"] = caseId;

				Case _case = new Case((ICRMUser)User,caseId);

				_lblOwner.Text = Server.HtmlEncode(_case.Owner.Name);
				_lblViewCase.Text = Server.HtmlEncode(_case.Subject);
			
				_lblSubject.Text = Server.HtmlEncode(_case.Subject);
				_lblNumber.Text = _case.Number.ToString();
				// Encoding comes first so the inserted <br> tags stay real markup while user text
				// stays escaped; for example "a<b", a newline, then "c" becomes "a&lt;b<br>c".
				_lblDescription.Text = Server.HtmlEncode(_case.Description).Replace("\n","<br>");
				_lblResolution.Text = Server.HtmlEncode(_case.Resolution).Replace("\n","<br>");
				// The contact link is set only when a contact is attached; otherwise its text and
				// URL keep their markup defaults.
				if(_case.Contact!=null)
				{
					_hlkContact.Text = Server.HtmlEncode(_case.Contact.DisplayName);
					_hlkContact.NavigateUrl = "./viewcontact.aspx?id="+_case.Contact.UniqueID;
				}
				_lblType.Text = Server.HtmlEncode(_case.Type);
				_lblStatus.Text = Server.HtmlEncode(_case.Status);
				_lblOrigin.Text = Server.HtmlEncode(_case.Origin);
				// The stored priority value is turned into a display name by UIHelpers before
				// encoding.
				_lblPriority.Text = Server.HtmlEncode(UIHelpers.GetCasePriorityName(_case.Priority));
				if(_case.Product!=null)
					_lblProduct.Text = Server.HtmlEncode(_case.Product.Name);
				_lblProductVersion.Text = Server.HtmlEncode(_case.ProductVersion);
				// Dates are written with the default ToString format, with no check for an unset
				// value.
				_lblLastModifiedDate.Text = _case.UpdateDate.ToString();
				_lblCreateDate.Text = _case.CreateDate.ToString();
				_lblCreatedBy.Text = Server.HtmlEncode(_case.CreatedBy.Name);
				_lblLastModifiedBy.Text = Server.HtmlEncode(_case.UpdatedBy.Name);

				// Activity Open history
				_activityOpen.LoadData(_case.OpenActivities,_case);
				// Activity History 
				_activityHistory.LoadData(_case.CompletedActivities,_case);
				// Notes history
				_notes.LoadData(_case.Notes,_case);
				// Documents history
				_assignedDocuments.LoadData(_case.Attachments,_case);

				// add to recently viewed
				AddRecentVisitedBO(_case.UniqueID,typeof(Case),_case.Subject);
			}
			else
				throw new Exception("You should specify a case ID!");
		}

		/// <summary>
		/// Uses the id saved in view state when the form was first filled.
		/// </summary>
		private void _btnEdit_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("addeditcase.aspx?id="+(string)ViewState["ID"]);		
		}

		/// <summary>
		/// Removes the case, drops it from the recently visited list, then returns to the case
		/// list.
		/// </summary>
		private void _btnDelete_Click(object sender, System.EventArgs e)
		{
			Case.Remove((ICRMUser)User,(string)ViewState["ID"]);
			RemoveRecentVisitedBO((string)ViewState["ID"], typeof(Case));
			Response.Redirect("cases.aspx");
		}

		/// <summary>
		/// Opens the edit page for the same id with clone=yes added to the query string.
		/// </summary>
		private void _btnClone_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("addeditcase.aspx?id="+(string)ViewState["ID"]+"&clone=yes");		
		}
	}
}
