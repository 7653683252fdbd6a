/*
 * Minimal service class whose start and stop handlers do nothing. It only registers under
 * AppConst.ServiceName, with automatic event-log entries turned off.
 */
using System.ComponentModel;
using System.ServiceProcess;

using Analytics;

internal sealed class WindowsServiceHost : ServiceBase
{
    private IContainer components;

    public WindowsServiceHost()
    {
        this.InitializeComponent();            
    }

    protected override void OnStart(string[] args)
    {
        return;
    }

    protected override void OnStop()
    {
        return;
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }

        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        AutoLog = false;
        ServiceName = AppConst.ServiceName;
    }
}
