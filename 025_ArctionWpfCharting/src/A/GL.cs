/*
 * Builds and caches the grid entries (EL objects) for an AxisSmith. They are kept in two lists,
 * A[0] and A[1], and seeded by three reusable entries in C. Property setters only raise the
 * baseChanged or layoutChanged flags. LB calls MB, which rebuilds only when a flag is set, and
 * then updates every entry of both lists in parallel. The rebuild steps a grid value outward using
 * NextGridValue and RoundGridValue, and for each step appends a new entry linked to an existing
 * one from each list.
 */
using Arction.RenderingDefinitions;
using Arction.Wpf.Charting;
using Arction.Wpf.Charting.Axes;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using PointFloat = Arction.RenderingDefinitions.PointFloat;

namespace A
{
	internal class GL
	{
		/// <summary>
		/// Stores the axis before calling AB, because AB's XB calls run on entries that hold this
		/// instance; the default NaN radius gives the seed entries NaN values.
		/// </summary>
		public GL(AxisSmith axis, double radius = double.NaN)
		{
			this.H = axis;
			AB(radius);
		}

		/// <summary>
		/// Empties both lists and re-adds the seed entries. C entries are created only when null,
		/// so the same three objects survive every rebuild. C[0] (side CL.F) goes to A[0]; C[1] and
		/// C[2] (side CL.A) go to A[1], with values +r, -r and +r.
		/// </summary>
		public void AB(double innerRadius)
		{
			foreach (var list in A)
			{
				list.Clear();
			}

			for (int i = 0; i < 3; i++)
			{
				if (C[i] == null)
				{
					C[i] = new EL(this, i == 0 ? CL.F : CL.A, null, double.NaN);
				}
			}
			A[0].Add(C[0]);
			A[1].Add(C[1]);
			A[1].Add(C[2]);
			C[0].NB = innerRadius;
			C[1].NB = -innerRadius;
			C[2].NB = innerRadius;
			foreach (var spoke in C)
			{
				spoke.XB();
			}
			
		}

		internal double BB
		{
			get => baseValue;
			// Raises baseChanged only on a real change, so MB rebuilds only once after repeated
			// identical sets.
			set
			{
				if ( baseValue != value)
				{
					baseValue = value;
					baseChanged = true;	
				}
			}
		}


		internal double CB
		{
			get => referenceLabel;
			// Marks the layout dirty only when not normalized, because referenceLabel is read only
			// in RoundGridValue's non-normalized branch.
			set
			{
				if (referenceLabel != value)
				{
					referenceLabel = value;
					if (!normalized)
					{
						layoutChanged = true;
					}
				}
			}
		}


		internal double DB
		{
			get => distanceDivisor;
			set
			{
				if (distanceDivisor != value)
				{
					distanceDivisor = value;
					layoutChanged = true;
				}
			}
		}


		internal double EB
		{
			get => distanceOffset;
			set
			{
				if (distanceOffset != value)
				{
					distanceOffset = value;
					layoutChanged = true;
				}
			}
		}


		internal double FB
		{
			get => spacing;
			set
			{
				if (spacing != value)
				{
					spacing = value;
					layoutChanged = true;
				}
			}
		}

		internal int GB
		{
			get => strideMargin;
			set
			{
				if (strideMargin != value)
				{
					strideMargin = value;
					layoutChanged = true;
				}
			}
		}

		internal bool HB
		{
			get => enabled;
			set
			{
				if (enabled != value)
				{
					enabled = value;
				}
			}
		}

		internal bool IB
		{
			get => normalized;
			set
			{
				if (normalized != value)
				{
					normalized = value;
					layoutChanged = true;
				}
			}
		}

		/// <summary>
		/// Returns a fresh list that is not stored in A. A null slot in F is iterated as the empty
		/// VB&lt;GridOptionsSmithExtraLine&gt;.A; entries for invisible lines are built but not
		/// kept.
		/// </summary>
		internal List<EL> JB(CL side, RectangleF bounds)
		{
			var ret = new List<EL>();
			foreach (var line in F[side.WB()] ?? VB<GridOptionsSmithExtraLine>.A)
			{
				var spoke = new EL(this, side, null, H.NormImg(line.Value));
				if (line.Visible)
				{
					spoke.EB = line;
					spoke.XB();
					spoke.TB(bounds);
					ret.Add(spoke);
				}
			}
			
			return ret;
		}

		internal void KB(EL spoke)
		{
			A[spoke.F.WB()].Add(spoke);
		}

