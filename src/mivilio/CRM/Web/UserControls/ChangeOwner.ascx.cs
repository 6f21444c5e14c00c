using System;
using System.Reflection;
using System.Web.UI.WebControls;
using mivilio.CRM.Data;
using mivilio.CRM.Security;
using mivilio.CRM.Web.UI;
using mivilio.CRM.Web.utils;

namespace mivilio.CRM.Web.UserControls
{
	/// <summary>
	/// Lets the user give a record to another owner: a user picker and a button that saves the record with
	/// the picked user as its owner, then asks the host page to show the record again.
	/// </summary>
	public class ChangeOwner : System.Web.UI.UserControl
	{
		/// <summary>
		/// Called after the owner was changed, so the host shows the record again.
		/// </summary>
		public delegate void ReloadInfo();

		protected mivilio.CRM.Web.UserControls.UserPicker _userPicker;
		protected System.Web.UI.WebControls.Button _btnChangeOwner;

		#region Events

		public event ReloadInfo ReloadInfoHandler;

		#endregion

		#region Properties

		/// <summary>
		/// The id of the record whose owner changes.
		/// </summary>
		public string BOID
		{
			get { return ViewState["BOID"] as string; }
			set { ViewState["BOID"] = value; }
		}

		/// <summary>
		/// The short type name of the record, e.g. "Account".
		/// </summary>
		public string BOType
		{
			get { return ViewState["BOType"] as string; }
			set { ViewState["BOType"] = value; }
		}

		#endregion

		#region Event Handlers

		private void _btnChangeOwner_Click(object sender, EventArgs e)
		{
			// No user picked means nothing changes and no reload is raised.
			if (_userPicker.UserID == null || _userPicker.UserID.Length == 0)
				return;

			ICRMUser user = ((alsaLixPage)Page).User;
			BusinessObject bo = BusinessObject.GetBusinessObject(user, BOType, BOID);
			// The edit right on the record is checked before its owner is changed.
			UserActions.CheckCanEdit(user, bo);
			// SetOwner is found by reflection, so each record type used here needs a public
			// instance SetOwner taking the acting user and the new owner. Otherwise InvokeMember
			// throws MissingMethodException.
			bo.GetType().InvokeMember("SetOwner", BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Instance, null, bo,
				new object[] { user, new CRMUser(user, _userPicker.UserID) });
			bo.Save();

			// The host is asked to reload only after the save has gone through.
			if (ReloadInfoHandler != null)
				ReloadInfoHandler();
		}

		#endregion

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}

		private void InitializeComponent()
		{
			this._btnChangeOwner.Click += new EventHandler(this._btnChangeOwner_Click);
		}
		#endregion
	}
}
