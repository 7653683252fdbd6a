namespace Arction.WinForms.Charting.SeriesXY
{
#region --- using ---

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Xml.Serialization;

using Arction.WinForms.Charting;
using Arction.WinForms.Charting.Annotations;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.Views.ViewPolar;
using Arction.WinForms.Charting.Views.ViewSmith;
using Arction.WinForms.Charting.Views.ViewXY;

#endregion

/// <summary>
///  Base class for single line series which is progressive by x-value.
/// </summary>
	[Serializable(), Description("Base class for single line series which are progressive by X-value.")]
	public abstract partial class ProgressiveSingleLineSeriesBase : PointLineSeriesBase, ISingleLineSeriesSolveResultReturningSeries
	{
		/// <summary>
		/// Each derived series supplies its own solve by X-axis value. The coordinate-based solve
		/// below works from screen-space point bundles instead.
		/// </summary>
		public abstract LineSeriesValueSolveResult SolveYValueAtXValue(Double x);

		#region --- public ProgressiveSingleLineSeriesBase()---

		public ProgressiveSingleLineSeriesBase()
		{

		}

		#endregion

		#region --- public ProgressiveSingleLineSeriesBase(ViewXY owner)---

		public ProgressiveSingleLineSeriesBase(Arction.WinForms.Charting.Views.ViewXY.ViewXY owner)
			: base(owner)
		{

		}
		#endregion

		#region --- public LineSeriesCoordinateSolveResult SolveYCoordAtXCoord(float x)---

		/// <summary>
		/// Solves (gets series value at given x-axis coordinate location, returns LineSeriesCoordinateSolveResult struct).
		/// 
		/// Notice that if you call this function when using unidirectional drawing
		/// and if x-axis coordinate is located roughly in middle of the chart X-axis
		/// then this functions searches primarily in unidirectional bundle that contains 
		/// coordinate 'x' and only if such unidirectional bundle does not exist or
		/// if it cannot solve X-coordinate then secondary unidirectional bundles are
		/// searched with the given coordinate X.
		/// </summary>
		public LineSeriesCoordinateSolveResult SolveYCoordAtXCoord(float x, bool useDIP = false)
		{
			//Valid unidirectional bundle containing nearest X-coord found?
			int iNearestResultFoundUnidirectionalIndex = -1;

			if (base.DP == null)
			{
				LineSeriesCoordinateSolveResult result = new LineSeriesCoordinateSolveResult();
				result.SolveStatus = LineSeriesSolveStatus.NoPointsFound;

				return result;
			}

			if (useDIP)
			{
				// Convert to pixels before any bundle comparison. Bundle limits are then compared
				// directly against this value.
				x = DpiHelper.DipToPx(x, true);
			}

			int iBundleIndex = -1;

				// This is the same lock taken in SolveYCoordAtXCoordFromUndirectionalBundles. The
				// bundle lists are read only while it is held.
				lock (this.m_lockCursorResolverData)
				{
					this.AlignDrawnBundles();
					//search from unidirectional bundles if result is laying inside
					//unidirectional bundle.
					foreach (UnidirectionalBundle<XDataCoordAndIndex> ubundle in this.listUnidirectionalBundles)
					{
						if (ubundle != null)
						{
							//if bundle contains interval and solve result not yet found then do it
							if (ubundle.xMin <= x && x <= ubundle.xMax)
							{
								// A value of 1 selects listUnidirectionalBundles later on, and 0
								// selects listTemporaryBundles. Any other non-negative value would
								// fall through to the temporary list.
								iNearestResultFoundUnidirectionalIndex = 1;
								break;
							}
						}
					}

					if (iNearestResultFoundUnidirectionalIndex == -1)
					{
						/// -----------------------------------
                        /// Check if X-axis scale breaks are in use, in this case use bundle x-interval limits
                        /// when checking in which interval x value is located
                        float nearestDelta = Single.MaxValue;                        

                        // With X-axis scale breaks, the first and last entries of a bundle do not
                        // give its range. The stored xMin/xMax limits are used instead.
                        bool useSortedByXTemporarySeriesValuesForSearching = DP.IsScaleBreaksEnabledForXAxis(0);

                        for (int n = 0; n < this.listTemporaryBundles.Count; n++)
						{
							UnidirectionalBundle<XDataCoordAndIndex> tbundle = this.listTemporaryBundles[n];
							if (tbundle != null)
							{                               
                                // These defaults are used only when scale breaks are off, and the
                                // else branch below then replaces them anyway.
                                float xMin = tbundle.xDataArray[0].fX;
                                float xMax = tbundle.xDataArray[tbundle.xDataArray.Length - 1].fX;

                                if (useSortedByXTemporarySeriesValuesForSearching)
                                {
                                    xMin = tbundle.xMin;
                                    xMax = tbundle.xMax;

                                    //if bundle contains interval and solve result not yet found then do it
                                    if (xMin <= x && x <= xMax)
                                    {
                                        iNearestResultFoundUnidirectionalIndex = 0;
                                        iBundleIndex = n;
                                        break;
                                    }
                                }
                                else
                                {
                                    //Find first data point from left side which is not ChartTools.Float_NaN X value
                                    int ix = 0;
                                    xMin = tbundle.xDataArray[ix].fX;
                                    // Leading NaN X values are skipped. The scan stops at the last
                                    // element, so an all-NaN bundle leaves xMin as NaN.
                                    while (ChartTools.IsNaN(xMin) && ix < tbundle.xDataArray.Length - 1)
                                    {
                                        ix++;
                                        xMin = tbundle.xDataArray[ix].fX;
                                    }

                                    // If the left scan reached the last element, xMax becomes NaN.
                                    // Comparisons against NaN are false, so such a bundle can
                                    // never contain x. Its distance then comes from xMin alone.
                                    if (ix >= tbundle.xDataArray.Length - 1)
                                    {
                                        xMax = Single.NaN;
                                    }
                                    else
                                    {
                                        ix = tbundle.xDataArray.Length - 1;
                                        xMax = tbundle.xDataArray[ix].fX;

                                        //Find first data point from right side which is not ChartTools.Float_NaN X value
                                        while (ChartTools.IsNaN(xMax) && ix > 0)
                                        {
                                            ix--;
                                            xMax = tbundle.xDataArray[ix].fX;
                                        }
                                    }

                                    // Containment wins immediately, and later bundles are not
                                    // examined.
                                    if (xMin <= x && x <= xMax)
                                    {
                                        iNearestResultFoundUnidirectionalIndex = 0;
                                        iBundleIndex = n;
                                        break;
                                    }
                                }

                                // When no bundle contains x, the bundle whose nearer edge is
                                // closest is remembered. A NaN edge distance never wins the
                                // comparisons below. Because the comparison is strict, the
                                // earliest bundle wins a tie.
                                float deltaXmin = Math.Abs(xMin - x);
                                float deltaXmax = Math.Abs(xMax - x);

                                if (deltaXmax < deltaXmin)
                                {
                                    deltaXmin = deltaXmax;
                                }

                                if (deltaXmin < nearestDelta)
                                {
                                    nearestDelta = deltaXmin;
                                    iNearestResultFoundUnidirectionalIndex = 0;
                                    iBundleIndex = n;
                                }
							}
						}
					}
				}

			//Before reaching this line variable 'iNearestResultFoundUnidirectionalIndex' has set properly
			if (iNearestResultFoundUnidirectionalIndex == -1)
			{
				LineSeriesCoordinateSolveResult result = new LineSeriesCoordinateSolveResult();
				result.SolveStatus = LineSeriesSolveStatus.NoPointsFound;

				return result;
			}

			//do solve solve result

			return this.SolveYCoordAtXCoordFromUndirectionalBundles(x, iNearestResultFoundUnidirectionalIndex, iBundleIndex);
		}

		#endregion --- public LineSeriesCoordinateSolveResult SolveYCoordAtXCoord(float x)---

		#region --- LineSeriesCoordinateSolveResult SolveYCoordAtXCoordFromUndirectionalBundles(float x, int iNearestResultFoundUnidirectionalIndex)---

		/// <summary>
		/// Estimates nearest value of x-axis value 'x' from unidirectional point bundles.
		/// </summary>
		internal LineSeriesCoordinateSolveResult SolveYCoordAtXCoordFromUndirectionalBundles(float x, int iNearestResultFoundUnidirectionalIndex, int iBundleIndex = -1)
		{
			LineSeriesCoordinateSolveResult result = new LineSeriesCoordinateSolveResult();
			result.CoordTop = 0f;
			result.CoordBottom = 0f;
			result.NearestX = 0f;
			result.SolveStatus = LineSeriesSolveStatus.NoPointsFound;

			PointLineSeriesBase thiz = this;

			// NZ below 1 means there is nothing to search, and the result stays NoPointsFound.
			if (this.NZ < 1)
				return result;

			lock (this.m_lockCursorResolverData)
			{
				List<UnidirectionalBundle<XDataCoordAndIndex>> tempUnidirectionalBundles = null;
				if (iNearestResultFoundUnidirectionalIndex == 1)
				{
					tempUnidirectionalBundles = this.listUnidirectionalBundles;
				}
				else
				{
					tempUnidirectionalBundles = this.listTemporaryBundles;
				}

				//calculate result
				if (tempUnidirectionalBundles != null)
				{
					LineSeriesCoordinateSolveResult resultInner = new LineSeriesCoordinateSolveResult();

					// This sentinel marks "nothing accepted yet". The check before returning
					// compares against the same value, so both must change together.
					float minDelta = int.MaxValue;

					// A negative index means every bundle whose interval holds x is searched, and
					// the closest one is kept. Otherwise only the preselected bundle is solved.
					if (iBundleIndex < 0)
					{                        
						PointLineSeries thizPoints = thiz as PointLineSeries;
                        SampleDataSeries thizSample = null;
                        if (thizPoints == null)
                        {
                            thizSample = thiz as SampleDataSeries;
                        }

                        foreach (UnidirectionalBundle<XDataCoordAndIndex> bundle in tempUnidirectionalBundles)
						{
                            //check if x value is in inside bundle interval
                            if (!(x < bundle.xMin || bundle.xMax < x))
                            {
                                LineSeriesCoordinateSolveResult solverBundleSolveResult = SolveYCoordAtXCoordFromUnidirectionalPointBundle(x, bundle.xDataArray);

                                // The strict comparison keeps the first bundle found when
                                // distances are equal.
                                if (solverBundleSolveResult.SolveStatus == LineSeriesSolveStatus.OK && Math.Abs(x - solverBundleSolveResult.NearestX) < minDelta)
                                {
                                    //check value is outside scale breaks
                                    if (DP.IsScaleBreaksEnabledForXAxis(0))
                                    {
                                        // If the series is neither PointLineSeries nor
                                        // SampleDataSeries, no scale break test is made and the
                                        // candidate is accepted.
                                        double xValue = Double.MinValue;
                                        if (thizPoints != null)
                                        {
                                            if (thizPoints.m_pointsType == PointsType.PointsOriginal)
                                            {
                                                // MinIndex indexes the series point array, so the
                                                // point's X value comes from the same array type
                                                // that is currently in use.
                                                xValue = thizPoints.m_points[solverBundleSolveResult.MinIndex].X;
                                            }
                                            else
                                            {
                                                xValue = thizPoints.m_pointsWithErrors[solverBundleSolveResult.MinIndex].X;
                                            }
                                        }
                                        else if (thizSample != null)
                                        {
                                            // For a sampled series, X = first timestamp + index /
                                            // sampling frequency. For example, 10 + 500 / 1000 Hz
                                            // = 10.5.
                                            xValue = thizSample.m_dFirstSampleTimeStamp + solverBundleSolveResult.MinIndex / thizSample.m_dSamplingFrequency;
                                        }

                                        bool inScaleBreakAlready = false;

                                        //check value is outside scale breaks
                                        if (thizPoints != null || thizSample != null)
                                        {
                                            foreach (ScaleBreak scaleBreak in DP.ListScaleBreaksPrimary)
                                            {
                                                //check is per points value inside scale break
                                                if (scaleBreak.m_dBegin < xValue && xValue < scaleBreak.m_dEnd)
                                                {
                                                    inScaleBreakAlready = true;
                                                    break;
                                                }
                                            }
                                        }

                                        if (inScaleBreakAlready == true)
                                        {
                                            // The point is hidden by a break, so this bundle's
                                            // candidate is dropped and the next bundle is tried.
                                            continue;
                                        }
                                    }

                                    resultInner = solverBundleSolveResult;
                                    minDelta = Math.Abs(x - solverBundleSolveResult.NearestX);
                                }
                            }
						}
					}
					else
					{
						LineSeriesCoordinateSolveResult solverBundleSolveResult = SolveYCoordAtXCoordFromUnidirectionalPointBundle(x, tempUnidirectionalBundles[iBundleIndex].xDataArray);
						if (solverBundleSolveResult.SolveStatus == LineSeriesSolveStatus.OK && Math.Abs(x - solverBundleSolveResult.NearestX) < minDelta)
						{
							resultInner = solverBundleSolveResult;
							minDelta = Math.Abs(x - solverBundleSolveResult.NearestX);
						}
					}


					// Only return the inner result if some bundle gave an OK result. Otherwise the
					// empty NoPointsFound result is returned.
					if (minDelta < int.MaxValue)
					{
						return resultInner;
					}
				}
			}

			return result;
		}

		#region --- SolveYCoordAtXCoordFromUnidirectionalPointBundle(float x, s3dFloat_t[] bundle) -----------------------

        /// <summary>
        /// Finds the bundle entry whose fX is nearest to x. It uses a binary search over entries
        /// ordered by X, ascending or descending when the axis is reversed. NaN and empty entries
        /// are stepped over.
        /// </summary>
        private LineSeriesCoordinateSolveResult SolveYCoordAtXCoordFromUnidirectionalPointBundle(float x, XDataCoordAndIndex[] bundle)
		{
			LineSeriesCoordinateSolveResult result = new LineSeriesCoordinateSolveResult();
			result.SolveStatus = LineSeriesSolveStatus.NoPointsFound;

			if (bundle == null ||
				bundle.Length < 1 ||
				DP == null)
			{
				return result;
			}

			// Bundles of one or two entries are answered directly, because the search loop needs a
			// gap between iLow and iHigh.
			if (bundle.Length == 1)
			{
                XDataCoordAndIndex bundle0 = bundle[0];

				result.NearestX = bundle0.fX;
				result.CoordTop = bundle0.fCoordTop;
				result.CoordBottom = bundle0.fCoordBottom;
				result.MinIndex = bundle0.uiMinIndex;
				result.PointCount = bundle0.ushPointCount;
				result.SolveStatus = LineSeriesSolveStatus.OK;
				return result;
			}

			if (bundle.Length == 2)
			{
				//which one is closer
                XDataCoordAndIndex bundle0 = bundle[0];
                XDataCoordAndIndex bundle1 = bundle[1];

                // On an equal distance, the first entry wins.
                if (Math.Abs(bundle0.fX - x) <= Math.Abs(bundle1.fX - x))
				{
					result.NearestX = bundle0.fX;
					result.CoordTop = bundle0.fCoordTop;
					result.CoordBottom = bundle0.fCoordBottom;
					result.MinIndex = bundle0.uiMinIndex;
					result.PointCount = bundle0.ushPointCount;
				}
				else
				{
					result.NearestX = bundle1.fX;
					result.CoordTop = bundle1.fCoordTop;
					result.CoordBottom = bundle1.fCoordBottom;
					result.MinIndex = bundle1.uiMinIndex;
					result.PointCount = bundle1.ushPointCount;
				}

				result.SolveStatus = LineSeriesSolveStatus.OK;
				return result;
			}

			//when x-values change in binary search this value resolves if value is left or right of previous value
			float minDeltaCurrentFullBinaryRound = int.MaxValue;

			int iLow = 0;
			int iHigh = bundle.Length - 1;

			//reuse same vars
			float delta;

			do
			{
				// The loop ends once iMid equals iLow, which happens when iHigh - iLow is 1 or
				// less. The two remaining neighbours are then compared directly.
				int iMid = (iLow + iHigh) / 2;

                XDataCoordAndIndex bundleMid = bundle[iMid];
                
				//if length of current point bundle is zero then search more
				if (ChartTools.IsNaN(bundleMid.fX))
				{
					//search to left and right for first point that has ushPointCount > 0 
					if (BinarySearchForFirstValidPointBundleX(x, bundle, ref iLow, ref iHigh, this.DP.m_bReversed) == true)
					{
						//value found by searching
						continue;
					}
					else
					{
						//No valid value found and iLow and iHigh indeces 
						//are updated to be closest ones to iMid index.
						//
						//Now check if iMid index value is still closer 
						//to wanted x position than iHigh or iLow
						//(not neccesarily because and iHigh and iLow
						//might have changed in algorithm that did not
						//solve value).

						if (iMid != iLow)
						{
							// The helper found no valid entry, so iLow is checked as the candidate
							// instead of the NaN midpoint.
							iMid = iLow;
							bundleMid = bundle[iMid];
						}
					}
				}


				if (iMid == iLow)
				{
					//Lowest index point is nearest in all points

					if (Math.Abs(bundleMid.fX - x) < Math.Abs(result.NearestX - x))
					{
                        bundleMid = bundle[iMid];

						result.NearestX = bundleMid.fX;
						result.CoordTop = bundleMid.fCoordTop;
						result.CoordBottom = bundleMid.fCoordBottom;
						result.MinIndex = bundleMid.uiMinIndex;
						result.PointCount = bundleMid.ushPointCount;
					}

					if (Math.Abs(bundle[iHigh].fX - x) < Math.Abs(result.NearestX - x))
					{
                        bundleMid = bundle[iHigh];

						result.NearestX = bundleMid.fX;
						result.CoordTop = bundleMid.fCoordTop;
						result.CoordBottom = bundleMid.fCoordBottom;
						result.MinIndex = bundleMid.uiMinIndex;
						result.PointCount = bundleMid.ushPointCount;
					}

					result.SolveStatus = LineSeriesSolveStatus.OK;
					return result;
				}


                bundleMid = bundle[iMid];
                
				//Comparison is between intervals.
				//
				//At this point the bundle is not empty so
				//minDeltaCurrentFullBinaryRound can be set
				//to correct value if it is not set already
				if (bundleMid.ushPointCount > 0)
				{
					if (bundleMid.fX < x)
					{
						delta = x - bundleMid.fX;

						// On a reversed axis, X decreases as the index grows, so the opposite
						// bound is moved.
						if (this.DP.m_bReversed)
						{
							// Bounds move to iMid rather than iMid ± 1. This keeps the bracketing
							// pair around x for the final endpoint comparison.
							iHigh = iMid;
						}
						else
						{
							iLow = iMid;
						}
					}
					else if (x < bundleMid.fX)
					{
						delta = bundleMid.fX - x;

						if (this.DP.m_bReversed)
						{
							iLow = iMid;
						}
						else
						{
							iHigh = iMid;
						}
					}
					else
					{
						//exact match

						result.NearestX = bundleMid.fX;
						result.CoordTop = bundleMid.fCoordTop;
						result.CoordBottom = bundleMid.fCoordBottom;
						result.MinIndex = bundleMid.uiMinIndex;
						result.PointCount = bundleMid.ushPointCount;
						result.SolveStatus = LineSeriesSolveStatus.OK;

						return result;
					}

					// The best midpoint is kept because later rounds may end on endpoints that are
					// farther away.
					if (delta < minDeltaCurrentFullBinaryRound)
					{
						minDeltaCurrentFullBinaryRound = delta;

						result.NearestX = bundleMid.fX;
						result.CoordTop = bundleMid.fCoordTop;
						result.CoordBottom = bundleMid.fCoordBottom;
						result.MinIndex = bundleMid.uiMinIndex;
						result.PointCount = bundleMid.ushPointCount;
					}
				}
				else
				{
					//Search to left and right for first point that has ushPointCount > 0 
					if (!BinarySearchForFirstValidPointBundleX(x, bundle, ref iLow, ref iHigh, this.DP.m_bReversed))
					{
						//No valid value found arear are updated to be 
						//closest ones to iMid index.
						break;
					}
				}

			} while (true);

			return result;
		}

		#endregion

		#region --- BinarySearchForFirstValidPointBundleX ----------------------------

		/// <summary>
		/// This functions searches to left and right for first valid data bundle value X.
		/// If valid value is found then this fucntions returns true and iLow and iHigh
		/// are set accordingly so further binary search should stop this bundle since
		/// objective was to search valid bundle value. If this functions does not find
		/// any valid value from left or right then this function returns false and
		/// iLow and iHigh are set to be as close as possible to the iMid index.
		/// If iMid is returned direct xNearest variable should be checked if it is
		/// better than values in iLow and iHigh index.
		/// </summary>
		private static bool BinarySearchForFirstValidPointBundleX(float x, XDataCoordAndIndex[] bundle, ref int iLow, ref int iHigh, bool bReversed)
		{
			// First, iLow is stepped right past empty or NaN entries. A valid entry at the
			// starting position counts as already solved.
			int iTempLow = iLow;
			while (iLow < iHigh)
			{
				if ((bundle[iLow].ushPointCount == 0) || (ChartTools.IsNaN(bundle[iLow].fX)))
				{
					iLow++;
				}
				else
				{
					if (iLow == iTempLow)
					{
						//solved already
						break;
					}

					iLow++;
				}
			}

			// A found entry on the wrong side of x for the axis direction would break the bracket
			// around x. In that case iLow is restored.
			if (ChartTools.IsNaN(bundle[iLow].fX) || ((bundle[iLow].fX < x) && bReversed) || ((x < bundle[iLow].fX) && !bReversed))
			{
				//cannot solve so return this to original value
				//(iMid should be checked)
				iLow = iTempLow;
			}

			// Moving iLow is enough to continue the search, so the high side is left untouched.
			if (iLow != iTempLow)
			{
				return true;
			}

			int iTempHigh = iHigh;
			while (iLow < iHigh)
			{
				// The mirror scan steps iHigh left past empty or NaN entries, with the same side
				// check for the axis direction.
				if ((bundle[iHigh].ushPointCount == 0) || (ChartTools.IsNaN(bundle[iHigh].fX)))
				{
					iHigh--;
				}
				else
				{
					if (iHigh == iTempHigh)
					{
						break;
					}

					iHigh--;
				}
			}

			if (ChartTools.IsNaN(bundle[iHigh].fX) || ((x < bundle[iHigh].fX) && bReversed) || ((bundle[iHigh].fX < x) && !bReversed))
			{
				//cannot solve so return this to original value
				//(iMid should be checked)
				iHigh = iTempHigh;
			}

			// Returns true if either bound moved. False means both bounds are back at their
			// starting values, and the caller must handle the NaN midpoint itself.
			return (iLow != iTempLow || iHigh != iTempHigh);
		}

		#endregion

		#endregion --- LineSeriesCoordinateSolveResult SolveYCoordAtXCoordFromUndirectionalBundles(float x, int iNearestResultFoundUnidirectionalIndex)---
	}
}
