/*
 * Routes a mouse move over an XY view to the chart element that should react to it, returning true
 * as soon as one element or mode has taken the move. When HOB equals HI.A, the item in YKB.Item is
 * served first. Then the title, scroll bars, legend box, tile-layer legend boxes, axis tick
 * annotations, axes, axis titles, front annotations, front cursors and event markers are each
 * offered the move through HandleMouseMoveAction. When HOB equals HI.C the move reshapes a zoom
 * rectangle, and when it equals HI.I it pans axes and map. Moves not consumed earlier go to the
 * series, then behind cursors and behind annotations, and lastly to tooltip and map item hover
 * handling, while ItemAlreadyMouseHovered marks the item already handled so later checks skip it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using Arction.LightningChartUltimate.SeriesXY;
using Arction.LightningChartUltimate.Axes;
using Arction.LightningChartUltimate.TypeConverters;
using Arction.LightningChartUltimate.Titles;
using Arction.LightningChartUltimate.EventMarkers;
using Arction.LightningChartUltimate.Annotations;
using Arction.LightningChartUltimate.Maps;



namespace Arction.LightningChartUltimate.Views.ViewXY
{
	/// <summary>
	/// XY graph view. Allows super-fast data visualization in XY graph.
	/// </summary>
    public partial class ViewXY : ViewBase
    {
   	
        #region Public access properties

        public Maps.Map Maps { get; set; }

        #endregion


        #region Fields

        /// <summary>
        /// Holds the series whose state was Drag when YKB.Item last accepted a move here, and is
        /// cleared as soon as that series is in any other state. A non-null value together with
        /// m_chartOwner.m_chartManager routes the move into series panning. It is marked
        /// NonSerialized, so it is left out of serialization.
        /// </summary>
        [NonSerialized]
		private SeriesBaseXY m_draggedSeries = null;

		#endregion //Fields


        #region Additional Methods & mouse events


		/// <summary>
		/// Returns false when the owner or its m_rd is missing, or when the move lands on the same
		/// coordinate as before. Otherwise it returns true if an item, the zoom branch or the pan
		/// branch took the move, and falls back to the result of MouseOverTooltip_RunTime. Each
		/// return ends the whole pass, so the order of the checks below decides which element wins
		/// when several overlap.
		/// </summary>
		protected override bool MouseMoved( System.Windows.Forms.MouseEventArgs eventArguments, MouseEventType eventType, LightningChartUltimate chart )
        {

            // Leaves before base.MouseMoved runs, so with no owner or no m_rd the base class sees
            // nothing of this move.
            if ( m_chartOwner == null || m_chartOwner.m_rd == null )
            {
                return false;
            }
            // The base handler runs before the same-coordinate test, so it still sees moves that
            // this method ignores right afterwards.
            base.MouseMoved( eventArguments, eventType, chart );

            bool bViewXYWasMouseOverPrevious = m_bMouseIsOverGraph == false;

            // X and Y are copied into locals because the zoom branch may pass them by reference to
            // NHD and then use the altered values.
            int X = chart.QN;
            int Y = chart.RN;

            // A move that reports the same coordinates as before does no hit testing at all and
            // returns false.
            if ( MoveOnSameCoordinate( X, Y ) )
            {
                return false;
            }

            // Stays null unless YKB.Item is a MouseItemBase in an active state. When set, later
            // checks compare against it by reference and skip that item, so it is not offered the
            // move a second time.
            MouseItemBase ItemAlreadyMouseHovered = null;

            //******** Same order of checking mouse with hit testing as with visual rendering*************
            int nAnnotationsN = m_chartOwner.m_annotationsXY.Count;

            // Element hit testing runs only when HOB equals HI.A; the zoom and pan branches below
            // test HOB again for their own values.
            if ( HOB == ViewXY.HI.A )
            {
                if ( YKB.Item is MouseItemBase )
                {
                    MouseItemBase mi = YKB.Item as MouseItemBase;
                    // IdleMouseOver, Idle and Release count as inactive, so only an item in some
                    // other state keeps first claim on the move. An item in IdleMouseOver or
                    // Release is left in YKB.Item but does not set ItemAlreadyMouseHovered.
                    if ( mi.m_enumState != MouseItemBase.ObjectMouseState.IdleMouseOver &&
                        mi.m_enumState != MouseItemBase.ObjectMouseState.Idle &&
                        mi.m_enumState != MouseItemBase.ObjectMouseState.Release )
                    {
                        ItemAlreadyMouseHovered = mi;
                        // The active item is asked first. When it accepts, follow-up work depends
                        // on its type, and the method returns true afterwards without testing any
                        // other element.
                        if ( this.HandleMouseMoveAction( eventArguments, bViewXYWasMouseOverPrevious, mi ) )
                        {
                            if ( YKB.Item is SeriesBaseXY )
                            {
                                SeriesBaseXY series = YKB.Item as SeriesBaseXY;
                                // Re-evaluated on every accepted move, so m_draggedSeries follows
                                // the current state of the series and becomes null once the series
                                // leaves Drag.
                                if ( series.m_enumState == MouseItemBase.ObjectMouseState.Drag )
                                {
                                    m_draggedSeries = series;
                                }
                                else
                                {
                                    m_draggedSeries = null;
                                }

                                //****************************Series Panning*********************************
                                if ( m_chartOwner.m_chartManager != null && m_draggedSeries != null )
                                {
                                    // When both a chart manager and a dragged series exist, series
                                    // panning gets the current X and Y and the move ends here, so
                                    // the wheel zoom calls below are skipped.
                                    m_chartOwner.m_chartManager.SetSeriesXYPanOffsetCoordinates( m_chartOwner, this, series, new PointInt( X, Y ) );
                                    return true;
                                }
                                //***************************************************************************

                                if ( !MouseMove_WheelZoomingAnyDirection( eventArguments, eventType, bViewXYWasMouseOverPrevious ) )
                                {
                                    // Reached only when MouseMove_WheelZoomingAnyDirection
                                    // returned false, so at most one of the two wheel zoom
                                    // handlers acts on a single move.
                                    MouseMove_WheelZooming( eventArguments, eventType, bViewXYWasMouseOverPrevious );
                                }
                            }
                            else if ( YKB.Item is AxisX )
                            {
                                AxisX xa = YKB.Item as AxisX;
                                // For a bottom axis, a linear scale never blocks the wheel-drag
                                // zoom. For other scale types the block flag is true when the
                                // minimum is at or below m_dZeroLogClamp.
                                if (xa.m_axisLocationRuntime == AxisXYBase.AxisLocationRuntime.Bottom)
                                {
                                    // Any accepted move on a bottom X axis marks the map for a
                                    // redraw after the chart updates, whatever the axis scale type
                                    // is.
                                    if (m_map != null) { m_map.m_bRedrawAfterChartIsUpdated = true; }
                                    if (xa.m_scaleType == AxisScaleType.Linear) { xa.m_rtbForblockingZoomYWithMouseWheelDrag = false; }
                                    else { xa.m_rtbForblockingZoomYWithMouseWheelDrag = xa.m_dMinimum <= xa.m_dZeroLogClamp; }
                                }
                                else if (xa.m_axisLocationRuntime == AxisXYBase.AxisLocationRuntime.Left ||
                         xa.m_axisLocationRuntime == AxisXYBase.AxisLocationRuntime.StackedBottom)
                                {
                                    // For an X axis at runtime location Left or StackedBottom, the
                                    // map is also marked for redraw and the auto label locator
                                    // rebuilds labels and tick lines from custom positions. Other
                                    // locations get no follow-up.
                                    if (m_map != null) { m_map.m_bRedrawAfterChartIsUpdated = true; }
                                    m_autoLabelLocator.AutoLabelsAndTickLinesFromCustomPositions();
                                }
                            }
                            else if ( YKB.Item is AxisY )
                            {
                                AxisY yaxis = YKB.Item as AxisY;
                                //****************
                                if (yaxis.m_axisLocationRuntime == AxisXYBase.AxisLocationRuntime.Bottom)
                                {
                                    // The Y axis follow-up uses the same location and scale rules
                                    // as the X axis case above, applied to the Y axis' own fields.
                                    if (m_map != null) { m_map.m_bRedrawAfterChartIsUpdated = true; }
                                    if (yaxis.m_scaleType == AxisScaleType.Linear) { yaxis.m_rtbForblockingZoomYWithMouseWheelDrag = false; }
                                    else { yaxis.m_rtbForblockingZoomYWithMouseWheelDrag = yaxis.m_dMinimum <= yaxis.m_dZeroLogClamp; }
                                }
                                else if (yaxis.m_axisLocationRuntime == AxisXYBase.AxisLocationRuntime.Left ||
                                         yaxis.m_axisLocationRuntime == AxisXYBase.AxisLocationRuntime.StackedBottom)
                                {
                                    if (m_map != null) { m_map.m_bRedrawAfterChartIsUpdated = true; }
                                    m_autoLabelLocator.AutoLabelsAndTickLinesFromCustomPositions();
                                }
                            }
                            // Every accepted move of the active item ends here, including item
                            // types that have no follow-up above.
                            return true;
                        }
                        else
                        {
                            // The active item refused the move, so YKB.Item is released and the
                            // ordinary hit tests below run. ItemAlreadyMouseHovered still holds
                            // the item, so those tests skip it.
                            YKB.Item = null;
                        }
                    }
                    else if ( mi.m_enumState == MouseItemBase.ObjectMouseState.Idle )
                    {
                        // An item already back in Idle is released as well. Because
                        // ItemAlreadyMouseHovered stays null in this case, the checks below can
                        // pick that item up again.
                        YKB.Item = null;
                    }
                }
                //***********************************************************
                //Viewxy title mouse interaction
                bool bTitleIsMouseLocatedAlready = ItemAlreadyMouseHovered != null &&
                   object.ReferenceEquals( ItemAlreadyMouseHovered, m_chartOwner.m_title );

                // The chart title is tested only when it is visible, takes mouse interaction and
                // was not the item just handled.
                if ( m_chartOwner.m_title != null &&
                    m_chartOwner.m_title.m_bVisible &&
                    m_chartOwner.m_title.m_bMouseInteraction &&
                    bTitleIsMouseLocatedAlready == false )
                {
                    if ( this.HandleMouseMoveAction( eventArguments, bViewXYWasMouseOverPrevious, m_chartOwner.m_title ) )
                    {
                        return true;
                    }
                }      
				
				// Paging scroll bars mouse interaction
                if ( this.HandleScrollBarsMouseMove( eventArguments, bViewXYWasMouseOverPrevious, ItemAlreadyMouseHovered ) )
                {
                    return true;
                }				

                //*******************************
                bool bLegendBoxIsMouseLocatedAlready = ItemAlreadyMouseHovered != null &&
                   object.ReferenceEquals( ItemAlreadyMouseHovered, m_legendBox );

                // WJB and XJB are cleared on every move while a legend box exists, even when the
                // legend box is hidden or not interactive.
                if ( m_legendBox != null )
                {
                    m_legendBox.WJB = null; //Reset mouse over
                    m_legendBox.XJB = null; //Reset mouse over
                    if ( m_legendBox.m_bVisible && m_legendBox.m_bMouseInteraction && bLegendBoxIsMouseLocatedAlready == false )
                    {
                        // Records whether the highlight pass below changed anything worth
                        // repainting, even if the legend box itself then refuses the move.
                        bool bRedraw = false;
						
						//highlight series when mouse over LegendBoxMouseObject
						if (m_legendBox.m_bHighlightSeriesWhenMouseOverTitle && m_legendBox.m_enumState == MouseItemBase.ObjectMouseState.IdleMouseOver)
						{
                            // Runs only while the legend box is in IdleMouseOver and series
                            // highlighting on title hover is on. Every 2D series is tested against
                            // its legend entry; the entry under the pointer gets its series
                            // highlighted and all others lose their highlight.
                            IList<SeriesBaseXY> listAllSeries = this.GetAll2DSeries();
                            bool bWasOverOne = false;
                            // Disable the internal local auto update until the series highlight and remove highlight processes are completed.
                            int iLocalAutoUpdateOriginalValue = this.m_chartOwner.m_iLocalAutoUpdate;
                            this.m_chartOwner.m_iLocalAutoUpdate = -1;
                            foreach (SeriesBaseXY series in listAllSeries)
                            {
                                // Each series is viewed as a LegendBoxMouseObject, and its
                                // m_legendBoxChild, when that is a SeriesBaseXY, is the series
                                // whose highlight is switched. Entries whose child is not a
                                // SeriesBaseXY leave both flags false and are passed over.
                                LegendBoxMouseObject legendBoxMouseObject = (LegendBoxMouseObject)series;
                                bool bWasHighlighedBefore = false;
                                bool bIsHighlighted = false;
                                SeriesBaseXY s = legendBoxMouseObject.m_legendBoxChild as SeriesBaseXY;
                                if (s != null)
                                {
                                    bWasHighlighedBefore = s.m_bHighlighted;
                                    // A hit highlights the series and asks for a redraw even when
                                    // it was already highlighted. A miss asks for a redraw only
                                    // when RemoveHighlight actually cleared m_bHighlighted.
                                    if ( legendBoxMouseObject.MouseIsHittingMe( X, Y, this.m_legendBox, this ) )
                                    {
                                        s.SetHighlight();
                                        bRedraw = true;
                                        bWasOverOne = true;
                                    }
                                    else
                                    {
                                        s.RemoveHighlight();
                                        if (bWasHighlighedBefore != s.m_bHighlighted) { bRedraw = true; }
                                    }
                                    bIsHighlighted = s.m_bHighlighted;
                                }
                                if (bWasHighlighedBefore != bIsHighlighted)
                                {
                                    // Called only for series whose highlight flag changed during
                                    // this pass, with the new flag and the series. Example: a
                                    // series that was highlighted and is now missed is passed
                                    // false.
                                    this.FodderFunctionForTwoParamFunction( bIsHighlighted, s );
                                }
                            }
                            // Reset the local auto update value to the original value unconditionally.
                            this.m_chartOwner.m_iLocalAutoUpdate = iLocalAutoUpdateOriginalValue;

                            if (bWasOverOne == true)
							{
								// When the pointer is over some legend entry, the legend box keeps
								// its current state as the previous state and becomes YKB.Item
								// only if nothing holds it. The move then ends before
								// HandleMouseMoveAction is run on the legend box.
								m_legendBox.m_MouseStatePrevious  = m_legendBox.m_enumState;
								if (this.YKB.Item == null) 
								{this.YKB.Item = m_legendBox;}
								return true;
							}
						}
						// Otherwise the legend box is tested like other items. When it accepts and
						// highlights changed, G is set on it; when it refuses but highlights
						// changed, the move still ends with true.
						if (HandleMouseMoveAction(eventArguments, bViewXYWasMouseOverPrevious , m_legendBox))
						{
							if (bRedraw==true)
							{
								m_legendBox.G = true;
							}
							return true;
						}	
						else if (bRedraw==true)
                        {
                            return true;
                        }
                    }
                }
                //***************************************************  
                if (this.m_map != null) //Tiles map - fenteto legendbox
                {
                    // Tile layer legend boxes are tried only when the map has layers. Layers that
                    // are hidden, of type NoMapLayer or of type Satellite are skipped.
                    if (m_map.m_listTileLayers != null && 0 < m_map.m_listTileLayers.Count)
                    {
                        //Layers are checked from last to first, as legend boxes are rendered, and return upon success.
                        for (int i=m_map.m_listTileLayers.Count-1; 0<=i; i--)
                        {
                            TileLayer layer = m_map.m_listTileLayers[i];
                            if ( layer.m_bVisible && layer.m_layerType != TileLayer.LayerType.NoMapLayer && layer.m_layerType != TileLayer.LayerType.Satellite)
                            {
                                FenteToLegendBox fentetoLegendBox = layer.m_fenteToConfig.m_fenteToLegendBox;
                                if ( fentetoLegendBox.m_bVisible &&
                                    fentetoLegendBox.m_bMouseInteraction )
                                {
                                    if ( this.HandleMouseMoveAction( eventArguments, bViewXYWasMouseOverPrevious, fentetoLegendBox ) )
                                    {
                                        return true;
                                    }
                                }
                            }
                        }
                    }                    
                }
                // m_bMouseInteraction is switched on only for the HandleMouseMoveAction call and
                // off again on both outcomes, together with mouseV, so outside this method the
                // tick annotation keeps interaction off. On a miss, its state is also reset to
                // Idle.
                if ( this.m_chartOwner.m_bottomAxisTick != null )
                {
                    AnnotationXY bottomAxisTickAnnotation = this.m_chartOwner.m_bottomAxisTick;
                    bottomAxisTickAnnotation.m_bMouseInteraction = true;//temporarily switch this ON
                    if ( this.HandleMouseMoveAction( eventArguments, bViewXYWasMouseOverPrevious, bottomAxisTickAnnotation ) )
                    {
                        bottomAxisTickAnnotation.m_bMouseInteraction = false;//OFF
                        bottomAxisTickAnnotation.mouseV = false;
                        return true;
                    }
                    else
                    {
                        bottomAxisTickAnnotation.m_bMouseInteraction = false;//OFF
                        bottomAxisTickAnnotation.mouseV = false;
                        bottomAxisTickAnnotation.m_enumState = MouseItemBase.ObjectMouseState.Idle;
                    }
                }
                if ( this.m_chartOwner.m_topAxisTick != null )
                {
                    // The top axis tick annotation follows the same on, test, off sequence as the
                    // bottom one, and is tried only when the bottom one did not take the move.
                    AnnotationXY topAxisTickAnnotation = this.m_chartOwner.m_topAxisTick;
                    topAxisTickAnnotation.m_bMouseInteraction = true;//temporarily switch this ON
                    if ( this.HandleMouseMoveAction( eventArguments, bViewXYWasMouseOverPrevious, topAxisTickAnnotation ) )
                    {
                        topAxisTickAnnotation.m_bMouseInteraction = false;//OFF
                        topAxisTickAnnotation.mouseV = false;
                        return true;
                    }
                    else
                    {
                        topAxisTickAnnotation.m_bMouseInteraction = false;//OFF
                        topAxisTickAnnotation.mouseV = false;
                        topAxisTickAnnotation.m_enumState = MouseItemBase.ObjectMouseState.Idle;
                    }
                }

                // Y axes are tested before X axes, each list in its stored order. The first
                // visible axis that accepts ends the move, and unless that axis sits at runtime
                // location Top, the map is marked for redraw.
                if ( m_listYAxes != null )
                {
                    //Axes
                    foreach ( AxisY y in m_listYAxes )
                    {
                        if ( y.m_bVisible &&
                            object.ReferenceEquals( y, ItemAlreadyMouseHovered ) == false )
                        {
                            if ( this.HandleMouseMoveAction( eventArguments, bViewXYWasMouseOverPrevious, y ) )
                            {
                                //Enable map refreshing
                                if (y.m_axisLocationRuntime != AxisXYBase.AxisLocationRuntime.Top)
                                {
                                    if (m_map != null) { m_map.m_bRedrawAfterChartIsUpdated = true; }
                                }
                                return true;
                            }
                        }
                    }
                }
                //***************

                if ( m_listXAxes != null )
                {
                    //Axes
                    foreach ( AxisX x in m_listXAxes )
                    {
                        // X axes get the same treatment as the Y axes above, including the Top
                        // exception for the map redraw.
                        if ( x.m_bVisible &&
                            object.ReferenceEquals( x, ItemAlreadyMouseHovered ) == false )
                        {
                            if ( this.HandleMouseMoveAction( eventArguments, bViewXYWasMouseOverPrevious, x ) )
                            {
                                //Enable map refreshing
                                if (x.m_axisLocationRuntime != AxisXYBase.AxisLocationRuntime.Top)
                                {
                                    if (m_map != null) { m_map.m_bRedrawAfterChartIsUpdated = true; }
                                }
                                return true;
                            }
                        }
                    }
                }
                //******************

                int nAxisTitlesN = CLB.Count;

                // Five axis title collections, CLB, KOB, NOB, LOB and MOB, are tested in that
                // order, each from its last entry to its first. Entries without a title object are
                // skipped, and a visible title that accepts ends the move.
                for ( int i = nAxisTitlesN - 1; 0 <= i; i-- )
                {
                    if ( CLB[i].m_titleObject != null )
                    {
                        TitleBase axisTitle = CLB[i].m_titleObject;
                        bool bAxisTitleIsMouseLocatedAlready = ItemAlreadyMouseHovered != null &&
                           object.ReferenceEquals( ItemAlreadyMouseHovered, axisTitle );
                        if ( axisTitle.m_bVisible && bAxisTitleIsMouseLocatedAlready == false )
                        {
                            if ( this.HandleMouseMoveAction( eventArguments, bViewXYWasMouseOverPrevious, axisTitle ) )
                            {
                                return true;
                            }
                        }
                    }
                }

                // nAxisTitlesN is reused for each following collection, so it is reloaded with
                // that collection's count before each loop.
                nAxisTitlesN = KOB.Count;

                for ( int i = nAxisTitlesN - 1; 0 <= i; i-- )
                {
                    if ( KOB[i].m_titleObject != null )
                    {
                        TitleBase axisTitle = KOB[i].m_titleObject;
                        bool bAxisTitleIsMouseLocatedAlready = ItemAlreadyMouseHovered != null &&
                           object.ReferenceEquals( ItemAlreadyMouseHovered, axisTitle );

                        if ( axisTitle.m_bVisible && bAxisTitleIsMouseLocatedAlready == false )
                        {
                            if ( this.HandleMouseMoveAction( eventArguments, bViewXYWasMouseOverPrevious, axisTitle ) )
                            {
                                return true;
                            }
                        }
                    }
                }

                nAxisTitlesN = NOB.Count;

                for ( int i = nAxisTitlesN - 1; 0 <= i; i-- )
                {
                    if ( NOB[i].m_titleObject != null )
                    {
                        TitleBase axisTitle = NOB[i].m_titleObject;
                        bool bAxisTitleIsMouseLocatedAlready = ItemAlreadyMouseHovered != null &&
                           object.ReferenceEquals( ItemAlreadyMouseHovered, axisTitle );

                        if ( axisTitle.m_bVisible && bAxisTitleIsMouseLocatedAlready == false )
                        {
                            if ( this.HandleMouseMoveAction( eventArguments, bViewXYWasMouseOverPrevious, axisTitle ) )
                            {
                                return true;
                            }
                        }
                    }
                }

                nAxisTitlesN = LOB.Count;

                for ( int i = nAxisTitlesN - 1; 0 <= i; i-- )
                {
                    if ( LOB[i].m_titleObject != null )
                    {
                        TitleBase axisTitle = LOB[i].m_titleObject;
                        bool bAxisTitleIsMouseLocatedAlready = ItemAlreadyMouseHovered != null &&
                           object.ReferenceEquals( ItemAlreadyMouseHovered, axisTitle );

                        if ( axisTitle.m_bVisible && bAxisTitleIsMouseLocatedAlready == false )
                        {
                            if ( this.HandleMouseMoveAction( eventArguments, bViewXYWasMouseOverPrevious, axisTitle ) )
                            {
                                return true;
                            }
                        }
                    }
                }

                nAxisTitlesN = MOB.Count;

                for ( int i = nAxisTitlesN - 1; 0 <= i; i-- )
                {
                    if ( MOB[i].m_titleObject != null )
                    {
                        TitleBase axisTitle = MOB[i].m_titleObject;
                        bool bAxisTitleIsMouseLocatedAlready = ItemAlreadyMouseHovered != null &&
                           object.ReferenceEquals( ItemAlreadyMouseHovered, axisTitle );

                        if ( axisTitle.m_bVisible && bAxisTitleIsMouseLocatedAlready == false )
                        {
                            if ( this.HandleMouseMoveAction( eventArguments, bViewXYWasMouseOverPrevious, axisTitle ) )
                            {
                                return true;
                            }
                        }
                    }
                }

                // The annotation count is reloaded here, and when HOB equals HI.A this is also the
                // count used by the behind-annotation loop later on. Front annotations, those with
                // m_bBehind false, are tested from last to first.
                nAnnotationsN = this.m_chartOwner.m_annotationsXY.Count;
                for ( int i = nAnnotationsN - 1; 0 <= i; i-- )
                {
                    AnnotationXY annotationXY = this.m_chartOwner.m_annotationsXY[i];
                    bool bAnnotationsIsMouseLocatedAlready = ItemAlreadyMouseHovered != null &&
                       object.ReferenceEquals( ItemAlreadyMouseHovered, annotationXY );

                    if ( annotationXY.m_bVisible && annotationXY.m_bBehind == false && bAnnotationsIsMouseLocatedAlready == false )
                    {
                        if ( this.HandleMouseMoveAction( eventArguments, bViewXYWasMouseOverPrevious, annotationXY ) )
                        {
                            return true;
                        }
                    }
                }

                //Normal cursors
                if ( YKB.Item is LineSeriesCursor )
                {
                    // When YKB.Item already holds a cursor, only that cursor is tested here;
                    // otherwise every cursor in m_listCursors is scanned from first to last.
                    // Either way, only cursors with m_bBehind false are taken here, and the others
                    // wait until after the series.
                    LineSeriesCursor cursor = YKB.Item as LineSeriesCursor;
                    bool bCursorsIsMouseLocatedAlready = ItemAlreadyMouseHovered != null &&
                       object.ReferenceEquals( ItemAlreadyMouseHovered, cursor );

                    if ( cursor.m_bVisible && bCursorsIsMouseLocatedAlready == false && cursor.m_bBehind == false )
                    {
                        if ( this.HandleMouseMoveAction( eventArguments, bViewXYWasMouseOverPrevious, cursor ) )
                        {
                            return true;
                        }
                    }
                }
                else
                {
                    int iCursorVisibleN = this.m_listCursors.Count;
                    for ( int i = 0; i < iCursorVisibleN; ++i )
                    {
                        LineSeriesCursor cursor = this.m_listCursors[i];
                        bool bCursorsIsMouseLocatedAlready = ItemAlreadyMouseHovered != null &&
                           object.ReferenceEquals( ItemAlreadyMouseHovered, cursor );

                        if ( cursor.m_bVisible && bCursorsIsMouseLocatedAlready == false && cursor.m_bBehind == false )
                        {
                            if ( this.HandleMouseMoveAction( eventArguments, bViewXYWasMouseOverPrevious, cursor ) )
                            {
                                return true;
                            }
                        }
                    }
                }

                //Chart Event markers
                int iChartEventMarkerN = this.m_listChartEventMarkers.Count;
                // Chart event markers are scanned from last to first. They are followed by the
                // event markers of line series, stock series and high-low series, each series'
                // markers also scanned from last to first.
                for ( int i = iChartEventMarkerN - 1; 0 <= i; i-- )
                {
                    bool bSeriesEventMarkerIsMouseLocatedAlready = ItemAlreadyMouseHovered != null &&
                       object.ReferenceEquals( ItemAlreadyMouseHovered, this.m_listChartEventMarkers[i] );

                    if ( this.m_listChartEventMarkers[i].m_bVisible && bSeriesEventMarkerIsMouseLocatedAlready == false )
                    {
                        if ( this.HandleMouseMoveAction( eventArguments, bViewXYWasMouseOverPrevious, this.m_listChartEventMarkers[i] ) )
                        {
                            return true;
                        }
                    }
                }

                //Series event markers
                IList<PointLineSeriesBase> listLineSeries = this.GetAllLineSeries();
                foreach ( PointLineSeriesBase seri in listLineSeries )
                {
                    iChartEventMarkerN = seri.m_listSeriesEventMarkers.Count;
                    for ( int i = iChartEventMarkerN - 1; 0 <= i; i-- )
                    {
                        bool bSeriesEventMarkerIsMouseLocatedAlready = ItemAlreadyMouseHovered != null &&
                           object.ReferenceEquals( ItemAlreadyMouseHovered, seri.m_listSeriesEventMarkers[i] );

                        if ( seri.m_listSeriesEventMarkers[i].m_bVisible && bSeriesEventMarkerIsMouseLocatedAlready == false )
                        {
                            if ( this.HandleMouseMoveAction( eventArguments, bViewXYWasMouseOverPrevious, seri.m_listSeriesEventMarkers[i] ) )
                            {
                                return true;
                            }
                        }
                    }
                }

                //Series event markers
                foreach ( StockSeries stockSeries in this.m_listStockStickSeries )
                {
                    iChartEventMarkerN = stockSeries.m_listSeriesEventMarkers.Count;
                    for ( int i = iChartEventMarkerN - 1; 0 <= i; i-- )
                    {
                        bool bSeriesEventMarkerIsMouseLocatedAlready = ItemAlreadyMouseHovered != null &&
                           object.ReferenceEquals( ItemAlreadyMouseHovered, stockSeries.m_listSeriesEventMarkers[i] );

                        if ( stockSeries.m_listSeriesEventMarkers[i].m_bVisible && bSeriesEventMarkerIsMouseLocatedAlready == false )
                        {
                            if ( this.HandleMouseMoveAction( eventArguments, bViewXYWasMouseOverPrevious, stockSeries.m_listSeriesEventMarkers[i] ) )
                            {
                                return true;
                            }
                        }
                    }
                }

                //Series event markers
                IList<HighLowSeriesBase> listHighLowSeries = this.GetAllHighLowSeries();
                foreach ( HighLowSeriesBase seri in listHighLowSeries )
                {
                    iChartEventMarkerN = seri.m_listSeriesEventMarkers.Count;
                    for ( int i = iChartEventMarkerN - 1; 0 <= i; i-- )
                    {
                        bool bSeriesEventMarkerIsMouseLocatedAlready = ItemAlreadyMouseHovered != null &&
                           object.ReferenceEquals( ItemAlreadyMouseHovered, seri.m_listSeriesEventMarkers[i] );

                        if ( seri.m_listSeriesEventMarkers[i].m_bVisible && bSeriesEventMarkerIsMouseLocatedAlready == false )
                        {
                            if ( this.HandleMouseMoveAction( eventArguments, bViewXYWasMouseOverPrevious, seri.m_listSeriesEventMarkers[i] ) )
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            //******************************************************
            //Zooming
            if ( HOB == ViewXY.HI.C )
            {
                // The zoom branch always ends the move with true: either early, when the rectangle
                // collapses, or after notifying the owner.
                bool bClampedLeft = false;
                bool bClampedRight = false;
                bool bClampedTop = false;
                bool bClampedBottom = false;
                if ( m_zoomPanOptions.m_bRectangleZoomLimitInsideGraph )
                {
                    // When m_bRectangleZoomLimitInsideGraph is set, X and Y are passed by
                    // reference to NHD, and the possibly changed values are used for the current
                    // point and every rectangle below.
                    NHD( ref X, ref Y, out bClampedLeft, out bClampedRight, out bClampedTop, out bClampedBottom );
                }
                m_pointMouseZoomCurrent = new PointInt( X, Y );
                // APB and BPB are cleared on each move. BPB is rebuilt only on the right-to-left
                // branch, and APB stays null if neither branch rebuilds it.
                APB = null;
                BPB = null;

                // A drag that moved left of its start point counts as right-to-left. With any
                // m_rightToLeftZoomAction other than RectangleZoomIn, such a drag builds the
                // zoom-out shape; otherwise, and for every left-to-right drag, the normal zoom
                // rectangle branch runs.
                bool bRightToLeft = m_pointMouseZoomStart.X > m_pointMouseZoomCurrent.X;
                if ( m_zoomPanOptions.m_rightToLeftZoomAction != RightToLeftZoomAction.RectangleZoomIn && bRightToLeft )
                {
                    PointFloat[] fillPoints;
                    PointFloat[] linePoints;
                    if ( m_zoomPanOptions.m_bRectangleZoomAboutOrigin )
                    {
                        //Find the y-axis whose segment holds the zoom start point
                        AxisY originAxisY = null;
                        // With zooming about the origin, the first zoom-enabled Y axis whose graph
                        // segment contains the start Y (top inclusive, bottom exclusive) supplies
                        // the vertical origin. If none does, the Y axis at m_iYAxisIndex is used,
                        // and the X origin always comes from the X axis at m_iXAxisIndex.
                        foreach ( AxisY axisY in m_listYAxes )
                        {
                            if ( axisY.m_bZoomingEnabled )
                            {
                                float fSegmentTop, fSegmentHeight;
                                axisY.GetGraphSegmentTopAndHeight( out fSegmentTop, out fSegmentHeight );
                                if ( fSegmentTop <= m_pointMouseZoomStart.Y && m_pointMouseZoomStart.Y < fSegmentTop + fSegmentHeight )
                                {
                                    originAxisY = axisY;
                                    break;
                                }
                            }
                        }
                        if ( originAxisY == null )
                        {
                            originAxisY = m_listYAxes[m_zoomPanOptions.m_aspectRatio.m_iYAxisIndex];
                        }
                        AxisX originAxisX = m_listXAxes[m_zoomPanOptions.m_aspectRatio.m_iXAxisIndex];
                        // Both origins are converted from the axis values in m_dZoomOrigin to
                        // pixel coordinates, and the rectangle below is mirrored around that pixel
                        // point.
                        float fOriginY = originAxisY.ValueToCoord( originAxisY.m_dZoomOrigin );
                        float fOriginX = originAxisX.ValueToCoord( originAxisX.m_dZoomOrigin );

                        int iLeft = 0;
                        int iRight = 0;
                        int iTop = 0;
                        int iBottom = 0;
                        // Half sizes are the distances from the pointer to the origin. Example:
                        // origin (200, 100) and pointer (150, 80) give half width 50 and half
                        // height 20, so left 150, right 250, bottom 120 and top 80.
                        if ( m_zoomPanOptions.m_rectangleZoomDirection == RectangleZoomDirection.Both )
                        {
                            int iHalfWidth = (int)Math.Abs( fOriginX - X );
                            int iHalfHeight = (int)Math.Abs( fOriginY - Y );
                            if ( X < fOriginX )
                            {
                                iLeft = X;
                                iRight = iLeft + 2 * iHalfWidth;
                            }
                            else
                            {
                                iRight = X;
                                iLeft = iRight - 2 * iHalfWidth;
                            }
                            iBottom = (int)(fOriginY + iHalfHeight);
                            iTop = iBottom - 2 * iHalfHeight;
                        }
                        else if ( m_zoomPanOptions.m_rectangleZoomDirection == RectangleZoomDirection.HorizontalOnly )
                        {
                            // In the horizontal-only case, the width is mirrored about the origin
                            // X as above. The height spans from m_iMarginTop down to one less than
                            // PM minus m_iMarginBottom.
                            int iHalfWidth = (int)Math.Abs( fOriginX - X );
                            if ( X < fOriginX )
                            {
                                iLeft = X;
                                iRight = iLeft + 2 * iHalfWidth;
                            }
                            else
                            {
                                iRight = X;
                                iLeft = iRight - 2 * iHalfWidth;
                            }
                            iTop = m_iMarginTop;
                            iBottom = m_chartOwner.PM - m_iMarginBottom - 1;
                        }
                        else
                        {
                            // In the vertical-only case, the height is mirrored about the origin
                            // Y. The width spans from m_iMarginLeft to one less than QM minus
                            // m_iMarginRight.
                            int iHalfHeight = (int)Math.Abs( fOriginY - Y );
                            iBottom = (int)(fOriginY + iHalfHeight);
                            iTop = iBottom - 2 * iHalfHeight;
                            iLeft = m_iMarginLeft;
                            iRight = m_chartOwner.QM - m_iMarginRight - 1;
                        }

                        // fillPoints lists the corners as two diagonals, top-left to bottom-right
                        // and then bottom-left to top-right. linePoints walks the outline and
                        // repeats the first corner to close it.
                        fillPoints = new PointFloat[] {
                            new PointFloat( iLeft, iTop ),
                            new PointFloat( iRight, iBottom ),
                            new PointFloat( iLeft, iBottom ),
                            new PointFloat( iRight, iTop ) };
                        linePoints = new PointFloat[] {
                            new PointFloat( iLeft, iTop ),
                            new PointFloat( iRight, iTop ),
                            new PointFloat( iRight, iBottom ),
                            new PointFloat( iLeft, iBottom ),
                            new PointFloat( iLeft, iTop ) };
                    }
                    else
                    {
                        // Without the origin option, the shape spans the start point and the
                        // pointer, using the same diagonal and closed-outline layouts.
                        fillPoints = new PointFloat[] {
                            new PointFloat( X, Y ),
                            new PointFloat( m_pointMouseZoomStart.X, m_pointMouseZoomStart.Y ),
                            new PointFloat( X, m_pointMouseZoomStart.Y ),
                            new PointFloat( m_pointMouseZoomStart.X, Y ) };
                        linePoints = new PointFloat[] {
                            new PointFloat( X, Y ),
                            new PointFloat( m_pointMouseZoomStart.X, Y ),
                            new PointFloat( m_pointMouseZoomStart.X, m_pointMouseZoomStart.Y ),
                            new PointFloat( X, m_pointMouseZoomStart.Y ),
                            new PointFloat( X, Y ) };
                    }
                    // The fill points go to BG with true as the second argument and the outline
                    // points with false, both with m_zoomOutRectLine.
                    BPB = m_chartOwner.m_rd.BG( fillPoints, true, m_zoomPanOptions.m_zoomOutRectLine, true, false );
                    APB = m_chartOwner.m_rd.BG( linePoints, false, m_zoomPanOptions.m_zoomOutRectLine, true, false );
                    CPB = RectangleF.Empty;
                    // DPB is the bounding box derived from these points, and CPB is emptied on
                    // this branch. Example for the plain case: start (300, 100) and pointer (200,
                    // 180) give DPB at (200, 100) with width 100 and height 80.
                    DPB = new RectangleF( linePoints[0].X, Math.Min( fillPoints[0].Y, fillPoints[1].Y ),
                        fillPoints[1].X - fillPoints[0].X, Math.Abs( fillPoints[1].Y - fillPoints[0].Y ) );
                }
                else
                {
                    int iLeft, iRight, iTop, iBottom;
                    // KHD turns the start and current points into left, right, top and bottom
                    // edges and returns a flag that is later handed on to MID.
                    bool bZoomFlag = KHD( m_pointMouseZoomStart.X, m_pointMouseZoomCurrent.X, m_pointMouseZoomStart.Y, m_pointMouseZoomCurrent.Y,
                        out iLeft, out iRight, out iTop, out iBottom );
                    // A zero-height rectangle outside a Layered Y axes layout clears both CPB and
                    // DPB and ends the move without notifying the owner.
                    if ( iTop == iBottom && m_axisLayout.m_YAxesLayout != YAxesLayout.Layered )
                    {
                        CPB = RectangleF.Empty;
                        DPB = RectangleF.Empty;
                        return true;
                    }
                    if ( m_zoomPanOptions.m_aspectRatio.m_aspectRatio == AspectRatio.Off )
                    {
                        // With the aspect ratio off, CPB is the KHD rectangle as it is, and APB is
                        // built from it by KG.
                        CPB = new RectangleF( iLeft, iTop, iRight - iLeft, iBottom - iTop );
                        DPB = RectangleF.Empty;
                        APB = m_chartOwner.m_rd.KG( CPB, m_zoomPanOptions.m_zoomRectLine );
                    }
                    else if ( m_zoomPanOptions.m_aspectRatio.m_iXAxisIndex < m_listXAxes.Count &&
                        0 <= m_zoomPanOptions.m_aspectRatio.m_iXAxisIndex &&
                        m_zoomPanOptions.m_aspectRatio.m_iYAxisIndex < m_listYAxes.Count &&
                        0 <= m_zoomPanOptions.m_aspectRatio.m_iYAxisIndex )
                    {
                        // With an aspect ratio, both axis indexes must be in range; otherwise
                        // nothing is rebuilt on this move and APB stays null. MID returns the two
                        // Y values, the left and right X values, and the axes to use.
                        AxisX axisX = null;
                        AxisY axisY = null;
                        double dYValueA, dYValueB, dXValueLeft, dXValueRight;
                        MID( iLeft, iTop, iRight, iBottom, out dYValueA, out dYValueB, out dXValueLeft, out dXValueRight, bZoomFlag, out axisX, out axisY );

                        float fSegmentTop, fSegmentHeight;
                        axisY.GetGraphSegmentTopAndHeight( out fSegmentTop, out fSegmentHeight );
                        // The top-left corner pairs the left X value with the larger Y value, and
                        // the bottom-right corner pairs the right X value with the smaller one.
                        // Both corners go through BWB with the Y axis segment and the X axis
                        // range.
                        PointFloat topLeft = BWB( dXValueLeft, Math.Max( dYValueA, dYValueB ), fSegmentTop, fSegmentHeight, axisX.m_dMinimum, axisX.m_dMaximum, axisX, axisY );
                        PointFloat bottomRight = BWB( dXValueRight, Math.Min( dYValueA, dYValueB ), fSegmentTop, fSegmentHeight, axisX.m_dMinimum, axisX.m_dMaximum, axisX, axisY );

                        CPB = new RectangleF( new PointF( topLeft.X, topLeft.Y ), new SizeF( bottomRight.X - topLeft.X, bottomRight.Y - topLeft.Y ) );
                        // CPB is kept at least 3 pixels wide and high: a width of 2 or less
                        // becomes 3, and a height under 3 becomes 3. A negative height is flipped
                        // by moving Y up by its size, so Y 50 with height -10 becomes Y 40 with
                        // height 10.
                        if ( CPB.Width <= 2f )
                        {
                            CPB.Width = 3f;
                        }
                        if ( CPB.Height < 0f )
                        {
                            CPB.Height = -CPB.Height;
                            CPB.Y -= CPB.Height;
                        }
                        if ( CPB.Height < 3f )
                        {
                            CPB.Height = 3f;
                        }
                        APB = m_chartOwner.m_rd.KG( CPB, m_zoomPanOptions.m_zoomRectLine );
                        DPB = RectangleF.Empty;
                    }
                }
                // The owner is notified once per zoom move, after either rectangle branch, except
                // when the rectangle collapsed above.
                m_chartOwner.ChildPropertyChanged( this, this, 0u, "" );
                return true;
            }

            //PANNING
            if ( HOB == ViewXY.HI.I )
            {
                // Pan offsets are measured from m_pointPanStart, with the X difference taken the
                // opposite way to the Y difference. Example: start (100, 50) and pointer (90, 60)
                // give iDiffX 10 and iDiffY 10.
                int iDiffX = m_pointPanStart.X - X;
                int iDiffY = Y - m_pointPanStart.Y;

                // The absolute values feed the threshold test. With a threshold of 5, a move of 3
                // pixels in both directions does not start panning.
                int iDiffAbsoluteX = iDiffX;
                if ( iDiffX < 0 ) { iDiffAbsoluteX = -iDiffX; }

                int iDiffAbsoluteY = iDiffY;
                if ( iDiffY < 0 ) { iDiffAbsoluteY = -iDiffY; }

                //Pixel displacement has to be greater than threshold for panning to start.
                if ( EPB == true ||
                    iDiffAbsoluteX >= m_zoomPanOptions.m_iMousePanThreshold ||
                    iDiffAbsoluteY >= m_zoomPanOptions.m_iMousePanThreshold )
                {
                    if ( this.m_listXAxes != null &&
                       this.m_listYAxes != null )
                    {
                        // Once EPB is true, later moves pan even below the threshold. Panning
                        // needs both axis lists, and SetPanning gets the signed offsets for all X
                        // and Y axes.
                        EPB = true;//indicate that panning has started
                        SetPanning( iDiffX, iDiffY, m_listXAxes, m_listYAxes );

                        //Apply axes orientation
                        bool panHorizontal = m_zoomPanOptions.m_panDirection == PanDirection.Both ||
                                m_zoomPanOptions.m_panDirection == PanDirection.Horizontal;
                        bool panVertically = m_zoomPanOptions.m_panDirection == PanDirection.Both ||
                            m_zoomPanOptions.m_panDirection == PanDirection.Vertical;

                        if (m_map != null)
                        {
                            // Map items are moved using the absolute pointer X and Y, along with
                            // the directions that m_panDirection allows.
                            m_map.PanMapItemLocations(X,panHorizontal, Y, panVertically);
                        }
                        AssignParentAutomatic();
                        // DID and XHD run only while QOB is false, and only after
                        // AssignParentAutomatic.
                        if ( QOB == false )
                        {
                            DID();
                            XHD();
                        }
                        // Each panning move clears the map's hover item before ending with true.
                        if (m_map != null) { m_map.MouseOverMapItem = null; }
                        return true;
                    }
                }
            }

            //ATTENTION:ORDER OF WHICH ANNOTATION GETS MOUSE MOVE FOCUS HAS BEEN CAUSING PROBLEMS!
            bool bWasMouseSet = false;
            // Series are hit-tested only after the front elements above, in the order
            // GetAll2DSeries returns them. listItemsThatAreNotNeeded collects series that also
            // accepted the move but lost to the chosen item or band.
            List<SeriesBaseXY> listSeries = m_chartOwner.GetAll2DSeries();
            List<SeriesBaseXY> listItemsThatAreNotNeeded = new List<SeriesBaseXY>(listSeries.Count);

            Band band = null;
            MouseItemBase item = null;
            for ( int i = 0; i < listSeries.Count; i++ )
            {
                SeriesBaseXY series = listSeries[i];
                if ( series.m_bVisible )
                {
                    bool bSeriesIsMouseLocatedAlready = ItemAlreadyMouseHovered != null
                        && object.ReferenceEquals( ItemAlreadyMouseHovered, series );

                    // A series already held as ItemAlreadyMouseHovered counts as hit without
                    // another HandleMouseMoveAction call. Every other visible series is called, so
                    // several series may accept the same move.
                    if ( bSeriesIsMouseLocatedAlready == true || this.HandleMouseMoveAction( eventArguments, bViewXYWasMouseOverPrevious, series ) )
                    {
                        bWasMouseSet = true;
                        if ( item == null )
                        {
                            // The first series hit becomes item, and also ItemAlreadyMouseHovered
                            // if that was still empty, so the cursor and annotation checks after
                            // the series skip it.
                            item = series;
                            if ( ItemAlreadyMouseHovered == null ) //set only if none
                            {
                                ItemAlreadyMouseHovered = series;
                            }
                        }
                        // The first hit series that is a transparent Band is kept separately. It
                        // may be the same object as item when it was also the first series hit.
                        if ( band == null && series is Band && (series as Band).m_bTransparent == true )
                        {
                            band = series as Band;
                            if ( ItemAlreadyMouseHovered == null ) //set only if none
                            {
                                ItemAlreadyMouseHovered = series;
                            }
                        }
                        // Any other hit series that is not Idle is queued to be set back to idle.
                        if ( (object.ReferenceEquals( series, item ) == false) &&
                           (object.ReferenceEquals( series, band ) == false) &&
                           series.m_enumState != MouseItemBase.ObjectMouseState.Idle )
                        {
                            listItemsThatAreNotNeeded.Add( series );
                        }
                    }
                }
            }
            if ( band != null )//Important! Band Line must be found before Fill,otherwise Fill steals mouse attention
            {
                // When a transparent band was hit, SetItemsMoveOrClickIdle receives the queued
                // series, the band and the first item, with IdleMouseOver.
                SetItemsMoveOrClickIdle( listItemsThatAreNotNeeded, band, item, MouseItemBase.ObjectMouseState.IdleMouseOver );
                return true;
            }
            else if ( item != null )
            {
                // Without a band, the first hit series takes YKB.Item only if it is empty. Queued
                // series are set idle except the one referenced by ZKB, and if YKB.Item holds
                // another item, the first hit series is itself set to Idle.
                if ( YKB.Item == null )
                {
                    YKB.Item = item;
                }
                foreach ( SeriesBaseXY series in listItemsThatAreNotNeeded )
                {
                    if ( object.ReferenceEquals( series, ZKB ) == false )
                    {
                        ViewBase.SetMousedItemToIdle( series );
                    }
                }

                if ( object.ReferenceEquals( item, YKB.Item ) == false )
                {
                    item.m_enumState = MouseItemBase.ObjectMouseState.Idle;
                }
                return true;
            }
            if ( bWasMouseSet == true )
            {
                return true;
            }

            // Cursors with m_bBehind true are tested only after the series, with the same rule as
            // the front cursors: only the cursor in YKB.Item when it holds one, otherwise all
            // cursors in list order.
            if ( YKB.Item is LineSeriesCursor )
            {
                LineSeriesCursor cursor = YKB.Item as LineSeriesCursor;
                bool bCursorIsMouseLocatedAlready = ItemAlreadyMouseHovered != null &&
                   object.ReferenceEquals( ItemAlreadyMouseHovered, cursor );

                if ( cursor.m_bVisible && bCursorIsMouseLocatedAlready == false && cursor.m_bBehind == true )
                {
                    if ( this.HandleMouseMoveAction( eventArguments, bViewXYWasMouseOverPrevious, cursor ) )
                    {
                        return true;
                    }
                }
            }
            else
            {
                int cursorVisibleN = this.m_listCursors.Count;
                for ( int i = 0; i < cursorVisibleN; ++i )
                {
                    LineSeriesCursor cursor = this.m_listCursors[i];
                    bool bCursorIsMouseLocatedAlready = ItemAlreadyMouseHovered != null &&
                       object.ReferenceEquals( ItemAlreadyMouseHovered, cursor );

                    if ( cursor.m_bVisible && bCursorIsMouseLocatedAlready == false && cursor.m_bBehind == true )
                    {
                        if ( this.HandleMouseMoveAction( eventArguments, bViewXYWasMouseOverPrevious, cursor ) )
                        {
                            return true;
                        }
                    }
                }
            }

            //Idle-mouse-hover background annotations
            for ( int i = nAnnotationsN - 1; 0 <= i; i-- )
            {
                // Behind annotations, those with m_bBehind true, come after the behind cursors and
                // are scanned from last to first. The scan uses the count loaded at the start of
                // the method, or the reloaded one when HOB equals HI.A.
                AnnotationXY annotationXY = m_chartOwner.m_annotationsXY[i];
                bool bAnnotationIsMouseLocatedAlready = ItemAlreadyMouseHovered != null &&
                   object.ReferenceEquals( ItemAlreadyMouseHovered, annotationXY );

                if ( annotationXY.m_bVisible && annotationXY.m_bBehind == true && bAnnotationIsMouseLocatedAlready == false )
                {
                    if ( this.HandleMouseMoveAction( eventArguments, bViewXYWasMouseOverPrevious, annotationXY ) )
                    {
                        return true;
                    }
                }
            }
                      

            //4. Check map item mouse interaction, also mouse over tooltip annotation 
            Arction.LightningChartUltimate.Maps.MapItem transitionFromMapItemAreaFill = m_map != null ? m_map.MouseOverMapItem : null;

            // The map hover item is read before MouseOverTooltip_RunTime and compared with its
            // value afterwards. The result of that call becomes the return value of the method.
            bool doReturnTrue = MouseOverTooltip_RunTime(eventArguments);

            if (m_map != null)
            {
                // If hovering moved from one map item to another, the old item is set idle and the
                // new one to move state, both on m_iMouseOverMapItemLayer. If no item was hovered
                // before, only the new one is set to move, and if the same item stays hovered,
                // nothing changes.
                if (m_map.MouseOverMapItem != null)//transitionToMapItemAreaFill on
                {
                    if (transitionFromMapItemAreaFill != null &&
                        object.ReferenceEquals(transitionFromMapItemAreaFill, m_map.MouseOverMapItem) == false)
                    {
                        m_map.SetMouseItemToIdle_RunTime(transitionFromMapItemAreaFill, m_map.m_iMouseOverMapItemLayer);
                        m_map.SetMouseItemToMove_RunTime(m_map.MouseOverMapItem, m_map.m_iMouseOverMapItemLayer);
                    }
                    else if (transitionFromMapItemAreaFill == null)
                    {
                        m_map.SetMouseItemToMove_RunTime(m_map.MouseOverMapItem, m_map.m_iMouseOverMapItemLayer);
                    }
                }
                else if (transitionFromMapItemAreaFill != null)//off
                {
                    // When the pointer left a map item and no new one is hovered, only the old
                    // item is set idle.
                    m_map.SetMouseItemToIdle_RunTime(transitionFromMapItemAreaFill, m_map.m_iMouseOverMapItemLayer);
                }
            }
            return doReturnTrue;
        }

		#endregion //Additional Methods & mouse events

    }

}
