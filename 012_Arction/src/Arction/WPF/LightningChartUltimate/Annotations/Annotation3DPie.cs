/*
 * Implements the 3D annotation for ViewPie3D. Its location is either stored screen coordinates or
 * the projected target plus a relative offset. Its target is either axis values projected through
 * the owner view or a screen point. Dragging an axis-value target picks the pie slice under the
 * cursor, or else intersects the mouse ray with a plane through the old target, and the mouse
 * wheel pushes the target along the mouse ray by WheelChangeStep. The crosshair is three lines
 * through the target, each spanning the view's dimensions along one axis, projected to screen and
 * rendered.
 */
using System;
using System.Windows;
using Arction.Wpf.Charting.TypeConverters;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.Views.View3D;
using SharpDX;
using A;
using Arction.Wpf.Charting.Views.ViewPie3D;
using System.Windows.Input;
using System.Windows.Media.Media3D;
using System.ComponentModel;
using System.Windows.Controls;

namespace Arction.Wpf.Charting.Annotations
{
    /// <summary>
    /// Annotation for 3D views.
    /// </summary>
    [TypeConverter(typeof(GeneralTypeConverter))]
    [Description("Annotation for 3D views.")]
    [Serializable]
    public partial class Annotation3DPie : Annotation3DBase
    {
        /// <summary>
        /// Field copy of LocationCoordinateSystem; the base class also sets it to ScreenCoordinates
        /// when the box is dragged or resized.
        /// </summary>
        internal CoordinateSystem3DPie m_locationCoordSystem;

        [NonSerialized]
        internal RenderedLines m_ptsaCrosshair;

        [NonSerialized]
        private Vector3 m_v3MouseDir;

        [NonSerialized]
        private Plane m_targetPlane;

        #region Dependency Properties
        public static readonly DependencyProperty LocationCoordinateSystemProperty =
        DependencyProperty.Register("LocationCoordinateSystem", typeof(CoordinateSystem3DPie), typeof(Annotation3DPie), new PropertyMetadata(CoordinateSystem3DPie.ScreenCoordinates, new PropertyChangedCallback(LocationCoordinateSystemChanged)));
        #endregion

        public Annotation3DPie()
        {
        }

        /// <summary>
        /// By the time this body runs, Construct has already run through the base constructor;
        /// m_view is then set to the pie view.
        /// </summary>
        public Annotation3DPie(ViewPie3D owner)
            : base(owner)
        {
            m_view = owner;
        }

        #region Construct
        protected override void Construct()
        {
            base.Construct();
            // Depends on the line style that base.Construct created; the crosshair becomes yellow
            // with alpha 150.
            this.m_lineStyleTargetCrosshair.m_color = System.Drawing.Color.FromArgb(150, System.Drawing.Color.Yellow);
        }
        #endregion

        #region Property Dependency changed

        /// <summary>
        /// Uses the same early-return pattern as the base class callbacks.
        /// </summary>
        internal static void LocationCoordinateSystemChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Annotation3DPie annotation = (Annotation3DPie)d;
            CoordinateSystem3DPie val = (CoordinateSystem3DPie)e.NewValue;
            if (annotation.m_locationCoordSystem == val)
                return;
            annotation.m_locationCoordSystem = val;
            annotation.NotifyChanged(eChildNodeProperties.None);
        }

        #endregion

        /// <summary>
        /// Gets owner view.
        /// </summary>
        [Browsable(false)]
        [Description("Gets owner view.")]
        public ViewPie3D OwnerView
        {
            // Null when the owner view is not a ViewPie3D.
            get { return m_ownerView as ViewPie3D; }
        }

        /// <summary>
        /// Gets or sets location coordinate system. This is a dependency property.
        /// </summary>
        [Description("Gets or sets location coordinate system. This is a dependency property."), DefaultValue(CoordinateSystem3DPie.ScreenCoordinates)]
        public CoordinateSystem3DPie LocationCoordinateSystem
        {
            get { return (CoordinateSystem3DPie)GetValue(LocationCoordinateSystemProperty); }
            set { SetValue(LocationCoordinateSystemProperty, value); }
        }

        #region Virtual Methods for working with mouse events

