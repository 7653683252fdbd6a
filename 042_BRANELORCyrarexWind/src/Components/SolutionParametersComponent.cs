using System.Collections.Generic;
using System.Xml.Linq;

namespace BRANELOR.Cyrarex.Wind.Components
{
    /// <summary>
    /// The solution parameters component. Its own values are not part of this source: it has its identity
    /// (name, description, version) and saves and loads only that.
    /// </summary>
    public class SolutionParametersData : BaseComponentData
    {
        public override ComponentTypes ComponentType { get { return ComponentTypes.SolutionParameters; } }

        public override ComponentCategories ComponentCategory { get { return ComponentCategories.Environmental; } }

        public override int Version { get { return 1; } }

        public SolutionParametersData() : base(null)
        {
            Name = "Solution Parameters";
            Description = @"Solution Parameters Component";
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
    public class SolutionParametersEngine : BaseComponentEngine
    {
        public SolutionParametersEngine(SolutionParametersData data) : base(data)
        {
        }

        public override void GenerateKeywordContent(List<ContentBlockDescriptor> keywordContent)
        {
            base.GenerateKeywordContent(keywordContent);
        }
    }

    /// <summary>
    /// View model for the solution parameters component.
    /// </summary>
    public class SolutionParametersViewVM : BaseComponentView
    {
        public SolutionParametersData SolutionParametersData => ComponentData as SolutionParametersData;

        public SolutionParametersViewVM(SolutionParametersData data) : base(data)
        {
            // WPF pack URI for the icon in the shared icon assembly.
            Icon = "pack://application:,,,/BRANELOR.Cyrarex.IconPack;component/Icons/ComponentSolutionParameters.png";
        }

        /// <summary>
        /// Relative name of the help page for this component.
        /// </summary>
        public override string HelpURL => @"solution-parameters-component.html";
    }
}
