using System;
using System.Collections;

namespace mivilio.CRM.Data.View
{
	/// <summary>
	/// Collection of Column name / Column value. Used by the Query.Insert and Query.Update methods.
	/// </summary>
	public class Values : System.Collections.IEnumerable
	{
		private Hashtable values;
		/// <summary>
		/// The Values constructor.
		/// </summary>
		public Values()
		{
			this.values = new Hashtable();
		}

		/// <summary>
		///	Adds columnname - value pair into the collection.
		/// </summary>
		public void Add (string columnName, object columnValue)
		{
			// An empty name also raises ArgumentNullException.
			if (columnName == null || columnName == string.Empty)
				throw new ArgumentNullException("columnName");

			// Hashtable.Add throws ArgumentException when the column is already present. Use the
			// indexer to overwrite a value.
			this.values.Add (columnName, columnValue);
		}

		/// <summary>
		/// Provides an index to access the values of the collection.
		/// </summary>
		public object this[string columnName]
		{
			get
			{
				// A missing column returns null, the same as a column stored with a null value.
				return this.values[columnName];
			}
			set
			{
				// Adds or overwrites without the empty-name check that Add makes.
				this.values[columnName] = value;
			}
		}

		#region IEnumerable Members

		/// <summary>
		/// IEnumerable function.
		/// </summary>
		public System.Collections.IEnumerator GetEnumerator()
		{
			// Yields DictionaryEntry items, and their order is not the order they were added in.
			return this.values.GetEnumerator();
		}
		#endregion
	}
}
