/*
 * Declares delegate types for delete events carrying one ID or several, plus plain callbacks that
 * take one unique ID or an array of them.
 */
namespace mivilio.CRM.Web.ServerControls
{
	public delegate void CRMWebGridDeleteID(object sender, CRMWebGridDeleteIDEventArgs e);
	public delegate void CRMWebGridDeleteIDs(object sender, CRMWebGridDeleteIDsEventArgs e);

	public delegate void IDDelegate( string uniqueID);
	public delegate void IDsDelegate( string[] uniqueIDs);
}
