/*
 * Turns mouse movement and wheel input over the 3D view into camera drags, item hover and legend
 * highlight changes, and axis pan or zoom, and it also restores and relinks child objects after
 * deserialization. MouseMoved and GHC both build a ray from the cursor pixel, store it in
 * m_mouseRay and pass it to GetItemBehindMouse, which tests visible models, volumes, series,
 * walls, axes, rectangles and polygons against it and returns the hit with the smallest distance.
 * MouseMoved works through a fixed priority: active drag, the item cached in
 * Chart.m_itemPreviousMouseWasOver, title, scrollbars, legend box, annotations, the hit item, then
 * each item group. It stops at the first step that reports handling. GHC pans or zooms the axis
 * under the cursor through PanAxis and ZoomAxis, and otherwise forwards the wheel to the cached
 * item or the base view. TDC walks all children, ORs their change flags together and watches the
 * sizes of the item collections.
 */
namespace Arction.Wpf.Charting.Views.View3D
{
    using System;
    using System.Collections.Generic;
    using System.Security;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Input;

    using Arction.Wpf.Charting.Annotations;
    using Arction.Wpf.Charting.Axes;
    using Arction.Wpf.Charting.Series3D;
    using Arction.Wpf.Charting.Titles;
    using Arction.Wpf.Charting.TypeConverters;

    using SharpDX;

    /// <summary>
    /// 3D view class.
    /// </summary>
    public partial class View3D : View3DBase
    {
        /// <summary>
        /// Gets the item behind the mouse cursor.
        /// </summary>
        /// <param name="eventArguments">The event arguments for the mouse event.</param>
        /// <param name="mouseRay">3D ray for mouse cursor.</param>
        /// <returns>Item behind the mouse cursor or null when no item found.</returns>
        private object GetItemBehindMouse(MouseEventArgs eventArguments, Ray mouseRay)
        {
            object itemFound = null;

            // Get all 3D series.
            List<SeriesBase3D> listSeries3D = GetAll3DSeries();

            // m_listMouseEventItems is a field kept between calls: it is created once with room
            // for ten hits and cleared on later calls, so after this method returns it holds only
            // the hits of the latest test.
            if (m_listMouseEventItems == null)
            {
                m_listMouseEventItems = new List<ItemWithPos3D>(10); 
            }
            else
            {
                m_listMouseEventItems.Clear();
            }

            // The pixel position is read from the chart and handed to every RFC call together with
            // the ray.
            int currentMouseX = Chart.m_nMouseCurrentPosX;
            int currentMouseY = Chart.m_nMouseCurrentPosY;
            bool bIntersection;
            // fIntersectionDist is shared by the sequential loops below and overwritten by each
            // out call, so at any point it holds only the distance of the test just made.
            float fIntersectionDist = 0;

            // Hit test to the models AABB.
            foreach (MeshModel model in m_listMeshModels ?? System.Linq.Enumerable.Empty<MeshModel>())
            {
                // A null model list is replaced by an empty sequence, so the loop runs zero times;
                // hidden models are never tested.
                if (model.m_bVisible)
                {
                    // RFC reports whether the model was hit and gives the distance along the ray
                    // through its out parameter; that distance is the only key the sort below
                    // uses.
                    bIntersection = model.RFC(currentMouseX, currentMouseY, mouseRay, out fIntersectionDist);
                    if (bIntersection)
                    {
                        ItemWithPos3D mouseItem = new ItemWithPos3D();
                        mouseItem.m_item = model;
                        mouseItem.m_fIntersectionDistance = fIntersectionDist;

                        // Only button events carry ChangedButton. For a plain move or a wheel
                        // event the cast yields null, and the hit is stored with
                        // m_bMouseButtonCaptured false and m_mouseButton left at its default.
                        MouseButtonEventArgs mEventArgs = eventArguments as MouseButtonEventArgs;

                        if (mEventArgs != null)
                        {
                            mouseItem.m_mouseButton = mEventArgs.ChangedButton;
                            mouseItem.m_bMouseButtonCaptured = true;
                        }
                        else
                        {
                            mouseItem.m_bMouseButtonCaptured = false;
                        }

                        m_listMouseEventItems.Add(mouseItem);
                    }
                }
            }

            // Hit test to the volumes's AABB.
            foreach (VolumeModel model in m_listVolumeModels ?? System.Linq.Enumerable.Empty<VolumeModel>())
            {
                // Volume models use the same visibility check, hit test and record layout as mesh
                // models.
                if (model.m_bVisible)
                {
                    bIntersection = model.RFC(currentMouseX, currentMouseY, mouseRay, out fIntersectionDist);
                    if (bIntersection)
                    {
                        ItemWithPos3D mouseItem = new ItemWithPos3D();
                        mouseItem.m_item = model;
                        mouseItem.m_fIntersectionDistance = fIntersectionDist;

                        MouseButtonEventArgs mEventArgs = eventArguments as MouseButtonEventArgs;

                        if (mEventArgs != null)
                        {
                            mouseItem.m_mouseButton = mEventArgs.ChangedButton;
                            mouseItem.m_bMouseButtonCaptured = true;
                        }
                        else
                        {
                            mouseItem.m_bMouseButtonCaptured = false;
                        }

                        m_listMouseEventItems.Add(mouseItem);
                    }
                }
            }

            // Series are tested in parallel, so each worker adds to the shared list only inside
            // this lock. The order in which their hits arrive can change between calls, which
            // matters only for hits with equal distance, because the list is sorted afterwards.
            object sync = new object();

            // Hit test each series.
            Parallel.ForEach(listSeries3D, global::A.RL.I, (series) =>
            {
                // Check if series is visible and is 3D.
                if (series.m_bVisible)
                {
                    // Each worker has its own distance variable; using the shared
                    // fIntersectionDist here would let threads overwrite each other's result
                    // before it is stored.
                    float fIntersectionDistance = 0;
                    bool bIntersection1 = series.IntersectionTest(mouseRay, out fIntersectionDistance);

                    if (bIntersection1)
                    {
                        ItemWithPos3D mouseItem = new ItemWithPos3D();
                        mouseItem.m_item = series;
                        mouseItem.m_fIntersectionDistance = fIntersectionDistance;

                        MouseButtonEventArgs mEventArgs = eventArguments as MouseButtonEventArgs;

                        if (mEventArgs != null)
                        {
                            mouseItem.m_mouseButton = mEventArgs.ChangedButton;
                            mouseItem.m_bMouseButtonCaptured = true;
                        }
                        else
                        {
                            mouseItem.m_bMouseButtonCaptured = false;
                        }

                        lock (sync)
                        {
                            m_listMouseEventItems.Add(mouseItem);
                        }
                    }

                }
            });

            // Get walls.
            List<WallBase> walls = GetWalls();

