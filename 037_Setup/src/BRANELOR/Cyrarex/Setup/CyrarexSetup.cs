/*
 * Starts the Cyrarex installer. It turns on crash reporting and optional logging, builds the setup
 * dialog from embedded resources, then chooses which components are shown and preselected before
 * it runs the dialog. The demo flag from VersionClass controls both the platforms offered and a
 * branch that hides the extra components and drops the prerequisites they would need. Logging and
 * crash reporting are set up before the dialog exists, so problems while building or running it
 * can be recorded. The finish report is written only after the dialog closes.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Util = InstallerUtilities.Util;
using CrashReporter = InstallerUtilities.CrashReporter;
using Platforms = InstallerUtilities.Platforms;

namespace BRANELOR.Cyrarex.Setup
{
    internal static class CyrarexSetup
    {
        const String INSTALLER_NAME = "Cyrarex";

        [STAThread]
        static void Main()
        {
            CrashReporter.EnableCrashReports = true;
            // Logging is opt-in. It is enabled only when "/log" is an exact, case-sensitive
            // element of the command line, as in "Setup.exe /log"; "/LOG" would not match.
            Util.EnableLogging = System.Environment.GetCommandLineArgs().Contains("/log");
            // The log path comes from the current working directory, not the executable's folder,
            // so starting setup from another directory moves the log.
            Util.LogFileName = System.IO.Path.Combine(System.Environment.CurrentDirectory, "Cyrarex Installer.log");
            InstallerUtilities.Util.ResetLogFile(INSTALLER_NAME);
            // Visual styles and the text-rendering default must be set before any window is
            // created, because SetCompatibleTextRenderingDefault throws once a window exists.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            System.ComponentModel.ComponentResourceManager rm = new System.ComponentModel.ComponentResourceManager(typeof(SetupDialog));
            // The platform argument is a flag mask: demo builds get x86 only, and other builds get
            // x86 and x64 joined by bitwise OR. IsDemoVersion returns false, so the combined mask
            // is passed.
            SetupDialog form = new SetupDialog
                                   (
                                    INSTALLER_NAME,
                                    BRANELOR.Cyrarex.Setup.Properties.Resources.DescriptionTextPlatform,
                                    BRANELOR.Cyrarex.Setup.Properties.Resources.DescriptionTextComponents,
                                    BRANELOR.Cyrarex.Setup.Properties.Resources.DescriptionTextPrerequisites,
                                    BRANELOR.Cyrarex.Setup.Properties.Resources.WinIcon,
                                    BRANELOR.Cyrarex.Setup.Properties.Resources.InstallerBanner,
                                    VersionClass.IsDemoVersion ? Platforms.PLATFORM_x86 : Platforms.PLATFORM_x86 | Platforms.PLATFORM_x64,
                                    !VersionClass.IsDemoVersion,
                                    !VersionClass.IsDemoVersion
                                   );

            // Every component starts visible; the demo branch below hides all of them except
            // Cyrarex itself.
            form.ShowInstallCyrarex = true;
            form.ShowInstallExcelAddin = true;
            form.ShowInstallOptiWave = true;
            form.ShowInstallDBMViewer = true;
            form.ShowInstallPlotViewer = true;

            // IsDemoVersion is fixed to false, so this branch is skipped and all five components
            // stay visible.
            if (VersionClass.IsDemoVersion)
            {
                // No separate Excel add-in install in Demo version
                form.ShowInstallExcelAddin = false;
                form.ShowInstallOptiWave = false;
                form.ShowInstallDBMViewer = false;
                form.ShowInstallPlotViewer = false;
                // ... so no need for its requirements
                form.Prerequisites.IgnorePrerequisite(ObneRen.Installer.Setup.PrerequisiteTypes.OfficeExe);
                form.Prerequisites.IgnorePrerequisite(ObneRen.Installer.Setup.PrerequisiteTypes.MicrosoftNetFrameworkRedistributable35);
                form.Prerequisites.IgnorePrerequisite(ObneRen.Installer.Setup.PrerequisiteTypes.MicrosoftNetFrameworkRedistributable40Client);
                form.Prerequisites.IgnorePrerequisite(ObneRen.Installer.Setup.PrerequisiteTypes.MicrosoftNetFrameworkRedistributable40FullClient);
                // ... nor OptiWave
                form.Prerequisites.IgnorePrerequisite(ObneRen.Installer.Setup.PrerequisiteTypes.OptiWaveCD);
                form.Prerequisites.IgnorePrerequisite(ObneRen.Installer.Setup.PrerequisiteTypes.OptiWaveReader);
            }

            // Preselection is applied after visibility. OptiWave is shown but not preselected, and
            // the Excel add-in gets no preselect value here.
            form.PreselectInstallCyrarex = true;
            form.PreselectInstallOptiWave = false;
            form.PreselectInstallDBMViewer = true;
            form.PreselectInstallPlotViewer = true;

            // Application.Run blocks until the dialog closes, so the finish report is written only
            // after the user leaves setup.
            Application.Run(form);
            Util.DebugReportFinished(INSTALLER_NAME);
        }
    }
}
