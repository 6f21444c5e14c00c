/*
 * Tracks the products in a list by unique ID. Each Product is loaded on first access, and entries
 * are removed only by flagging them. Three parallel lists hold the IDs, the cached objects and the
 * deleted flags. Lookups, Contains and enumeration skip flagged entries, while Count and the
 * integer indexer still include them. Save writes back the products that have been loaded.
 */
using System;
using System.Xml.Serialization;
using System.Collections;

using mivilio.CRM.Data;
using mivilio.CRM.Security;

namespace mivilio.CRM.Collections
{
	public class ProductsCollection : ICollection, System.Collections.IEnumerable, System.Collections.IEnumerator
	{
		private ICRMUser		_user;
		private ArrayList		_UIDs;
		private ArrayList		_members;
		/// <summary>
		/// One boolean per ID. True marks an entry as removed without shifting any positions.
		/// </summary>
		private ArrayList		_deleted;

		#region Constructor and Constructor Helpers
		private int _position	= -1;
		/// <summary>
		/// This form leaves all three lists null. Only the overload that takes UIDs creates them.
		/// </summary>
		internal ProductsCollection(ICRMUser user) { if (user == null) throw new System.Data.NoNullAllowedException("You should provide a valid user!"); _user = user;}

		internal ProductsCollection(ICRMUser user, ArrayList UIDs) : this(user) 
		{
			if (UIDs == null) throw new System.Data.NoNullAllowedException("UIDs cannot be null!");

			_UIDs	= UIDs;
			_members = new ArrayList(_UIDs.Count);
			_deleted = new ArrayList(_UIDs.Count);
			for (int i=0; i<_UIDs.Count; i++) 
			{
				_members.Add(null);
				_deleted.Add(false);
			}
		}
		#endregion
		
		#region Properties & methods

		public string	UniqueID(int index) {return (string)_UIDs[index];}
		public int		Count {get {return _members.Count;}}

		public bool		IsSynchronized {get {return false;}}
		public Object	SyncRoot {get {return this;}}

		public void CopyTo(Array array, int index) { IEnumerator e = GetEnumerator(); while (e.MoveNext()) array.SetValue(e.Current, index++);}
		public bool IsDeleted (int index) { return (bool)_deleted[index];}
		public System.Collections.IEnumerator GetEnumerator() {Reset(); return this;}

		public Product this[int index]
		{
			get 
			{	
				if (index < 0 || index >= _members.Count) throw new Exception("Invalid index value!");
				if (_members[index] == null) _members[index] = new Product(_user, (string)_UIDs[index]);
				return (Product)_members[index]; 
			}
		}
		
		/// <summary>
		/// An unknown or deleted ID gives -1 from FindProduct, which the integer indexer then
		/// rejects.
		/// </summary>
		public Product this[string productID]
		{ get { return this[this.FindProduct(productID)]; } }

		public bool MoveNext()
		{
			// Skips flagged entries. With IDs a, b, c and b deleted, successive calls land on 0,
			// then 2, and then return false at 3.
			do
			{
				_position++;
				if (_position >= _UIDs.Count) return false;
			}while (IsDeleted(_position));
			return true;
		}
		
		public void Reset() { _position = -1; }
		public Object Current { get { return this[_position]; } }

		public void Save()
		{
			// Only slots already loaded are saved, and the deleted flags are not consulted.
			for(int i=0; i<_members.Count; i++)
				if (_members[i] != null)
					((Product)_members[i]).Save();
		}

		public void Add(string productID)
		{			
			// Unlike Add(Product), there is no duplicate check here. The object is built later by
			// the indexer.
			if (productID == null || productID == string.Empty) throw new System.ArgumentNullException("productID");
			
			this._UIDs.Add(productID);
			this._members.Add(null);		// Create Product instance only when needed
			this._deleted.Add(false);
		}

		public void Add(Product item)
		{
			if (item == null) throw new System.ArgumentNullException("item");
			// Rejects an ID that is already present and not deleted. A deleted copy does not block
			// re-adding, which appends a new entry.
			if (this.FindProduct(item.UniqueID) >= 0)
				throw new System.ArgumentException(string.Format("The Product '{0}' is already in the list", item.DisplayName));

			_UIDs.Add(item.UniqueID);
			_members.Add(item);
			_deleted.Add(false);
		}

		public bool Remove(Product item)
		{
			if (item == null) throw new System.ArgumentNullException("item");
			return this.Remove(item.UniqueID);
		}

		public bool Remove(string productID)
		{
			if (productID == null) throw new System.ArgumentNullException("productID");
			int i = this.FindProduct(productID);
			// Only the flag changes. The ID and any loaded object stay at the same index.
			if (i >= 0)_deleted[i] = true;
			return (i >= 0);
		}

		public int FindProduct(Product product) {return this.FindProduct(product.UniqueID);}

		public int FindProduct(string productID)
		{
			for(int i=0; i<this._UIDs.Count; i++)
				if (!IsDeleted(i) && productID.CompareTo(this._UIDs[i]) == 0) return i;
			return -1;
		}

		public bool Contains(Product product) { return this.Contains(product.UniqueID);}
		public bool Contains(string productID)	{ return this.FindProduct(productID) > -1;}

		#endregion

	}
}