		/// <summary>
		/// The two lists are flattened into one index range, e.g. counts 3 and 4 give 7 indices,
		/// and index 5 maps to A[1][2]. Neither list may change while the parallel loop runs.
		/// </summary>
		internal void LB(RectangleF bounds)
		{
			bool rebuilt = MB();
			int firstCount = A[0].Count;
			int count = firstCount + A[1].Count;
			Parallel.For(0, count, RL.I, index =>
			{
				var spoke = (index < firstCount) ? A[0][index] : A[1][index - firstCount];
				if (rebuilt)
				{
					spoke.XB();
				}
				if (V)
				{
					spoke.TB(bounds);
				}
			});
		}


		/// <summary>
		/// Returns true only when a rebuild happened. The first grid value is spacing/3 (through
		/// DOC), converted to absolute units, rounded and normalized again, and AB re-seeds the
		/// lists with it.
		/// </summary>
		internal bool MB()
		{
			if (H == null)
			{
				throw new Exception(DM.C(71401));
			}

			if (  !baseChanged && !layoutChanged)
			{
				return false;
			}

			double rValue = H.NormReal(Math.Round(H.AbsReal(AxisSmithBase.DOC(spacing / 3.0, baseValue))));
			AB(rValue);

			// A NaN baseValue also enters this branch because the comparison is false. When the
			// branch is skipped, both flags stay set and the next call tries again.
			if (!(spacing > baseValue))
			{
				double lastValue = rValue;
				int gridStride = 1;
				int lastValueCount = 0;
				while (true)
				{
					string gridLineTextMarker = "";
					double dValue = NextGridValue(rValue);
					if( dValue <= 0.0)
					{
						break;
					}

					rValue = RoundGridValue(dValue, rValue, ref gridLineTextMarker);
					// Counts steps whose value did not fall; the seventh such step throws. The
					// counter is never reset, so these steps need not be consecutive.
					if(lastValue <= rValue)
					{
						if(lastValueCount++ > 5)
						{
							// dead loop workaround
							throw new Exception(DM.C(71418));
						}
					}
					lastValue = rValue;
					

					// For list 1 and then list 0, walks the list chosen by spoke.F.VB() backwards.
					// It stops at the first entry with no K, or at the first whose point at rValue
					// lies within num pixels of spoke's point. With spacing 80, divisor 2 and
					// offset 0, num is 40; near a stride boundary it is 20.
					for (int i = 1; i >= 0; --i)
					{
						int currentSpokeIndex = this.A[i].Count - 1;
						EL spoke = this.A[i][currentSpokeIndex];
						var list = this.A[spoke.F.VB()];
						int j = 0;
						EL spoke2 = null;
						PointFloat pointFloat = PointFloat.NaN;

						for (j = list.Count - 1; j >= 0; --j)
						{
							spoke2 = list[j];
							pointFloat = spoke2.WB(rValue).FB();
							if (spoke2.K == null)
							{
								break;
							}
							double num = (spacing / distanceDivisor - distanceOffset);
							while (spoke.K != null && spoke.K.FB >= spoke2.FB)
							{
								spoke = this.A[i][--currentSpokeIndex];
							}
							if (spoke.K != null && spoke.K.FB + strideMargin >= spoke2.FB)
							{
								num = (spacing / distanceDivisor * 0.5 - distanceOffset);
							}
							
							PointFloat pointFloat2 = spoke.WB(spoke2.NB).FB();
							double distance = pointFloat.DistanceTo(pointFloat2);
							if (distance < num)
							{
								break;
							}
						}

						
						var pointFloat3 = pointFloat.FB();
						H.VI.CoordsToUCValue(ref pointFloat3, false);
						
						// The new entry takes its side from spoke2.F.XB(), links to spoke2 as its
						// parent, and records the stride count; CL.F parents also get VB.
						EL spoke3 = new EL(this, spoke2.F.XB(), spoke2, rValue, gridStride)
						{
							MB = pointFloat3.FB(),
							I = gridLineTextMarker,
						};
						
						if (spoke2.F == CL.F)
						{
							spoke3.XB();
							spoke2.VB(spoke3);
						}
						spoke2.UB(spoke3);
					}
					
					++gridStride;
				}

				// Both flags are cleared only after generation finishes, so a throw inside the
				// loop leaves them set.
				baseChanged = false;
				layoutChanged = false;

				return true;
			}

			return false;
		}

		/// <summary>
		/// Returns the larger of two candidates. The first steps one spacing past pValue. The
		/// second moves spacing pixels from the last A[1] entry along its angle BB, with Y negated,
		/// and reads that point's imaginary value back.
		/// </summary>
		private double NextGridValue(double pValue)
		{
			double num = AxisSmithBase.BOC(pValue, baseValue);
			double num2 = AxisSmithBase.DOC(num + spacing, baseValue);
			EL spoke = A[1][Math.Max(A[1].Count - 1, 0)];
			var pf = PointFloat.FromAngle(Arction.Wpf.Charting.Extensions.Extensions.DegToRad(spoke.BB), spacing);
			pf.Y *= -1;
			PointFloat pointFloat = H.VI.MHE(spoke.V, false);
			PointFloat pointFloat2 = pointFloat + pf;
			PointSmith pointSmith = H.CoordToValue(pointFloat2.FB(), false);
			double num3 = H.NormImg(pointSmith.ImgValue);
			double result = Math.Max(num2, num3);
			return result;
		}


