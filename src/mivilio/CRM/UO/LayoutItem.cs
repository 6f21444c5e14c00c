using System;
using System.Xml.Serialization;
using mivilio.CRM.UO.Collections;

namespace mivilio.CRM.UO
{
	/// <summary>
	/// Column item that holds nested property items.
	/// </summary>
	[Serializable] 
	public class LayoutItem : ColumnItem
	{

		//  Layout properties
		private ColumnItemCollection _items;
		
		public LayoutItem()
		{
			// Passing this makes nested items take this item as their parent.
			_items = new ColumnItemCollection(this);
		}

		/// <summary>
		/// Gets the property items collection associated with the layout group.
		/// </summary>
		[XmlElement(Type=typeof(LayoutProperty)),
		XmlElement(Type=typeof(LayoutItem))]
		public ColumnItemCollection Children
		{
			get
			{
				return _items;
			}
		}

		/// <summary>
		/// Recurses into nested LayoutItem children, so a match at any depth counts; names are
		/// compared with case-sensitive string.Equals.
		/// </summary>
		public bool ContainsProperty(string propKey)
		{
			if(propKey == null)
				throw new ArgumentNullException("propKey");
			bool used = false;
			if(_items != null)
			{
				foreach(ColumnItem cell in _items)
				{
					//	Is it a LayoutProperty?
					if(cell is LayoutProperty)
						used |= ((LayoutProperty)cell).Name.Equals(propKey);
					//	Or is it a LayoutItem?  If so, look through its Children property collection.
					if(cell is LayoutItem)
						used |= ((LayoutItem)cell).ContainsProperty(propKey);
				}
			}
			return used;
		}
	}
}
