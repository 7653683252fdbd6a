using System.Windows;

namespace PumpControl_UI.Views
{
    public partial class InputValueWindow
    {
        public InputValueWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Asks for a value, starting from the given one. False when cancelled or not a number;
        /// a value above the limit is lowered to it.
        /// </summary>
        public bool ShowWindow(Mode mode, float value, out float newValue, float limit = float.MaxValue)
        {
            Title = Helper.TryFindTranslation(mode.ToString());
            TbValue.Text = value.ToString();

            if (ShowDialog() != true || !float.TryParse(TbValue.Text, out newValue))
            {
                newValue = value;
                return false;
            }

            if (newValue > limit)
                newValue = limit;
            return true;
        }

        private void BtnOK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
