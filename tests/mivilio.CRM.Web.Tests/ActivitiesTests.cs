/*
 * xUnit tests that drive the CRM site's activity pages over HTTP as an administrator and check
 * both the returned HTML and the database rows. Each test makes its own records under
 * CRMSite.Unique names and finds them again with CRMSite.Scalar lookups by those names. Forms go
 * through CRMSite.Submit, or through the local Submit when the page carries record-picker hidden
 * inputs whose values must be posted back. The MailServer class fixture is shared by all the tests
 * of the class and lets the notification test read the mails the site sent.
 */
using System;
using System.Collections.Specialized;
using System.Text.RegularExpressions;
using System.Web;
using Xunit;

namespace mivilio.CRM.Web.Tests
{
	/// <summary>
	/// Activities through the running test copy of the site: events, the calendar, logging an activity, the open and
	/// completed activities of a record, tasks, notes.
	/// </summary>
	public class ActivitiesTests : IClassFixture<MailServer>
	{
		/// <summary>
		/// Shared for the whole class through IClassFixture; only AssignedUserIsNotifiedOfANewTask
		/// reads it.
		/// </summary>
		readonly MailServer _mail;

		public ActivitiesTests(MailServer mail)
		{
			_mail = mail;
		}

		/// <summary>
		/// Posts the form as CRMSite.Submit does, with the hidden inputs whose attributes SiteClient.PostBack does not
		/// read in their order (the record pickers' ids: name, id, type, value).
		/// </summary>
		static string Submit(SiteClient site, NameValueCollection changes)
		{
			// The caller's entries win, since a hidden field is copied only when changes holds no
			// value under its name. Values are HTML-decoded because the page writes them encoded,
			// so &amp; is posted back as &.
			foreach (Match m in Regex.Matches(site.Html, "<input name=\"([^\"]*)\" id=\"[^\"]*\" type=\"hidden\" value=\"([^\"]*)\""))
				if (changes[m.Groups[1].Value] == null)
					changes[m.Groups[1].Value] = HttpUtility.HtmlDecode(m.Groups[2].Value);
			return CRMSite.Submit(site, changes);
		}

		/// <summary>Adds a case through addeditcase.aspx and returns its id.</summary>
		static string AddCase(SiteClient site)
		{
			// The unique subject lets the SQL lookup find exactly the case just saved.
			string subject = CRMSite.Unique("Activities of");
			site.Get("/addeditcase.aspx");
			CRMSite.Submit(site, CRMSite.Form("_txtSubject", subject, "_btnSave", "Save"));
			return (string)CRMSite.Scalar("SELECT uniqueID FROM cases WHERE subject = @p", subject);
		}

		/// <summary>Adds an event of the case through addeditevent.aspx?bot=Case&amp;boid= and returns its id.</summary>
		static string AddEvent(SiteClient site, string caseID, string subject, DateTime when)
		{
			site.Get("/addeditevent.aspx?bot=Case&boid=" + caseID);
			// The date picker takes the month/day/year form and _txtTimeDue the ISO local
			// date-time form. The duration is fixed at 1 hour 30 minutes, so every event made here
			// ends 90 minutes after it starts.
			Submit(site, CRMSite.Form("_txtSubject", subject, "_txtLocation", "Main office", "_ddlType", "Meeting",
				"_datePicker$_txtDate", when.ToString("MM/dd/yyyy"), "_txtTimeDue", when.ToString("yyyy-MM-dd'T'HH:mm"),
				"_ddlDurationHours", "1", "_ddlDurationMinutes", "30", "_btnSave", "Save"));
			return (string)CRMSite.Scalar("SELECT uniqueID FROM events WHERE subject = @p", subject);
		}

