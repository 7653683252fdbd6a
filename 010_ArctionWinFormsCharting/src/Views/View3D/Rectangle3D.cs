using Arction.Licensing;
using Arction.RenderingDefinitions;
using Arction.WinForms.Charting;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.Views.View3D;
using SharpDX;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.Serialization;
using System.Windows.Forms;

namespace Arction.WinForms.Charting.Views.View3D
{
    /// <summary>
    /// Rectangle in 3D.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(TypeConverters.GeneralTypeConverter))]
    [Description("Rectangle in 3D.")]
    public partial class Rectangle3D : HighlightingItemBase
    {
        /// <summary>The chart, which holds the renderer and the mouse position (written for this build from its uses).</summary>
        internal LightningChartUltimate RenderingEngine
        {
            get { return O; }
        }

        #region properties

        internal PointDoubleXYZ m_center;

        /// <summary>
        /// Center of rectangle.
        /// </summary>
        [Description("Center of rectangle.")]
        public PointDoubleXYZ Center
        {
            get { return m_center; }
            set
            { SetProperty_center(value); PropertyWasChanged(this, this, 0, ""); }
        }

        internal PointDoubleXYZ m_rotation;

        /// <summary>
        /// Rotation of rectangle.
        /// </summary>
        [Description("Rotation of rectangle.")]
        public PointDoubleXYZ Rotation
        {
            get { return m_rotation; }
            set
            { SetProperty_rotation(value); PropertyWasChanged(this, this, 0, ""); }
        }

        internal RectangleFill m_rectangleFill;

        /// <summary>
        /// Rectangle fill.
        /// </summary>
        [Description("Rectangle fill.")]
        public RectangleFill Fill
        {
            get { return m_rectangleFill; }
            set
            { SetProperty_rectangleFill(value); PropertyWasChanged(this, this, 0, ""); }
        }

        internal SizeDoubleXY m_size;

        /// <summary>
        /// Rectangle size.
        /// </summary>
        [Description("Rectangle size.")]
        public SizeDoubleXY Size
        {
            get { return m_size; }
            set
            { SetProperty_size(value); PropertyWasChanged(this, this, 0, ""); }
        }

        internal Axis3DBinding m_xAxisBinding = Axis3DBinding.Primary;

        /// <summary>
        /// X axis binding.
        /// </summary>
        [DefaultValue(Axis3DBinding.Primary)]
        [Description("X axis binding.")]
        public Axis3DBinding XAxisBinding
        {
            get { return m_xAxisBinding; }
            set
            { SetProperty_xAxisBinding(value); PropertyWasChanged(this, this, 96, ""); }
        }

        internal Axis3DBinding m_yAxisBinding = Axis3DBinding.Primary;

        /// <summary>
        /// Y axis binding.
        /// </summary>
        [Description("Y axis binding.")]
        [DefaultValue(Axis3DBinding.Primary)]
        public Axis3DBinding YAxisBinding
        {
            get { return m_yAxisBinding; }
            set
            { SetProperty_yAxisBinding(value); PropertyWasChanged(this, this, 4192, ""); }
        }

        internal Axis3DBinding m_zAxisBinding = Axis3DBinding.Primary;

        /// <summary>
        /// Z axis binding.
        /// </summary>
        [DefaultValue(Axis3DBinding.Primary)]
        [Description("Z axis binding.")]
        public Axis3DBinding ZAxisBinding
        {
            get { return m_zAxisBinding; }
            set
            { SetProperty_zAxisBinding(value); PropertyWasChanged(this, this, 96, ""); }
        }

        /// <summary>
        /// Visible.
        /// </summary>		
        [Description("Visible.")]
        [DefaultValue(true)]
        public bool Visible
        { get { return m_bVisible; } set { m_bVisible = value; PropertyWasChanged(this, this, 0, ""); } }

        #endregion properties

        #region internals

        [NonSerialized]
        internal Axis3DBase XAxis3D;

        [NonSerialized]
        internal Axis3DBase YAxis3D;

        [NonSerialized]
        internal Axis3DBase ZAxis3D;

        [NonSerialized]
        internal Arction.RenderingEngine.DrawData m_drawDataBuffer_ref = null;

