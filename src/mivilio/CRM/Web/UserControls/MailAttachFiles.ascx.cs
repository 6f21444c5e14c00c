namespace mivilio.CRM.Web.UserControls
{
    using System;
    using System.Collections;
    using System.Collections.Specialized;

    using System.IO;

    using System.Web;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;

    using mivilio.CRM.Data;
    using mivilio.CRM.Data.Collections;
    using mivilio.CRM.Data.View;
    using mivilio.CRM.Security;
    using mivilio.CRM.Utilities.CSV;
    using mivilio.CRM.Web.UI;
    using mivilio.CRM.Web.UI.Controls;
    using mivilio.CRM.Web.Controls;
    using mivilio.CRM.Web.utils;
    using mivilio.CRM.Web.Security;

    /// <summary>
    /// Lets the user pick CRM documents from a paged grid and upload up to
    /// Global.MaxNoOfExternalAttachments files. The result goes into the ArrayList in
    /// Session[Global.AttachedFilesKey].
    /// </summary>
    public class MailAttachFiles : System.Web.UI.UserControl
    {
        #region Web Form Designer generated variables

        protected System.Web.UI.WebControls.DataGrid dgDocuments;
        protected System.Web.UI.WebControls.Label lblInternalDocuments;
        protected System.Web.UI.WebControls.Label lblInfo;
        protected System.Web.UI.WebControls.Label lblExternalDocuments;
        protected System.Web.UI.WebControls.Label lblInfo1;
        protected System.Web.UI.WebControls.Panel pnlExternalAttachments;
        protected Error _errControl;
        #endregion Web Form Designer generated variables

        private void Page_Load(object sender, System.EventArgs e)
        {
            // The selection collection is created only on the first load. On later postbacks it
            // comes back from ViewState, which keeps checks made on other grid pages.
            if (!IsPostBack)
            {
                // Set default value of the valid attachments to false
                Session[Global.ValidAttachments] = false;

                // Create a dummy collectio that resides in memory and that will contain selected documents
                ViewState["SelectedDocumentIDs"] = new StringCollection();

                // If any internal documents exist in the attachments, then select them as "checked" in the UI
                PoulateSelectedDocumentsCollection();

                // Load internal documents in the grid
                LoadDocumentsList();
            }

            // Load the external attachments
            if (Request.UrlReferrer != null)
                LoadExternalAttachments();
        }
        /// <summary>
        /// Poulates the SelectedDocumentCollection (used in the ViewState), with the internal documents 
        /// from the current attachments list. This is done because when the user navigates between the 
        /// pages it must me able to see the already attached documents as "checked" in the view state.
        /// </summary>
        private void PoulateSelectedDocumentsCollection()
        {
            // This must run after ViewState["SelectedDocumentIDs"] has been created, or selDocs is
            // null.
            StringCollection selDocs = ViewState["SelectedDocumentIDs"] as StringCollection;
            if (Session[Global.AttachedFilesKey] != null)
            {
                ArrayList attachedFiles = Session[Global.AttachedFilesKey] as ArrayList;
                for (int i = 0; i < attachedFiles.Count; i++)
                {
                    FileAttachment attachment = attachedFiles[i] as FileAttachment;
                    if (attachment.IsInternalDocument)
                        selDocs.Add(attachment.InternalDocumentUniqueID);
                }
            }
        }
        /// <summary>
        /// Loads the external attachment fields
        /// </summary>
        private void LoadExternalAttachments()
        {

            // Remove all the dynamically added controls so far
            pnlExternalAttachments.Controls.Clear();

            // Create a table to hold the external file attachments
            HtmlTable tableAttachments = new HtmlTable();
            // The list is cleared first, so calling this again after a remove or a size error does
            // not duplicate rows.
            HtmlTableRow rowFile = null;
            HtmlTableCell fileLabelCell = null;
            HtmlTableCell fileInputCell = null;
            // Add existing attachments;

            // In order to fix the problem that the external attachments are not correctly displayed
            // as separate controls, since the RadAjaxPanel is in use, the are added now in a manual way
            MailAttachmentUC ma = null;
            ArrayList attachments = Session[Global.AttachedFilesKey] as ArrayList;
            int count = 0;
            if (attachments != null)
            {
                foreach (FileAttachment attachment in attachments)
                    if (!attachment.IsInternalDocument)
                    {
                        ma = LoadControl("~/controls/MailAttachmentUC.ascx") as MailAttachmentUC;
                        if (ma != null)
                        {
                            count++;
                            ma.MailFile = attachment;
                            ma.OnRemoveFile += new MailAttachmentUC.RemoveFileEventHandler(ma_OnRemoveFile);
                            // The ID comes from FileUniqueID, so the same attachment gets the same
                            // ID on the next postback and its remove event reaches
                            // ma_OnRemoveFile.
                            ma.ID = "ucAttachment" + attachment.FileUniqueID;

                            fileLabelCell = new HtmlTableCell();
                            Label lblFile = new Label();
                            lblFile.Text = "File " + count.ToString();
                            lblFile.CssClass = "label";
                            fileLabelCell.Controls.Add(lblFile);
                            fileInputCell = new HtmlTableCell();
                            fileInputCell.Controls.Add(ma);

                            rowFile = new HtmlTableRow();
                            rowFile.Cells.Add(fileLabelCell);
                            rowFile.Cells.Add(fileInputCell);
                            tableAttachments.Rows.Add(rowFile);
                        }
                    }
            }

            // Create as many input file controls as the number of the MaxNoOfExternalAttachments 
            // minus the number of already existing controls
            // The HtmlIputFile control is used instead of the normal file input control
            int maxExternalAttach = Global.MaxNoOfExternalAttachments;
            // Empty inputs fill the slots that are left. For example, with a maximum of 5 and 2
            // attached files, the rows "File 3" to "File 5" get IDs flUpload0 to flUpload2. IDs
            // always start at 0, which is the numbering UploadMailAttachments searches. With count
            // at or above the maximum, no input is added.
            for (int i = 0; i < maxExternalAttach - count; i++)
            {
                fileLabelCell = new HtmlTableCell();
                Label lblUploadFile = new Label();
                lblUploadFile.Text = "File " + (count + i + 1).ToString();
                lblUploadFile.CssClass = "label";
                fileLabelCell.Controls.Add(lblUploadFile);
                fileInputCell = new HtmlTableCell();
                HtmlInputFile flUploadFile = new HtmlInputFile();
                flUploadFile.ID = "flUpload" + i.ToString();
                fileInputCell.Controls.Add(flUploadFile);

                rowFile = new HtmlTableRow();
                rowFile.Cells.Add(fileLabelCell);
                rowFile.Cells.Add(fileInputCell);
                tableAttachments.Rows.Add(rowFile);
            }

            // Add the control, since the control collection was cleared before
            pnlExternalAttachments.Controls.Add(tableAttachments);
        }
        /// <summary>
        /// Loads documents in documents 
        /// </summary>
        private void LoadDocumentsList()
        {
            // The page must be an alsaLixPage.
            DocumentsCollection documents =
                Document.Find((Page as alsaLixPage).User as ICRMUser);

            // Configure grid with foound data
            ConfigureGrid(documents);
        }
        /// <summary>
        /// General method for populating grids
        /// </summary>
        /// <param name="documents">Collection with the data to populate grid with.</param>
        private void ConfigureGrid(ICollection documents)
        {
            try
            {
                // The whole collection is kept, not only the page shown. UploadMailAttachments
                // reads it back to turn selected IDs into documents.
                Session.Add(Global.DataSourceKey, documents);
                dgDocuments.DataSource = documents;
                dgDocuments.DataBind();
            }
            catch (Exception ex)
            {
                throw ex;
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
        ///		Required method for Designer support - do not modify
        ///		the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.dgDocuments.PageIndexChanged += new DataGridPageChangedEventHandler(dgDocumets_PageIndexChanged);
            this.dgDocuments.ItemDataBound += new System.Web.UI.WebControls.DataGridItemEventHandler(this.dgDocuments_ItemDataBound);
            this.Load += new System.EventHandler(this.Page_Load);

        }
        #endregion

        /// <summary>
        /// The current page's checks are saved before rebinding, because rebinding replaces the
        /// grid items and those checks would be lost.
        /// </summary>
        private void dgDocumets_PageIndexChanged(object source, DataGridPageChangedEventArgs e)
        {
            // Save checked internal docs
            SaveCheckedInternalDocs();

            // Refresh the page
            dgDocuments.CurrentPageIndex = e.NewPageIndex;
            LoadDocumentsList();
        }
        /// <summary>
        /// Uploads mail attachents.
        /// </summary>
        public void UploadMailAttachments()
        {

            // Always saved the cheched internal documents before navigating to another page
            SaveCheckedInternalDocs();

            // If there are no attachments, then create a new list
            if (Session[Global.AttachedFilesKey] == null)
                Session[Global.AttachedFilesKey] = new ArrayList();

            // The list ends up in this order: new uploads, then selected CRM documents, then the
            // external files that were already attached.
            ArrayList attachedFiles = Session[Global.AttachedFilesKey] as ArrayList;

            // Customized approach: It is clear the exact number of external attachments, so the 
            // order (file 1, file 2 ect) must be kept. So the existing external attachments are 
            // collected first, the attachedFiles collection is cleared, and the external attachments 
            // that aren't uploaded and names shown, are read and added to the attachedFilese
            int existingExternalAttachments = 0;
            // The external count is taken from the same session list LoadExternalAttachments used
            // when it built the inputs, so the loop below covers exactly the flUpload IDs that
            // exist.
            ArrayList existingExtAttachments = new ArrayList();

            // Do this only this time
            foreach (FileAttachment attachment in attachedFiles)
                if (!attachment.IsInternalDocument)
                {
                    existingExternalAttachments++;
                    existingExtAttachments.Add(attachment);
                }

            // Internal documents are rebuilt from the current selection, so documents unchecked
            // since the last time drop out.
            attachedFiles.Clear();

            int maxExternalAttach = Global.MaxNoOfExternalAttachments;
            string filesSkippedForSizeExceed = "";
            for (int i = 0; i < (maxExternalAttach - existingExternalAttachments); i++)
            {
                // Inputs left empty post a ContentLength of 0 and are skipped.
                HtmlInputFile fileControl = pnlExternalAttachments.FindControl("flUpload" + i.ToString()) as HtmlInputFile;
                if (fileControl != null)
                    if (fileControl.PostedFile != null)
                        if (fileControl.PostedFile.ContentLength > 0)
                            if (fileControl.PostedFile.ContentLength > Global.MaxAttachmentSize)
                            {
                                // Oversized files are not saved. Their names are gathered in a
                                // comma-separated list for the error message.
                                if (filesSkippedForSizeExceed.Length == 0)
                                    filesSkippedForSizeExceed = Path.GetFileName(fileControl.PostedFile.FileName);
                                else
                                    filesSkippedForSizeExceed += "," + Path.GetFileName(fileControl.PostedFile.FileName);

                                continue;
                            }
                            else
                            {
                                // Each accepted file gets its own TempFolder. Path.GetFileName
                                // keeps only the name when the browser posts a full client path.
                                TempFolder tmp = new TempFolder(Global.TemporaryUploadsFolder);
                                String newFilePath = Path.Combine(tmp.FolderPath, Path.GetFileName(fileControl.PostedFile.FileName));
                                fileControl.PostedFile.SaveAs(newFilePath);
                                // Since the temporary folders can be created only with their absolute path, they must 
                                // be deleted in another session (Global.Temporary..), so they are added to a set
                                if (Session[Global.TempFolderArrayKey] == null)
                                    Session[Global.TempFolderArrayKey] = new ArrayList();
                                (Session[Global.TempFolderArrayKey] as ArrayList).Add(tmp);

                                // FileUniqueID is a new GUID here, so re-uploading a file with the
                                // same name still gives a separate entry.
                                FileAttachment fileAttachment = new FileAttachment();
                                fileAttachment.FileName = Path.GetFileName(fileControl.PostedFile.FileName);
                                fileAttachment.FilePath = newFilePath;
                                fileAttachment.IsInternalDocument = false;

                                attachedFiles.Add(fileAttachment);
                            }
            }

            // Store the internal documents from the datagrid
            StringCollection selectedDocumentIDs = ViewState["SelectedDocumentIDs"] as StringCollection;
            // This is the session copy of the grid's data, not the grid itself. Selected IDs
            // missing from it are not attached.
            DocumentsCollection dgDocuments = Session[Global.DataSourceKey] as DocumentsCollection;
            for (int i = 0; i < dgDocuments.Count; i++)
            {
                Document document = dgDocuments[i];
                if (selectedDocumentIDs.Contains(document.UniqueID))
                {
                    FileAttachment fileAttachment = new FileAttachment();
                    fileAttachment.FileName = document.Name + document.Extension;
                    // The stored file is named by the UniqueID. The mail name is Name + Extension.
                    fileAttachment.FilePath = Path.Combine(Global.DocumentsStore, document.UniqueID);
                    fileAttachment.IsInternalDocument = true;
                    fileAttachment.InternalDocumentUniqueID = document.UniqueID;

                    attachedFiles.Add(fileAttachment);
                }
            }

            // Add the external existing attachments, so that their original order is kept
            foreach (FileAttachment existingExtAttachment in existingExtAttachments)
                attachedFiles.Add(existingExtAttachment);

            // ValidAttachments becomes true only when no file was skipped. After a skip the rows
            // are rebuilt so the files just saved show as attached and fewer empty inputs are
            // left.
            if (filesSkippedForSizeExceed.Trim().Length > 0)
            {
                _errControl.Errors.Add(new ErrorMessage(String.Format("The {0} file(s) were not uploaded because their size is greater than {1}MB", filesSkippedForSizeExceed, Global.MaxAttachmentSizeMB)));
                // Refresh the external file attachments
                LoadExternalAttachments();
            }
            else
                Session[Global.ValidAttachments] = true;
        }

        private void btnContinueToMessage_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Only rows on the current grid page are read. IDs checked on other pages stay in the
        /// collection. Unchecking removes an ID, and duplicates are never added.
        /// </summary>
        private void SaveCheckedInternalDocs()
        {
            StringCollection selectedDocumentIDs = ViewState["SelectedDocumentIDs"] as StringCollection;

            // Store the checked items in the collection by iterating through datagrid
            foreach (DataGridItem dgItem in dgDocuments.Items)
            {
                HtmlInputCheckBox chkSelect = dgItem.FindControl("chkSelect") as HtmlInputCheckBox;
                if (chkSelect != null)
                    if (chkSelect.Checked)
                    {
                        if (!selectedDocumentIDs.Contains(chkSelect.Value))
                            selectedDocumentIDs.Add(chkSelect.Value);
                    }
                    else
                        if (selectedDocumentIDs.Contains(chkSelect.Value))
                        selectedDocumentIDs.Remove(chkSelect.Value);
            }

            // Save the collection
            ViewState["SelectedDocumentIDs"] = selectedDocumentIDs;
        }

        protected bool IsChecked(string uniqueID)
        {
            StringCollection selectedDocumentIDs = ViewState["SelectedDocumentIDs"] as StringCollection;
            if (selectedDocumentIDs.Contains(uniqueID))
                return true;
            return false;
        }

        private void dgDocuments_ItemDataBound(object sender, System.Web.UI.WebControls.DataGridItemEventArgs e)
		{
            // Only data rows carry a Document. Header, footer and pager rows have none.
            if (e.Item.ItemType == ListItemType.AlternatingItem || e.Item.ItemType == ListItemType.Item)
            {
                HtmlInputCheckBox chkSelect = e.Item.FindControl("chkSelect") as HtmlInputCheckBox;
                if (chkSelect != null)
                {
                    Document document = e.Item.DataItem as Document;
                    chkSelect.Checked = IsChecked(document.UniqueID);
                }

            }

		}
        /// <summary>
        /// Event fired when an external attachment is deleted.
        /// </summary>
        private void ma_OnRemoveFile(object sender, EventArgs args)
        {
            // The sender's CommandArgument holds the FileUniqueID of the entry to remove.
            LinkButton lnkButton = sender as LinkButton;
            ArrayList attachedFiles = Session[Global.AttachedFilesKey] as ArrayList;
            string buIDtoAdd = "";
            foreach (FileAttachment attachment in attachedFiles)
                if (attachment.FileUniqueID == (string)lnkButton.CommandArgument)
                {
                    attachedFiles.Remove(attachment);
                    buIDtoAdd = attachment.FileUniqueID;
                    // The loop stops right after the removal, because going on through the
                    // ArrayList after changing it would throw.
                    break;
                }


            // Force refresh the attachment UCs
            LoadExternalAttachments();
        }
    }
}
