/*
 * A settings dialog bound to a MultiPumpControl. Apply pushes the edits of the selected tab back
 * into mpc through ApplyTab. It then runs a step chosen by the tab's Tag: saving device parameters
 * and restarting, lowering overpressure setpoints, rechecking the license, switching language,
 * writing application settings, or reloading the main view. Further buttons export the hardware
 * code and license ID, and import or export the license file. Change handlers clamp the OPT limit
 * and tie pump-data autostart to the cloud export checkbox.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Microsoft.Win32;
using PumpControl;
using LicenseLibrary = DMSL.LicenseLibrary;
using PumpControl_UI.UserControls;
using static PumpControl.Commands.DeviceCommands;

namespace PumpControl_UI.Views
{
    public partial class Settings : Window
    {
        public MultiPumpControl mpc = null;

        public Settings(MultiPumpControl mpc)
        {
            this.mpc = mpc;
            InitializeComponent();

            // XAML bindings write straight into mpc and its settings, which the apply methods then
            // read.
            DataContext = mpc;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // show version
            if (SoftwareVersion.ReadVersion("MPC", out string version))
            {
                // If the version cannot be read, the label keeps whatever the XAML gave it.
                lblVersion.Content = version;
            }

            CbLanguage.ItemsSource = Localization.GetLanguageListFromFiles();
        }

        #region Save / Close
        private void ApplyTabConfiguration()
        {
            // save device params
            foreach (var item in LvDeviceParams.Items)
            {
                // Each list entry saves its own values; this tab skips ApplyTab.
                UCDeviceParamsField ucDeviceParams = item as UCDeviceParamsField;
                ucDeviceParams.Save();
            }
        }

        private void ApplyTabLicense()
        {
            // Runs first so mpc.Settings.LicenseID holds the edited text before it is copied to
            // AppSettings and written.
            ApplyTab();
            mpc.AppSettings.LicenseID = mpc.Settings.LicenseID;
            ApplicationSettings.Write(mpc.AppSettings);

            mpc.CheckLicense();
            // The license is checked before it is executed.
            mpc.ExecuteLicense();
        }
        private void ApplyTabLanguage()
        {
            ApplyTab();
            mpc.AppSettings.Language = mpc.Settings.Language;
            // Applied immediately, before the settings are written to disk.
            Localization.SetLanguage(mpc.AppSettings.Language);

            ApplicationSettings.Write(mpc.AppSettings);
        }

        private void ApplyTabGeneral()
        {
            // Must be compared before ApplyTab, which makes the setting equal the text. For
            // example, a setting of 500 with the text "300" gives true.
            bool changed = TbOPTLimit.Text != mpc.Settings.OverpressureSetpointLimit.ToString();

            ApplyTab();

            if (changed)
            {
                // set OPT to selected if above selected limit
                foreach (Device d in mpc.Devices)
                {
                    // Only devices that can currently be controlled are sent commands.
                    if (d.DeviceData.CanControl)
                    {
                        // Only setpoints above the new limit are lowered to it. With a limit of
                        // 300, a setpoint of 450 is sent 300, while 200 is left alone. Raising the
                        // limit sends nothing.
                        if (Convert.ToDouble(d.DeviceData.PumpOverpressureSetpoint.Value) > mpc.Settings.OverpressureSetpointLimit)
                            d.DeviceCommands.SendCommand(new CommandModel(Commands.OverpressureSetPoint, mpc.Settings.OverpressureSetpointLimit));
                    }
                }
            }
        }

        private void ApplyTabDBAndCloud()
        {
            ApplyTab();
            ApplicationSettings.Write(mpc.AppSettings);
        }

        private void ApplyTab()
        {
            // Only the content of the visible tab is updated.
            var presenter = tcMenu.SelectedContent as DependencyObject;

            // update sources via binding
            foreach (var bindingExpr in BindingOperations.GetSourceUpdatingBindings(presenter))
            {
                // Forces each binding to write its target value into mpc now.
                bindingExpr.UpdateSource();
            }
        }
        #endregion

        #region Buttons
        private void BtnSaveAs_Click(object sender, RoutedEventArgs e)
        {
            SaveAsWindow saveAsWindow = new SaveAsWindow(mpc);
            saveAsWindow.Owner = this;
            saveAsWindow.ShowDialog();
        }

        private void BtnApply_Click(object sender, RoutedEventArgs e)
        {
            // A tab with no Tag yields null and falls to the default branch.
            string tag = (tcMenu.SelectedItem as TabItem)?.Tag?.ToString();
            switch (tag)
            {
                case "configuration":
                    ApplyTabConfiguration();
                    // Configuration changes take effect only through a restart.
                    RestartApplication();
                    break;
                case "general":
                    ApplyTabGeneral();
                    break;
                case "license":
                    ApplyTabLicense();
                    break;
                case "language":
                    ApplyTabLanguage();
                    break;
                case "dbLoggerAndCloud":
                    ApplyTabDBAndCloud();
                    break;
                case "appearance":
                    // Compared before ApplyTab for the same reason as the OPT limit.
                    bool styleChanged = mpc.Settings.DeviceBoxStyle != CbDeviceBoxStyle.SelectedIndex;

                    ApplyTab();

                    if (styleChanged)
                    {
                        ReloadView();
                    }
                    break;
                default:
                    ApplyTab();
                    break;
            }
        }

        private void ReloadView()
        {
            // The first MainWindow found is treated as the base window. This dialog closes first
            // unless that window owns it, and then the view reloads.
            if (Helper.GetWindowsByType<MainWindow>(out var windows))
            {
                // reload only base main window
                if (Owner != windows[0]) Close();
                windows[0].ReloadView();
            }
        }

        private void RestartApplication()
        {
            if (Helper.GetWindowsByType<MainWindow>(out var windows))
            {
                // The dialog closes before the restart is started.
                Close();
                windows[0].RestartApplication();
            }
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        #endregion

        #region BtnLicense
        private void BtnCIDNumber_Click(object sender, RoutedEventArgs e)
        {
            string CID = mpc.GetHardwareCode();
            string LID = mpc.Settings.LicenseID;

            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.FileName = "MPC CID.txt";
            saveFileDialog.DefaultExt = ".txt";
            saveFileDialog.Filter = "Text files (.txt)|*.txt";
            if (saveFileDialog.ShowDialog() == true)
            {
                string text = "";

                // The file holds two lines, "LID: <id>" followed by "CID: <code>".
                text = string.Concat("LID: ", LID, Environment.NewLine);
                text += "CID: " + CID;

                File.WriteAllText(saveFileDialog.FileName, text);
            }
        }

        private void BtnImportLicense_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.DefaultExt = ".json";
            openFileDialog.Filter = "License files (.json)|*.json";
            if (openFileDialog.ShowDialog() == true)
            {
                string fpath = Path.Combine(mpc.MPCDataFolder, "License.json");
                // Overwrites any existing License.json in the data folder.
                File.Copy(openFileDialog.FileName, fpath, true);

                // tries to find my license
                string CID = "";
                LicenseLibrary.Statuses status = new LicenseLibrary.Statuses();
                // The local hardware code is generated so it can be matched against the licenses
                // in the file.
                LicenseLibrary.GenerateHardwareCode(ref CID, ref status);

                LicenseLibrary licenseParser = new LicenseLibrary("", CID, fpath);
                if (licenseParser.ParseAndValidateLicenseFile(mpc.License.ReleaseDate, ref status, false))
                {
                    if (licenseParser.ValidatedLicenseFile != null)
                    {
                        foreach (LicenseLibrary.LicenseProperties license in licenseParser.ValidatedLicenseFile.Licenses)
                        {
                            // The first license bound to this machine fills the ID box; with no
                            // match, the box keeps its text.
                            if (license.HardwareCode == CID)
                            {
                                TbLicenseID.Text = license.LicenseId;
                                break;
                            }
                        }
                    }
                }

                // Runs whether or not a match was found, pushing the selected tab's bindings and
                // rechecking the license.
                ApplyTabLicense();
            }
        }

        private void BtnExportLicense_Click(object sender, RoutedEventArgs e)
        {
            string fpath = Path.Combine(mpc.MPCDataFolder, "License.json");

            if (File.Exists(fpath))
            {
                SaveFileDialog saveFileDialog = new SaveFileDialog();
                saveFileDialog.FileName = "MPC license.json";
                saveFileDialog.DefaultExt = ".json";
                saveFileDialog.Filter = "License files (.json)|*.json";
                if (saveFileDialog.ShowDialog() == true)
                {
                    File.Copy(fpath, saveFileDialog.FileName, true);
                }
            }
            else
            {
                // Shown when no license has been imported into the data folder yet.
                MessageBox.Show($"{Helper.TryFindTranslation("FileNotFound")}!", Helper.TryFindTranslation("Error"));
            }
        }
        #endregion

        private void TbOPTLimit_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Non-integer text is left as typed. "0" becomes "1" and "60000" becomes "50000", and
            // setting Text raises this handler again, which then passes.
            if(int.TryParse(TbOPTLimit.Text, out int limit))
            {
                if(limit < 1) TbOPTLimit.Text = "1";
                if(limit > 50000) TbOPTLimit.Text = "50000";
            }
        }

        private void CbCloudExportUnitsData_Click(object sender, RoutedEventArgs e)
        {
            // Cloud export forces autostart on. Unchecking restores the saved LogPumpDataToDb
            // value rather than leaving the forced state.
            if(CbCloudExportUnitsData.IsChecked == true)
            {
                CbPumpDataAutostart.IsChecked = true;
            }
            // revert to saved value
            else
            {
                CbPumpDataAutostart.IsChecked = mpc.Settings.DBLoggerAndCloudSettings.LogPumpDataToDb;
            }
        }
    }
}
