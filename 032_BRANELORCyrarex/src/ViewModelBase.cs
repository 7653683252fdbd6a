namespace BRANELOR.Cyrarex
{
    using System;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Windows;
    using BRANELOR.Cyrarex.Util.CommandSystem;

    /// <summary>
    /// Base of the view models: the commands a view offers for it, and change notification for
    /// its plain properties (its dependency properties notify by themselves). Disposing it
    /// disposes its commands, then lets it release what it holds (OnRelease).
    /// </summary>
    public abstract class ViewModelBase : DependencyObject, INotifyPropertyChanged, IDisposable
    {
        private readonly CommandCollection _commands = new CommandCollection();

        public event PropertyChangedEventHandler PropertyChanged;

        public ReadOnlyObservableCollection<CommandModel> Commands { get { return _commands.Commands; } }

        public ReadOnlyObservableCollection<CommandModel> VisibleCommands { get { return _commands.VisibleCommands; } }

        protected void AddCommand(CommandModel command)
        {
            _commands.AddCommand(command);
        }

        protected void SendPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        protected virtual void OnRelease() { }

        public void Dispose()
        {
            _commands.Dispose();
            OnRelease();
        }
    }
}
