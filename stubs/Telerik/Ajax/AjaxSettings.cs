// Stand-in for Telerik's RadAjaxManager settings (AjaxSettingsCollection, AjaxSetting,
// AjaxUpdatedControlsCollection, AjaxUpdatedControl, UpdatedControlsEventArgs), written from their
// caller 002 RadAjaxManager.cs: which control's postback updates which controls.
using System;
using System.Collections;
using System.ComponentModel;
using System.Text;
using System.Web;
using System.Web.UI;

namespace Telerik.WebControls
{
	/// <summary>
	/// The AjaxSetting entries of a RadAjaxManager.
	/// </summary>
	public class AjaxSettingsCollection : CollectionBase
	{
		internal RadAjaxManager parentManager;

		public AjaxSetting this[int index]
		{
			get { return (AjaxSetting)List[index]; }
		}

		public int Add(AjaxSetting setting)
		{
			return List.Add(setting);
		}

		/// <summary>
		/// The settings as a JavaScript array: [{AjaxControlID:"..", UpdatedControls:[{ControlID:"..",PanelID:".."}]}].
		/// </summary>
		internal string SerializeToJavascript(RadAjaxManager manager)
		{
			StringBuilder sb = new StringBuilder("[");
			for (int i = 0; i < Count; i++)
			{
				AjaxSetting setting = this[i];
				if (i > 0)
					sb.Append(",");
				sb.AppendFormat("{{AjaxControlID:\"{0}\",UpdatedControls:[", manager.ResolveClientID(setting.AjaxControlID));
				for (int j = 0; j < setting.UpdatedControls.Count; j++)
				{
					AjaxUpdatedControl updated = setting.UpdatedControls[j];
					if (j > 0)
						sb.Append(",");
					sb.AppendFormat("{{ControlID:\"{0}\",PanelID:\"{1}\"}}", manager.ResolveClientID(updated.ControlID), manager.ResolveClientID(updated.LoadingPanelID));
				}
				sb.Append("]}");
			}
			sb.Append("]");
			return sb.ToString();
		}
	}

	/// <summary>
	/// A control whose postbacks update the UpdatedControls.
	/// </summary>
	public class AjaxSetting
	{
		private string _ajaxControlID = string.Empty;
		private AjaxUpdatedControlsCollection _updatedControls = new AjaxUpdatedControlsCollection();

		public AjaxSetting()
		{
		}

		public string AjaxControlID
		{
			get { return _ajaxControlID; }
			set { _ajaxControlID = value; }
		}

		[PersistenceMode(PersistenceMode.InnerProperty)]
		public AjaxUpdatedControlsCollection UpdatedControls
		{
			get { return _updatedControls; }
		}
	}

	/// <summary>
	/// The controls an AjaxSetting updates.
	/// </summary>
	public class AjaxUpdatedControlsCollection : CollectionBase
	{
		public AjaxUpdatedControl this[int index]
		{
			get { return (AjaxUpdatedControl)List[index]; }
		}

		public int Add(AjaxUpdatedControl control)
		{
			return List.Add(control);
		}

		public void AddRange(AjaxUpdatedControlsCollection controls)
		{
			foreach (AjaxUpdatedControl control in controls)
				List.Add(control);
		}

		public void Insert(int index, AjaxUpdatedControl control)
		{
			List.Insert(index, control);
		}

		public void Remove(AjaxUpdatedControl control)
		{
			List.Remove(control);
		}
	}

	/// <summary>
	/// A control updated by an AjaxSetting, with the loading panel shown meanwhile.
	/// </summary>
	public class AjaxUpdatedControl
	{
		private string _controlID = string.Empty;
		private string _loadingPanelID = string.Empty;
		private ISite _site;

		public AjaxUpdatedControl()
		{
		}

		public AjaxUpdatedControl(string controlID, string loadingPanelID, RadAjaxManager owner)
		{
			_controlID = controlID;
			_loadingPanelID = loadingPanelID;
		}

		public string ControlID
		{
			get { return _controlID; }
			set { _controlID = value; }
		}

		public string LoadingPanelID
		{
			get { return _loadingPanelID; }
			set { _loadingPanelID = value; }
		}

		/// <summary>
		/// The design-time site (read by LoadingPanelIDConverter).
		/// </summary>
		[Browsable(false)]
		public ISite Site
		{
			get { return _site; }
			set { _site = value; }
		}
	}

	/// <summary>
	/// Data of RadAjaxManager.ResolveUpdatedControls.
	/// </summary>
	public class UpdatedControlsEventArgs : EventArgs
	{
		private AjaxUpdatedControlsCollection _updatedControls;
		private string _uniqueID;
		private bool _suppressError;

		public UpdatedControlsEventArgs(AjaxUpdatedControlsCollection updatedControls, string uniqueID)
		{
			_updatedControls = updatedControls;
			_uniqueID = uniqueID;
		}

		public AjaxUpdatedControlsCollection UpdatedControls
		{
			get { return _updatedControls; }
		}

		public string UniqueID
		{
			get { return _uniqueID; }
		}

		public bool SuppressError
		{
			get { return _suppressError; }
			set { _suppressError = value; }
		}
	}
}
