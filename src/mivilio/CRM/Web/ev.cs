/*
 * Lists every value of the list chosen by the mngr query parameter in a data grid, with edit
 * links, delete buttons and per-row flags. LoadData makes visible the flag columns that fit the
 * manager's type and binds the grid to the manager's values. ItemDataBound then fills each row's
 * controls and the localized header texts. DeleteItem_Command removes the value whose UniqueID was
 * stored on the button and rebinds, and the new button redirects to the add page for the same
 * mngr.
 */
using System;
using System.Data;
using mivilio.CRM.Web.utils;
using mivilio.CRM.Data.MetaData;
using mivilio.CRM.Web.UI.Controls;

namespace mivilio.CRM.Web
{
	public class EnumValuesPage : mivilio.CRM.Web.UI.alsaLixPage
	{
		protected System.Web.UI.WebControls.DataGrid _dgValues;
		protected System.Web.UI.WebControls.Label _lblEnumValues;
		protected System.Web.UI.WebControls.Label _lblEnumName;
		protected System.Web.UI.WebControls.Button _btnNew;
		protected mivilio.CRM.Web.UI.Controls.Error _errControl;
		protected PropertyEnumValuesManager _manager;

		private void Page_Load(object sender, System.EventArgs e)
		{
            //Page security
            if (! User.Identity.IsAuthenticated) Response.Redirect("~/user/logon.aspx");
            ((mivilio.CRM.Security.ICRMUser) User).CheckIsAdministrator();

			if ( !IsPostBack )
			{
				this.LoadData();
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
			this._btnNew.Click += new System.EventHandler(this._btnNew_Click);
			this._dgValues.ItemDataBound += new System.Web.UI.WebControls.DataGridItemEventHandler(this._dgValues_ItemDataBound);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private PropertyEnumValuesManager EnumManager
		{
			get
			{
				// The manager is created on first use in a request and reused after that. A
				// missing or empty mngr throws here rather than in Page_Load.
				if ( _manager == null )
				{
					string mngr = base.Request["mngr"];
					if ( mngr == null || mngr == string.Empty ) throw new ArgumentNullException("mngr");
					_manager = PropertyEnumValuesManager.GetManager( (mivilio.CRM.Security.ICRMUser) this.User, mngr );
				}
				return _manager;
			}
		}

		private void LoadData()
		{
			// Column indexes follow the header cells set in _dgValues_ItemDataBound: 2 is closed,
			// 3 won, 4 completed and 5 email. Case status shows column 2, opportunity stage
			// columns 2 and 3, task status column 4 and task type column 5.
			if ( this.EnumManager is CaseStatusValuesManager )
				_dgValues.Columns[2].Visible = true;
			else if  ( this.EnumManager is OpportunityStageValuesManager )
			{
				_dgValues.Columns[2].Visible = true;
				_dgValues.Columns[3].Visible = true;
			}
			else if ( this.EnumManager is TaskStatusValuesManager )
				_dgValues.Columns[4].Visible = true;
			else if ( this.EnumManager is TaskTypeValuesManager )
				_dgValues.Columns[5].Visible = true;

			_dgValues.DataSource = this.EnumManager.GetValues();
			_dgValues.DataBind();
		}

		public void DeleteItem_Command (Object sender, System.Web.UI.WebControls.CommandEventArgs e)
		{
			try
			{
				// The argument is the value's UniqueID, set on the delete button during binding.
				// On success the grid is rebound to show the shorter list. Any exception, from
				// removal or from rebinding, is added as a message to the error control.
				this.EnumManager.RemoveValue(e.CommandArgument.ToString());
				this.LoadData();
			}
			catch (Exception ex)
			{
				_errControl.Errors.Add(new ErrorMessage(ex.Message));
			}
		}

		private void _dgValues_ItemDataBound(object sender, System.Web.UI.WebControls.DataGridItemEventArgs e)
		{
			System.Web.UI.WebControls.HyperLink lnkE;
			System.Web.UI.WebControls.ImageButton lnkDelete;
			System.Web.UI.WebControls.CheckBox chk;
			System.Web.UI.WebControls.Label lb;

			// Only data rows get their controls filled and header rows get localized titles below;
			// footers and other item types are left alone.
			if( e.Item.ItemType == System.Web.UI.WebControls.ListItemType.Item || 
				e.Item.ItemType == System.Web.UI.WebControls.ListItemType.AlternatingItem )
			{
				lnkE = (System.Web.UI.WebControls.HyperLink)e.Item.FindControl("_hlkEdit");
				if ( lnkE != null )
					lnkE.NavigateUrl = string.Format("eev.aspx?mngr={0}&id={1}", (this.Server.UrlDecode( base.Request["mngr"] )), ((EnumValue)e.Item.DataItem).UniqueID );

				lnkDelete = (System.Web.UI.WebControls.ImageButton)e.Item.FindControl("_ibtDel");
				if ( lnkDelete != null )
				{
					// The name is escaped before going into the confirm script so that no
					// character of it other than letters, digits and spaces appears literally
					// there. Returning the confirm result from onclick stops the postback when the
					// user cancels.
					string strConfirm = string.Format(Resources.GetString("DeleteButton.Confirm"), EncodeJsString(((EnumValue)e.Item.DataItem).Name));
					lnkDelete.Attributes.Add("onclick", "return window.confirm("+strConfirm + ")");
					lnkDelete.CommandArgument = ((EnumValue)e.Item.DataItem).UniqueID;
				}

				chk = (System.Web.UI.WebControls.CheckBox)e.Item.FindControl("_chkIsDefault");
				if ( chk != null ) chk.Checked = ((EnumValue)e.Item.DataItem).IsDefault;

				lb = (System.Web.UI.WebControls.Label)e.Item.FindControl("_lblModifiedBy");
				if ( lb != null )
				{
					EnumValue ev = (EnumValue) e.Item.DataItem;
					// The modified-by label stays empty when no updater is recorded. The date is
					// added only when it is not DateTime.MinValue, giving either "name, date" or
					// just "name".
					if ( ev.UpdatedBy != null )
					{
						lb.Text = ev.UpdatedBy.Name;
						if ( ev.UpdateDate != DateTime.MinValue ) lb.Text = lb.Text + ", " + ev.UpdateDate.ToString();
					}
				}

				if ( e.Item.DataItem is CaseStatusEnumValue )
				{
					chk = (System.Web.UI.WebControls.CheckBox)e.Item.FindControl("_chkClosed");
					if ( chk != null ) chk.Checked = ((CaseStatusEnumValue)e.Item.DataItem).MeansClosed;
				}
				else if ( e.Item.DataItem is OpportunityStageEnumValue )
				{
					chk = (System.Web.UI.WebControls.CheckBox)e.Item.FindControl("_chkClosed");
					if ( chk != null ) chk.Checked = ((OpportunityStageEnumValue)e.Item.DataItem).MeansClosed;
					chk = (System.Web.UI.WebControls.CheckBox)e.Item.FindControl("_chkWon");
					if ( chk != null ) chk.Checked = ((OpportunityStageEnumValue)e.Item.DataItem).MeansWon;
				}
				else if ( e.Item.DataItem is TaskStatusEnumValue )
				{
					chk = (System.Web.UI.WebControls.CheckBox)e.Item.FindControl("_chkCompleted");
					if ( chk != null ) chk.Checked = ((TaskStatusEnumValue)e.Item.DataItem).MeansCompleted;
				}
				else if ( e.Item.DataItem is TaskTypeEnumValue )
				{
					chk = (System.Web.UI.WebControls.CheckBox)e.Item.FindControl("_chkEmail");
					if ( chk != null ) chk.Checked = ((TaskTypeEnumValue)e.Item.DataItem).IsEmail;
				}
			}
			else if ( e.Item.ItemType == System.Web.UI.WebControls.ListItemType.Header )
			{
				System.Web.UI.WebControls.TableCell tc = null;
				tc = e.Item.Cells[0];
				if ( tc != null ) tc.Text = "&nbsp;" + Resources.GetString("Header.Action");
				tc = e.Item.Cells[1];
				if ( tc != null ) tc.Text = "&nbsp;" + Resources.GetString("Header.Value");
				tc = e.Item.Cells[2];
				if ( tc != null ) tc.Text = "&nbsp;" + Resources.GetString("Header.Closed");
				tc = e.Item.Cells[3];
				if ( tc != null ) tc.Text = "&nbsp;" + Resources.GetString("Header.Won");
				tc = e.Item.Cells[4];
				if ( tc != null ) tc.Text = "&nbsp;" + Resources.GetString("Header.Completed");
				tc = e.Item.Cells[5];
				if ( tc != null ) tc.Text = "&nbsp;" + Resources.GetString("Header.Email");
				tc = e.Item.Cells[6];
				if ( tc != null ) tc.Text = "&nbsp;" + Resources.GetString("Header.Default");
				tc = e.Item.Cells[7];
				if ( tc != null ) tc.Text = "&nbsp;" + Resources.GetString("Header.ModifiedBy");
			}
		}

		private static string EncodeJsString(string value)
		{
			if ( value == null ) return string.Empty;
			System.Text.StringBuilder sb = new System.Text.StringBuilder(value.Length);
			foreach ( char c in value )
			{
				if ( char.IsLetterOrDigit(c) || c == ' ' )
					sb.Append(c);
				else
					sb.Append("\\u").Append(((int)c).ToString("x4"));
			}
			return sb.ToString();
		}

		private void _btnNew_Click(object sender, System.EventArgs e)
		{
			// Passes mngr on exactly as it was received and ends the current response with the
			// redirect.
			base.Response.Redirect("aev.aspx?mngr=" + base.Request["mngr"], true);
		}
	}
}
