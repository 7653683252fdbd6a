/*
 * Builds and issues the drawing work for parts of the XY view. NMD turns an X axis title into a
 * text draw item plus its shadow items. OMD walks the polygon series and fills, borders and titles
 * the ones assigned to one X axis. RMD draws the cached shapes of line collections for one buffer
 * index. Both series loops reset the clip to the caller's rectangle per series, narrow it to the Y
 * axis segment in stacked or segmented layouts, and wrap clip areas built by PMD around their
 * drawing. OMD hands polygon titles to the auto label locator or queues them in m_viewXY.QCC, and
 * QMD later draws one queued title with its shadows; SMD fills a point array that TMD has trimmed
 * to the margin rectangle.
 */
using System;
using Arction.Wpf;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Threading;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Documents;
using Arction.RenderingDefinitions;
using SP4A = global::A;
using Arction.Wpf.SemibindableCharting.Axes;
using Arction.Wpf.SemibindableCharting.SeriesXY;
using Arction.Wpf.SemibindableCharting.Titles;
using Arction.Wpf.SemibindableCharting.Views.ViewXY;
using Arction.Wpf.SemibindableCharting.EventMarkers;
using System.Xaml;

namespace Arction.Wpf.SemibindableCharting
{
	public sealed partial class LightningChartUltimate : ContentControl, System.Windows.IWeakEventListener, Arction.Wpf.SemibindableCharting.IChartNode, SP4A.A, System.IDisposable
	{
		//
		//===========================================================================
		//  Graph drawing
		//===========================================================================
		//
		#region Graph drawing

