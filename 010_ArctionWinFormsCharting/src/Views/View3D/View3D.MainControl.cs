// Written for this build from its callers: what the main control's 3D frame (LightningChartUltimate.6/.10/.11/.12/.14/
// .16/.17/.59.cs, LightningChartUltimate3D.cs) reads of the view under its names: the series and model lists, the
// zoom box draw data, the default materials, the viewport, projection of a world point, zoom by the wheel factor,
// and the frame's steps that have nothing to do in this build.
using System.Collections.Generic;
using System.Drawing;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.WinForms.Charting.Series3D;
using SharpDX;
using Material = Arction.RenderingEngine.RenderingEngineBase.Material;
using RectangleF = System.Drawing.RectangleF;

namespace Arction.WinForms.Charting.Views.View3D
{
    public partial class View3D
    {
        /// <summary>The zoom box's faces and its edges.</summary>
        internal DrawData HAB { get { return m_drawDataZoomBox; } }
        internal DrawData IAB { get { return m_drawDataZoomBoxDistortion; } }

        /// <summary>What of the view changed since its geometry was made; dimension changes are applied at once.</summary>
        internal View3DDirtyFlags DirtyFlags;

        /// <summary>The walls sorted from the farthest, as the frame draws them.</summary>
        internal List<WallBase> SortedWalls;

        internal RectangleF ViewportRect { get { return ViewportBounds; } }
        internal RectangleF m_viewPortRectangle { get { return ViewportBounds; } }

        /// <summary>The item the mouse highlighted last (none is kept in this build).</summary>
        internal MouseItemHandle m_mouseHighlightLast;

        internal List<BarSeries3D> EUD() { return GetAll3DBarSeries(); }
        internal List<MeshModel> FUD() { return GetAllMeshModels(); }
        internal List<VolumeModel> GUD() { return GetAllVolumeModels(); }

        /// <summary>Series of a slice view; this build has none.</summary>
        internal List<SeriesBase3D> CUD() { return new List<SeriesBase3D>(); }

        /// <summary>Screen places of a series' sorted points.</summary>
        internal PointInt[] VUD(SeriesBase3D series, List<PointLineSeries3D.Point3DWithIndex> points)
        {
            return ConvertSeriesPointsToScreenCoords(series, points);
        }

        /// <summary>The screen place of a world point.</summary>
        internal Vector2 RVD(Vector3 world, bool unused)
        {
            PointInt[] screen = Convert3DWorldCoordsToScreenCoords(new[] { new CoordXYZ(world.X, world.Y, world.Z) });
            return new Vector2(screen[0].X, screen[0].Y);
        }

        /// <summary>Zooms the camera by the factor, out for a negative direction, in for a positive one.</summary>
        internal void TVD(double zoomFactor, int direction)
        {
            DoMouseWheelZoomSpecific(zoomFactor, direction);
        }

        internal void SetLC(LightningChartUltimate chart)
        {
            YEC(chart);
        }

        /// <summary>The chart owns the view.</summary>
        internal bool SetOwner(LightningChartUltimate chart)
        {
            return YEC(chart);
        }

        /// <summary>Dimension changes take effect when the geometry is made again.</summary>
        internal void UpdateDimensions()
        {
            DirtyFlags = 0;
            SortingDirty();
        }

        internal object CreateOverlayLayout(object layout, LightningChartUltimate.CC measureText)
        {
            return layout;
        }

        // Steps of the frame that have nothing to do in this build: the camera and the device state are set by the
        // frame itself, the overlays need no begin and end, and the surfaces are drawn with the other series.
        internal void DoOnCreateMethod() { }
        internal void UpdateCamera() { }
        internal void BeginOverlayDraw() { }
        internal void EndOverlayDraw() { }
        internal void SRC() { }
        internal void JUD() { }
        /// <summary>Releases the series' draw data (the frame's dispose step).</summary>
        internal void KUD() { FreeSeriesDrawData(true); }
        internal void MVD() { }
    }
}
