/*
 * Displays a numeric Value as plain text inside a border named MainBorder, and exposes plain CLR
 * properties that restyle that border directly. Value is a dependency property whose change
 * callback both raises PropertyChanged and rewrites the text. The styling setters store the value
 * in a backing field and push it into MainBorder at once, so the getters return the last value
 * assigned rather than reading the border.
 */
namespace NorvaDor.Dsmps.Desktop.Infrastructure.UserControlComponent
{
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Threading;

    public partial class DisplayMeasurementPlainUC : UserControl, INotifyPropertyChanged
    {

        public DisplayMeasurementPlainUC()
        {
            this.InitializeComponent();
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null) { this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName)); }
        }

        /// <summary>
        /// The callback fires only when the value changes, so the default 0 is not written to the
        /// text until a different value arrives.
        /// </summary>
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            "Value", typeof(double), typeof(DisplayMeasurementPlainUC), new PropertyMetadata((double)0, new PropertyChangedCallback(OnValuePropertyChanged)));

        private static void OnValuePropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            (dependencyObject as DisplayMeasurementPlainUC).OnPropertyChanged("Value");
            (dependencyObject as DisplayMeasurementPlainUC).OnValuePropertyChanged(e);
        }
        private void OnValuePropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            // Uses the default format and the current culture, so 3.5 shows as "3.5" or "3,5"
            // depending on culture, with no fixed digit count.
            this.valueDispTx.Text = this.Value.ToString();    
        }

        public double Value
        {
            get { return (double)this.GetValue(ValueProperty); }
            set { this.SetValue(ValueProperty, value); }
        }



        /// <summary>
        /// Backing fields read only by the getters below; the border itself holds the applied
        /// values.
        /// </summary>
        private int _myDisplayWidth;
        private string _myDisplayColor;
        private int _myDisplayBorderWidth;
        private string _myDisplayBorderColor;
        private int _myDisplayCornerRadius;
        private int _myDisplayHeight;

        public int MyDisplayWidth
        {
            get
            {
                return this._myDisplayWidth;
            }
            set
            {
                this._myDisplayWidth = value;
                this.MainBorder.Width = this._myDisplayWidth;
            }

        }

        public string MyDisplayColor
        {
            get { return _myDisplayColor; }
            set
            {
                this._myDisplayColor = value;
                // Expects three space-separated decimal bytes in red, green, blue order, e.g. "255
                // 128 0" gives R=255, G=128, B=0. Extra tokens are ignored, fewer than three throw
                // IndexOutOfRangeException, a part above 255 throws OverflowException, and a
                // doubled space yields an empty part that throws FormatException. The field is
                // assigned before parsing, so after such a failure the getter still returns the
                // rejected string.
                string[] rbgStrMy = value.Split(' ');
                SolidColorBrush brushMy = new SolidColorBrush(Color.FromRgb(byte.Parse(rbgStrMy[0]), byte.Parse(rbgStrMy[1]), byte.Parse(rbgStrMy[2])));
                this.MainBorder.Background = brushMy;
            }
        }

        public int MyDisplayBorderWidth
        {
            get { return _myDisplayBorderWidth; }
            set
            {
                this._myDisplayBorderWidth = value;
                // A single value gives all four sides the same thickness.
                Thickness thicknessMy = new Thickness(value);
                this.MainBorder.BorderThickness = thicknessMy;
            }
        }

        public string MyDisplayBorderColor
        {
            get { return _myDisplayBorderColor; }
            set
            {
                this._myDisplayBorderColor = value;
                string[] rbgStrMy = value.Split(' ');
                // Same "R G B" parsing and failure cases as MyDisplayColor; the brush goes to the
                // border outline instead of the fill.
                SolidColorBrush brushMy = new SolidColorBrush(Color.FromRgb(byte.Parse(rbgStrMy[0]), byte.Parse(rbgStrMy[1]), byte.Parse(rbgStrMy[2])));
                this.MainBorder.BorderBrush = brushMy;
                
            }
        }

        public int MyDisplayCornerRadius
        {
            get { return _myDisplayCornerRadius; }
            set
            {
                this._myDisplayCornerRadius = value;
                // Applies the same radius to all four corners.
                CornerRadius cornerRadiusMy = new CornerRadius(value);
                this.MainBorder.CornerRadius = cornerRadiusMy;
            }
        }

        public int MyDisplayHeight
        {
            get { return _myDisplayHeight; }
            set
            {
                this._myDisplayHeight = value;
                this.MainBorder.Height = value;
            }
        }
        
    }
}
