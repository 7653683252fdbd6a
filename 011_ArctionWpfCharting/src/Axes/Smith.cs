/*
 * Generates and arranges the curved grid lines of a Smith chart axis. SmithGridLineGenerator seeds
 * one real and two mirrored imaginary root lines. Its Update then repeatedly picks the next
 * smaller rounded value, attaches a new line of the opposite kind to a suitable existing parent,
 * and registers that line in LineGroups. Each SmithGridLine keeps its geometry in unit coordinates
 * and recomputes it lazily: changing Reflection or TextLocation sets dirty flags, Refresh rebuilds
 * radius, center, end points and angles, and Update(viewport) converts to screen coordinates and
 * clips the arc. UpdateLayout ties these steps together, refreshing lines only after a
 * regeneration and arranging every line in parallel.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Arction.RenderingDefinitions;
using AngleConversions = Arction.Wpf.Charting.Extensions.Extensions;
using PointFloatRD = Arction.RenderingDefinitions.PointFloat;

namespace Arction.Wpf.Charting.Axes
{
    /// <summary>
    /// One circular grid arc of constant real or constant imaginary value. Lines form a tree in
    /// which a child always has the opposite anchoring. The Base* points and angles hold the
    /// unclipped result of Refresh, while StartPoint, EndPoint and the working angles are
    /// overwritten by Update for the current viewport.
    /// </summary>
    class SmithGridLine
    {
        /// <summary>
        /// Shared across all generators; each constructor call takes the current value and then
        /// increments it.
        /// </summary>
        public static int LastUniqueId;
        public int UniqueId;
        public SmithAxisAnchoring Anchoring;
        public SmithGridLineGenerator Owner;
        public SmithGridLine Parent;
        public SmithGridLineParameters Parameters;
        /// <summary>
        /// Set by Update once screen geometry has been computed for the line.
        /// </summary>
        public bool IsArranged;
        public PointFloatRD StartPoint;
        public PointFloatRD BaseStartPoint;
        public PointFloatRD EndPoint;
        public PointFloatRD BaseEndPoint;
        public PointFloatRD EdgePoint;
        public PointFloatRD TextPoint;
        public double FinalAngle;
        internal bool IsSelected;
        public GridOptionsRound Options;
        public bool IsVisible = true;
        public string TextUnit = "";
        public List<SmithGridLine> Children = new List<SmithGridLine>();
        internal PointFloatRD P0 = new PointFloatRD(0f, 0f);
        /// <summary>
        /// -1 for lines made without an index; roots use 0 and generated lines use the pass number
        /// of the generator loop.
        /// </summary>
        public int Index = -1;
        /// <summary>
        /// NaN until a location is set, and root lines get (1, 0) in the constructor. A NaN
        /// location falls back to (1, 0) for imaginary lines in UpdateEndPoints, but leaves a real
        /// line's end points untouched.
        /// </summary>
        PointFloatRD _textLocation = new PointFloatRD(Single.NaN, Single.NaN);
        double _reflection = double.NaN;
        /// <summary>
        /// Both flags start true, so the first Refresh runs Init and the end-point pass.
        /// </summary>
        bool isChanged_reflection = true;
        bool isChanged_textLocation = true;

        /// <summary>
        /// The reflection goes straight into the field, bypassing the setter; this needs no flag
        /// change because both dirty flags are already set.
        /// </summary>
        internal SmithGridLine(SmithGridLineGenerator owner, SmithAxisAnchoring anchoring, SmithGridLine parent, double reflection, int index)
        {
            this.UniqueId = LastUniqueId++;
            this.Owner = owner;
            this.Parent = parent;
            this.Anchoring = anchoring;
            this.Index = index;
            this._reflection = reflection;
            // Only root lines get a default text location; the generator assigns children theirs.
            if (parent == null)
            {
                this.TextLocation = new PointFloatRD(1f, 0f);
            }
        }

        internal SmithGridLine(SmithGridLineGenerator owner, SmithAxisAnchoring anchoring, SmithGridLine parent = null, double reflection = double.NaN) : this(owner, anchoring, parent, reflection, -1)
        {
        }

        /// <summary>
        /// Chains through the main constructor, which may overwrite TextLocation before the
        /// source's values are copied.
        /// </summary>
        internal SmithGridLine(SmithGridLine source) : this(source.Owner, source.Anchoring, source.Parent, source.Reflection, source.Index)
        {
            this.BaseStartPoint = source.BaseStartPoint;
            this.StartPoint = source.StartPoint;
            this.BaseEndPoint = source.BaseEndPoint;
            this.EndPoint = source.EndPoint;
            this.EdgePoint = source.EdgePoint;
            this.FinalAngle = source.FinalAngle;
            this.TextLocation = source.TextLocation;
            this.TextUnit = source.TextUnit;
            this.IsVisible = source.IsVisible;
            this.Parameters = source.Parameters;
            // The flags are copied last, because the TextLocation assignment above can set
            // isChanged_textLocation even when the source had no pending change.
            this.isChanged_textLocation = source.isChanged_textLocation;
            this.isChanged_reflection = source.isChanged_reflection;
        }

        /// <summary>
        /// Returns a copy mirrored across the horizontal axis. Only imaginary lines are accepted;
        /// any other anchoring throws ArgumentException.
        /// </summary>
        internal static SmithGridLine NegativeSwitchedLine(SmithGridLine source)
        {
            if (source.Anchoring != SmithAxisAnchoring.Imaginary)
            {
                throw new ArgumentException(LocalizedStrings.Strings[59]);
            }
            SmithGridLine template = new SmithGridLine(source);
            template.ConvertToNegative();
            return template;
        }

        internal void ConvertToNegative()
        {
            // Mirrors across the horizontal axis: angles become 360 - a, Y values and the center's
            // Y are negated, and the radius sign flips, which is why Update takes Math.Abs of the
            // screen radius. Setting Reflection marks both dirty flags, so the next Refresh
            // recomputes everything from the negated value and the negated text location.
            this.Reflection *= -1.0;
            this.Parameters.BaseAngleStart = 360.0 - this.Parameters.BaseAngleStart;
            this.Parameters.BaseAngleEnd = 360.0 - this.Parameters.BaseAngleEnd;
            this.Parameters.GridCenter.Y *= -1f;
            this.Parameters.Radius *= -1.0;
            this.BaseStartPoint.Y *= -1f;
            this.BaseEndPoint.Y *= -1f;
            this._textLocation.Y *= -1f;
            this.EdgePoint.Y *= -1f;
            this.FinalAngle = 360.0 - this.FinalAngle;
            // The working values are reset to the mirrored base values so the line is consistent
            // before any Update runs.
            this.Parameters.AngleStart = this.Parameters.BaseAngleStart;
            this.Parameters.AngleEnd = this.Parameters.BaseAngleEnd;
            this.StartPoint = this.BaseStartPoint;
            this.EndPoint = this.BaseEndPoint;
        }

        internal PointFloatRD TextLocation
        {
            get
            {
                return this._textLocation;
            }
            set
            {
                if (this._textLocation != value)
                {
                    this._textLocation = value;
                    this.isChanged_textLocation = true;
                }
            }
        }

        internal double Reflection
        {
            get
            {
                return this._reflection;
            }
            set
            {
                // A new value changes the radius and center, so it also invalidates the end
                // points.
                if (this._reflection != value)
                {
                    this._reflection = value;
                    this.isChanged_reflection = true;
                    this.isChanged_textLocation = true;
                }
            }
        }

        private void Init()
        {
            // With no view yet, Parameters is left as it was.
            if (Owner.Axis.m_View == null)
            {
                return;
            }
            Parameters = new SmithGridLineParameters
            {
                Radius = GetRadius(),
                AngleStart = 0.0,
                AngleEnd = 0.0
            };
            // This is assigned after the initializer because GetGridCenter reads
            // Parameters.Radius.
            Parameters.GridCenter = GetGridCenter();
        }

        internal double GetRadius()
        {
            if (Anchoring == SmithAxisAnchoring.Real)
            {
                return AxisSmithBase.RealValueToRadius(Reflection, 1.0);
            }
            return AxisSmithBase.ImagValueToRadius(Reflection, 1.0);
        }

        /// <summary>
        /// Real circles are centered at (1 - r, 0) and imaginary ones at (1, r), so each circle of
        /// radius r passes through (1, 0). For r = 0.25 a real line's center is (0.75, 0).
        /// </summary>
        internal PointFloatRD GetGridCenter()
        {
            if (Anchoring == SmithAxisAnchoring.Real)
            {
                return new PointFloatRD((float)(1.0 - Parameters.Radius), 0f);
            }
            return new PointFloatRD(1f, (float)Parameters.Radius);
        }

        private void UpdateEndPoints()
        {
            PointFloatRD location = TextLocation;
            // An imaginary line runs between EdgePoint, the unit point for real part 0 and
            // imaginary part Reflection, and the text location. The two are ordered so StartPoint
            // has the larger Y.
            if (Anchoring == SmithAxisAnchoring.Imaginary)
            {
                EdgePoint = ExtensionsClass.ToPointFloatRD(Owner.Axis.ValueToUnitCoord(new PointDouble(0.0, Reflection)));
                if (location.IsNaN)
                {
                    location = new PointFloatRD(1f, 0f);
                }
                if (EdgePoint.Y > location.Y)
                {
                    StartPoint = EdgePoint;
                    EndPoint = location;
                }
                else
                {
                    StartPoint = location;
                    EndPoint = EdgePoint;
                }
            }
            else if (!location.IsNaN)
            {
                // A real line runs from its text location to that point mirrored across the
                // horizontal axis: (0.3, 0.4) gives (0.3, -0.4).
                PointFloatRD mirrored = location;
                StartPoint = mirrored;
                mirrored.Y -= 2f * location.Y;
                EndPoint = mirrored;
            }
            // The base points keep the unclipped result, which Update restarts from on every call.
            BaseStartPoint = StartPoint;
            BaseEndPoint = EndPoint;
        }

        private void UpdateAngles()
        {
            Parameters.AngleStart = AngleConversions.RadToDeg(Parameters.GridCenter.AngleToPoint(BaseStartPoint, true));
            Parameters.AngleEnd = AngleConversions.RadToDeg(Parameters.GridCenter.AngleToPoint(BaseEndPoint, true));
            // Equal angles mean both ends coincide, as for a root real line whose text location
            // (1, 0) mirrors onto itself. Adding 360 draws a full circle instead of an empty arc.
            if (Parameters.AngleStart == Parameters.AngleEnd)
            {
                Parameters.AngleEnd += 360.0;
            }
            // For an imaginary line with a set text location this always picks the angle at
            // EdgePoint, because UpdateEndPoints placed EdgePoint at the start exactly when its Y
            // is larger. GetNextDistance steps along this angle.
            FinalAngle = EdgePoint.Y > TextLocation.Y ? Parameters.AngleStart : Parameters.AngleEnd;
            Parameters.BaseAngleStart = Parameters.AngleStart;
            Parameters.BaseAngleEnd = Parameters.AngleEnd;
        }

        /// <summary>
        /// Converts the base geometry to screen coordinates and, when clipping, trims the arc to
        /// viewportRect; StartPoint and EndPoint end up back in unit coordinates. A viewport with
        /// zero width or height skips this and only sets TextPoint and FinalAngle.
        /// </summary>
        internal void Update(RectangleRD viewportRect)
        {
            // For a real line the text point is the circle's far side: center 1 - r minus r gives
            // 1 - 2r, so r = 0.25 gives (0.5, 0).
            TextPoint = Anchoring == SmithAxisAnchoring.Real
                ? new PointFloatRD(-2f * (float)Parameters.Radius + 1f, 0f)
                : EdgePoint;

            if (viewportRect.Width > 0f && viewportRect.Height > 0f)
            {
                var view = Owner.Axis.m_View;
                PointFloatRD center = view.UCToCoords(Parameters.GridCenter, false);
                PointFloatRD textPoint = view.UCToCoords(TextPoint, false);
                // Abs is needed because mirrored lines carry a negative Parameters.Radius.
                double radius = Math.Abs(Owner.ChartRadius * Parameters.Radius);

                // Restoring the base values first keeps repeated calls from clipping an already
                // clipped arc.
                Parameters.AngleStart = Parameters.BaseAngleStart;
                Parameters.AngleEnd = Parameters.BaseAngleEnd;
                StartPoint = BaseStartPoint;
                EndPoint = BaseEndPoint;
                PointFloatRD start = view.UCToCoords(StartPoint, false);
                PointFloatRD end = view.UCToCoords(EndPoint, false);

                if (!Owner.ClipToViewport)
                {
                    // Without clipping, imaginary arcs are extended to the point (1, 0). Arcs
                    // centered above the axis replace their start and the others their end, and
                    // the new angle is shifted by 360 so AngleStart stays at or below AngleEnd.
                    if (Anchoring == SmithAxisAnchoring.Imaginary)
                    {
                        PointFloatRD edge = view.UCToCoords(new PointFloatRD(1f, 0f), false);
                        if (Parameters.GridCenter.Y > 0f)
                        {
                            start = edge;
                            Parameters.AngleStart = 360.0 - AngleConversions.RadToDeg(center.AngleToPoint(start, true));
                            if (Parameters.AngleStart > Parameters.AngleEnd)
                            {
                                Parameters.AngleStart -= 360.0;
                            }
                        }
                        else
                        {
                            end = edge;
                            Parameters.AngleEnd = 360.0 - AngleConversions.RadToDeg(center.AngleToPoint(end, true));
                            if (Parameters.AngleStart > Parameters.AngleEnd)
                            {
                                Parameters.AngleEnd += 360.0;
                            }
                        }
                    }
                    // Converted back to unit coordinates, the form in which StartPoint and
                    // EndPoint are stored.
                    view.CoordsToUC(ref start, false);
                    view.CoordsToUC(ref end, false);
                    StartPoint = start;
                    EndPoint = end;
                }

                bool startInside = viewportRect.Contains(start.X, start.Y);
                bool endInside = viewportRect.Contains(end.X, end.Y);
                bool textInside = viewportRect.Contains(textPoint.X, textPoint.Y);
                IsVisible = true;

                // Intersections only change the arc when an end point is outside; a text point
                // outside on its own leaves the arc as it is.
                if (Owner.ClipToViewport && (!startInside || !endInside || !textInside))
                {
                    List<PointFloatRD> intersections = ExtensionsClass.GetArcIntersections(viewportRect, center, radius, Parameters.AngleStart, Parameters.AngleEnd);
                    if (!startInside || !endInside)
                    {
                        // No crossing hides the line, one crossing replaces whichever end is
                        // outside, and two crossings become both ends with the larger angle taken
                        // as the start. More than two crossings keep the unclipped ends.
                        if (intersections.Count <= 0)
                        {
                            IsVisible = false;
                        }
                        else if (intersections.Count == 1)
                        {
                            if (startInside)
                            {
                                end = intersections[0];
                                Parameters.AngleEnd = 360.0 - AngleConversions.RadToDeg(center.AngleToPoint(end, true));
                            }
                            else
                            {
                                start = intersections[0];
                                Parameters.AngleStart = 360.0 - AngleConversions.RadToDeg(center.AngleToPoint(start, true));
                            }
                        }
                        else if (intersections.Count == 2)
                        {
                            double firstAngle = 360.0 - AngleConversions.RadToDeg(center.AngleToPoint(intersections[0], true));
                            double secondAngle = 360.0 - AngleConversions.RadToDeg(center.AngleToPoint(intersections[1], true));
                            if (firstAngle > secondAngle)
                            {
                                start = intersections[0];
                                end = intersections[1];
                                Parameters.AngleStart = firstAngle;
                                Parameters.AngleEnd = secondAngle;
                            }
                            else
                            {
                                end = intersections[0];
                                start = intersections[1];
                                Parameters.AngleEnd = firstAngle;
                                Parameters.AngleStart = secondAngle;
                            }
                        }
                        view.CoordsToUC(ref start, false);
                        view.CoordsToUC(ref end, false);
                        StartPoint = start;
                        EndPoint = end;
                    }
                }
            }

            // Recomputed here because clipping or extension may have changed the angles.
            FinalAngle = EdgePoint.Y > TextLocation.Y ? Parameters.AngleStart : Parameters.AngleEnd;
            IsArranged = true;
        }

        internal SmithGridLine CreateChild(double reflection, int index)
        {
            // The child always gets the opposite anchoring, so the check in AddChild passes.
            SmithGridLine child = new SmithGridLine(Owner, ExtensionsClass.Opposite(Anchoring), this, reflection, index);
            AddChild(child);
            return child;
        }

        internal void AddChild(SmithGridLine child)
        {
            // Rejects a child with the same anchoring, then takes ownership: the child is
            // re-parented and registered in the owner's line group so UpdateLayout refreshes and
            // arranges it.
            if (child.Anchoring == Anchoring)
            {
                throw new ArgumentException(LocalizedStrings.Strings[67]);
            }
            child.Owner = Owner;
            child.Parent = this;
            Owner.RegisterLine(child);
            Children.Add(child);
        }

        internal SmithGridLine AddNegativeChild(SmithGridLine source)
        {
            // The source must be imaginary and should already be refreshed, since the copy takes
            // its computed geometry.
            SmithGridLine child = NegativeSwitchedLine(source);
            AddChild(child);
            return child;
        }

        /// <summary>
        /// Screen coordinate where this line meets a value on the other axis. A real line fixes the
        /// real part to Reflection and varies the imaginary part; an imaginary line does the
        /// reverse.
        /// </summary>
        internal PointFloat GetCoordAt(double value)
        {
            PointFloat coord;
            if (Anchoring == SmithAxisAnchoring.Real)
            {
                using (PointSmith point = new PointSmith(Reflection, value, true, null))
                {
                    coord = Owner.Axis.ValueToCoord(point, false);
                }
            }
            else
            {
                using (PointSmith point = new PointSmith(value, Reflection, true, null))
                {
                    coord = Owner.Axis.ValueToCoord(point, false);
                }
            }
            return coord;
        }

        internal void Refresh()
        {
            // Pending changes are applied in order: a new reflection reruns Init and forces the
            // end-point pass, which needs the new radius and center.
            if (isChanged_reflection)
            {
                Init();
                isChanged_reflection = false;
                isChanged_textLocation = true;
            }
            if (isChanged_textLocation)
            {
                UpdateEndPoints();
                UpdateAngles();
                isChanged_textLocation = false;
            }
        }
    }

    /// <summary>
    /// Owns the line tree for one AxisSmith. LineGroups[0] holds real lines and LineGroups[1]
    /// imaginary lines, and each group starts with its roots. Setting a spacing or radius property
    /// marks the grid for regeneration in the next Update.
    /// </summary>
    class SmithGridLineGenerator
    {
        internal AxisSmith Axis;
        private double _spacingOffset;
        private bool _isNormalized;
        internal List<SmithGridLine>[] LineGroups = new List<SmithGridLine>[] { new List<SmithGridLine>(), new List<SmithGridLine>() };
        /// <summary>
        /// Index 0 is the real root; 1 and 2 are the imaginary roots with opposite reflections.
        /// </summary>
        internal SmithGridLine[] RootLines = new SmithGridLine[3];
        /// <summary>
        /// One options list per anchoring, selected through ToIndex; a null entry yields no extra
        /// lines.
        /// </summary>
        internal IList<GridOptionsSmithExtraLine>[] ExtraLineOptions = new IList<GridOptionsSmithExtraLine>[2];
        private double _chartRadius = double.NaN;
        private double _referenceImpedance = double.NaN;
        private bool isChanged_radius = true;
        private double _spacingDivider = 2.0;
        private double _gridSpacing = 80.0;
        private int _indexRange = 2;
        private bool _clipToViewport = true;
        private bool isChanged_spacing = true;
        /// <summary>
        /// When false, UpdateLayout only refreshes lines and never arranges or clips them.
        /// </summary>
        internal bool ArrangeLines = true;

        internal SmithGridLineGenerator(AxisSmith axis, double value = Double.NaN)
        {
            Axis = axis;
            Init(value);
        }

        internal void Init(double value)
        {
            // Resets the tree to its roots. Root objects are created once and reused, so
            // references to them stay valid across calls.
            foreach (List<SmithGridLine> group in LineGroups)
            {
                group.Clear();
            }

            for (int i = 0; i < 3; i++)
            {
                if (RootLines[i] == null)
                {
                    RootLines[i] = new SmithGridLine(
                        this,
                        i == 0 ? SmithAxisAnchoring.Real : SmithAxisAnchoring.Imaginary,
                        null,
                        double.NaN,
                        0);
                }
            }

            LineGroups[0].Add(RootLines[0]);
            LineGroups[1].Add(RootLines[1]);
            LineGroups[1].Add(RootLines[2]);

            RootLines[0].Reflection = value;
            // The two imaginary roots mirror each other with value and -value. Assigning
            // Reflection marks each root dirty, so the Refresh below rebuilds its geometry.
            RootLines[1].Reflection = -value;
            RootLines[2].Reflection = value;
            foreach (SmithGridLine line in RootLines)
            {
                line.Refresh();
            }
        }

        internal double ChartRadius
        {
            get
            {
                return _chartRadius;
            }
            set
            {
                if (_chartRadius != value)
                {
                    _chartRadius = value;
                    isChanged_radius = true;
                }
            }
        }

        internal double ReferenceImpedance
        {
            get
            {
                return _referenceImpedance;
            }
            set
            {
                // The impedance only affects labels of unnormalized grids, so spacing is marked
                // changed only in that case.
                if (_referenceImpedance != value)
                {
                    _referenceImpedance = value;
                    if (!_isNormalized)
                    {
                        isChanged_spacing = true;
                    }
                }
            }
        }

        internal double SpacingDivider
        {
            get
            {
                return _spacingDivider;
            }
            set
            {
                if (_spacingDivider != value)
                {
                    _spacingDivider = value;
                    isChanged_spacing = true;
                }
            }
        }

        internal double SpacingOffset
        {
            get
            {
                return _spacingOffset;
            }
            set
            {
                if (_spacingOffset != value)
                {
                    _spacingOffset = value;
                    isChanged_spacing = true;
                }
            }
        }

        internal double GridSpacing
        {
            get
            {
                return _gridSpacing;
            }
            set
            {
                if (_gridSpacing != value)
                {
                    _gridSpacing = value;
                    isChanged_spacing = true;
                }
            }
        }

        internal int IndexRange
        {
            get
            {
                return _indexRange;
            }
            set
            {
                if (_indexRange != value)
                {
                    _indexRange = value;
                    isChanged_spacing = true;
                }
            }
        }

        internal bool ClipToViewport
        {
            get
            {
                return _clipToViewport;
            }
            set
            {
                // Nothing is marked changed here because clipping is redone on every layout in
                // SmithGridLine.Update.
                if (_clipToViewport != value)
                {
                    _clipToViewport = value;
                }
            }
        }

        internal bool IsNormalized
        {
            get
            {
                return _isNormalized;
            }
            set
            {
                if (_isNormalized != value)
                {
                    _isNormalized = value;
                    isChanged_spacing = true;
                }
            }
        }

        /// <summary>
        /// Builds standalone lines from the options. They get no parent and are never registered,
        /// so UpdateLayout does not see them; each visible one is refreshed and arranged against
        /// viewportRect at once. Options with Visible false add nothing, and the value passes
        /// through NormImg for both anchorings.
        /// </summary>
        internal List<SmithGridLine> CreateExtraLines(SmithAxisAnchoring anchoring, RectangleRD viewportRect)
        {
            List<SmithGridLine> lines = new List<SmithGridLine>();
            IList<GridOptionsSmithExtraLine> optionsList = ExtraLineOptions[ExtensionsClass.ToIndex(anchoring)];
            if (optionsList != null)
            {
                foreach (GridOptionsSmithExtraLine options in optionsList)
                {
                    SmithGridLine line = new SmithGridLine(this, anchoring, null, Axis.NormImg(options.Value));
                    if (options.Visible)
                    {
                        line.Options = options;
                        line.Refresh();
                        line.Update(viewportRect);
                        lines.Add(line);
                    }
                }
            }
            return lines;
        }

        internal void RegisterLine(SmithGridLine line)
        {
            LineGroups[ExtensionsClass.ToIndex(line.Anchoring)].Add(line);
        }

        /// <summary>
        /// Regenerates the tree when needed, then processes both groups as one index range. With 3
        /// real and 4 imaginary lines, indices 0-2 map to LineGroups[0] and 3-6 to
        /// LineGroups[1][index - 3]. Each iteration touches one line.
        /// </summary>
        internal void UpdateLayout(RectangleRD viewportRect)
        {
            bool regenerated = Update();
            int realCount = LineGroups[0].Count;
            int lineCount = realCount + LineGroups[1].Count;
            Parallel.For(0, lineCount, ParallelSettings.Options, index =>
            {
                SmithGridLine line = index < realCount ? LineGroups[0][index] : LineGroups[1][index - realCount];
                if (regenerated)
                {
                    line.Refresh();
                }
                if (ArrangeLines)
                {
                    line.Update(viewportRect);
                }
            });
        }

        /// <summary>
        /// Returns true only when the tree was rebuilt. It returns false when nothing changed, or
        /// when the spacing exceeds the chart radius; in that case only the roots remain and the
        /// change flags stay set.
        /// </summary>
        internal bool Update()
        {
            if (Axis == null)
            {
                throw new System.Exception(LocalizedStrings.Strings[62]);
            }

            if (!isChanged_radius && !isChanged_spacing)
            {
                return false;
            }
            // The root value is the real value at a third of the grid spacing in radius, converted
            // with AbsReal, rounded, then normalized back.
            double changedDistance = Axis.NormReal(
                System.Math.Round(
                    Axis.AbsReal(AxisSmithBase.RadiusToRealValue(_gridSpacing / 3.0, _chartRadius))));

            Init(changedDistance);
            if (_gridSpacing > _chartRadius)
            {
                return false;
            }

            double tempDistance = changedDistance;
            int textCount = 1;
            int loopingCount = 0;
            // Each pass picks the next smaller value, fits it to a round number and adds one
            // imaginary and one real line for it. The loop ends when GetNextDistance gives zero or
            // less.
            while (true)
            {
                string unitString = "";
                double distance = GetNextDistance(changedDistance);
                if (distance <= 0)
                {
                    break;
                }
                changedDistance = GetFittingValue(distance, changedDistance, ref unitString);
                // Counts passes in which the fitted value did not drop below the previous one. The
                // seventh such pass throws, which ends a loop that does not converge.
                if (tempDistance <= changedDistance)
                {
                    if (loopingCount++ > 5)
                    {
                        throw new System.Exception(LocalizedStrings.Strings[63]);
                    }
                }
                tempDistance = changedDistance;
                // Group 1 runs first, adding an imaginary line hung on a real parent; group 0 then
                // adds a real line hung on an imaginary parent.
                for (int group = 1; group >= 0; group--)
                {
                    int childLastIdx = LineGroups[group].Count - 1;
                    SmithGridLine childline = LineGroups[group][childLastIdx];
                    List<SmithGridLine> parentGroup = LineGroups[ExtensionsClass.OppositeIndex(childline.Anchoring)];
                    SmithGridLine parentLine = null;
                    PointFloatRD parentPoint = PointFloatRD.NaN;
                    // Walks parents from newest to oldest and stops at a root, or at the first
                    // parent whose crossing with the new value lies closer than minDesiredDistance
                    // to the existing child's crossing on it. That parent receives the new line.
                    for (int pIdx = parentGroup.Count - 1; pIdx >= 0; pIdx--)
                    {
                        parentLine = parentGroup[pIdx];
                        parentPoint = ExtensionsClass.ToPointFloatRD(parentLine.GetCoordAt(changedDistance));
                        if (parentLine.Parent == null)
                        {
                            break;
                        }
                        // With spacing 80, divider 2 and offset 0 this gives 40 pixels, halved to
                        // 20 below when the child's parent index lies within IndexRange of this
                        // parent.
                        double minDesiredDistance = _gridSpacing / _spacingDivider - _spacingOffset;
                        // Steps back to a child whose parent is older than the current candidate,
                        // so the two crossings compared belong to the same region of the grid.
                        while (childline.Parent != null && childline.Parent.Index >= parentLine.Index)
                        {
                            childline = LineGroups[group][childLastIdx = childLastIdx - 1];
                        }

                        if (childline.Parent != null && childline.Parent.Index + _indexRange >= parentLine.Index)
                        {
                            minDesiredDistance = _gridSpacing / _spacingDivider * 0.5 - _spacingOffset;
                        }
                        PointFloatRD childPoint = ExtensionsClass.ToPointFloatRD(childline.GetCoordAt(parentLine.Reflection));
                        if (parentPoint.DistanceTo(childPoint) < minDesiredDistance)
                        {
                            break;
                        }
                    }

                    // The crossing point on the parent, converted to unit coordinates, becomes the
                    // new line's text location.
                    PointFloat textLocation = ExtensionsClass.ToPointFloat(parentPoint);
                    Axis.m_View.CoordsToUCValue(ref textLocation, false);
                    SmithGridLine imgLine = new SmithGridLine(this, ExtensionsClass.Opposite(parentLine.Anchoring), parentLine, changedDistance, textCount);
                    imgLine.TextLocation = ExtensionsClass.ToPointFloatRD(textLocation);
                    imgLine.TextUnit = unitString;
                    // For imaginary lines the mirrored copy is added first, so the positive line
                    // stays last in group 1, where the next pass reads it as childline. Refresh
                    // runs before the copy is made so the copy gets computed geometry.
                    if (parentLine.Anchoring == SmithAxisAnchoring.Real)
                    {
                        imgLine.Refresh();
                        parentLine.AddNegativeChild(imgLine);
                    }
                    parentLine.AddChild(imgLine);
                }

                // Both lines of one pass share this index.
                textCount++;
            }
            isChanged_radius = false;
            isChanged_spacing = false;
            return true;
        }

        /// <summary>
        /// Returns the larger of two candidates. One is the value one grid spacing further out in
        /// radius. The other is the imaginary value reached by stepping gridSpacing pixels from the
        /// newest imaginary line's edge point along its FinalAngle, with Y negated before the step
        /// is added to the screen position.
        /// </summary>
        double GetNextDistance(double value)
        {
            double spacedValue = AxisSmithBase.RadiusToRealValue(AxisSmithBase.RealValueToRadius(value, _chartRadius) + _gridSpacing, _chartRadius);
            // Math.Max keeps the index at zero or above for an empty group; Init always adds two
            // roots.
            SmithGridLine sample = LineGroups[1][Math.Max(LineGroups[1].Count - 1, 0)];

            PointFloatRD localSample = PointFloatRD.FromAngle(AngleConversions.DegToRad(sample.FinalAngle), _gridSpacing);
            localSample.Y *= -1;

            PointFloatRD sampleval = Axis.m_View.UCToCoords(sample.EdgePoint, false) + localSample;

            double result = Axis.NormImg(Axis.CoordToValue(ExtensionsClass.ToPointFloat(sampleval), false).ImgValue);
            return Math.Max(spacedValue, result);
        }

        /// <summary>
        /// Rounds imagValue to a value suited for a label. distance, the gap to the value half a
        /// grid spacing further in radius, sets the precision, and magicValue, the previous value,
        /// detects a step past 1. Only the snap-to-1 case writes a label to outString, and NaN
        /// results become 0.
        /// </summary>
        double GetFittingValue(double imagValue, double magicValue, ref string outString)
        {
            double filterValue = double.NaN;
            double spacedValue = AxisSmithBase.RadiusToRealValue(AxisSmithBase.RealValueToRadius(imagValue, _chartRadius) + 0.5 * _gridSpacing, _chartRadius);

            double tempImgVal = imagValue;
            double tempSpacedValue = spacedValue;

            if (!_isNormalized)
            {
                tempImgVal = Axis.AbsReal(tempImgVal);
                tempSpacedValue = Axis.AbsReal(tempSpacedValue);
            }

            double distance = Math.Abs(tempImgVal - tempSpacedValue);
            // When the step crosses 1, the value snaps to exactly 1. Its label is 1 for normalized
            // grids; otherwise it is the reference impedance rounded by the distance, so distance
            // 0.2 gives log10 about -0.7, one decimal, and 50 stays 50.
            if ((spacedValue < 1 && 1 < imagValue) ||
                (imagValue < 1 && 1 < magicValue))
            {
                filterValue = 1;
                double dub = 1;
                if (!_isNormalized)
                {
                    double lg = Math.Log10(distance);
                    if (_referenceImpedance >= 10)
                    {
                        if (lg < 0)
                        {
                            dub = Math.Round(_referenceImpedance, ((int)Math.Floor(Math.Abs(lg))) + 1);
                        }
                        else
                        {
                            dub = Math.Round(_referenceImpedance);
                        }
                    }
                    else
                    {
                        dub = Math.Round(_referenceImpedance, ((int)Math.Floor(Math.Abs(lg))) + 1);
                    }
                }
                outString += dub.ToString();
            }
            else
            {
                // Above 10 the value is floored to steps of 5 * 10^(floor(log10) - 1), so 37 uses
                // step 5 and gives 35. If that drops more than 0.4 of distance, a finer step of 2
                // * 10^floor(log10 distance) is used: with distance 4, 2/4 = 0.5 exceeds 0.4, so
                // step 2 gives 36.
                double log10 = Math.Log10(tempImgVal);
                if (log10 > 1)
                {
                    double div = Math.Pow(10, Math.Floor(log10 - 1)) * 5;
                    filterValue = Math.Floor(tempImgVal / div) * div;
                    if ((tempImgVal - filterValue) / distance > 0.4)
                    {
                        log10 = Math.Log10(distance);
                        div = Math.Pow(10, Math.Floor(log10)) * 2;
                        filterValue = Math.Floor(tempImgVal / div) * div;
                    }
                }
                else if (!double.IsNaN(imagValue))
                {
                    // Up to 10 the value is rounded to floor(|log10 distance|) + 1 decimals, so
                    // distance 0.3 gives one decimal and 2.37 becomes 2.4.
                    log10 = Math.Log10(distance);
                    filterValue = Math.Round(tempImgVal, ((int)Math.Floor(Math.Abs(log10))) + 1);
                }

                // NormReal undoes the AbsReal conversion applied to the inputs above.
                if (!_isNormalized) filterValue = Axis.NormReal(filterValue);
            }

            if (double.IsNaN(filterValue))
            {
                return 0;
            }
            return filterValue;
        }
    }
}
