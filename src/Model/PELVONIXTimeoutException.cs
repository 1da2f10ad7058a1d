/*
 * Exception type for timeouts, with an optional message.
 */
using System;

namespace PELVONIX.Model
{
    class PELVONIXTimeoutException : System.ApplicationException
    {
        public PELVONIXTimeoutException()
        {
        }

        public PELVONIXTimeoutException(string message)
            : base(message)
        {
        }
    }
}
