/*
 * Writes to the response whatever CommonFunctions.getCRMUsersFromEmails returns for the emails
 * request value. Callers that are not authenticated, or that send no emails value, get an empty
 * write instead.
 */
namespace mivilio.CRM.Web.tools
{
    using System;
    using System.Web;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using mivilio.CRM.Data;
    using mivilio.CRM.Data.Collections;
    using mivilio.CRM.Security;
    using mivilio.CRM.Web.utils;
    using mivilio.CRM.Web.UI;
    using mivilio.CRM.Web.UI.Controls;
    using log4net;

    /// <summary>
    /// 从电子邮件中获取ID
    /// </summary>
    public class GetUserIDFromEmail : alsaLixPage
    {
        private void Page_Load(object sender, System.EventArgs e)
        {
            // This page writes an empty string rather than redirecting to the logon page. An empty
            // emails value is not caught here and is passed on to the lookup.
            if (!User.Identity.IsAuthenticated || Request["emails"] == null)
                Response.Write("");
            else
                Response.Write(CommonFunctions.getCRMUsersFromEmails(User, Request["emails"]));
        }

        #region Web 窗体设计器生成的代码
        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
            //
            InitializeComponent();
            base.OnInit(e);
        }
		
        /// <summary>
        ///		设计器支持所需的方法 - 不要使用代码编辑器修改
        ///		此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {    
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion
    }
}
