using BRANELOR.Cyrarex.DataModels;

namespace BRANELOR.Cyrarex.Wind.Components
{
    /// <summary>
    /// Base of the component view models: the component shown, its icon and its help page (and
    /// the command that shows it).
    /// </summary>
    public abstract class BaseComponentView : ViewModelBase, IHelpProvider
    {
        private string _icon;

        protected BaseComponentView(BaseComponentData componentData)
        {
            ComponentData = componentData;
            AddCommand(new ShowHelpTopicCommand(this));
        }

        public BaseComponentData ComponentData { get; private set; }

        /// <summary>
        /// Pack URI of the component's icon.
        /// </summary>
        public string Icon
        {
            get { return _icon; }
            protected set { _icon = value; SendPropertyChanged("Icon"); }
        }

        public string HelpTitle
        {
            get { return ComponentData != null ? ComponentData.Name : null; }
        }

        public abstract string HelpURL { get; }
    }
}
