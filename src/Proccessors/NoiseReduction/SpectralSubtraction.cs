/*
 * Subtracts a fixed power level from every frequency bin of each audio block. The block is
 * processed as two half-overlapping Hann-windowed FFT frames. Each bin's power is reduced by the
 * Effect level, and both parts of the bin are scaled by the share that remains. The frames are
 * then overlap-added back, with the last half-frame carried to the next call. Buffer sizes come
 * from InitFFT, which reruns under the processing lock whenever accuracy, sample count or sample
 * rate changes.
 */
using System;

using Levfier.Proccessors.Parameters;

namespace Levfier.Proccessors.NoiseReduction
{
    /// <summary>
    /// ノイズゲート処理を実施するプロセッサです。
    /// </summary>
    [Serializable]
    public class SpectralSubtraction : Proccessor
    {
        #region 宣言


        /// <summary>
        /// エフェクト量パラメータ
        /// </summary>
        private ProccessParameter effectParam;
        /// <summary>
        /// 精度パラメータ
        /// </summary>
        private ProccessParameter accuracyParam;

        /// <summary>
        /// サンプル数
        /// </summary>
        private int sampleCount;
        /// <summary>
        /// フレームサイズ
        /// </summary>
        private int frameSize;
        /// <summary>
        /// ビット数
        /// </summary>
        private int bitSize;

        /// <summary>
        /// 入力内部配列
        /// </summary>
        private double[] rawData;
        /// <summary>
        /// 周波数分解用入力具象配列
        /// </summary>
        private double[] inputReal;
        /// <summary>
        /// 周波数分解用入力虚数配列
        /// </summary>
        private double[] inputImage;
        /// <summary>
        /// 周波数分解用出力具象配列
        /// </summary>
        private double[] outputReal;
        /// <summary>
        /// 周波数分解用出力虚数配列
        /// </summary>
        private double[] outputImage;


        /// <summary>
        /// 処理後の各音声フレームの具象配列
        /// </summary>
        private double[][] resultReal;
        /// <summary>
        /// 処理後の各音声フレームの虚数配列
        /// </summary>
        private double[][] resultImage;
        /// <summary>
        /// Tail of the previous block's second frame: sampleCount / 2 values that are added into
        /// the start of the next output.
        /// </summary>
        private double[] preResult;

        /// <summary>
        /// 窓関数配列
        /// </summary>
        private double[] window;

        /// <summary>
        /// InnerProccess and InitFFT both lock this object, so a rebuild waits for the current
        /// block to finish.
        /// </summary>
        private object lockObj = new object();

        #endregion 宣言

        #region 初期化
        /// <summary>
        /// 初期化します。
        /// </summary>
        public SpectralSubtraction()
        {
            // Rate and count changes share one handler, since both change the FFT size chosen in
            // InitFFT.
            VSTParameterManager.GetInstance().SampleCountChanged += new ValueChanged(SpectralSubtraction_SampleCountChanged);
            VSTParameterManager.GetInstance().SampleRateChanged += new ValueChanged(SpectralSubtraction_SampleCountChanged);
        }
        #endregion

        #region プロセッサプロテクテッドメソッド
        /// <summary>
        /// 音声処理を実施します。
        /// </summary>
        /// <param name="inputBuffer">入力音声配列</param>
        /// <param name="outputBuffer">出力音声配列</param>
        protected override void InnerProccess(double[] inputBuffer, double[] outputBuffer)
        {
            lock (lockObj)
            {

                int halfFrameSize = sampleCount / 2;
                // The Effect level is converted from dB to amplitude and squared so it can be
                // compared with bin power; the default of -100 dB gives 1e-10.
                double eParam = ProccessParameter.ConvertDBToValue(effectParam.Value);
                double reducePowValue = eParam * eParam;
                double power = 0;
                double reducedPower = 0;

                //フレーム単位で処理　オーバーラップを考慮して２回処理を行う
                for (int i = 0; i < 2; i++)
                {
                    //前半、後半のオーバーラップ分に分けて処理するため、
                    //旧データと新データを交換
                    PushInputFrameHalf(inputBuffer, i * halfFrameSize);

                    ApplyWindow(rawData, inputReal);//取り出した信号データに窓掛け

                    CommonMath.FFT(inputReal, inputImage, out outputReal, out outputImage, bitSize);//フーリエ変換

                    for (int j = 0; j < frameSize; j++)
                    {
                        power = (outputReal[j] * outputReal[j]) + (outputImage[j] * outputImage[j]);
                        // Bins at or below the level are cleared. Above it, both parts are scaled
                        // by (power - level) / power: with a level of 0.01 (-20 dB) and a bin
                        // power of 0.04, the factor is 0.75 and the power becomes 0.0225.
                        if (reducePowValue >= power)
                        {
                            outputReal[j] = 0;
                            outputImage[j] = 0;
                        }
                        else
                        {
                            reducedPower = (power - reducePowValue) / power;
                            outputReal[j] *= reducedPower;
                            outputImage[j] *= reducedPower;
                        }
                    }


                    // Frame 0 covers the previous block's second half and this block's first half;
                    // frame 1 covers the current block.
                    CommonMath.IFFT(outputReal, outputImage, out resultReal[i], out resultImage[i], bitSize);//逆フーリエ変換  
                }

                // Overlap-add with the output half a block behind the input: each half of the
                // output sums two windowed frames, and the second half of frame 1 is kept for the
                // next call.
                for (int i = 0; i < halfFrameSize; i++)
                {
                    outputBuffer[i] = resultReal[0][i] + preResult[i];
                }
                for (int i = halfFrameSize; i < sampleCount; i++)
                {
                    outputBuffer[i] = resultReal[0][i] + resultReal[1][i - halfFrameSize];
                }
                for (int i = 0; i < halfFrameSize; i++)
                {
                    preResult[i] = resultReal[1][i + halfFrameSize];
                }
            }
        }
        #endregion プロセッサプロテクテッドメソッド

