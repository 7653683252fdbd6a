using Arction.Wpf.BindableCharting.TypeConverters;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;


namespace Arction.Wpf.BindableCharting.Views
{
    #region ThinBorder

    /// <summary>
    /// This class is used to set Thin Border properties.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(GeneralTypeConverter))]
    [Description("Border rendered around graph area.")]

    public partial class ThinBorder : ChartNode
    {
        #region Protected class variables

        /// <summary>
        /// Specifies the color of the border.
        /// </summary>
        internal System.Drawing.Color m_Color = DefaultColors.SB;

        ///<summary>Specifies whether the border is visible or not.</summary>
        internal bool m_Visible = true;


        #endregion

        #region Constructors

        /// <summary>
        /// This constructor sets the default values for class members.
        /// </summary>
        public ThinBorder()
        {
        }

        /// <summary>
        /// This constructor sets the values for class members.
        /// </summary>
        public ThinBorder(IChartNode Owner, bool Visible = true) : base(Owner)
        {
            m_Visible = Visible;
            SetValue(VisibleProperty, Visible);
        }

        #endregion

        #region Dependency properties

        /// <summary>
        /// This is a WPF DependencyProperty property to change member variable .
        /// The name of the property to manage specific data of instances of the type they register for.
        /// </summary>
        public static readonly DependencyProperty ColorProperty = DependencyProperty.Register("Color", typeof(Color), typeof(ThinBorder), new PropertyMetadata(DefaultColors.GraphBorderWpf, ColorChanged));

        ///<summary>This is a WPF DependencyProperty property to change member variable .
        /// The name of the property to manage specific data of instances of the type they register for.</summary>
        public static readonly DependencyProperty VisibleProperty = DependencyProperty.Register("Visible", typeof(bool), typeof(ThinBorder), new PropertyMetadata(true, VisibleChanged));


        #endregion

        #region Protected class methods

        internal virtual bool CHC()
        {
            return false;
        }
        internal virtual bool DHC()
        {
            // This reads the field rather than the dependency property, so it reflects only what
            // the constructor or the change callback last stored.
            return m_Visible;
        }
        #endregion

        #region ToString

        /// <summary>
        /// Overrides ToString method.
        /// </summary>
        /// <returns>ThinBorder as a string.</returns>
        public override string ToString()
        {
            return "ThinBorder";
        }

        #endregion

        #region Public Members

        #region Color

        internal static void ColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The cast holds because ColorProperty is registered with type Color, so WPF rejects
            // values of other types before this callback.
            Color newColor = (Color)e.NewValue;
            ThinBorder tb1 = (ThinBorder)d;
            // The check compares the System.Drawing form held in the field, so setting the same
            // colour again skips CEC. Both conversion calls take the same input, so the stored
            // value matches what was compared.
            if (tb1.m_Color == newColor.ToWinFormsColor()) return;
            tb1.m_Color = newColor.ToWinFormsColor();
            tb1.CEC();
        }

        /// <summary>
        /// Gets or sets Color Values View. This is a dependency property.
        /// </summary>
        [Category("Chart")]
        [Description("Gets or sets Color Values View. This is a dependency property.")]

        public Color Color
        {
            // The getter reads the dependency property store, which can differ from m_Color until
            // ColorChanged has run.
            get { return (Color)GetValue(ColorProperty); }
            set { SetValue(ColorProperty, value); }
        }

        #endregion


        #region Visible

        internal static void VisibleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // VisibleProperty is registered as bool, so the unboxing cast cannot fail here.
            bool newValue = (bool)e.NewValue;
            ThinBorder tb1 = (ThinBorder)d;
            // The field can already hold the new value even when the dependency property changes.
            // For example, the constructor stores the field before setting the property, so that
            // set returns here without calling CEC.
            if (tb1.m_Visible == newValue) return;
            tb1.m_Visible = newValue;
            tb1.CEC();
        }

        ///<summary>Gets or sets Visible Values View. This is a dependency property.</summary>
        [Category("Chart")]
        [Description("Gets or sets Visible Values View. This is a dependency property.")]

        public bool Visible
        {
            get { return (bool)GetValue(VisibleProperty); }
            set { SetValue(VisibleProperty, value); }
        }
        #endregion



        #endregion

    }
    #endregion
}