            // Hit test each wall.
            foreach (WallBase wall in walls)
            {
                // Walls from GetWalls are tested one after another on the calling thread, after
                // the parallel series test has finished.
                if (wall.m_bVisible)
                {
                    bIntersection = wall.RFC(currentMouseX, currentMouseY, mouseRay, out fIntersectionDist);
                    if (bIntersection)
                    {
                        // A hit wall is still left out when OGE returns true for the camera's EVB
                        // value. Such a wall then cannot be the nearest hit, and an item behind it
                        // can win instead.
                        bool bSkipBackGroundWall = wall.OGE(m_camera.EVB);
                        if(!bSkipBackGroundWall)
                        {
                            ItemWithPos3D mouseItem = new ItemWithPos3D();
                            mouseItem.m_item = wall;
                            mouseItem.m_fIntersectionDistance = fIntersectionDist;

                            MouseButtonEventArgs mEventArgs = eventArguments as MouseButtonEventArgs;

                            if (mEventArgs != null)
                            {
                                mouseItem.m_mouseButton = mEventArgs.ChangedButton;
                                mouseItem.m_bMouseButtonCaptured = true;
                            }
                            else
                            {
                                mouseItem.m_bMouseButtonCaptured = false;
                            }

                            m_listMouseEventItems.Add(mouseItem);
                        }
                    }
                }
            }

            // Get axes.
            List<Axis3DBase> axes = GetAxes();

            foreach (Axis3DBase axis in axes)
            {
                // The plane out value starts at None and is filled by RFC; only the hit flag and
                // the distance are used here.
                Axis3DBase.IntersectionPlane plane = Axis3DBase.IntersectionPlane.None;
                if (axis.m_bVisible)
                {
                    bIntersection = axis.RFC(currentMouseX, currentMouseY, mouseRay, out fIntersectionDist, out plane);
                    // The || short-circuits. When RFC hits, LMC is not called and RFC's distance
                    // is kept. When RFC misses, LMC is tried and its out distance replaces the one
                    // RFC wrote. Example: RFC misses and LMC hits at 7.5, so the axis is stored
                    // with distance 7.5.
                    if (bIntersection || axis.LMC(mouseRay, out fIntersectionDist))
                    {
                        ItemWithPos3D mouseItem = new ItemWithPos3D();
                        mouseItem.m_item = axis;
                        mouseItem.m_fIntersectionDistance = fIntersectionDist;

                        MouseButtonEventArgs mEventArgs = eventArguments as MouseButtonEventArgs;

                        if (mEventArgs != null)
                        {
                            mouseItem.m_mouseButton = mEventArgs.ChangedButton;
                            mouseItem.m_bMouseButtonCaptured = true;
                        }
                        else
                        {
                            mouseItem.m_bMouseButtonCaptured = false;
                        }

                        m_listMouseEventItems.Add(mouseItem);
                    }
                }
            }

            // Hit test chartrectangle3ds.
            foreach (Rectangle3D rectangle in m_listRectangles ?? System.Linq.Enumerable.Empty<Rectangle3D>())
            {
                // Rectangle3D items get the same visibility check and RFC test as models; a null
                // list is skipped.
                if (rectangle.m_bVisible)
                {
                    bIntersection = rectangle.RFC(currentMouseX, currentMouseY, mouseRay, out fIntersectionDist);
                    if (bIntersection)
                    {
                        ItemWithPos3D mouseItem = new ItemWithPos3D();
                        mouseItem.m_item = rectangle;
                        mouseItem.m_fIntersectionDistance = fIntersectionDist;

                        MouseButtonEventArgs mEventArgs = eventArguments as MouseButtonEventArgs;

                        if (mEventArgs != null)
                        {
                            mouseItem.m_mouseButton = mEventArgs.ChangedButton;
                            mouseItem.m_bMouseButtonCaptured = true;
                        }
                        else
                        {
                            mouseItem.m_bMouseButtonCaptured = false;
                        }

                        m_listMouseEventItems.Add(mouseItem);
                    }
                }
            }

            // Hit test polygons.
            foreach (Polygon3D polygon in m_listPolygons ?? System.Linq.Enumerable.Empty<Polygon3D>())
            {
                // Polygons are tested in the same way and are the last group added before sorting.
                if (polygon.m_bVisible)
                {
                    bIntersection = polygon.RFC(currentMouseX, currentMouseY, mouseRay, out fIntersectionDist);
                    if (bIntersection)
                    {
                        ItemWithPos3D mouseItem = new ItemWithPos3D();
                        mouseItem.m_item = polygon;
                        mouseItem.m_fIntersectionDistance = fIntersectionDist;

                        MouseButtonEventArgs mEventArgs = eventArguments as MouseButtonEventArgs;

                        if (mEventArgs != null)
                        {
                            mouseItem.m_mouseButton = mEventArgs.ChangedButton;
                            mouseItem.m_bMouseButtonCaptured = true;
                        }
                        else
                        {
                            mouseItem.m_bMouseButtonCaptured = false;
                        } 

                        m_listMouseEventItems.Add(mouseItem);
                    }
                }
            }    
            
            // Note: 2D objects don't need to be tested.
            
            // Sort based on the intersection distance.
            Comparison<ItemWithPos3D> comparison = new Comparison<ItemWithPos3D>(CompareIntersectionDistance);
            // Example: hits of a wall at 12.5, a series at 4.0 and an axis at 9.0 sort to series,
            // axis, wall, so the series is returned. List.Sort is not stable, so which of several
            // hits with equal distance comes first is not fixed.
            m_listMouseEventItems.Sort(comparison);

            // The first item in the list is the closest item to the mouse cursor.
            if (m_listMouseEventItems.Count > 0)
            {
                // Null is returned when no visible item was hit. Both callers cast the result with
                // as MouseItemBase, so an item of another type also reaches them as null.
                itemFound = m_listMouseEventItems[0].m_item;
            }
            else
            {
                itemFound = null;
            }

            // Return the item  found.
            return itemFound;
        }

        /// <summary>
        /// Compares two hit items by their intersection distance.
        /// </summary>
        /// <param name="a">First item.</param>
        /// <param name="b">Second item.</param>
        /// <returns>-1, 0 or 1.</returns>
        internal static int CompareIntersectionDistance(ItemWithPos3D a, ItemWithPos3D b)
        {
            // Orders hits by ascending distance for List.Sort. Comparing 4.0 with 9.0 gives -1, so
            // the 4.0 hit comes first; equal distances give 0.
            if (a.m_fIntersectionDistance < b.m_fIntersectionDistance)
            {
                return -1;
            }
            else if (a.m_fIntersectionDistance == b.m_fIntersectionDistance)
            {
                return 0;
            }
            else
            {
                return 1;
            }
        }

