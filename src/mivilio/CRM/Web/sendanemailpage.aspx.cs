/*
 * Composes and sends an email to a Contact or Lead chosen in one BOPicker, and can relate it to an
 * Account, Campaign, Case or Opportunity chosen in a second picker. OnInit builds both pickers and
 * three hidden fields in code before Page_Load runs. Page_Load applies any template named in
 * _hdnTemplateID, fills the dropdowns, prefills from the bot and boid query values, and restores
 * fields saved before a trip to the attachments page. Attached files live in session under
 * Global.AttachedFilesKey and survive only while Global.ValidAttachments is true. Sending builds a
 * CRMMail, adds the attachments, sends it with the user's profile SMTP settings, stores it as an
 * activity and then clears the attachment session state.
 */
using System;
using System.Collections;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

// CRM API
using mivilio.CRM.Licensing;
using mivilio.CRM.Utilities;
using mivilio.CRM.Utilities.CSV;
using mivilio.CRM.Web.UI;
using mivilio.CRM.Mail;
using mivilio.CRM.Data;
using mivilio.CRM.Security;
using mivilio.CRM.Web.UserControls;
using mivilio.CRM.Web.utils;
using mivilio.CRM.Web.UI.Controls;

namespace mivilio.CRM.Web
{
    using Telerik.WebControls;

    public class SendAnEmailPage : alsaLixPage
    {
        protected System.Web.UI.WebControls.DropDownList _ddlMailFormat;
        protected System.Web.UI.WebControls.TextBox _txtCC;
        protected System.Web.UI.WebControls.TextBox _txtBcc;
        protected System.Web.UI.WebControls.TextBox _txtSubject;
        protected System.Web.UI.WebControls.RequiredFieldValidator _vldSubject;
        protected RadEditor _txtBody;
        protected System.Web.UI.WebControls.DropDownList _ddlBOs2;
        protected System.Web.UI.WebControls.RequiredFieldValidator _vldTo;
        protected System.Web.UI.WebControls.Label _lblErrorMessage;
        /// <summary>
        /// When this holds a template ID on any request, Page_Load copies that template into the
        /// subject and body and then empties the field, so the template is applied only once.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlInputHidden _hdnTemplateID;
        /// <summary>
        /// Holds the unique ID of the recipient object, and _hdnotp holds its type name; Page_Load
        /// reselects ddlMailToType from _hdnotp at the end of every request.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlInputHidden _hdnoid;
        protected System.Web.UI.HtmlControls.HtmlInputHidden _hdnotp;
        protected System.Web.UI.WebControls.Label _lblEmail;
        protected HtmlInputHidden _hdnbo2ID;
        protected System.Web.UI.WebControls.Button btnAttachFiles;
        protected System.Web.UI.WebControls.Panel pnlAttachments;
        protected HtmlInputHidden hCCUsers;
        protected HtmlInputHidden hBCCUsers;
        protected System.Web.UI.WebControls.DropDownList ddlMailToType;
        protected System.Web.UI.WebControls.Button _btnCancel;
        protected System.Web.UI.WebControls.Label lblEmailFormat;
        protected System.Web.UI.WebControls.Label lblTo;
        protected System.Web.UI.WebControls.Label lblSubject;
        protected System.Web.UI.WebControls.Label lblAttachments;
        protected System.Web.UI.WebControls.Label lblBody;
        protected System.Web.UI.WebControls.LinkButton _lbtDel;
        protected System.Web.UI.WebControls.HyperLink _hlCC;
        protected System.Web.UI.WebControls.HyperLink _hlBCC;
        protected System.Web.UI.WebControls.Label lblEmailInformation;
        protected System.Web.UI.WebControls.Button _btnSend;
        protected System.Web.UI.WebControls.Label _btnSelectTemplate;
        protected mivilio.CRM.Web.UI.Controls.Error errControl;
        protected System.Web.UI.WebControls.Label _lblNewEmail;
        protected System.Web.UI.WebControls.PlaceHolder PlaceHolderBOPicker;
        protected System.Web.UI.WebControls.PlaceHolder PHBOPickerContact;
        protected System.Web.UI.WebControls.PlaceHolder PHBOPickerAccount;
        protected RadWindowManager radWindowPopup;
        protected BOPicker _pickerContacts;
        protected BOPicker _pickerAccounts;
        /// <summary>
        /// Type name of the related object; Page_Load reselects _ddlBOs2 from it, and
        /// ReplaceRelatingPlaceHolders uses it to look the object up.
        /// </summary>
        protected HtmlInputHidden _hdn_BO2;
        /// <summary>
        /// Created in OnInit rather than declared in markup; these carry the pickers' display text
        /// across the round trip to the attachments page.
        /// </summary>
        HtmlInputHidden _hdntxtBO2;
        HtmlInputHidden _hdntxtTo;

