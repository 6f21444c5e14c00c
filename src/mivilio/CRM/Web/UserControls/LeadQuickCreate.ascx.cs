/*
 * Quick-entry form that creates a lead from a few fields. On first load it hides itself when the
 * user may not add leads, and it fills the salutation and status combos from lead metadata. Saving
 * runs the inherited PrepareValidation and stores a Lead only when the page is valid, then clears
 * the inputs. It then calls the inherited ReloadList callback whether or not anything was saved.
 */
namespace mivilio.CRM.Web.UserControls
{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;

	using Telerik.WebControls;

	using mivilio.CRM.Data;
	using mivilio.CRM.Data.MetaData;
	using mivilio.CRM.Web.utils;
	using mivilio.CRM.Web.UI;
	/// <summary>
	///		Summary description for LeadQuickCreate.
	/// </summary>
	public class LeadQuickCreate : QuickCreate
	{
		protected RadTextBox txtLastName;
		protected RadTextBox txtFirstName;
		protected RadTextBox txtCompanyName;
		protected RadTextBox txtPhone;
		protected RadComboBox ddlLeadStatuses;
		protected RadComboBox ddlSalutation;

		protected System.Web.UI.WebControls.Label _lblQuickCreateInfo;

		protected RequiredFieldValidator vldLastName;

		protected System.Web.UI.WebControls.Label lblFirstName;
		protected System.Web.UI.WebControls.Label lblLastName;
		protected System.Web.UI.WebControls.Label lblLeadStatus;
		protected System.Web.UI.WebControls.Label lblCompany;
		protected System.Web.UI.WebControls.Label lblPhone;
		protected System.Web.UI.WebControls.Button btnSave;
		private void Page_Load(object sender, System.EventArgs e)
		{
			if (!Page.IsPostBack)
			{
				// Hiding does not stop the combo loading below, which still runs for a user
				// without add rights.
				if (!UserActions.CanAdd((mivilio.CRM.Security.ICRMUser)((mivilio.CRM.Web.UI.alsaLixPage)Page).User, "Lead")) 
					Visible = false;
				PopulateDDLs();
			}
		}

		private void PopulateDDLs()
		{
			CRMMetaDataManager mng = new CRMMetaDataManager((mivilio.CRM.Security.ICRMUser)((mivilio.CRM.Web.UI.alsaLixPage)Page).User);
			// Each combo is filled only when its metadata property exists; the default value is
			// passed as text, or as an empty string when there is none.
			CRMProperty cp = mng.FindPropertyIncludingStatic(typeof(mivilio.CRM.Data.Lead).FullName, "Salutation");
			if (cp != null)
				UIHelpers.LoadValuesInComboBox(ddlSalutation, cp.EnumerationRange, cp.IsMandatory, (cp.DefaultValue != null?cp.DefaultValue.ToString():string.Empty));
			cp = mng.FindPropertyIncludingStatic(typeof(mivilio.CRM.Data.Lead).FullName, "Status");
			if (cp != null)
				UIHelpers.LoadValuesInComboBox(ddlLeadStatuses, cp.EnumerationRange, cp.IsMandatory, (cp.DefaultValue != null?cp.DefaultValue.ToString():string.Empty));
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
				string leadUID = SaveLead();
				ClearControls();
			}
			// Runs after both valid and invalid submissions, so the host list is refreshed even
			// when nothing was saved.
			if (ReloadList != null)
				ReloadList();
		}

		private string SaveLead()
		{
			// Text inputs are stored trimmed, e.g. "  Smith " becomes "Smith"; combo values are
			// stored as selected.
			Lead l = new Lead((mivilio.CRM.Security.ICRMUser)(this.Page as mivilio.CRM.Web.UI.alsaLixPage).User);
			l.Salutation = ddlSalutation.SelectedValue;
			l.FirstName = txtFirstName.Text.Trim();
			l.LastName = txtLastName.Text.Trim();
			l.CompanyName = txtCompanyName.Text.Trim();
			l.Phone = txtPhone.Text.Trim();
			l.Status = ddlLeadStatuses.SelectedValue;
			l.Save();
			return l.UniqueID;
		}

		private void ClearControls()
		{
			this.txtCompanyName.Text = "";
			this.txtFirstName.Text = "";
			this.txtLastName.Text = "";
			this.txtPhone.Text = "";
			// Both combos go back to their first entry, which need not be the metadata default
			// passed in PopulateDDLs.
			this.ddlSalutation.SelectedIndex = 0;
			this.ddlLeadStatuses.SelectedIndex = 0;
		}
	}
}
