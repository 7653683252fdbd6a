using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace BRANELOR.Cyrarex.Util.CommandSystem
{
    /// <summary>
    /// The commands of a view model in the order they were added, with the visible ones kept in a
    /// second list that follows each command's IsVisible. Between BeginUpdate and the disposal of
    /// what it returns, the visible list is brought up to date once, at the end.
    /// </summary>
    public class CommandCollection : IDisposable
    {
        private readonly ObservableCollection<CommandModel> _commands = new ObservableCollection<CommandModel>();
        private readonly ObservableCollection<CommandModel> _visibleCommands = new ObservableCollection<CommandModel>();
        private int _updateDepth;

        public CommandCollection()
        {
            Commands = new ReadOnlyObservableCollection<CommandModel>(_commands);
            VisibleCommands = new ReadOnlyObservableCollection<CommandModel>(_visibleCommands);
        }

        public ReadOnlyObservableCollection<CommandModel> Commands { get; private set; }

        public ReadOnlyObservableCollection<CommandModel> VisibleCommands { get; private set; }

        public IEnumerable<CommandModel> ToolBarCommands
        {
            get { return _visibleCommands.Where(c => c.IsVisibleInToolBar); }
        }

        public IEnumerable<CommandModel> MenuCommands
        {
            get { return _visibleCommands; }
        }

        public IDisposable BeginUpdate()
        {
            _updateDepth++;
            return new UpdateScope(this);
        }

        /// <summary>
        /// A null command is ignored.
        /// </summary>
        public void AddCommand(CommandModel command)
        {
            if (command == null)
                return;
            _commands.Add(command);
            command.PropertyChanged += OnCommandPropertyChanged;
            UpdateVisibleCommands();
        }

        public void ClearCommands(bool disposeCommands)
        {
            foreach (var command in _commands)
            {
                command.PropertyChanged -= OnCommandPropertyChanged;
                if (disposeCommands)
                    command.Dispose();
            }
            _commands.Clear();
            UpdateVisibleCommands();
        }

        public void Dispose()
        {
            ClearCommands(true);
        }

        private void OnCommandPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsVisible")
                UpdateVisibleCommands();
        }

        private void UpdateVisibleCommands()
        {
            if (_updateDepth > 0)
                return;
            var visible = _commands.Where(c => c.IsVisible).ToList();
            if (visible.SequenceEqual(_visibleCommands))
                return;
            _visibleCommands.Clear();
            foreach (var command in visible)
                _visibleCommands.Add(command);
        }

        private sealed class UpdateScope : IDisposable
        {
            private CommandCollection _owner;

            public UpdateScope(CommandCollection owner)
            {
                _owner = owner;
            }

            public void Dispose()
            {
                if (_owner == null)
                    return;
                _owner._updateDepth--;
                _owner.UpdateVisibleCommands();
                _owner = null;
            }
        }
    }
}
