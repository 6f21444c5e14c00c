namespace mivilio.CRM.Data.MetaData
{
	using System;
	using System.Globalization;
	using mivilio.CRM.Data.MetaData.Datatype;

	/// <summary>
	/// A value of a property or of a facet, held as the .NET type its datatype stores it as
	/// </summary>
	[Serializable]
	public sealed class CRMValue
	{
		#region Fields
		/// <summary>
		/// The value that stands for "no value given"
		/// </summary>
		public static readonly CRMValue Empty = new CRMValue(typeof(object), null);

		/// <summary>
		/// _type is kept even when _value is null, so two null values stored as different types are
		/// not Equal.
		/// </summary>
		private Type _type = null;
		private object _value = null;
		#endregion

		#region Construction
		private CRMValue(Type type, object value)
		{
			_type = type;
			_value = value;
		}

		/// <summary>
		/// Creates a value of the given datatype; strings and values of other types are converted
		/// </summary>
		public static CRMValue CreateInstance(CRMDatatype datatype, object value)
		{
			if (datatype == null) throw new ArgumentNullException("datatype");
			return CreateInstance(datatype.DatatypeStorageInfo.StorageType, value);
		}

		/// <summary>
		/// Creates a value stored as the given type; strings and values of other types are converted
		/// </summary>
		public static CRMValue CreateInstance(Type type, object value)
		{
			if (type == null) throw new ArgumentNullException("type");
			// A CRMValue passed in is unwrapped, so its raw value is converted to the new type.
			if (value is CRMValue) value = ((CRMValue)value).GetValue();
			// DBNull means no value, and so does the empty string unless the storage type is
			// string. For example, "" to Int32 gives null, while "" to String stays "".
			if (value == DBNull.Value || (value is string && ((string)value).Length == 0 && type != typeof(string)))
				value = null;
			// Other values go through Convert.ChangeType with the invariant culture, so "1.5" to
			// Double gives 1.5 under any thread culture. A text that does not parse throws
			// FormatException.
			if (value != null && value.GetType() != type)
				value = Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
			return new CRMValue(type, value);
		}
		#endregion

		#region Properties and conversions
		/// <summary>
		/// The type the value is stored as
		/// </summary>
		public Type ValueType
		{
			get { return _type; }
		}

		public object GetValue()
		{
			return _value;
		}

		public bool IsNull()
		{
			return _value == null;
		}

		/// <summary>
		/// Returns true if the given value is stored as the same type
		/// </summary>
		public bool ClassEquals(CRMValue v)
		{
			return v != null && v._type == _type;
		}

		public int ToInt32()
		{
			return Convert.ToInt32(_value, CultureInfo.InvariantCulture);
		}

		public bool ToBoolean()
		{
			return Convert.ToBoolean(_value, CultureInfo.InvariantCulture);
		}

		public DateTime ToDateTime()
		{
			return Convert.ToDateTime(_value, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Returns the value as a culture independent string (the form it is kept in the metadata tables)
		/// </summary>
		public string ToCRMString()
		{
			// Dates use a fixed pattern with milliseconds, so the text reads back the same under
			// every culture.
			if (_value is DateTime)
				return ((DateTime)_value).ToString("yyyy-MM-ddTHH:mm:ss.fff", CultureInfo.InvariantCulture);
			return Convert.ToString(_value, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Returns the value as a T-SQL literal
		/// </summary>
		public string ToSQL()
		{
			if (_value == null)
				return "NULL";
			// Single quotes are doubled inside the literal, e.g. it's becomes N'it''s'.
			if (_value is string)
				return "N'" + ((string)_value).Replace("'", "''") + "'";
			if (_value is DateTime)
				return "'" + ToCRMString() + "'";
			// Booleans become the bit literals 1 and 0.
			if (_value is bool)
				return (bool)_value ? "1" : "0";
			return ToCRMString();
		}

		public override string ToString()
		{
			// Uses the current culture, unlike ToCRMString.
			return _value == null ? string.Empty : Convert.ToString(_value);
		}
		#endregion

		#region Comparison
		public override bool Equals(object obj)
		{
			CRMValue v = obj as CRMValue;
			return ClassEquals(v) && object.Equals(_value, v._value);
		}

		public override int GetHashCode()
		{
			// The type is left out, and equal values still give equal hashes because Equals needs
			// equal values.
			return _value == null ? 0 : _value.GetHashCode();
		}

		private static int Compare(CRMValue l, CRMValue r)
		{
			// The right value is converted to the left's type first, so Int32 5 against Int64 5
			// compares as 0. The left value must be non-null and IComparable.
			return ((IComparable)l._value).CompareTo(Convert.ChangeType(r._value, l._type, CultureInfo.InvariantCulture));
		}

		public static bool operator >=(CRMValue l, CRMValue r)
		{
			return Compare(l, r) >= 0;
		}

		public static bool operator <=(CRMValue l, CRMValue r)
		{
			return Compare(l, r) <= 0;
		}
		#endregion
	}
}
