/*
 * Code-behind for the band-stop editor block: the constructor builds the XAML content and then
 * attaches a new BandStopIIR processor, while Select and Unselect show selection by switching the
 * border brush between the inherited selected brush and transparent.
 */
using Levfier.Proccessors.Filters;

namespace Levfier.GUI.EditorControls.Filters
{
    /// <summary>
    /// BandStopIIRControl.xaml の相互作用ロジック
    /// </summary>
    [global::System.Serializable]
    public partial class BandStopIIRControl : ProccessorControl
    {
        public static readonly string ControlName = "Band-Stop";

        public BandStopIIRControl()
        {
            InitializeComponent();

            // Each block owns its own processor instance, so two blocks never share filter state.
            this.proccessor = new BandStopIIR();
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
