using System;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Collections;

namespace Telerik.WebControls
{
	#region RadDockingZoneList
		
		/// <summary>
		/// Represents a collection of <see cref="RadDockingZone"/> instances.
		/// </summary>
		[ Serializable() ]
		public class RadDockingZoneList : CollectionBase
		{
			//-----------------------------------------------------------
			//	Constructors
			//-----------------------------------------------------------

			/// <summary>
			/// Initializes a new instance of the <see cref="RadDockingZoneList"/> class.
			/// </summary>
			public RadDockingZoneList()
			{
			}

			/// <summary>
			/// Initializes a new instance of the <see cref="RadDockingZoneList"/> class.
			/// </summary>
			/// <param name="coll">The list whose elements are copied into the new list.</param>
			public RadDockingZoneList( RadDockingZoneList coll )
			{
				// Copies through InnerList, which skips OnValidate; the source list can only hold
				// zones anyway. A null source throws.
				InnerList.AddRange( coll );
			}
		
			//-----------------------------------------------------------
			//	Property Methods
			//-----------------------------------------------------------

			/// <summary>
			/// Accesses an individual member of the collection by position within the collection.
			/// </summary>
			public RadDockingZone this[ int index ]
			{
				get { return ( RadDockingZone ) List[index]; }
				set { List[index] = value; }
			}

			/// <summary>
			/// Accesses an individual member of the collection by ID within the collection.
			/// </summary>
			public RadDockingZone this[string id]
			{
				get
				{
					int index = IndexOf(id);
					// IndexOf gives -1 when no zone matches, and this range check turns that into
					// null.
					if ((0 <= index) && (index < Count)) 
						return this[index];
					else 
						return null;
				}
			}
		
			//-----------------------------------------------------------
			//	Methods
			//-----------------------------------------------------------

			/// <summary>
			/// Returns a <see cref="RadDockingZone"/> object.
			/// </summary>
			/// <param name="value">The value to add to the <see cref="RadDockingZoneList"/>.</param>
			/// <returns>The position of the RadDockingZone in the <see cref="RadDockingZoneList"/>.</returns>
			public virtual int Add( RadDockingZone value )
			{
				return List.Add( value );
			}

			/// <summary>
			/// Removes a <see cref="RadDockingZone"/> element from a specified <see cref="RadDockingZoneList"/>.
			/// </summary>
			/// <param name="value">The value to remove from the <see cref="RadDockingZoneList"/>.</param>
			public virtual void Remove( RadDockingZone value )
			{
				List.Remove( value );
			}

			/// <summary>
			/// Determines if a specified <see cref="RadDockingZone"/> element is in a specified <see cref="RadDockingZoneList"/>.
			/// </summary>
			/// <param name="value">The value to locate in the <see cref="RadDockingZoneList"/>.</param>
			/// <returns><b>true</b> if <i>item</i> is found in the <see cref="RadDockingZoneList"/>; otherwise, <b>false</b>.</returns>
		
			public bool Contains( RadDockingZone value )
			{
				return List.Contains( value );
			}

			/// <summary>
			/// Returns the index in a <see cref="RadDockingZoneList"/> of a specified <see cref="RadDockingZone"/> element.
			/// </summary>
			/// <param name="value">The value to locate in the <see cref="RadDockingZoneList"/>.</param>
			/// <returns>The index of <i>value</i> if found in the list; otherwise, -1.</returns>
			public int IndexOf( RadDockingZone value )
			{
				return List.IndexOf( value );
			}

			/// <summary>
			/// Returns the index in a <see cref="RadDockingZoneList"/> of a specified ID.
			/// </summary>
			/// <param name="id">The value to locate in the <see cref="RadDockingZoneList"/>.</param>
			/// <returns>The index of the RadDockingZone with <var>ID</var> if found in the list; otherwise, -1.</returns>
			public int IndexOf(string id)
			{
				// Linear scan using case-sensitive string equality. When IDs are duplicated, the
				// first zone wins. Every zone needs a non-null ID, or the call throws.
				for (int i = 0; i < List.Count; i++)
				{
					if (this[i].ID.Equals(id)) return i;
				}
				return -1;
			}

			/// <summary>
			///		Perform additional custom processes when validating a value.
			/// </summary>
			/// <param name="value">The object to validate.</param>
			protected override void OnValidate( Object value )
			{
				base.OnValidate( value );
		
				// CollectionBase calls this on Add, Insert and the indexer setter, so null and
				// non-zone objects are rejected there. Writes made through InnerList bypass it.
				if ( !( value is RadDockingZone ) )
					throw new ArgumentException( "Collection only supports RadDockingZone objects." );
			}
			#region ToJsString
			
			/// <summary>
			/// Emits a JavaScript array literal built from each zone's own ToJsString output. An
			/// empty list gives "[]".
			/// </summary>
			internal string ToJsString()
			{
				StringBuilder jsValues = new StringBuilder( );
				bool needSeparator = false;
				RadDockingZone radDockingZone = null;
				jsValues.Append("[");
				for (int i = 0 ; i < this.Count ; i++)
				{
					// The flag is set only after a zone has been written, so commas fall strictly
					// between items. Two zones give "[a,b]", with no leading or trailing comma.
					if (needSeparator)
					{
						jsValues.Append(",");
					}
					radDockingZone = this[i] as RadDockingZone;
					if (radDockingZone != null)
					{
						jsValues.Append(radDockingZone.ToJsString());
						needSeparator = true;
					}
				}
				jsValues.Append("]");
				return jsValues.ToString( );
			}
			#endregion
		}
	#endregion
    	
	#region RadTemplateContainer class
		/// <summary>
		/// Summary description for RadTemplateContainer
		/// </summary>
		public class RadTemplateContainer: TableCell, INamingContainer
		{
			/// <summary>
			/// Initialize a new instance of the <see cref="RadTemplateContainer"/> class.
			/// </summary>
			public RadTemplateContainer()
			{
			}
		}
	#endregion
    	
	#region RadTemplateCreatedEventArgs
		/// <summary>
		/// Event arguments thrown when a Template is being created in a Zone
		/// </summary>
		public class RadTemplateCreatedEventArgs : EventArgs
		{
			private Control _container;
			/// <summary>
			/// Gets the container control of this event
			/// </summary>
			public Control Container
			{
				get { return _container; }
			}
			/// <summary>
			/// Internal, so only this assembly can raise the event with a container.
			/// </summary>
			internal RadTemplateCreatedEventArgs( Control container )
			{
				_container = container;
			}
		}
	#endregion
}
