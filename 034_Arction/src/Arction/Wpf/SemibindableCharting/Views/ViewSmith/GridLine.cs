/*
 * Models one Smith chart gridline in unit-circle values: either a constant-real circle or a
 * constant-imaginary arc, linked to lines of the opposite type through Parent and Childs inside a
 * GridLineTree. Setting Value or CutPoint only raises dirty flags, so UpdateArcDefs must run
 * before the geometry is read. It rebuilds radius and center when the value changed, and endpoints
 * and angles when either changed. ViewRectOptimizeInternal then restarts from those initial points
 * and angles on each call and trims them to the view rectangle. Intersection gives the view
 * coordinate where this line meets a line of the other type.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Arction.RenderingDefinitions;
using Arction.Wpf.SemibindableCharting.Axes;
using Arction.Wpf.SemibindableCharting.Extensions;
namespace Arction.Wpf.SemibindableCharting.Views.ViewSmith
{
    internal class GridLine
    {
        public bool Visible = true;
        public GridLineType Type;
        public GridLineTree Tree;
        /// <summary> Parent gridline from which this instance is derived</summary>
        public GridLine Parent;
        /// <summary> Childen gridlines, which are derived from this instance</summary>
        public List<GridLine> Childs = new List<GridLine>();

        /// <summary>
        /// Arc geometry in unit-circle values; StartAngle/EndAngle are the drawn span,
        /// InitialStartAngle/InitialEndAngle the untrimmed span that clipping restarts from.
        /// </summary>
        public ArcDef Arc;
        public bool Updated;
        public PointFloat StartPoint;
        /// <summary>
        /// Untrimmed endpoints set by UpdateInitialPoints; StartPoint and EndPoint are overwritten
        /// by clipping and restored from these.
        /// </summary>
        public PointFloat InitialStartPoint;
        public PointFloat EndPoint;
        public PointFloat InitialEndPoint;
        /// <summary>
        /// For imaginary lines, the point where the arc meets the outer circle (real part 0); the
        /// real branch does not set it.
        /// </summary>
        public PointFloat CirclePoint;
        public PointFloat LabelPoint;
        /// <summary>
        /// Arc angle at the end that lies on the outer circle, chosen by comparing CirclePoint.Y
        /// with CutPoint.Y.
        /// </summary>
        public double CircleAngle;
        internal PointFloat DebugPoint = new PointFloat(0, 0);
        internal bool DebugHilight;

        public string ValueStr = "";
        /// <summary>
        /// Taken from the static Count, so every construction, copies included, gets the next
        /// number.
        /// </summary>
        public int Index;
        /// <summary>
        /// Tree depth; roots get 0 from GridLineTree.Reset and generated lines get the build
        /// iteration number.
        /// </summary>
        public int Level = -1;

        /// <summary>
        /// Where this line stops at its parent; NaN until assigned.
        /// </summary>
        private PointFloat m_pfCutPoint = new PointFloat(float.NaN, float.NaN);

        public static int Count;

        /// <summary>
        /// If gridline has custom set values then it has here stored it's gridline instance
        /// </summary>
        public GridOptionsRound CustomOptions = null;

        internal GridLine(GridLineTree parentTree,GridLineType type, GridLine parent, double value, int level)
        {
            // Count is static and shared by all trees.
            Index = Count++;
            Tree = parentTree;
            Parent = parent;
            Type = type;
            Level = level;
            m_dValue = value;

            // (1, 0) is a point on every circle CalcCenter produces, so a parentless line is cut
            // there and spans its full circle.
            if (parent == null)
                CutPoint = new PointFloat(1, 0);
        }

        internal GridLine(GridLineTree parentTree, GridLineType type, GridLine parent = null, double value = double.NaN)
            : this(parentTree, type, parent, value, -1) { }

        /// <summary>
        /// Copies geometry, label and dirty flags but not Childs, CustomOptions, LabelPoint or
        /// Updated. The flags are copied last, so any dirtying from the chained constructor is
        /// overwritten.
        /// </summary>
        internal GridLine(GridLine src)
            : this(src.Tree, src.Type, src.Parent, src.Value, src.Level)
        {
            InitialStartPoint = src.InitialStartPoint;
            StartPoint = src.StartPoint;
            InitialEndPoint = src.InitialEndPoint;
            EndPoint = src.EndPoint;
            CirclePoint = src.CirclePoint;

            CircleAngle = src.CircleAngle;
            CutPoint = src.CutPoint;

            ValueStr = src.ValueStr;

            Visible = src.Visible;
            Arc = src.Arc;

            m_bCutPointDirty = src.m_bCutPointDirty;
            m_bValueDirty = src.m_bValueDirty;
        }

        /// <summary>
        /// Builds the mirror of an imaginary line across the real axis; only imaginary lines are
        /// accepted.
        /// </summary>
        internal static GridLine CreateInverseOf(GridLine src)
        {
            if (src.Type != GridLineType.Img)
                throw new ArgumentException("Method is applicaple only for imaginary gridlines");

            GridLine l = new GridLine(src);
            l.InverseY();
            return l;
        }

        /// <summary>
        /// Mirrors the line across the X axis. Angles become 360 - a (30 becomes 330), and Rad is
        /// negated along with Center.Y so the center keeps the (1, Rad) form of CalcCenter.
        /// </summary>
        internal void InverseY()
        {
            // Goes through the setter, so both dirty flags are set and a later UpdateArcDefs
            // rebuilds from the negated value.
            Value *= -1;

            Arc.InitialStartAngle = 360 - Arc.InitialStartAngle;
            Arc.InitialEndAngle = 360 - Arc.InitialEndAngle;

            Arc.Center.Y *= -1;
            Arc.Rad *= -1;

            InitialStartPoint.Y *= -1;
            InitialEndPoint.Y *= -1;
            // Written through the field, which bypasses the CutPoint setter.
            m_pfCutPoint.Y *= -1;
            CirclePoint.Y *= -1;

            CircleAngle = 360 - CircleAngle;
            Arc.StartAngle = Arc.InitialStartAngle;
            Arc.EndAngle = Arc.InitialEndAngle;

            // The drawn span starts equal to the mirrored untrimmed span.
            StartPoint = InitialStartPoint;
            EndPoint = InitialEndPoint;
        }

        internal PointFloat CutPoint
        {
            get { return m_pfCutPoint; }
            set 
            {
                if (m_pfCutPoint != value)
                {
                    m_pfCutPoint = value;
                    m_bCutPointDirty = true;
                }
            }
        }

        /// <summary>
        /// Both start true so the first UpdateArcDefs builds everything.
        /// </summary>
        bool m_bValueDirty = true;
        bool m_bCutPointDirty = true;

        double m_dValue = double.NaN;
        internal double Value
        {
            get { return m_dValue; }
            set
            {
                if (m_dValue != value)
                {
                    m_dValue = value;
                    m_bValueDirty = true;
                    m_bCutPointDirty = true;
                }
            }
        }

        private void UpdateCircleData()
        {
            // Without a view, the old Arc is kept.
            if (Tree.m_Axis.m_View == null)
                return;

            Arc = new ArcDef
            {
                Rad = CalcRad(),
                StartAngle = 0,
                EndAngle = 0,
            };

            // Set after the initializer so CalcCenter reads the new Rad.
            Arc.Center = CalcCenter();
        }

        internal double CalcRad()
        {
            if (Type == GridLineType.Real)
                return AxisSmithBase.NormRealToRad(Value);
            else
                return AxisSmithBase.NormImgToRad(Value);
        }

        /// <summary>
        /// A real line with Rad 0.25 gets center (0.75, 0), passing (1, 0) and (0.5, 0). An
        /// imaginary line gets center (1, Rad).
        /// </summary>
        internal PointFloat CalcCenter()
        {
            if (Type == GridLineType.Real)
                return new PointFloat((float)(1 - Arc.Rad), 0);
            else
                return new PointFloat(1, (float)Arc.Rad);
        }

        private void UpdateInitialPoints()
        {
            PointFloat cp = CutPoint;

            if (Type == GridLineType.Img)
            {
                // Normalized point with real 0 and this imaginary value, converted to unit-circle
                // form.
                CirclePoint = Tree.m_Axis.NormValueToUCValue(new PointSmith(0, Value, true)).RDConv();

                // With no cut point, the arc runs to (1, 0).
                if (cp.IsNaN)
                    cp = new PointFloat(1, 0);

                // The higher point becomes the start.
                if (CirclePoint.Y > cp.Y)
                {
                    StartPoint = CirclePoint;
                    EndPoint = cp;
                }
                else
                {
                    StartPoint = cp;
                    EndPoint = CirclePoint;
                }
            }
            else
            {
                // With a NaN cut point, a real line keeps its previous endpoints.
                if (!cp.IsNaN)
                {
                    PointFloat cpr = cp;
                    StartPoint = cpr;
                    // Mirrors across the X axis: (0.5, 0.3) gives end (0.5, -0.3).
                    cpr.Y -= 2* cp.Y;
                    EndPoint = cpr;
                }
            }
            InitialStartPoint = StartPoint;
            InitialEndPoint = EndPoint;
        }

        private void UpdateInitialAngles()
        {
            Arc.StartAngle = Arc.Center.AngleToPoint(InitialStartPoint).RadToDeg();
            Arc.EndAngle = Arc.Center.AngleToPoint(InitialEndPoint).RadToDeg();

            // Equal angles mean a closed circle, e.g. a root real line cut at (1, 0) whose end
            // mirrors to the same point, so the span becomes 360 degrees.
            if (Arc.StartAngle == Arc.EndAngle)
                Arc.EndAngle += 360.0;

            if (CirclePoint.Y > CutPoint.Y)
                CircleAngle = Arc.StartAngle;
            else
                CircleAngle = Arc.EndAngle;

            Arc.InitialStartAngle = Arc.StartAngle;
            Arc.InitialEndAngle = Arc.EndAngle;
        }

        /// <summary>
        /// Trims the arc for drawing; must follow UpdateArcDefs because it restarts from the
        /// initial angles and points.
        /// </summary>
        internal void ViewRectOptimizeInternal(System.Drawing.RectangleF rectView)
        {
            // Leftmost point of the real circle on the X axis: 1 - 2*Rad, so Rad 0.5 gives (0, 0).
            if( Type == GridLineType.Real)
                LabelPoint = new PointFloat(-2 * (float)Arc.Rad + 1f, 0);
            else
                LabelPoint = CirclePoint;

            if (rectView.Width > 0 && rectView.Height > 0)
            {
                PointFloat pf0 = Tree.m_Axis.m_View.UCValueToCoord(Arc.Center);
                PointFloat pfl = Tree.m_Axis.m_View.UCValueToCoord(LabelPoint);

                // Arc radius in view units, scaled by the tree's Rad.
                double dAbsRad = Math.Abs(Tree.Rad * Arc.Rad);

                // Restarts from the untrimmed span on each call, so trimming never accumulates.
                Arc.StartAngle = Arc.InitialStartAngle;
                Arc.EndAngle = Arc.InitialEndAngle;
                StartPoint = InitialStartPoint;
                EndPoint = InitialEndPoint;

                PointFloat pf1 = Tree.m_Axis.m_View.UCValueToCoord(StartPoint);
                PointFloat pf2 = Tree.m_Axis.m_View.UCValueToCoord(EndPoint);
                // Without circle clipping, imaginary arcs are extended to (1, 0) on the side that
                // faces the center.
                if (!Tree.ClipToCircle)
                {
                    if (Type == GridLineType.Img)
                    {
                        PointFloat pfLeft = Tree.m_Axis.m_View.UCValueToCoord(new PointFloat(1, 0));
                        if (Arc.Center.Y > 0)
                        {
                            pf1 = pfLeft;
                            // 360 minus the angle converts from the view's Y-down angle to the arc
                            // convention; the wrap keeps Start below End.
                            Arc.StartAngle = 360.0 - pf0.AngleToPoint(pf1).RadToDeg();
                            if (Arc.StartAngle > Arc.EndAngle)
                                Arc.StartAngle -= 360.0;
                        }
                        else
                        {
                            pf2 = pfLeft;
                            Arc.EndAngle = 360.0 - pf0.AngleToPoint(pf2).RadToDeg();

                            if (Arc.StartAngle > Arc.EndAngle)
                                Arc.EndAngle += 360.0;
                        }
                    }

                    // The endpoints are converted back to unit-circle values for storage.
                    Tree.m_Axis.m_View.CoordsToUCValue(ref pf1);
                    Tree.m_Axis.m_View.CoordsToUCValue(ref pf2);
                    StartPoint = pf1;
                    EndPoint = pf2;
                }

                bool b1 = rectView.Contains(pf1.ToPointF());
                bool b2 = rectView.Contains(pf2.ToPointF());
                bool bl = rectView.Contains(pfl.ToPointF());

                Visible = true;

                if (Tree.ClipToCircle)
                {                
                    // Intersections are computed only when an endpoint or the label point falls
                    // outside the view.
                    if (!b1 || !b2 || !bl)
                    {
                        List<PointFloat> isecs = rectView.CircleIntersections(pf0, dAbsRad, Arc.StartAngle, Arc.EndAngle);
                        if (!b1 || !b2)
                        {
                            // No intersection with an endpoint outside the view hides the line.
                            if (isecs.Count <= 0)
                            {
                                Visible = false;
                            }
                            else if (isecs.Count == 1)
                            {
                                // With one intersection, it replaces whichever endpoint is
                                // outside.
                                if (b1)
                                {
                                    pf2 = isecs[0];
                                    Arc.EndAngle = 360.0 - pf0.AngleToPoint(pf2).RadToDeg();
                                }
                                else
                                {
                                    pf1 = isecs[0];
                                    Arc.StartAngle = 360.0 - pf0.AngleToPoint(pf1).RadToDeg();
                                }
                            }
                            else if (isecs.Count == 2)
                            {
                                double d1 = 360 - pf0.AngleToPoint(isecs[0]).RadToDeg();
                                double d2 = 360 - pf0.AngleToPoint(isecs[1]).RadToDeg();

                                // With two intersections, the larger converted angle becomes the
                                // start.
                                if (d1 > d2)
                                {
                                    pf1 = isecs[0];
                                    pf2 = isecs[1];

                                    Arc.StartAngle = d1;
                                    Arc.EndAngle = d2;
                                }
                                else
                                {
                                    pf2 = isecs[0];
                                    pf1 = isecs[1];
                                    Arc.EndAngle = d1;
                                    Arc.StartAngle = d2;
                                }
                            }

                            Tree.m_Axis.m_View.CoordsToUCValue(ref pf1);
                            Tree.m_Axis.m_View.CoordsToUCValue(ref pf2);

                            StartPoint = pf1;
                            EndPoint = pf2;
                        }
                    }
                }
            }

            // Recomputed because clipping may have moved either end.
            if (CirclePoint.Y > CutPoint.Y )
                CircleAngle = Arc.StartAngle;
            else
                CircleAngle = Arc.EndAngle;
            Updated = true;
        }

        internal GridLine AddChild(double Value, int Level)
        {
            // The child gets the opposite type, since only lines of opposite types can cross.
            GridLine nl = new GridLine(this.Tree, this.Type.Inverse(), this, Value, Level);
            AddChild(nl);
            return nl;
        }
        internal void AddChild(GridLine child)
        {
            if(child.Type == this.Type)
                throw new ArgumentException("Given child is of same type as this. This is invalid, no possible crospoints!");

            // Takes ownership: the child is reparented and also registered in the tree's per-type
            // list.
            child.Tree = this.Tree;
            child.Parent = this;
            Tree.InsertChild(child);
            Childs.Add(child);
        }

        internal GridLine AddInverseChild(GridLine src)
        {
            // Adds the mirrored copy of an imaginary line as another child of this line.
            GridLine nl = GridLine.CreateInverseOf(src);
            AddChild(nl);
            return nl;
        }

        internal PointFloat Intersection(double Value)
        {
            // For a real line, this value is the real part and the argument is the imaginary part;
            // for an imaginary line the roles swap.
            if (Type == GridLineType.Real)
                return Tree.m_Axis.ValueToCoord( new PointSmith( this.Value, Value, isNormalized:true) );
            else
                return Tree.m_Axis.ValueToCoord(new PointSmith(Value, this.Value, isNormalized : true));
        }

        /// <summary>
        /// Call before reading the geometry: a value change rebuilds the circle and then forces new
        /// endpoints, while a cut-point change alone only redoes endpoints and angles.
        /// </summary>
        internal void UpdateArcDefs()
        {
            if (m_bValueDirty)
            {
                UpdateCircleData();
                m_bValueDirty = false;
                m_bCutPointDirty = true;
            }
            if (m_bCutPointDirty)
            {

                UpdateInitialPoints();
                UpdateInitialAngles();
                m_bCutPointDirty = false;
            }
        }
    }
}
