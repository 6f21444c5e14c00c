/*
 * Shows the page layouts defined for one business object type, named by the "bot" query value, and
 * links onward to create or edit them. OnInit wires up the handlers. Page_Load checks the
 * signed-in user, then on first load only it resolves the type and binds the grid to
 * PageLayout.Find. As each row is bound, ItemDataBound sets that row's edit link from its layout's
 * UniqueID. The New button sends the type name on to the creation page.
 */
using System;
using System.Data;
using System.Web.Security;
using Telerik.WebControls;
using mivilio.CRM.UO;
using mivilio.CRM.Data;
using mivilio.CRM.Security;

namespace mivilio.CRM.Web {
	public class LayoutsPage : mivilio.CRM.Web.UI.alsaLixPage {
		protected System.Web.UI.WebControls.Label _lblStaticProperties;
		protected System.Web.UI.WebControls.Image _imgBO;
		protected System.Web.UI.WebControls.Label _lblBOType;
		protected System.Web.UI.WebControls.Label _lblBOLayouts;
		protected System.Web.UI.WebControls.Button _btnNew;
		protected Telerik.WebControls.RadGrid _dgPageLayouts;

		#region Page's events
			private void Page_Load(object sender, System.EventArgs e) {
				// Response.Redirect with one argument ends the response, so an anonymous user
				// never reaches the administrator check or the data loading below.
				if (!User.Identity.IsAuthenticated)
					Response.Redirect("~/user/logon.aspx");
				((ICRMUser)User).CheckIsAdministrator();
				if (!this.IsPostBack) {
					string strBO = Request["bot"];
					// An absent or empty "bot" value stops the page with an exception instead of
					// showing an empty grid.
					if (strBO == null || strBO == String.Empty)
						throw new ArgumentNullException("bot", "You must specify a business object type!");
					Type BOType = BusinessObject.GetBOType(strBO);
					if (BOType == null)
						throw new Exception("Please specify a valid business object type!");
					this.BOType = BOType;
					this._imgBO.ImageUrl = mivilio.CRM.Web.utils.CommonFunctions.getBOImageBig(this.BOType);
					this._lblBOType.Text = Resources.GetString(this.BOType.Name);
					this._lblBOLayouts.Text = Resources.GetString("MetaData.Layouts.Text");
					this._dgPageLayouts.DataSource = PageLayout.Find((ICRMUser)User, this.BOType);
					this._dgPageLayouts.DataBind();
				}
			}
		#endregion

		#region _btnNew event
		private void _btnNew_Click(object sender, System.EventArgs e) {
			Response.Redirect("~/admin/layout/newpl.aspx?bot=" + System.Web.HttpUtility.UrlEncode(BOType.Name));
		}
		#endregion

		#region _dgPageLayouts events
		private void _dgPageLayouts_ItemDataBound(object sender, Telerik.WebControls.GridItemEventArgs e) {
			// Header, footer and other row kinds carry no PageLayout, so only data rows get an
			// edit link.
			if (e.Item.ItemType == Telerik.WebControls.GridItemType.Item || e.Item.ItemType == Telerik.WebControls.GridItemType.AlternatingItem) {
				PageLayout pl = e.Item.DataItem as PageLayout;
				if (pl != null) {
					System.Web.UI.WebControls.HyperLink hKey = e.Item.FindControl("_hlkEdit") as System.Web.UI.WebControls.HyperLink;
					if (hKey != null)
						hKey.NavigateUrl = "~/admin/layout/aepl.aspx?id=" + System.Web.HttpUtility.UrlEncode(pl.UniqueID);
				}
			}
		}
		#endregion

		#region Page initialization
			override protected void OnInit(EventArgs e) {
				InitializeComponent();
				base.OnInit(e);
			}
			private void InitializeComponent() {    
				this._btnNew.Click += new System.EventHandler(this._btnNew_Click);
				this._dgPageLayouts.ItemDataBound += new  Telerik.WebControls.GridItemEventHandler(this._dgPageLayouts_ItemDataBound);
				this.Load += new System.EventHandler(this.Page_Load);
			}
		#endregion
	}
}
