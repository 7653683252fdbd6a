using System.Windows;

namespace Arction.Wpf.BindableCharting.Series3D
{
    /// <summary>
    /// Defines a single 3D series point for PointLineSeries3D.
    /// </summary>
    public class SeriesPointCompactColored3D : Freezable
    {
        #region Dependency properties

        #region X

        /// <summary>
        /// Defines a X axis numeric position for a series point.
        /// </summary>
        public static readonly DependencyProperty XProperty =
            DependencyProperty.Register("X", typeof(double), typeof(SeriesPointCompactColored3D), new PropertyMetadata(default(double)));

        #endregion


        #region Y

        /// <summary>
        /// Defines a Y axis numeric position for a series point.
        /// </summary>
        public static readonly DependencyProperty YProperty =
            DependencyProperty.Register("Y", typeof(double), typeof(SeriesPointCompactColored3D), new PropertyMetadata(default(double)));

        #endregion


        #region Z

        /// <summary>
        /// Defines a Z axis numeric position for a series point.
        /// </summary>
        public static readonly DependencyProperty ZProperty =
            DependencyProperty.Register("Z", typeof(double), typeof(SeriesPointCompactColored3D), new PropertyMetadata(default(double)));

        #endregion

        #region Color

        /// <summary>
        /// Defines a Color for a series point.
        /// </summary>
        public static readonly DependencyProperty ColorProperty =
            DependencyProperty.Register("Color", typeof(int), typeof(SeriesPointCompactColored3D), new PropertyMetadata(default(int)));

        #endregion

        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="SeriesPointCompactColored3D"/> class.
        /// </summary>
        public SeriesPointCompactColored3D() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="SeriesPointCompactColored3D"/> class.
        /// </summary>
        /// <param name="x">X-value.</param>
        /// <param name="y">Y-value.</param>
        /// <param name="z">Z-value.</param>
        /// <param name="color">Color of point.</param>
        public SeriesPointCompactColored3D(double x, double y, double z, int color)
        {
            // Each assignment goes through SetValue, so bindings and change notification see the
            // new values just as they would from XAML.
            this.X = x;
            this.Y = y;
            this.Z = z;
            // Color is stored as a plain int with no range check; any int value is accepted here,
            // and an unset point keeps the default 0.
            this.Color = color;

        }
        #endregion

        /// <summary>
        /// Freezable cloning calls this to get an empty instance; X, Y, Z and Color are copied onto
        /// it afterwards, so it must return this exact type.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            // Returning a base or other type here would make clones and frozen copies drop the
            // point's values.
            return (new SeriesPointCompactColored3D());
        }

        #region Properties
        /// <summary>
        /// Gets or sets the X value of the point.
        /// </summary>
        public double X
        {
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


        /// <summary>
        /// Gets or sets the Color of the point.
        /// </summary>
        public int Color
        {
            // The cast is valid because the property is registered as int with a default of 0, so
            // GetValue never returns null here.
            get { return (int)GetValue(ColorProperty); }
            set { SetValue(ColorProperty, value); }
        }

        #endregion
    }
}
