using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Threading;

using Arction.Wpf.Charting;

using EvtaTix.Ascent.Common.Enums;
using EvtaTix.Ascent.Common.Logging;
using EvtaTix.Ascent.Common.Wpf.Mvvm.Services;
using EvtaTix.Ascent.Common.Wpf.Utility;

using EvtaTix.Data.Repository;

using EvtaTix.Resources.Localization;

using EvtaTix.Utility;

using EvtaTix.ViewModels;

using GalaSoft.MvvmLight.Ioc;

using Application = System.Windows.Application;
using Button = System.Windows.Controls.Button;
using CultureInfo = System.Globalization.CultureInfo;
using MessageBox = System.Windows.MessageBox;
using UserControl = System.Windows.Controls.UserControl;

namespace EvtaTix
{
    /// <summary>
    ///     Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        #region Private Data Members

        /// <summary>
        /// Created before the single-instance check, so a second instance also builds one; its Exit
        /// handler disposes it.
        /// </summary>
        private Communication.BreezeCommandReceiver _commandReceiver;
        private static Mutex _appMutex;
        /// <summary>
        /// The Local\ prefix scopes the mutex to the current logon session, so instances in other
        /// sessions are not blocked.
        /// </summary>
        private const string MutexName = @"Local\{8a7d7009-b843-4c52-9f84-379c02010481}";

        #endregion
        #region Static Members

        public static App Current
        {
            get { return (App)Application.Current; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Environment.Exit does not raise Application.Exit, so the receiver and mutex are released
        /// here explicitly. Exit code 1 marks an abnormal end.
        /// </summary>
        public void ForceQuit()
        {
            _commandReceiver?.Dispose();
            _commandReceiver = null;
            ReleaseMutex();
            Environment.Exit(1);
        }

        #endregion

        #region Protected Methods

        protected void RegisterServices()
        {
            SimpleIoc.Default.Register<IEcgDataRepository, SqlEcgDataRepository>();
            SimpleIoc.Default.Register<TestingViewModel>();
            SimpleIoc.Default.Register<ReviewViewModel>();
            SimpleIoc.Default.Register<SplashViewModel>();
            // The true flag makes SimpleIoc create the Controller now instead of on first resolve.
            SimpleIoc.Default.Register<Controller>(true);
        }

        #endregion

        #region Private Methods

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            // Must run before the LanguageProperty overrides below, which read CurrentCulture.
            CultureManager.ResetCulture(); // Cultures affect formatting of numbers, dates, etc

            // Language is not a bitheaded step child of culture.
            // Have to set it explicitly for ever loaded element in the app.
            FrameworkElement.LanguageProperty.OverrideMetadata(typeof(FrameworkElement),
                new FrameworkPropertyMetadata(XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.IetfLanguageTag)));
            // Run has its own Language metadata, so text runs need a separate override.
            FrameworkContentElement.LanguageProperty.OverrideMetadata(typeof(Run),
                new FrameworkPropertyMetadata(XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.IetfLanguageTag)));

            //When our last window is closed, the app is not shutting down but restarting instead. Because of that, the mutex is not released properly.
            ShutdownMode = ShutdownMode.OnMainWindowClose;

            //Receive command messages from the controller application.
            _commandReceiver = new Communication.BreezeCommandReceiver();
            // Also covers the duplicate-instance path, which shuts down right after this.
            Current.Exit += (s, e2) =>
            {
                _commandReceiver?.Dispose();
                _commandReceiver = null;
            };

            // set exception handling hooks
            // any exceptions caught here should be considered a serious fault, since the app may be in a bad state
            AppDomain.CurrentDomain.UnhandledException += (sender, args) => HandleException(args.ExceptionObject as Exception);
            // This event is raised off the UI thread, so HandleException marshals it back.
            TaskScheduler.UnobservedTaskException += (sender, args) => HandleException(args.Exception);
            DispatcherUnhandledException += (sender, args) => HandleException(args.Exception);

            // Get our app mutex to prevent multiple instances of the app from running
            if (!AcquireSingleInstanceAppMutex())
            {
                // Returns before RegisterServices, so no view models or controller exist in a
                // rejected instance.
                this.Shutdown();
                return;
            }
            // Until this is set, HandleException falls back to a plain MessageBox.
            PopupService.IsHonoringRequests = true;

            //Include TestingViewModel and ReviewViewModel View Model
            RegisterServices();

            // Apply hooks to prevent buttons from showing the focus hover box, but still support keyboarding
            EventManager.RegisterClassHandler(typeof(Button), ButtonBase.ClickEvent, new RoutedEventHandler((sender, args) =>
            {
                Button buttonCtrl = sender as Button;
                // A button that already holds keyboard focus needs no adjustment.
                if (buttonCtrl == null || buttonCtrl == Keyboard.FocusedElement)
                    return;

                // Buttons in WPF take the focus when clicked.  This causes the focus rectangle on the button to be drawn when the button is clicked.
                // One of the alternatives is to disable the tab stop.  However, this prevents the ability to get to a button without a mouse.
                // This code allows both ways of working; the ability to tab to a button, and yet not display the focus adorner when it is clicked with a mouse.
                IInputElement oldFocusedElement = Keyboard.FocusedElement;
                // Focus is taken and handed back so keyboard users can still tab onto the button.
                buttonCtrl.Focus();
                // If button not focusable, then return focus to the old focused element
                if (oldFocusedElement != null && oldFocusedElement.Focusable)
                    oldFocusedElement.Focus();
                return;

            }));

