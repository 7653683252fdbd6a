/*
 * Builds a Smith-axis grid as two lists of lines and lays them out. Rebuild runs only after the
 * scale or a spacing setting has changed. It resets the lists to three base lines, then repeatedly
 * derives the next grid value from the spacing and the newest line's label position and rounds it.
 * For each list it then attaches a new child line to the newest crossing line that still leaves
 * enough room. Children enter Lines through Register, so the lists grow while the loop reads them.
 * Layout calls Rebuild and then processes every line in parallel. CreateExtraLines builds
 * option-driven lines that are never stored in Lines.
 */
using Arction.Wpf.SemibindableCharting;
using Arction.Wpf.SemibindableCharting.Axes;
using Arction.Wpf.SemibindableCharting.Extensions;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading.Tasks;
using PointFloat = Arction.RenderingDefinitions.PointFloat;
using ChartPointFloat = Arction.Wpf.SemibindableCharting.PointFloat;

namespace A
{
	internal class SmithGrid
	{
		/// <summary>
		/// Reset puts the VL.A base line in slot 0 and both VL.C base lines in slot 1. Register
		/// later files each line into the slot given by its Kind.WB().
		/// </summary>
		internal List<SmithGridLine>[] Lines = new List<SmithGridLine>[2]
		{
			new List<SmithGridLine>(),
			new List<SmithGridLine>()
		};

		internal AxisSmith Axis;

		/// <summary>
		/// Created once and reused by every Reset. Index 0 is VL.A, and indexes 1 and 2 are VL.C
		/// lines with opposite-signed values.
		/// </summary>
		internal SmithGridLine[] BaseLines = new SmithGridLine[3];

		/// <summary>
		/// Either slot may be null; CreateExtraLines then falls back to
		/// ZB&lt;GridOptionsSmithExtraLine&gt;.A.
		/// </summary>
		internal IList<GridOptionsSmithExtraLine>[] ExtraLines = new IList<GridOptionsSmithExtraLine>[2];

		private double scale = double.NaN;

		private double referenceValue = double.NaN;

		/// <summary>
		/// Both dirty flags start true, so the first Rebuild always regenerates the grid.
		/// </summary>
		private bool scaleChanged = true;

		private double spacingDivisor = 2.0;

		private double spacingOffset;

		/// <summary>
		/// With the defaults, the normal minimum gap in Rebuild is 80 / 2 - 0 = 40, and the reduced
		/// gap is 80 / 2 * 0.5 - 0 = 20.
		/// </summary>
		private double spacing = 80.0;

		private int levelGap = 2;

		private bool clipToBounds = true;

		/// <summary>
		/// When set, ReferenceValue changes do not dirty the grid, and RoundValue skips the
		/// AbsReal/NormReal conversions.
		/// </summary>
		private bool normalized;

		private bool settingsChanged = true;

		/// <summary>
		/// When false, LayoutJob still updates lines after a rebuild but skips Layout.
		/// </summary>
		internal bool LayoutEnabled = true;

		internal SmithGrid(AxisSmith axis, double value = double.NaN)
		{
			Axis = axis;
			Reset(value);
		}

		internal void Reset(double value)
		{
			// Only the lists are cleared; the BaseLines objects survive and are re-added below.
			foreach (List<SmithGridLine> list in Lines)
			{
				list.Clear();
			}
			for (int i = 0; i < 3; i++)
			{
				if (BaseLines[i] == null)
				{
					// Base lines get level 0 and no parent, so their constructor sets Terminus to
					// (1, 0).
					BaseLines[i] = new SmithGridLine(this, (i != 0) ? VL.C : VL.A, null, double.NaN, 0);
				}
			}
			Lines[0].Add(BaseLines[0]);
			Lines[1].Add(BaseLines[1]);
			Lines[1].Add(BaseLines[2]);
			BaseLines[0].Value = value;
			// A NaN value stays NaN here, because -NaN is NaN.
			BaseLines[1].Value = -value;
			BaseLines[2].Value = value;
			foreach (SmithGridLine line in BaseLines)
			{
				// Update recomputes only what the Value setter marked dirty.
				line.Update();
			}
		}

		internal double Scale
		{
			get
			{
				return scale;
			}
			set
			{
				// NaN never equals itself, so assigning NaN always counts as a change.
				if (scale != value)
				{
					scale = value;
					scaleChanged = true;
				}
			}
		}