        /// <summary>
        /// Handles mouse move.
        /// </summary>
        /// <param name="eventArguments">The event arguments for the mouse event.</param>
        /// <param name="eventType">The event type of the mouse event (Moved, wheel scrolled, etc.).</param>
        /// <param name="chart">The chart component that raised the mouse event.</param>
        /// <returns>Returns true when event was handled, otherwise false.</returns>
        protected override bool MouseMoved(MouseEventArgs eventArguments, MouseEventType eventType, LightningChart chart)
        {
            // Without a chart, or with m_view unset, the move is reported as not handled and no
            // state is touched.
            if (chart == null || m_view == null)
            {
                return false;
            }

            // bOutOfGraph is the inverse of m_bMouseIsOverGraph and is passed to the handlers
            // below. The exception is the cached-item call to HandleMouseMoveAction, which passes
            // false.
            bool bOutOfGraph = !m_bMouseIsOverGraph;
            
            int currentMouseX = chart.m_nMouseCurrentPosX;
            int currentMouseY = chart.m_nMouseCurrentPosY;

            // The ray is rebuilt from the current pixel position before anything else and stored
            // in m_mouseRay, where the zoom-box drag and the later hit test read it. GHC
            // overwrites the same field.
            m_mouseRay = GetRayFromScreenPosition(new Vector2(currentMouseX, currentMouseY));

            // Mouse left alone window.
            if (base.MouseMoved(eventArguments, eventType, chart))
            {
                // When the base view handles the event, this method still reports false to its
                // caller and skips all 3D handling.
                return false;
            }

            // A drag the press started (its action chosen by the button, as 012's 3D view does) turns the camera, draws
            // the zoom box or pans, until the release or a move with no button held ends it (DHC).
            switch (m_mouseButtonAction)
            {
                // Rotate feeds the camera the value RotationPointerCoord builds from chart.IU and
                // returns at once, so no hover or highlight handling runs during the drag.
                case MouseButtonAction3D.Rotate:
                    m_camera.tryRotateCamera(RotationPointerCoord(chart.IU.X, chart.IU.Y));
                    return true;
                // All four pan actions share HandleMouseMove3D with the current pixel position,
                // and the move counts as handled.
                case MouseButtonAction3D.Pan:
                case MouseButtonAction3D.PanPrimaryXY:
                case MouseButtonAction3D.PanPrimaryXZ:
                case MouseButtonAction3D.PanPrimaryYZ:
                    HandleMouseMove3D(currentMouseX, currentMouseY);
                    return true;
                // The zoom actions store the current ray in UWB, pass the pixel position to MHC
                // and invalidate the chart so it repaints. Any action value not listed in this
                // switch falls through to the hover handling below.
                case MouseButtonAction3D.ZoomXY:
                case MouseButtonAction3D.ZoomXZ:
                case MouseButtonAction3D.ZoomYZ:
                case MouseButtonAction3D.ZoomX:
                case MouseButtonAction3D.ZoomY:
                case MouseButtonAction3D.ZoomZ:
                    UWB = m_mouseRay;
                    MHC(currentMouseX, currentMouseY);
                    InvalidateChart();
                    return true;
            }

            // mouseItemPrevious is set only when the cached item is in an active state. It is then
            // excluded from every later check, so the same item is not offered the move twice in
            // one call.
            MouseItemBase mouseItemPrevious = null;
            if (Chart.m_itemPreviousMouseWasOver is MouseItemBase)
            {
                MouseItemBase mouseItemCached = Chart.m_itemPreviousMouseWasOver as MouseItemBase;
                // An active state is any state other than IdleMouseOver, Idle and Release. An item
                // in such a state gets the move first, before the title, the legend or any hit
                // test.
                if (mouseItemCached.m_mouseState != MouseItemBase.ObjectMouseState.IdleMouseOver && 
                    mouseItemCached.m_mouseState != MouseItemBase.ObjectMouseState.Idle && 
                    mouseItemCached.m_mouseState != MouseItemBase.ObjectMouseState.Release)
                {
                    mouseItemPrevious = mouseItemCached;
                    bool bReturnValue = false;
                    
                    // Axes, walls, series, mesh models and volume models go through
                    // PaintAnnotation with ActionType.Mouse. Any other MouseItemBase goes through
                    // HandleMouseMoveAction with bOutOfGraph forced to false.
                    if(mouseItemCached is Axis3DBase)
                    {
                        bReturnValue = PaintAnnotation(eventArguments, eventType, mouseItemCached, PainterBase.ActionType.Mouse);
                    }
                    else if(mouseItemCached is WallBase)
                    {    
                        bReturnValue = PaintAnnotation(eventArguments, eventType, mouseItemCached, PainterBase.ActionType.Mouse);
                    }
                    else if(mouseItemCached is SeriesBase3D)
                    {
                        bReturnValue = PaintAnnotation(eventArguments, eventType, mouseItemCached, PainterBase.ActionType.Mouse);
                    }
                    else if(mouseItemCached is MeshModel)
                    {
                        bReturnValue = PaintAnnotation(eventArguments, eventType, mouseItemCached, PainterBase.ActionType.Mouse);
                    }
                    else if(mouseItemCached is VolumeModel)
                    {
                        bReturnValue = PaintAnnotation(eventArguments, eventType, mouseItemCached, PainterBase.ActionType.Mouse);
                    }
                    else
                    {
                        bReturnValue = HandleMouseMoveAction(eventArguments, false, mouseItemCached);
                    }

                    // If the cached item declines the move, the cache is cleared and the checks
                    // below run, still skipping that item through mouseItemPrevious.
                    if (bReturnValue)
                    {
                        return true;
                    }

                    Chart.m_itemPreviousMouseWasOver = null;
                }
                else if (mouseItemCached.m_mouseState == MouseItemBase.ObjectMouseState.Idle)
                {
                    // An Idle cached item is dropped from the cache. An IdleMouseOver or Release
                    // item stays cached, and mouseItemPrevious stays null, so that item takes part
                    // in the normal checks.
                    Chart.m_itemPreviousMouseWasOver = null;
                }
            }

            // Check title.
            if (Chart.m_title.m_bVisible && 
                Chart.m_title.m_bMouseInteraction && 
                Chart.m_title != mouseItemPrevious &&
                HandleMouseMoveAction(eventArguments, bOutOfGraph, Chart.m_title))
            {
                    // The title is tried only when it is visible, interactive and not the item
                    // already handled. Because of the && chain, HandleMouseMoveAction runs only
                    // when those checks pass.
                    return true;
            }

            // Check horizontal scrollbars.
            if (HandleHorizontalScrollBarsMouseMove(eventArguments, bOutOfGraph, mouseItemPrevious)) 
            {
                // The horizontal and vertical scrollbar helpers also receive mouseItemPrevious and
                // bOutOfGraph. A true result from either one ends the move.
                return true;
            }

            // Check vertical scrollbars.
            if (HandleVerticalScrollBarsMouseMove(eventArguments, bOutOfGraph, mouseItemPrevious))
            {
                return true;
            }

            // Get all series of the view.
            List<SeriesBase3D> lSeries = GetAll3DSeries();

            // Legend handling needs a legend box. The two highlight-key fields are cleared on
            // every move, before its visibility is checked.
            if (m_legendBox3D != null)
            {
                // Reset key pressed to zero.
                m_legendBox3D.m_highlightKeyPressed = null;
                m_legendBox3D.m_highlightKeyPressed2nd = null;

                // Begin: LegendBox > MouseHighlighted.
                if (m_legendBox3D.m_bVisible && m_legendBox3D.m_bMouseInteraction && mouseItemPrevious != m_legendBox3D)
                {
                    // bSeriesHighlighted records whether any series highlight changed during this
                    // move, so the legend path can claim the event even when none of its own
                    // handlers does.
                    bool bSeriesHighlighted = false;

                    // LegendBoxEntry > MouseHighlighted.
                    if (m_legendBox3D.m_bHighlightSeriesWhenMouseOverTitle && m_legendBox3D.m_mouseState == MouseItemBase.ObjectMouseState.IdleMouseOver)
                    {
                        // This branch runs only when m_bHighlightSeriesWhenMouseOverTitle is set
                        // and the legend is in IdleMouseOver. bEntryFound makes the first series
                        // whose entry H call returns true the only one switched on with BEC(true)
                        // and CEC(true). Every other series, including later ones whose entries
                        // also match, is switched off.
                        bool bEntryFound = false;
                        // The saved-for-press flag is cleared first and set again only when an
                        // entry is found below.
                        m_legendBox3D.m_mouseOverSavedForMousePress = false;

                        foreach (SeriesBase3D series in lSeries)
                        {
                            // Each series serves as its own legend entry; m_seriesConnection names
                            // the series whose highlight is read and changed.
                            LegendBoxMouseObject entry = series;

                            bool bHighlight = false;
                            bool bPrevHighlight = false;
                            SeriesBase3D graphSeries = entry.m_seriesConnection as SeriesBase3D;
                            if (graphSeries != null)
                            {
                                // bHighlight holds the highlight from before BEC and CEC run.
                                // bPrevHighlight is filled after them, so it holds the new value.
                                // Example: false before, entry hit, true after, so the change is
                                // reported.
                                bHighlight = graphSeries.m_bMouseHighlighted;
                                SeriesMouseInteractions seriesInteractions = graphSeries;

                                if (graphSeries != null)
                                {
                                    if (!bEntryFound && entry.H(currentMouseX, currentMouseY, m_legendBox3D, this))
                                    {
                                        if(entry is SeriesMouseInteractions)
                                        {
                                            (entry as SeriesMouseInteractions).BEC(true);
                                        }

                                        if (seriesInteractions != null)
                                        {
                                            seriesInteractions.CEC(true);
                                        }
                                        bSeriesHighlighted = true;
                                        bEntryFound = true;
                                    }
                                    else
                                    {
                                        if (entry is SeriesMouseInteractions)
                                        {
                                            (entry as SeriesMouseInteractions).BEC(false);
                                        }
                                        if (seriesInteractions != null)
                                        {
                                            seriesInteractions.CEC(false);
                                        }

                                        // Turning a highlight off also counts as a change, so
                                        // leaving an entry still lets the legend claim the move.
                                        if (bHighlight != graphSeries.m_bMouseHighlighted)
                                        {
                                            bSeriesHighlighted = true;
                                        }
                                    }
                                    bPrevHighlight = graphSeries.m_bMouseHighlighted;
                                }
                            }

                            // Check for LightningChartUltimate refresh.
                            if (bHighlight != bPrevHighlight)
                            {
                                // The helper gets the new highlight value and is called only for
                                // series whose value changed in this pass.
                                HandleLegendBoxSeriesHighlightChange(bPrevHighlight, graphSeries);
                            }
                        }

                        // On a match the legend keeps its previous state and sets the press flag.
                        // It becomes the cached item unless another item is already cached, asks
                        // to be restored to idle, and the move ends.
                        if (bEntryFound)
                        {
                            m_legendBox3D.m_mouseStatePrevious = m_legendBox3D.m_mouseState;
                            m_legendBox3D.m_mouseOverSavedForMousePress = true;

                            if (Chart.m_itemPreviousMouseWasOver == null)
                            {
                                Chart.m_itemPreviousMouseWasOver = m_legendBox3D;
                            }

                            m_legendBox3D.m_restoreIdle = true;
                            return true;
                        }
                    }

                    // LegendBoxEntry > MouseNotHighlighted.
                    if (m_legendBox3D.m_mouseOverSavedForMousePress && m_legendBox3D.m_mouseState == MouseItemBase.ObjectMouseState.Idle)
                    {
                        // Once the legend has gone Idle with the press flag still set, every
                        // series highlight is switched off through CEC(false) and the flag is
                        // cleared, so this cleanup runs only once and not on every later move.
                        foreach (SeriesBase3D series in lSeries)
                        {
                            LegendBoxMouseObject entry = series;

                            SeriesBase3D graphSeries = entry.m_seriesConnection as SeriesBase3D;
                            if (graphSeries != null)
                            {
                                SeriesMouseInteractions seriesInteractions = graphSeries;

                                if (seriesInteractions != null) 
                                {
                                    seriesInteractions.CEC(false);
                                }
                            }
                        }
                        m_legendBox3D.m_mouseOverSavedForMousePress = false;
                    }

                    // Legend scrollbars are tried before the legend's own move action. In both
                    // cases m_restoreIdle is set only when a series highlight changed.
                    if (HandleMouseMoveOnLegendBoxScrollBars(m_legendBox3D, eventArguments, bOutOfGraph))
                    {
                        if (bSeriesHighlighted)
                        {
                            m_legendBox3D.m_restoreIdle = true;
                        }

                        return true;
                    }

                    if (HandleMouseMoveAction(eventArguments, bOutOfGraph, m_legendBox3D))
                    {
                        if (bSeriesHighlighted)
                        {
                            m_legendBox3D.m_restoreIdle = true;
                        }

                        return true;
                    }

                    // A highlight change alone is enough to report the move as handled.
                    if (bSeriesHighlighted)
                    {
                        return true;
                    }
                }
            }

            // Check each Annotation3D.
            int annotationCount = m_listAnnotations.Count;
            // Annotations are walked from the last index down, so later-added annotations are
            // offered the move before earlier ones. Only visible annotations that are not the
            // cached item are tried, and the first that handles the move wins.
            for (int i = annotationCount - 1; 0 <= i; i--)
            {
                Annotation3D annotation = m_listAnnotations[i];

                if (annotation.m_bVisible && annotation != mouseItemPrevious && HandleMouseMoveAction(eventArguments, bOutOfGraph, annotation))
                {
                    return true;
                }
            }

            // The hit test runs only after every overlay above declined the move. The nearest item
            // is offered the move as MouseOverItem. If it takes it and a different item was
            // handled as the previous mouse event item, that earlier item is set back to idle.
            MouseItemBase mouseOverItem = GetItemBehindMouse(eventArguments, m_mouseRay) as MouseItemBase;

            if (mouseOverItem != null && PaintAnnotation(eventArguments, eventType, mouseOverItem, PainterBase.ActionType.MouseOverItem))
            {
                if(m_mouseEventItemPrevious != null && m_mouseEventItemPrevious != mouseOverItem)
                {
                    ViewBase.SetMousedItemToIdle(m_mouseEventItemPrevious);
                }

                return true;
            }

            // Check series.
            foreach (SeriesBase3D series in lSeries)
            {
                // Every series goes through PaintAnnotation, not only the hit one: the hit item
                // gets MouseOverItem and the rest get MouseNotOverItem. The first one that reports
                // handling ends the method.
                PainterBase.ActionType state = PainterBase.ActionType.MouseNotOverItem;
                if(mouseOverItem == series)
                {
                    state = PainterBase.ActionType.MouseOverItem;
                }

                if (series.m_bVisible && series != mouseItemPrevious 
                    && PaintAnnotation(eventArguments, eventType, series, state))
                {
                    return true;
                }
            }
                
            // Check models.
            foreach (MeshModel meshModel in m_listMeshModels ?? System.Linq.Enumerable.Empty<MeshModel>())
            {
                // Models and volume models follow the same pattern, except that the visibility and
                // cached-item checks come before the state is chosen.
                if (meshModel.m_bVisible && meshModel != mouseItemPrevious)
                {
                    PainterBase.ActionType state = PainterBase.ActionType.MouseNotOverItem;
                    if (mouseOverItem == meshModel)
                    {
                        state = PainterBase.ActionType.MouseOverItem;
                    }

                    if (PaintAnnotation(eventArguments, eventType, meshModel, state))
                    {
                        return true;
                    }
                }
            }

            foreach (VolumeModel volumeModel in m_listVolumeModels ?? System.Linq.Enumerable.Empty<VolumeModel>())
            {
                if (volumeModel.m_bVisible && volumeModel != mouseItemPrevious)
                {
                    PainterBase.ActionType state = PainterBase.ActionType.MouseNotOverItem;
                    if (mouseOverItem == volumeModel)
                    {
                        state = PainterBase.ActionType.MouseOverItem;
                    }

                    if (PaintAnnotation(eventArguments, eventType, volumeModel, state))
                    {
                        return true;
                    }
                }
            }

            // Check titles.
            List<AxisTitle3D> titles = GetTitles(mouseItemPrevious);
            // Titles are never returned by the hit test, so they always get ActionType.Mouse. They
            // come in the order GetTitles builds: X, Y, Z primary, then X, Y, Z secondary.
            foreach (AxisTitle3D title in titles)
            {
                PainterBase.ActionType state = PainterBase.ActionType.Mouse;

                if (PaintAnnotation(eventArguments, eventType, title, state))
                {
                    return true;
                }
            }

            // Check walls.
            List<WallBase> walls = GetWalls();
            foreach (WallBase wall in walls)
            {
                // Walls from GetWalls receive MouseOverItem or MouseNotOverItem in the same way as
                // series.
                PainterBase.ActionType state = PainterBase.ActionType.MouseNotOverItem;
                if(mouseOverItem == wall)
                {
                    state = PainterBase.ActionType.MouseOverItem;
                }

                if (wall.m_bVisible && wall != mouseItemPrevious && PaintAnnotation(eventArguments, eventType, wall, state))
                {
                    return true;
                }
            }

            // Check chartrectangle3ds.
            foreach (Rectangle3D chartRectangle3D in m_listRectangles ?? System.Linq.Enumerable.Empty<Rectangle3D>())
            {
                // Rectangles are the last group checked; a null rectangle list is skipped.
                PainterBase.ActionType state = PainterBase.ActionType.MouseNotOverItem;
                if (mouseOverItem == chartRectangle3D)
                {
                    state = PainterBase.ActionType.MouseOverItem;
                }

                if (chartRectangle3D.m_bVisible && chartRectangle3D != mouseItemPrevious && PaintAnnotation(eventArguments, eventType, chartRectangle3D, state))
                {
                    return true;
                }
            } 
  
            // False means no step consumed the move.
            return false;
        }

