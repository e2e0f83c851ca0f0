using System;

namespace com.Quabenor.Desktop.Utilities.Security
{
    [Serializable]
    public class DRMException : Exception
    {
        public DRMException(string message)
            : base(message)
        {
        }

        public DRMException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
