/*
 * Represents the output end of the chain in the editor, using the BoundChain itself as its
 * processor. It accepts no downward connections and cannot be deleted. It listens to the chain's
 * output volume and shows a peak sign whenever a reported value reaches 1.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Levfier.Proccessors.Chains;
using Levfier.GUI.EditorControls.Exceptions;
using Levfier.GUI.EditorControls.Chains;

namespace Levfier.GUI.EditorControls.IO
{
    [Serializable]
    public partial class OutputControl : ProccessorControl
    {
        public static readonly string ControlName = "Output";

        private BoundChain chain;
        public OutputControl(BoundChain chain)
        {
            InitializeComponent();

            this.chain = chain;
            // The chain also serves as this node's processor.
            this.proccessor = chain;
            chain.OutputVolumeChanged += new ValueChanged(Chain_OutputVolumeChanged); 
        }

        public override void SetLowerChainControl(IChainControl chainControl)
        {
            throw new ChainFailException("接続方向が不正です。");
        }

        public override void RemoveLowerChainControl(IChainControl chainControl)
        {
        }

        /// <summary>
        /// As the end of the route, it reports 0 without checking further.
        /// </summary>
        public override int CheckRoute()
        {
            return 0;
        }

        public override void Select(object sender)
        {
            border.BorderBrush = selectedBrush;
        }

        public override void Unselect(object sender)
        {
            border.BorderBrush = Brushes.Transparent;
        }
        public override IEnumerable<UIElement> Delete()
        {
            throw new IllegalEditOperationException("不正操作：出力は削除できません。");
        }

        private void Chain_OutputVolumeChanged(double value)
        {
            // Queues the update on the control's dispatcher, since WPF elements may only be
            // changed on their owning thread.
            this.Dispatcher.BeginInvoke(new Action(() => { 
                // A value below 1, such as 0.8, hides the sign, while 1.0 or higher shows it.
                if (value < 1)
                {
                    peakSign.Visibility = Visibility.Hidden;
                }
                else
                {
                    peakSign.Visibility = Visibility.Visible;
                }
            }));
        }
    }
}
