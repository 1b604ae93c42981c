/*
 * Combines the inputs from one round of calls. The call whose number equals Main stores its input,
 * and the other calls record their peak level. The last call of the round writes the stored input,
 * scaled by a ramp between the last two peaks and by Gain.
 */
using Levfier.Proccessors.Parameters;
using System;

namespace Levfier.Proccessors.Test
{
    [Serializable]
    public class TestProccessor : Proccessor
    {
        #region テスト用固定値
        #endregion テスト用固定値


        #region インナークラス
        #endregion インナークラス

        #region フィールド
        private ProccessParameter mainInputParam;
        private ProccessParameter gainParam;
        /// <summary>
        /// Counts the calls received in the current round; Proccess resets it once it reaches
        /// upperConnectNum.
        /// </summary>
        private int callNum;
        /// <summary>
        /// Peak absolute sample of the non-main calls in this round.
        /// </summary>
        private double max;
        private double maxOld;
        private double[] mainInput;
        #endregion フィールド

        #region メソッド
        #region プロセッサパブリックメソッド
        /// <summary>
        /// 処理音声を設定します。
        /// </summary>
        /// <param name="input">処理音声</param>
        public override void Proccess(double[] input)
        {
            if (lowerChain == null)
            {
                return;
            }
            // The output buffer is fetched on every call, but InnerProccess writes to it only on
            // the last call of the round.
            InnerProccess(input, lowerChain.GetBuffer());
            // With upperConnectNum 2, the first call leaves callNum at 1 and nothing flows; the
            // second leaves it at 2, which resets the count and sends the buffer on.
            if (callNum >= upperConnectNum)
            {
                callNum = 0;
                lowerChain.FlowSounds();
            }
        }
        #endregion プロセッサパブリックメソッド
        #region プロセッサプロテクテッドメソッド
        protected override void InnerProccess(double[] inputBuffer, double[] outputBuffer)
        {
            // callNum is 0-based, so Main 1 picks the first call of the round.
            if ((callNum + 1) == (int)mainInputParam.Value)
            {
                for (int i = 0; i < inputBuffer.Length; i++)
                {
                    mainInput[i] = inputBuffer[i];
                }
            }
            else
            {
                double magnitude = 0;
                for (int i = 0; i < inputBuffer.Length; i++)
                {
                    magnitude = Math.Abs(inputBuffer[i]);
                    if (max < magnitude)
                    {
                        max = magnitude;
                    }
                }
            }
            // True on the last call of the round, which may also be the main input's call.
            if (upperConnectNum <= (callNum + 1))
            {
                // 0 dB gives a factor of 1, and 20 dB gives 10.
                double gain = ProccessParameter.ConvertDBToValue(gainParam.Value);
                for (int i = 0; i < inputBuffer.Length; i++)
                {
                    // Ramps linearly from the previous round's peak to this round's over the
                    // block, which avoids a step in gain; with maxOld 0, max 1 and length 4 the
                    // factors are 0, 0.25, 0.5 and 0.75. Bypassed, the main input passes unchanged.
                    double strength = maxOld + ((max - maxOld) * i / inputBuffer.Length);
                    outputBuffer[i] = bypass ? mainInput[i] : mainInput[i] * strength * gain;

                }
                // The ramp of the next round starts at this peak.
                maxOld = max;
                max = 0;
            }
            callNum++;
        }
        #endregion プロセッサープロテクテッドメソッド
        #region プロセッサパブリックメソッド
        #endregion

        #region プロセッサプロテクテッドメソッド
        /// <summary>
        /// パラメーラーを初期化します。
        /// </summary>
        protected override void InitParameters()
        {
            max = 0;
            maxOld = 0;
            // Main ranges from 1 to 2 in steps of 1, selecting the first or the second call of a
            // round.
            mainInputParam = new ProccessParameter();
            mainInputParam.Name = "Main";
            mainInputParam.Value = 1;
            mainInputParam.MinValue = 1;
            mainInputParam.MaxValue = 2;
            mainInputParam.Step = 1;
            parameters.Add(mainInputParam.Name, mainInputParam);

            gainParam = new ProccessParameter();
            gainParam.Name = "Gain[dB]";
            gainParam.Value = 0;
            gainParam.MaxValue = 20;
            gainParam.MinValue = -20;
            gainParam.Step = 1;
            parameters.Add(gainParam.Name, gainParam);

            VSTParameterManager.GetInstance().SampleCountChanged += new ValueChanged(TestProccessor_SampleCountChanged);
            
            // Called once directly so that mainInput exists before the first block; the argument
            // is ignored.
            TestProccessor_SampleCountChanged(0);
        }
        #endregion

        #region プライベートメソッド
        #region イベントハンドラ
        private void TestProccessor_SampleCountChanged(double value)
        {
            // Reallocates the stored input at the new block length, which drops its contents.
            mainInput = new double[VSTParameterManager.GetInstance().SampleCount];
        }
        #endregion
        #endregion
        #endregion メソッド
    }
}
