// Written from its callers: the members of 012's 3D series base that 025's 3D view, 011's data cursor and 012's
// own series call and the base does not declare. 025 names the axes CF/DF/EF and m_axisX/Y/Z (012's xAxis,
// yAxis, zAxis) and the series' point access and picking GPB/HPB/FPB (the derived series override those).
using System.Collections.Generic;
using System.Windows.Input;
using Arction.RenderingDefinitions;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.Views.View3D;
using SharpDX;

namespace Arction.Wpf.Charting.Series3D
{
    public abstract partial class SeriesBase3D : SeriesMouseInteractions, IDataCursor<PointDouble3D>
    {
        #region Axes

        internal Axis3DBase m_axisX
        {
            get { return xAxis; }
        }

        internal Axis3DBase m_axisY
        {
            get { return yAxis; }
        }

        internal Axis3DBase m_axisZ
        {
            get { return zAxis; }
        }

        internal Axis3DBase CF
        {
            get { return xAxis; }
        }

        internal Axis3DBase DF
        {
            get { return yAxis; }
        }

        internal Axis3DBase EF
        {
            get { return zAxis; }
        }

        /// <summary>012's names of the X (AJ), Y (ZI) and Z (EL) axes; AssignedYAxis is the Y axis too.</summary>
        internal Axis3DBase AJ
        {
            get { return xAxis; }
        }

        internal Axis3DBase ZI
        {
            get { return yAxis; }
        }

        internal Axis3DBase EL
        {
            get { return zAxis; }
        }

        internal Axis3DBase AssignedYAxis
        {
            get
            {
                if (yAxis == null)
                {
                    CreateReferences();
                }
                return yAxis;
            }
        }

        internal void SBC()
        {
            CreateReferences();
        }

        /// <summary>The axes the series is drawn against (012's point line series' names).</summary>
        internal Axis3DBase m_xAxisCurrent
        {
            get { return xAxis; }
        }

        internal Axis3DBase m_yAxisCurrent
        {
            get { return yAxis; }
        }

        internal Axis3DBase m_zAxisCurrent
        {
            get { return zAxis; }
        }

        /// <summary>Resolves the axes from the owner view and the axis bindings.</summary>
        internal void Update3DAxis()
        {
            CreateReferences();
        }

        /// <summary>Resolves the axes from the owner view and the axis bindings (025's names).</summary>
        internal void _Prepare3DAxesFast()
        {
            CreateReferences();
        }

        internal void _Prepare3DAxes(View3D view)
        {
            CreateReferences();
        }

        internal void JRD()
        {
            CreateReferences();
        }

        internal void UpdateAxisAssignment()
        {
            CreateReferences();
        }

        #endregion

        #region Owner

        /// <summary>The owner node (the view).</summary>
        internal ChartNode OwnerNode
        {
            get { return owner as ChartNode; }
        }

        /// <summary>The owner view (012's A, 025's m_ownerView).</summary>
        internal View3D A
        {
            get { return owner as View3D; }
        }

        internal View3D m_ownerView
        {
            get { return owner as View3D; }
        }

        /// <summary>Puts the series into the view (the view's series list setters).</summary>
        internal void SetParentView(View3D view)
        {
            SetSubNodeOwners(view);
            CreateReferences();
        }

        /// <summary>A property of the series changed (ChartNode's FQB with 012's int flags).</summary>
        internal void FQB(int flags)
        {
            FQB((uint)flags);
        }

        /// <summary>A value of a CSV line (invariant culture; NaN when it is not a number).</summary>
        internal double TVB(string text)
        {
            double value;
            if (double.TryParse(text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value))
            {
                return value;
            }
            return double.NaN;
        }

        internal void NotifyPropertyChanged(uint flags)
        {
            ChildPropertyChanged(this, this, flags, "");
        }

        #endregion

        #region Data

        /// <summary>Set when the data changed and the series' geometry must be rebuilt.</summary>
        [System.NonSerialized] internal bool SD = true;

        /// <summary>Cached values that derived series build from their data (null: rebuild).</summary>
        [System.NonSerialized] internal object CH;

        /// <summary>Number of data points.</summary>
        internal virtual int GPB()
        {
            // Every 3D series (point line, bar, surface) overrides this with its own point count.
            return 0;
        }

        /// <summary>Data point at the index.</summary>
        internal virtual PointDouble3D HPB(int index)
        {
            return new PointDouble3D(double.MinValue, double.MinValue, double.MinValue);
        }

        internal PointDouble3D GetRealDataPoint(int index)
        {
            return HPB(index);
        }

        /// <summary>The data changed: cached sums and ranges are dropped.</summary>
        internal virtual void XOB()
        {
            SD = true;
            m_bMinMaxCalculated = false;
        }

        /// <summary>Drops the cached values built from the data and the resources kept while the series is drawn.</summary>
        internal virtual void YOB()
        {
            CH = null;
            ManageDynamicResources();
        }

