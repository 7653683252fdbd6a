using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using EvtaTix.Ascent.Common.Enums;
using EvtaTix.Ascent.Common.Wpf.Controls;
using EvtaTix.Ascent.Common.Wpf.Utility;


namespace EvtaTix.Ascent.Common.Wpf.Mvvm.Services
{
    /// <summary>
    ///     Service API to show a modal dialog with a data template or inside an external window.
    /// </summary>
    public static class PopupService
    {
        /// <summary>
        /// Defaults to false. Until it is set, every Show call returns without showing anything and
        /// without supplying a window guid.
        /// </summary>
        public static bool IsHonoringRequests { get; set; }

        #region modal ViewModel

        /// <summary>
        ///     Shows the viewModel as a modal dialog.
        /// </summary>
        /// <param name="viewModel">The view model.</param>
        /// <param name="dataTemplateKey">The data template key.</param>
        public static async Task<bool> ShowModalAsync(InteractionViewModelBase viewModel, string dataTemplateKey = null)
        {
            if (!IsHonoringRequests)
            {
                return false;
            }

            // Registered before the window is shown, so the view model's interaction task exists
            // before any interaction can end.
            var tcs = new TaskCompletionSource<bool>();
            viewModel.RegisterInteractionTaskCompletionSource(tcs);
            ShowInNewWindow(
                new ShowInNewWindowEventArgs {Content = viewModel, DataTemplateKey = dataTemplateKey, IsModal = true});

            // ShowDialog blocks inside the synchronous dispatcher call, so this await begins only
            // after the modal window has closed.
            return await viewModel.InteractionTask;
        }

        /// <summary>
        ///     Shows the viewModel as a modal dialog.
        /// </summary>
        /// <param name="viewModel">The view model.</param>
        /// <param name="dataTemplateKey">The data template key.</param>
        /// <param name="beginInvoke">Use begin invoke (true) rather than invoke (false)</param>
        public static void ShowModal(InteractionViewModelBase viewModel, string dataTemplateKey = null,
            bool beginInvoke = false)
        {
            // With beginInvoke true, this returns before the dialog appears. The caller must not
            // expect it to have been shown yet.
            var tcs = new TaskCompletionSource<bool>();
            viewModel.RegisterInteractionTaskCompletionSource(tcs);
            ShowInNewWindow(
                new ShowInNewWindowEventArgs {Content = viewModel, DataTemplateKey = dataTemplateKey, IsModal = true},
                beginInvoke);
        }

        /// <summary>
        ///     Shows the specified control as a modal dialog.
        /// </summary>
        /// <param name="ctl">The control.</param>
        /// <param name="callbackMethod">Provides an Action to execute after Show completes.</param>
        public static void ShowModal(FrameworkElement ctl, Action callbackMethod)
        {
            ShowInNewWindow(
                new ShowInNewWindowEventArgs {Content = ctl, CallbackMethodOnClose = callbackMethod, IsModal = true});
        }

        /// <summary>
        ///     Shows the specified control inside an external window.
        /// </summary>
        /// <param name="ctl">The control.</param>
        /// <returns>An Action used to close the external window instance on demand.</returns>
        public static Action ShowNewWindow(FrameworkElement ctl)
        {
            // Filled in by GuidProviderCallback only after a new non-modal window is shown. If
            // nothing was shown, it stays Guid.Empty, which never matches an entry, so the
            // returned action does nothing.
            var myGuid = Guid.Empty;

            ShowInNewWindow(new ShowInNewWindowEventArgs
            {
                Content = ctl, GuidProviderCallback = (returnedGuid) => myGuid = returnedGuid
            });

            // The closure reads myGuid when it is called, not when it is created.
            return () => ClosePopup(myGuid);
        }

        /// <summary>
        ///     Shows the specified control inside an external window.
        /// </summary>
        /// <param name="ctl">The control.</param>
        /// <param name="callbackMethod">Provides an Action to execute after Show completes.</param>
        /// <returns>An Action used to close the external window instance on demand.</returns>
        public static Action ShowNewWindow(FrameworkElement ctl, Action callbackMethod)
        {
            var myGuid = Guid.Empty;

            ShowInNewWindow(new ShowInNewWindowEventArgs
            {
                Content = ctl, GuidProviderCallback = (returnedGuid) => myGuid = returnedGuid,
                CallbackMethodOnClose = callbackMethod
            });

            return () => ClosePopup(myGuid);
        }

        /// <summary>
        ///     Shows the specified viewModel inside an external window.
        /// </summary>
        /// <param name="viewModel">The viewModel.</param>
        /// <param name="dataTemplateKey">The data template key.</param>
        /// <returns>An Action used to close the external window instance on demand.</returns>
        public static Action ShowNewWindow(InteractionViewModelBase viewModel, string dataTemplateKey = null)
        {
            return ShowNewWindow(viewModel, null, dataTemplateKey);
        }

