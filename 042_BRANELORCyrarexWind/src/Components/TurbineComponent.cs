using System.Collections.Generic;
using System.Xml.Linq;

namespace BRANELOR.Cyrarex.Wind.Components
{
    /// <summary>
    /// The turbine component. Its own values are not part of this source: it has its identity
    /// (name, description, version) and saves and loads only that.
    /// </summary>
    public class TurbineData : BaseComponentData
    {
        public override ComponentTypes ComponentType { get { return ComponentTypes.Turbine; } }

        public override ComponentCategories ComponentCategory { get { return ComponentCategories.Structural; } }

        public override int Version { get { return 1; } }

        public TurbineData() : base(null)
        {
            Name = "New Turbine";
            Description = @"New Turbine Component";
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
    public class TurbineEngine : BaseComponentEngine
    {
        public TurbineEngine(TurbineData data) : base(data)
        {
        }

        public override void GenerateKeywordContent(List<ContentBlockDescriptor> keywordContent)
        {
            base.GenerateKeywordContent(keywordContent);
        }
    }

    /// <summary>
    /// View model for the turbine component.
    /// </summary>
    public class TurbineViewVM : BaseComponentView
    {
        public TurbineData TurbineData => ComponentData as TurbineData;

        public TurbineViewVM(TurbineData data) : base(data)
        {
            // WPF pack URI for the icon in the shared icon assembly.
            Icon = "pack://application:,,,/BRANELOR.Cyrarex.IconPack;component/Icons/ComponentTurbine.png";
        }

        /// <summary>
        /// Relative name of the help page for this component.
        /// </summary>
        public override string HelpURL => @"turbine-component.html";
    }
}
