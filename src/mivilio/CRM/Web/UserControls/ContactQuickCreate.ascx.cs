/*
 * Lets a user create a contact from four text fields, shown only when the user may add contacts.
 * On save it validates the input, stores the trimmed values, clears the fields and calls
 * ReloadList when it is set. OnInit attaches the click and load handlers, so Page_Load can hide
 * the control on the first request.
 */
namespace mivilio.CRM.Web.UserControls
{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;

	using Telerik.WebControls;

	using mivilio.CRM.Data;
	using mivilio.CRM.Security;
	using mivilio.CRM.Web.utils;
	using mivilio.CRM.Web.UI;
	/// <summary>
	///		Inline creation of a contact on the contacts list (hosted as quickContact by ContactsPage).
	/// </summary>
	public class ContactQuickCreate : QuickCreate
	{
		protected RadTextBox txtFirstName;
		protected RadTextBox txtLastName;
		protected RadTextBox txtEmail;
		protected RadTextBox txtPhone;

		protected System.Web.UI.WebControls.Label _lblQuickCreateInfo;

		protected RequiredFieldValidator vldLastName;

		protected System.Web.UI.WebControls.Label lblFirstName;
		protected System.Web.UI.WebControls.Label lblLastName;
		protected System.Web.UI.WebControls.Label lblEmail;
		protected System.Web.UI.WebControls.Label lblPhone;
		protected System.Web.UI.WebControls.Button btnSave;
		private void Page_Load(object sender, System.EventArgs e)
		{
			if (!Page.IsPostBack)
			{
				// Checked only on the first request, not on postbacks.
				if (!UserActions.CanAdd((ICRMUser)((alsaLixPage)Page).User, "Contact"))
					Visible = false;
			}
		}

		#region Web Form Designer generated code
		protected override void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}

		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void btnSave_Click(object sender, System.EventArgs e)
		{
			PrepareValidation();
			if (Page.IsValid)
			{
				Contact c = new Contact((ICRMUser)(this.Page as alsaLixPage).User);
				c.FirstName = txtFirstName.Text.Trim();
				c.LastName = txtLastName.Text.Trim();
				c.Email = txtEmail.Text.Trim();
				c.Phone = txtPhone.Text.Trim();
				c.Save();
				// The fields are cleared only after a save, so invalid input stays on screen to be
				// corrected.
				ClearControls();
			}
			// Runs even when validation fails, so the list reloads after every click.
			if (ReloadList != null)
				ReloadList();
		}

		private void ClearControls()
		{
			this.txtFirstName.Text = "";
			this.txtLastName.Text = "";
			this.txtEmail.Text = "";
			this.txtPhone.Text = "";
		}
	}
}
