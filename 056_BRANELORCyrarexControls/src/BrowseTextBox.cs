using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using BRANELOR.Cyrarex.Util;

namespace BRANELOR.Cyrarex.Controls
{
    /// <summary>
    /// A text box for a folder path with a browse button at its right end: the button opens the
    /// folder picker at the folder typed, and a folder picked there replaces the text.
    /// </summary>
    [TemplatePart(Name = PART_BrowseButton, Type = typeof(ButtonBase))]
    public class BrowseTextBox : TextBox
    {
        private const string PART_BrowseButton = "PART_BrowseButton";

        private ButtonBase _browseButton;

        static BrowseTextBox()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(BrowseTextBox), new FrameworkPropertyMetadata(typeof(BrowseTextBox)));
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            if (_browseButton != null)
                _browseButton.Click -= OnBrowseClick;
            _browseButton = GetTemplateChild(PART_BrowseButton) as ButtonBase;
            if (_browseButton != null)
                _browseButton.Click += OnBrowseClick;
        }

        private void OnBrowseClick(object sender, RoutedEventArgs e)
        {
            string folder = Text;
            if (DirectoryPicker.PickDirectory(ref folder))
                SetCurrentValue(TextProperty, folder);
        }
    }
}
