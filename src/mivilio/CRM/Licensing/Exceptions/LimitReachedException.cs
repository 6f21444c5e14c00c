/*
 * A plain exception with the three standard constructors and no state of its own, separate from
 * InvalidLicenseException so callers can catch each apart.
 */
using System;

namespace mivilio.CRM.Licensing.Exceptions
{
    public class LimitReachedException : Exception
    {
        public LimitReachedException() : base()
        {
        }

        public LimitReachedException(string message) : base(message)
        {
        }

        public LimitReachedException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
