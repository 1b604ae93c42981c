/*
 * Code-behind for the test editor block: the constructor builds the XAML content, attaches a new
 * TestProccessor and allows two upper chain connections, while Select and Unselect switch the
 * border brush between the inherited selected brush and transparent.
 */
using Levfier.Proccessors.Test;

namespace Levfier.GUI.EditorControls.Test
{
    /// <summary>
    /// TestControl.xaml の相互作用ロジック
    /// </summary>
    [global::System.Serializable]
    public partial class TestControl : ProccessorControl
    {
        public static readonly string ControlName = "Test";

        public TestControl()
        {
            InitializeComponent();

            this.proccessor = new TestProccessor();
            // Sets the inherited maximum count of upper chain connections to 2 for this block
            // only.
            this.upperChainConnectionMaxNum = 2;
        }

        // ProccessorControl で定義されている抽象メソッドの実装
        // 選択時
        public override void Select(object sender)
        {
            this.border.BorderBrush = this.selectedBrush;
        }
        //　選択解除時
        public override void Unselect(object sender)
        {
            this.border.BorderBrush = System.Windows.Media.Brushes.Transparent;
        }
    }
}
