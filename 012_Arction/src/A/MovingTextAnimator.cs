/*
 * Animates one overlay text label that drifts in a straight line across the chart while rotating
 * and fading in then out, and restarts with new random parameters after each cycle. The
 * constructor sets the label's fixed styling. Update is called repeatedly with a tick count. It
 * turns the ticks elapsed since the cycle began into a fraction, interpolates position, angle and
 * alpha from it, and calls Restart once the fraction passes 1.
 */
using System;
using System.Drawing;
using Arction.WPF.LightningChartUltimate.OverlayElements;

namespace A
{
    internal class MovingTextAnimator
    {
        private const byte MaxAlpha = 150;
        private const long CycleTicks = 10000L;
        private Arction.WPF.LightningChartUltimate.LightningChartUltimate m_chart;
        private Random m_random = new Random();
        /// <summary>
        /// The label whose location, angle and text colour are rewritten on every Update.
        /// </summary>
        internal OverlayLabel m_label;
        private Color m_color = Color.Black;
        /// <summary>
        /// Tick value where the current cycle began. It starts at 0, so the first Update with ticks
        /// above 10000 goes straight to Restart.
        /// </summary>
        private long m_cycleStartTicks;
        private Arction.WPF.LightningChartUltimate.PointInt m_endPoint = new Arction.WPF.LightningChartUltimate.PointInt(0, 0);
        private Arction.WPF.LightningChartUltimate.PointInt m_startPoint = new Arction.WPF.LightningChartUltimate.PointInt(0, 0);
        private double m_startAngle;
        private double m_endAngle;

        internal MovingTextAnimator(Arction.WPF.LightningChartUltimate.LightningChartUltimate chart, string text, Color color)
        {
            this.m_chart = chart;
            // The label is created with no owner node.
            this.m_label = new OverlayLabel((Arction.WPF.LightningChartUltimate.IChartNode)null);
            this.m_label.m_textStyle.m_enumHorizAlign = Arction.WPF.LightningChartUltimate.AlignmentHorizontal.Center;
            this.m_label.m_textStyle.m_enumVertAlign = Arction.WPF.LightningChartUltimate.AlignmentVertical.Center;
            this.m_label.m_textStyle.m_font = new Arction.WPF.LightningChartUltimate.WPFFont(System.Drawing.FontFamily.GenericSansSerif, 14.0, System.Drawing.FontStyle.Bold);
            this.m_label.m_fill.m_color = System.Drawing.Color.Transparent;
            this.m_label.m_fill.m_enumGradientFillType = Arction.WPF.LightningChartUltimate.GradientFill.Solid;
            this.m_label.m_strText = text;
            // Fixed label box size. The text is centred in it by the alignments set above.
            this.m_label.m_size = new Arction.WPF.LightningChartUltimate.SizeFloatXY(550f, 200f);
            this.m_label.m_shadow.Visible = false;
            this.m_label.m_pnAnchor.m_fX = 0.5f;
            this.m_label.m_pnAnchor.m_fY = 0.5f;
            this.m_label.m_dAngle = 0.0;
            this.m_label.m_textStyle.m_color = color;
            this.m_label.m_textStyle.m_shadow.m_color = Color.FromArgb(120, Color.Black);
            this.m_label.m_textStyle.m_shadow.m_style = Arction.WPF.LightningChartUltimate.TextShadowStyle.DropShadow;
        }

        private void Restart(long ticks)
        {
            // The chart's current pixel size bounds the random start and end points. A zero size
            // puts both points at 0.
            int width = (int)this.m_chart.ActualWidth;
            int height = (int)this.m_chart.ActualHeight;
            // Random.Next excludes its upper bound, so each angle is a whole number from -45 to
            // 44.
            this.m_startAngle = (double)this.m_random.Next(-45, 45);
            this.m_endAngle = (double)this.m_random.Next(-45, 45);
            this.m_startPoint = new Arction.WPF.LightningChartUltimate.PointInt((int)(this.m_random.NextDouble() * (double)width), (int)(this.m_random.NextDouble() * (double)height));
            this.m_endPoint = new Arction.WPF.LightningChartUltimate.PointInt((int)(this.m_random.NextDouble() * (double)width), (int)(this.m_random.NextDouble() * (double)height));
            int index = this.m_random.Next(0, Arction.WPF.LightningChartUltimate.DefaultColors.PC.Length - 1);
            this.m_color = Arction.WPF.LightningChartUltimate.DefaultColors.PC[index];
            // Alpha 0 makes the label start each cycle invisible in its newly picked colour.
            this.m_label.m_textStyle.m_color = Color.FromArgb(0, this.m_color);
            this.m_label.m_dAngle = this.m_startAngle;
            this.m_label.m_pnAnchor.m_fX = (float)this.m_random.NextDouble();
            this.m_label.m_pnAnchor.m_fY = (float)this.m_random.NextDouble();
            this.m_label.m_pnLocation.m_fX = (float)this.m_startPoint.X;
            this.m_label.m_pnLocation.m_fY = (float)this.m_startPoint.Y;
            this.m_cycleStartTicks = ticks;
        }

        internal void Update(long ticks)
        {
            // The cycle fraction: 2500 ticks after the cycle start give 0.25.
            double num1 = (double)(ticks - this.m_cycleStartTicks) / 10000.0;
            if (num1 > 1.0)
            {
                this.Restart(ticks);
            }
            else
            {
                // Linear interpolation, rounded to whole pixels. With start X 100, end X 300 and
                // fraction 0.25, this gives 50 + 100 = 150.
                int num2 = Arction.WPF.LightningChartUltimate.MathRoutines.RoundToInt((double)(this.m_endPoint.X - this.m_startPoint.X) * num1) + this.m_startPoint.X;
                int num3 = Arction.WPF.LightningChartUltimate.MathRoutines.RoundToInt((double)(this.m_endPoint.Y - this.m_startPoint.Y) * num1) + this.m_startPoint.Y;
                this.m_label.m_pnLocation.SetValues(num2, num3);
                // Alpha rises with the fraction and then falls symmetrically. At 0.25 it is 37, at
                // 0.5 it is 75, and at 0.75 it is 37 again.
                if (num1 <= 0.5)
                {
                    this.m_label.m_textStyle.m_color = Color.FromArgb((int)(num1 * 150.0), this.m_color);
                }
                else
                {
                    this.m_label.m_textStyle.m_color = Color.FromArgb((int)((1.0 - num1) * 150.0), this.m_color);
                }
                // Rotation is interpolated linearly from the start angle to the end angle over the
                // same fraction.
                this.m_label.m_dAngle = (this.m_endAngle - this.m_startAngle) * num1 + this.m_startAngle;
            }
        }
    }
}
