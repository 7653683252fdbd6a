namespace Arction.WinForms.Charting
{
    using System;
    using System.Linq;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows.Forms;
    using System.Drawing;
    using System.Drawing.Design;
    using Arction.WinForms.Charting;
    using Arction.WinForms.Charting.Axes;
	using Arction.WinForms.Charting.Views.View3D;
	using Arction.WinForms.Charting.Views.ViewPolar;
	using Arction.WinForms.Charting.SeriesXY;
	using Arction.WinForms.Charting.SeriesPolar;
	using System.Windows;
using System.ComponentModel.Composition;
using System.Xml.Serialization;
    using Arction.WinForms.Charting.Annotations;
    using Arction.RenderingEngine;
    using Arction.RenderingDefinitions;

	using A = Arction.WinForms.Charting;
	
    public sealed partial class LightningChartUltimate : IChartNode
    {
		/// <summary>
		/// Generates LinearFillStyles for the specified view3D and axes, and returns the generated list of LinearFillStyles.
		/// </summary>
		/// <param name="startX">start of x</param>
		/// <param name="startZ">start of z</param>
		/// <param name="lengthX">length on x</param>
		/// <param name="lengthZ">length from z</param>
		/// <param name="gridStepX">x grid step</param>
		/// <param name="gridStepZ">z grid step</param>
		/// <param name="wireframeType">wireframe type</param>
		/// <param name="palette">the palette to use as color mapping</param>
		/// <param name="iPaletteIndex">palette index to select from</param>
		/// <param name="ls">ls style</param>
		/// <param name="bGradientFill">whether if the colors in the list for one grid line are gradient</param>
		/// <returns>List of LinearFillStyles</returns>
		private List<global::A.CL> GenerateWireLinearFills(float startX, float startZ, float lengthX, float lengthZ,
									float gridStepX, float gridStepZ,
									SurfaceWireframeType3D wireframeType,
									List<PaletteStep> palette,
									int iPaletteIndex,
									LineStyle ls,
									bool bGradientFill)
		{
			//Create the list of fill styles for wire from row grid steps
			List<global::A.CL> cListFills_a = new List<global::A.CL>();
								
			//Use user palette color (from chart palettes) for wireframe coloring
			Color color1 = palette[iPaletteIndex].m_color;

			//Prev color of palette from color1
			Color color2 = 1 <= iPaletteIndex ? palette[iPaletteIndex - 1].m_color : color1;

			//Wireframe
			if (wireframeType == SurfaceWireframeType3D.Wireframe)
			{
				//Wireframe only, no gradient
				bGradientFill = false;

				//No palette color, only wireframe color
				color1 = ls.m_color;
			}
			//Wireframe colored with palette
			else if (wireframeType == SurfaceWireframeType3D.WireframePalettedByY || wireframeType == SurfaceWireframeType3D.WireframePalettedByValue)
			{
				//Set palette color for line
				ls.m_color = color1;
			}

			//Points for grid (always 2 points for every grid)
			PointFloat[] gridPoints = new PointFloat[2];
			
			//Gradient counter
			double iSegment = 0;
			double segmentCount = lengthX / gridStepX;

			//Create lines on x axes
			for (float z = startZ; z < startZ + lengthZ; z += gridStepZ)
			{
				//Calculate gradient over x
				if (bGradientFill)
				{
					//Gradient counter
					iSegment = 0;

					// The gradient row stops one unit short of startX + lengthX, unlike the single
					// line drawn without a gradient, which reaches the full length.
					for (float x = startX; x < startX + lengthX - 1; x += gridStepX)
					{
						// Pulls a last segment that would overrun back so it ends exactly at
						// startX + lengthX - 1. For example, with startX 0, lengthX 10 and step 4,
						// the segments are 0–4, 4–8 and 5–9, so the last one overlaps the one
						// before.
						if (startX + lengthX - 1 < x + gridStepX)
							x = startX + lengthX - gridStepX - 1;

						// The fraction is a percentage from 0 to 100. With lengthX 10 and step 2
						// it runs 0, 20, 40, 60, 80, so color1 is never fully reached. iSegment is
						// reset for each row, so every row repeats the same gradient.
						double fraction = 100.0 * iSegment / segmentCount;

						//Create points
						gridPoints[0] = new PointFloat(x, z);
						gridPoints[1] = new PointFloat(x + gridStepX, z);
													
						// Each segment gets its own LineStyle carrying its gradient colour; the
						// other appearance fields are copied from ls.
						LineStyle lsTemp = new LineStyle(null);
						lsTemp.m_color = ExtensionsClass.CalculateGradient(color2, color1, fraction);
						lsTemp.m_enumAntiAliasing = ls.m_enumAntiAliasing;
						lsTemp.KO = ls.KO;
						lsTemp.m_enumPattern = ls.m_enumPattern;
						lsTemp.m_fWidth = ls.m_fWidth;
						lsTemp.m_iPatternScale = ls.m_iPatternScale;
	
						cListFills_a.Add(GN.SB(gridPoints, true, lsTemp, false));
						lsTemp.Dispose();
												
						iSegment++;
					}
				}
				else
				{
					//Create points
					gridPoints[0] = new PointFloat(startX, z);
					gridPoints[1] = new PointFloat(startX + lengthX, z);
											
					//Create linear fill
					cListFills_a.Add(GN.SB(gridPoints, true, ls, false));
				}
			}
			
			//Gradient counter
			iSegment = 0;
			// The z lines are also spread over lengthX / gridStepX, because their colour steps
			// across the x columns.
			segmentCount = lengthX / gridStepX;

			//Create lines on z axes
			for (float x = startX; x < startX + lengthX; x += gridStepX)
			{
				//Create points
				gridPoints[0] = new PointFloat(x, startZ);
				gridPoints[1] = new PointFloat(x, startZ + lengthZ);

				//Calculate gradient over z
				if (bGradientFill)
				{
					LineStyle lsTemp = new LineStyle(null);
					lsTemp.m_enumAntiAliasing = ls.m_enumAntiAliasing;
					lsTemp.KO = ls.KO;
					lsTemp.m_enumPattern = ls.m_enumPattern;
					lsTemp.m_fWidth = ls.m_fWidth;
					lsTemp.m_iPatternScale = ls.m_iPatternScale;

					// iSegment is not reset here, so each vertical line is one solid colour that
					// moves along the gradient from column to column.
					double fraction = 100.0 * iSegment / segmentCount;
					lsTemp.m_color = ExtensionsClass.CalculateGradient(color2, color1, fraction);
												
					cListFills_a.Add(GN.SB(gridPoints, true, lsTemp, false));
					lsTemp.Dispose();

					iSegment++;
				}
				else
				{
					//Create linear fill
					cListFills_a.Add(GN.SB(gridPoints, true, ls, false));
				}
			}
			return cListFills_a;
		}

		/// <summary>
		/// Generates 3D projected LinearFillStyles for the specified view3D and axes, and returns the generated list of LinearFillStyles.
		/// </summary>
		/// <returns>List of LinearFillStyles</returns>
		private List<global::A.CL> GenerateWireLinearFillsProj(bool sideX, float startX, float startZ,
									float width, float depth, 
									float subGridStepX, float subGridStepZ)
		{
			//Create the list of fill styles for wire from row grid steps
			List<global::A.CL> cListFills_a = new List<global::A.CL>();

			Color color1 = Color.Red;
			Color color2 = Color.Violet;

			// These are truncated cell counts plus one. For example, width 10 with step 3 gives
			// (int)4.33 = 4, matching x = 0, 3, 6, 9.
			float lengthX = (int)(((float)width / subGridStepX) + 1);
			float lengthZ = (int)(((float)depth / subGridStepZ) + 1);
			// Math.Max keeps the buffer at least one point long even when a count is zero or
			// negative.
			int len = (int)(Math.Max(1, lengthX) * Math.Max(1, lengthZ));

			PointFloat[] pointsPalettedSpec = new PointFloat[len];
			Color[] pointColorsPalettedSpec = new Color[len];

			int count = 0;

			if (sideX)
			{
				// Splits the depth into QB.Length - 1 equal bands, one per pair of neighbouring QB
				// colours. Indexing QB[count2 + 1] needs QB to have at least two entries.
				float minorLength = depth / (QB.Length - 1);

				//Create wires in Z plane
				for (float x = 0; x < width; x += subGridStepX)
				{
					float begin = 0;
					int count2 = 0;
					for (float z = 0; z < depth - subGridStepZ / 2; z += subGridStepZ)
					{
						// Moves on to the next band once z passes the end of the current one.
						if (begin + minorLength < z)
						{
							begin += minorLength;
							count2++;
						}

						// This is the position inside the current band as a percentage. For
						// example, with depth 90 and four QB colours each band is 30 deep, so z 45
						// is in band 1 at 50.
						double fraction = (double)((z - begin) / minorLength) * 100.0;
						color1 = QB[count2];
						color2 = QB[count2 + 1];
						pointColorsPalettedSpec[count] = ExtensionsClass.CalculateGradient(color1, color2, fraction);

						// The half-step offsets put each dot at the centre of its grid cell.
						pointsPalettedSpec[count++] = new PointFloat(startX + x + (subGridStepX / 2), startZ + z + subGridStepZ / 2);
					}
				}
			}
			else
			{
				// Same banding as above, but across the width.
				float minorLength = width / (QB.Length - 1);

				//Create wires in X plane
				for (float z = depth; z > 0 + subGridStepZ / 2; z -= subGridStepZ)
				{
					float begin = 0;
					int count2 = 0;
					for (float x = 0; x < width; x += subGridStepX)
					{
						if (begin + minorLength < x)
						{
							begin += minorLength;
							count2++;
						}

						double fraction = (double)((x - begin) / minorLength) * 100.0;
						color1 = QB[count2];
						color2 = QB[count2 + 1];
						pointColorsPalettedSpec[count] = ExtensionsClass.CalculateGradient(color1, color2, fraction);

						pointsPalettedSpec[count++] = new PointFloat(startX + x + subGridStepX / 2, startZ + z - subGridStepZ / 2);
					}
				}
			}

			// All the dots go into a single fill.
			cListFills_a.Add(GN.OC(pointsPalettedSpec, pointColorsPalettedSpec));
			
			return cListFills_a;
		}

		/// <summary>
		/// Generates surface LinearFillStyles for 3D surface chart, and returns the generated list of LinearFillStyles.
		/// </summary>
		/// <returns>List of LinearFillStyles</returns>
		private List<global::A.CL> GenerateSurfaceLinearFills(bool sideX,
									float startXCoordinate, float startZCoordinate,
									float subGridStepX, float subGridStepZ, 
									float lengthX, float lengthZ,
									SurfaceWireframeType3D wireframeType,
									Color wireframeColor,
									List<PaletteStep> palette,
									int iPaletteIndex,
									bool bGradientFill,
									bool bPalettedByX)
		{
			//Create the list of fill styles for surface dots
			List<global::A.CL> cListFills_a = new List<global::A.CL>();

			//Palette
			Color color1 = palette[iPaletteIndex].m_color;

			//Palette
			Color color2 = 1 <= iPaletteIndex ? palette[iPaletteIndex - 1].m_color : color1;

			// These counts are used both to size the buffers and as the gradient divisor.
			float countX = (int)(((float)lengthX / subGridStepX) + 1);
			float countZ = (int)(((float)lengthZ / subGridStepZ) + 1);

			int len = (int)(Math.Max(1, countX) * Math.Max(1, countZ));
			// Only DotsPalettedByY shades rows with a gradient; the other types use one colour.
			if (wireframeType != SurfaceWireframeType3D.DotsPalettedByY)
			{
				bGradientFill = false;
			}

			PointFloat[] pointsPalettedSpec = new PointFloat[len];
			Color[] pointColorsPalettedSpec = new Color[len];

			Color color3 = color1;

			//Only wire color
			if (wireframeType == SurfaceWireframeType3D.Dots)
			{
				// Plain Dots ignores the palette and uses only the wireframe colour.
				color3 = wireframeColor;
			}
			
			//Gradient
			double gradient = 0;
			int count = 0;

			// The loop runs from lengthX down to 0 inclusive. With lengthX 10 and step 2 that is 6
			// rows, equal to countX, with fractions 0, 16.7 … 83.3.
			if (sideX)
			{				
				//Start from back to front
				for (float x = lengthX; x >= 0; x -= subGridStepX)
				{
					//Color gradient
					if (bGradientFill)
					{
						double fraction = 100.0 * gradient / countX;
						color3 = ExtensionsClass.CalculateGradient(color2, color1, fraction);

						gradient++;
					}

					for (float z = 0; z < lengthZ; z += subGridStepZ)
					{
						pointColorsPalettedSpec[count] = color3;
						pointsPalettedSpec[count++] = new PointFloat(startXCoordinate + x + (subGridStepX / 2), startZCoordinate + z + subGridStepZ / 2);
					}
				}
			}
			//From the back to the front
			else if (bPalettedByX)
			{
				for (float z = 0; z < lengthZ; z += subGridStepZ)
				{	
					//Color gradient
					if (bGradientFill)
					{
						double fraction = 100.0 * gradient / countZ;
						color3 = ExtensionsClass.CalculateGradient(color2, color1, fraction);

						gradient++;
					}

					for (float x = 0; x < lengthX; x += subGridStepX)
					{
						pointColorsPalettedSpec[count] = color3;
						pointsPalettedSpec[count++] = new PointFloat(startXCoordinate + x + subGridStepX / 2, startZCoordinate + z + subGridStepZ / 2);
					}
				}
			}
			else
			{
				//Start from back to front
				for (float z = lengthZ; z > 0 + subGridStepZ / 2; z -= subGridStepZ)
				{
					//Color gradient
					if (bGradientFill)
					{
						double fraction = 100.0 * gradient / countZ;
						color3 = ExtensionsClass.CalculateGradient(color2, color1, fraction);

						gradient++;
					}
						
					for (float x = 0; x < lengthX; x += subGridStepX)
					{
						pointColorsPalettedSpec[count] = color3;
						pointsPalettedSpec[count++] = new PointFloat(startXCoordinate + x + subGridStepX / 2, startZCoordinate + z - subGridStepZ / 2);
					}
				}
			}
			cListFills_a.Add(GN.OC(pointsPalettedSpec, pointColorsPalettedSpec));
	
			return cListFills_a;
		}

		/// <summary>
		/// Internal helper method to edit two fills for legend fill background.
		/// </summary>
		/// <param name="fillStyle">Fill style enumeration.</param>
		/// <param name="rcOrg">Fill rectangle.</param>
		/// <param name="fill">Fill.</param>
		/// <param name="rc">Rectangle.</param>
		private void EditLegendFillsForSurfaceFillStyle(SurfaceFillStyle fillStyle, RectangleF rcOrg, Fill fill, RectangleF rc)
		{
			if (fillStyle == SurfaceFillStyle.FromSurfacePoints)
			{
				// Splits the legend rectangle into QB.Length - 1 equal bands. For example, a
				// height of 120 with four colours gives three bands of 40.
				float stepY = rcOrg.Height / (QB.Length - 1);
				float y = rcOrg.Y;
				for (int i = 0; i < QB.Length - 1; i++)
				{
					RectangleF rcNew = new RectangleF(rcOrg.X, y, rcOrg.Width, stepY);

					// Each band blends from QB[i] to QB[i + 1]. The passed fill is changed in
					// place and keeps the last band's colours after the call.
					fill.m_color = QB[i + 1];
					fill.m_colorGradient = QB[i];
					CCD(rcNew, fill, true);

					y += stepY;
				}
			}
			else
				CCD(rcOrg, fill, true);
		}
	}
}
