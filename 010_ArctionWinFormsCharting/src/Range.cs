/*
 * Holds a min/max pair of any type as a chart node that reports edits to its owner and adopts
 * bounds that are themselves chart nodes as children. Min, Max and SetValues store the new value
 * and then call NotifyOwner with NotifyID.General. Only the Min and Max setters re-parent a
 * chart-node bound to this range. SetOwnerRecursive attaches the range to a new owner and then
 * passes itself down to both bounds. Dispose releases any disposable bounds before the base class
 * runs. RangeInt, RangeRGB and RangeXYZ fix T to int, PointRGB and PointFloatXYZ.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Runtime.Serialization;

namespace Arction.WinForms.Charting
{
    /// <summary>
    /// Generic Range
    /// </summary>
    [DescriptionAttribute("Generic Range.")]
    [Serializable]
    [TypeConverter(typeof(Arction.WinForms.Charting.TypeConverters.GeneralTypeConverter))]
    public class Range<T> : ChartNode
    {
        #region Variables

        /// <summary>
        /// Code in the same assembly can write these fields directly, which skips both the owner
        /// notification and re-parenting.
        /// </summary>
        internal T m_min;
        internal T m_max;

        #endregion
 
        #region Constructors

        /// <summary>
        /// Both bounds start at default(T), for example 0 for int or null for a reference type, and
        /// there is no owner.
        /// </summary>
        public Range() : base(null)
        {

        }
        /// <summary>
        /// The bounds are stored as given, with no re-parenting, so a chart-node bound keeps its
        /// old owner until SetOwnerRecursive runs.
        /// </summary>
        public Range(IChartNode owner, T min, T max)
            : base(owner)
        {
            this.m_min = min;
            this.m_max = max;
        }
        public Range(T min, T max)
            : base(null)
        {
            m_min = min;
            m_max = max;
        }

        /// <summary>
        /// Both bounds change before one notification is sent, so a listener never sees a
        /// half-updated pair; unlike the property setters, chart-node bounds are not re-parented.
        /// </summary>
        public void SetValues(T min, T max)
        {
            this.m_min = min;
            this.m_max = max;
            this.NotifyOwner(this, this, NotifyID.General, "");
        }
        #endregion
        #region Methods

        [OnDeserialized]
        protected void OnDeserialized(StreamingContext context)
        {
            
        }

        internal override bool SetOwnerRecursive(ChartNode owner)
        {
            // `|=` does not short-circuit, so both bounds are always visited; for example, if base
            // returns false and Max returns true, the result is true.
            var changed = base.SetOwnerRecursive(owner);
            if (m_max is ChartNode)
            {
                changed |= (m_max as ChartNode).SetOwnerRecursive(this);
            }
            if (m_min is ChartNode)
            {
                changed |= (m_min as ChartNode).SetOwnerRecursive(this);
            }
            
            return changed;
        }


        /// <summary>
        /// Bounds are disposed and cleared only when disposing is true, but base.Dispose runs on
        /// both paths.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                //Dispose managed resources

                var max = m_max as IDisposable;
                var min = m_min as IDisposable;
                // For int bounds, both `as` casts give null and nothing is disposed.
                if (min != null)
                    min.Dispose();
                if (max != null)
                    max.Dispose();

                // Resetting to default(T) keeps the range from holding references to objects that
                // are already disposed.
                m_max = default(T);
                m_min = default(T);
            }

            //Call base.Dispose last

            base.Dispose(disposing);
        }



        public override string ToString()
        {
            return "";
        }

        #endregion
        #region Properties
        /// <summary>
        /// Min value
        /// </summary>
        [DescriptionAttribute("Min value")]
        [DefaultValue(typeof(object),"0")]
        public T Min
        {
            get
            {
                return m_min;
            }
            set
            {
                this.m_min = value;
                // The test is false for int, so only bounds that are chart nodes get this range as
                // their owner.
                if (m_min is ChartNode)
                {
                    (m_min as ChartNode).SetOwnerRecursive(this);
                }
                // The owner is notified after re-parenting, so it sees the new bound already
                // attached.
                this.NotifyOwner(this, this, NotifyID.General, "");
            }
        }
        /// <summary>
        /// Max value
        /// </summary>
        [DefaultValue(typeof(object), "0")]
        [DescriptionAttribute("Max value")]
        public T Max
        {
            get
            {
                return m_max;
            }
            set
            {
                this.m_max = value;
                if (m_max is ChartNode)
                {
                    (m_max as ChartNode).SetOwnerRecursive(this);
                }
                this.NotifyOwner(this, this, NotifyID.General, "");
            }
        }
        #endregion

    }
    /// <summary>
    /// Range Int
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(Arction.WinForms.Charting.TypeConverters.GeneralTypeConverter))]
    public class RangeInt : Range<int>
    {
        public RangeInt()
        { }
        public RangeInt(IChartNode owner, int min, int max)
            : base(owner, min, max)
        { }
        /// <summary>
        /// Passing a null owner makes this the same as the two-argument base constructor.
        /// </summary>
        public RangeInt(int min, int max)
            : base(null, min, max)
        { }
    }

    /// <summary>
    /// Range RGB
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(Arction.WinForms.Charting.TypeConverters.GeneralTypeConverter))]
    public class RangeRGB : Range<PointRGB>
    {
        public RangeRGB()
        { }
        public RangeRGB(IChartNode owner, PointRGB min, PointRGB max)
            : base(owner, min, max)
        { }
        public RangeRGB(PointRGB min, PointRGB max)
            : base(null, min, max)
        { }
    }

    /// <summary>
    /// Range XYZ
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(Arction.WinForms.Charting.TypeConverters.GeneralTypeConverter))]
    public class RangeXYZ : Range<PointFloatXYZ>
    {
        public RangeXYZ()
        { }
        public RangeXYZ(IChartNode owner, PointFloatXYZ min, PointFloatXYZ max)
            : base(owner, min, max)
        { }
        public RangeXYZ(PointFloatXYZ min, PointFloatXYZ max)
            : base(null, min, max)
        { }
    }
}
