/*
 * Delegate type for report events, using the standard sender-and-arguments event shape.
 */
namespace mivilio.CRM.Web.UserControls
{
	public delegate void ReportEventHandler(object sender, ReportEventArgs e);
}
