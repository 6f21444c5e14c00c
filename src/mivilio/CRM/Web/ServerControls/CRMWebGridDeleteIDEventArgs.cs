using System;

namespace mivilio.CRM.Web.ServerControls
{
	/// <summary>
	/// Event data for deleting a single business object from the grid.
	/// </summary>
	public class CRMWebGridDeleteIDEventArgs : EventArgs
	{
		private string _BOTypeName;
		public string BOTypeName
		{
			get	{	return _BOTypeName;	}
			set	{	_BOTypeName = value;	}
		}
		private string _uniqueID;
		public string UniqueID
		{
			get	{	return _uniqueID;	}
			set	{	_uniqueID = value;	}
		}

		public CRMWebGridDeleteIDEventArgs(string BOTypeName, string UniqueID)
		{
			// The parameters share the property names, so "this." is required; without it each
			// parameter would be assigned to itself.
			this.BOTypeName = BOTypeName;
			this.UniqueID = UniqueID;
		}
	}
}
