using System;

namespace PELVONIX.Model
{
    /// <summary>
    /// Excetion class used when there are problems in the reading phase.
    /// </summary>
    class PELVONIXDeviceException : ApplicationException
    {
        /// Standard constructor.
        public PELVONIXDeviceException() 
        {
        }

        /// Contructor with parameter.
        public PELVONIXDeviceException(string message)
            : base(message)
        {
        }
    }
}
