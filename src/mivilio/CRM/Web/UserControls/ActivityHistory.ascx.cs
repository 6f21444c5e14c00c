/*
 * Renders a paged grid of completed activities for one business object, plus buttons that redirect
 * to log-activity and send-email pages carrying that object's type name and id. The hosting page
 * calls LoadData, which saves the owner type and id in ViewState and the collection in Session,
 * then binds the grid. ReloadData rebinds from that Session entry on a later request.
 * ItemDataBound fills each row's delete, edit, view and related-to links and the localized header
 * cells. DeleteActivity_Command removes the activity named by a row's CommandArgument and
 * redirects back to the same URL.
 */
namespace mivilio.CRM.Web.UserControls
{
    using System;
    using System.ComponentModel;
    using System.Data;
    using System.Web;
    using System.Web.SessionState;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;

    using mivilio.CRM.Data;
    using mivilio.CRM.Data.Collections;
    using mivilio.CRM.Security;
    using mivilio.CRM.Web.UI;

	public class ActivityHistory : UserControl
	{
		protected Button _btnLogActivity;
		protected Button _btnSendAnEmail;
		protected DataGrid _dgCompletedActivities;
		protected Label lblActivityHistory;
		protected HyperLink _hlkViewAll;
		protected Label _lblNoItems;

		#region Page lifecycle

		/// <summary>
		/// Link and empty-state texts are set only on the first request; on postbacks the controls'
		/// view state carries them.
		/// </summary>
		private void Page_Load(object sender, EventArgs e)
		{
			if(!Page.IsPostBack)
			{
				// The explicit cast means the host page must derive from alsaLixPage, or an
				// InvalidCastException is thrown.
				_hlkViewAll.Text = ((alsaLixPage)Page).Resources.GetString("_lblViewAll.Text");
				_lblNoItems.Text = "&nbsp;&nbsp;" + ((alsaLixPage)Page).Resources.GetString("_lblNoItems.Text");
			}
		}

		/// <summary>
		/// The grid shows the collection's first page of CompactDataGridSize rows (5), and no pager
		/// is rendered.
		/// </summary>
		private void InitDataGrid()
		{
			_dgCompletedActivities.PageSize = CompactDataGridSize;
			_dgCompletedActivities.AllowPaging = true;
			_dgCompletedActivities.PagerStyle.Visible = false;
		}

		/// <summary>
		/// InitializeComponent runs before base.OnInit so the Load and click handlers are attached
		/// before those events fire. Paging is configured only on the first request, and DataGrid
		/// restores these settings from view state on postbacks.
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
			if(!Page.IsPostBack)
				InitDataGrid();
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this._btnLogActivity.Click += new EventHandler(_btnLogActivity_Click);
			this._btnSendAnEmail.Click += new EventHandler(_btnSendAnEmail_Click);
			this._dgCompletedActivities.ItemDataBound += new DataGridItemEventHandler(_dgCompletedActivities_ItemDataBound);
			this.Load += new EventHandler(this.Page_Load);
		}

		#endregion

