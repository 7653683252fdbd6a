using Prism.Mvvm;

namespace NorvaDor.Dsmps.Desktop.UniversalModule.Models
{
    /// <summary>
    /// One page of the module, shown as a tab; OldName keeps the name it had before the last rename.
    /// </summary>
    public class Page : BindableBase
    {
        private string _name;
        private string _oldName;

        public string Name
        {
            get { return _name; }
            set
            {
                var previous = _name;
                if (SetProperty(ref _name, value))
                    OldName = previous;
            }
        }

        public string OldName
        {
            get { return _oldName; }
            private set { SetProperty(ref _oldName, value); }
        }
    }
}