        /// <summary>The series' colour in the legend and titles.</summary>
        internal virtual System.Drawing.Color WOB()
        {
            return GetDefaultSeriesColor();
        }

        /// <summary>The series' colour in the legend under the drawing code's names (engine colour, GDI+ colour).</summary>
        internal ColorRD yvwgn()
        {
            return GetPrimaryColor();
        }

        internal System.Drawing.Color OFC()
        {
            return WOB();
        }

        /// <summary>The axes the series is bound to (011's names).</summary>
        internal Axis3DBase cjkwb
        {
            get { return m_axisX; }
        }

        internal Axis3DBase cjkwc
        {
            get { return m_axisY; }
        }

        internal Axis3DBase cjkwd
        {
            get { return m_axisZ; }
        }

        /// <summary>The series' drawing must be rebuilt before the next frame (SD under the drawing code's names).</summary>
        internal bool cjkwk
        {
            get { return SD; }
            set { SD = value; }
        }

        internal bool VG
        {
            get { return SD; }
            set { SD = value; }
        }

        /// <summary>The mouse state of the series' entry in its view's legend box (011's cjkkx): the legend box's state
        /// while the mouse is over this series' entry, idle otherwise.</summary>
        internal MouseItemBase.ObjectMouseState cjkkx
        {
            get
            {
                View3D view = OwnerView;
                Views.LegendBoxBase legendBox = view != null ? view.m_legendBox3D : null;
                return legendBox != null && legendBox.m_mouseSeriesOwner == this ? legendBox.m_mouseState : MouseItemBase.ObjectMouseState.Idle;
            }
        }

        /// <summary>The frame drew the series highlighted (011's cjkks, 025's HB).</summary>
        [System.NonSerialized] internal bool HB;

        internal bool cjkks
        {
            get { return HB; }
            set { HB = value; }
        }

        /// <summary>The transparent triangles are to be ordered again by their distance to the camera (set when the
        /// drawing is rebuilt; the frame clears it after ordering).</summary>
        [System.NonSerialized] internal bool cjlmx = true;

        /// <summary>025's point-line and bar drawing tests the series' owner node and chart under these names before it
        /// builds the series, and sets the view as owner when one is missing (as it does with F, H and TDC for the
        /// surfaces).</summary>
        internal LightningChart m_placement
        {
            get { return H; }
        }

        internal void BuildDefaultsForNulls(View3D view)
        {
            TDC(view);
        }

        /// <summary>How the series' transparent triangles are ordered when drawn.</summary>
        internal TransparencyRenderMode m_transparencyRenderMode = TransparencyRenderMode.Unordered;

        /// <summary>The series is bound to the view's axes before the frame draws it.</summary>
        internal void updateData(View3D view)
        {
            _Prepare3DAxes(view);
        }

        internal ColorRD GetPrimaryColor()
        {
            return new ColorRD(WOB().ToArgb());
        }

        internal ColorRD GetPrimaryFontColor()
        {
            return new ColorRD(WOB().ToArgb());
        }

        internal string GetSeriesName()
        {
            return ToString();
        }

        /// <summary>Drops the draw data built from the series.</summary>
        internal virtual void FreeDrawData()
        {
            SD = true;
            YOB();
        }

        internal override void GEC()
        {
            FreeDrawData();
        }

        internal void QFC()
        {
            FreeDrawData();
        }

        internal void ForceToRendererItems()
        {
            SD = true;
        }

        /// <summary>Adds the world corners of the series' data to the list (the view fits its box to them).</summary>
        internal void AddCornerPoints(ref List<Vector3> corners)
        {
            View3D view = OwnerView;
            if (view == null || view.m_dimensions == null)
            {
                return;
            }
            CreateReferences();
            int count = GPB();
            for (int i = 0; i < count; i++)
            {
                PointDouble3D point = HPB(i);
                corners.Add(view.Point3DToCoordW(point.X, point.Y, point.Z, xAxis, yAxis, zAxis));
            }
        }

        #endregion

        #region Mouse

        /// <summary>Whether data cursors track the series.</summary>
        internal bool m_bEnableCursorTracking = true;

        /// <summary>The series' legend box entry (its check box and title bounds; 011's cjktm, 025's GIB).</summary>
        internal Views.LegendBoxMouseObject cjktm
        {
            get { return legendBoxObject; }
        }

        internal Views.LegendBoxMouseObject GIB
        {
            get { return legendBoxObject; }
        }

        /// <summary>The legend box icon's draw data (built once; 011's cjktn, 025's FIB).</summary>
        [System.NonSerialized] internal Arction.RenderingEngine.DrawData cjktn;

        internal Arction.RenderingEngine.DrawData FIB
        {
            get { return cjktn; }
            set { cjktn = value; }
        }

        /// <summary>The series is highlighted from its legend box entry.</summary>
        [System.NonSerialized] internal bool m_bLegendHighlight;

