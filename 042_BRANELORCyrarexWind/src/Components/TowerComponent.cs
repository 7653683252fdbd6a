using System.Collections.Generic;
using System.Xml.Linq;

namespace BRANELOR.Cyrarex.Wind.Components
{
    /// <summary>
    /// The tower component. Its own values are not part of this source: it has its identity
    /// (name, description, version) and saves and loads only that.
    /// </summary>
    public class TowerData : BaseComponentData
    {
        public override ComponentTypes ComponentType { get { return ComponentTypes.Tower; } }

        public override ComponentCategories ComponentCategory { get { return ComponentCategories.Structural; } }

        public override int Version { get { return 1; } }

        public TowerData() : base(null)
        {
            Name = "New Tower";
            Description = @"New Tower Component";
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
    public class TowerEngine : BaseComponentEngine
    {
        public TowerEngine(TowerData data) : base(data)
        {
        }

        public override void GenerateKeywordContent(List<ContentBlockDescriptor> keywordContent)
        {
            base.GenerateKeywordContent(keywordContent);
        }
    }

    /// <summary>
    /// View model for the tower component.
    /// </summary>
    public class TowerViewVM : BaseComponentView
    {
        public TowerData TowerData => ComponentData as TowerData;

        public TowerViewVM(TowerData data) : base(data)
        {
            // WPF pack URI for the icon in the shared icon assembly.
            Icon = "pack://application:,,,/BRANELOR.Cyrarex.IconPack;component/Icons/ComponentTower.png";
        }

        /// <summary>
        /// Relative name of the help page for this component.
        /// </summary>
        public override string HelpURL => @"tower-component.html";
    }
}
