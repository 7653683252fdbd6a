using System.Linq;
using System.Windows;
using MaterialDesignThemes.Wpf;
using Microsoft.Practices.ServiceLocation;
using NorvaDor.Dsmps.Desktop.Infrastructure.EventAggregator;
using NorvaDor.Dsmps.Desktop.Infrastructure.View;
using Prism.Events;
using Prism.Regions;

namespace NorvaDor.Dsmps.Desktop
{
    /// <summary>
    /// The shell: the main region's view (the module's main view), the dialog hosts the infrastructure shows its dialogs in, the title and the global message line.
    /// </summary>
    public partial class ShellWindow : Window
    {
        private readonly string _baseTitle;

        public ShellWindow(IEventAggregator eventAggregator, IRegionManager regionManager)
        {
            InitializeComponent();
            MainRegionContent.Content = regionManager.Regions["MainRegion"].Views.FirstOrDefault();
            _baseTitle = Title;
            eventAggregator.GetEvent<SetTitleEvent>().Subscribe(title => Dispatcher.Invoke(() => Title = _baseTitle + title));
            eventAggregator.GetEvent<SentGlobalMessageEvent>().Subscribe(message => Dispatcher.Invoke(() => GlobalMessage.Text = message));
        }

        private async void SerialConfiguration_Click(object sender, RoutedEventArgs e)
        {
            await DialogHost.Show(ServiceLocator.Current.GetInstance<ISerialConfigurationView>(), "RootDialog");
        }
    }
}
