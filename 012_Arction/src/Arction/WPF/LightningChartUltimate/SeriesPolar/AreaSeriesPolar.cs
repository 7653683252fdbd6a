using System;
using System.Drawing;
using System.Windows;
using System.Windows.Media;
using System.ComponentModel;

using Arction.Wpf.Charting.Views.ViewPolar;
using Arction.Wpf.Charting.Axes;

using Color = System.Windows.Media.Color;

namespace Arction.Wpf.Charting.SeriesPolar
{
    /// <summary>
    /// Point line series for polar chart.
    /// </summary>
    [Serializable]
    [Description("Point line series for polar chart.")]
    public partial class AreaSeriesPolar : SeriesBasePolar
    {
        /// <summary>
        /// The default fill is SteelBlue at alpha 120 of 255, about 47% opaque, matching the
        /// FillColorProperty default.
        /// </summary>
        internal System.Drawing.Color m_fillColor = System.Drawing.Color.FromArgb(120, System.Drawing.Color.SteelBlue);
        // The fill colour as shown to the user (the chart's theme code sets it with m_fillColor).
        internal System.Windows.Media.Color m_fillColorUI;


        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        public AreaSeriesPolar()
        {
            Construct();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="owner">Owner ViewPolar.</param>
        /// <param name="axisPolar">PolarAxis defines how and where the points are drawn.</param>
        public AreaSeriesPolar(Views.ViewPolar.ViewPolar owner, AxisPolar axisPolar)
            : base(owner, axisPolar)
        {
            Construct();
        }
        #endregion

        /// <summary>
        /// Dependency property for FillColor.
        /// </summary>
        public static readonly DependencyProperty FillColorProperty = DependencyProperty.Register(
            "FillColor", typeof(Color), typeof(AreaSeriesPolar),
            new PropertyMetadata(Color.FromArgb(120, System.Windows.Media.Colors.SteelBlue.R, System.Windows.Media.Colors.SteelBlue.G, System.Windows.Media.Colors.SteelBlue.B), new PropertyChangedCallback(FillColorChanged)));




        static internal void FillColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AreaSeriesPolar apc = (AreaSeriesPolar)d;
            // The WPF color is converted to a System.Drawing color so it can be compared with the
            // cached field and stored there.
            System.Drawing.Color newValue = ConversionRoutines.ConvertFromColorToColor((Color)e.NewValue);
            if (apc.m_fillColor == newValue)
                return;
            apc.m_fillColor = newValue;
            // Raises bits 4 and 5 together, so a fill color change asks for both related updates.
            apc.OnInternalPropertyChanged(1 << 5 | 1 << 4);
        }

        #region Properties

        #region Dependency properties




        /// <summary>
        /// Gets or sets area fill color. This is a dependency property.
        /// </summary>
        [Description("Gets or sets area fill color. This is a dependency property.")]
        public Color FillColor
        {
            get
            {
                return (Color)GetValue(FillColorProperty);
            }
            set
            {
                SetValue(FillColorProperty, value);
            }
        }

        /// <summary>
        /// When implemented in a derived class, creates a new instance of the 
        /// System.Windows.Freezable derived class.
        /// </summary>
        /// <returns>The new instance.</returns>
        protected override Freezable CreateInstanceCore()
        {
            return new AreaSeriesPolar();
        }
        #endregion

        #endregion


        #region Destructor, Dispose, Clone




        /// <summary>
        /// Destructor
        /// </summary>
        ~AreaSeriesPolar()
        {
        }

        /// <summary>
        /// Releases all resources used by this class. 
        /// This code added to correctly implement the disposable pattern.
        /// </summary>
        /// <remarks>
        /// If a class uses resources that must be disposed, such as file handles, 
        /// it can provide a public Dispose method to free that resource 
        /// that the caller uses when the instance is no longer needed. 
        /// </remarks> 
        public override void Dispose()
        {
            base.Dispose();
        }
        #endregion

        public override string ToString()
        {
            return ("");
        }
    }
}
