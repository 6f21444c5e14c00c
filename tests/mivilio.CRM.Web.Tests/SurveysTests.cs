/*
 * Exercises the survey pages of the running test site: adding, editing, cloning, deleting and
 * listing surveys, adding and editing their questions, listing responses and running the mass
 * e-mail wizard for surveys and responses. Each test logs on as administrator through CRMSite,
 * drives the pages with SiteClient, and reads results back from the database with CRMSite.Scalar.
 * Records are found again by names and subjects from CRMSite.Unique, so tests can rerun against
 * the same database. AddSurvey and AddQuestion leave the client on the page the save leads to,
 * which later steps of a test depend on.
 */
using System;
using System.Collections.Specialized;
using System.Text.RegularExpressions;
using Xunit;

namespace mivilio.CRM.Web.Tests
{
	/// <summary>
	/// Surveys, their questions and responses through the running test copy of the site.
	/// </summary>
	public class SurveysTests
	{
		/// <summary>Adds a survey through addeditSurvey.aspx and returns its id.</summary>
		static string AddSurvey(SiteClient site, string name)
		{
			site.Get("/addeditSurvey.aspx");
			CRMSite.Submit(site, CRMSite.Form("_txtSurveyName", name, "_txtDescription", "How do you like us?", "_btnSave", "Save"));
			// The id is found by name afterwards, so the lookup relies on the name telling this
			// survey apart; tests pass names from CRMSite.Unique.
			return (string)CRMSite.Scalar("SELECT uniqueID FROM Surveys WHERE name = @p", name);
		}

		/// <summary>Adds a question to a survey from the survey's page and returns its id.</summary>
		static string AddQuestion(SiteClient site, string surveyID, string subject)
		{
			site.Get("/viewSurvey.aspx?id=" + surveyID);
			// The new-question button on the survey page must lead to addeditquestion.aspx,
			// asserted next, before the question form is posted.
			CRMSite.Submit(site, CRMSite.Form("_questions$_btnAddQuestion", "New Question"));
			Assert.Equal("/addeditquestion.aspx", site.Url.AbsolutePath);
			// Type "3" with a pipe-separated description; QuestionIsAddedToTheSurveyAndViewed
			// expects this type to be shown as "Choise".
			CRMSite.Submit(site, CRMSite.Form("_txtSubject", subject, "_ddlQuestionTypes", "3", "_txtDescription", "Good|Fair|Poor", "_btnSave", "Save"));
			return (string)CRMSite.Scalar("SELECT uniqueID FROM SurveyQuestions WHERE subject = @p", subject);
		}

		[Fact]
		public void SurveyIsAddedViewedAndListed()
		{
			SiteClient site = CRMSite.Administrator();
			string name = CRMSite.Unique("Survey");
			string id = AddSurvey(site, name);

			Assert.NotNull(id);
			Assert.Equal("/viewSurvey.aspx", site.Url.AbsolutePath);
			// After saving, the client is on the new survey's view page.
			Assert.Contains("<span id=\"_lblSurveyName\">" + name + "</span>", site.Html);
			Assert.Contains("<span id=\"_lblDescription\">How do you like us?</span>", site.Html);
			site.Get("/Surveys.aspx");
			Assert.Contains("href=\"viewSurvey.aspx?id=" + id + "\">" + name + "</a>", site.Html);
		}

		[Fact]
		public void SurveyIsEditedWithItsNameLoaded()
		{
			SiteClient site = CRMSite.Administrator();
			string name = CRMSite.Unique("Edited survey");
			string id = AddSurvey(site, name);

			site.Get("/addeditSurvey.aspx?id=" + id);
			// The edit page must come up with the stored name already in the name box.
			Assert.Contains("value=\"" + name + "\"", site.Html);
			// Only the description is posted; the name that stays in the database must be the
			// loaded one.
			CRMSite.Submit(site, CRMSite.Form("_txtDescription", "Changed", "_btnSave", "Save"));

			Assert.Equal("/viewSurvey.aspx", site.Url.AbsolutePath);
			Assert.Equal(name, CRMSite.Scalar("SELECT name FROM Surveys WHERE uniqueID = @p", id));
			Assert.Equal("Changed", CRMSite.Scalar("SELECT description FROM Surveys WHERE uniqueID = @p", id));
		}

		[Fact]
		public void ClonedSurveyIsANewSurvey()
		{
			SiteClient site = CRMSite.Administrator();
			string name = CRMSite.Unique("Original survey");
			string id = AddSurvey(site, name);

			// The clone button is posted from the view page AddSurvey left the client on, and must
			// open the edit form.
			CRMSite.Submit(site, CRMSite.Form("_btnClone", "Clone"));
			Assert.Equal("/addeditSurvey.aspx", site.Url.AbsolutePath);
			// Only a new name is posted; the copy's description must come from the clone form.
			CRMSite.Submit(site, CRMSite.Form("_txtSurveyName", name + " copy", "_btnSave", "Save"));

			string copy = (string)CRMSite.Scalar("SELECT uniqueID FROM Surveys WHERE name = @p", name + " copy");
			Assert.NotNull(copy);
			Assert.NotEqual(id, copy);
			Assert.Equal(name, CRMSite.Scalar("SELECT name FROM Surveys WHERE uniqueID = @p", id));
			// (CRMSite.Submit posts a text area with the line break that opens it, which browsers leave out)
			Assert.Equal("How do you like us?", ((string)CRMSite.Scalar("SELECT description FROM Surveys WHERE uniqueID = @p", copy)).Trim());
		}