        [NonSerialized]
        internal Matrix m_transformation = Matrix.Identity;

        [NonSerialized]
        internal bool m_bNeedRecreateDrawData = true;

        #endregion internals

        #region data

        [NonSerialized]
        private Vector3[] m_VertexPositions_local = new Vector3[0];

        [NonSerialized]
        private Vector3[] m_VertexPositions_world = new Vector3[0];

        /// <summary>The rectangle's corners in world coordinates (its last built vertices) are added to the list, for the view's camera fit.</summary>
        internal void HSD(ref System.Collections.Generic.List<Vector3> corners)
        {
            corners.AddRange(m_VertexPositions_world);
        }

        internal void UpdatePolygon3DMousePoints_internal()
        {
            // Without draw data there is no geometry, so the mouse vertex arrays stay as they are.
            if (m_drawDataBuffer_ref == null)
            {
                return;
            }

            if (RenderingEngine == null || RenderingEngine.m_rd == null)
            {
                return;
            }

            RenderingEngine.m_rd.UpdatePolygon3DMousePoints(m_drawDataBuffer_ref, ref m_transformation, ref m_VertexPositions_local, ref m_VertexPositions_world);
        }

        #endregion data

        #region constructor

        /// <summary>
        /// Constructor.
        /// </summary>
        public Rectangle3D()
        {
            m_xAxisBinding = Axis3DBinding.Primary;
            m_yAxisBinding = Axis3DBinding.Primary;
            m_zAxisBinding = Axis3DBinding.Primary;

            Construct();
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="owner"></param>
        public Rectangle3D(View3D owner)
          : base(owner)
        {
            m_xAxisBinding = Axis3DBinding.Primary;
            m_yAxisBinding = Axis3DBinding.Primary;
            m_zAxisBinding = Axis3DBinding.Primary;

            Construct();
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="owner"></param>
        public Rectangle3D(View3D owner, Axis3DBinding xAxis, Axis3DBinding yAxis, Axis3DBinding zAxis)
          : base(owner)
        {
            m_xAxisBinding = xAxis;
            m_yAxisBinding = yAxis;
            m_zAxisBinding = zAxis;

            Construct();
        }

        /// <summary>
        /// Constructor to initialize all members.
        /// </summary>
        protected virtual void Construct()
        {
            Init_center();
            Init_rotation();
            Init_rectangleFill();
            Init_size();
        }

        /// <summary>
        /// Disposes all resources used by rectangle.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Only managed children are disposed when disposing. The references are cleared in
                // both cases; m_rectangleFill is not set to null.
                if (m_rotation != null)
                    m_rotation.Dispose();
                if (m_center != null)
                    m_center.Dispose();
                if (m_size != null)
                    m_size.Dispose();
                if (m_rectangleFill != null)
                    m_rectangleFill.Dispose();
            }

            m_rotation = null;
            m_center = null;
            m_size = null;

            base.Dispose(disposing);
        }

        /// <summary>
        /// Initialize center.
        /// </summary>
        void Init_center()
        {
            m_center = new PointDoubleXYZ(this, 0, 0, 0);
        }

        /// <summary>
        /// Initialize rotation.
        /// </summary>
        void Init_rotation()
        {
            m_rotation = new PointDoubleXYZ(this, 0, 0, 0);
        }

        /// <summary>
        /// Initialize rectangleFill.
        /// </summary>
        void Init_rectangleFill()
        {
            m_rectangleFill = new RectangleFill(this);
        }

        /// <summary>
        /// Initialize size.
        /// </summary>
        void Init_size()
        {
            m_size = new SizeDoubleXY(this, 10, 10);
        }

        /// <summary>
        /// Sets property value.
        /// </summary>
        /// <param name="center"></param>
        void SetProperty_center(PointDoubleXYZ center)
        {
            // Assigning null does not leave the property empty: a new default instance at (0, 0,
            // 0) is created instead. The same applies to Rotation.
            m_center = center;
            if (m_center != null)
                m_center.AttachTo(this);
            else
                Init_center();
        }

