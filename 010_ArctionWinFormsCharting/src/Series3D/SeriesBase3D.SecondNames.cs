// Written for this build from its callers: the bar and point line series (files of other builds) override the 3D
// series' steps under other names; the base's steps (WGC, MHC, NHC, NGC, QEC, WEC) go through these, so that the
// overrides take part.
using Color = System.Drawing.Color;
using Arction.RenderingDefinitions;
using SharpDX;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.Views.View3D;

namespace Arction.WinForms.Charting.Series3D
{
    public abstract partial class SeriesBase3D
    {
        /// <summary>A mouse event with the mouse's world ray (EFC with a hit test).</summary>
        internal override bool HandleMouseEvent(System.Windows.Forms.MouseEventArgs e, MouseEventType type, Ray ray, MouseCoordinateSpace space)
        {
            return EFC(e, type, ray, A.MB.F);
        }

        /// <summary>The view the series belongs to (its owner M), under the point line series' name.</summary>
        internal object m_view
        {
            get { return M; }
        }

        /// <summary>The highlight was applied on the series' last draw (the chart sets it).</summary>
        [System.NonSerialized]
        internal bool AB;

        /// <summary>The Y axis the series is bound to, where the view reads the series' value units.</summary>
        internal Axis3DBase ValueAxis
        {
            get { return AZ; }
        }

        /// <summary>The series' points in world coordinates are added to the list (HSD), under the view's name for the point line series.</summary>
        internal void JCE(ref System.Collections.Generic.List<Vector3> corners)
        {
            HSD(ref corners);
        }

        /// <summary>The bound axes are looked up in the view (CheckAxisValues), under the view's name.</summary>
        internal void ResolveAxes()
        {
            CheckAxisValues();
        }

        /// <summary>The view the series belongs to is set (YEC), under the view's name.</summary>
        internal void SetView3D(View3D view)
        {
            YEC(view);
        }

        /// <summary>The series' colour (legend, title): WGC.</summary>
        internal virtual Color GetDrawColor()
        {
            return internalGetColor();
        }

        internal virtual Color internalGetColor()
        {
            return Color.Gray;
        }

        /// <summary>The number of the series' points: MHC.</summary>
        internal virtual int GetValuesCount()
        {
            return internalGetPointCount();
        }

        internal virtual int internalGetPointCount()
        {
            // The point line series overrides this, the bar series answers GetValuesCount and the surfaces MHC, so no series reaches the base.
            return 0;
        }

        /// <summary>The point at the index: NHC (the base has none).</summary>
        internal virtual PointDouble3D GetValues(int valueIndex)
        {
            return internalGetPoint(valueIndex);
        }

        internal virtual PointDouble3D internalGetPoint(int index)
        {
            return new PointDouble3D(double.NaN, double.NaN, double.NaN);
        }

        /// <summary>The hit test of the mouse ray: NGC.</summary>
        internal virtual bool IntersectByBoundingBox(int x, int y, Ray ray, out float distance, bool option = false)
        {
            return internalGetMouseHitLinePoint(x, y, ray, out distance, option);
        }

        /// <summary>Whether the mouse ray hits the series at the mouse position (the bar series' name for the hit test).</summary>
        internal virtual bool MouseHitCheck(System.Windows.Forms.MouseEventArgs e, MouseEventType type, Ray ray, ViewPortRectangle viewPort)
        {
            float distance;
            return IntersectByBoundingBox(e.X, e.Y, ray, out distance);
        }

        /// <summary>Whether the mouse ray hits the series at the mouse position (the point line series' name for the hit test).</summary>
        internal virtual bool internalGetMouseHit(System.Windows.Forms.MouseEventArgs e, MouseEventType type, Ray ray, MouseHitData hitData)
        {
            float distance;
            return IntersectByBoundingBox(e.X, e.Y, ray, out distance);
        }

        internal virtual bool internalGetMouseHitLinePoint(int x, int y, Ray ray, out float distance, bool option = false)
        {
            distance = -1;
            return false;
        }

        /// <summary>Frees the series' rendering data: QEC.</summary>
        internal virtual void ReleaseResources()
        {
            disposeResources();
        }

        internal virtual void disposeResources()
        {
            disposeDirectXResources();
        }

        /// <summary>Frees the rendering data the base series holds (its legend box draw data); the geometry is made again
        /// before it is drawn next.</summary>
        internal virtual void disposeDirectXResources()
        {
            RenderingEngine.DrawData.DisposeAndNull(ref YV);
            IZ = true;
        }

        /// <summary>Resets what the series derives from its rendering data: its geometry is made again before it is drawn next.</summary>
        internal virtual void RestoreResources()
        {
            IZ = true;
        }

        /// <summary>A change of the series or of one of its parts is reported upwards: WEC.</summary>
        internal virtual void InvalidateBase(object series, object source, uint status, string type)
        {
            InvalidateGraphicsParent(series, source, status, type);
        }

        internal virtual void InvalidateGraphicsParent(object sender, object eventSource, uint hint, string info)
        {
            base.WEC(this, eventSource, hint, info);
        }

        /// <summary>Frees the series' embedded data with its draw data (QEC).</summary>
        internal void FreeEmbeddedData()
        {
            QEC();
        }
    }
}
