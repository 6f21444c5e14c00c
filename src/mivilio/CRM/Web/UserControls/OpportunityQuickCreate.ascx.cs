/*
 * Quick-entry form that creates an opportunity, optionally linked to an account chosen with the
 * business-object picker. First load hides the form without add rights, turns off ShowToday on the
 * date picker, marks the account picker required and fills the stage combo from metadata. The
 * picker's type is set on every request. Saving validates, stores the opportunity, resets name,
 * amount and stage, and always calls the inherited ReloadList callback.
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
	using mivilio.CRM.Web.UI.Controls;



	/// <summary>
	///		Summary description for OpportunityQuickCreate.
	/// </summary>
	public class OpportunityQuickCreate : QuickCreate
	{
		protected RadTextBox txtName;
		protected RadNumericTextBox txtAmmount;
		protected RadComboBox ddlOpportunityStages;
		protected mivilio.CRM.Web.UI.Controls.DatePicker _datePicker;
		protected mivilio.CRM.Web.UI.Controls.BOPicker _boPicker;

		protected System.Web.UI.WebControls.Label _lblQuickCreateInfo;

		protected RequiredFieldValidator vldName;

		protected System.Web.UI.WebControls.Label lblName;
		protected System.Web.UI.WebControls.Label lblAccount;
		protected System.Web.UI.WebControls.Label lblCloseDate;
		protected System.Web.UI.WebControls.Label lblStage;
		protected System.Web.UI.WebControls.Label lblAmmount;
		protected System.Web.UI.WebControls.Button btnSave;
		private void Page_Load(object sender, System.EventArgs e)
		{
			if (!Page.IsPostBack)
			{
				if (!UserActions.CanAdd((mivilio.CRM.Security.ICRMUser)((mivilio.CRM.Web.UI.alsaLixPage)Page).User, "Opportunity")) 
					Visible = false;
				_datePicker.ShowToday = false;
				_boPicker.IsRequired = true;
				PopulateDDLs();
			}
			// Outside the first-load branch, so the picker has its account type on postbacks too,
			// including the one that handles Save.
			_boPicker.BOType = BusinessObject.GetBOType(typeof(mivilio.CRM.Data.Account).FullName);
		}

		private void PopulateDDLs()
		{
			CRMMetaDataManager mng = new CRMMetaDataManager((mivilio.CRM.Security.ICRMUser)((mivilio.CRM.Web.UI.alsaLixPage)Page).User);
			CRMProperty cp = mng.FindPropertyIncludingStatic(typeof(mivilio.CRM.Data.Opportunity).FullName, "Stage");
			if (cp != null)
				UIHelpers.LoadValuesInComboBox(ddlOpportunityStages, cp.EnumerationRange, cp.IsMandatory, (cp.DefaultValue != null?cp.DefaultValue.ToString():string.Empty));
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
				string opportunityUID = SaveOpportunity();
				ClearControls();
			}
			if (ReloadList != null)
				ReloadList();
		}

		private string SaveOpportunity()
		{
			Opportunity o = new Opportunity((mivilio.CRM.Security.ICRMUser)(this.Page as mivilio.CRM.Web.UI.alsaLixPage).User);
			// A blank or whitespace ID leaves the opportunity without an account; otherwise an
			// Account is built from the picked ID.
			if (_boPicker.BOUniqueID.Trim().Length > 0)
				o.Account = new Account((mivilio.CRM.Security.ICRMUser)(this.Page as mivilio.CRM.Web.UI.alsaLixPage).User, _boPicker.BOUniqueID);
			o.Name = txtName.Text.Trim();
			// A blank amount leaves Amount as the new object starts; text such as 1500 becomes
			// 1500m through Convert.ToDecimal under the current culture.
			if (txtAmmount.Text.Trim().Length > 0)
				o.Amount = Convert.ToDecimal(txtAmmount.Text);
			o.CloseDate = _datePicker.SelectedDate;
			o.Stage = ddlOpportunityStages.SelectedValue;
			o.Save();
			return o.UniqueID;
		}

		private void ClearControls()
		{
			this.txtName.Text = "";
			// Amount resets to 0, not blank, so an untouched next save writes 0; the close date
			// and account picker keep their values for the next entry.
			this.txtAmmount.Text = "0";
			this.ddlOpportunityStages.SelectedIndex = 0;
		}
	}
}
