/*
 * Splits the input into low, middle and high bands with low-pass, band-pass and high-pass IIR
 * filters, scales each band with its own linear gain stage and routes all three into one shared
 * Adder. InitParameters builds this graph, linking the stages through BufferChains sized to the
 * host sample count, and sets default frequencies and gains. Proccess points the adder at this
 * processor's lower chain and then feeds the input block to the three filters. Three 0–10 knobs
 * named Low, Middle and High drive the gain stages through handlers that convert knob position to
 * decibels.
 */
using Levfier.Proccessors.Parameters;
using Levfier.Proccessors.Filters;
using Levfier.Proccessors.Gain;
using Levfier.Proccessors.Chains;
using Levfier.Proccessors.ArithmeticLogicUnits;

namespace Levfier.Proccessors.EQs
{
    public class Fender3BandEQ : Proccessor
    {
        /// <summary>
        /// Each filter writes into a chain processed by its gain stage, and that stage's chain is
        /// processed by the shared adder.
        /// </summary>
        LowPassIIR low;
        LinearGain lowGain;
        HighPassIIR high;
        LinearGain highGain;
        BandPassIIR middle;
        LinearGain middleGain;
        Adder adder;
        /// <summary>
        /// Knob parameters registered in parameters; they hold positions, while the gain stages
        /// hold the resulting dB values.
        /// </summary>
        private ProccessParameter lowGainParam;
        private ProccessParameter highGainParam;
        private ProccessParameter middleGainParam;

        public override void Proccess(double[] input)
        {
            // With no downstream chain there is nowhere to deliver output, so the block is
            // dropped.
            if (lowerChain == null) return;
            // Bypassed, the input passes unchanged.
            if (bypass)
            {
                ProccessBypass(input, lowerChain.GetBuffer());
                lowerChain.FlowSounds();
                return;
            }
            // Set on every call, before the bands run, so the adder delivers to the current lower
            // chain even if that chain changed after construction.
            adder.SetLowerChain(lowerChain);
            // All three filters read the same input buffer, and their results meet only at the
            // adder.
            low.Proccess(input);
            high.Proccess(input);
            middle.Proccess(input);
        }        

        protected override void InnerProccess(double[] inputBuffer, double[] outputBuffer)
        {
            //nothing to do.
        }

        protected override void InitParameters()
        {
            low = new LowPassIIR();
            lowGain = new LinearGain();
            high = new HighPassIIR();
            highGain = new LinearGain();
            middle = new BandPassIIR();
            middleGain = new LinearGain();
            adder = new Adder();

            //Low
            Chain lowChain = new BufferChain(VSTParameterManager.GetInstance().SampleCount);            
            // Each band is linked as filter → buffer chain → gain stage → buffer chain → adder.
            low.SetLowerChain(lowChain);            
            lowChain.SetProccessor(lowGain);
            Chain lowgChain = new BufferChain(VSTParameterManager.GetInstance().SampleCount);
            lowGain.SetLowerChain(lowgChain);
            lowgChain.SetProccessor(adder);
            //High
            Chain highChain = new BufferChain(VSTParameterManager.GetInstance().SampleCount);
            high.SetLowerChain(highChain);            
            highChain.SetProccessor(highGain);
            Chain highgChain = new BufferChain(VSTParameterManager.GetInstance().SampleCount);
            highGain.SetLowerChain(highgChain);
            highgChain.SetProccessor(adder);
            //Middle
            Chain middleChain = new BufferChain(VSTParameterManager.GetInstance().SampleCount);
            middle.SetLowerChain(middleChain);
            middleChain.SetProccessor(middleGain);
            Chain middlegChain = new BufferChain(VSTParameterManager.GetInstance().SampleCount);
            middleGain.SetLowerChain(middlegChain);
            middlegChain.SetProccessor(adder);            

            //init default
            low.GetParameters()["Freq[Hz]"].Value = 100.0f;
            // Default band frequencies are 100 Hz for low, 500 Hz for middle and 2000 Hz for high.
            middle.GetParameters()["Freq[Hz]"].Value = 500.0f;
            high.GetParameters()["Freq[Hz]"].Value = 2000.0f;
            // −30 dB equals the knob formula at position 0 (0 × 3 − 30), so the stages start in
            // line with the knobs' initial value.
            lowGain.GetParameters()["Gain[dB]"].Value = -30.0f;
            middleGain.GetParameters()["Gain[dB]"].Value = -30.0f;
            highGain.GetParameters()["Gain[dB]"].Value = -30.0f;
            middle.GetParameters()["QFactor"].Value = 1.0f;

            //Hardware like parameters
            lowGainParam = new ProccessParameter();
            // Value is set before the handler is attached, so no handler runs for this assignment
            // and the −30 dB default above stands in for it.
            lowGainParam.Name = "Low";
            lowGainParam.Value = 0.0f;
            lowGainParam.MaxValue = 10.0f;
            lowGainParam.MinValue = 0.0f;
            lowGainParam.Step = 0.05f;
            lowGainParam.ValueChanged += new CurrentValueChanged(LowGainParam_ValueChanged);
            parameters.Add(lowGainParam.Name, lowGainParam);
            middleGainParam = new ProccessParameter();
            middleGainParam.Name = "Middle";
            middleGainParam.Value = 0.0f;
            middleGainParam.MaxValue = 10.0f;
            middleGainParam.MinValue = 0.0f;
            middleGainParam.Step = 0.05f;
            middleGainParam.ValueChanged += new CurrentValueChanged(MiddleGainParam_ValueChanged);
            parameters.Add(middleGainParam.Name, middleGainParam);
            highGainParam = new ProccessParameter();
            highGainParam.Name = "High";
            highGainParam.Value = 0.0f;
            highGainParam.MaxValue = 10.0f;
            highGainParam.MinValue = 0.0f;
            highGainParam.Step = 0.05f;
            highGainParam.ValueChanged += new CurrentValueChanged(HighGainParam_ValueChanged);
            parameters.Add(highGainParam.Name, highGainParam);
        }

        void HighGainParam_ValueChanged(object sender)
        {
            ProccessParameter par = sender as ProccessParameter;
            // Maps the 0–10 knob linearly onto −30..0 dB: 5 → 5 × 3 − 30 = −15 dB, and 10 → 0 dB.
            highGain.GetParameters()["Gain[dB]"].Value = par.Value * 3.0f - 30.0f;
        }

        void MiddleGainParam_ValueChanged(object sender)
        {
            ProccessParameter par = sender as ProccessParameter;
            // Same knob-to-dB mapping, for the middle band.
            middleGain.GetParameters()["Gain[dB]"].Value = par.Value * 3.0f - 30.0f;
        }

        void LowGainParam_ValueChanged(object sender)
        {
            ProccessParameter par = sender as ProccessParameter;
            // Same knob-to-dB mapping, for the low band.
            lowGain.GetParameters()["Gain[dB]"].Value = par.Value * 3.0f - 30.0f;
        }
    }
}
