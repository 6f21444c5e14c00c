/*
 * An administrator-only page for editing one page layout, chosen by the "id" request value. On the
 * first request it gets the layout, taking the editor control's copy when its ID matches and
 * otherwise building one for the current user. It then shows the layout's BOType image and
 * localized name and hands the layout to the editor. The editor's Save, SaveAndNew and Cancel
 * events, wired in InitializeComponent, save the layout and redirect.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using mivilio.CRM.UO;
using mivilio.CRM.Web.UserControls;
using mivilio.CRM.Web.utils;
using mivilio.CRM.Security;
using mivilio.CRM.Web.UI;

namespace mivilio.CRM.Web
{
	public class AddEditPageLayoutPage : alsaLixPage
	{
		protected System.Web.UI.WebControls.Image _imgBO;
		protected System.Web.UI.WebControls.Label _lblBOType;
		protected System.Web.UI.WebControls.Label _lblBOLayout ;
		protected mivilio.CRM.Web.UserControls.AddEditPageLayoutControl _editor;

		private void Page_Load(object sender, System.EventArgs e)
		{
			// Redirect ends the response by default, so an anonymous user never reaches the
			// administrator check.
			if(!User.Identity.IsAuthenticated)
				Response.Redirect("~/user/logon.aspx");
			((mivilio.CRM.Security.ICRMUser) User).CheckIsAdministrator();
			
			// Turning off caching keeps the browser from showing stale layout data after an edit.
			Response.Cache.SetCacheability(HttpCacheability.NoCache);
			// Data loads only on the first request; on a postback the editor keeps its own state.
			if(!IsPostBack)
			{
				string _plID = Request["id"];
				if(_plID == null || _plID == string.Empty)
					throw new ArgumentNullException("plID", "You must specify a page layout ID!");

				PageLayout _pl = null;
				
				if(_editor.PageLayout != null && _editor.PageLayout.UniqueID == _plID)
					_pl = _editor.PageLayout;
				else
					_pl = new PageLayout(((mivilio.CRM.Security.ICRMUser) User), _plID);

				_imgBO.ImageUrl = CommonFunctions.getBOImageBig(_pl.BOType);
				_lblBOType.Text = Resources.GetString(_pl.BOType.Name);
				_editor.LoadData(_pl);
			}
		}

		#region Web Form Designer generated code
		/// <summary>
		/// InitializeComponent runs before base.OnInit, so Page_Load and the editor handlers are
		/// attached before those events fire.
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
			this._editor.Save += new AddEditPageLayoutControl.AddEditPageLayoutEventHandler(this._editor_Save);
			this._editor.SaveAndNew += new AddEditPageLayoutControl.AddEditPageLayoutEventHandler(_editor_SaveAndNew);
			this._editor.Cancel += new EventHandler(this._editor_Cancel);
			this.Load += new EventHandler(this.Page_Load);
		}
		#endregion

		private void _editor_Save(object sender, AddEditPageLayoutControl.AddEditPageLayoutEventArgs e)
		{
			if(e.PageLayout != null)
				e.PageLayout.Save();
		}


		private void _editor_SaveAndNew(object sender, mivilio.CRM.Web.UserControls.AddEditPageLayoutControl.AddEditPageLayoutEventArgs e)
		{
			if(e.PageLayout != null)
				e.PageLayout.Save();

			// The BOType name carries over, so the next new layout starts with the same type.
			Response.Redirect("~/admin/layout/newpl.aspx?bot=" + e.PageLayout.BOType.Name);
		}

		private void _editor_Cancel(object sender, System.EventArgs e)
		{
			Response.Redirect("~/default.aspx");
		}
	}
}
