/*
 * Holds the display settings of an X axis: visibility, a position kept between 0 and 100 percent,
 * label alignment, and separate tick styles and grids for major and minor divisions. Every
 * property setter stores its value and then calls ChildPropertyChanged, which hands the
 * notification to the owner node with this object as relayer, so changes travel up the chart tree.
 * The owner link is not serialized. After deserialization, SetSubNodeOwners relinks the four child
 * nodes to this object. This object's own owner stays null until SetSubNodeOwners is called with a
 * different node.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Runtime.InteropServices;

namespace Arction.LightningChartUltimate.Axes
{
    /// <summary>
    /// X axis options class.
    /// </summary>
    [Serializable, ComVisible(true)]
    [Description("X axis options class.")]
    [TypeConverter(typeof(Arction.LightningChartUltimate.TypeConverters.AxisXOptionsConverter))]
    public class AxisXOptions : IChartNode 
    {
        #region members

        /// <summary>
        /// Parent node that receives change notifications; because it is marked NonSerialized it is
        /// null after deserialization until SetSubNodeOwners supplies a node.
        /// </summary>
        [NonSerialized]
        internal IChartNode m_owner;

        internal bool m_bVisible = true;

        internal double m_dPositionInPercents = 100.0;

        internal Alignment m_enumLabelsPos = Alignment.Far;

        internal AxisTickStyle m_tickStyleMajor;

        internal AxisTickStyle m_tickStyleMinor;

        internal GridOptions m_majorGrid;

        internal GridOptions m_minorGrid;

        #endregion

        #region construction

        /// <summary>
        /// Constructor.
        /// </summary>
        [Description("Constructor.")]
        public AxisXOptions(IChartNode owner)
        {
            // The four child nodes receive the same owner that was passed in here, not this
            // object.
            m_owner = owner;
            m_bVisible = true;
            m_dPositionInPercents = 100.0;
            m_enumLabelsPos = Alignment.Far;
            m_tickStyleMajor = new AxisTickStyle(m_owner);
            m_tickStyleMinor = new AxisTickStyle(m_owner);
            m_majorGrid = new GridOptions(m_owner);
            m_minorGrid = new GridOptions(m_owner);
        }

        #endregion

        #region properties

        /// <summary>
        /// Is axis visible or not.
        /// </summary>
        [Description("Is axis visible or not.")]
        public bool Visible
        {
            get
            {
                return m_bVisible;
            }
            set
            {
                m_bVisible = value;
                ChildPropertyChanged(this, this, 0, "");
            }
        }

        /// <summary>
        /// Y Axis placement as percents of the graph height.
        /// </summary>
        [Description("Y Axis placement as percents of the graph height.")]
        public double Position
        {
            get
            {
                return m_dPositionInPercents;
            }
            set
            {
                // Out-of-range values are clamped rather than rejected, so 120 is stored as 100
                // and -5 as 0, and the change is still reported.
                if (value < 0.0) value = 0.0;
                if (value > 100.0) value = 100.0;
                m_dPositionInPercents = value;
                ChildPropertyChanged(this, this, 0, "");
            }
        }

        /// <summary>
        /// Labels position.
        /// </summary>
        [Description("Labels position.")]
        public Alignment LabelsPosition
        {
            get
            {
                return m_enumLabelsPos;
            }
            set
            {
                m_enumLabelsPos = value;
                ChildPropertyChanged(this, this, 0, "");
            }
        }

        /// <summary>
        /// Major Tick style.
        /// </summary>
        [Description("Major Tick style.")]
        public AxisTickStyle MajorTickStyle
        {
            get
            {
                return m_tickStyleMajor;
            }
            set
            {
                // No null check is made here, but SetSubNodeOwners dereferences this field and the
                // other three child fields, so all four must stay non-null.
                m_tickStyleMajor = value;
                ChildPropertyChanged(this, this, 0, "");
            }
        }

        /// <summary>
        /// Minor Tick style.
        /// </summary>
        [Description("Minor Tick style.")]
        public AxisTickStyle MinorTickStyle
        {
            get
            {
                return m_tickStyleMinor;
            }
            set
            {
                m_tickStyleMinor = value;
                ChildPropertyChanged(this, this, 0, "");
            }
        }

        /// <summary>
        /// Major grid.
        /// </summary>
        [Description("Major grid.")]
        public GridOptions MajorGrid
        {
            get
            {
                return m_majorGrid;
            }
            set
            {
                m_majorGrid = value;
                ChildPropertyChanged(this, this, 0, "");
            }
        }

        /// <summary>
        /// Minor grid.
        /// </summary>
        [Description("Minor grid.")]
        public GridOptions MinorGrid
        {
            get
            {
                return m_minorGrid;
            }
            set
            {
                m_minorGrid = value;
                ChildPropertyChanged(this, this, 0, "");
            }
        }

        #endregion

        #region helpers

        /// <summary>
        /// Executed after deserilization.
        /// </summary>
        [OnDeserialized]
        protected void OnDeserialized(StreamingContext context)
        {
            // Passing this object itself only relinks the child nodes, because the ReferenceEquals
            // guard in SetSubNodeOwners keeps it from becoming its own owner.
            this.SetSubNodeOwners(this);
        }

        /// <summary>
        /// Child property has changed.
        /// </summary> 
        [Description("Child property has changed.")]
        public void ChildPropertyChanged(Object relayer, Object source, UInt32 flags, String param)
        {
            // The incoming relayer is replaced by this object while the original source, flags and
            // param pass through unchanged; with no owner the notification is dropped.
            if (m_owner != null)
                m_owner.ChildPropertyChanged(this, source, flags, param);
        }

        /// <summary>
        /// Set subnode owners.
        /// </summary>
        [Description("Set subnode owners.")]
        public bool SetSubNodeOwners(IChartNode ownerNode)
        {
            // The result is true when any owner link was filled in, either here or in one of the
            // children.
            bool result = false;
            if (!object.ReferenceEquals(ownerNode, this))
            {
                // An owner that is already present is never replaced; only a null owner is filled
                // in.
                if (m_owner == null)
                {
                    m_owner = ownerNode as IChartNode;
                    result = true;
                }
            }

            // The |= operator evaluates both sides, so all four children are visited even after an
            // earlier one has reported a change.
            result |= m_majorGrid.SetSubNodeOwners(this);
            result |= m_minorGrid.SetSubNodeOwners(this);
            result |= m_tickStyleMajor.SetSubNodeOwners(this);
            result |= m_tickStyleMinor.SetSubNodeOwners(this);
            return result;
        }

        #endregion
    }
}