		[Fact]
		public void SurveyWithoutNameIsRefused()
		{
			SiteClient site = CRMSite.Administrator();
			site.Get("/addeditSurvey.aspx");
			CRMSite.Submit(site, CRMSite.Form("_txtSurveyName", "", "_txtDescription", "Nameless survey", "_btnSave", "Save"));

			Assert.Equal("/addeditSurvey.aspx", site.Url.AbsolutePath);
			Assert.Contains("The survey name is required.", site.Html);
			// The description is the only way to look for the refused survey, since it has no
			// name.
			Assert.Null(CRMSite.Scalar("SELECT uniqueID FROM Surveys WHERE description = @p", "Nameless survey"));
		}

		[Fact]
		public void SurveyIsDeletedFromTheList()
		{
			SiteClient site = CRMSite.Administrator();
			string id = AddSurvey(site, CRMSite.Unique("Deleted survey"));

			site.Get("/Surveys.aspx");
			// Same one-row regex as in LogonTests: group 1 is the postback target of the Del link
			// in the row linking to this survey.
			Match delete = Regex.Match(site.Html, "__doPostBack\\(&#39;(_dgSurveys\\$ctl\\d+\\$_lbtDelete)&#39;,&#39;&#39;\\)\">Del</a>(?:(?!</tr>).)*viewSurvey\\.aspx\\?id=" + id, RegexOptions.Singleline);
			Assert.True(delete.Success);
			site.Click(delete.Groups[1].Value, new NameValueCollection());

			Assert.Null(CRMSite.Scalar("SELECT uniqueID FROM Surveys WHERE uniqueID = @p", id));
			// The postback's answer, the list again, must no longer link to the deleted survey.
			Assert.DoesNotContain("viewSurvey.aspx?id=" + id, site.Html);
		}

		[Fact]
		public void QuestionIsAddedToTheSurveyAndViewed()
		{
			SiteClient site = CRMSite.Administrator();
			string name = CRMSite.Unique("Question survey");
			string surveyID = AddSurvey(site, name);
			string subject = CRMSite.Unique("How was the service?");
			string id = AddQuestion(site, surveyID, subject);

			Assert.NotNull(id);
			Assert.Equal(surveyID, CRMSite.Scalar("SELECT surveyID FROM SurveyQuestions WHERE uniqueID = @p", id));
			Assert.Equal("/viewQuestion.aspx", site.Url.AbsolutePath);
			Assert.Contains("<span id=\"_lblSurveyName\">" + name + "</span>", site.Html);
			Assert.Contains("<span id=\"_lblQuestionType\">Choise</span>", site.Html);
			site.Get("/viewSurvey.aspx?id=" + surveyID);
			Assert.Contains("viewQuestion.aspx?id=" + id + "\">" + subject + "</a>", site.Html);

			// a survey and question of another user show their owner
			string owner = Guid.NewGuid().ToString();
			// @p0 is used for both the logon and the uniqueID of a new inactive user, who then
			// becomes owner of the question and the survey.
			RecordPagesTests.Execute("INSERT INTO securityUsers (firstName, lastName, logonID, email, uniqueID, isActive, password) VALUES (N'Quinn', N'Asker', @p0, N'', @p0, 0, N''); " +
				"UPDATE SurveyQuestions SET ownerID = @p0 WHERE uniqueID = @p1; UPDATE Surveys SET ownerID = @p0 WHERE uniqueID = @p2", owner, id, surveyID);
			site.Get("/viewQuestion.aspx?id=" + id);
			// The owner label shows the owner's first and last name, not the id.
			Assert.Contains("<span id=\"_lblOwner\">Quinn Asker</span>", site.Html);
			site.Get("/viewSurvey.aspx?id=" + surveyID);
			Assert.Contains("<span id=\"_lblOwner\">Quinn Asker</span>", site.Html);
		}

		[Fact]
		public void EditedQuestionKeepsItsSurvey()
		{
			SiteClient site = CRMSite.Administrator();
			string surveyID = AddSurvey(site, CRMSite.Unique("Kept survey"));
			string id = AddQuestion(site, surveyID, CRMSite.Unique("Would you come back?"));

			site.Get("/addeditquestion.aspx?id=" + id);
			// Only the type is changed; the survey link must survive the save.
			CRMSite.Submit(site, CRMSite.Form("_ddlQuestionTypes", "0", "_btnSave", "Save"));

			Assert.Equal("/viewQuestion.aspx", site.Url.AbsolutePath);
			Assert.Equal(0, Convert.ToInt32(CRMSite.Scalar("SELECT type FROM SurveyQuestions WHERE uniqueID = @p", id)));
			Assert.Equal(surveyID, CRMSite.Scalar("SELECT surveyID FROM SurveyQuestions WHERE uniqueID = @p", id));
		}

