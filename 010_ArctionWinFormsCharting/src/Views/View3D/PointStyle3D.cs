/*
 * Describes how a 3D point is drawn: either a 3D shape or a 2D shape style, together with a size,
 * a rotation and a detail level. It owns three child nodes, for size, rotation and 2D shape. It
 * creates them at construction, adopts replacements through SetOwner, recreates defaults when null
 * is assigned, disposes them and passes SynchronizeProperties on to them. Changes reported by the
 * children come in through WEC into NotifyChanged. For cones, cylinders and spheres, NotifyChanged
 * rewrites the size so that its dimensions stay tied together, then passes the report on to the
 * base.
 */
using System.ComponentModel;
using Arction.RenderingDefinitions;

namespace Arction.WinForms.Charting.Views.View3D
{
    /// <summary>
    /// 3D point style class.
    /// </summary>
    [Description("Point style in 3D.")]
    [TypeConverter(typeof(TypeConverters.GeneralTypeConverter))]
    [System.Serializable]
    public class PointStyle3D : ChartNode, IChartOwner
    {
        #region Internal-Variables

        /**********************  Render info  ***********************************/

        internal PointShape3D m_shape;
        /// <summary>
        /// Width, height and depth of the shape; NotifyChanged ties these together for cones,
        /// cylinders and spheres.
        /// </summary>
        internal SizeFloatXYZ m_size;

        /// <summary>The names under which the size reports a change of its width, height and depth.</summary>
        const string CN_SIZE_WIDTH = "Width";
        const string CN_SIZE_HEIGHT = "Height";
        const string CN_SIZE_DEPTH = "Depth";
        internal PointFloatXYZ m_rotation;
        internal PointShapeStyle m_shape2D;
        /// <summary>
        /// The DetailLevel setter never stores less than 2; 30 is the starting value.
        /// </summary>
        internal int m_iDetailLevel = 30;
        internal ShapeType m_shapeType = ShapeType.Shape3D;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        public PointStyle3D(IChartNode owner)
            : base(owner)
        {
            // Both constructors create all three child nodes, so Size3D, Rotation3D and Shape2D
            // are non-null from the start.
            InitializeValues();
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public PointStyle3D()
        {
            InitializeValues();
        }
        #endregion 
        /// <summary>
        /// Children are disposed only when disposing is true, but size and rotation are set to null
        /// in both cases; m_shape2D keeps its reference after being disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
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

        #region ----Internal-Methods----

        /// <summary>
        /// Each child is created with this as owner, which lets its change reports reach WEC and
        /// NotifyChanged.
        /// </summary>
        void InitializeValues()
        {
            InitializeSize();
            InitializeRotation();
            InitializeShape();
        }
        void InitializeSize()
        {
            // The default size is 10 on every axis.
            m_size = new SizeFloatXYZ(this, 10, 10, 10);
        }

        void InitializeRotation()
        {
            m_rotation = new PointFloatXYZ(this, 0, 0, 0);
        }

        void InitializeShape()
        {
            m_shape2D = new PointShapeStyle(this);
        }

        /// <summary>
        /// Adopts the given size by making this its owner; null is replaced by a fresh 10x10x10
        /// size, so m_size is never left null.
        /// </summary>
        void SetSize(SizeFloatXYZ sizeFloatXYZ)
        {
            m_size = sizeFloatXYZ;
            if (m_size != null)
                m_size.SetOwner(this);
            else
                InitializeSize();
        }

        /// <summary>
        /// Same adoption rule as SetSize; null is replaced by a zero rotation (0, 0, 0).
        /// </summary>
        void SetRotation(PointFloatXYZ pointFloatXYZ)
        {
            m_rotation = pointFloatXYZ;
            if (m_rotation != null)
                m_rotation.SetOwner(this);
            else
                InitializeRotation();
        }

        /// <summary>
        /// Same adoption rule as SetSize; null is replaced by a new default PointShapeStyle.
        /// </summary>
        void SetShape2D(PointShapeStyle pointShape2D)
        {
            m_shape2D = pointShape2D;
            if (m_shape2D != null)
                m_shape2D.SetOwner(this);
            else
                InitializeShape();
        }

        /// <summary>
        /// Receives chart changed notifications.
        /// </summary>
        internal override void NotifyChanged(object sender, object source, uint type, string propertyName)
        {
            // Only reports whose source is the size object are adjusted; all other reports go
            // straight to the base.
            if (source == m_size)
            {
                // For a cone or cylinder, a reported width is replaced by the depth and a reported
                // depth by the width. For example, with depth 10 a width report leaves width at
                // 10; height is left alone.
                if (m_shape == PointShape3D.Cone || m_shape == PointShape3D.Cylinder)
                {
                    if (propertyName == CN_SIZE_WIDTH)
                    {
                        m_size.m_fWidth = m_size.m_fDepth;
                    }
                    else if (propertyName == CN_SIZE_DEPTH)
                    {
                        m_size.m_fDepth = m_size.m_fWidth;
                    }
                }
                else if (m_shape == PointShape3D.Sphere)
                {
                    // The initial 1 is always overwritten: each branch picks one dimension and
                    // copies it to all three.
                    float tempValue = 1;
                    if (propertyName == CN_SIZE_WIDTH)
                    {
                        // Width report: all three take the depth, so with depth 10 the result is a
                        // 10x10x10 size.
                        tempValue = m_size.m_fDepth;        
                    }
                    else if (propertyName == CN_SIZE_HEIGHT)
                    {
                        // Height report: the new height wins, so setting height to 15 gives
                        // 15x15x15.
                        tempValue = m_size.m_fHeight;
                    }
                    else
                    {
                        // Depth or any other name: all three take the width.
                        tempValue = m_size.m_fWidth;
                    }
                    m_size.m_fWidth = tempValue;
                    m_size.m_fHeight = tempValue;
                    m_size.m_fDepth = tempValue;
                }
            }
            // The report continues upward with this node as sender, while the original source is
            // kept.
            base.NotifyChanged(this, source, type, propertyName);
        }

        /// <summary>A change reported by a part (its ChartNode.WEC) goes to NotifyChanged.</summary>
        internal override void WEC(object sender, object item, uint flags = 0u, string name = "")
        {
            // Because the flags and name default to 0 and an empty string, a child that reports
            // without them reaches NotifyChanged with those values.
            NotifyChanged(sender, item, flags, name);
        }

        /// <summary>
        /// Every child is synchronized with this node as the synchronizer. |= does not
        /// short-circuit, so all children run even after one returns true, and the result is true
        /// if the base or any child reported true.
        /// </summary>
        internal override bool SynchronizeProperties(IChartNode synchronizer)
        {
            bool result = base.SynchronizeProperties(synchronizer);

            if (m_size != null)
                result |= m_size.SynchronizeProperties(this);

            if (m_rotation != null)
                result |= m_rotation.SynchronizeProperties(this);

            if (m_shape2D != null)
                result |= m_shape2D.SynchronizeProperties(this);

            return result;
        }
        #endregion

        #region Serialization
        [System.Runtime.Serialization.OnDeserialized()]
        protected void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
        {
        }
        #endregion

        #region Public-Properties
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
                // Changing the shape does not reshape the size at once; the cone, cylinder and
                // sphere rules apply only on the next change reported by the size object.
                m_shape = value;
                NotifyChanged(this, this, 0, "");
            }
        }

