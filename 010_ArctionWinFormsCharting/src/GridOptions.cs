/*
 * Holds grid line settings for a chart node: visibility, color, line pattern and pattern scale.
 * Each property setter stores its value and then calls OnPropertyTreeChange. That method is
 * overridden here to mark the M node when it is an AxisPolarBase before passing the change to the
 * base with this object as sender. PatternScale is clamped so it never drops below 1.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.TypeConverters;
using Arction.RenderingDefinitions;

namespace Arction.WinForms.Charting
{
    #region class GridOptions : ChartNode -------------------------------------
	/// <summary>
	/// Grid options.
	/// </summary>
    [Serializable]
    [TypeConverter(typeof(GeneralTypeConverter))]
    [Description("Grid options.")]
    public class GridOptions : ChartNode, IGridOptions
    {
        #region Fields. -------------------------------------------------
        /// <summary>
        /// Initial values match the DefaultValue attributes on the properties: visible, black,
        /// solid and scale 1.
        /// </summary>
        internal bool       m_bVisible = true;
        internal System.Drawing.Color        m_color = System.Drawing.Color.Black;
        internal LinePattern m_enumPattern = LinePattern.Solid;
        internal int        m_iPatternScale = 1;
        #endregion

	    #region Constructors. -------------------------------------------
        /// <summary> Constructor.
        /// </summary>
        public GridOptions() : base()
		{
		}
        /// <summary> Constructor.
        /// </summary>
        public GridOptions(IChartNode owner) : base(owner)
		{
			// Instances created with an owner start black, as the parameterless constructor keeps.
			m_color = System.Drawing.Color.Black;
		}
		#endregion

        #region properties ----------------------------------------------

        #region interface IGridOptions --------------------------------------------
        /// <summary>
        /// Is grid visible or not.
        /// </summary>
        [Description("Is grid visible or not.")]
        [DefaultValue(true)]
        public bool Visible
        {
            get { return m_bVisible; }
            set
            {
                // Setters in this class do not compare old and new values, so assigning the same
                // value still notifies with flag 0 and an empty path.
                m_bVisible = value;
                OnPropertyTreeChange(this, this, 0u, "");
            }
        }


        /// <summary>
        /// Line color.
        /// </summary>
        [DefaultValue(typeof(System.Drawing.Color), "Black")]
        [Description("Line color.")]
        [RefreshProperties(RefreshProperties.All)]
        public System.Drawing.Color Color
        {
            get { return m_color; }
            set
            {
                m_color = value;
                OnPropertyTreeChange(this, this, 0u, "");
            }
        }


        /// <summary>
        /// Line pattern.
        /// </summary>
        [DefaultValue(LinePattern.Solid)]
        [Description("Line pattern.")]
        public LinePattern Pattern
        {
            get { return m_enumPattern; }
            set
            {
                m_enumPattern = value;
                OnPropertyTreeChange(this, this, 0u, "");
            }
        }


        /// <summary>
        /// Pattern scale.
        /// </summary>
        [Description("Pattern scale.")]
        [DefaultValue(1)]
        public int PatternScale
        {
            get { return m_iPatternScale; }
            set
            {
                // Values below 1 are clamped: 0 or -5 are stored as 1, while 3 stays 3.
                m_iPatternScale = Math.Max(value, 1);
                OnPropertyTreeChange(this, this, 0u, "");
            }
        }
        #endregion
        #endregion

        #region methods -------------------------------------------------
		/// <summary> Disposes unmanaged resources.
		/// </summary>
		protected override void Dispose(bool disposing) 
		{
 			// Nothing extra is released here, because every field in this class is a bool, Color,
 			// enum or int.
 			base.Dispose(disposing);	
		}
        [OnDeserialized]
        protected void OnDeserialized(StreamingContext context)
        {
        }
        /// <summary>
        /// Every grid property change passes through here, so when M is an AxisPolarBase its
        /// m_bPatternAlignMinor flag is set before the change propagates.
        /// </summary>
        internal override void OnPropertyTreeChange(object sender, object eventSource, uint changeFlags, string path)
        {
            // For axis polar.
            if(M != null)
            {
                if(M is AxisPolarBase) (M as AxisPolarBase).m_bPatternAlignMinor = true;
            }
            // Whatever sender was passed in, the base receives this object as sender.
            base.OnPropertyTreeChange(this, eventSource, changeFlags, path);
        }
        /// <summary>
        /// Return 'this' as string.
        /// </summary>
        /// <returns>Always returns empty string.</returns>
        public override string ToString()
        {
            return "";
        }
        #endregion
    }
    #endregion
}