		/// <summary>
		/// Snaps to 1.0 when the half-spacing window, or the step from the previous value, crosses
		/// 1.0. Otherwise a value above 10 is floored to a multiple of 5·10^(floor(log)−1): 347
		/// gives step 50 and 300. If the remainder exceeds 0.4 of the window, e.g. 47/100, the step
		/// becomes 2·10^floor(log window), giving 200. A NaN result returns 0.
		/// </summary>
		private double RoundGridValue(double yMajorDivBounds, double radiusMajorDiv, ref string label)
		{
			string text = "";
			double num2;
			double val = double.NaN;
			double num = AxisSmithBase.BOC(yMajorDivBounds, baseValue);
			
			num2 = AxisSmithBase.DOC(num + 0.5 * spacing, baseValue);
			
			double yLows = yMajorDivBounds;
			double yHigh = num2;
			if (!normalized)
			{
				yLows = H.AbsReal(yLows);
				yHigh = H.AbsReal(yHigh);
			}
			double num3 = Math.Abs(yLows - yHigh);

			if ((num2 < 1.0 && 1.0 < yMajorDivBounds) || (yMajorDivBounds < 1.0 && 1.0 < radiusMajorDiv))
			{
				double ltyC;
				val = (yMajorDivBounds = ltyC = 1.0);
				double num4 = ltyC;
				if (!normalized)
				{
					yLows = H.AbsReal(yMajorDivBounds);
					double num5 = Math.Log10(num3);
					// Decimal places are floor(|log10 window|)+1: a window of 0.05 gives 2 places.
					num4 = Math.Round(yLows, (int)Math.Floor(Math.Abs(num5)) + 1);
					if (referenceLabel >= 10.0)
					{
						if (num5 < 0.0)
						{
							num4 = Math.Round(referenceLabel, (int)Math.Floor(Math.Abs(num5)) + 1);
						}
						else
						{
							num4 = Math.Round(referenceLabel);
						}
					}
					else
					{
						num4 = Math.Round(referenceLabel, (int)Math.Floor(Math.Abs(num5)) + 1);
					}
				}
				label += num4.ToString();
			}
			else
			{
				double num6 = Math.Log10(yLows);
				if (num6 > 1.0)
				{
					double num7 = Math.Pow(10.0, Math.Floor(num6 - 1.0)) * 5.0;
					val = Math.Floor(yLows / num7) * num7;
					double num8 = yLows - val;
					double num9 = num8 / num3;
					if (num9 > 0.4)
					{
						num6 = Math.Log10(num3);
						num7 = Math.Pow(10.0, Math.Floor(num6)) * 2.0;
						val = Math.Floor(yLows / num7) * num7;
						text += DM.C(71652);
					}
					text = text + DM.C(71669) + num3 + DM.C(71690) + num7;
				}
				else if (!double.IsNaN(yMajorDivBounds))
				{
					num6 = Math.Log10(num3);
					val = Math.Round(yLows, (int)Math.Floor(Math.Abs(num6)) + 1);
					text = DM.C(71669) + num3 + DM.C(71707) + num6;
				}
				if (!normalized)
				{
					val = H.NormReal(val);
				}
			}

			if ((double.IsNaN(val)))
			{
				return 0;
			}
			return val;

			

		}
		internal AxisSmith H;

		/// <summary>
		/// Indexed by a side's WB() value; entries added by KB and MB accumulate here until the
		/// next AB.
		/// </summary>
		internal List<EL>[] A = new List<EL>[]
		{
			new List<EL>(),
			new List<EL>()
		};

		internal EL[] C = new EL[3];

		/// <summary>
		/// One extra-line collection per side; slots may stay null, which JB accepts.
		/// </summary>
		internal IList<GridOptionsSmithExtraLine>[] F = new IList<GridOptionsSmithExtraLine>[2];

		private double baseValue = double.NaN;

		private double referenceLabel = double.NaN;

		private double distanceOffset;

		private bool baseChanged = true;

		private double distanceDivisor = 2.0;

		private double spacing = 80.0;

		private int strideMargin = 2;

		private bool enabled = true;

		private bool normalized;

		private bool layoutChanged = true;

		/// <summary>
		/// When false, LB still rebuilds but skips the TB pass.
		/// </summary>
		internal bool V = true;
	}
}