		internal double ReferenceValue
		{
			get
			{
				return referenceValue;
			}
			set
			{
				if (referenceValue != value)
				{
					referenceValue = value;
					// RoundValue reads referenceValue only in non-normalized mode, so a change has
					// no effect on lines while normalized.
					if (!normalized)
					{
						settingsChanged = true;
					}
				}
			}
		}

		internal double SpacingDivisor
		{
			get
			{
				return spacingDivisor;
			}
			set
			{
				if (spacingDivisor != value)
				{
					spacingDivisor = value;
					settingsChanged = true;
				}
			}
		}

		internal double SpacingOffset
		{
			get
			{
				return spacingOffset;
			}
			set
			{
				if (spacingOffset != value)
				{
					spacingOffset = value;
					settingsChanged = true;
				}
			}
		}

		internal double Spacing
		{
			get
			{
				return spacing;
			}
			set
			{
				if (spacing != value)
				{
					spacing = value;
					settingsChanged = true;
				}
			}
		}

		internal int LevelGap
		{
			get
			{
				return levelGap;
			}
			set
			{
				if (levelGap != value)
				{
					levelGap = value;
					settingsChanged = true;
				}
			}
		}

		internal bool ClipToBounds
		{
			get
			{
				return clipToBounds;
			}
			set
			{
				// Does not touch settingsChanged, because clipping is applied only in
				// SmithGridLine.Layout, not in Rebuild.
				if (clipToBounds != value)
				{
					clipToBounds = value;
				}
			}
		}

		internal bool Normalized
		{
			get
			{
				return normalized;
			}
			set
			{
				if (normalized != value)
				{
					normalized = value;
					settingsChanged = true;
				}
			}
		}

		/// <summary>
		/// Each option yields a fresh parentless line whose value is passed through NormImg. Only
		/// visible options are updated, laid out and returned. The lines are not registered, so
		/// Rebuild and Layout never see them.
		/// </summary>
		internal List<SmithGridLine> CreateExtraLines(VL kind, RectangleF bounds)
		{
			List<SmithGridLine> result = new List<SmithGridLine>();
			IList<GridOptionsSmithExtraLine> extraLines = ExtraLines[kind.WB()] ?? ZB<GridOptionsSmithExtraLine>.A;
			foreach (GridOptionsSmithExtraLine extraLine in extraLines)
			{
				SmithGridLine line = new SmithGridLine(this, kind, null, Axis.NormImg(extraLine.Value));
				if (extraLine.Visible)
				{
					line.Options = extraLine;
					line.Update();
					line.Layout(bounds);
					result.Add(line);
				}
			}
			return result;
		}

		internal void Register(SmithGridLine line)
		{
			// Called from SmithGridLine.AddChild, so every child becomes part of the next parallel
			// layout.
			Lines[line.Kind.WB()].Add(line);
		}

		internal void Layout(RectangleF bounds)
		{
			LayoutJob job = new LayoutJob();
			job.Bounds = bounds;
			job.Owner = this;
			// Rebuild must run before counting, because it replaces the list contents.
			job.Rebuilt = Rebuild();
			job.FirstCount = Lines[0].Count;
			int total = job.FirstCount + Lines[1].Count;
			// The flat index covers both lists: with 3 and 5 lines, total is 8 and index 4 maps to
			// Lines[1][1]. The lists must not change during the loop.
			Parallel.For(0, total, TM.I, (Action<int>)job.Run);
		}

