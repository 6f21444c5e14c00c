using System;
using System.Collections;

namespace mivilio.CRM.Data.Collections
{
	/// <summary>
	/// DataFieldsCollection is a collection of datafields. This collection is typed. It provides 2 indexers to retrive items. One is the array index the other is the property name.
	/// </summary>
	public class DataFieldsCollection : ICollection
	{
		// Private collection members
		private ArrayList _members;

		// Internal constructor to prevent instantiation outside the business layer
		internal DataFieldsCollection()
		{
			this._members = new ArrayList();
		}

		// Implement the ICollection interface
		public int Count { get { return _members.Count;} }
		public bool IsSynchronized { get { return false; } }
		/// <summary>
		/// Lock on the collection itself; IsSynchronized is false, so callers must serialize
		/// access.
		/// </summary>
		public object SyncRoot { get { return this;} }

		public void CopyTo(Array array, int index)
		{
			//Copy the members of this collection to an Array, starting at a particular Array index.
			IEnumerator chEnumerator = GetEnumerator();

			while (chEnumerator.MoveNext()) 
			{
				// Destination slots follow consecutively: three fields copied at index 2 land in
				// slots 2, 3 and 4.
				array.SetValue(chEnumerator.Current,index++);
			}
		}

		public IEnumerator GetEnumerator()
		{
			//Returns an enumerator that can iterate through a collection. 
			return _members.GetEnumerator(0, this.Count);
		}

		//Provide a custom default member, which allows you to use this syntax: mydatafield = myCollection(42)
		public DataField this[int index]
		{
			get
			{
				if ((index < 0) || (index >= _members.Count))
					throw new Exception("Invalid index value!");

				return (DataField) _members[index];
			} // end get
		} // end DataField[]

		public  DataField this[string fieldName]
		{
			get
			{
				// Null, empty or whitespace-only names throw, and so does a name with no match;
				// null is never returned.
				if ((fieldName == null) || (fieldName.Trim().Length == 0))
					throw new Exception("Invalid fieldName index value!");
				
				// return using the string
				int count = _members.Count;
				for(int i=0; i < count; i++)
				{
					DataField field = (DataField) _members[i];
					// The first field in insertion order whose persisted Name or PropertyName
					// matches wins; the comparison is case-sensitive.
					if(field.Name.CompareTo(fieldName) == 0 || field.PropertyName.CompareTo(fieldName) == 0) 
						return field;
				}
				
				// need to throw an exception if we've reached this far without finding a List element.
				throw new Exception("Invalid fieldName!");

			} // end get
		} // end DataField


		// Add elem to add new DataField to collection
		internal int Add(DataField dataField)  
		{  
			// ArrayList.Add returns the new item's index, usable with the int indexer; duplicates
			// are not checked.
			return _members.Add(dataField); // equal to the position added
		} // end add
	}
}
