using System;

namespace PELVONIX.Model
{
    /// <summary>
    /// Excetion class used when there are problems in the reading phase.
    /// </summary>
    class PELVONIXConnectionException : ApplicationException
    {
       
        ///Standard constructor.
        public PELVONIXConnectionException() 
        {
        }

        ///Contructor with parameter.
        public PELVONIXConnectionException(string message)
            : base(message)
        {
        }
    }
}
