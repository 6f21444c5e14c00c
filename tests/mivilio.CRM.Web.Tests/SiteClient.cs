// A browser for the tests: keeps the session cookie, follows redirects, posts forms back with their
// view state and event validation fields.
using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;

namespace mivilio.CRM.Web.Tests
{
	public class SiteClient
	{
		/// <summary>
		/// One container for all requests, so cookies set by one response go out with the next; a
		/// second SiteClient is a separate session.
		/// </summary>
		readonly CookieContainer _cookies = new CookieContainer();
		readonly string _baseUrl;

		/// <summary>The address of the last page and its HTML.</summary>
		public Uri Url;
		public string Html;

		public SiteClient(string baseUrl)
		{
			_baseUrl = baseUrl.TrimEnd('/');
		}

		public string Get(string path)
		{
			return Send(new Uri(_baseUrl + path), null);
		}

		/// <summary>Posts the last page's form back with its hidden fields and the given ones.</summary>
		public string PostBack(NameValueCollection fields)
		{
			NameValueCollection form = new NameValueCollection();
			// Matches hidden inputs whose attributes appear as type, name, id, value in that
			// order; values are HTML-decoded because the page escapes them.
			foreach (Match m in Regex.Matches(Html, "<input type=\"hidden\" name=\"([^\"]+)\" id=\"[^\"]*\" value=\"([^\"]*)\""))
				form[m.Groups[1].Value] = HttpUtility.HtmlDecode(m.Groups[2].Value);
			// Given fields replace hidden ones of the same name.
			foreach (string key in fields.Keys) form[key] = fields[key];
			StringBuilder body = new StringBuilder();
			// Names and values are URL-encoded, so _aeBO$_btnSave goes out as _aeBO%24_btnSave.
			foreach (string key in form.Keys)
				body.Append(body.Length == 0 ? "" : "&").Append(HttpUtility.UrlEncode(key)).Append('=').Append(HttpUtility.UrlEncode(form[key]));
			// The form action is resolved against the current page's address, so a relative action
			// posts to the same folder.
			Match action = Regex.Match(Html, "<form [^>]*action=\"([^\"]*)\"");
			return Send(new Uri(Url, HttpUtility.HtmlDecode(action.Groups[1].Value)), body.ToString());
		}

		/// <summary>Posts the last page's form back as multipart/form-data (an upload) with a file in the given field.</summary>
		public string PostBackFile(NameValueCollection fields, string fileField, string fileName, string content)
		{
			NameValueCollection form = new NameValueCollection();
			foreach (Match m in Regex.Matches(Html, "<input type=\"hidden\" name=\"([^\"]+)\" id=\"[^\"]*\" value=\"([^\"]*)\""))
				form[m.Groups[1].Value] = HttpUtility.HtmlDecode(m.Groups[2].Value);
			foreach (string key in fields.Keys) form[key] = fields[key];
			string boundary = "----mivilio" + Guid.NewGuid().ToString("N");
			StringBuilder body = new StringBuilder();
			// Each field becomes its own part, with the value written unencoded.
			foreach (string key in form.Keys)
				body.Append("--").Append(boundary).Append("\r\nContent-Disposition: form-data; name=\"").Append(key).Append("\"\r\n\r\n").Append(form[key]).Append("\r\n");
			// The file part comes last as text/plain, followed by the closing boundary with its
			// two trailing dashes.
			body.Append("--").Append(boundary).Append("\r\nContent-Disposition: form-data; name=\"").Append(fileField).Append("\"; filename=\"").Append(fileName)
				.Append("\"\r\nContent-Type: text/plain\r\n\r\n").Append(content).Append("\r\n--").Append(boundary).Append("--\r\n");
			Match action = Regex.Match(Html, "<form [^>]*action=\"([^\"]*)\"");
			return Send(new Uri(Url, HttpUtility.HtmlDecode(action.Groups[1].Value)), body.ToString(), "multipart/form-data; boundary=" + boundary);
		}

		/// <summary>Posts back as a button or link of the page does.</summary>
		public string Click(string eventTarget, NameValueCollection fields)
		{
			// These fields tell ASP.NET which control raised the post back; they go into the
			// caller's collection, which PostBack then lets override the page's hidden values.
			fields["__EVENTTARGET"] = eventTarget;
			fields["__EVENTARGUMENT"] = "";
			return PostBack(fields);
		}

		string Send(Uri url, string body)
		{
			return Send(url, body, "application/x-www-form-urlencoded");
		}

		string Send(Uri url, string body, string contentType)
		{
			// Redirects are followed by hand, at most ten requests, so cookies from every redirect
			// response are kept and the final address is recorded.
			for (int i = 0; i < 10; i++)
			{
				HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
				request.CookieContainer = _cookies;
				request.AllowAutoRedirect = false;
				request.Timeout = 120000;
				// Referer is the last page shown, never an intermediate redirect.
				if (Url != null) request.Referer = Url.ToString();
				if (body != null)
				{
					request.Method = "POST";
					request.ContentType = contentType;
					byte[] bytes = Encoding.UTF8.GetBytes(body);
					using (Stream s = request.GetRequestStream()) s.Write(bytes, 0, bytes.Length);
				}
				HttpWebResponse response;
				try
				{
					response = (HttpWebResponse)request.GetResponse();
				}
				catch (WebException e)
				{
					// Error statuses still return their page, so tests can read the error HTML;
					// only a failure with no response rethrows.
					response = e.Response as HttpWebResponse;
					if (response == null) throw;
				}
				using (response)
				{
					int status = (int)response.StatusCode;
					// A redirect becomes a GET to Location, resolved against the current address;
					// the posted body is dropped.
					if (status >= 300 && status < 400)
					{
						url = new Uri(url, response.Headers["Location"]);
						body = null;
						continue;
					}
					// Url and Html change only on a final, non-redirect response, and always
					// together.
					Url = url;
					using (StreamReader reader = new StreamReader(response.GetResponseStream())) Html = reader.ReadToEnd();
					return Html;
				}
			}
			// Reached after ten redirects in a row.
			throw new InvalidOperationException("too many redirects from " + url);
		}
	}
}
