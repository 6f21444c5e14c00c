/*
 * Describes one web service for the proxy generator: its virtual path and whether its calls run
 * asynchronously. Both values live in a lazily created StateBag, and the explicit IStateManager
 * members forward to that bag so that the owning collection can save, load and track each
 * reference.
 */
using System.ComponentModel;
using System.Web.UI;

namespace Telerik.WebControls
{
	/// <summary>
	/// Summary description for WebServiceReference.
	/// </summary>
	public class WebServiceReference : IStateManager
	{
		private StateBag _viewState;
		public WebServiceReference(string path)
		{
			Path = path;
		}

		public WebServiceReference()
		{
		}

		protected StateBag ViewState
		{
			get
			{
				if (_viewState == null)
				{
					_viewState = new StateBag();
				}
				return _viewState;
			}
			set
			{
				_viewState = value;
			}
		}

		public string Path
		{
			get
			{
				// A path that was never set reads as an empty string, never as null.
				string path = (string)ViewState["Path"];
				if (path != null)
					return path;
				return string.Empty;
			}
			set
			{
				ViewState["Path"] = value;
			}
		}

		[Description("Indicates whether the web service calls should be performed via synchronous or asynchronous requests.")]
		[DefaultValue(true)]
		public bool PerformAsyncronousRequests
		{
			get
			{
				object performAsynchronousRequests = ViewState["PerformAsyncronousRequests"];

				// Reads as true until a value is set, matching the DefaultValue attribute.
				return (performAsynchronousRequests == null || (bool)performAsynchronousRequests); 
			}
			set
			{
				ViewState["PerformAsyncronousRequests"] = value;
			}
		}

		internal void SetDirty()
		{
			// Marks each stored key dirty so values set before tracking began are still written to
			// saved view state.
			foreach (string key in this.ViewState.Keys)
			{
				this.ViewState.SetItemDirty(key, true);
			}
		}

		#region IStateManager Members
		bool IStateManager.IsTrackingViewState
		{
			get
			{
				return ((IStateManager)ViewState).IsTrackingViewState;
			}
		}

		void IStateManager.LoadViewState(object state)
		{
			((IStateManager)ViewState).LoadViewState(state);
		}

		object IStateManager.SaveViewState()
		{
			return ((IStateManager)ViewState).SaveViewState();
		}

		void IStateManager.TrackViewState()
		{
			((IStateManager)ViewState).TrackViewState();
		}
		#endregion
	}
}
