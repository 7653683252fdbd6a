using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Runtime.Remoting;

namespace Arction.LightningChartUltimate.Axes
{
    /// <summary>
    /// Custom axis tick.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(Arction.LightningChartUltimate.TypeConverters.GeneralTypeConverter))]
    [Description("Custom axis tick")]
    public class CustomAxisTick : ChartNode
    {
        internal double m_dValue;
        /// <summary>
        /// This initial text matches the DefaultValue of LabelText and is what a tick shows until a
        /// label is assigned.
        /// </summary>
        internal string m_strText = "- - -";

        #region Constructor & disposing ---------------------------------------------------------------------------------------
        
        /// <summary>
        /// Constructor.
        /// </summary>
        public CustomAxisTick()
            : base()
        {

        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="owner"></param>
        public CustomAxisTick(AxisBase owner)
            : base(owner)
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="axisValue"></param>
        /// <param name="labelText"></param>
        public CustomAxisTick(AxisBase owner, double axisValue, string labelText)
            : base(owner)
        {
            // Value and text are set before SecondTickPass, so the owner sees the finished tick.
            m_strText = labelText;
            m_dValue = axisValue;
            // Only this constructor calls SecondTickPass. A null owner throws here. The AxisValue
            // and LabelText setters never call it and only raise ChildPropertyChanged.
            owner.SecondTickPass();
        }

        /// <summary>
        /// Destructor.
        /// </summary>
        ~CustomAxisTick()
        {
            // Dispose is empty, so the finalizer releases nothing.
            this.Dispose();
        }

        /// <summary>
        /// Disposes all resources that may have reserved. Will be called always by
        /// the owner object.
        /// </summary>
        public void Dispose()
        {
        }
        #endregion

        #region Serialization -------------------------------------------------------------------------------------------------

        [OnDeserialized]
        protected void OnDeserialized(StreamingContext context)
        {
            // OnDeserialized runs after the whole graph is rebuilt, so SetSubNodeOwners sees
            // populated fields.
            this.SetSubNodeOwners(this);
        }

        #endregion

        /// <summary>
        /// Converts this object to a concise readable style string representation of the object.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return "";
        }

        #region Properties ----------------------------------------------------------------------------------------------------

        /// <summary>
        /// Axis value.
        /// </summary>
        [DefaultValue(0.0)]
        [Description("Value at axis")]
        public double AxisValue
        {
            set
            {
                // No range or NaN check. Any double is stored, and equal values still notify.
                m_dValue = value;
                ChildPropertyChanged(this, this, 0, "");
            }
            get
            {
                return m_dValue;
            }
        }

        /// <summary>
        /// Label text.
        /// </summary>
        [DefaultValue("- - -")]
        [Description("Label text")]
        public string LabelText
        {
            set
            {
                // Null is stored as given. There is no check here.
                m_strText = value;
                ChildPropertyChanged(this, this, 0, "");
            }
            get
            {
                return m_strText;
            }
        }
        #endregion
    }
}
