/*
 * Runs audio through an internal chain of five processors: a pre high-shelf filter, a pre
 * asymmetric gain, a middle clipper, a post asymmetric gain and a post high-shelf filter. It
 * exposes three added parameters that set the pre and post stages to mirrored values. The
 * clipper's own parameters are shared into this set's dictionary, and the added parameters write
 * into the inner processors' parameters through their change handlers.
 */
using Levfier.Proccessors.Clippers;
using Levfier.Proccessors.Filters;
using Levfier.Proccessors.Gain;
using Levfier.Proccessors.Parameters;
using System;

namespace Levfier.Proccessors.Tubes
{
    #region LEVのみのの変な仕様に対応
    /// <summary>
    /// OriginalTubeの音声処理を実装します。
    /// </summary>
    [Serializable]
    public class OriginalTube : ProccessorSetBase
    {
        #region 定数
        /// <summary>
        /// 粗細調整の基準周波数
        /// </summary>
        private static readonly double CoarseFineBaseFreq = 125;
        #endregion 定数

        #region インナークラス
        #endregion インナークラス

        #region フィールド

        /// <summary>
        /// 波形対象選択パラメータ
        /// </summary>
        private ProccessParameter oddEvenParam;
        /// <summary>
        /// 粗細パラメータ
        /// </summary>
        private ProccessParameter coarseFineParam;
        /// <summary>
        /// 粗細量パラメータ
        /// </summary>
        private ProccessParameter coarseFineStrengthParam;

        /// <summary>
        /// プリ歪み用アシンメトリカルリニアゲインプロセッサ
        /// </summary>
        private AsymmetricalLinearGain asymGainPre;
        /// <summary>
        /// ポスト歪み用アシンメトリカルリニアゲインプロセッサ
        /// </summary>
        private AsymmetricalLinearGain asymGainPost;
        /// <summary>
        /// プリ歪み用ハイシェルフIIRプロセッサ
        /// </summary>
        private HighShelfIIR highShelfIirPre;
        /// <summary>
        /// ポスト歪み用ハイシェルフIIRプロセッサ
        /// </summary>
        private HighShelfIIR highShelfIirPost;
        /// <summary>
        /// クリッパープロセッサ
        /// </summary>
        private MiddleClipper midClipper;
        #endregion フィールド

        #region メソッド
        #region プロセッサパブリックメソッド
        /// <summary>
        /// 音声処理を実施します。
        /// </summary>
        /// <param name="input">入力音声</param>
        public override void Proccess(double[] input)
        {
            // Without a lower chain there is nowhere to write, so the block is dropped.
            if (lowerChain == null)
            {
                return;
            }

            //バイパス
            if (bypass)
            {
                // In bypass, the input and the lower buffer go to ProccessBypass and the result
                // flows on without the inner chain running.
                ProccessBypass(input, lowerChain.GetBuffer());
                lowerChain.FlowSounds();
                return;
            }

            // The lower chain is attached to the last inner stage on every block, so the inner
            // chain's output ends in whatever chain this set is linked to at that moment.
            highShelfIirPost.SetLowerChain(lowerChain);

            // Feeding the first stage drives the whole inner chain.
            highShelfIirPre.Proccess(input);
        }

        /// <summary>
        /// Empty because Proccess hands the audio to the inner chain instead.
        /// </summary>
        protected override void InnerProccess(double[] inputBuffer, double[] outputBuffer)
        {
            
        }
        #endregion プロセッサパブリック
        #region プロセッサプロテクテッドメソッド

