/*
 * Animates one overlay text label that drifts and fades. The constructor builds H, a centered,
 * bold, drop-shadowed OverlayLabel. Each call to P with a growing time value moves that label
 * along a path. StartCycle picks random start and end points inside the chart's client area,
 * random start and end angles, a random anchor and a series palette color. P then moves the label
 * in a straight line between the points, and fades the text alpha up and back down over 10000 time
 * units. A new cycle starts once more than 10000 units have passed since the last one started.
 */
using Arction.LightningChartUltimate;
using Arction.LightningChartUltimate.OverlayElements;
using System;
using System.Drawing;

namespace A
{
	internal class ZH
	{
		/// <summary>
		/// Scale for the text alpha. P multiplies the cycle fraction by the literal 150, so the
		/// alpha peaks at 75 when the fraction is 0.5.
		/// </summary>
		private const byte MaxAlpha = 150;

		/// <summary>
		/// Length of one animation cycle, in the same units as the time passed to P. P divides by
		/// the literal 10000.
		/// </summary>
		private const long CycleTicks = 10000L;

		private PointInt m_endPoint = new PointInt(0, 0);

		private PointInt m_startPoint = new PointInt(0, 0);

		internal OverlayLabel H;

		private Random m_random = new Random();

		private long m_cycleStart;

		private Color m_baseColor = Color.Black;

		private double m_startAngle;

		private double m_endAngle;

		private LightningChartUltimate m_chart;

		internal ZH(LightningChartUltimate chart, string text, Color color)
		{
			this.m_chart = chart;
			this.H = new OverlayLabel(null);
			this.H.m_textStyle.m_enumHorizAlign = AlignmentHorizontal.Center;
			this.H.m_textStyle.m_enumVertAlign = AlignmentVertical.Center;
			this.H.m_textStyle.m_font = new Font(FontFamily.GenericSansSerif, 14f, FontStyle.Bold);
			this.H.m_fill.m_color = Color.Transparent;
			this.H.m_fill.m_enumGradientFillType = GradientFill.Solid;
			this.H.m_strText = text;
			this.H.m_size = new SizeFloatXY(550f, 200f);
			this.H.m_shadow.Visible = false;
			this.H.m_pnAnchor.m_fX = 0.5f;
			this.H.m_pnAnchor.m_fY = 0.5f;
			this.H.m_dAngle = 0.0;
			this.H.m_textStyle.m_color = color;
			this.H.m_textStyle.m_shadow.m_color = Color.FromArgb(120, Color.Black);
			this.H.m_textStyle.m_shadow.m_style = TextShadowStyle.DropShadow;
		}

		/// <summary>
		/// Begins a new cycle at the given time. The start and end points can fall anywhere in the
		/// client area, and the angles run from -45 to 44 degrees. The text starts fully
		/// transparent at the start point, so there is no visible jump.
		/// </summary>
		private void StartCycle(long time)
		{
			Size clientSize = this.m_chart.ClientSize;
			int width = clientSize.Width;
			int height = this.m_chart.ClientSize.Height;
			this.m_startAngle = (double)this.m_random.Next(-45, 45);
			this.m_endAngle = (double)this.m_random.Next(-45, 45);
			this.m_startPoint = new PointInt((int)(this.m_random.NextDouble() * (double)width), (int)(this.m_random.NextDouble() * (double)height));
			this.m_endPoint = new PointInt((int)(this.m_random.NextDouble() * (double)width), (int)(this.m_random.NextDouble() * (double)height));
			int num = this.m_random.Next(0, DefaultColors.Series.Length - 1);
			this.m_baseColor = DefaultColors.Series[num];
			this.H.m_textStyle.m_color = Color.FromArgb(0, this.m_baseColor);
			this.H.m_dAngle = this.m_startAngle;
			this.H.m_pnAnchor.m_fX = (float)this.m_random.NextDouble();
			this.H.m_pnAnchor.m_fY = (float)this.m_random.NextDouble();
			this.H.m_pnLocation.m_fX = (float)this.m_startPoint.X;
			this.H.m_pnLocation.m_fY = (float)this.m_startPoint.Y;
			this.m_cycleStart = time;
		}

		/// <summary>
		/// Advances the animation. If the cycle fraction is above 1, the cycle restarts instead of
		/// drawing. m_cycleStart begins at 0, so the first call with a time above 10000 picks the
		/// first random path. Example: fraction 0.25 on a path from (0,0) to (400,200) puts the
		/// label at (100,50) with alpha 37.
		/// </summary>
		internal void P(long time)
		{
			double num = (double)(time - this.m_cycleStart) / 10000.0;
			if (num > 1.0)
			{
				this.StartCycle(time);
			}
			else
			{
				int value = MathRoutines.RoundToInt((double)(this.m_endPoint.X - this.m_startPoint.X) * num) + this.m_startPoint.X;
				int value2 = MathRoutines.RoundToInt((double)(this.m_endPoint.Y - this.m_startPoint.Y) * num) + this.m_startPoint.Y;
				this.H.m_pnLocation.SetValues(value, value2);
				if (num <= 0.5)
				{
					this.H.m_textStyle.m_color = Color.FromArgb((int)(num * 150.0), this.m_baseColor);
				}
				else
				{
					this.H.m_textStyle.m_color = Color.FromArgb((int)((1.0 - num) * 150.0), this.m_baseColor);
				}
				this.H.m_dAngle = (this.m_endAngle - this.m_startAngle) * num + this.m_endAngle;
			}
		}
	}
}
