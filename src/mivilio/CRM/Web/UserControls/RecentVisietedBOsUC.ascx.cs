using System;
using System.Collections;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using mivilio.CRM.Data;
using mivilio.CRM.Security;
using mivilio.CRM.Web.UI;
using mivilio.CRM.Web.utils;

namespace mivilio.CRM.Web.UserControls
{
	/// <summary>
	/// Summary description for RecentVisietedBOsUC.
	/// </summary>
	public class RecentVisietedBOsUC : System.Web.UI.UserControl
	{
		protected System.Web.UI.WebControls.Label lblTitle;
		protected System.Web.UI.WebControls.DataList dlRecent;

		private void Page_Load(object sender, System.EventArgs e)
		{
			if (!IsPostBack)
				PopulateDataList();
		}

		// Populate the page with the recently visited objects
		private void PopulateDataList()
		{
			// Whether the session list is missing or empty, the whole control is hidden.
			ArrayList recentVisitedBOs = Session["RecentVisitedBOsKey"] as ArrayList;

			if(recentVisitedBOs!=null)
				if (recentVisitedBOs.Count == 0)
					this.Visible = false;
				else
				{
					dlRecent.DataSource = recentVisitedBOs;
					dlRecent.DataBind();
				}
			else
				this.Visible = false;
		}

		/// <summary>
		/// Called from the item template. An unknown column name or an item that is not a
		/// RecentVisitedBO yields an empty string.
		/// </summary>
		protected string ShowData(object dataItem, string columnName)
		{
			RecentVisitedBO recent = dataItem as RecentVisitedBO;
			string finalValue = string.Empty;

			if (recent != null)
			{
				switch (columnName)
				{
					case "BOViewLink":
						finalValue = GetBOViewLink(recent);
						break;
					case "BOViewText":
						finalValue = GetBOViewText(recent);
						break;
				}
			}	
			return finalValue;
		}

		// Get the URL to edit specific BO
		private string GetBOViewLink(RecentVisitedBO recent)
		{
			// The link carries the type's short name and the object ID.
			return ResolveUrl("~/vbo.aspx") + "?bot=" + recent.BoType.Name + "&id=" + recent.BoID.ToString();
		}

		// Get the BO's caption
		private string GetBOViewText(RecentVisitedBO recent)
		{
				// The name is cut to 20 characters before HTML encoding. Entities therefore do not
				// count toward the limit and are never cut in half.
				return string.Format("{0}", Server.HtmlEncode(CommonFunctions.TruncateString(recent.DisplayName, 20))) ;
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
			this.dlRecent.ItemDataBound += new System.Web.UI.WebControls.DataListItemEventHandler(this.dlRecent_ItemDataBound);
			this.Load += new System.EventHandler(this.Page_Load);
		}

		#endregion

		/// <summary>
		/// Sets the icons for every bankmark link.
		/// </summary>
		private void dlRecent_ItemDataBound(object sender, DataListItemEventArgs e)
		{
			if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
			{ 
				ICRMUser user = ((alsaLixPage)Page).User as ICRMUser;
				RecentVisitedBO recent = (RecentVisitedBO)(e.Item.DataItem);
				// Items the user may not view are hidden but still bound.
				if(!UserActions.CanView(user, recent.BoType.Name, false))
					e.Item.Visible = false;

				Image imgBOType = (Image)e.Item.FindControl("_imgBOType");		    

				if(imgBOType != null)
				{			
					string strIconUrl = CommonFunctions.getBOImageSmall(recent.BoType);

					// A type with no small icon URL hides the image rather than rendering a broken
					// one.
					if( strIconUrl != null)
						imgBOType.ImageUrl = ResolveUrl(strIconUrl);
					else
						imgBOType.Visible = false;
				}
			}
		}
	}
}
