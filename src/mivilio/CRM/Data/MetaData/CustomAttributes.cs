using System;
using System.Configuration;

namespace mivilio.CRM.Data.MetaData
{
	/// <summary>
	/// FieldNameAttribute-- used to define the runtime field name for with the specified CLR property
	/// It's primarily used what persisting the CLR back to the data store.
	/// </summary>
	public class FieldNameAttribute : Attribute
	{
		protected string _fieldName = "";

		public FieldNameAttribute(string fieldName)
		{
			// A null name keeps the empty default, so FieldName is null only if the setter later
			// assigns null.
			if(fieldName != null) _fieldName = fieldName;
		}

		public string FieldName 
		{
			get { return this._fieldName; }
			set { _fieldName = value; }
		}

	}

	/// <summary>
	/// FieldDisplayNameAttribute- used to define the UI display name for he specified CLR property or field
	/// </summary>
	public class FieldDisplayNameAttribute : Attribute
	{
		protected string _fieldDisplayName = "";

		public FieldDisplayNameAttribute(string fieldDisplayName)
		{
			// Same null handling as FieldNameAttribute: the display name defaults to empty.
			if(fieldDisplayName != null) _fieldDisplayName = fieldDisplayName;
		}

		public string FieldDisplayName 
		{
			get { return this._fieldDisplayName; }
			set { _fieldDisplayName = value; }
		}
	}

	/// <summary>
	/// FieldComplexTypeAttribute provides the hint that the CLR property returns a specific "complex" type, such as 
	/// an enum.
	/// </summary>
	public class FieldComplexTypeAttribute : Attribute
	{
		protected Type _fieldType;

		public FieldComplexTypeAttribute(Type fieldType)
		{
			// A null type leaves FieldType at its default of null.
			if(fieldType != null) _fieldType = fieldType;
		}

		public Type FieldType 
		{
			get { return this._fieldType; }
			set { _fieldType = value; }
		}
	}

	/// <summary>
	/// FieldMandatoryAttribute - this attribute identifies a field as required for internal processing or as required to create a row for an object in the data store
	/// </summary>
	public class FieldMandatoryAttribute : Attribute
	{
		/// <summary>
		/// Marker attribute: its presence on a property is the whole signal, so it carries no data.
		/// </summary>
		public FieldMandatoryAttribute()
		{
		}
	}

	/// <summary>
	/// FieldEnumerationAttribute identifies a class property that is an enumeration returned from a static method 
	/// (i.e. a method that retrieves meta data used for populating UI widgets such as dropdown list boxes)
	/// </summary>
	public class FieldEnumerationAttribute : Attribute
	{
		private Type _type;
		private Type _returnType;
		public FieldEnumerationAttribute(Type t, Type returnType)
		{
			// Both types are required; a null for either throws before any field is set.
			if(t == null || returnType == null) throw new ArgumentException();

			this._type = t;
			this._returnType = returnType;
		}

		public Type PropertyType 
		{
			get { return this._type; }
		}

		public Type ReturnType 
		{
			get { return this._returnType; }
		}

		public object[] GetEnumerationValues(string key)
		{
			string connStr = ConfigurationSettings.AppSettings["ConnectionString"];
			return null;
			
		}
	}
}