		/// <summary>
		/// Returns true only after a full regeneration. It returns false when nothing changed or
		/// when spacing exceeds scale; in the second case the flags stay set, so every later call
		/// resets again.
		/// </summary>
		internal bool Rebuild()
		{
			if (Axis == null)
			{
				throw new Exception(FN.C(90588));
			}
			if (!scaleChanged && !settingsChanged)
			{
				return false;
			}
			// The first value comes from spacing / 3 converted by VPC at the current scale, made
			// absolute, rounded to a whole number and normalized back.
			double value = Axis.NormReal(Math.Round(Axis.AbsReal(AxisSmithBase.VPC(spacing / 3.0, scale))));
			Reset(value);
			if (spacing > scale)
			{
				return false;
			}
			double previousValue = value;
			int level = 1;
			int repeatCount = 0;
			string label;
			while (true)
			{
				label = "";
				double nextValue = NextValue(value);
				// This is the loop's only normal exit.
				if (nextValue <= 0.0)
				{
					break;
				}
				value = RoundValue(nextValue, value, ref label);
				// A rounded value not below the previous one increments repeatCount, which is
				// never reset. The seventh such step throws instead of letting the loop run on.
				if (previousValue <= value && repeatCount++ > 5)
				{
					throw new Exception(FN.C(90605));
				}
				previousValue = value;
				for (int kindIndex = 1; kindIndex >= 0; kindIndex--)
				{
					int lineIndex = Lines[kindIndex].Count - 1;
					SmithGridLine line = Lines[kindIndex][lineIndex];
					// The newest line of each list looks for a parent among the lines of the list
					// selected by Kind.VB().
					List<SmithGridLine> crossingLines = Lines[line.Kind.VB()];
					SmithGridLine candidate = null;
					PointFloat candidatePoint = PointFloat.NaN;
					// The scan runs from newest to oldest and stops at a parentless candidate or
					// at the first one closer than minDistance. Index 0 is always a base line with
					// no parent, so the scan always ends with a non-null candidate.
					for (int i = crossingLines.Count - 1; i >= 0; i--)
					{
						candidate = crossingLines[i];
						candidatePoint = candidate.PointAt(value).FB();
						if (candidate.Parent == null)
						{
							break;
						}
						double minDistance = spacing / spacingDivisor - spacingOffset;
						// Steps line back through its own list until its parent's level is below
						// the candidate's. Base lines have no parent, so the walk stops at index 0
						// at the latest.
						while (line.Parent != null && line.Parent.Level >= candidate.Level)
						{
							line = Lines[kindIndex][--lineIndex];
						}
						// When the two levels are within levelGap, the threshold halves; with the
						// defaults it drops from 40 to 20.
						if (line.Parent != null && line.Parent.Level + levelGap >= candidate.Level)
						{
							minDistance = spacing / spacingDivisor * 0.5 - spacingOffset;
						}
						// The distance is measured between the candidate at the new value and line
						// at the candidate's value.
						PointFloat linePoint = line.PointAt(candidate.Value).FB();
						double distance = candidatePoint.DistanceTo(linePoint);
						if (distance < minDistance)
						{
							break;
						}
					}
					ChartPointFloat endPoint = candidatePoint.FB();
					// The crossing point is converted in place and becomes the new line's
					// Terminus.
					Axis.YI.CoordsToUCValue(ref endPoint, false);
					SmithGridLine newLine = new SmithGridLine(this, candidate.Kind.XB(), candidate, value, level);
					newLine.Terminus = endPoint.FB();
					newLine.Label = label;
					if (candidate.Kind == VL.A)
					{
						// The new line must be computed before CreateMirror copies it.
						// CreateMirror throws unless the new line's kind is VL.C.
						newLine.Update();
						candidate.AddMirroredChild(newLine);
					}
					// AddChild registers the line, so it becomes the "newest line" on the next
					// iteration.
					candidate.AddChild(newLine);
				}
				level++;
			}
			// The flags are cleared only here, after a complete rebuild.
			scaleChanged = false;
			settingsChanged = false;
			return true;
		}

		private double NextValue(double value)
		{
			double position = AxisSmithBase.TPC(value, scale);
			double spacedValue = AxisSmithBase.VPC(position + spacing, scale);
			// Lines[1] holds at least the two VL.C base lines after Reset; Math.Max only keeps the
			// index non-negative.
			SmithGridLine lastLine = Lines[1][Math.Max(Lines[1].Count - 1, 0)];
			PointFloat offset = PointFloat.FromAngle(lastLine.LabelAngle.DegToRad(), spacing);
			offset.Y *= -1f;
			PointFloat screenPoint = Axis.YI.ZLE(lastLine.AxisPoint, false);
			PointFloat shifted = screenPoint + offset;
			// The second candidate is the image value at the screen point one spacing beyond the
			// last line's axis point, along its label angle.
			double imgValue = Axis.NormImg(Axis.CoordToValue(shifted.FB(), false).ImgValue);
			// The larger of the two candidates is taken, so the next value satisfies both the
			// spacing step and the label offset.
			double result = Math.Max(spacedValue, imgValue);
			return result;
		}

