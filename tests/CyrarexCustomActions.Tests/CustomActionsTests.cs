using System;
using System.Collections;
using System.Configuration.Install;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using BRANELOR.Cyrarex.Setup;
using Microsoft.Win32;
using Xunit;

public class CustomActionsTests
{
    private const string OptionsKey = @"Software\Microsoft\Office\16.0\Excel\Options";
    private const string AddinKey = @"Software\Microsoft\Office\Excel\Addins\Cyrarex.ExcelAddIn";
    private const string RunKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Run";
    private static readonly string Root = Path.Combine(Path.GetTempPath(), "CyrarexCustomActions.Tests", Guid.NewGuid().ToString("N"));

    static CustomActionsTests()
    {
        // Mono keeps HKEY_LOCAL_MACHINE and HKEY_USERS under MONO_REGISTRY_PATH: a temp folder here.
        Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Root, "registry"));
    }

    // The parameters as the installer host hands them to each custom action class.
    private static T Installer<T>(string targetDir) where T : Installer, new()
    {
        T installer = new T();
        installer.Context = new InstallContext();
        installer.Context.Parameters["TargetDir"] = targetDir;
        installer.Context.Parameters["Platform"] = "x64";
        installer.Context.Parameters["ExamplesDir"] = Path.Combine(Root, "examples");
        installer.Context.Parameters["DataBaseDir"] = Path.Combine(Root, "db");
        return installer;
    }

    [Fact]
    public void DemoInstallRegistersTheExcelAddinForEveryUserAndUninstallRemovesItAndStopsTheProgram()
    {
        string target = Path.Combine(Root, "install");
        Directory.CreateDirectory(Path.Combine(target, "Bin"));
        Registry.Users.CreateSubKey(@"S-1-5-21-1\" + OptionsKey).SetValue("OPEN", "/R Other.xll");
        Registry.Users.CreateSubKey(@"S-1-5-21-2\Software").Close();

        foreach (Installer installer in new Installer[] { Installer<CyrarexCustomActions>(target), Installer<ExcelAddinCustomActions>(target) })
        {
            IDictionary state = new Hashtable();
            installer.Install(state);
            installer.Commit(state);
        }

        using (RegistryKey options = Registry.Users.OpenSubKey(@"S-1-5-21-1\" + OptionsKey))
        {
            Assert.Equal("/R Other.xll", options.GetValue("OPEN"));
            Assert.Equal("/A Cyrarex.DatabaseAccess", options.GetValue("OPEN1"));
        }
        Assert.Equal("/A Cyrarex.DatabaseAccess", Registry.Users.OpenSubKey(@"S-1-5-21-2\Software\Microsoft\Office\11.0\Excel\Options").GetValue("OPEN"));
        Assert.Equal(3, Registry.LocalMachine.OpenSubKey(AddinKey).GetValue("LoadBehavior"));
        Assert.Equal(Path.Combine(target, "RegisterExcelAddin.exe"), Registry.LocalMachine.OpenSubKey(RunKey).GetValue("RegisterCyrarexExcelAddin"));
        // The demo build skips the launcher autorun.
        Assert.Null(Registry.LocalMachine.OpenSubKey(RunKey).GetValue("CyrarexLauncher 2025.1.3"));

        string program = Path.Combine(target, "Bin", "BRANELOR.Cyrarex.exe");
        File.Copy("/bin/sleep", program);
        using (Process running = Process.Start(new ProcessStartInfo(program, "60") { UseShellExecute = false }))
        {
            foreach (Installer installer in new Installer[] { Installer<CyrarexCustomActions>(target), Installer<ExcelAddinCustomActions>(target) })
            {
                installer.Uninstall(new Hashtable());
            }
            Assert.True(running.WaitForExit(5000));
        }

        using (RegistryKey options = Registry.Users.OpenSubKey(@"S-1-5-21-1\" + OptionsKey))
        {
            Assert.Equal(new[] { "OPEN" }, options.GetValueNames());
        }
        Assert.Null(Registry.LocalMachine.OpenSubKey(AddinKey));
        Assert.Null(Registry.LocalMachine.OpenSubKey(RunKey).GetValue("RegisterCyrarexExcelAddin"));
    }

    [Fact]
    public void CommitRewritesExamplePathsInTemplatesToTheExamplesDirOfTheGlobalConfig()
    {
        FieldInfo mainConfig = typeof(CyrarexCustomActions).GetField("GLOBAL_CONFIG_FILE", BindingFlags.NonPublic | BindingFlags.Static);
        FieldInfo excelConfig = typeof(ExcelAddinCustomActions).GetField("GLOBAL_CONFIG_FILE", BindingFlags.NonPublic | BindingFlags.Static);
        // The add-in reads the examples folder from the file the main custom actions write.
        Assert.Equal(mainConfig.GetValue(null), excelConfig.GetValue(null));
        string config = Path.Combine(Root, "config", "CyrarexGlobal.config");
        mainConfig.SetValue(null, config);
        excelConfig.SetValue(null, config);

        string target = Path.Combine(Root, "templates");
        Directory.CreateDirectory(target);
        Directory.CreateDirectory(Path.Combine(Root, "examples"));
        string template = Path.Combine(target, "ResultsTemplate.xlsx");
        using (ZipArchive zip = ZipFile.Open(template, ZipArchiveMode.Create))
        using (StreamWriter writer = new StreamWriter(zip.CreateEntry("xl/sharedStrings.xml").Open()))
        {
            writer.Write(@"<sst><si><t>C:\Old\K - Software Tutorials\Tutorial 1\model.dat</t></si><si><t>Result file</t></si></sst>");
        }

        CyrarexCustomActions main = Installer<CyrarexCustomActions>(target);
        main.Install(new Hashtable());
        // Behind the demo check: the settings step a full install's Commit runs.
        typeof(CyrarexCustomActions).GetMethod("WriteGlobalConfiguration", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(main, null);
        Installer<ExcelAddinCustomActions>(target).Commit(new Hashtable());

        using (ZipArchive zip = ZipFile.OpenRead(template))
        using (StreamReader reader = new StreamReader(zip.GetEntry("xl/sharedStrings.xml").Open()))
        {
            string text = reader.ReadToEnd();
            Assert.Contains("<t>" + Path.Combine(Root, "examples", @"K - Software Tutorials\Tutorial 1\model.dat") + "</t>", text);
            Assert.Contains("<t>Result file</t>", text);
        }
    }
}
