/*
 * Defines the annotation nib style and the annotations for round chart views, with a polar-axis
 * version built on a shared round base. AnnotationNibStyle holds a nib's color, alpha and size
 * factor, and keeps the alpha field and the color's alpha channel equal. AnnotationRound works out
 * an annotation's size in one of two ways: from stored screen dimensions, or from the measured
 * text plus padding and shadow. It also applies mouse resizes and raises ResizedByMouse.
 * AnnotationPolar stores its location and target as polar values (angle, amplitude) and turns them
 * into screen points through its assigned polar axis. It keeps that axis both as a reference and
 * as an index, so Update can resolve the reference once the annotation is in a view. Mouse drags
 * convert screen positions back into polar values and raise events whose handlers can cancel
 * rendering through the shared CancelRendering flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.ComponentModel;

using Arction.WinForms.Charting;
using Arction.WinForms.Charting.TypeConverters;
using Arction.WinForms.Charting.Views.ViewRound;
using Arction.RenderingDefinitions;



namespace Arction.WinForms.Charting.Annotations
{
    // -------------------------------------------------------------
    // class AnnotationNibStyle : ChartNode
    // -------------------------------------------------------------
    /// <summary>
    /// Annotation nib style.
    /// </summary>
    [TypeConverterAttribute(typeof(GeneralTypeConverter))]
    [Serializable()]
    [Description("Annotation nib style.")]
    public class AnnotationNibStyle : ChartNode,IChartNode
    {
        #region Fields -------------------------------------------------------------

        /// <summary>
        /// The default nib color is white with alpha 200. m_iAlpha mirrors the alpha channel of
        /// this color, and the Color and Alpha setters both rewrite the two fields together so they
        /// stay equal.
        /// </summary>
        internal Color m_color = Color.FromArgb(200,Color.White);
        /// <summary>
        /// Cached alpha channel. Initialize reads it again from m_color, so the two fields agree
        /// from construction on.
        /// </summary>
        internal Int32 m_iAlpha = 200;
        /// <summary>
        /// Size multiplier, 1.0 by default. The setter stores it as given, with no range check.
        /// </summary>
        internal double m_dSizeFactor = 1.0;
        #endregion



        #region Constructors --------------------------------------------
        /// <summary>
        /// Initializes a new instance of the AnnotationNibStyle class.
        /// </summary>
        public AnnotationNibStyle()
        {
            // Both constructors call the virtual Initialize, which derives m_iAlpha from the
            // current color.
            Initialize();
        }

        /// <summary>
        /// Initializes a new instance of the AnnotationNibStyle class.
        /// </summary>
        public AnnotationNibStyle(IChartNode owner) :base(owner)
        {
            Initialize();
        }
        #endregion




        #region Members based on ChartNode ------------------------------------------------------
        /// <summary>
        /// Releases the unmanaged resources used by the AnnotationNibStyle and 
        /// optionally releases the managed resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // This class has no fields of its own to release, so disposal goes straight to
            // ChartNode.
            base.Dispose(disposing);
        }

        /// <summary>
        /// Returns textual description of this instance.
        /// </summary>
        public override string ToString()
        {
            // Returns an empty string, so any UI that shows this node's text shows nothing for it.
            return "";
        }
        #endregion




        #region Properties --------------------------------------------------


        #region Color -------------

        // ------------------------------------------------------------------
        [Description("Nib color.")]
        public Color Color
        {
            get
            {
                return m_color;
            }
            set
            {
                m_color = value;
                // Setting a color also replaces the alpha with that color's alpha channel. For
                // example, Color.Red makes Alpha 255, and a color built with alpha 64 makes Alpha
                // 64.
                m_iAlpha = m_color.A;

                // Notifies listeners of the change with no extra change flags. Every setter in
                // this document notifies the same way.
                OnPropertyChanged(this, this, 0u, "");
            }
        }
        #endregion







        #region Alpha -------------

        // ------------------------------------------------------------------
        [Description("Nib color alpha.")]
        [DefaultValue(200)]
        public Int32 Alpha
        {
            get
            {
                return m_iAlpha;
            }
            set
            {
                // m_iAlpha is written before the color is rebuilt. Color.FromArgb accepts only 0
                // to 255 for alpha and throws ArgumentException for any other value.
                m_iAlpha = value;
                // Rebuilds the color keeping red, green and blue and replacing only alpha. For
                // example, alpha 128 on white gives ARGB (128, 255, 255, 255).
                m_color = Color.FromArgb(m_iAlpha, m_color.R, m_color.G, m_color.B);

                OnPropertyChanged(this, this, 0u, "");
            }
        }
        #endregion




        #region SizeFactor -------------

        // ------------------------------------------------------------------
        [Description("Size factor.")]
        [DefaultValue(typeof(double), "1")]
        public double SizeFactor
        {
            get
            {
                return m_dSizeFactor;
            }
            set
            {
                // Stored without validation. A zero or negative factor reaches whatever code reads
                // SizeFactor unchanged.
                m_dSizeFactor = value;

                OnPropertyChanged(this, this, 0u, "");
            }
        }
        #endregion

        #endregion





        #region Initialize
        internal virtual void Initialize()
        {
            // Syncs the cached alpha with the color's alpha channel, giving 200 for the default
            // color.
            m_iAlpha = m_color.A;
        }
        #endregion



    }






















    // -------------------------------------------------------------
    // class AnnotationPolar
    // -------------------------------------------------------------
    /// <summary>
    /// Annotation for ViewPolar.
    /// </summary> 
    [TypeConverterAttribute(typeof(GeneralTypeConverter))]
    [Serializable()]
    [Description("Annotation for ViewPolar.")]
    public partial class AnnotationPolar : AnnotationRound
    {


        #region Fields ----------------------------------------------
        /// <summary>
        /// Location as polar axis values, used when the location coordinate system is AxisValues.
        /// It is created by ValueLocationInitialize and replaced through SetPointAPolar.
        /// </summary>
        internal PointPolar m_locationAxisValues;
        /// <summary>
        /// Target point as polar axis values, used when the target coordinate system is AxisValues.
        /// It is created by ValueTargetInitialize and replaced through SetPointBPolar.
        /// </summary>
        internal PointPolar m_pnTargetAxisValues;

        /// <summary>
        /// Position of the assigned axis in the owner view's polarAxes list, or -1 for no axis.
        /// Keeping the index next to the reference lets Update rebuild axisPolar from it once the
        /// annotation is in the visual tree.
        /// </summary>
        internal Int32 m_iAssignPolarAxisIndex;

        /// <summary>
        /// The handler fields are marked NonSerialized, so a deserialized annotation starts with no
        /// subscribers to either event.
        /// </summary>
        [NonSerialized]
        private TargetChangedByMouseEventHandler m_targetChangedByMouseHandler;
        [NonSerialized]
        private LocationAxisValuesChangedByMouseEventHandler m_locationAxisValuesChangedByMouseHandler;
        #endregion




        #region Constructor ------------------------------------------------

        // ------------------------------------------------------------
        /// <summary>
        /// Initializes a new instance of the AnnotationPolar class.
        /// </summary>
        /// <param name="owner">Owner view.</param>
        /// <param name="axis">Polar axis the annotation is assigned to.</param>
        public AnnotationPolar(Views.ViewPolar.ViewPolar owner, Axes.AxisPolar axis)
            : base(owner)
        {
            // The axis reference is assigned directly. Its index comes from the owner's axis list:
            // IndexOf gives -1 if the axis is not in the list, and with a null owner the index
            // keeps its default of 0.
            axisPolar = axis;

            if (owner != null)
            {
                m_iAssignPolarAxisIndex = owner.polarAxes.IndexOf(axis);
            }

            // Creates the default location and target points after the base constructors have run.
            Initialize();
        }

        // ------------------------------------------------------------
        /// <summary>
        /// Initializes a new instance of the AnnotationPolar class.
        /// </summary>
        public AnnotationPolar()
        {
            // This form leaves axisPolar unset and the index at 0. Update can then pick the first
            // axis once the annotation sits in a polar view that has one.
            Initialize();
        }

        /// <summary>
        /// Location is initialized before target. Both start as a PointPolar of (0, 10) owned by
        /// this annotation.
        /// </summary>
        private void Initialize()
        {
            ValueLocationInitialize();
            ValueTargetInitialize();
        }
        #endregion






        #region Members based on ChartNode ------------------------------------------------------
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The polar points are disposed only on explicit disposal, but both fields are
                // cleared in either case. Later code therefore finds them null instead of
                // disposed.
                if (m_locationAxisValues != null)
                {
                    m_locationAxisValues.Dispose();
                }

                if (m_pnTargetAxisValues != null)
                {
                    m_pnTargetAxisValues.Dispose();
                }
            }

            m_locationAxisValues = null;
            m_pnTargetAxisValues = null;

            // The base class is disposed last, after this class's own members.
            base.Dispose(disposing);
        }
        #endregion




        #region Members based on ChartNode ------------------------------------------------------

        // ------------------------------------------------------------
        internal override bool Update(Events.UpdateArgs args)
        {
            // A disposed annotation reports no change and does nothing else.
            if (IsDisposed) return false;


            // The base update runs first. Its result, combined with the target point's update,
            // becomes the return value.
            Boolean bChanged1 = base.Update(args);
            Boolean bChanged2 = false;


            // Without a polar view or axis list, returns true right away and skips both axis
            // resolution and the target point update.
            if (viewBase.m_viewPolar == null || viewBase.m_viewPolar.polarAxes == null)
                return true;

            //Update axis from index if exist
            if (axisPolar == null && ExtensionsClass.IsInVisualTree(viewBase, false) && m_iAssignPolarAxisIndex >= 0
                && m_iAssignPolarAxisIndex < viewBase.m_viewPolar.polarAxes.Count)
            {
                // Resolves the axis from the stored index when no axis is set, the annotation is
                // in the visual tree and the index is in range. For example, index 1 with two axes
                // picks the second axis, while index 5 with two axes leaves axisPolar null.
                axisPolar = viewBase.m_viewPolar.polarAxes[m_iAssignPolarAxisIndex];
                bChanged2 = true;
            }
            else if (!bChanged2 && axisPolar != null && ExtensionsClass.IsInVisualTree(viewBase, false))
            {
                // When an axis is already set, the stored index follows that axis's current
                // position. If the axes are reordered the index changes, and if the axis was
                // removed IndexOf returns -1.
                m_iAssignPolarAxisIndex = viewBase.m_viewPolar.polarAxes.IndexOf(axisPolar);
            }




            if (m_pnTargetAxisValues != null)
            {
                // Folds the target point's own update result into the return value. The location
                // point is not updated here.
                bChanged1 |= m_pnTargetAxisValues.Update(this);
            }

            return bChanged1;
        }

        // ------------------------------------------------------------
        internal override PointFloat GetTargetScreenCoords(double fX1, double fY1)
        {
            PointFloat pn;

            //Location is based on axis values
            if (m_targetCoordSystem == AnnotationTargetCoordinates.AxisValues)
            {
                // In axis-value mode with no axis assigned, the target lands at screen origin (0,
                // 0).
                if (axisPolar == null)
                {
                    pn.X = 0;
                    pn.Y = 0;
                    return pn;
                }



                //Get axis rangues
                double dRangeMin, dRangeMax;
                // The axis's current range is read on every call, so the screen position follows
                // any range change.
                axisPolar.GetRange(out dRangeMin, out dRangeMax);

                Single fX=0, fY=0;

                //Convert axis values to screen coords.
                axisPolar.GetScreenCoordsFromPolarValues(m_pnTargetAxisValues.Angle, m_pnTargetAxisValues.Amplitude, dRangeMin, dRangeMax,
                                                        out fX, out fY,false);

                // Screen position produced by converting the target's angle and amplitude through
                // the axis.
                pn.X = fX;
                pn.Y = fY;

            }
            else
            {
                // Any other target coordinate system uses the stored screen coordinate as it is.
                pn.X = m_targetScreenCoord.m_fX;
                pn.Y = m_targetScreenCoord.m_fY;
            }

            return pn;
        }

        // ------------------------------------------------------------
        internal override PointFloat GetValueLocationScreenCoords(double fX1, double fY1)
        {
            // Starts at (0, 0). That result is returned when the mode is AxisValues but no axis is
            // assigned, because none of the later branches match that case.
            PointFloat pn;
            pn.X = 0;
            pn.Y = 0;

            //Location is based on axis values
            if (m_locationCoordSystem == CoordinateSystem.AxisValues && axisPolar != null)
            {
                //Get axis rangues
                double dRangeMin, dRangeMax;
                // Only axis-value locations with an assigned axis reach this conversion. The range
                // is read fresh, as in GetTargetScreenCoords.
                axisPolar.GetRange(out dRangeMin, out dRangeMax);

                Single fX=0, fY=0;

                //Convert axis values to screen coords.
                axisPolar.GetScreenCoordsFromPolarValues(m_locationAxisValues.Angle, m_locationAxisValues.Amplitude, dRangeMin, dRangeMax,
                                                        out fX, out fY,false);

                pn.X = fX;
                pn.Y = fY;
            }
            else if (m_locationCoordSystem == CoordinateSystem.ScreenCoordinates)
            {
                // Screen-coordinate locations are returned as stored, with no conversion.
                pn.X = m_pnLocationScreenCoords.m_fX;
                pn.Y = m_pnLocationScreenCoords.m_fY;
            }
            else if (m_locationCoordSystem == CoordinateSystem.RelativeCoordinatesToTarget)
            {
                //get target screen coord
                PointFloat pnTarget = GetTargetScreenCoords(-1.0, -1.0);
                // Relative mode adds the stored offset to the target's screen point. For example,
                // target (200, 150) with offset (30, -20) gives (230, 130).
                pn.X = pnTarget.X;
                pn.Y = pnTarget.Y;

                pn.X += m_pnLocationRelativeOffset.X;
                pn.Y += m_pnLocationRelativeOffset.Y;
            }
            return pn;
        }
        #endregion




        #region Events and delegates -----------------------------------------------

        #region LocationAxisValuesChangedByMouse event ------------------------------

        // ------------------------------------------------------------
        /// <summary>
        /// The delegate to use for handlers that receive the 
        /// LocationAxisValuesChangedByMouse event.
        /// </summary>
        [Description("The delegate to use for handlers that receive the " +
        "LocationAxisValuesChangedByMouse event.")]
        public delegate void LocationAxisValuesChangedByMouseEventHandler(
        object sender, LocationAxisValuesChangedByMousePolarEventArgs e);

        // ------------------------------------------------------------
        /// <summary>
        /// Location screen coordinates have changed.
        /// </summary>
        [Description("Location screen coordinates have changed.")]
        public event LocationAxisValuesChangedByMouseEventHandler LocationAxisValuesChangedByMouse
        {
            // Subscribes without a lock. The loop reads the current delegate, combines it with the
            // new handler, and publishes the result with CompareExchange only if no other thread
            // changed the field in between; otherwise it retries.
            add
            {
                LocationAxisValuesChangedByMouseEventHandler LocationAxisValuesChangedByMouseHandlerTemp = m_locationAxisValuesChangedByMouseHandler;
                LocationAxisValuesChangedByMouseEventHandler locationAxisValuesChangedByMouseHandlerNew;

                do
                {
                    // The read done before the loop is replaced here on every pass, so each retry
                    // works from the latest delegate.
                    LocationAxisValuesChangedByMouseHandlerTemp = m_locationAxisValuesChangedByMouseHandler;
                    locationAxisValuesChangedByMouseHandlerNew = (LocationAxisValuesChangedByMouseEventHandler)System.Delegate.Combine(LocationAxisValuesChangedByMouseHandlerTemp, value);
                }
                while (System.Threading.Interlocked.CompareExchange<LocationAxisValuesChangedByMouseEventHandler>(ref m_locationAxisValuesChangedByMouseHandler,
                            locationAxisValuesChangedByMouseHandlerNew, LocationAxisValuesChangedByMouseHandlerTemp)
                                != LocationAxisValuesChangedByMouseHandlerTemp);

            }
            remove
            {
                LocationAxisValuesChangedByMouseEventHandler LocationAxisValuesChangedByMouseHandlerTemp = m_locationAxisValuesChangedByMouseHandler;
                LocationAxisValuesChangedByMouseEventHandler locationAxisValuesChangedByMouseHandlerNew;

                do
                {
                    LocationAxisValuesChangedByMouseHandlerTemp = m_locationAxisValuesChangedByMouseHandler;
                    // Delegate.Remove takes out the last matching entry. Removing a handler that
                    // was never added leaves the list unchanged, and removing the last one leaves
                    // the field null.
                    locationAxisValuesChangedByMouseHandlerNew = (LocationAxisValuesChangedByMouseEventHandler)System.Delegate.Remove(LocationAxisValuesChangedByMouseHandlerTemp, value);
                }
                while (System.Threading.Interlocked.CompareExchange<LocationAxisValuesChangedByMouseEventHandler>(
                    ref m_locationAxisValuesChangedByMouseHandler,
                        locationAxisValuesChangedByMouseHandlerNew, LocationAxisValuesChangedByMouseHandlerTemp)
                            != LocationAxisValuesChangedByMouseHandlerTemp);
            }
        }
        #endregion


        #region TargetChangedByMouse event ------------------------------

        // ------------------------------------------------------------
        /// <summary>
        /// The delegate to use for handlers that receive the 
        /// TargetChangedByMouse event.
        /// </summary>
        [Description("The delegate to use for handlers that receive the " +
        "TargetChangedByMouse event.")]
        public delegate void TargetChangedByMouseEventHandler(
        object sender, TargetChangedByMousePolarEventArgs e);

        // ------------------------------------------------------------
        /// <summary>
        /// Target has changed.
        /// </summary>
        [Description("Target has changed.")]
        public event TargetChangedByMouseEventHandler TargetChangedByMouse
        {
            // Uses the same CompareExchange retry pattern as LocationAxisValuesChangedByMouse,
            // applied to the target handler field.
            add
            {
                TargetChangedByMouseEventHandler targetChangedByMouseHandlerTemp = m_targetChangedByMouseHandler;
                TargetChangedByMouseEventHandler targetChangedByMouseHandlerNew;

                do
                {
                    targetChangedByMouseHandlerTemp = m_targetChangedByMouseHandler;
                    targetChangedByMouseHandlerNew = (TargetChangedByMouseEventHandler)System.Delegate.Combine(targetChangedByMouseHandlerTemp, value);
                }
                while (System.Threading.Interlocked.CompareExchange<TargetChangedByMouseEventHandler>(ref m_targetChangedByMouseHandler,
                            targetChangedByMouseHandlerNew, targetChangedByMouseHandlerTemp)
                                != targetChangedByMouseHandlerTemp);
            }
            remove
            {
                TargetChangedByMouseEventHandler targetChangedByMouseHandlerTemp = m_targetChangedByMouseHandler;
                TargetChangedByMouseEventHandler targetChangedByMouseHandlerNew;

                do
                {
                    targetChangedByMouseHandlerTemp = m_targetChangedByMouseHandler;
                    // Removing a handler that is not subscribed still succeeds and leaves the list
                    // unchanged.
                    targetChangedByMouseHandlerNew = (TargetChangedByMouseEventHandler)System.Delegate.Remove(targetChangedByMouseHandlerTemp, value);
                }
                while (System.Threading.Interlocked.CompareExchange<TargetChangedByMouseEventHandler>(
                    ref m_targetChangedByMouseHandler,
                        targetChangedByMouseHandlerNew, targetChangedByMouseHandlerTemp)
                            != targetChangedByMouseHandlerTemp);
            }
        }
        #endregion

        #endregion




        #region Public properties ------------------------------------------------



        #region LocationAxisValues ----------------------------

        // ------------------------------------------------------------
        [Description("Location as axis values.")]
        public PointPolar LocationAxisValues
        {
            get
            {
                return m_locationAxisValues;
            }
            set
            {
                // Replaces the point object itself rather than copying its values. SetPointAPolar
                // disposes the old instance, and a null value brings back the default (0, 10).
                SetPointAPolar(value);
                OnPropertyChanged(this, this, 0u, "");
            }
        }
        #endregion






        #region TargetAxisValues ----------------------------

        // ------------------------------------------------------------
        [Description("Target as axis values.")]
        public PointPolar TargetAxisValues
        {
            get
            {
                return m_pnTargetAxisValues;
            }
            set
            {
                // Same replacement rules as LocationAxisValues, applied to the target point.
                SetPointBPolar(value);
                OnPropertyChanged(this, this, 0u, "");
            }
        }
        #endregion









        #region AssignPolarAxisIndex --------------------------

        // ------------------------------------------------------------
        [Description("Index of Polar axis assigned to this series.")]
        [DefaultValue(0)]
        public Int32 AssignPolarAxisIndex
        {
            get
            {
                // While in the visual tree with an axis assigned, returns the axis's live
                // position, so the value follows reordering. Otherwise returns the stored index.
                if (ExtensionsClass.IsInVisualTree(viewBase, false) && axisPolar != null)
                {
                    return viewBase.m_viewPolar.polarAxes.IndexOf(axisPolar);
                }
                else
                {
                    return m_iAssignPolarAxisIndex;
                }
            }
            set
            {
                // Raises a change notification only when the axis reference actually changed. If
                // SetAxPolar throws for an out-of-range index, the assignment after it is skipped.
                if (SetAxPolar(value))
                {
                    OnPropertyChanged(this, this, 0u, "");
                }

                // Outside the visual tree the index is still stored, so Update can resolve the
                // axis later.
                m_iAssignPolarAxisIndex = value;
            }
        }
        #endregion
        #endregion



        #region Members based on AnnotationBase ------------------------------------------------------

        // ------------------------------------------------------------------
        /// <summary>
        /// Sets location X and Y axis values from given screen coordinates.
        /// </summary>
        protected override void SetLocationFromAxisValues(PointFloat Coords)
        {
            // Half of the axis's outer radius in pixels is passed to the conversion as its range
            // argument.
            double dRangeMin = axisPolar.m_dPixelsRadiusOuter / 2;
            double dRangeMax, dRangeValue;


            //Convert screen coords to axis values.
            axisPolar.GetPolarValuesFromScreenCoords((Int32)Coords.X, (Int32)Coords.Y, dRangeMin,
                                                    out dRangeValue, out dRangeMax,false);

            // The conversion's two outputs are stored as the angle in radians and the amplitude.
            // Screen coordinates are truncated to integers before the conversion.
            m_locationAxisValues.AngleRad = dRangeValue;
            m_locationAxisValues.Amplitude = dRangeMax;
        }

        // ------------------------------------------------------------
        /// <summary>
        /// Assigns the polar axis by index. Returns true if the axis changed.
        /// </summary>
        private Boolean SetAxPolar(Int32 iIndex)
        {
            // Acts only while in the visual tree. Outside it, the method returns false and leaves
            // both the axis and the index untouched.
            if (ExtensionsClass.IsInVisualTree(viewBase, false))
            {
                Axes.AxisPolar axisOld = axisPolar;

                if (iIndex == -1)
                {
                    // Index -1 detaches the annotation from any axis.
                    axisPolar = null;
                }
                else if (iIndex >= 0 && iIndex < viewBase.m_viewPolar.polarAxes.Count)
                {
                    axisPolar = viewBase.m_viewPolar.polarAxes[iIndex];
                }
                else
                {
                    // Any other index, such as -2 or a value equal to the axis count, throws a
                    // plain Exception. The axis and stored index stay as they were.
                    throw new Exception();
                }

                m_iAssignPolarAxisIndex = iIndex;

                // Returns true only when the reference differs. Assigning the index of the axis
                // already assigned returns false.
                if (axisPolar != axisOld)
                {
                    return true;
                }
            }

            return false;
        }

        // ------------------------------------------------------------------
        /// <summary>
        /// Moves the annotation by given mouse move difference.
        /// </summary>
        protected override void MoveValueLocationByMouse(float fMouseX, float fMouseY, PointFloat pnRenderLocationCoordOnMouseDown)
        {
            // Without an axis, a drag leaves the location values unchanged.
            if (axisPolar != null)
            {
                double dRangeMin = axisPolar.m_dPixelsRadiusOuter / 2;
                double dRangeMax, dRangeValue;


                //Convert screen coords to axis values.
                axisPolar.GetPolarValuesFromScreenCoords(
                    (Int32)(pnRenderLocationCoordOnMouseDown.X + (fMouseX - 
                    m_mouseOverDifference.X)), (Int32)(pnRenderLocationCoordOnMouseDown.Y + (fMouseY - 
                    m_mouseOverDifference.Y)), dRangeMin,
                                                        out dRangeValue, out dRangeMax,false);

                // The converted screen point is the location at mouse down plus the mouse position
                // minus m_mouseOverDifference. For example, location 100, mouse 130 and difference
                // 110 give x = 120.
                m_locationAxisValues.AngleRad = dRangeValue;
                m_locationAxisValues.Amplitude = dRangeMax;
            }
        }

        // ------------------------------------------------------------------
        /// <summary>
        /// Adjust members if location is based on axis values when mouse moving.
        /// </summary>
        protected override void AdjustLocationAxisValueByMouseMove(Int32 iMouseOverSweepPageIndex)
        {
            // The render location is shifted by the view rectangle origin (m_iViewRectX,
            // m_iViewRectY) before it is converted to polar values.
            PointFloat pnLocationByIndex = m_pnRenderLocation;

            if (axisPolar != null)
            {
                double dRangeMin = axisPolar.m_dPixelsRadiusOuter / 2;
                double RangeValue, RangeMax;


                //Convert screen coords to axis values.
                axisPolar.GetPolarValuesFromScreenCoords(m_iViewRectX + (Int32)pnLocationByIndex.X, m_iViewRectY + (Int32)pnLocationByIndex.Y, dRangeMin,
                                                        out RangeValue, out RangeMax,false);

                // The location's angle and amplitude are overwritten from the current render
                // position. The sweep page index argument is not part of this calculation.
                m_locationAxisValues.AngleRad = RangeValue;
                m_locationAxisValues.Amplitude = RangeMax;
            }
        }

        // ------------------------------------------------------------------
        /// <summary>
        /// Moves the annotation by given mouse move difference.
        /// </summary>
        protected override void MoveTargetLocationByMouse(float fMouseX, float fMouseY,
                                                                            PointFloat vMouseDownFromTargetRenderCenter)
        {

            // In axis-value mode, converts the mouse position minus the offset from the target
            // render center recorded at mouse down. For example, mouse (300, 200) with offset (5,
            // -3) converts (295, 203).
            if (m_targetCoordSystem == AnnotationTargetCoordinates.AxisValues)
            {
                if (axisPolar != null)
                {
                    double dRangeMin = axisPolar.m_dPixelsRadiusOuter / 2;
                    double dRangeMax, dRangeValue;


                    //Convert screen coords to axis values.
                    axisPolar.GetPolarValuesFromScreenCoords((Int32)(fMouseX - vMouseDownFromTargetRenderCenter.X), (Int32)(fMouseY - vMouseDownFromTargetRenderCenter.Y), dRangeMin,
                                                            out dRangeValue, out dRangeMax,false);

                    m_pnTargetAxisValues.AngleRad = dRangeValue;
                        m_pnTargetAxisValues.Amplitude = dRangeMax;
                }
            }
            else
            {
                // Other target modes store the raw mouse position and ignore the mouse-down
                // offset.
                m_targetScreenCoord.m_fX = fMouseX;
                m_targetScreenCoord.m_fY = fMouseY;
            }
        }

        // -------------------------------------------
        private void ValueLocationInitialize()
        {
            //Setup default point A
            m_locationAxisValues = new PointPolar(0, 10,this);
        }

        // -------------------------------------------
        private void ValueTargetInitialize()
        {
            //Setup default point B
            m_pnTargetAxisValues = new PointPolar(0, 10,this);
        }

        // ------------------------------------------------------------
        private void SetPointAPolar(PointPolar pnNew)
        {
            // Disposes the old point only when a different instance replaces it, so assigning the
            // same object again keeps it usable.
            if (m_locationAxisValues != null && m_locationAxisValues != pnNew)
            {
                m_locationAxisValues.Dispose();
            }

            m_locationAxisValues = pnNew;

            if (m_locationAxisValues != null)
            {
                // Passes this annotation to the new point's Update. A null value restores the
                // default point, so the field is never left null after the setter.
                m_locationAxisValues.Update(this);
            }
            else
            {
                ValueLocationInitialize();
            }
        }

        // ------------------------------------------------------------
        private void SetPointBPolar(PointPolar pnNew)
        {
            if (m_pnTargetAxisValues != null && m_pnTargetAxisValues != pnNew)
            {
                // Same disposal rule as SetPointAPolar, applied to the target point.
                m_pnTargetAxisValues.Dispose();
            }

            m_pnTargetAxisValues = pnNew;

            if (m_pnTargetAxisValues != null)
            {
                // Passes this annotation to the new target point's Update. A null value restores
                // the default (0, 10).
                m_pnTargetAxisValues.Update(this);
            }
            else
            {
                ValueTargetInitialize();
            }
        }
        #endregion


        #region Members based on AnnotationRound
        // ------------------------------------------------------------------
        /// <summary>
        /// Raises the TargetChangedByMouse event.
        /// </summary>
        internal override void RaiseTargetChangedByMouse(ref Boolean bCancelRendering)
        {
            // The event args are built only when there are subscribers. Angle is passed in
            // radians, and the amplitude is passed as Radius.
            if (m_targetChangedByMouseHandler != null)
            {
                TargetChangedByMousePolarEventArgs e = new TargetChangedByMousePolarEventArgs();
                e.Annotation = this;
                e.Angle = m_pnTargetAxisValues.AngleRad;
                e.CancelRendering = bCancelRendering;
                e.Radius = m_pnTargetAxisValues.Amplitude;

                m_targetChangedByMouseHandler(this, e);
                // A handler can set CancelRendering. The value is written back through the ref
                // parameter so the caller can skip the redraw.
                bCancelRendering = e.CancelRendering;
            }
        }

        // ------------------------------------------------------------------
        /// <summary>
        /// Raises the LocationAxisValuesChangedByMouse event.
        /// </summary>
        internal override void RaiseLocationAxisValuesChangedByMouse(ref Boolean bCancelRendering)
        {
            // Mirrors RaiseTargetChangedByMouse, but reports the location point instead of the
            // target.
            if (m_locationAxisValuesChangedByMouseHandler != null)
            {
                LocationAxisValuesChangedByMousePolarEventArgs e = new LocationAxisValuesChangedByMousePolarEventArgs();
                e.Annotation = this;
                e.Angle = m_locationAxisValues.AngleRad;
                e.CancelRendering = bCancelRendering;
                e.Radius = m_locationAxisValues.Amplitude;

                m_locationAxisValuesChangedByMouseHandler(this, e);
                // The handler's cancel decision is returned to the caller through the ref
                // parameter.
                bCancelRendering = e.CancelRendering;
            }
        }



        // -------------------------------------------
        /// <summary>
        /// Annotation supports automatic sizing.
        /// </summary>
        internal override Boolean SupportsAutomaticSizing()
        {
            // Only the Automatic sizing mode counts as automatic sizing.
            if (m_sizing == AnnotationRoundSizing.Automatic)
                return true;
            else
                return false;
        }




        // -------------------------------------------
        protected override void HandleMouseOverResizeNib()
        {
            // Base handling runs first. After that, an automatic size is frozen into a fixed
            // screen size.
            base.HandleMouseOverResizeNib();

            //Ensure automatic sizing is change to screen coordinates
            if (m_sizing == AnnotationRoundSizing.Automatic)
            {
                //Measure size
                SizeFloat szMeasure = MeasureSize(-1.0, -1.0);
                // Stores the size currently shown as fixed screen dimensions, so a resize starts
                // from what the user sees rather than from zero.
                m_sizeScreenCoords.m_fWidth = szMeasure.Width;
                m_sizeScreenCoords.m_fHeight = szMeasure.Height;

                // From here on, sizing stays ScreenCoordinates. MeasureSize then returns the
                // stored size instead of measuring the text.
                m_sizing = AnnotationRoundSizing.ScreenCoordinates;
            }
        }
        #endregion









    }
























    // -------------------------------------------------------------
    // class AnnotationRound
    // -------------------------------------------------------------
    /// <summary>
    /// Annotation for round views (ViewPolar and ViewSmith).
    /// </summary>
    [TypeConverterAttribute(typeof(GeneralTypeConverter))]
    [Serializable()]
    [Description("Annotation for round views (ViewPolar and ViewSmith).")]
    public abstract partial class AnnotationRound : AnnotationBase
    {
        #region Fields ----------------------------------------------
        /// <summary>
        /// Sizing mode that decides how MeasureSize and GetSize compute the size. Any mode other
        /// than ScreenCoordinates or Automatic yields zero size.
        /// </summary>
        internal AnnotationRoundSizing m_sizing;

        /// <summary>
        /// Marked NonSerialized, so ResizedByMouse subscribers are not kept through serialization.
        /// </summary>
        [NonSerialized]
        private ResizedByMouseEventHandler m_resizedByMouseHandler;
        #endregion


        #region Protected abstract methods -----------------------
        /// <summary>
        /// Sets location from given screen coordinates.
        /// </summary>
        protected abstract void SetLocationFromAxisValues(PointFloat Coords);
        #endregion




        #region Constructor ------------------------------------------------

        // ------------------------------------------------------------
        /// <summary>
        /// Initializes a new instance of the AnnotationRound class.
        /// </summary>
        /// <param name="owner">Owner view.</param>
        public AnnotationRound(Views.ViewRound.ViewRoundBase owner)
            : base(owner)
        {
            // Runs after the AnnotationBase constructor, which has to provide
            // m_bOverrideDefaultValues for the flag to be set.
            Initialize();
        }

        // ------------------------------------------------------------
        /// <summary>
        /// Initializes a new instance of the AnnotationRound class.
        /// </summary>
        public AnnotationRound()
        {
            Initialize();
        }

        private void Initialize()
        {
            // Marks AutoSizePadding as overridden whenever the override array exists. Without the
            // array, nothing is set.
            if (m_bOverrideDefaultValues != null)
                m_bOverrideDefaultValues[(int)TextBoxOverride.AutoSizePadding] = true;
        }
        #endregion


        #region Override AnnotationBase Methods

        // -------------------------------------------
        internal override SizeFloat MeasureSize(double dSizeFactor, double dCircumferenceSegments)
        {
            // The zero default is returned for any sizing mode not handled below.
            SizeFloat szSize;

            szSize.Width = 0;
            szSize.Height = 0;

            if (m_sizing == AnnotationRoundSizing.ScreenCoordinates)
            {
                // In ScreenCoordinates mode, the stored size is returned unchanged and both
                // arguments are ignored.
                szSize.Width = m_sizeScreenCoords.m_fWidth;
                szSize.Height = m_sizeScreenCoords.m_fHeight;
            }
            else if (m_sizing == AnnotationRoundSizing.Automatic)
            {

                //If measured text size is empty, try to measure it once
                if (m_textStyle.m_bVisible && m_rectTextMeasured.IsEmpty && viewBase.m_getMeasuredStrSize != null)
                {
                    // The text is measured only when it is visible, the cached rectangle is empty
                    // and a measuring delegate exists. Later calls reuse m_rectTextMeasured until
                    // it is cleared.
                    m_rectTextMeasured = viewBase.m_getMeasuredStrSize(m_strText, m_textStyle.m_font);
                }

                //Valid text, calculate size
                if (m_style == AnnotationStyle.Triangle || m_style == AnnotationStyle.TriangleArrow)
                {
                    // Triangle styles take their size from MeasureTriangleSize instead of from
                    // plain padding.
                    MeasureTriangleSize(m_rectTextMeasured, ref szSize);
                }
                else
                {
                    //No special shape, ok :)
                    szSize.Width = m_rectTextMeasured.Width + (2 * m_iAutoSizePadding);
                    // Padding is added on both sides. For example, text 80×20 with padding 4 gives
                    // 88×28.
                    szSize.Height = m_rectTextMeasured.Height + (2 * m_iAutoSizePadding);
                }


                if (m_textStyle.m_shadow.m_style == TextShadowStyle.DropShadow)
                {
                    // A drop shadow grows the size by its offset: offset (3, 3) turns 88×28 into
                    // 91×31. A high-contrast shadow adds 2 in each direction instead.
                    szSize.Width += m_textStyle.m_shadow.m_offset.m_iX;
                    szSize.Height += m_textStyle.m_shadow.m_offset.m_iY;
                }
                else if (m_textStyle.m_shadow.m_style == TextShadowStyle.HighContrast)
                {
                    szSize.Width += 2;
                    szSize.Height += 2;
                }
            }



            return szSize;
        }

        // -------------------------------------------
        internal override SizeFloat GetSize()
        {
            // Follows MeasureSize. Here, though, measuring depends on viewBase.m_rd being non-null
            // rather than on the delegate or text visibility.
            SizeFloat szSize;

            szSize.Width = 0;
            szSize.Height = 0;

            if (m_sizing == AnnotationRoundSizing.ScreenCoordinates)
            {
                szSize.Width = m_sizeScreenCoords.m_fWidth;
                szSize.Height = m_sizeScreenCoords.m_fHeight;
            }
            else if (m_sizing == AnnotationRoundSizing.Automatic)
            {
                //If measured text size is empty, try to measure it once
                if (m_rectTextMeasured.IsEmpty && viewBase.m_rd != null)
                {
                    // Caches the measured text rectangle so later calls reuse it.
                    m_rectTextMeasured = viewBase.m_getMeasuredStrSize(m_strText, m_textStyle.m_font);
                }

                //Valid text, calculate size
                if (m_style == AnnotationStyle.Triangle || m_style == AnnotationStyle.TriangleArrow)
                {
                    // Triangle styles use the same helper as in MeasureSize.
                    MeasureTriangleSize(m_rectTextMeasured, ref szSize);
                }
                else
                {
                    //No special shape, ok :)
                    szSize.Width = m_rectTextMeasured.Width + (2 * m_iAutoSizePadding);
                    // Text size plus padding on both sides, with the same shadow adjustment below.
                    szSize.Height = m_rectTextMeasured.Height + (2 * m_iAutoSizePadding);
                }


                if (m_textStyle.m_shadow.m_style == TextShadowStyle.DropShadow)
                {
                    szSize.Width += m_textStyle.m_shadow.m_offset.m_iX;
                    szSize.Height += m_textStyle.m_shadow.m_offset.m_iY;
                }
                else if (m_textStyle.m_shadow.m_style == TextShadowStyle.HighContrast)
                {
                    szSize.Width += 2;
                    szSize.Height += 2;
                }
            }
            return szSize;
        }

        // -------------------------------------------
        internal override void PostRenderTextCalculations(PointFloat pnRenderLocation, PointFloat[] pnRenderLocationTarget,
                                                        SizeFloat szMeasure,
                                                        PointFloat pnLocationScreen,
                                                        PointFloat pnRenderCenter,
                                                        float fOldPaddingY, float fOldPaddingX, float fNewPaddingX, float fNewPaddingY,
                                                        Boolean bAutoSizeChanges = true)
        {
            // The angle and radius range values stay zero and are passed as they are into the
            // ResizedByMouse event args.
            double dAngleValueMin = 0;
            double dAngleValueMax = 0;
            double dRadiusValueMin = 0;
            double dRadiusValueMax = 0;

            Single fNewWidth = 0;
            Single fNewHeight = 0;

            //Axis value location grows the size to both directions
            if (m_locationCoordSystem == CoordinateSystem.AxisValues)
            {
                // For AxisValues locations, the paddings count twice. For example, width 100 with
                // fNewPaddingY 5 and fOldPaddingX 3 gives 116, while other modes give 108.
                fNewWidth = szMeasure.Width + fNewPaddingY * 2f + fOldPaddingX * 2f;
                fNewHeight = szMeasure.Height + fOldPaddingY * 2f + fNewPaddingX * 2f;
            }
            else
            {
                fNewWidth = szMeasure.Width + fNewPaddingY + fOldPaddingX;
                fNewHeight = szMeasure.Height + fOldPaddingY + fNewPaddingX;
            }

            if (fNewWidth < 0)
            {
                // A negative width or height is replaced by 10. Zero is kept.
                fNewWidth = 10;
            }

            if (fNewHeight < 0)
            {
                fNewHeight = 10;
            }


            // Starts uncancelled. Only a ResizedByMouse handler can change this.
            Boolean bCancelOperation = false;

            UInt32 uChanges = 0;

            // Only ScreenCoordinates sizing stores the new size and shifts the location. Automatic
            // sizing leaves the stored size alone, but the event is still raised.
            if (m_sizing == AnnotationRoundSizing.ScreenCoordinates)
            {
                m_sizeScreenCoords.m_fWidth = fNewWidth;
                m_sizeScreenCoords.m_fHeight = fNewHeight;

                //Offset of the location caused by the anchor, rotated by the annotation angle
                SharpDX.Vector2 vOffset;
                // The offset is weighted by the anchor. For example, anchor X 0.5 with
                // fOldPaddingX 4 and fNewPaddingY 6 gives 0.5×4 − 0.5×6 = −1.
                vOffset.X = m_pnAnchor.m_fX * fOldPaddingX - (1f - m_pnAnchor.m_fX) * fNewPaddingY;
                vOffset.Y = m_pnAnchor.m_fY * fNewPaddingX - (1f - m_pnAnchor.m_fY) * fOldPaddingY;

                // Degrees are converted to radians, and the offset is rotated by the negative
                // annotation angle. A 90-degree annotation therefore turns the offset by −π/2
                // around Z.
                SharpDX.Matrix mRotation = SharpDX.Matrix.RotationZ(-(float)(Math.PI * m_dAngle / 180.0));
                vOffset = SharpDX.Vector2.TransformCoordinate(vOffset, mRotation);

                if (m_locationCoordSystem == CoordinateSystem.ScreenCoordinates)
                {
                    // A screen-coordinate location becomes the render center plus the rotated
                    // offset.
                    m_pnLocationScreenCoords.m_fX = pnRenderCenter.X + vOffset.X;
                    m_pnLocationScreenCoords.m_fY = pnRenderCenter.Y + vOffset.Y;
                }
                else if (m_locationCoordSystem == CoordinateSystem.RelativeCoordinatesToTarget)
                {
                    // A relative location becomes the offset recorded at mouse down plus the
                    // rotated offset. AxisValues locations are not moved here.
                    m_pnLocationRelativeOffset.m_fX = m_pnLocationRelativeOffsetOnMouseDown.X + vOffset.X;
                    m_pnLocationRelativeOffset.m_fY = m_pnLocationRelativeOffsetOnMouseDown.Y + vOffset.Y;
                }
            }

            // The event args carry the new size after the padding and minimum-size rules, and the
            // measured size as the old size.
            if (m_resizedByMouseHandler != null)
            {
                
                AnnotationResizedByMouseRoundEventArgs e = new AnnotationResizedByMouseRoundEventArgs();
                e.AngleValueMax = dAngleValueMax;
                e.AngleValueMin = dAngleValueMin;
                e.Annotation = this;
                e.CancelRendering = bCancelOperation;
                e.NewSize = new SizeFloat(fNewWidth, fNewHeight);
                e.OldSize = szMeasure;
                e.RadiusValueMax = dRadiusValueMax;
                e.RadiusValueMin = dRadiusValueMin;

                m_resizedByMouseHandler(this, e);
                // A handler may cancel, and that decision controls the change flags below.
                bCancelOperation = e.CancelRendering;
            }

            if (bCancelOperation == true)
            {
                // Cancelling adds the DisableRender flag. The change notification is still sent
                // and the stored size keeps its new value.
                uChanges |= (UInt32)Events.ChartPropertyChanged.DisableRender;
            }


            // Sent on every call, whether or not the size was stored.
            OnPropertyChanged(this, this, uChanges, "");

        }


        // ------------------------------------------------------------------
        internal override Boolean Update(Events.UpdateArgs args)
        {
            // Adds nothing to AnnotationBase's update and returns its result.
            return base.Update(args);
        }

        #endregion
        #region Events and delegates ---------------------------------------------


        #region ResizedByMouse event ------------------------------------------------

        // ------------------------------------------------------------
        /// <summary>
        /// The delegate to use for handlers that receive the ResizedByMouse event.
        /// </summary>
        [Description("The delegate to use for handlers that receive the ResizedByMouse event.")]
        public delegate void ResizedByMouseEventHandler(
        object sender, AnnotationResizedByMouseRoundEventArgs e);

        // ------------------------------------------------------------
        /// <summary>
        /// Annotation has been resized by mouse.
        /// </summary>
        [Description("Annotation has been resized by mouse.")]
        public event ResizedByMouseEventHandler ResizedByMouse
        {
            // Lock-free subscription using the same CompareExchange retry loop as the polar
            // annotation's events.
            add
            {
                ResizedByMouseEventHandler resizedByMouseHandlerTemp = m_resizedByMouseHandler;
                ResizedByMouseEventHandler resizedByMouseHandlerNew;

                do
                {
                    resizedByMouseHandlerTemp = m_resizedByMouseHandler;
                    resizedByMouseHandlerNew = (ResizedByMouseEventHandler)System.Delegate.Combine(resizedByMouseHandlerTemp, value);
                }
                while (System.Threading.Interlocked.CompareExchange<ResizedByMouseEventHandler>(ref m_resizedByMouseHandler,
                            resizedByMouseHandlerNew, resizedByMouseHandlerTemp)
                                != resizedByMouseHandlerTemp);

            }
            remove
            {
                ResizedByMouseEventHandler resizedByMouseHandlerTemp = m_resizedByMouseHandler;
                ResizedByMouseEventHandler resizedByMouseHandlerNew;

                do
                {
                    resizedByMouseHandlerTemp = m_resizedByMouseHandler;
                    // Removing a handler that is not subscribed leaves the list unchanged.
                    resizedByMouseHandlerNew = (ResizedByMouseEventHandler)System.Delegate.Remove(resizedByMouseHandlerTemp, value);
                }
                while (System.Threading.Interlocked.CompareExchange<ResizedByMouseEventHandler>(
                    ref m_resizedByMouseHandler,
                        resizedByMouseHandlerNew, resizedByMouseHandlerTemp)
                            != resizedByMouseHandlerTemp);
            }
        }
        #endregion


        #region Public properties --------------------------------------------------


        #region Sizing ----------------------------


        // ------------------------------------------------------
        [DefaultValue(AnnotationRoundSizing.Automatic)]
        public AnnotationRoundSizing Sizing
        {
            get
            {
                return m_sizing;
            }
            set
            {
                // Stored without validation. The next MeasureSize or GetSize call uses the new
                // mode.
                m_sizing = value;

                OnPropertyChanged(this, this, 0u, "");
            }
        }
        #endregion


        #endregion
        #endregion
    }
}
