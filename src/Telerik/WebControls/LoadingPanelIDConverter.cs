/*
 * Type converter that lists the IDs of all AjaxLoadingPanel components in the design container as
 * suggested, non-exclusive values. The container is found through the Site of the edited
 * AjaxUpdatedControl, which the manager form sets, or of a web control. A null context produces no
 * list.
 */
namespace Telerik.WebControls
{
	using System;
	using System.Web.UI;
	using System.Collections;
	using System.ComponentModel;

	internal class LoadingPanelIDConverter : StringConverter
	{
		public LoadingPanelIDConverter()
		{
		}

		// Returns the set of valid values for this property.
		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			if (context == null)
				return null;

			ISite site = null;
			if (context.Instance is AjaxUpdatedControl)
				site = (context.Instance as AjaxUpdatedControl).Site;
			else
				site = (context.Instance as Control).Site;

			ArrayList loadingPanelList = new ArrayList();
			foreach (IComponent component in site.Container.Components)
				if (component is AjaxLoadingPanel)
					loadingPanelList.Add((string.Copy((component as AjaxLoadingPanel).ID)));

			// Comparer.Default gives culture-aware string order.
			loadingPanelList.Sort(Comparer.Default);
			return new StandardValuesCollection((ICollection)loadingPanelList.ToArray());
		}

		public override bool GetStandardValuesExclusive(System.ComponentModel.ITypeDescriptorContext context)
		{
			return false;
		}

		public override bool GetStandardValuesSupported(System.ComponentModel.ITypeDescriptorContext context)
		{
			return true;
		}
	}
}
