/*
 * Gives typed access to Campaign objects over the identifiers held by BaseCollection. Each
 * Campaign is created the first time its index is read, and the cached one is returned afterwards.
 */
using System;
using System.Collections;

namespace mivilio.CRM.Data.Collections
{
	public class CampaignCollection: BaseCollection
	{ 
		internal CampaignCollection(mivilio.CRM.Security.ICRMUser user, ArrayList UIDs): base(user, UIDs)
		{
		}

		public Campaign this[int index]
        {
            get
            {
				if (index < 0 || index >= _members.Count) throw new IndexOutOfRangeException("Invalid index value!");
                if (_members[index] == null) _members[index] = new Campaign(_user, (string)_UIDs[index]);
                return (Campaign)_members[index];
            }
        }

		public override object Current
		{
			get
			{
				// Until MoveNext moves the cursor off -1, this index is out of range and throws
				// IndexOutOfRangeException.
				return this[_position];
			}
		}
	}
}
