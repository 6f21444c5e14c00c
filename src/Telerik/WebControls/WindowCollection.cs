using System;
using System.Collections;
using Telerik.RadWindowUtils;

namespace Telerik.WebControls
{	
	/// <summary>
	/// WindowCollection
	/// </summary>
	public class WindowCollection:CollectionBase
	{
		/// <summary>
		/// Every window in this list is also a child of the manager's Controls. Add, insert and
		/// remove change both, so the manager must not be null.
		/// </summary>
		private RadWindowManager _ParentManager=null; 
#region Constructor
		public WindowCollection(RadWindowManager oManager)
		{		
			_ParentManager = oManager;
		}
#endregion

		/// <summary>
		/// Unlike Add, this puts the new window in the list only, not in the manager's Controls.
		/// </summary>
		internal virtual int AddNew() 
		{			
			RadWindow addItem = new RadWindow();
			return List.Add( addItem );			
		}

        /// <summary>
        /// Adds the new object to the collection.
        /// </summary>
        /// <param name="inputItem">The instance of the Telerik.WebControls.RadWindow object.</param>
        /// <returns>
        /// The position into which the new element was inserted.
        /// </returns>
		public virtual int Add( RadWindow inputItem ) 
		{			
			_ParentManager.Controls.Add(inputItem);
			return List.Add( inputItem );			
		}

        /// <summary>
        /// Determines the index of a specific item in the collection.
        /// </summary>
        /// <param name="inputItem">The object to locate in the collection.</param>
        /// <returns>
        /// The index of value if found in the list; otherwise, -1.
        /// </returns>
		public virtual int IndexOf( object inputItem ) 
		{			
			// A RadWindow is matched by reference, and a string by the first window with that ID
			// (-1 if none). An int is returned unchecked, so IndexOf(5) gives 5 even when Count is
			// 2. Any other type throws ArgumentException.
			if(inputItem is RadWindow)
				return List.IndexOf(inputItem);
			else if(inputItem is String)
			{
				for(int i=0; i<List.Count; i++)
					if(((RadWindow)List[i]).ID == Convert.ToString(inputItem))
						return i;
				return -1;
			}
			else if(inputItem is int)
				return ((int)inputItem);
			else
				throw new ArgumentException(ExceptionString.CollectionIndexTypeException);
		}

        /// <summary>
        /// Inserts an element into the collection at the specified index.
        /// </summary>
        /// <param name="insertIndex">The index position at which the item has to be inserted.</param>
        /// <param name="inputItem">The Telerik.WebControls.RadWindow object to insert.</param>
		public virtual void Insert( int insertIndex, RadWindow inputItem ) 
		{			
			// The control position is looked up before List.Insert, while List[insertIndex] is
			// still the old window, so the new control lands just before it. An index past Count
			// throws before anything changes.
			if ( insertIndex != List.Count )
				_ParentManager.Controls.AddAt(_ParentManager.Controls.IndexOf((RadWindow)List[insertIndex]), inputItem);
			else
				_ParentManager.Controls.Add(inputItem);
			List.Insert( insertIndex, inputItem );
		}

        /// <summary>
        /// Removes the specified element from the collection.
        /// </summary>
        /// <param name="inputItem">The instance of the Telerik.WebControls.RadWindow object to remove from the collection.</param>
		public virtual void Remove( RadWindow inputItem ) 
		{
			_ParentManager.Controls.Remove(inputItem);
			List.Remove( inputItem );			
		}

        /// <summary>
        /// Removes the element at the specified index of the collection.
        /// </summary>
        /// <param name="index">The zero-based index of the inputItem to remove.</param>
		public void RemoveAt( int index ) 
		{
			// The control is removed first, while List[index] still refers to the window.
			_ParentManager.Controls.Remove((RadWindow)List[index]);
			List.RemoveAt( index );
		}

        /// <summary>
        /// Removes all elements from the collection.
        /// </summary>
		public void Clear()
		{
			// This removes every child of the manager, including controls that are not in this
			// collection.
			_ParentManager.Controls.Clear();
			List.Clear();
		}

        /// <summary>
        /// Determines whether a specific element is in the collection.
        /// </summary>
        /// <param name="inputItem">The object to locate in the collection.</param>
        /// <returns>
        /// true if value is found in the list; otherwise, false.
        /// </returns>
		public virtual bool Contains( RadWindow inputItem ) 
		{			
			return List.Contains( inputItem );			
		}

        /// <summary>
        /// Copies the elements of the collection to an array, starting at a particular array index.
        /// </summary>
        /// <param name="inputArray">The one-dimensional Array that is the destination of the elements copied from the collection.</param>
        /// <param name="startCopyIndex">The zero-based index in array at which copying begins.</param>
		public virtual void CopyTo( RadWindow[] inputArray, int startCopyIndex ) 
		{
            ((System.Collections.ICollection)List).CopyTo( inputArray, startCopyIndex );			
		}

        /// <summary>
        /// Copies the elements of the collection to an array, starting at a particular array index.
        /// </summary>
        /// <param name="inputArray">The one-dimensional Array that is the destination of the elements copied from the collection.</param>
		public virtual void CopyTo( RadWindow[] inputArray ) 
		{			
            ((System.Collections.ICollection)List).CopyTo( inputArray, 0 );			
		}

