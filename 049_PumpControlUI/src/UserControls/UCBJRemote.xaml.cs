using System;
using System.Windows;
using System.Windows.Controls;
using PumpControl.Comm.BJ;

namespace PumpControl_UI.UserControls
{
    /// <summary>
    /// Keypad and 4-line display of a BJ controller: each key is passed on as its key code.
    /// </summary>
    public partial class UCBJRemote : UserControl
    {
        public delegate void KeyPressedEvent(object sender, byte key);
        public event KeyPressedEvent KeyPressed;
        public delegate void CloseButtonClickEvent(object sender);
        public event CloseButtonClickEvent CloseButtonClick;

        public UCBJRemote()
        {
            InitializeComponent();
        }

        private void Key_Click(object sender, RoutedEventArgs e)
        {
            if ((e.OriginalSource as Button)?.Tag is string keyName)
                KeyPressed?.Invoke(this, (byte)(BJSerial.Keys)Enum.Parse(typeof(BJSerial.Keys), keyName));
        }

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            CloseButtonClick?.Invoke(this);
        }
    }
}
