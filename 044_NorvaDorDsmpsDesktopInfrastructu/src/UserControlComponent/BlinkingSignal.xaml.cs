/*
 * Shows a three-lamp signal (gray, green, red) that a dispatcher timer updates every 0.2 seconds
 * from the bindable Status value. Each tick flashes green for On or red for Error, or settles on
 * gray for Off, and then writes Status back to Off. A status therefore lights its lamp for about
 * one tick each time it is set, so a caller must keep setting it to keep a lamp blinking. Because
 * Status binds two-way by default, the reset to Off also flows back to a two-way bound source.
 */
namespace NorvaDor.Dsmps.Desktop.Infrastructure.UserControlComponent
{
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Threading;

    public partial class BlinkingSignal : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Created and started in the constructor; its Tick handler makes every visibility change
        /// of the lamps.
        /// </summary>
        private DispatcherTimer _blinkTimer;
        
        public enum StatusEnum
        {
            Off,
            Error,
            On
        }


        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null) { this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName)); }
        }
        
        /// <summary>
        /// Defaults to Off; ReceiveStatus runs only when the stored value actually changes, so
        /// setting On while it is already On raises no notification.
        /// </summary>
        public static readonly DependencyProperty StatusProperty = DependencyProperty.Register(
            "Status", typeof(StatusEnum), typeof(BlinkingSignal), new FrameworkPropertyMetadata(StatusEnum.Off, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, new PropertyChangedCallback(ReceiveStatus)));
        
        private static void ReceiveStatus(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            (dependencyObject as BlinkingSignal).OnPropertyChanged("Status");
        }

        public StatusEnum Status
        {
            get { return (StatusEnum)this.GetValue(StatusProperty);}
            set { this.SetValue(StatusProperty, value); }
        }



        public BlinkingSignal()
        {
            this.InitializeComponent();

            _blinkTimer = new DispatcherTimer();
            // One tick every 0.2 s is both the length of a flash and the longest wait before a
            // newly set status shows.
            _blinkTimer.Interval = System.TimeSpan.FromSeconds(0.2);
            _blinkTimer.Tick += this.ToggleIconVisibility;
            _blinkTimer.Start();
        }
        
        private void ToggleIconVisibility(object sender, System.EventArgs e)
        {
            if (this.Status == StatusEnum.On)
            {
               
                // If the last tick left gray visible, green replaces it; if green was already
                // showing, gray comes back, so On on consecutive ticks alternates the two.
                if (this.signalLightGreen.Visibility != Visibility.Visible)
                {
                    this.signalLightGray.Visibility = Visibility.Hidden;
                    this.signalLightGreen.Visibility = Visibility.Visible;
                }
                else if (this.signalLightGray.Visibility != Visibility.Visible)
                {
                    this.signalLightGray.Visibility = Visibility.Visible;
                    this.signalLightGreen.Visibility = Visibility.Hidden;
                }
                // Red is hidden in this branch so a switch from Error to On never leaves both
                // colored lamps visible.
                this.signalLightRed.Visibility = Visibility.Hidden;
            }
            else if (this.Status == StatusEnum.Error)
            {
                
                if (this.signalLightRed.Visibility != Visibility.Visible)
                {
                    this.signalLightRed.Visibility = Visibility.Visible;
                    this.signalLightGray.Visibility = Visibility.Hidden;
                }
                else if (this.signalLightGray.Visibility != Visibility.Visible)
                {
                    this.signalLightRed.Visibility = Visibility.Hidden;
                    this.signalLightGray.Visibility = Visibility.Visible;
                }
                this.signalLightGreen.Visibility = Visibility.Hidden;
            }
            else
            {
                
                // Only touches the lamps when gray is not already visible, e.g. on the tick after
                // a green or red flash.
                if (this.signalLightGray.Visibility != Visibility.Visible)
                {
                    //All is well case, remain in this state for a long time
                    this.signalLightGray.Visibility = Visibility.Visible;
                    this.signalLightRed.Visibility = Visibility.Hidden;
                    this.signalLightGreen.Visibility = Visibility.Hidden;
                }
            }

            // Example: Status is set to On; the next tick shows green and sets Off; the tick after
            // shows gray, which gives one green flash of 0.2 s.
            if (Status != StatusEnum.Off)
            {
                //Toggle it back off, so we'll have enough time to catch this status before the next blink interval
                Status = StatusEnum.Off;
            }
               
        }
    }
}
