/*
 * Renders an integer dependency property as a 16-digit binary string and a four-digit hex string,
 * and writes a width and a description straight onto named child elements. A change to Value, from
 * a binding or from the CLR setter, reaches the static callback, which raises PropertyChanged and
 * then rewrites both texts through RefreshValues.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace NorvaDor.Dsmps.Desktop.Infrastructure.UserControlComponent
{
    /// <summary>
    /// Logique d'interaction pour MyCustomDisplay.xaml
    /// </summary>
    public partial class MyCustomDisplay : UserControl, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// WPF calls this only when the stored value actually changes, so assigning the same number
        /// again does not refresh the texts.
        /// </summary>
        private static void OnValuePropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            (dependencyObject as MyCustomDisplay).OnPropertyChanged("Value");
            (dependencyObject as MyCustomDisplay).OnValuePropertyChanged(e);
        }

        private void OnValuePropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            this.RefreshValues();
        }

        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(int), typeof(MyCustomDisplay), new PropertyMetadata(0, OnValuePropertyChanged));

        public int Value
        {
            get => (int)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        private int _myDisplayWidth;

        public int MyCustomDisplayWidth
        {
            get
            {
                return _myDisplayWidth;
            }

            set
            {
                _myDisplayWidth = value;
                this.myDisplayWidth.Width = this._myDisplayWidth;
            }
        }

        public string MyCustomDisplayDecription
        {
            get
            {
                return this.myCustomDisplayDescription.Text;
            }

            set
            {
                // There is no backing field, so the getter reads back whatever text the element
                // currently holds.
                this.myCustomDisplayDescription.Text = value;
            }
        }

        public MyCustomDisplay()
        {
            // RefreshValues is not called here, so until Value first changes from its default of 0
            // the text blocks show whatever the markup contains.
            InitializeComponent();
        }

        private void RefreshValues()
        {
            // For Value 10 this gives "0000000000001010" and "0x000a"; padding only widens, so a
            // negative value yields 32 binary digits and eight hex digits.
            this.ValueTextBlock.Text = Convert.ToString(this.Value, 2).PadLeft(16, '0');
            this.UnitTextBlock.Text = string.Format("0x{0:x4}", this.Value);
        }
    }
}
