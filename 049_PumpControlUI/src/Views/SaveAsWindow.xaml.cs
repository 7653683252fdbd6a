using System.IO;
using System.Text.Json;
using System.Windows;
using PumpControl;

namespace PumpControl_UI.Views
{
    /// <summary>
    /// Saves the multi-pump settings (device configuration included) under a name of their own,
    /// &lt;name&gt;.json in the data folder.
    /// </summary>
    public partial class SaveAsWindow : Window
    {
        private readonly MultiPumpControl mpc;

        public SaveAsWindow(MultiPumpControl mpc)
        {
            this.mpc = mpc;
            InitializeComponent();
        }

        private void BtnSave_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrWhiteSpace(TbName.Text))
                return;

            File.WriteAllText(Path.Combine(mpc.MPCDataFolder, TbName.Text + ".json"), JsonSerializer.Serialize(mpc.Settings));
            DialogResult = true;
        }
    }
}
