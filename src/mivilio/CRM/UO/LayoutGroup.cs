using System;
using System.Xml.Serialization;
using mivilio.CRM.UO.Collections;

namespace mivilio.CRM.UO
{
	/// <summary>
	/// This class represents a titled group of columns of an add/view/edit page.
	/// </summary>
	[Serializable] 
	public sealed class LayoutGroup : LayoutCell
	{
		//  Layout columns
		private ColumnCollection _columns;
		private string _title = string.Empty;
		/// <summary>
		/// An absent IsRelatedListsGroup attribute leaves this false.
		/// </summary>
		private bool _isRelatedListsGroup = false;

		public LayoutGroup()
		{
			// Columns has no setter, so XmlSerializer adds the deserialized columns to this
			// existing collection.
			_columns = new ColumnCollection(this);
		}

		/// <summary>
		/// Gets or sets the group title.
		/// </summary>
		[XmlAttribute("Title")]
		public string Title
		{
			get
			{
				return _title;
			}
			set
			{
				_title = value;
			}
		}

		/// <summary>
		/// Gets or sets whether the group holds the related lists of the page.
		/// </summary>
		[XmlAttribute("IsRelatedListsGroup")]
		public bool IsRelatedListsGroup
		{
			get
			{
				return _isRelatedListsGroup;
			}
			set
			{
				_isRelatedListsGroup = value;
			}
		}

		/// <summary>
		/// Gets the columns of the group.
		/// </summary>
		[XmlElement("LayoutColumn", Type=typeof(LayoutColumn))]
		public ColumnCollection Columns
		{
			get
			{
				return _columns;
			}
		}

		/// <summary>
		/// Determine whether the Group contains a specific property.
		/// </summary>
		/// <param name="propKey">The key for the property in question.</param>
		/// <param name="location">Ref to PropertyLocation object.</param>
		/// <returns>False if the property is not used in the Group, otherwise True.</returns>
		public bool ContainsProperty(string propKey, ref PropertyLocation location)
		{
			if(propKey == null)
				throw new ArgumentNullException("propKey");
			bool used = false;
			// All columns are searched with the same location object. A later match overwrites
			// columnIndex, and the column may fill deeper indexes.
			for(int i = 0; i < _columns.Count; i++)
			{
				bool containsProp = _columns[i].ContainsProperty(propKey, ref location);
				if(containsProp && location != null)
					location.columnIndex = i;
				used |= containsProp;
			}
			return used;
		}
	}
}
