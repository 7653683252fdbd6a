using Prism.Mvvm;

namespace NorvaDor.Dsmps.Desktop.UniversalModule.Models
{
    /// <summary>
    /// A log of received messages shown as ASCII text in its own tab.
    /// </summary>
    public class AsciiLog : BindableBase
    {
        private string _name;

        public string Name
        {
            get { return _name; }
            set { SetProperty(ref _name, value); }
        }
    }
}
