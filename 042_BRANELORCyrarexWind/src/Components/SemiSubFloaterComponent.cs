using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Linq;
using BRANELOR.Cyrarex.DataModels;

namespace BRANELOR.Cyrarex.Wind.Components
{
    /// <summary>
    /// A point of the floater a mooring line can be connected to.
    /// </summary>
    public class MooringAnchorPoint : DataModelBase
    {
        private bool _isConnected;

        public bool IsConnected
        {
            get { return _isConnected; }
            set
            {
                if (value != _isConnected)
                {
                    SendPropertyChanging("IsConnected");
                    _isConnected = value;
                    IsDirty = true;
                    SendPropertyChanged("IsConnected");
                }
            }
        }
    }

    /// <summary>
    /// The semi-submersible floater component: its three columns each carry an anchor point for
    /// a mooring line, all connected at first; the mooring component's engine writes one line per
    /// connected point. Its other values are not part of this source.
    /// </summary>
    public class SemiSubFloaterData : BaseComponentData
    {
        public const string PropMooringAnchorPoints = @"MooringAnchorPoints";
        private const int ANCHOR_POINTS = 3;

        public override ComponentTypes ComponentType { get { return ComponentTypes.Floater; } }

        public override ComponentCategories ComponentCategory { get { return ComponentCategories.Structural; } }

        public override int Version { get { return 1; } }

        public ObservableCollection<MooringAnchorPoint> MooringAnchorPoints { get; }

        public SemiSubFloaterData() : base(null)
        {
            Name = "New Floater";
            Description = @"New Semi-Submersible Floater Component";
            MooringAnchorPoints = new ObservableCollection<MooringAnchorPoint>();
            for (int i = 0; i < ANCHOR_POINTS; i++)
            {
                var point = new MooringAnchorPoint() { IsConnected = true };
                point.SetParent(this);
                MooringAnchorPoints.Add(point);
            }
        }

        protected override void OnSave(XElement data)
        {
            data.Add(new XElement(PropMooringAnchorPoints,
                MooringAnchorPoints.Select(p => new XElement("AnchorPoint", new XAttribute("IsConnected", p.IsConnected)))));
        }

        /// <summary>
        /// Reads the connection of each saved point in order; points not saved keep theirs.
        /// </summary>
        protected override void OnLoad(XElement data)
        {
            var points = data.Element(PropMooringAnchorPoints);
            if (points == null)
                return;
            int i = 0;
            foreach (var point in points.Elements("AnchorPoint"))
            {
                if (i >= MooringAnchorPoints.Count)
                    break;
                MooringAnchorPoints[i++].IsConnected = (bool)point.Attribute("IsConnected");
            }
        }

        protected override void OnClearDirtyFlag()
        {
            foreach (var point in MooringAnchorPoints)
                point.IsDirty = false;
        }
    }

    /// <summary>
    /// Adds no keyword content of its own; the base engine marks the generation complete.
    /// </summary>
    public class SemiSubFloaterEngine : BaseComponentEngine
    {
        public SemiSubFloaterEngine(SemiSubFloaterData data) : base(data)
        {
        }

        public override void GenerateKeywordContent(List<ContentBlockDescriptor> keywordContent)
        {
            base.GenerateKeywordContent(keywordContent);
        }
    }

    /// <summary>
    /// View model for the floater component.
    /// </summary>
    public class SemiSubFloaterViewVM : BaseComponentView
    {
        public SemiSubFloaterData SemiSubFloaterData => ComponentData as SemiSubFloaterData;

        public SemiSubFloaterViewVM(SemiSubFloaterData data) : base(data)
        {
            // WPF pack URI for the icon in the shared icon assembly.
            Icon = "pack://application:,,,/BRANELOR.Cyrarex.IconPack;component/Icons/ComponentFloater.png";
        }

        /// <summary>
        /// Relative name of the help page for this component.
        /// </summary>
        public override string HelpURL => @"floater-component.html";
    }
}
