/*
 * Contract for a processor that takes double arrays, links to one lower chain, receives chain
 * connect and disconnect notices, and exposes parameters keyed by string.
 */
using System.Collections.Generic;
using Levfier.Proccessors.Chains;
using Levfier.Proccessors.Parameters;

namespace Levfier.Proccessors
{
    public interface IProccessable
    {
        void Proccess(double[] input);
        void SetLowerChain(IChainable stream);
        void RemoveLowerChain();

        void NotifyConnect(IChainable chain);
        void NotifyDisconnect(IChainable chain);

        IDictionary<string, ProccessParameter> GetParameters();
    }

}
