/*
 * Lists documents attached to any business object in a grid, hiding actions the current user may
 * not perform. The host calls LoadData with the documents and their owner. That method checks
 * section rights, saves the owner's type name and ID in ViewState, and binds the grid or shows the
 * "no items" label. Row binding applies per-document rights and a delete confirmation, and
 * localizes the header. The upload, delete and download handlers act on postback, using ViewState
 * or the row's CommandArgument.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;

using System.Text;
using Telerik.WebControls;
using mivilio.CRM.Data;
using mivilio.CRM.Web.UI;
using mivilio.CRM.Web.utils;
using mivilio.CRM.Security;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace mivilio.CRM.Web.UserControls
{
    public class AssignedDocuments : UserControl
    {
        protected Button _btnNewAttachment;
        protected Label _lblAttachments, _lblNoItems;
        protected DataGrid _dgAttachments;
        /// <summary>
        /// The owner of the listed documents. It is set in LoadData before binding, because each
        /// row's delete check needs edit rights on it.
        /// </summary>
        protected mivilio.CRM.Data.BusinessObject _ownerBO;

        private void Page_Load(object sender, System.EventArgs e)
        {
            if (!IsPostBack)
                _lblNoItems.Text = "&nbsp;&nbsp;" + ((UI.alsaLixPage)Page).Resources.GetString("_lblNoItems.Text");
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
            _btnNewAttachment.Click += new System.EventHandler(this._btnNewAttachment_Click);
            _dgAttachments.ItemDataBound += new DataGridItemEventHandler(_dgAttachments_ItemDataBound);
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion

        /// <summary>
        /// documents must implement ICollection, since it is cast to read Count. A collection that
        /// doesn't, or null, throws and is rethrown to the caller.
        /// </summary>
        public void LoadData(object documents, BusinessObject bo)
        {
            try
            {
                _ownerBO = bo;
                HideControls((ICRMUser)((UI.alsaLixPage)Page).User, bo);
                // The owner's runtime type name and ID are stored so that, after a postback, the
                // upload link can tell the upload page which object to attach to.
                ViewState["AOCTRL_BOT"] = bo.GetType().Name;
                ViewState["AOCTRL_BOID"] = bo.UniqueID;
                // An empty collection leaves the grid unbound and hidden, and shows the "no items"
                // label instead.
                if (((ICollection)documents).Count > 0)
                {
                    _dgAttachments.DataSource = documents;
                    _dgAttachments.DataBind();
                }
                else
                {
                    _dgAttachments.Visible = false;
                    _lblNoItems.Visible = true;
                }
            }
            catch (Exception ex)
            {
                throw (ex);
            }
        }

        private void HideControls(ICRMUser _user, BusinessObject _bo)
        {
            // Without access to documents the whole control is hidden. Otherwise adding needs both
            // edit rights on the owner and add rights on documents.
            if (!UserActions.CanAccess(_user, "Document"))
                this.Visible = false;
            else if (!UserActions.CanEdit(_user, _bo) || !UserActions.CanAdd(_user, "Document"))
                _btnNewAttachment.Visible = false;
        }
        private void HideControls(ICRMUser _user, DataGridItem _item)
        {
            Control ctrl = null;
            BusinessObject item = (BusinessObject)_item.DataItem;
            // When viewing isn't allowed, the view link is swapped for the plain, HTML-encoded
            // display name in the same cell.
            if (!UserActions.CanView(_user, item))
            {
                ctrl = _item.FindControl("_hlkView");
                if (ctrl != null)
                {
                    ctrl.Visible = false;
                    ctrl.Parent.Controls.Add(new LiteralControl(HttpUtility.HtmlEncode(item.DisplayName)));
                }
            }
            if (!UserActions.CanEdit(_user, item))
            {
                ctrl = _item.FindControl("_hlkEdit");
                if (ctrl != null)
                    ctrl.Visible = false;
            }
            // Deleting a document also requires edit rights on its owner, not just delete rights
            // on the document.
            if (!UserActions.CanEdit(_user, _ownerBO) || !UserActions.CanDelete(_user, item))
            {
                ctrl = _item.FindControl("_ibtDel");
                if (ctrl != null)
                    ctrl.Visible = false;
            }
        }
        private void _btnNewAttachment_Click(object sender, System.EventArgs e)
        {
            // The second argument true ends the current response right after the redirect.
            Response.Redirect("doc/documentupload.aspx?bot=" + (string)ViewState["AOCTRL_BOT"] + "&boid=" + ((string)ViewState["AOCTRL_BOID"]), true);
        }
        public void DeleteDocument_Command(object sender, CommandEventArgs e)
        {
            try
            {
                UI.alsaLixPage page = Page as UI.alsaLixPage;
                ICRMUser user = page.User as ICRMUser;
                // The database record is removed first. The file named by the same ID is then
                // deleted from Global.DocumentsStore. If Remove throws, the file is left in place.
                Document.Remove(user, e.CommandArgument.ToString());
                string filePath = Path.Combine(Global.DocumentsStore, e.CommandArgument.ToString());
                File.Delete(filePath);

            }
            catch (Exception ex)
            {
                throw (ex);
            }
            // Reloads the current URL, so the grid is rebuilt without the deleted document.
            Response.Redirect(Request.Url.ToString(), true);
        }
        public void DownloadDocument_Command(object sender, CommandEventArgs e)
        {
            // Runs getdoc.aspx inside this request with the document ID, so its output goes into
            // this response. Response.End then stops the rest of this page from being rendered
            // after it.
            Server.Execute("./doc/getdoc.aspx?id=" + e.CommandArgument.ToString());
            Response.End();
        }
        private void _dgAttachments_ItemDataBound(object sender, DataGridItemEventArgs e)
        {
            // Data rows get permission trimming and the delete confirmation. The header row gets
            // localized captions, and other item types are untouched.
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                HideControls((ICRMUser)((UI.alsaLixPage)Page).User, e.Item);
                ImageButton ibtnDeactivateDocument = (ImageButton)e.Item.FindControl("_ibtDel");
                if (ibtnDeactivateDocument != null)
                {
                    // {0} becomes the JavaScript-escaped display name without added quotes, so the
                    // resource string itself must provide the string literal's quotes.
                    String scriptConfDel = ((UI.alsaLixPage)Page).Resources.GetString("DeleteButton.Confirm").Replace("{0}", HttpUtility.JavaScriptStringEncode(((IBusinessObject)e.Item.DataItem).DisplayName));
                    // A false result from window.confirm cancels the click, so no delete postback
                    // occurs.
                    ibtnDeactivateDocument.Attributes.Add("onclick", "return window.confirm(" + scriptConfDel + ")");
                    ibtnDeactivateDocument.ImageUrl = Page.ResolveUrl("~/styles/default/media/but_delete.gif");
                }
            }
            else if (e.Item.ItemType == ListItemType.Header)
            {
                //
                // Change header names
                //

                TableCell cell = null;
                CRMWebResourceManager resources = (Page as UI.alsaLixPage).Resources;
                // Captions are assigned by position, so indexes 0–3 must match the grid's column
                // order: action, name, description, type.
                cell = e.Item.Cells[0];
                if (cell != null) cell.Text = "&nbsp;" + resources.GetString("Header.Action");
                cell = e.Item.Cells[1];
                if (cell != null) cell.Text = "&nbsp;" + resources.GetString("Header.Document.Name");
                cell = e.Item.Cells[2];
                if (cell != null) cell.Text = "&nbsp;" + resources.GetString("Header.Document.Description");
                cell = e.Item.Cells[3];
                if (cell != null) cell.Text = "&nbsp;" + resources.GetString("Header.Document.Type");
            }
        }
    }
}
