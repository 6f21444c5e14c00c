/*
 * Runs a six-step mass email wizard: choose a saved view, untick recipients among the matching
 * records, choose a template and options, attach files, confirm and send, then show the result.
 * Progress lives in a WizardContext kept in session. Its Step value indexes three parallel arrays
 * of panels, post handlers and pre handlers, which Page_Load rebuilds on every request. A button
 * click first runs the current step's post handler to store its input and then moves Step.
 * PreRender then shows the panel for the new step and runs its pre handler to fill it. Attachment
 * lists also travel in session and are cleared after sending.
 */
using System;
using System.Collections;
using System.Data;
using System.Web.UI.WebControls;
using System.IO;
using mivilio.CRM.Data;
using mivilio.CRM.Mail;
using mivilio.CRM.Web.utils;
using mivilio.CRM.Web.UserControls;
using mivilio.CRM.Utilities.CSV;

namespace mivilio.CRM.Web.UI
{
	public class MassEmailPage : alsaLixPage
	{
		protected System.Web.UI.WebControls.Button _btnNext;
		protected System.Web.UI.WebControls.Button _btnBack;
		protected System.Web.UI.WebControls.Button _btnSend;
		protected System.Web.UI.WebControls.Panel _pnlStep1;
		protected System.Web.UI.WebControls.RadioButtonList _rdlStep1Views;
		protected System.Web.UI.WebControls.Panel _pnlStep2;
		protected System.Web.UI.WebControls.DropDownList _ddlViews;
		protected System.Web.UI.WebControls.Panel _pnlStep3;
		protected System.Web.UI.WebControls.RadioButtonList _rdlStep3Templates;
		protected System.Web.UI.WebControls.CheckBox _chkStep3BCC;
		protected System.Web.UI.WebControls.CheckBox _chkStep3StoreActivity;
		protected System.Web.UI.WebControls.Panel _pnlStep4;
		protected System.Web.UI.WebControls.Label _lblStep5Result;
		protected System.Web.UI.WebControls.HyperLink _hlkCheckAll;
		protected System.Web.UI.WebControls.HyperLink _hlkClearAll;
		protected System.Web.UI.WebControls.Label _lblMassEmail;
		protected MailAttachFiles attachFiles;
		protected System.Web.UI.WebControls.Label lblNoTemplates;

		/// <summary>
		/// Holds one panel per step, indexed by WizardContext.Step; its length of 6 also decides
		/// which buttons appear.
		/// </summary>
		private Panel[] _panels;
		/// <summary>
		/// These run on a click before Step changes, and each copies the current step's input into
		/// the wizard context. The last two steps have nothing to store.
		/// </summary>
		private StepHandle[] _postHandles;
		protected System.Web.UI.WebControls.Label lblStep1;
		protected System.Web.UI.WebControls.Label lblStep2;
		protected System.Web.UI.WebControls.Label lblStep3;
		protected System.Web.UI.WebControls.Label lblStep4;
		protected System.Web.UI.WebControls.Label lblStep5;
		protected System.Web.UI.WebControls.Label lblAdditionalInformation;
		protected System.Web.UI.WebControls.Button _btnFinish;
		protected System.Web.UI.WebControls.Panel _pnlStep5;
		protected System.Web.UI.WebControls.Label lblStep6;
		protected System.Web.UI.WebControls.Label _lblStep6Status;
		protected System.Web.UI.WebControls.Panel _pnlStep6;
		protected System.Web.UI.WebControls.CheckBox _chkStep3SentReport;
		protected System.Web.UI.WebControls.Literal _ltlSpaces;
		protected Telerik.WebControls.RadGrid _dgTargets;
		
		/// <summary>
		/// These run at PreRender for the step being shown and fill its controls.
		/// </summary>
		private StepHandle[] _preHandles;

