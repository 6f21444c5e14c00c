/*
 * Chooses whether a parameter value is HTML-decoded, URL-decoded, or left unchanged.
 */
namespace mivilio.CRM.Web
{
	public enum ParameterDecodeMethod
	{
		HtmlDecode = 0,
		UrlDecode = 1,
		None = 2
	}
}
