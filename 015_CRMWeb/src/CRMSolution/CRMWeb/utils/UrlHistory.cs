using System;
using System.Collections;

namespace mivilio.CRM.Web.utils
{
	/// <summary>
	/// The pages a session went through, newest last (Global adds every page request; goToLastPage pops).
	/// </summary>
	public class UrlHistory
	{
		private ArrayList _urls = new ArrayList();
		private ArrayList _pages = new ArrayList();

		/// <summary>
		/// Adds a requested page; a page requested again in a row (a postback) replaces its last entry.
		/// </summary>
		public void add(string rawUrl, string relativeUrl)
		{
			int last = _pages.Count - 1;
			if (last >= 0 && string.Compare((string)_pages[last], relativeUrl, true) == 0)
			{
				_urls[last] = rawUrl;
				return;
			}
			_urls.Add(rawUrl);
			_pages.Add(relativeUrl);
			if (_urls.Count > Global.URL_HISTORY_CAPACITY)
			{
				_urls.RemoveAt(0);
				_pages.RemoveAt(0);
			}
		}

		/// <summary>
		/// Leaves the current page and returns the one before it, null when there is none.
		/// </summary>
		public string popLastPage()
		{
			if (_urls.Count > 0)
			{
				_urls.RemoveAt(_urls.Count - 1);
				_pages.RemoveAt(_pages.Count - 1);
			}
			if (_urls.Count == 0) return null;
			return (string)_urls[_urls.Count - 1];
		}
	}
}