		/// <summary>
		/// The activities argument is typed object but is used through an ActivitiesCollection for
		/// the count checks. Example: 3 activities bind 3 rows and hide ViewAll; 7 bind the first 5
		/// rows and keep ViewAll visible; 0 hides the grid and shows the no-items label.
		/// </summary>
		public void LoadData(Object activities, BusinessObject bo)
		{
			try
			{
				// The two click handlers read the owner type and id for their redirects only from
				// these ViewState keys.
				ViewState["AHCTRL_BOT"] = bo.GetType().Name;
				ViewState["AHCTRL_BOID"] = bo.UniqueID;

				// prepare the url for ViewAll Hyperlink
				_hlkViewAll.NavigateUrl = "../ViewAssignedBOs.aspx?&bot=" +bo.GetType().Name +
						"&boid=" + bo.UniqueID + "&at=" + "closedActivities";
				
				// put the activities in the session for any later postback
				// it's only a shallow copy so the cost is small
				this.Session[Global.HistoryActivitiesKey] = activities;

				// advanced check whether we should show the ViewAll link
				ActivitiesCollection col = activities as ActivitiesCollection;
				// A count equal to the page size (5) also hides the link, because every row fits
				// on the first page.
				if(col != null && col.Count <= CompactDataGridSize)
					_hlkViewAll.Visible = false;

				// if there are no items, show the no items label
				if(col.Count > 0)
				{
					// DataBind raises ItemDataBound once for each header and data item.
					_dgCompletedActivities.DataSource = activities;
					_dgCompletedActivities.DataBind();
				}
				else
				{
					_dgCompletedActivities.Visible = false;
					_lblNoItems.Visible = true;
				}

			}
			catch(Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// Rebinds from the Session entry written by LoadData. If that entry is absent, nothing is
		/// bound and the controls keep their current state. An empty collection hides the grid, as
		/// LoadData does.
		/// </summary>
		public void ReloadData()
		{
			try
			{	
				if(this.Session[Global.HistoryActivitiesKey] != null)
				{
					ActivitiesCollection activities = this.Session[Global.HistoryActivitiesKey] as
						ActivitiesCollection;
					activities.Reset(); // reset state of the collection
					
					// rebind to controls
					if(activities.Count > 0)
					{
						_dgCompletedActivities.DataSource = activities;
						_dgCompletedActivities.DataBind();
					}
					else
					{
						_dgCompletedActivities.Visible = false;
						_lblNoItems.Visible = true;
					}
				}
			}
			catch(Exception e)
			{
				throw e;
			}
		}

		/// <summary>
		/// Takes only the last path segment of the current request, so /crm/viewaccount.aspx gives
		/// viewaccount.aspx. It appends ?id=&lt;owner id&gt;, encrypts the result with UrlEncrypt
		/// and passes it as rp.
		/// </summary>
		private void _btnLogActivity_Click(object sender, EventArgs e)
		{
			string url = Page.Request.Url.Segments[Page.Request.Url.Segments.Length-1];
			Response.Redirect("logactivity.aspx?bot=" + (string)ViewState["AHCTRL_BOT"] + "&boid=" +
							(string)ViewState["AHCTRL_BOID"] + "&rp=" + ((alsaLixPage)Page).UrlEncrypt(url + "?id=" + (string)ViewState["AHCTRL_BOID"]));
		}

		/// <summary>
		/// The send-email page receives only the owner type name and id that LoadData stored in
		/// ViewState.
		/// </summary>
		private void _btnSendAnEmail_Click(object sender, EventArgs e)
		{
			Response.Redirect("./tools/sendanemail.aspx?bot=" + (string)ViewState["AHCTRL_BOT"] +
							"&boid=" + (string)ViewState["AHCTRL_BOID"]);
		}

		/// <summary>
		/// Runs for each grid item during DataBind. Data rows receive links and computed cells, the
		/// header row receives localized titles, and all other item types are left unchanged.
		/// </summary>
		private void _dgCompletedActivities_ItemDataBound(object sender, DataGridItemEventArgs e)
		{
			if(e.Item.ItemType == ListItemType.AlternatingItem || e.Item.ItemType == ListItemType.Item)
			{
				IActivity activity = e.Item.DataItem as IActivity;
				if(activity == null)
					return; // avoid the footer and header item

				// pre-config the delete button for confirmation before execution
				ImageButton ibtDel = (ImageButton)e.Item.FindControl("_ibtDel");
				if(ibtDel!=null)
				{
					// The resource text's {0} placeholder gets the display name escaped for a
					// JavaScript string, and the result is passed to confirm(). Returning false
					// cancels the postback if the user declines.
					string strScript = ((alsaLixPage)Page).Resources.GetString("DeleteButton.Confirm").Replace("{0}",
					System.Web.HttpUtility.JavaScriptStringEncode(((IBusinessObject)e.Item.DataItem).DisplayName));
					ibtDel.Attributes.Add("onclick","return window.confirm(" + strScript + ")");
					ibtDel.ImageUrl = Page.ResolveUrl("~/styles/default/media/but_delete.gif");
					// The type name and id are packed as 'Type;id', for example 'Task;42', and
					// DeleteActivity_Command splits them apart again.
					ibtDel.CommandArgument = activity.GetType().Name + ";" + ((IBusinessObject)activity).UniqueID;
				}

				// set the edit link to the real bo edit page
				HyperLink hlkEdit = (HyperLink)e.Item.FindControl("_hlkEdit");
				// Page names are built from the lowercased runtime type name. An Event with id 7
				// links to ../addeditevent.aspx?id=7, and its view link goes to
				// ../viewevent.aspx?id=7.
				if(hlkEdit!=null)
					hlkEdit.NavigateUrl = "../addedit" + activity.GetType().Name.ToLower() + ".aspx?id=" + ((IBusinessObject) activity).UniqueID;

				// set the view link to the real bo view page
				HyperLink hlView = e.Item.FindControl("hlView") as HyperLink;
				// HyperLink.Text is rendered as raw HTML, so the subject is HTML-encoded first.
				hlView.Text = Server.HtmlEncode(activity.Subject);
				hlView.NavigateUrl = "../view" + activity.GetType().Name.ToLower() + ".aspx?id=" + ((IBusinessObject) activity).UniqueID;

				// add "Related To" button
				RelatedToCollection relatedToCol = null;
				// Only Task and Event provide RelatedTo here; for any other IActivity the
				// related-to cell gets no links.
				if(activity is Task)
					relatedToCol = ((Task)activity).RelatedTo;
				else if(activity is Event)
					relatedToCol = ((Event)activity).RelatedTo; 

				if(relatedToCol != null)
				{
					bool bFirst = true;
					// Each related object becomes a link in cell 2, with ',&nbsp;' between links;
					// three items render as A,&nbsp;B,&nbsp;C.
					for(int i=0; i<relatedToCol.Count; i++)
					{
						// add a comma if it's not the first element
						if(!bFirst)
						{
							Literal literal = new Literal();
							literal.Text = ",&nbsp;";
							((TableRow)e.Item).Cells[2].Controls.Add(literal);
						}

						HyperLink hyperlink = new HyperLink();
						hyperlink.Text = Server.HtmlEncode(relatedToCol[i].DisplayName);
						hyperlink.NavigateUrl = ViewTaskPage.BuildViewBOUrl(relatedToCol[i]);
						((TableRow)e.Item).Cells[2].Controls.Add(hyperlink);
						bFirst = false;
					}
				}
				
				((DataGridItem)e.Item).Cells[3].Text = ((DataGridItem)e.Item).Cells[3].Text + Server.HtmlEncode(activity.GetType().Name); // type
				// The type and date text is appended to whatever the template already placed in
				// cells 3 and 4. DateTime.MinValue means no due date, so no date is added.
				if(!activity.DateDue.Equals(DateTime.MinValue)) // due date
					((DataGridItem)e.Item).Cells[4].Text = ((DataGridItem)e.Item).Cells[4].Text + activity.DateDue.ToShortDateString();
				// Events also get the DateDue time in the current culture's short format, after a
				// non-breaking space. The runtime type name is compared case-insensitively.
				if(activity.GetType().Name.ToUpper().Equals("EVENT")) // start time for events only
					((DataGridItem)e.Item).Cells[4].Text = ((DataGridItem)e.Item).Cells[4].Text + "&nbsp;" + activity.DateDue.ToShortTimeString(); // due date
            }
		    else if(e.Item.ItemType == ListItemType.Header) // Display Header Item
            {
                // Six header cells (0 to 5) get localized titles, each prefixed with a
                // non-breaking space. Indexing requires the grid to define at least six columns.
                TableCell cell = null;
				CRMWebResourceManager resource = (Page as alsaLixPage).Resources;

                cell = ((DataGridItem)e.Item).Cells[0];
                if(cell!=null)
                    cell.Text = "&nbsp;" + resource.GetString("Header.Action");
                cell = ((DataGridItem)e.Item).Cells[1];
                if(cell!=null)
                    cell.Text = "&nbsp;" + resource.GetString("Header.Activity.Subject");
                cell = ((DataGridItem)e.Item).Cells[2];
                if(cell!=null)
                    cell.Text = "&nbsp;" + resource.GetString("Header.Activity.RelatedTo");
                cell = ((DataGridItem)e.Item).Cells[3];
                if(cell!=null)
                    cell.Text = "&nbsp;" + resource.GetString("Header.Activity.Type");
                cell = ((DataGridItem)e.Item).Cells[4];
                if(cell!=null)
                    cell.Text = "&nbsp;" + resource.GetString("Header.Activity.DateDue");
                cell = ((DataGridItem)e.Item).Cells[5];
                if(cell!=null)
                    cell.Text = "&nbsp;" + resource.GetString("Header.Activity.UpdateDate");
            }
		}

		/// <summary>
		/// Splits the 'Type;id' argument built in ItemDataBound and calls Task.Remove or
		/// Event.Remove with the current user. Any other type name removes nothing but still
		/// redirects.
		/// </summary>
		public void DeleteActivity_Command(Object sender, CommandEventArgs e)
		{					
			try
			{
				alsaLixPage page = Page as alsaLixPage;
				ICRMUser user = page.User as ICRMUser;

				string[] array = e.CommandArgument.ToString().Split(';');

				// Upper-casing makes 'Task', 'task' and 'TASK' match the same case label.
				switch(array[0].Trim().ToUpper())
				{
					case "TASK":
						Task.Remove(user, array[1]);
						break;
					case "EVENT":
						Event.Remove(user, array[1]);
						break;
				}
			}
			catch(Exception ex)
			{
				throw ex;
			}
			
			// The redirect ends the response, and the next request is a fresh GET of the same URL
			// rather than a postback. Because it sits outside the try, the catch block never sees
			// the abort it raises.
			Response.Redirect(Request.Url.ToString(), true);
		}
		
		/// <summary>
		/// Sets both the grid's page size and the count at which the ViewAll link is shown, so one
		/// value governs both.
		/// </summary>
		private int CompactDataGridSize = 5;
	}
}
