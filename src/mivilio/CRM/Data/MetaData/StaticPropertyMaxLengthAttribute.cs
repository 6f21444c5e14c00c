using System;
namespace mivilio.CRM.Data.MetaData
{
    /// <summary>
    /// Encapsulates a StaticPropertyMaxLength attribute that holds the
    /// maximum length of a static string property.
    /// </summary>
	public class StaticPropertyMaxLengthAttribute : Attribute
    {
		// Declare the length field.
		protected int _maxLength = 0;

		// Initializes the attribute with the maximum length.
		public StaticPropertyMaxLengthAttribute(int maxLength) { _maxLength = maxLength; }
		/// <summary>
		/// No range check: zero or negative lengths are stored as given.
		/// </summary>
		public int MaxLength
        {
			get { return _maxLength; }
			set { _maxLength = value; }
		}
	}
}
