/*
 * Builds and holds the Smith chart gridlines for one AxisSmith: a real root, two mirrored
 * imaginary roots, then successive levels of real and ±imaginary lines with falling values. Each
 * new line ends where it meets a recent line of the other type that is close enough in view
 * coordinates. Setting Rad or any spacing property only marks the tree dirty. UpdateLines calls
 * DetermiGridLinePoints to rebuild when needed, then refreshes arcs and clips each line to the
 * view in parallel. NextValueCandidate proposes each next value and RoundValue snaps it to a
 * readable step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Arction.RenderingDefinitions;
using Arction.Wpf.SemibindableCharting.Axes;
using Arction.Wpf.SemibindableCharting.Extensions;
namespace Arction.Wpf.SemibindableCharting.Views.ViewSmith
{
	internal class GridLineTree
	{
		internal AxisSmith m_Axis = null;

		/// <summary>
		/// This list contains lines in ordered fashion
		/// lines[0] = Real type (normal) gridlines
		/// lines[1] = Imaginary type gridlines
		/// </summary>
		internal List<GridLine>[] Lines = { new List<GridLine>(), new List<GridLine>() };

		/// <summary>
		/// Roots[0] = Real type (normal) mirrored first gridline on left (R)
		/// Roots[1] = Imaginary type mirrored first gridline on left (-I)
		/// Roots[2] = Imaginary type gridline on left (I)
		/// </summary>
		internal GridLine[] Roots = new GridLine[3];

		/// <summary>
		/// Optional custom gridlines
		/// CustomLineSettings[0] = Real type (normal) gridlines
		/// CustomLineSettings[1] = Imaginary type gridlines
		/// </summary>
		internal IList<GridOptionsSmithExtraLine>[] CustomLineSettings = new IList<GridOptionsSmithExtraLine>[2];


		double m_dRad = double.NaN;
		double m_dRefValue = double.NaN;

		/// <summary>
		/// Set by Rad and cleared only after a full rebuild.
		/// </summary>
		bool m_bRadChanged = true;

		/// <summary>
		/// Spacing controls: the view distance between lines, and how the cut-off limit is derived
		/// from it.
		/// </summary>
		double m_dLimitFactor = 2.0;
		double m_dLimitInc = 0.0;
		double m_dLimitDistance = 80.0;
		int m_dLimitSkip = 2;

		bool m_bClipToCircle = true;

		internal bool AllowViewOptimization = true;

		bool m_bValuesDirty = true;


		internal GridLineTree(AxisSmith axis, double rootValue = double.NaN)
		{
			m_Axis = axis;
			Reset(rootValue);
		}

		internal void Reset(double rootValue)
		{
			foreach (var g in Lines)
				g.Clear();

			// Roots are created once and reused across resets; only their values change.
			for (int i = 0; i < 3; i++)
				if (Roots[i] == null)
					Roots[i] = new GridLine(this, i == 0 ? GridLineType.Real : GridLineType.Img, null, double.NaN, 0);

			Lines[0].Add(Roots[0]);
			Lines[1].Add(Roots[1]);
			Lines[1].Add(Roots[2]);

			// Imaginary roots are ±rootValue so they mirror each other.
			Roots[0].Value = rootValue;
			Roots[1].Value = -rootValue;
			Roots[2].Value = rootValue;
			foreach (GridLine g in Roots)
				g.UpdateArcDefs();
		}

		internal double Rad
		{
			get { return m_dRad; }
			set
			{
				if (m_dRad != value)
				{
					m_dRad = value;
					m_bRadChanged = true;
				}
			}
		}

		internal double RefValue
		{
			get { return m_dRefValue; }
			set
			{
				if (m_dRefValue != value)
				{
					m_dRefValue = value;
					// The root value is rounded in absolute units, so the grid values follow the
					// reference value even when normalized values are shown.
					m_bValuesDirty = true;
				}
			}
		}

		internal double LimitFactor
		{
			get { return m_dLimitFactor; }
			set
			{
				if (m_dLimitFactor != value)
				{
					m_dLimitFactor = value;
					m_bValuesDirty = true;
				}
			}
		}

		internal double LimitInc
		{
			get { return m_dLimitInc; }
			set
			{
				if (m_dLimitInc != value)
				{
					m_dLimitInc = value;
					m_bValuesDirty = true;
				}
			}
		}

		internal double LimitDistance
		{
			get { return m_dLimitDistance; }
			set
			{
				if (m_dLimitDistance != value)
				{
					m_dLimitDistance = value;
					m_bValuesDirty = true;
				}
			}
		}

		internal int LimitSkip
		{
			get { return m_dLimitSkip; }
			set
			{
				if (m_dLimitSkip != value)
				{
					m_dLimitSkip = value;
					m_bValuesDirty = true;
				}
			}
		}

		internal bool ClipToCircle
		{
			// Changing it does not dirty the values, because clipping is redone on every
			// ViewRectOptimizeInternal call.
			get { return m_bClipToCircle; }
			set
			{
				if (m_bClipToCircle != value)
				{
					m_bClipToCircle = value;
				}
			}
		}

		bool m_bNormedValues = false;
		internal bool NormedValues
		{
			get { return m_bNormedValues; }
			set
			{
				if (m_bNormedValues != value)
				{
					m_bNormedValues = value;
					m_bValuesDirty = true;
				}
			}
		}

		/// <summary>
		/// Builds fresh, parentless lines from the custom settings for this type, skips invisible
		/// ones, and computes and clips each at once. They are not added to Lines.
		/// </summary>
		internal List<GridLine> GetCustomGridLines(GridLineType type, System.Drawing.RectangleF rectView)
		{
			List<GridLine> l = new List<GridLine>();
            IEnumerable<GridOptionsSmithExtraLine> ro= CustomLineSettings[(int)type] ?? EmptyList<GridOptionsSmithExtraLine>.Value;
            foreach (GridOptionsSmithExtraLine o in ro)
			{
				GridLine gl = new GridLine(this, type, null, m_Axis.NormImg(o.Value));
                if (o.Visible)
                {
                    gl.CustomOptions = o;
                    gl.UpdateArcDefs();
                    gl.ViewRectOptimizeInternal(rectView);
                    l.Add(gl);
                }
			}
			return l;
		}

		/// <summary>
		/// Appends to the list matching the child's type; called from GridLine.AddChild.
		/// </summary>
		internal void InsertChild(GridLine child)
		{
			Lines[(int)child.Type].Add(child);
		}

		internal void UpdateLines(System.Drawing.RectangleF rectView)
		{

            // True only when the tree was rebuilt, so arcs are recomputed only then.
            var updated = DetermiGridLinePoints();
			var countReal =  Lines[0].Count;
            var totalCount = countReal + Lines[1].Count;
            Parallel.For(0, totalCount, (i) =>
            {
                // One flat index over both lists: with 3 real and 4 imaginary lines, i = 3 maps to
                // Lines[1][0].
                var gl = (i < countReal) ? Lines[0][i] : Lines[1][i - countReal];
                if (updated)
                    gl.UpdateArcDefs();

                if (AllowViewOptimization)
                    gl.ViewRectOptimizeInternal(rectView);

            });
		}

		internal bool DetermiGridLinePoints()
		{
			if (m_Axis == null)
				throw new Exception("No axis.");

			// Returns false when neither Rad nor any value property changed.
			if (!m_bRadChanged && !m_bValuesDirty)
				return false;
		    // The root value comes from the real value whose circle radius is LimitDistance/3,
		    // converted to absolute units, rounded to a whole number and normalized back.
		    double normReal =
		         m_Axis.NormReal(
		             Math.Round(m_Axis.AbsReal(AxisSmithBase.RadToNormReal(m_dLimitDistance/3.0, m_dRad))));
			double lastValue = normReal;
            Reset(lastValue);

			// When the spacing exceeds the radius only the roots remain, and the dirty flags stay
			// set so the next call rebuilds again.
			if (m_dLimitDistance > m_dRad)
				return false;

			double prevValue = lastValue;
			int iLevel = 1;
			int zeroRunCounter = 0;

			while (true)
			{
				string sValue = "";

				double nextValueCand = NextValueCandidate(prevValue: lastValue);
				// Generation ends once the proposed value reaches zero or below.
				if (nextValueCand <= 0)
					break;
				lastValue = RoundValue(nextValueCand, prevValue: lastValue, valueStr: ref sValue);

				// Values should fall on each step; the counter is never reset, so the seventh
				// non-falling step over the whole loop throws.
				if (prevValue <= lastValue)
				{
					if (zeroRunCounter++ > 5)
						throw new Exception(
							"Processed gridline value did not decrese on grid construction for fifth time. Possible never ending loop situation.");
				}
				prevValue = lastValue;

				// Imaginary lines (i = 1) are placed first, then real lines; each iteration adds
				// one real line and two imaginary lines (±value).
				for (int i = 1; i >= 0; i--)
				{
					int lastIdx = Lines[i].Count - 1;
					GridLine parent = Lines[i][lastIdx];
					var linesInv = Lines[(int) parent.Type.InverseInt()];
					int I = 0;
					GridLine gl = null;
					PointFloat invIsec = PointFloat.NaN;

					// search line cutting point
					for (I = linesInv.Count - 1; I >= 0; I--)
					{
                        double limitDistance;
						gl = linesInv[I];
                        // View coordinate where the candidate line of the other type meets the new
                        // value.
                        invIsec = gl.Intersection(lastValue).RDConv();

						// A root stops the search, so the new line runs to its intersection with
						// the root.
						if (gl.Parent == null)
							break;

						// With defaults 80 / 2 - 0 = 40; the branch below halves the first term,
						// giving 20.
						limitDistance = m_dLimitDistance/m_dLimitFactor - m_dLimitInc;

						// search for parent level
						while (parent.Parent != null && parent.Parent.Level >= gl.Level)
							parent = Lines[i][--lastIdx];

						// When the parent's own parent is within LimitSkip levels of the
						// candidate, the smaller limit is used.
						if (parent.Parent != null && parent.Parent.Level + m_dLimitSkip >= gl.Level)
							limitDistance = m_dLimitDistance/m_dLimitFactor*0.5 - m_dLimitInc;

						PointFloat ii = parent.Intersection(gl.Value).RDConv();
						double d = invIsec.DistanceTo(ii);

						// The new line is cut at the first, newest, line of the other type that
						// lies closer than the limit to the parent's crossing.
						if (d < limitDistance)
						{
							break;
						}
					}

					// add childs
                    PointFloat ComplexPos = invIsec.RDConv();
					m_Axis.m_View.CoordsToUCValue(ref ComplexPos);
					// The child has type i and hangs under the line it is cut at.
					GridLine child = new GridLine(this, gl.Type.Inverse(), gl, lastValue, iLevel);
					child.CutPoint = ComplexPos.RDConv();
					child.ValueStr = sValue;

					// An imaginary child also gets a mirrored twin, so its arcs are computed first
					// to be copied.
					if( gl.Type == GridLineType.Real )
					{
						child.UpdateArcDefs();
						gl.AddInverseChild(child);
					}

					gl.AddChild(child);
				}

				iLevel++;
			}
			m_bRadChanged = false;
			m_bValuesDirty = false;

			return true;
		}

		private double NextValueCandidate(double prevValue)
		{
			// Real value whose circle radius is LimitDistance larger than that of prevValue.
			double arg1 = AxisSmithBase.NormRealToRad(prevValue, Rad);
			double arg2 = AxisSmithBase.RadToNormReal(arg1 + LimitDistance, Rad);


            // Uses the newest imaginary line; after Reset the list always holds the two roots.
            GridLine gl = this.Lines[(int)GridLineType.Img][Math.Max(this.Lines[(int)GridLineType.Img].Count - 1, 0)];
            PointFloat ofs = PointFloat.FromAngle(gl.CircleAngle.DegToRad(), (float)LimitDistance);
            // The Y offset is negated to match the view's Y-down axis.
            ofs.Y *= -1;
            PointFloat cptc = m_Axis.m_View.UCValueToCoord(gl.CirclePoint);
            PointFloat ofsp = cptc + ofs;
            // Imaginary value found one LimitDistance along that line's arc from its outer-circle
            // point.
            double arg3 = m_Axis.NormImg(m_Axis.CoordToValue(ofsp.RDConv()).ImgValue);

			// Takes the larger of the two candidate values.
			double result = Math.Max(arg2, arg3);
			return result;
		}

		private double RoundValue(double value, double prevValue, ref string valueStr)
		{
			string s = "";
			double result;
			double nextA = double.NaN;

			double arg1 = AxisSmithBase.NormRealToRad(value, Rad);
			// Value half a LimitDistance further in radius, used to size the rounding step.
			double arg2 = AxisSmithBase.RadToNormReal(arg1 + 0.5*LimitDistance, Rad);

			double prev = value;
			double prevAlt = arg2;

			// Unless normalized values are shown, rounding works in absolute units.
			if (!m_bNormedValues)
			{
				prev = m_Axis.AbsReal(prev);
				prevAlt = m_Axis.AbsReal(prevAlt);
			}

			double len = Math.Abs(prev - prevAlt);

			// When the step crosses 1 from either side, the value snaps to 1 and the label shows
			// the reference value in absolute mode.
			if (arg2 < 1 && 1 < value || value < 1 && 1 < prevValue)
			{
				nextA = 1;
				double labelValue = nextA;

				if (!m_bNormedValues)
				{
					double lenLog = Math.Log10(len);

					if (m_dRefValue >= 10.0)
					{
						if (lenLog < 0)
							labelValue = Math.Round(m_dRefValue, (int) Math.Floor(Math.Abs(lenLog)) + 1);
						else
							labelValue = Math.Round(m_dRefValue);
					}
					else
					{
						// Decimals come from the step size: len 0.03 gives log -1.52, hence 1 + 1
						// = 2 decimals.
						labelValue = Math.Round(m_dRefValue, (int) Math.Floor(Math.Abs(lenLog)) + 1);
					}
				}

				valueStr += labelValue;
			}
			else
			{
				double lenLog = Math.Log10(prev);

				// Values above 10 round down to multiples of 5·10^(digits-2): 237 gives lenPow 50
				// and 200.
				if (lenLog > 1)
				{
					double lenPow = Math.Pow(10, (Math.Floor(lenLog - 1)))*5.0;
					nextA = Math.Floor(prev/lenPow)*lenPow;
					double rootDist = prev - nextA;
					double precisionTest = rootDist/len;

					// If that drops more than 0.4 of len, a finer 2·10^floor(log10 len) step is
					// used: len 20 gives step 20, so 237 becomes 220.
					if (precisionTest > 0.4)
					{
						lenLog = Math.Log10(len);
						lenPow = Math.Pow(10, Math.Floor(lenLog))*2.0;
						nextA = Math.Floor(prev/lenPow)*lenPow;

						s = " FOOO | ";
					}

					s += "  ||Diff: " + len + " |Div:  " + lenPow;
				}
				else if (!double.IsNaN(value))
				{
					lenLog = Math.Log10(len);

					// Smaller values are rounded to decimals taken from the step size, as in the
					// branch above.
					nextA = Math.Round(prev, (int) Math.Floor(Math.Abs(lenLog)) + 1);

					s += "  ||Diff: " + len + " | " + lenLog;
				}

				// The rounded value is converted back to normalized units.
				if (!m_bNormedValues)
					nextA = m_Axis.NormReal(nextA);
			}

			// A NaN result is returned as 0.
			if (double.IsNaN(nextA))
				result = 0;
			else
				result = nextA;

			return result;
		}
	}
}