        /// <summary>
        /// Sets property value.
        /// </summary>
        /// <param name="rotation"></param>
        void SetProperty_rotation(PointDoubleXYZ rotation)
        {
            m_rotation = rotation;
            if (m_rotation != null)
                m_rotation.AttachTo(this);
            else
                Init_rotation();
        }

        /// <summary>
        /// Sets property value.
        /// </summary>
        /// <param name="rectangleFill"></param>
        void SetProperty_rectangleFill(RectangleFill rectangleFill)
        {
            // Assigning null replaces the fill with a new default RectangleFill. A new fill always
            // requires the draw data to be rebuilt.
            m_rectangleFill = rectangleFill;
            if (m_rectangleFill != null)
                m_rectangleFill.AttachTo(this);
            else
                Init_rectangleFill();

            m_bNeedRecreateDrawData = true;
        }

        void SetProperty_size(SizeDoubleXY size)
        {
            // Assigning null restores the default size of 10 x 10. A size change always requires
            // the draw data to be rebuilt.
            m_size = size;
            if (m_size != null)
                m_size.AttachTo(this);
            else
                Init_size();

            //needs rectangle drawing refresh
            m_bNeedRecreateDrawData = true;
        }

        void SetProperty_xAxisBinding(Axis3DBinding xAxisBinding)
        {
            m_xAxisBinding = xAxisBinding;

            // The binding value is always stored. The axis reference is resolved only once the
            // rectangle has a View3D owner; otherwise Init_XYZAxisBindings resolves it later.
            View3D view3d = (this.ChartNodeOwner as View3D);
            if (view3d == null)
                return;

            //set x axis internal
            if (m_xAxisBinding == Axis3DBinding.Primary)
                XAxis3D = view3d.m_XAxisPrimary3D;
            else
                XAxis3D = view3d.m_XAxisSecondary3D;
        }

        void SetProperty_yAxisBinding(Axis3DBinding yAxisBinding)
        {
            m_yAxisBinding = yAxisBinding;

            View3D view3d = (this.ChartNodeOwner as View3D);
            if (view3d == null)
                return;

            //set y axis internal
            if (m_yAxisBinding == Axis3DBinding.Primary)
                YAxis3D = view3d.m_YAxisPrimary3D;
            else
                YAxis3D = view3d.m_YAxisSecondary3D;
        }

        void SetProperty_zAxisBinding(Axis3DBinding zAxisBinding)
        {
            m_zAxisBinding = zAxisBinding;

            View3D view3d = (this.ChartNodeOwner as View3D);
            if (view3d == null)
                return;

            //set z axis internal
            if (m_zAxisBinding == Axis3DBinding.Primary)
                ZAxis3D = view3d.m_ZAxisPrimary3D;
            else
                ZAxis3D = view3d.m_ZAxisSecondary3D;
        }

        public virtual void FreeDrawData()
        {
            //If rectangle is not added to chart, then app is not started yet.
            View3D view3d = (this.ChartNodeOwner as View3D);
            // Without a rendering device there is no draw data to free, so the method returns
            // early and the flag is left as it is.
            if (view3d == null || view3d.RenderingEngine == null || view3d.RenderingEngine.m_rd == null)
                return;

            //free drawdata
            Arction.RenderingEngine.DrawData.DisposeAndNull(ref m_drawDataBuffer_ref);
            // Freed draw data has to be rebuilt before the next draw.
            m_bNeedRecreateDrawData = true;

            //free image drawdata
            if (0 <= m_rectangleFill.image_drawdata)
            {
                RenderingEngine.FreeImageData(ref m_rectangleFill.image_drawdata);
            }
        }