        /// <summary>
        /// Both arguments are ignored. Axis-value targets are projected through the owner view, or
        /// give (0,0) when there is no owner; any other target system returns the stored screen
        /// point.
        /// </summary>
        internal override PointFloat CalcTargetLocation(double xVal, double yVal)
        {
            if (m_targetCoordSystem == AnnotationTargetCoordinates.AxisValues)
            {
                if (m_ownerView == null)
                    return new PointFloat(0, 0);

                //Calculate axis values to view.
                Vector2 ptRet = m_ownerView.B3D_CalculateScreenCoordsFrom3DValues(new Vector3((float)this.m_pnTargetAxisValues.X, (float)this.m_pnTargetAxisValues.Y, (float)this.m_pnTargetAxisValues.Z));
                return new PointFloat(ptRet.X, ptRet.Y);
            }
            else
                return new PointFloat(m_targetScreenCoord.m_fX, m_targetScreenCoord.m_fY);
        }

        internal override PointFloat CalcLocation(double xVal, double yVal)
        {
            PointFloat ret = new PointFloat();
            ret.X = 0;
            ret.Y = 0;
            // Example for the relative case: a target projected to (200,150) with offset (30,-40)
            // gives (230,110). Any other coordinate system yields (0,0).
            if (m_locationCoordSystem == CoordinateSystem3DPie.ScreenCoordinates)
            {
                ret.X = m_pnLocationScreenCoords.m_fX;
                ret.Y = m_pnLocationScreenCoords.m_fY;
            }
            else if (m_locationCoordSystem == CoordinateSystem3DPie.RelativeCoordinatesToTarget)
            {
                ret = CalcTargetLocation(-1, -1);
                ret.X += m_pnLocationRelativeOffset.X;
                ret.Y += m_pnLocationRelativeOffset.Y;
            }
            return ret;
        }

        internal override void B3D_AddCrosshairToViewRenderer()
        {
            float x, y, z;
            x = (float)this.m_pnTargetAxisValues.m_dX;
            y = (float)this.m_pnTargetAxisValues.m_dY;
            z = (float)this.m_pnTargetAxisValues.m_dZ;

            // Expects the owner view to be a ViewPie3D. The crosshair box is the view's dimensions
            // centred on the origin, so each bound is half a dimension.
            var data = this.m_ownerView as ViewPie3D;
            float cL, cR, cB, cT, cZn, cZf;
            cL = -data.m_dimensions.m_fX / 2f;
            cR = data.m_dimensions.m_fX / 2f;
            cB = -data.m_dimensions.m_fY / 2f;
            cT = data.m_dimensions.m_fY / 2f;
            cZn = -data.m_dimensions.m_fZ / 2f;
            cZf = data.m_dimensions.m_fZ / 2f;

            // Three point pairs, each keeping two of the target's coordinates and running the
            // third from one box face to the opposite face, e.g. X from cL to cR at the target's Y
            // and Z.
            Vector3[] dirs = new Vector3[]
            {  
                new Vector3(cL,y,z),
                new Vector3(cR,y,z),
                new Vector3(x,cB,z),
                new Vector3(x,cT,z),
                new Vector3(x,y,cZn),
                new Vector3(x,y,cZf),
            };

            int iDimResult = dirs.Length;
            PointFloat[] ptCoords = new PointFloat[iDimResult];
            for (int i = 0; i < iDimResult; i++)
            {
                Vector2 ptCoord = data.B3D_CalculateScreenCoordsFrom3DValues(dirs[i]);
                ptCoords[i] = new PointFloat(ptCoord.X, ptCoord.Y);
            }
            this.m_ptsaCrosshair = data.m_chart.m_rd.RenderLines(ptCoords, true, this.m_lineStyleTargetCrosshair, false, false);
        }

