using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ObneRen.Installer.Setup;
using Util = InstallerUtilities.Util;
using Platforms = InstallerUtilities.Platforms;

namespace BRANELOR.Cyrarex.Setup
{
    /// <summary>
    /// The setup dialog: banner, platform choice, components to install and the prerequisites to
    /// check, each section with its description text. Install runs the required prerequisite packages,
    /// logs the choice and closes the dialog.
    /// </summary>
    internal class SetupDialog : Form
    {
        private readonly string _installerName;
        private readonly RadioButton _win32 = new RadioButton();
        private readonly RadioButton _win64 = new RadioButton();
        private readonly CheckBox _cyrarex = new CheckBox();
        private readonly CheckBox _excelAddin = new CheckBox();
        private readonly CheckBox _optiWave = new CheckBox();
        private readonly CheckBox _dbmViewer = new CheckBox();
        private readonly CheckBox _plotViewer = new CheckBox();
        private readonly ListBox _prerequisiteList = new ListBox();
        private readonly List<IPrerequisiteDescriptor> _required = new List<IPrerequisiteDescriptor>();

        /// <summary>
        /// Builds the dialog; platforms names the platforms offered, the two flags show the platform
        /// and the components sections.
        /// </summary>
        public SetupDialog(string installerName, string platformDescription, string componentsDescription, string prerequisitesDescription,
                           Icon icon, Image banner, Platforms platforms, bool showPlatformSelection, bool showComponentSelection)
        {
            _installerName = installerName;
            Prerequisites = new SetupPrerequisites();

            Text = installerName + " Setup";
            Icon = icon;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            StartPosition = FormStartPosition.CenterScreen;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;

            FlowLayoutPanel page = NewColumn();
            page.Padding = new Padding(0, 0, 0, 8);
            page.Controls.Add(new PictureBox { Image = banner, Size = banner.Size, Margin = new Padding(0) });

            _win32.Text = "32-bit (Win32)";
            _win64.Text = "64-bit (Win64)";
            bool offers32 = Platforms.PLATFORM_x86 == (platforms & Platforms.PLATFORM_x86);
            bool offers64 = Platforms.PLATFORM_x64 == (platforms & Platforms.PLATFORM_x64);
            _win32.Visible = offers32;
            _win64.Visible = offers64;
            _win64.Checked = offers64 && (Environment.Is64BitOperatingSystem || !offers32);
            _win32.Checked = !_win64.Checked;
            page.Controls.Add(NewSection("Platform", platformDescription, showPlatformSelection, _win32, _win64));

            _cyrarex.Text = installerName;
            _excelAddin.Text = "Excel Add-in";
            _optiWave.Text = "OptiWave";
            _dbmViewer.Text = "DBM Viewer";
            _plotViewer.Text = "Plot Viewer";
            page.Controls.Add(NewSection("Components", componentsDescription, showComponentSelection, _cyrarex, _excelAddin, _optiWave, _dbmViewer, _plotViewer));

            _prerequisiteList.Width = banner.Width - 40;
            _prerequisiteList.Height = 100;
            page.Controls.Add(NewSection("Prerequisites", prerequisitesDescription, true, _prerequisiteList));

            Button install = new Button { Text = "Install" };
            Button cancel = new Button { Text = "Cancel" };
            install.Click += OnInstall;
            cancel.Click += (sender, e) => Close();
            FlowLayoutPanel buttons = new FlowLayoutPanel { FlowDirection = FlowDirection.RightToLeft, Width = banner.Width, Height = 32 };
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(install);
            page.Controls.Add(buttons);

            AcceptButton = install;
            CancelButton = cancel;
            Controls.Add(page);
        }

        /// <summary>
        /// The prerequisites the dialog lists; the setup program removes those it does not need.
        /// </summary>
        public SetupPrerequisites Prerequisites { get; private set; }

        public bool ShowInstallCyrarex { set { _cyrarex.Visible = value; } }
        public bool ShowInstallExcelAddin { set { _excelAddin.Visible = value; } }
        public bool ShowInstallOptiWave { set { _optiWave.Visible = value; } }
        public bool ShowInstallDBMViewer { set { _dbmViewer.Visible = value; } }
        public bool ShowInstallPlotViewer { set { _plotViewer.Visible = value; } }

        public bool PreselectInstallCyrarex { set { _cyrarex.Checked = value; } }
        public bool PreselectInstallOptiWave { set { _optiWave.Checked = value; } }
        public bool PreselectInstallDBMViewer { set { _dbmViewer.Checked = value; } }
        public bool PreselectInstallPlotViewer { set { _plotViewer.Checked = value; } }

        protected override void OnLoad(EventArgs e)
        {
            // Filled here, because the setup program ignores prerequisites after building the dialog.
            foreach (IPrerequisiteDescriptor prerequisite in Prerequisites.Checked)
            {
                bool isUpdate;
                bool required = prerequisite.IsRequiredCallback(out isUpdate);
                if (required)
                {
                    _required.Add(prerequisite);
                }
                _prerequisiteList.Items.Add(prerequisite.PackageDescription + (!required ? ": installed" : isUpdate ? ": update required" : ": required"));
            }
            base.OnLoad(e);
        }

        private void OnInstall(object sender, EventArgs e)
        {
            // The packages lie in their subfolders beside setup.exe.
            foreach (IPrerequisiteDescriptor prerequisite in _required)
            {
                string package = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, prerequisite.PackageSubfolder, prerequisite.PackageName);
                int exitCode = Util.RunMsiexecTool(string.Format("/i \"{0}\" {1}", package, prerequisite.PackageInstallationArgs));
                Util.DebugReport(0 == exitCode ? "Info: {0} installed; after install: {1}" : "Error: {0} not installed (exit code {2})",
                                 prerequisite.PackageDescription, prerequisite.AfterInstallAction, exitCode);
            }
            string components = string.Join(", ", new[] { _cyrarex, _excelAddin, _optiWave, _dbmViewer, _plotViewer }
                                                      .Where(box => box.Visible && box.Checked).Select(box => box.Text));
            Util.DebugReport("Info: {0} setup: install for {1}: {2}; prerequisites: {3}", _installerName,
                             _win64.Checked ? Platforms.PLATFORM_x64 : Platforms.PLATFORM_x86, components,
                             string.Join(", ", _required.Select(prerequisite => prerequisite.PackageDescription)));
            Close();
        }

        private static FlowLayoutPanel NewColumn()
        {
            return new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink };
        }

        private static FlowLayoutPanel NewSection(string title, string description, bool visible, params Control[] controls)
        {
            FlowLayoutPanel section = NewColumn();
            section.Visible = visible;
            section.Margin = new Padding(12, 8, 12, 0);
            section.Controls.Add(new Label { Text = title, AutoSize = true, Font = new Font(SystemFonts.DefaultFont, FontStyle.Bold) });
            section.Controls.Add(new Label { Text = description, AutoSize = true, MaximumSize = new Size(440, 0), Margin = new Padding(3, 3, 3, 6) });
            section.Controls.AddRange(controls);
            return section;
        }
    }
}
