using System.Collections.Generic;
using System.Xml.Linq;

namespace BRANELOR.Cyrarex.Wind.Components
{
    /// <summary>
    /// The blade component. Its own values are not part of this source: it has its identity
    /// (name, description, version) and saves and loads only that.
    /// </summary>
    public class BladeData : BaseComponentData
    {
        public override ComponentTypes ComponentType { get { return ComponentTypes.Blade; } }

        public override ComponentCategories ComponentCategory { get { return ComponentCategories.Structural; } }

        public override int Version { get { return 1; } }

        public BladeData() : base(null)
        {
            Name = "New Blade";
            Description = @"New Blade Component";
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
    public class BladeEngine : BaseComponentEngine
    {
        public BladeEngine(BladeData data) : base(data)
        {
        }

        public override void GenerateKeywordContent(List<ContentBlockDescriptor> keywordContent)
        {
            base.GenerateKeywordContent(keywordContent);
        }
    }

    /// <summary>
    /// View model for the blade component.
    /// </summary>
    public class BladeViewVM : BaseComponentView
    {
        public BladeData BladeData => ComponentData as BladeData;

        public BladeViewVM(BladeData data) : base(data)
        {
            // WPF pack URI for the icon in the shared icon assembly.
            Icon = "pack://application:,,,/BRANELOR.Cyrarex.IconPack;component/Icons/ComponentBlade.png";
        }

        /// <summary>
        /// Relative name of the help page for this component.
        /// </summary>
        public override string HelpURL => @"blade-component.html";
    }
}
