/*
 * Lists the notes attached to a business object, with per-row edit and delete controls and an add
 * button, each shown or hidden by the current user's rights. The host calls LoadData with the
 * notes and their owner. That call stores the owner's type name and ID in view state, keeps the
 * owner for row checks, and binds the grid, which fires ItemDataBound for each row.
 * DeleteNote_Command removes a note and reloads the page.
 */
using System;
using System.Data;
using mivilio.CRM.Data;
using mivilio.CRM.Security;
using mivilio.CRM.Web.UI;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;


namespace mivilio.CRM.Web.UserControls
{
	public class Notes : System.Web.UI.UserControl
	{
		protected System.Web.UI.WebControls.DataGrid _dgNotes;
		protected Label lblNotes;
		protected Label _lblNoItems;
		protected System.Web.UI.WebControls.Button _btnAddNote;
		/// <summary>
		/// Set only by LoadData and not kept across postbacks. The row checks in ItemDataBound rely
		/// on it, so binding must go through LoadData.
		/// </summary>
		protected BusinessObject _ownerBO = null;
    
		private void Page_Load(object sender, System.EventArgs e)
		{
			if (!IsPostBack)
				_lblNoItems.Text = "&nbsp;&nbsp;" + ((alsaLixPage)Page).Resources.GetString("_lblNoItems.Text");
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
			this._btnAddNote.Click += new System.EventHandler(this._btnAddNote_Click);
			this._dgNotes.ItemDataBound += new System.Web.UI.WebControls.DataGridItemEventHandler(this._dgNotes_ItemDataBound);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
    
		public void LoadData(object notes, BusinessObject bo)
		{
			try
			{
				this.ViewState["AHCTRL_BOT"] = bo.GetType().Name;
				this.ViewState["AHCTRL_BOID"] = bo.UniqueID;
        _ownerBO = bo;
        HideControls((ICRMUser)((alsaLixPage)Page).User, bo);
        
        // notes must be an ICollection, or the cast throws. With no notes, the grid is hidden and
        // the no-items label is shown.
        if (((System.Collections.ICollection)notes).Count > 0)
        {
				  this._dgNotes.DataSource = notes;
				  this._dgNotes.DataBind();
        }
        else
        {
          this._dgNotes.Visible = false;
          this._lblNoItems.Visible = true;
        }
      }
      catch (Exception ex)
      {
        throw ex;
      }
		}
    
    /// <summary>
    /// Without access to the owner's type, the whole control is hidden. With access but lacking
    /// either edit or add rights, only the add button is hidden.
    /// </summary>
    private void HideControls(ICRMUser _user, BusinessObject _bo)
    {
      if (!mivilio.CRM.Web.utils.UserActions.CanAccess(_user, _bo.GetType().Name))
        this.Visible = false;
      else
        if (!mivilio.CRM.Web.utils.UserActions.CanEdit(_user, _bo) || !mivilio.CRM.Web.utils.UserActions.CanAdd(_user, _bo.GetType().Name))
          this._btnAddNote.Visible = false;
    }

    /// <summary>
    /// Rights are checked against the owner object, not the note. No view right hides the row, no
    /// edit right hides the edit link, and the delete button needs both edit and delete rights.
    /// </summary>
    private void HideControls(ICRMUser _user, DataGridItem _item)
    {
      Control c = null;
      BusinessObject leadGen = (BusinessObject) _item.DataItem;
      if (!mivilio.CRM.Web.utils.UserActions.CanView(_user, _ownerBO))
        _item.Visible = false;
      if (!mivilio.CRM.Web.utils.UserActions.CanEdit(_user, _ownerBO))
      {
        c = _item.FindControl("_hlkEdit");
        if (c != null)
          c.Visible = false;
      }
      if (!mivilio.CRM.Web.utils.UserActions.CanEdit(_user, _ownerBO) || !mivilio.CRM.Web.utils.UserActions.CanDelete(_user, _ownerBO))
      {
        c = _item.FindControl("_ibtDel");
        if (c != null)
          c.Visible = false;
      }
    }
    
		private void _btnAddNote_Click(object sender, System.EventArgs e)
		{
			// The owner's type and ID come from view state, so they are still available on the
			// click's postback. rp carries an encrypted viewnote.aspx URL for the owner's ID.
			Response.Redirect("addeditnote.aspx?bot="+this.ViewState["AHCTRL_BOT"]+"&boid="+this.ViewState["AHCTRL_BOID"]+"&rp="+((alsaLixPage) Page).UrlEncrypt("viewnote.aspx?id="+this.ViewState["AHCTRL_BOID"]));
		}
    
		private void _dgNotes_ItemDataBound(object sender, System.Web.UI.WebControls.DataGridItemEventArgs e)
		{
			if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
			{
        HideControls((ICRMUser) ((alsaLixPage)Page).User, e.Item);

				ImageButton ibtDel = (ImageButton)e.Item.FindControl("_ibtDel");
        string deleteConfirmMessage;
        if (ibtDel != null)
        {
          // {0} in the resource text is replaced with the escaped display name, and the result is
          // placed unquoted inside window.confirm(...), so the resource text must itself form a
          // JavaScript expression such as a quoted string.
          deleteConfirmMessage = ((alsaLixPage)Page).Resources.GetString("DeleteButton.Confirm").Replace("{0}",EncodeJsString(((IBusinessObject)e.Item.DataItem).DisplayName));
          ibtDel.Attributes.Add("onclick", "return window.confirm("+deleteConfirmMessage+")");
          ibtDel.ImageUrl = Page.ResolveUrl("~/styles/default/media/but_delete.gif");
        }
				Note note = (Note) e.Item.DataItem;
				System.Web.UI.WebControls.HyperLink link = e.Item.FindControl("_hlkEdit") as System.Web.UI.WebControls.HyperLink;
				if(link != null)
					link.NavigateUrl = Page.ResolveUrl("~/addeditnote.aspx") + "?id=" + note.UniqueID;

        HyperLink hlkNote = new HyperLink();
        // The subject is HTML-encoded, and the link is appended to the second cell.
        hlkNote.Text = Server.HtmlEncode(note.Subject);
        hlkNote.NavigateUrl = Page.ResolveUrl("~/viewnote.aspx")+"?id="+note.UniqueID;

        e.Item.Cells[1].Controls.Add(hlkNote);
			}
      else if (e.Item.ItemType == ListItemType.Header)
      {
        // Ustaw nazwy kolumn
        TableCell th = null;
        CRMWebResourceManager res = (Page as alsaLixPage).Resources;
        th = e.Item.Cells[0];
        if (th != null) th.Text = "&nbsp;"+res.GetString("Header.Action");
        th = e.Item.Cells[1];
        if (th != null) th.Text = "&nbsp;"+res.GetString("Header.Note.Subject");
        th = e.Item.Cells[2];
        if (th != null) th.Text = "&nbsp;"+res.GetString("Header.Note.UpdateDate");
      }
    }
    
    private static string EncodeJsString(string value)
    {
      if (value == null)
        return String.Empty;
      StringBuilder sb = new StringBuilder(value.Length);
      foreach (char ch in value)
      {
        switch (ch)
        {
          case '\\': sb.Append("\\\\"); break;
          case '\'': sb.Append("\\'"); break;
          case '"': sb.Append("\\\""); break;
          default:
            if (ch < 0x20 || ch == '<' || ch == '>' || ch == '&' || ch == '\u2028' || ch == '\u2029')
              sb.AppendFormat("\\u{0:x4}", (int)ch);
            else
              sb.Append(ch);
            break;
        }
      }
      return sb.ToString();
    }

    public void DeleteNote_Command(Object sender, CommandEventArgs e)
    {
      try 
      {
        alsaLixPage page = Page as alsaLixPage;
        ICRMUser user = page.User as ICRMUser;
        Note.Remove(user, e.CommandArgument.ToString());
      }
      catch (Exception ex)
      {
        throw ex;
      }
      // Redirecting to the current URL reloads the page so the grid is rebound without the removed
      // note. The true argument ends the response here.
      Response.Redirect(Request.Url.ToString(), true);
    }
  }
}
