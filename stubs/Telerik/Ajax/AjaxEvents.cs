// Stand-in for Telerik's AjaxRequestEventArgs and AjaxClientEvents, written from their callers:
// 002 RadAjaxManager/RadAjaxPanel and 015 (AddEditPageLayoutControl, EventViewerUC read e.Argument).
using System;
using System.Text;
using System.Web.UI;

namespace Telerik.WebControls
{
	/// <summary>
	/// Data of an AjaxRequest: the argument the client passed.
	/// </summary>
	public class AjaxRequestEventArgs : EventArgs
	{
		private string _argument;

		public AjaxRequestEventArgs(string argument)
		{
			_argument = argument;
		}

		public string Argument
		{
			get { return _argument; }
		}
	}

	/// <summary>
	/// Names of client functions called around an AJAX request, kept in the owner's view state.
	/// </summary>
	public class AjaxClientEvents
	{
		private StateBag _viewState;

		public AjaxClientEvents(StateBag viewState)
		{
			_viewState = viewState;
		}

		/// <summary>
		/// The events as a JavaScript object (none are set here: the controls post back plainly).
		/// </summary>
		internal string ClientObjectString
		{
			get { return "{}"; }
		}
	}
}
