/*
 * Gives typed access to PriceList objects on top of BaseCollection, built lazily from stored
 * identifiers. It also allows appending and replacing entries while keeping the identifier and
 * object lists in step.
 */
using System;
using System.Collections;

namespace mivilio.CRM.Data.Collections
{
	public class PriceListCollection: BaseCollection
	{
		internal PriceListCollection(mivilio.CRM.Security.ICRMUser user, ArrayList UIDs): base(user, UIDs)
		{}

        public void Add(PriceList item)
        {
            if (item == null)
            {
                // A null item still takes a position in both lists. Reading that index later
                // builds a PriceList from the user and a null identifier.
                this._UIDs.Add(null);
                this._members.Add(null);
            }
            else
            {
                this._UIDs.Add(item.UniqueID);
                this._members.Add(item);
            }

        }

		public PriceList this[int index]
        {
            get
            {
				if (index < 0 || index >= _members.Count) throw new IndexOutOfRangeException("Invalid index value!");
                if (_members[index] == null) _members[index] = new PriceList(_user, (string)_UIDs[index]);
                return (PriceList)_members[index];
            }
            set
            {
                // Replacing writes the object and its UniqueID at the same index, so
                // UniqueID(index) and Contains reflect the new price list.
                if (index < 0 || index >= _members.Count) throw new IndexOutOfRangeException("Invalid index value!");
                if (value == null) throw new ArgumentNullException();
                _members[index] = value;
                _UIDs[index] = value.UniqueID;
            }
        }

		public override object Current
		{
			get
			{
				// Valid only after MoveNext; at -1 the indexer throws IndexOutOfRangeException.
				return this[_position];
			}
		}
	}
}
