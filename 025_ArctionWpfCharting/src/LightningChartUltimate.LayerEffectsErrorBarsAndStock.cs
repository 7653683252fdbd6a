/*
 * Renders three kinds of XY content through the m_rd rendering device: persistent intensity
 * layers, error bars of point-line series, and stock series. YGD draws the layers of one X axis.
 * It sizes the decode effect from the largest palette, found by XGD, and passes each matching
 * layer to ZGD, which runs a decode pass and can also draw an antialiased copy. CHD builds error
 * bars as line draw data in per-series lists, and DHD later merges or shifts those lists
 * horizontally and draws them. Stock series use the same build-then-draw split: FHD builds draw
 * data and fill coordinates per graph segment and records the range end in MLB, and EHD sets
 * clipping and stencil per series before GHD draws them. BHD carries sub-pixel remainders between
 * scroll shifts so the fractional parts add up instead of being dropped.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Media.Effects;
using System.Security.Permissions;
using System.Diagnostics;
using System.ComponentModel.Design.Serialization;
using System.Windows.Automation.Peers;
using Arction.RenderingEngine;
using Arction.Wpf.Charting.Titles;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.SeriesXY;
using Arction.Wpf.Charting.Views.ViewXY;
using Arction.Wpf.Charting;
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting
{
    public sealed partial class LightningChart
    {
		/// <summary>
		/// Returns the largest palette step count of the PersistentSeriesRenderingIntensityLayers. Also determines the number of effects required
		/// </summary>
        private Int32 XGD()
        {
            // Starts at zero, so the result is 0 when YCC holds no intensity layers or none of
            // them has palette steps.
            Int32 iMaxSteps = 0;

            // Only intensity layers count; other layer kinds in YCC are skipped. Example:
            // intensity layers with 3 and 7 palette steps give 7.
            foreach (PersistentSeriesRenderingLayerBase layer in m_viewXY.YCC)
            {
                if (layer is PersistentSeriesRenderingIntensityLayer)
                {
                    PersistentSeriesRenderingIntensityLayer intensityLayer = (PersistentSeriesRenderingIntensityLayer)layer;

                    Int32 iCurrSteps = 0;
                    // A missing palette or step list counts as zero steps instead of throwing.
                    if (intensityLayer.m_palette != null && intensityLayer.m_palette.m_listSteps != null)
                        iCurrSteps = intensityLayer.m_palette.m_listSteps.Count;

                    if (iCurrSteps > iMaxSteps)
                        iMaxSteps = iCurrSteps;
                }
            }

            return iMaxSteps;
        }

		/// <summary>
		/// Finds layer refering to the given axisX specified and applies decoding effects to that palette painted layer.
		/// </summary>
        private void YGD(AxisX axisX)
        {
            //Find the Effect depth required
            if (m_viewXY.YCC != null)
            {
                // The depth is computed once over all layers, so every layer of this axis gets the
                // same effect depth, sized for the largest palette anywhere in the view.
                Int32 effectDepthRequired = XGD();

	            foreach(PersistentSeriesRenderingLayerBase layer in m_viewXY.YCC)
	            {
		            // Layers are matched to the axis by reference equality on MB.
		            if(layer.MB == axisX)
			            ZGD(layer, effectDepthRequired);
	            }
            }
        }

		/// <summary>
		/// Draw the offscreen texture associated with this layer onto the backbuffer taking decode effect into account
		/// </summary>
        private void ZGD(PersistentSeriesRenderingLayerBase layer, Int32 effectDepth)
        {
            try
            {

                // Antialiasing and decoding together decide the path. Decode with antialias
                // renders the decoded image to the HCC texture and then copies it. Decode without
                // antialias draws the decoded image directly to the current target. No decode
                // draws the layer texture OM as it is.
                Boolean bAntiAlias = layer.m_bAntiAliasing;
                Boolean bUsingDecode = false;
                if (layer is PersistentSeriesRenderingIntensityLayer)
                {
                    PersistentSeriesRenderingIntensityLayer qd = (PersistentSeriesRenderingIntensityLayer)layer;
                    // Decoding needs both the layer's flag and a non-negative GCC.
                    bUsingDecode = qd.m_bUseDecodeEffect && !(0 > qd.GCC);
                }

                Int32 iDrawWidth = layer.m_iWidth;
                Int32 iDrawHeight = layer.m_iHeight;
                Int32 iDrawTexture = layer.OM;

                // The offscreen texture is only needed when the decoded result must get a second,
                // antialiased identity pass.
                Boolean bRenderToOffscreen = bUsingDecode && bAntiAlias;

                Int32 iRTPrevious = -1;
                // A negative OM means the layer has no texture to decode, so the decode pass is
                // skipped.
                if (bUsingDecode && 0 <= iDrawTexture)
                {

                    PersistentSeriesRenderingIntensityLayer qdLayer = (PersistentSeriesRenderingIntensityLayer)layer;

                    if (bRenderToOffscreen)
                    {
                        //Switch the rendering target to render to offscreen texture

                        //Get the current rendering target
                        iRTPrevious = m_rd.GetRenderTarget();

	                    // The offscreen texture must be exactly KS by JS; a texture of any other
	                    // size is released through CC before one of the right size is created
	                    // below.
	                    if (!m_rd.TextureSizeMatch(qdLayer.HCC, KS, JS))
                        {
		                    ExtensionsClass.CC(this, ref qdLayer.HCC);
                        }
                        //Create texture if it doesn't exist
	                    if (qdLayer.HCC == -1 || m_rd.IsTextureDisposed(qdLayer.HCC))
                            qdLayer.HCC = m_rd.CreateRenderTargetTexture(KS, JS);

                        //Rendering into this QuadLayer
	                    m_rd.SetRenderTarget(0, ref qdLayer.HCC, false);

                        //Clear textures
		                m_rd.Clear(qdLayer.m_clearColor, 0f, 0);

                    }

                    #region Decode effect rendering into offscreen texture

                    //The decode effect

                    m_rd.CurrentEffectSet(m_rd.LoadEffect(EffectFlags.PS_DecodeEffect, new Int32[] { effectDepth }));

                    // The effect is selected through its "NoEffect" technique name; the decode
                    // pass itself is chosen by the effect flags passed to LoadEffect.
                    m_rd.CurrentEffectSetTechnique("NoEffect");

                    //Set max#
                    AGD(qdLayer.m_palette, false);

                    // Render mode 0 is sent for gradient palettes and 1 for every other palette
                    // type.
                    Int32 type = 1;
                    if (qdLayer.m_palette.m_type == PaletteType.Gradient)
                        type = 0;

                    m_rd.CurrentEffectSetValue("iRenderMode", type);
                    m_rd.CurrentEffectSetValue("m_dMinValue", (Single)qdLayer.m_palette.m_dMinValue);
                    // The upper bound comes from the last HTB entry rather than from a field on
                    // the palette, so the shader's value range spans from m_dMinValue to the top
                    // of the final step.
                    m_rd.CurrentEffectSetValue("m_dMaxValue", (Single)qdLayer.m_palette.HTB[qdLayer.m_palette.HTB.Count - 1].m_dMaxValue);

                    m_rd.CurrentEffectCommitChanges();


                    // Begin, pass, draw, end pass and end must stay in this order; the effect
                    // parameters were committed just before.
                    m_rd.CurrentEffectBegin();

                    m_rd.CurrentEffectBeginPass(0);

                    // When NV is 9 the drawn rectangle is one pixel smaller in each direction.
                    // Example: KS = 800 gives a width of 799.
                    int iBorder = (NV == 9 ? 1 : 0);

                    iDrawWidth = KS - iBorder;
                    iDrawHeight = JS - iBorder;
                    //Draw rectangle to cover viewport
					m_rd.DrawTexture(iDrawTexture, 0, 0, iDrawWidth, iDrawHeight);

                    m_rd.CurrentEffectEndPass();

                    m_rd.CurrentEffectEnd();

                    #endregion

                    // Restoring the previous target means the later identity pass draws the HCC
                    // texture onto the surface that was active before the decode.
                    if (bRenderToOffscreen)
                    {
                        //Rendering will continue onto the rendertarget with antialias true (the real backbuffer)
						m_rd.SetRenderTarget(0, ref iRTPrevious, true);
                        // Reset so the saved target is not applied a second time.
                        iRTPrevious = -1;
                    }

                }

				// The identity effect wraps only the final draw below; its pass is ended in the
				// matching block after that draw.
				if(bAntiAlias)
				{

					//FINALLY DRAW THE CURRENT OFFSCREEN TEXTURE WITH IDENTITY EFFECT WITH ANTIALIAS TO THE BACKBUFFER!!

					m_rd.CurrentEffectSet(m_rd.LoadEffect(EffectFlags.PS_Identity, null));

					m_rd.CurrentEffectSetTechnique("NoEffect");

					// Reciprocals of KS and JS are supplied as the effect's per-pixel step.
					// Example: KS = 1000 gives 0.001.
					m_rd.CurrentEffectSetValue("g_fPixelWidthOnViewportWidth", 1f/KS);
					m_rd.CurrentEffectSetValue("g_fPixelHeightOnViewportHeight", 1f/JS);

					m_rd.CurrentEffectCommitChanges();
					m_rd.CurrentEffectBegin();
					m_rd.CurrentEffectBeginPass(0);

				}

                // Without offscreen rendering the texture to draw is the layer's own OM texture.
                Int32 iOffscreenTextureToDraw = iDrawTexture;
                if (bRenderToOffscreen)
                {
					iOffscreenTextureToDraw = ((PersistentSeriesRenderingIntensityLayer)layer).HCC;
                }

                // Skipped when decoding without antialias, because the decode pass already drew
                // the result onto the current target.
                if (bRenderToOffscreen || !bUsingDecode)
                {
                    //Draw onto backbuffer. It is half texel off here...So we need the border 1 to have right size
                    int iBorder = (NV == 9 ? 1 : 0);

                    // Same one-pixel reduction when NV is 9 as in the decode pass.
                    iDrawWidth = KS - iBorder;
                    iDrawHeight = JS - iBorder;
                    //Draw rectangle to cover viewport
                    m_rd.DrawTexture(iOffscreenTextureToDraw, 0, 0, iDrawWidth, iDrawHeight);
                }

                if (bAntiAlias)
                {
                    m_rd.CurrentEffectEndPass();
                    m_rd.CurrentEffectEnd();
                }

                // Reached only when no exception was raised above; a failure in any render call
                // leaves this flag unchanged.
                layer.m_bTexturePresentedOnBackbufferAtLeastOnce = true;
            }
            catch
            {
                //Do nothing!
            }
        }

		/// <summary>
		/// Processes all persistent series rendering layers.
		/// </summary>
        internal void AHD()
        {
            // Does nothing when the view or its layer list is null.
            if (this.m_viewXY != null && m_viewXY.YCC != null)
            {
                foreach (PersistentSeriesRenderingLayerBase series in m_viewXY.YCC)
                {
                    // Each layer handles its own processing through PKE; this loop only visits
                    // them in list order.
                    series.PKE();
                }
            }
        }

		/// <summary>
		/// Rounds a data position shift to whole pixels, keeping the fractional remainder in the series.
		/// </summary>
		private Single BHD(PointLineSeriesBase series, Single shiftInPixels)
		{
			//What remains from conversion to Int32 for drawing
			Single p = shiftInPixels + series.KMB;
			// Rounds half away from zero after adding the remainder carried in KMB. Example: shift
			// 2.3 with KMB 0.4 gives p = 2.7, which returns 3 and stores -0.3; a second shift of
			// 2.3 then gives p = 2.0, which returns 2 and stores 0.
			if (p >= 0)
				shiftInPixels = (Int32)(p + .5f);
			else
				shiftInPixels = (Int32)(p - .5f);

			//Store the remainder
			series.KMB = p - (Single)shiftInPixels;

			// The return type is Single, but the value is always a whole number of pixels.
			return shiftInPixels;
		}

		/// <summary>
		/// Rounds a data position shift to whole pixels, keeping the fractional remainder in the series.
		/// </summary>
		private Single BHD(StockSeries series, Single shiftInPixels)
		{

			//What remains from conversion to Int32 for drawing
			Single p = shiftInPixels + series.KMB;
			// Same rounding as the point-line overload. Example: shift -1.6 with KMB 0 gives
			// (Int32)(-2.1) = -2 and stores a remainder of 0.4.
			if (p >= 0)
				shiftInPixels = (Int32)(p + .5f);
			else
				shiftInPixels = (Int32)(p - .5f);

			//Store the remainder
			series.KMB = p - (Single)shiftInPixels;

			// The remainder stays in the stock series' own KMB, so each series carries its own
			// fractional offset.
			return shiftInPixels;
		}

		/// <summary>
		/// Draw error bars of certain series
		/// </summary>
		/// <param name="series">Series to draw
		/// </param>
		/// <param name="rangeMin">Range start
		/// </param>
		/// <param name="rangeMax">Range end
		/// </param>
		/// <param name="segmentIndex">Graphsegment index
		/// </param>
		/// <param name="startValue">Start value used in point position calculation
		/// </param>
		/// <param name="renderTarget">Rendering target
		/// </param>
		/// <param name="option">Passed on to point position calculation
		/// </param>
		private void CHD( PointLineSeriesBase series, Double rangeMin, Double rangeMax, Int32 segmentIndex, Double startValue, Int32 renderTarget, Int32 option)
		{
			// Only these two series types can draw error bars; any other series passes through
			// with nothing added.
			if(series is PointLineSeries || series is FreeformPointLineSeries)
			{
				// Exactly one of these two casts succeeds, and it picks the lists and settings
				// used below.
				PointLineSeries m_pls_pls_ = (object)series as PointLineSeries;
				FreeformPointLineSeries m_pls_fpls_ = (object)series as FreeformPointLineSeries;
				Boolean m_pointsTypeCorrect_ = false;
				ErrorBarSettings m_settings_ = null;
				List<Arction.RenderingEngine.DrawData> m_similarObjects_ = null;
				List<Object> m_otherObjects_ = null;
				if(m_pls_pls_ != null)
				{
					// Bars are built only when the series' points are set to ErrorPoints.
					m_pointsTypeCorrect_ = m_pls_pls_.m_pointsType == PointsType.ErrorPoints;
					m_settings_ = m_pls_pls_.m_errorBarSettings;
					// Segment 0 fills UOB and WOB; every other segment index fills the second pair
					// of lists. DHD reads the same pairs by the same rule.
					m_similarObjects_ = segmentIndex == 0 ? m_pls_pls_.UOB : m_pls_pls_.VOB;
					m_otherObjects_ = segmentIndex == 0 ? m_pls_pls_.WOB : m_pls_pls_.m_listDrawZErrorObjects;
				}
				else if(m_pls_fpls_ != null)
				{
					m_pointsTypeCorrect_ = m_pls_fpls_.m_pointsType == PointsType.ErrorPoints;
					m_settings_ = m_pls_fpls_.m_errorBarSettings;
					m_similarObjects_ = segmentIndex == 0 ? m_pls_fpls_.UOB : m_pls_fpls_.VOB;
					m_otherObjects_ = segmentIndex == 0 ? m_pls_fpls_.WOB : m_pls_fpls_.XOB;
				}

				if(m_settings_ != null && m_pointsTypeCorrect_)
				{
					
					//Draw error bars
					if(m_settings_.m_bShowXError || m_settings_.m_bShowYError)
					{
						// Cap length in pixels. It is an Int32, so the halving below uses integer
						// division.
						int m_iEndLength_ = m_settings_.m_iEndLength;
						
						SeriesErrorPoint[] m_result_ = null;
						if(m_pls_pls_ != null)
						{
							// RGC gives the points of the visible range with their pixel positions
							// and error extents; the two series types take the same arguments.
							m_result_ = m_pls_pls_.RGC(rangeMin, rangeMax, KS, m_viewXY.m_iMarginLeft, m_viewXY.m_iMarginRight, segmentIndex, startValue, option);
						}
						else
							m_result_ = m_pls_fpls_.RGC(rangeMin, rangeMax, KS, m_viewXY.m_iMarginLeft, m_viewXY.m_iMarginRight, segmentIndex, startValue, option);

						// A null result counts as zero points, so neither bar set is built.
						int m_iPointsToShow_ = 0;
						if(m_result_ != null)
							m_iPointsToShow_ = m_result_.Length;
					

						//X
						if(m_settings_.m_bShowXError && m_iPointsToShow_ > 0)
						{
							
							// Six vertices per point, in three pairs: the horizontal bar, the left
							// cap and the right cap.
							Arction.RenderingDefinitions.PointFloat[] m_points_ = new Arction.RenderingDefinitions.PointFloat[m_iPointsToShow_ * 6];
							// The bar ends are pulled in by half the line thickness so that the
							// thick bar does not stick out past the caps.
							Single m_fXThickness_Half_ = m_settings_.m_iXThickness / 2f;
							for(int m_index_ = 0; m_index_ < m_iPointsToShow_; m_index_++)
							{
								// Example: X = 100, ErrorXMinus = 10, ErrorXPlus = 20 and
								// thickness 4 give a bar from 92 to 118 with caps at 90 and 120.
								Single m_x_ = (Single)(m_result_[m_index_].X);
								Single m_y_ = (Single)(m_result_[m_index_].Y);
								//Left
								m_points_[m_index_ * 6 + 0].X = (Single)(m_x_ - m_result_[m_index_].ErrorXMinus + m_fXThickness_Half_);
								m_points_[m_index_ * 6 + 0].Y = m_y_;
								
								//Right
								m_points_[m_index_ * 6 + 1].X = (Single)(m_x_ + m_result_[m_index_].ErrorXPlus - m_fXThickness_Half_);
								m_points_[m_index_ * 6 + 1].Y = m_y_;

								//Left end point 1
								m_points_[m_index_ * 6 + 2].X = (Single)(m_x_ - m_result_[m_index_].ErrorXMinus);
								// Caps are centred on the point's Y. Example: an end length of 5
								// halves to 2, so a cap runs from y - 2 to y + 3.
								m_points_[m_index_ * 6 + 2].Y = m_y_ - m_iEndLength_ / 2;

								//Left end point 2
								m_points_[m_index_ * 6 + 3].X = (Single)(m_x_ - m_result_[m_index_].ErrorXMinus);
								// The second cap vertex is one full end length below the first,
								// and the right cap reuses both Y values.
								m_points_[m_index_ * 6 + 3].Y = m_points_[m_index_ * 6 + 2].Y + m_iEndLength_;
								
								//Right end point 1
								m_points_[m_index_ * 6 + 4].X = (Single)(m_x_ + m_result_[m_index_].ErrorXPlus);
								m_points_[m_index_ * 6 + 4].Y = m_points_[m_index_ * 6 + 2].Y;

								//Right end point 2
								m_points_[m_index_ * 6 + 5].X = (Single)(m_x_ + m_result_[m_index_].ErrorXPlus);
								m_points_[m_index_ * 6 + 5].Y = m_points_[m_index_ * 6 + 3].Y;
							}

							//Convert into draw data
							System.Drawing.Color m_colorForX_ = m_settings_.m_colorX;

							//Append active highlighting effect
							if (series.IsHighlighted())
							{
								// Blink mode increments IS on each highlighted build and mixes 50
								// percent of UR into the bar colour. Other highlight modes mix 50
								// percent of DefaultColors.K.
								if (series.m_mouseHighlight == MouseOverHighlight.Blink)
								{
									series.HB = true;
									IS++;
									m_colorForX_ = ExtensionsClass.CalculateGradient(m_settings_.m_colorX, UR, 50);
								}
								else
								{
									series.HB = true;
									m_colorForX_ = ExtensionsClass.CalculateGradient(m_settings_.m_colorX, DefaultColors.K, 50);
								}

							}
							
							// X bars go into the same list DHD merges for X errors; all vertices
							// of this series go into one draw-data object.
							m_similarObjects_.Add(m_rd.MakeLineDrawData(m_points_, true, m_settings_.m_iXThickness, LinePattern.Solid, 1, LineAntialias.Normal, m_colorForX_.ToArgb(), LineJointMitering.Miter, false,false));
						}
						
						//Y
						if(m_settings_.m_bShowYError && m_result_ != null && 0 < m_iPointsToShow_)
						{
							// Same six-vertex layout, vertical: the bar, the top cap and the
							// bottom cap.
							Arction.RenderingDefinitions.PointFloat[] m_points_ = new Arction.RenderingDefinitions.PointFloat[m_iPointsToShow_ * 6];
							Single m_fYThickness_Half_ = m_settings_.m_iYThickness / 2f;
							if(series.NB.m_bReversed)
								m_fYThickness_Half_ = -m_fYThickness_Half_;
							for(int m_index_ = 0; m_index_ < m_iPointsToShow_; m_index_++)
							{
								// ErrorYPlus is subtracted from Y and ErrorYMinus is added.
								// Example: y = 50, ErrorYPlus = 5, ErrorYMinus = 8 gives a bar
								// from 45 to 58.
								Single m_x_ = (Single)(m_result_[m_index_].X);
								Single m_y_ = (Single)(m_result_[m_index_].Y);

								//Top
								m_points_[m_index_ * 6 + 0].X = m_x_;
								m_points_[m_index_ * 6 + 0].Y = (Single)(m_y_ - m_result_[m_index_].ErrorYPlus);

								//Bottom
								m_points_[m_index_ * 6 + 1].X = m_x_;
								m_points_[m_index_ * 6 + 1].Y = (Single)(m_y_ + m_result_[m_index_].ErrorYMinus);

								//Top end point 1
								m_points_[m_index_ * 6 + 2].X = m_x_ - m_iEndLength_ / 2;
								m_points_[m_index_ * 6 + 2].Y = (Single)(m_y_ - m_result_[m_index_].ErrorYPlus);

								//Top end point 2
								m_points_[m_index_ * 6 + 3].X = m_points_[m_index_ * 6 + 2].X +  + m_iEndLength_;
								m_points_[m_index_ * 6 + 3].Y = (Single)(m_y_ - m_result_[m_index_].ErrorYPlus);

								//Bottom end point 1
								m_points_[m_index_ * 6 + 4].X = m_points_[m_index_ * 6 + 2].X;
								m_points_[m_index_ * 6 + 4].Y = (Single)(m_y_ + m_result_[m_index_].ErrorYMinus);

								//Bottom end point 2
								m_points_[m_index_ * 6 + 5].X = m_points_[m_index_ * 6 + 3].X;
								m_points_[m_index_ * 6 + 5].Y = (Single)(m_y_ + m_result_[m_index_].ErrorYMinus);
							}

							//Convert into draw data
							System.Drawing.Color m_colorForY_ = m_settings_.m_colorY;

							//Append active highlighting effect
							if (series.IsHighlighted())
							{
								// Same highlight colour mixing as for the X bars, but starting
								// from the Y colour.
								if (series.m_mouseHighlight == MouseOverHighlight.Blink)
								{
									series.HB = true;
									IS++;
									m_colorForY_ = ExtensionsClass.CalculateGradient(m_colorForY_, UR, 50);
								}
								else
								{
									series.HB = true;
									m_colorForY_ = ExtensionsClass.CalculateGradient(m_colorForY_, DefaultColors.K, 50);
								}

							}
							else
							{
								// Unlike the X branch, a series that is not highlighted has HB
								// cleared here.
								series.HB = false;	
							}

							// Y bars go into the second list of the pair chosen by segment index.
							m_otherObjects_.Add(m_rd.MakeLineDrawData(m_points_, true, m_settings_.m_iYThickness, LinePattern.Solid, 1, LineAntialias.Normal, m_colorForY_.ToArgb(), LineJointMitering.Miter, false,false));
						}
					}
				}
			}
		}

		/// <summary>
		/// Shifts error bars forward when previous data must also be shifted.
		/// </summary>
		/// <param name="series">Series
		/// </param>
		/// <param name="segmentIndex">Graphsegment index
		/// </param>
		/// <param name="shiftInPixels">Shift amount
		/// </param>
		/// <param name="shift">Should shift?
		/// </param>
		private void DHD( PointLineSeriesBase series, Int32 segmentIndex, Single shiftInPixels, Boolean shift)
		{
			// TDC is called when F or H is missing; the return check below then tests MB and NB.
			if(series.F == null || series.H == null)
			{
				series.TDC(this.m_viewXY);	
			}
			
			// Without both axes assigned, nothing can be positioned, so the method returns.
			if(series.MB == null || series.NB == null)
				return;
	
			///Store current states
			Boolean m_bUsingAntiAlias_ = this.m_rd.AntiAliasActive();

			//Turn off
			this.m_rd.EnableAntiAlias(false);

			// Holds the merged X-bar data.
			Arction.RenderingEngine.DrawData m_drawData_prev_ = null;
			// Holds the merged Y-bar data.
			Arction.RenderingEngine.DrawData m_drawData_ = null;

			
			List<Arction.RenderingEngine.DrawData> m_similarObjects_ = null;
			List<Object> m_otherObjects_ = null;
			ErrorBarSettings m_settings_ = null;
			// Picks the same lists CHD filled for this segment.
			if(series is PointLineSeries)
			{
				PointLineSeries m_pls_ = (object)series as PointLineSeries;
				m_similarObjects_ = segmentIndex == 0 ? m_pls_.UOB : m_pls_.VOB;
				m_otherObjects_ = segmentIndex == 0 ? m_pls_.WOB : m_pls_.m_listDrawZErrorObjects;
				m_settings_ = m_pls_.m_errorBarSettings;
			}
			else if(series is FreeformPointLineSeries)
			{
				FreeformPointLineSeries m_pls_ = (object)series as FreeformPointLineSeries;
				m_similarObjects_ = segmentIndex == 0 ? m_pls_.UOB : m_pls_.VOB;
				m_otherObjects_ = segmentIndex == 0 ? m_pls_.WOB : m_pls_.XOB;
				m_settings_ = m_pls_.m_errorBarSettings;
			}

			
			// The series is neither supported type, or has no error-bar settings, so there is
			// nothing to merge.
			if(m_settings_ == null)
				return;
			
			// A list with no entries is skipped, because CHD built no X bars for it.
			if(m_settings_.m_bShowXError && m_similarObjects_ != null && 0 < m_similarObjects_.Count)
			{

				// When the X axis scrolls, a requested shift on segment 0 moves the stored data by
				// shiftInPixels; otherwise the list is merged into one object with the shift
				// applied. A non-scrolling axis merges without a shift.
				if(series.MB.m_enumScrollMode == XAxisScrollMode.Scrolling)
				{
					if(shift && segmentIndex == 0)
						m_drawData_prev_ = m_rd.ShiftDataX(m_similarObjects_, shiftInPixels);
					else
						m_drawData_prev_ = m_rd.CombineDrawData(m_similarObjects_, shiftInPixels, true);
					
				}
				else
				{
					// The false argument selects the overload without a pixel shift.
					m_drawData_prev_ = m_rd.CombineDrawData(m_similarObjects_, false, true);
				}

				// The merged object is appended back to its list and drawn, so the next call
				// starts from it.
				if( m_drawData_prev_ != null)
				{
					m_similarObjects_.Add(m_drawData_prev_);
					m_rd.DrawWithDrawData(m_drawData_prev_);
				}
			}
			// Y bars follow the same shift-or-merge rules as the X bars above.
			if(m_settings_.m_bShowYError && m_otherObjects_ != null && 0 < m_otherObjects_.Count)
			{	
				if(series.MB.m_enumScrollMode == XAxisScrollMode.Scrolling)
				{
					if(shift && segmentIndex == 0)
						m_drawData_ = m_rd.ShiftDataX(m_otherObjects_, shiftInPixels);
					else
						m_drawData_ = m_rd.CombineDrawData(m_otherObjects_, shiftInPixels, true);
				}
				else
				{
					m_drawData_ = m_rd.CombineDrawData(m_otherObjects_, false, true);
				}

				if( m_drawData_ != null)
				{
					// Appended back to its own list for the same reuse on the next call.
					m_otherObjects_.Add(m_drawData_);
					m_rd.DrawWithDrawData(m_drawData_);
				}
			}

			//Restore anti alias state
			if(m_bUsingAntiAlias_)
				m_rd.EnableAntiAlias(true);

		}

		/// <summary>
		/// Draws stock charts/fills/lines. DrawDataObjects have already been created.
		/// </summary>
		/// <param name="axisX">X axis
		/// </param>
		/// <param name="rangeMin">Range start
		/// </param>
		/// <param name="rangeMax">Range end
		/// </param>
		/// <param name="segmentIndex">Graphsegment index
		/// </param>
		/// <param name="startValue">Start value used in point position calculation
		/// </param>
		/// <param name="renderTarget">Rendering target
		/// </param>
		/// <param name="behindLineSeries">Draw the series which are behind line series
		/// </param>
		private void EHD( AxisX axisX, Double rangeMin, Double rangeMax, Int32 segmentIndex, Double startValue, Int32 renderTarget, Boolean behindLineSeries)
		{
			// Without a rendering device nothing can be drawn.
			if(m_rd == null)
				return;

			//Stock series
			Int32 iStockSeriesCount_ = m_viewXY.m_listStockStickSeries.Count;
			// Returns early when the view has no stock series.
			if(iStockSeriesCount_ < 1)
				return;

			// Keeps only the series on the requested side of the line series; this method runs
			// separately for the behind and front groups.
			IList<StockSeries> m_listSeries = new List<StockSeries>(iStockSeriesCount_);
			foreach(StockSeries m_s_ in m_viewXY.m_listStockStickSeries)
			{
				if(behindLineSeries == m_s_.m_bBehindLineSeries)
					m_listSeries.Add(m_s_);
			}
			
			// LGD gets the filtered list before any series is drawn.
			LGD(m_listSeries, renderTarget, startValue, segmentIndex, axisX, rangeMin, rangeMax);

			RectangleF m_rectForXY_;
			// Segment 0 is clipped to RK and the other segments to SK; this rectangle is also
			// restored at the end.
			if(segmentIndex == 0)
				m_rectForXY_ = (RectangleF)axisX.RK;
			else
				m_rectForXY_ = (RectangleF)axisX.SK;

			// The GPC result for this segment decides below whether segment 0 may be narrowed to
			// the WK.A entry at TK.
			Boolean m_bLimitYToThisLimitsKnowledge_ = axisX.GPC(segmentIndex);

			// Layered is assumed when the view has no axis layout object.
			YAxesLayout m_eYAxesLayout_ = YAxesLayout.Layered;
			if(this.m_viewXY.m_axisLayout != null)
				m_eYAxesLayout_ = this.m_viewXY.m_axisLayout.m_YAxesLayout;

			foreach(StockSeries m_s_ in m_listSeries)
			{
				// Only series bound to this X axis and with a Y axis are drawn.
				if(m_s_.MB == axisX && m_s_.NB != null)
				{

					Single m_fGSTop_;
					Single m_fGSHeight_;
					// Gives the vertical band of the series' Y axis, used for stack clipping
					// below.
					m_s_.NB.GetGraphSegmentTopAndHeight(out m_fGSTop_, out m_fGSHeight_);

					#region Clipping

					// The fill clip starts as the whole X-axis rectangle.
					RectangleF m_fillArea_clip_graphsegment_ = m_rectForXY_;

					RectangleF m_rectForXY_limited_ = m_rectForXY_;
					if(segmentIndex == 0)
					{
						// TK must be a valid index into WK.A; the entry's J rectangle then narrows
						// the fill clip to its intersection with the segment.
						if(m_bLimitYToThisLimitsKnowledge_ && 0 <= axisX.TK && axisX.TK < axisX.WK.A.Count)
						{
							RectangleF m_fillArea_limit_knowledge_ = axisX.WK.A[axisX.TK].J;
							m_fillArea_limit_knowledge_.Intersect(m_fillArea_clip_graphsegment_);
							m_fillArea_clip_graphsegment_ = m_fillArea_limit_knowledge_;
						}
					}

					//Do clipping
					Int32 m_iIndexOfThisYAxis_ = -1;
					if(m_viewXY.m_listYAxes != null)
						m_iIndexOfThisYAxis_ = m_viewXY.m_listYAxes.IndexOf(m_s_.NB);

					// Only stacked and segmented layouts confine the series to its Y axis band.
					// Example: a band with top 200 and height 150 clips to the rows 200 to 350
					// that lie inside the fill clip.
					if(m_s_.m_bLimitYToStackSegment && (m_eYAxesLayout_ == YAxesLayout.Stacked || m_eYAxesLayout_ == YAxesLayout.Segmented))
					{
						m_rectForXY_limited_ = new RectangleF(m_fillArea_clip_graphsegment_.Left,m_fGSTop_,m_fillArea_clip_graphsegment_.Width,m_fGSHeight_);
						m_rectForXY_limited_.Intersect(m_fillArea_clip_graphsegment_);
						this.m_rd.SetClipRect(m_rectForXY_limited_);

					}
					else
					{
						this.m_rd.SetClipRect(m_fillArea_clip_graphsegment_);
					}
					#endregion

					// When ZKB is set, a stencil is built from FZ with VDD's data cleared out of
					// it, so drawing only lands where that stencil allows.
					if(m_s_.ZKB != null)
					{
						this.m_rd.ClearStencil(SU, 0);
						this.m_rd.DrawDataAsStencil(FZ);
						
						Arction.RenderingEngine.DrawData m_stencilclearobj_ = VDD(m_s_, rangeMin, rangeMax, (Single)m_fGSTop_, (Single)m_fGSHeight_);

						this.m_rd.ClearDataFromStencil(m_stencilclearobj_);

						// The stencil-clear object is temporary and is disposed once it has been
						// applied.
						Arction.RenderingEngine.DrawData.Dispose(m_stencilclearobj_);

					}

					// GHD sets its own clip to the fill clip before drawing.
					GHD(segmentIndex, m_s_, m_fillArea_clip_graphsegment_);

					if(m_s_.ZKB != null)
					{
						// Turned off so the stencil does not limit later drawing.
						this.m_rd.DisableStencil();
					}

					
					#region Cancel clipping

					// Resets the clip to the band-limited rectangle, which equals the axis
					// rectangle when no stacking limit applied, before THD draws with the full
					// axis range.
					this.m_rd.SetClipRect(m_rectForXY_limited_);

					// THD gets the axis minimum and maximum rather than rangeMin and rangeMax.
					THD(axisX.m_dMinimum, axisX.m_dMaximum, m_s_, segmentIndex, renderTarget);

					#endregion
				}

			}


			//Restore clip region
			this.m_rd.SetClipRect(m_rectForXY_);

		}
		
		/// <summary>
		/// Creates the draw data of stock charts/fills/lines
		/// </summary>
		/// <param name="series">Series
		/// </param>
		/// <param name="rangeMin">Range start
		/// </param>
		/// <param name="rangeMax">Range end, stored as the position value used to create the data
		/// </param>
		/// <param name="segmentIndex">Graphsegment index
		/// </param>
		/// <param name="startValue">Start value used in point position calculation
		/// </param>
		private void FHD( StockSeries series, Double rangeMin, Double rangeMax, Int32 segmentIndex, Double startValue)
		{
			
			// TDC is called to assign missing axes; the check below gives up if that did not work.
			if(series.MB == null || series.NB == null)
			{
				series.TDC(this.m_viewXY);	
			}

			if(series.MB == null || series.NB == null)
				return;
			
			// Set when the existing draw data is only moved instead of rebuilt.
			Boolean m_bShouldKeepPreviousPoints_ = false;

			Single m_fShiftInPixels_ = 0.0f;

			AxisX m_axis_ = series.MB;

			// The GPC result for this segment, on segment 0, can force a rebuild.
			Boolean m_bShouldShift_ = m_axis_.GPC(segmentIndex);

			Boolean m_bReset_ = false;
			if(m_bShouldShift_)
			{
				if(segmentIndex == 0)
				{
					// A non-negative TK marks segment 0 for a rebuild through the DPB flag.
					m_bReset_ = m_axis_.TK >= 0;
					if(m_bReset_)
						series.DPB[segmentIndex] = true;
				}
			}
				

			// DPB holds a pending-rebuild flag per segment; the checks below can also force a
			// rebuild.
			Boolean m_bShiftValueChangeOnly_ = series.DPB[segmentIndex];

			//Determine the row index according to the currently used graphsegment
			Int32 m_iRowIndex_ = series.NVD();
			if(segmentIndex == 0)
			{
				//Rebuild if something has been missing
				if( 
					(series.XRB[m_iRowIndex_].L.Count + series.WRB[m_iRowIndex_].L.Count < 1)
					||
					(
					   (0 < series.XRB[m_iRowIndex_].L.Count && series.XRB[m_iRowIndex_].L[0] == null) 
					|| (0 < series.WRB[m_iRowIndex_].L.Count && series.WRB[m_iRowIndex_].L[0] == null)
					||
					(series.MSB 
					 && 
					 (
					 	series.m_style == StockStyle.OptimizedCandleStick 
					 	&& (series.YRB[m_iRowIndex_].L.Count < 1 || series.YRB[m_iRowIndex_].L[0] == null) 
					 	|| series.m_style != StockStyle.OptimizedCandleStick 
					 	&& (series.YRB[m_iRowIndex_].L.Count < 1 || series.YRB[m_iRowIndex_].L[0] == null)
					 	)
					)
					)
				) 
				{
					m_bShiftValueChangeOnly_ = true;
				}

			}
			else if(series.ASB.Count + series.ZRB.Count < 1 || (series.MSB && series.m_style == StockStyle.OptimizedCandleStick && series.BSB.Count < 1))
			{
				m_bShiftValueChangeOnly_ = true;
			}

			// Stays at -1 unless VK is set and the series has points up to QRB.
			Double m_dSecondsFirstPointValueKnowledge_ = -1;
			Boolean m_bResized_ = false;
			
			// When VK is set and ISB lies before the axis value of the date of point QRB - 1, the
			// data counts as resized, and ISB becomes the start value used for the rebuild.
			if(m_axis_.VK)
			{
				if(series.QRB > 0)
				{
					m_dSecondsFirstPointValueKnowledge_ = m_axis_.DateTimeToAxisValue(series.m_aDataPoints[series.QRB - 1].Date);
					if(series.ISB < m_dSecondsFirstPointValueKnowledge_)
					{
						m_bResized_ = true;
						startValue = series.ISB;
					}

					
				}
			}

			// HB is updated from the current highlight state before any data is built.
			series.HB = series.IsHighlighted();

			if(m_bShiftValueChangeOnly_ || m_bResized_)
			{
				// The start value is stored in NSB and the segment's pending flag is cleared, so
				// the next call only shifts unless something forces another rebuild.
				series.NSB = startValue;
				series.DPB[segmentIndex] = false;

				Int32 iSeconds_firstpoint_used_ = 0;
				Double dSeconds_firstpoint_value_ = 0;
				// Segment 0 reads ISB and segment 1 reads JSB; any other index keeps 0.
				if(segmentIndex == 0)
				{
					iSeconds_firstpoint_used_ = 0;
					dSeconds_firstpoint_value_ = series.ISB;
				}
				else if(segmentIndex == 1)
				{
					iSeconds_firstpoint_used_ = 0;
					dSeconds_firstpoint_value_ = series.JSB;
				}

				Double dSeconds_lastpoint_pixelpos_used_ =  0;

				// KGC computes candle coordinates for the range, in pixels across KS minus the
				// view's margins.
				StockSeriesPointCoordinates[] m_data_ = series.KGC(rangeMin, rangeMax, KS, m_viewXY.m_iMarginLeft,
						m_viewXY.m_iMarginRight, segmentIndex, startValue,
						iSeconds_firstpoint_used_, dSeconds_lastpoint_pixelpos_used_);


				// The same field is read again after KGC, so the scroll shift below is the pixel
				// distance between the values before and after building.
				Double dSeconds_current_point_value_ = 0;
				if(segmentIndex == 0)
				{
					dSeconds_current_point_value_ = series.ISB;
				}
				else
					dSeconds_current_point_value_ = series.JSB;


				//Shift value backwards and limit it to the point where scroll has started
				if(m_axis_.VK && dSeconds_firstpoint_value_ != double.MinValue && m_axis_.m_enumScrollMode == XAxisScrollMode.Scrolling)
				{
					
					// After a resize, the shift is measured from the previous range end MLB to the
					// new rangeMax.
					if(m_bResized_)
					{
						m_fShiftInPixels_ = m_axis_.IPC(series.MLB, false) - m_axis_.IPC(rangeMax, false);
					}
					else
						m_fShiftInPixels_ = m_axis_.IPC(dSeconds_firstpoint_value_, false) - m_axis_.IPC(dSeconds_current_point_value_, false);
					

				}

				// VWD stores the built coordinates for this segment; a null result leaves the
				// stored data as it was.
				if(m_data_ != null)
					series.VWD(segmentIndex, ref m_data_);
			}
			else if(m_axis_.VK)
			{
				//Drawing with absolute positions
				if(m_axis_.m_enumScrollMode == XAxisScrollMode.Scrolling)
				{
					// Example: MLB maps to 500 px and rangeMax to 497.6 px, giving 2.4. With KMB
					// 0.3, BHD returns 3 and stores -0.3.
					m_fShiftInPixels_ = m_axis_.IPC(series.MLB, false) - m_axis_.IPC(rangeMax, false);

					m_fShiftInPixels_ = BHD(series, m_fShiftInPixels_);
				}

				// With this flag set, segment 0 moves the existing draw data by the rounded shift
				// instead of merging it.
				m_bShouldKeepPreviousPoints_ = true;

			}

			Arction.RenderingEngine.DrawData m_obj1_ = null;
			Arction.RenderingEngine.DrawData m_obj2_ = null;
			Arction.RenderingEngine.DrawData m_obj3_ = null;
			StockSeriesPointCoordinates[] m_fillData_ = null;
			if(segmentIndex == 0)
			{
				if (m_axis_.m_enumScrollMode == XAxisScrollMode.Scrolling)
					{
						// Moves every stored object in the three rows by the shift. The fill
						// coordinates come from the first entry of the CSB row, which is then
						// emptied; BXD shifts them and they are added back below.
						if(m_bShouldKeepPreviousPoints_)
						{

						m_obj1_ = m_rd.ShiftDataX(series.WRB[m_iRowIndex_].L, m_fShiftInPixels_);
						m_obj2_ = m_rd.ShiftDataX(series.XRB[m_iRowIndex_].L, m_fShiftInPixels_);
						m_obj3_ = m_rd.ShiftDataX(series.YRB[m_iRowIndex_].L, m_fShiftInPixels_);

						m_fillData_ = series.CSB[m_iRowIndex_][0];
						series.CSB[m_iRowIndex_].Clear();

						series.BXD(ref m_fillData_, m_fShiftInPixels_);
					}
					else
					{
						// A range that moved backwards (MLB beyond rangeMax) merges without a
						// shift.
						if(series.MLB > rangeMax)
							m_fShiftInPixels_ = 0;

						m_obj1_ = m_rd.CombineDrawData(series.WRB[m_iRowIndex_].L, m_fShiftInPixels_, true);
						m_obj2_ = m_rd.CombineDrawData(series.XRB[m_iRowIndex_].L, m_fShiftInPixels_, true);
						m_obj3_ = m_rd.CombineDrawData(series.YRB[m_iRowIndex_].L, m_fShiftInPixels_, true);

						// CXD produces the fill coordinates for this row from the CSB entries,
						// adjusted by the shift.
						m_fillData_ = series.CXD(series.CSB[m_iRowIndex_], m_fShiftInPixels_);
					}
					// AXD gets the same shift, in both the keep and the merge cases.
					series.AXD(m_fShiftInPixels_);


				}
				else
				{
					

					// A non-scrolling axis merges without a pixel shift; the fills still go
					// through CXD with the shift, which is 0 here unless the rebuild path set it.
					m_obj1_ = m_rd.CombineDrawData(series.WRB[m_iRowIndex_].L, false, true);
					m_obj2_ = m_rd.CombineDrawData(series.XRB[m_iRowIndex_].L, false, true);
					m_obj3_ = m_rd.CombineDrawData(series.YRB[m_iRowIndex_].L, false, true);

					m_fillData_ = series.CXD(series.CSB[m_iRowIndex_], m_fShiftInPixels_);


				}
				

				// Segment 0 results go back into their row containers through H; fills are
				// appended to the CSB row.
				if(m_obj1_ != null)
					series.WRB[m_iRowIndex_].H(m_obj1_);
				if(m_obj2_ != null)
					series.XRB[m_iRowIndex_].H(m_obj2_);
				if(m_obj3_ != null)
					series.YRB[m_iRowIndex_].H(m_obj3_);
				if(m_fillData_ != null)
					series.CSB[m_iRowIndex_].Add(m_fillData_);


			}
			else
			{

				if (m_axis_.m_enumScrollMode == XAxisScrollMode.Scrolling)
				{
					
						// Other segments use flat lists and always merge, applying the shift only
						// while scrolling.
						m_obj1_ = m_rd.CombineDrawData(series.ZRB, m_fShiftInPixels_, true);
						m_obj2_ = m_rd.CombineDrawData(series.ASB, m_fShiftInPixels_, true);
						m_obj3_ = m_rd.CombineDrawData(series.BSB, m_fShiftInPixels_, true);
						series.AXD(m_fShiftInPixels_);

						m_fillData_ = series.CXD(series.DSB, m_fShiftInPixels_);

					}
					else
					{
						
						m_obj1_ = m_rd.CombineDrawData(series.ZRB, false, true);
						m_obj2_ = m_rd.CombineDrawData(series.ASB, false, true);
						m_obj3_ = m_rd.CombineDrawData(series.BSB, false, true);

						m_fillData_ = series.CXD(series.DSB, m_fShiftInPixels_);

					}
					// Non-null results are appended so GHD finds data in these lists.
					if(m_obj1_ != null)
						series.ZRB.Add(m_obj1_);
					if(m_obj2_ != null)
						series.ASB.Add(m_obj2_);
					if(m_obj3_ != null)
						series.BSB.Add(m_obj3_);
					if(m_fillData_ != null)
						series.DSB.Add(m_fillData_);

				
			}
			
			//Store position value used to create datas
			series.MLB = rangeMax;
		}

		/// <summary>
		/// Draws the stock series graphic (candlestick or case OHLC)
		/// </summary>
		/// <param name="iSegmentIndex">Graphsegment index</param>
		/// <param name="stockSeries">series instance</param>
		/// <param name="fillAreaClipRegion">Clip region of the fills</param>
        private void GHD(Int32 iSegmentIndex, StockSeries stockSeries, RectangleF fillAreaClipRegion)
        {
            //Use this clip region
            m_rd.SetClipRect(fillAreaClipRegion);

            // The row must match the one FHD filled for segment 0.
            Int32 m_iRowIndex_ = stockSeries.NVD();
            // Segment 0 draws the first object of each WRB and XRB row; other segments draw the
            // first entries of ZRB and ASB.
            if (iSegmentIndex == 0)
            {
                // Both the list and its chosen row must be non-empty before the first object is
                // read.
                if (0 < stockSeries.WRB.Count && 0 < stockSeries.WRB[m_iRowIndex_].L.Count)
                    m_rd.DrawWithDrawData(stockSeries.WRB[m_iRowIndex_].L[0]);
                if (0 < stockSeries.XRB.Count && 0 < stockSeries.XRB[m_iRowIndex_].L.Count)
                    m_rd.DrawWithDrawData(stockSeries.XRB[m_iRowIndex_].L[0]);
            }
            else
            {
                if (0 < stockSeries.ZRB.Count)
                    m_rd.DrawWithDrawData(stockSeries.ZRB[0]);
                if (0 < stockSeries.ASB.Count)
                    m_rd.DrawWithDrawData(stockSeries.ASB[0]);
            }
            #region Candlestick

            // The candle fills below depend on MSB and on the style: CandleStick fills each
            // candle, OptimizedCandleStick draws one prebuilt object, and MSB false draws bodies
            // sized per point from OSB.
            if (stockSeries.MSB)
            {
                if (StockStyle.CandleStick == stockSeries.m_style)
                {
                    //Graph areas to fill
                    StockSeriesPointCoordinates[] m_pointCoordinates_ = null;
                    // Fill coordinates come from the first entry of the CSB row on segment 0, or
                    // the first entry of DSB on segment 1.
                    if (iSegmentIndex == 0 && 0 < stockSeries.CSB.Count && 0 < stockSeries.CSB[m_iRowIndex_].Count)
                        m_pointCoordinates_ = stockSeries.CSB[m_iRowIndex_][0];
                    else if (iSegmentIndex == 1 && 0 < stockSeries.DSB.Count)
                        m_pointCoordinates_ = stockSeries.DSB[0];

                    // Without coordinates nothing more is drawn for this series.
                    if (m_pointCoordinates_ == null)
                        return;

                    Int32 m_iNow_ = m_pointCoordinates_.Length;

                    for (Int32 m_ic_ = 0; m_ic_ < m_iNow_; m_ic_++)
                    {
                        StockSeriesPointCoordinates m_speci_ = m_pointCoordinates_[m_ic_];
                        // The same half-pixel position point goes to BFD for every candle.
                        PointFloat m_posPoint_ = new PointFloat(0.5f, 0.5f);

                        Fill m_paintTool_ = null;
                        // Candles whose close is above the open use the up fill; all others use
                        // the down fill.
                        if (m_pointCoordinates_[m_ic_].CloseAboveOpen)
                        {
                            m_paintTool_ = stockSeries.m_fillUp;
                        }
                        else
                        {
                            m_paintTool_ = stockSeries.m_fillDown;
                        }

                        // The fill object belongs to the series, so its colours are saved here and
                        // put back after the draw.
                        System.Drawing.Color m_colorOriginal_ = m_paintTool_.m_color;
                        System.Drawing.Color m_colorGradientOriginal_ = m_paintTool_.m_colorGradient;
                        // Up candles take ESB and FSB, down candles take GSB and HSB.
                        m_paintTool_.m_color = m_pointCoordinates_[m_ic_].CloseAboveOpen ? stockSeries.ESB : stockSeries.GSB;
                        m_paintTool_.m_colorGradient = m_pointCoordinates_[m_ic_].CloseAboveOpen ? stockSeries.FSB : stockSeries.HSB;

                        System.Drawing.RectangleF m_graph_pointtopoint_for_high_low_ = m_pointCoordinates_[m_ic_].Range;

                        // Draws the candle's Range rectangle with the series border. The last
                        // argument tells BFD whether ZKB is set.
                        BFD(m_graph_pointtopoint_for_high_low_, m_posPoint_,
                            m_paintTool_, true, fillAreaClipRegion, 0, stockSeries.m_border.Style, stockSeries.m_border.m_fWidth, stockSeries.m_border.m_color1, stockSeries.m_border.m_color2, null != stockSeries.ZKB);

                        //Restore original colors
                        m_paintTool_.m_color = m_colorOriginal_;
                        // Restoring keeps the series' configured fill colours unchanged between
                        // candles and between frames.
                        m_paintTool_.m_colorGradient = m_colorGradientOriginal_;

                    }

                }
                else if (stockSeries.m_style == StockStyle.OptimizedCandleStick)
                {
                    //Draw main stock series
                    if (iSegmentIndex == 0)
                    {
                        // The optimized style draws prebuilt draw data, YRB on segment 0 and BSB
                        // otherwise, instead of one fill per candle.
                        if (0 < stockSeries.YRB.Count && 0 < stockSeries.YRB[m_iRowIndex_].L.Count)
                            m_rd.DrawWithDrawData(stockSeries.YRB[m_iRowIndex_].L[0]);
                    }
                    else if (0 < stockSeries.BSB.Count)
                        m_rd.DrawWithDrawData(stockSeries.BSB[0]);
                }
            }
            #endregion

            else
            {
                //Graph areas to fill
                StockSeriesPointCoordinates[] m_pointCoordinates_ = null;
                // Same source of coordinates as in the candlestick branch.
                if (iSegmentIndex == 0 && 0 < stockSeries.CSB.Count && 0 < stockSeries.CSB[m_iRowIndex_].Count)
                    m_pointCoordinates_ = stockSeries.CSB[m_iRowIndex_][0];
                else if (iSegmentIndex == 1 && 0 < stockSeries.DSB.Count)
                    m_pointCoordinates_ = stockSeries.DSB[0];

                // No coordinates means no bodies to draw.
                if (m_pointCoordinates_ == null)
                    return;

                // OSB, RSB, SSB, TSB and USB are indexed by the same candle index, so each must
                // have at least this many entries.
                Int32 m_iNow_ = m_pointCoordinates_.Length;

                for (Int32 m_ic_ = 0; m_ic_ < m_iNow_; m_ic_++)
                {
                    StockSeriesPointCoordinates m_speci_ = m_pointCoordinates_[m_ic_];
                    // Same half-pixel position point as in the candlestick branch.
                    PointFloat m_posPoint_ = new PointFloat(0.5f, 0.5f);


                    Fill m_paintTool_ = null;
                    // Up and down candles choose their fill by CloseAboveOpen, as above.
                    if (m_pointCoordinates_[m_ic_].CloseAboveOpen)
                    {
                        m_paintTool_ = stockSeries.m_fillUp;
                    }
                    else
                    {
                        m_paintTool_ = stockSeries.m_fillDown;
                    }
                    // Saved so the shared fill can be restored after this candle.
                    System.Drawing.Color m_colorOriginal_ = m_paintTool_.m_color;
                    System.Drawing.Color m_colorGradientOriginal_ = m_paintTool_.m_colorGradient;

                    System.Drawing.RectangleF m_graph_pointtopoint_for_high_low_ = m_pointCoordinates_[m_ic_].Range;
                    // The body is re-centred on the range with width OSB[i]. Example: X = 10,
                    // Width = 20 and OSB = 6 give centre 20, so X becomes 17 and Width 6.
                    m_graph_pointtopoint_for_high_low_.X = m_graph_pointtopoint_for_high_low_.X + m_graph_pointtopoint_for_high_low_.Width * 0.5f - stockSeries.OSB[m_ic_] / 2f;
                    m_graph_pointtopoint_for_high_low_.Width = stockSeries.OSB[m_ic_];

                    // Per-candle colours are stored as ARGB integers and converted with
                    // Color.FromArgb.
                    if (m_pointCoordinates_[m_ic_].CloseAboveOpen)
                    {
                        m_paintTool_.m_color = System.Drawing.Color.FromArgb(stockSeries.RSB[m_ic_]);
                        m_paintTool_.m_colorGradient = System.Drawing.Color.FromArgb(stockSeries.SSB[m_ic_]);
                    }
                    else
                    {
                        m_paintTool_.m_color = System.Drawing.Color.FromArgb(stockSeries.TSB[m_ic_]);
                        m_paintTool_.m_colorGradient = System.Drawing.Color.FromArgb(stockSeries.USB[m_ic_]);
                    }

                    // Highlight mixing works as for the error bars: Blink increments IS and mixes
                    // in UR, other modes mix in DefaultColors.K, each at 50.
                    if (stockSeries.IsHighlighted())
                    {
                        if (stockSeries.m_mouseHighlight == MouseOverHighlight.Blink)
                        {
                            stockSeries.HB = true;
                            IS++;
                            m_paintTool_.m_color = ExtensionsClass.CalculateGradient(m_paintTool_.m_color, UR, 50);
                            m_paintTool_.m_colorGradient = ExtensionsClass.CalculateGradient(m_paintTool_.m_colorGradient, UR, 50);
                        }
                        else
                        {
                            stockSeries.HB = true;
                            m_paintTool_.m_color = ExtensionsClass.CalculateGradient(m_paintTool_.m_color, DefaultColors.K, 50);
                            m_paintTool_.m_colorGradient = ExtensionsClass.CalculateGradient(m_paintTool_.m_colorGradient, DefaultColors.K, 50);
                        }

                    }
                    else
                    {
                        // A series that is not highlighted has HB cleared on each candle.
                        stockSeries.HB = false;
                    }

                    // Same fill-and-border call as in the candlestick branch, using the adjusted
                    // body rectangle.
                    BFD(m_graph_pointtopoint_for_high_low_, m_posPoint_,
                        m_paintTool_, true, fillAreaClipRegion, 0, stockSeries.m_border.Style, stockSeries.m_border.m_fWidth, stockSeries.m_border.m_color1, stockSeries.m_border.m_color2, null != stockSeries.ZKB);

                    //Restore original colors
                    m_paintTool_.m_color = m_colorOriginal_;
                    // Both saved colours are written back before the next candle picks its fill.
                    m_paintTool_.m_colorGradient = m_colorGradientOriginal_;


                }

            }


        }
		
    }
	
}
