using System;
using System.ComponentModel;

namespace BRANELOR.Cyrarex.DataModels
{
    /// <summary>
    /// Base of the data models: change notification, a state, a parent, and a dirty flag that
    /// follows the tree. A change marks the model and every model above it dirty; clearing a
    /// model's flag lets it clear its parts (OnClearDirtyFlag). Touch tells the model and the
    /// models above it that their content changed (OnTouch).
    /// </summary>
    public class DataModelBase : INotifyPropertyChanged, INotifyPropertyChanging, IDisposable
    {
        public const string PropIsDirty = "IsDirty";
        public const string PropState = "State";

        private DataModelBase _parent;
        private bool _isDirty;
        private ModelStates _state;

        public event PropertyChangedEventHandler PropertyChanged;
        public event PropertyChangingEventHandler PropertyChanging;

        public bool IsDirty
        {
            get { return _isDirty; }
            set
            {
                if (value)
                {
                    var parent = ParentDataModel;
                    if (parent != null)
                        parent.IsDirty = true;
                }
                else
                {
                    OnClearDirtyFlag();
                }
                if (_isDirty != value)
                {
                    SendPropertyChanging(PropIsDirty);
                    _isDirty = value;
                    SendPropertyChanged(PropIsDirty);
                }
            }
        }

        public ModelStates State
        {
            get { return _state; }
            set
            {
                if (_state != value)
                {
                    SendPropertyChanging(PropState);
                    _state = value;
                    SendPropertyChanged(PropState);
                }
            }
        }

        public void SetParent(DataModelBase parent)
        {
            _parent = parent;
        }

        public DataModelBase GetParent()
        {
            return _parent;
        }

        /// <summary>
        /// The model above this one that shares its dirty flag and its touches.
        /// </summary>
        protected virtual DataModelBase ParentDataModel
        {
            get { return _parent; }
        }

        public void Touch()
        {
            OnTouch();
            var parent = ParentDataModel;
            if (parent != null)
                parent.Touch();
        }

        public void Dispose()
        {
            OnDispose();
        }

        protected virtual void OnTouch() { }

        protected virtual void OnClearDirtyFlag() { }

        protected virtual void OnDispose() { }

        protected void SendEvent(EventHandler @event)
        {
            if (@event != null)
                @event(this, EventArgs.Empty);
        }

        protected void SendPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        protected void SendPropertyChanging(string propertyName)
        {
            var handler = PropertyChanging;
            if (handler != null)
                handler(this, new PropertyChangingEventArgs(propertyName));
        }
    }
}
