/*
 * Shows a ProccessParameter as a knob whose arc covers three quarters of a circle. The parameter
 * is mapped between the knob's own MinValue and MaxValue onto 0.0–1.0. RegisterParam, called
 * directly or through LoadStatus, supplies the parameter that the drawing and value conversions
 * read. There are two ways to set the value: clicking or dragging on the arc path sets it from the
 * pointer's angle, and dragging the ellipse vertically changes it by distance. Each change redraws
 * the arc, writes the parameter and updates the label, and changes made elsewhere arrive through
 * the parameter's ValueChanged event.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Levfier.Proccessors.Parameters;
using Levfier.GUI.Status;

namespace Levfier.GUI.EditorControls.Parameters
{
    /// <summary>
    /// KnobControl.xaml の相互作用ロジック
    /// </summary>
    [Serializable()]
    public partial class KnobControl : UserControl, IParameterHolder, IStatusCreatable
    {
        /// <summary>
        /// Shared by all instances and increased once per construction, so two knobs created within
        /// the same millisecond still get different Ids.
        /// </summary>
        private static int totalId = 0;

        private string id;
        public string Id
        {
            get { return id; }
            set { id = value; }
        }

        private DeleteEventHandler deleteHandler;
        public event DeleteEventHandler Delete
        {
            add { deleteHandler += value; }
            remove { deleteHandler -= value; }

        }

        public ProccessParameter ProccessParameter { get; set; }
        
        /// <summary>
        /// Range of the parameter value that maps to the two ends of the knob; it is separate from
        /// the parameter's own limits and is saved and restored through GetStatus and LoadStatus.
        /// </summary>
        public double MaxValue { get; set; }
        public double MinValue { get; set; }

        /// <summary>
        /// Set by a left click on the path and cleared on the first move seen without the left
        /// button pressed; while it is set, moves over the path keep changing the value.
        /// </summary>
        private bool valueChanging;

        public KnobControl()
        {
            InitializeComponent();
            valueChanging = false;

            // Id is "M" followed by a millisecond timestamp and the shared counter.
            id = "M" + DateTime.Now.ToString("yyyyMMddhhmmssfff") + totalId;
            totalId++;
        }

        public ControlStatus GetStatus()
        {
            MainParameterStatus status = new MainParameterStatus();
            status.Name = paramName.Text;
            status.Id = id;
            // Requires a registered parameter; its Id links the saved knob to the parameter it
            // drives.
            status.TargetId = ProccessParameter.Id;
            status.MaxValue = MaxValue;
            status.MinValue = MinValue;

            return status;
        }

        public void RegisterParam(ProccessParameter param)
        {
            ProccessParameter = param;

            // Subscribes so that changes made elsewhere redraw the knob; this class has no
            // matching unsubscribe.
            param.ValueChanged += new CurrentValueChanged(Param_ValueChanged);

            DrawKnob(GetValueParcent());
            ChangeLabelValue(GetValueParcent());

        }

        public void LoadStatus(ProccessParameter param, MainParameterStatus status)
        {
            // Range and name are restored before RegisterParam because it computes the first
            // drawing from MinValue and MaxValue.
            this.Id = status.Id;
            MaxValue = status.MaxValue;
            MinValue = status.MinValue;

            paramName.Text = status.Name;

            RegisterParam(param);
        }

        // Mouseクリック時に呼び出される
        private void Path_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (ProccessParameter != null)
            {
                // クリックした位置から値を求め、ノブを描く
                double value = GetKnobValue(e.GetPosition(this));

                DrawKnob(value);
                SetValueParcent(value);
                ChangeLabelValue(value);

                valueChanging = true;
            }
        }

        /// <summary>
        /// Mouse移動時に呼び出される
        /// </summary>
        private void Path_MouseMove(object sender, MouseEventArgs e)
        {
            if (valueChanging == true)
            {
                if (MouseButtonState.Pressed == e.LeftButton)
                {
                    // クリックした位置から値を求め、ノブを描く
                    double value = GetKnobValue(e.GetPosition(this));

                    DrawKnob(value);
                    SetValueParcent(value);
                    ChangeLabelValue(value);
                }
                else
                {
                    valueChanging = false;
                }
            }
        }

        /// <summary>
        /// クリック位置からパラメータ値を出す
        /// </summary>
        private double GetKnobValue(Point clickedPoint)
        {
            // ノブの中心を原点(0,0)として、クリック時のx,yを出す
            Point knopCentor = new Point(this.Width / 2, this.Height / 2);

            // ノブの中心からクリック位置のラジアンを出す
            double z = Math.Atan2(clickedPoint.Y - knopCentor.Y, clickedPoint.X - knopCentor.X);

            // 値(0.0~1.0)の求め方(円が分からないと難かしい・・・)

            double valueAsDouble;
            
            // ラジアン値Z軸は0,π/2,π,-π/2(3π/2)であるので、つぎの式を作成

            if (0 == z)
            {
                // Pointer exactly level with the centre on its right side gives the top of the
                // scale, 1.0 after normalising.
                valueAsDouble = 3 * Math.PI / 2;
            }
            else if (0 > z)
            {
                // Upper half, z in (-π, 0): straight left (z = -π) gives π/2 and straight up (z =
                // -π/2) gives π, that is 1/3 and 2/3 after normalising; the lower half runs from 0
                // straight down to 1/3 straight left.
                valueAsDouble = 3 * Math.PI / 2 + z;
            }
            else
            {
                // The lower-right quarter (0 < z < π/2) lies outside the scale and gives 0.
                valueAsDouble = Math.Max(0, z - Math.PI / 2);
            }
            // 値を正規化
            valueAsDouble /= 3 * Math.PI / 2;

            // Result lies in 0.0–1.0, going clockwise on screen from straight down.
            return valueAsDouble;
        }
        /// <summary>
        /// パラメータ値(0.0~1.0)からノブを描く
        /// </summary>
        /// <param name="value">パラメータ値</param>
        private void DrawKnob(double value)
        {
            // パラメータ値から円弧の角度へ
            double angle = value * 3 * Math.PI / 2;

            // Radius of the arc is taken from the arc segment's width.
            double r = arcSeg.Size.Width;

            // つぎはノブを描く

            double z = angle - 3 * Math.PI / 2;

            // Inverse of GetKnobValue: value 0 puts the end straight below the centre (z = -3π/2),
            // 2/3 straight above and 1.0 to the right; beyond 2/3 the arc spans more than π and
            // needs the large-arc flag.
            arcSeg.IsLargeArc = (angle > Math.PI);

            // End point is placed relative to the control's centre, with screen y growing
            // downward.
            arcSeg.Point = new Point(r * Math.Cos(z) + this.Width / 2, r * Math.Sin(z) + this.Height / 2);
        }

        private void ChangeLabelValue(double parcent)
        {
            // Label shows the fraction on a 0 to 10 scale: 0.25 becomes "2.5".
            this.valueLabel.Content = (parcent * 10).ToString("0.0");
        }

        private void DeleteButton_Click(object sender, RoutedEventArgs e)
        {
            if(deleteHandler != null)
            {
                deleteHandler(this);
            }
        }

        private double GetValueParcent()
        {
            // Example: MinValue 0, MaxValue 200 and Value 50 give 0.25.
            return (ProccessParameter.Value - MinValue) / (MaxValue - MinValue);
        }

        private void SetValueParcent(double value)
        {
            // Inverse of GetValueParcent: 0.25 with MinValue 0 and MaxValue 200 writes 50.
            ProccessParameter.Value = value * (MaxValue - MinValue) + MinValue;
        }

        private void Param_ValueChanged(object sender)
        {
            DrawKnob(GetValueParcent());
            ChangeLabelValue(GetValueParcent());
        }

        /// <summary>
        /// State of the vertical drag on the ellipse: the pointer position and the value fraction
        /// at the moment the button went down.
        /// </summary>
        private bool dragFlag;
        private double dragStartValue;
        private Point dragOffset;

        private void Ellipse_MouseMove(object sender, MouseEventArgs e)
        {
            if (dragFlag == true)
            {
                Point clickedPoint = e.GetPosition(DragKnob);

                // 300 pixels of vertical travel cover the whole range; moving up 150 pixels adds
                // 0.5, since screen y grows downward.
                double diffClicked = (clickedPoint.Y - dragOffset.Y) / 300.0;

                double value = dragStartValue - diffClicked;

                // Unlike the angle path, this path can run past either end, so the value is
                // clamped to 0.0–1.0.
                if(value > 1.0)
                {
                    value = 1.0;
                }
                if(value < 0.0)
                {
                    value = 0.0;
                }
                
                DrawKnob(value);
                SetValueParcent(value);
                ChangeLabelValue(value);
                
                // Capturing keeps move events arriving after the pointer leaves the ellipse, until
                // the button-up handler releases it.
                DragKnob.CaptureMouse();
            }
        }

        private void Ellipse_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            dragFlag = true;
            dragOffset = e.GetPosition(DragKnob);
            dragStartValue = GetValueParcent();
        }

        private void Ellipse_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            dragFlag = false;
            DragKnob.ReleaseMouseCapture();
        }
    }
}
