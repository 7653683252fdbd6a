// Stand-in for the third-party "Gauge" assembly (not served by any registry): a round dial whose needle setValue moves
// over a 270 degree scale from 0 to 100. Only the member the DSMPS widgets call.
using System;
using System.Windows;
using System.Windows.Media;

namespace Gauge
{
    public class GaugeControl : FrameworkElement
    {
        private const double Minimum = 0;
        private const double Maximum = 100;

        private double _value;

        public GaugeControl()
        {
            Width = 120;
            Height = 120;
        }

        public void setValue(double value)
        {
            _value = value;
            InvalidateVisual();
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            var center = new Point(ActualWidth / 2, ActualHeight / 2);
            var radius = Math.Min(ActualWidth, ActualHeight) / 2 - 2;
            drawingContext.DrawEllipse(Brushes.WhiteSmoke, new Pen(Brushes.DimGray, 2), center, radius, radius);

            var share = (Math.Max(Minimum, Math.Min(Maximum, _value)) - Minimum) / (Maximum - Minimum);
            var angle = (135 + share * 270) * Math.PI / 180;
            var tip = new Point(center.X + Math.Cos(angle) * radius * 0.85, center.Y + Math.Sin(angle) * radius * 0.85);
            drawingContext.DrawLine(new Pen(Brushes.Red, 3), center, tip);
        }
    }
}