        /// <summary>
        /// Creates rectangle draw data.
        /// </summary>
        internal void CreateDrawData()
        {
            //If rectangle is not added to chart, then app is not started yet.
            View3D view3d = (this.ChartNodeOwner as View3D);
            if (view3d == null || view3d.RenderingEngine == null || view3d.RenderingEngine.m_rd == null)
                return;

            //XAxis3D, Y, Z are not initialized yet
            if (XAxis3D == null || YAxis3D == null || ZAxis3D == null)
            {
                //initialize
                Init_XYZAxisBindings();
            }

            //free draw data
            Arction.RenderingEngine.DrawData.DisposeAndNull(ref m_drawDataBuffer_ref);

            //make rectangle geometry
            //rectangle is built from planes on XoZ plane i.e. Y = 0.
            //initial rectangle surface orientation i.e. normal is has all upwards i.e. y=1
            view3d.RenderingEngine.m_rd.MakeRectangleDrawData3D(
                 m_size.m_dWidth
               , m_size.m_dHeight
               //fill
               , m_rectangleFill.m_btImageAlpha
               , m_rectangleFill.m_bUseImage
               , m_rectangleFill.m_enumLayout == FillLayout.Stretch ? BitmapFillLayout.FillUniformlyWithStretch : BitmapFillLayout.Tile
               , m_rectangleFill.m_iImageWidth
               , m_rectangleFill.m_iImageHeight
               , m_rectangleFill.m_image
               , m_rectangleFill.m_iTileCountWidth
               , m_rectangleFill.m_iTileCountHeight

               //material
               , m_rectangleFill.m_material.uiMaterialID
               , view3d.m_camera.ViewFrustum_left_bottom_near_point
               , ref m_rectangleFill.image_drawdata
               , ref m_drawDataBuffer_ref
               );

            // This is cleared only after the buffer has been built. The early return above leaves
            // the flag set, so the build is tried again later.
            m_bNeedRecreateDrawData = false;
        }

        /// <summary>
        /// Update transformation matrix after center and rotation is updated.
        /// </summary>
        internal void UpdateTransformationMatrix(View3D view3d)
        {
            Matrix m_rotation_matrix =
                Matrix.RotationYawPitchRoll(
                (float)(Math.PI * m_rotation.Y / 180d),
                (float)(Math.PI * m_rotation.X / 180d),
                (float)(Math.PI * m_rotation.Z / 180d));

            //translation to right position
            float worldPosX = (float)XAxis3D.transformCoordFromAxisToWorldPos(m_center.X, view3d.m_dimensions.m_fX);
            float worldPosY = (float)YAxis3D.transformCoordFromAxisToWorldPos(m_center.Y, view3d.m_dimensions.m_fY);
            float worldPosZ = (float)ZAxis3D.transformCoordFromAxisToWorldPos(m_center.Z, view3d.m_dimensions.m_fZ);
            Matrix m_center_matrix = Matrix.Translation(worldPosX, worldPosY, worldPosZ);

            Matrix m_scaling = Matrix.Scaling(1f, 1f, 1f);

            // The order is scale, then rotate about the local origin, then translate to the
            // center. Rotating after the translation would swing the rectangle around the world
            // origin instead of its own center.
            m_transformation = m_scaling * m_rotation_matrix * m_center_matrix;

            // The mouse points depend on m_transformation, so they are refreshed only after the
            // new matrix has been stored.
            UpdatePolygon3DMousePoints_internal();
        }

        void Init_XYZAxisBindings()
        {
            // ChartNodeOwner is cast with "as"; an owner that is not a View3D would make view3d
            // null here.
            if (ChartNodeOwner == null)
                return;

            View3D view3d = (this.ChartNodeOwner as View3D);
            if (m_xAxisBinding == Axis3DBinding.Primary)
                XAxis3D = view3d.m_XAxisPrimary3D;
            else
                XAxis3D = view3d.m_XAxisSecondary3D;

            if (m_yAxisBinding == Axis3DBinding.Primary)
                YAxis3D = view3d.m_YAxisPrimary3D;
            else
                YAxis3D = view3d.m_YAxisSecondary3D;

            if (m_zAxisBinding == Axis3DBinding.Primary)
                ZAxis3D = view3d.m_ZAxisPrimary3D;
            else
                ZAxis3D = view3d.m_ZAxisSecondary3D;

        }

        [System.Runtime.Serialization.OnDeserialized()]
        protected void OnDeserialized(StreamingContext context)
        {
            //free memory allocated in previous.
            m_VertexPositions_local = new Vector3[0];
            m_VertexPositions_world = new Vector3[0];
            m_transformation = Matrix.Identity;
            m_bNeedRecreateDrawData = true;
        }

        #endregion constructor

        #region event handling

