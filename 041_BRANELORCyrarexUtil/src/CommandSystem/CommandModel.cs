using System;
using System.ComponentModel;
using System.Windows.Input;
using System.Windows.Threading;

namespace BRANELOR.Cyrarex.Util.CommandSystem
{
    /// <summary>
    /// A command of a view model: a routed command with the text, icon and accelerator a menu or a
    /// tool bar shows for it. The CommandBinding routes the command's queries and executions to
    /// OnCanExecute and OnExecuted; a view adds it to the element whose commands it shows.
    /// </summary>
    public abstract class CommandModel : DispatcherObject, INotifyPropertyChanged, IDisposable
    {
        private string _name;
        private string _iconSource;
        private char _acceleratorKey;
        private bool _isVisible = true;
        private bool _isVisibleInToolBar = true;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// A command of its own.
        /// </summary>
        protected CommandModel()
            : this(new RoutedCommand())
        {
        }

        /// <summary>
        /// A model for an existing command (for example ApplicationCommands.Save), so that its
        /// usual key gesture reaches this model.
        /// </summary>
        protected CommandModel(RoutedCommand command)
        {
            Command = command;
            CommandBinding = new CommandBinding(command, (sender, e) => OnExecuted(sender, e), (sender, e) => OnCanExecute(sender, e));
        }

        public RoutedCommand Command { get; private set; }

        public CommandBinding CommandBinding { get; private set; }

        public string Name
        {
            get { return _name; }
            set { _name = value; SendPropertyChanged("Name"); }
        }

        /// <summary>
        /// Pack URI of the icon.
        /// </summary>
        public string IconSource
        {
            get { return _iconSource; }
            set { _iconSource = value; SendPropertyChanged("IconSource"); }
        }

        /// <summary>
        /// The letter underlined in the menu text.
        /// </summary>
        public char AcceleratorKey
        {
            get { return _acceleratorKey; }
            set { _acceleratorKey = value; SendPropertyChanged("AcceleratorKey"); }
        }

        public bool IsVisible
        {
            get { return _isVisible; }
            set
            {
                if (_isVisible != value)
                {
                    _isVisible = value;
                    SendPropertyChanged("IsVisible");
                }
            }
        }

        public bool IsVisibleInToolBar
        {
            get { return _isVisibleInToolBar; }
            set
            {
                if (_isVisibleInToolBar != value)
                {
                    _isVisibleInToolBar = value;
                    SendPropertyChanged("IsVisibleInToolBar");
                }
            }
        }

        /// <summary>
        /// Enabled unless overridden.
        /// </summary>
        protected virtual void OnCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        protected abstract void OnExecuted(object sender, ExecutedRoutedEventArgs e);

        /// <summary>
        /// Releases what the command holds (for example its subscriptions to other objects).
        /// </summary>
        public virtual void OnDispose()
        {
        }

        public void Dispose()
        {
            OnDispose();
        }

        private void SendPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