        private void Page_Load(object sender, System.EventArgs e)
        {
            if (User.Identity.IsAuthenticated == false)
                Response.Redirect("../user/logon.aspx");


            // This runs on postbacks too and before the first-request setup, so placeholders are
            // filled only for pickers that already hold an ID and type.
            if (_hdnTemplateID.Value.Trim().Length > 0)
            {
                EmailTemplate email = new EmailTemplate(User);
                email.Load(_hdnTemplateID.Value);

                _txtSubject.Text = email.MailSubject;
                String str_body = email.MailBody;

                str_body = ReplaceToPlaceHolders(str_body);
                str_body = ReplaceRelatingPlaceHolders(str_body);

                // The format dropdown follows the template: Html selects "html", and any other
                // MailType selects "text".
                if (email.MailType == System.Web.Mail.MailFormat.Html)
                    _ddlMailFormat.SelectedValue = "html";
                else
                    _ddlMailFormat.SelectedValue = "text";

                _txtBody.Html = str_body;
                // In text mode this replaces the Html just set with the editor's plain Text, so
                // template markup is dropped.
                SetBodyRenderMode();
                _hdnTemplateID.Value = "";
            }

            _btnCancel.Attributes.Add("onclick", "return;");

            if (!IsPostBack)
            {
                _txtBody.Language = System.Globalization.CultureInfo.CurrentCulture.Name;

                // load all users BOs
                SortedList bos = new SortedList();

                // SortedList keeps the keys in alphabetical order; each key is a type name that is
                // appended to "mivilio.CRM.Data." for lookups.
                bos.Add("Account", Resources.GetString("Toolbox._hlkNewAccount.Text"));
                bos.Add("Campaign", Resources.GetString("Toolbox._hlkNewCampaign.Text"));
                bos.Add("Case", Resources.GetString("Toolbox._hlkNewCase.Text"));
                bos.Add("Opportunity", Resources.GetString("Toolbox._hlkNewOpportunity.Text"));
                UIHelpers._LoadDDL(ref _ddlBOs2, bos);

                // init the Bcc textbox with current user email
                _txtBcc.Text = User.Email;

                // prefill from query string parameters ( bot is business object type, boid is business object id)
                String type = this.Request["bot"];
                String boid = this.Request["boid"];

                // get the business object
                if (type != null && boid != null)
                {
                    // The bot value is joined onto the namespace, so for example bot=Contact
                    // resolves mivilio.CRM.Data.Contact with the given boid.
                    BusinessObject bo = BusinessObject.GetBusinessObject(User, "mivilio.CRM.Data." + type, boid);
                    // Only an object that implements IContactInformation has an address, so only
                    // such an object prefills the To picker.
                    IContactInformation bo2 = bo as IContactInformation;

                    // fill the 'To' picker with the contact
                    if (bo2 != null)
                    {
                        // Type.GetType with the msCRMBO assembly name returns null rather than
                        // throwing when no such type exists.
                        _pickerContacts.BOType = Type.GetType(String.Format("mivilio.CRM.Data.{0},msCRMBO", type));
                        _pickerContacts.BOUniqueID = boid;
                        _hdnoid.Value = boid;
                        _hdnotp.Value = type;
                    }

                    // fill the 'To relating BO' picker with the same business object
                    if (bos.IndexOfKey(type) > -1)
                    {
                        _ddlBOs2.SelectedValue = type;

                        // Lookup failures are swallowed, which leaves the related picker empty
                        // while the rest of the page still loads.
                        try
                        {
                            BusinessObject accBO = BusinessObject.GetBusinessObject(User, "mivilio.CRM.Data." + type, boid);
                            _pickerAccounts.BOUniqueID = accBO.UniqueID;
                            _pickerAccounts.BOType = Type.GetType(String.Format("mivilio.CRM.Data.{0},msCRMBO", type));

                            _hdnbo2ID.Value = accBO.UniqueID;
                        }
                        catch (Exception exc)
                        {
                            String ex = exc.Message;
                        }
                    }
                }

                // Fields saved by btnAttachFiles_Click are restored here, with the same control
                // list that was passed to SavePageParams.
                if (PageBackEvent() && PageHasSavedParams())
                {
                    LoadPageParams(
                        _ddlBOs2,
                        _ddlMailFormat,
                        _hdnbo2ID,
                        _hdnoid,
                        _hdnotp,
                        _hdnTemplateID,
                        _txtBcc,
                        _hdntxtBO2,
                        _txtBody,
                        _txtCC,
                        _txtSubject,
                        _hdntxtTo,
                        hCCUsers,
                        hBCCUsers
                    );

                    // The pickers were rebuilt in OnInit with empty IDs, so their type, ID and
                    // text are reapplied from the restored hidden fields.
                    if (_ddlBOs2.SelectedIndex >= 0)
                        _pickerAccounts.BOType = Type.GetType(String.Format("mivilio.CRM.Data.{0},msCRMBO", _ddlBOs2.SelectedValue));
                    _pickerAccounts.BOUniqueID = _hdnbo2ID.Value;
                    _pickerAccounts.FieldName = _hdntxtBO2.Value;
                    _pickerContacts.FieldName = _hdntxtTo.Value;
                    _pickerContacts.BOUniqueID = _hdnoid.Value;

                    // Clearing prevents a later back navigation from restoring stale values.
                    ClearPageSavedParams();
                }

                // load the tree control and popup links
                PopulateDDLs();

                // Changing either type dropdown calls clearTextbox3 on that dropdown and the
                // hidden fields for the picked text, ID and type, then runs the picker's
                // ClearPickerScript, so a pick made under the old type is dropped.
                ddlMailToType.Attributes.Add("onchange", "clearTextbox3(document.frmData.ddlMailToType,document.frmData._hdntxtTo,document.frmData._hdnoid,document.frmData._hdnotp);" + _pickerContacts.ClearPickerScript);
                _ddlBOs2.Attributes.Add("onchange", "clearTextbox3(document.frmData._ddlBOs2, document.frmData._hdntxtBO2, document.frmData._hdnbo2ID, document.frmData._hdn_BO2);" + _pickerAccounts.ClearPickerScript);

                // Defaults the recipient type to the dropdown's selection, so that placeholder
                // filling and the later type reselection have a value.
                if (_hdnotp.Value == null || _hdnotp.Value == "")
                    _hdnotp.Value = ddlMailToType.SelectedValue;


                SetBodyRenderMode();
            }

            // Unless the flag is true, leftover attached files and temp folders are dropped from
            // session. When it is true, the list is rendered on every request, which rebuilds the
            // dynamic controls so their remove events can fire.
            if (Session [Global.ValidAttachments] == null || (bool)Session [Global.ValidAttachments] == false)
            {
                if (Session [Global.AttachedFilesKey] != null)
                    Session.Remove(Global.AttachedFilesKey);
                if (Session [Global.TempFolderArrayKey] != null)
                    Session.Remove(Global.TempFolderArrayKey);
            }
            else if (Session [Global.AttachedFilesKey] != null)
                DisplayMailAttachments(Session [Global.AttachedFilesKey] as System.Collections.ArrayList);
            // The hidden fields decide the final dropdown selections, so they override the values
            // posted in the dropdowns.
            if (_hdn_BO2.Value == null || _hdn_BO2.Value == "")
                _hdn_BO2.Value = _ddlBOs2.SelectedValue;
            ddlMailToType.SelectedValue = _hdnotp.Value;
            _ddlBOs2.SelectedValue = _hdn_BO2.Value;
        }