        /// <summary>The series' title and legend box entry are laid out again.</summary>
        internal void SetTitleAndLegendDirty()
        {
            ChildPropertyChanged(this, this, 0u, "");
        }

        /// <summary>Set by the view while the mouse is over the series.</summary>
        internal bool m_bMouseHighlighted;

        /// <summary>Set by the view's parallel picking when the series was tested.</summary>
        [System.NonSerialized] internal bool IIB;

        /// <summary>The result of the last mouse handling (true: the state changed).</summary>
        [System.NonSerialized] internal bool m_bMouseInteractionResult;

        internal ObjectMouseState m_ObjectMouseState
        {
            get { return m_mouseState; }
            set { m_mouseState = value; }
        }

        internal ObjectMouseState m_ObjectMouseStateOld
        {
            get { return m_OldMouseState; }
            set { m_OldMouseState = value; }
        }

        void SeriesMouseInteractions.BEC(bool highlighted)
        {
            m_bMouseHighlighted = highlighted;
        }

        void SeriesMouseInteractions.CEC(bool highlighted)
        {
            m_bMouseHighlighted = highlighted;
        }

        /// <summary>Tests the ray against the series (derived series override it).</summary>
        internal virtual bool FPB(int x, int y, Ray ray, out float distance)
        {
            distance = -1;
            return false;
        }

        /// <summary>012's point line series' names of GPB, HPB, WOB and FPB.</summary>
        internal int GetPointCount()
        {
            return GPB();
        }

        internal PointDouble3D GetPoint(int index)
        {
            return HPB(index);
        }

        internal System.Drawing.Color GetTitleColor()
        {
            return WOB();
        }

        internal bool IsMouseOver3DObject(int x, int y, Ray ray, out float distance)
        {
            return FPB(x, y, ray, out distance);
        }

        /// <summary>A mouse move over the series (012's point line series' name of LOB).</summary>
        internal virtual bool OnMouseMove(MouseEventArgs eventArgs, MouseEventType eventType, Ray ray, IChartArea area)
        {
            return LOB(eventArgs, eventType, ray, global::A.HI.C);
        }

        /// <summary>Resources the series keeps while it is drawn are dropped: its geometry is built again before the next
        /// draw (012's point line series also drops its caches).</summary>
        internal virtual void ManageDynamicResources()
        {
            SD = true;
        }

        /// <summary>The series' data or style changed: its sums and ranges and the resources built from them are dropped.</summary>
        internal virtual void ManageLoadedResources()
        {
            XOB();
            ManageDynamicResources();
        }

        internal bool RFC(int x, int y, Ray ray, out float distance, bool useDIP)
        {
            return FPB(x, y, ray, out distance);
        }

        internal bool IntersectionTest(Ray ray, out float distance)
        {
            return FPB(0, 0, ray, out distance);
        }

        /// <summary>A mouse event the view found on the series (012's name; 025's is AEC).</summary>
        internal virtual bool LOB(MouseEventArgs eventArgs, MouseEventType eventType, Ray ray, A.HI hitTestMode)
        {
            return MouseEvent(eventArgs, eventType, ray, (MouseOverMode)(int)hitTestMode);
        }

        internal bool AEC(MouseEventArgs eventArgs, MouseEventType eventType, Ray ray, A.CC mode)
        {
            return LOB(eventArgs, eventType, ray, global::A.HI.C);
        }

        /// <summary>The data point nearest to a screen point (data cursor tracking).</summary>
        PointDouble3D IDataCursor<PointDouble3D>.GetNearestDataPoint(Arction.RenderingDefinitions.PointFloat screenPoint, object cursor, out Arction.RenderingDefinitions.PointFloat nearestScreenPoint, out float pixelDistance)
        {
            nearestScreenPoint = Arction.RenderingDefinitions.PointFloat.NaN;
            pixelDistance = float.MaxValue;
            PointDouble3D nearest = new PointDouble3D(double.NaN, double.NaN, double.NaN);
            View3D view = OwnerView;
            if (view == null || view.m_dimensions == null)
            {
                return nearest;
            }
            CreateReferences();
            int count = GPB();
            for (int i = 0; i < count; i++)
            {
                PointDouble3D point = HPB(i);
                Vector2 screen = view.ToScreen(view.Point3DToCoordW(point.X, point.Y, point.Z, xAxis, yAxis, zAxis), false);
                float dx = screen.X - screenPoint.X;
                float dy = screen.Y - screenPoint.Y;
                float distance = (float)System.Math.Sqrt(dx * dx + dy * dy);
                if (distance < pixelDistance)
                {
                    pixelDistance = distance;
                    nearest = point;
                    nearestScreenPoint = new Arction.RenderingDefinitions.PointFloat(screen.X, screen.Y);
                }
            }
            return nearest;
        }

        #endregion
    }
}
