using System.Collections.Generic;
using System.Xml.Linq;

namespace BRANELOR.Cyrarex.Wind.Components
{
    /// <summary>
    /// The environment component. Its own values are not part of this source: it has its identity
    /// (name, description, version) and saves and loads only that.
    /// </summary>
    public class EnvironmentData : BaseComponentData
    {
        public override ComponentTypes ComponentType { get { return ComponentTypes.GlobalEnvironment; } }

        public override ComponentCategories ComponentCategory { get { return ComponentCategories.Environmental; } }

        public override int Version { get { return 1; } }

        public EnvironmentData() : base(null)
        {
            Name = "Global Environment";
            Description = @"Global Environment Component";
        }

        protected override void OnSave(XElement data)
        {
        }

        protected override void OnLoad(XElement data)
        {
        }
    }

    /// <summary>
    /// Adds no keyword content of its own; the base engine marks the generation complete.
    /// </summary>
    public class EnvironmentEngine : BaseComponentEngine
    {
        public EnvironmentEngine(EnvironmentData data) : base(data)
        {
        }

        public override void GenerateKeywordContent(List<ContentBlockDescriptor> keywordContent)
        {
            base.GenerateKeywordContent(keywordContent);
        }
    }

    /// <summary>
    /// View model for the environment component.
    /// </summary>
    public class EnvironmentViewVM : BaseComponentView
    {
        public EnvironmentData EnvironmentData => ComponentData as EnvironmentData;

        public EnvironmentViewVM(EnvironmentData data) : base(data)
        {
            // WPF pack URI for the icon in the shared icon assembly.
            Icon = "pack://application:,,,/BRANELOR.Cyrarex.IconPack;component/Icons/ComponentEnvironment.png";
        }

        /// <summary>
        /// Relative name of the help page for this component.
        /// </summary>
        public override string HelpURL => @"environment-component.html";
    }
}