        /// <summary>
        ///     Shows the specified viewModel inside an external window.
        /// </summary>
        /// <param name="viewModel">The viewModel.</param>
        /// <param name="callbackMethod">Provides an Action to execute after Show completes.</param>
        /// <param name="dataTemplateKey">The data template key.</param>
        /// <returns>An Action used to close the external window instance on demand.</returns>
        public static Action ShowNewWindow(InteractionViewModelBase viewModel, Action callbackMethod,
            string dataTemplateKey = null)
        {
            var myGuid = Guid.Empty;
            var tcs = new TaskCompletionSource<bool>();
            viewModel.RegisterInteractionTaskCompletionSource(tcs);

            ShowInNewWindow(new ShowInNewWindowEventArgs
            {
                Content = viewModel, GuidProviderCallback = (returnedGuid) => myGuid = returnedGuid,
                CallbackMethodOnClose = callbackMethod, DataTemplateKey = dataTemplateKey
            });

            return () => ClosePopup(myGuid);
        }

        #endregion

        #region stuff

        /// <summary>
        /// Holds one entry per open window. Entries are added and removed only inside the
        /// dispatcher callback and the Closed handler.
        /// </summary>
        private static readonly List<PopupWindowReference> _unconfinedWindows = new List<PopupWindowReference>();

        /// <summary>
        ///     Show the content inside an external window.
        /// </summary>
        /// <param name="args">The content/command arguments to show.</param>
        /// <param name="beginInvoke">Use begin invoke (true) rather than invoke (false)</param>
        private static void ShowInNewWindow(ShowInNewWindowEventArgs args, bool beginInvoke = false)
        {
            if(!IsHonoringRequests)
            {
                return;
            }
            (beginInvoke
                ? (Action<Action>) (action => RootDispatcherFetcher.RootDispatcher.BeginInvoke(action))
                : RootDispatcherFetcher.RootDispatcher.Invoke)(
                () =>
                {
                    var guid = Guid.NewGuid();

                    // Content already shown, compared with Equals, is brought forward and focused
                    // instead of opening a second window. For that call the close callback, the
                    // modal flag and the guid callback are ignored.
                    if (_unconfinedWindows.Any(b => b.Content.Equals(args.Content)))
                    {
                        var eq = _unconfinedWindows.Single(b => b.Content.Equals(args.Content));
                        Window temp = eq.Window;
                        temp.BringIntoView();
                        temp.Focus();
                        return;
                    }

                    // The window is owned by the application's active window, or by the main
                    // window when none is active.
                    var modalWindow = new UnconfinedPopupControlHost
                    (
                        Application.Current.Windows.OfType<Window>().SingleOrDefault(x => x.IsActive)
                        ?? Application.Current.MainWindow,
                        args.Content,
                        args.DataTemplateKey
                    );


                    // Added before Show or ShowDialog, because ShowDialog blocks until close, and
                    // the Closed handler looks the entry up with Single.
                    _unconfinedWindows.Add(new PopupWindowReference
                    {Guid = guid, Window = modalWindow, Content = args.Content, WindowClosedNotificationDelegate = args.CallbackMethodOnClose});

                    modalWindow.Closed += UnconfinedPopupClosedHandler;

                    if (args.IsModal)
                    {
                        // Modal windows never report their guid, so ClosePopup cannot close them.
                        // They end when the user or the content closes them.
                        modalWindow.ShowDialog();
                    }
                    else
                    {
                        modalWindow.Show();
                        // Invoked only after Show returns, so the caller's guid is unset while
                        // Show runs.
                        if (args.GuidProviderCallback != null) args.GuidProviderCallback(guid);
                    }
                }
            );
        }

        /// <summary>
        ///     Closes the modal.
        /// </summary>
        /// <param name="guid">The unique identifier.</param>
        private static void ClosePopup(Guid guid)
        {
            // Unknown or empty guids are ignored.
            var windowReference = _unconfinedWindows.FirstOrDefault(b => b.Guid == guid);
            if (windowReference != null)
                windowReference.Window.Close();
        }

        /// <summary>
        ///     Unconfineds the popup closed handler.
        /// </summary>
        private static void UnconfinedPopupClosedHandler(object sender, EventArgs e)
        {
            var popup = (Window) sender;
            // Unsubscribes itself so the closed window keeps no reference to this handler.
            popup.Closed -= UnconfinedPopupClosedHandler;

            var modal = _unconfinedWindows.Single(b => b.Window.Equals(popup));

            if(modal.WindowClosedNotificationDelegate != null)
            {
                // Runs while the entry is still listed, so during the callback the content still
                // counts as open.
                modal.WindowClosedNotificationDelegate.DynamicInvoke();
            }

            _unconfinedWindows.Remove(modal);
        }

        /// <summary>
        ///     Private class to track window instance references
        /// </summary>
        private class PopupWindowReference
        {
            public Guid Guid { get; set; }

            public object Content { get; set; }

            public Window Window { get; set; }

            public Delegate WindowClosedNotificationDelegate { get; set; }
        }

        /// <summary>
        ///     Private class to accept input parameters for the ShowInNewWindow methods.
        /// </summary>
        private class ShowInNewWindowEventArgs
        {
            public object Content { get; set; }

            public string DataTemplateKey { get; set; }

            public Action<Guid> GuidProviderCallback { get; set; }

            public bool IsModal { get; set; }

            public Action CallbackMethodOnClose { get; set; }
        }

        #endregion
    }
}