		private void Page_Load(object sender, System.EventArgs e)
		{
			if(!User.Identity.IsAuthenticated)
				Response.Redirect(ResolveUrl("~/user/logon.aspx"));
			
			_ddlViews.SelectedIndexChanged += new EventHandler(_ddlViews_SelectedIndexChanged);

			_btnBack.Visible = true;
			_btnNext.Visible = true;
			_btnSend.Visible = true;
			_btnFinish.Visible = true;

			// The arrays are rebuilt on each request because these fields do not survive
			// postbacks, and the click and PreRender handlers that run later in the lifecycle
			// index into them.
			_panels = new Panel[] {_pnlStep1, _pnlStep2, _pnlStep3, _pnlStep4, _pnlStep5, _pnlStep6};
			foreach(Panel _p in _panels)
				_p.Visible = false;
			
			_postHandles = new StepHandle[] 
			{new StepHandle(_Step1PostHandle), new StepHandle(_Step2PostHandle), new StepHandle(_Step3PostHandle), 
			 new StepHandle(_Step4PostHandle), new StepHandle(_EmptyStepHandle), new StepHandle(_EmptyStepHandle)};

			_preHandles = new StepHandle[]
			{new StepHandle(_Step1PreHandle), new StepHandle(_Step2PreHandle), new StepHandle(_Step3PreHandle), 
			 new StepHandle(_Step4PreHandle), new StepHandle(_Step5PreHandle), new StepHandle(_Step6PreHandle)};

			if(!IsPostBack)
			{
				// The bot query value is kept in ViewState so later steps can query views and
				// records of that type.
				ViewState["BO_TYPE"] = Request["bot"];
				if(ViewState["BO_TYPE"] == null)
					throw new Exception("Invalid business object type!");
				// Clearing the session entry makes the getter create a new context on its next
				// read, so each fresh visit starts at step 0 with default options.
				_WizardContext = null;
				_WizardContext.Step = 0;

				// Clean the session variables if are not valid anymore.
				if (((Session[Global.ValidAttachments]== null) || ((bool) Session[Global.ValidAttachments])== false))
				{
					// clean the attachedFiles array
					if(Session[Global.AttachedFilesKey]!= null)
						Session.Remove(Global.AttachedFilesKey);

					// clean the tempFolders array
					if(Session[Global.TempFolderArrayKey] != null)
						Session.Remove(Global.TempFolderArrayKey);
				}
			}
		}

		/// <summary>
		/// The context is created on its first read and stored in session under one fixed key. It
		/// therefore survives postbacks, and every request in the same session that uses this page
		/// sees the same context.
		/// </summary>
		private WizardContext _WizardContext
		{
			get
			{
				if(Session["WIZARD_CONTEXT"] == null) 
					Session["WIZARD_CONTEXT"] = new WizardContext();
				
				return (WizardContext) Session["WIZARD_CONTEXT"];
			}
			set
			{
				Session["WIZARD_CONTEXT"] = value;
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
			this._btnBack.PreRender += new EventHandler(_btnBack_PreRender);
			this._btnBack.Click += new EventHandler(_btnBack_Click);
			this._btnNext.PreRender += new EventHandler(_btnNext_PreRender);
			this._btnNext.Click += new EventHandler(_btnNext_Click);
			this._btnSend.PreRender += new EventHandler(_btnSend_PreRender);
			this._btnSend.Click += new EventHandler(_btnSend_Click);
			this._btnFinish.PreRender += new EventHandler(_btnFinish_PreRender);
			this._btnFinish.Click += new EventHandler(_btnFinish_Click);
			this.Load += new EventHandler(Page_Load);
			this.PreRender += new EventHandler(MassEmailPage_PreRender);
			this._dgTargets.ItemDataBound += new Telerik.WebControls.GridItemEventHandler(this._dgTargets_ItemDataBound);

		}
		#endregion
		/// <summary>
		/// Used for the send and result steps, which collect no input.
		/// </summary>
		private void _EmptyStepHandle(){}



		private void _btnNext_Click(object sender, System.EventArgs e)
		{
			try
			{
				// The current step's input is stored before advancing; if the handler throws, Step
				// is not incremented.
				_postHandles[_WizardContext.Step]();
				_WizardContext.Step++;
			}
			catch(Exception ex)
			{
				throw ex;
			}
		}

		private void _btnBack_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Back also saves the current step's input, so values entered before stepping back
				// are kept.
				_postHandles[_WizardContext.Step]();
				_WizardContext.Step--;
			}
			catch(Exception ex)
			{
				throw ex;
			}
		}

