/*
 * Sums the buffers pushed to it by several upstream processors into the lower chain's buffer and
 * advances that chain only once as many calls as the upstream connection count have arrived.
 * callNum is the counter shared by Proccess and InnerProccess: at zero the next input overwrites
 * the buffer, and any later input is added on top.
 */
using Levfier.Proccessors.Chains;

namespace Levfier.Proccessors.ArithmeticLogicUnits
{
    // 入力になるプロセッサの出力の和を出力するクラス
    public class Adder : Proccessor
    {

        private int callNum;

        public Adder()
            : base()
        {
        }

        // Proccess() は入力側となる他のプロセッサに呼び出されることを期待する
        public override void Proccess(double[] input)
        {
            if (lowerChain == null)
            {
                return;
            }

            // バイパスしない
            InnerProccess(input, lowerChain.GetBuffer());

            // Example: with upperConnectNum 2, input A is copied (callNum 1, no flow), then B is
            // added (callNum 2), so the chain flows once with A+B and the counter resets for the
            // next round.
            if (callNum >= upperConnectNum)
            {
                callNum = 0;
                // 下層チェーンを進行させる
                lowerChain.FlowSounds();
            }
        }

        protected override void InnerProccess(double[] inputBuffer, double[] outputBuffer)
        {
            if (0 >= callNum)
            {
                // Overwriting on the first call of a round clears the previous round's sum without
                // a separate reset step.
                for (int i = 0; i < inputBuffer.Length; i++)
                {
                    outputBuffer[i] = inputBuffer[i];
                }
            }
            else
            {
                for (int i = 0; i < inputBuffer.Length; i++)
                {
                    outputBuffer[i] += inputBuffer[i];
                }
            }

            callNum++;
        }

        protected override void InitParameters()
        {

        }
    }
}
