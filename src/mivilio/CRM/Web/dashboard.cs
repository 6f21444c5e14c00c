using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using mivilio.CRM.Security;
using mivilio.CRM.Web.UI;
using mivilio.CRM.Web.UI.Controls;

namespace mivilio.CRM.Web 
{
	/// <summary>
	/// Summary description for Dashboard.
	/// </summary>
	public class Dashboard : alsaLixPage
	{
		
		/// <summary>
		/// Protected so ASP.NET can bind the markup control whose ID matches this field name.
		/// </summary>
		protected System.Web.UI.WebControls.Label _lblDashboard;

		#region Page Events

		private void Page_Load(object sender, System.EventArgs e)
		{
			if(!IsPostBack)
			{}
				
		}
		#endregion

	

		#region Web Form Designer generated code
		/// <summary>
		/// Handlers are wired before base.OnInit runs, so Page_Load is attached before the Load
		/// stage fires.
		/// </summary>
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
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

	}
}
