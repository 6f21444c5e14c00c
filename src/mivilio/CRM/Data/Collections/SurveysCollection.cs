/*
 * Turns a list of survey identifiers into Survey objects, creating each one on its first indexer
 * read and caching it in its member slot, so later reads of that index return the same object;
 * Current reads through the indexer too.
 */
using System;
using System.Collections;
using mivilio.CRM.Security;
using mivilio.CRM.Data;

namespace mivilio.CRM.Data.Collections
{
	/// <summary>
	/// Summary description for SurveysCollection.
	/// </summary>
	public class SurveysCollection : BaseCollection
	{
		internal SurveysCollection(ICRMUser user, ArrayList UIDs)
			: base(user, UIDs)
		{
		}
		public Survey this[int index]
		{
			get 
			{ 
				if (index < 0 || index >= this._members.Count) throw new Exception("Invalid index value!");
				if (this._members[index] == null) this._members[index] = new Survey(this._user, (string)_UIDs[index]);
				return (Survey)this._members[index];
			}
		}
		public override object Current 
		{ 
			get { return this[this._position]; }
		}

	}
}
