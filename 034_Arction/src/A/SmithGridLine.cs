/*
 * Models one Smith-grid curve: an arc whose geometry depends on Kind, with its end points, label
 * anchor and label angle. Parent and Children links form the tree that SmithGrid builds. Setting
 * Value or Terminus marks the arc or the points dirty. Update then recomputes the arc (which needs
 * the axis transform YI), followed by the end points and angles. Layout projects the result to
 * screen, may clip it to bounds, and sets LabelAngle and IsLaidOut. Mirror lines are copies of
 * VL.C lines reflected across the horizontal axis.
 */
using Arction.Wpf.SemibindableCharting;
using Arction.Wpf.SemibindableCharting.Axes;
using Arction.Wpf.SemibindableCharting.Extensions;
using System;
using System.Collections.Generic;
using System.Drawing;
using PointFloat = Arction.RenderingDefinitions.PointFloat;
using ChartPointFloat = Arction.Wpf.SemibindableCharting.PointFloat;

namespace A
{
	internal class SmithGridLine
	{
		public static int NextId;

		public int Id;

		public VL Kind;

		public bool IsVisible = true;

		public string Label = "";

		public SmithGrid Owner;

		/// <summary>
		/// Null for base and extra lines; the constructor gives such lines Terminus (1, 0).
		/// </summary>
		public SmithGridLine Parent;

		public List<SmithGridLine> Children = new List<SmithGridLine>();

		public WL Arc;

		internal PointFloat Offset = new PointFloat(0f, 0f);

		public bool IsLaidOut;

		public PointFloat StartPoint;

		/// <summary>
		/// The Base points hold the results of UpdateEndPoints. StartPoint and EndPoint are
		/// overwritten by Layout and restored from the Base points at the start of each layout
		/// pass.
		/// </summary>
		public PointFloat BaseStartPoint;

		public PointFloat EndPoint;

		public PointFloat BaseEndPoint;

		/// <summary>
		/// Set by UpdateEndPoints only for VL.C lines.
		/// </summary>
		public PointFloat AxisPoint;

		public PointFloat LabelAnchor;

		public double LabelAngle;

		internal bool Marked;

		public GridOptionsRound Options;

		/// <summary>
		/// Stays -1 for lines made through the four-argument constructor. Base lines get 0 and
		/// generated lines get their Rebuild level.
		/// </summary>
		public int Level = -1;

		private PointFloat terminus = new PointFloat(float.NaN, float.NaN);

		private double lineValue = double.NaN;

		/// <summary>
		/// Both flags start true, so the first Update computes everything.
		/// </summary>
		private bool arcDirty = true;

		private bool pointsDirty = true;

		internal SmithGridLine(SmithGrid owner, VL kind, SmithGridLine parent, double value, int level)
		{
			Id = NextId++;
			Owner = owner;
			Parent = parent;
			Kind = kind;
			Level = level;
			lineValue = value;
			if (parent == null)
			{
				Terminus = new PointFloat(1f, 0f);
			}
		}

		internal SmithGridLine(SmithGrid owner, VL kind, SmithGridLine parent = null, double value = double.NaN)
			: this(owner, kind, parent, value, -1)
		{
		}

		/// <summary>
		/// Copies the computed geometry and the dirty flags so a mirror can skip recomputation.
		/// Children, Options and Id are not copied.
		/// </summary>
		internal SmithGridLine(SmithGridLine source)
			: this(source.Owner, source.Kind, source.Parent, source.Value, source.Level)
		{
			BaseStartPoint = source.BaseStartPoint;
			StartPoint = source.StartPoint;
			BaseEndPoint = source.BaseEndPoint;
			EndPoint = source.EndPoint;
			AxisPoint = source.AxisPoint;
			LabelAngle = source.LabelAngle;
			Terminus = source.Terminus;
			Label = source.Label;
			IsVisible = source.IsVisible;
			Arc = source.Arc;
			pointsDirty = source.pointsDirty;
			arcDirty = source.arcDirty;
		}

		static SmithGridLine()
		{
		}

		/// <summary>
		/// Only VL.C lines can be mirrored; any other kind throws.
		/// </summary>
		internal static SmithGridLine CreateMirror(SmithGridLine source)
		{
			if (source.Kind != VL.C)
			{
				throw new ArgumentException(FN.C(90333));
			}
			SmithGridLine mirror = new SmithGridLine(source);
			mirror.Mirror();
			return mirror;
		}

		internal void Mirror()
		{
			// Going through the Value setter marks the arc and points dirty whenever the value
			// changes, so a later Update rebuilds them from the negated value.
			Value *= -1.0;
			// Subtracting an angle from 360 reflects it across the horizontal axis, consistent
			// with the negated Y coordinates.
			Arc.C = 360.0 - Arc.C;
			Arc.H = 360.0 - Arc.H;
			Arc.J.Y *= -1f;
			Arc.I *= -1.0;
			BaseStartPoint.Y *= -1f;
			BaseEndPoint.Y *= -1f;
			terminus.Y *= -1f;
			AxisPoint.Y *= -1f;
			LabelAngle = 360.0 - LabelAngle;
			// The working angles restart from the reflected unclipped ones, just as at the start
			// of Layout.
			Arc.A = Arc.C;
			Arc.F = Arc.H;
			StartPoint = BaseStartPoint;
			EndPoint = BaseEndPoint;
		}