        /// <summary>
        /// Gets the visible, mouse interactive axis titles.
        /// </summary>
        /// <param name="mouseItemPrevious">Item that is excluded from the list.</param>
        /// <returns>List of axis titles.</returns>
        private List<AxisTitle3D> GetTitles(MouseItemBase mouseItemPrevious)
        {
            // A capacity of six covers one title per axis. A title is listed only when its axis
            // exists and is visible, the title exists, is visible and interactive, and is not the
            // excluded item. The order decides which title MouseMoved offers the move to first.
            List<AxisTitle3D> list = new List<AxisTitle3D>(6);

            if (m_XAxisPrimary3D != null && m_XAxisPrimary3D.m_bVisible && m_XAxisPrimary3D.Title != null)
            {
                AxisTitle3D title = m_XAxisPrimary3D.Title;
                if (title.m_bVisible && title.m_bMouseInteraction && title != mouseItemPrevious)
                {
                    list.Add(title);
                }
            }
            if (m_YAxisPrimary3D != null && m_YAxisPrimary3D.m_bVisible && m_YAxisPrimary3D.Title != null)
            {
                AxisTitle3D title = m_YAxisPrimary3D.Title;
                if (title.m_bVisible && title.m_bMouseInteraction && title != mouseItemPrevious)
                {
                    list.Add(title);
                }
            }
            if (m_ZAxisPrimary3D != null && m_ZAxisPrimary3D.m_bVisible && m_ZAxisPrimary3D.Title != null)
            {
                AxisTitle3D title = m_ZAxisPrimary3D.Title;
                if (title.m_bVisible && title.m_bMouseInteraction && title != mouseItemPrevious)
                {
                    list.Add(title);
                }
            }
            if (m_XAxisSecondary3D != null && m_XAxisSecondary3D.m_bVisible && m_XAxisSecondary3D.Title != null)
            {
                AxisTitle3D title = m_XAxisSecondary3D.Title;
                if (title.m_bVisible && title.m_bMouseInteraction && title != mouseItemPrevious)
                {
                    list.Add(title);
                }
            }
            if (m_YAxisSecondary3D != null && m_YAxisSecondary3D.m_bVisible && m_YAxisSecondary3D.Title != null)
            {
                AxisTitle3D title = m_YAxisSecondary3D.Title;
                if (title.m_bVisible && title.m_bMouseInteraction && title != mouseItemPrevious)
                {
                    list.Add(title);
                }
            }
            if (m_ZAxisSecondary3D != null && m_ZAxisSecondary3D.m_bVisible && m_ZAxisSecondary3D.Title != null)
            {
                AxisTitle3D title = m_ZAxisSecondary3D.Title;
                if (title.m_bVisible && title.m_bMouseInteraction && title != mouseItemPrevious)
                {
                    list.Add(title);
                }
            }
            return list;
        }

