/*
 * Exception base that forwards a message and an inner cause to Exception.
 */
using System;

namespace Levfier.Exceptions
{
    public class CustomException : Exception
    {
        public CustomException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