            // Apply hooks to allow left mouse click to select a cell in a datagrid
            EventManager.RegisterClassHandler(typeof(DataGrid), UIElement.PreviewMouseLeftButtonDownEvent, new RoutedEventHandler((sender, args) =>
            {
                // Walks up from the clicked visual; clicks outside any cell do nothing.
                DataGridCell cell = ((args as MouseButtonEventArgs)?.OriginalSource as DependencyObject)?.FindAncestorByType<DataGridCell>();
                // Editing or read-only cells keep the grid's default mouse handling.
                if (cell == null || cell.IsEditing || cell.IsReadOnly)
                    return;

                DataGrid grid = cell.FindAncestorByType<DataGrid>();
                if (grid == null)
                    return;

                if (!cell.IsFocused)
                {
                    cell.Focus();
                }

                // With full-row selection the row is selected; otherwise only the cell.
                if (grid.SelectionUnit == DataGridSelectionUnit.FullRow)
                {
                    DataGridRow row = cell.FindAncestorByType<DataGridRow>();
                    if (row != null && !row.IsSelected)
                    {
                        row.IsSelected = true;
                    }
                }
                else
                {
                    if (!cell.IsSelected)
                        cell.IsSelected = true;
                }
            }));
        }

        private void HandleException(Exception ex)
        {
            // ExceptionObject need not be an Exception, in which case the cast yields null.
            if (ex == null)
                return;

            // Invoke is synchronous, so the faulting thread waits until the UI thread has logged
            // and exited.
            if (!CheckAccess())
            {
                // if caught on a background thread, marshal exception back to main thread
                Dispatcher.Invoke(() => HandleException(ex), DispatcherPriority.Normal);
                return;
            }

            try
            {
                LogManager.Fatal(ex);
                
                // With a debugger attached the error is only logged: no dialog, and the finally
                // block skips the exit.
                if (Debugger.IsAttached)
                {
                    return;
                }
                if (PopupService.IsHonoringRequests)
                {
                    var dlgViewModel = new EvtaTix.Ascent.Common.Wpf.Mvvm.Services.DialogViewModel(ex.Message, EvtaTix.Ascent.Common.Enums.DialogType.OK) 
                    { 
                        DialogImage = EvtaTix.Ascent.Common.Enums.DialogImage.Error
                    };

                    DialogService.ShowDialog(dlgViewModel, false);
                }

                else
                {
                    DisplayExceptionInMessageBox(ex.Message);
                }
            }
            catch (Exception exception2)
            {
                // If showing the dialog fails, the secondary error's message is shown instead of
                // the original.
                DisplayExceptionInMessageBox(exception2.Message);
            }
            finally
            {
                // Every handled fault ends the process, whether or not the dialog succeeded.
                if (!Debugger.IsAttached)
                {
                    //exit application if an exception is unhandled
                    ForceQuit();
                }
            }
        }

        private void DisplayExceptionInMessageBox(string message)
        {
            MessageBox.Show(message);
        }

        public static bool AcquireSingleInstanceAppMutex()
        {
            // check for another instance of the app
            // Debugger.IsAttached check prevents app from auto-launching during debug
            if (!Debugger.IsAttached)
            {
                // Only one acquisition per process; a second call throws.
                if (_appMutex != null)
                    throw new InvalidOperationException("Cannot invoke more than once.");

                Mutex mutex = new Mutex(true, MutexName);

                // we want a mutex that has a thread affinity to the main STA thread
                // so that WPF warns about cross-thread access to views (objects with thread affinity)
                bool result = mutex.WaitOne(TimeSpan.Zero, exitContext: true);
                if (result)
                {
                    _appMutex = mutex;

                    // in case our application shuts down unexpectedly
                    // this will have the OS clean up the mutex at least
                    Current.Exit += (sender, args) =>
                    {
                        ReleaseMutex();
                    };
                }
                else
                {
                    // Not owned, so only the handle is closed.
                    mutex.Dispose();
                }
                return result;
            }
            // Under a debugger any number of instances may run.
            return true;
        }

        public static void ReleaseMutex()
        {
            // Mutex ownership is per thread, so release must happen on the UI thread that acquired
            // it.
            if (Thread.CurrentThread.GetApartmentState() != ApartmentState.STA)
                throw new InvalidOperationException("Mutex should be released from the main STA thread.");

            // ForceQuit and the Exit handler can both call this; after the first call it is a
            // no-op.
            if (_appMutex == null)
                return;

            _appMutex.ReleaseMutex();
            _appMutex.Dispose();
            _appMutex = null;
        }
        #endregion
    }
}