        internal override void PropertyWasChanged(object sender, object objSource, uint dirty, string sInfoFromTo)
        {
            // Only a change coming from the Size child forces the geometry to be rebuilt. Changes
            // to the center or rotation are handled by the transformation matrix instead.
            if (objSource == m_size)
            {
                m_bNeedRecreateDrawData = true;
            }
            base.PropertyWasChanged(sender, objSource, dirty, sInfoFromTo);
        }

        /// <summary>A change reported by a part (its ChartNode.WEC) goes to PropertyWasChanged.</summary>
        internal override void WEC(object sender, object item, uint flags = 0u, string name = "")
        {
            PropertyWasChanged(sender, item, flags, name);
        }
        #endregion event handling

        #region attach / detach

        internal override bool AttachTo(IChartNode owner)
        {
            // The draw data must be rebuilt only when the base attach succeeded. The children are
            // attached either way, and any of them succeeding makes the result true.
            bool attach = base.AttachTo(owner);
            if (attach)
                m_bNeedRecreateDrawData = true;

            if (m_center != null)
                attach |= m_center.AttachTo(this);
            if (m_rotation != null)
                attach |= m_rotation.AttachTo(this);
            if (m_rectangleFill != null)
                attach |= m_rectangleFill.AttachTo(this);
            if (m_size != null)
                attach |= m_size.AttachTo(this);

            // The axes are resolved after attaching because they depend on the owning View3D.
            Init_XYZAxisBindings();

            return attach;
        }

        #endregion attach / detach

        #region mouse & other user interaction
        /// <summary>
        /// Informs if mouse is over the drawData.
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="useDIP"></param>
        /// <returns></returns>
        public override bool IsMouseOver(int x, int y, bool useDIP = false)
        {
            //check
            if (RenderingEngine == null || !m_bMouseInteraction || RenderingEngine.D3dDevice == null)
                return false;


            //If the x and y coordinates are provided in DIP (Direct Independent Pixels),
            //they must be converted to normal device pixel values.
            if (useDIP)
                MouseItemBase.CoordsFromDIPToPix(ref x, ref y);

            // The ray is built from the device-pixel coordinates, after any DIP conversion above.
            Ray ray = RenderingEngine.D3dDevice.GetRayFrom2DPoint(new Vector2(x, y));
            float tMin = 0; //stores distance to point on surface
            return IsMouseOver_hittest(x, y, ray, out tMin);
        }

        internal bool IsMouseOver_hittest(int x, int y, Ray ray, out float tMin)
        {
            //By default Raycast returns no tMin value.
            tMin = float.MaxValue;

            // No hit is possible before the draw data exists.
            if (m_drawDataBuffer_ref == null)
                return false;

            if (!m_bMouseInteraction)
                return false;

            //check if surface is visible
            return ExtensionsClass.IsVisible(RenderingEngine, false)
                && RenderingEngine.m_rd != null
                && RenderingEngine.m_rd.IsMouseOverDrawData(m_drawDataBuffer_ref, x, y, ray, m_VertexPositions_local, m_VertexPositions_world, out tMin, true);
        }

        /// <summary>
        /// Handle mouse events, using ray.
        /// </summary>
        /// <summary>A mouse event with the mouse's world ray (tested against the rectangle), under the 3D view's name.</summary>
        internal override bool HandleMouseEvent(MouseEventArgs e, MouseEventType eventType, Ray ray, MouseCoordinateSpace space)
        {
            return HandleMouse_build_and_test_ray(e, eventType, ray, ItemMouseCopy.Auto);
        }

