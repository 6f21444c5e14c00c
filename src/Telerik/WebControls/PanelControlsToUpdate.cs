/*
 * Typed collection of `UpdatableControl` items belonging to one `AjaxUpdateGroup`. Adding,
 * inserting or replacing an item goes through CollectionBase's OnValidate hook, which calls
 * `SetOwner` so the item points back to the group. The rest are thin typed wrappers over the inner
 * List, plus an enumerator whose `Current` is typed.
 */
using System;
using System.Collections; 
using System.Drawing.Design; 
using System.Web.UI; 
using System.Web.UI.Design; 
using Telerik.WebControls.RadAjaxUtils; 

namespace Telerik.WebControls
{	
	/// <summary>
	/// Collection of UpdatableControl items.
	/// </summary>
	
	[PersistChildren(false)]
	public class PanelControlsToUpdate : CollectionBase
	{
		/// <summary>
		/// The group handed to every item through `SetOwner`.
		/// </summary>
		private AjaxUpdateGroup owner;
		
		public PanelControlsToUpdate(AjaxUpdateGroup owner)
		{
			this.owner = owner;
		}
		
		public PanelControlsToUpdate(AjaxUpdateGroup owner, PanelControlsToUpdate value)
		{
			this.owner = owner;
			// Goes through `Add`, so items copied from another collection are re-owned by this
			// collection's group.
			this.AddRange(value);
		}
		
		public PanelControlsToUpdate(AjaxUpdateGroup owner, UpdatableControl[] value)
		{
			this.owner = owner;
			this.AddRange(value);
		}
		
		public UpdatableControl this[int index]
		{
			get
			{
				return ((UpdatableControl)(List[index]));
			}
			set
			{
				List[index] = (UpdatableControl)value;
			}
		}
		
		public int Add(UpdatableControl value)
		{
			return List.Add(value);
		}
		
		public void AddRange(UpdatableControl[] value)
		{
			// A null array throws NullReferenceException at value.Length; an empty array adds
			// nothing.
			for (int i = 0; (i < value.Length); i = (i + 1))
			{
				this.Add(value[i]);
			}
		}
		
		public void AddRange(PanelControlsToUpdate value)
		{
			for (int i = 0; (i < value.Count); i = (i + 1))
			{
				this.Add(value[i]);
			}
		}
		
		public bool Contains(UpdatableControl value)
		{
			return List.Contains(value);
		}
		
		public void CopyTo(UpdatableControl[] array, int index)
		{
			((ICollection)(List)).CopyTo(array, index);
		}
		
		public int IndexOf(UpdatableControl value)
		{
			return List.IndexOf(value);
		}
		
		public void Insert(int index, UpdatableControl value)
		{
			List.Insert(index, value);
		}

		/// <summary>
		/// `new` hides CollectionBase.GetEnumerator, so foreach over this type gets a typed
		/// `Current`. Code that enumerates through IEnumerable still gets the base enumerator.
		/// </summary>
		public new ControlEnumerator GetEnumerator ()
		{
			return new ControlEnumerator (this);
		}
 
		public void Remove(UpdatableControl value)
		{
			List.Remove(value);
		}
		
		private void InitInCollection(UpdatableControl uc)
		{
			uc.SetOwner(this.owner);
		}

		protected override void OnValidate(object value)
		{
			// CollectionBase calls OnValidate before Add, Insert, Remove and indexer set, so
			// removed items also get `SetOwner` called. A value that is not an `UpdatableControl`
			// becomes null here, and calling `SetOwner` on it throws.
			this.InitInCollection(value as UpdatableControl);
			base.OnValidate (value);
		}
		
		
		public class ControlEnumerator :  IEnumerator 
		{			
			private IEnumerator baseEnumerator;
			private IEnumerable temp;
			
			public ControlEnumerator(PanelControlsToUpdate mappings)
			{
				// Casting to IEnumerable calls CollectionBase's own enumerator rather than the
				// hiding method, which would recurse into another `ControlEnumerator`.
				this.temp = (IEnumerable)(mappings);
				this.baseEnumerator= temp.GetEnumerator();
			}			
			
			public UpdatableControl Current
			{
				get
				{
					return (UpdatableControl) baseEnumerator.Current;
				}
			}

			object IEnumerator.Current 
			{
				get
				{
					return baseEnumerator.Current;
				}
			}
			
			/// <summary>
			/// The public and explicit interface members all forward to the same base enumerator,
			/// so mixing them advances one shared position.
			/// </summary>
			public bool MoveNext()
			{
				return baseEnumerator.MoveNext();
			}
			
			bool IEnumerator.MoveNext()
			{
				return baseEnumerator.MoveNext();
			}
			
			public void Reset()
			{
				baseEnumerator.Reset();
			}
			
			void IEnumerator.Reset()
			{
				baseEnumerator.Reset();
			}
		}

	}
}