		private void _btnSend_Click(object sender, System.EventArgs e)
		{
			mivilio.CRM.Security.ICRMUser _user = (mivilio.CRM.Security.ICRMUser) User;
			EmailTemplate _et = new EmailTemplate(_user);
			// This is the template chosen in step 3; its subject, body and format make up the one
			// message sent to all targets.
			_et.Load(_WizardContext.TemplateID);
			mivilio.CRM.Mail.CRMMail _mail = new mivilio.CRM.Mail.CRMMail(_user.Email, "", 
			                                                            _et.MailSubject, null, null, 
			                                                            _et.MailBody);
			_mail.BodyFormat = _et.MailType;

                        // setting the "copy me" mail option for a new email
                        if (_WizardContext.BCCOnMe)
                            _mail.Bcc = _user.Email;

			// Set the attachment properties of the mail ..Begin
			this.SetAttachments(_mail);
			// Set the attachment properties of the mail ..End

			MassEmail.Send(_user, _WizardContext.BusinessObjects.Values, _mail, _WizardContext.StoreActivities);

			// Setting the flag to false makes the next fresh load of the wizard drop attachments;
			// the lists are also removed right away.
			Session[Global.ValidAttachments]= false;

			// clean the attachedFiles array
			if(Session[Global.AttachedFilesKey]!= null)
				Session.Remove(Global.AttachedFilesKey);

			// clean the tempFolders array
			if(Session[Global.TempFolderArrayKey] != null)
				Session.Remove(Global.TempFolderArrayKey);

			// Step is 4 here and its post handler is empty; moving to 5 shows the result panel.
			_postHandles[_WizardContext.Step]();
			_WizardContext.Step++;
		}

		private void _btnFinish_Click(object sender, System.EventArgs e)
		{
			goToLastPage("../../default.aspx");
		}
		
		private void _btnBack_PreRender(object sender, System.EventArgs e)
		{
			// With 6 panels, Back is hidden on step 0, which has no step before it, and on step 5,
			// after the mail is sent.
			if(_WizardContext.Step == 0 || _WizardContext.Step == _panels.Length-1)
			{
				_btnBack.Visible = false;
				_ltlSpaces.Visible = false;
			}
			else
			{
				_btnBack.Visible = true;
				_ltlSpaces.Visible = true;
			}
		}

		private void _btnNext_PreRender(object sender, System.EventArgs e)
		{
			// Next appears on steps 0 to 3; step 4 offers Send instead.
			if(_WizardContext.Step < _panels.Length-2)
				_btnNext.Visible = true;
			else
				_btnNext.Visible = false;
		}


		private void MassEmailPage_PreRender(object sender, System.EventArgs e)
		{
			try
			{
				// This runs after the click handlers, so it shows the panel of the step just moved
				// to and fills it for this render.
				_panels[_WizardContext.Step].Visible = true;
				_preHandles[_WizardContext.Step]();
			}
			catch(Exception ex)
			{
				throw ex;
			}
		}

		private void _btnSend_PreRender(object sender, System.EventArgs e)
		{
			// Send appears only on step 4, the confirmation step.
			if(_WizardContext.Step == _panels.Length - 2)
				_btnSend.Visible = true;
			else	
				_btnSend.Visible = false;
		}

		private void _btnFinish_PreRender(object sender, System.EventArgs e)
		{
			// Finish appears only on the last step, 5.
			if(_WizardContext.Step == _panels.Length - 1)
				_btnFinish.Visible = true;
			else	
				_btnFinish.Visible = false;
		}

