using Prism.Mvvm;

namespace NorvaDor.Dsmps.Desktop.UniversalModule.Models
{
    /// <summary>
    /// One status bit of a status group; a blank name marks a bit that is being added.
    /// </summary>
    public class InputStatusUniversal : BindableBase
    {
        private string _name;

        public string Name
        {
            get { return _name; }
            set { SetProperty(ref _name, value); }
        }
    }
}
