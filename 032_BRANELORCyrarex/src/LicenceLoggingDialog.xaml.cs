/*
 * Shows the shared licence log report, exposed through a dependency property so the XAML can bind
 * to its text and state. Opening the dialog starts a parse unless a complete report already
 * exists, and the refresh handler requests a new parse at any time.
 */
namespace BRANELOR.Cyrarex
{
    using System;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for LicenceLoggingDialog.xaml
    /// </summary>
    public partial class LicenceLoggingDialog : Window
    {
        public LicenceLoggingDialog()
        {
            LicenceLogReport = LicenceLogReport.Instance;

            InitializeComponent();

            // A report that completed during an earlier opening is shown as is. A failed or
            // never-run report is parsed again, and a report still processing ignores the call.
            if (LicenceLogReport != null && LicenceLogReport.State != LicenceLogReport.ReportState.complete)
                LicenceLogReport.StartProcessing();
        }


        #region Dependency Properties

        /// <summary>
        /// LicenceLogReport dependency property
        /// </summary>
        public static readonly DependencyProperty LicenceLogReportProperty =
            DependencyProperty.Register(
                "LicenceLogReport", 
                typeof(LicenceLogReport), 
                typeof(LicenceLoggingDialog));
        public LicenceLogReport LicenceLogReport
        {
            get { return (LicenceLogReport)GetValue(LicenceLogReportProperty); }
            set { SetValue(LicenceLogReportProperty, value); }
        }

        /// <summary>
        /// CanCommit dependency property
        /// </summary>
        public static readonly DependencyProperty CanCommitProperty =
            DependencyProperty.Register(
                "CanCommit", 
                typeof(bool), 
                typeof(LicenceLoggingDialog));
        public bool CanCommit
        {
            get { return (bool)GetValue(CanCommitProperty); }
            set { SetValue(CanCommitProperty, value); }
        }
        #endregion

        #region Event Handlers
        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Setting DialogResult throws when the window was not opened with ShowDialog, so
                // that error is ignored and the window is closed either way.
                this.DialogResult = true;
            }
            catch { }
            this.Close();
        }

        private void Refresh_Click(object sender, RoutedEventArgs e)
        {
            if (LicenceLogReport != null)
                LicenceLogReport.StartProcessing();
        }

        private void OnValidationError(object sender, ValidationErrorEventArgs e)
        {
            // CanCommit follows only the latest validation event: an added error sets it to false
            // and a removed error sets it to true.
            CanCommit = (e.Action == ValidationErrorEventAction.Removed);
        }
        #endregion
    }
}
