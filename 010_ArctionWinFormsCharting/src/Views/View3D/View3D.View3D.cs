// Written for this build from its callers (View3D.GeometryUpdatesAndMouseUp.cs: the view's reaction to changes of its parts, and its mouse
// press and release): no other file of the tree declares these members.
using System.Collections.Generic;
using System.Windows.Forms;
using Arction.RenderingDefinitions;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.Series3D;
using Arction.WinForms.Charting.Titles;
using SharpDX;

namespace Arction.WinForms.Charting.Views.View3D
{
    public partial class View3D
    {
        /// <summary>Left-button action of the press, moved to m_mouseActionWhilePressed when the press starts.</summary>
        internal MouseButtonAction3D m_actionOnLeftMouse;
        internal bool m_bLeftMouseButtonOnFunctions;

        /// <summary>The x-ray view's series, when one is shown; none by default.</summary>
        internal SeriesBase3D m_xraySeries;

        // Camera location and dimensions seen by the last HasCameraOrViewDimensionsChanged call.
        private Vector3 m_lastCameraLocation;
        private float m_lastDimensionX, m_lastDimensionY, m_lastDimensionZ;

        /// <summary>A point of the axes of the given binding to screen coordinates.</summary>
        internal PointInt ConvertToScreenCoord(Axis3DBinding axisBinding, double x, double y, double z)
        {
            bool primary = axisBinding == Axis3DBinding.Primary;
            Axis3DBase axisX = primary ? m_XAxisPrimary3D : m_XAxisSecondary3D;
            Axis3DBase axisY = primary ? m_YAxisPrimary3D : m_YAxisSecondary3D;
            Axis3DBase axisZ = primary ? m_ZAxisPrimary3D : m_ZAxisSecondary3D;
            CoordXYZ world = new CoordXYZ(axisX.ValueToWorldCoord(x, m_dimensions.m_fX), axisY.ValueToWorldCoord(y, m_dimensions.m_fY),
                axisZ.ValueToWorldCoord(z, m_dimensions.m_fZ));
            return Convert3DWorldCoordsToScreenCoords(new[] { world })[0];
        }

        /// <summary>A world coordinate to the screen (the point line series' line hit test).</summary>
        internal Vector2 VolumeToScreenCoord(Vector3 world, bool returnAllHits)
        {
            System.Drawing.RectangleF viewport = ViewportBounds;
            Vector3 projected = m_camera.ProjectToScreenCoord3(world, viewport.Width, viewport.Height, viewport.Left, viewport.Top);
            return new Vector2(projected.X, projected.Y);
        }

        /// <summary>The series' points in world coordinates with their indices (its point count, whatever its points type).</summary>
        internal PointFloat3DWithIndex[] GetScaledSeriesDataPoints(PointLineSeries3D series)
        {
            int count = series.m_iPointCount;
            PointFloat3DWithIndex[] points = new PointFloat3DWithIndex[count];
            for (int i = 0; i < count; i++)
            {
                PointDouble3D value = series.internalGetPoint(i);
                Vector3 world = Point3DToCoordW(value.X, value.Y, value.Z, series);
                points[i].X = world.X;
                points[i].Y = world.Y;
                points[i].Z = world.Z;
                points[i].Index = i;
            }
            return points;
        }

        /// <summary>An axis changed: the legend box is drawn again.</summary>
        private void m_updateLegendBoxAndCursors(Axis3DBase axis)
        {
            if (m_legendBox3D != null)
                m_legendBox3D.Invalidate();
        }

        /// <summary>An axis changed: its scale is computed again and the chart drawn again.</summary>
        private void m_calculateAxisScalesAndInvalidateParent(Axis3DBase axis)
        {
            axis.Invalidate();
            RefreshChart();
        }

        /// <summary>The bar series are laid out again (bar options or dimensions changed).</summary>
        private void ApplyTheEffectsOfFastBarSeries(bool forceUpdate)
        {
            UpdateBarSeriesLayout();
        }

        /// <summary>The visible bar series share their space: each is laid out again.</summary>
        private void UpdateBarSeriesLayout()
        {
            foreach (SeriesBase3D series in GetAll3DSeries())
            {
                if (series is BarSeries3D)
                    series.Invalidate();
            }
        }

        private void m_recalculateLegendBalloonPositions()
        {
            if (m_legendBox3D != null)
                m_legendBox3D.Invalidate();
        }