		[Fact]
		public void EventIsAddedToACaseAndShown()
		{
			SiteClient site = CRMSite.Administrator();
			string caseID = AddCase(site);
			string subject = CRMSite.Unique("On-site visit");
			// Tomorrow at 14:30 plus the 90-minute duration from AddEvent gives the 2:30 PM to
			// 4:00 PM range checked below.
			string id = AddEvent(site, caseID, subject, DateTime.Today.AddDays(1).AddHours(14).AddMinutes(30));

			Assert.Equal("/viewevent.aspx", site.Url.AbsolutePath);
			Assert.Contains("<span id=\"_lblSubject\">" + subject + "</span>", site.Html);
			Assert.Contains("2:30 PM&nbsp;-&nbsp;4:00 PM", site.Html);
			Assert.Contains("vbo.aspx?bot=Case&amp;id=" + caseID + "\">", site.Html);
			// The event is linked to the case through bo2bo, with the case id as masterBOGUID and
			// the event id as slaveBOGUID.
			Assert.Equal(id, CRMSite.Scalar("SELECT slaveBOGUID FROM bo2bo WHERE masterBOGUID = @p", caseID));

			site.Get("/viewcase.aspx?id=" + caseID);
			// Searching only from _activityOpen onward checks that the event appears among the
			// case's open activities, not just anywhere on the page.
			Assert.Contains(">" + subject + "</a>", site.Html.Substring(site.Html.IndexOf("_activityOpen")));
		}

		[Fact]
		public void EventIsEditedAndAStaleOneIsReported()
		{
			// Two administrator sessions work on the same event, and the first opens its edit form
			// before the second saves, so the first session's later save carries stale data.
			SiteClient first = CRMSite.Administrator();
			string id = AddEvent(first, AddCase(first), CRMSite.Unique("Review"), DateTime.Today.AddHours(9));
			first.PostBack(CRMSite.Form("_btnEdit", "Edit"));
			Assert.Equal("/addeditevent.aspx", first.Url.AbsolutePath);
			Assert.Contains("value=\"Main office\"", first.Html);

			SiteClient second = CRMSite.Administrator();
			second.Get("/addeditevent.aspx?id=" + id);
			CRMSite.Submit(second, CRMSite.Form("_txtLocation", "Room 2", "_btnSave", "Save"));
			Assert.Equal("Room 2", CRMSite.Scalar("SELECT location FROM events WHERE uniqueID = @p", id));
			// Duration is stored in ticks, and the 1 hour 30 minutes from AddEvent is 90 minutes.
			Assert.Equal(TimeSpan.FromMinutes(90).Ticks, CRMSite.Scalar("SELECT duration FROM events WHERE uniqueID = @p", id));

			// The stale save is refused: the first session stays on the edit page with the
			// conflict message, and the location remains Room 2.
			CRMSite.Submit(first, CRMSite.Form("_txtLocation", "Room 3", "_btnSave", "Save"));
			Assert.Equal("/addeditevent.aspx", first.Url.AbsolutePath);
			Assert.Contains("was changed by another user", first.Html);
			Assert.Equal("Room 2", CRMSite.Scalar("SELECT location FROM events WHERE uniqueID = @p", id));
		}

		[Fact]
		public void EventWithoutSubjectIsRefused()
		{
			SiteClient site = CRMSite.Administrator();
			string location = CRMSite.Unique("Nowhere");
			site.Get("/addeditevent.aspx");
			// An empty subject keeps the browser on the edit page, and the unique location shows
			// that no row was written.
			CRMSite.Submit(site, CRMSite.Form("_txtSubject", "", "_txtLocation", location, "_datePicker$_txtDate", DateTime.Today.ToString("MM/dd/yyyy"),
				"_txtTimeDue", DateTime.Today.AddHours(8).ToString("yyyy-MM-dd'T'HH:mm"), "_btnSave", "Save"));

			Assert.Equal("/addeditevent.aspx", site.Url.AbsolutePath);
			Assert.Null(CRMSite.Scalar("SELECT uniqueID FROM events WHERE location = @p", location));
		}

