/*
 * Drives a text overlay label that drifts across the chart's client area. The constructor sets up
 * a centered label with a transparent fill, and each call to UpdateAnimPosition with a millisecond
 * clock moves, rotates and fades it along the current cycle. When a cycle has run past its
 * duration, a new one is rolled with random start and target positions, angles, anchor and series
 * color. Dispose releases the label and drops the chart reference.
 */
using System;
using System.Drawing;
using System.IO;

using Arction.Wpf.SemibindableCharting.OverlayElements;

namespace Arction.Wpf.SemibindableCharting
{
	#region TrialNag

	/// <summary>
	/// Trial nag
	/// </summary>
	internal class TrialNag
	{
		const byte cbMaxAlpha = 150;
		/// <summary>
		/// Length of one drift cycle: 400 * 25 = 10000 ms.
		/// </summary>
		const long clAnimCycleDurMs = 400 * 25;

		LightningChartUltimate m_chart;
		PointInt m_pnLocationTarget = new PointInt(0, 0);
		PointInt m_pnLocationStart = new PointInt(0, 0);

		internal OverlayLabel m_label;

		/// <summary>
		/// Clock value at which the current cycle began. It starts at 0, so the first update with a
		/// clock past 10000 rolls a new cycle.
		/// </summary>
		long m_lCycleStartMs;
		System.Random m_randomizer = new Random();
		double m_dStartAngle;
		double m_dTargetAngle;

		Color m_textBaseColor = Color.Black;

		internal TrialNag(LightningChartUltimate chart, string text, Color textColor)
		{

			m_chart = chart;

			if (m_label != null)
			{
				if (m_chart.IsValidRef())
					m_chart.DisposeFillDrawData(m_label.m_fill);

				m_label.Dispose();
			}

			m_label = new OverlayLabel((IChartNode)null);
			m_label.m_textStyle.m_enumHorizAlign = AlignmentHorizontal.Center;
			m_label.m_textStyle.m_enumVertAlign = AlignmentVertical.Center;
            if (m_label.m_textStyle.m_font != null) m_label.m_textStyle.m_font.Dispose();
            // The label's existing font is disposed before it is replaced by one from
            // DefaultFonts.
            m_label.m_textStyle.m_font = DefaultFonts.Create(FontUsage.TrialNag);

			m_label.m_fill.m_color = Color.Transparent;
			m_label.m_fill.m_enumGradientFillType = GradientFill.Solid;
			
			m_label.m_strText = text;
			if (m_label.m_size != null) m_label.m_size.Dispose();
			m_label.m_size = new SizeFloatXY(550, 200);

			m_label.m_shadow.Visible = false;

			m_label.m_pnAnchor.m_fX = 0.5f;
            m_label.m_pnAnchor.m_fY = 0.5f;
			m_label.m_dAngle = 0;

			m_label.m_textStyle.m_color = textColor;
			m_label.m_textStyle.m_shadow.m_color = Color.FromArgb(120, Color.Black);
			m_label.m_textStyle.m_shadow.m_style = TextShadowStyle.DropShadow;
		}

		~TrialNag ()
		{
			Dispose(false);
		}


		public void Dispose()
		{
			Dispose(true);
		}


		/// <summary>
		/// Only a disposing call releases the label; the finalizer path just clears the references.
		/// </summary>
		protected void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (m_label != null)
					m_label.Dispose();
			}

			m_label = null;
			m_chart = null;

			m_chart = null;
			m_randomizer = null;
		}

		/// <summary>
		/// Picks start and target points inside the current client width and height, and
		/// whole-number angles from -45 to 44. It then places the label at the start point with
		/// alpha 0, so each cycle begins invisible.
		/// </summary>
		private void CalculateNewTrialNagCycle(long timeMs)
		{
			int iWidth = m_chart.m_iClientSizeW;
			int iHeight = m_chart.m_iClientSizeH;

			m_dStartAngle = m_randomizer.Next(-45, 45);
			m_dTargetAngle = m_randomizer.Next(-45, 45);

			m_pnLocationStart = new PointInt((int) (m_randomizer.NextDouble() * iWidth), (int) (m_randomizer.NextDouble() * iHeight));
            m_pnLocationTarget = new PointInt((int)(m_randomizer.NextDouble() * iWidth), (int)(m_randomizer.NextDouble() * iHeight));

            int iCol = m_randomizer.Next(0, DefaultColors.Series.Length - 1);

            m_textBaseColor = DefaultColors.Series[iCol];

            m_label.m_textStyle.m_color = Color.FromArgb(0, m_textBaseColor);

			m_label.m_dAngle = m_dStartAngle;
			m_label.m_pnAnchor.m_fX = (float) m_randomizer.NextDouble();
			m_label.m_pnAnchor.m_fY = (float) m_randomizer.NextDouble();

			m_label.m_pnLocation.m_fX = m_pnLocationStart.X;
			m_label.m_pnLocation.m_fY = m_pnLocationStart.Y;

			m_lCycleStartMs = timeMs;
		}

		internal void UpdateAnimPosition(long timeMs)
		{
			// Fraction of the cycle that has elapsed; for example, 2500 ms in gives 0.25.
			double dRatio = ((timeMs - m_lCycleStartMs) / ((double) clAnimCycleDurMs));

			if (dRatio > 1)
			{
				CalculateNewTrialNagCycle(timeMs);
				return;
			}

			// Linear interpolation: a start X of 100, a target X of 300 and a ratio of 0.25 give
			// 150.
			int iX = MathRoutines.RoundToInt((m_pnLocationTarget.X - m_pnLocationStart.X) * dRatio) + m_pnLocationStart.X;
			int iY = MathRoutines.RoundToInt((m_pnLocationTarget.Y - m_pnLocationStart.Y) * dRatio) + m_pnLocationStart.Y;

			m_label.m_pnLocation.SetValues(iX, iY);

			//fade in & fade out as the text moves around

            if (dRatio <= 0.5)
			    m_label.m_textStyle.m_color = Color.FromArgb((int) (dRatio * cbMaxAlpha), m_textBaseColor);
            else
			    m_label.m_textStyle.m_color = Color.FromArgb((int) ((1 - dRatio) * cbMaxAlpha), m_textBaseColor);

			// The angle is interpolated the same way as the position. The alpha set just above
			// peaks at 0.5 * 150 = 75 at mid-cycle and is 37 at ratios of 0.25 and 0.75.
			m_label.m_dAngle = (m_dTargetAngle - m_dStartAngle) * dRatio + m_dStartAngle;
		}

	}

	#endregion
}
