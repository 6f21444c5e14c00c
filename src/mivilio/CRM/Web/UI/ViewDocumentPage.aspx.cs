/*
 * Shows a document's properties read-only and offers download, property edit, file replacement and
 * delete. Every request checks access and view rights and attaches a JavaScript confirmation to
 * the delete button. The first load also stores the id and the referring URL in view state, fills
 * the labels, and hides the buttons the user may not use. Edit and replace redirect to epdoc.aspx
 * and repdoc.aspx, and download runs getdoc.aspx within the same request. Delete removes the
 * record and then the file, and returns to the referrer or to the documents list.
 */
#region Using directives

using System;
using System.IO;
using System.Data;
using System.Web.UI.WebControls;

using mivilio.CRM.Web.UI;
using mivilio.CRM.Web.UI.Controls;
using mivilio.CRM.Web.utils;
using mivilio.CRM.Data;
using mivilio.CRM.Security;

#endregion

namespace mivilio.CRM.Web.UI
{
	#region ViewDocumentPage
	
	/// <summary>
	/// Summary description for ViewDocumentPage.
	/// </summary>
	public class ViewDocumentPage : alsaLixPage
	{
		#region Controls

		protected System.Web.UI.WebControls.Label _lblName;
		protected System.Web.UI.WebControls.Label _lblType;
		protected System.Web.UI.WebControls.Label _lblDescription;
		protected System.Web.UI.WebControls.Button _btnEditProperties;
		protected System.Web.UI.WebControls.Button _btnUpdate;
		protected System.Web.UI.WebControls.Label _lblKeywords;
		protected System.Web.UI.WebControls.Label _lblCreatedBy;
		protected System.Web.UI.WebControls.Label _lblCreateDate;
		protected System.Web.UI.WebControls.Label _lblLastModifiedBy;
		protected System.Web.UI.WebControls.Label _lblLastModifiedDate;
		protected System.Web.UI.WebControls.LinkButton _lnkDownload;
		protected System.Web.UI.WebControls.Label _lblDocumentName;
		protected System.Web.UI.WebControls.Label _lblDocument;
		protected System.Web.UI.WebControls.Label lblName;
		protected System.Web.UI.WebControls.Label lblCreatedBy;
		protected System.Web.UI.WebControls.Label lblOpen;
		protected System.Web.UI.WebControls.Label lblKeywords;
		protected System.Web.UI.WebControls.Label lblDescription;
		protected System.Web.UI.WebControls.Label lblType;
		protected System.Web.UI.WebControls.Label lblModifiedBy;
		protected System.Web.UI.WebControls.Label _lblDocumentDetail;
		protected System.Web.UI.WebControls.Label lblCategory;
		protected System.Web.UI.WebControls.Label _lblCategory;
		protected System.Web.UI.WebControls.Button _btnDelete;

		#endregion

		#region Web Form Designer generated code
		
		protected override void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}