		[Fact]
		public void QuestionWithoutTextIsRefused()
		{
			SiteClient site = CRMSite.Administrator();
			string surveyID = AddSurvey(site, CRMSite.Unique("Refusing survey"));
			site.Get("/viewSurvey.aspx?id=" + surveyID);
			// Opens the question form from the survey page so the new question belongs to this
			// survey.
			CRMSite.Submit(site, CRMSite.Form("_questions$_btnAddQuestion", "New Question"));
			CRMSite.Submit(site, CRMSite.Form("_txtSubject", "", "_btnSave", "Save"));

			Assert.Equal("/addeditquestion.aspx", site.Url.AbsolutePath);
			Assert.Contains("The question is required.", site.Html);
			// No question at all may exist for this survey after the refusal.
			Assert.Null(CRMSite.Scalar("SELECT uniqueID FROM SurveyQuestions WHERE surveyID = @p", surveyID));
		}

		[Fact]
		public void DeletedQuestionLeadsBackToItsSurvey()
		{
			SiteClient site = CRMSite.Administrator();
			string surveyID = AddSurvey(site, CRMSite.Unique("Shrinking survey"));
			string id = AddQuestion(site, surveyID, CRMSite.Unique("Anything else?"));

			// AddQuestion left the client on the question's view page, so this is that page's
			// delete button.
			CRMSite.Submit(site, CRMSite.Form("_btnDelete", "Delete"));

			Assert.Equal("/viewSurvey.aspx", site.Url.AbsolutePath);
			// The redirect must carry exactly the survey's id as its query.
			Assert.Equal("id=" + surveyID, site.Url.Query.TrimStart('?'));
			Assert.Null(CRMSite.Scalar("SELECT uniqueID FROM SurveyQuestions WHERE uniqueID = @p", id));
		}

		[Fact]
		public void ResponsesShowTheirSurvey()
		{
			SiteClient site = CRMSite.Administrator();
			string name = CRMSite.Unique("Answered survey");
			string surveyID = AddSurvey(site, name);
			string id = Guid.NewGuid().ToString();
			// The response is written directly; Scalar is used only to run the insert.
			CRMSite.Scalar("INSERT INTO SurveyResponses (uniqueID, surveyID, createDate, updateDate) VALUES (N'" + id + "', @p, GETDATE(), GETDATE())", surveyID);

			site.Get("/Responses.aspx");
			// Newlines are replaced because '.' in this pattern does not cross them; the survey
			// link and the survey name must sit in the same table row.
			Assert.Matches("viewSurvey\\.aspx\\?id=" + surveyID + "\">Survey</a>(?:(?!</tr>).)*" + name, site.Html.Replace("\n", " "));
		}

		[Fact]
		public void MassEmailOfSurveysAndResponsesGoesThroughItsSteps()
		{
			SiteClient site = CRMSite.Administrator();
			// The template id made here is chosen in step three of both wizard runs.
			string template = EmailTests.AddTemplate(site, CRMSite.Unique("Survey news"), "Our survey", "Thank you");
			string name = CRMSite.Unique("Mailed survey");
			string surveyID = AddSurvey(site, name);
			// One response row so the responses list has something to mail.
			CRMSite.Scalar("INSERT INTO SurveyResponses (uniqueID, surveyID, createDate, updateDate) VALUES (N'" + Guid.NewGuid() + "', @p, GETDATE(), GETDATE())", surveyID);
			// Each entry is a list page, the label of its view in the wizard, and the value posted
			// to choose that view.
			foreach (string[] list in new string[][] { new string[] { "/Surveys.aspx", "All surveys", "5b1f0c7e-2d4a-4c2e-9a51-6f3e1d2c8a01" },
				new string[] { "/Responses.aspx", "All responses", "5b1f0c7e-2d4a-4c2e-9a51-6f3e1d2c8a02" } })
			{
				site.Get(list[0]);
				// The wizard URL is taken from the list page's mass e-mail link rather than built
				// by hand.
				site.Get(Regex.Match(site.Html, "id=\"_hlkMassEmail\"[^>]*href=\"([^\"]*)\"").Groups[1].Value);
				Assert.Contains(">" + list[1] + "</label>", site.Html);
				CRMSite.Submit(site, CRMSite.Form("_rdlStep1Views", list[2], "_btnNext", "Next >"));
				// The second step must show the target checkboxes before moving on.
				Assert.Contains("_chkSelTarget", site.Html);
				CRMSite.Submit(site, CRMSite.Form("_btnNext", "Next >"));
				CRMSite.Submit(site, CRMSite.Form("_rdlStep3Templates", template, "_chkStep3BCC", null, "_btnNext", "Next >"));
				CRMSite.Submit(site, CRMSite.Form("_btnNext", "Next >"));
				// Five posts in all: view, targets, template, one more step, then send.
				CRMSite.Submit(site, CRMSite.Form("_btnSend", "Send"));
				Assert.Contains("The e-mails have been sent.", site.Html);
			}
		}
	}
}
