/*
 * Computes where a surface legend box places its title and color scale, and how large the box must
 * be, returning all three through the ref points. The layout picks a horizontal or vertical scale.
 * Title position, checkboxes and value labels then shift the offsets within that branch.
 */
using System;
using System.Windows;
using System.Windows.Controls;
namespace Arction.WPF.LightningChartUltimate
{
	/// <summary>
	/// LightningChartUltimate is high-performance primary charting component.
	/// </summary>
	public sealed partial class LightningChartUltimate : ContentControl, IChartNode
	{
		/// <summary>
		/// On every path the three ref points are overwritten without being read, and boxSize is
		/// always assigned.
		/// </summary>
		private void RPC(Arction.WPF.LightningChartUltimate.Views.LegendBoxBase legendBox, Arction.WPF.LightningChartUltimate.Views.LegendBoxSurfaces surfaceLegend, int titleWidth, int titleHeight, int extraWidth, int extraHeight, int itemSpacing, int boxHeight, int firstLabelWidth, int lastLabelWidth, int lastLabelHeight, int firstLabelHeight, int boxWidth, int availableHeight, bool showValueLabels, System.Drawing.Font font, int margin, LightningChartUltimate.YC layoutData, ref PointInt titleLocation, ref PointInt scaleLocation, ref PointInt boxSize)
		{
			LegendBoxLayout layout = legendBox.m_layout;
			int scaleThickness;
			int scaleLength;
			// Layout value 0 and HorizontalRowSpan share the horizontal branch, where Dim1 is the
			// scale's length and Dim2 its thickness.
			if ((int)layout == 0 || layout == LegendBoxLayout.HorizontalRowSpan)
			{
				scaleThickness = surfaceLegend.m_iScaleSizeDim2;
				scaleLength = surfaceLegend.m_iScaleSizeDim1;
				if (surfaceLegend.m_surfaceScaleTitlePosition == SurfaceLegendBoxTitlePosition.Top)
				{
					titleLocation = new PointInt(8, 8);
					scaleLocation = new PointInt(8, 12);
					scaleLocation.Y = scaleLocation.Y + titleHeight;
				}
				else
				{
					// The scale starts right of the title, plus half the first label's width, so a
					// label centered on the scale's start stays inside the box.
					titleLocation = new PointInt(4, availableHeight - 4);
					scaleLocation = new PointInt(4 + titleWidth + 4 + firstLabelWidth / 2, 8);
				}
				if (showValueLabels)
				{
					if (legendBox.m_bShowCheckboxes)
					{
						// The shift is the larger of the checkbox room and the half-label room: a
						// 20-wide label (half 10) gives 19, while a 40-wide label gives 20 + 4 =
						// 24.
						if (firstLabelWidth / 2 < 15)
						{
							titleLocation.X = titleLocation.X + 19;
							scaleLocation.X = scaleLocation.X + 19;
						}
						else
						{
							titleLocation.X = titleLocation.X + (firstLabelWidth / 2 + 4);
							scaleLocation.X = scaleLocation.X + (firstLabelWidth / 2 + 4);
						}
					}
					else
					{
						titleLocation.X = titleLocation.X + (firstLabelWidth / 2 + 4);
						scaleLocation.X = scaleLocation.X + (firstLabelWidth / 2 + 4);
					}
					// Half the last label's width is added so a label centered on the scale's end
					// also fits.
					boxSize = new PointInt(scaleLocation.X + scaleLength + margin + lastLabelWidth / 2 + 4, scaleLocation.Y + scaleThickness + 4 + margin);
				}
				else
				{
					if (legendBox.m_bShowCheckboxes)
					{
						titleLocation.X = titleLocation.X + 19;
						scaleLocation.X = scaleLocation.X + 19;
					}
					boxSize = new PointInt(scaleLocation.X + scaleLength + 4 + margin, scaleLocation.Y + scaleThickness + 4 + margin);
				}
			}
			else
			{
				int verticalScaleLength = surfaceLegend.m_iScaleSizeDim1;
				int verticalScaleThickness = surfaceLegend.m_iScaleSizeDim2;
				if (surfaceLegend.m_surfaceScaleTitlePosition == SurfaceLegendBoxTitlePosition.Top)
				{
					titleLocation = new PointInt(4, 12);
					scaleLocation = new PointInt(4, 12);
					// The scale drops by half the first label's height when that exceeds the title
					// height and labels are shown; otherwise it drops by the title height.
					if (titleHeight < firstLabelHeight / 2 && showValueLabels.Equals(true))
					{
						scaleLocation.Y = scaleLocation.Y + firstLabelHeight / 2;
					}
					else
					{
						scaleLocation.Y = scaleLocation.Y + titleHeight;
					}
					if (legendBox.m_bShowCheckboxes)
					{
						titleLocation.X = titleLocation.X + 23;
						scaleLocation.X = scaleLocation.X + 23;
					}
				}
				else
				{
					titleLocation = new PointInt(8 + titleWidth / 2, 0);
					scaleLocation = new PointInt(4, 8);
					if (legendBox.m_bShowCheckboxes)
					{
						if (15 < titleWidth)
						{
							scaleLocation.X = scaleLocation.X + (titleWidth + 8);
						}
						else
						{
							scaleLocation.X = scaleLocation.X + 23;
						}
					}
					else
					{
						scaleLocation.X = scaleLocation.X + (titleWidth + 8);
					}
					// A scale shorter than the title moves down by the difference, then is clamped
					// to at least half the box height. For example, title 30, length 20, start 8
					// gives 18; with boxHeight 50 it becomes 25, and the title Y becomes 45.
					if (verticalScaleLength < titleHeight)
					{
						scaleLocation.Y = scaleLocation.Y + (titleHeight - verticalScaleLength);
					}
					if (scaleLocation.Y < boxHeight / 2)
					{
						scaleLocation.Y = boxHeight / 2;
					}
					titleLocation.Y = scaleLocation.Y + verticalScaleLength;
				}
				if (showValueLabels)
				{
					// Half the last label's height is added for the label centered on the scale's
					// end.
					boxSize = new PointInt(scaleLocation.X + verticalScaleThickness + margin + 4, scaleLocation.Y + verticalScaleLength + margin + 4 + lastLabelHeight / 2);
				}
				else
				{
					boxSize = new PointInt(scaleLocation.X + verticalScaleThickness + margin + 4, scaleLocation.Y + verticalScaleLength + 4 + margin);
				}
			}
		}
	}
}
