/*
 * Wraps a DteServices helper for design-time project queries, obtained through a factory that
 * needs a service provider and optionally a control designer. The static helpers each build their
 * own DteServices to read the active project's full path or its URL property.
 */
using System;

using System.ComponentModel.Design;
using System.Web.UI.Design;



namespace Telerik.WebControls.Ide.Common.RadAjax
{
	internal class ProjectManagement
	{

		private DteServices _Services = null;

		#region Constructors

		private ProjectManagement(IServiceProvider provider)
		{
			_Services = new DteServices(provider);
		}

		private ProjectManagement(ControlDesigner designer, IServiceProvider provider)
		{
			_Services = new DteServices(designer, provider);
		}

		#endregion
														   
		/// <summary>
		/// Returns null whenever provider is null, whatever the designer; otherwise the designer
		/// decides which constructor runs.
		/// </summary>
		internal static ProjectManagement GetProjectManagementInstance(ControlDesigner designer, IServiceProvider provider)
		{
			if((designer == null) && (provider != null))
			{
				return new ProjectManagement(provider);
			}
			else if((designer != null) && (provider != null))
			{
				return new ProjectManagement(designer, provider);
			}
			return null;
		}

		#region static methods

		internal static string GetProjectFolder(IServiceProvider provider)
		{
			DteServices managedServices =
				new DteServices(provider);

			return managedServices.GetActiveProjectFullPath();
		}

		internal static string GetProjectVirtualFolder(IServiceProvider provider)
		{
			if (provider != null)
			{
				DteServices managedServices =
					new DteServices(provider);

				// Called before the URL lookup by name; its return value is not used.
				managedServices.GetActiveProjectProperties();

				object urlPropertyArg = null;
				urlPropertyArg = managedServices.GetProjectPropertyByName("URL");
				if (urlPropertyArg != null)
				{
					return managedServices.GetProjectPropertyValue(urlPropertyArg) as string;
				}
			}
			// Empty string when provider is null, the URL property is missing, or its value is not
			// a string.
			return string.Empty;
		}




		#endregion

		public DteServices Services
		{
			get
			{
				return _Services;
			}
		}
	}
}
