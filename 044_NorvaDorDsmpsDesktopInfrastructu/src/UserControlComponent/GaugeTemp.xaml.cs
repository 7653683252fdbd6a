/*
 * Wraps an analog gauge and a digital readout behind one bindable TempMeterAnalogValue. A change
 * of that dependency property raises PropertyChanged and then passes the new number to the analog
 * gauge and, as three-digit text, to the digital readout. TempMeterDescription is a plain property
 * copied into a caption TextBlock.
 */
namespace NorvaDor.Dsmps.Desktop.Infrastructure.UserControlComponent
{
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;

    public partial class GaugeTemp : UserControl, INotifyPropertyChanged
    {
        private string _tempMeterDescription = string.Empty;
        

        public GaugeTemp()
        {
            this.InitializeComponent();
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null) { this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName)); }
        }
        
        
        /// <summary>
        /// The default 0 does not invoke the callback, so both displays keep their XAML content
        /// until a different value is set.
        /// </summary>
        public static readonly DependencyProperty TempMeterAnalogValueProperty = DependencyProperty.Register(
            "TempMeterAnalogValue", typeof(double), typeof(GaugeTemp), new PropertyMetadata((double)0, new PropertyChangedCallback(OnTempMeterAnalogValuePropertyChanged)));

        private static void OnTempMeterAnalogValuePropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            (dependencyObject as GaugeTemp).OnPropertyChanged("TempMeterAnalogValue");
            (dependencyObject as GaugeTemp).OnTemperatureValuePropertyChanged(e);

        }
        private void OnTemperatureValuePropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            //Set Gauge!
            this.tempMeterAnalog.setValue(this.TempMeterAnalogValue);
            // The gauge receives the unrounded double, while this text rounds to a whole number
            // padded to three digits, e.g. 98.6 shows "099".
            this.tempMeterDigital.Text = this.TempMeterAnalogValue.ToString("000");
            
        }

        public double TempMeterAnalogValue
        {
            get { return (double)this.GetValue(TempMeterAnalogValueProperty); }
            set { this.SetValue(TempMeterAnalogValueProperty, value); }
        }



        

        /// <summary>
        /// The getter returns the stored field, not the TextBlock, so it reads as an empty string
        /// until a caption is set.
        /// </summary>
        public string TempMeterDescription
        {
            get
            {
                return this._tempMeterDescription;
            }
            set
            {
                this._tempMeterDescription = value;
                this.tempMeterDescription.Text = this._tempMeterDescription;
            }
            
        }

        

    }
}
