using System;

namespace mivilio.CRM.Web.ServerControls
{
	/// <summary>
	/// Event data for deleting several business objects from the grid.
	/// </summary>
	public class CRMWebGridDeleteIDsEventArgs : EventArgs
	{
		private string _BOTypeName;
		/// <summary>
		/// Name of the BO type.
		/// </summary>
		public string BOTypeName
		{
			get	{	return _BOTypeName;	}
			set	{	_BOTypeName = value;	}
		}
		private string[] _uniqueIDs;

		/// <summary>
		/// Unique IDs
		/// </summary>
		public string[] UniqueIDs
		{
			get	{	return _uniqueIDs;	}
			set	{	_uniqueIDs = value;	}
		}

		public CRMWebGridDeleteIDsEventArgs(string BOTypeName, string[] UniqueIDs)
		{
			this.BOTypeName = BOTypeName;
			// The array is stored as given, not copied, so later changes by the sender or a
			// handler show through. Null or empty input is not checked.
			this.UniqueIDs = UniqueIDs;
		}
	}
}
