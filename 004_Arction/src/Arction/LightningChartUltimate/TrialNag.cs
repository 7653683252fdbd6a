/*
 * Animates an overlay label that drifts across the chart's client area in 10-second cycles. For
 * each cycle, CalculateNewTrialNagCycle picks random start and target points, start and target
 * angles, an anchor and a text color, and then resets the label to the start point with zero
 * alpha. UpdateAnimPosition moves the label and its angle linearly by elapsed time and fades the
 * text in and then out. Once more than 10000 ms have passed, it starts a new cycle instead.
 * Callers must pass the same millisecond clock that the constructor received.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Arction.LightningChartUltimate;
using System.Drawing.Text;
using Arction.LightningChartUltimate.OverlayElements;
using Arction.MathCore;

namespace Arction.LightningChartUltimate
{
  internal class TrialNag
  {
    LightningChartUltimate m_chart;
    long m_lCycleStartMs;

    double m_dStartAngle, m_dTargetAngle;
    PointInt m_pnLocationTarget = new PointInt(0, 0), m_pnLocationStart = new PointInt(0, 0);
    internal OverlayLabel m_label = new OverlayLabel(null);
    Random m_randomizer = new Random();
    /// <summary>
    /// Alpha scale for the fade. Because the fade peaks at the midpoint, the largest alpha actually
    /// reached is 0.5 * 150 = 75.
    /// </summary>
    const byte cbMaxAlpha = 150;
    Color m_textBaseColor = Color.Black;

    const long clAnimCycleDurMs = 10000;

    internal TrialNag(LightningChartUltimate chart, string text, long timeMs)
    {
      this.m_chart = chart;
      this.m_label.m_textStyle.HorizAlign = AlignmentHorizontal.Center;
      this.m_label.m_textStyle.VerticalAlign = AlignmentVertical.Center;
      this.m_label.m_textStyle.Font = new Font(FontFamily.GenericSansSerif, 14f, FontStyle.Bold);
      
      this.m_label.m_fill.Color = Color.Transparent;
      this.m_label.m_fill.m_enumGradientFillType = GradientFill.Solid;
      m_label.m_strText = text;
      this.m_label.m_shadow.Visible = false;      
      this.m_label.m_size = new SizeFloat2D(250, 100);

      CalculateNewTrialNagCycle(timeMs);
    }

    /// <summary>
    /// Reads the chart's client size on every cycle, so a resized chart gets positions inside its
    /// new area. With a width of 800, NextDouble, which is in [0, 1), gives x values from 0 to 799
    /// after truncation.
    /// </summary>
    private void CalculateNewTrialNagCycle(long timeMs)
    {
      Size clientSize = this.m_chart.ClientSize;
      int iWidth = clientSize.Width;
      int iHeight = m_chart.ClientSize.Height;

      // Next excludes its upper bound, so both angles fall between -45 and 44 degrees.
      this.m_dStartAngle = this.m_randomizer.Next(-45, 45);
      this.m_dTargetAngle = this.m_randomizer.Next(-45, 45);

      this.m_pnLocationStart = new PointInt((int)(this.m_randomizer.NextDouble() * iWidth), (int)(this.m_randomizer.NextDouble() * iHeight));
      this.m_pnLocationTarget = new PointInt((int)(this.m_randomizer.NextDouble() * iWidth), (int)(this.m_randomizer.NextDouble() * iHeight));

      int iColorIndex = this.m_randomizer.Next(0, DefaultColors.Series.Length - 1);
      this.m_textBaseColor = DefaultColors.Series[iColorIndex];

      this.m_label.m_textStyle.m_color = Color.FromArgb(0, this.m_textBaseColor);
      this.m_label.m_dAngle = this.m_dStartAngle;
      this.m_label.m_pnAnchor.m_fX = (float)this.m_randomizer.NextDouble();
      this.m_label.m_pnAnchor.m_fY = (float)this.m_randomizer.NextDouble();
      this.m_label.m_pnLocation.m_fX = this.m_pnLocationStart.X;
      this.m_label.m_pnLocation.m_fY = this.m_pnLocationStart.Y;

      this.m_lCycleStartMs = timeMs;
    }

    internal void UpdateAnimPosition(long timeMs)
    {
      // Example: 2500 ms into a cycle gives 0.25. With a start x of 100 and a target x of 500, the
      // label sits at 100 + 400 * 0.25 = 200, and the alpha is (int)(0.25 * 150) = 37.
      double dNormalizedAnimTime = (timeMs - this.m_lCycleStartMs) / (double)clAnimCycleDurMs;

      if (dNormalizedAnimTime > 1.0)
      {
        CalculateNewTrialNagCycle(timeMs);
        return;
      }

      int iX = MathRoutines.RoundToInt((this.m_pnLocationTarget.X - this.m_pnLocationStart.X) * dNormalizedAnimTime) + this.m_pnLocationStart.X;
      int iY = MathRoutines.RoundToInt((this.m_pnLocationTarget.Y - this.m_pnLocationStart.Y) * dNormalizedAnimTime) + this.m_pnLocationStart.Y;
      this.m_label.m_pnLocation.SetValues(iX, iY);

      if (dNormalizedAnimTime <= 0.5)
      {
        // A timeMs earlier than the cycle start gives a negative fraction and therefore a negative
        // alpha, which Color.FromArgb rejects with an exception.
        this.m_label.m_textStyle.m_color = Color.FromArgb((int)(dNormalizedAnimTime * cbMaxAlpha), this.m_textBaseColor);
      }
      else
      {
        this.m_label.m_textStyle.m_color = Color.FromArgb((int)((1 - dNormalizedAnimTime) * cbMaxAlpha), this.m_textBaseColor);
      }

      // Example: a start angle of -30 and a target of 20 at 0.25 give -30 + 50 * 0.25 = -17.5
      // degrees.
      this.m_label.m_dAngle = (this.m_dTargetAngle - this.m_dStartAngle) * dNormalizedAnimTime + this.m_dStartAngle;      
    }

  }
}
