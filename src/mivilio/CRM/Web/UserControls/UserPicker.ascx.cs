/*
 * Lets a form pick one user: a visible text box shows the name and a hidden field holds the user
 * ID, which the form reads through UserID. Page_Load registers a shared client function that
 * clears both fields. On the first request only, OnPreRender wires the search and cancel links to
 * client calls that use this instance's client IDs. When IsRequired is set, a validator checks the
 * hidden ID and the cancel link is hidden.
 */
using System;
using System.Text;
using System.ComponentModel;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using mivilio.CRM.Data;
using mivilio.CRM.Security;
using mivilio.CRM.Web.UI;
using mivilio.CRM.Web.utils;

namespace mivilio.CRM.Web.UserControls
{
	/// <summary>
	/// Summary description for UserPicker.
	/// </summary>
	///
	
	public class UserPicker : System.Web.UI.UserControl
	{
		/// <summary>
		/// Fills the placeholder in the required-field error message.
		/// </summary>
		protected string _fieldName = null;	
		protected bool _isRequired = false;


		protected System.Web.UI.WebControls.TextBox _txtName;
		protected System.Web.UI.WebControls.HyperLink _search;
		protected System.Web.UI.WebControls.HyperLink _cancel;
		protected System.Web.UI.WebControls.RequiredFieldValidator _vldRequiredUser;
		protected System.Web.UI.HtmlControls.HtmlInputHidden _ID;
	
		private void Page_Load(object sender, System.EventArgs e)
		{
            //Register js for pickers
            if (!this.Page.IsClientScriptBlockRegistered("USERPICKER_CLIENT_SCRIPT"))
            {
                // The block is registered under one key, so a page with several pickers emits it
                // once. The function takes both element IDs as arguments, so that single copy
                // serves every instance.
                StringBuilder sb = new StringBuilder();
                sb.Append("<script>\n\t");
                sb.Append(string.Format("function clearUserPicker(idCtrl, nameCtrl)\n\t", this.UniqueID));
                sb.Append("{\n\t\t");
                sb.Append("var textbox = document.getElementById(nameCtrl);\n\t\t");
                sb.Append("var hidden = document.getElementById(idCtrl);\n\t\t");
                sb.Append("textbox.value = '';\n\t\t");
                sb.Append("hidden.value = '';\n\t");
                sb.Append("}\n");
                sb.Append("</script>");
                this.Page.RegisterClientScriptBlock("USERPICKER_CLIENT_SCRIPT", sb.ToString());
            }
		}

		public string FieldName
		{
			get	{ return _fieldName; }
			set { _fieldName = value; }
		}

		public bool IsRequired
		{
			get	{ return _isRequired; }
			set	{ _isRequired = value; }
		}

		public string UserID
		{
			get { return _ID.Value; }
			// A null or empty ID clears the hidden field but leaves the text box as it was. A
			// non-empty ID loads the user through CRMUser so its name can be shown.
			set
			{
				_ID.Value = value;

				if (value != null && value != String.Empty)
				{
					CRMUser user = new CRMUser((ICRMUser)((alsaLixPage)Page).User, value);
					_txtName.Text = user.Name;
				}
			}
		}

		protected override void OnPreRender(EventArgs e)
		{
			// Runs only on the first request; on postback the onclick attributes and validator
			// settings come from view state.
			if (!IsPostBack)
			{
				_search.Attributes.Add("onclick", 
					String.Format("openUserPicker(event,'{0}','{1}','{2}');", 
					_txtName.ClientID,
					_ID.ClientID,
					ResolveUrl("~/SelectUser.aspx")
					)
				);

                
                // The argument order matches clearUserPicker(idCtrl, nameCtrl): the hidden ID
                // comes first, then the text box.
                _cancel.Attributes.Add("onclick",
					String.Format("clearUserPicker('{0}','{1}');",
					_ID.ClientID,
                    _txtName.ClientID
					)
				);

				if (_isRequired)
				{
					_vldRequiredUser.Visible = true;
					// The validator targets the hidden ID, so text typed into the name box alone
					// does not satisfy it.
					_vldRequiredUser.ControlToValidate = _ID.ID;
					_vldRequiredUser.ErrorMessage = string.Format(((alsaLixPage)Page).Resources.GetString("BOPicker._vldRequiredBO.Text"), _fieldName);
					_cancel.Visible = false;
				}
				else
				{
					_vldRequiredUser.Visible = false;
					_cancel.Visible = true;
				}
			}
			base.OnPreRender (e);
		}
		#region Web Form Designer generated code
		/// <summary>
		/// Raises OnInit event
		/// </summary>
		/// <param name="e"></param>
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.Load += new System.EventHandler(this.Page_Load);
		}

		#endregion
	}
}
