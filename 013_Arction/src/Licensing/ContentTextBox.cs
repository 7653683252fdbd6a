/*
 * A user control whose templated text box shows Text when it is non-empty and otherwise falls back
 * to the Content string. Callbacks hooked onto Content keep Content fixed while Text is non-empty
 * and copy each accepted Content change into the inner box. That box is found only in
 * OnApplyTemplate.
 */
using System.Windows.Controls;
using System.Windows;


namespace Licensing
{
    /// <summary>
    /// Interaction logic for ContentTextBox.xaml
    /// </summary>
    internal partial class ContentTextBox : UserControl
    {
        /// <summary>
        /// The overridden metadata applies to this control type only, not to other ContentControl
        /// types.
        /// </summary>
        static ContentTextBox()
        {
            FrameworkPropertyMetadata metadata = new FrameworkPropertyMetadata();
            metadata.PropertyChangedCallback = new PropertyChangedCallback(
              ContentTextBox.OnContentChanged);
            metadata.CoerceValueCallback = new CoerceValueCallback(
              ContentTextBox.OnCoerceContentValue);
            ContentControl.ContentProperty.OverrideMetadata(
              typeof(ContentTextBox), metadata);
        }

        private string m_text;

        /// <summary>
        /// Returning UnsetValue makes WPF reject the new Content and keep the current one. A null
        /// or empty m_text lets the new value through.
        /// </summary>
        private static object OnCoerceContentValue(
            DependencyObject d, object baseValue)
        {
            
            ContentTextBox textBox = d as ContentTextBox;
            if (textBox.m_text != null)
            {
                if (textBox.m_text.Length > 0)
                {
                    return DependencyProperty.UnsetValue;
                }
            }
            return baseValue;
        }

        private static void OnContentChanged(
            DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Before OnApplyTemplate the inner box is null, so the change is not shown.
            TextBox textBox = (d as ContentTextBox).m_textBox;
            if (textBox != null)
            {
                // Content that is not a string becomes null text.
                textBox.Text = e.NewValue as string;
            }
        }

        public ContentTextBox()
        {
            m_text = "";
            this.m_textBox = null;
            this.InitializeComponent();
        }


        public string Text
        {
            get
            {
                // This reads the displayed text, which may be the Content fallback rather than the
                // value that was set. It needs the template to be applied first.
                return m_textBox.Text;
            }

            set
            {
                // This is stored before the box is updated so the coerce callback sees it. A
                // non-empty value locks Content.
                m_text = value;
                if (value == null)
                {
                    m_textBox.Text = Content as string;
                }
                else
                {
                    if (value.Length > 0)
                    {
                        m_textBox.Text = value;
                    }
                    else
                    {
                        m_textBox.Text = Content as string;
                    }
                }
            }
        }

        private TextBox m_textBox;

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            m_textBox =
              GetTemplateChild("text") as TextBox;
        }

    }

}
