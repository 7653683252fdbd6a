/*
 * A WPF button that turns touch and left-mouse input into Pressed, Released and ReleasedDelayed
 * events. Touch down and mouse down go to TouchedOrButtonPressed. Touch up, mouse up and mouse
 * leave go to ReleasedTouchOrButton. The _isPressed flag means a press raises Pressed only once
 * and a release raises Released only once. With PressedRepeating set, a background task waits out
 * the delay and then posts further Pressed events each period, until the button is released or
 * pressed again. A positive ReleaseDelayedDelayMs starts another task that raises ReleasedDelayed
 * later.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PumpControl_UI.UserControls
{
    public class PressReleaseButton : Button
    {
        #region Events
        public event EventHandler Pressed;
        public event EventHandler Released;
        public event EventHandler ReleasedDelayed;
        #endregion

        #region Properties
        private static readonly DependencyProperty PressedRepeatingProperty = DependencyProperty.Register("PressedRepeating", typeof(bool), typeof(PressReleaseButton), new PropertyMetadata(false));
        private static readonly DependencyProperty PressedRepeatingDelayMsProperty = DependencyProperty.Register("PressedRepeatingDelayMs", typeof(double), typeof(PressReleaseButton), new PropertyMetadata(0.0));
        private static readonly DependencyProperty PressedRepeatingPeriodMsProperty = DependencyProperty.Register("PressedRepeatingPeriodMs", typeof(double), typeof(PressReleaseButton), new PropertyMetadata(0.0));
        private static readonly DependencyProperty ReleaseDelayedDelayMsProperty = DependencyProperty.Register("ReleaseDelayedDelayMs", typeof(double), typeof(PressReleaseButton), new PropertyMetadata(0.0));
        public bool PressedRepeating { get { return (bool)GetValue(PressedRepeatingProperty); } set { SetValue(PressedRepeatingProperty, value); } }
        public double PressedRepeatingDelayMs { get { return (double)GetValue(PressedRepeatingDelayMsProperty); } set { SetValue(PressedRepeatingDelayMsProperty, value); } }
        public double PressedRepeatingPeriodMs { get { return (double)GetValue(PressedRepeatingPeriodMsProperty); } set { SetValue(PressedRepeatingPeriodMsProperty, value); } }
        public double ReleaseDelayedDelayMs { get { return (double)GetValue(ReleaseDelayedDelayMsProperty); } set { SetValue(ReleaseDelayedDelayMsProperty, value); } }

        #endregion

        /// <summary>
        /// Captured when the button is constructed; repeated Pressed events are posted through it
        /// so their handlers run on that thread.
        /// </summary>
        private SynchronizationContext syncContext = SynchronizationContext.Current;
        /// <summary>
        /// Read by the background tasks, so clearing it on release stops a running repeat loop at
        /// its next check.
        /// </summary>
        private bool _isPressed = false;
        /// <summary>
        /// Identifies the current repeat loop; a loop stops once a newer press has started.
        /// </summary>
        private int _pressId = 0;

        #region Overrides
        protected override void OnTouchDown(TouchEventArgs e)
        {
            base.OnTouchDown(e);
            TouchedOrButtonPressed();
        }

        protected override void OnTouchUp(TouchEventArgs e)
        {
            base.OnTouchUp(e);
            ReleasedTouchOrButton();
        }

        /// <summary>
        /// Does not call the base and does not release, so a finger sliding off keeps the button
        /// pressed until touch up.
        /// </summary>
        protected override void OnTouchLeave(TouchEventArgs e)
        {
        }

        protected override void OnMouseLeftButtonDown(System.Windows.Input.MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            TouchedOrButtonPressed();
        }

        protected override void OnMouseLeftButtonUp(System.Windows.Input.MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            ReleasedTouchOrButton();
        }

        /// <summary>
        /// Moving the mouse off the button counts as a release, which also ends any repeat loop.
        /// </summary>
        protected override void OnMouseLeave(System.Windows.Input.MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            ReleasedTouchOrButton();
        }
        #endregion

        #region Helpers
        private void TouchedOrButtonPressed()
        {
            if (!_isPressed)
            {
                _isPressed = true;

                Pressed?.Invoke(this, null);

                if (PressedRepeating)
                {
                    // The clamps write back to the properties, so they persist; for example, a
                    // delay of 50 becomes 100 and a period of 0 becomes 10.
                    if (PressedRepeatingDelayMs < 100) PressedRepeatingDelayMs = 100;
                    if (PressedRepeatingPeriodMs < 10) PressedRepeatingPeriodMs = 10;

                    // Copied to locals because the task runs off the UI thread, where dependency
                    // properties cannot be read.
                    int pressedDelay = (int)PressedRepeatingDelayMs;
                    int pressedRepPeriod = (int)PressedRepeatingPeriodMs;
                    // A release followed by a quick new press bumps the id, so the older loop
                    // exits even though _isPressed is true again.
                    int pressId = ++_pressId;
                    Task.Run(() =>
                    {
                        // wait for delay
                        for (int i = 0; i < pressedDelay; i += 20)
                        {
                            // Sleeping in 20 ms steps lets a release cut the delay short. With a
                            // delay of 300 and a period of 50, this makes 15 steps, and repeats
                            // then fire at about 350, 400 and so on.
                            Task.Delay(20).Wait();
                            if (!_isPressed || pressId != _pressId) return;
                        }

                        // start repeated press
                        while (_isPressed && pressId == _pressId)
                        {
                            Task.Delay(pressedRepPeriod).Wait();
                            // Checked again after sleeping, because a release may have happened
                            // during the wait.
                            if (_isPressed && pressId == _pressId)
                                syncContext.Post(
                                    state =>
                                    {
                                        Pressed?.Invoke(this, null);
                                    },
                                    null);
                        }
                    });
                }
            }
        }

        private void ReleasedTouchOrButton()
        {
            if (_isPressed)
            {
                // Clearing the flag first stops repeat loops before Released handlers run.
                _isPressed = false;

                Released?.Invoke(this, null);

                // The cast truncates, so a delay below 1 ms raises no delayed event.
                if ((int)ReleaseDelayedDelayMs > 0)
                {
                    int releaseDelay = (int)ReleaseDelayedDelayMs;
                    Task.Run(() =>
                    {
                        Task.Delay(releaseDelay).Wait();
                        // Raised on the thread-pool task rather than through syncContext. It is
                        // skipped if the button is pressed again when the delay ends.
                        if (ReleasedDelayed != null && !_isPressed) ReleasedDelayed?.Invoke(this, null);
                    });
                }
            }
        }
        #endregion
    }
}
