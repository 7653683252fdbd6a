// Stand-in for MaterialDesignThemes' DialogHost (not served by any registry): only the members the DSMPS parts call.
// A DialogHost shows its content; Show puts a dialog over the content of the loaded host whose Identifier matches and
// returns a task that completes with the parameter of CloseDialogCommand, after the closing handler has seen it. Only an
// open host takes CloseDialogCommand; a closed one lets it go on to the host around it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace MaterialDesignThemes.Wpf
{
    public delegate void DialogOpenedEventHandler(object sender, DialogOpenedEventArgs eventArgs);

    public delegate void DialogClosingEventHandler(object sender, DialogClosingEventArgs eventArgs);

    public class DialogSession
    {
        internal DialogSession(object content)
        {
            Content = content;
        }

        public object Content { get; private set; }
    }

    public class DialogOpenedEventArgs : EventArgs
    {
        internal DialogOpenedEventArgs(DialogSession session)
        {
            Session = session;
        }

        public DialogSession Session { get; private set; }
    }

    public class DialogClosingEventArgs : EventArgs
    {
        internal DialogClosingEventArgs(DialogSession session, object parameter)
        {
            Session = session;
            Parameter = parameter;
        }

        public DialogSession Session { get; private set; }

        public object Parameter { get; private set; }
    }

    public class DialogHost : ContentControl
    {
        public static readonly RoutedCommand CloseDialogCommand = new RoutedCommand("CloseDialog", typeof(DialogHost));

        public static readonly DependencyProperty IdentifierProperty =
            DependencyProperty.Register("Identifier", typeof(object), typeof(DialogHost));

        public static readonly DependencyProperty IsOpenProperty =
            DependencyProperty.Register("IsOpen", typeof(bool), typeof(DialogHost));

        public static readonly DependencyProperty DialogContentProperty =
            DependencyProperty.Register("DialogContent", typeof(object), typeof(DialogHost));

        private static readonly List<DialogHost> LoadedInstances = new List<DialogHost>();

        private DialogSession _session;
        private DialogClosingEventHandler _closingEventHandler;
        private TaskCompletionSource<object> _result;

        public DialogHost()
        {
            Template = CreateTemplate();
            Loaded += (s, e) => LoadedInstances.Add(this);
            Unloaded += (s, e) => LoadedInstances.Remove(this);
            CommandBindings.Add(new CommandBinding(CloseDialogCommand, (s, e) => Close(e.Parameter), (s, e) => e.CanExecute = IsOpen));
        }

        public object Identifier
        {
            get { return GetValue(IdentifierProperty); }
            set { SetValue(IdentifierProperty, value); }
        }

        public bool IsOpen
        {
            get { return (bool)GetValue(IsOpenProperty); }
            set { SetValue(IsOpenProperty, value); }
        }

        public object DialogContent
        {
            get { return GetValue(DialogContentProperty); }
            set { SetValue(DialogContentProperty, value); }
        }

        public static Task<object> Show(object content, object dialogIdentifier)
        {
            return Show(content, dialogIdentifier, null, null);
        }

        public static Task<object> Show(object content, object dialogIdentifier, DialogClosingEventHandler closingEventHandler)
        {
            return Show(content, dialogIdentifier, null, closingEventHandler);
        }

        public static Task<object> Show(object content, object dialogIdentifier, DialogOpenedEventHandler openedEventHandler,
            DialogClosingEventHandler closingEventHandler)
        {
            var host = LoadedInstances.SingleOrDefault(h => Equals(h.Identifier, dialogIdentifier));
            if (host == null)
            {
                throw new InvalidOperationException("No loaded DialogHost has the Identifier " + dialogIdentifier);
            }
            if (host.IsOpen)
            {
                throw new InvalidOperationException("DialogHost is already open.");
            }

            host._session = new DialogSession(content);
            host._closingEventHandler = closingEventHandler;
            host._result = new TaskCompletionSource<object>();
            host.DialogContent = content;
            host.IsOpen = true;
            openedEventHandler?.Invoke(host, new DialogOpenedEventArgs(host._session));
            return host._result.Task;
        }

        private void Close(object parameter)
        {
            if (!IsOpen)
            {
                return;
            }

            _closingEventHandler?.Invoke(this, new DialogClosingEventArgs(_session, parameter));
            IsOpen = false;
            DialogContent = null;
            _result.TrySetResult(parameter);
        }

        private static ControlTemplate CreateTemplate()
        {
            var content = new FrameworkElementFactory(typeof(ContentPresenter));

            var dialog = new FrameworkElementFactory(typeof(ContentPresenter));
            dialog.SetBinding(ContentPresenter.ContentProperty, new Binding("DialogContent") { RelativeSource = RelativeSource.TemplatedParent });
            var card = new FrameworkElementFactory(typeof(Border));
            card.SetValue(Border.BackgroundProperty, Brushes.White);
            card.SetValue(Border.PaddingProperty, new Thickness(16));
            card.SetValue(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Center);
            card.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center);
            card.AppendChild(dialog);

            var overlay = new FrameworkElementFactory(typeof(Grid));
            overlay.SetValue(Panel.BackgroundProperty, new SolidColorBrush(Color.FromArgb(0x80, 0, 0, 0)));
            overlay.SetBinding(UIElement.VisibilityProperty, new Binding("IsOpen")
            {
                RelativeSource = RelativeSource.TemplatedParent,
                Converter = new BooleanToVisibilityConverter(),
            });
            overlay.AppendChild(card);

            var root = new FrameworkElementFactory(typeof(Grid));
            root.AppendChild(content);
            root.AppendChild(overlay);
            return new ControlTemplate(typeof(DialogHost)) { VisualTree = root };
        }
    }
}
