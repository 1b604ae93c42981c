/*
 * Contract for a sound chain that holds processors, flows sounds and exposes a buffer of doubles.
 */
namespace Levfier.Proccessors.Chains
{
    public interface IChainable
    {
        void FlowSounds();
        double[] GetBuffer();
        void SetProccessor(IProccessable proccessor);
        bool RemoveProccessor(IProccessable proccessor);
    }
}
