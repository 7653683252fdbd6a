using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Design;
using System.IO.IsolatedStorage;
using System.Resources;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Arction.WinForms.Charting.TypeConverters;

namespace Arction.WinForms.Charting
{
	// PointIntXY as 004 holds it (Arction/LightningChartUltimate/Chart.cs, a file that also holds classes this assembly has in newer versions).
    /// <summary>
    /// Editable 2D point in int. Every setter and SetValues notifies the owner so the chart
    /// redraws.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(GeneralTypeConverter))]
    [Description("XY point")]
    public class PointIntXY : ChartNode
    {
        internal int m_iX;
        internal int m_iY;

        /// <summary>
        /// Creates a new 2D point
        /// </summary>
        public PointIntXY(IChartNode owner, int x, int y) :
            base(owner)
        {
            this.m_iX = x;
            this.m_iY = y;
        }

        /// <summary>
        /// Creates a new 2D point
        /// </summary>
        public PointIntXY()
        {
            this.m_iX = 0;
            this.m_iY = 0;
        }

        /// <summary>
        /// Creates a new 2D point
        /// </summary>
        public PointIntXY(int x, int y)
        {
            // Unlike the IChartNode overload, no owner is passed here.
            this.m_iX = x;
            this.m_iY = y;
        }

        public void SetValues(int x, int y)
        {
            this.m_iX = x;
            this.m_iY = y;

            this.ChildPropertyChanged(this, this, 0u, "");
        }


        /// <summary>
        /// Called after deserialization to set sub node owners.
        /// </summary>
        [OnDeserialized]
        protected void OnDeserialized(StreamingContext context)
        {
            this.SetSubNodeOwners(this);
        }

        public override string ToString()
        {
            return "";
        }

        
        /// <summary>
        /// X value.
        /// </summary>
        [DefaultValue(0)]
        [Description("X value")]
        public int X
        {
            get { return this.m_iX; }
            set
            {
                this.m_iX = value;
                this.ChildPropertyChanged(this, this, 0u, "");
            }
        }


        /// <summary>
        /// Y value.
        /// </summary>
        [DefaultValue(0)]
        [Description("Y value")]
        public int Y
        {
            get { return this.m_iY; }
            set
            {
                this.m_iY = value;
                this.ChildPropertyChanged(this, this, 0u, "");
            }
        }
    } 
}
