/*
 * Defines the exceptions for editor operations: a general type that passes a message and an
 * optional inner exception to the shared custom base, and a subclass for illegal edits whose
 * one-argument constructor passes null as the inner exception.
 */
using Levfier.Exceptions;

namespace Levfier.GUI.EditorControls.Exceptions
{
    public class EditOperationException : CustomException
    {
        public EditOperationException(string message, System.Exception inner)
            : base(message, inner)
        {

        }
    }

    public class IllegalEditOperationException : EditOperationException
    {
        public IllegalEditOperationException(string message)
            : base(message, null)
        {

        }

        public IllegalEditOperationException(string message, System.Exception inner)
            : base(message, inner)
        {

        }
    }
}
