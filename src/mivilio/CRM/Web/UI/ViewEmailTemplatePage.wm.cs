/*
 * Shows one email template, read by the id query value, with its name, type, subject, body,
 * description and dates, and offers edit, clone and delete. The id is kept in ViewState so the
 * button handlers can still act on it after a postback.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using mivilio.CRM.Mail;
using mivilio.CRM.Data;

namespace mivilio.CRM.Web.UI
{
	public class ViewEmailTemplatePage : alsaLixPage
	{
		protected System.Web.UI.WebControls.Label		_lblType;
		protected System.Web.UI.WebControls.Label		_lblDescription;
		protected System.Web.UI.WebControls.Label		_lblEmailSubject;
		protected System.Web.UI.WebControls.Label		_lblTemplateName;
		protected System.Web.UI.WebControls.Label		_lblEmailBody;
		protected System.Web.UI.WebControls.Button		_btnEdit;
		protected System.Web.UI.WebControls.Label		_lblCreateDate;
		protected System.Web.UI.WebControls.Button		_btnDelete;
		
		protected System.Web.UI.WebControls.Label		_lblEditEmailTemplate;
		protected System.Web.UI.WebControls.Label		lblTemplateName;
		protected System.Web.UI.WebControls.Label		lblCreatedDate;
		protected System.Web.UI.WebControls.Label		lblDescription;
		protected System.Web.UI.WebControls.Label		lblSubject;
		protected System.Web.UI.WebControls.Label		lblEmailBody;
		protected System.Web.UI.WebControls.Label		lblType;
		protected System.Web.UI.WebControls.Label		lblModifiedDate;
		protected System.Web.UI.WebControls.Label		_lblLastModifiedDate;
		protected System.Web.UI.WebControls.Label		_lblName;
		protected System.Web.UI.WebControls.Button		_btnClone;
		protected System.Web.UI.WebControls.Label		_lblEmailTemplateDetail;

		private void Page_Load(object sender, System.EventArgs e)
		{
			// A one-argument Response.Redirect ends the request, so anonymous users see nothing
			// below.
			if(!User.Identity.IsAuthenticated)
				Response.Redirect("../../user/logon.aspx");

			// Choosing cancel in the confirm dialog returns false and cancels the click, so no
			// postback and no delete happen.
			_btnDelete.Attributes.Add("onclick", "return window.confirm('Are you sure?')");

			if(!IsPostBack)
			{
				string _id = Request["id"];
				// Without an id nothing is loaded, the labels stay empty and ViewState holds no id
				// for the buttons.
				if(_id != null)
				{
					ViewState["ID"] = _id;
					EmailTemplate _emailTemplate = new EmailTemplate((mivilio.CRM.Security.ICRMUser) User);
					_emailTemplate.Load(_id);
					_lblTemplateName.Text = Server.HtmlEncode(_emailTemplate.Name);
					_lblName.Text = Server.HtmlEncode(_emailTemplate.Name);
					// HTML bodies are shown as stored so their markup renders. Plain text is
					// HTML-encoded and its line breaks are turned into <br> so its layout is kept.
					if(_emailTemplate.MailType == System.Web.Mail.MailFormat.Html)
					{
						_lblType.Text = "html";
						_lblEmailBody.Text = _emailTemplate.MailBody;
					}
					else
					{
						_lblType.Text = "text";
						_lblEmailBody.Text = Server.HtmlEncode(_emailTemplate.MailBody).Replace("\n", "<br>");
					}
					_lblDescription.Text = Server.HtmlEncode(_emailTemplate.Description);
					_lblEmailSubject.Text = Server.HtmlEncode(_emailTemplate.MailSubject);
					// Both dates are formatted with the server's current culture.
					_lblLastModifiedDate.Text = _emailTemplate.UpdateDate.ToString();
					_lblCreateDate.Text = _emailTemplate.CreateDate.ToString();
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
			this._btnEdit.Click += new System.EventHandler(this._btnEdit_Click);
			this._btnDelete.Click += new System.EventHandler(this._btnDelete_Click);
			this._btnClone.Click += new System.EventHandler(this._btnClone_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void _btnEdit_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("aeemailt.aspx?id=" + (string) ViewState["ID"]);
		}

		private void _btnDelete_Click(object sender, System.EventArgs e)
		{
			// Deletes the template by the id saved at first load, then returns to the template
			// list.
			mivilio.CRM.Mail.EmailTemplate.Remove(((mivilio.CRM.Security.ICRMUser) User), (string) ViewState["ID"]);
			Response.Redirect("emailtemplates.aspx");
		}

		private void _btnClone_Click(object sender, System.EventArgs e)
		{
			// Opens the same editor as Edit for this id, with clone=1 added.
			Response.Redirect("aeemailt.aspx?id=" + (string) ViewState["ID"] + "&clone=1");
		}
	}
}
