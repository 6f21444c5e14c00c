/*
 * Shows the current user's email templates, as returned by EmailTemplate.Find, in a Telerik
 * RadGrid, and sends visitors who are not logged in to the logon page. The grid gets its rows from
 * the NeedDataSource handler, which InitializeComponent wires during OnInit. Only the first
 * request calls DataBind directly. A keepAttach=1 query value sets the session ValidAttachments
 * flag, which the email page checks before it discards attached files.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;


using mivilio.CRM.Web.UI;
using mivilio.CRM.Security;
using mivilio.CRM.Mail;

namespace mivilio.CRM.Web.Tools
{
    using Telerik.WebControls;

    public class TemplatePickerPage : alsaLixPage
    {
        protected Telerik.WebControls.RadGrid _dgTemplates;

        private void Page_Load(object sender, System.EventArgs e)
        {
            if (User.Identity.IsAuthenticated == false)
                Response.Redirect("~/user/logon.aspx");

            if (!IsPostBack)
                _dgTemplates.DataBind();

            // Only the exact value "1" sets the flag, and this page never clears it.
            if (Request.QueryString ["keepAttach"] != null && Request.QueryString ["keepAttach"] == "1")
                Session [Global.ValidAttachments] = true;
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
            base.OnInit(e);
        }

        /// <summary>
        /// required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.Load += new System.EventHandler(this.Page_Load);
            this._dgTemplates.NeedDataSource += new GridNeedDataSourceEventHandler(_dgTemplates_NeedDataSource);
        }
        #endregion

        private void _dgTemplates_PageIndexChanged(object source, System.Web.UI.WebControls.DataGridPageChangedEventArgs e)
        {
            _dgTemplates.CurrentPageIndex = e.NewPageIndex;
            _dgTemplates.Rebind();
        }

        private void _dgTemplates_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
        {
            // The grid asks for rows through this handler each time it binds, so the list is
            // fetched again on each binding.
            _dgTemplates.DataSource = EmailTemplate.Find(User);
        }
    }
}
