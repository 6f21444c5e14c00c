/*
 * Creates a campaign from a small form on the campaigns list. On the first request the status and
 * type combo boxes are filled from the campaign metadata. The save button validates the form,
 * saves a new campaign with the entered values and resets the form. After every click on save, the
 * ReloadList callback of the base class, when it is set, lets the host refresh its list.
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
	///		Quick create box of the campaigns list: name, type, status and activity of a new campaign.
	/// </summary>
	public class CampaignQuickCreate : QuickCreate
	{
		protected RadTextBox txtName;
		protected RadComboBox ddlCampaignStatuses;
		protected RadComboBox ddlCampaignTypes;

		protected System.Web.UI.WebControls.Label _lblQuickCreateInfo;

		protected RequiredFieldValidator vldName;

		protected System.Web.UI.WebControls.Label lblName;
		protected System.Web.UI.WebControls.Label lblStatus;
		protected System.Web.UI.WebControls.Label lblType;
		protected System.Web.UI.WebControls.Label lblIsActive;
		protected System.Web.UI.WebControls.CheckBox chkIsActive;
		protected System.Web.UI.WebControls.Button btnSave;
		private void Page_Load(object sender, System.EventArgs e)
		{
			if (!Page.IsPostBack)
			{
				// A user who may not add campaigns gets the control hidden, but the combo boxes
				// are still filled.
				if (!UserActions.CanAdd(((mivilio.CRM.Web.UI.alsaLixPage)Page).User, "Campaign")) 
					Visible = false;
				PopulateDDLs();
			}
		}

		private void PopulateDDLs()
		{
			CRMMetaDataManager mng = new CRMMetaDataManager(((mivilio.CRM.Web.UI.alsaLixPage)Page).User);
			CRMProperty cp = mng.FindPropertyIncludingStatic(typeof(mivilio.CRM.Data.Campaign).FullName, "Status");
			// The status values come from the property's enumeration range, with a blank first
			// item unless the property is mandatory; a null default passes an empty string, which
			// can match only that blank item.
			if (cp != null)
				UIHelpers.LoadValuesInComboBox(ddlCampaignStatuses, cp.EnumerationRange, cp.IsMandatory, (cp.DefaultValue != null?cp.DefaultValue.ToString():string.Empty));
			cp = mng.FindPropertyIncludingStatic(typeof(mivilio.CRM.Data.Campaign).FullName, "Type");
			if (cp != null)
				UIHelpers.LoadValuesInComboBox(ddlCampaignTypes, cp.EnumerationRange, cp.IsMandatory, (cp.DefaultValue != null?cp.DefaultValue.ToString():string.Empty));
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
			// PrepareValidation runs before Page.IsValid is read.
			PrepareValidation();
			if (Page.IsValid)
			{
				Campaign c = new Campaign(((mivilio.CRM.Web.UI.alsaLixPage)Page).User);
				c.Name = txtName.Text.Trim();
				c.Status = ddlCampaignStatuses.SelectedValue;
				c.Type = ddlCampaignTypes.SelectedValue;
				c.IsActive = chkIsActive.Checked;
				c.Save();
				ClearControls();
			}
			// This is called whether or not the input was valid.
			if (ReloadList != null)
				ReloadList();
		}

		private void ClearControls()
		{
			this.txtName.Text = "";
			// Index 0 is the blank item for an optional property and the first value for a
			// mandatory one, so the form goes back to its first-load choices only when no default
			// was selected.
			this.ddlCampaignStatuses.SelectedIndex = 0;
			this.ddlCampaignTypes.SelectedIndex = 0;
			this.chkIsActive.Checked = true;
		}
	}
}
