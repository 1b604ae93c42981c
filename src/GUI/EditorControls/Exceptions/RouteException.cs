using Levfier.Exceptions;

namespace Levfier.GUI.EditorControls.Exceptions
{
    /// <summary>
    /// A connection between controls that cannot be made; the editor cancels it.
    /// </summary>
    public class RouteException : CustomException
    {
        public RouteException(string message)
            : base(message, null)
        {

        }
    }

    /// <summary>
    /// The connection would close a loop.
    /// </summary>
    public class RouteLoopException : RouteException
    {
        public RouteLoopException(string message)
            : base(message)
        {

        }
    }

    /// <summary>
    /// An end refuses the connection: its direction is wrong or it has no free input.
    /// </summary>
    public class ChainFailException : RouteException
    {
        public ChainFailException(string message)
            : base(message)
        {

        }
    }
}