        /// <summary>
        /// Recipient types are limited to Contact and Lead, loaded on the first request only.
        /// </summary>
        private void PopulateDDLs()
        {
            // load all users BOs
            SortedList bos = new SortedList();

            bos.Add("Contact", Resources.GetString("Toolbox._hlkNewContact.Text"));
            bos.Add("Lead", Resources.GetString("Toolbox._hlkNewLead.Text"));

            // fill the dropdown
            UIHelpers._LoadDDL(ref ddlMailToType, bos);

            // bot preselects only when it names one of these items; for example, bot=Account
            // leaves the default selection.
            if (Request["bot"] != null && ddlMailToType.Items.FindByValue(Request["bot"]) != null)
                ddlMailToType.SelectedValue = Request["bot"];
        }

        /// <summary>
        /// Displays the attached files in the attachments panel
        /// </summary>
        /// <param name="attachedFiles">Attachments to be displayed on the email</param>
        private void DisplayMailAttachments(System.Collections.ArrayList attachedFiles)
        {
            // The panel is cleared first, so calling this again redraws the list rather than
            // adding duplicate controls.
            MailAttachmentUC mailAttachmentUC = null;

            pnlAttachments.Controls.Clear();

            // Load the attachments
            foreach (FileAttachment fa in attachedFiles)
            {
                mailAttachmentUC = LoadControl("../controls/MailAttachmentUC.ascx") as MailAttachmentUC;

                mailAttachmentUC.MailFile = fa;
                mailAttachmentUC.OnRemoveFile += new mivilio.CRM.Web.UserControls.MailAttachmentUC.RemoveFileEventHandler(ma_OnRemoveFile);

                // The control ID comes from the file's unique ID, so it stays the same across
                // postbacks and its remove event can be matched.
                mailAttachmentUC.ID = "ucAttachment" + fa.FileUniqueID;
                // The separator goes only between items: three files give control, br, control,
                // br, control.
                if (pnlAttachments.Controls.Count > 0)
                {
                    // Add NewLines among attachments
                    Literal newLine = new Literal();
                    newLine.Text = "<br>";

                    pnlAttachments.Controls.Add(newLine);
                }
                pnlAttachments.Controls.Add(mailAttachmentUC);
            }
        }

