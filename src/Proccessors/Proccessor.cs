/*
 * Base for every audio processor: the constructor builds the parameter dictionary, registers the
 * Bypass parameter and then lets the subclass add its own through InitParameters. Proccess writes
 * either a straight copy or the subclass result directly into the lower chain's buffer and then
 * calls FlowSounds, so control passes down the chain. Upper chains report connections through
 * NotifyConnect and NotifyDisconnect, which keep a count that subclasses such as Adder can read.
 * The bypass flag changes only through the Bypass parameter's ValueChanged event.
 */
using System.Collections.Generic;

using Levfier.Proccessors.Chains;
using Levfier.Proccessors.Exceptions;
using Levfier.Proccessors.Parameters;

namespace Levfier.Proccessors
{
    // 音声プロセッサの抽象クラス
    [global::System.Serializable()]
    public abstract class Proccessor : IProccessable
    {

        // 下層チェーン
        protected IChainable lowerChain;
        // 上層チェーン接続数
        protected int upperConnectNum;

        // パラメータ達
        protected IDictionary<string, ProccessParameter> parameters;
        // バイパスパラメータ
        protected ProccessParameter bypassParam;

        // バイパス
        protected bool bypass;

        /// <summary>
        /// The result goes into outputBuffer, which is the lower chain's buffer; the loops shown
        /// run over inputBuffer.Length, so that buffer must be at least as long as the input.
        /// </summary>
        protected abstract void InnerProccess(double[] inputBuffer, double[] outputBuffer);

        /// <summary>
        /// Called after Bypass is registered, so subclass parameters share the dictionary with it,
        /// and any name repeating an existing key makes Dictionary.Add throw ArgumentException.
        /// </summary>
        protected abstract void InitParameters();

        public Proccessor()
        {
            try
            {
                parameters = new Dictionary<string, ProccessParameter>();
                bypassParam = new ProccessParameter();
                bypassParam.Type = ParameterType.Bool;
                bypassParam.Name = "Bypass";
                bypassParam.Value = 0.0;
                bypassParam.MaxValue = 1.0;
                bypassParam.MinValue = 0.0;
                bypassParam.Step = 1.0;
                // Subscribing here keeps the bypass field in step with the parameter, because
                // processing reads only the field.
                bypassParam.ValueChanged += BypassParam_ValueChanged;
                parameters.Add(bypassParam.Name, bypassParam);
                InitParameters();
                upperConnectNum = 0;
                bypass = false;
            }
            catch (System.ArgumentException e)
            {
                // Only ArgumentException, such as a duplicate parameter name, is wrapped; other
                // exceptions pass through unchanged.
                throw new ProccessInitException("プロセッサの初期化に失敗しました。", e);
            }
        }

        // 処理の入力の受付
        public virtual void Proccess(double[] input)
        {
            // With no lower chain the input is dropped and nothing downstream runs.
            if (lowerChain == null)
            {
                return;
            }

            if (bypass)
            {
                ProccessBypass(input, lowerChain.GetBuffer());
            }
            else
            {
                InnerProccess(input, lowerChain.GetBuffer());
            }

            // Runs after the buffer is filled, so the next processor sees this buffer's result.
            lowerChain.FlowSounds();
        }

        // 下層チェーンの接続
        public void SetLowerChain(IChainable stream)
        {
            lowerChain = stream;
        }
        // 下層チェーンの解除
        public void RemoveLowerChain()
        {
            lowerChain = null;
        }

        // パラメータを取得
        // @return パラメータ達
        public IDictionary<string, ProccessParameter> GetParameters()
        {
            return parameters;
        }

        // 上層からの接続の通知が来たことを受ける
        public void NotifyConnect(IChainable chain)
        {
            // The chain argument is not used, so two notifications from the same chain count as
            // two connections.
            upperConnectNum++;
        }

        // 上層からの切断の通知が来たことを受ける
        public void NotifyDisconnect(IChainable chain)
        {
            upperConnectNum--;
        }

        // すべての入力をそのままリアルタイムに出力する
        protected void ProccessBypass(double[] inputBuffer, double[] outputBuffer)
        {
            for (int i = 0; i < inputBuffer.Length; i++)
            {
                outputBuffer[i] = inputBuffer[i];
            }
        }

        private void BypassParam_ValueChanged(object sender)
        {
            // Bypass turns on only when the value is exactly 1.0; any other value, such as 0.5,
            // leaves processing active.
            bypass = (1.0 == bypassParam.Value);
        }

    }
}
