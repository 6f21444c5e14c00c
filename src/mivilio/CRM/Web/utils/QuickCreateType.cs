/*
 * Numbers seven business object kinds, starting at 1, for quick creation.
 */
namespace mivilio.CRM.Web.utils
{
	public enum QuickCreateType
	{
		Account = 1,
		Lead = 2,
		Contact = 3,
		Opportunity = 4,
		Case = 5,
		Product = 6,
		Order = 7
	}
}
