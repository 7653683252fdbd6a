/*
 * Debounces typing. Each edit in the inner box raises TextChanging at once and restarts a timer.
 * When the timer fires, or Return is pressed, TextChanged reports the text committed before. The
 * timer runs only while TextChanged has subscribers, and the static SuppressEvents flag silences
 * edit handling in every instance.
 */
using Licensing;
using Arction.WPF.SignalTools;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;


namespace Licensing
{
    /// <summary>
    /// Interaction logic for DelayedTextBox.xaml
    /// </summary>
    internal partial class DelayedTextBox : UserControl
    {
        DispatcherTimer m_dispatcherTimer;
        /// <summary>
        /// Holds the text as of the last TextChanged raise. It starts empty, so the first raise
        /// passes an empty string.
        /// </summary>
        String m_oldText;

        internal delegate void DelayedTextChangedHandler(String oldValue);
        internal event DelayedTextChangedHandler TextChanged;

        internal delegate void TextChangingHandler();
        internal event TextChangingHandler TextChanging;



        /// <summary>
        /// SuppressEvents to suppress TextChanging and TextChanged -event triggering. Use it carefully so events are not missed when they should be called.
        /// </summary>
        internal static bool SuppressEvents = false;

        public DelayedTextBox()
        {
            InitializeComponent();
            // DispatcherTimer setup
            m_dispatcherTimer = new DispatcherTimer();
            // The default debounce delay is one second.
            m_dispatcherTimer.Interval = new TimeSpan(0, 0, 0, 0, 1000);
            m_dispatcherTimer.Tick += new EventHandler(m_dispatcherTimer_Tick);
            m_oldText = "";
            TextChanged = null;
            TextChanging = null;

        }

        internal string Text
        {
            get { return InputBox.Text; }
            set { InputBox.Text = value; }
        }

        internal int IntervalInMs
        {
            get { return (int)m_dispatcherTimer.Interval.TotalMilliseconds; }
            set
            {
                // Stopping here drops any pending TextChanged until the next edit restarts the
                // timer.
                m_dispatcherTimer.Stop();
                m_dispatcherTimer.Interval = new TimeSpan(0, 0, 0, 0, value);
            }
        }

        void m_dispatcherTimer_Tick(object sender, EventArgs e)
        {
            m_OnTextChange();
        }

        private void textBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // restart timer
            m_dispatcherTimer.Stop();

            // The timer is stopped before this check, so a suppressed edit also cancels a
            // TextChanged still pending from earlier edits.
            if (!SuppressEvents)
            {
                if (TextChanging != null)
                    TextChanging();

                if (TextChanged != null)
                    m_dispatcherTimer.Start();
            }
        }

        void m_OnTextChange()
        {
            // stop timer
            m_dispatcherTimer.Stop();
            // send event
            if (TextChanged != null)
            {
                // Handlers get the previous text and read the new one from Text. The old text
                // advances only when someone listens.
                TextChanged(m_oldText);
                m_oldText = InputBox.Text;
            }
        }

        private void textBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Return commits at once, even while SuppressEvents is set or no edit is pending.
            if (e.Key == Key.Return)
            {
                m_OnTextChange();
            }
        }
    }
}
