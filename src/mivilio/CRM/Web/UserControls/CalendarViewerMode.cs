/*
 * Selects daily, weekly or monthly presentation for the calendar viewer.
 */
namespace mivilio.CRM.Web.UserControls
{
	public enum CalendarViewerMode
	{
		Daily = 0,
		Weekly = 1,
		Monthly = 2
	}
}