        /// <summary>
        /// Notifies the legend box of a series highlight change.
        /// </summary>
        /// <param name="highlightPrevious">Highlight state of the series.</param>
        /// <param name="graphSeries">The series.</param>
        private void HandleLegendBoxSeriesHighlightChange(bool highlightPrevious, SeriesBase3D graphSeries)
        {
            // Nothing is reported for a null series. Otherwise VAE runs first and the event is
            // raised second, with the same flag and series.
            if (graphSeries != null)
            {
                m_legendBox3D.VAE(highlightPrevious, graphSeries);
                // The mouse came over the series' entry or left it (the caller passes the new highlight): the legend box
                // reports it, as the pie view's legend does (MouseOverSeries).
                m_legendBox3D.RaiseSeriesTitleMouseMoveOver(highlightPrevious, graphSeries);
            }
        }

        /// <summary>
        /// Handles a wheel event. It first tries axis pan or zoom under the cursor, then overlays
        /// through the base view when nothing is cached, and then the cached item.
        /// </summary>
        internal override bool GHC(MouseWheelEventArgs eventArguments, LightningChart sender)
        {
            // Without a sender there is no cursor position to read, so the wheel is left
            // unhandled.
            if (sender == null)
            {
                return false;
            }

            bool bOutOfGraph = !m_bMouseIsOverGraph;
            
            // Axis wheel actions are tried only when the configured action is not None. The ray is
            // rebuilt here and stored in m_mouseRay for the hit test.
            if (m_zoomPanOptions.m_mouseWheelAction != AxisMouseWheelAction.None)
            {
                int currentMouseX = sender.m_nMouseCurrentPosX;
                int currentMouseY = sender.m_nMouseCurrentPosY;
                m_mouseRay = GetRayFromScreenPosition(new Vector2(currentMouseX, currentMouseY));

                MouseItemBase mouseItem = GetItemBehindMouse(eventArguments, m_mouseRay) as MouseItemBase;
                // Only an axis that is the nearest hit, and for which LMC also returns true, is
                // scrolled. A nearer wall or series keeps the axis from reacting.
                if (mouseItem != null && mouseItem is Axis3DBase)
                {
                    Axis3DBase itemAxis = mouseItem as Axis3DBase;
                    float distance = 0;
                    if (itemAxis.LMC(m_mouseRay, out distance))
                    {
                        // scrollDown is true for a positive Delta and is passed on as bIn.
                        // Example: a Delta of 120 gives true, so PanAxis lowers the range and Zoom
                        // divides the span by the zoom factor.
                        bool scrollDown = 0 < eventArguments.Delta;
                        if (m_zoomPanOptions.m_mouseWheelAction == AxisMouseWheelAction.Pan)
                        {
                            // After the change the axis becomes the cached item, and the wheel
                            // counts as handled.
                            PanAxis(scrollDown, itemAxis);

                            // Cache over item.
                            Chart.m_itemPreviousMouseWasOver = itemAxis;
                            return true;
                        }
                        else if (m_zoomPanOptions.m_mouseWheelAction == AxisMouseWheelAction.PanAll)
                        {
                            // PanAll pans both the primary and the secondary axis of the dimension
                            // that was hit, whichever of the two was under the cursor.
                            if (itemAxis is AxisX3D)
                            {
                                PanAxis(scrollDown, m_XAxisPrimary3D);
                                PanAxis(scrollDown, m_XAxisSecondary3D);
                            }
                            else if (itemAxis is AxisY3D)
                            {
                                PanAxis(scrollDown, m_YAxisPrimary3D);
                                PanAxis(scrollDown, m_YAxisSecondary3D);
                            }
                            else if (itemAxis is AxisZ3D)
                            {
                                PanAxis(scrollDown, m_ZAxisPrimary3D);
                                PanAxis(scrollDown, m_ZAxisSecondary3D);
                            }

                            // Cache over item.
                            Chart.m_itemPreviousMouseWasOver = itemAxis;
                            return true;
                        }
                        else if (m_zoomPanOptions.m_mouseWheelAction == AxisMouseWheelAction.Zoom)
                        {
                            // Zoom centres on the value NMC gives for the ray, passed to ZoomAxis
                            // as the position along the axis.
                            ZoomAxis(scrollDown, itemAxis, itemAxis.NMC(m_mouseRay));

                            // Cache over item.
                            Chart.m_itemPreviousMouseWasOver = itemAxis;
                            return true;
                        }
                        else if (m_zoomPanOptions.m_mouseWheelAction == AxisMouseWheelAction.ZoomAll)
                        {
                            // ZoomAll computes the hit position once and applies it to both axes
                            // of the dimension.
                            float pHit = itemAxis.NMC(m_mouseRay);
                            if (itemAxis is AxisX3D)
                            {
                                ZoomAxis(scrollDown, m_XAxisPrimary3D, pHit);
                                ZoomAxis(scrollDown, m_XAxisSecondary3D, pHit);
                            }
                            else if (itemAxis is AxisY3D)
                            {
                                ZoomAxis(scrollDown, m_YAxisPrimary3D, pHit);
                                ZoomAxis(scrollDown, m_YAxisSecondary3D, pHit);
                            }
                            else if (itemAxis is AxisZ3D)
                            {
                                ZoomAxis(scrollDown, m_ZAxisPrimary3D, pHit);
                                ZoomAxis(scrollDown, m_ZAxisSecondary3D, pHit);
                            }


                            // Cache over item.
                            Chart.m_itemPreviousMouseWasOver = itemAxis;
                            return true;
                        }
                    }
                }
            }

            // Check if is over Annotation3D.
            if (Chart.m_itemPreviousMouseWasOver == null)
            {
                // Overlays go through the base handler only while nothing is cached; a true result
                // from it ends the event.
                if (base.GHC(eventArguments, sender))
                {
                    return true;
                }
            }

            MouseItemBase itemPrevious = Chart.m_itemPreviousMouseWasOver as MouseItemBase;

            // The cached item gets the wheel only while no button is pressed.
            if (!m_mouseIsPressed && itemPrevious != null)
            {
                // The wheel is allowed for an item in an active state, and also for a selected
                // Annotation3D even when it is idle.
                bool allowMouseWheel = itemPrevious.m_mouseState != MouseItemBase.ObjectMouseState.IdleMouseOver &&
                    itemPrevious.m_mouseState != MouseItemBase.ObjectMouseState.Idle;
                if (itemPrevious is Annotation3D)
                {
                    allowMouseWheel = allowMouseWheel || (itemPrevious as Annotation3D).m_bIsSelected;
                }

                if (allowMouseWheel)
                {                    
                    // The item receives the wheel as WheelScrolled with ActionType.Mouse. If it is
                    // still not Idle afterwards, it is cached again when the cache is empty, and
                    // the event counts as handled.
                    itemPrevious.AEC(eventArguments, MouseEventType.WheelScrolled, PainterBase.ActionType.Mouse, false, bOutOfGraph, false);

                    if (itemPrevious.m_mouseState != MouseItemBase.ObjectMouseState.Idle)
                    {
                        if (Chart.m_itemPreviousMouseWasOver == null)
                        {
                            Chart.m_itemPreviousMouseWasOver = itemPrevious;
                        }
                        return true;
                    }
                }
                else 
                {
                    // A cached item that is neither active nor a selected annotation passes the
                    // wheel to the base handler.
                    if(base.GHC(eventArguments, sender))
                    {
                        return true;
                    }
                }
            }
         
            return false;
        }