        internal virtual bool HandleMouse_build_and_test_ray(MouseEventArgs e, MouseEventType eventType, Ray ray, ItemMouseCopy itemMouseCopy)
        {
            // With interaction turned off the state is forced to Idle, so any highlight is
            // cleared.
            if (!m_bMouseInteraction)
            {
                MouseState = MouseItemBase.ObjectMouseState.Idle;
                return false;
            }

            if (this.ChartNodeOwner == null || RenderingEngine == null || RenderingEngine.m_rd == null)
                return false;

            m_mouseEventArgs = e;
            m_mouseEventType = eventType;

            //current mouse position
            int x = RenderingEngine.CanvasContainerMouseCoordX;
            int y = RenderingEngine.CanvasContainerMouseCoordY;

            Changed_by_MouseState_in_HandleMouse = false;

            //store previous and set current
            if (eventType == MouseEventType.MouseMove)
            {
                //store existing mouse position only if this was MouseMove
                m_iLastMouseX = x;
                m_iLastMouseY = y;
            }
            else
            {
                //otherwise use existing mouse pos
                m_iLastMouseX = m_iMouseX;
                m_iLastMouseY = m_iMouseY;
            }
            m_iMouseX = x;
            m_iMouseY = y;

            //store state
            PreviousMouseState = MouseState;

            // Over and NotOver force the result without a ray test. Auto runs the actual hit test.
            if (itemMouseCopy == ItemMouseCopy.Over)
            {
                m_bMouseHit = true;
            }

            if (itemMouseCopy == ItemMouseCopy.NotOver)
            {
                m_bMouseHit = false;
            }

            //Supported low level mouse hit test.
            if (itemMouseCopy == ItemMouseCopy.Auto)
            {
                float tMin = 0; //stores distance to point if hit
                m_bMouseHit = IsMouseOver_hittest(m_iMouseX, m_iMouseY, ray, out tMin);
            }

            //handle based on hit test
            if (m_bMouseHit)
            {
                HandleMouseOver();
            }
            else
            {
                HandleMouseNotOver();
            }

            //mouse state has changed - redraw
            Changed_by_MouseState_in_HandleMouse |= !(PreviousMouseState == MouseState);

            // True only when the mouse state changed, meaning the caller should redraw.
            return MouseState != PreviousMouseState;
        }


        /// <summary>
        /// Adds nothing when the owner is not a View3D.
        /// </summary>
        internal void GetWorldSpaceVertices<T>(ref T lineList) where T : IList<Vector3>
        {
            View3D view3D = this.ChartNodeOwner as View3D;

            if (view3D != null)
            {
                float width = (float)(m_size.Width / 2);
                float height = (float)(m_size.Height / 2);

                // The corners lie on the Y = 0 plane with half-extents on X and Z. For example,
                // Size 10 x 10 gives corners at plus or minus 5 on X and Z. They match the
                // geometry that CreateDrawData builds.
                Vector3 vLB = new Vector3(-width, 0, height); // Left bottom
                Vector3 vRB = new Vector3(width, 0, height);  // Right bottom
                Vector3 vRT = new Vector3(width, 0, -height); // Right top
                Vector3 vLT = new Vector3(-width, 0, -height); // Left top
                Matrix m_rotation_matrix =
                Matrix.RotationYawPitchRoll(
                    (float)(Math.PI * Rotation.Y / 180d),
                    (float)(Math.PI * Rotation.X / 180d),
                    (float)(Math.PI * Rotation.Z / 180d));

                // Each corner is rotated about the local origin before the center offset is added.
                // This is the same order as UpdateTransformationMatrix, so these vertices line up
                // with the drawn rectangle.
                vLB = Vector3.TransformCoordinate(vLB, m_rotation_matrix);
                vRB = Vector3.TransformCoordinate(vRB, m_rotation_matrix);
                vRT = Vector3.TransformCoordinate(vRT, m_rotation_matrix);
                vLT = Vector3.TransformCoordinate(vLT, m_rotation_matrix);

                float posX = (float)XAxis3D.transformCoordFromAxisToWorldPos(Center.X, view3D.m_dimensions.m_fX);
                float posY = (float)YAxis3D.transformCoordFromAxisToWorldPos(Center.Y, view3D.m_dimensions.m_fY);
                float posZ = (float)ZAxis3D.transformCoordFromAxisToWorldPos(Center.Z, view3D.m_dimensions.m_fZ);
                var center = new Vector3(posX, posY, posZ);

                vLB.X += center.X;
                vLB.Y += center.Y;
                vLB.Z += center.Z;

                vRB.X += center.X;
                vRB.Y += center.Y;
                vRB.Z += center.Z;

                vRT.X += center.X;
                vRT.Y += center.Y;
                vRT.Z += center.Z;

                vLT.X += center.X;
                vLT.Y += center.Y;
                vLT.Z += center.Z;

                // Exactly four vertices are appended in the order LB, RB, RT, LT. The list is not
                // cleared first.
                lineList.Add(vLB);
                lineList.Add(vRB);
                lineList.Add(vRT);
                lineList.Add(vLT);

            }
        }


