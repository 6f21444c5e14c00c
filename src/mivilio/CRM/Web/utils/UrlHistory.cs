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
		/// Adds a requested page; a page still in the history (a postback, or a page gone back to) takes its
		/// earlier place, and the pages after it (popups, forms left behind) are dropped; unless it comes with
		/// another query and a page after it has that query: a record's form opened again from the record's view.
		/// </summary>
		public void add(string rawUrl, string relativeUrl)
		{
			// Searches from the newest entry, so the latest visit of a page wins; page names
			// compare case-insensitively.
			int i = _pages.Count - 1;
			while (i >= 0 && string.Compare((string)_pages[i], relativeUrl, true) != 0) i--;
			// Example: history [addedit.aspx, viewaccount.aspx?id=5] and request
			// addedit.aspx?id=5. The page is found at 0, the raw URL differs and a later URL has
			// ?id=5, so it is appended instead of cutting the view off.
			if (i >= 0 && (string.Compare((string)_urls[i], rawUrl, true) == 0 || !HasQueryAfter(i, rawUrl)))
			{
				_urls.RemoveRange(i + 1, _urls.Count - i - 1);
				_pages.RemoveRange(i + 1, _pages.Count - i - 1);
				// Keeps the new query string at the page's old place.
				_urls[i] = rawUrl;
				return;
			}
			_urls.Add(rawUrl);
			_pages.Add(relativeUrl);
			// The truncating branch never grows the lists, so only appends can pass the capacity.
			// The oldest entry goes from both lists, keeping them the same length.
			if (_urls.Count > Global.URL_HISTORY_CAPACITY)
			{
				_urls.RemoveAt(0);
				_pages.RemoveAt(0);
			}
		}

		private bool HasQueryAfter(int index, string rawUrl)
		{
			// With no '?' in rawUrl, q is -1, so the loop never runs and the result is false.
			int q = rawUrl.IndexOf('?');
			for (int i = index + 1; q >= 0 && i < _urls.Count; i++)
			{
				string url = (string)_urls[i];
				int uq = url.IndexOf('?');
				if (uq >= 0 && string.Compare(url.Substring(uq), rawUrl.Substring(q), true) == 0) return true;
			}
			return false;
		}

		/// <summary>
		/// Leaves the current page and returns the one before it, null when there is none.
		/// </summary>
		public string popLastPage()
		{
			if (_urls.Count > 0)
			{
				// Both lists shrink together, so their indexes stay aligned.
				_urls.RemoveAt(_urls.Count - 1);
				_pages.RemoveAt(_pages.Count - 1);
			}
			if (_urls.Count == 0) return null;
			return (string)_urls[_urls.Count - 1];
		}
	}
}