        /// <summary>
        /// Pans by one percent of the current span per wheel step and keeps the span. Example: with
        /// range 0 to 100, bIn true gives operation -1, newMin -1 and range -1 to 99; bIn false
        /// gives 1 to 101. Axes without mouse interaction or mouse scrolling are left untouched.
        /// </summary>
        private void PanAxis(bool bIn, Axis3DBase itemAxis)
        {
            if (!itemAxis.m_bMouseInteraction || !itemAxis.m_bAllowMouseScrolling)
            {
                return;
            }

            int operation = bIn ? -1 : 1;

            double dPreviousMin = itemAxis.m_dMinimum;
            double dPreviousMax = itemAxis.m_dMaximum;
            double dRange = itemAxis.m_dMaximum - itemAxis.m_dMinimum;
            double newMin = itemAxis.m_dMinimum + operation * dRange / 100;

            // The increment and decrement, each made under the same lock, bracket both SetRange
            // and the scroll callback.
            lock (Chart.NU)
            {
                Chart.VV++;
            }

            itemAxis.SetRange(newMin, newMin + dRange);
            // The callback receives the range from before the change.
            itemAxis.CallScrollChangedFunction(dPreviousMin, dPreviousMax);

            lock (Chart.NU)
            {
                Chart.VV--;
            }
        }       

