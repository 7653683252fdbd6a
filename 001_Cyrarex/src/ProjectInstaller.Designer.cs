using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration.Install;
using System.Linq;
using System.ServiceProcess;

using Analytics;

[RunInstaller(true)]
public sealed class ProjectInstaller : Installer
{
    private IContainer components;

    public ProjectInstaller()
    {
        this.InitializeComponent();

        // okay first let's make sure the install utility didn't install multiple projects
        foreach (ServiceInstaller serviceInstaller in this.Installers.OfType<ServiceInstaller>().ToList())
        {
            if (serviceInstaller.ServiceName.Contains("Dev"))
            {
                this.Installers.Remove(serviceInstaller);
            }
        }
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
        ServiceInstaller serviceInstaller1 = new ServiceInstaller();
        ServiceProcessInstaller serviceProcessInstaller1 = new ServiceProcessInstaller();
        ServiceInstaller serviceInstaller2 = new ServiceInstaller();

        // serviceInstaller1
        serviceInstaller1.Description = "Contoso Code Valet task execution service";
        serviceInstaller1.ServiceName = AppConst.ServiceName;

        // serviceProcessInstaller1
        serviceProcessInstaller1.Account = ServiceAccount.LocalService;
        serviceProcessInstaller1.Password = null;
        serviceProcessInstaller1.Username = null;

        // serviceInstaller2
        serviceInstaller2.DelayedAutoStart = true;
        serviceInstaller2.Description = "Contoso Code Valet proxy brokering service";
        serviceInstaller2.ServiceName = AppConst.ServiceNameProxy;
        serviceInstaller2.StartType = ServiceStartMode.Automatic;

        this.Installers.AddRange(new Installer[] { serviceProcessInstaller1, serviceInstaller2, serviceInstaller1 });
    }
}
