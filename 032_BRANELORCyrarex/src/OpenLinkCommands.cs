/*
 * Defines two menu commands. One opens a fixed external link through URLHelper; the other shows
 * the licence logging dialog modally over the main window and is enabled only while licence client
 * logging is turned on in the global config.
 */
namespace BRANELOR.Cyrarex
{
    using BRANELOR.Cyrarex.Util;
    using BRANELOR.Cyrarex.Util.CommandSystem;
    using System.Windows.Input;

    public class ExternalLinkCommand : CommandModel
    {
        #region Life Cycle
        public ExternalLinkCommand(string name, char acceleratorKey, string externalLink, string iconSource = "pack://application:,,,/BRANELOR.Cyrarex.IconPack;component/Icons/ExternalLink.png")
        {
            Name = name;
            AcceleratorKey = acceleratorKey;
            IconSource = iconSource;
            _externalLink = externalLink;
        }
        #endregion

        #region CommanModel
        protected override void OnExecuted(object sender, ExecutedRoutedEventArgs args)
        {
            // The link is opened exactly as it was given at construction, each time the command
            // runs.
            URLHelper.OpenUrl(_externalLink);
        }
        #endregion

        #region Fields

        private string _externalLink;
        #endregion
    }

    public class ShowLicenceLoggingInfoCommand : CommandModel
    {
        public ShowLicenceLoggingInfoCommand()
        {
            Name = "Licence Logging Information...";
            IconSource = "pack://application:,,,/BRANELOR.Cyrarex.IconPack;component/Icons/LogFile.png";
        }

        protected override void OnExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            LicenceLoggingDialog dlg = new LicenceLoggingDialog();
            // Setting the owner before ShowDialog keeps the dialog above the main window while it
            // is open.
            dlg.Owner = System.Windows.Application.Current.MainWindow;
            dlg.ShowDialog();
        }

        protected override void OnCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CyrarexGlobalConfig.Default.IsEnabledLicenceClientLogging;
        }
    }
}
