using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace mivilio.CRM.Web
{
	/// <summary>
	/// Summary description for ViewPriceList.
	/// </summary>
	public class ViewPriceListPage1 : System.Web.UI.Page
	{		
		#region Web controls
        protected System.Web.UI.WebControls.Label _lblPriceList;
        protected System.Web.UI.WebControls.Label _lblViewPriceList;
		protected System.Web.UI.WebControls.Label _lblPriceListDetail;
        protected System.Web.UI.WebControls.Button _btnEdit;
        protected System.Web.UI.WebControls.Button _btnDelete;
        protected System.Web.UI.WebControls.Label lblName;
        protected System.Web.UI.WebControls.Label _lblName;
        protected System.Web.UI.WebControls.Label lblCreatedBy;
        protected System.Web.UI.WebControls.Label _lblCreatedBy;
        protected System.Web.UI.WebControls.Label _lblCreateDate;
        protected System.Web.UI.WebControls.Label lblModifiedBy;
        protected System.Web.UI.WebControls.Label _lblLastModifiedBy;
        protected System.Web.UI.WebControls.Label _lblLastModifiedDate;
        protected System.Web.UI.WebControls.Label lblDescription;
        protected System.Web.UI.WebControls.Label _lblDescription;
		#endregion

		#region Page_Load event

		/// <summary>
		/// This handler is empty, so loading the page sets no label text or button state here.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{

		}

		#endregion

		#region Web Form Designer generated code
		/// <summary>
		/// InitializeComponent runs before base.OnInit so the Page_Load handler is attached before
		/// the Load event can fire.
		/// </summary>
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		#endregion
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
            this.Load += new System.EventHandler(this.Page_Load);

		}
	}
}
