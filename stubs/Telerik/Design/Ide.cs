// Stand-in for Telerik's Visual Studio helpers that the RadDock (004) and RadWindow (017) base controls
// call only at design time (ProjectManagement) or name in an attribute (RadControlAutoIntelliSense).
// There is no Visual Studio project here: no project folder is known.
using System;

namespace Telerik.WebControls.Ide.Common.RadDock
{
	/// <summary>The Visual Studio project of a designed page (none here).</summary>
	internal class ProjectManagement
	{
		internal static string GetProjectFolder(IServiceProvider provider)
		{
			return null;
		}

		internal static string GetProjectVirtualFolder(IServiceProvider provider)
		{
			return string.Empty;
		}
	}
}

namespace Telerik.WebControls.Ide.Common.RadWindow
{
	/// <summary>The Visual Studio project of a designed page (none here).</summary>
	internal class ProjectManagement
	{
		internal static string GetProjectFolder(IServiceProvider provider)
		{
			return null;
		}

		internal static string GetProjectVirtualFolder(IServiceProvider provider)
		{
			return string.Empty;
		}
	}
}

namespace Telerik.WebControls.Ide.IntelliSense.RadDock
{
	/// <summary>Names the IntelliSense schema of the control.</summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
	internal class RadControlAutoIntelliSenseAttribute : Attribute
	{
		public RadControlAutoIntelliSenseAttribute(string intellisenseNamespace)
		{
		}
	}
}

namespace Telerik.WebControls.Ide.IntelliSense.RadWindow
{
	/// <summary>Names the IntelliSense schema of the control.</summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
	internal class RadControlAutoIntelliSenseAttribute : Attribute
	{
		public RadControlAutoIntelliSenseAttribute(string intellisenseNamespace)
		{
		}
	}
}
