using System.Windows;
using PumpControl;

namespace PumpControl_UI.Views
{
    /// <summary>
    /// The CSV data logger, the database job and the cloud export of the multi-pump control.
    /// </summary>
    public partial class DataLoggerWindow : Window
    {
        private readonly MultiPumpControl mpc;

        public DataLoggerWindow(MultiPumpControl mpc)
        {
            this.mpc = mpc;
            InitializeComponent();
            DataContext = mpc;
        }

        private void BtnDataLoggerStart_Click(object sender, RoutedEventArgs e)
        {
            mpc.DataLogger.Start();
        }

        private void BtnDataLoggerStop_Click(object sender, RoutedEventArgs e)
        {
            mpc.DataLogger.Stop();
        }

        private void BtnDBStart_Click(object sender, RoutedEventArgs e)
        {
            mpc.DbLoggerAndCloud.StartMainJob();
        }

        private void BtnDBStop_Click(object sender, RoutedEventArgs e)
        {
            mpc.DbLoggerAndCloud.StopMainJob();
        }

        private void BtnCloudStart_Click(object sender, RoutedEventArgs e)
        {
            mpc.DbLoggerAndCloud.StartExportingToCloud();
        }

        private void BtnCloudStop_Click(object sender, RoutedEventArgs e)
        {
            mpc.DbLoggerAndCloud.StopExportingToCloud(true);
        }
    }
}
