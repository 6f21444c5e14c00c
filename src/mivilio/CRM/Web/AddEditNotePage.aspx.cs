/*
 * Creates a new note or edits an existing one, linking it to one business object. On first load,
 * the object's type and id come from the "bot" and "boid" query values or from the note's first
 * related object, and they are kept in hidden fields. When an "id" query value is present, the
 * note is loaded, checked and cached in session, and its id is kept in view state. On save,
 * SaveNote builds or reuses the note, links it to the object in the hidden fields and saves it.
 * Cancel returns to the previous page.
 */
namespace mivilio.CRM.Web
{
	using System;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using mivilio.CRM.Data;
	using mivilio.CRM.Data.Exceptions;
	using mivilio.CRM.Web.UI;
	using mivilio.CRM.Web.UI.Controls;
	using mivilio.CRM.Web.utils;
	/// <summary>
	/// Summary description for addnote.
	/// </summary>
	public class AddEditNotePage : alsaLixPage
	{
		protected Label _lbNote;
		protected Label _lblNoteName;
		protected Label _lblNoteInformation;
		protected Label lblSubject;
		protected Telerik.WebControls.RadTextBox _txtSubject;
		protected RequiredFieldValidator vldSubject;
		protected Label _lblDescription;
		protected Telerik.WebControls.RadTextBox _txtDescription;
		protected Button _btnSave;
		protected Button _btnCancel;

		protected HtmlInputHidden _hdnboID;
		protected HtmlInputHidden _hdnboT;
		protected RequiredFieldValidator _vldSubject;
		protected Label lblDescription;
		protected Error _errControl;

		string SaveNote()
		{
			ValidatePage(_errControl);
			if (IsValid)
			{
				// The session note is reused only when its id matches the one in view state. With
				// no id, a new note is created; a missing or different session note is reloaded
				// from the id.
				Note nt = Note;
				string editId = ViewState["ID"] as string;
				if (editId == null)
					nt = new Note(User);
				else if (nt == null || nt.UniqueID != editId)
					nt = new Note(User, editId);

				nt.Subject = _txtSubject.Text.Trim();
				nt.Description = _txtDescription.Text;
				// The old links are cleared so a saved note ends up linked only to the object
				// named by the hidden type and id fields.
				nt.RelatedTo.Clear();

				try
				{
					UserActions.CheckCanAccess(User, _hdnboT.Value);
					// The hidden type value is joined to the namespace, so a value T becomes
					// "mivilio.CRM.Data.T".
					BusinessObject bo =  BusinessObject.GetBusinessObject(User, @"mivilio.CRM.Data." + _hdnboT.Value, _hdnboID.Value);
					// Edit rights on the related object are needed only when editing; adding a new
					// note needs access rights alone.
					if (editId != null)
						UserActions.CheckCanEdit(User, bo);
					nt.RelatedTo.Add(bo);
				}
				catch(Exception ex)
				{
					throw ex;
				}
				try
				{
					nt.Save();
				}
				catch(InvalidVersionException)
				{
					_errControl.Errors.Add(new ErrorMessage(string.Format(Resources.GetString("ErrorMessage.VersionAltered.Text"), Request.Url)));
					return string.Empty;
				}

				return nt.UniqueID;
			}
			return string.Empty;
		}

		private void Page_Load(object sender, System.EventArgs e)
		{
			// A Response.Redirect with one argument ends the response, so anonymous users never
			// reach the loading code below.
			if (!User.Identity.IsAuthenticated)
				Response.Redirect("./user/logon.aspx");
	
			BusinessObject bo = null;
			string boT, boID;
			if (!IsPostBack)
			{
				_lblNoteName.Text = Resources.GetString("AddEditNotePage.NewNote.Text");
				boT = Request["bot"];
				boID = Request["boid"];
				// Both query values must be non-blank. They are copied into hidden fields so they
				// are still there on postback.
				if (boT != null && boT.Trim().Length > 0
					&& boID != null && boID.Trim().Length > 0)
				{
					_hdnboID.Value = boID;
					_hdnboT.Value = boT;
					UserActions.CheckCanAccess(User, Request["bot"]);
					bo = BusinessObject.GetBusinessObject(User, BusinessObject.GetBOType(boT), boID);
				}
			}

			if (!IsPostBack)
				Note = null;
			string id = Request["id"];
			if (!IsPostBack && id != null)
			{
				//edit
				ViewState["ID"] = id;
				Note nt = new Note(User, id);
				if (nt.IsDeleted)
					throw new Exception(Resources.GetString("ErrorMessage.AccessDeletedObject.Text"));
				Note = nt;
				// If the object came from the query, edit rights are checked on that object;
				// otherwise they are checked on every object the note is related to.
				if (bo != null)
					UserActions.CheckCanEdit(User, bo);
				else
				{
					foreach (BusinessObject bo1 in nt.RelatedTo)
						UserActions.CheckCanEdit(User, bo1);
				}
				_lblNoteName.Text = Server.HtmlEncode(nt.DisplayName);
				_txtSubject.Text = nt.Subject;
				_txtDescription.Text = nt.Description;

				// The first related object replaces the hidden fields. Its runtime class name
				// becomes the type value that SaveNote prefixes with the namespace.
				if (nt.RelatedTo.Count > 0)
				{
					IBusinessObject o = (IBusinessObject)nt.RelatedTo[0];
					_hdnboID.Value = o.UniqueID;
					_hdnboT.Value = o.GetType().Name;
				}
			}
		}

		private void _btnSave_Click(object sender, System.EventArgs e)
		{
			string noteId = SaveNote();
			// An empty id means validation failed or there was a version conflict, so the page
			// stays open with its errors.
			if (noteId.Length > 0)
				Response.Redirect(@"viewnote.aspx?id=" + noteId);
		}

		private void _btnCancel_Click(object sender, System.EventArgs e)
		{
			if(ViewState["ID"] != null)
				goToLastPage("viewnote.aspx?id=" + (string)ViewState["ID"]);
			else
				goToLastPage("default.aspx");
		}

		#region Session Values
		/// <summary>
		/// The note is cached in session under a fixed key, which lets Page_Load and SaveNote share
		/// it across postbacks.
		/// </summary>
		private Note Note
		{
			get { return Session["OPENED_NOTE"] as Note; }
			set { Session["OPENED_NOTE"] = value; }
		}
		#endregion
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
			this._btnSave.Click += new EventHandler(_btnSave_Click);
			this._btnCancel.Click += new EventHandler(_btnCancel_Click);
			this.Load += new EventHandler(Page_Load);
		}
		#endregion
	}
}
