/*
 * An exception for denied access, which can optionally name the missing permission in its message.
 */
using System;

namespace mivilio.CRM.Security
{
	public class NotEnoughRightsException  : ApplicationException
	{
		private ICRMPermission _missing;

		public NotEnoughRightsException() : base("You do not have enough rights")
		{
		}
		/// <summary>
		/// The message is built from missing.Name and missing.Value in the base call, so a null
		/// argument throws before _missing is assigned.
		/// </summary>
		public NotEnoughRightsException(ICRMPermission missing)
			: base(String.Format("You do not have the permission '{0}' with value '{1}'",missing.Name, missing.Value))
		{
			_missing = missing;
		}
        private ICRMPermission MissingPermission
        {
            get{return _missing;}
        }
	}
}
