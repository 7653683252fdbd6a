using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration.Install;
using System.Linq;
using System.ServiceProcess;

[RunInstaller(true)]
public sealed class ProjectInstaller : Installer
{
	private IContainer components;

	public ProjectInstaller()
	{
		InitializeComponent();
		// ToList takes a snapshot so installers can be removed while iterating; any installer
		// whose name contains the watcher name is dropped before the explicit ones are added.
		foreach (var si in Installers.OfType<ServiceInstaller>().ToList())
			if (si.ServiceName.Contains(Strings.sServiceWatcher))
				Installers.Remove(si);
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && components != null)
			components.Dispose();
		base.Dispose(disposing);
	}

	void InitializeComponent()
	{
		// Данный метод делает то же самое,
		// что и методы посредством которых делает установку Visual Studio
		// из окна Add New Service
		// С одним дополнением — Password = null и Username = null,
		// что означает установку ПО из-под учетной записи LocalSystem

		var spi = new ServiceProcessInstaller() { 
			Account = ServiceAccount.LocalSystem, 
			Password = null, 
			Username = null, 
		};

		var si1 = new ServiceInstaller() { 
			Description = Strings.sServiceWatcherLoaderDescription, 
			ServiceName = Strings.sServiceWatcherLoader, 
			DelayedAutoStart = true,
			StartType = ServiceStartMode.Automatic,
		};

		var si2 = new ServiceInstaller() { 
			Description = Strings.sServiceLoaderDescription, 
			ServiceName = Strings.sServiceLoader, 
		};

		Installers.AddRange(new Installer[] { spi, si1, si2 });
	}
}
