/*
 * Turns each frequency bin of the audio on or off. Each block is handled as two half-overlapping
 * Hann-windowed frames, and each frame is transformed by FFT. Every bin is then kept or muted by a
 * per-bin gate with separate open and close thresholds. The inverse transforms are overlap-added,
 * with half a frame carried over to the next call, so the output lags the input by half a block.
 * InitFFT sizes every buffer under the same lock that processing takes; it runs at setup and
 * whenever the accuracy, the host sample count or the sample rate changes.
 */
using Levfier.Proccessors;
using Levfier.Proccessors.Parameters;
using System;

namespace Levfier.Proccessors.NoiseReduction
{
    /// <summary>
    /// ノイズゲート処理を提供するプロセッサです。
    /// </summary>
    [Serializable]
    public class SpectralGate : Proccessor
    {
        #region 宣言


        /// <summary>
        /// 開ゲート閾値パラメータ
        /// </summary>
        private ProccessParameter openThresholdParam;

        /// <summary>
        /// 閉ゲート閾値パラメータ
        /// </summary>
        private ProccessParameter closeThresholdParam;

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
        /// Second half of the previous block's frame 1, added into the first half of the next
        /// output.
        /// </summary>
        private double[] preResult;

        /// <summary>
        /// 窓関数配列
        /// </summary>
        private double[] window;

        /// <summary>
        /// Per-bin state, 1 for open and 0 for closed, kept across blocks; InitFFT resets every bin
        /// to closed.
        /// </summary>
        private int[] gate;

        /// <summary>
        /// Taken by both InnerProccess and InitFFT, so the buffers are not reallocated in the
        /// middle of a block.
        /// </summary>
        private object lockObj = new object();

        #endregion 宣言

        #region 初期化
        /// <summary>
        /// 初期化します。
        /// </summary>
        public SpectralGate()
        {
            // Both events share one handler, which ignores its argument and rereads the manager.
            VSTParameterManager.GetInstance().SampleCountChanged += new ValueChanged(SpectralGate_SampleCountChanged);
            VSTParameterManager.GetInstance().SampleRateChanged += new ValueChanged(SpectralGate_SampleCountChanged);
        }
        #endregion

