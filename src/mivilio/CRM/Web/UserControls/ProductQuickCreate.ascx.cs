/*
 * Quick-entry form that creates a product from a name, a code and an active flag. First load hides
 * it when the user may not add products. Saving validates, stores a Product with trimmed name and
 * code, resets the inputs and always calls the inherited ReloadList callback.
 */
namespace mivilio.CRM.Web.UserControls
{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;

	using Telerik.WebControls;

	using mivilio.CRM.Data;
	using mivilio.CRM.Web.utils;
	using mivilio.CRM.Web.UI;


	/// <summary>
	///		Summary description for ProductQuickCreate.
	/// </summary>
	public class ProductQuickCreate : QuickCreate
	{
		protected System.Web.UI.WebControls.Button btnSave;
		protected RadTextBox txtName;
		protected System.Web.UI.WebControls.Label _lblQuickCreateInfo;

		protected RequiredFieldValidator _vldName;

		protected System.Web.UI.WebControls.Label lblName;
		protected System.Web.UI.WebControls.Label lblIsActive;
		protected System.Web.UI.WebControls.CheckBox chkIsActive;
		protected System.Web.UI.WebControls.Label lblCode;
		protected RadTextBox txtCode;

		private void Page_Load(object sender, System.EventArgs e)
		{
			if (!Page.IsPostBack)
			{
				if (!UserActions.CanAdd((mivilio.CRM.Security.ICRMUser)((mivilio.CRM.Web.UI.alsaLixPage)Page).User, "Product")) 
					Visible = false;
			}
		}
		#region Web Form Designer generated code
		protected override void OnInit(EventArgs e)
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
			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void btnSave_Click(object sender, System.EventArgs e)
		{
			PrepareValidation();
			if (Page.IsValid)
			{
				string prodUID = SaveProduct();
				ClearControls();
			}
			// Called after invalid submissions too, so the host list refreshes even when nothing
			// was saved.
			if (ReloadList != null)
				ReloadList();
		}

		private string SaveProduct()
		{
			Product p = new Product((mivilio.CRM.Security.ICRMUser)(this.Page as mivilio.CRM.Web.UI.alsaLixPage).User);
			p.Name = txtName.Text.Trim();
			// The checkbox state is stored as is; the code is trimmed and may be empty, since the
			// name is the only field with a validator here.
			p.IsActive = chkIsActive.Checked;
			p.Code = txtCode.Text.Trim();
			p.Save();
			return p.UniqueID;
		}

		private void ClearControls()
		{
			this.txtName.Text = "";
			this.txtCode.Text="";
			// The active flag goes back to checked, so the next product starts as active unless it
			// is unchecked.
			chkIsActive.Checked = true;
		}
	}
}
