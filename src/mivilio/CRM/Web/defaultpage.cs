/*
 * Home page that shows the events on a chosen calendar date and the tasks returned by a chosen
 * saved task view. The chosen date and view are stored in session, so they carry over between
 * requests and visits. Page_Load attaches row and dropdown handlers, syncs the calendar with the
 * stored date, and on the first request fills the labels, the view list and both grids. A date
 * change, a month change, a view change or closing a task each reloads the grids. The
 * ItemDataBound handlers build each row: time ranges, links to related objects the user may view,
 * overdue styling and priority icons.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Telerik.WebControls;
using Telerik.WebControls.Base.Calendar;
using Telerik.WebControls.Base.Calendar.Events;
using mivilio.CRM.Web.UI;
using mivilio.CRM.Web.UserControls;
using mivilio.CRM.Data;
using mivilio.CRM.Data.Collections;
using mivilio.CRM.Data.MetaData;
using mivilio.CRM.Security;
using mivilio.CRM.Web.utils;
using log4net;
using System.Text;
using System.Reflection;


namespace mivilio.CRM.Web 
{
	/// <summary>
	/// Summary description for DefaultPage.
	/// </summary>
	public class DefaultPage : alsaLixPage
	{
		protected System.Web.UI.WebControls.Button _btnAddTask;
		protected System.Web.UI.WebControls.Label _lblToday;
		protected System.Web.UI.WebControls.DropDownList _ddlViewsTasks;
		protected System.Web.UI.WebControls.Button _btnAddEvent;
		protected System.Web.UI.WebControls.DataGrid _dgEvents;
		protected System.Web.UI.WebControls.Label _lblCalendar;
		protected System.Web.UI.WebControls.Label _lblViewTasks;
		protected System.Web.UI.WebControls.Label _lblTasks;
		protected System.Web.UI.WebControls.Label _lblTodayDate;
		protected System.Web.UI.WebControls.DataGrid _dgTasks;
		protected Telerik.WebControls.RadCalendar _cldCalendar;
		protected Telerik.WebControls.RadAjaxPanel _pnlEvents;
		protected System.Web.UI.WebControls.Button _btnDoNothing;
		protected Telerik.WebControls.RadAjaxPanel _pnlTasks;

		/// <summary>
		/// Binds the events the data layer finds for this user on the given date.
		/// </summary>
		private void LoadEventsList(DateTime date)
		{
			this._dgEvents.DataSource = Event.Find(this.User,date);
			this._dgEvents.DataBind();
		}

		/// <summary>
		/// Task.Find uses CurrentView's XML, so CurrentView must already be loaded from
		/// ActiveUserView, as Page_Load and the view-change handler do.
		/// </summary>
		private void LoadTasksList()
		{
			TasksCollection tasks = Task.Find(User,CurrentView.FindXml());
			
			this._dgTasks.DataSource = tasks ;
			this._dgTasks.DataBind();

		}
		

		private void Page_Load(object sender, System.EventArgs e)
		{
			if(!User.Identity.IsAuthenticated)
				Response.Redirect(Page.ResolveUrl("~/user/logon.aspx"));
			
			// These handlers are attached on every request during Load, which is before the
			// dropdown change event and the grid binding that use them.
			this._ddlViewsTasks.SelectedIndexChanged+=new EventHandler(_ddlViewsTasks_SelectedIndexChanged);
			this._dgTasks.ItemDataBound+=new DataGridItemEventHandler(_dgTasks_ItemDataBound);
			this._dgEvents.ItemDataBound+=new DataGridItemEventHandler(_dgEvents_ItemDataBound);

			DateTime selDate = this._cldCalendar.SelectedDate;
	
			// The calendar reports DateTime.MinValue when nothing is selected. In that case the
			// stored session date is kept rather than overwritten.
			if(!selDate.Equals(DateTime.MinValue))
				this.SelectedDate = this._cldCalendar.SelectedDate;

			if (!IsPostBack)
			{
				// On the first request the calendar shows the stored date, which is today unless
				// another date was chosen earlier in the session.
				this._cldCalendar.SelectedDate = this.SelectedDate;
				this._cldCalendar.FocusedDate  = this.SelectedDate;

				// Today's date gets the localized "today" label. Any other date shows its weekday
				// name in bold. Both show the date as a two-digit day, full month name and
				// four-digit year.
				if(this._cldCalendar.SelectedDate.Equals(DateTime.Today))
				{
					this._lblToday.Text = Resources.GetString("DefaultPage._lblToday.Text");
					this._lblTodayDate.Text = DateTime.Today.ToString("dd MMMM yyyy");
				}
				else
				{
					this._lblToday.Text = "<b>" + this._cldCalendar.SelectedDate.DayOfWeek.ToString() + "</b>";
					this._lblTodayDate.Text = this._cldCalendar.SelectedDate.ToString("dd MMMM yyyy");
				}

				// Fills the dropdown with the saved report views defined for tasks.
				UIHelpers._LoadDDL(ref _ddlViewsTasks,mivilio.CRM.Data.View.Report.Find(this.User,typeof(Task),false));

				if(this._ddlViewsTasks.Items.Count >0)
				{
					// A stored view is reselected only if it is still in the list. If none is
					// stored yet, the dropdown's current item becomes the stored view.
					if(this.ActiveUserView.Length >0 && this._ddlViewsTasks.Items.FindByValue(ActiveUserView) != null)
						this._ddlViewsTasks.SelectedValue = ActiveUserView;
					
					if(this.ActiveUserView.Length == 0)
						this.ActiveUserView = this._ddlViewsTasks.SelectedItem.Value;
	
					this.CurrentView.Load(this.ActiveUserView);
				}


				// The captions for the calendar's quick-navigation popup are set in code.
				_cldCalendar.FastNavigationSettings.TodayButtonCaption = "Today";
				_cldCalendar.FastNavigationSettings.OkButtonCaption = "OK";
				_cldCalendar.FastNavigationSettings.CancelButtonCaption = "Cancel";
				_cldCalendar.FastNavigationSettings.DateIsOutOfRangeMessage = "Date is out of range!";

				LoadEventsList(this._cldCalendar.SelectedDate);
				LoadTasksList();
				
			}
		}

		private void _btnAddEvent_Click(object sender, EventArgs e)
		{
			Response.Redirect("addeditevent.aspx");
		}

		/// <summary>
		/// Runs when the calendar changes the month shown. It refreshes the labels and both grids
		/// from the selected date.
		/// </summary>
		private void _cldCalendar_DefaultViewChanged(object sender, DefaultViewChangedEventArgs e)
		{
			if(this._cldCalendar.SelectedDate.Equals(DateTime.Today))
			{
				this._lblToday.Text = Resources.GetString("DefaultPage._lblToday.Text");
				this._lblTodayDate.Text = DateTime.Today.ToString("dd MMMM yyyy");
			}
			else
			{
				this._lblToday.Text = "<b>" + this._cldCalendar.SelectedDate.DayOfWeek.ToString() + "</b>";
				this._lblTodayDate.Text = this._cldCalendar.SelectedDate.ToString("dd MMMM yyyy");
			}
			
			LoadEventsList(this._cldCalendar.SelectedDate);
			LoadTasksList();

		}

		private void _cldCalendar_SelectionChanged(object sender, SelectedDatesEventArgs e)
		{
			
			// If the selection was cleared, the stored date is put back so that a date always
			// stays selected. Otherwise the new date is stored in session.
			if( this._cldCalendar.SelectedDate.Equals(DateTime.MinValue))
				this._cldCalendar.SelectedDate = this.SelectedDate;
			else
				this.SelectedDate = this._cldCalendar.SelectedDate;
			
			if(this._cldCalendar.SelectedDate.Equals(DateTime.Today))
			{
				this._lblToday.Text = Resources.GetString("DefaultPage._lblToday.Text");
				this._lblTodayDate.Text = DateTime.Today.ToString("dd MMMM yyyy");
			}
			else
			{
				this._lblToday.Text = "<b>" + this._cldCalendar.SelectedDate.DayOfWeek.ToString() + "</b>";
				this._lblTodayDate.Text = this._cldCalendar.SelectedDate.ToString("dd MMMM yyyy");
			}

			LoadEventsList(this._cldCalendar.SelectedDate);
			LoadTasksList();
		}

		/// <summary>
		/// Builds the first cell of each event row. It shows an icon, then the start time to the
		/// end time, where the end is DateDue plus Duration. For example, DateDue at 9:00 with a
		/// 90-minute duration shows "9:00 - 10:30" in the culture's short time format. Next come
		/// the HTML-encoded subject link and links to related objects.
		/// </summary>
		private void _dgEvents_ItemDataBound(object sender, System.Web.UI.WebControls.DataGridItemEventArgs e)
		{
			if(e.Item.ItemType == ListItemType.AlternatingItem ||e.Item.ItemType == ListItemType.Item )
			{
				Event  evt = (Event)e.Item.DataItem ;

				Image imgEvent = new Image();
				imgEvent.ImageUrl = "~/styles/default/media/but_event_big.gif";
				imgEvent.Width = Unit.Pixel(15);
				imgEvent.Height = Unit.Pixel(15);
				
				LiteralControl ltx = new LiteralControl();
				System.Text.StringBuilder timeSpan = new StringBuilder();
				timeSpan.Append("&nbsp;");
				timeSpan.Append(evt.DateDue.ToShortTimeString());
				timeSpan.Append("&nbsp;-&nbsp;");
				timeSpan.Append(evt.DateDue.AddTicks(evt.Duration.Ticks).ToShortTimeString());
				timeSpan.Append("&nbsp;&nbsp;");
				ltx.Text = timeSpan.ToString();

				e.Item.Cells[0].Controls.Add(imgEvent);
				e.Item.Cells[0].Controls.Add(ltx);
				
				HyperLink  hyEvent = new HyperLink();
				hyEvent.Text = Server.HtmlEncode(evt.Subject);
				hyEvent.NavigateUrl = "./viewevent.aspx?id=" + evt.UniqueID;
				e.Item.Cells[0].Controls.Add(hyEvent);
				
				
				if (evt.RelatedTo.Count > 0)
				{
					e.Item.Cells[0].Controls.Add(new LiteralControl("&nbsp;-&nbsp;"));
					int idx = 0;
					
					foreach (BusinessObject bo in evt.RelatedTo)
					{
						// Related objects the user may not view are skipped, so no link to them is
						// shown.
						if (!UserActions.CanView(this.User, bo)) continue;

						HyperLink  hyRelated = new HyperLink();
						hyRelated.Text = Server.HtmlEncode(bo.DisplayName);
						hyRelated.NavigateUrl = ViewTaskPage.BuildViewBOUrl(bo);
						e.Item.Cells[0].Controls.Add(hyRelated);
						// idx counts the links added. A separator follows a link while idx is
						// below the total number of related objects.
						idx++;
						if(idx  < evt.RelatedTo.Count)
							e.Item.Cells[0].Controls.Add(new LiteralControl("&nbsp;:&nbsp;"));
					}
				}
			}

			
		}

		
		private void _btnAddTask_Click(object sender, EventArgs e)
		{
			Response.Redirect("addedittask.aspx");
		}

		private void _ddlViewsTasks_SelectedIndexChanged(object sender, EventArgs e)
		{
			DropDownList ddl = (DropDownList)sender;

			ActiveUserView = ddl.SelectedItem.Value;
			this.CurrentView.Load(ActiveUserView);
			this._dgTasks.CurrentPageIndex = 0;

			LoadTasksList();
			LoadEventsList(this._cldCalendar.SelectedDate);
		}
		
		private void _dgTasks_ItemDataBound(object sender, DataGridItemEventArgs e)
		{
			if(e.Item.ItemType == ListItemType.AlternatingItem || e.Item.ItemType == ListItemType.Item)
			{
				Task task =(Task)e.Item.DataItem;

				// A task is overdue when it has a due date that is more than a day before now and
				// its status does not mean completed. For example, a task due 30 hours ago and
				// still open gets the overdue style, while one due 20 hours ago does not.
				if(task.DateDue > DateTime.MinValue)
					if(task.DateDue < DateTime.Now.AddDays(-1) &&  !TaskStatusValuesManager.MeansCompleted(task.Status))
						e.Item.CssClass = "overdueTask";

				// Completed tasks have their close link hidden, since there is nothing left to
				// close.
				if(TaskStatusValuesManager.MeansCompleted(task.Status))
				{
					LinkButton lbtClose = (LinkButton)e.Item.FindControl("_lbtClose");
					if (lbtClose != null) lbtClose.Visible = false;
				}

				Image imgPriority = (Image)e.Item.FindControl("_imgPriority");
			
				// Low and high priorities get an icon. Any other priority hides the image.
				if(imgPriority != null)
					if(TaskPriorityValuesManager.MeansLow(task.Priority))
						imgPriority.ImageUrl = "./styles/default/media/priority_low.gif";
					else if(TaskPriorityValuesManager.MeansHigh(task.Priority))
						imgPriority.ImageUrl = "./styles/default/media/priority_high.gif";
					else
						imgPriority.Visible = false;
				// Related-object links go into the fourth cell, separated as in the events grid,
				// and skip objects the user may not view.
				if (task.RelatedTo.Count > 0)
				{
					int idx = 0;
					
					foreach (BusinessObject bo in task.RelatedTo)
					{
						if (!UserActions.CanView(this.User, bo)) continue;
						HyperLink  hyRelated = new HyperLink();
						hyRelated.Text = Server.HtmlEncode(bo.DisplayName);
						hyRelated.NavigateUrl = ViewTaskPage.BuildViewBOUrl(bo);
						e.Item.Cells[3].Controls.Add(hyRelated);
						idx++;
						if(idx  < task.RelatedTo.Count)
							e.Item.Cells[3].Controls.Add(new LiteralControl("&nbsp;:&nbsp;"));
					}
				}
				
				// An unset due date leaves the fifth cell as bound rather than showing
				// DateTime.MinValue.
				if (!task.DateDue.Equals(DateTime.MinValue))
					e.Item.Cells[4].Text = task.DateDue.ToShortDateString(); 
				
			}
			else if (e.Item.ItemType == ListItemType.Header)
			{
				TableCell tc = null;
				CRMWebResourceManager resManager = this.Resources;

				tc = e.Item.Cells[2];
				if(tc != null)
					tc.Text = "&nbsp;" + resManager.GetString("Header.Activity.Subject");

				tc = e.Item.Cells[3];
				if(tc != null)
					tc.Text = "&nbsp;" + resManager.GetString("Header.Activity.RelatedTo");

				tc = e.Item.Cells[4];
				if(tc != null)
					tc.Text = "&nbsp;" + resManager.GetString("Header.Activity.DateDue");
			}
		}


		#region Methods 
		/// <summary>
		/// The command argument is the task's key. The task is marked with the completed status
		/// value, saved, and both grids are reloaded to show the change.
		/// </summary>
		public void CloseItem_Command(Object sender, System.Web.UI.WebControls.CommandEventArgs e)
		{
			try
			{
				Task task = new Task(User,e.CommandArgument.ToString());
				task.Status = TaskStatusValuesManager.CompletedValue;
				task.Save();
			}
			catch(Exception ex)
			{
				throw ex;
			}

			LoadEventsList(this._cldCalendar.SelectedDate);
			LoadTasksList();
		}
		#endregion

		#region Constants

		private static readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
	
		#endregion

		/// <summary>
		/// Stored in session and defaulting to today on first read. The value is read back by
		/// turning it to text and parsing it again.
		/// </summary>
		private DateTime SelectedDate
		{
			get
			{
				if(this.Session["SelectedDate"] == null)
					this.Session["SelectedDate"] = DateTime.Today;

				return DateTime.Parse(this.Session["SelectedDate"].ToString());
			}

			set { Session["SelectedDate"] = value;}
		}

		/// <summary>
		/// The key of the chosen task view, kept in session. It is an empty string until a view has
		/// been stored.
		/// </summary>
		private string ActiveUserView 
		{
			get 
			{
				object obj =this.Session["TASKS_ACTIVE_USERVIEW"];
				return (obj == null) ? string.Empty : (string)obj;
			}
			set
			{
				this.Session["TASKS_ACTIVE_USERVIEW"] = value;
			}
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
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this._cldCalendar.DefaultViewChanged += new Telerik.WebControls.Base.Calendar.Events.DefaultViewChangedEventHandler(this._cldCalendar_DefaultViewChanged);
			this._cldCalendar.SelectionChanged += new Telerik.WebControls.Base.Calendar.Events.SelectedDatesEventHandler(this._cldCalendar_SelectionChanged);
			this._btnAddEvent.Click += new System.EventHandler(this._btnAddEvent_Click);
			this._btnAddTask.Click += new System.EventHandler(this._btnAddTask_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		
	
	}
}