        /// <summary>
        /// パラメータを初期化します。
        /// </summary>
        protected override void InitParameters()
        {
            // The inner processors must exist before their parameters are copied below.
            InitProccessors();

            //歪み処理パラメータメソッドを参照設定する
            foreach (ProccessParameter param in midClipper.GetParameters().Values)
            {
                // Parameters are shared by reference, so editing one here edits the clipper; a
                // name that is already present keeps its existing entry.
                if (!parameters.ContainsKey(param.Name))
                {
                    parameters.Add(param.Name, param);
                }
            }

            oddEvenParam = new ProccessParameter();
            oddEvenParam.Name = "Dist Odd/Even";
            oddEvenParam.Value = 0;
            oddEvenParam.MaxValue = 10;
            oddEvenParam.MinValue = 0;
            oddEvenParam.Step = 0.1;
            // Handlers are attached after each default is set, so none of them run during setup,
            // and the inner stages change only on later edits.
            oddEvenParam.ValueChanged += OddEven_ValueChanged;
            parameters.Add(oddEvenParam.Name, oddEvenParam);

            coarseFineParam = new ProccessParameter();
            coarseFineParam.Name = "Dist Coarse/Fine";
            coarseFineParam.Value = 7;
            coarseFineParam.MaxValue = 20;
            coarseFineParam.MinValue = 0;
            coarseFineParam.Step = 0.1;
            coarseFineParam.ValueChanged += CoarseFine_ValueChanged;
            parameters.Add(coarseFineParam.Name, coarseFineParam);

            coarseFineStrengthParam = new ProccessParameter();
            coarseFineStrengthParam.Name = "Dist Strength";
            coarseFineStrengthParam.Value = 0;
            coarseFineStrengthParam.MaxValue = 10;
            coarseFineStrengthParam.MinValue = -10;
            coarseFineStrengthParam.Step = 0.1;
            coarseFineStrengthParam.ValueChanged += CoarseFineStrength_ValueChanged;
            parameters.Add(coarseFineStrengthParam.Name, coarseFineStrengthParam);

        }
        #endregion プロセッサプロテクテッドメソッド

        #region プライベートメソッド

        /// <summary>
        /// パラメータの対象波形が指定された場合に呼出されます。
        /// </summary>
        /// <param name="sender"></param>
        private void OddEven_ValueChanged(object sender)
        {
            // Mirrored: a value of 3 sets the pre gain's Gain2 to +3 dB and the post gain's Gain2
            // to -3 dB.
            asymGainPre.GetParameters()["Gain2[dB]"].Value = oddEvenParam.Value;
            asymGainPost.GetParameters()["Gain2[dB]"].Value = -oddEvenParam.Value;
        }


        /// <summary>
        /// パラメータの粗細量指定が入力された場合に呼出されます。
        /// </summary>
        /// <param name="sender"></param>
        private void CoarseFine_ValueChanged(object sender)
        {
            // The frequency is 125 Hz times (1 + value): the default of 7 gives 1000 Hz, 0 gives
            // 125 Hz and 20 gives 2625 Hz; both shelves use the same frequency.
            double freq = CoarseFineBaseFreq * (1 + coarseFineParam.Value);
            highShelfIirPre.GetParameters()["Freq[Hz]"].Value = freq;
            highShelfIirPost.GetParameters()["Freq[Hz]"].Value = freq;
        }

        /// <summary>
        /// パラメータの粗細調整量指定が入力された場合に呼出されます。
        /// </summary>
        /// <param name="sender"></param>
        private void CoarseFineStrength_ValueChanged(object sender)
        {
            // The pre shelf gets +gain dB and the post shelf gets -gain dB; for example, 4 gives
            // +4 and -4.
            double gain = coarseFineStrengthParam.Value;
            highShelfIirPre.GetParameters()["Gain[dB]"].Value = gain;
            highShelfIirPost.GetParameters()["Gain[dB]"].Value = -gain;
        }



        /// <summary>
        /// プロセッサを再生成します。
        /// </summary>
        private void InitProccessors()
        {

            // All five processors are recreated, so any earlier inner processors and their
            // settings are replaced.
            highShelfIirPre = new HighShelfIIR();
            asymGainPre = new AsymmetricalLinearGain();
            midClipper = new MiddleClipper();
            asymGainPost = new AsymmetricalLinearGain();
            highShelfIirPost = new HighShelfIIR();

            //プロセッサを内部チェインする
            ChainProccessors(highShelfIirPre, asymGainPre);
            // Together with the call above, these links give the order pre shelf, pre gain,
            // clipper, post gain, post shelf.
            ChainProccessors(asymGainPre, midClipper);
            ChainProccessors(midClipper, asymGainPost);
            ChainProccessors(asymGainPost, highShelfIirPost);

        }

        #endregion プライベートメソッド

        #endregion メソッド


    }

    #endregion LEVだけの変な仕様に対応
}
