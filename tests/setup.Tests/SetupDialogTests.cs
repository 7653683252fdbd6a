using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

public class SetupDialogTests
{
    private class Recorder : TraceListener
    {
        public string Text = string.Empty;
        public override void Write(string message) { lock (this) Text += message; }
        public override void WriteLine(string message) { Write(message + "\n"); }
    }

    [Fact]
    public void MainShowsTheDialogAndInstallRecordsTheChosenPlatformComponentsAndPrerequisites()
    {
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
        dialog.Invoke((Action)(() => dialog.AcceptButton.PerformClick()));
        Assert.True(ui.Join(10000));
        Trace.Listeners.Remove(recorder);

        string expected = Environment.Is64BitOperatingSystem ? "PLATFORM_x64" : "PLATFORM_x86";
        Assert.Contains("Info: Cyrarex setup: install for " + expected + ": Cyrarex, DBM Viewer, Plot Viewer; prerequisites: OfficeExe, ", recorder.Text);
        Assert.Contains("----- Cyrarex Installer finished", recorder.Text);
    }
}