        /// <summary>
        /// Zooms around position, a coordinate along the axis in the same units as the view
        /// dimension picked below. Axes without mouse interaction or mouse scaling are left
        /// untouched.
        /// </summary>
        private void ZoomAxis(bool bIn, Axis3DBase itemAxis, double position)
        {
            if (!itemAxis.m_bMouseInteraction || !itemAxis.m_bAllowMouseScaling)
            {
                return;
            }

            double zoomFactor = m_zoomPanOptions.m_dZoomFactor;

            double axisLength = 0;
            // The axis length comes from m_dimensions for the axis dimension; any dimension other
            // than X and Y uses the Z value.
            if (itemAxis.m_dimension == AxisDimension3D.X)
            {
                axisLength = m_dimensions.m_fX;
            }
            else if (itemAxis.m_dimension == AxisDimension3D.Y)
            {
                axisLength = m_dimensions.m_fY;
            }
            else
            {
                axisLength = m_dimensions.m_fZ;
            }

            double centerPosition = axisLength / 2;

            double newMin = 0;
            double newMax = 0;

            if (itemAxis.m_scaleType == AxisScaleType.Linear)
            {
                // scaleFactor is the offset of the position from the axis centre as a fraction of
                // the length. Example: length 100 and position 25 give 25 / 100 = 0.25.
                double posFromCenter = centerPosition - position;

                double scaleFactor = posFromCenter / axisLength;

                double range = itemAxis.m_dMaximum - itemAxis.m_dMinimum;

                // bIn divides the value range by the zoom factor, otherwise it is multiplied.
                // Example: range 10 with factor 2 and bIn true gives 5.
                double rangeNew = bIn ? range / zoomFactor : range * zoomFactor;

                // rangeCenter is the value BMC gives for the position. The new range is split
                // around it in the ratio (1 - scaleFactor) to scaleFactor. Example: rangeNew 5 and
                // scaleFactor 0.25 put 3.75 below it and 1.25 above it, so the width stays 5
                // whatever the factor.
                double rangeCenter = itemAxis.BMC(position, axisLength);

                // A reversed axis flips the sign of both offsets.
                if (itemAxis.m_bReversed)
                {
                    newMin = rangeCenter + rangeNew * (1 - scaleFactor);
                    newMax = rangeCenter - rangeNew * scaleFactor;
                }
                else
                {
                    newMin = rangeCenter - rangeNew * (1 - scaleFactor);
                    newMax = rangeCenter + rangeNew * scaleFactor;
                }

                // The same lock-guarded increment and decrement bracket this SetRange call.
                lock (Chart.NU)
                {
                    Chart.VV++;
                }

                itemAxis.SetRange(newMin, newMax);

                lock (Chart.NU)
                {
                    Chart.VV--;
                }
            }
            else
            {
                // Every scale type other than Linear is handled in axis-length units, and both
                // ends are converted through BMC at the end. Example: length 100, position 25,
                // factor 2, bIn true: scaleFactor 0.25, rangeNew 50, posTmpMin 25 - 0.75 * 50 =
                // -12.5, posTmpMax 37.5.
                double posFromCenter = centerPosition - position;

                double scaleFactor = posFromCenter / axisLength;

                double zoomFactorComputed = bIn ? 1 / zoomFactor : zoomFactor;
                double rangeNew = axisLength * zoomFactorComputed;

                double posTmpMin = position - (1 - scaleFactor) * rangeNew;
                double posTmpMax = posTmpMin + rangeNew;

                newMin = itemAxis.BMC(posTmpMin, axisLength);
                newMax = itemAxis.BMC(posTmpMax, axisLength);

                lock (Chart.NU)
                {
                    Chart.VV++;
                }

                // For a reversed axis the converted ends are passed to SetRange in swapped order.
                if (!itemAxis.m_bReversed)
                {
                    itemAxis.SetRange(newMin, newMax);
                }
                else
                {
                    itemAxis.SetRange(newMax, newMin);
                }

                lock (Chart.NU)
                {
                    Chart.VV--;
                }
            }
        }

