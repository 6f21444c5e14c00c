// Stand-in for Telerik's design-time types that the in-tree controls name only in [Designer] and
// [Editor] attributes (RadAjaxManagerDesigner, AjaxSettingsTypeEditor, RadAjaxTimerDesigner,
// RadDockingZoneDesigner, RadDockingManagerDesigner, WindowManagerDesigner). Visual Studio is not used
// here: each is the plain designer or editor of its kind.
using System.Drawing.Design;
using System.Web.UI.Design;

namespace Telerik.WebControls.Design.Ajax
{
	/// <summary>Designer named by RadAjaxManager.</summary>
	public class RadAjaxManagerDesigner : ControlDesigner
	{
	}

	/// <summary>Editor named by RadAjaxManager.AjaxSettings.</summary>
	public class AjaxSettingsTypeEditor : UITypeEditor
	{
	}
}

namespace Telerik.WebControls.Design
{
	/// <summary>Designer named by RadAjaxTimer.</summary>
	public class RadAjaxTimerDesigner : ControlDesigner
	{
	}

	/// <summary>Designer named by RadWindowManager.</summary>
	public class WindowManagerDesigner : ControlDesigner
	{
	}
}

namespace Telerik.WebControls
{
	/// <summary>Designer named by RadDockingZone.</summary>
	public class RadDockingZoneDesigner : ReadWriteControlDesigner
	{
	}

	/// <summary>Designer named by RadDockingManager.</summary>
	public class RadDockingManagerDesigner : ControlDesigner
	{
	}
}
