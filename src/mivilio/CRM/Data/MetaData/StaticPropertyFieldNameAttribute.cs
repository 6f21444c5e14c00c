using System;
namespace mivilio.CRM.Data.MetaData
{
    /// <summary>
    /// Encapsulates a StaticPropertyFieldName attribute that holds the
    /// field name of a static property.
    /// </summary>
	public class StaticPropertyFieldNameAttribute : Attribute
    {
		// Declare the field name field.
		protected string _fieldName = "";

		// Initializes the attribute with the field name.
		public StaticPropertyFieldNameAttribute(string fieldName)
        {
            // A null name keeps the empty default, so the constructor never stores null. Only the
            // setter can assign null.
            if (fieldName != null)
                _fieldName = fieldName;
        }
		public string FieldName
        {
			get { return _fieldName; }
			set { _fieldName = value; }
		}
	}
}
