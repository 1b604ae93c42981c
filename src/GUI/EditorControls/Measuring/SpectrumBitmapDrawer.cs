/*
 * Plots the analyzer's PowerSpectrum and MaxPowerSpectrum, plus a labelled frequency scale, into
 * one 320 by 320 bitmap. CreateBitmap must run first, because every drawing and axis method reads
 * the bitmap. Each Update clears the bitmap and redraws it from the analyzer's arrays. Zoom and
 * Move only adjust the zoomValue and xAxisOffset that GetXAxis applies on the next Update.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Levfier.Proccessors.Measuring;
using Levfier.Proccessors.Parameters;

namespace Levfier.GUI.EditorControls.Measuring
{
    public class SpectrumBitmapDrawer : IBitmapDrawable
    {
        /// <summary>
        /// In log mode, at zoom 1 with no offset, 50 Hz lands at X = 0 and 12000 Hz at the right
        /// edge.
        /// </summary>
        private static readonly double LogModeFreqLowLimit = 50.0;

        private static readonly double LogModeFreqHighLimit = 12000.0;

        /// <summary>
        /// In linear mode 10000 Hz maps to the right edge at zoom 1, so scale marks above it fall
        /// outside the image until the view is zoomed out or panned.
        /// </summary>
        private static readonly double NormalModeFreqHighLimit = 10000.0;

        private static readonly int DefaultWidth = 320;

        private static readonly int DefaultHeight = 320;

        private static readonly double DbZoomRate = 2.0;

        private static readonly int[] FreqScaleLog = new int[] {
            63,
            125,
            250,
            500,
            1000,
            2000,
            4000,
            8000,
            16000
        };

        private static readonly int[] FreqScale = new int[] {
            0,
            1000,
            2000,
            3000,
            4000,
            5000,
            6000,
            7000,
            8000,
            9000,
            10000,
            11000,
            12000,
            13000,
            14000,
            15000,
            16000
        };

        /// <summary>
        /// Wheel delta that doubles the zoom: a delta of 300 gives a factor of 2.
        /// </summary>
        private static readonly double ZoomGain = 300.0;

        private SpectrumAnalyzer analyzer;

        private RenderTargetBitmap bitmap;

        private Brush brush;

        private double zoomValue;

        private double preZoomValue;

        private double xAxisOffset;

        /// <summary>
        /// Cursor X of the latest zoom, the point held fixed on screen.
        /// </summary>
        private int zeroAxis;

        public SpectrumBitmapDrawer(SpectrumAnalyzer analyzer)
        {
            this.analyzer = analyzer;
            this.brush = new SolidColorBrush(Color.FromArgb(0xff, 0, 170, 222));
            this.preZoomValue = 1.0;
            this.zoomValue = 1.0;
            this.zeroAxis = 0;
        }

        public RenderTargetBitmap CreateBitmap()
        {
            this.bitmap = new RenderTargetBitmap(DefaultWidth, DefaultHeight, 96.0, 96.0, PixelFormats.Default);
            return this.bitmap;
        }

        public bool Update(int freqMode, int powerMode)
        {
            this.bitmap.Clear();
            this.DrawSpectrumPower(freqMode, powerMode);
            this.DrawScale(freqMode);
            return true;
        }

        public void Zoom(int delta, int x)
        {
            this.preZoomValue = this.zoomValue;
            this.zoomValue *= Math.Pow(2.0, delta / ZoomGain);
            this.zeroAxis = x;
            // Keeps the content under the cursor in place. With zoom 1, delta 120, x 160 and
            // offset 0, the zoom becomes 2^0.4 ≈ 1.32 and the offset becomes 0 − 0.32 × 160 ≈ −51,
            // so X 160 still shows 5000 Hz.
            this.xAxisOffset -= ((this.zoomValue / this.preZoomValue) - 1.0) * (this.zeroAxis - this.xAxisOffset);
        }

        public void Move(int distance)
        {
            this.xAxisOffset += distance;
        }

        private void DrawSpectrumPower(int freqMode, int powerMode)
        {
            double[] powerSpectrum = this.analyzer.PowerSpectrum;
            double[] maxPowerSpectrum = this.analyzer.MaxPowerSpectrum;

            // Both traces start from 5 Hz at zero power, so the first segment leads in from the
            // left; in log mode 5 Hz gives X ≈ −134, which is off the image.
            Point previousPower = new Point(this.GetXAxis(5.0, freqMode), this.GetYAxis(0.0, powerMode));
            Point previousMaxPower = new Point(this.GetXAxis(5.0, freqMode), this.GetYAxis(0.0, powerMode));
            Pen powerPen = new Pen(this.brush, 1.0);
            Pen maxPowerPen = new Pen(Brushes.Lime, 1.0);
            DrawingVisual visual = new DrawingVisual();
            DrawingContext drawingContext = visual.RenderOpen();

            // Only the first half of the array is plotted. Bin i sits at i * FreqAccuracy Hz; bin 0
            // is left out, since in log mode Math.Log(0) would give negative infinity for its X.
            for (int i = 1; i < powerSpectrum.Length / 2; i++)
            {
                double x = this.GetXAxis(i * this.analyzer.FreqAccuracy, freqMode);
                Point power = new Point(x, this.GetYAxis(powerSpectrum[i], powerMode));
                Point maxPower = new Point(x, this.GetYAxis(maxPowerSpectrum[i], powerMode));
                // The maximum trace is drawn first so the current trace lies over it where they
                // meet.
                drawingContext.DrawLine(maxPowerPen, previousMaxPower, maxPower);
                drawingContext.DrawLine(powerPen, previousPower, power);
                previousPower = power;
                previousMaxPower = maxPower;
            }

            drawingContext.Close();
            this.bitmap.Render(visual);
        }

        private void DrawScale(int freqMode)
        {
            DrawingVisual visual = new DrawingVisual();
            DrawingContext drawingContext = visual.RenderOpen();
            Pen pen = new Pen(Brushes.White, 1.0);
            int[] scale;
            if (freqMode == 0)
            {
                scale = FreqScale;
            }
            else
            {
                scale = FreqScaleLog;
            }
            for (int i = 0; i < scale.Length; i++)
            {
                double x = this.GetXAxis(scale[i], freqMode);
                drawingContext.DrawLine(pen, new Point(x, 0.0), new Point(x, this.bitmap.Height));
                // Each label sits 20 pixels left of its line, at 90% of the bitmap height.
                drawingContext.DrawText(new FormattedText(scale[i].ToString(), CultureInfo.GetCultureInfo("en-us"), FlowDirection.LeftToRight, new Typeface("Meirio"), 12.0, Brushes.White), new Point(x - 20.0, this.bitmap.Height * 0.9));
            }
            drawingContext.Close();
            this.bitmap.Render(visual);
        }

        private double GetXAxis(double freq, int mode)
        {
            if (mode == 0)
            {
                // Example: 5000 Hz at zoom 1 gives 5000 × 320 / 10000 = 160.
                return ((freq * this.zoomValue * this.bitmap.Width) / NormalModeFreqHighLimit) + this.xAxisOffset;
            }
            // Log position scales ln(freq / 50) against ln(240); 1000 Hz gives 320 × 3.00 / 5.48 ≈
            // 175 before zoom and offset are applied.
            return ((this.zoomValue * Math.Log(freq / LogModeFreqLowLimit) * this.bitmap.Width) / Math.Log(LogModeFreqHighLimit / LogModeFreqLowLimit)) + this.xAxisOffset;
        }

        private double GetYAxis(double power, int mode)
        {
            if (mode == 0)
            {
                // Linear power is subtracted from 288 (90% of 320), so a power of 100 lands at Y
                // 188 and larger values rise higher.
                return -power + (this.bitmap.Height * 0.9);
            }
            // dB values hang from Y 64 at 2 pixels per dB, so −20 dB sits at Y 104.
            return (-ProccessParameter.ConvertValueToDB(power) * DbZoomRate) + (this.bitmap.Height * 0.2);
        }
    }
}