		[Fact]
		public void CalendarShowsTheEventByDayWeekAndMonth()
		{
			SiteClient site = CRMSite.Administrator();
			string subject = CRMSite.Unique("Calendar");
			// One event is at 10:00 today and one exactly at midnight starting tomorrow, which
			// must fall outside today's daily view.
			AddEvent(site, AddCase(site), subject, DateTime.Today.AddHours(10));
			string midnight = CRMSite.Unique("Midnight");
			AddEvent(site, AddCase(site), midnight, DateTime.Today.AddDays(1));

			site.Get("/EventCalendar.aspx?mode=Daily");
			Assert.Contains("<span id=\"ucEventViewer_lblTimePeriod\">" + DateTime.Today.ToString("M/d/yyyy") + "</span>", site.Html);
			Assert.Contains(">" + subject + "</a>", site.Html);
			Assert.DoesNotContain(">" + midnight + "</a>", site.Html);
			// 10:00 plus the 90-minute duration.
			Assert.Contains("10:00-11:30", site.Html);

			site.Get("/EventCalendar.aspx?mode=Weekly");
			Assert.Contains(DateTime.Today.ToString("dddd, dd MMMM yyyy"), site.Html);
			Assert.Contains(">" + subject + "</a>", site.Html);

			site.Get("/EventCalendar.aspx?mode=Monthly");
			Assert.Contains("<span id=\"ucEventViewer_lblTimePeriod\">" + DateTime.Today.ToString("MMMM, yyyy") + "</span>", site.Html);
			Assert.Contains("viewevent.aspx?id=", site.Html);
			// Year, month and day appear without leading zeros in the Calendar_ViewDay call.
			Assert.Contains("Calendar_ViewDay(&quot;" + DateTime.Today.Year + "&quot;,&quot;" + DateTime.Today.Month + "&quot;,&quot;" + DateTime.Today.Day + "&quot;)", site.Html);
			Assert.DoesNotContain("d:" + DateTime.Today.ToString("yyyyMMdd"), site.Html);
			Assert.Contains("src=\"styles/default/media/but_previous.gif\"", site.Html);

			// a day of the month opens that day (Calendar_ViewDay posts back to the calendar panel)
			site.PostBack(CRMSite.Form("__EVENTTARGET", "ucEventViewer$pnlCalendar", "__EVENTARGUMENT",
				"ViewDay?" + DateTime.Today.Year + "?" + DateTime.Today.Month + "?" + DateTime.Today.Day));
			Assert.Contains("<span id=\"ucEventViewer_lblTimePeriod\">" + DateTime.Today.ToString("M/d/yyyy") + "</span>", site.Html);
			Assert.Contains(">" + subject + "</a>", site.Html);
		}

		[Fact]
		public void ActivityIsLoggedAgainstACase()
		{
			SiteClient site = CRMSite.Administrator();
			string caseID = AddCase(site);
			site.Get("/viewcase.aspx?id=" + caseID);
			// Log an Activity on the case's history panel opens logactivity.aspx with a case
			// picker.
			site.PostBack(CRMSite.Form("_activityHistory$_btnLogActivity", "Log an Activity"));
			Assert.Equal("/logactivity.aspx", site.Url.AbsolutePath);
			Assert.Contains("bopicker.aspx?bot=Case&amp;", site.Html);

			string subject = CRMSite.Unique("Phoned");
			Submit(site, CRMSite.Form("_txtSubject", subject, "_dataPicker$_txtDate", DateTime.Today.ToString("MM/dd/yyyy"), "_btnSave", "Save"));
			// A logged activity is stored as a task with status Completed and is linked to the
			// case through bo2bo, like an event.
			string id = (string)CRMSite.Scalar("SELECT uniqueID FROM tasks WHERE subject = @p", subject);
			Assert.Equal("Completed", CRMSite.Scalar("SELECT status FROM tasks WHERE uniqueID = @p", id));
			Assert.Equal(id, CRMSite.Scalar("SELECT slaveBOGUID FROM bo2bo WHERE masterBOGUID = @p", caseID));

			site.Get("/viewcase.aspx?id=" + caseID);
			// The history panel lists the logged task with a link to its viewtask.aspx page.
			string history = site.Html.Substring(site.Html.IndexOf("_activityHistory"));
			Assert.Contains(">" + subject + "</a>", history);
			Assert.Contains("href=\"viewtask.aspx?id=" + id + "\"", history);

			site.Get("/viewtask.aspx?id=" + id);
			Assert.Contains("<span id=\"_lblSubject\">" + subject + "</span>", site.Html);
			Assert.Contains("<span id=\"_lblStatus\">Completed</span>", site.Html);
		}

