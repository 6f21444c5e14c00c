using System;

namespace mivilio.CRM.Data
{
	/// <summary>
	/// Describes one field of a data model, linking its persisted Name to the PropertyName the
	/// application uses.
	/// </summary>
	public interface IDataField
	{	
		//Returns the name of the field in its persisted format.
		string Name { get; }

		//Returns the friendly display name as used in the UI.
		string DisplayName { get; }

		//Returns the name of the field as managed by the application
		string PropertyName { get; }

		//Returns the CLR type of the field.
		Type DataType { get; }

		//Returns true if the field has been defined by an end user.
		bool IsUserDefined { get; }

		//Returns true if the field is readonly.
		bool IsReadOnly { get; }

		//Returns true if the field has a complex type returned.
		bool IsComplexType { get;}
	}
}