        [Description("Shape type.")]
        [DefaultValue(ShapeType.Shape3D)]
        public ShapeType ShapeType
        {
            get
            {
                return m_shapeType;
            }
            set
            {
                m_shapeType = value;
                NotifyChanged(this, this, 0, "");
            }
        }

        [Description("Shape type for 2D type.")]
        public PointShapeStyle Shape2D
        {
            get
            {
                return m_shape2D;
            }
            set
            {
                // Assigning null here installs a fresh default style before the change is
                // reported.
                SetShape2D(value);
                NotifyChanged(this, this, 0, "");
            }
        }

        [Description("Point size, 3D shape.")]
        public SizeFloatXYZ Size3D
        {
            get
            {
                return m_size;
            }
            set
            {
                // The replacement is adopted as is. The report names this node as its source, so
                // the cone and sphere size rules are not applied to it now.
                SetSize(value);
                NotifyChanged(this, this, 0, "");
            }
        }

        [Description("Detail level effecting some shape styles.")]
        [DefaultValue(30)]
        public int DetailLevel
        {
            get { return m_iDetailLevel; }
            set
            {
                // Values below 2 are raised, so 0 or 1 becomes 2.
                if (value < 2)
                    value = 2;
                m_iDetailLevel = value;
                NotifyChanged(this, this, 0, "");
            }
        }

        [Description("Rotating angles of 3D shape, in degrees.")]
        public PointFloatXYZ Rotation3D
        {
            get
            {
                return m_rotation;
            }
            set
            {
                // Assigning null installs a zero rotation before the change is reported.
                SetRotation(value);
                NotifyChanged(this, this, 0, "");
            }
        }

        #endregion

        #region ToString
        
        public override string ToString()
        {
            return "";
        }
        #endregion
    }
}