		internal PointFloat Terminus
		{
			get
			{
				return terminus;
			}
			set
			{
				if (terminus != value)
				{
					terminus = value;
					pointsDirty = true;
				}
			}
		}

		internal double Value
		{
			get
			{
				return lineValue;
			}
			set
			{
				// NaN never equals itself, so assigning NaN always marks the line dirty.
				if (lineValue != value)
				{
					lineValue = value;
					arcDirty = true;
					pointsDirty = true;
				}
			}
		}

		private void UpdateArc()
		{
			// A new arc is built with zero angles; UpdateAngles fills them in after the end points
			// exist.
			Arc = new WL
			{
				I = ComputeRadius(),
				A = 0.0,
				F = 0.0
			};
			Arc.J = ComputeCenter();
		}

		internal double ComputeRadius()
		{
			if (Kind == VL.A)
			{
				return AxisSmithBase.TPC(Value, 1.0);
			}
			return AxisSmithBase.SPC(Value, 1.0);
		}

		/// <summary>
		/// Reads Arc.I, so it must run after the radius is set. For VL.A, the center (1 - r, 0)
		/// puts the circle through (1, 0); with r = 0.5 the center is (0.5, 0) and the leftmost
		/// point is (0, 0). For other kinds, the center (1, r) is also |r| away from (1, 0).
		/// </summary>
		internal PointFloat ComputeCenter()
		{
			if (Kind == VL.A)
			{
				return new PointFloat((float)(1.0 - Arc.I), 0f);
			}
			return new PointFloat(1f, (float)Arc.I);
		}

		private void UpdateEndPoints()
		{
			PointFloat end = Terminus;
			if (Kind == VL.C)
			{
				using (PointSmith pointSmith = new PointSmith(0.0, Value, true, null))
				{
					AxisPoint = Owner.Axis.WPC(pointSmith).FB();
				}
				// With no terminus, the arc runs between the axis point and (1, 0).
				if (end.IsNaN)
				{
					end = new PointFloat(1f, 0f);
				}
				// Whichever end has the larger Y becomes the start.
				if (AxisPoint.Y > end.Y)
				{
					StartPoint = AxisPoint;
					EndPoint = end;
				}
				else
				{
					StartPoint = end;
					EndPoint = AxisPoint;
				}
			}
			else if (!end.IsNaN)
			{
				// For VL.A, the end is the terminus reflected across the horizontal axis: (0.3,
				// 0.4) gives (0.3, -0.4). With a NaN terminus the previous points are kept.
				PointFloat mirrored = end;
				StartPoint = mirrored;
				mirrored.Y -= 2f * end.Y;
				EndPoint = mirrored;
			}
			BaseStartPoint = StartPoint;
			BaseEndPoint = EndPoint;
		}

		private void UpdateAngles()
		{
			Arc.A = Arc.J.AngleToPoint(BaseStartPoint, true).RadToDeg();
			Arc.F = Arc.J.AngleToPoint(BaseEndPoint, true).RadToDeg();
			// Equal angles mean the arc closes on itself. A parentless VL.A line has terminus (1,
			// 0), which reflects to itself, so the arc becomes a full 360-degree circle.
			if (Arc.A == Arc.F)
			{
				Arc.F += 360.0;
			}
			if (AxisPoint.Y > Terminus.Y)
			{
				LabelAngle = Arc.A;
			}
			else
			{
				LabelAngle = Arc.F;
			}
			// C and H keep the unclipped angles, so Layout can restore them before clipping again.
			Arc.C = Arc.A;
			Arc.H = Arc.F;
		}

