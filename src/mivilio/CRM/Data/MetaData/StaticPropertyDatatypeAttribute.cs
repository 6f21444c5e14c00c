using System;
namespace mivilio.CRM.Data.MetaData
{
    /// <summary>
    /// Encapsulates a StaticPropertyDatatype attribute that holds the
    /// datatype code of a static property.
    /// </summary>
	public class StaticPropertyDatatypeAttribute : Attribute
    {
		// Declare the code field.
		protected DatatypeCodes _code = DatatypeCodes.Unknown;

		// Initializes the attribute with the datatype code.
		public StaticPropertyDatatypeAttribute(DatatypeCodes code) { _code = code; }
		/// <summary>
		/// The setter lets a named attribute argument replace the code given to the constructor.
		/// </summary>
		public DatatypeCodes Datatype
        {
			get { return _code; }
			set { _code = value; }
		}
	}
}
