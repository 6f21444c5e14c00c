/*
 * Base class for AJAX controls that can take their update targets from an AjaxUpdateGroup named by
 * UpdateGroupID. When a group ID is set, RenderAdditionalControls renders each target control of
 * the group and records its client ID in ContrlsToUpdateIDs, with this control's own ID added
 * last. RenderControlsToUpdate then writes a script line that assigns that list to the control's
 * client object. Without a group ID, RenderControlsToUpdate defers to the base class.
 */
namespace Telerik.WebControls
{
	using System;
	using System.Drawing.Design;
	using System.Security.Permissions;
	using System.ComponentModel;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.Text;

	using Telerik.WebControls.RadAjaxUtils;

	public abstract class RadMultipleUpdateAjaxControl : RadAJAXControl
	{

		AjaxUpdateGroup updateGroup;

		/// <summary>
		/// Holds the quoted, comma-separated client ID list; it stays empty until
		/// RenderAdditionalControls runs, so that call must come before RenderControlsToUpdate.
		/// </summary>
		internal string ContrlsToUpdateIDs = "";
		
		public RadMultipleUpdateAjaxControl():base()
		{
		}
		
		[ 
		TypeConverter(typeof(AjaxPanelUpdateGroupIDConverter))
		]
		internal string UpdateGroupID
		{
			get
			{
				object uGid = this.ViewState["_ugid"];
				return(uGid != null ? ((string) uGid) : string.Empty);
			}
			set
			{
				// Setting the ID also links the group back to this control through the group's
				// owner property.
				this.ViewState["_ugid"] = value;
				this.SetAJAXUpdateGroupOwner();
			}
		}

		
	
		protected void SetAJAXUpdateGroupOwner()
		{
			// The result is cast directly, so a control of another type with this ID throws
			// InvalidCastException.
			updateGroup = (AjaxUpdateGroup) this.FindControl(UpdateGroupID);
			if (updateGroup != null)
			{
				updateGroup.owner = this;
			}
		}

		protected override void RenderControlsToUpdate(HtmlTextWriter writer)
		{
			if (UpdateGroupID != null && UpdateGroupID != string.Empty)
			{
				writer.Write(String.Format("/*_telerik_ajaxScript_*/window[\"{0}\"].ControlsToUpdate = [{1}];/*_telerik_ajaxScript_*/", ClientID , ContrlsToUpdateIDs));
			}
			else
				base.RenderControlsToUpdate(writer);
	
		}
		
		protected override void RenderAdditionalControls(HtmlTextWriter writer)
		{
			if (UpdateGroupID != null && UpdateGroupID != string.Empty)
			{
				AjaxUpdateGroup updateGroup = (AjaxUpdateGroup) this.FindControl(UpdateGroupID);
				if (updateGroup != null)
				{
					StringBuilder arrControlsToUpdate= new StringBuilder();
				
					foreach (UpdatableControl uControl in updateGroup.ControlsToUpdate)
					{
						Control toRender;
						if ((toRender = FindControl(uControl.TargetID)) != null)
						{
							// This control is not rendered among the targets, but its ClientID is
							// always appended last. For example, targets "a" and "b" on a control
							// "p" give the list "a","b","p".
							if (toRender != this)
							{
								toRender.RenderControl(writer);
								arrControlsToUpdate.AppendFormat("\"{0}\",", toRender.ClientID);
							}
						}
					}
					arrControlsToUpdate.AppendFormat("\"{0}\"", ClientID);
					ContrlsToUpdateIDs = arrControlsToUpdate.ToString();
				}
			}
		}
	}
}