        #region イベントハンドラ
        #region プロセッサパブリックメソッド
        /// <summary>
        /// 音声処理を実施します。
        /// </summary>
        /// <param name="inputBuffer">入力音声配列</param>
        /// <param name="outputBuffer">出力音声配列</param>
        protected override void InnerProccess(double[] inputBuffer, double[] outputBuffer)
        {
            lock (lockObj)
            {
                int halfFrameSize = sampleCount / 2;//フレームサイズ(オーバーラップを考慮し、半分とします。
                // The dB thresholds become amplitudes and are squared so they can be compared with
                // bin power; -40 dB gives 0.01, which is a power of 0.0001.
                double oParam = ProccessParameter.ConvertDBToValue(openThresholdParam.Value);
                double openThreshold = oParam * oParam;
                double cParam = ProccessParameter.ConvertDBToValue(closeThresholdParam.Value);
                double closeThreshold = cParam * cParam;

                double power = 0;

                //フレーム単位で処理　オーバーラップを考慮して２回処理を行う
                for (int i = 0; i < 2; i++)
                {
                    //前半、後半のオーバーラップ分に分けて処理するため、
                    //旧データと新データを交換
                    PushInputFrameHalf(inputBuffer, i * halfFrameSize);
                    // inputReal receives only sampleCount values; when frameSize is larger, the
                    // remaining entries stay zero as padding.
                    ApplyWindow(rawData, inputReal);//取り出した信号データに窓掛け　

                    CommonMath.FFT(inputReal, inputImage, out outputReal, out outputImage, bitSize);//FFT

                    for (int j = 0; j < frameSize; j++)
                    {
                        power = (outputReal[j] * outputReal[j]) + (outputImage[j] * outputImage[j]);
                        // An open bin closes only when its power falls below the close threshold,
                        // and a closed bin opens only when it rises above the open threshold; with
                        // open at -40 dB and close at -50 dB, a bin at -45 dB keeps its state.
                        if (gate[j] > 0)
                        {
                            if (power < closeThreshold)
                            {
                                gate[j] = 0;
                            }
                        }
                        else
                        {
                            if (power > openThreshold)
                            {
                                gate[j] = 1;
                            }
                        }
                        outputReal[j] *= gate[j];
                        outputImage[j] *= gate[j];             
                    }

                    // Frame 0 spans the previous block's second half and this block's first half;
                    // frame 1 spans this block.
                    CommonMath.IFFT(outputReal, outputImage, out resultReal[i], out resultImage[i], bitSize); //IFFT  
                }
                // Overlap-add: output[0..half) sums the start of frame 0 with preResult,
                // output[half..end) sums the end of frame 0 with the start of frame 1, and the end
                // of frame 1 is stored for the next call; with 512 samples, output[300] is
                // resultReal[0][300] + resultReal[1][44].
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
        #endregion
        #region プロセッサプロテクテッドメソッド
        /// <summary>
        /// パラメータを初期化する
        /// </summary>
        protected override void InitParameters()
        {
            // Value is set before the range, which works because a new parameter has no range yet;
            // both thresholds default to the minimum of -100 dB.
            openThresholdParam = new ProccessParameter();
            openThresholdParam.Name = "Open Threshold";
            openThresholdParam.Value = -100;
            openThresholdParam.MaxValue = 10;
            openThresholdParam.MinValue = -100;
            openThresholdParam.Step = 1;
            parameters.Add(openThresholdParam.Name, openThresholdParam);

            closeThresholdParam = new ProccessParameter();
            closeThresholdParam.Name = "Close Threshold";
            closeThresholdParam.Value = -100;
            closeThresholdParam.MaxValue = 10;
            closeThresholdParam.MinValue = -100;
            closeThresholdParam.Step = 1;
            parameters.Add(closeThresholdParam.Name, closeThresholdParam);

            accuracyParam = new ProccessParameter();
            accuracyParam.Name = "Accuracy[Hz]";
            accuracyParam.Value = 500;
            accuracyParam.MaxValue = 1000;
            accuracyParam.MinValue = 50;
            accuracyParam.Step = 50;
            // The handler is attached after the default is set, so no rebuild runs yet; InitFFT at
            // the end builds the buffers once.
            accuracyParam.ValueChanged += new CurrentValueChanged(accuracyParam_ValueChanged);
            parameters.Add(accuracyParam.Name, accuracyParam);

            InitFFT();
        }
        #endregion
        #region プライベートメソッド

        /// <summary>
        /// 値変更時の処理を提供します。
        /// </summary>
        /// <param name="sender"></param>
        private void binParam_ValueChanged(object sender)
        {
            InitFFT();
        }

        /// <summary>
        /// 値変更時の処理を提供します。
        /// </summary>
        /// <param name="sender"></param>
        private void accuracyParam_ValueChanged(object sender)
        {
            InitFFT();
        }

        /// <summary>
        /// FFT用の配列を初期化します。
        /// </summary>
        private void InitFFT()
        {
            lock (lockObj)
            {
                // sampleCount is cached here, and every other method sizes its loops by it.
                double minFreqBin = accuracyParam.Value;
                double sampleRate = VSTParameterManager.GetInstance().SampleRate;
                sampleCount = VSTParameterManager.GetInstance().SampleCount;

                frameSize = 1;
                int exp = 0;

                // Rounds sampleCount up to a power of two, with bitSize as the exponent: 500 and
                // 512 both give 512 and 9; at 1 or less the loop is skipped and frameSize stays 1.
                while (frameSize < sampleCount)
                {
                    frameSize = (int)System.Math.Pow(2, exp);
                    bitSize = exp;
                    exp++;
                }

                int minExp = bitSize;
                // Doubles frameSize while the bin spacing sampleRate / frameSize exceeds the
                // accuracy; the first pass repeats the current size. At 44100 Hz with 512 samples
                // the spacing is about 86 Hz, so an accuracy of 500 keeps 512, while 50 gives 1024
                // and bitSize 10.
                while ((sampleRate / frameSize) > minFreqBin)
                {
                    frameSize = (int)System.Math.Pow(2, minExp);
                    bitSize = minExp;
                    minExp++;
                }

                // rawData and window use the block length; inputReal, inputImage and gate use the
                // FFT length. Reallocating them clears the overlap history.
                rawData = new double[sampleCount];
                inputReal = new double[frameSize];
                inputImage = new double[frameSize];


                resultReal = new double[2][];
                resultImage = new double[2][];

                window = new double[sampleCount];

                preResult = new double[sampleCount / 2];

                gate = new int[frameSize];

                InitWindow();
            }
        }

        private void SpectralGate_SampleCountChanged(double value)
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
            // Moves the back half of rawData to the front and appends half a block from source;
            // after both calls, rawData holds the current block.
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
        #endregion イベントハンドラ
    }
}