		private void _Step1PreHandle()
		{
			// Reports are found by the type name prefixed with the data namespace, e.g.
			// bot=Contact queries mivilio.CRM.Data.Contact. The first report is preselected, so a
			// value is posted whenever any reports exist.
			_rdlStep1Views.DataSource = mivilio.CRM.Data.View.Report.Find((mivilio.CRM.Security.ICRMUser) User, "mivilio.CRM.Data." + (string) ViewState["BO_TYPE"], false);
			_rdlStep1Views.DataTextField="DisplayName";
			_rdlStep1Views.DataValueField="UniqueID";
			_rdlStep1Views.DataBind();
			if(_rdlStep1Views.Items.Count>0 && _rdlStep1Views.Items[0]!=null)
				_rdlStep1Views.Items[0].Selected=true;
		}
		private void _Step1PostHandle()
		{
			// With no reports listed, SelectedValue is empty and step 2 gets an empty view id.
			_WizardContext.ViewID = _rdlStep1Views.SelectedValue;
		}
		private void _Step2PreHandle()
		{
			try
			{
				// This is the same report list as in step 1, shown in a dropdown and preset to the
				// view chosen there. A later change of selection updates ViewID through
				// _ddlViews_SelectedIndexChanged.
				UIHelpers._LoadDDL(ref _ddlViews , mivilio.CRM.Data.View.Report.Find((mivilio.CRM.Security.ICRMUser) User, "mivilio.CRM.Data." + (string) ViewState["BO_TYPE"], false));
				_ddlViews.SelectedValue = _WizardContext.ViewID;

				Type _boType = mivilio.CRM.Data.BusinessObject.GetBOType((string) ViewState["BO_TYPE"]);
				mivilio.CRM.Data.View.Report _v = new mivilio.CRM.Data.View.Report((mivilio.CRM.Security.ICRMUser) User);
				_v.Load(_ddlViews.SelectedValue);

				object[] _params = new object[] { (mivilio.CRM.Security.ICRMUser) User, _v.FindXml() };
				// Calls the type's own static Find method through reflection with the user and the
				// report's filter XML, which returns the matching records.
				System.Collections.ICollection _list = (System.Collections.ICollection) _boType.InvokeMember("Find", System.Reflection.BindingFlags.InvokeMethod|System.Reflection.BindingFlags.Static|System.Reflection.BindingFlags.Public|System.Reflection.BindingFlags.NonPublic|System.Reflection.BindingFlags.DeclaredOnly, null, null, _params );

				// For accounts, the recipients are the contacts of each matched account rather
				// than the accounts themselves.
				if(_boType.Name == "Account")
				{
					// we need to initialize only account contacts
					System.Collections.ArrayList _ctList = new System.Collections.ArrayList();
					foreach(Account _ac in _list)
						foreach(Contact _c in _ac.Contacts)
							_ctList.Add(_c);
					_list = _ctList;
				}

				_dgTargets.DataSource = _list;
				_dgTargets.DataBind();

				// The target list is rebuilt from the whole list on each render of this step and
				// keyed by UniqueID. SortedList.Add throws on a duplicate key, so each record must
				// appear only once.
				_WizardContext.BusinessObjects.Clear();
				if(_boType.Name != "Account")
					((System.Collections.IEnumerator) _list).Reset();
				foreach(mivilio.CRM.Data.IBusinessObject _bo in _list)
					_WizardContext.BusinessObjects.Add(_bo.UniqueID, _bo);
			}
			catch(Exception ex)
			{
				throw ex;
			}
		}
		private void _Step2PostHandle()
		{
			// Runs on the next click; removing the unticked rows leaves only the selected targets
			// in the context.
			foreach(Telerik.WebControls.GridItem _it in _dgTargets.Items)
			{
				CheckBox _chkSelTarget = _it.FindControl("_chkSelTarget") as CheckBox;
				if(_chkSelTarget != null && !_chkSelTarget.Checked)
				{
					// The UniqueID is in the cell at index 2
					_WizardContext.BusinessObjects.Remove(_it.Cells[2].Text.Trim());  
				}
			}
		}
		private void _Step3PreHandle()
		{
			// Lists every template the user can see; the first one is preselected.
			_rdlStep3Templates.DataSource = mivilio.CRM.Mail.EmailTemplate.Find((mivilio.CRM.Security.ICRMUser) User);
			_rdlStep3Templates.DataTextField="Name";
			_rdlStep3Templates.DataValueField="UniqueID";
			_rdlStep3Templates.DataBind();
			if(_rdlStep3Templates.Items.Count>0)
			{
				if(_rdlStep3Templates.Items[0]!=null)
					_rdlStep3Templates.Items[0].Selected=true;
			}
			else
			{
				// Without templates, Next is disabled and a notice is shown, so the wizard cannot
				// move on to sending.
				_btnNext.Enabled = false;
				lblNoTemplates.Visible = true;
			}
		}
		private void _Step3PostHandle()
		{
			// The template id and both options are saved here and read back when Send is clicked.
			_WizardContext.TemplateID = _rdlStep3Templates.SelectedValue;
			// backup the new options
			_WizardContext.BCCOnMe = _chkStep3BCC.Checked;
			_WizardContext.StoreActivities = _chkStep3StoreActivity.Checked;
		}
		private void _Step4PreHandle()
		{}
		private void _Step4PostHandle()
		{
			// Uploads the files chosen in this step; SetAttachments later reads them from the
			// session list.
			attachFiles.UploadMailAttachments();
		}
		private void _Step5PreHandle()
		{
			// Fills the resource text's placeholder with the remaining target count; e.g. 12
			// ticked targets show 12.
			_lblStep5Result.Text = String.Format(Resources.GetString("MassEmailPage._lblStep5Result.Text"), _WizardContext.BusinessObjects.Count.ToString());
		}

