/*
 * Modal editor for chart and window options. Values are copied from LocalAppSettings in the
 * constructor and written back and saved only in OnAccepted, which also applies KeepOnTop to the
 * open main window. ScrollModes and LineColors supply the display names for the choices a view can
 * offer.
 */
using System.Collections.Generic;
using Arction.Wpf.Charting;
using EvtaTix.Ascent.Common.Wpf.Mvvm;
using EvtaTix.Utility;
using System.Windows;
using System.Windows.Media;

namespace EvtaTix.ViewModels
{
    public class OptionsViewModel : ModalViewModelBase
    {
        #region Private Fields

        private bool _keepOnTop;

        private bool _xAxisBanding;

        private XAxisScrollMode _scrollMode;

        private Color _lineColor;

        #endregion Private Fields

        #region Properties

        /// <summary>
        /// Maps each of the three axis scroll modes to the label shown for it.
        /// </summary>
        public Dictionary<XAxisScrollMode, string> ScrollModes { get; } = new Dictionary<XAxisScrollMode, string>
        {
            {XAxisScrollMode.Scrolling, "Scrolling" },
            {XAxisScrollMode.Stepping, "Stepping" },
            {XAxisScrollMode.Sweeping, "Sweeping" }
        };

        /// <summary>
        /// Only these three colors are offered, each paired with its display name.
        /// </summary>
        public List<KeyValuePair<Color, string>> LineColors { get; } = new List<KeyValuePair<Color, string>>
        {
            new KeyValuePair<Color, string>(Colors.Black, "Black"),
            new KeyValuePair<Color, string>(Colors.Blue, "Blue"),
            new KeyValuePair<Color, string>(Colors.Red, "Red"),
        };

        public bool KeepOnTop
        {
            get => _keepOnTop;

            set
            {
                _keepOnTop = value;
                RaisePropertyChanged(nameof(KeepOnTop));
            }
        }

        public bool XAxisBanding
        {
            get => _xAxisBanding;

            set
            {
                _xAxisBanding = value;
                RaisePropertyChanged(nameof(XAxisBanding));
            }
        }

        public XAxisScrollMode ScrollMode
        {
            get => _scrollMode;

            set
            {
                _scrollMode = value;
                RaisePropertyChanged(nameof(ScrollMode));
            }
        }

        public Color LineColor
        {
            get => _lineColor;

            set
            {
                _lineColor = value;
                RaisePropertyChanged(nameof(LineColor));
            }
        }

        #endregion Properties

        #region Constructors

        public OptionsViewModel()
        {
            KeepOnTop = LocalAppSettings.Current.KeepOnTop;
            LineColor = LocalAppSettings.Current.LineColor;
            XAxisBanding = LocalAppSettings.Current.XAxisBanding;
            // The setting stores the scroll mode as an int, so it is cast here and cast back when
            // accepted.
            ScrollMode = (XAxisScrollMode)LocalAppSettings.Current.XAxisScrollMode;
        }

        #endregion Constructors

        #region Overridden Methods

        /// <summary>
        /// Property edits reach the settings only here, so leaving the modal any other way keeps
        /// the saved values unchanged.
        /// </summary>
        protected override void OnAccepted()
        {
            LocalAppSettings.Current.KeepOnTop = KeepOnTop;
            LocalAppSettings.Current.LineColor = LineColor;
            LocalAppSettings.Current.XAxisBanding = XAxisBanding;
            LocalAppSettings.Current.XAxisScrollMode = (int)ScrollMode;
            LocalAppSettings.Current.Save();
            // MainWindow reads KeepOnTop only in its constructor, so the new value is applied to
            // the open window here, provided one exists.
            if (Application.Current.MainWindow != null)
            {
                Application.Current.MainWindow.Topmost = KeepOnTop;
            }
        }

        #endregion Overridden Methods
                
    }
}
