namespace EvtaTix.Ascent.Common.Wpf.Controls
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using EvtaTix.Ascent.Common.Enums;
    using EvtaTix.Ascent.Common.Wpf.Interfaces;
    using EvtaTix.Ascent.Common.Wpf.Mvvm;
    using EvtaTix.Ascent.Common.Wpf.Utility;

    /// <summary>
    /// Container Window for a generic popup control.
    /// Deliberately does not apply the dirty workarounds for the screen boundary issue that Prism's InteractionRequest does
    /// (named because the user cannot move the dialog past the top or bottom of the primary screen).
    /// </summary>
    /// <seealso cref="System.Windows.Window" />
    [SuppressMessage("StyleCopPlus.StyleCopPlusRules", "SP0100:AdvancedNamingRules", Justification = "Reviewed.")]
    public class UnconfinedPopupControlHost : WindowBase
    {
        /// <summary>
        /// Set only when the content is an InteractionViewModelBase. The window closes when that
        /// interaction completes, and closing the window always ends the interaction.
        /// </summary>
        private readonly InteractionViewModelBase _viewModel;
        /// <summary>
        /// Set whenever the content implements INavigationAware. It gets OnNavigatedTo after load
        /// and OnNavigatedFrom on a close that goes ahead.
        /// </summary>
        private readonly INavigationAware _navigationAwareObject;
        private readonly Control _child;
        private bool _repositionOnSizeChanged;
        private IsolatedStorageKey? _windowLocationSetting;
        private Rect _defaultWindowBounds;
        private WindowState _defaultWindowState;
        /// <summary>
        /// Set once a close is confirmed, either by the interaction task or by the navigation
        /// confirmation, so the next Closing pass skips the confirmation prompt.
        /// </summary>
        private bool _isCloseWindowApproved;

        /// <summary>
        /// Initializes a new instance of the <see cref="UnconfinedPopupControlHost" /> class.
        /// Forbid the default constructor, so the creation of the concrete WPF window are delayed to the 
        /// argumented constructor which is able to apply the a MVVM method.
        /// </summary>
        private UnconfinedPopupControlHost() 
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UnconfinedPopupControlHost" /> class.
        /// The default constructor accepts the target window and a popup control as the contents.
        /// In facts, the container window could be consumed by different views, then the views could be
        /// consumed by different view models.
        /// </summary>
        /// <param name="owner">The owner.</param>
        /// <param name="content">The content.</param>
        /// <param name="dataTemplateKey">The data template key.</param>
        public UnconfinedPopupControlHost(Window owner, object content, string dataTemplateKey = null)
        {
            Owner = owner;

            var contentElement = content as UIElement;

            if (contentElement == null)
            {
                // Non-visual content is shown through a ContentPresenter. With a key, FindResource
                // throws if the template is not found. Without one, WPF picks an implicit
                // DataTemplate by content type.
                contentElement = new ContentPresenter
                {
                    Content = content,
                    ContentTemplate = string.IsNullOrWhiteSpace(dataTemplateKey) ? null : (DataTemplate)FindResource(dataTemplateKey)
                };
            }

            // Tested against the original content, not the presenter, so view model content
            // receives the navigation callbacks.
            _navigationAwareObject = content as INavigationAware;

            Content = contentElement;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;

            // There are two forms of the same popup: one uses a model to ask the host (me) to close
            // via the interaction request and the other uses its own means to close (dialog close button)
            // give preference to the host-close version if present based on the view type
            if (content is InteractionViewModelBase)
            {
                _viewModel = content as InteractionViewModelBase;

                // This looks odd, but the only way that I can be informed that the target popup window's content view
                // should be closed is through this task.  (Invoking the interaction task from the dialog's ok/cancel causes unpleasant
                // deadlocks when the result isn't immediately known).
                Task.Run(async () =>
                {
                    // Wait for the "InteractionTask" to complete
                    await _viewModel.InteractionTask;

                    // Close the concrete window in this class.
                    _isCloseWindowApproved = true;
                    // The continuation after the await runs on a pool thread, so Close has to be
                    // marshalled to the window's thread.
                    Dispatcher.Invoke(Close);
                });
            }

            Closing += ClosingHandler;
            Closed += ClosedHandler;

            // Builds the window template now so the content's visual tree exists for the
            // descendant search below, before the window is shown.
            ApplyTemplate();

            // Passing false lets derived PopupControl and UserControl types match. The first match
            // in depth-first order wins.
            Control typedControl = contentElement.FindDescendantByType<PopupControl>(false);
            if (typedControl == null)
            {
                // This is for all the existing popups with a DataTemplate instead of a derived content type.
                typedControl = contentElement.FindDescendantByType<UserControl>(false);
            }

            _child = typedControl;

            if (_child != null)
            {
                // If the child implements this property and it's not NaN use the values.  Otherwise
                // use the window's default.
                var defaultWidth = (double)_child.GetValue(PopupWindowProperties.DefaultWidthProperty);
                // NaN means "not set". Any other value replaces the window's default size.
                if (!double.IsNaN(defaultWidth))
                {
                    Width = defaultWidth;
                }

                var defaultHeight = (double)_child.GetValue(PopupWindowProperties.DefaultHeightProperty);
                if (!double.IsNaN(defaultHeight))
                {
                    Height = defaultHeight;
                }

                // Similarly, if the child implements resize don't allow window resize
                var allowResize = (bool)_child.GetValue(PopupWindowProperties.AllowResizeProperty);
                ResizeMode = allowResize ? ResizeMode.CanResize : ResizeMode.NoResize;

                var titleBinding = new Binding
                {
                    Source = _child,
                    Path = new PropertyPath(PopupWindowProperties.TitleProperty)
                };
                // Bound rather than copied, so later title changes on the child reach the window
                // caption.
                SetBinding(TitleProperty, titleBinding);

                // A null setting means the position is neither restored on load nor saved on
                // close.
                _windowLocationSetting = (IsolatedStorageKey?)_child.GetValue(PopupWindowProperties.WindowLocationSettingProperty);

                if ((bool)_child.GetValue(PopupWindowProperties.InitializeWithFullScreenProperty))
                {
                    WindowState = WindowState.Maximized;
                }
            }
        }

        /// <summary>
        /// Raises the <see cref="E:System.Windows.FrameworkElement.Loaded" /> event. 
        /// Does not provide information about the event.
        /// </summary>
        protected override void OnLoaded()
        {
            base.OnLoaded();

            // Captured before any saved position is applied, so a close compares against where the
            // window opens with no setting.
            _defaultWindowBounds = new Rect(Left, Top, Width, Height);
            _defaultWindowState = WindowState;

            if (_windowLocationSetting != null)
            {
                // Position the window
                WindowPositionHelper.SetWindowPositionFromSetting(this, _windowLocationSetting.Value);
            }
            else if (_child != null)
            {
                // Begin if popup is given a size and then tell the child content to
                // resize.  The child has to do its own centering to fill any available space.
                _repositionOnSizeChanged = true;

                // Centering in OnRenderSizeChanged is active only while SizeToContent and the
                // forced UpdateLayout run. Later user resizes leave the window where it is. This
                // path is used only when there is no saved location.
                var sizing = (SizeToContent)_child.GetValue(PopupWindowProperties.SizeToContentProperty);
                SizeToContent = sizing;
                UpdateLayout();

                _repositionOnSizeChanged = false;
            }

            // Enable the close boxes and minimize buttons
            Activate();
            IsNcActive = true;

            if (_navigationAwareObject != null)
            {
                // Called after positioning and activation, so the content is told it is active
                // only once the window is placed.
                _navigationAwareObject.OnNavigatedTo();
            }
        }

        /// <summary>
        /// Raises the SizeChanged event.
        /// </summary>
        /// <param name="sizeInfo">Details of the old and new size involved in the change.</param>
        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);

            if (!_repositionOnSizeChanged)
            {
                return;
            }

            // Adjust the position based on the new size to keep the window centered.
            if (sizeInfo.HeightChanged)
            {
                // Shifting by half the size difference keeps the centre fixed. For example,
                // shrinking from 400 to 300 high moves Top down by 50.
                Top = Top + ((sizeInfo.PreviousSize.Height - sizeInfo.NewSize.Height)/2);
            }

            if (sizeInfo.WidthChanged)
            {
                Left = Left + ((sizeInfo.PreviousSize.Width - sizeInfo.NewSize.Width)/2);
            }
        }

        /// <summary>
        /// Handle the window closing event before it closes.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The <see cref="CancelEventArgs" /> instance containing the event data.</param>
        private void ClosingHandler(object sender, CancelEventArgs args)
        {
            // The first close attempt is cancelled and the content is asked to confirm. A refusal
            // leaves the window open, with no navigation callback and nothing saved.
            if (_navigationAwareObject is IConfirmNavigationRequest && !_isCloseWindowApproved)
            {
                var navRequestObject = (IConfirmNavigationRequest)_navigationAwareObject;

                args.Cancel = true;
                navRequestObject.ConfirmNavigationRequest(result =>
                {
                    if (result)
                    {
                        _isCloseWindowApproved = true;
                        // Close cannot be called from inside a Closing handler, so the retry is
                        // queued to run after this handler returns. The flag lets that retry pass
                        // straight through.
                        RootDispatcherFetcher.RootDispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(Close));
                    }
                });

                return;
            }

            if (_navigationAwareObject != null)
            {
                _navigationAwareObject.OnNavigatedFrom();
            }

            // Position is handled only on a close that is actually going ahead, after
            // OnNavigatedFrom.
            if (_windowLocationSetting != null)
            {
                // The window was moved in this session so save the current settings if different from the defaults.
                if (WindowIsAtDefaultPosition())
                {
                    // if we were returned to the default position/size, we should actually NOT save the user's setting
                    // so that the window will continue to open where it should by default
                    WindowPositionHelper.RemoveWindowPositionSetting(_windowLocationSetting.Value);
                }
                else
                {
                    WindowPositionHelper.SaveWindowPosition(this, _windowLocationSetting.Value);
                }
            }

            // Detached after a completed pass, so a further Close call does not repeat navigation
            // and position saving.
            Closing -= ClosingHandler;
        }

        /// <summary>
        /// Handle the Window Closed event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void ClosedHandler(object sender, EventArgs args)
        {
            // End the interaction so we don't hang on exit.
            if (_viewModel != null)
            {
                // Runs on every close path, including the title-bar button, so the interaction
                // ends even when the dialog itself did not finish it.
                _viewModel.EndInteraction();
            }
            Closed -= ClosedHandler;
        }

        /// <summary>
        /// Check the window state.
        /// </summary>
        /// <returns>The state.</returns>
        private bool WindowIsAtDefaultPosition()
        {
            // A state different from the one at load always counts as moved. Otherwise
            // RestoreBounds, the normal-state bounds, must exactly equal the bounds captured on
            // load.
            return WindowState == _defaultWindowState ? RestoreBounds.Equals(_defaultWindowBounds) : false;
        }
    }
}
