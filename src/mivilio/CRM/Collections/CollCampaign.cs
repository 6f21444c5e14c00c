/*
 * Typed campaign view over BaseCollection. The indexer builds a Campaign from the unique ID at
 * that slot on first read and caches it. Current returns the item at the enumeration position.
 */
using System;
using System.Collections;
using mivilio.CRM.Security;
using mivilio.CRM.Data;

namespace mivilio.CRM.Collections
{
	/// <summary>
	/// Summary description for CampaignCollection.
	/// </summary>
	public class CampaignCollection : BaseCollection
	{
	
		#region Constructor and Constructor Helpers

		internal CampaignCollection(ICRMUser user, ArrayList UIDs) : base (user, UIDs)
		{
		}
		#endregion
		#region Properties & methods

		public Campaign this[int index]
		{
			get 
			{
				if (index < 0 || index >= _members.Count) throw new System.IndexOutOfRangeException("Invalid index value!");
				
				if (_members[index] == null)
				{
					_members[index] = new Campaign(_user, (string)_UIDs[index]);
				}
				
				return (Campaign)_members[index]; 
			}
		}

		/// <summary>
		/// Before the first MoveNext the position is -1, so reading Current then throws
		/// IndexOutOfRangeException.
		/// </summary>
		public override object Current { get {return this[_position];}}
		
		#endregion
	}

	

	
}