		/// <summary>
		/// Snaps to 1.0 when the value crosses 1; otherwise rounds to a grid-friendly number. Only
		/// the snap to 1.0 appends to label. A NaN result becomes 0.
		/// </summary>
		private double RoundValue(double value, double previousValue, ref string label)
		{
			double result = double.NaN;
			double position = AxisSmithBase.TPC(value, scale);
			double halfStepValue = AxisSmithBase.VPC(position + 0.5 * spacing, scale);
			double absValue = value;
			double absHalfStep = halfStepValue;
			if (!normalized)
			{
				absValue = Axis.AbsReal(absValue);
				absHalfStep = Axis.AbsReal(absHalfStep);
			}
			// step is the size of a half-spacing move at this value, in absolute units unless
			// normalized.
			double step = Math.Abs(absValue - absHalfStep);
			// Triggers when value and its half step straddle 1, or when value has just dropped
			// below 1 from a previous value above it.
			if ((halfStepValue < 1.0 && 1.0 < value) || (value < 1.0 && 1.0 < previousValue))
			{
				double labelValue = (result = (value = 1.0));
				if (!normalized)
				{
					absValue = Axis.AbsReal(value);
					double magnitude = Math.Log10(step);
					labelValue = Math.Round(absValue, (int)Math.Floor(Math.Abs(magnitude)) + 1);
					if (referenceValue >= 10.0)
					{
						// The decimal count comes from step: a step of 0.05 gives log10 ≈ -1.30,
						// so floor(1.30) + 1 = 2 decimals, and a reference of 7.123 becomes 7.12.
						// A reference of 10 or more with a step of 1 or more is rounded to a whole
						// number.
						labelValue = ((!(magnitude < 0.0)) ? Math.Round(referenceValue) : Math.Round(referenceValue, (int)Math.Floor(Math.Abs(magnitude)) + 1));
					}
					else
					{
						labelValue = Math.Round(referenceValue, (int)Math.Floor(Math.Abs(magnitude)) + 1);
					}
				}
				label += labelValue;
			}
			else
			{
				double magnitude = Math.Log10(absValue);
				if (magnitude > 1.0)
				{
					// Used for values above 10: 347 gives magnitude 2.54, so roundStep is 10^1 * 5
					// = 50 and the result is 300.
					double roundStep = Math.Pow(10.0, Math.Floor(magnitude - 1.0)) * 5.0;
					result = Math.Floor(absValue / roundStep) * roundStep;
					double remainder = absValue - result;
					// If the cut-off exceeds 0.4 of a step, a finer step is used: with step 50, 47
					// / 50 = 0.94, so roundStep becomes 10^1 * 2 = 20 and the result is 340.
					if (remainder / step > 0.4)
					{
						magnitude = Math.Log10(step);
						roundStep = Math.Pow(10.0, Math.Floor(magnitude)) * 2.0;
						result = Math.Floor(absValue / roundStep) * roundStep;
					}
				}
				else if (!double.IsNaN(value))
				{
					magnitude = Math.Log10(step);
					// For example, 0.4376 with step 0.03 gives log10 ≈ -1.52, so it is rounded to
					// 2 decimals, which is 0.44.
					result = Math.Round(absValue, (int)Math.Floor(Math.Abs(magnitude)) + 1);
				}
				if (!normalized)
				{
					result = Axis.NormReal(result);
				}
			}
			if (double.IsNaN(result))
			{
				return 0.0;
			}
			return result;
		}

		/// <summary>
		/// Holds the data the Parallel.For body needs; each index reads one list entry.
		/// </summary>
		private sealed class LayoutJob
		{
			public bool Rebuilt;

			public int FirstCount;

			public SmithGrid Owner;

			public RectangleF Bounds;

			public void Run(int index)
			{
				SmithGridLine line = index < FirstCount ? Owner.Lines[0][index] : Owner.Lines[1][index - FirstCount];
				if (Rebuilt)
				{
					// The update runs only after a rebuild; otherwise Layout reuses the stored
					// geometry.
					line.Update();
				}
				if (Owner.LayoutEnabled)
				{
					line.Layout(Bounds);
				}
			}
		}
	}
}
