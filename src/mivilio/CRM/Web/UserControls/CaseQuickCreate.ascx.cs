/*
 * Creates a case from a small form on the cases list. On the first request the status and priority
 * combo boxes are filled from the case metadata. The save button validates the form, saves a new
 * case with the trimmed subject and the chosen values, and clears the form. After every click on
 * save, the base class's ReloadList callback, when it is set, lets the host refresh its list.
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
	///		Quick create box of the cases list: subject, status and priority of a new case.
	/// </summary>
	public class CaseQuickCreate : QuickCreate
	{
		protected RadTextBox txtSubject;
		protected RadComboBox ddlCaseStatuses;
		protected RadComboBox ddlPriority;

		protected System.Web.UI.WebControls.Label _lblQuickCreateInfo;

		protected RequiredFieldValidator vldSubject;

		protected System.Web.UI.WebControls.Label lblSubject;
		protected System.Web.UI.WebControls.Label lblStatus;
		protected System.Web.UI.WebControls.Label lblPriority;
		protected System.Web.UI.WebControls.Button btnSave;
		private void Page_Load(object sender, System.EventArgs e)
		{
			if (!Page.IsPostBack)
			{
				// A user who may not add cases gets the control hidden, but the combo boxes are
				// still filled.
				if (!UserActions.CanAdd(((mivilio.CRM.Web.UI.alsaLixPage)Page).User, "Case")) 
					Visible = false;
				PopulateDDLs();
			}
		}

		private void PopulateDDLs()
		{
			CRMMetaDataManager mng = new CRMMetaDataManager(((mivilio.CRM.Web.UI.alsaLixPage)Page).User);
			CRMProperty cp = mng.FindPropertyIncludingStatic(typeof(mivilio.CRM.Data.Case).FullName, "Status");
			// When the metadata has no such property, the combo box is left unfilled; otherwise it
			// gets a blank first item unless the property is mandatory, and the default value is
			// selected when it is one of the items.
			if (cp != null)
				UIHelpers.LoadValuesInComboBox(ddlCaseStatuses, cp.EnumerationRange, cp.IsMandatory, (cp.DefaultValue != null?cp.DefaultValue.ToString():string.Empty));
			cp = mng.FindPropertyIncludingStatic(typeof(mivilio.CRM.Data.Case).FullName, "Priority");
			if (cp != null)
				UIHelpers.LoadValuesInComboBox(ddlPriority, cp.EnumerationRange, cp.IsMandatory, (cp.DefaultValue != null?cp.DefaultValue.ToString():string.Empty));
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
				Case c = new Case(((mivilio.CRM.Web.UI.alsaLixPage)Page).User);
				c.Subject = txtSubject.Text.Trim();
				c.Status = ddlCaseStatuses.SelectedValue;
				c.Priority = ddlPriority.SelectedValue;
				c.Save();
				ClearControls();
			}
			// This is called whether or not the input was valid.
			if (ReloadList != null)
				ReloadList();
		}

		private void ClearControls()
		{
			this.txtSubject.Text = "";
			// Index 0 is the blank item for an optional property and the first value for a
			// mandatory one.
			this.ddlCaseStatuses.SelectedIndex = 0;
			this.ddlPriority.SelectedIndex = 0;
		}
	}
}
