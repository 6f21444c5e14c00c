namespace mivilio.CRM.Web.UI
{
	#region USING

	#region Directives

	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using Telerik.WebControls;
	using mivilio.CRM.Mail;

	#endregion

	#endregion

	/// <summary>
	/// Custom Web Page for EmailTemplates.
	/// </summary>
	public class EmailTemplatesPage : mivilio.CRM.Web.UI.alsaLixPage
	{
		#region UI CONTROLS

		protected HyperLink _hlkEdit;
		protected Telerik.WebControls.RadGrid _dgEmailTemplates;
		protected System.Web.UI.WebControls.Button _btnNew;
		protected System.Web.UI.WebControls.Label _lblEmailTemplate;

		#endregion

		#region EVENT HANDLERS

		/// <summary>
		/// Register EventHandlers
		/// </summary>
		protected override void OnInit(EventArgs e)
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
			this._btnNew.Click += new System.EventHandler(this._btnNew_Click);
			this._dgEmailTemplates.NeedDataSource += new Telerik.WebControls.GridNeedDataSourceEventHandler(this._dgEmailTemplates_NeedDataSource);
			this._dgEmailTemplates.ItemDataBound += new Telerik.WebControls.GridItemEventHandler(this._dgEmailTemplates_ItemDataBound);
			this.Load += new System.EventHandler(this.Page_Load);
		}

		/// <summary>
		/// UI Events
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			// Redirect ends the response here, so unauthenticated requests never reach binding or
			// deletion.
			if (!User.Identity.IsAuthenticated)
				Response.Redirect(this.Page.ResolveUrl("~/user/logon.aspx"));

			if (!IsPostBack)
				this._dgEmailTemplates.DataBind();
			else
				DeleteIfNecessary();
		}

		/// <summary>
		/// Deletes an object based upon a delete hyperlink click in the grid.
		/// </summary>
		private void DeleteIfNecessary()
		{
			// Deletion is detected from the raw postback fields rather than a grid event, so only
			// targets inside this grid ending in "_hlkDelete" count.
			if (Request.Params["__EVENTTARGET"] != null &&
				Request.Params["__EVENTTARGET"].StartsWith(this._dgEmailTemplates.ClientID) && 
				Request.Params["__EVENTTARGET"].EndsWith("_hlkDelete") &&
				Request.Params["__EVENTARGUMENT"] != null)
			{
				string id = Request.Params["__EVENTARGUMENT"];
				if (id != null && id != string.Empty)
				{
					EmailTemplate.Remove(User,id);
					// Rebind raises NeedDataSource again, so the grid reloads without the removed
					// row.
					this._dgEmailTemplates.Rebind();
				}
			}
		}

		/// <summary>
		/// Bind the datagrid
		/// </summary>
		private void _dgEmailTemplates_NeedDataSource(object source, Telerik.WebControls.GridNeedDataSourceEventArgs e)
		{
			this._dgEmailTemplates.DataSource = EmailTemplate.Find(User);
		}

		/// <summary>
		/// Update Grid Controls
		/// </summary>
		private void _dgEmailTemplates_ItemDataBound(object sender, Telerik.WebControls.GridItemEventArgs e)
		{
			// Only data rows carry an EmailTemplate; header, footer and pager rows are skipped.
			if ((e.Item.ItemType == Telerik.WebControls.GridItemType.AlternatingItem) || (e.Item.ItemType == Telerik.WebControls.GridItemType.Item))
			{
				EmailTemplate item = e.Item.DataItem as EmailTemplate;
				if (item != null)
				{
					HyperLink edit = e.Item.FindControl("_hlkEdit") as HyperLink;
					if (edit != null)
						edit.NavigateUrl = "~/admin/email/aeemailt.aspx?id=" + HttpUtility.UrlEncode(item.UniqueID);

					HyperLink name = e.Item.FindControl("_hlkItem") as HyperLink;
					if (name != null)
					{
						name.NavigateUrl = "~/admin/email/aeemailt.aspx?id=" + HttpUtility.UrlEncode(item.UniqueID);
						name.Text = item.DisplayName;
					}

					HyperLink delete = e.Item.FindControl("_hlkDelete") as HyperLink;
					if (delete != null)
					{
						// A false return from the confirm dialog cancels the click, so the href
						// script never runs.
						delete.Attributes.Add("onclick", string.Format("javascript:return window.confirm('{0}');", this.Resources.GetString("belnoNiaGrid.DeleteConfirmation")));
						// The delete link posts an async request with its ClientID as event target
						// and the template's UniqueID as argument; DeleteIfNecessary recognises
						// exactly this shape, so renaming _hlkDelete or changing the arguments
						// stops deletes.
						string javaScript = string.Format("javascript:if (typeof(Page_ClientValidate) != 'function' ||  Page_ClientValidate()) RadGridNamespace.AsyncRequest('{0}','{1}','{2}')", delete.ClientID, item.UniqueID, this._dgEmailTemplates.ClientID);
						delete.NavigateUrl = javaScript;
					}
				}
			}
		}

		/// <summary>
		/// Redirect to AddEditEmailTemplate.asp to add new emailtemplate
		/// </summary>
		private void _btnNew_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("~/admin/email/aeemailt.aspx");
		}

		#endregion
	}
}
