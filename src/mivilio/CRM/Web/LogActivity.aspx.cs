/*
 * Records an activity that has already happened, saved as a completed task assigned to the current
 * user. The first load fills two type lists, one with Contact and Lead and one with Account,
 * Campaign, Case and Opportunity. It can also preselect a type and record from the bot and boid
 * query values. Each list drives a BOPicker, and changing a list sets its picker's type and clears
 * the picked name. Saving links the task to whatever each picker holds and then calls
 * goToLastPage.
 */
using System;
using System.Collections;

using mivilio.CRM.Data;
using mivilio.CRM.Data.MetaData;
using mivilio.CRM.Security;
using mivilio.CRM.Web.UI;
using mivilio.CRM.Web.UI.Controls;
using mivilio.CRM.Web.utils;

using Telerik.WebControls;

using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace mivilio.CRM.Web
{
	public class LogActivityPage : alsaLixPage
	{		
		protected Label _lblLogActivity;
		protected System.Web.UI.WebControls.Label lblActivityInformation;
		protected System.Web.UI.WebControls.Label lblSubject;
		protected RadTextBox _txtSubject;
		protected RequiredFieldValidator _vldSubject;
		protected System.Web.UI.WebControls.Label lblDueDate;
		protected DatePicker _dataPicker;
		protected RadComboBox _ddlBOs1;
		protected System.Web.UI.WebControls.Panel _plBOPicker1;
		protected BOPicker _boPicker1;
		protected RadComboBox _ddlBOs2;
		protected System.Web.UI.WebControls.Panel _plBOPicker2;
		protected BOPicker _boPicker2;
		protected System.Web.UI.WebControls.Label lblType;
		protected RadComboBox _ddlType;
		protected System.Web.UI.WebControls.Label lblDescriptionInformation;
		protected System.Web.UI.WebControls.Label lblComments;
		protected RadTextBox _txtDescription;
		protected System.Web.UI.WebControls.Button _btnSave;
		protected System.Web.UI.WebControls.Button _btnCancel;
		protected Error errControl;
		protected RadAjaxManager _boPickerAjaxManager;
			
		private void Page_Load(object sender, System.EventArgs e)
		{
			if (!User.Identity.IsAuthenticated)
				Response.Redirect("./user/logon.aspx");

			_ddlBOs1.Attributes.Add("onchange", _boPicker1.ClearPickerScript);
			_ddlBOs2.Attributes.Add("onchange", _boPicker2.ClearPickerScript);
			if (!IsPostBack)
			{
				string returnPage = Request["rp"];
				// Keeps the rp value in view state across postbacks.
				if (returnPage != null)
					ViewState["RETURN_PAGE"] = returnPage;

				// initialize the due date control
				_dataPicker.MaxDate = DateTime.Today;

				// BO1 bizObjs
				SortedList sl1 = new SortedList();				
				sl1.Add("Contact", Resources.GetString("Toolbox._hlkNewContact.Text"));    
				sl1.Add("Lead", Resources.GetString("Toolbox._hlkNewLead.Text"));
				UIHelpers.LoadValuesInComboBox(_ddlBOs1, sl1);

				// BO2 bizObjs
				SortedList sl2 = new SortedList();
				sl2.Add("Account", Resources.GetString("Toolbox._hlkNewAccount.Text"));
				sl2.Add("Campaign", Resources.GetString("Toolbox._hlkNewCampaign.Text"));
				sl2.Add("Case", Resources.GetString("Toolbox._hlkNewCase.Text"));    
				sl2.Add("Opportunity", Resources.GetString("Toolbox._hlkNewOpportunity.Text"));
				UIHelpers.LoadValuesInComboBox(_ddlBOs2, sl2);

				string bot = Request["bot"];
				string boid = Request["boid"];
				if(bot != null && boid != null)
				{
					// The two lists share no keys, so at most one branch matches. A bot value
					// outside both lists leaves both pickers empty.
					if(sl1.IndexOfKey(bot) > -1)
					{
						_ddlBOs1.SelectedValue = bot;
						try
						{
							// if the related to field is BO1, we also need to initialize the boPicker
							BusinessObject bo = BusinessObject.GetBusinessObject((ICRMUser)User, "mivilio.CRM.Data." + bot, boid);
							_boPicker1.FieldName = bo.DisplayName;
							_boPicker1.BOUniqueID = bo.UniqueID;
						}
						catch(Exception ex)
						{
							string msg = ex.Message;
							// nothing to do if the bo is not found.
						}
					}
					if(sl2.IndexOfKey(bot) > -1)
					{
						_ddlBOs2.SelectedValue = bot;
						try
						{
							// if the related to field is BO2, we also need to initialize the boPicker
							BusinessObject bo = BusinessObject.GetBusinessObject((ICRMUser)User, "mivilio.CRM.Data." + bot, boid);
							_boPicker2.FieldName = bo.DisplayName;
							_boPicker2.BOUniqueID = bo.UniqueID;
						}
						catch(Exception ex)
						{
							string msg = ex.Message;
							// nothing to do if the bo is not found.
						}
					}
				}
				// Runs whether or not a record was preselected, so each picker's type matches its
				// list's current selection.
				_boPicker1.BOType = BusinessObject.GetBOType(_ddlBOs1.SelectedValue);
				_boPicker2.BOType = BusinessObject.GetBOType(_ddlBOs2.SelectedValue);
			}
		}

		private void _ddlBOs1_SelectedIndexChanged(object o, Telerik.WebControls.RadComboBoxSelectedIndexChangedEventArgs e)
		{
			_boPicker1.BOType = BusinessObject.GetBOType(_ddlBOs1.SelectedValue);
			// Clears a name that was chosen under the previous type.
			if(_boPicker1.FieldName != "")
				_boPicker1.FieldName = "";
		}

		private void _ddlBOs2_SelectedIndexChanged(object o, Telerik.WebControls.RadComboBoxSelectedIndexChangedEventArgs e)
		{
			_boPicker2.BOType = BusinessObject.GetBOType(_ddlBOs2.SelectedValue);
			if(_boPicker2.FieldName != "")
				_boPicker2.FieldName = "";
		}

        private void _btnSave_Click(object sender, System.EventArgs e)
        {
            ValidatePage(errControl);
            if (IsValid)
            {
                // Starts from a new task. When an ID is in view state, that task is loaded before
                // its fields are overwritten.
                Task ta = new Task((ICRMUser)User);

                if (ViewState["ID"] != null)
                    ((BusinessObject)ta).Load((string)ViewState["ID"]);

                ta.AssignedTo = (ICRMUser)User;
                ta.Subject = _txtSubject.Text.Trim();
                ta.DateDue = _dataPicker.SelectedDate;
                ta.Description = _txtDescription.Text;
                // Logged activities are stored as completed with medium priority.
                ta.Status = TaskStatusValuesManager.CompletedValue;
                ta.Priority = TaskPriorityValuesManager.PriorityMediumValue;
                // The related records are rebuilt from the two pickers and end up with zero, one
                // or two entries.
                ta.RelatedTo.Clear();

                // A blank picker ID means nothing was picked for that slot. The list's selected
                // value supplies the type name.
                if (_boPicker1.BOUniqueID.Trim().Length > 0)
                {
                    BusinessObject bo = BusinessObject.GetBusinessObject((ICRMUser)User, "mivilio.CRM.Data." + _ddlBOs1.SelectedValue, _boPicker1.BOUniqueID.Trim());
                    ta.RelatedTo.Add(bo);
                }

                if (_boPicker2.BOUniqueID.Trim().Length > 0)
                {
                    BusinessObject bo = BusinessObject.GetBusinessObject((ICRMUser)User, "mivilio.CRM.Data." + _ddlBOs2.SelectedValue, _boPicker2.BOUniqueID.Trim());
                    ta.RelatedTo.Add(bo);
                }
                
                ((BusinessObject)ta).Save();

                // Reached only when validation passes; otherwise nothing is saved and the page
                // renders again.
                goToLastPage("~/default.aspx");
            }
        }

		private void _btnCancel_Click(object sender, System.EventArgs e)
		{
			goToLastPage("default.aspx");
		}

		override protected void OnInit(EventArgs e)
		{			
			InitializeComponent();
			base.OnInit(e);
		}
		
		private void InitializeComponent()
		{
			_ddlBOs1.SelectedIndexChanged += new Telerik.WebControls.RadComboBoxSelectedIndexChangedEventHandler(this._ddlBOs1_SelectedIndexChanged);
			_ddlBOs2.SelectedIndexChanged += new Telerik.WebControls.RadComboBoxSelectedIndexChangedEventHandler(this._ddlBOs2_SelectedIndexChanged);
			_btnSave.Click += new System.EventHandler(this._btnSave_Click);
			_btnCancel.Click += new System.EventHandler(this._btnCancel_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
	}
}
