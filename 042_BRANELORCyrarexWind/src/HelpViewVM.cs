namespace BRANELOR.Cyrarex.Wind
{
    /// <summary>
    /// The help pane: the page it shows (relative to the help folder), whether it is shown and
    /// whether it is the pane in front.
    /// </summary>
    public class HelpViewVM : ViewModelBase
    {
        private string _url;
        private bool _isVisible;
        private bool _isSelected;

        public string URL
        {
            get { return _url; }
            set { _url = value; SendPropertyChanged("URL"); }
        }

        public bool IsVisible
        {
            get { return _isVisible; }
            set { _isVisible = value; SendPropertyChanged("IsVisible"); }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set { _isSelected = value; SendPropertyChanged("IsSelected"); }
        }
    }
}
