/*
 * Keeps the points of a 3D point-line series in one of three arrays: full points, compact points
 * or compact colored points. Only the array that matches the points type is active. AddPoints, the
 * array setters and LoadFromCSV fill that array under a lock and mark the cached graphics stale.
 * ensureGraphicsCache takes the view's scaled points and turns them into point draw data, line
 * draw data, joint spheres and pick boxes, using the same lock so the arrays stay steady during
 * the build. Mouse hit tests try every line segment first and then the point shapes, and record
 * which kind of element was hit. SaveToCSV writes the active array back out, and the dispose
 * methods free the cached draw data and the owned style objects.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using System.IO;
using Arction.WinForms.Charting;
using Arction.WinForms.Charting.Views.View3D;
using Arction.WinForms.Charting.Titles;
using Arction.WinForms.Charting.Axes;
using RenderingEngine = Arction.RenderingEngine;
using RenderingDefinitions = Arction.RenderingDefinitions;
using SharpDX;
using Arction.RenderingDefinitions;
using Color = System.Drawing.Color;

namespace Arction.WinForms.Charting.Series3D
{
	/// <summary>
	/// 3D Point line series. Allows drawing a line with points, or just line, or just points.
	/// </summary>
	[Serializable()]
    [Description( "3D Point line series. Allows drawing a line with points, or just line, or just points." )]
	public partial class PointLineSeries3D : SeriesBase3D
	{
        #region constants

        protected const int ciPointInitialSize = 0;
        
        #endregion

        #region fields

        //Do not serialize or deserialize:
        [NonSerialized]
        internal object m_oPointMeshes;
        /// <summary>
        /// m_oLists, like m_oPointMeshes above, is released through DrawData.DisposeAndNull in
        /// disposeDirectXResources.
        /// </summary>
        [NonSerialized]
        internal object m_oLists;
        /// <summary>
        /// World-space pick boxes, one per plotted point when the point shape is 3D.
        /// ensureMouseHitBoxes builds them and internalGetMouseHitLinePoint ray-tests them. A null
        /// value means the hit test builds them again the next time it needs them.
        /// </summary>
        [NonSerialized]
        private BoundingBox[] m_pickBoxes;
        /// <summary>
        /// internalGetMouseHitLinePoint sets these two flags, and IsMouseOver reads them right
        /// after the call. A line hit clears the point flag and a point hit clears the line flag,
        /// so at most one is true after any hit.
        /// </summary>
        [NonSerialized]
        internal bool m_bMouseHitLineThisTime;
        [NonSerialized]
        internal bool m_bMouseHitPointThisTime;
        /// <summary>
        /// Shared per-vertex color buffer. ensurePointColors writes one entry per scaled point, and
        /// the line part of ensureGraphicsCache writes one entry per line vertex. Each writer
        /// allocates a new buffer, so the length always matches the last writer. disposeResources
        /// sets it to null.
        /// </summary>
        [NonSerialized]
        private System.Drawing.Color[] m_awfPointLineColors;
        /// <summary>
        /// Set while the mesh point draw data is built. It becomes true when any per-point color
        /// has an alpha byte below 255. It stays false when no per-point colors are in use or when
        /// the Pixels optimization is used.
        /// </summary>
        [NonSerialized]
        internal bool m_bIsAnyPointsTransparent;

        //Serialize and deserialize:
        internal PointStyle3D m_pointStyle = null;
        /// <summary>
        /// The series owns these style objects. The setters dispose any object they replace, and
        /// SetParentShell reattaches them, or creates defaults, after deserialization.
        /// </summary>
        internal LineStyle3D m_lineStyle;
        internal SeriesTitle3D m_title;
        internal PointsRenderOptimization3D m_pointOptimization;
        internal DataBreakingOptions m_dataBreaking;
        /// <summary>
        /// Within this class the hit test reads it to leave the last scaled point out of the pick
        /// boxes.
        /// </summary>
        internal bool m_bClosedLine;                    //Makes it line series where first and last points are connected
                                        //no matter what binding points are in the middle. 

        #endregion   
      
        #region private_fields
      
        internal SeriesPoint3D[] m_points = new SeriesPoint3D[0];     //Stores points allocated memory
        /// <summary>
        /// Each of the three arrays has its own fill count. AddPoints over-allocates, so an array's
        /// length can exceed its count, and slots past the count are spare capacity, not points.
        /// </summary>
        internal SeriesPointCompact3D[] m_pointsCompact = new SeriesPointCompact3D[0];
        internal SeriesPointCompactColored3D[] m_pointsCompactColored = new SeriesPointCompactColored3D[0];
        /// <summary>
        /// Lock that keeps AddPoints and Clear apart from the graphics cache rebuild. It is not
        /// serialized, so OnDeserialized must create a new one before any lock can be taken on it.
        /// </summary>
        [NonSerialized]
        private object m_oSyncRoot = new object();
        /// <summary>
        /// When both flags are false, ensureGraphicsCache frees the old draw data and builds
        /// nothing new.
        /// </summary>
        internal bool m_bLineVisible = true;
        internal bool m_bPointsVisible = true;

        //Do not serialize or deserialize:
        //Do not clone:
        [NonSerialized]
        internal int m_iPointCount;                     //Point count of the current points type
        /// <summary>
        /// Fill counts of the three arrays. m_iPointCount mirrors the count of the array that
        /// matches m_pointsType, and setPointType, AddPoints, Clear and the array setters keep it
        /// in step.
        /// </summary>
        [NonSerialized]
        internal int m_iPointCountPoints;
        [NonSerialized]
        internal int m_iPointCountCompact;
        [NonSerialized]
        internal int m_iPointCountCompactColored;
        /// <summary>
        /// It holds -1 until a hit is found. After a line hit it is the index, in the scaled point
        /// array, of the segment's start point. After a 3D point hit it is a pick box index, and
        /// after a 2D point hit it is a source point index.
        /// </summary>
        [NonSerialized]
        internal int m_iLastMouseHitTestIndex = -1;
      
        //Serialize and deserialize:
        //Do not clone:
        internal bool m_bIndividualPointColors;
        /// <summary>
        /// Per-point sizes apply only to PointsType3D.Points, and per-point colors to every type
        /// except CompactPoints; ensureGraphicsCache enforces both rules.
        /// </summary>
        internal bool m_bIndividualPointSizes;
        internal bool m_bMultiColorLine;
        internal PointsType3D m_pointsType;

        /// <summary>
        /// Passed as the last argument when the mesh point draw data is built.
        /// </summary>
        internal bool m_bUseGSForPixelRendering = false;

        //Do not serialize or deserialize:
        [NonSerialized]
        internal object m_pointMesh;
        /// <summary>
        /// Sphere mesh drawn at the line joints. It is rebuilt by ensureGraphicsCache only when the
        /// line has an optimization set and a solid pattern, and its size comes from the line
        /// width.
        /// </summary>
        [NonSerialized]
        internal object m_lineIntersectionPoint;

        [NonSerialized]
        internal Matrix[] m_aIntersectionPointMatrices;
        /// <summary>
        /// One translation matrix per scaled point, used to place the joint sphere at each point.
        /// </summary>
        internal Matrix[] m_aWorldTransformMatricesForLineIntersectionPoints;

        /// <summary>
        /// Line draw data. The hit test checks line segments only while this is non-null, which
        /// means after a rebuild has drawn the line.
        /// </summary>
        [NonSerialized]
        internal object m_lineMesh;
        [NonSerialized]
        internal object m_pointsDrawData;
        [NonSerialized]
        internal object m_oPickPointsDrawData;
        /// <summary>
        /// disposeDataBreakingPoint disposes these meshes one slot at a time.
        /// </summary>
        [NonSerialized]
        internal object[] m_oPickPointMeshes;

        //Cached:
        [NonSerialized]
        internal RenderingDefinitions.PointFloat3DWithIndex[] m_aPoints;

        /// <summary>
        /// SortMouseHitTest stores the camera position here so that compare can measure distances
        /// while the list is sorted.
        /// </summary>
        private Vector3 m_v3CameraPosition;

        //Do not serialize or deserialize:
        //Do not clone:
        internal List<Point3DWithIndex> m_listPointsSorted = new List<Point3DWithIndex>( 0 );

        #endregion
      
        #region constructors
      
      	/// <summary>
		/// Default constructor.
		/// </summary>
		public PointLineSeries3D() :
            base( null, Axis3DBinding.Primary, Axis3DBinding.Primary, Axis3DBinding.Primary )
		{
            // Both constructors run init, so the point style, line style, title and data breaking
            // options are never null after construction.
            init();
		}
      	
		/// <summary>
		/// Constructor.
		/// </summary>
		public PointLineSeries3D( Views.View3D.View3D owner, Axis3DBinding xAxis, Axis3DBinding yAxis, Axis3DBinding zAxis ) :
            base( owner, xAxis, yAxis, zAxis ) 
		{
            // Same defaults as the parameterless constructor, but with an owning view and explicit
            // axis bindings.
            init();
		}
      	
		#endregion

        #region methods

        #region private_methods

        /// <summary>
        /// Creates the four owned sub-objects. SetParentShell calls the same init helpers to fill
        /// any of them that is null.
        /// </summary>
        private void init()
        {
            initPointStyle();
            initLineStyle();
            initTitle();
            initDataBreaking();
        }

        private void initPointStyle()
        {
            // Creates a new default point style parented to this series.
            m_pointStyle = new PointStyle3D( this );
        }

        /// <summary>
        /// Any existing line style is disposed before it is replaced, so calling this again does
        /// not leave the old one alive.
        /// </summary>
        private void initLineStyle()
        {
            if (m_lineStyle != null)
            {
                m_lineStyle.Dispose();
            }

            m_lineStyle = new LineStyle3D(this);
        }

        private void initTitle()
        {
            // The default title is hidden and unrotated, with red text, empty content and a drop
            // shadow offset by one pixel in black at alpha 200. internalGetColor returns this red
            // color as the series color.
            m_title = new SeriesTitle3D( this, TextStyle.DefaultFont() );
            m_title.m_bVisible = false;
            m_title.m_dAngle = 0;
            m_title.m_color = Color.Red;
            m_title.m_shadow.m_color = Color.FromArgb( 200, Color.Black );
            m_title.m_shadow.m_style = TextShadowStyle.DropShadow;
            m_title.m_shadow.m_offset.m_iX = 1;
            m_title.m_shadow.m_offset.m_iY = 1;
            m_title.m_strTitleText = "";
        }

        private void initDataBreaking()
        {
            // Like initLineStyle, it disposes the previous options object before creating a new
            // one.
            if (m_dataBreaking != null)
            {
                m_dataBreaking.Dispose();
            }
            m_dataBreaking = new DataBreakingOptions(this);
        }

        /// <summary>
        /// Fills one color per scaled point in m_aPoints, using each entry's Index to find the
        /// source point. For Points it copies the point color's ARGB channels, and for
        /// CompactPointsColor it expands the packed int with Color.FromArgb. For CompactPoints
        /// neither branch runs, so every entry keeps the default Color value. m_aPoints must
        /// already be set, which ensureGraphicsCache does first.
        /// </summary>
        private void ensurePointColors()
        {
            m_awfPointLineColors = new Color[m_aPoints.Length];

            if (m_pointsType == PointsType3D.Points)
            {
                for (int i = 0; i < m_aPoints.Length; i++)
                {
                    int index = m_aPoints[i].Index;
                    m_awfPointLineColors[i] = Color.FromArgb(m_points[index].Color.A, m_points[index].Color.R, m_points[index].Color.G, m_points[index].Color.B);
                }
            }
            else if (m_pointsType == PointsType3D.CompactPointsColor)
            {
                for (int i = 0; i < m_aPoints.Length; i++)
                {
                    m_awfPointLineColors[i] = Color.FromArgb(m_pointsCompactColored[m_aPoints[i].Index].Color);
                }
            }
        }
        #endregion

        internal override Color internalGetColor()
        {
            // The title color stands for the series color.
            return m_title.m_color;
        }

        #region properties

        /// <summary>
        /// The current style is disposed only when a different object is assigned, so assigning the
        /// same instance again keeps it alive. A non-null style is reparented to this series, and
        /// null is replaced by a new default, so m_pointStyle never ends up null.
        /// </summary>
        private void setPointStyle(PointStyle3D ps)
        {
            if (m_pointStyle != ps)
            {
                if (m_pointStyle != null)
                {
                    m_pointStyle.Dispose();
                }
            }

            m_pointStyle = ps;

            if (m_pointStyle != null)
            {
                m_pointStyle.SetParentShell(this);
            }
            else
            {
                initPointStyle();
            }
        }

        /// <summary>
        /// Same replace-and-dispose rule as setPointStyle: a null argument leads to a fresh default
        /// line style.
        /// </summary>
        private void setLineStyle(LineStyle3D LineStyle)
        {
            if (m_lineStyle != LineStyle)
            {
                if (m_lineStyle != null)
                {
                    m_lineStyle.Dispose();
                }
            }

            m_lineStyle = LineStyle;

            if (m_lineStyle != null)
            {
                m_lineStyle.SetParentShell(this);
            }
            else
            {
                initLineStyle();
            }
        }

        /// <summary>
        /// Same replace-and-dispose rule for the title. A null title becomes the default hidden red
        /// title from initTitle.
        /// </summary>
        private void setTitle(SeriesTitle3D ttl)
        {
            if (m_title != ttl)
            {
                if (m_title != null)
                {
                    m_title.Dispose();
                }
            }

            m_title = ttl;

            if (m_title != null)
            {
                m_title.SetParentShell(this);
            }
            else
            {
                initTitle();
            }
        }

        private void setDataBreaking(DataBreakingOptions db)
        {
            // Disposes the old options only when they are non-null and differ from the new ones. A
            // null argument leads to new default options.
            if (m_dataBreaking != null && m_dataBreaking != db)
            {
                m_dataBreaking.Dispose();
            }
            m_dataBreaking = db;
            if (m_dataBreaking != null)
            {
                m_dataBreaking.SetParentShell(this);
            }
            else
            {
                initDataBreaking();
            }
        }

        #endregion properties

        #region de/serialization

        [System.Runtime.Serialization.OnDeserialized]
        protected void OnDeserialized( System.Runtime.Serialization.StreamingContext context )
        {
            // Fields marked NonSerialized come back with default values after deserialization. The
            // lock object would be null, and the lock statements in AddPoints and
            // ensureGraphicsCache would then throw, so a new object is created. The hit index is
            // set back to -1 rather than left at 0. SetParentShell reattaches the deserialized
            // sub-objects and creates defaults for any that are missing.
            SetParentShell(this);
            m_oSyncRoot = new object();
            m_iLastMouseHitTestIndex = -1;
        }

        #endregion

        /// <summary>
        /// Gets the point index where mouse hit last time.
        /// </summary>
        public int LastMouseHitTestIndex
        {
            get
            {
                return m_iLastMouseHitTestIndex;
            }
        }

        /// <summary>
        /// Adds point to the series.
        /// </summary>
        /// <param name="points">Points.</param>
        /// <param name="invalidateChart">Immediately repaint chart or not.</param>
        /// <returns>Points count.</returns>
        public int AddPoints( SeriesPoint3D[] points, bool invalidateChart )
        {
            // Points of a different kind than the current PointsType are refused. A warning is
            // sent when verification is enabled, nothing is stored, and the unchanged count is
            // returned.
            if (m_pointsType != PointsType3D.Points)
            {
                if( ExtensionsClass.IsVerificationEnabled(m_owner, false) )
                    m_owner.internalOnMessage(MessageSeverity.Warning, MessageType.DataPointTypeMismatch, this, Localizer.GetStringByID(Localizer.ID.PointsLineSeriesPointTypeMismatch), "", false, null);
              
                return m_iPointCountPoints;
            }
            // The lock keeps the array swap and the count update from running while
            // ensureGraphicsCache reads the arrays through scaled point indices.
            lock (m_oSyncRoot)
            {
                // The graphics cache is marked for rebuild and min/max for recalculation before
                // any data changes.
                m_bGraphicsCacheInvalidated = true;
                m_bMinMaxCalculated = false;
              
                //Allocate more memory if needed
                if (m_iPointCountPoints + points.Length > m_points.Length)
                {
                    //Allocate more memory than it is truly needed to handle really large amount of points.
                    int iNewLength = 6 * (m_iPointCountPoints + points.Length) / 4;
                    // Growth example: with 100 points stored and 20 added, 120 slots are needed,
                    // so 6 * 120 / 4 = 180 are allocated. That leaves room for 60 more points
                    // before the next copy.
                    SeriesPoint3D[] tempArray = null;
                    try
                    {
                        tempArray = new SeriesPoint3D[iNewLength];
                    }
                    catch (System.OutOfMemoryException)
                    {
                        // After an OutOfMemoryException the allocation is tried once more after a
                        // forced collection. If it fails again, a recoverable error is reported
                        // and the old count is returned with the series unchanged.
                        System.GC.Collect();
                        try
                        {
                            tempArray = new SeriesPoint3D[iNewLength];
                        }
                        catch (System.OutOfMemoryException exm)
                        {
                            if (ExtensionsClass.IsVerificationEnabled(m_owner, false))
                              m_owner.internalOnMessage(MessageSeverity.RecoverableError, MessageType.MemoryAllocationError, this, ChartTools.GetException3DText(52648), exm.StackTrace, false, exm);
                            return m_iPointCountPoints;
                        }
                    }
                    // Only the filled part of the old array is copied. The rest of the new array
                    // stays at default values until later adds fill it.
                    System.Array.Copy(m_points, tempArray, m_iPointCountPoints);
                    m_points = tempArray;
                }

                //Append new points to existing ones
                System.Array.Copy(points, 0, m_points, m_iPointCountPoints, points.Length);
                // m_iPointCount follows this count because this array matches the active points
                // type, which the first check ensured.
                m_iPointCountPoints += points.Length;
                m_iPointCount = m_iPointCountPoints;
            }

            // With invalidateChart false the points are stored and the cache is marked stale, but
            // no repaint is requested.
            if (invalidateChart)
            {
                InvalidateGraphicsParent(this, this, 0, "");
            }

            return m_iPointCountPoints;
        }

        /// <summary>
        /// Same flow as the SeriesPoint3D overload, for the CompactPoints type. Its retry after
        /// running out of memory also waits for pending finalizers.
        /// </summary>
        public int AddPoints(SeriesPointCompact3D[] points, bool invalidateChart)
        {
            if (m_pointsType != PointsType3D.CompactPoints)
            {
              if( ExtensionsClass.IsVerificationEnabled(m_owner, false) )
                  m_owner.internalOnMessage(MessageSeverity.Warning, MessageType.DataPointTypeMismatch, this, Localizer.GetStringByID(Localizer.ID.PointsLineSeriesPointTypeMismatch), "", false, null);
              
              return m_iPointCountCompact;
            }

            lock (m_oSyncRoot)
            {
                m_bGraphicsCacheInvalidated = true;
                m_bMinMaxCalculated = false;

                //Allocate more memory if needed
                if (m_iPointCountCompact + points.Length > m_pointsCompact.Length)
                {
                    //Allocate more memory than it is truly needed to handle really large amount of points.
                    int iNewLength = 6 * (m_iPointCountCompact + points.Length) / 4;
                    SeriesPointCompact3D[] tempArray = null;
                    try
                    {
                        tempArray = new SeriesPointCompact3D[iNewLength];
                    }
                    catch (System.OutOfMemoryException)
                    {
                        System.GC.Collect();
                        System.GC.WaitForPendingFinalizers();

                        try
                        {
                            tempArray = new SeriesPointCompact3D[iNewLength];
                        }
                        catch (System.OutOfMemoryException exm)
                        {
                            if (ExtensionsClass.IsVerificationEnabled(m_owner, false))
                             m_owner.internalOnMessage(MessageSeverity.RecoverableError, MessageType.MemoryAllocationError, this, ChartTools.GetException3DText(52648), exm.StackTrace, false, exm);
                            return m_iPointCountCompact;
                        }
                    }
                    System.Array.Copy(m_pointsCompact, tempArray, m_iPointCountCompact);
                    m_pointsCompact = tempArray;
                }

                //Append new points to existing ones
                System.Array.Copy(points, 0, m_pointsCompact, m_iPointCountCompact, points.Length);
                m_iPointCountCompact += points.Length;
                m_iPointCount = m_iPointCountCompact;
            }

            if (invalidateChart)
            {
                InvalidateGraphicsParent(this, this, 0, "");
            }

            return m_iPointCountCompact;
        }

        /// <summary>
        /// Same flow for the CompactPointsColor type, but the array grows by 6/5 instead of 6/4.
        /// With 100 points stored and 20 added, it allocates 6 * 120 / 5 = 144 slots.
        /// </summary>
        public int AddPoints(SeriesPointCompactColored3D[] points, bool invalidateChart)
        {
            if (m_pointsType != PointsType3D.CompactPointsColor)
            {
              if( ExtensionsClass.IsVerificationEnabled(m_owner, false) )
                  m_owner.internalOnMessage(MessageSeverity.Warning, MessageType.DataPointTypeMismatch, this, Localizer.GetStringByID(Localizer.ID.PointsLineSeriesPointTypeMismatch), "", false, null);
              
              return m_iPointCountCompactColored;
            }

            lock (m_oSyncRoot)
            {
                m_bGraphicsCacheInvalidated = true;
                m_bMinMaxCalculated = false;

                //Allocate more memory if needed
                if (m_iPointCountCompactColored + points.Length > m_pointsCompactColored.Length)
                {
                    //Allocate more memory than it is truly needed to handle really large amount of points.
                    int iNewLength = 6 * (m_iPointCountCompactColored + points.Length) / 5;
                    SeriesPointCompactColored3D[] tempArray = null;

                    try
                    {
                        tempArray = new SeriesPointCompactColored3D[iNewLength];
                    }
                    catch (System.OutOfMemoryException)
                    {
                        System.GC.Collect();
                        System.GC.WaitForPendingFinalizers();

                        try
                        {
                            tempArray = new SeriesPointCompactColored3D[iNewLength];
                        }
                        catch (System.OutOfMemoryException exm)
                        {
                            if (ExtensionsClass.IsVerificationEnabled(m_owner, false))
                              m_owner.internalOnMessage(MessageSeverity.RecoverableError, MessageType.MemoryAllocationError, this, ChartTools.GetException3DText(52648), exm.StackTrace, false, exm);
                            return m_iPointCountCompactColored;
                        }
                    }

                    System.Array.Copy(m_pointsCompactColored, tempArray, m_iPointCountCompactColored);
                    m_pointsCompactColored = tempArray;
                }

                //Append new points to existing ones
                System.Array.Copy(points, 0, m_pointsCompactColored, m_iPointCountCompactColored, points.Length);
                m_iPointCountCompactColored += points.Length;
                m_iPointCount = m_iPointCountCompactColored;
            }

            if (invalidateChart)
            {
                InvalidateGraphicsParent(this, this, 0, "");
            }

            return m_iPointCountCompactColored;
        }

        /// <summary>
        /// Switching type keeps every array and its own count, and m_iPointCount just moves to the
        /// count of the chosen array. Switching back therefore shows the earlier points again.
        /// </summary>
        private void setPointType(PointsType3D value)
        {
            m_pointsType = value;

            if (value == PointsType3D.Points)
            {
                m_iPointCount = m_iPointCountPoints;
            }
            else if (value == PointsType3D.CompactPoints)
            {
                m_iPointCount = m_iPointCountCompact;
            }
            else if (value == PointsType3D.CompactPointsColor)
            {
                m_iPointCount = m_iPointCountCompactColored;
            }
        }

        /// <summary>
        /// Clears the whole series.
        /// </summary>
        public override void Clear()
        {
            // Empties all three arrays and zeroes every count, not just the active one, while
            // holding the lock. The repaint request is made after the lock is released.
            lock (m_oSyncRoot)
            {
                m_bGraphicsCacheInvalidated = true;
                m_points = new SeriesPoint3D[0];
                m_pointsCompact = new SeriesPointCompact3D[0];
                m_pointsCompactColored = new SeriesPointCompactColored3D[0];
                m_iPointCount = 0;
                m_iPointCountPoints = 0;
                m_iPointCountCompact = 0;
                m_iPointCountCompactColored = 0;
            }
            InvalidateGraphicsParent(this, this, 0, "");
        }
      
        internal bool DataBreakEnabled()
        {
            // Data breaking counts as off when the options object is missing.
            return m_dataBreaking != null && m_dataBreaking.m_bEnabled;
        }

        /// <summary>
        /// Rebuilds the draw data from the current points. It frees the previous point and line
        /// draw data, asks the view for scaled points with their source indices, and from these
        /// builds point draw data, joint spheres, line draw data and, for 3D shapes with mouse
        /// interaction, pick boxes. Without a chart or renderer it does nothing.
        /// </summary>
        internal void ensureGraphicsCache()
        {
            if (m_owner == null || m_owner.m_rd == null)
                return;
            
            // Any missing axis shortcut triggers a rebind of all three axes before the view scales
            // the points.
            if( m_axisX == null || m_axisY == null || m_axisZ == null )
            {        
                ensureShortCutPointersForAllAxes();
            }

            // The old meshes are released before the visibility check, so hiding both parts still
            // frees their GPU data.
            m_owner.m_rd.DisposeMesh( ref m_pointMesh );

            RenderingEngine.DrawData.DisposeAndNull(ref m_lineMesh);
            RenderingEngine.DrawData.DisposeAndNull(ref m_pointsDrawData);

            m_aIntersectionPointMatrices = null;
            m_aWorldTransformMatricesForLineIntersectionPoints = null;
            // Clearing the pick boxes makes the hit test rebuild them from the new scaled points.
            m_pickBoxes = null;

            // When nothing is visible this returns before m_bGraphicsCacheInvalidated is cleared,
            // so the cache stays marked stale.
            if (!m_bLineVisible && !m_bPointsVisible)
                return;
			
			// The flag is cleared before the build. A later return because there are no scaled
			// points still leaves it cleared.
			m_bGraphicsCacheInvalidated = false;

            RenderingEngine.IRenderingEngine engine = this.m_owner.m_rd;

			Views.View3D.View3D view3D = this.m_view as Views.View3D.View3D;

            bool bDataBreak = DataBreakEnabled();

            lock( m_oSyncRoot )
            {                
                // Each entry's Index points back into the source array of the active type. The
                // color and size lookups below rely on that, and data breaking uses it to find
                // gaps.
                m_aPoints = view3D.GetScaledSeriesDataPoints( this );

                if (m_aPoints == null || m_aPoints.Length < 1)
                    return;
				
                int iDataPointCount = m_aPoints.Length;

                //Points
                if( m_bPointsVisible && m_pointStyle != null )
                {
                    // Per-point sizes are used only for full points. Per-point colors are used for
                    // full points and compact colored points.
                    bool bPointSize = m_bIndividualPointSizes && m_pointsType == PointsType3D.Points;
                    bool bPointColor = m_bIndividualPointColors && (m_pointsType != PointsType3D.CompactPoints);

                    //fix the numer of IetUsed by neglecting the last item if the first and last items are identical
                    int iPointCountToBePlotted = iDataPointCount;
                    // When the first and last scaled points coincide, as in a line closed back to
                    // its start, the last one is not plotted so no duplicate point is drawn. For
                    // example, four scaled points whose last equals the first give three plotted
                    // points. The line further down still uses all of them.
                    if( 1 < iPointCountToBePlotted )
                    {
                        if( m_aPoints[ 0 ].X == m_aPoints[ iDataPointCount - 1 ].X && m_aPoints[ 0 ].Y == m_aPoints[ iDataPointCount - 1 ].Y && m_aPoints[ 0 ].Z == m_aPoints[ iDataPointCount - 1 ].Z )
                            iPointCountToBePlotted--;
                    }

                    // Pixels optimization: either one color per point from ensurePointColors, or
                    // the single material diffuse color for all points.
                    if (m_pointOptimization == PointsRenderOptimization3D.Pixels)
                    {
                        if (bPointColor)
                        {
                            ensurePointColors();
                            m_pointsDrawData = m_owner.m_rd.MakePointDrawData3D(m_aPoints, m_awfPointLineColors, iPointCountToBePlotted);
                        }
                        else
                        {
                            m_pointsDrawData = m_owner.m_rd.MakePointDrawData3D(m_aPoints, m_material.m_d3dMaterial.Diffuse, iPointCountToBePlotted);
                        }
                    }
                    else
                    {
                        // Mesh path: positions are always filled, while color and size arrays are
                        // created only when they are used. Sizes go into 2D or 3D vectors
                        // depending on the shape type.
                        Vector3[] aPoints = new Vector3[iPointCountToBePlotted];
                        int[] aColors = null;
                        if (bPointColor)
                            aColors = new int[iPointCountToBePlotted];
                        
                        Vector2[] aSizes2D = null;
                        Vector3[] aSizes = null;
                        if( bPointSize )
                        {
                            if( m_pointStyle.m_shapeType == ShapeType.Shape2D )
                                aSizes2D = new Vector2[iPointCountToBePlotted];
                            else
                                aSizes = new Vector3[iPointCountToBePlotted];
                        }

                        // Reset before the loop, so the flag describes only the colors of this
                        // build.
                        m_bIsAnyPointsTransparent = false;
                        for (int i = 0; i < iPointCountToBePlotted; i++)
                        {
                            if( bPointColor )
                            {
                                // A source index past the end of its array is skipped, which
                                // leaves color 0 for that point.
                                switch( m_pointsType )
                                {
                                    case PointsType3D.Points:
                                        if (m_points != null && m_aPoints[i].Index < m_points.Length)
                                            aColors[i] = m_points[m_aPoints[i].Index].Color.ToArgb();
                                        break;

                                    case PointsType3D.CompactPointsColor:
                                        if (m_pointsCompactColored != null && m_aPoints[i].Index < m_pointsCompactColored.Length)
                                            aColors[i] = m_pointsCompactColored[m_aPoints[i].Index].Color;
                                        break;
                                }
                            }

                            // A point's SizeFactor is applied equally on every axis, as a uniform
                            // scale.
                            if( bPointSize && m_points != null && m_aPoints[i].Index < m_points.Length )
                            {
                                if( m_pointStyle.m_shapeType == ShapeType.Shape2D )
                                    aSizes2D[i] = new Vector2( m_points[m_aPoints[i].Index].SizeFactor, m_points[m_aPoints[i].Index].SizeFactor );
                                else
                                    aSizes[i] = new Vector3( m_points[m_aPoints[i].Index].SizeFactor, m_points[m_aPoints[i].Index].SizeFactor, m_points[m_aPoints[i].Index].SizeFactor );
                            }

                            aPoints[i].X = m_aPoints[i].X;
                            aPoints[i].Y = m_aPoints[i].Y;
                            aPoints[i].Z = m_aPoints[i].Z;

                            // The mask keeps only the alpha byte. A color 0x80FF0000 has alpha 128
                            // and masks to 0x80000000, which differs from 0xFF000000, so the
                            // series is marked as having transparent points.
                            if (aColors != null)
                                m_bIsAnyPointsTransparent |= (aColors[i] & 0xFF000000L) != 0xFF000000L;
                        }

                        // 3D shapes get the material diffuse color as their shape color, while 2D
                        // bitmap shapes get a texture.
                        RenderingDefinitions.PointShapeData ps = ExtensionsClass.ToPointShapeData(m_pointStyle);

                        if (m_pointStyle.m_shapeType == ShapeType.Shape2D)
                        {
                            if( m_pointStyle.m_shape2D != null && m_pointStyle.m_shape2D.m_enumShape == Shape.Bitmap)
                            {
                                // The previous texture is deleted before the new one is created
                                // from the bitmap and its alpha level. The new id is stored back
                                // on the shape so that disposeResources can delete it later.
                                if( m_pointStyle.m_shape2D.m_iTextureID >= 0 )
                                    ExtensionsClass.DeleteTexture( m_owner, ref m_pointStyle.m_shape2D.m_iTextureID );
                                ps.textureID = m_owner.m_rd.CreateTexture(
                                    m_pointStyle.m_shape2D.m_bitmapImage,
                                    m_pointStyle.m_shape2D.m_btBitmapAlphaLevel,
                                    false);
                                m_pointStyle.m_shape2D.m_iTextureID = ps.textureID;
                            }
                        }
                        else
                            ps.color1 = m_material.m_d3dMaterial.Diffuse.ToArgb();

                        // The ref overload fills m_pointsDrawData, which was freed at the top of
                        // this method.
                        m_owner.m_rd.MakePointDrawData3D( ref m_pointsDrawData, aPoints, aColors, aSizes2D, aSizes, ps, m_bUseGSForPixelRendering );
                    }

                    // Pick boxes are needed only for 3D shapes. 2D shapes are hit-tested in screen
                    // space through m_listPointsSorted.
                    if (m_bMouseInteraction && m_pointStyle.m_shapeType == ShapeType.Shape3D)
                    {
                        ensureMouseHitBoxes(iPointCountToBePlotted);
                    }                        
                }

                //Line
                if (m_bLineVisible && 1 < iDataPointCount)
                {
                    // A line needs at least two scaled points. Under DirectX 9, with enhanced line
                    // width on and no line optimization, the width is negated while the line draw
                    // data is built. fTemp and enumTempLineOpt hold the original values, which are
                    // written back at the end so the stored style keeps its settings.
                    bool bNegateEXTLineWidth = false;

                    float fTemp = m_lineStyle.m_fWidth;
                    LineOptimization enumTempLineOpt = m_lineStyle.m_enumLineOptimization;
                    
                    if( m_owner.m_rd.GetDirectX() == 9 && m_owner.m_bEnhancedLineWidth && m_lineStyle.m_enumLineOptimization == LineOptimization.None )
                    {
                        bNegateEXTLineWidth = true;
                        m_lineStyle.m_fWidth = -m_lineStyle.m_fWidth;
                    }

                    //Line intersection points
                    if ( m_lineStyle.m_enumLineOptimization != LineOptimization.None && m_lineStyle.m_enumPattern == LinePattern.Solid)
                    {
                        // Joint spheres are made only for optimized solid lines. The slice count
                        // is 20 per unit of width with a minimum of 3: width 2 gives 40 slices,
                        // and width 0.1 gives 2, which is raised to 3.
                        RenderingEngine.DrawData.DisposeAndNull(ref m_lineIntersectionPoint);

                        int iSliceCount = (int)(20.0f * fTemp);
                        if (iSliceCount < 3)
                            iSliceCount = 3;
                        m_lineIntersectionPoint = engine.CreateSphere(fTemp, iSliceCount, iSliceCount);
                        m_owner.m_rd.ChangeVerticeColors3D( m_lineIntersectionPoint, m_lineStyle.m_color );

                        // The matrices were set to null earlier in this method, so this allocates
                        // one translation matrix per scaled point, at the point's position.
                        if( m_aWorldTransformMatricesForLineIntersectionPoints == null || m_aWorldTransformMatricesForLineIntersectionPoints.Length < iDataPointCount )
                            m_aWorldTransformMatricesForLineIntersectionPoints = new Matrix[iDataPointCount];
                        for( int i = 0; i < iDataPointCount; i++ )
                            m_aWorldTransformMatricesForLineIntersectionPoints[i] = Matrix.Translation(m_aPoints[i].X, m_aPoints[i].Y, m_aPoints[i].Z);
                    }

                    Vector3[] aPoints = null;

                    //point line series
                    if (bDataBreak)
                    {                      
                        // With data breaking, the line is sent as separate segments of two
                        // vertices each. Room for 2 * count vertices is reserved, and the arrays
                        // are trimmed to the real count afterwards.
                        aPoints = new Vector3[2 * iDataPointCount];
                        int i3count = 0;

                        m_awfPointLineColors = new Color[2 * iDataPointCount];

                        // the line color will be used for dataBreaking, if the user does not want the individial point colors
                        Color lineColor = m_material.DiffuseColor.ToWinFormsColor();

                        //Problem here is that PointIndex may not be continuous due to scope clipping
                        for (int i = 0; i < iDataPointCount - 1; i++)
                        {
                            // A segment is kept only between consecutive source indices, or from
                            // the last source point back to the first. For example, scaled points
                            // with indices 3, 4 and 6 keep the pair (3, 4) and drop (4, 6), which
                            // gives two vertices and a gap where points are missing.
                            if ((m_aPoints[i].Index == m_aPoints[i + 1].Index - 1) // neighbouring points
                                ||
                                // Either first or last point may be omitted due to scope clipping
                                ((m_aPoints[i].Index == m_iPointCount - 1) && (m_aPoints[i + 1].Index == 0)) // last,first
                               )
                            {
                                aPoints[i3count].X = m_aPoints[i].X;
                                aPoints[i3count].Y = m_aPoints[i].Y;
                                aPoints[i3count].Z = m_aPoints[i].Z;

                                // On this path only full points supply per-vertex colors. The
                                // compact types take the material color for every vertex.
                                if (m_pointsType == PointsType3D.Points)
                                {
                                    m_awfPointLineColors[i3count] = m_points[m_aPoints[i].Index].Color.ToWinFormsColor();
                                }
                                else
                                {
                                    m_awfPointLineColors[i3count] = lineColor;
                                }

                                i3count++;

                                aPoints[i3count].X = m_aPoints[i + 1].X;
                                aPoints[i3count].Y = m_aPoints[i + 1].Y;
                                aPoints[i3count].Z = m_aPoints[i + 1].Z;

                                if (m_pointsType == PointsType3D.Points)
                                {
                                    m_awfPointLineColors[i3count] = m_points[m_aPoints[i + 1].Index].Color.ToWinFormsColor();
                                }
                                else
                                {
                                    m_awfPointLineColors[i3count] = lineColor;
                                }
                                i3count++;
                            }
                        }
                        // Both arrays are trimmed together, so each vertex keeps its matching
                        // color.
                        if (aPoints.Length != i3count)
                        {
                            Array.Resize(ref aPoints, i3count);
                            Array.Resize(ref m_awfPointLineColors, i3count);
                        }
                    }
                    else
                    {
                        // Without data breaking the line runs through every scaled point in order,
                        // with one color per vertex chosen by the points type.
                        aPoints = new Vector3[iDataPointCount];

                        m_awfPointLineColors = new System.Drawing.Color[iDataPointCount];

                        // the line color will be used for dataBreaking, if the user does not want the individial point colors
                        Color lineColor = m_material.DiffuseColor.ToWinFormsColor();

                        for (int i = 0; i < iDataPointCount; i++)
                        {
                            aPoints[i].X = m_aPoints[i].X;
                            aPoints[i].Y = m_aPoints[i].Y;
                            aPoints[i].Z = m_aPoints[i].Z;

                            if (m_pointsType == PointsType3D.Points)
                            {
                                m_awfPointLineColors[i] = m_points[m_aPoints[i].Index].Color.ToWinFormsColor();
                            }
                            else if (m_pointsType == PointsType3D.CompactPointsColor)
                            {
                                m_awfPointLineColors[i] = Color.FromArgb(m_pointsCompactColored[m_aPoints[i].Index].Color);
                            }
                            else
                            {
                                m_awfPointLineColors[i] = lineColor;
                            }
                        }
                    }
                    
                    // A multi-color line uses the per-vertex colors built above. Otherwise the
                    // whole line takes the single color from the line style.
                    if( m_bMultiColorLine )
                        m_lineMesh = m_owner.m_rd.MakeLineDrawData3D(aPoints, bDataBreak, m_lineStyle.m_fWidth, m_lineStyle.m_enumLineOptimization, m_lineStyle.m_enumPattern,
                            m_lineStyle.m_iPatternScale, m_lineStyle.m_enumAntiAliasing, m_awfPointLineColors, m_lineStyle.m_iLineSolidLength );
                    else
                        m_lineMesh = m_owner.m_rd.MakeLineDrawData3D(aPoints, bDataBreak, m_lineStyle.m_fWidth, m_lineStyle.m_enumLineOptimization, m_lineStyle.m_enumPattern,
                            m_lineStyle.m_iPatternScale, m_lineStyle.m_enumAntiAliasing, m_lineStyle.m_color, m_lineStyle.m_iLineSolidLength );

                    // Puts back the width that was negated for DirectX 9.
                    if (bNegateEXTLineWidth)
                    {
                        m_lineStyle.m_fWidth = fTemp;
                        m_lineStyle.m_enumLineOptimization = enumTempLineOpt;
                    }
                }
            }
        }

        /// <summary>
        /// Builds one axis-aligned world box per plotted point. The box extends half the point
        /// style's width, height and depth on each side, is scaled by the point's SizeFactor when
        /// per-point sizes apply, and is then moved to the scaled point. Example: width 2,
        /// SizeFactor 3 and X = 5 give a box from X = 2 to X = 8. Without scaled points or a point
        /// size, the boxes are set to null.
        /// </summary>
        private void ensureMouseHitBoxes(int dataPointCount)
        {
            if (m_aPoints == null || m_pointStyle == null || m_pointStyle.m_size == null)
            {
                m_pickBoxes = null;
                return;
            }

            m_pickBoxes = new BoundingBox[dataPointCount];
            Vector3 min = new Vector3();
            Vector3 max = new Vector3();
            // The scale starts at 1 and is replaced by a point's SizeFactor only where per-point
            // sizes apply to that point.
            float scaleFactor = 1.0f;

            for (int i = 0; i < dataPointCount; i++)
            {
                min.X = -m_pointStyle.m_size.m_fWidth / 2.0f;
                min.Y = -m_pointStyle.m_size.m_fHeight / 2.0f;
                min.Z = -m_pointStyle.m_size.m_fDepth / 2.0f;
                max.X = m_pointStyle.m_size.m_fWidth / 2.0f;
                max.Y = m_pointStyle.m_size.m_fHeight / 2.0f;
                max.Z = m_pointStyle.m_size.m_fDepth / 2.0f;

                Vector3 translation = new Vector3(m_aPoints[i].X, m_aPoints[i].Y, m_aPoints[i].Z );
                if (m_bIndividualPointSizes && m_pointsType == PointsType3D.Points && m_points != null && m_aPoints[i].Index < m_points.Length)
                {
                    scaleFactor = m_points[m_aPoints[i].Index].SizeFactor;
                }

                // Scaling is applied before translation so the box grows around its own centre
                // rather than around the origin.
                Matrix transformation = Matrix.Scaling(scaleFactor) * Matrix.Translation(translation);
                m_pickBoxes[i].Maximum = Vector3.TransformCoordinate(max, transformation);
                m_pickBoxes[i].Minimum = Vector3.TransformCoordinate(min, transformation);
            }
        }

        /// <summary>
        /// Disposes each pick-point mesh and clears its slot. The array itself is kept.
        /// </summary>
        private void disposeDataBreakingPoint()
        {
            if (m_oPickPointMeshes != null)
            {
                int cnt = m_oPickPointMeshes.Length;
                for (int i = 0; i < cnt; i++)
                {
                    if (m_oPickPointMeshes[i] != null)
                    {
                        ExtensionsClass.DisposeObject(m_oPickPointMeshes[i] as System.IDisposable);
                        m_oPickPointMeshes[i] = null;
                    }
                }
            }
        }

        /// <summary>
        /// Reads the whole file into a list of the active point type and assigns it only if every
        /// line parsed, so a bad file leaves the current points as they are. A missing file returns
        /// false without a message. Exceptions while reading or parsing are reported as an
        /// information message and also return false.
        /// </summary>
        public override bool LoadFromCSV(string fileName, SeparatorCSV separator)
        {
            if (!File.Exists(fileName))
                return false;

            bool bSuccess = true;

            List<SeriesPoint3D> sPList = null;
            List<SeriesPointCompact3D> sPCList = null;
            List<SeriesPointCompactColored3D> sPCCList = null;

            try
            {
                using (StreamReader sr = new StreamReader(fileName))
                {
                    char separatorChar;
                    char decimalChar;
                    // Works out the field separator and the decimal character from the chosen CSV
                    // separator setting. StringToDouble and StringToFloat then read numbers with
                    // that decimal character.
                    ChartTools.ConvertSeparator(separator, out separatorChar, out decimalChar);

                    // Headers
                    string line = sr.ReadLine();

                    // Data
                    line = sr.ReadLine();

                    // Each row needs 3 to 5 fields: X, Y and Z, then an optional integer ARGB
                    // color and an optional size factor. A row with any other field count stops
                    // reading and fails the load.
                    if (m_pointsType == PointsType3D.Points)
                    {
                        sPList = new List<SeriesPoint3D>();
                        while (line != null)
                        {
                            string[] arr = line.Split(separatorChar);
                            int iLen = arr.Length;
                            if (iLen < 3 || iLen > 5)
                            {
                                bSuccess = false;
                                break;
                            }

                            SeriesPoint3D p = new SeriesPoint3D(0.0, 0.0, 0.0);
                            p.X = StringToDouble(arr[0], decimalChar);
                            p.Y = StringToDouble(arr[1], decimalChar);
                            p.Z = StringToDouble(arr[2], decimalChar);
                            if (iLen > 3)
                            {
                                // int.Parse throws on a value that is not an integer. The catch
                                // below turns that into a failed load.
                                int c = int.Parse(arr[3]);
                                p.Color = Color.FromArgb(c);
                            }

                            if (iLen > 4)
                            {
                                p.SizeFactor = StringToFloat(arr[4], decimalChar);
                            }

                            sPList.Add(p);

                            line = sr.ReadLine();
                        }
                    }
                    else if (m_pointsType == PointsType3D.CompactPoints)
                    {
                        // Rows with 3 to 5 fields are accepted, but only X, Y and Z are read, so a
                        // file saved with colors and sizes loads without them.
                        sPCList = new List<SeriesPointCompact3D>();

                        while (line != null)
                        {
                            string[] arr = line.Split(separatorChar);
                            int iLen = arr.Length;
                            if (iLen < 3 || iLen > 5)
                            {
                                bSuccess = false;
                                break;
                            }

                            SeriesPointCompact3D p = new SeriesPointCompact3D();
                            p.X = StringToFloat(arr[0], decimalChar);
                            p.Y = StringToFloat(arr[1], decimalChar);
                            p.Z = StringToFloat(arr[2], decimalChar);
                            sPCList.Add(p);

                            line = sr.ReadLine();
                        }
                    }
                    else if (m_pointsType == PointsType3D.CompactPointsColor)
                    {
                        // Each row must have exactly four fields, and the fourth must parse as an
                        // integer packed color.
                        sPCCList = new List<SeriesPointCompactColored3D>();

                        while (line != null)
                        {
                            string[] arr = line.Split(separatorChar);
                            int iLen = arr.Length;
                            if (iLen != 4)
                            {
                                bSuccess = false;
                                break;
                            }

                            SeriesPointCompactColored3D p = new SeriesPointCompactColored3D();
                            p.X = StringToFloat(arr[0], decimalChar);
                            p.Y = StringToFloat(arr[1], decimalChar);
                            p.Z = StringToFloat(arr[2], decimalChar);
                            Int32 iColor;
                            if( !Int32.TryParse(arr[3], out iColor ) )
                            {
                                bSuccess = false;
                                break;
                            }
                            p.Color = iColor;
                            sPCCList.Add(p);

                            line = sr.ReadLine();
                        }
                    }
                    else
                    {
                        // Thrown inside the try block, so it ends up as a reported failure and a
                        // false result.
                        throw new NotSupportedException();
                    }
                }
            }
            catch (System.Exception exc)
            {
                bSuccess = false;
                m_owner.internalOnMessage(MessageSeverity.Information, MessageType.LoadingFromFileFailed, this, ChartTools.GetException3DText(52693) + exc.ToString(), exc.StackTrace, false, exc);
            }

            // An empty file, or one with only a header, ends with an empty list that counts as
            // success, so the active array is cleared.
            if (bSuccess)
            {
                if (m_pointsType == PointsType3D.CompactPoints)
                {
                    // Assigning through the properties sets the matching count and frees the
                    // cached graphics.
                    this.PointsCompact = sPCList.ToArray();
                }
                else if (m_pointsType == PointsType3D.Points)
                {
                    this.Points = sPList.ToArray();
                }
                else if (m_pointsType == PointsType3D.CompactPointsColor)
                {
                    this.PointsCompactColored = sPCCList.ToArray();
                }
                else
                {
                    throw new NotSupportedException();
                }
            }

            return bSuccess;
        }

        /// <summary>
        /// Writes a header and then m_iPointCount rows of the active type, in the same column order
        /// LoadFromCSV reads. An existing file is deleted first and any failure to delete is
        /// ignored; File.CreateText would overwrite it anyway. Any exception while writing,
        /// including an unsupported type, makes it return false.
        /// </summary>
        public override bool SaveToCSV(string fileName, SeparatorCSV separator)
        {
            if (File.Exists(fileName))
            {
                try
                {
                    File.Delete(fileName);
                }
                catch
                {
                }
            }

            bool bSuccess = false;

            try
            {
                using (StreamWriter sw = File.CreateText(fileName))
                {
                    char separatorChar;
                    char decimalChar;
                    ChartTools.ConvertSeparator(separator, out separatorChar, out decimalChar);

                    if (m_pointsType == PointsType3D.Points)
                    {
                        if (m_points != null)
                        {
                            // The header has three coordinate columns followed by color and size
                            // columns, five in all, matching the upper field limit that
                            // LoadFromCSV accepts.
                            string strLine = SeriesPoint3D.m_strHeaderPoint +
                                separatorChar.ToString() + SeriesPoint3D.m_strHeaderPoint +
                                separatorChar.ToString() + SeriesPoint3D.m_strHeaderPoint +
                                separatorChar.ToString() + SeriesPoint3D.m_strHeaderColor +
                                separatorChar.ToString() + SeriesPoint3D.m_strHeaderSize;

                            sw.WriteLine(strLine);

                            string f = "{0}" +
                                separatorChar.ToString() + "{1}" +
                                separatorChar.ToString() + "{2}" +
                                separatorChar.ToString() + "{3}" +
                                separatorChar.ToString() + "{4}";

                            // m_iPointCount is used rather than the array length, so spare
                            // capacity left by AddPoints is not written.
                            for (int i = 0; i < m_iPointCount; i++)
                            {
                                SeriesPoint3D p = m_points[i];
                                string strLine2 = string.Format(f,
                                    ChartTools.DoubleToString(p.X, decimalChar),
                                    ChartTools.DoubleToString(p.Y, decimalChar),
                                    ChartTools.DoubleToString(p.Z, decimalChar),
                                    ChartTools.ColorToString(p.Color),
                                    p.SizeFactor.ToString(CultureInfo.InvariantCulture)
                                );
                                sw.WriteLine(strLine2);
                            }
                            bSuccess = true;
                        }
                    }
                    else if (m_pointsType == PointsType3D.CompactPoints)
                    {
                        if (m_pointsCompact != null)
                        {
                            // Compact rows carry only X, Y and Z, which is the part LoadFromCSV
                            // reads back for this type.
                            string strLine = SeriesPoint3D.m_strHeaderPoint +
                                separatorChar.ToString() + SeriesPoint3D.m_strHeaderPoint +
                                separatorChar.ToString() + SeriesPoint3D.m_strHeaderPoint +
                                separatorChar.ToString();
                            sw.WriteLine(strLine);

                            for (int i = 0; i < m_iPointCount; i++)
                            {
                                SeriesPointCompact3D p = m_pointsCompact[i];
                                string strLine2 = string.Format(
                                    "{0}" +
                                    separatorChar.ToString() + "{1}" +
                                    separatorChar.ToString() + "{2}",
                                    ChartTools.DoubleToString(p.X, decimalChar),
                                    ChartTools.DoubleToString(p.Y, decimalChar),
                                    ChartTools.DoubleToString(p.Z, decimalChar)
                                );
                                sw.WriteLine(strLine2);
                            }
                            bSuccess = true;
                        }
                    }
                    else if (m_pointsType == PointsType3D.CompactPointsColor)
                    {
                        if (m_pointsCompactColored != null)
                        {
                            string strLine = SeriesPoint3D.m_strHeaderPoint +
                                separatorChar.ToString() + SeriesPoint3D.m_strHeaderPoint +
                                separatorChar.ToString() + SeriesPoint3D.m_strHeaderPoint +
                                separatorChar.ToString() + SeriesPoint3D.m_strHeaderColor;
                            sw.WriteLine(strLine);

                            for (int i = 0; i < m_iPointCount; i++)
                            {
                                SeriesPointCompactColored3D p = m_pointsCompactColored[i];
                                string strLine2 = string.Format(
                                    "{0}" +
                                    separatorChar.ToString() + "{1}" +
                                    separatorChar.ToString() + "{2}" +
                                    separatorChar.ToString() + "{3}",
                                    ChartTools.DoubleToString(p.X, decimalChar),
                                    ChartTools.DoubleToString(p.Y, decimalChar),
                                    ChartTools.DoubleToString(p.Z, decimalChar),
                                    p.Color.ToString(CultureInfo.InvariantCulture)
                                );
                                sw.WriteLine(strLine2);
                            }
                            bSuccess = true;
                        }
                    }
                    else
                    {
                        throw new NotSupportedException();
                    }
                    sw.Flush();
                }
            }
            catch
            {
                bSuccess = false;
            }

            return bSuccess;
        }

        /// <summary>
        /// Frees cached graphics according to where a change came from, then passes it up with this
        /// series as the sender. Changes sent by the point style, changes raised by the data
        /// breaking options, material or line style, and changes raised by the series itself all
        /// free the cached draw data. disposeResources also calls disposeDirectXResources.
        /// </summary>
        internal override void InvalidateGraphicsParent(object sender, object eventSource, uint hint, string info)
        {
            if (sender == m_pointStyle || eventSource == m_dataBreaking || eventSource == m_material)
            {
                disposeResources();
                disposeDirectXResources();
            }
            if (eventSource == m_lineStyle)
            {
                disposeResources();
                disposeDirectXResources();
            }
            if (eventSource == this)
            {
                disposeResources();
            }

            base.InvalidateGraphicsParent(this, eventSource, hint, info);
        }

        internal override bool SetParentShell(IChartNode aChartObject)
        {
            // Each owned object is reparented when it exists, or created fresh when it is null.
            // The return value is true if any of the calls reported true.
            bool bRet = base.SetParentShell(aChartObject);

            if (m_pointStyle == null)
                initPointStyle();
            else
                bRet |= m_pointStyle.SetParentShell(this);

            if (m_title == null)
                initTitle();
            else
                bRet |= m_title.SetParentShell(this);

            if (m_lineStyle == null)
                initLineStyle();
            else
                bRet |= m_lineStyle.SetParentShell(this);

            if (m_dataBreaking == null)
                initDataBreaking();
            else
                bRet |= m_dataBreaking.SetParentShell(this);

            return bRet;
        }

        public override string ToString()
        {
            return "";
        }

        #endregion methods

        #region properties

        /// <summary>
        /// Point style settings.
        /// </summary>
        [Description( "Point style settings." )]
        public PointStyle3D PointStyle
        {
            get
            {
                return m_pointStyle;
            }
            set
            {
                // Replacing the style also frees the cached draw data and the point texture before
                // the repaint request.
                setPointStyle(value);

                disposeResources();

                InvalidateGraphicsParent(this, this, 0, "");
            }
        }

        /// <summary>
        /// Is line visible or not.
        /// </summary>
        [Description( "Is line visible or not." )]
        [DefaultValue( true )]
        public bool LineVisible
        {
            get
            {
                return m_bLineVisible;
            }
            set
            {
                // A visibility change frees the cached draw data, so the next rebuild either
                // builds the part or leaves it out.
                m_bLineVisible = value;

                disposeResources();

                InvalidateGraphicsParent(this, this, 0, "");
            }
        }

        /// <summary>
        /// Are points visible or not.
        /// </summary>
        [DefaultValue( true )]
        [Description( "Are points visible or not." )]
        public bool PointsVisible
        {
            get
            {
                return m_bPointsVisible;
            }
            set
            {
                m_bPointsVisible = value;

                disposeResources();

                InvalidateGraphicsParent(this, this, 0, "");
            }
        }

        /// <summary>
        /// Line style.
        /// </summary>
        [Description("Line style.")]
        public LineStyle3D LineStyle
        {
            get
            {
                return m_lineStyle;
            }
            set
            {
                // A new line style also frees the GPU resources, because the joint spheres and the
                // line draw data depend on its settings.
                setLineStyle(value);
                disposeResources();
				disposeDirectXResources();

                InvalidateGraphicsParent(this, this, 0, "");
            }
        }

        /// <summary>
        /// Series title.
        /// </summary>
        [Description("Series title.")]
        public SeriesTitle3D Title
        {
            get
            {
                return m_title;
            }
            set
            {
                setTitle(value);

                InvalidateGraphicsParent(this, this, 0, "");
            }
        }

        /// <summary>
        /// Point rendering optimization.
        /// </summary>
        [Description("Point rendering optimization.")]
        [DefaultValue( PointsRenderOptimization3D.None )]
        public PointsRenderOptimization3D PointsOptimization
        {
            get
            {
                return m_pointOptimization;
            }
            set
            {
                // The next ensureGraphicsCache picks the new mode: Pixels takes the point draw
                // data path, any other value the mesh path.
                m_pointOptimization = value;

                InvalidateGraphicsParent(this, this, 0, "");
            }
        }

        /// <summary>
        /// Points array.
        /// </summary>
        [Description("Points array.")]
        public SeriesPoint3D[] Points
        {
            get
            {
                return m_points;
            }
            // The array becomes the store and its full length becomes the count. Unlike AddPoints
            // there is no spare capacity, so the next AddPoints reallocates. Assigning null gives
            // a count of zero.
            set
            {
                m_points = value;
                m_iPointCountPoints = m_points == null ? 0 : m_points.Length;

                // The active count changes only when this array is the active type. Otherwise the
                // data waits until PointsType switches to it.
                if (m_pointsType == PointsType3D.Points)
                {
                    m_iPointCount = m_iPointCountPoints;
                }
                disposeResources();

                InvalidateGraphicsParent(this, this, 0, "");
            }
        }

        /// <summary>
        /// Compact points array.
        /// </summary>
        [Description("Compact points array.")]
        public SeriesPointCompact3D[] PointsCompact
        {
            get
            {
                return m_pointsCompact;
            }
            set
            {
                m_pointsCompact = value;
                m_iPointCountCompact = m_pointsCompact == null ? 0 : m_pointsCompact.Length;

                if (m_pointsType == PointsType3D.CompactPoints)
                {
                    m_iPointCount = m_iPointCountCompact;
                }
                disposeResources();

                InvalidateGraphicsParent(this, this, 0, "");
            }
        }

        /// <summary>
        /// Colored compact points array.
        /// </summary>
        [Description("Colored compact points array.")]
        public SeriesPointCompactColored3D[] PointsCompactColored
        {
            get
            {
                return m_pointsCompactColored;
            }
            set
            {
                m_pointsCompactColored = value;
                m_iPointCountCompactColored = m_pointsCompactColored == null ? 0 : m_pointsCompactColored.Length;

                if (m_pointsType == PointsType3D.CompactPointsColor)
                {
                    m_iPointCount = m_iPointCountCompactColored;
                }
                disposeResources();

                InvalidateGraphicsParent(this, this, 0, "");
            }
        }

        /// <summary>
        /// Series points type
        /// </summary>
        [Description("Series points type")]
        [DefaultValue(PointsType3D.Points)]
        public PointsType3D PointsType
        {
            get
            {
                return m_pointsType;
            }
            set
            {
                // Acts only when the type really changes. Switching to CompactPoints while
                // per-point colors are on sends an information message, because bPointColor in
                // ensureGraphicsCache leaves that type out.
                if (value != m_pointsType)
                {
                    setPointType(value);
                    InvalidateGraphicsParent(this, this, 32u, "");

                    if (value == PointsType3D.CompactPoints)
                    {
                        if (m_bIndividualPointColors)
                        {
                            m_owner.internalOnMessage(MessageSeverity.Information, MessageType.InvalidPropertySetting, this, Localizer.GetStringByID(Localizer.ID.CompactPtLineSeriesIndividualPointColors), "", false, null);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Point count stored in the Points array.
        /// </summary>
        [Description("Point count stored in the Points array.")]
        public int PointCount
        {
            get
            {
                // The count of the active type only, not the length of any array.
                return m_iPointCount;
            }
        }
      
        /// <summary>
        /// Each point can have different color.
        /// </summary>
        [Description("Each point can have different color.")]
        [DefaultValue( false )]
        public bool IndividualPointColors
        {
            get
            {
                return m_bIndividualPointColors;
            }
            set
            {
                // The information message is sent after the repaint request. The setting is stored
                // anyway, and ensureGraphicsCache ignores it for compact points.
                m_bIndividualPointColors = value;

                disposeResources();

                InvalidateGraphicsParent(this, this, 0, "");

                if (value && m_pointsType == PointsType3D.CompactPoints)
                {
                    m_owner.internalOnMessage(MessageSeverity.Information, MessageType.InvalidPropertySetting, this, Localizer.GetStringByID(Localizer.ID.CompactPtLineSeriesIndividualPointColors), "", false, null);
                }
            }
        }

        /// <summary>
        /// Each point can have different size.
        /// </summary>
        [DefaultValue( false )]
        [Description("Each point can have different size.")]
        public bool IndividualPointSizes
        {
            get
            {
                return m_bIndividualPointSizes;
            }
            set
            {
                m_bIndividualPointSizes = value;

                disposeResources();

                InvalidateGraphicsParent(this, this, 0, "");
            }
        }

        /// <summary>
        /// Draw lines with color gradients between points.
        /// </summary>
        [DefaultValue( false )]
        [Description("Draw lines with color gradients between points.")]
        public bool MultiColorLine
        {
            get
            {
                return m_bMultiColorLine;
            }
            set
            {
                // Only the line build reads this. It chooses between per-vertex colors and the
                // single line style color.
                m_bMultiColorLine = value;

                disposeResources();

                InvalidateGraphicsParent(this, this, 0, "");
            }
        }

        /// <summary>
        /// Data breaking options.
        /// </summary>
        [Description("Data breaking options.")]
        public DataBreakingOptions DataBreaking
        {
            get
            {
                return m_dataBreaking;
            }
            set
            {
                // null is allowed here, because setDataBreaking replaces it with default options.
                setDataBreaking(value);

                InvalidateGraphicsParent(this, this, 0, "");
            }
        }

        /// <summary>
        /// Connects end and start point by drawing line between them.
        /// </summary>
        [Description("Connects end and start point by drawing line between them.")]
        public bool ClosedLine
        {
            get
            {
                return m_bClosedLine;
            }
            set
            {
                m_bClosedLine = value;

                disposeResources();

                InvalidateGraphicsParent(this, this, 0, "");
            }
        }
        #endregion properties

        #region internalMethods

        /// <summary>
        /// Adds the world position of each stored point of the active type. It skips points whose X
        /// equals the data-break value while data breaking is on, and points whose X, Y and Z are
        /// all double.MinValue. The axis shortcuts must already be set.
        /// </summary>
        internal void internalAddWorldCoordPoints<T>( ref T points ) where T : IList<Vector3>
        {
            for (int i = 0; i < internalGetPointCount(); i++)
            {
                PointDouble3D point = internalGetPoint(i);
                if (!DataBreaking.m_bEnabled || point.X != DataBreaking.m_dValue)
                {
                    if (point.X != double.MinValue || point.Y != double.MinValue || point.Z != double.MinValue)
                    {
                        points.Add(new Vector3(m_axisX.ValueTo3DWorldCoord(point.X), m_axisY.ValueTo3DWorldCoord(point.Y), m_axisZ.ValueTo3DWorldCoord(point.Z)));
                    }
                }
            }
        }

        internal override int internalGetPointCount()
        {
            return m_iPointCount;
        }

        /// <summary>
        /// Returns NaN coordinates when the active array is null or the index is not below the
        /// active count. Otherwise it returns the stored X, Y and Z of the active type as doubles.
        /// </summary>
        internal override PointDouble3D internalGetPoint( int pointIndex )
        {
            PointDouble3D pointDouble = new PointDouble3D(double.NaN, double.NaN, double.NaN);

            if (m_pointsType == PointsType3D.Points && m_points != null || (m_pointsType == PointsType3D.CompactPoints && m_pointsCompact != null) || 
               (m_pointsType == PointsType3D.CompactPointsColor && m_pointsCompactColored != null)  )
            {
                if( pointIndex < m_iPointCount )
                {
                    switch( m_pointsType )
                    {
                        case PointsType3D.Points:
                            pointDouble.X = m_points[pointIndex].X;
                            pointDouble.Y = m_points[pointIndex].Y;
                            pointDouble.Z = m_points[pointIndex].Z;
                            break;
                        case PointsType3D.CompactPoints:
                            pointDouble.X = m_pointsCompact[pointIndex].X;
                            pointDouble.Y = m_pointsCompact[pointIndex].Y;
                            pointDouble.Z = m_pointsCompact[pointIndex].Z;
                            break;

                        case PointsType3D.CompactPointsColor:
                            pointDouble.X = m_pointsCompactColored[pointIndex].X;
                            pointDouble.Y = m_pointsCompactColored[pointIndex].Y;
                            pointDouble.Z = m_pointsCompactColored[pointIndex].Z;
                            break;
                    }
                }
            }
            return pointDouble;
        }

        /// <summary>
        /// Rebuilds m_listPointsSorted with every stored point of the active type and its source
        /// index, sorted from nearest to farthest from the camera. The 2D hit test walks this list
        /// in order and stops at the first match, so the nearest matching point wins.
        /// </summary>
        internal void SortMouseHitTest( Views.View3D.View3D view3D )
        {
            m_v3CameraPosition = view3D.m_camera.m_v3Position;

            if (m_listPointsSorted == null)
                m_listPointsSorted = new List<Point3DWithIndex>( m_iPointCount );
            else
            {
                m_listPointsSorted.Clear();
                // Setting Capacity right after Clear keeps the list sized to the current point
                // count.
                m_listPointsSorted.Capacity = m_iPointCount;
            }

            if (m_pointsType == PointsType3D.Points)
            {
                for (int i = 0; i < m_iPointCount; i++)
                {
                    Point3DWithIndex point = new Point3DWithIndex( m_points[i], i );
                    m_listPointsSorted.Add( point );
                }
            }
            else if (m_pointsType == PointsType3D.CompactPoints)
            {
                for (int i = 0; i < m_iPointCount; i++)
                {
                    Point3DWithIndex point = new Point3DWithIndex( m_pointsCompact[i], i );
                    m_listPointsSorted.Add( point );
                }
            }
            else if (m_pointsType == PointsType3D.CompactPointsColor && m_pointsCompactColored != null)
            {
                for (int i = 0; i < m_iPointCount; i++)
                {
                    Point3DWithIndex point = new Point3DWithIndex( m_pointsCompactColored[i], i );
                    m_listPointsSorted.Add( point );
                }
            }

            m_listPointsSorted.Sort( compare );
        }

        /// <summary>
        /// Orders points by squared distance to the stored camera position, nearest first. Squared
        /// distance gives the same order as true distance without a square root. Coordinates are
        /// narrowed to float before comparing.
        /// </summary>
        int compare( Point3DWithIndex a, Point3DWithIndex b )
        {
            Vector3 v0 = new Vector3( (float)a.Point.X, (float)a.Point.Y, (float)a.Point.Z );
            Vector3 v1 = new Vector3( (float)b.Point.X, (float)b.Point.Y, (float)b.Point.Z );

            float distanceToFirstPoint = Vector3.DistanceSquared(v0, m_v3CameraPosition);
            float distanceToSecondPoint = Vector3.DistanceSquared(v1, m_v3CameraPosition);

            if( distanceToFirstPoint < distanceToSecondPoint )
                return -1;

            if( distanceToFirstPoint == distanceToSecondPoint )
                return 0;

            return 1;
        }

        /// <summary>
        /// A stored point with its source index and a projected screen position. Each constructor
        /// copies X, Y and Z from one of the three point types into a double-precision point.
        /// </summary>
        [Serializable()]
        internal struct Point3DWithIndex
        {
            public PointDouble3D Point;
            public PointInt ProjectedPoint;
            public int Index;

            /// <summary>The point's position, under the names the 3D view's screen conversion reads.</summary>
            internal double X { get { return Point.X; } }
            internal double Y { get { return Point.Y; } }
            internal double Z { get { return Point.Z; } }

            public Point3DWithIndex(SeriesPoint3D p, int index)
            {
              Point = new PointDouble3D(p.X, p.Y, p.Z);
              // The projected position starts at the most negative int plus one. Until it is
              // replaced, the 2D hit rectangle built from it lies far beyond any on-screen mouse
              // position.
              ProjectedPoint = new PointInt(-2147483647, -2147483647);
              Index = index;
            }

            public Point3DWithIndex(SeriesPointCompact3D p, int index)
            {
              Point = new PointDouble3D(p.X, p.Y, p.Z);
              ProjectedPoint = new PointInt(-2147483647, -2147483647);
              Index = index;            
            }

            public Point3DWithIndex(SeriesPointCompactColored3D p, int index)
            {
              Point = new PointDouble3D(p.X, p.Y, p.Z);
              ProjectedPoint = new PointInt(-2147483647, -2147483647);
              Index = index;
            }
        }

        /// <summary>
        /// One line-segment hit: the index of the segment's start in the scaled points, the
        /// distance to the camera, the nearest 3D point on the segment and the ray origin.
        /// comparison sorts hits by this data.
        /// </summary>
        private struct HitStruct
        {
            public int Index;
            public float DistanceToCameraNearPlane;
            public Vector3 Position;
            public Vector3 CameraNearPlanePosition;
        }

        #endregion internalMethods

        #region IDisposable Members

        internal override void disposeDirectXResources()
        {
            // Base resources are released first, then the data point mesh, lists and point meshes
            // of this series.
            base.disposeDirectXResources();

            RenderingEngine.DrawData.DisposeAndNull(ref m_dataPointMesh);
            RenderingEngine.DrawData.DisposeAndNull(ref m_oLists);
            RenderingEngine.DrawData.DisposeAndNull(ref m_oPointMeshes);
        }

        /// <summary>
        /// Frees all cached draw data, the joint sphere and the point texture, and marks both the
        /// graphics cache and min/max as stale so the next draw rebuilds them. It also calls
        /// disposeDirectXResources and clears the pick-point meshes.
        /// </summary>
        internal override void disposeResources()
        {
            ExtensionsClass.DisposeObject( m_pointMesh as System.IDisposable );
            m_pointMesh = null;

            ExtensionsClass.DisposeObject(m_lineIntersectionPoint as System.IDisposable);
            m_lineIntersectionPoint = null;

            RenderingEngine.DrawData.DisposeAndNull(ref m_lineMesh);
            RenderingEngine.DrawData.DisposeAndNull(ref m_pointsDrawData);
            RenderingEngine.DrawData.DisposeAndNull(ref m_oPickPointsDrawData);

            // The texture id is deleted only while it is non-negative. DeleteTexture takes it by
            // reference, so it can update the stored id.
            if( m_pointStyle != null && m_pointStyle.m_shape2D != null && m_pointStyle.m_shape2D.m_iTextureID >= 0 )
                ExtensionsClass.DeleteTexture( m_owner, ref m_pointStyle.m_shape2D.m_iTextureID );

            m_bGraphicsCacheInvalidated = true;
            m_bMinMaxCalculated = false;
            m_awfPointLineColors = null;

            this.disposeDirectXResources();
            disposeDataBreakingPoint();
        }

        /// <summary>
        /// Disposes system resources.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Managed children are disposed only when disposing is true. The field references are
            // set to null either way, before the base class disposes.
            if( disposing )
            {
                if( m_pointMesh != null )
                {
                    ExtensionsClass.DisposeObject( m_pointMesh as System.IDisposable );
                    m_pointMesh = null;
                }

                if (m_lineStyle != null)
                {
                    m_lineStyle.Dispose();
                }

                if (m_pointStyle != null)
                {
                    m_pointStyle.Dispose();
                }

                if( m_title != null )
                {
                    m_title.Dispose();
                }

                // The 2D shape of the point style is disposed and detached after the style itself
                // has been disposed.
                if( m_pointStyle != null &&  m_pointStyle.m_shape2D != null )
                {
                    m_pointStyle.m_shape2D.Dispose();
                    m_pointStyle.m_shape2D = null;
                }

                if( m_dataBreaking != null )
                {
                    m_dataBreaking.Dispose();
                }

                disposeDataBreakingPoint();
            }

            m_lineStyle = null;
            m_pointStyle = null;
            m_title = null;
            m_pointMesh = null;
            m_dataBreaking = null;

            base.Dispose(disposing);
        }
        #endregion
	
        #region internalMethods

        internal override bool internalGetMouseHit( MouseEventArgs e, MouseEventType hitTestOptions, Ray ray, MouseHitData hitData  )
        {
            // Passes straight through to the base hit test.
            return base.internalGetMouseHit( e, hitTestOptions, ray, hitData );
        }

        /// <summary>
        /// Checks if mouse is over line or point, and fills information about matched line or point.
        /// </summary>
        /// <param name="x">Mouse screen X-position.</param>
        /// <param name="y">Mouse screen Y-position.</param>
        /// <param name="index">If mouse is over line or point, returns line or point index respectively.</param>
        /// <param name="overLine">Sets to true if point is located on the line.</param>
        /// <param name="overPoint">Sets to true if point is located on the data point of the series.</param>
        /// <param name="useDIP">If true, parameters x and y are interpreted as DIPs.</param>
        /// <returns>If mouse is over a point, or over a line.</returns>
        public bool IsMouseOver(int x, int y, out int index, out bool overLine, out bool overPoint, bool useDIP = false )
        {
            // The out values are reset first, so every early return leaves index -1 and both flags
            // false.
            index = -1;
            overLine = false;
            overPoint = false;

            if (m_owner == null || m_owner.m_rb == null || !m_bMouseInteraction)
                return false;

            if (useDIP)
            {
                // DIP coordinates are converted to pixels before projection, because the hit test
                // compares against pixel positions.
                MouseItemBase.NormalizeToPixels(ref x, ref y);
            }

            Ray mouseRay = m_owner.m_rb.ProjectPointToRay( new Vector2(x, y) );

            float fDistanceFromCamera;

            bool result = internalGetMouseHitLinePoint( x, y, mouseRay, out fDistanceFromCamera );
            if (result)
            {
                index = m_iLastMouseHitTestIndex;
                // A line hit takes priority. internalGetMouseHitLinePoint returns as soon as any
                // segment is hit, so overPoint stays false in that case.
                if (m_bMouseHitLineThisTime)
                {
                    overLine = true;
                    return result;
                }
                if (m_bMouseHitPointThisTime)
                {
                    overPoint = true;
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the nearest hit along the mouse ray. Line segments are tried first and the
        /// nearest one wins. Only when no segment is hit are points tried: 3D shapes by ray-box
        /// intersection, 2D shapes by a screen rectangle around each projected point.
        /// distanceFromCamera is Single.MaxValue when nothing is hit.
        /// </summary>
        internal override bool internalGetMouseHitLinePoint( int mouseX,
            int mouseY,
            Ray ray,
            out float distanceFromCamera, 
            bool returnAllHits = false)
        {          
            if (!m_bMouseInteraction)
            {
                distanceFromCamera = Single.MaxValue;
                return false;
            }

            // The axis shortcuts are restored before the view converts any coordinates.
            if (m_axisX == null || m_axisY == null || m_axisZ == null)
            {
              ensureShortCutPointersForAllAxes();
            }
            
            distanceFromCamera = Single.MaxValue;
            float shortestJointDistance = float.MaxValue;
            m_bMouseHitPointThisTime = false;
            m_bMouseHitLineThisTime = false;

            List<HitStruct> hitPoints = new List<HitStruct>();

            RenderingDefinitions.PointFloat3DWithIndex[] aScaledPoints = null;

            // Segments are tested only after a rebuild has produced line draw data, so a hidden
            // line is never hit.
            if (m_lineMesh != null)
            {
                //Ensure cached points in one structure rather than calculating separately.
                aScaledPoints = m_owner.m_view3D.GetScaledSeriesDataPoints( this );

                if (aScaledPoints != null)
                {
                    // Each pair of neighbouring scaled points forms one segment. n scaled points
                    // give n - 1 segments, and each hit records the index of its start point.
                    for (int i = 0; i < aScaledPoints.Length - 1; i++)
                    {
                        //First point
                        Vector3 start = new Vector3(aScaledPoints[i].X, aScaledPoints[i].Y, aScaledPoints[i].Z);

                        //End point
                        Vector3 end = new Vector3(aScaledPoints[i + 1].X, aScaledPoints[i + 1].Y, aScaledPoints[i + 1].Z);

                        float correctDistanceToCameraNearPlane = Single.NaN;
                        Vector3 nearestPointOnLine;
                
                        bool bMouseOverLine = internalMouseHit3DLine( start, end, ray.Position, mouseX, mouseY, out correctDistanceToCameraNearPlane, out nearestPointOnLine, returnAllHits );
                        if (bMouseOverLine)
                        {
                            HitStruct hs = new HitStruct();
                            hs.Index = i;
                            hs.DistanceToCameraNearPlane = correctDistanceToCameraNearPlane;
                            hs.Position = nearestPointOnLine;
                            hs.CameraNearPlanePosition = ray.Position;
                            hitPoints.Add(hs);

                            shortestJointDistance = correctDistanceToCameraNearPlane;
                        }
                    }
                }
            }

            if (hitPoints.Count > 0)
            {
                // Sorting by distance from the ray origin puts the segment nearest to the camera
                // first, and its index becomes the reported hit.
                hitPoints.Sort(comparison);

                distanceFromCamera = hitPoints[0].DistanceToCameraNearPlane;
                m_iLastMouseHitTestIndex = hitPoints[0].Index;
                m_bMouseHitLineThisTime = true;

                return true;
            }

            //Check mouse hit against each point.
            shortestJointDistance = Single.MaxValue;

            // shortestJointDistance was reset just above, so the segment distances do not affect
            // the point search.
            if (m_pointStyle.m_shapeType == ShapeType.Shape3D)
            {
                // The pick boxes are rebuilt here when a rebuild cleared them. Scaled points
                // already fetched for the line test are reused to avoid scaling the points again.
                if (m_pickBoxes == null)
                {
                    if (m_owner != null && m_owner.m_view3D != null)
                    {
                        if (aScaledPoints != null)
                        {
                            m_aPoints = aScaledPoints;
                        }
                        else
                        {
                            m_aPoints = m_owner.m_view3D.GetScaledSeriesDataPoints( this );
                        }
                    }
                    if (m_aPoints != null)
                    {
                        int iDataPointCount = m_aPoints.Length;
                        // With a closed line and at least three points the last scaled point is
                        // left out. For example, five scaled points give four boxes.
                        int iPointCountToBePlotted = m_bClosedLine && 3 <= m_iPointCount ? iDataPointCount - 1 : iDataPointCount;

                        ensureMouseHitBoxes(iPointCountToBePlotted);
                    }
                }

                if (m_pickBoxes != null)
                {
                    int cnt = m_pickBoxes.Length;
                    for (int i = 0; i < cnt; i++)
                    {
                        Vector3 i_v3;
                        // Every box is tested and the nearest intersection along the ray is kept,
                        // so a point in front beats one behind it.
                        if (ray.Intersects(ref m_pickBoxes[i], out i_v3))
                        {
                            float distanceToIntersection = Vector3.Distance(ray.Position, i_v3);
                            if (distanceToIntersection < shortestJointDistance)
                            {
                                shortestJointDistance = distanceToIntersection;

                                m_iLastMouseHitTestIndex = i;

                                m_bMouseHitPointThisTime = true;
                                m_bMouseHitLineThisTime = false;
                            }
                        }
                    }
                }
            }
            else
            {
                // A 2D shape is hit when the mouse lies inside a width-by-height rectangle centred
                // on the point's projected screen position. Width 10 at projected X = 100 covers X
                // = 95 to 105.
                float fMaxShapeMouseHitDistance = m_pointStyle.m_shape2D.m_fWidth;
                float fMaxShapeMouseHitDistanceY = m_pointStyle.m_shape2D.m_fHeight;
                int cnt = m_listPointsSorted.Count;
                for( int i = 0; i < cnt; i++ )
                {
                    float fShapeValueScreenX = m_listPointsSorted[i].ProjectedPoint.X - fMaxShapeMouseHitDistance / 2;
                    float fShapeValueScreenY = m_listPointsSorted[i].ProjectedPoint.Y - fMaxShapeMouseHitDistanceY / 2;

                    if( fShapeValueScreenX <= mouseX &&
                        mouseX <= ( fShapeValueScreenX + fMaxShapeMouseHitDistance ) &&
                        fShapeValueScreenY <= mouseY &&
                        mouseY <= ( fShapeValueScreenY + fMaxShapeMouseHitDistanceY )
                        )
                    {
                        // The camera distance is measured to the point's world position, not to
                        // its screen position.
                        PointDouble3D point3DScreenCoords = m_owner.m_view3D.ConvertSeriesValueTo3DWorldCoord( this, m_listPointsSorted[i].Point.X, m_listPointsSorted[i].Point.Y, m_listPointsSorted[i].Point.Z );

                        shortestJointDistance = Vector3.Distance(ray.Position, new Vector3((float)point3DScreenCoords.X, (float)point3DScreenCoords.Y, (float)point3DScreenCoords.Z));
                        
                        m_iLastMouseHitTestIndex = m_listPointsSorted[i].Index;

                        m_bMouseHitPointThisTime = true;
                        m_bMouseHitLineThisTime = false;

                        // The list is sorted nearest first, so the first match is the closest one
                        // and the search stops there.
                        break;
                    }
                }
            }

            // shortestJointDistance stays at Single.MaxValue only when no point was hit.
            if (shortestJointDistance < Single.MaxValue)
            {
                distanceFromCamera = shortestJointDistance;
                return true;
            }
            else
            {
                return false;
            }
        }
      
        /// <summary>
        /// Projects both segment ends to the screen and measures the mouse's pixel distance to the
        /// segment. On a hit it maps the along-segment distance back to a 3D point and measures
        /// that point's distance to the camera position.
        /// </summary>
        private bool internalMouseHit3DLine(Vector3 from3D, Vector3 to3D, Vector3 cameraPos3D, float mouseScreenX, float mouseScreenY, out float correctMouseHitDistanceToCameraNearPlaneCoords, out Vector3 nearestPointOnLine, bool returnAllHits = false)
        {
            correctMouseHitDistanceToCameraNearPlaneCoords = Single.NaN;
            nearestPointOnLine = new Vector3();

            Views.View3D.View3D view3D = m_owner.m_view3D;

            //Get 2D points on currentZoomPan.
            Vector2 fromScreenCoord = view3D.VolumeToScreenCoord( from3D, returnAllHits );
            Vector2 toScreenCoord = view3D.VolumeToScreenCoord( to3D, returnAllHits );
            PointFloat fromPointProjCoord = new PointFloat( fromScreenCoord.X, fromScreenCoord.Y );
            PointFloat toPointProjCoord = new PointFloat( toScreenCoord.X, toScreenCoord.Y );
            PointFloat mouseHitPoint = new PointFloat( mouseScreenX, mouseScreenY );

            float intersectionDistanceFromLineFrom;
            PointFloat nearestPointOnLineOnProjQuad = new PointFloat();
            float distanceBetweenMouseHitPointAndIntersectionLineScreen = MathRoutines.PointDistanceFromLine( fromPointProjCoord, 
                toPointProjCoord, mouseHitPoint, out nearestPointOnLineOnProjQuad, out intersectionDistanceFromLineFrom );

            // The pick tolerance in pixels is 1 without line optimization, and ten times the line
            // width otherwise when a renderer exists. A hit needs the distance to be at most half
            // of that. For example, width 2 with optimization gives 20, so the mouse must be
            // within 10 pixels. Without optimization the mouse must be within 0.5 pixels.
            float mouseHitDeltaFromLineFrom = m_lineStyle.m_fWidth;
            if( m_lineStyle.m_enumLineOptimization == 0 )
                mouseHitDeltaFromLineFrom = 1;
            else if( m_owner != null &&  m_owner.m_rd != null )
                mouseHitDeltaFromLineFrom = mouseHitDeltaFromLineFrom * 10;

            PointFloat intersectionPointOnLine;

            // A NaN distance counts as a miss. The hit also requires that the nearest point lies
            // between the two projected ends.
            bool mouseHits = !float.IsNaN( distanceBetweenMouseHitPointAndIntersectionLineScreen )  &&
                    distanceBetweenMouseHitPointAndIntersectionLineScreen <= mouseHitDeltaFromLineFrom/2.0f &&
                    ChartTools.SolvePointBetweenPoints( fromPointProjCoord, toPointProjCoord, intersectionDistanceFromLineFrom, out intersectionPointOnLine );

            if (mouseHits)
            {
                PointFloatXYZ from = new PointFloatXYZ(null, from3D.X, from3D.Y, from3D.Z);
                PointFloatXYZ to = new PointFloatXYZ(null, to3D.X, to3D.Y, to3D.Z);

                // The same along-segment distance from the screen-space step is passed to the 3D
                // overload to get the point on the world segment.
                PointFloatXYZ result = ChartTools.SolvePointBetweenPoints( from, to, intersectionDistanceFromLineFrom );

                nearestPointOnLine = new Vector3(result.X, result.Y, result.Z);
                correctMouseHitDistanceToCameraNearPlaneCoords = Vector3.Distance(nearestPointOnLine, cameraPos3D);

                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Orders segment hits by squared distance from the hit point to the ray origin, nearest
        /// first.
        /// </summary>
        int comparison(HitStruct i1, HitStruct i2)
        {
            float distanceSquared = Vector3.DistanceSquared(i1.Position, i1.CameraNearPlanePosition);
            float otherSquared = Vector3.DistanceSquared(i2.Position, i2.CameraNearPlanePosition);
            if (distanceSquared < otherSquared)
            {
                return -1;
            }
            else if (distanceSquared == otherSquared)
            {
                return 0;
            }
            return 1;
        }

        #endregion public methods
        #region Written for this build from their uses
        /// <summary>
        /// The chart, under the name this series' code reads it by (it was written where a node's owner was its
        /// chart; here the node's owner is its view, so the name reads the chart).
        /// </summary>
        internal new LightningChartUltimate m_owner
        {
            get { return O; }
        }

        /// <summary>The cached geometry of the points must be built again.</summary>
        [NonSerialized]
        internal bool m_bGraphicsCacheInvalidated = true;

        /// <summary>Draw data of the points' mesh.</summary>
        [NonSerialized]
        internal Arction.RenderingEngine.DrawData m_dataPointMesh;

        /// <summary>Binds the series to the axes its bindings select.</summary>
        internal void ensureShortCutPointersForAllAxes()
        {
            // Rebinds the series to the axes its bindings select.
            ConnectToDefaultAxes();
        }

        /// <summary>A number of a point file, whose decimal separator is the given character.</summary>
        internal static double StringToDouble(string text, char decimalChar)
        {
            // The file's decimal character is replaced with '.' and the text is parsed with the
            // invariant culture. With ',' as decimal character, "3,5" becomes "3.5", which gives
            // 3.5.
            return double.Parse(text.Replace(decimalChar, '.'), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture);
        }

        internal static float StringToFloat(string text, char decimalChar)
        {
            // Parses as a double first, then narrows the result to float.
            return (float)StringToDouble(text, decimalChar);
        }
        #endregion
    }
}