        #region プロセッサプロテクテッドメソッド
        /// <summary>
        /// パラメータを初期化する
        /// </summary>
        protected override void InitParameters()
        {
            // Effect starts at its minimum of -100 dB, which leaves nearly all bins almost
            // unchanged.
            effectParam = new ProccessParameter();
            effectParam.Name = "Effect";
            effectParam.Value = -100;
            effectParam.MaxValue = 10;
            effectParam.MinValue = -100;
            effectParam.Step = 1;
            parameters.Add(effectParam.Name, effectParam);

            accuracyParam = new ProccessParameter();
            accuracyParam.Name = "Accuracy[Hz]";
            accuracyParam.Value = 500;
            accuracyParam.MaxValue = 1000;
            accuracyParam.MinValue = 50;
            accuracyParam.Step = 50;
            // The handler is attached after the default is set, so no rebuild runs here; the
            // explicit InitFFT below builds the buffers once accuracyParam exists.
            accuracyParam.ValueChanged += new CurrentValueChanged(accuracyParam_ValueChanged);
            parameters.Add(accuracyParam.Name, accuracyParam);
            InitFFT();
        }
        #endregion プロセッサプロテクテッドメソッド

        #region プライベートメソッド
        private void accuracyParam_ValueChanged(object sender)
        {
            InitFFT();
        }

        /// <summary>
        /// パラメータの変更が発生した場合、FFT用の配列を再設定します。
        /// </summary>
        private void InitFFT()
        {
            lock (lockObj)
            {

                // Reads accuracyParam, which InitParameters creates before its own call to
                // InitFFT.
                double minFreqBin = accuracyParam.Value;
                double sampleRate = VSTParameterManager.GetInstance().SampleRate;
                sampleCount = VSTParameterManager.GetInstance().SampleCount;



                // Rounds sampleCount up to a power of two, with bitSize as its exponent: 256 stays
                // 256 with bitSize 8, and 300 becomes 512 with bitSize 9.
                frameSize = 1;
                int exp = 0;

                while (frameSize < sampleCount)
                {
                    frameSize = (int)System.Math.Pow(2, exp);
                    bitSize = exp;
                    exp++;
                }


                int minExp = bitSize;
                // Then doubles frameSize while the bin spacing exceeds the accuracy value: at
                // 48000 Hz with 256 samples the spacing is 187.5 Hz, so an accuracy of 100 leads
                // to 512 (93.75 Hz) and bitSize 9.
                while ((sampleRate / frameSize) > minFreqBin)
                {
                    frameSize = (int)System.Math.Pow(2, minExp);
                    bitSize = minExp;
                    minExp++;
                }


                // inputReal and inputImage use the FFT length, while rawData, window and preResult
                // use the block length; the extra FFT entries stay zero as padding.
                rawData = new double[sampleCount];
                inputReal = new double[frameSize];
                inputImage = new double[frameSize];


                resultReal = new double[2][];
                resultImage = new double[2][];


                window = new double[sampleCount];

                preResult = new double[sampleCount / 2];

                // Recomputed because its length follows sampleCount.
                InitWindow();
            }
        }

        private void SpectralSubtraction_SampleCountChanged(double value)
        {
            InitFFT();
        }

        /// <summary>
        //  前半、後半のオーバーラップ分に分けて処理するため、
        //  旧データと新データを交換する
        /// </summary>
        /// <param name="source">入力元</param>
        /// <param name="startIndex">開始位置</param>
        private void PushInputFrameHalf(double[] source, int startIndex)
        {
            //フレームの半分が処理対象
            int halfFrameSize = sampleCount / 2;
            // Shifts the kept half forward and appends half a block from source, starting at
            // startIndex.
            for (int i = 0; i < halfFrameSize; i++)
            {
                rawData[i] = rawData[i + halfFrameSize];
                rawData[i + halfFrameSize] = source[startIndex + i];
            }
        }

        /// <summary>
        /// 窓関数データを初期化します。
        /// </summary>
        private void InitWindow()
        {
            for (int i = 0; i < sampleCount; i++)
            {
                window[i] = CommonMath.GetHanningWindowValue(i, sampleCount);
            }
        }

        /// <summary>
        /// 窓データを処理対象フレームにかけます
        /// </summary>
        /// <param name="input">入力データ</param>
        /// <param name="output">処理対象フレーム</param>
        private void ApplyWindow(double[] input, double[] output)
        {
            for (int i = 0; i < sampleCount; i++)
            {
                output[i] = window[i] * input[i];
            }
        }
        #endregion プライベートメソッド
    }
}
