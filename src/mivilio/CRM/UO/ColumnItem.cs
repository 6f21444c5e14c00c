using System;
using System.Xml.Serialization;

namespace mivilio.CRM.UO
{
	/// <summary>
	/// Base of the items a layout column holds (properties, nested items, empty places).
	/// </summary>
	[Serializable] 
	public abstract class ColumnItem : LayoutCell
	{
		//  Title shown for the item
		private string _title = string.Empty;

		/// <summary>
		/// Gets or sets the title shown for the item.
		/// </summary>
		[XmlAttribute("Title")]
		public string Title
		{
			// Defaults to an empty string, so a missing Title attribute reads as empty rather than
			// null.
			get
			{
				return _title;
			}
			set
			{
				_title = value;
			}
		}
	}
}
