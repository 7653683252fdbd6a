/*
 * Declares attached properties that a popup's content sets to describe the window it should be
 * shown in: title, full-screen start, size-to-content mode, default width and height, resizing,
 * and a key for a stored window location. Each property has a static Get and Set pair taking a
 * UIElement, which read and write the value on that element through the WPF property system.
 * Nothing here acts on the values.
 */
using System;
using System.Windows;
using EvtaTix.Ascent.Common.Enums;

namespace EvtaTix.Ascent.Common.Wpf.Controls
{
    /// <summary>
    ///     Methods to get and set attached window properties.
    /// </summary>
    public static class PopupWindowProperties
    {
        #region attached dependency object props

        /// <summary>
        /// An element with no title set reads an empty string. GetTitle uses an as-cast, so it
        /// returns null only when null was set explicitly.
        /// </summary>
        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.RegisterAttached("Title", typeof(string), typeof(PopupWindowProperties),
                new FrameworkPropertyMetadata(string.Empty));

        public static readonly DependencyProperty InitializeWithFullScreenProperty =
            DependencyProperty.RegisterAttached("InitializeWithFullScreen", typeof(bool),
                typeof(PopupWindowProperties),
                new FrameworkPropertyMetadata(false));

        /// <summary>
        /// Manual, the WPF default, sizes the window from its width and height values rather than
        /// from its content.
        /// </summary>
        public static readonly DependencyProperty SizeToContentProperty =
            DependencyProperty.RegisterAttached("SizeToContent", typeof(SizeToContent),
                typeof(PopupWindowProperties),
                new FrameworkPropertyMetadata(SizeToContent.Manual));

        /// <summary>
        /// NaN is the WPF value for an unset length, so an element without a DefaultWidth reports
        /// no preferred width. DefaultHeight below works the same way.
        /// </summary>
        public static readonly DependencyProperty DefaultWidthProperty =
            DependencyProperty.RegisterAttached("DefaultWidth", typeof(double), typeof(PopupWindowProperties),
                new FrameworkPropertyMetadata(Double.NaN));

        public static readonly DependencyProperty DefaultHeightProperty =
            DependencyProperty.RegisterAttached("DefaultHeight", typeof(double), typeof(PopupWindowProperties),
                new FrameworkPropertyMetadata(Double.NaN));


        public static readonly DependencyProperty AllowResizeProperty =
            DependencyProperty.RegisterAttached("AllowResize", typeof(bool), typeof(PopupWindowProperties),
                new FrameworkPropertyMetadata(false));

        /// <summary>
        /// Nullable so that null can mean no stored location key; null is also the default.
        /// </summary>
        public static readonly DependencyProperty WindowLocationSettingProperty =
            DependencyProperty.RegisterAttached("WindowLocationSetting", typeof(IsolatedStorageKey?),
                typeof(PopupWindowProperties),
                new FrameworkPropertyMetadata(null));
        #endregion

        public static void SetTitle(UIElement element, string value)
        {
            element.SetValue(TitleProperty, value);
        }

        public static string GetTitle(UIElement element)
        {
            return element.GetValue(TitleProperty) as string;
        }

        public static void SetInitializeWithFullScreen(UIElement element, bool value)
        {
            element.SetValue(InitializeWithFullScreenProperty, value);
        }

        public static bool GetInitializeWithFullScreen(UIElement element)
        {
            // SetValue rejects values of any other type, so this unboxing cast, and the ones in
            // the other getters, always find the registered type.
            return (bool) element.GetValue(InitializeWithFullScreenProperty);
        }

        public static void SetSizeToContent(UIElement element, SizeToContent value)
        {
            element.SetValue(SizeToContentProperty, value);
        }

        public static SizeToContent GetSizeToContent(UIElement element)
        {
            return (SizeToContent) element.GetValue(SizeToContentProperty);
        }

        public static void SetDefaultWidth(UIElement element, double value)
        {
            element.SetValue(DefaultWidthProperty, value);
        }

        public static double GetDefaultWidth(UIElement element)
        {
            return (double) element.GetValue(DefaultWidthProperty);
        }

        public static void SetDefaultHeight(UIElement element, double value)
        {
            element.SetValue(DefaultHeightProperty, value);
        }

        public static double GetDefaultHeight(UIElement element)
        {
            return (double) element.GetValue(DefaultHeightProperty);
        }

        public static void SetAllowResize(UIElement element, bool value)
        {
            element.SetValue(AllowResizeProperty, value);
        }

        public static bool GetAllowResize(UIElement element)
        {
            return (bool) element.GetValue(AllowResizeProperty);
        }

        public static void SetWindowLocationSetting(UIElement element, IsolatedStorageKey? value)
        {
            // Passing null stores null as a local value, which reads the same as the default.
            element.SetValue(WindowLocationSettingProperty, value);
        }

        public static IsolatedStorageKey? GetWindowLocationSetting(UIElement element)
        {
            // Casting the boxed value back to the nullable type gives null when no key was set.
            return (IsolatedStorageKey?) element.GetValue(WindowLocationSettingProperty);
        }
    }
}
