/*
 * Content control for popup bodies that exposes slots its template can show: three named buttons,
 * a list of extra buttons, a busy flag and an icon. When it loads and keyboard focus is not
 * already inside it, it searches below the template part named PART_ContentPresenter for an
 * element that is focusable, visible and enabled, and focuses it. This makes the popup usable from
 * the keyboard straight away.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using EvtaTix.Ascent.Common.Wpf.Utility;

namespace EvtaTix.Ascent.Common.Wpf.Controls
{
    [TemplatePart(Name = "PART_ContentPresenter", Type = typeof(ContentPresenter))]
    public class PopupControl : ContentControl
    {
        #region dependency object props

        public static readonly DependencyProperty PrimaryButtonProperty = DependencyProperty.Register("PrimaryButton",
            typeof(Button),
         typeof(PopupControl), new PropertyMetadata(null));

        public static readonly DependencyProperty SecondaryButtonProperty = DependencyProperty.Register(
            "SecondaryButton", typeof(Button),
        typeof(PopupControl), new PropertyMetadata(null));

        public static readonly DependencyProperty TertiaryButtonProperty = DependencyProperty.Register(
            "TertiaryButton", typeof(Button),
        typeof(PopupControl), new PropertyMetadata(null));

        /// <summary>
        /// Registered with a null default, so the constructor creates a separate list for each
        /// instance instead of all instances sharing one from metadata.
        /// </summary>
        public static readonly DependencyProperty AdditionalButtonsProperty = DependencyProperty.Register(
            "AdditionalButtons", typeof(List<Button>),
        typeof(PopupControl), new PropertyMetadata(null));

        /// <summary>
        /// Plain flag with a false default; this class never reads it itself.
        /// </summary>
        public static readonly DependencyProperty IsBusyProperty = DependencyProperty.Register("IsBusy", typeof(bool),
       typeof(PopupControl), new PropertyMetadata(false));

        public static readonly DependencyProperty IconProperty = DependencyProperty.Register("Icon",
            typeof(FrameworkElement),
         typeof(PopupControl), new PropertyMetadata(null));

        #endregion

        public PopupControl()
        {
            AdditionalButtons = new List<Button>();
            Loaded += (sender, args) =>
            {
                // Leaves focus alone when an element inside the control already holds it.
                if (IsKeyboardFocusWithin) return;
                // Each property is read through GetValue and compared with a boxed true. If no
                // descendant qualifies, or the match is not a FrameworkElement, nothing is
                // focused.
                if (VisualTreeHelperExtensions.FindDescendant(
                        VisualTreeHelperExtensions.FindDescendantByName(this, "PART_ContentPresenter"),
                        visual => visual.GetValue(UIElement.FocusableProperty).Equals(true)
                                  && visual.GetValue(UIElement.IsVisibleProperty).Equals(true)
                                  && visual.GetValue(UIElement.IsEnabledProperty).Equals(true)) is FrameworkElement focusControl)
                {
                    focusControl.Focus();
                }
            };
        }

        public Button PrimaryButton
        {
            get { return (Button)GetValue(PrimaryButtonProperty); }
            set { SetValue(PrimaryButtonProperty, value); }
        }

        public Button SecondaryButton
        {
            get { return (Button)GetValue(SecondaryButtonProperty); }
            set { SetValue(SecondaryButtonProperty, value); }
        }

        public Button TertiaryButton
        {
            get { return (Button)GetValue(TertiaryButtonProperty); }
            set { SetValue(TertiaryButtonProperty, value); }
        }

        public List<Button> AdditionalButtons
        {
            get { return (List<Button>)GetValue(AdditionalButtonsProperty); }
            set { SetValue(AdditionalButtonsProperty, value); }
        }

        public bool IsBusy
        {
            get { return (bool)GetValue(IsBusyProperty); }
            set { SetValue(IsBusyProperty, value); }
        }

        public FrameworkElement Icon
        {
            get { return (FrameworkElement)GetValue(IconProperty); }
            set { SetValue(IconProperty, value); }
        }
    }
}
