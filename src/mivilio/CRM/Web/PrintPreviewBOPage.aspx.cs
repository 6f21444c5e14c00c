/*
 * Renders one business object in print-preview mode, chosen by the bot type name and id query
 * values. Page_Load throws if the type is missing or unknown, or if the id is missing. On first
 * load it then hands the object to the view control. The BO property loads the object lazily and
 * checks that the user may view it.
 */
using System;

using mivilio.CRM.Data;
using mivilio.CRM.Security;
using mivilio.CRM.Web.UI;
using mivilio.CRM.Web.UserControls;
using mivilio.CRM.Web.utils;

using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace mivilio.CRM.Web
{
	public class PrintPreviewBOPage : alsaLixPage
	{
		protected ViewBOControl vbo;
		protected HtmlAnchor _btnPrint;
        private mivilio.CRM.Data.BusinessObject _bo;
			
		private void Page_Load(object sender, System.EventArgs e)
		{
			string bot = Request["bot"];
			if (bot == null || bot == string.Empty)
				throw new System.ArgumentNullException("bot", "You must specify a business object type!");
			
			System.Type boType = mivilio.CRM.Data.BusinessObject.GetBOType(bot);
			if (boType == null)
				throw new Exception("Please specify a valid business object type!");

			BOType = boType;

			if(Request["id"]==null || Request["id"]==string.Empty)
				throw new System.ArgumentNullException("id", "You must specify an ID");

			if (!IsPostBack)
			{
				vbo.BusinessObject = BO;
				vbo.DisplayMode = mivilio.CRM.Web.UserControls.ViewBODisplayMode.PrintPreview;
			}
			// Runs on postbacks too, after the business object was given to the control on first
			// load.
			vbo.InitializeContent();
		}

		private BusinessObject BO
		{
			get
			{
				// The object is loaded at most once per request, so BOType must be set before the
				// first read.
				if (_bo == null)
				{					
					_bo = BusinessObject.GetBusinessObject((ICRMUser)User, BOType, Request["id"]);
					UserActions.CheckCanView((ICRMUser)User, _bo);
				}
				return _bo;
			}
		}

		override protected void OnInit(EventArgs e)
		{			
			InitializeComponent();
			base.OnInit(e);
		}
		
		private void InitializeComponent()
		{
			this.Load += new System.EventHandler(this.Page_Load);
		}
    }
}