        #region Mouse Handling
        /// <summary>
        /// Screen-coordinate targets simply follow the mouse. Axis-value targets require the owner
        /// view to be a ViewPie3D.
        /// </summary>
        protected override void MoveTargetLocationByMouse(float fMouseX, float fMouseY, PointFloat vMouseDownFromTargetRenderCenter)
        {
            if (m_targetCoordSystem == AnnotationTargetCoordinates.AxisValues)
            {
                ViewPie3D vw = m_ownerView as ViewPie3D;
                Vector3 oldTarg = new Vector3((float)this.m_pnTargetAxisValues.m_dX, (float)this.m_pnTargetAxisValues.m_dY, (float)this.m_pnTargetAxisValues.m_dZ);
                
                // The pie view is made the chart's active view before the mouse ray is computed.
                vw.m_chart.m_activeView = vw.m_chart.m_viewPie3D;
                SharpDX.Ray ray = vw.m_chart.B3D_CalculateMouseCoordsTo3D(new Vector2(fMouseX, fMouseY));

                var newTargMouse = vw.GetObjectUnderMouse((int)fMouseX, (int)fMouseY, MouseButton.Left, false, ray);
                if (newTargMouse != null)
                {
                    // Any object that is hit is treated as a PieSlice, and the target snaps to the
                    // point where the ray met it.
                    var slice = (PieSlice)newTargMouse;

                    m_pnTargetAxisValues.m_dX = slice.m_mouseCollisionPoint.X;
                    m_pnTargetAxisValues.m_dY = slice.m_mouseCollisionPoint.Y;
                    m_pnTargetAxisValues.m_dZ = slice.m_mouseCollisionPoint.Z;
                    m_pnTargetAxisValues.OnPanelSizeChanged();
                }
                else
                {
                    // When no slice is hit, the ray is intersected with a plane through the old
                    // target whose normal points from the camera toward it. When there is no
                    // intersection the target stays where it was.
                    Vector3 valueLine = oldTarg - vw.m_camera.Position;

                    //Calculate 3D values from screen coords.
                    m_targetPlane = new Plane(oldTarg, valueLine);

                    SharpDX.Vector3 newTargetPos;
                    if (m_targetPlane.Intersects(ref ray, out newTargetPos))
                    {
                        m_pnTargetAxisValues.m_dX = newTargetPos.X;
                        m_pnTargetAxisValues.m_dY = newTargetPos.Y;
                        m_pnTargetAxisValues.m_dZ = newTargetPos.Z;
                        m_pnTargetAxisValues.OnPanelSizeChanged();
                    }
                }
            }
            else
            {
                m_targetScreenCoord.m_fX = fMouseX;
                m_targetScreenCoord.m_fY = fMouseY;
                m_targetScreenCoord.OnPanelSizeChanged();
            }
        }

        /// <summary>
        /// Only wheel scrolling is handled, and only the sign of change counts: 120 or 0 give
        /// +m_fWheelChangeStep, while -120 gives -m_fWheelChangeStep.
        /// </summary>
        protected override void HandleMouseWheelStateChanged(int change, MouseEventType eventType)
        {
            if (eventType == MouseEventType.WheelScrolled)
            {
                m_fWheelChange = change < 0 ? -m_fWheelChangeStep : m_fWheelChangeStep;
                this.ApplyWheelChangeOnTarget();
            }
        }

        /// <summary>
        /// Builds the ray from the last stored mouse position. Example: with step 1, a forward
        /// notch and a ray direction normalized to (0,0,1), the target moves +1 in Z; a backward
        /// notch moves it -1.
        /// </summary>
        protected override void ApplyWheelChangeOnTarget()
        {
            var vw = (m_ownerView as ViewPie3D);

            //Move the target along the mouse ray.
            var ray = vw.m_chart.B3D_CalculateMouseCoordsTo3D(new Vector2(m_iMouseX, m_iMouseY));
            m_v3MouseDir.X = ray.Direction.X;
            m_v3MouseDir.Y = ray.Direction.Y;
            m_v3MouseDir.Z = ray.Direction.Z;
            m_v3MouseDir.Normalize();
            this.m_pnTargetAxisValues.m_dX += m_v3MouseDir.X * m_fWheelChange;
            this.m_pnTargetAxisValues.m_dY += m_v3MouseDir.Y * m_fWheelChange;
            this.m_pnTargetAxisValues.m_dZ += m_v3MouseDir.Z * m_fWheelChange;
            this.m_pnTargetAxisValues.OnPanelSizeChanged();
            this.ChildPropertyChanged(this, this, eChildNodeProperties.None, string.Empty);
        }
        #endregion

        #region SetSubNodeOwners
        /// <summary>
        /// When the base call reports a change, it has already set the first m_abAnimated flag or
        /// allocated the array. Repeating the step here means a newly allocated array also gets its
        /// first flag set.
        /// </summary>
        public override bool SetSubNodeOwners(IChartNode ownerNode)
        {
            bool bChanged = base.SetSubNodeOwners(ownerNode);
            if (bChanged)
            {
                if (m_abAnimated != null)
                    m_abAnimated[0] = true;
                else
                    m_abAnimated = new bool[2];
            }
            return bChanged;
        }
        #endregion
        #endregion
    }
}