		internal void Layout(RectangleF bounds)
		{
			// For VL.A the anchor is the circle's leftmost point, 1 - 2r; for other kinds it is
			// the axis point.
			LabelAnchor = (Kind != VL.A) ? AxisPoint : new PointFloat(-2f * (float)Arc.I + 1f, 0f);
			// With empty bounds nothing is projected, and only the label angle and IsLaidOut are
			// set.
			if (bounds.Width > 0f && bounds.Height > 0f)
			{
				PointFloat center = Owner.Axis.YI.ZLE(Arc.J, false);
				PointFloat anchor = Owner.Axis.YI.ZLE(LabelAnchor, false);
				double radius = Math.Abs(Owner.Scale * Arc.I);
				// Restoring from the stored values keeps repeated layouts from compounding earlier
				// clipping.
				Arc.A = Arc.C;
				Arc.F = Arc.H;
				StartPoint = BaseStartPoint;
				EndPoint = BaseEndPoint;
				PointFloat start = Owner.Axis.YI.ZLE(StartPoint, false);
				PointFloat end = Owner.Axis.YI.ZLE(EndPoint, false);
				if (!Owner.ClipToBounds)
				{
					if (Kind == VL.C)
					{
						PointFloat edge = Owner.Axis.YI.ZLE(new PointFloat(1f, 0f), false);
						// Without clipping, a VL.C arc is extended to the screen point of (1, 0)
						// at the end nearer that point, chosen by the sign of the center's Y. The
						// angle is wrapped so that A stays below F.
						if (Arc.J.Y > 0f)
						{
							start = edge;
							Arc.A = 360.0 - center.AngleToPoint(start, true).RadToDeg();
							if (Arc.A > Arc.F)
							{
								Arc.A -= 360.0;
							}
						}
						else
						{
							end = edge;
							Arc.F = 360.0 - center.AngleToPoint(end, true).RadToDeg();
							if (Arc.A > Arc.F)
							{
								Arc.F += 360.0;
							}
						}
					}
					Owner.Axis.YI.YLE(ref start, false);
					Owner.Axis.YI.YLE(ref end, false);
					StartPoint = start;
					EndPoint = end;
				}
				bool startInside = bounds.Contains(start.ToPointF());
				bool endInside = bounds.Contains(end.ToPointF());
				bool anchorInside = bounds.Contains(anchor.ToPointF());
				IsVisible = true;
				if (Owner.ClipToBounds && (!startInside || !endInside || !anchorInside))
				{
					List<PointFloat> intersections = ExtensionsClass.KB(bounds, center, radius, Arc.A, Arc.F);
					// Ends are replaced only when start or end lies outside the bounds. No
					// intersection hides the line. One intersection replaces the outside end. With
					// two, the larger angle becomes the start.
					if (!startInside || !endInside)
					{
						if (intersections.Count <= 0)
						{
							IsVisible = false;
						}
						else if (intersections.Count == 1)
						{
							if (startInside)
							{
								end = intersections[0];
								Arc.F = 360.0 - center.AngleToPoint(end, true).RadToDeg();
							}
							else
							{
								start = intersections[0];
								Arc.A = 360.0 - center.AngleToPoint(start, true).RadToDeg();
							}
						}
						else if (intersections.Count == 2)
						{
							double firstAngle = 360.0 - center.AngleToPoint(intersections[0], true).RadToDeg();
							double secondAngle = 360.0 - center.AngleToPoint(intersections[1], true).RadToDeg();
							if (firstAngle > secondAngle)
							{
								start = intersections[0];
								end = intersections[1];
								Arc.A = firstAngle;
								Arc.F = secondAngle;
							}
							else
							{
								end = intersections[0];
								start = intersections[1];
								Arc.F = firstAngle;
								Arc.A = secondAngle;
							}
						}
						Owner.Axis.YI.YLE(ref start, false);
						Owner.Axis.YI.YLE(ref end, false);
						StartPoint = start;
						EndPoint = end;
					}
				}
			}
			// Computed from the possibly clipped angles, so the label follows the visible part of
			// the arc.
			if (AxisPoint.Y > Terminus.Y)
			{
				LabelAngle = Arc.A;
			}
			else
			{
				LabelAngle = Arc.F;
			}
			IsLaidOut = true;
		}

		internal SmithGridLine AddChild(double value, int level)
		{
			SmithGridLine child = new SmithGridLine(Owner, Kind.XB(), this, value, level);
			AddChild(child);
			return child;
		}

		internal void AddChild(SmithGridLine child)
		{
			// A child must differ in kind from its parent; a same-kind child throws.
			if (child.Kind == Kind)
			{
				throw new ArgumentException(FN.C(90432));
			}
			child.Owner = Owner;
			child.Parent = this;
			// Registering here adds the child to Owner.Lines, so callers must not call Register
			// again.
			Owner.Register(child);
			Children.Add(child);
		}

		internal SmithGridLine AddMirroredChild(SmithGridLine source)
		{
			SmithGridLine mirror = CreateMirror(source);
			AddChild(mirror);
			return mirror;
		}

		internal ChartPointFloat PointAt(double value)
		{
			// Pairs this line's own value with the argument, in an order that depends on Kind, and
			// returns the axis coordinate of that pair.
			if (Kind == VL.A)
			{
				using (PointSmith pointSmith = new PointSmith(Value, value, true, null))
				{
					return Owner.Axis.ValueToCoord(pointSmith, false);
				}
			}
			using (PointSmith pointSmith2 = new PointSmith(value, Value, true, null))
			{
				return Owner.Axis.ValueToCoord(pointSmith2, false);
			}
		}

		internal void Update()
		{
			if (arcDirty)
			{
				// Without the axis transform there is no arc yet; the line stays dirty until the
				// transform is available.
				if (Owner.Axis.YI == null)
				{
					return;
				}
				UpdateArc();
				arcDirty = false;
				pointsDirty = true;
			}
			// Points and angles depend on Arc.J, so they run after any arc update.
			if (pointsDirty)
			{
				UpdateEndPoints();
				UpdateAngles();
				pointsDirty = false;
			}
		}
	}
}
