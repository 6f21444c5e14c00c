/*
 * Typed list of WebServiceReference entries that also manages their view state. Once tracking
 * starts, each reference added or inserted is put into tracking and marked dirty so it is saved in
 * full. Saved state is an array with one entry per reference by position, or null when all entries
 * are null; loading restores existing references in order and appends new ones for extra non-null
 * entries.
 */
using System;
using System.Collections;
using System.Web.UI;

namespace Telerik.WebControls
{
	/// <summary>
	/// Summary description for WebServiceReferenceCollection.
	/// </summary>
	public class WebServiceReferenceCollection : CollectionBase, IStateManager
	{
		private bool _isTrackingViewState = false;

		public WebServiceReferenceCollection()
            : base(){}

        #region Properties

		public WebServiceReference this[int index]
        {
            get { return ( (WebServiceReference)List[index] ); }
            set { List[index] = value; }
        }
        #endregion

        #region Methods
        public int Add(WebServiceReference methodData)
        {
			// Before tracking starts, entries such as those declared in markup are left untracked;
			// TrackViewState later starts tracking them without marking them dirty.
			if (((IStateManager)this).IsTrackingViewState)
			{
				((IStateManager)methodData).TrackViewState();
				methodData.SetDirty();
			}
            return (List.Add(methodData));
        }

        public int IndexOf(WebServiceReference methodData)
        {
            return (List.IndexOf(methodData));
        }

        public void Insert(int index, WebServiceReference methodData)
        {
			if (((IStateManager)this).IsTrackingViewState)
			{
				((IStateManager)methodData).TrackViewState();
				methodData.SetDirty();
			}
            List.Insert(index, methodData);
        }

        public void Remove(WebServiceReference methodData)
        {
            List.Remove(methodData);
        }

        public bool Contains(WebServiceReference methodData)
        {
            return (List.Contains(methodData));
        }
		#endregion

		#region IStateManager Members
		bool IStateManager.IsTrackingViewState
		{
			get
			{
				return _isTrackingViewState;
			}
		}

		void IStateManager.LoadViewState(object savedState)
		{
			if (savedState != null) 
			{
				object[] state = (object[])savedState;
				// Example: with 2 existing references and 3 saved entries, the first two load in
				// place and the loop below appends a third.
				int count = Math.Min(List.Count, state.Length);
				for (int i = 0; i < count; i++) 
				{
					((IStateManager)this[i]).LoadViewState(state[i]);
				}

				// Null entries past the current count are skipped and create no reference.
				for (int i = List.Count; i < state.Length; i++) 
				{
					if (state[i] != null) 
					{
						WebServiceReference trigger = new WebServiceReference();
						// Add runs first so the new reference joins tracking before its state is
						// loaded.
						this.Add(trigger);
						((IStateManager)trigger).LoadViewState(state[i]);
					}
				}
			}
		}

		object IStateManager.SaveViewState()
		{
			int count = List.Count;
			object[] state = new object[count];
			bool nonNull = false;

			for (int i = 0; i < count; i++) 
			{
				state[i] = ((IStateManager)List[i]).SaveViewState();

				if (state[i] != null) 
				{
					nonNull = true;
				}
			}

			// Returning null when no reference has state lets the page store nothing for the
			// collection, and LoadViewState then does nothing.
			if (!nonNull) 
			{
				return null;
			}
			return state;
		}

		void IStateManager.TrackViewState()
		{
			_isTrackingViewState = true;
			
			_isTrackingViewState = true;

			int count = List.Count;
			// Existing references start tracking too, so their later changes are saved.
			for (int i = 0; i < count; i++) 
			{
				((IStateManager)this[i]).TrackViewState();
			}
		}
		#endregion
	}
}