		private void _Step6PreHandle()
		{
			_lblStep6Status.Text = Resources.GetString("MassEmailPage._lblStep6Status.Text");
		}	
		#region Private methods

		/// <summary>
		/// Keeps the context's view in step with the dropdown; this handler is wired in Page_Load
		/// on every request.
		/// </summary>
		private void _ddlViews_SelectedIndexChanged(object sender, EventArgs e)
		{
			_WizardContext.ViewID = _ddlViews.SelectedValue;
		}
		
		#region Attachments
		/// <summary>
		/// This method set the attachments to CRM mail.
		/// </summary>
		/// <param name="mail"></param>
		private void SetAttachments(CRMMail mail)
		{
			// the user can attach files 
			if(Session[Global.AttachedFilesKey]!=null) 
			{
				// the collection of files
				System.Collections.ArrayList _attachedFiles = Session[Global.AttachedFilesKey] as System.Collections.ArrayList;
				
				// Internal documents are copied before being attached, and are skipped without
				// notice when their file no longer exists. Other files are attached from their own
				// path.
				foreach(FileAttachment _file in _attachedFiles) 
				{ 
					/// if the file is an internal document then rename it
					if(_file.IsInternalDocument)
					{
						if(System.IO.File.Exists(_file.FilePath))
						{
							/// copy the file in Temporary_Uploads subfolder.
							CopyFileInEmailAttachmentsFolder(_file);
							mail.Attachments.Add(_file.FilePath);
						}
					}
					// just add the file to the attachments
					else
						mail.Attachments.Add(_file.FilePath);
				}
			}
		}

		/// <summary>
		/// Copies an internal document into a new temporary folder under its file name and points
		/// the attachment at the copy, so the mail carries that name. The folder is added to a
		/// session list so it can be found later.
		/// </summary>
		private void CopyFileInEmailAttachmentsFolder(FileAttachment fa)
		{						
			///create a temporary folder in Temporary_Uploads subfolder
			TempFolder _tmpFolder = new TempFolder(Global.TemporaryUploadsFolder);

			/// get the folder path
			string _tempFolderPath = _tmpFolder.FolderPath;

			/// copy the file to the temporary_Uploads. The file is with a generic name.
			System.IO.File.Copy(fa.FilePath,System.IO.Path.Combine(_tempFolderPath, fa.FileName));

			/// rename the file to its original name (userfriendlyName).
			fa.FilePath = System.IO.Path.Combine(_tempFolderPath, fa.FileName);

			//if a temporary folders array does not exist -> create one.
			if(Session[Global.TempFolderArrayKey]==null) 
				Session[Global.TempFolderArrayKey] = new System.Collections.ArrayList();

			//add the temporary folder to the array
			(Session[Global.TempFolderArrayKey] as System.Collections.ArrayList).Add(_tmpFolder);
		}
		#endregion

		/// <summary>
		/// Unticks rows whose contact has a blank email, so those rows drop out of the targets when
		/// step 2 is posted. Rows whose data item has no contact information are left alone.
		/// </summary>
		private void _dgTargets_ItemDataBound(object sender, Telerik.WebControls.GridItemEventArgs e)
		{
			if(e.Item is Telerik.WebControls.GridDataItem || e.Item is Telerik.WebControls.GridEditFormItem)
			{
				mivilio.CRM.Data.IContactInformation _ctInfo = e.Item.DataItem as mivilio.CRM.Data.IContactInformation;
				if(_ctInfo == null)
					return;
				if(_ctInfo.Email.Trim().Length == 0)
				{
					CheckBox _chkSelTarget = e.Item.FindControl("_chkSelTarget") as CheckBox;
					if(_chkSelTarget != null)
						_chkSelTarget.Checked = false;
				}
			}
		}
		#endregion
		/// <summary>
		/// Wizard state held in session between requests; BCC to the sender and storing activities
		/// both default to on.
		/// </summary>
		class WizardContext
		{
			private SortedList _BOs;
			/// <summary>
			/// Selected targets keyed by UniqueID, created on first access.
			/// </summary>
			public SortedList BusinessObjects
			{
				get
				{
					if(_BOs == null)
						_BOs = new SortedList();
					return _BOs;
				}
			}
			public int Step = 0;
			public string ViewID = String.Empty;
			public string TemplateID = String.Empty;
			public bool BCCOnMe = true;
			public bool StoreActivities = true;
		}
		/// <summary>
		/// Signature shared by every pre and post step handler.
		/// </summary>
		private delegate void StepHandle();
	}
}
