/*
 * Shows an integer dependency property in binary and hex, and exposes appearance properties that
 * each cache the assigned value in a field and push it onto the myDisplayWidth element. The colour
 * properties take three space-separated decimal bytes and build a solid brush from them. The
 * getters return the cached field rather than reading the element, so they return defaults until
 * first assigned. The constructor refreshes at once, so the texts show zero in both forms from the
 * start.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace NorvaDor.Dsmps.Desktop.Infrastructure.UserControlComponent
{
    /// <summary>
    /// Logique d'interaction pour MyDisplay.xaml
    /// </summary>
    public partial class MyDisplay : UserControl, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        
        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        
        public static readonly DependencyProperty WordValueProperty =
            DependencyProperty.Register("WordValue", typeof(int), typeof(MyDisplay), new PropertyMetadata(0, OnWordValuePropertyChanged));

        private static void OnWordValuePropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            (dependencyObject as MyDisplay).OnPropertyChanged("WordValue");
            (dependencyObject as MyDisplay).OnWordValuePropertyChanged(e);
        }

        private void OnWordValuePropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            this.RefreshValues();
        }

        public int WordValue
        {
            get => (int)GetValue(WordValueProperty);
            // Bindings and markup set the value through SetValue without running this setter, so
            // the change callback is what keeps the texts current for them; a call from code
            // passes through both paths.
            set
            {
                SetValue(WordValueProperty, value);
                this.RefreshValues();
            }
        }

        

        private int _myDisplayWidth;

        public int MyDisplayWidth
        {
            get
            {
                return _myDisplayWidth;
            }

            set
            {
                _myDisplayWidth = value;
                // This assignment is the only place the width reaches the element; setting the
                // element's Width elsewhere leaves the getter returning the older cached number.
                this.myDisplayWidth.Width = this._myDisplayWidth;
            }
        }

        private string _myDisplayColor;
        
        public string MyDisplayColor
        {
            get
            {
                return _myDisplayColor;
            }

            set
            {
                _myDisplayColor = value;
                // The split is on single spaces, so "255 128 0" gives red 255, green 128 and blue
                // 0; fewer than three parts throws IndexOutOfRangeException, a part that is not a
                // number from 0 to 255 makes Byte.Parse throw, and parts after the third are
                // ignored.
                string[] rgbString = value.Split(' ');
                SolidColorBrush mySolidColorBrush = new SolidColorBrush(System.Windows.Media.Color.FromRgb(Byte.Parse(rgbString[0]), Byte.Parse(rgbString[1]), Byte.Parse(rgbString[2])));
                this.myDisplayWidth.Background = mySolidColorBrush;
            }
        }

        private int _myDisplayBorderWidth;

        public int MyDisplayBorderWidth
        {
            get
            {
                return _myDisplayBorderWidth;
            }

            set
            {
                _myDisplayBorderWidth = value;
                // The single number becomes the same thickness on all four sides, so 2 gives
                // 2,2,2,2.
                Thickness borderWidth = new Thickness(value);
                this.myDisplayWidth.BorderThickness = borderWidth;
            }
        }

        private string _myDisplayBorderColor;

        public string MyDisplayBorderColor
        {
            get
            {
                return _myDisplayBorderColor;
            }

            set
            {
                _myDisplayBorderColor = value;
                // Parsed exactly like MyDisplayColor, so the same three-byte text format and the
                // same exceptions apply.
                string[] rgbString = value.Split(' ');
                SolidColorBrush mySolidColorBrush = new SolidColorBrush(System.Windows.Media.Color.FromRgb(Byte.Parse(rgbString[0]), Byte.Parse(rgbString[1]), Byte.Parse(rgbString[2])));
                this.myDisplayWidth.BorderBrush = mySolidColorBrush;
            }
        }

        private int _myDisplayCornerRadius;

        public int MyDisplayCornerRadius
        {
            get
            {
                return _myDisplayCornerRadius;
            }

            set
            {
                _myDisplayCornerRadius = value;
                // One radius is applied to all four corners.
                CornerRadius myCornerRadius = new CornerRadius(value);
                this.myDisplayWidth.CornerRadius = myCornerRadius;
            }
        }

        private int _myDisplayHeight;

        public int MyDisplayHeight
        {
            get
            {
                return _myDisplayHeight;
            }

            set
            {
                _myDisplayHeight = value;
                this.myDisplayWidth.Height = value;
            }
        }

        public MyDisplay()
        {
            InitializeComponent();
            this.RefreshValues();
        }

        private void RefreshValues()
        {
            // A negative value prints as 32 binary digits and eight hex digits, because padding
            // and the x4 format only set a minimum width.
            this.wordValueAsBinaryString.Text = Convert.ToString(this.WordValue, 2).PadLeft(16, '0');
            this.wordValueAsHexString.Text = string.Format("0x{0:x4}", this.WordValue);
        }
    }
}
