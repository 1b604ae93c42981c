using System;
using Levfier.Exceptions;

namespace Levfier.GUI.EditorControls.Exceptions
{
    /// <summary>
    /// The underlying cause, where there is one, is passed on to CustomException as the inner
    /// exception.
    /// </summary>
    public class FileReadFailException : CustomException
    {
        public FileReadFailException(string message)
            : base(message, null)
        {
        }

        public FileReadFailException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

    }


    public class NotFoundParameterStatusException : CustomException
    {
        public NotFoundParameterStatusException(string message)
            : base(message, null)
        {
        }

        public NotFoundParameterStatusException(string message, Exception inner)
            : base(message, inner)
        {
        }

    }
}
