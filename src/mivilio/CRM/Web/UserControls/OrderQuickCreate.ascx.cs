/*
 * Quick-entry form that creates an order with optional links to an account, a contact and an
 * opportunity, plus two optional dates. First load hides it without add rights and turns off
 * ShowToday on both date pickers. The three pickers get their business-object types on every
 * request. Saving validates and stores the order, clears only the name, and always calls the
 * inherited ReloadList callback, even when validation fails.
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
	using mivilio.CRM.Web.UI.Controls;

	/// <summary>
	///		Summary description for OrderQuickCreate.
	/// </summary>
	public class OrderQuickCreate : QuickCreate
	{
		protected System.Web.UI.WebControls.Label _lblQuickCreateInfo;
		protected System.Web.UI.WebControls.Label lblName;
		protected RadTextBox txtName;
		protected RequiredFieldValidator vldName;
		protected System.Web.UI.WebControls.Label lblAccount;
		protected mivilio.CRM.Web.UI.Controls.BOPicker _boPickerAccount;
		protected System.Web.UI.WebControls.Label lblContact;
		protected mivilio.CRM.Web.UI.Controls.BOPicker _boPickerContact;
		protected System.Web.UI.WebControls.Label lblOpportunity;
		protected mivilio.CRM.Web.UI.Controls.BOPicker _boPickerOpportunity;
		protected System.Web.UI.WebControls.Label lblDeliveryDate;
		protected mivilio.CRM.Web.UI.Controls.DatePicker _datePickerDeliveryDate;
		protected System.Web.UI.WebControls.Label lblFulfilledDate;
		protected mivilio.CRM.Web.UI.Controls.DatePicker _datePickerFulfilledDate;
		protected System.Web.UI.WebControls.Button btnSave;
		private void Page_Load(object sender, System.EventArgs e)
		{
			if (!Page.IsPostBack)
			{
				if (!UserActions.CanAdd((mivilio.CRM.Security.ICRMUser)((mivilio.CRM.Web.UI.alsaLixPage)Page).User, "Order")) 
					Visible = false;
				_datePickerDeliveryDate.ShowToday = false;
				_datePickerFulfilledDate.ShowToday = false;
			}
			// Set on postbacks as well as first loads, so each picker has its type on the request
			// that handles Save.
			_boPickerAccount.BOType = BusinessObject.GetBOType(typeof(mivilio.CRM.Data.Account).FullName);
			_boPickerContact.BOType = BusinessObject.GetBOType(typeof(mivilio.CRM.Data.Contact).FullName);
			_boPickerOpportunity.BOType = BusinessObject.GetBOType(typeof(mivilio.CRM.Data.Opportunity).FullName);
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
				string OrderUID = SaveOrder();
				ClearControls();
			}
			if (ReloadList != null)
				ReloadList();
		}

		private string SaveOrder()
		{
			Order ord = new Order((mivilio.CRM.Security.ICRMUser)(this.Page as mivilio.CRM.Web.UI.alsaLixPage).User);
			ord.Name = txtName.Text.Trim();
			// Each link is made only when its picker holds a non-blank ID, so any combination of
			// account, contact and opportunity, including none, is saved.
			if (_boPickerAccount.BOUniqueID.Trim().Length > 0)
				ord.Account = new Account((mivilio.CRM.Security.ICRMUser)(this.Page as mivilio.CRM.Web.UI.alsaLixPage).User, _boPickerAccount.BOUniqueID);
			if (_boPickerContact.BOUniqueID.Trim().Length > 0)
				ord.Contact = new Contact((mivilio.CRM.Security.ICRMUser)(this.Page as mivilio.CRM.Web.UI.alsaLixPage).User, _boPickerContact.BOUniqueID);
			if (_boPickerOpportunity.BOUniqueID.Trim().Length > 0)
				ord.Opportunity = new Opportunity((mivilio.CRM.Security.ICRMUser)(this.Page as mivilio.CRM.Web.UI.alsaLixPage).User, _boPickerOpportunity.BOUniqueID);
			// Dates are copied as the pickers report them, with no check between delivery and
			// fulfilled date.
			ord.DeliveryDate = _datePickerDeliveryDate.SelectedDate;
			ord.FulfilledDate = _datePickerFulfilledDate.SelectedDate;
			ord.Save();
			return ord.UniqueID;
		}

		private void ClearControls()
		{
			// Only the name is cleared; the pickers and dates carry over to the next order
			// entered.
			this.txtName.Text = "";
		}
	}
}
