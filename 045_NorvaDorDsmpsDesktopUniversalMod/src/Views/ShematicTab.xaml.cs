/*
 * Shows a schematic image chosen by path and lets the user drag labels, each bound to a
 * SignalChannel, to new places on it. A left press on a label records the grab offset and starts a
 * drag. A drop on the image or on a label subtracts that offset and stores the result as the
 * channel's position, so a press must come first.
 */
using NorvaDor.Dsmps.Desktop.UniversalModule.Models;
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace NorvaDor.Dsmps.Desktop.UniversalModule.Views
{
    /// <summary>
    /// Interaction logic for ShematicTab.xaml
    /// </summary>
    public partial class ShematicTab : UserControl
    {
        /// <summary>
        /// Offset of the press point from the channel's stored position, set by each press and read
        /// by both drop handlers; a press at (120,80) on a channel at (100,70) stores (20,10).
        /// </summary>
        private Point _relativeMousePositionOnLabel;

        public static readonly DependencyProperty ShematicImagePathProperty = DependencyProperty.Register(
            "ShematicImagePath", typeof(string), typeof(ShematicTab),
            new PropertyMetadata("", new PropertyChangedCallback(ShematicImagePathPropertyChanged)));

        public ShematicTab()
        {
            this.InitializeComponent();
        }

        public string ShematicImagePath
        {
            get { return (string)GetValue(ShematicImagePathProperty); }
            set { SetValue(ShematicImagePathProperty, value); }
        }

        /// <summary>
        /// A null, empty or nonexistent path clears the image instead of loading it.
        /// </summary>
        private void ShematicImagePathPropertyChanged(string uri)
        {
            if (string.IsNullOrEmpty(uri))
            {
                ShematicImageControl.Source = null;
                return;

            }
            else if (!File.Exists(uri))
            {
                ShematicImageControl.Source = null;
                return;
            }

            // A relative path makes this Uri constructor throw, which the static callback
            // swallows.
            BitmapImage shematicImage = new BitmapImage(new Uri(uri));
            ShematicImageControl.Source = shematicImage;
        }

        private static void ShematicImagePathPropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            // Any exception is discarded, so a failed load leaves the current image unchanged.
            try
            {
                (o as ShematicTab).ShematicImagePathPropertyChanged(e.NewValue as string);
            }
            catch (Exception)
            { }

        }

        private void Label_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!(sender is Label senderLabel)) return;
            if (!(senderLabel.DataContext is SignalChannel signalChannel)) return;

            var mousePositionOnImageControl = e.GetPosition(ShematicImageControl);
            // Assumes CoordinatePosition already has a value; both points are in the image
            // control's coordinates.
            _relativeMousePositionOnLabel = new Point(mousePositionOnImageControl.X - signalChannel.CoordinatePosition.Value.X,
                mousePositionOnImageControl.Y - signalChannel.CoordinatePosition.Value.Y);

            // The label itself is the drag data, so the drop handlers fetch it by its Label type.
            DragDrop.DoDragDrop(senderLabel, senderLabel, DragDropEffects.Move);
        }

        private void ShematicImageControl_Drop(object sender, DragEventArgs e)
        {
            if (!(sender is Image senderImage)) return;
            if (!(e.Data.GetData(typeof(Label)) is Label senderLabel)) return;
            if (!(senderLabel.DataContext is SignalChannel signalChannel)) return;

            var mousePositionOnImageControl = e.GetPosition(senderImage);
            // A drop at (200,150) with offset (20,10) stores (180,140), keeping the grabbed point
            // under the pointer.
            mousePositionOnImageControl.Offset(-1 * _relativeMousePositionOnLabel.X, -1 * _relativeMousePositionOnLabel.Y);
            signalChannel.SetCoordinatePosition(mousePositionOnImageControl);
        }

        /// <summary>
        /// A drop that lands on a label still moves the dragged channel, measured against the
        /// image.
        /// </summary>
        private void Label_Drop(object sender, DragEventArgs e)
        {
            if (!(e.Data.GetData(typeof(Label)) is Label senderLabel)) return;
            if (!(senderLabel.DataContext is SignalChannel signalChannel)) return;

            var mousePositionOnImageControl = e.GetPosition(ShematicImageControl);
            mousePositionOnImageControl.Offset(-1 * _relativeMousePositionOnLabel.X, -1 * _relativeMousePositionOnLabel.Y);
            signalChannel.SetCoordinatePosition(mousePositionOnImageControl);
        }
    }
}
