/*
 * Typed price-list view over BaseCollection which, unlike the read-only collections, can append
 * and replace items. Add and the setter write the ID list and the object list together, so their
 * positions stay aligned.
 */
using System;
using System.Collections;
using mivilio.CRM.Security;
using mivilio.CRM.Data;

namespace mivilio.CRM.Collections
{
	/// <summary>
	/// Summary description for PriceListCollection.
	/// </summary>
	public class PriceListCollection : BaseCollection
	{	
		#region Constructor and Constructor Helpers
		internal PriceListCollection(ICRMUser user, ArrayList UIDs) : base (user, UIDs)
		{}
		#endregion
		#region Properties & methods
		public void Add (PriceList item)
		{
			// A null item appends a null ID and an empty slot. Reading that slot later builds a
			// PriceList with a null ID.
			if (item == null) {_UIDs.Add(null); _members.Add(null);}
			else {_UIDs.Add(item.UniqueID); _members.Add(item);}
		}

		public PriceList this[int index]
		{
			get 
			{
				if (index < 0 || index >= _members.Count) throw new System.IndexOutOfRangeException("Invalid index value!");
				if (_members[index] == null)
				{
					_members[index] = new PriceList(_user, (string)_UIDs[index]);
				}
				return (PriceList)_members[index]; 
			}
			set
			{
				if (index < 0 || index >= _members.Count) throw new System.IndexOutOfRangeException("Invalid index value!");
				// A replacement must be non-null so its ID can overwrite the stored one at the
				// same index.
				if (value == null) throw new System.ArgumentNullException();
				_members[index] = value;
				_UIDs[index] = value.UniqueID;
			}
		}

		public override object Current { get {return this[_position];}}
		#endregion		
	}
}
