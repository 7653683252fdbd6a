using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Arction.WPF.SignalTools;

namespace App.TriangleEditors
{
    /// <summary>
    /// Table of sine components: one SineComponentEditor row per component, kept in step with SineComponents.
    /// </summary>
    [ToolboxItem(false)]
    internal class SineListEditor : ComponentListEditor<SineComponent>
    {
        public delegate void SineListChangedHandler(SineListEditor sender, List<SineComponent> listSineComponents);

        /// <summary>
        /// Raised after a row is added or removed and on any edit in a row; not raised by LoadSineComponents.
        /// </summary>
        public event SineListChangedHandler SineListChanged;

        public SineListEditor()
            : base("Sine Wave Settings:", new[] { "Enabled", "Amplitude", "Offset", "Frequency", "Time delay (ms)" })
        {
        }

        /// <summary>
        /// The live list: each entry is the object edited by one row.
        /// </summary>
        public List<SineComponent> SineComponents
        {
            get { return Components; }
        }

        /// <summary>
        /// Replaces every row with a copy of each given component.
        /// </summary>
        public void LoadSineComponents(List<SineComponent> listSineComponents)
        {
            LoadComponents(listSineComponents);
        }

        protected override Control NewRow()
        {
            return new SineComponentEditor();
        }

        protected override SineComponent Attach(Control control, SineComponent source)
        {
            SineComponentEditor row = (SineComponentEditor)control;
            if (source != null)
            {
                row.SineSource = new SineComponent(source);
                row.LoadFromComponent();
            }
            row.SineChanged += (sender, sineComponent) => OnListChanged();
            row.RemoveRequested += RemoveRow;
            return row.SineSource;
        }

        protected override SineComponent EditedBy(Control row)
        {
            return ((SineComponentEditor)row).SineSource;
        }

        protected override void OnListChanged()
        {
            if (SineListChanged != null)
                SineListChanged(this, Components);
        }
    }
}