        private void m_invalidateSeriesGeometry()
        {
            foreach (SeriesBase3D series in GetAll3DSeries())
                series.Invalidate();
        }

        private void m_invalidateModelGeometry()
        {
            foreach (ChartNode model in m_listMeshModels ?? Enumerable<MeshModel>.Empty)
                model.Invalidate();
            foreach (ChartNode model in m_listVolumeModels ?? Enumerable<VolumeModel>.Empty)
                model.Invalidate();
            foreach (ChartNode model in m_listRectangles ?? Enumerable<Rectangle3D>.Empty)
                model.Invalidate();
            foreach (ChartNode model in m_listPolygons ?? Enumerable<Polygon3D>.Empty)
                model.Invalidate();
        }

        /// <summary>An annotation's text changed: it is measured again when drawn next.</summary>
        private static void InitAnnotationMeasures(Annotations.Annotation3D annotation, string text, View3D view)
        {
            annotation.Invalidate();
        }

        /// <summary>True when the camera moved or the dimensions changed since the last call.</summary>
        private bool HasCameraOrViewDimensionsChanged()
        {
            Vector3 location = m_camera.EyePosition;
            float x = m_dimensions == null ? 0f : m_dimensions.m_fX;
            float y = m_dimensions == null ? 0f : m_dimensions.m_fY;
            float z = m_dimensions == null ? 0f : m_dimensions.m_fZ;
            bool changed = location != m_lastCameraLocation || x != m_lastDimensionX || y != m_lastDimensionY || z != m_lastDimensionZ;
            m_lastCameraLocation = location;
            m_lastDimensionX = x;
            m_lastDimensionY = y;
            m_lastDimensionZ = z;
            return changed;
        }

        private void m_recalculateLayout()
        {
            RefreshChart();
        }

        /// <summary>The titles and unit titles of the view's axes (those the filter accepts, all without one).</summary>
        private List<AxisTitle3D> m_searchAxisTitles(System.Predicate<AxisTitle3D> filter)
        {
            List<AxisTitle3D> titles = new List<AxisTitle3D>();
            foreach (Axis3DBase axis in new Axis3DBase[] { m_XAxisPrimary3D, m_XAxisSecondary3D, m_YAxisPrimary3D,
                m_YAxisSecondary3D, m_ZAxisPrimary3D, m_ZAxisSecondary3D })
            {
                if (axis == null)
                    continue;
                foreach (AxisTitle3D title in new[] { axis.m_title, axis.m_units })
                {
                    if (title != null && (filter == null || filter(title)))
                        titles.Add(title);
                }
            }
            return titles;
        }

        /// <summary>The nearest item under the mouse ray; every hit is kept in m_mouseIntersections, nearest first.</summary>
        private object m_findMouseOverObject(MouseEventArgs eventArguments, Ray ray)
        {
            object item = GetMouseOverObject(eventArguments, ray);
            m_mouseIntersections.Clear();
            if (PW != null)
                m_mouseIntersections.AddRange(PW);
            return item;
        }

        /// <summary>The view's attached base (set while it is attached); margin changes before that free nothing.</summary>
        internal object m_base;

        /// <summary>The camera animation path depends on the margins.</summary>
        private void FreeAnimationPath()
        {
            // This build's camera moves without an animation path (and m_base, which gates the call, is never set), so there is none to free.
        }

        /// <summary>All 3D series in drawing order: point-line, bar, surface grid, surface mesh and waterfall series.</summary>
        private SeriesList GetSeriesZOrderingChecked()
        {
            SeriesList list = new SeriesList();
            if (m_listPointLineSeries3D != null)
                list.AddRange(m_listPointLineSeries3D);
            if (m_listBarSeries3D != null)
                list.AddRange(m_listBarSeries3D);
            if (m_listSurfaceGridSeries3D != null)
                list.AddRange(m_listSurfaceGridSeries3D);
            if (m_listSurfaceMeshSeries3D != null)
                list.AddRange(m_listSurfaceMeshSeries3D);
            if (m_listWaterfallSeries3D != null)
                list.AddRange(m_listWaterfallSeries3D);
            return list;
        }

        /// <summary>A list of series that is emptied when disposed.</summary>
        private sealed class SeriesList : List<SeriesBase3D>, System.IDisposable
        {
            public void Dispose()
            {
                Clear();
            }
        }
    }
}