        /// <summary>
        /// Handles post deserialization.
        /// </summary>
        protected override void HandleDeserialization()
        {
            // Lists that are still null after deserialization are replaced with empty ones, so
            // later loops and Add calls have a list to work on.
            if (m_listWaterfallSeries3D == null)
            {
                m_listWaterfallSeries3D = new List<WaterfallSeries3D>();
            }
            if (m_listBarSeries3D == null)
            {
                m_listBarSeries3D = new List<BarSeries3D>();
            }
            if (m_listSurfaceGridSeries3D == null)
            {
                m_listSurfaceGridSeries3D = new List<SurfaceGridSeries3D>();
            }
            if (m_listSurfaceMeshSeries3D == null)
            {
                m_listSurfaceMeshSeries3D = new List<SurfaceMeshSeries3D>();
            }
            if (m_listMeshModels == null)
            {
                m_listMeshModels = new List<MeshModel>();
            }
            if (m_listVolumeModels == null)
            {
                m_listVolumeModels = new List<VolumeModel>();
            }
            if (m_listWalls == null)
            {
                m_listWalls = new List<WallBase>();
            }
            if (m_listBackgroundWalls == null)
            {
                m_listBackgroundWalls = new List<WallBase>();
            }
            // Zoom and pan options missing from the data are recreated with this view as their
            // owner.
            if (m_zoomPanOptions == null)
            {
                m_zoomPanOptions = new ZoomPanOptions3D(this);
            }
            // The bound box envelope is always rebuilt: any existing one is disposed first, and a
            // new one is created from m_frameBoxInt.
            if(m_boundBoxEnvelope != null)
            {
                m_boundBoxEnvelope.Dispose();
            }
            m_boundBoxEnvelope = new BoundBoxEnvelope(this, m_frameBoxInt);

            // The six wall fields are appended to m_listWalls, which the checks above guarantee
            // exists, in the order back, front, top, bottom, left, right.
            m_listWalls.Add(m_wallBack);
            m_listWalls.Add(m_wallFront);
            m_listWalls.Add(m_wallTop);
            m_listWalls.Add(m_wallBottom);
            m_listWalls.Add(m_wallLeft);
            m_listWalls.Add(m_wallRight);

            // Base handling runs only after this view's lists, envelope and walls are in place.
            base.HandleDeserialization();

            // Set parents.
            SetUtilityFields(this);
        }


        /// <summary>
        /// Sets the utility fields of the view and its child objects.
        /// </summary>
        /// <param name="sender">Owner of the view.</param>
        /// <returns>True if anything changed.</returns>
        internal override bool TDC(global::A.A sender)
        {
            // Change flags are combined with |=, which on bool always evaluates its right side, so
            // every child gets its SetUtilityFields call even after another child has reported a
            // change.
            bool bChanged = base.TDC(sender);
            if(m_zoomPanOptions != null)
            {
                bChanged |= m_zoomPanOptions.SetUtilityFields(this);
            }

            if (m_XAxisPrimary3D != null) bChanged |= m_XAxisPrimary3D.SetUtilityFields(this);
            if (m_XAxisSecondary3D != null) bChanged |= m_XAxisSecondary3D.SetUtilityFields(this);
            if (m_YAxisPrimary3D != null) bChanged |= m_YAxisPrimary3D.SetUtilityFields(this);
            if (m_YAxisSecondary3D != null) bChanged |= m_YAxisSecondary3D.SetUtilityFields(this);
            if (m_ZAxisPrimary3D != null) bChanged |= m_ZAxisPrimary3D.SetUtilityFields(this);
            if (m_ZAxisSecondary3D != null) bChanged |= m_ZAxisSecondary3D.SetUtilityFields(this);
            if (m_wallBottom != null) bChanged |= m_wallBottom.SetUtilityFields(this);
            if (m_wallTop != null) bChanged |= m_wallTop.SetUtilityFields(this);
            if (m_wallLeft != null) bChanged |= m_wallLeft.SetUtilityFields(this);
            if (m_wallRight != null) bChanged |= m_wallRight.SetUtilityFields(this);
            if (m_wallFront != null) bChanged |= m_wallFront.SetUtilityFields(this);
            if (m_wallBack != null) bChanged |= m_wallBack.SetUtilityFields(this);
            if (m_boundBoxEnvelope != null)
            {
                bChanged |= m_boundBoxEnvelope.SetUtilityFields(this);
            }

            List<SeriesBase3D> lSeries = GetAll3DSeries();
            foreach(SeriesBase3D series in lSeries)
            {
                bChanged |= series.SetUtilityFields(this);
            }

            // A change in the number of mesh models counts as a change even when every remaining
            // model reports none, for example after one is removed. A null list counts as zero.
            int meshCount = m_listMeshModels != null? m_listMeshModels.Count : 0;
            if(m_lastMeshCount != meshCount)
            {
                bChanged = true;
                m_lastMeshCount = meshCount;                
            }
            foreach (MeshModel mesh in m_listMeshModels ?? System.Linq.Enumerable.Empty<MeshModel>())
            {
                bChanged |= mesh.SetUtilityFields(this);
            }
            // Volume models and rectangles use the same count tracking, each with its own
            // remembered count.
            int volumeCount = m_listVolumeModels != null ? m_listVolumeModels.Count : 0;
            if (m_lastVolumeCount != volumeCount)
            {
                bChanged = true;
                m_lastVolumeCount = volumeCount;
            }
            foreach (VolumeModel volume in m_listVolumeModels ?? System.Linq.Enumerable.Empty<VolumeModel>())
            {
                bChanged |= volume.SetUtilityFields(this);
            }
            int rectCount = m_listRectangles != null ? m_listRectangles.Count : 0;
            if (m_lastRectangleCount != rectCount)
            {
                bChanged = true;
                m_lastRectangleCount = rectCount;
            }
            foreach (Rectangle3D rect in m_listRectangles ?? System.Linq.Enumerable.Empty<Rectangle3D>())
            {
                bChanged |= rect.SetUtilityFields(this);
            }
            // Annotations and polygons have no count tracking; only their own results are
            // combined.
            foreach (Annotation3D annot in m_listAnnotations ?? System.Linq.Enumerable.Empty<Annotation3D>())
            {
                bChanged |= annot.SetUtilityFields(this);
            }   
            foreach (Polygon3D polygon in m_listPolygons ?? System.Linq.Enumerable.Empty<Polygon3D>())
            {
                bChanged |= polygon.SetUtilityFields(this);
            }

            if(m_legendBox3D != null)
            {
                bChanged |= m_legendBox3D.SetUtilityFields(this);
            }

            // When the series count differs from the remembered one, AHC runs if a visible legend
            // box exists, then ZGC(false) runs, and the new count is stored so this happens once
            // per change. It does not alter the returned flag.
            int seriesCount = lSeries.Count;
            if(seriesCount != m_listPreviousSeriesCount)
            {
                if (m_legendBox3D != null && m_legendBox3D.m_bVisible)
                {
                    AHC();
                }
                ZGC(false);
                m_listPreviousSeriesCount = seriesCount;
            }
            return bChanged;
        }
    }
}