        /// <summary>
        /// Copies the collection elements to a System.Collections.ArrayList object.
        /// </summary>
        /// <returns>
        /// A new ArrayList object instance containing copies of the collection's elements.
        /// </returns>
		public virtual ArrayList CloneInner() 
		{			
			// Shallow copy: the new list holds the same RadWindow instances.
			return ((ArrayList)InnerList.Clone());		
		}
        /// <summary>
        /// The shallow copy of the collection.
        /// </summary>
        /// <returns>A Telerik.WebControls.WindowCollection object containing copies of the elements of this collection.</returns>
		public virtual WindowCollection Clone() 
		{		
			// The copy shares the manager, but filling InnerList directly adds nothing to its
			// Controls.
			WindowCollection newColl = new WindowCollection(_ParentManager);
			newColl.InnerList.AddRange( InnerList );			
			return newColl;
		}
		
        /// <summary>
        ///  Reverses the order of the elements in the collection.
        /// </summary>
		public virtual void Reverse() 
		{			
			// Only this list's order changes; the manager's Controls keep their order.
			InnerList.Reverse();			
		}

        /// <summary>
        /// Copies the elements of the collection to a new array.
        /// </summary>
        /// <returns>A Telerik.WebControls.RadWindow array containing copies of the elements of the collection.</returns>
		public virtual RadWindow[] ToArray() 
		{			
			RadWindow[] arrayItem = new RadWindow[]{};			
			// The empty array only supplies the element type, so the result is a typed
			// RadWindow[]. An empty collection gives an empty array.
			return( (RadWindow[])InnerList.ToArray(arrayItem.GetType()) );			
		}
		
        /// <summary>
        ///  Removes a range of elements from the collection.
        /// </summary>
        /// <param name="startIndex">The zero-based starting index of the range of elements to remove.</param>
        /// <param name="itemCount">The number of elements to remove.</param>
		public virtual void RemoveRange( int startIndex, int itemCount ) 
		{	
			if ( startIndex < 0	) 
                throw new ArgumentOutOfRangeException( "index", startIndex, ExceptionString.IndexOutOfRangeMessage );			

			if ( itemCount < 0 ) 
                throw new ArgumentOutOfRangeException( "count", itemCount, ExceptionString.IndexOutOfRangeMessage );			

			// For example, startIndex 2 and itemCount 3 with Count 4 reaches position 5 and
			// throws.
			if ( startIndex + itemCount > List.Count ) 
                throw new ArgumentException( ExceptionString.InvalidRangeMessage );			

			if ( itemCount == 0 )
				return;
			
			for ( int positionIndex = 0; positionIndex < itemCount; positionIndex++ )			
			{
				// Later items shift down after each removal, so removing at startIndex each time
				// takes the whole range. Removing 3 at 2 takes items 2, 3 and 4.
				_ParentManager.Controls.Remove((RadWindow)List[startIndex]);
				List.RemoveAt( startIndex );			
			}
		}
		
        /// <summary>
        ///  Adds the elements of the specified array to the collection.
        /// </summary>
        /// <param name="inputItems">The array of elements to add. Must not be null.</param>		
		public virtual void AddRange( RadWindow[] inputItems ) 
		{	
			if ( inputItems == null) 
                throw new ArgumentNullException(ExceptionString.NullObjectMessage);			

			if ( inputItems.Length == 0 ) 
				return;			

			// Items go in one by one, so a failure partway leaves the earlier ones added.
			for ( int i = 0 ; i < inputItems.Length ; i++ ) 			
			{
				_ParentManager.Controls.Add(inputItems[i]);
				List.Add( inputItems[i] );			
			}
		}

        /// <summary>
        /// Sorts the items of the collection in ascrnding order.
        /// </summary>
		public virtual void Sort()
		{			
			// Uses the default comparer, so RadWindow must implement IComparable or ArrayList.Sort
			// throws InvalidOperationException. The manager's Controls are not reordered.
			InnerList.Sort();			
		}


        /// <summary>
        /// Sorts the items of the collection using the provided comparer.
        /// </summary>
        /// <param name="itemComparer">The comparer used for sorting.</param>
		public virtual void Sort(IComparer itemComparer)
		{			
			InnerList.Sort(itemComparer);				
		}

        /// <summary>
        /// Sorts a range of items of the collection using the provided comparer.
        /// </summary>
        /// <param name="startIndex">The zero-based starting index of the range to sort.</param>
        /// <param name="itemCount">The number of elements in the range to sort</param>
        /// <param name="itemComparer">The comparer used for sorting.</param>		
        public virtual void Sort(int startIndex, int itemCount, IComparer itemComparer)
		{			
			if ( startIndex < 0	) 
                throw new ArgumentOutOfRangeException( "index", startIndex, ExceptionString.IndexOutOfRangeMessage );			

			if ( itemCount < 0 ) 
                throw new ArgumentOutOfRangeException( "count", itemCount, ExceptionString.IndexOutOfRangeMessage );			

			if ( startIndex + itemCount > Count ) 
                throw new ArgumentException( ExceptionString.InvalidRangeMessage );

			// A range of zero or one item is already sorted.
			if (itemCount <= 1)
				return;
			
			InnerList.Sort(startIndex,itemCount, itemComparer);
		}


		/// <summary>
		/// The key is resolved through IndexOf. An unknown ID gives -1, and List[-1] throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		public virtual RadWindow this[object obj]
		{
			get 
			{	
				return (RadWindow)List[ this.IndexOf(obj) ];	
			}
			
			set 
			{	
				// Replaces the list entry only; the manager's Controls are not changed.
				List[ this.IndexOf(obj) ] = value as RadWindow;	
			}
		}
	}	
}
