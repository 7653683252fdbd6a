/*
 * Pairs an analog voltmeter with a digital readout, both driven by the bindable
 * VoltMeterAnalogValue. When that dependency property changes, PropertyChanged is raised first,
 * then the analog meter gets the raw number and the readout gets it as zero-padded text.
 * VoltMeterDescription keeps its own field and mirrors each assignment into a caption TextBlock.
 */
namespace NorvaDor.Dsmps.Desktop.Infrastructure.UserControlComponent
{
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;

    public partial class GaugeVoltMeter : UserControl, INotifyPropertyChanged
    {
        private string _voltMeterDescription = string.Empty;
        

        public GaugeVoltMeter()
        {
            this.InitializeComponent();
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null) { this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName)); }
        }
        
        
        /// <summary>
        /// Registered with default 0; the callback runs only on a real change, so assigning 0 first
        /// leaves both displays as the XAML defines them.
        /// </summary>
        public static readonly DependencyProperty VoltMeterAnalogValueProperty = DependencyProperty.Register(
            "VoltMeterAnalogValue", typeof(double), typeof(GaugeVoltMeter), new PropertyMetadata((double)0, new PropertyChangedCallback(OnVoltMeterAnalogValuePropertyChanged)));

        private static void OnVoltMeterAnalogValuePropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            (dependencyObject as GaugeVoltMeter).OnPropertyChanged("VoltMeterAnalogValue");
            (dependencyObject as GaugeVoltMeter).OnVoltMeterAnalogValuePropertyChanged(e);

        }
        private void OnVoltMeterAnalogValuePropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            //Set Gauge!
            this.voltMeterAnalog.setValue(this.VoltMeterAnalogValue);
            // Rounds to whole volts and pads to three digits: 230.4 shows "230", 5 shows "005",
            // while the analog meter still gets the fraction.
            this.voltMeterDigital.Text = this.VoltMeterAnalogValue.ToString("000");
            
        }

        public double VoltMeterAnalogValue
        {
            get { return (double)this.GetValue(VoltMeterAnalogValueProperty); }
            set { this.SetValue(VoltMeterAnalogValueProperty, value); }
        }



        

        /// <summary>
        /// Reading returns the cached field, which starts empty, rather than the caption's current
        /// text.
        /// </summary>
        public string VoltMeterDescription
        {
            get
            {
                return this._voltMeterDescription;
            }
            set
            {
                this._voltMeterDescription = value;
                this.voltMeterDescription.Text = this._voltMeterDescription;
            }
            
        }
 
    }
}
