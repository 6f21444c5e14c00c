/*
 * Lists the questions attached to a business object in a data grid and offers an add button.
 * LoadData stores the owner's type name and ID in view state and binds the grid. The add button's
 * postback reads them back to build the redirect to the add/edit page.
 */
namespace mivilio.CRM.Web.UserControls
{
	using System;
	using System.Data;
	using System.Text;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using mivilio.CRM.Web.UI;
	using mivilio.CRM.Data.Collections;
	using mivilio.CRM.Data;

	public class Questions : System.Web.UI.UserControl
	{
		protected System.Web.UI.WebControls.Button _btnAddQuestion;
		protected System.Web.UI.WebControls.Label lblQuestions;
		protected System.Web.UI.WebControls.DataGrid _dgQuestions;
		
		private void Page_Load(object sender, System.EventArgs e)
		{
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
			this._btnAddQuestion.Click += new System.EventHandler(this._btnAddQuestion_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
		
		/// <summary>
		/// The data source goes to the grid as is, with no empty check.
		/// </summary>
		public void LoadData(object Questions, BusinessObject bo)
		{
			try
			{
				this.ViewState["AHCTRL_BOT"] = bo.GetType().Name;
				this.ViewState["AHCTRL_BOID"] = bo.UniqueID;
				this._dgQuestions.DataSource = Questions;
				this._dgQuestions.DataBind();
      }
      catch (Exception ex)
      {
        throw ex;
      }
		}

		private void _btnAddQuestion_Click(object sender, System.EventArgs e)
		{
			// rp carries an encrypted viewQuestion.aspx URL built from the owner's ID.
			Response.Redirect("addeditquestion.aspx?bot="+this.ViewState["AHCTRL_BOT"]+"&boid="+this.ViewState["AHCTRL_BOID"]+"&rp="+((mivilio.CRM.Web.UI.alsaLixPage)Page).UrlEncrypt("viewQuestion.aspx?id="+this.ViewState["AHCTRL_BOID"]));
		}
    

      /// <summary>
      /// For item rows, adds a confirm prompt to the delete link. {0} in the resource text is
      /// replaced with the escaped display name, and the result is used unquoted inside
      /// window.confirm(...).
      /// </summary>
      private void _dgCompletedActivities_ItemDataBound(object sender, System.Web.UI.WebControls.DataGridItemEventArgs e)
      {
        if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
        {
          LinkButton lbtDel = (LinkButton)e.Item.FindControl("_lbtDel");
          string deleteConfirmMessage;
          if (lbtDel != null)
          {
            deleteConfirmMessage = ((alsaLixPage)Page).Resources.GetString("DeleteButton.Confirm").Replace("{0}",EncodeJsString(((IBusinessObject)e.Item.DataItem).DisplayName));
            lbtDel.Attributes.Add("onclick", "return window.confirm("+deleteConfirmMessage+")");
          }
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
    
	}
}
