/*
 * Plots a dimming percentage against luminous flux on the myGrid canvas, using either a
 * straight-line mapping or a logarithmic Weber-Fechner curve. The constructor draws the marker,
 * gridlines and both curves once, then MovePoint places the marker and updates the two labels.
 * Later changes to DimmingRefValue or IsWeberFechner only rerun MovePoint, which switches which
 * curve is visible instead of redrawing. All drawing uses myGrid's Width and Height, with the
 * origin at bottom left and both axes spanning 0 to 100 percent.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.ComponentModel;

using NorvaDor.Dsmps.Common;

namespace NorvaDor.Dsmps.Desktop.Infrastructure.UserControlComponent
{
    /// <summary>
    /// Logique d'interaction pour MyGraphic.xaml
    /// </summary>
    public partial class MyGraphic : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Kept as fields so MovePoint can move the marker and switch the curves without rebuilding
        /// the canvas.
        /// </summary>
        private Line linearLine;
        private Ellipse myEllipse;
        private Polyline polyline;

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public static readonly DependencyProperty DimmingRefValueProperty =
            DependencyProperty.Register("DimmingRefValue", typeof(double), typeof(MyGraphic), new PropertyMetadata(0.0, OnDimmingRefValuePropertyChanged));

        private static void OnDimmingRefValuePropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            (dependencyObject as MyGraphic).OnDimmingRefPropertyChanged(e);
        }

        private void OnDimmingRefPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            this.MovePoint();
        }

        public double DimmingRefValue
        {
            get => (double)GetValue(DimmingRefValueProperty);
            set => SetValue(DimmingRefValueProperty, value);
        }

        public static readonly DependencyProperty IsWeberFechnerProperty =
            DependencyProperty.Register("IsWeberFechner", typeof(bool), typeof(MyGraphic), new PropertyMetadata(false, OnIsWeberFechnerPropertyChanged));

        private static void OnIsWeberFechnerPropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            (dependencyObject as MyGraphic).OnIsWeberFechnerPropertyChanged(e);
        }

        private void OnIsWeberFechnerPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            this.MovePoint();
        }

        public bool IsWeberFechner
        {
            get => (bool)GetValue(IsWeberFechnerProperty);
            set
            {
                SetValue(IsWeberFechnerProperty, value);
                this.MovePoint();
            }
        }

        
        public MyGraphic()
        {
            InitializeComponent();
            this.InitializeGraph();
        }

        /// <summary>
        /// Canvas children render in insertion order, so the marker, added first, sits beneath the
        /// gridlines and curves. MovePoint must run last because it reads linearLine and polyline,
        /// which stay null until DrawLines and AddExpCurve create them.
        /// </summary>
        private void InitializeGraph()
        {

            this.DrawPoint();
            this.AddGridToCanvas();
            this.DrawLines();
            this.AddExpCurve();

            this.MovePoint();

        }

        private void DrawPoint()
        {
            SolidColorBrush myColor = new SolidColorBrush(Colors.Blue);
            myEllipse = new Ellipse()
            {
                Stroke = myColor,
                Fill = myColor,
                StrokeThickness = 1.5,
                Height = 12,
                Width = 12,
            };
            // The 12-pixel ellipse is shifted by 5 pixels so it sits roughly over the bottom-left
            // origin.
            Canvas.SetLeft(myEllipse, -5); 
            Canvas.SetTop(myEllipse, myGrid.Height-5);
            myGrid.Children.Add(myEllipse);
        }

        private void AddGridToCanvas() {
            // Steps of a tenth of the width put a vertical gridline at every 10 percent; the line
            // at x = 0 becomes the solid black axis and the one at the midpoint is dashed.
            for (double i = 0; i <= myGrid.Width; i = i + (myGrid.Width / 10))
            {
                var line = new Line();
                
                line.Stroke = Brushes.LightGray;
                line.X1 = i;
                line.X2 = i;
                line.Y1 = 0;
                line.Y2 = myGrid.Height;
                line.StrokeThickness = 1;
                myGrid.Children.Add(line);
                if (i== 0) {
                    line.StrokeThickness = 2;
                    line.Stroke = Brushes.Black;
                }
                if (i == myGrid.Width/2) {
                    line.StrokeThickness = 1;
                    line.StrokeDashArray = new DoubleCollection() { 2 };
                    line.Stroke = Brushes.Black;
                }
            }
            // Same pattern for horizontal lines, but the thick axis is at y = Height because
            // canvas y grows downward.
            for (double i = 0; i <= myGrid.Height; i = i + (myGrid.Height / 10))
            {
                var line = new Line();

                line.Stroke = Brushes.LightGray;
                line.X1 = 0;
                line.X2 = myGrid.Width;
                line.Y1 = i;
                line.Y2 = i;
                line.StrokeThickness = 1;
                myGrid.Children.Add(line);
                if (i == myGrid.Height)
                {
                    line.StrokeThickness = 2;
                    line.Stroke = Brushes.Black;
                }
                if (i == myGrid.Height / 2)
                {
                    line.StrokeThickness = 1;
                    line.StrokeDashArray = new DoubleCollection() { 2 };
                    line.Stroke = Brushes.Black;
                }
            }
        }

        private void DrawLines() {
            linearLine = new Line();

            linearLine.Stroke = Brushes.Blue;
            // Runs from the top-right corner to the bottom-left corner, the linear case where flux
            // equals the dimming percentage.
            linearLine.X1 = myGrid.Width;
            linearLine.X2 = 0;
            linearLine.Y1 = 0;
            linearLine.Y2 = myGrid.Height;
            linearLine.StrokeThickness = 3;
            myGrid.Children.Add(linearLine);
            
        }

        private void AddExpCurve() {
            polyline = new Polyline();
            polyline.Stroke = Brushes.Blue;
            polyline.StrokeThickness = 3;
            for (double i = 0; i <= myGrid.Width; i = i + (myGrid.Width / 100))
            {
                // Samples 101 points of flux = (10^(2x/W) - 1) / 99, which is 0 at the left edge
                // and 1 at the right edge; at x = W/2 it is 9/99, about 9 percent, so the curve
                // sits near the bottom there.
                polyline.Points.Add(new Point(i, myGrid.Height - (Math.Pow(10, 2 * i / (myGrid.Width)) - 1) / 99 * myGrid.Height));
            }

            myGrid.Children.Add(polyline);
        }

        private void MovePoint() {
            double myDimState = DimmingRefValue;
            // In the linear case the flux fraction is the percentage divided by 100, so 50 gives
            // 0.5.
            double myTarget = myDimState / 100;
            if (IsWeberFechner)
            {
                if (myDimState != 0)
                {
                    // Same formula as the drawn curve, with x given as a percentage: 50 gives (10
                    // - 1) / 99, about 0.09, and 100 gives 1.
                    myTarget = (Math.Pow(10, ((myDimState) / 50)) - 1) / 99;
                }
                linearLine.Visibility = Visibility.Hidden;
                polyline.Visibility = Visibility.Visible;
            }
            else {
                linearLine.Visibility = Visibility.Visible;
                polyline.Visibility = Visibility.Hidden;
            }
            // Both axes map 0 to 100 percent onto the canvas, with y inverted so higher flux moves
            // the marker up; the 5-pixel shift matches the offset in DrawPoint.
            Canvas.SetLeft(myEllipse, myDimState * (myGrid.Width) / 100 - 5);
            Canvas.SetTop(myEllipse, myGrid.Height - myTarget * myGrid.Height - 5);
            dimLb.Content = "Dimm " + ((int)DimmingRefValue).ToString() + " %";
            // The cast truncates, so a Weber-Fechner target of 0.0909 shows as 9 percent.
            lumFluxLb.Content = "Lum. Flux " + ((int)(myTarget * 100)).ToString() + " %";
        }
    }


}
