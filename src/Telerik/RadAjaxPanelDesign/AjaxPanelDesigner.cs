/*
 * Design-time designer for a RadAjaxPanel that shows two of the panel's properties on the design
 * surface as inline CSS. MapPropertyToStyle turns BackImageUrl into a backgroundImage value and
 * HorizontalAlign into a textAlign value, and passes every other property to the base designer.
 * OnBehaviorAttached replays both properties once a behavior exists, so the surface shows them as
 * soon as the designer attaches.
 */
namespace Telerik.RadAjaxPanelDesign
{
	using System;
	using System.ComponentModel;
	using System.Web.UI;
	using System.Web.UI.Design;
	using System.Web.UI.WebControls;
	using Telerik.WebControls;
	using System.Windows.Forms;
	using System.Security.Permissions;
	using Telerik.WebControls.Design.Ajax;

	internal class AjaxPanelDesigner : ReadWriteControlDesigner
	{
		public AjaxPanelDesigner()
		{
		}

		protected override void MapPropertyToStyle(string propName, object varPropValue)
		{	
			if (propName != null && varPropValue != null && varPropValue != null) 
			{
				try
				{
					// A non-empty URL is wrapped for CSS, e.g. "img/bg.png" becomes
					// "url(img/bg.png)"; an empty string is passed through unwrapped.
					if (propName.Equals("BackImageUrl"))
					{
						string s = System.Convert.ToString(varPropValue);
						if (s != null) 
						{
							if (s.Length != 0) 
							{
								s = "url(" + s + ")";
							}
							base.Behavior.SetStyleAttribute("backgroundImage", true, s, true);
							
						}
					} 
					else if (propName.Equals("HorizontalAlign")) 
					{
						// NotSet maps to an empty string; any other value is written as its enum
						// member name, e.g. HorizontalAlign.Center gives "Center".
						string varAlignment = string.Empty;
						if ((System.Web.UI.WebControls.HorizontalAlign) varPropValue != System.Web.UI.WebControls.HorizontalAlign.NotSet) 
						{
							varAlignment = Enum.Format(typeof(System.Web.UI.WebControls.HorizontalAlign),
								varPropValue,
								"G");
						}
						base.Behavior.SetStyleAttribute("textAlign", true, varAlignment, true);
						
					} 
					else 
					{
						base.MapPropertyToStyle(propName, varPropValue);
					}
				}
				catch(Exception ex)
				{
				}
			}
		}



		protected override void OnBehaviorAttached()
		{
			base.OnBehaviorAttached();

			// Component is cast directly, so any component that is not a RadAjaxPanel throws
			// InvalidCastException here.
			RadAjaxPanel panel = (RadAjaxPanel) this.Component;

			string urlBackImage = panel.BackImageUrl;
			if (urlBackImage != null) 
			{
				this.MapPropertyToStyle("BackImageUrl", urlBackImage);
			}

			System.Web.UI.WebControls.HorizontalAlign alignHoriz = panel.HorizontalAlign;

			if (alignHoriz != System.Web.UI.WebControls.HorizontalAlign.NotSet) 
			{
				this.MapPropertyToStyle("HorizontalAlign", alignHoriz);
			}
		}
	}
}