        private void RemoveMailAttachments(String removableID)
        {
            foreach (Control ctr in pnlAttachments.Controls)
            {
                if (ctr is MailAttachmentUC && removableID == (ctr as MailAttachmentUC).MailFile.FileUniqueID)
                {
                    pnlAttachments.Controls.Remove(ctr);
                    break;
                }
            }
        }

        #region Web Form Designer generated code

        /// <summary>
        /// Initialize the page
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            // The pickers and hidden fields are created here, before load, so posted values and
            // view state can bind to them under the same IDs.
            base.OnInit(e);

            // init business objects picker
            InitBusinessObjectPickers();

            // add hidden input controls
            {
                // These fixed IDs match the names that the client scripts reference through
                // document.frmData.
                _hdnbo2ID = new System.Web.UI.HtmlControls.HtmlInputHidden();
                _hdnbo2ID.ID = "_hdnbo2ID";

                _hdntxtBO2 = new System.Web.UI.HtmlControls.HtmlInputHidden();
                _hdntxtBO2.ID = "_hdntxtBO2";

                _hdntxtTo = new System.Web.UI.HtmlControls.HtmlInputHidden();
                _hdntxtTo.ID = "_hdntxtTo";

                PHBOPickerAccount.Controls.Add(_hdnbo2ID);
                PHBOPickerAccount.Controls.Add(_hdntxtBO2);
                PHBOPickerAccount.Controls.Add(_hdntxtTo);
            }
        }