		[Fact]
		public void LoggedActivityWithoutSubjectIsRefused()
		{
			SiteClient site = CRMSite.Administrator();
			string description = CRMSite.Unique("No subject");
			site.Get("/logactivity.aspx");
			CRMSite.Submit(site, CRMSite.Form("_txtSubject", "", "_txtDescription", description, "_btnSave", "Save"));

			Assert.Equal("/logactivity.aspx", site.Url.AbsolutePath);
			Assert.Null(CRMSite.Scalar("SELECT uniqueID FROM tasks WHERE description = @p", description));
		}

		[Fact]
		public void OpenActivityOfACaseIsDeleted()
		{
			SiteClient site = CRMSite.Administrator();
			string caseID = AddCase(site);
			string id = AddEvent(site, caseID, CRMSite.Unique("To cancel"), DateTime.Today.AddDays(2).AddHours(9));

			site.Get("/viewcase.aspx?id=" + caseID);
			// Posting the .x and .y coordinates of the image button in grid row ctl02 acts as a
			// click on that row's delete button.
			site.PostBack(CRMSite.Form("_activityOpen$_dgOpenActivities$ctl02$_ibtDel.x", "1", "_activityOpen$_dgOpenActivities$ctl02$_ibtDel.y", "1"));
			// Deleting only sets the flag: isDeleted becomes true, and the open-activities grid
			// shows no rows.
			Assert.Equal(true, CRMSite.Scalar("SELECT isDeleted FROM events WHERE uniqueID = @p", id));
			Assert.Contains("No records to display.", site.Html.Substring(site.Html.IndexOf("_activityOpen")));
		}

		[Fact]
		public void TaskIsAddedToACaseEditedAndDeleted()
		{
			SiteClient site = CRMSite.Administrator();
			string caseID = AddCase(site);
			site.Get("/viewcase.aspx?id=" + caseID);
			// New Task on the open-activities panel opens addedittask.aspx for the case.
			site.PostBack(CRMSite.Form("_activityOpen$_btnAddTask", "New Task"));
			Assert.Equal("/addedittask.aspx", site.Url.AbsolutePath);
			string subject = CRMSite.Unique("Send quote");
			Submit(site, CRMSite.Form("_txtSubject", subject, "_ddlPriority", "High", "_datePicker$_txtDate", DateTime.Today.AddDays(2).ToString("MM/dd/yyyy"), "_btnSave", "Save"));
			string id = (string)CRMSite.Scalar("SELECT uniqueID FROM tasks WHERE subject = @p", subject);
			Assert.Equal("/viewtask.aspx", site.Url.AbsolutePath);
			Assert.Contains("<span id=\"_lblPriority\">High</span>", site.Html);
			Assert.Equal(id, CRMSite.Scalar("SELECT slaveBOGUID FROM bo2bo WHERE masterBOGUID = @p", caseID));

			site.PostBack(CRMSite.Form("_btnEdit", "Edit"));
			Assert.Contains("bopicker.aspx?bot=Case&amp;", site.Html);
			// Saving the edit changes only the status, and the bo2bo link to the case stays in
			// place.
			Submit(site, CRMSite.Form("_ddlStatus", "In Progress", "_btnSave", "Save"));
			Assert.Equal("In Progress", CRMSite.Scalar("SELECT status FROM tasks WHERE uniqueID = @p", id));
			Assert.Equal(id, CRMSite.Scalar("SELECT slaveBOGUID FROM bo2bo WHERE masterBOGUID = @p", caseID));

			// a mail kept as a task shows its markup without its scripts
			RecordPagesTests.Execute("UPDATE tasks SET description = N'<b>Quote</b><script>alert(1)</script>', descriptionFormat = N'html' WHERE uniqueID = @p0", id);
			site.Get("/viewtask.aspx?id=" + id);
			Assert.Contains("<b>Quote</b>", site.Html);
			Assert.DoesNotContain("<script>alert(1)", site.Html);

			site.PostBack(CRMSite.Form("_btnDelete", "Delete"));
			// Deleting from the task page returns to default.aspx and sets the isDeleted flag.
			Assert.Equal("/default.aspx", site.Url.AbsolutePath);
			Assert.Equal(true, CRMSite.Scalar("SELECT isDeleted FROM tasks WHERE uniqueID = @p", id));
		}

