using System;
using System.Runtime.Serialization;
using Arction.Wpf.Charting.TypeConverters;
using System.ComponentModel;
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting.Views.View3D
{
    /// <summary>
    ///   Point style in 3D.
    /// </summary>
    [Serializable()]
    [TypeConverter(typeof (GeneralTypeConverter))]
    [Description("Point style in 3D.")]
    public class PointStyle3D : ChartNode
    {
        #region Constructor / Destructor

        /// <summary>
        ///   Default constructor.
        /// </summary>
        /// <param name = "owner">Owner component of this class instance.</param>
        public PointStyle3D(IChartNode owner) : base(owner)
        {
            // Both constructors create the size, rotation and 2D style so these members are never
            // null after construction.
            InitDefaults();
        }

        /// <summary>
        ///   Default constructor.
        /// </summary>
        public PointStyle3D()
        {
            InitDefaults();
        }

        /// <summary>
        ///   Called when resources must be freed.
        /// </summary>
        /// <param name = "disposing">True if this method has been called manually.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The child nodes are disposed only when disposing is true, but the size and
                // rotation references are cleared in either case.
                if (m_rotation != null)
                    m_rotation.Dispose();
                if (m_size != null)
                    m_size.Dispose();
                if (m_shape2D != null)
                    m_shape2D.Dispose();
            }
            m_rotation = null;
            m_size = null;
            base.Dispose(disposing);
        }

        #endregion

        #region class fields

        /// <summary>
        ///   Shape type for 2D type.
        /// </summary>
        internal PointShapeStyle m_shape2D;

        /// <summary>
        /// Default detail level; the DetailLevel setter keeps it at 2 or more.
        /// </summary>
        internal int m_iDetailLevel = 30;

        /// <summary>
        ///   Shape of point in 3D Point Series.
        /// </summary>
        internal PointShape3D m_shape;

        /// <summary>
        ///   Shape type.
        /// </summary>
        internal ShapeType m_shapeType = ShapeType.Shape3D;

        /// <summary>
        ///   Point size in 3D Point Series.
        /// </summary>
        internal SizeFloatXYZ m_size;

        /// <summary>
        ///   Rotation angle of 3D shape.
        /// </summary>
        internal PointFloatXYZ m_rotation;

        #endregion

        #region private methods

        private void InitDefaults()
        {
            CreateDefaultSize();
            CreateDefaultRotation();
            CreateDefaultShape2D();
        }

        // Default Size
        private void CreateDefaultSize()
        {
            m_size = new SizeFloatXYZ(this, 10, 10, 10);
        }

        // Default Rotation
        private void CreateDefaultRotation()
        {
            m_rotation = new PointFloatXYZ(this, 0, 0, 0);
        }

        // Default 2D Style
        private void CreateDefaultShape2D()
        {
            m_shape2D = new PointShapeStyle(this);
        }


        // Size.set
        private void SetSize(SizeFloatXYZ size)
        {
            m_size = size;
            // Assigning null puts back a fresh default size of 10 x 10 x 10 instead of leaving the
            // member null.
            if (m_size != null)
                m_size.TDC(this);
            else
                CreateDefaultSize();
        }

        // Rotation.set
        private void SetRotation(PointFloatXYZ rotation)
        {
            m_rotation = rotation;
            // Assigning null puts back a fresh default rotation of 0, 0, 0.
            if (m_rotation != null)
                m_rotation.TDC(this);
            else
                CreateDefaultRotation();
        }

        // 2D Point Style.set
        private void SetShape2D(PointShapeStyle shape2D)
        {
            m_shape2D = shape2D;
            // Assigning null puts back a fresh default 2D style owned by this node.
            if (m_shape2D != null)
                m_shape2D.TDC(this);
            else
                CreateDefaultShape2D();
        }

        #endregion

        #region internal methods

        /// <summary>
        ///   If the model was modified, makes the chart to regenerate.
        /// </summary>
        /// <param name = "sender">Component, which called this method.</param>
        /// <param name = "who">Component, which is changed and caused the need to call this method.</param>
        /// <param name = "op">The operation code.</param>
        /// <param name = "hint">Hint provided by the changed component.</param>
        internal override void SDC(object sender, object who, uint op, string hint)
        {
            // Size changes are forced to fit the current shape before the change is passed on, so
            // the other dimensions follow the one just edited.
            if (who == m_size)
            {
                // Cone and cylinder keep width equal to depth; for example setting depth to 8 also
                // sets width to 8, while height stays on its own.
                if (m_shape == PointShape3D.Cone || m_shape == PointShape3D.Cylinder)
                {
                    if (hint == "depth")
                        m_size.m_fWidth = m_size.m_fDepth;
                    else if (hint == "width")
                        m_size.m_fDepth = m_size.m_fWidth;
                }
                else if (m_shape == PointShape3D.Sphere)
                {
                    // A sphere takes the edited dimension for all three, and falls back to width
                    // when the hint names none; setting height to 6 gives 6 x 6 x 6.
                    float v = 1;
                    if (hint == "depth")
                        v = m_size.m_fDepth;
                    else if (hint == "height")
                        v = m_size.m_fHeight;
                    else
                        v = m_size.m_fWidth;
                    m_size.m_fWidth = v;
                    m_size.m_fHeight = v;
                    m_size.m_fDepth = v;
                }
            }
            // The change is passed on with this node as the sender, whatever sender was given.
            base.SDC(this, who, op, hint);
        }

        /// <summary>
        ///   Is called after changing the attributes. Updates the size and rotation components as well.
        /// </summary>
        /// <param name = "caller">Node that initiated the update.</param>
        /// <returns>True if anything was changed.</returns>
        internal override bool TDC(A.A caller)
        {
            // The size, rotation and 2D style children are refreshed as well, and the result is true
            // if any of them reports a change.
            bool overall = base.TDC(caller);
            overall |= m_size.TDC(this);
            overall |= m_rotation.TDC(this);
            overall |= m_shape2D.TDC(this);
            return overall;
        }

        #endregion

        #region Serialization

        /// <summary>
        ///   Called when deserialization has been finished.
        /// </summary>
        /// <param name = "context">Serialization context.</param>
        [OnDeserialized]
        protected void OnDeserialized(StreamingContext context)
        {
            // After deserialization the child nodes are relinked to this node through TDC.
            TDC(this);
        }

        #endregion

        #region public methods

        /// <summary>
        ///   Current options in string format.
        /// </summary>
        /// <returns>Current options as string.</returns>
        public override string ToString()
        {
            return "";
        }

        #endregion

        #region properties

        /// <summary>
        /// The default attribute says Box, but the field starts at the enum's zero value, so the
        /// two can differ.
        /// </summary>
        [Description("Shape.")]
        [DefaultValue(PointShape3D.Box)]
        public PointShape3D Shape3D
        {
            get
            {
                return m_shape;
            }
            set
            {
                m_shape = value;
                SDC(this, this, 0, "");
            }
        }

        /// <summary>
        ///   Shape type.
        /// </summary>
        [DefaultValue(ShapeType.Shape3D)]
        [Description("Shape type.")]
        public ShapeType ShapeType
        {
            get
            {
                return m_shapeType;
            }
            set
            {
                m_shapeType = value;
                SDC(this, this, 0, "");
            }
        }

        /// <summary>
        ///   Shape type for 2D type.
        /// </summary>
        [Description("Shape type for 2D type.")]
        public PointShapeStyle Shape2D
        {
            get
            {
                return m_shape2D;
            }
            set
            {
                SetShape2D(value);
                SDC(this, this, 0, "");
            }
        }

        /// <summary>
        ///   Point size, 3D shape.
        /// </summary>
        [Description("Point size, 3D shape.")]
        public SizeFloatXYZ Size3D
        {
            get
            {
                return m_size;
            }
            set
            {
                // A null value is replaced with the default size before the change is reported.
                SetSize(value);
                SDC(this, this, 0, "");
            }
        }

        /// <summary>
        ///   Detail level effecting some shape styles.
        /// </summary>
        [DefaultValue(30)]
        [Description("Detail level effecting some shape styles.")]
        public int DetailLevel
        {
            get
            {
                return m_iDetailLevel;
            }
            set
            {
                // Values below 2 are raised to 2, so 0 or a negative value is stored as 2.
                if (value < 2)
                    value = 2;
                m_iDetailLevel = value;
                SDC(this, this, 0, "");
            }
        }

        /// <summary>
        ///   Rotating angles of 3D shape.
        /// </summary>
        [Description("Rotating angles of 3D shape, in degrees.")]
        public PointFloatXYZ Rotation3D
        {
            get
            {
                return m_rotation;
            }
            set
            {
                SetRotation(value);
                SDC(this, this, 0, "");
            }
        }

        #endregion
    }
}
