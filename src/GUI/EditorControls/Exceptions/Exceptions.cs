using System;
using Levfier.Exceptions;

namespace Levfier.GUI.EditorControls.Exceptions
{
    /// <summary>
    /// Both exceptions require the underlying cause, which is passed on to CustomException as the
    /// inner exception.
    /// </summary>
    public class FileReadFailException : CustomException
    {
        public FileReadFailException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

    }


    public class NotFoundParameterStatusException : CustomException
    {
        public NotFoundParameterStatusException(string message, Exception inner)
            : base(message, inner)
        {
        }

    }
}