		[Fact]
		public void TaskDescriptionIsATextArea()
		{
			SiteClient site = CRMSite.Administrator();
			// Get returns the page HTML, in which the description field must be a textarea rather
			// than a single-line input.
			Assert.Matches("<textarea [^>]*name=\"_txtDescription\"", site.Get("/addedittask.aspx"));
		}

		[Fact]
		public void AssignedUserIsNotifiedOfANewTask()
		{
			SiteClient site = CRMSite.Administrator();
			string subject = CRMSite.Unique("Notified");
			site.Get("/addedittask.aspx");
			// Setting ckEmail to on asks for a notification mail, which the test then looks for
			// among the messages to the administrator's address.
			Submit(site, CRMSite.Form("_txtSubject", subject, "ckEmail", "on", "_btnSave", "Save"));
			string id = (string)CRMSite.Scalar("SELECT uniqueID FROM tasks WHERE subject = @p", subject);

			Assert.Equal("/viewtask.aspx", site.Url.AbsolutePath);
			string message = null;
			// The last message containing the subject line is kept, and it must link to the new
			// task's view page.
			foreach (string m in _mail.MessagesTo("admin@localhost"))
				if (m.IndexOf("New task assigned to you: " + subject) >= 0) message = m;
			Assert.NotNull(message);
			Assert.Contains("/viewtask.aspx?id=" + id, message);
		}

		[Fact]
		public void NoteIsAddedEditedAndDeleted()
		{
			SiteClient site = CRMSite.Administrator();
			string caseID = AddCase(site);
			site.Get("/viewcase.aspx?id=" + caseID);
			site.PostBack(CRMSite.Form("_notes$_btnAddNote", "New Note"));
			Assert.Equal("/addeditnote.aspx", site.Url.AbsolutePath);
			string subject = CRMSite.Unique("Called customer");
			CRMSite.Submit(site, CRMSite.Form("_txtSubject", subject, "_txtDescription", "Will send the logs", "_btnSave", "Save"));
			string id = (string)CRMSite.Scalar("SELECT uniqueID FROM notes WHERE subject = @p", subject);
			Assert.Equal("/viewnote.aspx", site.Url.AbsolutePath);
			Assert.Contains("<span id=\"_lblDescription\">Will send the logs</span>", site.Html);

			site.PostBack(CRMSite.Form("_btnEdit", "Edit"));
			// Saving the edit renames the note, and Cancel on a reopened edit page goes back to
			// viewnote.aspx without saving.
			CRMSite.Submit(site, CRMSite.Form("_txtSubject", subject + " again", "_btnSave", "Save"));
			Assert.Equal(subject + " again", CRMSite.Scalar("SELECT subject FROM notes WHERE uniqueID = @p", id));
			site.Get("/addeditnote.aspx?id=" + id);
			site.PostBack(CRMSite.Form("_btnCancel", "Cancel"));
			Assert.Equal("/viewnote.aspx", site.Url.AbsolutePath);

			site.Get("/viewcase.aspx?id=" + caseID);
			// The case page lists the note under its new subject.
			Assert.Contains(">" + subject + " again</a>", site.Html);
			site.Get("/viewnote.aspx?id=" + id);
			site.PostBack(CRMSite.Form("_btnDelete", "Delete"));
			Assert.Equal("/default.aspx", site.Url.AbsolutePath);
			// Deleting a note sets isDeleted rather than removing the row.
			Assert.Equal(true, CRMSite.Scalar("SELECT isDeleted FROM notes WHERE uniqueID = @p", id));
		}

		[Fact]
		public void NoteWithoutSubjectIsRefused()
		{
			SiteClient site = CRMSite.Administrator();
			string caseID = AddCase(site);
			string description = CRMSite.Unique("No subject");
			// Opening the page with bot=Case and boid ties the note to the case, yet an empty
			// subject still blocks saving.
			site.Get("/addeditnote.aspx?bot=Case&boid=" + caseID);
			CRMSite.Submit(site, CRMSite.Form("_txtSubject", "", "_txtDescription", description, "_btnSave", "Save"));

			Assert.Equal("/addeditnote.aspx", site.Url.AbsolutePath);
			Assert.Null(CRMSite.Scalar("SELECT uniqueID FROM notes WHERE description = @p", description));
		}
	}
}
