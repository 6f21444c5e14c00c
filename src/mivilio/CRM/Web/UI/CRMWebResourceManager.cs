using System;
using System.Collections;
using System.Resources;

namespace mivilio.CRM.Web.UI
{
	/// <summary>
	/// The site's texts (resources mivilio.CRM.Web.resources.crmweb), kept in the application state by Global.
	/// </summary>
	public class CRMWebResourceManager
	{
		private ResourceSet _resourceSet;

		public CRMWebResourceManager(ResourceSet resourceSet)
		{
			// Rejecting null here means GetString and GetStrings never have to check the set.
			if (resourceSet == null) throw new ArgumentNullException("resourceSet");
			_resourceSet = resourceSet;
		}

		/// <summary>
		/// The text of the key, null when there is none.
		/// </summary>
		public string GetString(string key)
		{
			if (key == null) return null;
			return _resourceSet.GetString(key);
		}

		/// <summary>
		/// The properties the keys set: each entry "&lt;key&gt;.&lt;Property&gt;" gives Property = text.
		/// An earlier key wins over a later one.
		/// </summary>
		public Hashtable GetStrings(string[] keys)
		{
			Hashtable properties = new Hashtable();
			foreach (string key in keys)
			{
				// The dot keeps key "Save" from matching "SaveAs.Text". Entries "Save.Text" and
				// "Save.ToolTip" give the properties Text and ToolTip.
				string prefix = key + ".";
				IDictionaryEnumerator entry = _resourceSet.GetEnumerator();
				while (entry.MoveNext())
				{
					string name = (string)entry.Key;
					if (!name.StartsWith(prefix)) continue;
					string property = name.Substring(prefix.Length);
					// Names with a further dot, such as "Save.Text.Short", are skipped. A property
					// already set by an earlier key is kept.
					if (property.Length == 0 || property.IndexOf('.') >= 0 || properties.ContainsKey(property)) continue;
					properties[property] = entry.Value;
				}
			}
			return properties;
		}
	}
}
