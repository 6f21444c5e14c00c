using System;
using System.Xml.Serialization;

namespace mivilio.CRM.UO
{
	/// <summary>
	/// Column item that shows one property of the business object.
	/// </summary>
	[Serializable] 
	public class LayoutProperty : ColumnItem
	{
		//  Property key
		private string _name = string.Empty;
		/// <summary>
		/// Absent IsMandatory and IsReadOnly attributes leave these false, meaning the property is
		/// optional and editable.
		/// </summary>
		private bool _isMandatory = false;
		private bool _isReadOnly = false;

		/// <summary>
		/// XmlSerializer needs this public parameterless constructor.
		/// </summary>
		public LayoutProperty()
		{
		}

		/// <summary>
		/// Gets or sets the key of the shown property.
		/// </summary>
		[XmlAttribute("Name")]
		public string Name
		{
			get
			{
				return _name;
			}
			set
			{
				_name = value;
			}
		}

		/// <summary>
		/// Gets or sets whether the property must be filled in.
		/// </summary>
		[XmlAttribute("IsMandatory")]
		public bool IsMandatory
		{
			get
			{
				return _isMandatory;
			}
			set
			{
				_isMandatory = value;
			}
		}

		/// <summary>
		/// Gets or sets whether the property is shown read-only.
		/// </summary>
		[XmlAttribute("IsReadOnly")]
		public bool IsReadOnly
		{
			get
			{
				return _isReadOnly;
			}
			set
			{
				_isReadOnly = value;
			}
		}
	}
}