		//
		//=====================================================
		//  X axis title drawing:
		//  - build the title text item and add it with its shadow to the list
		//=====================================================
		//
		private Arction.RenderingDefinitions.BatchTextDrawItem NMD(Axes.AxisX axisX, Titles.AxisXTitle title, float axisCoord, ref System.Collections.Generic.List<global::Arction.RenderingDefinitions.BatchTextDrawItem> items, bool includeBorder = false)
		{
			// The anchor comes from axisCoord plus the vertical alignment, and from the view
			// margins or an aligned axis value. Example: Bottom, axisCoord 400,
			// m_iDistanceFromAxis 5 gives titleY = 406. With includeBorder and an Outer border 2
			// wide it becomes 408, and the location Y is then (int)(408 + 0.5) = 408.
			float titleY;
			int titleX;
			global::Arction.RenderingDefinitions.Alignment vertAlign;
			if( title.m_enumVertAlign == Titles.XAxisTitleAlignmentVertical.Bottom )
			{
				//  Bottom
				titleY = axisCoord + title.m_iDistanceFromAxis + 1.0f;
				// Bottom placement pairs with Far vertical alignment and Top with Near, so the
				// text stays on the side of the anchor away from the axis line.
				vertAlign = global::Arction.RenderingDefinitions.Alignment.Far;
				// The border width is added only when includeBorder is true, a border exists and
				// its style is Outer; other border styles leave the anchor unchanged.
				if( includeBorder ) if( title.m_border != null) if (title.m_border.m_style == Titles.BorderType.Outer) titleY += title.m_border.m_fWidth;
			} else if( title.m_enumVertAlign == Titles.XAxisTitleAlignmentVertical.Center )
			{
				//  Center
				titleY = axisCoord;
				vertAlign = global::Arction.RenderingDefinitions.Alignment.Center;
			} else
			{
				//  Top 
				titleY = axisCoord - title.m_iDistanceFromAxis - 1.0f;
				vertAlign = global::Arction.RenderingDefinitions.Alignment.Near;
				if( includeBorder ) if( title.m_border != null ) if (title.m_border.m_style == Titles.BorderType.Outer) titleY -= title.m_border.m_fWidth;
			}
			global::Arction.RenderingDefinitions.Alignment horizAlign;
			// Left anchors one pixel inside the left margin and Right one pixel inside KS minus
			// the right margin. Center takes the midpoint between those two edges. Any other
			// alignment uses the axis position of m_dAlignToValue.
			if( title.m_enumHorizAlign == Titles.XAxisTitleAlignmentHorizontal.Left )
			{
				//  Left
				titleX = m_viewXY.m_iMarginLeft + 1;
				horizAlign = global::Arction.RenderingDefinitions.Alignment.Far;
				if( includeBorder ) if( title.m_border != null) if (title.m_border.m_style == Titles.BorderType.Outer) titleX += (int)title.m_border.m_fWidth;
			} else if( title.m_enumHorizAlign == Titles.XAxisTitleAlignmentHorizontal.Center )
			{
				//  Center 
				titleX = (m_viewXY.m_iMarginLeft + this.KS - m_viewXY.m_iMarginRight) / 2;
				horizAlign = global::Arction.RenderingDefinitions.Alignment.Center;
			} else if( title.m_enumHorizAlign == Titles.XAxisTitleAlignmentHorizontal.Right )
			{
				//  Right
				titleX = this.KS - m_viewXY.m_iMarginRight - 1;
				horizAlign = global::Arction.RenderingDefinitions.Alignment.Near;
				if( includeBorder ) if( title.m_border != null ) if (title.m_border.m_style == Titles.BorderType.Outer)titleX -= (int)title.m_border.m_fWidth;
			}
			else
			{
				// Fallback for every horizontal alignment not tested above: the value is converted
				// to a coordinate on this X axis and truncated to int.
				titleX = (int)axisX.ValueToCoord(title.m_dAlignToValue, true);
				horizAlign = global::Arction.RenderingDefinitions.Alignment.Center;
			}
			// Adding 0.5 before the cast rounds non-negative Y values to the nearest pixel; X is
			// already an int.
			global::Arction.RenderingDefinitions.PointFloat location = new global::Arction.RenderingDefinitions.PointFloat(titleX, (int)(titleY + 0.5f));
			// When title.LB is set, WMD replaces the computed location and may rewrite both
			// alignments through ref, so the anchor computed above is discarded.
			if (title.LB)
			{
				location = this.WMD(title, ref vertAlign, ref horizAlign);
			}

			global::Arction.RenderingDefinitions.BatchTextDrawItem item = new Arction.RenderingDefinitions.BatchTextDrawItem(title, title, title.m_strTitleText, location, title.m_font.m_fontWinforms, title.m_color, horizAlign, vertAlign, title.m_dAngle, ref title.XDB );
			// Only the title that is currently m_viewXY.VUB.Item gets the MHD colour, and only if
			// its highlight mode is not None.
			if (title == m_viewXY.VUB.Item)
			{
				if( title.m_mouseHighlight != Titles.MouseOverHighlight.None ) item.m_color = MHD(title);
			}
			// The TV measurement uses the title's unscaled font and is kept on the item alongside
			// the ref XDB rectangle.
			System.Drawing.RectangleF measuredRect = (System.Drawing.RectangleF)this.TV.Invoke(title.m_strTitleText, title.m_font.m_fontWinforms);
			item.m_rectFTextMeasured = measuredRect;
			// The shadow items from RAE are appended before the title item, so they precede it in
			// the list; the returned item is also the one in the list.
			items.AddRange(title.m_shadow.RAE(item));
			items.Add(item);
			return item;			
		}//  NMD
		//
		//=====================================================
		//  Polygon drawing with titles
		//=====================================================
		//
		private void OMD(Axes.AxisX axisX, SP4A.FC reason, double xMin, double xMax, int drawIndex, System.Drawing.Rectangle clipRect)
		{
			//  First clear list to make sure
			//  there won't appear titles that should no be there
			//  and also to make sure that title is not the drawing object twice

			//  If reason is that axes are being painted...
			if( reason == SP4A.FC.I)
			{
				// The clear runs before the series count check, so QCC is emptied on an FC.I pass
				// even when there are no polygon series.
				m_viewXY.QCC.Clear();
			}
			// A null series list counts as zero and returns early, before any clip is set.
			int seriesCount;
			if( m_viewXY.m_listPolygonSeries != null )
			{
				seriesCount = m_viewXY.m_listPolygonSeries.Count;
			} else
			{
				seriesCount = 0;
			}
			if( seriesCount < 1) return;

			// fullClip keeps the caller's rectangle because clipRect is reassigned for each series
			// below.
			this.QAB.YB(clipRect);
			System.Drawing.Rectangle fullClip = new System.Drawing.Rectangle( clipRect.Location, clipRect.Size );
			// Layered is the default when no axis layout object exists; only Stacked and Segmented
			// layouts narrow the clip further down.
			Axes.YAxesLayout yAxesLayout = Axes.YAxesLayout.Layered;
			if (m_viewXY.m_axisLayout != null) yAxesLayout = m_viewXY.m_axisLayout.m_YAxesLayout;

			//  Iterate through all Polygon series
			for( int seriesIndex = 0; seriesIndex < seriesCount; seriesIndex++)
			{
				Arction.Wpf.SemibindableCharting.SeriesXY.PolygonSeries series= m_viewXY.m_listPolygonSeries[ seriesIndex ];
				// Series with a negative axis index are skipped silently. An axis assignment that
				// ZRE or ASE rejects throws and ends drawing for all remaining series.
				if( series.m_iAssignXAxisIndex < 0 || series.m_iAssignYAxisIndex < 0 ) continue;
				if( !series.FWD ( m_viewXY ) ) series.XDC ( m_viewXY );
				if( !m_viewXY.ZRE(series) ) throw new ChartException( this , MessageType.InvalidAxisIndexForSeries, "Qh4a", false );
				if( !m_viewXY.ASE(series) ) throw new ChartException( this , MessageType.InvalidAxisIndexForSeries, "Qh4a", false );
				//  Safe...
				if (series.MB == null) continue;
				if (series.NB== null) continue;

				//  If reason is that axes are being painted...
				if( reason == SP4A.FC.I)
				{
					//  Process only if it's behind other series
					if( !series.m_bBehind ) continue;
				} else
				{
					//  Process only if it's Not behind other series
					if( series.m_bBehind ) continue;
				}

				//  Visible
				if( !series.m_bVisible )
				{
					//  Just make sure that possible locator data is removed
					m_viewXY.m_autoLabelLocator.OOE ( series.m_title );
					continue;
				}
				// HWD can set excluded. Together with the MB check, this limits one call to series
				// that are drawn against the given axisX.
				bool excluded = false;
				series.HWD( ref excluded );
				if( series.MB != axisX || excluded ) continue;

				//  If polygon is limited Y axis range to stack segment
				AxisY axisY= series.NB;
				float segmentTop;
				float segmentHeight;
				// Resetting to fullClip stops a segment clip of the previous series from carrying
				// over to this one.
				clipRect=fullClip;
				axisY.GetGraphSegmentTopAndHeight ( out segmentTop, out segmentHeight );

				if (series.m_bLimitYToStackSegment)
				{
					if (yAxesLayout == YAxesLayout.Stacked || yAxesLayout == YAxesLayout.Segmented)
					{
						// Example: fullClip (50, 20, 700, 500), segmentTop 150, segmentHeight 100
						// gives (50, 150, 700, 100). The intersection cuts away any part of the
						// segment outside fullClip.
						clipRect = new System.Drawing.Rectangle(fullClip.Left, (int)segmentTop, fullClip.Width, (int)segmentHeight);
						clipRect.Intersect(fullClip);
					}
				}

				QAB.YB(clipRect);
				// SGC's result indexes LRB when the title is placed below, so it must be read
				// after IGC has run for this X range.
				series.IGC ( segmentTop, segmentHeight, xMin, xMax, 0, this.m_viewXY.BDC );
				series.K = true;
				int segmentIndex = series.SGC ();
				// When NRB is false, nothing is filled and the title's locator data is removed in
				// the final else branch.
				if( series.NRB )
				{
					//  Polygons are currently stored in LRB
					if (series.BLB != null)
					{
						// PMD can return null, for example when BLB has no entries. The full-area
						// shape covers KS by JS, and the KB, IB, MB, LB sequence is paired with
						// the second KB call made under the same BLB test after the fill.
						SP4A.UC clipShape =PMD(series, xMin, xMax, segmentTop, segmentHeight);

						//  Transparent clip
						System.Drawing.RectangleF rect = new System.Drawing.RectangleF(0, 0, this.KS, this.JS);
	                    var fullArea = this.QAB.VB(rect ,0.0f, System.Drawing.Color.White, System.Drawing.Color.White, 0.0f);

	                    this.QAB.KB();
	                    this.QAB.IB(fullArea);
	                    this.QAB.MB(clipShape);
	                    this.QAB.LB();
					}


					// Filling needs at least one point in PRB. The border shape from SB uses the
					// same points and the current line style, and both shapes are disposed right
					// after HB.
					if (series.PRB!=null && 0 < series.PRB.Length)
					{
						//  Fill
						SP4A.UC fillShape;
						fillShape = new SP4A.UC(SP4A.UC.TC.L);
						fillShape.Q(series.PRB);
						fillShape.J = new System.Drawing.SolidBrush(series.m_fill.m_color);
						this.QAB.HB(fillShape, true);
						
						//  Border
						if (series.m_bBorderVisible)
						{
							var borderShape = this.QAB.SB(series.PRB, false, series.m_lineStyle, true);
							this.QAB.HB(borderShape, true);
							borderShape.Dispose();							
						}


						fillShape.Dispose();
					}
					if (series.BLB != null)
					{
						this.QAB.KB();
					}

					if( series.m_title.m_bVisible )
					{
						// Automatic placement needs both the title's own flag and the locator's
						// global enable flag.
						bool autoPlace = series.m_title.m_bAutoPlacement && m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement;
						Titles.PolygonSeriesTitle title = series.m_title;

						global::Arction.RenderingDefinitions.Alignment alignVert = Alignment.Center;
						global::Arction.RenderingDefinitions.Alignment alignHoriz = Alignment.Center;
						global::Arction.RenderingDefinitions.PointFloat location = new global::Arction.RenderingDefinitions.PointFloat( 0.0f, 0.0f );
						
						// title.m_border is dereferenced without a null test here, unlike in NMD.
						bool bBorderOuter = title.m_border.m_style == Titles.BorderType.Outer;
						float borderWidth = title.m_border.m_fWidth;

						//  This is the actual placement
						float x=0;
						float y=0;
						// x comes from the bounds in LRB[segmentIndex]. Left adds an outer border
						// width, Right subtracts it, Center takes the midpoint and CenterOfGravity
						// uses ORB. Example: Left 100, Width 60, Right alignment with an outer
						// border 2 wide gives x = 158. Both alignments start as Center and no
						// branch changes them, so only the anchor point moves.
						if(series.m_title.m_enumHorizAlign == PolygonTitleAlignmentHorizontal.Left)
						{
							x = series.LRB[segmentIndex].Left;
							if (bBorderOuter) x += borderWidth;
						}						
						else if(series.m_title.m_enumHorizAlign == PolygonTitleAlignmentHorizontal.Right)
						{
							x = series.LRB[segmentIndex].Left + series.LRB[segmentIndex].Width;
							if (bBorderOuter) x -= borderWidth;
						}
						else if(series.m_title.m_enumHorizAlign == PolygonTitleAlignmentHorizontal.Center)
						{
							x = series.LRB[segmentIndex].Left + (series.LRB[segmentIndex].Width)/2;
					
							alignHoriz = Alignment.Center;
						}
						else if(series.m_title.m_enumHorizAlign == PolygonTitleAlignmentHorizontal.CenterOfGravity)
						{
							x = series.ORB.X;
					
							alignHoriz = Alignment.Center;
						}


						// The vertical branches follow the same rule as the horizontal ones, using
						// Top, Height and ORB.Y.
						if(series.m_title.m_enumVertAlign == PolygonTitleAlignmentVertical.Top)
						{
							y = series.LRB[segmentIndex].Top;
							if (bBorderOuter) y += borderWidth;
						}						
						else if(series.m_title.m_enumVertAlign == PolygonTitleAlignmentVertical.Bottom)
						{
							y = series.LRB[segmentIndex].Top + series.LRB[segmentIndex].Height;
							if (bBorderOuter) y -= borderWidth;
						}
						else if(series.m_title.m_enumVertAlign == PolygonTitleAlignmentVertical.Center)
						{
							y = series.LRB[segmentIndex].Top + (series.LRB[segmentIndex].Height)/2;
						
							alignVert = Alignment.Center;
						}
						else if(series.m_title.m_enumVertAlign == PolygonTitleAlignmentVertical.CenterOfGravity)
						{
							y = series.ORB.Y;

							alignVert = Alignment.Center;
						}

						// The user offset is applied after alignment, so it shifts the anchor from
						// whichever edge or centre was chosen.
						x+=title.m_offset.m_iX;
						y+=title.m_offset.m_iY;
						
                        location = new PointFloat(x, y);
                        
						//First set old title font size, in case if title is not to be drawn yet and is clipped
						var font = title.m_font.m_fontWinforms;
						// This measures with the unscaled font only when XDB is empty. QMD empties
						// XDB after drawing, so each draw pass starts from a new measurement.
						if(title.XDB == System.Drawing.Rectangle.Empty) 
                            title.XDB = (System.Drawing.RectangleF)TV.Invoke(title.m_strTitleText, font);

						//  If angle is specified
						if (title.LB)
						{
							// As in NMD, WMD may replace the location and both alignments through
							// ref.
							location = this.WMD(title, ref alignVert, ref alignHoriz);
						}

						//  Scale down font a bit... in WPF this is way too large to be one same size as in WinForms
						var scaledFont = new System.Drawing.Font(font.FontFamily, font.Size * 0.9f, font.Style);

                        // QMD reads the scaled font back from CTB, so shadow and contrast items
                        // are drawn at the same size as the title.
                        title.CTB = scaledFont;

						// XDB is measured again with the 0.9 scaled font (10 pt becomes 9 pt) and
						// overwrites the measurement taken above, before it is passed by ref into
						// the item.
						System.Drawing.RectangleF myBounds = (System.Drawing.RectangleF)TV.Invoke(title.m_strTitleText, scaledFont);
						title.XDB = myBounds;

						var item = new global::Arction.RenderingDefinitions.BatchTextDrawItem(series, title, title.m_strTitleText, location, scaledFont, title.m_color, alignHoriz, alignVert, title.m_dAngle, ref title.XDB );
						item.m_rectFTextMeasured = (System.Drawing.RectangleF)TV.Invoke(title.m_strTitleText, scaledFont);

						// m_rectDraw is an XDB-sized box centred on QBD's point, truncated to
						// ints. Example: centre (200, 100) and XDB 40 by 12 give (180, 94, 40,
						// 12).
						global::Arction.RenderingDefinitions.PointFloat center = QBD ( item, TV );
						System.Drawing.RectangleF rect = new System.Drawing.RectangleF(center.X-title.XDB.Width/2,center.Y-title.XDB.Height/2,
							title.XDB.Width,title.XDB.Height);
						title.m_rectDraw = new System.Drawing.Rectangle( (int)(rect.Left), (int)(rect.Top),(int)(rect.Width), (int)(rect.Height));
						// Titles with LB set are never auto placed. They are queued in QCC like
						// titles without auto placement, while the others are wrapped in SP4A.MK
						// and passed to the locator.
						if( autoPlace && !title.LB)
						{
							m_viewXY.m_autoLabelLocator.JNE ( new SP4A.MK ( item ) );
						} else
						{
							m_viewXY.QCC.Add( item );
						}
					} else
					{
						// A hidden title gets its locator data removed, just as a hidden series
						// does.
						m_viewXY.m_autoLabelLocator.OOE ( series.m_title );
					}
				} else
				{
					m_viewXY.m_autoLabelLocator.OOE ( series.m_title );
				}
			} //  For

		}//  OMD
		//
		//=====================================================
		//  Clip region shape
		//=====================================================
		//
		private SP4A.UC PMD(SeriesXY.SeriesBaseXY series, double xMin, double xMax, float segmentTop, float segmentHeight)
		{
			// Null is returned when there are no clip areas, when either axis reference is
			// missing, or when the array is empty; callers pass that result on unchanged.
			ClipArea[] m_clipRegions = series.BLB;
			if (m_clipRegions == null)
				return null;
			if (series.MB==null)
				return null;
			if (series.NB == null)
				return null;

			int regionCount = m_clipRegions.Length;
			if (regionCount == 0) return null;
			// X ranges are tested against the xMin and xMax parameters, and Y ranges against the
			// assigned Y axis minimum and maximum.
			double dMinimum = series.NB.m_dMinimum;
			double dMaximum = series.NB.m_dMaximum;

			SP4A.UC clipShape = new SP4A.UC(SP4A.UC.TC.K);
			// Each array is sized for two values per region as a worst case; idxX and idxY count
			// how many slots are filled.
			var xValues = new double[regionCount * 2];
			var yValues = new double[regionCount * 2];

			int idxX = 0;
			int idxY = 0;

			//Clip positions only. Add opaque strip merged with graph background for the clipped area.

			double yStart, yEnd;
			// The data area is widened by one pixel on every side so the strips reach past its
			// edges.
			float top = m_viewXY.ADC.Top-1;
			float bottom = m_viewXY.ADC.Bottom+1;
			float left = m_viewXY.ADC.Left-1;
			float right = m_viewXY.ADC.Right+1;

			for (int index = 0; index < regionCount; index++ )
			{
				yStart = m_clipRegions[index].Begin;
				yEnd = m_clipRegions[index].End;
				var direction = m_clipRegions[index].ClipDirection;
				// A region is dropped only when both ends lie on the same outside side; a partly
				// overlapping region is kept whole. Example with xMin 0, xMax 10: (12, 15) is
				// dropped, (-2, 3) is kept and (-5, -1) is dropped. Regions with any other
				// direction are ignored.
				if (direction == global::Arction.Wpf.SemibindableCharting.ClipDirection.X)
				{
					if (yStart < xMin && yEnd < xMin)
					{ }
					else if (yStart > xMax && yEnd > xMax)
					{ }
					else
					{
						xValues[idxX++] = yStart;
						xValues[idxX++] = yEnd;
					}
				}
				else if (direction == global::Arction.Wpf.SemibindableCharting.ClipDirection.Y)
				{
					if (yStart < dMinimum && yEnd < dMinimum)
					{ }
					else if (yStart > dMaximum && yEnd > dMaximum)
					{ }
					else
					{
						yValues[idxY++] = yStart;
						yValues[idxY++] = yEnd;
					}
				}
			}

			// Both counters are always even, so the array holds exactly two corner points per kept
			// region.
			var points = new System.Drawing.PointF[(idxX + idxY) / 2 * 2];
			int pointIndex = 0;

			// The array is trimmed only when some regions were dropped, so GRC receives just the
			// filled values.
			if (idxX > 0)
			{
				//Trim to valid length
				if (idxX != regionCount * 2)
					Array.Resize<double>(ref xValues, idxX);
				var xCoords = series.MB.GRC(xValues, xMin, xMax); //X customized

				for (int index = 0; index < idxX; index += 2)
				{
					float coordMin, coordMax;
					// The pair is ordered so that Begin greater than End, or a reversed axis,
					// still gives min before max. Each X strip spans from top to bottom.
					if (xCoords[index] < xCoords[index + 1])
					{
						coordMin = xCoords[index];
						coordMax = xCoords[index + 1];
					}
					else
					{
						coordMin = xCoords[index + 1];
						coordMax = xCoords[index];
					}

					points[pointIndex++] = new System.Drawing.PointF(coordMin, top);
					points[pointIndex++] = new System.Drawing.PointF(coordMax, bottom);
				}
			}

			if (idxY > 0)
			{
				//Trim to valid length
				if (idxY != regionCount * 2)
					Array.Resize<double>(ref yValues, idxY);
				// Y values are converted within this series' segment, so stacked segments get
				// strips in their own band.
				var yCoords = series.NB.HRC(yValues, segmentTop, segmentHeight, false); //Y customized

				// Each Y strip spans the full width, from left to right, between the ordered pair
				// of Y coordinates.
				for (int index = 0; index < idxY; index += 2)
				{
					float coordMin, coordMax;
					if (yCoords[index] < yCoords[index + 1])
					{
						coordMin = yCoords[index];
						coordMax = yCoords[index + 1];
					}
					else
					{
						coordMin = yCoords[index + 1];
						coordMax = yCoords[index];
					}

					points[pointIndex++] = new System.Drawing.PointF(left, coordMin);
					points[pointIndex++] = new System.Drawing.PointF(right, coordMax);
				}
			}

			// If every region was dropped, an empty point list is still returned inside a shape
			// rather than null.
			clipShape.A = new List<System.Drawing.PointF>(points);
			clipShape.J = new System.Drawing.SolidBrush(System.Drawing.Color.White);
			return clipShape;
		}//  PMD
		//
		//=====================================================
		//  Polygon Title with shadow drawing and hit testing
		//=====================================================
		//
		private void QMD(System.Drawing.Rectangle clipRect, Arction.RenderingDefinitions.BatchTextDrawItem titleItem)
		{
			//  Title drawing and hit testing
			var items = new List<Arction.RenderingDefinitions.BatchTextDrawItem>(9);

			// The item is expected to be one queued by OMD, whose related object is a
			// PolygonSeries.
			Arction.Wpf.SemibindableCharting.SeriesXY.PolygonSeries series = titleItem.m_objectRelated as Arction.Wpf.SemibindableCharting.SeriesXY.PolygonSeries;
			Arction.RenderingDefinitions.PointFloat location = titleItem.m_pnLocation;
			Titles.PolygonSeriesTitle title = series.m_title;
			global::Arction.RenderingDefinitions.Alignment vertAlign = titleItem.m_enumVerticalAlign;
			global::Arction.RenderingDefinitions.Alignment horizAlign = titleItem.m_enumHorizontalAlign;
			System.Drawing.RectangleF titleRect = title.m_rectDraw;
			float x = location.X;
			float y = location.Y;

			// CTB holds the scaled font OMD stored, so every shadow item matches the queued title
			// item.
			System.Drawing.Font font = title.CTB;

			//  Title and it's shadow drawing
            ZMD(titleRect, new PointFloat(0.5f, 0.5f), title.m_fill, false, clipRect, title.m_dAngle, title.m_border.m_style, title.m_border.m_fWidth, title.m_border.m_color1, title.m_border.m_color2);                

            // DropShadow adds one item moved by the shadow offset. Both LB branches produce the
            // same point, because x and y start as the location.
            if (title.m_shadow.m_style == Titles.TextShadowStyle.DropShadow)
			{
				Arction.RenderingDefinitions.PointFloat shadowLocation = new global::Arction.RenderingDefinitions.PointFloat(x + title.m_shadow.m_offset.m_iX, y + title.m_shadow.m_offset.m_iY);
				if (title.LB)
				{
					shadowLocation = new global::Arction.RenderingDefinitions.PointFloat(location.X + title.m_shadow.m_offset.m_iX, location.Y + title.m_shadow.m_offset.m_iY);
				}
				// Shadow items are given an empty reference rectangle instead of the title's XDB.
				System.Drawing.RectangleF shadowRect = (System.Drawing.RectangleF)System.Drawing.Rectangle.Empty;
				Arction.RenderingDefinitions.BatchTextDrawItem shadowItem = new Arction.RenderingDefinitions.BatchTextDrawItem(series, title, title.m_strTitleText, shadowLocation, font, title.m_shadow.m_color, horizAlign, vertAlign, title.m_dAngle, ref shadowRect );
				System.Drawing.RectangleF measuredRect = (System.Drawing.RectangleF)TV.Invoke(title.m_strTitleText, font);
				shadowItem.m_rectFTextMeasured = measuredRect;
				items.Add(shadowItem);
			} else if (title.m_shadow.m_style == Titles.TextShadowStyle.HighContrast)
			{
				// HighContrast surrounds the text with eight copies in the contrast colour, one
				// pixel away in each of the eight neighbouring directions. Together with the title
				// item this fills the list's capacity of nine.
				System.Drawing.RectangleF contrastRect;
				contrastRect = new System.Drawing.RectangleF();
				if (title.LB)
				{
					//  If angle is used X and Y set elsewhere...
					x = location.X;
					y = location.Y;
				}
				int[] offsetsX = new int[8] { 1, 1, 1, 0, -1, -1, -1, 0 };
				int[] offsetsY = new int[8] { -1, 0, 1, 1, 1, 0, -1, -1 };
				for (int index = 0; index < 8; index++)
				{
					Arction.RenderingDefinitions.PointFloat contrastLocation = new global::Arction.RenderingDefinitions.PointFloat(x + offsetsX[index], y + offsetsY[index]);
					Arction.RenderingDefinitions.BatchTextDrawItem contrastItem = new global::Arction.RenderingDefinitions.BatchTextDrawItem(series, title, title.m_strTitleText, contrastLocation,
						font, title.m_shadow.m_contrastColor, horizAlign, vertAlign, title.m_dAngle, ref contrastRect );
					System.Drawing.RectangleF measuredRect = (System.Drawing.RectangleF)TV.Invoke(title.m_strTitleText, font);
					contrastItem.m_rectFTextMeasured = measuredRect;
					items.Add(contrastItem);
				}
			}


			// The title item goes last, after its shadows, and the whole list is handed to QAB.WB
			// in one call.
			items.Add(titleItem);
			QAB.WB(items );

			//  Avoid drawing multiple times
			title.XDB = (System.Drawing.RectangleF)System.Drawing.Rectangle.Empty;

		}//  QMD
		//
		//=====================================================
		//  LineCollection drawing
		//=====================================================
		//
		private void RMD(Axes.AxisX axisX, double xMin, double xMax, int bufferIndex, System.Drawing.RectangleF clipRect, bool behind, bool option)
		{
			//  Safe...
			if(m_viewXY.m_listLineCollections == null) return;

			// A null or empty collection list returns before QAB.YB is called.
			int collectionCount = m_viewXY.m_listLineCollections.Count;
			if( collectionCount < 1) return;

			QAB.YB( clipRect );
			bool skip = false;
			System.Drawing.RectangleF fullClip = new System.Drawing.RectangleF( clipRect.Location, clipRect.Size );
			Axes.YAxesLayout yAxesLayout = Axes.YAxesLayout.Layered;
			if (m_viewXY.m_axisLayout != null) yAxesLayout = m_viewXY.m_axisLayout.m_YAxesLayout;
			//  Draw series
			for( int collectionIndex = 0; collectionIndex < collectionCount; collectionIndex ++)
			{
				Arction.Wpf.SemibindableCharting.SeriesXY.LineCollection collection = m_viewXY.m_listLineCollections[ collectionIndex ];
				// Missing F or H references are rebuilt with XDC before the behind filter, so
				// collections on the other pass are also prepared.
				if( collection.F == null || collection.H == null ) collection.XDC ( m_viewXY );
				if( collection.m_bBehind != behind) continue;
				// An axis assignment that ZRE or ASE rejects throws and ends drawing for all
				// remaining collections.
				if( !m_viewXY.ZRE(collection) ) throw new ChartException( this , MessageType.InvalidAxisIndexForSeries, "HP0Mw", false );
				if( !m_viewXY.ASE(collection) ) throw new ChartException( this , MessageType.InvalidAxisIndexForSeries, "HP0Mw", false );
				if( !collection.m_bVisible ) continue;
				//  Safe verify indexes
				if( collection.m_iAssignXAxisIndex <0 || collection.m_iAssignYAxisIndex < 0 ) continue;
				// XDC runs again if the axis references are still missing after the visibility and
				// index checks.
				if (collection.MB == null || collection.NB == null) collection.XDC ( m_viewXY );

				// Only collections assigned to the given axisX are drawn in this call.
				if( collection.MB != axisX || skip ) continue;
				AxisY axisY = collection.NB;
				if( axisY == null ) continue;
				
				//  If series is limited Y axis range to stack segment
				float segmentTop;
				float segmentHeight;
				// As in OMD, the clip is reset to the caller's rectangle and narrowed to the Y
				// segment only in Stacked or Segmented layouts.
				clipRect=fullClip;
				axisY.GetGraphSegmentTopAndHeight ( out segmentTop, out segmentHeight );
				if (collection.m_bLimitYToStackSegment)
				{
					if (yAxesLayout == YAxesLayout.Stacked || yAxesLayout == YAxesLayout.Segmented)
					{
						clipRect = new System.Drawing.RectangleF(fullClip.Left, segmentTop, fullClip.Width, segmentHeight);
						clipRect.Intersect(fullClip);
					}
				}
				this.QAB.YB( clipRect );

				// Blinking
				if (collection.IsHighlighted() && collection.m_mouseHighlight == Titles.MouseOverHighlight.Blink)
				{
					collection.KEC(bufferIndex);
					IS++;
				}

				// BKC runs only for buffer 0 or 1. Any other index also finds no shape below, so
				// nothing is drawn.
				if(bufferIndex == 0 )
				{
					collection.BKC(xMin, xMax, 0);
				} else if(bufferIndex == 1 )
				{
					collection.BKC(xMin, xMax, 1);
				}

				//Draw if any visible
				bool outOfView = false;
				// A collection is skipped only when its statistics are valid and its visible range
				// lies wholly outside the view. Example: VisibleXMax 5 with xMin 10 skips it.
				// Invalid statistics always lead to a draw attempt.
				if (collection.m_stat.StatDataValid)
				{
					if (collection.m_stat.VisibleXMax < xMin || collection.m_stat.VisibleXMin > xMax ||
						collection.m_stat.VisibleYMax < axisY.m_dMinimum || collection.m_stat.VisibleYMin > axisY.m_dMaximum)
					{
						outOfView = true;
					}
				}
				if (outOfView == false)
				{
					SP4A.UC shape = null;
					// UQB belongs to buffer 0 and VQB to buffer 1.
					if (bufferIndex == 0 && collection.UQB != null)
						shape = collection.UQB;
					else if (bufferIndex == 1 && collection.VQB != null)
						shape = collection.VQB;

					if (shape != null) //  Is null if series has not got any data
					{
						// The segment is read again from NB before PMD. The MB and LB calls before
						// HB are paired with the NB call after it, under the same BLB test.
						if (collection.BLB != null)
						{
							collection.NB.GetGraphSegmentTopAndHeight(out segmentTop, out segmentHeight);
							SP4A.UC clipShape = this.PMD(collection, xMin, xMax, segmentTop, segmentHeight);
							this.QAB.MB(clipShape);
							this.QAB.LB();
						}

						this.QAB.HB(shape, true);

						if (collection.BLB != null)
						{
							this.QAB.NB();
						}
					}
				}
			} //  for
		} //  RMD
		//
		//=====================================================
		//  Shape drawing
		//=====================================================
		//
		private SP4A.UC SMD(Arction.RenderingDefinitions.PointFloat[] points, Fill fill)
		{
			// Null or empty input returns null before TMD is called, because TMD reads the last
			// element without a length check.
			if(points==null || points.Length<1)return null;

			SP4A.UC shape = new SP4A.UC( SP4A.UC.TC.L );
			Arction.RenderingDefinitions.PointFloat[] trimmedPoints = TMD(points);
			shape.Q( trimmedPoints );
			shape.J = new System.Drawing.SolidBrush( fill.m_color );
			return shape;
		} //  SMD
		//
		//=====================================================
		//  Trim shape to inside chart area
		//=====================================================
		//
		private Arction.RenderingDefinitions.PointFloat[] TMD(Arction.RenderingDefinitions.PointFloat[] points)
		{
			// The bounds are the margin rectangle: the left and top margins, KS minus the right
			// margin and JS minus the bottom margin. With a single point the loop never runs and
			// an empty array is returned.
			int lastIndex = points.Length-1;
			Arction.RenderingDefinitions.PointFloat lastPoint = points[ lastIndex ];
			List< Arction.RenderingDefinitions.PointFloat >  result = new List< Arction.RenderingDefinitions.PointFloat >( lastIndex + 1 );
			int left = m_viewXY.m_iMarginLeft;
			int top = m_viewXY.m_iMarginTop;
			int right=this.KS - m_viewXY.m_iMarginRight;
			int bottom=this.JS - m_viewXY.m_iMarginBottom;
			bool first = true;
			// Each step looks at a point and its successor. An inside point is appended unless it
			// equals the last appended point; an outside point collapses a run of outside
			// neighbours.
			for( int index = 0; index < lastIndex; index++)
			{
				bool add = false;
				bool skipped = false;
				Arction.RenderingDefinitions.PointFloat point =points[ index ];

				int nextIndex = 1 + index;
				Arction.RenderingDefinitions.PointFloat nextPoint = points[ nextIndex ];
				// The bounds are tested in the order left, top, right, bottom, so a point outside
				// several of them is handled by the first test that matches.
				if( point.X < left)
				{
					skipped = false;
					//  First check that start & end are not
					//  both beyond given boundary
					while( nextPoint.X < left && nextIndex < lastIndex )
					{
						nextIndex++;
						nextPoint = points[ nextIndex ];
						skipped = true;
					}
					//  NOTE! first item is used in this method, so last item
					//  must be corrected at least once first.
					if( first )
					{
						// Because the read uses post-decrement, the walk stops one index past the
						// first inside point, and adding 3 moves the bound back. Example with ten
						// points where indices 5 to 9 lie left of the bound and 4 is inside:
						// lastIndex ends at 3, becomes 6, and the loop bound drops from 9 to 6.
						bool moved = false;
						while( lastPoint.X < left && 0 < lastIndex )
						{
							lastPoint = points[ lastIndex-- ];
							moved = true;
						}
						if( moved )
						{
							lastIndex+=3;
						}
						if( lastIndex >= points.Length ) lastIndex = points.Length - 1;
						first = false;
					}
				} else if( point.Y < top )
				{
					// Same skip and end-walk as the left case, using the top bound.
					skipped = false;
					while( nextPoint.Y < top && nextIndex < lastIndex )
					{
						nextIndex++;
						nextPoint = points[ nextIndex ];
						skipped = true;
					}
					if( first )
					{
						bool moved = false;
						while( lastPoint.Y < top && 0 < lastIndex )
						{
							lastPoint = points[ lastIndex-- ];
							moved = true;
						}
						if( moved )
						{
							lastIndex+=3;
						}
						if( lastIndex >= points.Length ) lastIndex = points.Length - 1;
						first = false;
					}
				} else if( right < point.X )
				{
					// Same skip and end-walk, using the right bound.
					skipped = false;
					while( right < nextPoint.X && nextIndex < lastIndex )
					{
						nextIndex++;
						nextPoint = points[ nextIndex ];
						skipped = true;
					}
					if( first )
					{
						bool moved = false;
						while( right < lastPoint.X && 0 < lastIndex )
						{
							lastPoint = points[ lastIndex-- ];
							moved = true;
						}
						if( moved )
						{
							lastIndex+=3;
						}
						if( lastIndex >= points.Length ) lastIndex = points.Length - 1;
						first = false;
					}
				}
				else if( bottom < point.Y )
				{
					// Same skip and end-walk, using the bottom bound.
					skipped = false;
					while( bottom < nextPoint.Y && nextIndex < lastIndex )
					{
						nextIndex++;
						nextPoint = points[ nextIndex ];
						skipped = true;
					}
					if( first )
					{
						bool moved = false;
						while( bottom < lastPoint.Y && 0 < lastIndex )
						{
							lastPoint = points[ lastIndex-- ];
							moved = true;
						}

						if( moved )
						{
							lastIndex+=3;
						}
						if( lastIndex >= points.Length ) lastIndex = points.Length - 1;
						first = false;
					}
				} else
				{
					// The duplicate test compares only with the last appended point, so repeated
					// points that are not consecutive are still kept.
					add = result.Count == 0 || 0 < result.Count && (result[result.Count-1].X != point.X || ! ( result[result.Count-1].Y == point.Y ));
					if( add ) result.Add( point );
					first = false;
					continue;
				}

				// The step back leaves nextIndex on the last point of the outside run. Example:
				// indices 2, 3, 4 left and 5 inside give points 2 and 4 appended and 3 dropped.
				// The next pass starts at 4 and adds 5.
				if( skipped ) nextIndex--;
				if (index != nextIndex) //  Dont use if nextIndex==index
				{
					//Avoid adding duplicate points
					add = result.Count == 0 || 0 < result.Count && (result[result.Count - 1].X != point.X || !(result[result.Count - 1].Y == point.Y));
					if (add) result.Add(point);

					//Avoid adding duplicate points
					add = 0 < result.Count && (result[result.Count - 1].X != points[nextIndex].X || !(result[result.Count - 1].Y == points[nextIndex].Y));
					if (add) result.Add(points[nextIndex]);

					// The loop's increment then resumes at nextIndex, so the kept end of the run
					// is examined again and the duplicate tests stop it being added twice.
					index = nextIndex - 1;
				}
			} //  For
			// The result holds at most as many points as the input, with outside runs reduced to
			// their end points.
			return result.ToArray();
		}  //  TMD
		#endregion
	} //  LightningChartUltimate
} //  Arction.Wpf.SemibindableCharting

//  END OF FILE
