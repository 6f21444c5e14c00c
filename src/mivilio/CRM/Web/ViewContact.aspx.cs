/*
 * Shows one contact, selected by the id request value, as a read-only page with edit, delete and
 * clone actions. Page_Load checks sign-in and access, loads the contact to decide which buttons
 * appear and to build the delete confirmation, and registers PopulateForm as the change-owner
 * control's reload callback. PopulateForm runs on the first request only: it saves the id in view
 * state, writes encoded contact data, links and addresses into the page, and loads the case,
 * activity, note and document lists. The edit, delete and clone handlers rely on that saved id
 * during postbacks.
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
	/// 格式化 Contact 类的数据
	/// </summary>
	public class ViewContactPage : mivilio.CRM.Web.UI.alsaLixPage
	{
		/// <summary>
		/// Underscored controls receive contact data in PopulateForm; the plain lbl labels are not
		/// assigned in this class.
		/// </summary>
		protected System.Web.UI.WebControls.Label _lblOwner;
		protected System.Web.UI.WebControls.Label _lblContactPhone;

		protected System.Web.UI.WebControls.HyperLink _hlkContactEmail;
		protected System.Web.UI.WebControls.Button _btnEdit;
		protected System.Web.UI.WebControls.Label _lblContactFax;
		protected System.Web.UI.WebControls.Label _lblContactMobile;
		protected System.Web.UI.WebControls.Label _lblContactHomePhone;
		protected System.Web.UI.WebControls.Label _lblCreateDate;
		protected System.Web.UI.WebControls.Label _lblLastModifiedDate;
		protected System.Web.UI.WebControls.Label _lblCreatedBy;
		protected System.Web.UI.WebControls.Label _lblLastModifiedBy;
		protected System.Web.UI.WebControls.Label _lblContactTitle;
		protected System.Web.UI.WebControls.Label _lblDepartment;
		protected System.Web.UI.WebControls.Label _lblReportsTo;
		protected System.Web.UI.WebControls.Label _lblLeadSource;
		protected System.Web.UI.WebControls.Label _lblContactName;
		protected System.Web.UI.WebControls.HyperLink _hlkContactAccount;

		protected System.Web.UI.WebControls.Label lblLeadSource;
		protected System.Web.UI.WebControls.Label lblReportsTo;
		protected System.Web.UI.WebControls.Label lblBirthdate;
		protected System.Web.UI.WebControls.Label lblDepartment;
		protected System.Web.UI.WebControls.Label lblTitle;
		protected System.Web.UI.WebControls.Label lblAccount;
		protected System.Web.UI.WebControls.Label lblContactOwner;
		protected System.Web.UI.WebControls.Label lblName;
		protected System.Web.UI.WebControls.Label lblDoNotCall;
		protected System.Web.UI.WebControls.Label lblAsstPhone;
		protected System.Web.UI.WebControls.Label lblAssistant;
		protected System.Web.UI.WebControls.Label lblEmail;
		protected System.Web.UI.WebControls.Label lblFax;
		protected System.Web.UI.WebControls.Label lblMobile;
		protected System.Web.UI.WebControls.Label lblHomePhone;
		protected System.Web.UI.WebControls.Label lblPhone;
		protected System.Web.UI.WebControls.Label lblEmailOptOut;
		protected System.Web.UI.WebControls.Label lblMailingAddress;
		protected System.Web.UI.WebControls.Label lblOtherAddress;
		protected System.Web.UI.WebControls.Label lblCreatedBy;
		protected System.Web.UI.WebControls.Label lblDescription;
		protected System.Web.UI.WebControls.Label lblModifiedBy;


		protected System.Web.UI.WebControls.Label _lblAssistant;
		protected System.Web.UI.WebControls.Label _lblAssistantPhone;
		protected System.Web.UI.WebControls.Label _lblDescription;
		protected System.Web.UI.WebControls.Image _lblEmailOptOut;
		protected System.Web.UI.WebControls.Image _lblPhoneCallOptOut;
		protected System.Web.UI.WebControls.Label _lblViewContact;
		protected System.Web.UI.WebControls.Button _btnDelete;
		protected System.Web.UI.WebControls.Button _btnClone;
		protected System.Web.UI.WebControls.Button _btnAddAppoiment;
		protected System.Web.UI.WebControls.Label _lblMailingAddress;
		protected System.Web.UI.WebControls.Label _lblOtherAddress;
		protected System.Web.UI.WebControls.Label _lblBirthdate;
		protected System.Web.UI.WebControls.Label _lblContactDetail;
		protected System.Web.UI.WebControls.Label _lblContact;

		protected mivilio.CRM.Web.UserControls.ActivityHistory _activityHistory;
		protected mivilio.CRM.Web.UserControls.ActivityOpen _activityOpen;
		protected mivilio.CRM.Web.UserControls.Notes _notes;
		protected mivilio.CRM.Web.UserControls.AssignedDocuments _assignedDocuments;
		protected mivilio.CRM.Web.UserControls.AssignedCases _assignedCases;

		/// <summary>
		/// Opt-out markers: each image is shown when the contact does not accept that kind of
		/// contact.
		/// </summary>
		protected System.Web.UI.WebControls.Image _imgEmailOptOut;
		protected System.Web.UI.WebControls.Image _imgPhoneCallOptOut;
		/// <summary>
		/// Given the contact id and type on every load so it can change the owner and call
		/// PopulateForm to repaint.
		/// </summary>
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
			// Response.Redirect with a URL alone ends the response, so an anonymous visitor is not
			// processed further.
			if(!User.Identity.IsAuthenticated)
				Response.Redirect("./user/logon.aspx");

			// check if current user can access this page
			UserActions.CheckCanAccess((ICRMUser)User,"Contact");

			// With no id, button visibility and the confirmation are left as they are, and
			// PopulateForm throws on the first request.
			if(Request["id"]!=null)
			{
				Contact contact = new Contact((ICRMUser)User,Request["id"]);
				HideControls((ICRMUser)User,contact);
				// The escaped display name replaces {0}; if the user cancels the dialog, onclick
				// returns false and no delete postback is sent.
				string confirmDelete = Resources.GetString("DeleteButton.Confirm").Replace("{0}",HttpUtility.JavaScriptStringEncode(contact.DisplayName));
				_btnDelete.Attributes.Add("onclick","return window.confirm("+confirmDelete+")");
			}

			// Assigned on every request, postbacks included, because the reload callback is not
			// kept between requests.
			changeOwner.BOID = Request["id"];
			changeOwner.BOType = "Contact";
			changeOwner.ReloadInfoHandler += new UserControls.ChangeOwner.ReloadInfo(PopulateForm);

			// Postbacks keep the label text from view state, so the contact is read and written
			// only on the first request or when the change-owner control calls back.
			if(!IsPostBack)
				PopulateForm();
		}


		/// <summary>
		/// 根据用户权限指名显示的操作按钮
		/// </summary>
		/// <param name="_user"></param>
		/// <param name="_contact"></param>
		private void HideControls(ICRMUser _user,Contact _contact)
		{
			// if user can not edit the contact,hide the edit button
			if(!UserActions.CanEdit(_user,_contact))
				_btnEdit.Visible=false;
			// if user can not delete the contact,hide the delete button
			if(!UserActions.CanDelete(_user,_contact))
				_btnDelete.Visible=false;
		}

		/// <summary>
		/// Reloads the contact, fills the page and records the visit; a missing id throws.
		/// </summary>
		private void PopulateForm()
		{		
				string contactId=Request["id"];
				if(contactId!=null)
				{
					// Stored so the button handlers can read the id on postback.
					this.ViewState["ID"] = contactId;

					Contact contact = new Contact((ICRMUser)User,contactId);

					_lblOwner.Text = Server.HtmlEncode(contact.Owner.Name);
					_lblViewContact.Text = Server.HtmlEncode(contact.Name);

					_lblContactName.Text = Server.HtmlEncode(contact.Name);
					_lblContactTitle.Text = Server.HtmlEncode(contact.Position);
					_lblDepartment.Text = Server.HtmlEncode(contact.Department);
					// Optional references such as ReportsTo and Account are shown only when
					// present; a null leaves the field blank.
					if(contact.ReportsTo!=null)
						_lblReportsTo.Text = Server.HtmlEncode(contact.ReportsTo.DisplayName);
					_lblLeadSource.Text = Server.HtmlEncode(contact.LeadSource);
					// DateTime.MinValue marks an unknown birthdate and is shown as an empty
					// string.
					_lblBirthdate.Text = contact.Birthdate==DateTime.MinValue ? "":contact.Birthdate.ToShortDateString();
					_lblContactPhone.Text = Server.HtmlEncode(contact.Phone);
					_lblContactHomePhone.Text = Server.HtmlEncode(contact.HomePhone);
					_lblContactMobile.Text = Server.HtmlEncode(contact.Handy);
					_lblContactFax.Text = Server.HtmlEncode(contact.Fax);
					// Only a non-empty address becomes a mailto link; the raw address goes into
					// the URL while the visible text is encoded.
					if(contact.Email.Length>0)
					{
						_hlkContactEmail.Text = Server.HtmlEncode(contact.Email);
						_hlkContactEmail.NavigateUrl = "mailto:"+contact.Email;
					}
					_lblAssistant.Text = Server.HtmlEncode(contact.Assistant);
					_lblAssistantPhone.Text = Server.HtmlEncode(contact.AssistantPhone);

					// The flags are inverted: a contact with AcceptsEmail false shows the email
					// opt-out image.
					_imgEmailOptOut.Visible = !contact.AcceptsEmail;
					_imgPhoneCallOptOut.Visible = !contact.AcceptsPhoneCall;
				
					// Encoding runs before newlines become <br>, so the tags render as line breaks
					// while user text stays escaped.
					_lblDescription.Text = Server.HtmlEncode(contact.Description).Replace("\n","<br>");
					if(contact.Account!=null)			
					{
						_hlkContactAccount.Text=Server.HtmlEncode(contact.Account.Name);
						_hlkContactAccount.NavigateUrl="./viewaccount.aspx?id="+contact.Account.UniqueID;
					}

					// Each part is encoded on its own and then joined with raw <br> and &nbsp;
					// markup, giving street, then postcode and city on one line, then state, then
					// country.
					_lblMailingAddress.Text = 
						Server.HtmlEncode(contact.Address)
						+"<br>"+Server.HtmlEncode(contact.Postcode)+"&nbsp;"+Server.HtmlEncode(contact.City)
						+"<br>"+Server.HtmlEncode(contact.State)
						+"<br>"+Server.HtmlEncode(contact.Country);
					// The second address is laid out the same way from the Second fields.
					_lblOtherAddress.Text = 
						Server.HtmlEncode(contact.SecondAddress)
						+"<br>"+Server.HtmlEncode(contact.SecondPostcode)+"&nbsp;"+Server.HtmlEncode(contact.SecondCity)
						+"<br>"+Server.HtmlEncode(contact.SecondState)
						+"<br>"+Server.HtmlEncode(contact.SecondCountry);

					// Dates at DateTime.MinValue count as unset and leave their labels empty;
					// later dates use the default ToString format.
					if(contact.UpdateDate.CompareTo(DateTime.MinValue)>0)
						_lblLastModifiedDate.Text = contact.UpdateDate.ToString();
					
					if(contact.CreateDate.CompareTo(DateTime.MinValue)>0)
						_lblCreateDate.Text = contact.CreateDate.ToString();

					// Creator and last editor are checked for null here, so a missing user leaves
					// the label blank.
					if(contact.CreatedBy!=null)
						_lblCreatedBy.Text = Server.HtmlEncode(contact.CreatedBy.Name);
					
					if(contact.UpdatedBy!=null)					
						_lblLastModifiedBy.Text = Server.HtmlEncode(contact.UpdatedBy.Name);			

				// Assigned Cases
				_assignedCases.LoadData(contact.Cases,contact);

				// Activity Open history
				_activityOpen.LoadData(contact.OpenActivities,contact);
				// Activity History 
				_activityHistory.LoadData(contact.CompletedActivities,contact);
				// Notes history
				_notes.LoadData(contact.Notes,contact);
				// Documents history
				_assignedDocuments.LoadData(contact.Attachments,contact);

				// add to recently viewed
				AddRecentVisitedBO(contact.UniqueID,typeof(Contact),contact.Name);
			}
			else
				throw new Exception("You should specify a contact ID!");

		}

		/// <summary>
		/// Goes to the edit page with the id saved in view state.
		/// </summary>
		private void _btnEdit_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("addeditcontact.aspx?id="+(string)ViewState["ID"]);		
		}

		/// <summary>
		/// Removes the contact, drops it from the recently visited list, then returns to the
		/// contact list.
		/// </summary>
		private void _btnDelete_Click(object sender, System.EventArgs e)
		{

			Contact.Remove((ICRMUser)User,(string)ViewState["ID"]);
			RemoveRecentVisitedBO((string)ViewState["ID"], typeof(Contact));
			Response.Redirect("contacts.aspx");
		}

		/// <summary>
		/// Sends the saved id to the edit page with clone=yes added to the query string.
		/// </summary>
		private void _btnClone_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("addeditcontact.aspx?id="+(string)ViewState["ID"]+"&clone=yes");		
		}

	}
}
