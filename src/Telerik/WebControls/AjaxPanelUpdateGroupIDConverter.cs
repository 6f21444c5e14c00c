/*
 * Type converter that fills a property-grid drop-down with update group IDs. GetStandardValues
 * reaches the design container through the edited component's Site, collects the UniqueID of each
 * AjaxUpdateGroup in it, and returns the IDs sorted. The list is only a suggestion, not exclusive,
 * so values typed outside it are still accepted.
 */
namespace Telerik.WebControls 
{
	using System;
	using System.Collections;
	using System.ComponentModel;
	using System.Drawing.Design;
	using Telerik.WebControls;
	using System.Web.UI;

	class AjaxPanelUpdateGroupIDConverter : StringConverter
	{
		public AjaxPanelUpdateGroupIDConverter()
		{
		}

		// Returns the set of valid values for this property.
		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
            ISite site = null;

			// An instance that is neither a RadAjaxPanel nor an IComponent is rejected with
			// ArgumentException before any Site is read.
			if (context.Instance is RadAjaxPanel) 
                site = (context.Instance as RadAjaxPanel).Site;
            else if (context.Instance is IComponent)
                site = (context.Instance as IComponent).Site;
            else
                throw new ArgumentException("IComponent or AjaxPanel expected!");

			ArrayList UpdateGroupIDList = new ArrayList();
            foreach(IComponent component in site.Container.Components)
                if (component is AjaxUpdateGroup)
                {
                    Control updateGroup = component as Control;
                    {
                        string UpdateGroupID = updateGroup.UniqueID;
                        if (UpdateGroupID != null)
                        {
                            UpdateGroupIDList.Add(string.Copy(updateGroup.UniqueID));
                        }
                    }
                }

			// Comparer.Default orders the IDs as strings, using the current culture's ordering.
			UpdateGroupIDList.Sort(Comparer.Default);
			return new StandardValuesCollection((ICollection)UpdateGroupIDList.ToArray());
		}

		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			return false;
		}

		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}
	}
}
