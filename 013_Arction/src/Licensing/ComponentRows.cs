using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Arction.WPF.SignalTools;

namespace Licensing
{
    /// <summary>
    /// One editing row of a component list: a check box bound to Enabled, a text box bound to each numeric
    /// property and a delete button that raises OnDeletePressed.
    /// </summary>
    internal abstract class ComponentRow : UserControl
    {
        internal delegate void DeletePressedHandler(object sender);
        internal event DeletePressedHandler OnDeletePressed;

        private readonly string[] m_properties;
        private object m_component;

        protected ComponentRow(params string[] properties)
        {
            m_properties = properties;
        }

        protected object Component
        {
            get { return m_component; }
            set
            {
                m_component = value;
                var row = new StackPanel { Orientation = Orientation.Horizontal };
                var enabled = new CheckBox { VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(4, 0, 8, 0) };
                enabled.SetBinding(CheckBox.IsCheckedProperty, new Binding("Enabled") { Source = value });
                row.Children.Add(enabled);
                foreach (string property in m_properties)
                {
                    var box = new TextBox { Width = 100, Margin = new Thickness(0, 0, 6, 0), ToolTip = property };
                    box.SetBinding(TextBox.TextProperty, new Binding(property) { Source = value });
                    row.Children.Add(box);
                }
                var delete = new Button { Content = "X", Width = 24 };
                delete.Click += (s, e) => { if (OnDeletePressed != null) OnDeletePressed(this); };
                row.Children.Add(delete);
                Content = row;
            }
        }
    }

    internal class SineItem : ComponentRow
    {
        public SineItem() : base("Amplitude", "Offset", "Frequency", "DelayMs") { }
        internal SineComponent SineComponent { get { return (SineComponent)Component; } set { Component = value; } }
    }

    internal class SquareItem : ComponentRow
    {
        public SquareItem() : base("Amplitude", "Offset", "Frequency", "DelayMs", "Symmetry") { }
        internal SquareComponent SquareComponent { get { return (SquareComponent)Component; } set { Component = value; } }
    }

    internal class TriangleItem : ComponentRow
    {
        public TriangleItem() : base("Amplitude", "Offset", "Frequency", "DelayMs", "Symmetry") { }
        internal TriangleComponent TriangleComponent { get { return (TriangleComponent)Component; } set { Component = value; } }
    }

    internal class NoiseItem : ComponentRow
    {
        public NoiseItem() : base("Amplitude", "Offset") { }
        internal RandomNoiseComponent RandomNoiseComponent { get { return (RandomNoiseComponent)Component; } set { Component = value; } }
    }

    internal class FrequencySineSweepRow : ComponentRow
    {
        public FrequencySineSweepRow() : base("Amplitude", "Offset", "FrequencyFrom", "FrequencyTo", "DurationMs") { }
        internal FrequencySineSweepComponent FrequencySineSweepComponent { get { return (FrequencySineSweepComponent)Component; } set { Component = value; } }
    }

    internal class AmplitudeSineSweepRow : ComponentRow
    {
        public AmplitudeSineSweepRow() : base("AmplitudeFrom", "AmplitudeTo", "Frequency", "Offset", "DurationMs") { }
        internal AmplitudeSineSweepComponent AmplitudeSineSweepComponent { get { return (AmplitudeSineSweepComponent)Component; } set { Component = value; } }
    }
}
