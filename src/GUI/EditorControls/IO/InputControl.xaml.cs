/*
 * Represents the input end of the processor chain in the editor: it holds a BoundChain and hands
 * that chain to each control attached below it. Only downward connections are accepted, since
 * upward ones throw ChainFailException. Deleting the node throws IllegalEditOperationException.
 * Selection is shown by swapping the border brush.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Levfier.Proccessors.Chains;
using Levfier.GUI.EditorControls.Chains;
using Levfier.GUI.EditorControls.Exceptions;

namespace Levfier.GUI.EditorControls.IO
{
    [Serializable]
    public partial class InputControl : ProccessorControl
    {
        public static readonly string ControlName = "Input";

        private BoundChain chain;

        public InputControl(BoundChain chain)
        {
            InitializeComponent();

            this.chain = chain;
        }

        /// <summary>
        /// Binds the attached control to this input's chain before recording it, so the downstream
        /// control works on the same chain.
        /// </summary>
        public override void SetLowerChainControl(IChainControl chainControl)
        {
            chainControl.SetChain(this.chain);
            lowerChainControls.Add(chainControl);
        }

        public override void RemoveLowerChainControl(IChainControl chainControl)
        {
            lowerChainControls.Remove(chainControl);
        }

        public override void SetUpperChainControl(IChainControl chainControl)
        {
            throw new ChainFailException("接続方向が不正です。");
        }

        /// <summary>
        /// Nothing can be connected above, so there is nothing to remove.
        /// </summary>
        public override void RemoveUpperChainControl(IChainControl chainControl)
        {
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
            throw new IllegalEditOperationException("不正操作：入力は削除できません。");
        }
    }
}