        /// <summary>
        /// Converts: object to string.
        /// </summary>
        /// <returns>Object as string.</returns>
        public override string ToString()
        {
            return "";
        }
        #endregion

        #region Mouse state, written for this build from its uses
        /// <summary>The mouse ray hits the rectangle.</summary>
        [NonSerialized]
        internal bool m_bMouseHit;

        /// <summary>The mouse state changed while the event was handled.</summary>
        [NonSerialized]
        internal bool Changed_by_MouseState_in_HandleMouse;

        /// <summary>The last mouse event.</summary>
        internal MouseEventArgs m_mouseEventArgs
        {
            get { return mouseEventArgs; }
            set { mouseEventArgs = value; }
        }
        #endregion
    }

    /// <summary>
    /// Rectangle visual properties.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(TypeConverters.GeneralTypeConverter))]
    [Description("Rectangle visual properties.")]
    public partial class RectangleFill : ChartNode
    {
        /// <summary>The chart, which holds the fill's image on its renderer (written for this build from its uses).</summary>
        internal LightningChartUltimate RenderingEngine
        {
            get { return O; }
        }

        #region properties

        [NonSerialized]
        internal int m_iImageWidth = 0;

        [NonSerialized]
        internal int m_iImageHeight = 0;

        internal Material3D m_material;

        /// <summary>
        /// Series material.
        /// </summary>
        [Description("Series material.")]
        public Material3D Material { get { return m_material; } set { SetProperty_material(value); PropertyWasChanged(this, this, 0, ""); } }

        internal Image m_image = null;

        /// <summary>
        /// Image object.
        /// </summary>
        [DefaultValue(null)]
        [Description("Image object.")]
        public Image Image { get { return m_image; } set { SetProperty_image(value); PropertyWasChanged(this, this, 0, ""); } }

        /// <summary>
        /// Stretch is mapped to a uniform stretched fill and every other value to Tile. The tile
        /// counts are passed to the draw data in both cases.
        /// </summary>
        internal FillLayout m_enumLayout = FillLayout.Stretch;

        /// <summary>
        /// Fill layout.
        /// </summary>		
        [Description("Fill layout.")]
        [DefaultValue(FillLayout.Stretch)]
        public FillLayout Layout { get { return m_enumLayout; } set { m_enumLayout = value; m_bNeedRecreateDrawData = true; PropertyWasChanged(this, this, 0, ""); } }

        internal bool m_bUseImage = false;

        /// <summary>
        /// Use Image when drawing.
        /// </summary>		
        [DefaultValue(false)]
        [Description("Use Image when drawing.")]
        public bool UseImage { get { return m_bUseImage; } set { m_bUseImage = value; m_bNeedRecreateDrawData = true; PropertyWasChanged(this, this, 0, ""); } }

        internal byte m_btImageAlpha = 255;

        /// <summary>
        /// Image alpha. 0 is transparent, 255 fully visible (opaque).
        /// </summary>			
        [DefaultValue(typeof(byte), "255")]
        [Description("Image alpha. 0 is transparent, 255 fully visible (opaque).")]
        public byte ImageAlpha { get { return m_btImageAlpha; } set { SetProperty_m_btImageAlpha(value); } }

        internal int m_iTileCountHeight = 10;

        /// <summary>
        /// Tile count on height dimension.
        /// </summary>		
        [Description("Tile count on height dimension.")]
        [DefaultValue(10)]
        public int TileCountHeight { get { return m_iTileCountHeight; } set { m_iTileCountHeight = value; m_bNeedRecreateDrawData = true; PropertyWasChanged(this, this, 0, ""); } }

        internal int m_iTileCountWidth = 10;

        /// <summary>
        /// Tile count on width dimension.
        /// </summary>		
        [Description("Tile count on width dimension.")]
        [DefaultValue(10)]
        public int TileCountWidth { get { return m_iTileCountWidth; } set { m_iTileCountWidth = value; m_bNeedRecreateDrawData = true; PropertyWasChanged(this, this, 0, ""); } }
        #endregion properties