        private void InitBusinessObjectPickers()
        {
            _pickerContacts = (BOPicker)LoadControl("~/controls/bopicker.ascx");
            _pickerContacts.ID = "_boCtrl__txtTo";

            //If the user has selected a BO type use it
            if (ddlMailToType.SelectedIndex >= 0)
                _pickerContacts.BOType = Type.GetType(String.Format("mivilio.CRM.Data.{0},msCRMBO", ddlMailToType.SelectedValue));
            //Else use the contact type
            else
                _pickerContacts.BOType = typeof(Contact);

            _pickerContacts.BOUniqueID = string.Empty;
            _pickerContacts.IsRequired = true;
            // This fragment closes a quoted script string and joins in the dropdown's current
            // client-side value, so searches use the type selected at click time.
            _pickerContacts.SearchScriptTypeOverride = "' + document.frmData.ddlMailToType.options[document.frmData.ddlMailToType.selectedIndex].value + '";
            PHBOPickerContact.Controls.Add(_pickerContacts);

            _pickerAccounts = (BOPicker)LoadControl("~/controls/bopicker.ascx");
            _pickerAccounts.ID = "_boCtrl__txtBO2";

            Type BOType;

            // The related type comes from the dropdown selection first, then from the bot query
            // value, and otherwise defaults to Opportunity. These lookups ignore case and give
            // null instead of throwing for an unknown name.
            if (_ddlBOs2.SelectedIndex >= 0)
                BOType = Type.GetType(String.Format("mivilio.CRM.Data.{0},msCRMBO", _ddlBOs2.SelectedValue), false, true);
            else if (Request ["bot"] != null)
            {
                String strBOType = Request ["bot"];
                BOType = Type.GetType(String.Format("mivilio.CRM.Data.{0},msCRMBO", strBOType.Trim()), false, true);
            }
            else
                BOType = typeof(Opportunity);

            _pickerAccounts.BOType = BOType;
            _pickerAccounts.BOUniqueID = string.Empty;
            _pickerAccounts.IsRequired = false;
            _pickerAccounts.SearchScriptTypeOverride = "' + document.frmData._ddlBOs2.options[document.frmData._ddlBOs2.selectedIndex].value + '";
            PHBOPickerAccount.Controls.Add(_pickerAccounts);
            // A text change in either picker posts back, which raises the TextChanged handlers
            // that fill template placeholders from the picked object.
            _pickerContacts.DoPostbackWhenTextChanged = true;
            _pickerAccounts.DoPostbackWhenTextChanged = true;
            _pickerContacts.TextChanged += new EventHandler(_pickerContacts_TextChanged);
            _pickerAccounts.TextChanged += new EventHandler(_pickerAccounts_TextChanged);
            // LastPage is set only while it is empty. A missing referrer makes UrlReferrer null,
            // and the resulting exception is caught and stored as an empty string.
            if (Session ["LastPage"] == null || Session ["LastPage"].ToString() == string.Empty)
            {
                try
                {
                    Session ["LastPage"] = Request.UrlReferrer.PathAndQuery;
                }
                catch
                {
                    Session ["LastPage"] = string.Empty;
                }
            }
        }

