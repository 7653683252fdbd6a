/*
 * Shows a bound numeric Value as zero-padded text beside an editable unit caption; a change of the
 * Value dependency property raises PropertyChanged and then reformats the text.
 */
namespace NorvaDor.Dsmps.Desktop.Infrastructure.UserControlComponent
{
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;

    public partial class DisplayMeasurementUC : UserControl, INotifyPropertyChanged
    {

        public DisplayMeasurementUC()
        {
            this.InitializeComponent();
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null) { this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName)); }
        }

        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            "Value", typeof(double), typeof(DisplayMeasurementUC), new PropertyMetadata((double)0, new PropertyChangedCallback(OnValuePropertyChanged)));

        private static void OnValuePropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            (dependencyObject as DisplayMeasurementUC).OnPropertyChanged("Value");
            (dependencyObject as DisplayMeasurementUC).OnValuePropertyChanged(e);            
        }

        private void OnValuePropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            // "000" pads to at least three digits and rounds away the fraction: 7 gives "007",
            // 12.6 gives "013", 1234 gives "1234", -5 gives "-005".
            this.valueDispTx.Text = this.Value.ToString("000");
        }

        public double Value
        {
            get { return (double)this.GetValue(ValueProperty); }
            set { this.SetValue(ValueProperty, value); }
        }

        public string DisplayUnitDecription
        {
            // No backing field: reads and writes the caption TextBlock directly.
            get { return this.DisplayMeasurementDecription.Text; }
            set { this.DisplayMeasurementDecription.Text = value; }
        }
        
    }
}
