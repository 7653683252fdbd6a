using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

public class SetupDialogTests
{
    private class Recorder : TraceListener
    {
        public string Text = string.Empty;
        public override void Write(string message) { lock (this) Text += message; }
        public override void WriteLine(string message) { Write(message + "\n"); }
    }

    static SetupDialogTests()
    {
        // Mono keeps HKEY_LOCAL_MACHINE under MONO_REGISTRY_PATH: a temp folder here. msiexec.exe is the stand-in.
        Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Path.GetTempPath(), "setup.Tests", Guid.NewGuid().ToString("N")));
        Environment.SetEnvironmentVariable("PATH", Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../stubs/WindowsTools")) + ":" + Environment.GetEnvironmentVariable("PATH"));
    }

    [Fact]
    public void MainShowsTheDialogAndInstallRunsTheRequiredPrerequisitesAndRecordsTheChoice()
    {
        // The 32-bit math library is installed; the 64-bit package lies beside setup.exe.
        Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\{BC2647FD-6871-468D-9A79-A95165F87B66}").Close();
        string package = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Prerequisites", "IMKL", "w_fcompxe_redist_intel64_2011.7.258.msi");
        Directory.CreateDirectory(Path.GetDirectoryName(package));
        File.WriteAllText(package, string.Empty);
        Recorder recorder = new Recorder();
        Trace.Listeners.Add(recorder);
        MethodInfo main = Assembly.Load("setup").GetType("BRANELOR.Cyrarex.Setup.CyrarexSetup").GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);
        Thread ui = new Thread(() => main.Invoke(null, null));
        ui.SetApartmentState(ApartmentState.STA);
        ui.Start();

        Form dialog = null;
        for (int i = 0; i < 100 && null == dialog; ++i)
        {
            Thread.Sleep(100);
            dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(form => form.GetType().Name == "SetupDialog");
        }
        Assert.NotNull(dialog);
        dialog.Invoke(() => dialog.AcceptButton.PerformClick());
        Assert.True(ui.Join(10000));
        Trace.Listeners.Remove(recorder);

        string expected = Environment.Is64BitOperatingSystem ? "PLATFORM_x64" : "PLATFORM_x86";
        Assert.Contains("msiexec.exe stand-in: /i " + AppDomain.CurrentDomain.BaseDirectory, recorder.Text);
        Assert.Contains("Info: Intel Math Library 64-bit installed; after install: Reboot", recorder.Text);
        Assert.DoesNotContain("ia32", recorder.Text);
        Assert.Contains("Info: Cyrarex setup: install for " + expected + ": Cyrarex, DBM Viewer, Plot Viewer; prerequisites: Intel Math Library 64-bit\n", recorder.Text);
        Assert.Contains("----- Cyrarex Installer finished", recorder.Text);
    }
}
