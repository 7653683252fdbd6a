using System.Windows;

namespace Arction.Wpf.BindableCharting.Series3D
{
    /// <summary>
    /// Defines a single 3D series point for PointLineSeries3D.
    /// </summary>
    public class SeriesPointCompact3D : Freezable
    {
        #region Dependency properties

        #region X

        /// <summary>
        /// Defines a X axis numeric position for a series point.
        /// </summary>
        public static readonly DependencyProperty XProperty =
            DependencyProperty.Register("X", typeof(double), typeof(SeriesPointCompact3D), new PropertyMetadata(default(double)));

        #endregion


        #region Y

        /// <summary>
        /// Defines a Y axis numeric position for a series point.
        /// </summary>
        public static readonly DependencyProperty YProperty =
            DependencyProperty.Register("Y", typeof(double), typeof(SeriesPointCompact3D), new PropertyMetadata(default(double)));

        #endregion


        #region Z

        /// <summary>
        /// Defines a Z axis numeric position for a series point.
        /// </summary>
        public static readonly DependencyProperty ZProperty =
            DependencyProperty.Register("Z", typeof(double), typeof(SeriesPointCompact3D), new PropertyMetadata(default(double)));

        #endregion


        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="SeriesPointCompact3D"/> class.
        /// </summary>
        public SeriesPointCompact3D() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="SeriesPointCompact3D"/> class.
        /// </summary>
        /// <param name="x">X-value.</param>
        /// <param name="y">Y-value.</param>
        /// <param name="z">Z-value.</param>
        public SeriesPointCompact3D(double x, double y, double z)
        {
            // Each assignment goes through SetValue, so bindings and change notification see the
            // new value just as they would from XAML.
            this.X = x;
            this.Y = y;
            this.Z = z;
        }
        #endregion

        /// <summary>
        /// Freezable cloning calls this to get an empty instance; the X, Y and Z values are copied
        /// onto it afterwards, so it must return this exact type.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            // A Freezable subclass must return its own type here, or clones and frozen copies
            // would lose the derived properties.
            return (new SeriesPointCompact3D());
        }

        #region Properties
        /// <summary>
        /// Gets or sets the X value of the point.
        /// </summary>
        public double X
        {
            // The cast is valid because the property is registered as double with a default of
            // 0.0, so GetValue never returns null here.
            get { return (double)GetValue(XProperty); }
            set { SetValue(XProperty, value); }
        }

        /// <summary>
        /// Gets or sets the Y value of the point.
        /// </summary>
        public double Y
        {
            get { return (double)GetValue(YProperty); }
            set { SetValue(YProperty, value); }
        }

        /// <summary>
        /// Gets or sets the Z value of the point.
        /// </summary>
        public double Z
        {
            get { return (double)GetValue(ZProperty); }
            set { SetValue(ZProperty, value); }
        }

        #endregion
    }
}
