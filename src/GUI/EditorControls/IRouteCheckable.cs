/*
 * Declares route checking: an int-returning check, a reset, and a pass counter.
 */
namespace Levfier.GUI.EditorControls
{
    public interface IRouteCheckable
    {
        int CheckRoute();
        void InitRouteCheck();
        int PassedThroughCount { get; set;}
    }
}
