using System.Collections.Generic;
using System.Xml.Linq;

namespace BRANELOR.Cyrarex.Wind.Components
{
    /// <summary>
    /// The mooring component. Its own values are not part of this source: it has its identity
    /// (name, description, version) and saves and loads only that.
    /// </summary>
    public class MooringData : BaseComponentData
    {
        public override ComponentTypes ComponentType { get { return ComponentTypes.Mooring; } }

        public override ComponentCategories ComponentCategory { get { return ComponentCategories.Structural; } }

        public override int Version { get { return 1; } }

        public MooringData() : base(null)
        {
            Name = "New Mooring";
            Description = @"New Mooring Component";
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
    public class MooringEngine : BaseComponentEngine
    {
        public MooringEngine(MooringData data, int anchorPoint) : base(data)
        {
            AnchorPoint = anchorPoint;
        }

        /// <summary>
        /// The floater's anchor point (counted from 1) the mooring line of this engine runs to.
        /// </summary>
        public int AnchorPoint { get; private set; }

        public override void GenerateKeywordContent(List<ContentBlockDescriptor> keywordContent)
        {
            base.GenerateKeywordContent(keywordContent);
        }
    }

    /// <summary>
    /// View model for the mooring component.
    /// </summary>
    public class MooringViewVM : BaseComponentView
    {
        public MooringData MooringData => ComponentData as MooringData;

        public MooringViewVM(MooringData data) : base(data)
        {
            // WPF pack URI for the icon in the shared icon assembly.
            Icon = "pack://application:,,,/BRANELOR.Cyrarex.IconPack;component/Icons/ComponentMooring.png";
        }

        /// <summary>
        /// Relative name of the help page for this component.
        /// </summary>
        public override string HelpURL => @"mooring-component.html";
    }
}
