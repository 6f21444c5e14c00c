using System;

namespace mivilio.CRM.Web.utils
{
	/// <summary>
	/// A business object the user has viewed lately (Session "RecentVisitedBOsKey").
	/// </summary>
	public class RecentVisitedBO
	{
		private string _boID;
		private Type _boType;
		private string _displayName;

		public string BoID
		{
			get { return _boID; }
			set { _boID = value; }
		}

		public Type BoType
		{
			get { return _boType; }
			set { _boType = value; }
		}

		public string DisplayName
		{
			get { return _displayName; }
			set { _displayName = value; }
		}

		/// <summary>
		/// The same object: same id and type.
		/// </summary>
		public override bool Equals(object obj)
		{
			RecentVisitedBO other = obj as RecentVisitedBO;
			if (other == null) return false;
			return _boID == other._boID && _boType == other._boType;
		}

		public override int GetHashCode()
		{
			// Uses the same two fields as Equals, so equal entries hash alike; a null field counts
			// as 0.
			return (_boID == null ? 0 : _boID.GetHashCode()) ^ (_boType == null ? 0 : _boType.GetHashCode());
		}
	}
}