        #region internals

        [NonSerialized]
        internal bool m_bNeedRecreateDrawData = true;

        [NonSerialized]
        internal int image_drawdata = -1;
        #endregion internals

        #region constructor, initialize, dispose

        /// <summary>
        /// Constructor.
        /// </summary>
        public RectangleFill()
        {
            Construct();
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="owner"></param>
        public RectangleFill(Rectangle3D owner)
          : base(owner)
        {
            Construct();
        }

        /// <summary>
        /// Disposes all resources used by rectangle.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (m_image != null)
                    m_image.Dispose();

                // RenderingEngine is used here without a null check, unlike FreeImageData below.
                if (0 <= image_drawdata)
                    RenderingEngine.FreeImageData(ref image_drawdata);

                if (m_material != null)
                    m_material.Dispose();

            }

            m_image = null;
            image_drawdata = -1;
            m_material = null;

            base.Dispose(disposing);
        }

        void Construct()
        {
            CreateMaterial();
        }

        protected virtual void CreateMaterial()
        {
            m_material = new Material3D(this);
        }

        /// <summary>
        /// Sets property value.
        /// </summary>
        void SetProperty_material(Material3D material)
        {
            // The fill owns its material, so a replaced material is disposed. Null is replaced by
            // a new default material.
            if (m_material != null && m_material != material)
                m_material.Dispose();

            m_material = material;
            if (m_material != null)
                m_material.AttachTo(this);
            else
                CreateMaterial();
        }

        void SetProperty_image(Image image)
        {
            // The previous image is disposed when a different one is assigned, because the fill
            // owns its image. Assigning the same instance again keeps it.
            if (m_image != null && m_image != image)
            {
                m_image.Dispose();
            }

            m_image = image;

            if (m_image != null)
            {
                // The draw data is built from 32-bit ARGB pixels, so other formats are converted.
                // The converted image replaces the assigned reference.
                if (m_image.PixelFormat != System.Drawing.Imaging.PixelFormat.Format32bppArgb)
                {
                    m_image = ChartTools.ConvertImageToFormat32bppArgb(m_image);
                }

                //free existing image data
                if (0 <= image_drawdata)
                    RenderingEngine.FreeImageData(ref image_drawdata);
                // The frame's texture of the old image is released too, so the frame makes one
                // of the new image.
                RenderingEngine.DisposeTexture(ref J);

                m_iImageWidth = m_image.Width;
                m_iImageHeight = m_image.Height;
            }

            m_bNeedRecreateDrawData = true;
        }

        void SetProperty_m_btImageAlpha(byte btImageAlpha)
        {
            // Assigning the same alpha again does nothing, which avoids freeing and rebuilding the
            // image data.
            if (btImageAlpha != m_btImageAlpha)
            {
                m_btImageAlpha = btImageAlpha;

                //free existing image data if there is any.
                if (0 <= image_drawdata)
                    RenderingEngine.FreeImageData(ref image_drawdata);

                m_bNeedRecreateDrawData = true; //update data

                PropertyWasChanged(this, this, 0, ""); //repaint
            }
        }

        internal void FreeImageData()
        {
            if (RenderingEngine != null && 0 <= image_drawdata)
            {
                RenderingEngine.FreeImageData(ref image_drawdata);
            }
        }
        #endregion constructor, initialize, dispose

        #region ChartNode Members
        /// <summary>
        /// Converts: object to string.
        /// </summary>
        /// <returns>Object as string.</returns>
        public override string ToString()
        {
            return "";
        }

        //Called on property changed recursively by children
        internal override void PropertyWasChanged(object sender, object objSource, uint dirty, string sInfoFromTo)
        {

            // With no owner the change is not propagated, and m_bNeedRecreateDrawData stays set so
            // that it can be passed on later.
            if (ChartNodeOwner != null)
            {
                //recreate drawdata for Rectangle3D.
                (ChartNodeOwner as Rectangle3D).m_bNeedRecreateDrawData |= m_bNeedRecreateDrawData;

                base.PropertyWasChanged(this, objSource, dirty, sInfoFromTo);

                m_bNeedRecreateDrawData = false;
            }
        }
        #endregion
    }
}
