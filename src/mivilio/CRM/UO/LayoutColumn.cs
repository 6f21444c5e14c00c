using System;
using System.Xml.Serialization;
using mivilio.CRM.UO.Collections;

namespace mivilio.CRM.UO
{
	/// <summary>
	/// This class represents the layout of an add/view/edit page column.
	/// </summary>
	[Serializable] 
	public sealed class LayoutColumn : LayoutCell
	{
		//  Layout properties
		private ColumnItemCollection _items;

		public LayoutColumn()
		{
			// Passing this makes each item added through ColumnItems take this column as its
			// parent.
			_items = new ColumnItemCollection(this);
		}

		/// <summary>
		/// Gets the property items collection associated with the layout group.
		/// </summary>
		[XmlElement(Type=typeof(LayoutEmpty)),
		XmlElement(Type=typeof(LayoutProperty)),
		XmlElement(Type=typeof(LayoutItem))]
		public ColumnItemCollection ColumnItems
		{
			// The XmlElement attributes let XmlSerializer write and read the three item kinds
			// within this one list.
			get
			{
				return _items;
			}
		}

		/// <summary>
		/// Determine whether the Column contains a specific property.
		/// </summary>
		/// <param name="propKey">The key for the property in question.</param>
		/// <param name="location">Ref to PropertyLocation object.</param>
		/// <returns>False if the property is not used in the Column, otherwise True.</returns>
		public bool ContainsProperty(string propKey, ref PropertyLocation location)
		{
			if(propKey == null)
				throw new ArgumentNullException("propKey");
			bool used = false;
			if(_items != null)
			{
				//	Look for the property in each ColumnItem.
				for (int i = 0; i < _items.Count; i++)
				{
					// The loop does not stop at a match, so location.cellIndex ends at the last
					// matching index, e.g. matches at 1 and 3 leave 3.
					bool propIsUsed = false;
					//	Is it a LayoutProperty?
					if(this.ColumnItems[i] is LayoutProperty)
						propIsUsed = ((LayoutProperty)this.ColumnItems[i]).Name.Equals(propKey);
					//	Or is it a LayoutItem?  If so, look through the Children property collection
					// for propKey.
					if(this.ColumnItems[i] is LayoutItem)
						propIsUsed = ((LayoutItem)this.ColumnItems[i]).ContainsProperty(propKey);
					if(propIsUsed && location != null)
						location.cellIndex = i;
					// The result is true if any item matched, regardless of order.
					used |= propIsUsed;
				}
			}
			return used;
		}
	}
}
