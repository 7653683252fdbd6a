using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml.Serialization;
using SharpDX;
using Arction.Wpf.Charting.Axes;
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting.Views.View3D
{
    /// <summary>
    /// Wall base class.
    /// </summary>
    [Serializable]
    [System.ComponentModel.TypeConverter(typeof(TypeConverters.GeneralTypeConverter))]
    [System.ComponentModel.Description("Wall base class.")]
    public partial class WallBase : MouseItemBase
    {

        #region Fields (51) 

        /// <summary> Major grid shift towards the camera to prevent Z fighting of grid over wall. </summary>
        protected const float m_cfMajorGridShiftTowardsCamera = 0.5f;
        /// <summary> Minor grid shift towards the camera to prevent Z fighting of grid over wall. </summary>
        protected const float m_cfMinorGridShiftTowardsCamera = 0.25f;

        /// <summary> 3D sub node renderable. </summary>
        [NonSerialized] internal Renderable m_renderableWall;
        /// <summary> 3D sub node major grid renderable on dimension 1. </summary>
        [NonSerialized] internal Renderable m_renderableGridMajor1;
        /// <summary> 3D sub node minor grid renderable on dimension 1. </summary>
        [NonSerialized] internal Renderable m_renderableGridMinor1;
        /// <summary> 3D sub node major grid renderable on dimension 2. </summary>
        [NonSerialized] internal Renderable m_renderableGridMajor2;
        /// <summary> 3D sub node minor grid renderable on dimension 2. </summary>
        [NonSerialized] internal Renderable m_renderableGridMinor2;

        /// <summary> Wall type. </summary>
        internal WallType m_wallType;

        /// <summary> Position of the wall. </summary>
        [NonSerialized] internal Vector3 m_position;

        /// <summary> Dimensions of the bounding box. </summary>
        internal PointDouble3D m_pnBoxSize;

        /// <summary> Bounding box. </summary>
        [NonSerialized] internal BoundingBox m_boundingBox;

        /// <summary> If grid strips of dimension 1 are shifted by one strip. </summary>
        [NonSerialized] internal bool m_bGridStripShift1;
        /// <summary> If grid strips of dimension 2 are shifted by one strip. </summary>
        [NonSerialized] internal bool m_bGridStripShift2;

        /// <summary> Mouse ray. </summary>
        [NonSerialized]
        private Ray m_mouseRay;

        /// <summary> True to show wall. </summary> 
        internal bool m_bVisible = true;
        /// <summary> True to hide wall if it gets on the way. </summary> 
        internal bool m_bAutoHide = true;
        /// <summary> Wall thickness. </summary> 
        internal float m_fThickness = 2;

        /// <summary> Wall material. </summary>
        internal Material3D m_material;

        /// <summary> Wall grid strips. </summary>
        internal GridStrips m_wallGridStrips = GridStrips.Both;
        /// <summary> Wall grid strip color 1. </summary>
        internal System.Drawing.Color m_colorWallGridDim1 = DefaultColors.WB;
        /// <summary> Wall grid strip color 2. </summary>
        internal System.Drawing.Color m_colorWallGridDim2 = DefaultColors.XB;

        /// <summary>
        /// Starts at float.MaxValue, from the field initializer in the owner constructor and from
        /// an explicit assignment in the parameterless one; it is not serialized.
        /// </summary>
        [NonSerialized]
        internal float m_fDistance = float.MaxValue;
        /// <summary>
        /// Dirty flag for the renderables. It starts true so the first pass generates them.
        /// Thickness, material and grid strip color changes, SetSubNodeChanged, owner changes and
        /// deserialization set it again. Only a Generate3DSubnode_Wall run that reaches its end
        /// clears it, so a hidden wall, a wall without a chart, or a run that throws stays marked.
        /// </summary>
        [NonSerialized]
        internal bool m_bNeedsUpdate = true;
        /// <summary>
        /// Outward unit normal of the wall, pointing away from the chart box through its face. It
        /// defaults to +Y and is replaced by CalcNormal from m_wallType once the wall has an owner;
        /// IsAutoHidden measures the camera angle against it.
        /// </summary>
        [NonSerialized]
        internal Vector3 m_normal = new Vector3(0, 1, 0);

        #endregion Fields 

        #region Constructors (2) 

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="owner">Owner object.</param>
        /// <param name="type">Wall type.</param>
        public WallBase(IChartNode owner, WallType type) : base(owner)
        {
            // The wall type decides which face of the chart box the wall covers and drives every
            // switch in this class; the parameterless constructor leaves it at the enum's default.
            this.m_wallType = type;
        }

        /// <summary> Constructor </summary>
        public WallBase()
        {
            // CreateInstanceCore builds copies through this constructor.
            this.m_fDistance = float.MaxValue;
        }

        #endregion Constructors 

        #region Dependency Properties (5) 

        /// <summary> Wall visibility Dependency Property. </summary>
        public static readonly DependencyProperty VisibleProperty = DependencyProperty.Register("Visible", typeof(bool), typeof(WallBase), new PropertyMetadata(true, new PropertyChangedCallback(VisibleChanged)));
        /// <summary> Wall <see cref="WallBase.AutoHide"/> Dependency Property. </summary>
        public static readonly DependencyProperty AutoHideProperty = DependencyProperty.Register("AutoHide", typeof(bool), typeof(WallBase), new PropertyMetadata(true, new PropertyChangedCallback(AutoHideChanged)));
        /// <summary> Wall Thickness Dependency Property. </summary>
        public static readonly DependencyProperty ThicknessProperty = DependencyProperty.Register("Thickness", typeof(float), typeof(WallBase), new PropertyMetadata(2.0f, new PropertyChangedCallback(ThicknessChanged), new CoerceValueCallback(CoerceThickness)));
        /// <summary> Wall Material Dependency Property. </summary>
        public static readonly DependencyProperty MaterialProperty = DependencyProperty.Register("Material", typeof(Material3D), typeof(WallBase), new PropertyMetadata(null, new PropertyChangedCallback(MaterialChanged)));

        #endregion Dependency Properties 

        #region Destructors (1) 

        /// <summary>
        /// Destructor.
        /// </summary>
        ~WallBase()
        {
            // The finalizer runs the same Dispose path; because Dispose nulls m_material after
            // disposing it, a finalizer that follows an explicit Dispose skips the material.
            Dispose();
        }

        #endregion Destructors 

        #region Methods (51) 

        /// <summary>
        /// Constructs this object.
        /// </summary>
        protected virtual void Construct()
        {
            // Create the material.
            Construct_CreateDefaultMaterial();

            // Walls start with mouse interaction off. The field is set first, then mirrored into
            // the dependency property with SetCurrentValue, which keeps any binding on that
            // property in place.
            this.m_bMouseInteraction = false;
            this.SetCurrentValue(MouseItemBase.MouseInteractionProperty, this.m_bMouseInteraction);
            // IsAutoHidden depends on m_normal, so the normal is set here; with no owner yet it
            // keeps its previous value, and in this class only OnDeserialized recomputes it
            // afterwards.
            CalcNormal();
        }

        /// <summary>
        /// Calculates normal by type.
        /// </summary>
        private void CalcNormal()
        {
            // Without an owner the normal is left unchanged, +Y unless set earlier.
            if (this.m_owner != null)
            {
                View3D view = this.m_owner as View3D;

                float fX = view.m_dimensions.m_fX;
                float fY = view.m_dimensions.m_fY;
                float fZ = view.m_dimensions.m_fZ;

                // Each type gets the unit vector pointing out of the chart box through its face;
                // for example the Front wall lies at negative Z, so its normal is (0, 0, -1). A
                // value matching no case leaves the normal unchanged.
                switch (m_wallType)
                {
                    case WallType.Front:
                        this.m_normal = new Vector3(0, 0, -1);
                        break;
                    case WallType.Back:
                        this.m_normal = new Vector3(0, 0, 1);
                        break;
                    case WallType.Left:
                        this.m_normal = new Vector3(-1, 0, 0);
                        break;
                    case WallType.Right:
                        this.m_normal = new Vector3(1, 0, 0);
                        break;
                    case WallType.Top:
                        this.m_normal = new Vector3(0, 1, 0);
                        break;
                    case WallType.Bottom:
                        this.m_normal = new Vector3(0, -1, 0);
                        break;
                }
            }
        }

        /// <summary>
        /// Method is to construct the <see cref="WallBase.Material"/> of the wall for backwards compatibility.
        /// </summary>
        private void Construct_CreateDefaultMaterial()
        {
            // The new material receives this wall in its constructor, and ChildPropertyChanged
            // later recognises notifications whose source is this m_material.
            this.m_material = new Material3D(this);
            this.m_material.SetDiffuse(DefaultColors.VB);
            // m_material is assigned before SetCurrentValue, so the MaterialChanged callback this
            // raises finds the field already equal to the new value and returns at once instead of
            // calling SetMaterial again.
            this.SetCurrentValue(WallBase.MaterialProperty, this.m_material);
        }

        /// <summary>
        /// <see cref="IDisposable.Dispose"/>
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();

            if (this.m_material != null)
            {
                this.m_material.Dispose();
            }
            // Nulling the reference lets a repeated Dispose, such as the finalizer after an
            // explicit call, skip the already disposed material.
            this.m_material = null;
        }

        /// <summary>
        /// Resembles wrapper method to set <see cref="Material3D"/> property for internal changed callback.
        /// Internal property use.
        /// </summary>
        /// <param name="material">Material3D.</param>
        private void SetMaterial(Material3D material)
        {
            // Reached only from MaterialChanged, after the new value differs from the stored one.
            // A non-null material is re-owned by this wall; null is never kept.
            this.m_material = material;
            if (this.m_material != null)
            {
                this.m_material.SetSubNodeOwners(this);
            }
            else
            {
                // A null Material therefore turns into a fresh default material with the VB
                // diffuse color, so generation, which reads the material's diffuse color, finds a
                // material after this call.
                Construct_CreateDefaultMaterial();
            }
        }

        /// <summary>
        /// Gets wall type.
        /// </summary>
        /// <returns>Wall type.</returns>
        public WallType GetWallType()
        {
            return this.m_wallType;
        }

        /// <summary>
        /// Drops the wall renderable and marks the wall for regeneration.
        /// </summary>
        internal void SetSubNodeChanged()
        {
            // Only the wall mesh is dropped; the four gridline renderables remain until the next
            // Generate3DSubnode_Wall, which resets and rebuilds all five.
            this.m_renderableWall = null;
            this.m_bNeedsUpdate = true;
        }

        /// <summary>
        /// Generates the wall and grid line renderables.
        /// </summary>
        internal void Generate3DSubnode_Wall()
        {
            try
            {
                // Every output is reset before the visibility check, so a wall that returns early
                // has no mesh, no gridlines and a zero-size bounding box, for which IntersectsRay
                // reports no hit.
                m_renderableWall = null;

                this.m_boundingBox = new BoundingBox();
                this.m_renderableGridMajor1 = null;
                this.m_renderableGridMajor2 = null;
                this.m_renderableGridMinor1 = null;
                this.m_renderableGridMinor2 = null;

                // This return skips the final flag reset, so m_bNeedsUpdate stays true and the
                // wall is tried again on a later pass.
                if (!m_bVisible || this.m_chart == null) return;

                View3D view = this.m_owner as View3D;

                float fX = view.m_dimensions.m_fX;
                float fY = view.m_dimensions.m_fY;
                float fZ = view.m_dimensions.m_fZ;

                float fXWall = 1;
                float fYWall = 1;
                float fZWall = 1;

                if (m_bVisible)
                {
                    // Each case makes the wall a slab m_fThickness deep along its normal axis and
                    // the full view size along the other two, centered just outside the chart box.
                    // Example: view depth fZ = 100 and thickness 2 put the Back wall's center at Z
                    // = 50 + 1 = 51, so its inner face lies on the box face at Z = 50 and its
                    // outer face at Z = 52.
                    switch (m_wallType)
                    {
                        case WallType.Front:

                            fXWall = fX;
                            fYWall = fY;
                            fZWall = m_fThickness;
                            m_position = new Vector3(0, 0, -fZ / 2f - fZWall / 2f);

                            break;
                        case WallType.Back:

                            fXWall = fX;
                            fYWall = fY;
                            fZWall = m_fThickness;
                            m_position = new Vector3(0, 0, fZ / 2f + fZWall / 2f);

                            break;
                        case WallType.Left:

                            fXWall = m_fThickness;
                            fYWall = fY;
                            fZWall = fZ;
                            m_position = new Vector3(-fX / 2f - fXWall / 2f, 0, 0);

                            break;
                        case WallType.Right:

                            fXWall = m_fThickness;
                            fYWall = fY;
                            fZWall = fZ;
                            m_position = new Vector3(fX / 2f + fXWall / 2f, 0, 0);

                            break;
                        case WallType.Top:

                            fXWall = fX;
                            fYWall = m_fThickness;
                            fZWall = fZ;
                            m_position = new Vector3(0, fY / 2f + fYWall / 2f, 0);

                            break;
                        case WallType.Bottom:

                            fXWall = fX;
                            fYWall = m_fThickness;
                            fZWall = fZ;
                            m_position = new Vector3(0, -fY / 2f - fYWall / 2f, 0);

                            break;
                    }

                    // Grid data
                    Vector3[] dataGridX1 = null;
                    Vector3[] dataGridX2 = null;
                    Vector3[] dataGridY1 = null;
                    Vector3[] dataGridY2 = null;

                    // Modify x and z wall sizes to contain walls side by side.
                    if (m_wallType == WallType.Bottom || m_wallType == WallType.Top)
                    {
                        // Floor and ceiling are widened on each side by the thickness of every
                        // neighbouring wall that is visible and not auto-hidden, so they reach
                        // under the side walls. Example: fZ = 100, Front thickness 2 and Back
                        // hidden give Z from -52 to 50, so fZWall = 102 and the center moves to Z
                        // = -1.
                        float fZMin = -fZWall / 2f;
                        float fZMax = fZWall / 2f;

                        float fXMin = -fXWall / 2f;
                        float fXMax = fXWall / 2f;

                        // Neighbour visibility is judged from the current camera position, so the
                        // size of this wall can change when the camera moves across a side wall's
                        // plane.
                        if (view.m_wallFront != null && view.m_wallFront.m_bVisible && !view.m_wallFront.IsAutoHidden(view.m_camera.m_position))
                        {
                            fZMin -= view.m_wallFront.m_fThickness;
                        }

                        if (view.m_wallBack != null && view.m_wallBack.m_bVisible && !view.m_wallBack.IsAutoHidden(view.m_camera.m_position))
                        {
                            fZMax += view.m_wallBack.m_fThickness;
                        }

                        fZWall = fZMax - fZMin;
                        m_position.Z = (fZMax + fZMin) / 2;

                        if (view.m_wallLeft != null && view.m_wallLeft.m_bVisible && !view.m_wallLeft.IsAutoHidden(view.m_camera.m_position))
                        {
                            fXMin -= view.m_wallLeft.m_fThickness;
                        }
                        if (view.m_wallRight != null && view.m_wallRight.m_bVisible && !view.m_wallRight.IsAutoHidden(view.m_camera.m_position))
                        {
                            fXMax += view.m_wallRight.m_fThickness;
                        }

                        fXWall = fXMax - fXMin;
                        m_position.X = (fXMax + fXMin) / 2;
                    }

                    // Modify x wall size to contain walls side by side.
                    if (m_wallType == WallType.Front || m_wallType == WallType.Back)
                    {
                        // Front and back walls are widened in X only, over shown left and right
                        // walls; left and right walls keep their own size in every direction,
                        // because the other four already reach over them.
                        float fXMin = -fXWall / 2f;
                        float fXMax = fXWall / 2f;

                        if (view.m_wallLeft != null && view.m_wallLeft.m_bVisible && !view.m_wallLeft.IsAutoHidden(view.m_camera.m_position))
                        {
                            fXMin -= view.m_wallLeft.m_fThickness;
                        }
                        if (view.m_wallRight != null && view.m_wallRight.m_bVisible && !view.m_wallRight.IsAutoHidden(view.m_camera.m_position))
                        {
                            fXMax += view.m_wallRight.m_fThickness;
                        }

                        fXWall = fXMax - fXMin;
                        m_position.X = (fXMax + fXMin) / 2;
                    }

                    // The stored size includes the overlaps, and the bounding box built in
                    // Generate3DSubnode_Wall1 spans the same extent.
                    this.m_pnBoxSize = new PointDouble3D(fXWall, fYWall, fZWall);

                    // The base implementation yields four nulls, so a plain WallBase gets no
                    // strips and no gridlines. Only the major arrays dataGridX1 and dataGridY1 are
                    // passed on to become strip boundaries; the minor arrays are drawn as
                    // gridlines only.
                    CalculateGridData(out dataGridX1, out dataGridX2, out dataGridY1, out dataGridY2);

                    // Data
                    this.m_renderableWall = Generate3DSubnode_Wall1(fXWall, fYWall, fZWall, m_position, (System.Drawing.Color)m_material.m_materialAppearance.Diffuse, dataGridX1, dataGridY1);

                    // Calculate axis for both type of gridlines
                    Axis3DBase axis1 = GetAxisForGrid1();
                    // Generate3DSubnode_Wall1 looks up the same two axes, so strips and gridlines
                    // follow the same axes.
                    Axis3DBase axis2 = GetAxisForGrid2();

                    // Create grid on Axis1, if axis exists
                    if (axis1 != null && axis1.m_bVisible)
                    {
                        // A major gridline needs both a visible axis and a visible major grid; it
                        // copies that grid's color, pattern and pattern scale and fixes the width
                        // at 1.
                        if (axis1.m_majorGrid != null && axis1.m_majorGrid.m_bVisible)
                        {
                            LineStyle line = new LineStyle(null); // Flat line - it is most fastest
                            line.m_color = axis1.m_majorGrid.m_color;
                            line.m_fWidth = 1.0f;
                            line.m_iPatternScale = axis1.m_majorGrid.m_iPatternScale;
                            line.m_enumPattern = axis1.m_majorGrid.m_enumPattern;
                            line.m_enumAntiAliasing = LineAntialias.Normal;

                            if (dataGridX1 != null)
                            {
                                // Shifting happens after Generate3DSubnode_Wall1 has read
                                // dataGridX1, so strip boundaries use the unshifted positions and
                                // only the drawn line points are offset, by the larger major
                                // constant.
                                dataGridX1 = view.ApplyShift(dataGridX1, m_cfMajorGridShiftTowardsCamera);
                                this.m_renderableGridMajor1 = m_chart.m_rd.Generate(dataGridX1, true, line);
                            }
                        }

                        if (axis1.m_minorGrid != null && axis1.m_minorGrid.m_bVisible
                            && axis1.m_majorGrid != null && axis1.m_majorGrid.m_bVisible) // Show minor only on case when major is shown too
                        {
                            LineStyle line = new LineStyle(null); // Flat line - it is most fastest
                            line.m_color = axis1.m_minorGrid.m_color;
                            line.m_fWidth = 1.0f;
                            line.m_iPatternScale = axis1.m_minorGrid.m_iPatternScale;
                            line.m_enumPattern = axis1.m_minorGrid.m_enumPattern;
                            line.m_enumAntiAliasing = LineAntialias.Normal;

                            // Minor points are offset by m_cfMinorGridShiftTowardsCamera, half the
                            // major value.
                            if (dataGridX2 != null)
                            {
                                dataGridX2 = view.ApplyShift(dataGridX2, m_cfMinorGridShiftTowardsCamera);
                                this.m_renderableGridMinor1 = m_chart.m_rd.Generate(dataGridX2, true, line);
                            }
                        }
                    }

                    // Create grid on Axis2, if axis exists
                    if (axis2 != null && axis2.m_bVisible)
                    {
                        // Dimension 2 repeats the same steps with the axis from GetAxisForGrid2
                        // and the Y arrays, filling m_renderableGridMajor2 and
                        // m_renderableGridMinor2.
                        if (axis2.m_majorGrid != null && axis2.m_majorGrid.m_bVisible)
                        {
                            LineStyle line = new LineStyle(null); // Flat line - it is most fastest
                            line.m_color = axis2.m_majorGrid.m_color;
                            line.m_fWidth = 1.0f;
                            line.m_iPatternScale = axis2.m_majorGrid.m_iPatternScale;
                            line.m_enumPattern = axis2.m_majorGrid.m_enumPattern;
                            line.m_enumAntiAliasing = LineAntialias.Normal;

                            if (dataGridY1 != null)
                            {
                                dataGridY1 = view.ApplyShift(dataGridY1, m_cfMajorGridShiftTowardsCamera);
                                this.m_renderableGridMajor2 = m_chart.m_rd.Generate(dataGridY1, true, line);
                            }
                        }

                        if (axis2.m_minorGrid != null && axis2.m_minorGrid.m_bVisible
                            && axis2.m_majorGrid != null && axis2.m_majorGrid.m_bVisible) // Show minor only on case when major is shown too
                        {
                            LineStyle line = new LineStyle(null); // Flat line - it is most fastest
                            line.m_color = axis2.m_minorGrid.m_color;
                            line.m_fWidth = 1.0f;
                            line.m_iPatternScale = axis2.m_minorGrid.m_iPatternScale;
                            line.m_enumPattern = axis2.m_minorGrid.m_enumPattern;
                            line.m_enumAntiAliasing = LineAntialias.Normal;

                            if (dataGridY2 != null)
                            {
                                dataGridY2 = view.ApplyShift(dataGridY2, m_cfMinorGridShiftTowardsCamera);
                                this.m_renderableGridMinor2 = m_chart.m_rd.Generate(dataGridY2, true, line);
                            }
                        }
                    }
                }

                // An exception anywhere above jumps to the catch, so in that case the flag stays
                // set.
                this.m_bNeedsUpdate = false;
            }
            catch (Exception e)
            {
                var s = e.Message;
            }
        }

        /// <summary>
        /// Gets Axis for grid 1 (shown as vertical grid lines).
        /// </summary>
        /// <returns>Axis, or null if none is assigned.</returns>
        internal Axis3DBase GetAxisForGrid1()
        {
            // Returns the axis whose values lie along the first strip dimension: X for XY and XZ
            // walls, Y for YZ walls, primary or secondary as the wall's own setting says. Any
            // other setting, or a wall of another class, gives null, and generation then draws no
            // gridlines for that dimension.
            View3D view = this.m_owner as View3D;

            if (this is WallXY)
            {
                var wall = this as WallXY;

                if (wall.m_xGridAxis == GridAxis.Primary)
                {
                    return view.m_XAxisPrimary3D;
                }
                else if (wall.m_xGridAxis == GridAxis.Secondary)
                {
                    return view.m_XAxisSecondary3D;
                }
            }
            else if (this is WallXZ)
            {
                if (this is WallXZ)
                {
                    var wall = this as WallXZ;
                    if (wall.m_xGridAxis == GridAxis.Primary)
                    {
                        return view.m_XAxisPrimary3D;
                    }
                    else if (wall.m_xGridAxis == GridAxis.Secondary)
                    {
                        return view.m_XAxisSecondary3D;
                    }
                }
            }
            else if (this is WallYZ)
            {
                var wall = this as WallYZ;
                if (wall.m_yGridAxis == GridAxis.Primary)
                {
                    return view.m_YAxisPrimary3D;
                }
                else if (wall.m_yGridAxis == GridAxis.Secondary)
                {
                    return view.m_YAxisSecondary3D;
                }
            }

            return null;
        }

        /// <summary>
        /// Gets Axis for grid 2 (shown as horizontal grid lines).
        /// </summary>
        /// <returns>Axis, or null if none is assigned.</returns>
        internal Axis3DBase GetAxisForGrid2()
        {
            // Second dimension: Y for XY walls, Z for XZ and YZ walls, with the same null rule as
            // GetAxisForGrid1.
            View3D view = this.m_owner as View3D;

            if (this is WallXY)
            {
                var wall = this as WallXY;

                if (wall.m_yGridAxis == GridAxis.Primary)
                {
                    return view.m_YAxisPrimary3D;
                }
                else if (wall.m_yGridAxis == GridAxis.Secondary)
                {
                    return view.m_YAxisSecondary3D;
                }
            }
            else if (this is WallXZ)
            {
                if (this is WallXZ)
                {
                    var wall = this as WallXZ;
                    if (wall.m_zGridAxis == GridAxis.Primary)
                    {
                        return view.m_ZAxisPrimary3D;
                    }
                    else if (wall.m_zGridAxis == GridAxis.Secondary)
                    {
                        return view.m_ZAxisSecondary3D;
                    }
                }
            }
            else if (this is WallYZ)
            {
                var wall = this as WallYZ;
                if (wall.m_zGridAxis == GridAxis.Primary)
                {
                    return view.m_ZAxisPrimary3D;
                }
                else if (wall.m_zGridAxis == GridAxis.Secondary)
                {
                    return view.m_ZAxisSecondary3D;
                }
            }

            return null;
        }

        /// <summary>
        /// Gets grid strip positions from grid line data.
        /// </summary>
        /// <param name="dataGrid">Grid line points, two per line.</param>
        /// <param name="axis">Axis of the grid lines.</param>
        /// <returns>Grid strip positions, or null if there is no grid line data.</returns>
        private float[] GetGridStripData(Vector3[] dataGrid, Axis3DBase axis)
        {
            // Null data gives null, which Generate3DSubnode_Wall1 treats as zero strip boundaries.
            if (dataGrid == null)
            {
                return null;
            }

            // Only the first point of each pair is read, and only its coordinate along the axis,
            // so 2n points give n positions. Example: 6 points give 3 positions taken from points
            // 0, 2 and 4.
            int iStrips = dataGrid.Length / 2;
            float[] data = new float[iStrips];

            // calculate grid strip data for X-axis

            if (axis is AxisX3D)
            {
                // X positions keep point order unless the axis is reversed. Example: lines at X =
                // 10, 20, 30 give 10, 20, 30, or 30, 20, 10 on a reversed axis.
                if (axis.m_bReversed)
                {
                    int iPointer = 0;
                    for (int i = iStrips - 1; i >= 0; i--)
                    {
                        data[iPointer++] = dataGrid[i * 2].X;
                    }
                }
                else
                {
                    for (int i = 0; i < iStrips; i++)
                    {
                        data[i] = dataGrid[i * 2].X;
                    }
                }
            }

            // calculate grid strip data for Y-axis

            else if (axis is AxisY3D)
            {
                // Y and Z use the opposite rule: point order is kept only when the axis is
                // reversed, so on a normal axis lines listed at 10, 20, 30 come out 30, 20, 10.
                if (axis.m_bReversed)
                {
                    for (int i = 0; i < iStrips; i++)
                    {
                        data[i] = dataGrid[i * 2].Y;
                    }
                }
                else
                {
                    int iPointer = 0;
                    for (int i = iStrips - 1; i >= 0; i--)
                    {
                        data[iPointer++] = dataGrid[i * 2].Y;
                    }
                }
            }

            // calculate grid strip data for Z-axis

            else if (axis is AxisZ3D)
            {
                if (axis.m_bReversed)
                {
                    for (int i = 0; i < iStrips; i++)
                    {
                        data[i] = dataGrid[i * 2].Z;
                    }
                }
                else
                {
                    int iPointer = 0;
                    for (int i = iStrips - 1; i >= 0; i--)
                    {
                        data[iPointer++] = dataGrid[i * 2].Z;
                    }
                }
            }

            // An axis that is none of the three classes, null included, leaves every entry at 0.
            return data;
        }

        /// <summary>
        /// Create renderable.
        /// </summary>
        /// <param name="fX">Width.</param>
        /// <param name="fY">Height.</param>
        /// <param name="fZ">Depth.</param>
        /// <param name="center">Wall center.</param>
        /// <param name="color">Wall color.</param>
        /// <param name="gridLines1">Grid line data of dimension 1.</param>
        /// <param name="gridLines2">Grid line data of dimension 2.</param>
        /// <returns>Wall renderable.</returns>
        private Renderable Generate3DSubnode_Wall1(float fX, float fY, float fZ, Vector3 center, System.Drawing.Color color, Vector3[] gridLines1, Vector3[] gridLines2)
        {
            // For each of the six wall types exactly one flag is true; that face of the slab, the
            // one toward the chart, is left out of the solid mesh and replaced by the strip quads.
            bool isBack = m_wallType == WallType.Back;
            bool isFront = m_wallType == WallType.Front;
            bool isRight = m_wallType == WallType.Right;
            bool isLeft = m_wallType == WallType.Left;
            bool isBottom = m_wallType == WallType.Bottom;
            bool isTop = m_wallType == WallType.Top;

            // The axes decide the order in which GetGridStripData returns boundary positions.
            Axis3DBase gridAxis1 = GetAxisForGrid1();
            Axis3DBase gridAxis2 = GetAxisForGrid2();

            int iStrips1 = 0;
            int iStrips2 = 0;

            float[] dataGrid1 = GetGridStripData(gridLines1, gridAxis1);
            float[] dataGrid2 = GetGridStripData(gridLines2, gridAxis2);

            // A dimension gives strips only when it has data and m_wallGridStrips includes it;
            // otherwise its count stays 0 and it becomes one strip spanning the face.
            if (dataGrid1 != null)
            {
                if (this.m_wallGridStrips == GridStrips.Both || this.m_wallGridStrips == GridStrips.Dimension1)
                {
                    iStrips1 = dataGrid1.Length;
                }
            }

            if (dataGrid2 != null)
            {
                if (this.m_wallGridStrips == GridStrips.Both || this.m_wallGridStrips == GridStrips.Dimension2)
                {
                    iStrips2 = dataGrid2.Length;
                }
            }

            // Create data arrays for the grid strips

            int iXSize = iStrips1 + 1;
            // n boundary positions split a face into n + 1 strips. Example: boundaries a, b, c
            // give strips from the first edge to a, a to b, b to c, and c to the far edge.
            int iYSize = iStrips2 + 1;

            RectXY[] gridX = new RectXY[iXSize];
            RectXY[] gridY = new RectXY[iYSize];

            Renderable db = new Renderable();
            db.Mode = RenderableMode.TriangleList;
            int iClrBackground = color.ToArgb();
            // Five solid faces of two triangles with three vertices each: 5 * 2 * 3 = 30 vertices,
            // filled six at a time by the five face blocks below that are not skipped.
            int iTriangleCount = 5;
            int iVertexCountPerSide = iTriangleCount * 2;
            int iVertexCount = iVertexCountPerSide * 3;

            Vertex[] handle_index_data = new Vertex[iVertexCount];

            Vertex[] handle_index_data_rectilinear_grid_lines = null;

            for (int i = 0; i < iVertexCount; i++)
            {
                // All solid-face vertices take the wall color passed in, the material's diffuse
                // color; strip vertices get their colors in the strip builders.
                handle_index_data[i].Color = iClrBackground;
            }

            // XY plane corners
            Vector3 xyp1 = new Vector3(center.X - fX / 2f, center.Y + fY / 2f, center.Z - fZ / 2f);
            // xyp1 to xyp4 are the corners of the slab face at minimum Z: (-X, +Y), (+X, +Y), (+X,
            // -Y), (-X, -Y) relative to the center.
            Vector3 xyp2 = new Vector3(center.X + fX / 2f, center.Y + fY / 2f, center.Z - fZ / 2f);
            Vector3 xyp3 = new Vector3(center.X + fX / 2f, center.Y - fY / 2f, center.Z - fZ / 2f);
            Vector3 xyp4 = new Vector3(center.X - fX / 2f, center.Y - fY / 2f, center.Z - fZ / 2f);

            // ZX plane corners
            Vector3 zxp1 = new Vector3(center.X - fX / 2f, center.Y + fY / 2f, center.Z + fZ / 2f);
            // zxp1 to zxp4 are the same four corners on the face at maximum Z.
            Vector3 zxp2 = new Vector3(center.X + fX / 2f, center.Y + fY / 2f, center.Z + fZ / 2f);
            Vector3 zxp3 = new Vector3(center.X + fX / 2f, center.Y - fY / 2f, center.Z + fZ / 2f);
            Vector3 zxp4 = new Vector3(center.X - fX / 2f, center.Y - fY / 2f, center.Z + fZ / 2f);

            // Corners of the plane facing the chart
            Vector3 zyp1 = new Vector3(0, 0, 0);
            // The skipped block copies its face's corners here; the strip code reads the plane
            // coordinate and the fallback edges from them.
            Vector3 zyp2 = new Vector3(0, 0, 0);
            Vector3 zyp3 = new Vector3(0, 0, 0);
            Vector3 zyp4 = new Vector3(0, 0, 0);

            // The box covers the whole slab including overlaps; IntersectsRay tests mouse rays
            // against this box, not against the triangles.
            m_boundingBox = new BoundingBox(new Vector3(center.X - fX / 2f, center.Y - fY / 2f, center.Z - fZ / 2f), new Vector3(center.X + fX / 2f, center.Y + fY / 2f, center.Z + fZ / 2f));

            int iPointer = 0;

            // Construct ZY plane
            if (!isBack)
            {
                // Minimum-Z face as triangles (1, 2, 4) and (2, 3, 4); the other face blocks
                // differ only in the corners used and their order.
                handle_index_data[iPointer++].P = xyp1;
                handle_index_data[iPointer++].P = xyp2;
                handle_index_data[iPointer++].P = xyp4;
                handle_index_data[iPointer++].P = xyp2;
                handle_index_data[iPointer++].P = xyp3;
                handle_index_data[iPointer++].P = xyp4;
            }
            else
            {
                // For the back wall the minimum-Z face looks toward the chart. After relabelling,
                // zyp4 is its top-left and zyp2 its bottom-right corner, so X strips run left to
                // right and Y strips from the top edge down.
                zyp4 = xyp1;
                zyp3 = xyp2;
                zyp2 = xyp3;
                zyp1 = xyp4;

                // The first strip starts at the left edge and ends at the first boundary, inner
                // strips span consecutive boundaries, and the last runs from the last boundary to
                // the right edge. Example: face X from -50 to 50 with boundaries -20 and 10 gives
                // -50..-20, -20..10 and 10..50. With no boundaries the single entry is overwritten
                // to span -50..50.
                gridX[0].x1 = zyp4.X;
                gridX[0].x2 = (iStrips1 > 0) ? dataGrid1[0] : zyp3.X;
                for (int i = 1; i < iXSize - 1; i++)
                {
                    gridX[i].x1 = dataGrid1[i - 1];
                    gridX[i].x2 = dataGrid1[i];
                }
                gridX[iXSize - 1].x1 = (iStrips1 > 0) ? dataGrid1[iStrips1 - 1] : zyp4.X;
                gridX[iXSize - 1].x2 = zyp2.X;

                // Y strips go from the top edge down, which fits the descending order
                // GetGridStripData returns for a non-reversed Y axis.
                gridY[0].x1 = zyp4.Y;
                gridY[0].x2 = (iStrips2 > 0) ? dataGrid2[0] : zyp1.Y;
                for (int i = 1; i < iYSize - 1; i++)
                {
                    gridY[i].x1 = dataGrid2[i - 1];
                    gridY[i].x2 = dataGrid2[i];
                }
                gridY[iYSize - 1].x1 = (iStrips2 > 0) ? dataGrid2[iStrips2 - 1] : zyp4.Y;
                gridY[iYSize - 1].x2 = zyp1.Y;

                // Strip quads lie in the plane Z = zyp4.Z, on the chart-facing face itself; both
                // inversion flags are false, so both color start offsets are 0.
                handle_index_data_rectilinear_grid_lines = CreateRectilinearGrid(gridX, gridY, zyp4.Z, false, false);
            }

            // Construct ZYb plane
            if (!isFront)
            {
                // Maximum-Z face; left out only for the front wall.
                handle_index_data[iPointer++].P = zxp2;
                handle_index_data[iPointer++].P = zxp1;
                handle_index_data[iPointer++].P = zxp3;
                handle_index_data[iPointer++].P = zxp1;
                handle_index_data[iPointer++].P = zxp4;
                handle_index_data[iPointer++].P = zxp3;
            }
            else
            {
                // For the front wall the maximum-Z face looks toward the chart, and zyp4 is now
                // its bottom-left corner.
                zyp2 = zxp2;
                zyp1 = zxp1;
                zyp3 = zxp3;
                zyp4 = zxp4;

                gridX[0].x1 = zyp4.X;
                gridX[0].x2 = (iStrips1 > 0) ? dataGrid1[0] : zyp3.X;
                for (int i = 1; i < iXSize - 1; i++)
                {
                    gridX[i].x1 = dataGrid1[i - 1];
                    gridX[i].x2 = dataGrid1[i];
                }
                gridX[iXSize - 1].x1 = (iStrips1 > 0) ? dataGrid1[iStrips1 - 1] : zyp4.X;
                gridX[iXSize - 1].x2 = zyp2.X;

                // Because Y strips here start at the bottom edge, the Y boundaries are reversed
                // into a local copy. Example: positions 30, 0, -30 become -30, 0, 30.
                float[] dataGrid = new float[iStrips2];
                int iPointer2 = 0;
                for (int i = iStrips2 - 1; i >= 0; i--)
                {
                    dataGrid[iPointer2++] = dataGrid2[i];
                }

                gridY[0].x1 = zyp4.Y;
                gridY[0].x2 = (iStrips2 > 0) ? dataGrid[0] : zyp1.Y;
                for (int i = 1; i < iYSize - 1; i++)
                {
                    gridY[i].x1 = dataGrid[i - 1];
                    gridY[i].x2 = dataGrid[i];
                }
                gridY[iYSize - 1].x1 = (iStrips2 > 0) ? dataGrid[iStrips2 - 1] : zyp4.Y;
                gridY[iYSize - 1].x2 = zyp1.Y;

                // invert_y is true, so with at least two Y strips the Y color parity starts at 1:
                // strip 0 takes the tint that strip 1 would take with offset 0.
                handle_index_data_rectilinear_grid_lines = CreateRectilinearGrid(gridX, gridY, zyp4.Z, false, true);
            }


            // Construct XZr plane
            if (!isRight)
            {
                // Minimum-X face; left out only for the right wall.
                handle_index_data[iPointer++].P = zxp1;
                handle_index_data[iPointer++].P = xyp1;
                handle_index_data[iPointer++].P = zxp4;
                handle_index_data[iPointer++].P = xyp1;
                handle_index_data[iPointer++].P = xyp4;
                handle_index_data[iPointer++].P = zxp4;
            }
            else
            {
                // On the right wall the minimum-X face looks toward the chart. gridX and gridY
                // keep their names but hold Y ranges, from the top edge zyp4.Y down, and Z ranges.
                zyp4 = xyp1;
                zyp3 = zxp1;
                zyp1 = xyp4;
                zyp2 = zxp4;

                gridX[0].x1 = zyp4.Y;
                gridX[0].x2 = (iStrips1 > 0) ? dataGrid1[0] : zyp3.Y;
                for (int i = 1; i < iXSize - 1; i++)
                {
                    gridX[i].x1 = dataGrid1[i - 1];
                    gridX[i].x2 = dataGrid1[i];
                }
                gridX[iXSize - 1].x1 = (iStrips1 > 0) ? dataGrid1[iStrips1 - 1] : zyp4.Y;
                gridX[iXSize - 1].x2 = zyp2.Y;

                // Z boundaries are reversed so they climb from the minimum-Z edge zyp4.Z to the
                // maximum-Z edge zyp3.Z.
                float[] dataGrid = new float[iStrips2];
                int iPointer2 = 0;
                for (int i = iStrips2 - 1; i >= 0; i--)
                {
                    dataGrid[iPointer2++] = dataGrid2[i];
                }

                gridY[0].x1 = zyp4.Z;
                gridY[0].x2 = (iStrips2 > 0) ? dataGrid[0] : zyp3.Z;
                for (int i = 1; i < iYSize - 1; i++)
                {
                    gridY[i].x1 = dataGrid[i - 1];
                    gridY[i].x2 = dataGrid[i];
                }
                gridY[iYSize - 1].x1 = (iStrips2 > 0) ? dataGrid[iStrips2 - 1] : zyp4.Z;
                gridY[iYSize - 1].x2 = zyp3.Z;

                // Quads lie in the plane X = zyp4.X; Y color parity starts at 0, and Z parity at 1
                // when there are at least two Z strips.
                handle_index_data_rectilinear_grid_lines = HandleData_rectilinear_grid_lines_YZ_invert(gridX, gridY, zyp4.X, false, true);
            }

            // Construct XZl plane
            if (!isLeft)
            {
                // Maximum-X face; left out only for the left wall.
                handle_index_data[iPointer++].P = xyp2;
                handle_index_data[iPointer++].P = zxp2;
                handle_index_data[iPointer++].P = xyp3;
                handle_index_data[iPointer++].P = zxp2;
                handle_index_data[iPointer++].P = zxp3;
                handle_index_data[iPointer++].P = xyp3;
            }
            else
            {
                // On the left wall the maximum-X face looks toward the chart. zyp1 is its top
                // corner at maximum Z and zyp4 its bottom corner at maximum Z.
                zyp2 = xyp2;
                zyp1 = zxp2;
                zyp3 = xyp3;
                zyp4 = zxp3;

                // Y strips again run from the top edge down, but Z strips here run from the
                // maximum-Z edge to the minimum-Z edge, with GetGridStripData's order used
                // unreversed.
                gridX[0].x1 = zyp1.Y;
                gridX[0].x2 = (iStrips1 > 0) ? dataGrid1[0] : zyp4.Y;
                for (int i = 1; i < iXSize - 1; i++)
                {
                    gridX[i].x1 = dataGrid1[i - 1];
                    gridX[i].x2 = dataGrid1[i];
                }
                gridX[iXSize - 1].x1 = (iStrips1 > 0) ? dataGrid1[iStrips1 - 1] : zyp1.Y;
                gridX[iXSize - 1].x2 = zyp4.Y;

                gridY[0].x1 = zyp4.Z;
                gridY[0].x2 = (iStrips2 > 0) ? dataGrid2[0] : zyp2.Z;
                for (int i = 1; i < iYSize - 1; i++)
                {
                    gridY[i].x1 = dataGrid2[i - 1];
                    gridY[i].x2 = dataGrid2[i];
                }
                gridY[iYSize - 1].x1 = (iStrips2 > 0) ? dataGrid2[iStrips2 - 1] : zyp4.Z;
                gridY[iYSize - 1].x2 = zyp2.Z;

                // Quads lie in the plane X = zyp4.X, the maximum-X face; both parities start at 0.
                handle_index_data_rectilinear_grid_lines = HandleData_rectilinear_grid_lines_YZ_invert(gridX, gridY, zyp4.X, false, false);
            }

            // Construct XZt plane
            if (!isBottom)
            {
                // Maximum-Y face; left out only for the bottom wall.
                handle_index_data[iPointer++].P = zxp1;
                handle_index_data[iPointer++].P = zxp2;
                handle_index_data[iPointer++].P = xyp1;
                handle_index_data[iPointer++].P = zxp2;
                handle_index_data[iPointer++].P = xyp2;
                handle_index_data[iPointer++].P = xyp1;
            }
            else
            {
                // On the bottom wall the maximum-Y face looks toward the chart. X strips run from
                // minimum to maximum X, and Z strips from the maximum-Z edge zyp4.Z to the
                // minimum-Z edge zyp1.Z.
                zyp4 = zxp1;
                zyp3 = zxp2;
                zyp2 = xyp2;
                zyp1 = xyp1;

                gridX[0].x1 = zyp4.X;
                gridX[0].x2 = (iStrips1 > 0) ? dataGrid1[0] : zyp2.X;
                for (int i = 1; i < iXSize - 1; i++)
                {
                    gridX[i].x1 = dataGrid1[i - 1];
                    gridX[i].x2 = dataGrid1[i];
                }
                gridX[iXSize - 1].x1 = (iStrips1 > 0) ? dataGrid1[iStrips1 - 1] : zyp4.X;
                gridX[iXSize - 1].x2 = zyp2.X;

                gridY[0].x1 = zyp4.Z;
                gridY[0].x2 = (iStrips2 > 0) ? dataGrid2[0] : zyp1.Z;
                for (int i = 1; i < iYSize - 1; i++)
                {
                    gridY[i].x1 = dataGrid2[i - 1];
                    gridY[i].x2 = dataGrid2[i];
                }
                gridY[iYSize - 1].x1 = (iStrips2 > 0) ? dataGrid2[iStrips2 - 1] : zyp4.Z;
                gridY[iYSize - 1].x2 = zyp1.Z;

                // Quads lie in the plane Y = zyp4.Y, with both parities starting at 0.
                handle_index_data_rectilinear_grid_lines = HandleData_rectilinear_grid_lines_XZ_invert(gridX, gridY, zyp4.Y, false, false);
            }

            // Construct XZb plane
            if (!isTop)
            {
                // Minimum-Y face; left out only for the top wall.
                handle_index_data[iPointer++].P = xyp4;
                handle_index_data[iPointer++].P = xyp3;
                handle_index_data[iPointer++].P = zxp4;
                handle_index_data[iPointer++].P = xyp3;
                handle_index_data[iPointer++].P = zxp3;
                handle_index_data[iPointer++].P = zxp4;
            }
            else
            {
                // On the top wall the minimum-Y face looks toward the chart; zyp3 is its
                // minimum-X, minimum-Z corner and zyp4 its maximum-X, minimum-Z corner.
                zyp3 = xyp4;
                zyp4 = xyp3;
                zyp2 = zxp3;
                zyp1 = zxp4;

                gridX[0].x1 = zyp3.X;
                gridX[0].x2 = (iStrips1 > 0) ? dataGrid1[0] : zyp4.X;
                for (int i = 1; i < iXSize - 1; i++)
                {
                    gridX[i].x1 = dataGrid1[i - 1];
                    gridX[i].x2 = dataGrid1[i];
                }
                gridX[iXSize - 1].x1 = (iStrips1 > 0) ? dataGrid1[iStrips1 - 1] : zyp3.X;
                gridX[iXSize - 1].x2 = zyp4.X;

                // Z boundaries are reversed here so Z strips run from the minimum-Z edge zyp3.Z up
                // to the maximum-Z edge zyp2.Z.
                float[] dataGrid = new float[iStrips2];
                int iPointer2 = 0;
                for (int i = iStrips2 - 1; i >= 0; i--)
                {
                    dataGrid[iPointer2++] = dataGrid2[i];
                }

                gridY[0].x1 = zyp3.Z;
                gridY[0].x2 = (iStrips2 > 0) ? dataGrid[0] : zyp2.Z;
                for (int i = 1; i < iYSize - 1; i++)
                {
                    gridY[i].x1 = dataGrid[i - 1];
                    gridY[i].x2 = dataGrid[i];
                }
                gridY[iYSize - 1].x1 = (iStrips2 > 0) ? dataGrid[iStrips2 - 1] : zyp3.Z;
                gridY[iYSize - 1].x2 = zyp2.Z;

                // Quads lie in the plane Y = zyp4.Y, the minimum-Y face; X parity starts at 0, and
                // Z parity at 1 when there are at least two Z strips.
                handle_index_data_rectilinear_grid_lines = HandleData_rectilinear_grid_lines_XZ_invert(gridX, gridY, zyp4.Y, false, true);
            }
            // Only the 30 solid-face vertices go through CalculateFaceNormals; strip vertices set
            // one normal component themselves in the builders.
            VectorMath.CalculateFaceNormals(handle_index_data, true);

            int n = 0;
            if (handle_index_data_rectilinear_grid_lines != null)
            {
                n = handle_index_data_rectilinear_grid_lines.Length;
            }

            // Final buffer: the 30 slab vertices, then n strip vertices at 6 per cell. Example: 3
            // by 4 strips give 30 + 72 = 102 vertices in one triangle list.
            db.Data = new Vertex[iVertexCount + n];
            iPointer = 0;
            for (int i = 0; i < iVertexCount; i++)
            {
                db.Data[iPointer++] = handle_index_data[i];
            }
            for (int i = 0; i < n; i++)
            {
                db.Data[iPointer++] = handle_index_data_rectilinear_grid_lines[i];
            }

            return db;
        }

        /// <summary>
        /// Builds the strip cells for the back and front walls in the plane Z = z. Every X range is
        /// paired with every Y range, two triangles per cell, looping over X first. Only the
        /// normal's Z component is set: +1 on the front wall and -1 otherwise, toward the chart.
        /// </summary>
        private Vertex[] CreateRectilinearGrid(RectXY[] dataGridX, RectXY[] dataGridY, float z, bool invert_x, bool invert_y)
        {
            int gridX_size = dataGridX.Length;
            int gridY_size = dataGridY.Length;

            // clrValueX, the material's diffuse color, fills cells that no strip tints; the two
            // strip colors and their blend fill the rest.
            int clrValueX = ConversionRoutines.ToArgb((this.m_material.DiffuseColor));
            int clrValueY1 = m_colorWallGridDim1.ToArgb();
            int clrValueY2 = m_colorWallGridDim2.ToArgb();
            // The crossing color comes from ChartTools.CalcGradient between the two strip colors,
            // with 50 as the last argument.
            int midClrValue = ChartTools.CalcGradient(this.m_colorWallGridDim1, this.m_colorWallGridDim2, 50).ToArgb();
            int clrValue = 0;

            // Six vertices per cell: 3 X strips by 2 Y strips give 36 vertices.
            int grid_data_size = (gridX_size) * (gridY_size) * 6;
            Vertex[] grid_data = new Vertex[grid_data_size];
            int pointer = 0;

            int startgridX_size = 0;
            // An inversion flag moves the color parity only when there are at least two strips; a
            // lone strip keeps offset 0.
            if (invert_x && gridX_size > 1)
            {
                startgridX_size = 1;
            }
            int startgridY_size = 0;
            if (invert_y && gridY_size > 1)
            {
                startgridY_size = 1;
            }

            float dbl_sign = -1; 

            if (this.m_wallType == WallType.Front)
            {
                dbl_sign = 1;
            }

            for (int x = 0; x < gridX_size; x++)
            {
                for (int y = 0; y < gridY_size; y++)
                {
                    clrValue = CalculateColorForGridPart(clrValueX, clrValueY1, clrValueY2, midClrValue, startgridX_size, startgridY_size, x, y);
                    float x1 = dataGridX[x].x1;
                    float y1 = dataGridY[y].x1;
                    float x2 = dataGridX[x].x2;
                    float y2 = dataGridY[y].x2;
                    // Triangles (x1,y1)-(x2,y1)-(x1,y2) and (x2,y1)-(x2,y2)-(x1,y2) cover the cell
                    // and share the (x2,y1)-(x1,y2) diagonal.
                    grid_data[pointer].P = new Vector3(x1, y1, z);
                    grid_data[pointer].Normal.Z = dbl_sign;
                    grid_data[pointer++].Color = clrValue;
                    grid_data[pointer].P = new Vector3(x2, y1, z);
                    grid_data[pointer].Normal.Z = dbl_sign;
                    grid_data[pointer++].Color = clrValue;
                    grid_data[pointer].P = new Vector3(x1, y2, z);
                    grid_data[pointer].Normal.Z = dbl_sign;
                    grid_data[pointer++].Color = clrValue;
                    grid_data[pointer].P = new Vector3(x2, y1, z);
                    grid_data[pointer].Normal.Z = dbl_sign;
                    grid_data[pointer++].Color = clrValue;
                    grid_data[pointer].P = new Vector3(x2, y2, z);
                    grid_data[pointer].Normal.Z = dbl_sign;
                    grid_data[pointer++].Color = clrValue;
                    grid_data[pointer].P = new Vector3(x1, y2, z);
                    grid_data[pointer].Normal.Z = dbl_sign;
                    grid_data[pointer++].Color = clrValue;
                }
            }
            return grid_data;
        }

        /// <summary>
        /// Same cell layout for the bottom and top walls, in the plane Y = nZ: the first range
        /// array gives X and the second Z. Only the normal's Y component is set: -1 on the top wall
        /// and +1 otherwise, toward the chart.
        /// </summary>
        private Vertex[] HandleData_rectilinear_grid_lines_XZ_invert(RectXY[] dataGridX, RectXY[] dataGridY, float nZ, bool bInvertZ, bool bInvertY)
        {
            int nRectilinearGridX_size = dataGridX.Length;
            int nRectilinearGridY_size = dataGridY.Length;
            int clrValue1 = ConversionRoutines.ToArgb((this.m_material.DiffuseColor));
            int clrValue_Y1 = m_colorWallGridDim1.ToArgb();
            int clrValue_Y2 = m_colorWallGridDim2.ToArgb();
            int clrValue_mid = ChartTools.CalcGradient(this.m_colorWallGridDim1, this.m_colorWallGridDim2, 50).ToArgb();
            int clrValue = 0;

            int grid_data_size = (nRectilinearGridX_size) * (nRectilinearGridY_size) * 6;
            Vertex[] grid_data = new Vertex[grid_data_size];
            int nGL_pointer = 0;

            // bInvertZ moves the parity of the first array, which holds X ranges here; bInvertY
            // moves the second, which holds Z.
            int nStartGridX_size = 0;
            if (bInvertZ && nRectilinearGridX_size > 1)
            {
                nStartGridX_size = 1;
            }
            int nStartGridY_size = 0;
            if (bInvertY && nRectilinearGridY_size > 1)
            {
                nStartGridY_size = 1;
            }

            Vector3 p1;
            Vector3 p2;
            Vector3 p3;
            Vector3 p4;

            float sign = 1;
            if (m_wallType == WallType.Top)
            {
                sign = -1;
            }
            for (int i = 0; i < nRectilinearGridX_size; i++)
            {
                for (int j = 0; j < nRectilinearGridY_size; j++)
                {
                    clrValue = CalculateColorForGridPart(clrValue1, clrValue_Y1, clrValue_Y2, clrValue_mid, nStartGridX_size, nStartGridY_size, i, j);
                    // Corner order p1, p2, p3 then p2, p4, p3 gives the same two triangles per
                    // cell as CreateRectilinearGrid.
                    p1 = new Vector3(dataGridX[i].x1, nZ, dataGridY[j].x1);
                    p2 = new Vector3(dataGridX[i].x2, nZ, dataGridY[j].x1);
                    p3 = new Vector3(dataGridX[i].x1, nZ, dataGridY[j].x2);
                    p4 = new Vector3(dataGridX[i].x2, nZ, dataGridY[j].x2);

                    grid_data[nGL_pointer].P = p1;
                    grid_data[nGL_pointer].Normal.Y = sign;
                    grid_data[nGL_pointer++].Color = clrValue;
                    grid_data[nGL_pointer].P = p2;
                    grid_data[nGL_pointer].Normal.Y = sign;
                    grid_data[nGL_pointer++].Color = clrValue;
                    grid_data[nGL_pointer].P = p3;
                    grid_data[nGL_pointer].Normal.Y = sign;
                    grid_data[nGL_pointer++].Color = clrValue;
                    grid_data[nGL_pointer].P = p2;
                    grid_data[nGL_pointer].Normal.Y = sign;
                    grid_data[nGL_pointer++].Color = clrValue;
                    grid_data[nGL_pointer].P = p4;
                    grid_data[nGL_pointer].Normal.Y = sign;
                    grid_data[nGL_pointer++].Color = clrValue;
                    grid_data[nGL_pointer].P = p3;
                    grid_data[nGL_pointer].Normal.Y = sign;
                    grid_data[nGL_pointer++].Color = clrValue;
                }
            }
            return grid_data;
        }

        /// <summary>
        /// Same cell layout for the left and right walls, in the plane X = nZ: the first range
        /// array gives Y and the second Z.
        /// </summary>
        private Vertex[] HandleData_rectilinear_grid_lines_YZ_invert(RectXY[] dataGridX, RectXY[] dataGridY, float nZ, bool bInvertZ, bool bInvertY)
        {
            int nRectilinearGridX_size = dataGridX.Length;
            int nRectilinearGridY_size = dataGridY.Length;
            int clrValue1 = ConversionRoutines.ToArgb((this.m_material.DiffuseColor));
            int clrValue_Y1 = m_colorWallGridDim1.ToArgb();
            int clrValue_Y2 = m_colorWallGridDim2.ToArgb();
            int clrValue_mid = ChartTools.CalcGradient(this.m_colorWallGridDim1, this.m_colorWallGridDim2, 50).ToArgb();
            int clrValue = 0;

            int grid_data_size = (nRectilinearGridX_size) * (nRectilinearGridY_size) * 6;
            Vertex[] grid_data = new Vertex[grid_data_size];
            int nGL_pointer = 0;

            int nStartGridX_size = 0;
            if (bInvertZ && nRectilinearGridX_size > 1)
            {
                nStartGridX_size = 1;
            }
            int nStartGridY_size = 0;
            if (bInvertY && nRectilinearGridY_size > 1)
            {
                nStartGridY_size = 1;
            }
            Vector3 p1;
            Vector3 p2;
            Vector3 p3;
            Vector3 p4;

            // The Left wall's strips face +X toward the chart, so their normal is +X. The Right
            // wall's strips face -X.
            float signZ = -1;
            if (m_wallType == WallType.Left)
            {
                signZ = 1;
            }

            for (int i = 0; i < nRectilinearGridX_size; i++)
            {
                for (int j = 0; j < nRectilinearGridY_size; j++)
                {
                    clrValue = CalculateColorForGridPart(clrValue1, clrValue_Y1, clrValue_Y2, clrValue_mid, nStartGridX_size, nStartGridY_size, i, j);
                    // Y comes from dataGridX and Z from dataGridY here.
                    p1 = new Vector3(nZ, dataGridX[i].x1, dataGridY[j].x1);
                    p2 = new Vector3(nZ, dataGridX[i].x2, dataGridY[j].x1);
                    p3 = new Vector3(nZ, dataGridX[i].x1, dataGridY[j].x2);
                    p4 = new Vector3(nZ, dataGridX[i].x2, dataGridY[j].x2);

                    grid_data[nGL_pointer].P = p1;
                    grid_data[nGL_pointer].Normal.X = signZ;
                    grid_data[nGL_pointer++].Color = clrValue;
                    grid_data[nGL_pointer].P = p2;
                    grid_data[nGL_pointer].Normal.X = signZ;
                    grid_data[nGL_pointer++].Color = clrValue;
                    grid_data[nGL_pointer].P = p3;
                    grid_data[nGL_pointer].Normal.X = signZ;
                    grid_data[nGL_pointer++].Color = clrValue;
                    grid_data[nGL_pointer].P = p2;
                    grid_data[nGL_pointer].Normal.X = signZ;
                    grid_data[nGL_pointer++].Color = clrValue;
                    grid_data[nGL_pointer].P = p4;
                    grid_data[nGL_pointer].Normal.X = signZ;
                    grid_data[nGL_pointer++].Color = clrValue;
                    grid_data[nGL_pointer].P = p3;
                    grid_data[nGL_pointer].Normal.X = signZ;
                    grid_data[nGL_pointer++].Color = clrValue;
                }
            }
            return grid_data;
        }

        /// <summary>
        /// Calculates the color of a grid strip part.
        /// </summary>
        /// <param name="nClrValue">Wall color.</param>
        /// <param name="clrValue_bottom">Grid strip color of dimension 1.</param>
        /// <param name="clrValue_top">Grid strip color of dimension 2.</param>
        /// <param name="clrValue_mix">Color where the strips of both dimensions cross.</param>
        /// <param name="startGridX_size">Strip start offset of dimension 1.</param>
        /// <param name="startGridY_size">Strip start offset of dimension 2.</param>
        /// <param name="x">Part index on dimension 1.</param>
        /// <param name="y">Part index on dimension 2.</param>
        /// <returns>Color of the part.</returns>
        private int CalculateColorForGridPart(int nClrValue, int clrValue_bottom, int clrValue_top, int clrValue_mix, int startGridX_size, int startGridY_size, int x, int y)
        {
            // calculate color to current part depending on shifts
            int clrValue = 0;
            // Each dimension alternates tinted and untinted strips. A strip is tinted when its
            // index parity, taken from index + 1 if that dimension's shift flag is set, differs
            // from the start offset. A cell tinted in both dimensions gets the mix color, in one
            // dimension that dimension's strip color, in neither the wall color. Example, no
            // shifts and offsets 0: x = 1, y = 1 gives the mix; x = 1, y = 0 the dimension-1
            // color; x = 0, y = 1 the dimension-2 color; x = 0, y = 0 the wall color.
            if (this.m_bGridStripShift1 == true && this.m_bGridStripShift2 == false)
            {
                // With dimension 1 shifted, x + 1 flips the X parity, so with offset 0 strip 0
                // becomes tinted. A shift and an offset of 1 cancel, since (x + 1) % 2 != 1 holds
                // exactly when x % 2 != 0.
                if ((((x + 1) % 2 != startGridX_size)) && ((y % 2 != startGridY_size)))
                {
                    clrValue = clrValue_mix;
                }
                else if ((((x + 1) % 2 != startGridX_size)))
                {
                    clrValue = clrValue_bottom;
                }
                else if ((((y) % 2 != startGridY_size)))
                {
                    clrValue = clrValue_top;
                }
                else
                {
                    clrValue = nClrValue;
                }
            }
            else if (this.m_bGridStripShift1 == false && this.m_bGridStripShift2 == true)
            {
                // With dimension 2 shifted, the same flip applies to y only.
                if ((x % 2 != startGridX_size) && ((y + 1) % 2 != startGridY_size))
                {
                    clrValue = clrValue_mix;
                }
                else if ((x % 2 != startGridX_size))
                {
                    clrValue = clrValue_bottom;
                }
                else if (((y + 1) % 2 != startGridY_size))
                {
                    clrValue = clrValue_top;
                }
                else
                {
                    clrValue = nClrValue;
                }
            }
            else if (this.m_bGridStripShift1 == true && this.m_bGridStripShift2 == true)
            {
                // With both dimensions shifted, both parities flip.
                if ((x + 1) % 2 != startGridX_size && ((y + 1) % 2 != startGridY_size))
                {
                    clrValue = clrValue_mix;
                }
                else if ((x + 1) % 2 != startGridX_size)
                {
                    clrValue = clrValue_bottom;
                }
                else if ((y + 1) % 2 != startGridY_size)
                {
                    clrValue = clrValue_top;
                }
                else
                {
                    clrValue = nClrValue;
                }
            }
            else
            {
                // With no shift and offset 0, odd indices are tinted.
                if ((x % 2 != startGridX_size) && ((y % 2 != startGridY_size)))
                {
                    clrValue = clrValue_mix;
                }
                else if ((x % 2 != startGridX_size))
                {
                    clrValue = clrValue_bottom;
                }
                else if ((y % 2 != startGridY_size))
                {
                    clrValue = clrValue_top;
                }
                else
                {
                    clrValue = nClrValue;
                }
            }
            return clrValue;

        }// CalculateColorForGridPart()

        /// <summary>
        /// Aligns grid data to gridline data
        /// </summary>
        /// <param name="axis">the axis for which range difference is calculated</param>
        /// <param name="lines"> the number of lines used for calculating the difference.</param>
        /// <param name="gridStripType">Grid strip dimension.</param>
        /// <returns>returns true if difference is used to align grid data.</returns>
        internal bool CheckGridStripPositions(Axis3DBase axis, int lines, GridStrips gridStripType)
        {
            // Looks at the major gridline values of an axis and reports whether its reference line
            // lies away from an even multiple of the line step, which sets the strip phase. With
            // at least one line it writes m_bGridStripsAligned on the axis, and with two or more
            // it also writes m_dGridStripStep. lines must not exceed the length of
            // m_majorGridValues.
            bool isAligned = false;
            double defaultValue = 0;

            // If one or none of gridlines use default gridline data.
            if (lines < 1)
            {
                // With no lines the axis keeps its stored flag and step, and the stored flag is
                // returned.
                return axis.m_bGridStripsAligned;
            }
            else if (lines < 2)
            {
                // With one line, the step stored by an earlier call is reused and the single value
                // is tested against it.
                defaultValue = axis.m_dGridStripStep;
                double pos = axis.m_majorGridValues[0];
                double lineDifference = defaultValue * 2;
                double difference = Math.Abs(pos % lineDifference);
                // The remainder is folded into the range from step to 2 * step: a remainder below
                // the step is replaced by 2 * step minus it. Example: step 10 and position 5 give
                // 5 % 20 = 5, folded to 15.
                if (defaultValue < (Math.Abs(lineDifference - difference)))
                {
                    difference = Math.Abs(lineDifference - difference);
                }

                // Linear: a folded remainder within step / 10 of 2 * step counts as 0, and
                // anything above step / 4 marks the line as aligned. Example: with step 10,
                // position 20 folds to 20 and counts as 0, so it is not aligned; position 10 stays
                // 10, so it is aligned.
                if (axis.m_scaleType == AxisScaleType.Linear)
                {
                    if (Math.Abs(lineDifference - difference) < defaultValue / 10)
                    {
                        difference = 0;
                    }

                    if (defaultValue / 4 < difference)
                    {
                        isAligned = true;
                    }
                }
                else
                {
                    // Logarithmic: both the tolerance and the threshold become step / 2, applied
                    // to the raw value.
                    if (Math.Abs(lineDifference - difference) < defaultValue / 2)
                    {
                        difference = 0;
                    }

                    if (defaultValue / 2 < difference)
                    {
                        isAligned = true;
                    }
                }

                // This branch stores the same value it returns.
                axis.m_bGridStripsAligned = isAligned;
                return isAligned;
            }
            // calculate gridlines to finding the difference
            else
            {

                // If this wall's strips don't use this dimension, nothing is computed: isAligned
                // stays false and defaultValue 0, so the axis ends with flag true and step 0.
                if (this.m_wallGridStrips == GridStrips.Both || this.m_wallGridStrips == gridStripType)
                {
                    double[] lineValues = axis.m_majorGridValues;
                    bool reverseLine = false;
                    double start = 0;
                    bool axisInverted = axis.m_bReversed;
                    bool isXDimension = axis is AxisX3D;

                    if (axis.m_scaleType == AxisScaleType.Linear)
                    {
                        // The X case takes the first value as reference on a normal axis and the
                        // last on a reversed one; Y and Z do the opposite, mirroring the order
                        // rule in GetGridStripData.
                        if (isXDimension)
                        {
                            if (axisInverted)
                            {
                                start = lineValues[lines - 1];
                                // A reference of exactly 0 is replaced by its neighbour, and
                                // reverseLine forces the result to false. With evenly spaced lines
                                // the neighbour is one step from 0 and would test as aligned; the
                                // forced false matches what 0 itself, an even multiple, gives.
                                if (start == 0)
                                {
                                    start = lineValues[lines - 2];
                                    reverseLine = true;
                                }
                            }
                            else
                            {
                                start = lineValues[0];
                                if (start == 0)
                                {
                                    start = lineValues[1];
                                    reverseLine = true;
                                }
                            }
                        }
                        else
                        {
                            if (axisInverted)
                            {
                                start = lineValues[0];
                                if (start == 0)
                                {
                                    start = lineValues[1];
                                    reverseLine = true;
                                }
                            }
                            else
                            {
                                start = lineValues[lines - 1];
                                if (start == 0)
                                {
                                    start = lineValues[lines - 2];
                                    reverseLine = true;
                                }
                            }
                        }
                        // The step comes from the first two values only, so evenly spaced lines
                        // are assumed. Example: values 10, 20, 30 give step 10; reference 10
                        // leaves 10 % 20 = 10, which stays 10, exceeds 2.5 and marks the axis
                        // aligned.
                        defaultValue = lineValues[1] - lineValues[0];
                        double lineDifference = defaultValue * 2;
                        double difference = Math.Abs(start % lineDifference);
                        if (defaultValue < Math.Abs(lineDifference - difference))
                        {
                            difference = Math.Abs(lineDifference - difference);
                        }

                        if (Math.Abs(lineDifference - difference) < defaultValue / 10)
                        {
                            difference = 0;
                        }

                        if (defaultValue / 4 < difference)
                        {
                            isAligned = !reverseLine;
                        }
                    }
                    // logarithmic axis line calculations
                    else
                    {
                        // Logarithmic: the two values at the reference end are converted to
                        // logarithms in the axis base; the log of b is the reference and the log
                        // difference the step. Example: base 10 with b = 10 and a = 100 gives
                        // reference 1 and step 1, which tests as aligned.
                        double b = 0;
                        double a = 0;
                        if (isXDimension)
                        {
                            if (axisInverted)
                            {
                                b = lineValues[lines - 2];
                                a = lineValues[lines - 1];
                            }
                            else
                            {
                                b = lineValues[0];
                                a = lineValues[1];
                            }
                        }
                        else
                        {

                            if (axisInverted)
                            {
                                b = lineValues[0];
                                a = lineValues[1];
                            }
                            else
                            {
                                b = lineValues[lines - 2];
                                a = lineValues[lines - 1];
                            }

                        }
                        double c = Math.Log(a, axis.m_dLogBase);
                        double d = Math.Log(b, axis.m_dLogBase);
                        start = d;
                        defaultValue = c - d;
                        double lineDifference = defaultValue * 2;
                        double difference = Math.Abs(start % lineDifference);
                        if (defaultValue < Math.Abs(lineDifference - difference))
                        {
                            difference = Math.Abs(lineDifference - difference);
                        }

                        if (Math.Abs(lineDifference - difference) < defaultValue / 2)
                        {
                            difference = 0;
                        }

                        if (defaultValue / 2 < difference)
                        {
                            isAligned = true;
                        }
                    }
                }
            }
            // The stored flag is the negation of the returned value, and the step is cached for a
            // later single-line call.
            axis.m_bGridStripsAligned = !isAligned;
            axis.m_dGridStripStep = defaultValue;
            return isAligned;
        }

        /// <summary>
        /// Calculates grid data for wall.
        /// </summary>
        /// <param name="dataGridX1">Data 1.</param>
        /// <param name="dataGridX2">Data 2.</param>
        /// <param name="dataGridY1">Data 3.</param>
        /// <param name="dataGridY2">Data 4.</param>
        internal virtual void CalculateGridData(out Vector3[] dataGridX1, out Vector3[] dataGridX2, out Vector3[] dataGridY1, out Vector3[] dataGridY2)
        {
            // The base version has no grid, so a plain WallBase draws only its slab.
            dataGridX1 = null;
            dataGridX2 = null;
            dataGridY1 = null;
            dataGridY2 = null;
        }

        /// <summary>
        /// Hide wall?
        /// </summary>
        /// <param name="cameraPosition">Camera position.</param>
        /// <returns>True if the wall is hidden.</returns>
        internal bool IsAutoHidden(Vector3 cameraPosition)
        {
            // With AutoHide off the wall always counts as shown.
            if (!m_bAutoHide)
            {
                return false;
            }

            // C is the center of the chart-box face the wall sits on; without an owner it stays at
            // the origin.
            Vector3 C = new Vector3(0, 0, 0);

            if (this.m_owner != null)
            {
                View3D view = this.m_owner as View3D;

                float fX = view.m_dimensions.m_fX;
                float fY = view.m_dimensions.m_fY;
                float fZ = view.m_dimensions.m_fZ;

                switch (m_wallType)
                {
                    case WallType.Front:
                        C = new Vector3(0, 0, -fZ / 2);
                        break;
                    case WallType.Back:
                        C = new Vector3(0, 0, fZ / 2);
                        break;
                    case WallType.Left:
                        C = new Vector3(-fX / 2, 0, 0);
                        break;
                    case WallType.Right:
                        C = new Vector3(fX / 2, 0, 0);
                        break;
                    case WallType.Top:
                        C = new Vector3(0, fY / 2, 0);
                        break;
                    case WallType.Bottom:
                        C = new Vector3(0, -fY / 2, 0);
                        break;
                }
            }

            // The wall hides when the camera lies on the outer side of its face, that is, when the
            // angle between the face-to-camera vector and the outward normal is under 90 degrees.
            // Example: the back face at Z = 50 with normal (0, 0, 1) and a camera at (0, 0, 200)
            // gives 0 degrees, so it hides; a camera at (0, 0, -200) gives 180 degrees, so it
            // stays.
            double dAngle = VectorMath.CalcAngle(cameraPosition - C, m_normal);

            if (dAngle < System.Math.PI / 2.0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Stores the mouse ray and handles mouse interaction.
        /// </summary>
        /// <param name="args">Mouse event arguments.</param>
        /// <param name="type">Mouse event type.</param>
        /// <param name="ray">Mouse ray.</param>
        /// <param name="hitInfo">Hit information.</param>
        /// <returns>True if object interacts with the ray.</returns>
        internal bool UpdateRenderablesXY(System.Windows.Input.MouseEventArgs args, MouseEventType type, Ray ray, MouseHitInfo hitInfo)
        {
            // IsMouseOver tests this stored ray rather than a fresh one, so the ray has to be
            // stored before hover checks for this mouse event.
            this.m_mouseRay = ray;
            return base.InitMouseInteraction(args, type, hitInfo, true, false);
        }

        /// <summary>
        /// Checks if the mouse is over the wall.
        /// </summary>
        /// <param name="x">X coordinate.</param>
        /// <param name="y">Y coordinate.</param>
        /// <returns>True if the mouse ray hits the wall.</returns>
        public override bool IsMouseOver(int x, int y)
        {
            // No View3D owner, no chart or no renderer means no hit.
            View3D view = this.m_owner as View3D;

            if (view == null)
            {
                return false;
            }

            if (this.m_chart == null || this.m_chart.m_rd == null)
            {
                return false;
            }

            float f = 0;

            // Uses the ray stored by the last UpdateRenderablesXY call and the box from the last
            // generation.
            return IntersectsRay(x, y, this.m_mouseRay, out f);
        }

        /// <summary>
        /// Checks if the ray hits the wall bounding box.
        /// </summary>
        /// <param name="x">X coordinate.</param>
        /// <param name="y">Y coordinate.</param>
        /// <param name="ray">Ray.</param>
        /// <param name="f">Distance from the ray position to the hit point.</param>
        /// <returns>True if the ray hits.</returns>
        internal bool IntersectsRay(int x, int y, Ray ray, out float f)
        {
            f = float.MaxValue;

            // A zero-size box, as left by a generation that returned early, never counts as hit.
            if ((m_boundingBox.Maximum - m_boundingBox.Minimum).LengthSquared() == 0)
            {
                return false;
            }

            Vector3 jRay = new Vector3();
            // SharpDX's Ray.Intersects with an out point reports the hit point on the box.
            bool isHit = ray.Intersects(ref this.m_boundingBox, out jRay);

            // f is the distance from the ray origin to that point; it only means something when
            // isHit is true.
            f = Vector3.Distance(ray.Position, jRay);
            return isHit;
        }

        #endregion Methods 

        #region Events (1) 

        public override void ChildPropertyChanged(object relayer, object source, uint flags, string param)
        {
            // Only notifications from this wall's own material mark it dirty; every notification
            // is then passed up with this wall as relayer.
            if (source == this.m_material)
            {
                this.m_bNeedsUpdate = true;
            }
            base.ChildPropertyChanged(this, source, flags, param);
        }

        #endregion // Events 

        #region ISubNodeOwner_Functions (2) 

        /// <summary>
        /// <see cref="MouseItemBase.SetSubNodeOwners"/>
        /// </summary>
        public override bool SetSubNodeOwners(IChartNode ownerNode)
        {
            // Handle own reference
            bool done = base.SetSubNodeOwners(ownerNode);
			
            // A change of owner reported by the base marks the wall dirty; the flag is only raised
            // here, never cleared.
            this.m_bNeedsUpdate |= done;

            // Handle subnodes
            if (m_material != null)
            {
                // The material is re-owned by this wall, and its result also counts toward done.
                done |= this.m_material.SetSubNodeOwners(this);
            }

            return done;
        }

        [System.Runtime.Serialization.OnDeserialized()]
        protected void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
        {
            // Sub node owners are rebuilt from this wall. m_normal is not serialized, so it is
            // computed again, and the renderables, also not serialized, are marked for rebuilding.
            SetSubNodeOwners(this);

            this.m_bNeedsUpdate = true;
            this.CalcNormal();
        }

        #endregion // ISubNodeOwner_Functions 

        #region Misc_Functions (4) 

        /// <summary>
        /// <see cref="System.Object.ToString"/> 
        /// </summary>
        public override string ToString()
        {
            return "";
        }

        /// <summary>
        /// Gets grid strip color 1.
        /// </summary>
        /// <returns>Gets grid strip color 1.</returns>
        public System.Windows.Media.Color GetGridStripColor1()
        {
            // ConversionRoutines.A turns the stored drawing color into the WPF color returned.
            return ConversionRoutines.A(this.m_colorWallGridDim1);
        }

        /// <summary>
        /// Gets grid strip color 2.
        /// </summary>
        /// <returns>Gets grid strip color 2.</returns>
        public System.Windows.Media.Color GetGridStripColor2()
        {
            return ConversionRoutines.A(this.m_colorWallGridDim2);
        }

        /// <summary>
        /// Setter for GridStrip color 1. Internal use only.
        /// </summary>
        /// <param name="color">Color</param>
        public void SetGridStripColor1(System.Windows.Media.Color color)
        {
            // The field is updated first. Dimension 1 is the X strip color on XY and XZ walls and
            // the Y strip color on YZ walls, matching GetAxisForGrid1.
            this.m_colorWallGridDim1 = ConversionRoutines.ToDrawingColor(color);

            if (this is WallXY)
            {
                (this as WallXY).SetCurrentValue(WallXY.GridStripColorXProperty, color);
            }
            else if (this is WallXZ)
            {
                (this as WallXZ).SetCurrentValue(WallXZ.GridStripColorXProperty, color);
            }
            else if (this is WallYZ)
            {
                (this as WallYZ).SetCurrentValue(WallYZ.GridStripColorYProperty, color);
            }

            // The flag is set explicitly because ChildPropertyChanged marks the wall dirty only
            // for material notifications; the call then passes the change up.
            this.m_bNeedsUpdate = true;
            // Command update
            this.ChildPropertyChanged(this, this, 0, "");
        }

        /// <summary>
        /// Setter for GridStrip color 2. Internal use only.
        /// </summary>
        /// <param name="color">Color.</param>
        public void SetGridStripColor2(System.Windows.Media.Color color)
        {
            // Dimension 2 is the Y strip color on XY walls and the Z strip color on XZ and YZ
            // walls, matching GetAxisForGrid2.
            this.m_colorWallGridDim2 = ConversionRoutines.ToDrawingColor(color);

            if (this is WallXY)
            {
                (this as WallXY).SetCurrentValue(WallXY.GridStripColorYProperty, color);
            }
            else if (this is WallXZ)
            {
                (this as WallXZ).SetCurrentValue(WallXZ.GridStripColorZProperty, color);
            }
            else if (this is WallYZ)
            {
                (this as WallYZ).SetCurrentValue(WallYZ.GridStripColorZProperty, color);
            }

            this.m_bNeedsUpdate = true;
            // Command update
            this.ChildPropertyChanged(this, this, 0, "");
        }

        #endregion Misc_Functions 

        #region Callback_and_Coerce_Functions (6) 

        /// <summary>
        /// Wall visibility property changed.
        /// </summary>
        /// <param name="d">Dependency object.</param>
        /// <param name="e">Event arguments.</param>
        internal static void VisibleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            WallBase wall = (WallBase)d;
            bool newValue = (bool)e.NewValue;

            // Equal values return early; the field mirrors the dependency property only through
            // this callback.
            if (wall.m_bVisible == newValue) return;

            wall.m_bVisible = newValue;
            // Visibility also affects neighbours: floor, ceiling, front and back walls extend only
            // over side walls that are visible.
            wall.PropValueChanged(0);
        }

        /// <summary>
        /// Wall <see cref="WallBase.AutoHide"/> property changed.
        /// </summary>
        /// <param name="d">Dependency object.</param>
        /// <param name="e">Event arguments.</param>
        internal static void AutoHideChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            WallBase wall = (WallBase)d;
            bool newValue = (bool)e.NewValue;

            if (wall.m_bAutoHide == newValue) return;

            wall.m_bAutoHide = newValue;
            // Auto-hide likewise decides whether neighbouring walls extend over this one.
            wall.PropValueChanged(0);
        }

        /// <summary>
        /// Wall thickness property changed.
        /// </summary>
        /// <param name="d">Dependency object.</param>
        /// <param name="e">Event arguments.</param>
        internal static void ThicknessChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            WallBase wall = (WallBase)d;
            float newValue = (float)e.NewValue;

            if (wall.m_fThickness == newValue) return;

            wall.m_fThickness = newValue;
            // Thickness sets the slab depth and how far neighbours extend, so this wall is marked
            // for regeneration.
            wall.m_bNeedsUpdate = true;
            wall.PropValueChanged(0);
        }

        /// <summary>
        /// Wall material property changed.
        /// </summary>
        /// <param name="d">Dependency object.</param>
        /// <param name="e">Event arguments.</param>
        internal static void MaterialChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            WallBase wall = (WallBase)d;
            Material3D newValue = (Material3D)e.NewValue;

            // Reference comparison. The early return also ends the nested callback raised when
            // SetMaterial, given null, pushes a new default material back into the property.
            if (wall.m_material == newValue) return;

            // Update
            wall.SetMaterial(newValue);
            wall.PropValueChanged(0);
        }

        internal static object CoerceThickness(DependencyObject d, object baseValue)
        {
            float thickness = (float)baseValue;
            // Thickness below 1 is raised to 1; for example 0.3 or -5 become 1, so each slab is at
            // least one unit deep.
            if (thickness < 1)
            {
                thickness = 1;
            }
            return thickness;
        }

        #endregion Callback_and_Coerce_Functions 

        #region Editable_properties (3) 

        /// <summary>
        /// Gets or sets visibility of Wall.
        /// </summary>
		[System.ComponentModel.Description("Gets or sets if the wall is visible or not. This is a dependency property.")]
		[System.ComponentModel.DefaultValue(true)]
        public bool Visible
        {
            get
            {
                return (bool)GetValue(WallBase.VisibleProperty);
            }
            set
            {
                // SetValue goes through the property system; the field updates only in
                // VisibleChanged, after change detection.
                this.SetValue(WallBase.VisibleProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets hiding Wall if it gets between camera and this Wall.
        /// </summary>
		[System.ComponentModel.DefaultValue(true)]
		[System.ComponentModel.Description("Gets or sets if hides the wall if it gets between the camera and chart contents. This is a dependency property.")]
        public bool AutoHide
        {
            get
            {
                return (bool)GetValue(AutoHideProperty);
            }
            set
            {
                this.SetValue(AutoHideProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets thickness of Wall. Minimum Thickness is 1.0
        /// </summary>
		[System.ComponentModel.Description("Gets or sets thickness of the wall. This is a dependency property.")]
		[System.ComponentModel.DefaultValue(typeof(float), "2")]
        public float Thickness
        {
            get
            {
                return (float)GetValue(WallBase.ThicknessProperty);
            }
            set
            {
                // Values pass CoerceThickness before ThicknessChanged stores them, so any value
                // below 1 reaches m_fThickness as 1.
                this.SetValue(WallBase.ThicknessProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets ChartMaterial of Wall.
        /// </summary>
		[System.ComponentModel.Description("Gets or sets wall material. This is a dependency property.")]
        public Material3D Material
        {
            get
            {
                return (Material3D)GetValue(WallBase.MaterialProperty);
            }
            set
            {
                // Assigning null ends with a new default material, so reading Material afterwards
                // gives that material rather than null.
                this.SetValue(WallBase.MaterialProperty, value);
            }
        }

        #endregion Editable_properties 

        #region Freezable_Functions (1) 

        /// <summary>
        /// <see cref="System.Windows.Freezable.CreateInstanceCore"/>
        /// Creates and returns instance of the element.
        /// </summary>
        /// <returns></returns>
        protected override Freezable CreateInstanceCore()
        {
            // Copies are created through the parameterless constructor, which is passed no owner
            // and no wall type.
            return new WallBase();
        }

        #endregion Freezable_Functions 

        /// <summary>
        /// Begin and end of a grid strip part.
        /// </summary>
        private struct RectXY
        {
            /// <summary>
            /// x1 and x2 bound one strip along whichever axis the array covers; a gridY entry may
            /// hold Y or Z values, and a gridX entry X or Y values.
            /// </summary>
            [System.ComponentModel.Description("Begin data.")]
            public float x1;
            [System.ComponentModel.Description("End data.")]
            public float x2;
        }
    }
}
