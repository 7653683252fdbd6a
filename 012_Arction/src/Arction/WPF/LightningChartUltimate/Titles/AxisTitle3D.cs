using Arction.WPF.LightningChartUltimate.Annotations;
using Arction.WPF.LightningChartUltimate.AnimationCore;
using Arction.WPF.LightningChartUltimate.Axes;
using Arction.WPF.LightningChartUltimate.Events;
using Arction.WPF.LightningChartUltimate.Generator;
using Arction.WPF.LightningChartUltimate.TypeConverters;
using Arction.WPF.LightningChartUltimate.Views.View3D;
using System;
using System.ComponentModel;
using System.Threading;
using System.Windows;
namespace Arction.WPF.LightningChartUltimate.Titles
{
	/// <summary>
	/// 3D axis title.
	/// </summary>
    [Description("3D axis title.")]
	[Serializable]
	[TypeConverter(typeof(GeneralTypeConverter))]
	public class AxisTitle3D : BorderedFilledTitle
	{
		// Orientation style for axis title
        internal bool m_bAllowUpsideDown = false;
		/// <summary>
		/// These fields and m_bAllowUpsideDown above mirror the dependency properties; their
		/// initial values must equal the PropertyMetadata defaults (OutsideCenter, 8, false),
		/// because the changed callbacks only run on a change.
		/// </summary>
		internal AxisTitleAlignment3D m_alignment = AxisTitleAlignment3D.OutsideCenter;
		internal double m_dDistanceToAxis = 8;

        #region Constructors

        /// <summary>
        /// Default constructor.
        /// </summary>
        public AxisTitle3D()
		{
		}

        /// <summary>
        /// Constructor, takes the owner as a parameter. Owner is the 3D axis for which AxisTitle3D is assigned.
        /// </summary>
        public AxisTitle3D(IChartNode owner)
            : base(owner)
		{
		}

        #endregion

        #region Dependency properties

        /// <summary>
        /// Gets or sets vertical alignment. This is a dependency property.
        /// </summary>
        [Description("Gets or sets vertical alignment. This is a dependency property.")]
        [DefaultValue(AxisTitleAlignment3D.OutsideCenter)]
        public AxisTitleAlignment3D Alignment
        {
            get { return (AxisTitleAlignment3D)this.GetValue(AlignmentProperty); }
            set { this.SetValue(AlignmentProperty, value); }
        }      
		public static readonly DependencyProperty AlignmentProperty =
			DependencyProperty.Register(
            global::A.DK.B(16912), 
			typeof(AxisTitleAlignment3D), 
			typeof(AxisTitle3D),
			new PropertyMetadata(AxisTitleAlignment3D.OutsideCenter, AlignmentChanged));
		internal static void AlignmentChanged(DependencyObject d,DependencyPropertyChangedEventArgs e)
		{
			AxisTitle3D txt = (AxisTitle3D) d;
			AxisTitleAlignment3D axisTitleAlignment_i = (AxisTitleAlignment3D)e.NewValue;
			// A repeat of the stored value returns early without calling FQB.
			if(txt.m_alignment == axisTitleAlignment_i)
			{
				return;
			}
			
			txt.m_alignment = axisTitleAlignment_i;
			txt.FQB(0);
		}

		/// <summary>
		/// Gets or sets title distance from axis line, in 3D world space. This is a dependency property.
		/// </summary>
		[Description("Gets or sets title distance from axis line, in 3D world space. This is a dependency property.")]
        [DefaultValue(typeof(double), "8")]
		public double DistanceToAxis
		{
		    get { return (double)this.GetValue(DistanceToAxisProperty); }
			set { this.SetValue(DistanceToAxisProperty, value); }
		}
		public static readonly DependencyProperty DistanceToAxisProperty =
			DependencyProperty.Register(
            global::A.DK.B(30100), 
			typeof(double), 
			typeof(AxisTitle3D),
			new PropertyMetadata(8.0d, DistanceToAxisChanged));
		internal static void DistanceToAxisChanged(DependencyObject d,DependencyPropertyChangedEventArgs e)
		{
			AxisTitle3D txt = (AxisTitle3D) d;
			double double_i = (double)e.NewValue;
			// Plain == comparison: any distinct double, including zero or a negative, is stored;
			// no range is enforced here.
			if(txt.m_dDistanceToAxis == double_i)
			{
				return;
			}
			
			txt.m_dDistanceToAxis = double_i;
            txt.FQB(0);
		}

