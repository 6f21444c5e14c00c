/*
 * Adds a short list of tool links for the business object type the host assigns through BOType,
 * such as mass email, import and price lists. The links are built in the PreRender handler, which
 * runs after the host page's Load and event stages have had a chance to set BOType. Each link
 * becomes a new table row through InsertTool. Import links appear only when UserActions.CanImport
 * allows them for the current user.
 */
using System;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using mivilio.CRM.Security;
using mivilio.CRM.Web.UI;
using mivilio.CRM.Web.utils;

namespace mivilio.CRM.Web.UserControls
{
	/// <summary>
	/// Summary description for Tools.
	/// </summary>
	public class Tools : System.Web.UI.UserControl
	{
		protected System.Web.UI.WebControls.Label _lblTools;
		protected System.Web.UI.WebControls.Panel _pnlTools;
		protected System.Web.UI.HtmlControls.HtmlTable _tblTools;

		/// <summary>
		/// Holds the type set through BOType and is not persisted, so the host must set it on every
		/// request, postbacks included, or no tools appear.
		/// </summary>
		private Type _boType;

		private void Page_Load(object sender, System.EventArgs e)
		{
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
			this.Load += new System.EventHandler(this.Page_Load);
            this.PreRender += new EventHandler(Tools_PreRender);
        }
		#endregion

		private void Tools_PreRender(object sender, EventArgs e)
		{
			// With no type assigned, no rows are added and the panel keeps its markup visibility.
			if (BOType == null) return;

			// Matching uses the trimmed, upper-cased type name, so "Account" and "account" both
			// reach the ACCOUNT case. A type not listed adds nothing and leaves the panel
			// untouched.
			switch (BOType.Name.Trim().ToUpper())
			{
				case "ACCOUNT":
					// Mass email is offered for Account, Contact and Lead with no permission
					// check, while the import link depends on CanImport.
					InsertTool(((alsaLixPage)Page).Resources.GetString("AccountsPage._hlkMassEmail.Text"), Page.ResolveUrl("~/admin/email/massemail.aspx") + "?bot=Account");
					if (UserActions.CanImport((ICRMUser)((alsaLixPage)Page).User, "Account"))
						InsertTool(((alsaLixPage)Page).Resources.GetString("AccountsPage._hlkImport.Text"), Page.ResolveUrl("~/admin/data/import.aspx") + "?bot=Account");
					_pnlTools.Visible = true;
					break;
				case "CONTACT":
					InsertTool(((alsaLixPage)Page).Resources.GetString("ContactsPage._hlkMassEmail.Text"), Page.ResolveUrl("~/admin/email/massemail.aspx") + "?bot=Contact");
					if (UserActions.CanImport((ICRMUser)((alsaLixPage)Page).User, "Contact"))
						InsertTool(((alsaLixPage)Page).Resources.GetString("ContactsPage._hlkImport.Text"), Page.ResolveUrl("~/admin/data/import.aspx") + "?bot=Contact");
					_pnlTools.Visible = true;
					break;
				case "LEAD":
					InsertTool(((alsaLixPage)Page).Resources.GetString("LeadsPage._hlkMassEmail.Text"), Page.ResolveUrl("~/admin/email/massemail.aspx") + "?bot=Lead");
					if (UserActions.CanImport((ICRMUser)((alsaLixPage)Page).User, "Lead"))
						InsertTool(((alsaLixPage)Page).Resources.GetString("LeadsPage._hlkImport.Text"), Page.ResolveUrl("~/admin/data/import.aspx") + "?bot=Lead");
					_pnlTools.Visible = true;
					break;
				case "OPPORTUNITY":
					if (UserActions.CanImport((ICRMUser)((alsaLixPage)Page).User, "Opportunity"))
						InsertTool(((alsaLixPage)Page).Resources.GetString("OpportunitiesPage._hlkImport.Text"), Page.ResolveUrl("~/admin/data/import.aspx") + "?bot=Opportunity");
					_pnlTools.Visible = true;
					break;
				case "CASE":
					if (UserActions.CanImport((ICRMUser)((alsaLixPage)Page).User, "Case"))
						InsertTool(((alsaLixPage)Page).Resources.GetString("CasesPage._hlkImport.Text"), Page.ResolveUrl("~/admin/data/import.aspx") + "?bot=Case");
					_pnlTools.Visible = true;
					break;
				case "PRODUCT":
					if (UserActions.CanImport((ICRMUser)((alsaLixPage)Page).User, "Product"))
						InsertTool(((alsaLixPage)Page).Resources.GetString("ProductsPage._hlkImport.Text"), Page.ResolveUrl("~/admin/data/import.aspx") + "?bot=Product");
                    // Price list management is added for Product whatever the import permission
                    // is, and its URL has no bot parameter.
                    InsertTool(((alsaLixPage)Page).Resources.GetString("ProductsPage._hlkManagePriceLists.Text"), Page.ResolveUrl("~/PriceLists.aspx"));
					_pnlTools.Visible = true;
					break;
			}
		}

		private void InsertTool(string toolText, string toolUrl)
		{
			// The rows are rebuilt on each request because this handler runs every time; links
			// appear in the order of the calls above.
			HtmlTableRow row = new HtmlTableRow();
			HtmlTableCell cell = new HtmlTableCell();
			// The first cell is narrow and padded and holds the arrow image; the second cell holds
			// the link styled with linkContent.
			cell.Width = "8px"; 
			cell.Style.Add("PADDING-LEFT", "10px");
			HtmlImage image = new HtmlImage();
			image.Src = "~/styles/default/media/arrow.gif";
			cell.Controls.Add(image);
			row.Cells.Add(cell);

			HtmlTableCell cell2 = new HtmlTableCell();
			HyperLink hyperLink = new HyperLink();
			hyperLink.CssClass = "linkContent";
			hyperLink.Text = toolText;
			hyperLink.NavigateUrl = toolUrl;
			cell2.Controls.Add(hyperLink);
			row.Cells.Add(cell2);

			_tblTools.Rows.Add(row);
		}
		
		public Type BOType
		{
			get { return _boType; }
			set { _boType = value; }
		}
	}
}
