using System;
using System.IO;
using BRANELOR.Cyrarex.Setup;
using Microsoft.Win32;
using ObneRen.Installer.Setup;
using Xunit;

public class PrerequisiteTests
{
    static PrerequisiteTests()
    {
        // Mono keeps HKEY_LOCAL_MACHINE under MONO_REGISTRY_PATH: a temp folder here.
        Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Path.GetTempPath(), "BRANELOR.Cyrarex.Setup.Tests", Guid.NewGuid().ToString("N")));
    }

    [Fact]
    public void MathLibraryIsRequiredUntilItsUninstallKeyExists()
    {
        IPrerequisiteDescriptor[] descriptors = { new PrerequisiteIMKL32(), new PrerequisiteIMKL64() };
        string[] productCodes = { "{BC2647FD-6871-468D-9A79-A95165F87B66}", "{193B4058-01D9-4174-BA79-6A87F3A4C134}" };
        for (int i = 0; i < descriptors.Length; ++i)
        {
            bool isUpdate;
            Assert.True(descriptors[i].IsRequiredCallback(out isUpdate));
            Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\" + productCodes[i]).Close();
            Assert.False(descriptors[i].IsRequiredCallback(out isUpdate));
            Assert.False(isUpdate);
        }
    }
}
