/*
 * Code-behind for the page that creates or edits a CRM task, including extra metadata-defined task
 * properties rendered as dynamic controls. Page_Init loads the task's metadata properties into
 * _properties. Page_Load renders their controls on every request and, on first load only, fills
 * the combo boxes, due date, assignee and the two related-object pickers from the query string and
 * from any task named by "id". The save buttons call Save, which writes the fixed fields, the
 * related objects and the dynamic properties, saves the task and can email the assignee.
 * ViewState["ID"] carries the edited task's id across postbacks.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.Drawing.Imaging;
using System.Web;
using System.Web.Mail;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Security;
using System.Security.Principal;
using Telerik.WebControls;
using mivilio.CRM.Data;
using mivilio.CRM.Data.MetaData;
using mivilio.CRM.Data.MetaData.Collections;
using mivilio.CRM.Data.Exceptions;
using mivilio.CRM.Mail;
using mivilio.CRM.Security;
using mivilio.CRM.UO;
using mivilio.CRM.Web.UI;
using mivilio.CRM.Web.UI.Controls;


namespace mivilio.CRM.Web
{
	public class AddEditTaskPage : alsaLixPage
	{
		#region Controls

		protected System.Web.UI.WebControls.Label lblTask;
		protected System.Web.UI.WebControls.Label _lblTaskName;

		protected System.Web.UI.WebControls.Label lblTaskInformation;

		protected System.Web.UI.WebControls.Label lblAssignedTo;
		protected System.Web.UI.WebControls.TextBox _txtAssignedTo;
		protected System.Web.UI.HtmlControls.HtmlAnchor aSelectUser;
		protected System.Web.UI.HtmlControls.HtmlInputHidden _hdnusrID;
		protected System.Web.UI.WebControls.RequiredFieldValidator _vldAssignedTo;

		protected System.Web.UI.WebControls.Label lblSubject;
		protected RadTextBox _txtSubject;
		protected System.Web.UI.WebControls.RequiredFieldValidator _vldSubject;
		
		protected System.Web.UI.WebControls.Label lblDueDate;
		protected DatePicker _datePicker;
		
		protected System.Web.UI.WebControls.Label lblPriority;
		protected RadComboBox _ddlPriority;

		protected System.Web.UI.WebControls.Label lblStatus;
		protected RadComboBox _ddlStatus;

		protected RadComboBox _ddlBOs1;
		protected System.Web.UI.WebControls.Panel _plBOPicker1;
		protected BOPicker _boPicker1;
		
		protected RadComboBox _ddlBOs2;
		protected System.Web.UI.WebControls.Panel _plBOPicker2;
		protected BOPicker _boPicker2;
		
		protected System.Web.UI.WebControls.Label lblType;
		protected RadComboBox _ddlType;

		protected System.Web.UI.WebControls.PlaceHolder plhAditionalInformation;

		protected System.Web.UI.WebControls.Label lblDescriptionInformation;

		protected System.Web.UI.WebControls.Label lblDescription;
		protected RadTextBox _txtDescription;

		protected System.Web.UI.HtmlControls.HtmlInputCheckBox ckEmail;
		protected System.Web.UI.WebControls.Label lblSendNotificationEmail;

		protected System.Web.UI.WebControls.Button _btnSave;
		protected System.Web.UI.WebControls.Button _btnSaveAndNewTask;
        protected System.Web.UI.WebControls.Button _btnSaveAndNewEvent; 
		protected System.Web.UI.WebControls.Button _btnCancel;

		protected Error errError;
		protected Telerik.WebControls.RadAjaxManager _boPickerAjaxManager;
		#endregion
		
		#region Private Fields

        private CRMMetaDataManager _mdManager = null;
        private ICRMUser _user = null;
        /// <summary>
        /// Lazily casts the page's principal to ICRMUser and caches it; MetaDataManager and every
        /// Task or BusinessObject lookup on this page go through this user.
        /// </summary>
        protected ICRMUser User
        {
            get
            {
                if (this._user == null)
                    this._user = (ICRMUser)((alsaLixPage)this.Page).User;
                return this._user;
            }
        }

        /// <summary>
        /// Created on first use from User, so it must not be read before the page's principal is
        /// available.
        /// </summary>
        protected CRMMetaDataManager MetaDataManager
        {
            get
            {
                if (this._mdManager == null)
                    this._mdManager = new CRMMetaDataManager(this.User);
                return this._mdManager;
            }
        }

		/// <summary>
		/// Metadata properties of "Task", filled in Page_Init; the same collection drives both the
		/// dynamic controls in RenderAdditionalContent and the values copied back in
		/// SetTaskProperties.
		/// </summary>
		private CRMPropertyCollection _properties;
		
		#endregion

		#region Private Methods

		/// <summary>
		/// Appends a header row, a separator, then rows of label/control pairs for each metadata
		/// property, then a closing separator and a 10-pixel spacer row, all as table rows inside
		/// the given container.
		/// </summary>
		private void RenderAdditionalContent(Control ctrlContainer, CRMPropertyCollection crmProperties)
		{
			TableRow tr = new TableRow();
			TableCell tr0 = new TableCell();
			tr0.CssClass = "mainAreaSectionHeader";
			tr0.VerticalAlign = VerticalAlign.Top;
			tr0.Wrap = false;
			tr0.ColumnSpan = 5;
			tr0.Controls.Add(new LiteralControl("<nobr>&nbsp;&nbsp;"));

			Label lblAdditionalInformation = new Label();
			lblAdditionalInformation.Attributes.Add("Translate", "");
			lblAdditionalInformation.Text = "Additional Information";
			tr0.Controls.Add(lblAdditionalInformation);

			tr.Cells.Add(tr0);
			ctrlContainer.Controls.Add(tr);

			TableRow trSeparator = new TableRow();
			TableCell tcSeparator = new TableCell();
			tcSeparator.CssClass = "sectionSeparator";
			tcSeparator.ColumnSpan = 5;
			trSeparator.Cells.Add(tcSeparator);
			ctrlContainer.Controls.Add(trSeparator);
						
			// Number of rows needed for two properties per row, rounded up: 5 properties give 2 +
			// 1 = 3 rows, 4 give 2.
			int r = (crmProperties.Count / 2) + crmProperties.Count % 2;
			int c = 2;
			for (int i = 0; i < crmProperties.Count; i++)
				for (int j = 0; j < r; j++)
				{
					TableRow Row = new TableRow();
					ctrlContainer.Controls.Add(Row);

					for (int k = 0; k < c; k++)
					{
						TableCell trLabel = new TableCell();
						trLabel.CssClass = "fieldLabel";
						trLabel.VerticalAlign = VerticalAlign.Top;
						trLabel.Wrap = false;
						trLabel.Width = Unit.Percentage(25);
						
						Label lblName = new Label();
						lblName.Attributes.Add("Translate", "");
						lblName.Text = ((CRMProperty)crmProperties[i].Value).DisplayName + ":";
						trLabel.Controls.Add(lblName);
                        
						TableCell tr2 = new TableCell();
						tr2.Width = Unit.Percentage(25);
						tr2.ColumnSpan = 2;
						RenderControl(tr2, (CRMProperty)crmProperties[i].Value, null);

						Row.Cells.Add(trLabel);
						Row.Cells.Add(tr2);

						// Advancing i inside the cell loop makes the two cells of one row show
						// consecutive properties; on the last property the break ends the row
						// early, so an odd count leaves the final row with one pair.
						if (i < crmProperties.Count - 1)
							i = i + 1;
						else
							break;
					}
				}
			
			TableRow trSeparator1 = new TableRow();
			TableCell tcSeparator1 = new TableCell();
			tcSeparator1.CssClass = "sectionSeparator";
			tcSeparator1.ColumnSpan = 5;
			trSeparator1.Cells.Add(tcSeparator1);
			ctrlContainer.Controls.Add(trSeparator1);

			TableRow btRow = new TableRow();
			TableCell btCell = new TableCell();
			btCell.ColumnSpan = 5;
			btCell.Height = Unit.Pixel(10);
			btRow.Cells.Add(btCell);
			ctrlContainer.Controls.Add(btRow);
		}
		
		/// <summary>
		/// Picks the page's render helper by the property's data kind, checked in this order:
		/// reference, number or decimal, boolean, date, enumeration, then the text-like kinds; a
		/// property of any other kind gets no control.
		/// </summary>
		private void RenderControl(Control ctrlContainer, CRMProperty crmProperty, LayoutProperty layoutProperty)
		{
			alsaLixPage page = this.Page as alsaLixPage;

			// The task is loaded from ViewState so the helpers can show its current values; for a
			// new task it stays unloaded. This load repeats once per rendered property.
			Task task = new Task(this.User);
			if (ViewState["ID"] != null)
				task.Load((String)ViewState["ID"]);

			if (page == null)
				return;

			if (crmProperty.IsReference)
				page.RenderReferenceControl(task, ctrlContainer, crmProperty, layoutProperty);
			else
				if (crmProperty.IsNumber || crmProperty.IsDecimal)
					page.RenderNumberControl(task, ctrlContainer, crmProperty, layoutProperty);
			else
				if (crmProperty.IsBoolean)
					page.RenderBooleanControl(task, ctrlContainer, crmProperty, layoutProperty);
			else
				if (crmProperty.IsDateTime)
					page.RenderDateControl(task, ctrlContainer, crmProperty, layoutProperty);
			else
				if (crmProperty.IsEnumeration)
					page.RenderDropDownControl(task, ctrlContainer, crmProperty, layoutProperty);
			else
				if (crmProperty.IsString || crmProperty.IsEmail || crmProperty.IsUrl || crmProperty.IsPhone)
					page.RenderTextBoxControl(task, ctrlContainer, crmProperty, layoutProperty);
		}

		
		/// <summary>
		/// Returns the saved task's UniqueID, or "" when validation fails, a version conflict
		/// occurs or the notification email fails; the button handlers only redirect on a non-empty
		/// result.
		/// </summary>
		private String Save()
		{
			ValidatePage(errError);

			if (IsValid)
			{
				Task task = new Task(this.User);
				
				if (ViewState["ID"] != null)
					task.Load((String)ViewState["ID"]);

				// The assignee comes from the hidden user id, which Page_Load sets to the current
				// user or to the edited task's assignee.
				task.AssignedTo = new CRMUser(this.User, _hdnusrID.Value) as ICRMUser;
				task.Subject = _txtSubject.Text.Trim();

				// An empty date picker reports DateTime.MinValue, which is also how an unset due
				// date is stored, so clearing the picker clears the due date.
				if (_datePicker.SelectedDate != DateTime.MinValue)
					task.DateDue = _datePicker.SelectedDate;
				else
					if (task.DateDue != DateTime.MinValue)
					    task.DateDue = DateTime.MinValue;

				task.Description = _txtDescription.Text;
				task.Status = _ddlStatus.SelectedValue;
				task.Priority = _ddlPriority.SelectedValue;
				task.Type = _ddlType.SelectedValue;

				// Related objects are rebuilt from the two pickers on every save, so emptying a
				// picker removes that link.
				task.RelatedTo.Clear();

				// BO's picker 1
				if (_boPicker1.BOUniqueID.Trim().Length > 0)
				{
                    // The combo value is a bare type name, so "Contact" becomes
                    // "mivilio.CRM.Data.Contact" for the lookup.
                    BusinessObject _boRelated1 = BusinessObject.GetBusinessObject(this.User, "mivilio.CRM.Data." + _ddlBOs1.SelectedValue, _boPicker1.BOUniqueID.Trim());
					task.RelatedTo.Add(_boRelated1);
				}

				// BO's picker 2
				if (_boPicker2.BOUniqueID.Trim().Length > 0)
				{
                    BusinessObject _boRelated2 = BusinessObject.GetBusinessObject(this.User, "mivilio.CRM.Data." + _ddlBOs2.SelectedValue, _boPicker2.BOUniqueID.Trim());
					task.RelatedTo.Add(_boRelated2);
				}

				try
				{
					// The dynamic properties are copied onto the task before Save so they are
					// written in the same save.
					SetTaskProperties(task);
					task.Save();
				}
				catch (InvalidVersionException)
				{
					// InvalidVersionException is treated as the task having been changed by
					// someone else since it was loaded; returning "" keeps the user on the page
					// with the message.
					errError.Errors.Add(new ErrorMessage(string.Format(Resources.GetString("ErrorMessage.VersionAltered.Text"), Request.Url)));
					return "";
				}
				
				// Notification by email

				if (ckEmail.Checked)
				{
					try
					{
						// Builds an absolute link to the task's view page from the current
						// request's scheme and host, for use in the email body.
						string strUrl = Page.Request.Url.Scheme + "://" + Page.Request.Url.Authority + Page.ResolveUrl("~/viewtask.aspx?id=" + task.UniqueID);
                        string _subject = String.Format(Resources.GetString("AddEditTaskPage.TaskNotificationMail.Subject"), task.DisplayName);
                        string _body = String.Format(Resources.GetString("AddEditTaskPage.TaskNotificationMail.Body"), task.AssignedTo.Name, task.DisplayName, strUrl, task.CreatedBy.Name);
						CRMMail mail = new CRMMail(User.Email, task.AssignedTo.Email, _subject, string.Empty, string.Empty, _body);
						mail.BodyFormat = MailFormat.Html;
						ICRMUserProfile CurrentUserProfile = User.Profile;
						SmtpMailTransport smtpTransport = new SmtpMailTransport(CurrentUserProfile.SMTPServer, CurrentUserProfile.SMTPUsername, CurrentUserProfile.SMTPPassword);
						// Port 25 leaves the transport at its own default port; any other profile
						// port is set explicitly.
						if (CurrentUserProfile.SMTPPort != 25)
							smtpTransport.ServerPort = CurrentUserProfile.SMTPPort;
						CRMMail.SendMail(mail, smtpTransport);
					}
					catch (Exception ex)
					{
						// The task is already saved at this point, but returning "" still
						// suppresses the redirect so the mail error stays visible.
						errError.Errors.Add(new ErrorMessage("The task info has been saved, but an error ocurred sending the notification email.", ex.Message));
						return "";
					}
				}
                
				return task.UniqueID;
			}
	
			return "";
		}

		/// <summary>
		/// Copies each metadata property's control value onto the task through SetTaskProperty.
		/// </summary>
		private void SetTaskProperties(Task _task)
		{
			foreach (CRMProperty p in _properties)
			{
				SetTaskProperty(_task, p);
			}
		}

		private void SetTaskProperty(Task _task, CRMProperty _property)
		{
			// Dynamic controls are found by _CTRL_PREFIX plus the property key; a property without
			// such a control is left unchanged on the task.
			Control c = FindControl(_CTRL_PREFIX + _property.Key);
			
			if (c == null)
				return;
			
			if (_property == null)
				return;

			Object _object = null;
			
			if (c is CheckBox)
				_object = ((CheckBox)c).Checked;
			else
				if (c is DatePicker)
			{
				_object = ((DatePicker)c).SelectedDate;
				// Unlike the due date, an empty date picker here returns before setting anything,
				// so the stored value is kept rather than cleared.
				if ((DateTime)_object == DateTime.MinValue)
					return;
			}
			else
				if (c is BOPicker)
			{
				_object = null;
				BOPicker _bopicker = c as BOPicker;

                // An empty picker yields null, clearing the reference; otherwise the object is
                // loaded by the picker's type and id.
                if (_bopicker.BOUniqueID.Length > 0)
                    _object = BusinessObject.GetBusinessObject(this.User, _bopicker.BOType, _bopicker.BOUniqueID); 
			}
			else
                if (c is RadNumericTextBox)
                {
                    RadNumericTextBox _numericTextBox = c as RadNumericTextBox;
                    // An empty numeric box is written as Decimal.MinValue or Int32.MinValue, used
                    // here as the "no value" marker for the property's type.
                    if (_numericTextBox.Text.Trim().Length == 0)
                    {
                        if (_property.IsDecimal)
							_object = Decimal.MinValue;
						else
							_object = Int32.MinValue;
                    }
                    else
                    {
                        if (_property.IsDecimal)
                            _object = Convert.ToDecimal(_numericTextBox.Value);
                        else
                            _object = Convert.ToInt32(_numericTextBox.Value);
                    }
                }            
			else
                if (c is RadComboBox)
				_object = ((RadComboBox)c).SelectedValue;
			else
                if (c is TextBox)
					_object = ((TextBox)c).Text;
			else
                if (c is RadTextBox)
	                _object = ((Telerik.WebControls.RadTextBox)c).Text;

			// Controls of none of the handled types pass null here.
			BusinessObject.SetProperty(_task, _property, _object);
		}
		#endregion

		#region Events
		
		/// <summary>
		/// Runs before Page_Load, so _properties is ready when the dynamic controls are built.
		/// </summary>
		private void Page_Init(object sender, EventArgs e)
		{
			_properties = this.MetaDataManager.FindProperties("Task");
		}
		
		/// <summary>
		/// Dynamic controls are rebuilt on postbacks too, before any button handler runs;
		/// SetTaskProperty depends on finding them by id to read the posted values.
		/// </summary>
		private void Page_Load(object sender, EventArgs e)
		{
			// User authentication
			if (!User.Identity.IsAuthenticated)
				Response.Redirect("./user/logon.aspx");
            
			// Changing the object type on the client runs the picker's clear script, so an id
			// picked for one type is not kept under another.
			_ddlBOs1.Attributes.Add("onchange", _boPicker1.ClearPickerScript);
			_ddlBOs2.Attributes.Add("onchange", _boPicker2.ClearPickerScript);
            
			if (_properties.Count == 0)
				plhAditionalInformation.Visible = false;
			else
				RenderAdditionalContent(plhAditionalInformation, _properties);

			if (!Page.IsPostBack)
			{

				#region Date

				// Optional year, month and day query values preselect the due date; a non-numeric
				// value makes Int32.Parse throw and an impossible date makes the DateTime
				// constructor throw.
				if (Request["year"] != null && Request["month"] != null && Request["day"] != null)
				{
					int year = Int32.Parse(Request["year"]);
					int month = Int32.Parse(Request["month"]);
					int day = Int32.Parse(Request["day"]);
					string _date = new DateTime(year, month, day).ToString();
					_datePicker.SelectedDate = DateTime.Parse(_date);  
				}
				
				#endregion  

				// Only team leaders see the user selector; other users keep the default
				// assignment.
				if (User.IsTeamLeader == false)
					aSelectUser.Visible = false;
				
				#region Comboboxes         
				
                _lblTaskName.Text = Resources.GetString("AddEditTaskPage.NewTask.Text");


				// Keys are the type names used as combo values and in the "mivilio.CRM.Data."
				// lookups; which list a type is in decides whether it goes to picker 1 or picker
				// 2.
				SortedList objectTypes = new SortedList();
                objectTypes.Add("Contact", Resources.GetString("Toolbox._hlkNewContact.Text"));
                objectTypes.Add("Lead", Resources.GetString("Toolbox._hlkNewLead.Text"));
				UIHelpers.LoadValuesInComboBox(_ddlBOs1, objectTypes);
				
				SortedList objectTypes2 = new SortedList();
                objectTypes2.Add("Account", Resources.GetString("Toolbox._hlkNewAccount.Text"));
                objectTypes2.Add("Campaign", Resources.GetString("Toolbox._hlkNewCampaign.Text"));
                objectTypes2.Add("Case", Resources.GetString("Toolbox._hlkNewCase.Text"));
                objectTypes2.Add("Opportunity", Resources.GetString("Toolbox._hlkNewOpportunity.Text"));
				UIHelpers.LoadValuesInComboBox(_ddlBOs2, objectTypes2);
			
				CRMProperty property = null;

				// Status, Priority and Type combos are filled from the metadata enumeration,
				// honouring whether the property is mandatory and its default value; a property
				// not found leaves its combo empty.
				property = this.MetaDataManager.FindPropertyIncludingStatic("mivilio.CRM.Data.Task", "Status");			
				if (property != null)
					UIHelpers.LoadValuesInComboBox(_ddlStatus, property.EnumerationRange, 
						property.IsMandatory, property.DefaultValue != null ? property.DefaultValue.ToString() : string.Empty);
			
				property = this.MetaDataManager.FindPropertyIncludingStatic("mivilio.CRM.Data.Task", "Priority");			
				if (property != null)
					UIHelpers.LoadValuesInComboBox(_ddlPriority, property.EnumerationRange, 
						property.IsMandatory, property.DefaultValue != null ? property.DefaultValue.ToString() : string.Empty);
			
				property = this.MetaDataManager.FindPropertyIncludingStatic("mivilio.CRM.Data.Task", "Type");			
				if (property != null)
					UIHelpers.LoadValuesInComboBox(_ddlType, property.EnumerationRange, 
						property.IsMandatory, property.DefaultValue != null ? property.DefaultValue.ToString() : string.Empty);

				// A new task is assigned to the current user by default; an edited task's assignee
				// overwrites this below.
				if (_hdnusrID.Value.Length == 0)
				{
					_hdnusrID.Value = User.UniqueID;
					_txtAssignedTo.Text = User.Name;
				}
				#endregion

				#region Associated BO
				if (Request["bot"] != null && Request["boid"] != null)
				{
					// Types and ids are parallel '$'-separated lists matched by position:
					// bot=Contact$Account with boid=a$b puts Contact a in picker 1 and Account b
					// in picker 2. Lists of different length are ignored entirely.
					string[] bot = Request["bot"].Split('$');
					string[] boid = Request["boid"].Split('$');

					if (bot.Length == boid.Length)
					{
						for (int i = 0; i < bot.Length; i++)
						{
							string strBot = bot[i];
							string strBoid = boid[i];

							if (strBot != null && strBoid != null)
							{
								if (objectTypes.IndexOfKey(strBot) > -1)
								{
									if (_ddlBOs1.FindItemByValue(strBot) != null)
										_ddlBOs1.SelectedValue = strBot;

									// A lookup that throws leaves the picker as it was.
									try
									{
										BusinessObject _bo1 = BusinessObject.GetBusinessObject(this.User, "mivilio.CRM.Data." + strBot, strBoid);
										_boPicker1.FieldName = _bo1.DisplayName;
										_boPicker1.BOType = _bo1.GetType();
										_boPicker1.BOUniqueID = _bo1.UniqueID;
									}
									catch (Exception e1)
									{
										string _s = e1.Message;
									}
								}

								if (objectTypes2.IndexOfKey(strBot) > -1)
								{									
									if (_ddlBOs2.FindItemByValue(strBot) != null)
										_ddlBOs2.SelectedValue = strBot;

									try
									{
										BusinessObject _bo2 = BusinessObject.GetBusinessObject(this.User, "mivilio.CRM.Data." + strBot, strBoid);
										_boPicker2.FieldName = _bo2.DisplayName;
										_boPicker2.BOType = _bo2.GetType();
										_boPicker2.BOUniqueID = _bo2.UniqueID;
									}
									catch (Exception e2)
									{
										string _s = e2.Message;
									}
								}
							}
						}
					}
				}
				#endregion

				#region ID

				// An "id" parameter switches the page to edit mode; the id is kept in ViewState
				// for Save, RenderControl and Cancel.
				string id = Request["id"];

				if (id != null)
				{
					ViewState["ID"] = id;

					Task task = new Task(this.User, id);

					// Deleted tasks are refused with an exception instead of being shown for
					// editing.
					if (task.IsDeleted)
						throw new Exception(Resources.GetString("ErrorMessage.AccessDeletedObject.Text"));

					_lblTaskName.Text = Server.HtmlEncode(task.DisplayName);

					_hdnusrID.Value = task.AssignedTo.UniqueID;
					_txtAssignedTo.Text = task.AssignedTo.Name;
					
					_txtSubject.Text = task.Subject;

					if (task.DateDue != DateTime.MinValue)
					    _datePicker.SelectedDate = task.DateDue;

					if (_ddlStatus.FindItemByValue(task.Status) != null)
						_ddlStatus.SelectedValue = task.Status;

					if (_ddlPriority.FindItemByValue(task.Priority) != null)
						_ddlPriority.SelectedValue = task.Priority;

					if (_ddlType.FindItemByValue(task.Type) != null)
						_ddlType.SelectedValue = task.Type;

					_txtDescription.Text = task.Description;

					if (task.RelatedTo.Count > 0)
					{
                        foreach (BusinessObject bo in task.RelatedTo)
                        {
                            // The related object's class name picks the picker; if several related
                            // objects fall in the same list, the last one fills that picker.
                            string tp = bo.GetType().Name;

							if (objectTypes.IndexOfKey(tp) > -1)
							{
								if (_ddlBOs1.FindItemByValue(tp) != null)
									_ddlBOs1.SelectedValue = tp;

                                _boPicker1.FieldName = bo.DisplayName;
                                _boPicker1.BOType = bo.GetType();
                                _boPicker1.BOUniqueID = bo.UniqueID;
							}

							if (objectTypes2.IndexOfKey(tp) > -1)
							{
								if (_ddlBOs2.FindItemByValue(tp) != null)
									_ddlBOs2.SelectedValue = tp;

                                _boPicker2.FieldName = bo.DisplayName;
                                _boPicker2.BOType = bo.GetType();
                                _boPicker2.BOUniqueID = bo.UniqueID;
							}
						}
					}

					// Copies the task's values into the dynamic controls. Null values leave the
					// control blank, and combo boxes and object pickers are skipped here.
					foreach (CRMProperty p in _properties)
					{
						Control c = FindControl(_CTRL_PREFIX + p.Key);
			
						if (c == null)
							continue;

						object _object = BusinessObject.InvokeProperty(task, p);
			
						if (_object != null)
							if (c is TextBox)
							    (c as TextBox).Text = _object.ToString();
						else
							if (c is RadTextBox)
							(c as RadTextBox).Text = _object.ToString();
						else
							if (c is RadNumericTextBox)
							    (c as RadNumericTextBox).Text = _object.ToString();
						else
							if (c is RadComboBox)
							continue;
						else
							if (c is BOPicker)
								continue;
						else
							if (c is DatePicker)
							    (c as DatePicker).SelectedDate = DateTime.Parse(_object.ToString());
						else
							if (c is CheckBox)
								(c as CheckBox).Checked = bool.Parse(_object.ToString());
						else
							if (c is HyperLink)
						{
							(c as HyperLink).Text = _object.ToString();
							(c as HyperLink).NavigateUrl = _object.ToString();
						}
						else
							if (c is Label)
							    (c as Label).Text = _object.ToString();
					}
				}

				// Sets each picker's type from whatever its combo now shows, including the default
				// selection when nothing was preselected.
				_boPicker1.BOType = BusinessObject.GetBOType(this._ddlBOs1.SelectedValue);
				_boPicker2.BOType = BusinessObject.GetBOType(this._ddlBOs2.SelectedValue);
				#endregion

				#region Party relacionated				

				#region Account
				NameValueCollection nvc = Request.QueryString;
				string[] keys = nvc.AllKeys;
				BusinessObject _objectRelated = null;
				
				// Any query key that names a metadata type is loaded as a related object with the
				// key's value as id; when several keys match, the last one wins.
				for (int i = 0; i < keys.Length; i++)
					if (MetaDataManager.FindType(keys[i]) != null)
						_objectRelated = BusinessObject.GetBusinessObject(this.User, keys[i], nvc[keys[i]]);

				if (_objectRelated != null)
				{
					if (objectTypes.IndexOfKey(_objectRelated.GetType().Name) > -1)
					{
						if (_ddlBOs1.FindItemByValue(_objectRelated.GetType().Name) != null)
							_ddlBOs1.SelectedValue = _objectRelated.GetType().Name;

                        _boPicker1.FieldName = _objectRelated.DisplayName;
                        _boPicker1.BOType = _objectRelated.GetType();
                        _boPicker1.BOUniqueID = _objectRelated.UniqueID;
					}

					if (objectTypes2.IndexOfKey(_objectRelated.GetType().Name) > -1)
					{
						if (_ddlBOs2.FindItemByValue(_objectRelated.GetType().Name) != null)
							_ddlBOs2.SelectedValue = _objectRelated.GetType().Name;
						
                        _boPicker2.FieldName = _objectRelated.DisplayName;
                        _boPicker2.BOType = _objectRelated.GetType();
                        _boPicker2.BOUniqueID = _objectRelated.UniqueID;
					}
				}
				#endregion
		
				#endregion
			}
		}


		/// <summary>
		/// Retypes picker 1 to the newly chosen object type and blanks its displayed name.
		/// </summary>
		private void _ddlBOs1_SelectedIndexChanged(object o, RadComboBoxSelectedIndexChangedEventArgs e)
		{
			_boPicker1.BOType = BusinessObject.GetBOType(_ddlBOs1.SelectedValue);
			if (_boPicker1.FieldName != "")
			    _boPicker1.FieldName = "";
		}

		/// <summary>
		/// Same as for picker 1, for the second object list.
		/// </summary>
		private void _ddlBOs2_SelectedIndexChanged(object o, RadComboBoxSelectedIndexChangedEventArgs e)
		{
			_boPicker2.BOType = BusinessObject.GetBOType(_ddlBOs2.SelectedValue);
            if (_boPicker2.FieldName != "")
                _boPicker2.FieldName = "";
		}

		/// <summary>
		/// Redirects to the saved task's view page only when Save returned its id.
		/// </summary>
		private void _btnSave_Click(object sender, EventArgs e)
		{
			string sAccountGuid = Save();

			if (sAccountGuid != "")
				Response.Redirect("viewtask.aspx?id=" + sAccountGuid);
		}

		/// <summary>
		/// Saves and then opens a blank task form.
		/// </summary>
		private void _btnSaveAndNewTask_Click(object sender, EventArgs e)
		{		
			string sAccountGuid = Save();

			if (sAccountGuid != "")
				Response.Redirect("addedittask.aspx");
		}

        /// <summary>
        /// Saves and then opens the event form.
        /// </summary>
        private void _btnSaveAndNewEvent_Click(object sender, EventArgs e)
        {
            string sAccountGuid = Save();

            if (sAccountGuid != "")
                Response.Redirect("addeditevent.aspx");
        }
		
		/// <summary>
		/// Passes the edited task's view page, or default.aspx for a new task, to goToLastPage.
		/// </summary>
		private void _btnCancel_Click(object sender, EventArgs e)
		{
			if (ViewState["ID"] != null)
				goToLastPage("viewtask.aspx?id=" + (string)ViewState["ID"]);
			else
				goToLastPage("default.aspx");
		}

		#endregion

		#region Web Form Designer generated code
		/// <summary>
		/// InitializeComponent must run before base.OnInit raises Init, otherwise Page_Init would
		/// not yet be attached and _properties would stay null.
		/// </summary>
		protected override void OnInit(EventArgs e)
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
			_ddlBOs1.SelectedIndexChanged += new Telerik.WebControls.RadComboBoxSelectedIndexChangedEventHandler(_ddlBOs1_SelectedIndexChanged);
			_ddlBOs2.SelectedIndexChanged += new Telerik.WebControls.RadComboBoxSelectedIndexChangedEventHandler(_ddlBOs2_SelectedIndexChanged);
			_btnSave.Click += new System.EventHandler(_btnSave_Click);
			_btnSaveAndNewTask.Click += new System.EventHandler(_btnSaveAndNewTask_Click);
            _btnSaveAndNewEvent.Click += new System.EventHandler(_btnSaveAndNewEvent_Click);
			_btnCancel.Click += new System.EventHandler(_btnCancel_Click);
			
			this.Init += new System.EventHandler(this.Page_Init);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
