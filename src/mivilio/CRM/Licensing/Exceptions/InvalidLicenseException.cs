/*
 * Signals a missing license file or one that fails loading or signature checking. The provider
 * adds an inner exception for wrapped failures.
 */
using System;

namespace mivilio.CRM.Licensing.Exceptions
{
    public class InvalidLicenseException : Exception
    {
        public InvalidLicenseException() : base()
        {
        }

        public InvalidLicenseException(string message) : base(message)
        {
        }

        public InvalidLicenseException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