		/// <summary>
        /// Gets or sets if allow title to be upside down. This is a dependency property.
		/// </summary>
		[Description("Gets or sets if allow title to be upside down. This is a dependency property.")]
        [DefaultValue(typeof(bool), "False")]
		public bool AllowUpsideDown
		{
		    get { return (bool)this.GetValue(AllowUpsideDownProperty); }
			set { this.SetValue(AllowUpsideDownProperty, value); }
		}
		public static readonly DependencyProperty AllowUpsideDownProperty =
			DependencyProperty.Register(
            global::A.DK.B(30129), 
			typeof(bool), 
			typeof(AxisTitle3D),
			new PropertyMetadata(false, AllowUpsideDownChanged));
		internal static void AllowUpsideDownChanged(DependencyObject d,DependencyPropertyChangedEventArgs e)
		{
			AxisTitle3D txt = (AxisTitle3D) d;
			bool bool_i = (bool)e.NewValue;
			if(txt.m_bAllowUpsideDown == bool_i)
			{
				return;
			}
			
			txt.m_bAllowUpsideDown = bool_i;
            txt.FQB(0);
		}

        /// <summary>
        /// Freezable clones start from this blank instance, then the property values are copied
        /// over.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new AxisTitle3D();
        }

        #endregion

        #region Destructor & Dispose

        /// <summary>
        /// The finalizer thread is not the dispatcher thread, so from here Dispose takes the
        /// BeginInvoke path for the font.
        /// </summary>
        ~AxisTitle3D()
        {
            Dispose();
        }

        /// <summary>
		/// Release resources held by this instance, similar to Dispose() in WinForms.
		/// Call this method when this instance is no longer needed to clean properly.
		/// </summary>
        public override void Dispose()
        {
            base.Dispose();

            // m_font is disposed only on the thread that owns this object's dispatcher. From any
            // other thread the disposal is queued and runs later, so m_font may still be set when
            // Dispose returns.
            if (Thread.CurrentThread == this.Dispatcher.Thread)
            {
                if (m_font != null)
                {
                    this.m_font.Dispose();
                    this.m_font = null;
                }
            }
            else
            {
                // MethodInvoker serves only as a parameterless delegate type; the empty array
                // matches its lack of arguments.
                this.Dispatcher.BeginInvoke(new System.Windows.Forms.MethodInvoker(this.DisposeFont), new object[0]);
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets boolean value that tells if user can move data with mouse.
        /// </summary>
        [Browsable(false)]
        public bool MoveByMouse
        {
            // Read-only view of an inherited field; hidden from property browsers.
            get { return m_bMoveByMouse; }
        }

        /// <summary>
        /// Gets boolean value that tells if object is interactive.
        /// </summary>
        [Browsable(false)]
        public bool MouseInteraction
        {
            get { return m_bMouseInteraction; }
        }

        /// <summary>
        /// Gets settings how data appearance is changed when mouse is over it.
        /// </summary>
        [Browsable(false)]
        public MouseOverHighlight MouseHighlight
        {
            get { return m_mouseHighlight; }
        }

        #endregion

        #region Methods
       
        public override string ToString()
        {
            return "";
        }

        private void DisposeFont()
        {
            // The null check lets this run after an earlier disposal, or twice, without disposing
            // the font again.
            if (m_font != null)
            {
                this.m_font.Dispose();
                this.m_font = null;
            }
        }

        #endregion
    }
}
