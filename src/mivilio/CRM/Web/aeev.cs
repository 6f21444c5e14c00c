/*
 * Lets an administrator add several values at once, one per line of a text box, to the value list
 * selected by the mngr query parameter. Saving creates one new value per non-blank line through
 * that list's manager and then passes the list page URL for the same mngr to goToLastPage.
 * Cancelling does the same without saving.
 */
using System;

namespace mivilio.CRM.Web
{
	public class AddEnumValuesPage : mivilio.CRM.Web.UI.alsaLixPage
	{
		protected System.Web.UI.WebControls.Label _lblEnumValues;
		protected System.Web.UI.WebControls.TextBox _txtValues;
		protected System.Web.UI.WebControls.Button _btnSave;
		protected System.Web.UI.WebControls.Label lblHelp;
		protected System.Web.UI.WebControls.Button _btnCancel;

		private void Page_Load(object sender, System.EventArgs e)
		{
            //Page security
            if (! User.Identity.IsAuthenticated) Response.Redirect("~/user/logon.aspx");
            ((mivilio.CRM.Security.ICRMUser) User).CheckIsAdministrator();

			if (!IsPostBack)
			{
				// The mngr parameter is required, and a missing or empty one throws on the first
				// request. Postbacks read it again without this check.
				string mngr = base.Request["mngr"];
				if (mngr == null || mngr == string.Empty) throw new ArgumentNullException("mngr");
			}
		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP+ Windows Form Designer.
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
			this._btnSave.Click += new System.EventHandler(this._btnSave_Click);
			this._btnCancel.Click += new System.EventHandler(this._btnCancel_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		private void _btnSave_Click(object sender, System.EventArgs e)
		{
			string values = this._txtValues.Text;
			// Splitting on line feeds leaves any carriage return at the end of each piece, which
			// Trim removes. For example, "Open\r\nClosed\r\n" yields "Open", "Closed" and an empty
			// piece that is skipped, so two values are saved.
			string[] valuesArray = values.Split('\n');

			if ( valuesArray != null && valuesArray.Length > 0 )
			{
				mivilio.CRM.Data.MetaData.PropertyEnumValuesManager manager = mivilio.CRM.Data.MetaData.PropertyEnumValuesManager.GetManager( (mivilio.CRM.Security.ICRMUser) this.User, this.Server.UrlDecode(base.Request["mngr"]) );

				for ( int i = 0; i < valuesArray.Length; i ++ )
				{
					if ( valuesArray[i] != null )
					{
						valuesArray[i] = valuesArray[i].Trim();
						if ( valuesArray[i] != string.Empty )
						{
							mivilio.CRM.Data.MetaData.EnumValue val = manager.NewValue();
							val.Name = valuesArray[i];
							manager.SaveValue(val);
						}
					}
				}
			}
			this.goToLastPage("~/admin/ev.aspx?mngr=" + base.Request["mngr"]);
		}

		private void _btnCancel_Click(object sender, System.EventArgs e)
		{
			this.goToLastPage("~/admin/ev.aspx?mngr=" + base.Request["mngr"]);
		}
	}
}