		private void InitializeComponent()
		{    
			this._btnEditProperties.Click += new System.EventHandler(this._btnEditProperties_Click);
			this._btnUpdate.Click += new System.EventHandler(this._btnUpdate_Click);
			this._btnDelete.Click+=new System.EventHandler(this._btnDelete_Click);
			this._lnkDownload.Click+=new System.EventHandler(this._lnkDownload_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		
		#endregion
		
		#region Event Handlers
		
		private void Page_Load(object sender, System.EventArgs e)
		{
			//Check the connection
			if(!User.Identity.IsAuthenticated)
				Response.Redirect("../user/logon.aspx");
            
			//Check if user can access this page
			UserActions.CheckCanAccess(User,"Document");
            
			// This runs on every request, postbacks included, so the view check and the confirm
			// script apply on each one.
			if(Request["id"]!=null)
			{
				Document doc=new Document(User,Request["id"]);
                
				//Check if user can view
				UserActions.CheckCanView(User,doc);
				
				// The "{0}" in the resource text is replaced by the display name, escaped with
				// JavaScriptStringEncode so that quotes in the name cannot break the script.
				string showConfirm = Resources.GetString("DeleteButton.Confirm").Replace("{0}",System.Web.HttpUtility.JavaScriptStringEncode(doc.DisplayName));
				// When the user declines, the handler returns false, which cancels the button's
				// postback.
				this._btnDelete.Attributes.Add("onclick","return window.confirm(" + showConfirm + ")");
			}

			if(!IsPostBack)
			{
				string id=Request["id"];
				if(id!=null)
				{
					ViewState["ID"]=id;
					// The referrer is remembered so that delete can send the user back to where
					// they came from.
					if(Request.UrlReferrer != null)
						ViewState["ReturnPage"] = Request.UrlReferrer.AbsoluteUri;

					Document doc=new Document(User,id);

					_lblDocumentName.Text=Server.HtmlEncode(doc.Name);
					_lblName.Text=Server.HtmlEncode(doc.Name);
					_lblCategory.Text=Server.HtmlEncode(doc.Category);
					_lblType.Text=Server.HtmlEncode(doc.Extension);
					_lblKeywords.Text=Server.HtmlEncode(doc.Keywords);
					_lblDescription.Text=Server.HtmlEncode(doc.Description);
					// Dates are formatted with the server's current culture.
					_lblLastModifiedDate.Text=doc.UpdateDate.ToString();
					_lblCreateDate.Text=doc.CreateDate.ToString();
					_lblCreatedBy.Text=Server.HtmlEncode(doc.CreatedBy.Name);
					_lblLastModifiedBy.Text=Server.HtmlEncode(doc.UpdatedBy.Name);


					//hide buttons if the user doesn't have enough permission
					HideControls(User,doc);
				}
			}
		}
		/// <summary>
		/// Edit rights govern both the properties button and the file-replace button; delete rights
		/// are checked separately.
		/// </summary>
		private void HideControls(ICRMUser _user,Document _doc)
		{
			if(!UserActions.CanEdit(_user,_doc))
			{
				_btnEditProperties.Visible = false;
				_btnUpdate.Visible = false;
			}
			if(!UserActions.CanDelete(_user,_doc))
				_btnDelete.Visible = false;
		}
		private void _lnkDownload_Click(object sender, System.EventArgs e)
		{
			// Server.Execute runs getdoc.aspx inside this request, and Response.End then stops
			// this page from rendering its own markup after the file.
			Server.Execute("getdoc.aspx?id=" + (string)ViewState["ID"]);
			Response.End();
		}

		private void _btnUpdate_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("repdoc.aspx?id=" + (string)ViewState["ID"]);
		}

		private void _btnEditProperties_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("epdoc.aspx?id=" + (string)ViewState["ID"]);
		}

		private void _btnDelete_Click(object sender, System.EventArgs e)
		{
			// The document is loaded before Remove, so its UniqueID is still available to build
			// the file path afterwards.
			Document doc=new Document(User,Request["id"]);

			//Remove document
			Document.Remove(User,Request["id"]);

			//Now remove from disk
			string path=System.IO.Path.Combine(Global.DocumentsStore, doc.UniqueID);
			File.Delete(path);
			if(this.ViewState["ReturnPage"] != null)
			{
				// The comparison is done in lowercase, so a referrer from the upload or
				// property-edit page matches regardless of URL casing and sends the user to the
				// documents list instead of going back.
				string ret = this.ViewState["ReturnPage"].ToString().ToLower();
				if(ret.IndexOf("documentupload.aspx") != -1 || ret.IndexOf("epdoc.aspx") != -1)
					Response.Redirect("documents.aspx",true);
				else
					Response.Redirect(this.ViewState["ReturnPage"].ToString(),true);
			}
			else
				Response.Redirect("documents.aspx",true);
		}


		#endregion
	}
	#endregion
}