        /// <summary>
        /// required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnAttachFiles.Click += new System.EventHandler(this.btnAttachFiles_Click);
            this._btnSend.Click += new System.EventHandler(this._btnSend_Click);
            this._btnCancel.Click += new System.EventHandler(this._btnCancel_Click);
            this.Load += new System.EventHandler(this.Page_Load);

        }

        #endregion

        #region Event handlers

        private void btnAttachFiles_Click(object sender, System.EventArgs e)
        {
            // The pickers are not in the saved list, so their state is first copied into hidden
            // fields that are saved; Page_Load copies it back on return.
            _hdnbo2ID.Value = _pickerAccounts.BOUniqueID;
            _hdntxtBO2.Value = _pickerAccounts.FieldName;
            _hdntxtTo.Value = _pickerContacts.FieldName;
            _hdnoid.Value = _pickerContacts.BOUniqueID;

            SavePageParams(
                _ddlBOs2,
                _ddlMailFormat,
                _hdnbo2ID,
                _hdnoid,
                _hdnotp,
                _hdnTemplateID,
                _txtBcc,
                _hdntxtBO2,
                _txtBody,
                _txtCC,
                _txtSubject,
                _hdntxtTo,
                hCCUsers,
                hBCCUsers
            );

            Response.Redirect("AttachFilesToEmail.aspx");
        }

        /// <summary>
        /// The sender is the attachment's LinkButton, whose CommandArgument holds the file's unique
        /// ID. The first matching file is removed from the session list, and the panel is then
        /// redrawn.
        /// </summary>
        void ma_OnRemoveFile(object sender, System.EventArgs args)
        {
            LinkButton deleteButton = sender as LinkButton;

            System.Collections.ArrayList attachedFiles = Session [Global.AttachedFilesKey] as System.Collections.ArrayList;

            if (attachedFiles != null)
            {
                String uniqueID = "";

                foreach (FileAttachment fa in attachedFiles)
                    if (fa.FileUniqueID == deleteButton.CommandArgument)
                    {
                        attachedFiles.Remove(fa);

                        uniqueID = fa.FileUniqueID;

                        // Leaving the loop right after Remove is required, because continuing a
                        // foreach over a modified ArrayList throws.
                        break;
                    }

                // Re-display the attachments
                DisplayMailAttachments(attachedFiles);
            }
        }

        /// <summary>
        /// Internal documents are copied into a temp folder and attached only if the source file
        /// exists; other files are attached from their path as they are. A null mail or a missing
        /// session list adds nothing.
        /// </summary>
        private void SetAttachments(CRMMail mail)
        {
            if (mail != null)
            {
                System.Collections.ArrayList attachedFiles = Session [Global.AttachedFilesKey] as System.Collections.ArrayList;
                if (attachedFiles != null)
                {
                    foreach (FileAttachment fa in attachedFiles)
                    {
                        // store the file path in local temporary folder for internal documents
                        if (fa.IsInternalDocument)
                        {
                            if (System.IO.File.Exists(fa.FilePath) == true)
                            {
                                CopyFileInEmailAttachmentsFolder(fa);

                                mail.Attachments.Add(fa.FilePath);
                            }
                        }
                        else
                            mail.Attachments.Add(fa.FilePath);
                    }
                }
            }
        }

        /// <summary>
        /// Each file gets its own TempFolder under Global.TemporaryUploadsFolder. The FilePath of
        /// the session's FileAttachment is repointed to the copy, and the folder is recorded under
        /// TempFolderArrayKey, which a successful send removes.
        /// </summary>
        private void CopyFileInEmailAttachmentsFolder(FileAttachment fa)
        {
            TempFolder tempFolder = new TempFolder(Global.TemporaryUploadsFolder);
            String path = tempFolder.FolderPath;

            System.IO.File.Copy(fa.FilePath, System.IO.Path.Combine(path, fa.FileName));

            fa.FilePath = System.IO.Path.Combine(path, fa.FileName);

            if (Session [Global.TempFolderArrayKey] == null)
                Session [Global.TempFolderArrayKey] = new System.Collections.ArrayList();

            (Session [Global.TempFolderArrayKey] as System.Collections.ArrayList).Add(tempFolder);
        }

        protected void ddlMailFormat_SelectedIndexChanged(object sender, System.EventArgs args)
        {
            SetBodyRenderMode();
        }

        /// <summary>
        /// Comparison ignores case. Text mode shows a plain textarea and replaces the Html with the
        /// plain Text, which discards markup; html mode shows the editor; any other value changes
        /// nothing.
        /// </summary>
        private void SetBodyRenderMode()
        {
            //if text render mode selected
            if (_ddlMailFormat.SelectedValue.ToLower() == "text")
            {
                _txtBody.RenderAsTextArea = true;
                _txtBody.Html = _txtBody.Text;
            }
            else if (_ddlMailFormat.SelectedValue.ToLower() == "html")
                _txtBody.RenderAsTextArea = false;
        }

        protected void _btnSend_Click(object sender, System.EventArgs e)
        {
            // show any errors if occured..
            ValidatePage(errControl);

            if (this.IsValid)
            {
                try
                {
                    // Stops the send with an error message when the recipient ID or type is
                    // missing.
                    if (_hdnoid.Value == null || (String)_hdnotp.Value == null)
                        throw new Exception("The object where to send the mail is not set!");

                    // get the user object from session
                    ICRMUser user = User;
                    // The recipient is resolved from the current To type and the picker's trimmed
                    // ID, and it must implement IContactInformation to provide the To address.
                    BusinessObject bo = BusinessObject.GetBusinessObject(user, "mivilio.CRM.Data." + ddlMailToType.SelectedValue, _pickerContacts.BOUniqueID.Trim());
                    IContactInformation ci = bo as IContactInformation;

                    if (ci == null)
                        throw new Exception("Invalid bo type! Doesn't contain contact information.");

                    // init body..
                    string str_body = "";
                    // The body is read from Text in text mode and from Html in html mode; any
                    // other format leaves it empty.
                    if (_ddlMailFormat.SelectedValue.ToLower() == "text")
                        str_body = _txtBody.Text;
                    else if (_ddlMailFormat.SelectedValue.ToLower() == "html")
                        str_body = _txtBody.Html;

                    // init mail
                    CRMMail mail = new CRMMail(user.Email, ci.Email, _txtSubject.Text, _txtCC.Text, _txtBcc.Text, str_body);

                    //If the output format is HTML
                    if (_ddlMailFormat.SelectedValue.ToUpper().CompareTo("HTML") == 0)
                        mail.BodyFormat = System.Web.Mail.MailFormat.Html;

                    // insert advertising..
                    if (LicenseUtility.GetLicenseInfo().IsDemo)
                        CRMMail.InsertAdvertisement(ref mail);


                    // set the attachments if any
                    SetAttachments(mail);

                    //profile
                    ICRMUserProfile user_prof = user.Profile;
                    // init smtp transport..
                    SmtpMailTransport smtpTrans = new SmtpMailTransport(user_prof.SMTPServer, user_prof.SMTPUsername, user_prof.SMTPPassword);
                    // The transport's port is changed only when the profile gives a port other
                    // than 25.
                    if (user_prof.SMTPPort != 25)
                        smtpTrans.ServerPort = user_prof.SMTPPort;

                    // send the mail
                    CRMMail.SendMail(mail, smtpTrans);

                    // store it in sent items
                    BusinessObject[] boTaskRelation = new BusinessObject [] { bo };
                    // The related object is linked to the stored activity only when the related
                    // picker has text, and its type comes from _ddlBOs2.
                    if (_pickerAccounts.FieldName.Length > 0)
                    {
                        BusinessObject bo2 = BusinessObject.GetBusinessObject(User, "mivilio.CRM.Data." + _ddlBOs2.SelectedValue, _pickerAccounts.BOUniqueID.Trim());
                        boTaskRelation = new BusinessObject [] { bo, bo2 };
                    }

                    CRMMail.StoreMailAsActivity(user, mail, boTaskRelation);

                    // After a successful send, the flag is reset and the files and temp folders
                    // are dropped, so the next visit starts with no attachments.
                    Session [Global.ValidAttachments] = false;
                    if (Session [Global.AttachedFilesKey] != null)
                        Session.Remove(Global.AttachedFilesKey);
                    if (Session [Global.TempFolderArrayKey] != null)
                        Session.Remove(Global.TempFolderArrayKey);

                    // go back to the last page
                    goToLastPage("../default.aspx");
                }
                catch (Exception ex)
                {
                    // Any exception in the send block, whether from lookup, sending or storing, is
                    // shown in errControl, and the page stays with its inputs intact.
                    this.errControl.Errors.Add(new ErrorMessage("The email could not be sent. An error has occured!", ex.Message));
                    return;
                }
            }
        }

        /// <summary>
        /// Fills the template placeholders from the recipient only when both the picker ID and
        /// _hdnotp are set; otherwise the text is returned unchanged.
        /// </summary>
        private String ReplaceToPlaceHolders(String Text)
        {
            if (_pickerContacts.BOUniqueID != null && _pickerContacts.BOUniqueID != "" && _hdnotp.Value != null && _hdnotp.Value != "")
            {
                ICRMUser user = User;
                BusinessObject bo = BusinessObject.GetBusinessObject(user, "mivilio.CRM.Data." + _hdnotp.Value, _pickerContacts.BOUniqueID.Trim());
                CRMMail.FillOutPlaceholders(ref Text, bo);
            }
            return Text;
        }

        /// <summary>
        /// Works like ReplaceToPlaceHolders, but uses the related picker's ID and the type in
        /// _hdn_BO2.
        /// </summary>
        private String ReplaceRelatingPlaceHolders(String Text)
        {
            if (_pickerAccounts.BOUniqueID != null && _pickerAccounts.BOUniqueID != "" && _hdn_BO2.Value != null && _hdn_BO2.Value != "")
            {
                ICRMUser user = User;
                BusinessObject bo = BusinessObject.GetBusinessObject(user, "mivilio.CRM.Data." + _hdn_BO2.Value, _pickerAccounts.BOUniqueID.Trim());
                CRMMail.FillOutPlaceholders(ref Text, bo);
            }
            return Text;
        }

        private void _txtTo_TextChanged(object sender, System.EventArgs e)
        {
            //if text render mode selected
            if (_ddlMailFormat.SelectedValue.ToLower() == "text")
                _txtBody.Html = ReplaceToPlaceHolders(_txtBody.Text);
            else if (_ddlMailFormat.SelectedValue.ToLower() == "html")
                _txtBody.Html = ReplaceToPlaceHolders(_txtBody.Html);
        }

        private void _txtBO2_TextChanged(object sender, System.EventArgs e)
        {
            //if text render mode selected
            if (_ddlMailFormat.SelectedValue.ToLower() == "text")
                _txtBody.Html = ReplaceRelatingPlaceHolders(_txtBody.Text);
            else if (_ddlMailFormat.SelectedValue.ToLower() == "html")
                _txtBody.Html = ReplaceRelatingPlaceHolders(_txtBody.Html);
        }

        private void _btnCancel_Click(object sender, System.EventArgs e)
        {
            goToLastPage("../default.aspx");
        }

        /// <summary>
        /// Reads the body from Text or Html according to the format, fills the recipient
        /// placeholders, and always writes the result back to Html.
        /// </summary>
        private void _pickerContacts_TextChanged(object sender, System.EventArgs e)
        {
            //if text render mode selected
            if (_ddlMailFormat.SelectedValue.ToLower() == "text")
                _txtBody.Html = ReplaceToPlaceHolders(_txtBody.Text);
            else if (_ddlMailFormat.SelectedValue.ToLower() == "html")
                _txtBody.Html = ReplaceToPlaceHolders(_txtBody.Html);
        }

        /// <summary>
        /// Does the same as the recipient handler, but fills placeholders from the related object.
        /// </summary>
        private void _pickerAccounts_TextChanged(object sender, System.EventArgs e)
        {
            //if text render mode selected
            if (_ddlMailFormat.SelectedValue.ToLower() == "text")
                _txtBody.Html = ReplaceRelatingPlaceHolders(_txtBody.Text);
            else if (_ddlMailFormat.SelectedValue.ToLower() == "html")
                _txtBody.Html = ReplaceRelatingPlaceHolders(_txtBody.Html);
        }

        #endregion

    }
}
