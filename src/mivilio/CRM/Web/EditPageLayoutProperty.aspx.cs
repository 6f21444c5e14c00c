/*
 * Fills a small property-settings dialog from query values: the decoded property name, and for
 * each of the mandatory and read-only checkboxes whether it is shown, ticked and editable. Save is
 * wired to a client-side Save call that carries the property id; nothing in this class handles a
 * postback.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace mivilio.CRM.Web
{
	public class EditPageLayoutProperty : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Label _lblName;
		protected System.Web.UI.WebControls.CheckBox _chkMandatory;
		protected System.Web.UI.WebControls.CheckBox _chkReadOnly;
		protected System.Web.UI.WebControls.TextBox _txtPropertyName;
		protected System.Web.UI.HtmlControls.HtmlInputButton _btnCancel;
		protected System.Web.UI.HtmlControls.HtmlInputButton _btnSave;
		
		private void Page_Load(object sender, System.EventArgs e)
		{
			if(!IsPostBack)
			{
				_txtPropertyName.Text = Server.UrlDecode(Request["name"]);
				string _mandatory = Request["mandatory"];
				if(_mandatory != null && _mandatory != string.Empty)
				{
					// The value "default" hides the checkbox. Any other non-empty value must parse
					// as a boolean, such as "true" or "False" in any case, or bool.Parse throws. A
					// missing value leaves the checkbox as the markup declares it.
					if(_mandatory == "default")
						this._chkMandatory.Visible = false;
					else
					{
						this._chkMandatory.Checked = bool.Parse(_mandatory);
						this._chkMandatory.Visible = true;
					}
				}

				string _readOnly = Request["readonly"];
				if(_readOnly != null && _readOnly != string.Empty)
				{
					if(_readOnly == "default")
						this._chkReadOnly.Visible = false;
					else
					{
						this._chkReadOnly.Checked = bool.Parse(_readOnly);
						this._chkReadOnly.Visible = true;
					}
				}

				string _mdisabled = Request["mdisabled"];
				if(_mdisabled != null && _mdisabled != string.Empty)
				{
					// Only the exact text "True" disables the checkbox; "true" or any other
					// non-empty value enables it.
					if(_mdisabled == "True")
						_chkMandatory.Enabled = false;
					else
						_chkMandatory.Enabled = true;
				}

				string _rdisabled = Request["rdisabled"];
				if(_rdisabled != null && _rdisabled != string.Empty)
				{
					if(_rdisabled == "True")
						_chkReadOnly.Enabled = false;
					else
						_chkReadOnly.Enabled = true;
				}

				// The id is JavaScript-encoded so that quotes or backslashes in it cannot break
				// out of the quoted argument of Save.
				_btnSave.Attributes.Add("onclick", 
				                        string.Format("Save('{0}');", HttpUtility.JavaScriptStringEncode(Request["id"])));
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
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
